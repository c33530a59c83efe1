/*
 * Displays one answer option as a button, numbered from answerTag and showing the answer's sprite
 * only when it has one. A click plays a sound and hands the answer to the callback given in
 * Initialize. The option is marked as the local player's pick only if that callback returns true.
 * Other code can color it green or red, flash it, mark the opponent's pick, or fade it out. The
 * fade uses the CanvasGroup fetched in Initialize, so Initialize must run before FadeOut.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace QuizMaker.InGame
{
    public class AnswerManager : MonoBehaviour
    {
        [SerializeField]
        Text answerText;
        [SerializeField]
        Image answerImage;
        [SerializeField]
        Image markerRight;
        [SerializeField]
        Image markerLeft;
        /// <summary>
        /// Set only through Initialize; it is the value passed to the click callback.
        /// </summary>
        public Answer answer { get; private set; }

        /// <summary>
        /// Decides whether a click counts as an answer; when it is null, a click only plays the
        /// sound.
        /// </summary>
        Func<Answer, bool> onAnswerCallback;
        CanvasGroup cnvGroup;

        /// <summary>
        /// Number put before the body text, e.g. answerTag 3 with body "Paris" gives "3-Paris"; any
        /// value outside 1–4 leaves the prefix empty, so the text starts with "-".
        /// </summary>
        public int answerTag = 1;

        public void Initialize(Answer answer, Func<Answer, bool> onAnswerCallback)
        {
            // fadeOut reads this group's alpha, so it has to be fetched here before FadeOut is
            // ever called.
            cnvGroup = GetComponent<CanvasGroup>();
            
            this.onAnswerCallback = onAnswerCallback;

            this.answer = answer;

            string val = string.Empty;
            switch(answerTag)
            {
                case 1:
                    val = "1";
                    break;

                case 2:
                    val = "2";
                    break;

                case 3:
                    val = "3";
                    break;

                case 4:
                    val = "4";
                    break;
            }

            answerText.text = val+"-"+answer.GetBody();
            answerImage.sprite = answer.Sprite;
            answerImage.gameObject.SetActive(answer.Sprite != null);

            // The listener is added rather than replaced, so each call to Initialize registers one
            // more onClick handler.
            GetComponent<Button>().onClick.AddListener(onClick);
            // Both markers start hidden; SetAnsweredByMe shows the left one and
            // SetAnsweredByOpponent the right one.
            markerLeft.gameObject.SetActive(false);
            markerRight.gameObject.SetActive(false);
        }

        void onClick()
        {
            QuizMaker.Sound.SoundManager.ChooseAnswerSound();

            // The sound plays on every click, but the option is highlighted only when the callback
            // accepts the answer.
            if (onAnswerCallback != null && onAnswerCallback(answer))
            {
                SetAnsweredByMe();
            }
        }

        public void SetAsCorrect()
        {
            GetComponent<Image>().color = Color.green;
        }

        public void SetAsWrong()
        {
            GetComponent<Image>().color = Color.red;
        }

        public void PlayShockColorAnimWrong()
        {
            StartCoroutine(ShockColorAnimWrong());
        }

        public void PlayShockColorAnimCorrect()
        {
            StartCoroutine(ShockColorAnimCorrect());
        }

        /// <summary>
        /// Countdown of flashes shared by both shock animations; starting at 10, the image flips
        /// colors ten times, 0.15 s apart, about 1.5 s in all.
        /// </summary>
        int colorChangeCounter = 10;
        bool isRed = false;
        /// <summary>
        /// Starts on red because isRed begins false, alternates red and green with a click sound
        /// each step, then sets the final color below.
        /// </summary>
        IEnumerator ShockColorAnimWrong()
        {
            while(colorChangeCounter>0)
            {
                if (isRed)
                {
                    GetComponent<Image>().color = Color.green;
                }
                else
                {
                    GetComponent<Image>().color = Color.red;
                }
                isRed = !isRed;

                colorChangeCounter -= 1;

                QuizMaker.Sound.SoundManager.ClickSound();

                yield return new WaitForSeconds(0.15f);
            }

            GetComponent<Image>().color = new Color(0,255,0,0);
        }

        IEnumerator ShockColorAnimCorrect()
        {
            // Forcing isRed true makes the correct-answer flash start on green.
            isRed = true;

            while(colorChangeCounter>0)
            {
                if (isRed)
                {
                    SetAsCorrect();
                }
                else
                {
                    SetAsWrong();
                }
                isRed = !isRed;
                colorChangeCounter -= 1;

                QuizMaker.Sound.SoundManager.ClickSound();

                yield return new WaitForSeconds(0.15f);
            }

            GetComponent<Image>().color = new Color(255,0,0,0);
        }

        public void SetAnsweredByMe()
        {
            // The 1.05 scale makes the local player's choice stand out next to the other options.
            transform.localScale = new Vector3(1.05f,1.05f,1.05f);
            markerLeft.gameObject.SetActive(true);
        }

        public void SetAnsweredByOpponent()
        {
            markerRight.gameObject.SetActive(true);
        }

        public void FadeOut()
        {
            StartCoroutine(fadeOut());
        }

        IEnumerator fadeOut()
        {
            // After 0.2 s, each frame removes 0.075 from both scale and alpha; from alpha 1 the
            // loop ends after 14 frames, once alpha drops below zero.
            yield return new WaitForSeconds(0.2f);
            while (cnvGroup.alpha>0)
            {
                yield return null;
                transform.localScale -= new Vector3(0.075f,0.075f,0.075f);
                cnvGroup.alpha -= 0.075f;
            }
        }
    }
}
