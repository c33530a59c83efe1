/*
 * Counts down a given number of seconds, shrinking a bar and showing whole seconds left, pauses
 * while the in-game UI is paused, and then raises onFinished unless stop cancelled it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuizMaker.InGame;

namespace QuizMaker
{
    public class TimeProgress : MonoBehaviour
    {
        [SerializeField]
        private RectTransform mainTransform;
        [SerializeField]
        private Image mainImage;
        [SerializeField]
        private Text textTimer;
        [SerializeField]
        private Gradient color;
        
        private float timeLeft;
        private float totalTime;

        private Coroutine routine;
        public event Action onFinished;
        
        public void start(float time)
        {
            totalTime = timeLeft = time;
            routine = StartCoroutine(countdown());
        }

        public void stop()
        {
            if(routine != null) {
                StopCoroutine(routine);
            }
        }

        IEnumerator countdown()
        {
            // Skips one frame, so the first decrement happens a frame after start.
            yield return null;
            while (timeLeft > 0f) {
                if (InGameUI_SM.singleton == null || InGameUI_SM.singleton.state != InGameUIState.GamePause) {
                    timeLeft -= Time.deltaTime;
                    textTimer.text = Mathf.RoundToInt(timeLeft).ToString();

                    float percent = timeLeft / totalTime;
          
                    // With 5 of 20 seconds left the bar is 0.25 wide; near zero the 0.05 clamp
                    // keeps a sliver visible, and a zero offsetMax makes the right edge follow the
                    // anchor.
                    mainTransform.anchorMax = new Vector2(Mathf.Clamp(percent, 0.05f, 1f), 1f);
                    mainTransform.offsetMax = Vector2.zero;
                }
                yield return null;
            }
            if(onFinished != null) {
                onFinished();
            }
        }
    }
}
