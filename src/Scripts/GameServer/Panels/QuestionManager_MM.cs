/*
 * Runs one quiz question in an online match and keeps the order between questions. Each instance
 * adds itself to a static list in Initialize, and the static current points to the question last
 * shown; NextQuestion walks that list in Initialize order. Answers and timeouts are sent to
 * InGameState_MM and resent until it reports success, after which the question waits for the other
 * player. Static events from InGameState_MM bring the opponent's answer, shown as a check or a
 * cross, and connection loss, which halts the question and shows a panel.
 * ShowResultForCurrentQuestion marks the shown question's answers.
 */
namespace QuizMaker.InGame {

    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using QuizMaker.Sound;

    public class QuestionManager_MM : GeneralQuestionManager {

        /// <summary>
        /// Filled in Initialize order and trimmed in OnDestroy; NextQuestion relies on this order.
        /// </summary>
        private static List<QuestionManager_MM> questions;
        [SerializeField] private GameObject panelLoseConnection;
        /// <summary>
        /// The question last passed to Show; the static methods and the event handlers read it
        /// instead of this instance.
        /// </summary>
        private static QuestionManager_MM current;
        [SerializeField] private CanvasGroup starObject1;
        [SerializeField] private CanvasGroup starObject2;
        [SerializeField] private Transform starTarget1;
        [SerializeField] private Transform starTarget2;
        private bool isShown = false;
        private Animator animator;
        /// <summary>
        /// True once an answer or a skip has been sent; it blocks a second submission and keeps the
        /// timeout from skipping.
        /// </summary>
        private bool isAnswered;
        /// <summary>
        /// Reset in Show, so the opponent alert fires at most once for each showing.
        /// </summary>
        private bool isOpponentAnswered;
        [SerializeField] private OpponentAnswerAlert opponentAlertCheckMark;
        [SerializeField] private OpponentAnswerAlert opponentAlertCrossMark;
        /// <summary>
        /// Kept so that a failed send can be retried with the same answer.
        /// </summary>
        private Answer lastAnswer;

        void Awake(){
            panelLoseConnection.SetActive(false);
        }

        /// <summary>
        /// Handlers are attached only while the object is enabled, so a disabled question hears no
        /// opponent answers or connection changes.
        /// </summary>
        void OnEnable() {
            InGameState_MM.OnLoseConnection += OnLoseConnection;
            InGameState_MM.OnOpponentAnswered += OnOpponentAnswered;
        }

        void OnDisable() {
            InGameState_MM.OnLoseConnection -= OnLoseConnection;
            InGameState_MM.OnOpponentAnswered -= OnOpponentAnswered;
        }

        public void OnOpponentAnswered(AnswerInfo answer) {
            // Compares against the shown question's id, so answers for any other question are
            // ignored. The check or the cross depends on whether the opponent picked that
            // question's correct answer.
            if (!isOpponentAnswered && answer.question_id == current.question.id) {
                isOpponentAnswered = true;
                SoundManager.ClickSound();
                if (answer.answer_id == current.question.correctAnswer) {
                    opponentAlertCheckMark.ShowAnswerAlert();
                }
                else {
                    opponentAlertCrossMark.ShowAnswerAlert();
                }
            }
        }

        /// <summary>
        /// Only a false status acts. The handler unsubscribes itself, so this instance handles a
        /// loss only once. Stopping the coroutines and the timer freezes the question, and
        /// onFinishedTime then sees the open panel and does not skip.
        /// </summary>
        public void OnLoseConnection(bool status){
            if(status==false){
                SoundManager.StopPlayingSong();
                InGameState_MM.OnLoseConnection -= OnLoseConnection;
                StopAllCoroutines();  
                timeProgress.stop();
                panelLoseConnection.SetActive(true);
                SoundManager.StopChallengeMusic();
            }
        }

        /// <summary>
        /// Must run before Show and NextQuestion, because it caches the animator and registers this
        /// question in the shared list, which is created on first use.
        /// </summary>
        public override void Initialize(Question question) {
            base.Initialize(question);
            isAnswered = false;
            animator = GetComponent<Animator>();
            if (questions == null) {
                questions = new List<QuestionManager_MM>();
            }
            questions.Add(this);
        }

        void OnDestroy() {
            if (questions != null) {
                questions.Remove(this);
            }
        }

        /// <summary>
        /// Returns true only for the first answer. That answer is kept in lastAnswer and sent with
        /// this question's id, and onResponseAnswer handles the reply.
        /// </summary>
        protected override bool onAnswer(Answer answer) {
            if (!isAnswered) {
                isAnswered = true;
                lastAnswer = answer;
                InGameState_MM.Answer(answer.id, this.question.id, onResponseAnswer);
                return true;
            }
            return false;
        }

        /// <summary>
        /// On failure the flag is cleared and the same answer is sent again, so sends repeat until
        /// one succeeds; a success moves on to waiting for the other player.
        /// </summary>
        private void onResponseAnswer(bool success) {
            if (success) {
                InGameState_MM.WaitTheSecondPlayerAnswer("ok");
            }
            else {
                isAnswered = false;
                onAnswer(lastAnswer);
            }
        }

