/*
 * Shows a speech bubble holding either text or a sprite by playing SpeechFly, and ignores new
 * requests while any clip is playing. When FinishedScaleUp is called, it starts a two-second
 * timer. That timer decrements showCounter and plays SpeechFlyScaleDown once the count reaches
 * zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using QuizMaker.Sound;

public class SpeedFlyUI : MonoBehaviour {
    public Text textSpeech;
    
    private Animation myAnimation;
    private List<string> speechQueue;
    /// <summary>
    /// Incremented by each shown bubble and decremented by each expired timer. The scale-down plays
    /// only when the count returns to zero, and it never goes below 0.
    /// </summary>
    private int showCounter;

    [SerializeField]
    private Image emotionIcon;

    // Use this for initialization
    void Start () {
        myAnimation = GetComponent<Animation>();
        speechQueue = new List<string>();
        showCounter = 0;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ShowSpeech(string text)
    {
        if (!myAnimation.isPlaying)
        {
            SoundManager.BubbleAppearSound();
            showCounter++;
            // Only one of the text and the icon is active at a time, so the bubble never shows
            // both.
            emotionIcon.gameObject.SetActive(false);
            textSpeech.gameObject.SetActive(true);
            textSpeech.text = text;
            myAnimation.Play("SpeechFly");
        }
    }

    public void ShowSpeech(Sprite icon)
    {
        if (!myAnimation.isPlaying)
        {
            SoundManager.BubbleAppearSound();
            showCounter++;
            textSpeech.gameObject.SetActive(false);
            emotionIcon.gameObject.SetActive(true);
            emotionIcon.sprite = icon;
            myAnimation.Play("SpeechFly");
        }
    }

    private void AutoShowSpeech(string text)
    {
        textSpeech.text = text;
        myAnimation.Play("SpeechFly");
    }

    IEnumerator AutoHideSpeech()
    {
        yield return new WaitForSeconds(2);
        showCounter--;
        // Resetting to 0 keeps extra timers from pushing the count negative.
        if (showCounter <= 0)
        {
            showCounter = 0;
            myAnimation.Play("SpeechFlyScaleDown");
        }
    }

    public void FinishedScaleUp()
    {
        // Each call starts its own timer, so several calls lead to several decrements.
        StartCoroutine(AutoHideSpeech());
    }

    public void FinishedScaleDown()
    {
    }
}
