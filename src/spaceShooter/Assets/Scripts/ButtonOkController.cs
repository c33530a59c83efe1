/*
 * Plays the ButtonOkIn clip on request, but ignores the request while any clip is playing.
 */
using UnityEngine;

public class ButtonOkController : MonoBehaviour {
    private Animation myAnimation;
    
	// Use this for initialization
	void Start () {
        myAnimation = gameObject.GetComponent<Animation>();
	}

    public void MoveButtonIn()
    {
        if (!myAnimation.isPlaying)
            myAnimation.Play("ButtonOkIn");
    }
}
