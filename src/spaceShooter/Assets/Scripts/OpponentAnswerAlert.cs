/*
 * Plays AnswerAlert and then AnswerAlertLeave two seconds later. A repeat call cancels the pending
 * hide and restarts the two-second timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpponentAnswerAlert : MonoBehaviour {
    
    private Animation myAnimation;

	// Use this for initialization
	void Start () {
        myAnimation = this.gameObject.GetComponent<Animation>();
	}

    public void ShowAnswerAlert()
    {
        myAnimation.Play("AnswerAlert");
        StopAllCoroutines();
        StartCoroutine(AutoHide());
    }

    IEnumerator AutoHide()
    {
        yield return new WaitForSeconds(2f);
        myAnimation.Play("AnswerAlertLeave");
    }
}
