/*
 * Drives one question of a money-tree quiz. Each instance adds itself to a static list on
 * Initialize and becomes current on Show, which starts a 60-second timer and raises the user's
 * totalQuestions statistic. Only the first answer counts. After 2.5 seconds the correct and wrong
 * answers are revealed with sound. At 3.5 seconds the game is won, the correct-answer presentation
 * is shown, or the game fails. Moving on goes through NextQuestion, which hides current and
 * signals Panel_GameProcess_SM. The timer running out fails the game.
 */
using System.Collections.Generic;
using QuizMaker.Auth;
using QuizMaker.Server;
using QuizMaker.Sound;
using UnityEngine;

namespace QuizMaker.InGame
{
    public class QuestionManager_SM : GeneralQuestionManager
    {
        /// <summary>
        /// Shared by all instances in the order they were initialized; HideCurrentQuestion uses it
        /// to find current's position.
        /// </summary>
        static private List<QuestionManager_SM> questions;
        /// <summary>
        /// Static and reset by every Initialize, so it counts only answers given since the most
        /// recent question was initialized.
        /// </summary>
        static private int correctAnswers = 0;
        public static QuestionManager_SM current;
        
        [SerializeField]
        private ParticleSystem stars;
        [SerializeField]
        private Panel_MoneyTree panelMoneyTree;
        [SerializeField]
        private Panel_Presentation panelPresentation;

        /// <summary>
        /// Lets Event_onHided skip deactivation if the question was shown again before the hide
        /// finished.
        /// </summary>
        private bool isShown = false;

        Animator animator;
        /// <summary>
        /// Allows one answer or skip per question; only Initialize resets it.
        /// </summary>
        private bool isAnswered = false;

        public override void Initialize(Question question)
        {
            base.Initialize(question);
            
            correctAnswers = 0;
            isAnswered = false;

            animator = GetComponent<Animator>();
            if (questions == null) {
                questions = new List<QuestionManager_SM>();
            }
            questions.Add(this);
        }

        /// <summary>
        /// Subscribed only while enabled, so inactive questions ignore the money tree's
        /// next-question signal.
        /// </summary>
        void OnEnable()
        {
            Panel_MoneyTree.onNextQuestion += OnNextQuestion;
        }

        void OnDisable()
        {
            Panel_MoneyTree.onNextQuestion -= OnNextQuestion;
        }

        void OnDestroy()
        {
            if (questions != null) {
                questions.Remove(this);
            }
        }

