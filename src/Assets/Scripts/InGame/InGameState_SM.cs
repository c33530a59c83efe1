/*
 * Drives one round of the quiz scene. A coroutine shows the loading state, builds a game from the
 * statically stored topic, hands its questions to the process panel and then switches the UI to
 * the presentation. The static helpers pass end, win and fail outcomes to InGameUI_SM, which runs
 * the actual transitions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuizMaker.AppStateMachine;
using QuizMaker.InGame;
using QuizMaker.Sound;
using QuizMaker.MenuScene;
using QuizMaker.Server;

namespace QuizMaker.InGame
{
    public class InGameState_SM : StateManager
    {
        [SerializeField] Panel_MoneyTree panelMoneyTree;
        [SerializeField] Panel_Presentation panelPresentation;
        [SerializeField] Panel_StockAction panelStock;
        /// <summary>
        /// Static, so a topic set before this scene starts is still there when Start runs; SetTopic
        /// has to be called before Start because Start reads it.
        /// </summary>
        static Topic topic;

        private GeneralGameInfo game;

        IEnumerator Start()
        {
            InGameUI_SM.setState(InGameUIState.Enter);

            yield return new WaitForSeconds(0.25f);

            game = LocalDataLoader.GenerateGameByTopic(topic);
            yield return loadResources();
        }

        public static void SetTopic(Topic t)
        {
            topic = t;
        }

        public static Topic GetTopic()
        {
            return topic;
        }

        IEnumerator loadResources()
        {
            yield return null;
            OnLoadResources();
        }

        private void OnLoadResources()
        {
            initialize();
        }

        void initialize()
        {
            Panel_GameProcess_SM.InitializeQuestions(game);
            InGameUI_SM.setState(InGameUIState.GamePresentation);
        }

        public void ReloadGame()
        {
            panelMoneyTree.ResetIndex();
            panelPresentation.Reset();
            panelStock.ResetButtons();
            // Reruns the whole startup sequence after the panels are reset, including the loading
            // state and a freshly generated game from the same topic.
            StartCoroutine(Start());
        }

        public static void EndGame()
        {
            InGameUI_SM.setState(InGameUIState.Exit);
        }

        public static void GameRestart()
        {
        }

        public static void GameFailed()
        {
            InGameUI_SM.setState(InGameUIState.GameFailed);
        }

        public static void GameWin()
        {
            InGameUI_SM.setState(InGameUIState.GameWin);
        }
    }
}