        /// <summary>
        /// Walks the shown question's answer buttons once: the opponent's pick is marked, the
        /// correct answer is marked, and every other button the opponent did not pick fades out.
        /// For example, with correct B, my pick C and the opponent's pick A: A is marked as the
        /// opponent's, B is marked correct with the wrong sound, and C and D fade. A star flies
        /// from the correct button to a side's target only for a side that picked it.
        /// </summary>
        public static void ShowResultForCurrentQuestion(AnswerInfo myAnswer, AnswerInfo opponentAnswer, AnswerInfo correctAnswer) {

            SoundManager.StopPlayingSong();

            for (int i = 0; i < current.answers.Length; i++) {
                AnswerManager answer = current.answers[i];
                if (opponentAnswer.answer_id == answer.answer.id) {
                    answer.SetAnsweredByOpponent();
                }
                if (correctAnswer.answer_id == answer.answer.id) {
                    answer.SetAsCorrect();

                    if (myAnswer.answer_id == answer.answer.id) {
                        SoundManager.CorrectSound();
                        current.StartCoroutine(current.throwStarTo(current.starObject1, answer.transform.position, current.starTarget1.transform.position));
                        answer.SetAnsweredByMe();
                    }
                    else {
                        SoundManager.WrongSound();
                    }

                    if (opponentAnswer.answer_id == answer.answer.id) {
                        current.StartCoroutine(current.throwStarTo(current.starObject2, answer.transform.position, current.starTarget2.transform.position));
                    }

                }
                else if (opponentAnswer.answer_id != answer.answer.id) {
                    answer.FadeOut();
                }
            }
        }

        /// <summary>
        /// Hides the shown question and shows the next one in list order; returns false and changes
        /// nothing when the shown question is the last.
        /// </summary>
        public static bool NextQuestion() {

            int indexQuestion = questions.IndexOf(current);

            if (questions.Count > indexQuestion + 1) {

                questions[indexQuestion].Hide();
                questions[indexQuestion + 1].Show();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only starts the hide animation; Event_onHided deactivates the object afterwards unless
        /// Show has run again in between.
        /// </summary>
        public void Hide() {
            this.isShown = false;
            animator.SetTrigger("hide");
        }

        /// <summary>
        /// Makes this the shared current question and hands it to the game manager, clears the
        /// timer-over and opponent flags, and starts a 20-second timer whose end calls
        /// onFinishedTime. The question's song, if it has one, starts one second later.
        /// </summary>
        public override void Show() {
            base.Show();
            ProfileManager.gameManager.isTimerOver = false;
            current = this;
            ProfileManager.gameManager.currentQuestion = current.question;
            isOpponentAnswered = false;
            isShown = true;
            gameObject.SetActive(true);
            animator.SetTrigger("show");
            timeProgress.onFinished += onFinishedTime;
            timeProgress.start(20.0f);
            if (current.question.SongClip != null) {
                ExecWithDelay.Exec(1.0f, () =>
                {
                    SoundManager.PlaySong(current.question.SongClip);
                });
            }
        }

        /// <summary>
        /// Ignores the timeout while the lost-connection panel is open. Otherwise it marks the
        /// timer as over and skips the question if nothing has been sent yet.
        /// </summary>
        private void onFinishedTime() {

            if(panelLoseConnection.activeSelf){
                return ;
            }
            ProfileManager.gameManager.isTimerOver = true;
            if (!isAnswered) {
                skipQuestion();
            }
        }


        private void skipQuestion() {
            if (!isAnswered) {
                isAnswered = true;
                InGameState_MM.SkipQuestion(this.question.id, onSkipQuestion);
            }
        }

        /// <summary>
        /// Works like onResponseAnswer: a failure clears the flag and the skip is sent again until
        /// it succeeds, after which the question waits for the other player with the over status.
        /// </summary>
        private void onSkipQuestion(bool success) {
            if (success) {
                InGameState_MM.WaitTheSecondPlayerAnswer("over");
            }
            else {
                isAnswered = false;
                skipQuestion();
            }
        }

        private void Event_onHided() {
            if (!isShown) {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Moves the star from from to to over one second along a straight line bent by a sine arc,
        /// so at half time it sits 150 units right of and above the midpoint. Alpha follows
        /// 2·sin(πt), so it reaches 1 by a sixth of the trip and falls back toward 0 at the end.
        /// The star is left active wherever the last frame put it.
        /// </summary>
        private IEnumerator throwStarTo(CanvasGroup star, Vector2 from, Vector2 to) {

            star.alpha = 0.0f;
            star.gameObject.SetActive(true);
            star.transform.position = from;

            Vector2 bending = new Vector2(150, 150);

            float timeToTravel = 1.0f;
            float timeStamp = Time.time;

            while (Time.time < timeStamp + timeToTravel) {
                float normalizedTime = (Time.time - timeStamp) / timeToTravel;
                Vector2 currentPos = Vector2.Lerp(from, to, normalizedTime);
                currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01(normalizedTime) * Mathf.PI);
                currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01(normalizedTime) * Mathf.PI);
                star.transform.position = currentPos;
                star.alpha = Mathf.Sin(Mathf.Clamp01(normalizedTime) * Mathf.PI)*2.0f;
                yield return null;
            }
        }

    }
}
