/*
 * Shows both players' names and scores and holds one question view per question. Awake registers
 * the singleton and subscribes to score updates; OnDestroy removes that subscription. Initialize
 * fills in the names and zero scores. InitializeQuestions clones the question template once per
 * question, and Show displays the panel with the first question. The static entry points do
 * nothing until an instance has run Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.InGame
{
    public class Panel_GameProcess_MM : Panel
    {
        private static Panel_GameProcess_MM singleton;

        [SerializeField]
        private Text player1Name;
        [SerializeField]
        private Text player2Name;
        [SerializeField]
        private Text player1Score;
        [SerializeField]
        private Text player2Score;
        [SerializeField]
        private GeneralQuestionManager questionTemplate;

        /// <summary>
        /// Created on the first cloned question, so it stays null for a game with no questions;
        /// Show allows for that.
        /// </summary>
        private List<GeneralQuestionManager> questions;

        [SerializeField]
        UserPanelController panelController;
        [SerializeField]
        UserPanelController panelController2;

        protected override void Awake()
        {
            base.Awake();
            singleton = this;

            InGameState_MM.OnUpdateGameInfo += onUpdateGameInfo;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Removing the handler keeps the static event from calling into a destroyed panel.
            InGameState_MM.OnUpdateGameInfo -= onUpdateGameInfo;
        }

        public static void Initialize(GameInfo info)
        {
            if (singleton != null)
            {
                singleton.initialize(info);
            }
        }

        private void initialize(GameInfo info)
        {
            player1Name.text = info.me.displayname;
            player2Name.text = info.opponent.displayname;
            player1Score.text = formatScoreString(0);
            player2Score.text = formatScoreString(0);

            panelController.initialize(info.me);
            panelController2.initialize(info.opponent);
        }

        /// <summary>
        /// Player 1 slots always show the local player (me) and player 2 slots the opponent, as in
        /// initialize.
        /// </summary>
        private void onUpdateGameInfo(GameInfoUpdate info)
        {
            player1Score.text = formatScoreString(info.me.gameInfo.score);
            player2Score.text = formatScoreString(info.opponent.gameInfo.score);
        }

        string formatScoreString(int score)
        {
            // For example, a score of 7 becomes "x 7".
            return string.Format("x {0}", score);
        }

        public static void InitializeQuestions(GameInfo game)
        {
            if (singleton != null)
            {
                singleton.initializeQuestions(game);
            }
        }

        private void initializeQuestions(GameInfo game)
        {
            foreach (Question q in game.questions)
            {
                // Each clone goes under the same parent as the template, so the clones sit beside
                // it in the layout.
                GeneralQuestionManager questionManager = Instantiate(questionTemplate, questionTemplate.transform.parent);
                questionManager.Initialize(q);

                if (questions == null)
                {
                    questions = new List<GeneralQuestionManager>();
                }

                questions.Add(questionManager);
            }
        }

        public override void Show()
        {
            base.Show();

            if (questions != null && questions.Count > 0)
            {
                // Only the first question is shown here; the rest stay as instantiated.
                questions[0].Show();
            }
        }
    }
}
