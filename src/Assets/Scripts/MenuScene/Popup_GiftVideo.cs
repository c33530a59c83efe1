/*
 * Pauses the game and shows a gift offer. The description is typed out letter by letter, and then
 * the video-continue and play-again buttons appear 0.5 and 0.3 seconds apart. The top banner ad is
 * shown with the popup and hidden when it closes. DoResumeGame returns the UI to play and closes
 * the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using QuizMaker.InGame;
using QuizMaker.Server;

namespace QuizMaker.MenuScene
{
    public class Popup_GiftVideo : Popup
    {
        [SerializeField] InGameState_SM gameState = null;
        [SerializeField] InGame.Panel_Gameover panelGameover = null;
        [SerializeField] GameObject buttonVideoContinue = null;
        [SerializeField] GameObject buttonPlayAgain = null;
        [SerializeField] GameObject buttonEndGame = null;
        [SerializeField] GameObject giftGroup = null;
        [SerializeField] Text textDes = null;
        [SerializeField] Text textMoney = null;
        [SerializeField] Panel_StockAction panelStock = null;
        bool shouldRewared;
        string message;
        Coroutine autoTypeCoroutine;
        private float letterPause = 0.02f;

        void Start()
        {
        }

        void Update()
        {

        }

        public override void ShowPopup()
        {
            InGameUI_SM.singleton.state = InGameUIState.GamePause;
            base.ShowPopup();
            buttonVideoContinue.SetActive(false);
            buttonPlayAgain.SetActive(false);
            buttonEndGame.SetActive(false);
            textMoney.gameObject.SetActive(false);

            // Keeps the label's current text and clears the label so TypeText can retype it; an
            // earlier typing run is stopped first so letters are not appended twice.
            message = textDes.text;
            textDes.text = string.Empty;
            if (autoTypeCoroutine != null)
            {
                StopCoroutine(autoTypeCoroutine);
            }
            autoTypeCoroutine = StartCoroutine(TypeText());

            AdManager.instance.ShowTopBanner(true);
        }

        public override void HidePopup()
        {
            base.HidePopup();
            AdManager.instance.ShowTopBanner(false);
        }

        /// <summary>
        /// The state is set back to GameProcess before closing, and HidePopup also hides the
        /// banner.
        /// </summary>
        public void DoResumeGame()
        {
            AdManager.instance.ShowTopBanner(false);
            InGameUI_SM.singleton.state = InGameUIState.GameProcess;
            HidePopup();
        }

        IEnumerator TypeText()
        {
            foreach (char letter in message.ToCharArray())
            {
                textDes.text += letter;
                yield return new WaitForSeconds(letterPause);
            }
            StartCoroutine(WaitBeforeShowButton());
        }

        IEnumerator WaitBeforeShowButton()
        {

            yield return new WaitForSeconds(0.5f);
            buttonVideoContinue.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            buttonPlayAgain.SetActive(true);
        }
    }
}
