/*
 * Runs the in-game UI transitions. The static setState starts a coroutine on the single instance,
 * which stores the new state and then shows, hides and sounds panels with fixed delays for that
 * state. Other classes call it from anywhere, and calls made before Awake sets the instance are
 * dropped. Some states end by leaving the scene through the app state machine, or by opening a
 * result popup with money values taken from the money tree.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuizMaker.InGame;
using QuizMaker.MenuScene;
using QuizMaker.Sound;
using QuizMaker.AppStateMachine;

namespace QuizMaker.InGame
{
    public class InGameUI_SM : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the last instance awakened; every static call depends on it.
        /// </summary>
        public static InGameUI_SM singleton;

        [Header("Panels")]        
        [SerializeField] Panel_GameResult_SM gameResultPanel;
        [SerializeField] Panel_GameProcess_SM gameProcessPanel; 
        [SerializeField] Panel_Loading_SM loadingPanel;
        [SerializeField] Popup_Failed popupFailed;
        [SerializeField] Popup_Success popupSuccess;
        [SerializeField] Panel_LeaveGame popupLeaveGame;
        [SerializeField] Panel_MoneyTree panelMoneyTree;
        [SerializeField] Panel_Presentation panelPresentation;
        [SerializeField] Panel_StockAction panelStockAction;

        public InGameUIState state;

        private void Awake()
        {
            singleton = this;
        }

        public void DoLeaveGame()
        {
            setState(InGameUIState.GamePause);
        }

        public void ShowPresentation()
        {
            panelPresentation.Show();
        }

        public void HidePresentation()
        {
            panelPresentation.Hide();
        }

        public void ShowMoneyTree()
        {
            panelMoneyTree.Show();
        }

        public void HideMoneyTree()
        {
            panelMoneyTree.Hide();
        }

        public void ShowGameProccess()
        {
            gameProcessPanel.Show();
        }

        public static void setState(InGameUIState state)
        {

            if (singleton != null)
            {
                // Each call starts its own coroutine and nothing stops earlier ones, so a quick
                // second call updates state at once while the first transition keeps running its
                // remaining delayed steps.
                singleton.StartCoroutine(singleton.changeStateRoutine(state));
            }
        }

        IEnumerator changeStateRoutine(InGameUIState toState)
        {
            // Stored before any waiting, so state reads back the target as soon as the call is
            // made, not when the panels finish.
            state = toState;//store presaved state

            switch (state)
            {
                case InGameUIState.GamePresentation:
                    loadingPanel.Hide();
                    SoundManager.PlayPresentation();
                    // The presentation panel appears 0.75 s after the loading panel hides, and the
                    // stock-action panel 0.25 s later, 1 s in total.
                    yield return new WaitForSeconds(0.75f);
                    panelPresentation.Show();
                    yield return new WaitForSeconds(0.25f);
                    panelStockAction.Show();
                    break;

                case InGameUIState.Enter:
                    gameResultPanel.InstaHide();
                    gameProcessPanel.InstaHide();
                    loadingPanel.Show();
                    break;

                case InGameUIState.GameProcess:
                    SoundManager.PlayQuestioning();
                    panelPresentation.Hide();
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
                    // Leaves the in-game flow for mode selection once the result panel has had 0.5
                    // s to hide.
                    StateMachine.ChangeState(State.ModeSelection);
                    break;

                case InGameUIState.GameFailed:
                    SoundManager.StopChallengeMusic();
                    yield return new WaitForSeconds(1.5f);
                    // The failure popup shows the winnings the money tree computes under its rule,
                    // 1.5 s after the challenge music stops.
                    popupFailed.ShowPopup(panelMoneyTree.GetMoneyWinTextWithRule(), panelMoneyTree.GetMoneyWinValueWithRule());
                    SoundManager.TimeupSound();
                    break;
                case InGameUIState.GameWin:
                    yield return new WaitForSeconds(1.0f);
                    SoundManager.PlayGameWin();
                    popupSuccess.ShowPopup(panelMoneyTree.GetMoneyWinTextWithRule());
                    break;
                case InGameUIState.GamePause:
                    // Only opens the leave-game popup with the current money; no panel is hidden
                    // and there is no delay.
                    popupLeaveGame.ShowPopup(panelMoneyTree.GetCurrentMoneyText(), panelMoneyTree.GetCurrentMoneyValue());
                    break;
                case InGameUIState.GamePresentationWin:
                    gameProcessPanel.Hide();
                    yield return new WaitForSeconds(0.25f);
                    panelPresentation.Show();
                    break;
            }
        }
    }
}
