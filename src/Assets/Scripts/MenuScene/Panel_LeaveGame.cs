/*
 * Popup shown when the player leaves a game mid-round. It reveals the earned money with a
 * typewriter effect, then offers to resume or end. ShowPopup shows the top banner, hides the
 * buttons and money text, and replays the description already in textDes letter by letter. After
 * the text come the money, then the play-again and end-game buttons in turn. Ending passes the
 * money to the game-over panel, resuming returns the UI to GameProcess, and both hide the banner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuizMaker.InGame;
using UnityEngine.UI;

namespace QuizMaker.MenuScene
{
    public class Panel_LeaveGame : Popup
    {
        [SerializeField] Text textMoneyReceived;
        [SerializeField] Panel_Gameover panelGameover;
        private int moneyValue;
        [SerializeField] GameObject buttonPlayAgain;
        [SerializeField] GameObject buttonEndGame;
        [SerializeField] Text textDes;

        private string message;
        private Coroutine autoTypeCoroutine;
        private float letterPause = 0.01f;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void DoEndGame()
        {
            // Only a positive amount counts as a win; zero or less shows the lose text.
            if (moneyValue > 0)
            {
                panelGameover.SetTextWin(textMoneyReceived.text, moneyValue);
            }
            else
            {
                panelGameover.SetTextLose(textMoneyReceived.text);
            }
            AdManager.instance.ShowTopBanner(false);
            panelGameover.Show();
        }

        public void DoResumeGame()
        {
            HidePopup();
            InGameUI_SM.singleton.state = InGameUIState.GameProcess;
            AdManager.instance.ShowTopBanner(false);
        }

        public void ShowPopup(string money, int moneyValue)
        {
            AdManager.instance.ShowTopBanner(true);
            this.moneyValue = moneyValue;
            textMoneyReceived.text = money;
            base.ShowPopup();
            buttonPlayAgain.SetActive(false);
            buttonEndGame.SetActive(false);
            textMoneyReceived.gameObject.SetActive(false);
            // The description is read from the Text component itself and then cleared, and
            // TypeText rebuilds it from this copy.
            message = textDes.text;
            textDes.text = string.Empty;
            // Stops any typing run still in progress so that two coroutines don't append to the
            // same text.
            if (autoTypeCoroutine != null)
            {
                StopCoroutine(autoTypeCoroutine);
            }
            autoTypeCoroutine = StartCoroutine(TypeText());
            Debug.Log("Show banner in leave game");
        }

        public void SetMoney(string money)
        {
            textMoneyReceived.text = money;
        }

        IEnumerator TypeText()
        {
            // Each letter waits letterPause (0.01 s) but at least one frame, so at 60 fps a
            // 50-letter message takes about 0.8 s.
            foreach (char letter in message.ToCharArray())
            {
                textDes.text += letter;
                yield return new WaitForSeconds(letterPause);
            }
            yield return new WaitForSeconds(0.5f);
            textMoneyReceived.gameObject.SetActive(true);
            // The play-again button appears 0.5 s after the money, then the end-game button 0.3 s
            // later.
            StartCoroutine(WaitBeforeShowButton());
        }

        IEnumerator WaitBeforeShowButton()
        {
            yield return new WaitForSeconds(0.5f);
            buttonPlayAgain.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            buttonEndGame.SetActive(true);
        }
    }
}
