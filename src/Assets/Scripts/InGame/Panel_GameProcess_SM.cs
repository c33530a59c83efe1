/*
 * Owns the on-screen question. One instance created from a template gets a random question of the
 * current difficulty, which is marked finished, and each onNextQuestion event destroys it and
 * creates another from the unfinished questions of that difficulty. InitializeQuestions must run
 * before Show, since Show reads the game info and reuses the instance it creates. When a
 * difficulty runs out, every question's finished flag is cleared and the pool starts over.
 */
using System.Collections.Generic;
using UnityEngine;
using QuizMaker.Sound;
using System;

namespace QuizMaker.InGame
{
    public class Panel_GameProcess_SM : Panel
    {
        private static Panel_GameProcess_SM singleton;

        [SerializeField]
        GeneralQuestionManager questionTemplate;
        /// <summary>
        /// Holds at most the one shown instance, kept so it can be destroyed later.
        /// </summary>
        List<GeneralQuestionManager> questions;

        public static Action onNextQuestion;
        public static Action onCurrectAnswer;

        private GeneralGameInfo gameInfo;
        private GeneralQuestionManager currentQuestion;

        protected override void Awake()
        {
            base.Awake();
            singleton = this;
            questions = new List<GeneralQuestionManager>();
        }

        string formatScoreString(int score)
        {
            // For 5 this gives "x 5".
            return string.Format("x {0}", score);
        }
        
        public void ClearQuestions()
        {
            if (questions != null && questions.Count > 0)
            {
                for (int i = 0; i < questions.Count; i++)
                {
                    Destroy(questions[i].gameObject);
                }

                questions.Clear();
            }
        }

        void OnEnable()
        {
            // The handler is attached only while the panel is enabled, so next-question events
            // raised while it is disabled are ignored.
            onNextQuestion += OnNextQuestion;
        }

        void OnDisable()
        {
            onNextQuestion -= OnNextQuestion;
        }

        public static void InitializeQuestions(GeneralGameInfo game)
        {
            if (singleton != null)
            {
                singleton.ClearQuestions();
                singleton.initializeQuestions(game);
            }
        }

        private void initializeQuestions(GeneralGameInfo game)
        {
            // Each new game starts at the easy level.
            GameSystem.Instance().questionLevel = QuestionLevel.LEVEL_EASY;
            gameInfo = game;
            currentQuestion = Instantiate(questionTemplate, questionTemplate.transform.parent);
            // The new instance is not listed until Show adds it.
            questions.Clear();
        }

        public override void Show()
        {
            base.Show();

            // Unlike OnNextQuestion, this pick does not skip questions already finished.
            Question[] availableQuestions = gameInfo.questions.FindAll(x => x.difficulty == (int)GameSystem.Instance().questionLevel).ToArray();
            int randomIndex = UnityEngine.Random.Range(0, availableQuestions.Length);
            Question question = availableQuestions[randomIndex];
            question.isFinished = true;
            currentQuestion.Initialize(question);
            questions.Add(currentQuestion);
            currentQuestion.Show();
        }

        void OnNextQuestion()
        {
            if (questions.Count > 0)
            {
                Destroy(questions[0].gameObject);
                questions.Clear();
            }

            Question[] availableQuestions = gameInfo.questions.FindAll(x => x.isFinished == false && x.difficulty == (int)GameSystem.Instance().questionLevel).ToArray();
            if(availableQuestions.Length <= 0)
            {
                // Clears the flags on all questions, of every difficulty, and then the same filter
                // runs again.
                ResetQuestion();
                availableQuestions = gameInfo.questions.FindAll(x => x.isFinished == false && x.difficulty == (int)GameSystem.Instance().questionLevel).ToArray();
            }
            // Random.Range with ints excludes its upper bound, so with 3 candidates the index is
            // 0, 1 or 2.
            int randomIndex = UnityEngine.Random.Range(0, availableQuestions.Length);
            currentQuestion = Instantiate(questionTemplate, questionTemplate.transform.parent);
            Question question = availableQuestions[randomIndex];
            question.isFinished = true;
            currentQuestion.Initialize(question);
            questions.Add(currentQuestion);
            currentQuestion.Show();
        }

        public void ResetQuestion()
        {
            foreach(Question question in gameInfo.questions)
            {
                question.isFinished = false;
            }
        }
    }
}
