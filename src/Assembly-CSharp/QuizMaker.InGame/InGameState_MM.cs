/*
 * Runs one multiplayer match from loading to result. Start takes the current game, prepares the
 * UI, starts image loading, and arms a timeout that returns to the multiplayer menu if the match
 * never starts. After the images load, the code polls every 0.25 s until the opponent is ready,
 * then builds the question views and begins connection polling every 0.5 s. Static methods pass
 * skips, answers and wait-for-both calls through the singleton set in Awake. Once both players
 * have answered, the result is shown and the game either moves to the next question or ends. The
 * shared gameEnded flag stops every polling loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuizMaker.AppStateMachine;
using QuizMaker.UI;

namespace QuizMaker.InGame
{
    public class InGameState_MM : StateManager
    {
        private string songBaseUrl = "http://content.example/games/battlequiz/images/gamecontents/songs/mix/";
        /// <summary>
        /// This topic gets a longer start timeout and has its challenge music stopped when the
        /// match begins.
        /// </summary>
        public const int SONG_QUIZ_TOPIC_ID = 15;

        /// <summary>
        /// OnUpdateGameInfo fires when both players have answered, OnLoseConnection after repeated
        /// disconnected reports, and OnOpponentAnswered on each poll that finds the opponent
        /// connected.
        /// </summary>
        public static Action<GameInfoUpdate> OnUpdateGameInfo;
        public static Action<bool> OnGameConnectionUpdate;
        public static Action<bool> OnLoseConnection;
        public static Action<AnswerInfo> OnOpponentAnswered;

        /// <summary>
        /// Assigned in Awake; SkipQuestion, Answer, WaitTheSecondPlayerAnswer and EndGame
        /// dereference it, so an instance must exist first.
        /// </summary>
        static InGameState_MM singleton;

        GameInfo game;
        /// <summary>
        /// Counts consecutive polls that report the opponent as disconnected; any connected report
        /// resets it.
        /// </summary>
        private int loseconnectionCounter = 0;
        bool gameIsInitialized = false;
        public bool gameEnded = false;

        IEnumerator Start()
        {
            game = ProfileManager.gameManager.currentGame;

            InGameUI_MM.initialize(game);

            // Image loading runs alongside the timeout wait below, not before it.
            StartCoroutine(loadResources());

            InGameUI_MM.setState(InGameUIState.Enter);

            gameIsInitialized = false;
            gameEnded = false;

            // Song-topic matches wait 50 s before giving up, all others 30 s.
            if ( game.topic.id == SONG_QUIZ_TOPIC_ID )
            {
                yield return new WaitForSeconds(50);
            }
            else {
                yield return new WaitForSeconds(30);
            }

            // gameIsInitialized becomes true only in initialize, so if the opponent has not joined
            // by now, the match is abandoned. Setting gameEnded also stops the pending ready
            // polls.
            if (!gameIsInitialized)
            {
                gameEnded = true;
                QuizMaker.Sound.SoundManager.StopChallengeMusic();
                
                ExecWithDelay.Exec(0.5f,()=>{  
                    QuizMaker.Sound.SoundManager.PlayMusic();
                    QuizMaker.AppStateMachine.StateMachine.ChangeState(QuizMaker.AppStateMachine.State.MenuMultiplayerMode);
                    base.StopAllCoroutines();

                });
            }
        }

        IEnumerator loadResources()
        {
            yield return new WaitForSeconds(1);

            // Downloads run one at a time; a failed download or empty texture simply leaves that
            // question or answer without a new sprite.
            foreach (Question q in game.questions)
            {
                if (!string.IsNullOrEmpty(q.imageUrl))
                {

                    using WWW www = new WWW(q.imageUrl);
                    yield return www;

                    if (string.IsNullOrEmpty(www.error) && www.texture != null)
                    {
                        q.Sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
                    }

                }

                foreach (Answer a in q.answers)
                {
                    if (!string.IsNullOrEmpty(a.imageUrl))
                    {

                        using WWW www = new WWW(a.imageUrl);
                        yield return www;

                        if (string.IsNullOrEmpty(www.error) && www.texture != null)
                        {
                            a.Sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
                        }
                    }

                   
                }
            }

            // Reached only after every download has finished, so waiting for the opponent starts
            // after loading.
            onLoadResources();
        }

        void onLoadResources()
        {
            ProfileManager.WaitForAnotherPlayer(game.id, onWaitForAnotherPlayer);
        }

        void onWaitForAnotherPlayer(bool ready)
        {
            // Replies that arrive after the timeout or after the game ended are ignored, which
            // ends the retry loop.
            if (gameEnded)
                return;
            if (ready)
            {
                initialize();
            }
            else
            {
                // Asks again every 0.25 s until the opponent is ready or the game ends.
                ExecWithDelay.Exec(0.25f,()=>{
                    ProfileManager.WaitForAnotherPlayer(game.id, onWaitForAnotherPlayer);
                });
            }
        }

        private void initialize()
        {
            Panel_GameProcess_MM.InitializeQuestions(game);
            InGameUI_MM.setState(InGameUIState.GameProcess);

            gameIsInitialized = true;

            // Connection polling starts 3 s after the questions are built; from then on,
            // onResponseGameConnectionUpdate keeps it going.
            GameSystem.Instance().Exec(3f, () => {
                GameConnectionUpdate();
            });

            if ( game.topic.id == SONG_QUIZ_TOPIC_ID )
            {
                QuizMaker.Sound.SoundManager.StopChallengeMusic();
            }
        }
        public static void SkipQuestion(int questionID, Action<bool> callback)
        {
            ProfileManager.SkipQuestion(singleton.game.id, questionID, callback);
        }
        public static void Answer(int answerID, int questionID, Action<bool> callback)
        {
            ProfileManager.Answer(answerID, singleton.game.id, questionID, callback);
        }
        /// <summary>
        /// timeStatus is "ok" while the timer runs and "over" once it has expired, as chosen in the
        /// retry below.
        /// </summary>
        public static void WaitTheSecondPlayerAnswer(string timeStatus)
        {
            ProfileManager.WaitBothPlayers(singleton.game.id, timeStatus, onResponseWaitBothPlayers);
        }
        static void onResponseWaitBothPlayers(bool success, GameInfoUpdate info)
        {
            if (success && info.readyBool)
            {
                // The last entry of each answers array is taken as the result for the question
                // just played.
                var oppAnswerInfo = info.opponent.gameInfo.answers[info.opponent.gameInfo.answers.Length - 1];
                var myAnswerInfo = info.me.gameInfo.answers[info.me.gameInfo.answers.Length - 1];
                var correctAnswer = info.me.gameInfo.correctAnswers[info.me.gameInfo.correctAnswers.Length - 1];

                QuestionManager_MM.ShowResultForCurrentQuestion(myAnswerInfo, oppAnswerInfo, correctAnswer);

                if (OnUpdateGameInfo != null)
                {
                    OnUpdateGameInfo(info);
                }

                // The result stays visible for 1.5 s; when NextQuestion returns false there are no
                // questions left and the match ends.
                ExecWithDelay.Exec(1.5f, () =>
                {
                    if (!QuestionManager_MM.NextQuestion())
                    {
                        EndGame(info);
                    }
                });
            }
            else if (!singleton.gameEnded)
            {
                // The timer state is read now, so a retry scheduled just after expiry already
                // reports "over".
                bool isTimerOver = ProfileManager.gameManager.isTimerOver;
                ExecWithDelay.Exec(0.25f,()=>{
                    if (isTimerOver == false)
                    {
                        WaitTheSecondPlayerAnswer("ok");
                    }
                    else
                    {
                        WaitTheSecondPlayerAnswer("over");
                    }
                });
            }
        }

        public void GameConnectionUpdate()
        {
            if (gameEnded)
                return;

            var question = ProfileManager.gameManager.currentQuestion;

            ProfileManager.GameConnectionUpdate(singleton.game.id, question.id, onResponseGameConnectionUpdate);
        }
        void onResponseGameConnectionUpdate(bool success, GameConnectionUpdate info)
        {
            if (success)
            {
                // A connected opponent resets the miss count, schedules the next poll and passes
                // on the opponent's answer info.
                if (info.opponentConnectedBool)
                {
                    loseconnectionCounter = 0;
                    RepeatCheckConnection();

                    if (OnOpponentAnswered != null)
                    {
                        OnOpponentAnswered(info.opponentAnswerInfo);
                    }
                }
                else
                {
                    loseconnectionCounter++;

                    // On the sixth consecutive disconnected report (about 3 s at 0.5 s per poll),
                    // OnLoseConnection is raised with false and no further poll is scheduled.
                    if (loseconnectionCounter > 5)
                    {
                        loseconnectionCounter = 0;
                        if (OnLoseConnection != null)
                        {
                            OnLoseConnection(info.opponentConnectedBool);
                        }
                    }
                    else
                    {
                        RepeatCheckConnection();
                    }
                }
            }
            else
            {
                // A failed request is retried without counting as a disconnect.
                RepeatCheckConnection();
            }
        }

        void RepeatCheckConnection()
        {
            GameSystem.Instance().Exec(0.5f, () =>
            {
                var question = ProfileManager.gameManager.currentQuestion;

                // gameEnded is checked when the delay fires, so polling stops once the match is
                // over.
                if (!gameEnded)
                {
                    ProfileManager.GameConnectionUpdate(singleton.game.id, question.id, onResponseGameConnectionUpdate);

                }
            });
        }


        /// <summary>
        /// Only raises the flag, which stops the polling loops; unlike EndGame, it does nothing
        /// when no instance exists.
        /// </summary>
        public static void TerminateGame()
        {
            if (singleton != null)
            {
                singleton.gameEnded = true;
            }
        }

        /// <summary>
        /// Stops the song, fills the result panel from the final update and switches the UI to the
        /// result screen.
        /// </summary>
        public static void EndGame(GameInfoUpdate info)
        {
            singleton.gameEnded = true;
            QuizMaker.Sound.SoundManager.StopPlayingSong();

            Panel_GameResult_MM.Initialize(info);
            InGameUI_MM.setState(InGameUIState.Result);
        }

        protected override void Awake()
        {
            base.Awake();
            singleton = this;
        }
    }
}
