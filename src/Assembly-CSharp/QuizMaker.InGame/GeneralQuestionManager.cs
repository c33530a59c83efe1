/*
 * Shows one quiz question. Initialize shuffles the question's answers, binds each to an answer
 * slot with onAnswer as its callback, and then lays out the title and image. Subclasses can
 * override the shuffle, the layout, onAnswer and Show, and GetQuestion returns null until
 * Initialize runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.InGame
{
    public class GeneralQuestionManager : MonoBehaviour
    {
        [SerializeField]
        protected AnswerManager[] answers;
        [SerializeField]
        Text smallTitle;
        [SerializeField]
        Text bigTitle;
        [SerializeField]
        Image questionImage;
        [SerializeField]
        GameObject questionImageContainer;
        [SerializeField]
        protected TimeProgress timeProgress;

        protected Question question;

        public virtual void Initialize(Question question)
        {
            this.question = question;

            // The shuffle runs before binding so that slot i gets the shuffled answer, and the
            // reordering persists in question.answers because arrays are passed by reference.
            shuffleAnswers(question.answers);

            for (int i = 0; i < question.answers.Length; i++)
            {
                // Answers beyond the slot count are dropped, and slots beyond the answer count are
                // left untouched.
                if (i < answers.Length)
                {
                    answers[i].Initialize(question.answers[i], onAnswer);
                }
            }

            initializeQuestion(question);
        }

        /// <summary>
        /// Fisher–Yates: for length 3, n=2 swaps arr[2] with a random index from 0 to 2, then n=1
        /// swaps arr[1] with index 0 or 1.
        /// </summary>
        protected virtual void shuffleAnswers(Answer[] arr) {
            System.Random rnd = new System.Random();
            int n = arr.Length;
            while (n > 1) {
                n--;
                int k = rnd.Next(n + 1);
                Answer value = arr[k];
                arr[k] = arr[n];
                arr[n] = value;
            }
        }

        protected virtual void initializeQuestion(Question question)
        {
            if (question.Sprite == null)
            {
                questionImageContainer.SetActive(false);
                // The parent panel is toggled so an empty body hides the whole title area.
                bigTitle.transform.parent.gameObject.SetActive(question.body.Length > 0);
                smallTitle.transform.parent.gameObject.SetActive(false);
                bigTitle.text = question.body + "\n?";
            }
			else {
                questionImageContainer.SetActive(true);
                questionImage.sprite = question.Sprite;

                smallTitle.transform.parent.gameObject.SetActive(question.body.Length > 0);
                bigTitle.transform.parent.gameObject.SetActive(false);
                smallTitle.text = question.body;
            }
        }

        /// <summary>
        /// The base version ignores the answer and returns false.
        /// </summary>
        protected virtual bool onAnswer(Answer answer)
        {
            return false;
        }

        public virtual void Show()
        {
        }

        public AnswerManager[] GetAllAnswers()
        {
            return answers;
        }

        public Question GetQuestion()
        {
            return question;
        }
    }
}