        /// <summary>
        /// Stopping the timer first keeps onFinishedTime from failing a game that has already been
        /// answered; returns false for every click after the first.
        /// </summary>
        protected override bool onAnswer(Answer answer)
        {
            if (!isAnswered) {
                isAnswered = true;
                
                timeProgress.stop();
                
                if (answer.id == question.correctAnswer) {
                    correctAnswers++;
                }

                showResultForCurrentQuestion(answer, question.correctAnswer);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans the answers of current, the shown question; for example, with ids 1 to 4, correct
        /// 2 and chosen 3, correct gets id 2's manager and wrong gets id 3's.
        /// </summary>
        private void showResultForCurrentQuestion(Answer answer, int correctAnswerID)
        {
            AnswerManager correct = null;
            AnswerManager wrong = null;
                
            for (int i = 0; i < current.answers.Length; i++) {
                AnswerManager answerManager = current.answers[i];
                if (correctAnswerID == answerManager.answer.id) {
                    correct = answerManager;
                } else if (answerManager.answer.id == answer.id) {
                    wrong = answerManager;
                }
            }
            
            if (answer.id == question.correctAnswer) {
                if (correct != null) {
                    correct.PlayShockColorAnimCorrect();
                    // The 2.5-second delay lets the shock animation play before the result is
                    // shown; the statistic is raised locally and then sent through FirebaseAPI.
                    ExecWithDelay.Exec(2.5f, () => {
                        SoundManager.CorrectSound();
                        correct.SetAsCorrect();

                        // update correct answer count
                        UserProfile userProfile = GameSystem.Instance().userProfile;
                        if (userProfile != null) {
                            int corrects = userProfile.statistic.correctAnswers;
                            corrects++;
                            userProfile.statistic.correctAnswers = corrects;
                            
                            FirebaseAPI.UpdateCorrectAnswers(userProfile, corrects);
                        }
                    });
                }
            } else {
                if (wrong != null) {
                    wrong.PlayShockColorAnimWrong();
                    ExecWithDelay.Exec(2.5f, () => {
                        SoundManager.WrongSound();
                        correct.SetAsCorrect();
                        wrong.SetAsWrong();
                    });
                }
            }
            
            // Runs one second after the reveal: a correct answer on the final step wins and raises
            // totalMillionaires, another correct answer shows the presentation, and a wrong answer
            // fails the game.
            ExecWithDelay.Exec(3.5f, () => {
                if (answer.id == question.correctAnswer) {
                    if (panelMoneyTree.IsGameWin()) {
                        panelMoneyTree.DisplayWinMoney();
                        panelMoneyTree.IncreaseMoneyIndex();
                        InGameState_SM.GameWin();
                        // update total millionaires
                        UserProfile userProfile = GameSystem.Instance().userProfile;
                        if (userProfile != null && userProfile.statistic != null) {
                            int count = userProfile.statistic.totalMillionaires;
                            count++;
                            userProfile.statistic.totalMillionaires = count;
                            FirebaseAPI.UpdateTotalMillionaires(userProfile, count);
                        }
                    } else {
                        ShowPanelMoneyTree();
                    }
                } else {
                    InGameState_SM.GameFailed();
                }
            });
        }

        System.Collections.IEnumerator waitAndGoNext()
        {
            yield return new WaitForSeconds(2.0f);
            
            if(!NextQuestion()) {
            }
        }

        public static void HideCurrentQuestion ()
        {
            int currentIndex = questions.IndexOf(current);
            if (questions.Count > currentIndex + 1) {
                questions[currentIndex].Hide();
            }
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public static bool NextQuestion()
        {
            current.Hide();
            Panel_GameProcess_SM.onNextQuestion();
            return true;
        }

        public void Hide()
        {
            isShown = false;
            animator.SetTrigger("hide");
        }

        public override void Show()
        {
            base.Show();
            
            // current is set before the timer starts, so answer handling looks up this question's
            // answer buttons.
            current = this;
            isShown = true;
            this.gameObject.SetActive (true);
            animator.SetTrigger("show");
            
            timeProgress.onFinished += onFinishedTime;
            timeProgress.start(60.0f);
            
            // update total question
            UserProfile userProfile = GameSystem.Instance().userProfile;
            if (userProfile != null && userProfile.statistic != null) {
                int count = userProfile.statistic.totalQuestions;
                count++;
                userProfile.statistic.totalQuestions = count;
                FirebaseAPI.UpdateTotalQuestions(userProfile, count);
            }

        }
        
        private void onFinishedTime()
        {
            InGameState_SM.GameFailed();
        }

        private void skipQuestion()
        {
            if(!isAnswered) {
                isAnswered = true;
                if(!NextQuestion ()) {
                }
            }
        }

        /// <summary>
        /// Deactivates only if the question was not shown again in the meantime.
        /// </summary>
        private void Event_onHided()
        {
            if(!isShown) {
                this.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the correct-answer presentation; the move to the next question happens later,
        /// through the money tree's handlers.
        /// </summary>
        private void ShowPanelMoneyTree()
        {
            SoundManager.PlayPresentation();
            panelPresentation.state = PresentationState.CorrectAnswer;
            panelPresentation.Show();
        }

        private void OnPanelMoneyTreeDismissed()
        {
            panelMoneyTree.Hide();
            if(!NextQuestion()) {
            }
        }

        private void OnNextQuestion()
        {
            SoundManager.PlayQuestioning();
            if(!NextQuestion()) {
            }
        }
    }
}
