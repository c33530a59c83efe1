/*
 * Drives the in-game screen through its panel states. Each setState call starts its own coroutine,
 * so transitions are not queued. Enter hides every panel and chains to Intro. GameProcess waits
 * for the intro animation, hides the intro, and shows the game panel 0.75 s later. Result swaps
 * the game panel for the result panel after 0.25 s. Exit hides the result and about 1 s later
 * restarts menu music and returns to the multiplayer menu. setState does nothing until Awake has
 * set the singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuizMaker.Utility;

namespace QuizMaker.InGame
{
    public class InGameUI_MM : MonoBehaviour
    {
        private static InGameUI_MM singleton;
        
        [SerializeField, Header("Panels")]
        private Panel_GameResult_MM gameResultPanel;
        [SerializeField]
        private Panel_GameProcess_MM gameProcessPanel;
        [SerializeField]
        private Panel_Intro_MM introPanel;

        /// <summary>
        /// Records the most recently requested state; it is written as soon as a transition starts.
        /// </summary>
        private InGameUIState state;

        private void Awake()
        {
            singleton = this;
        }

        /// <summary>
        /// Static, so it works before any instance exists; each panel's own Initialize handles a
        /// missing instance.
        /// </summary>
        public static void initialize(GameInfo game)
        {
            Panel_Intro_MM.Initialize(game);
            Panel_GameProcess_MM.Initialize(game);
        }

        public static void setState(InGameUIState state)
        {
            if (singleton != null)
            {
                singleton.StartCoroutine(singleton.changeStateRoutine(state));
            }
        }

        IEnumerator changeStateRoutine(InGameUIState toState)
        {
            state = toState;

            switch (state)
            {
                case InGameUIState.Enter:
                    gameResultPanel.InstaHide();
                    gameProcessPanel.InstaHide();
                    introPanel.InstaHide();
                    // Enter hands straight over to Intro through a second coroutine.
                    setState(InGameUIState.Intro);
                    break;
                case InGameUIState.Intro:
                    introPanel.InstaShow();
                    break;
                case InGameUIState.GameProcess:
                    // Checked once per frame until the intro panel reports that its animation is
                    // done.
                    while (!introPanel.isIntroAnimationIsFinished)
                    {
                        yield return null;
                    }
                    introPanel.Hide();
                    yield return new WaitForSeconds(0.75f);
                    gameProcessPanel.Show();
                    break;
                case InGameUIState.Result: 
                    gameProcessPanel.Hide();
                    yield return new WaitForSeconds(0.25f);
                    gameResultPanel.Show();
                    break;
                case InGameUIState.Exit:
                    gameResultPanel.Hide();
                    yield return new WaitForSeconds(0.5f);
                    QuizMaker.Sound.SoundManager.StopChallengeMusic();
                    // The 0.5 s wait above plus this 0.5 s delay give about 1 s between hiding the
                    // result and changing state.
                    ExecWithDelay.Exec(0.5f,()=>{
                        QuizMaker.Sound.SoundManager.PlayMusic();
                        QuizMaker.AppStateMachine.StateMachine.ChangeState(QuizMaker.AppStateMachine.State.MenuMultiplayerMode);
                    });

                    
                    break;

            }

        }
    }
}
