/*
 * Shows the top-prize popup. It sets the money label, plays the goodbye sound and types the
 * description at 0.01 seconds per letter, twice as fast as the other popups. It then reveals the
 * money label and the play-again and end-game buttons in turn. Both buttons assume the full
 * 1000000 prize.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using QuizMaker.Server;
using QuizMaker.InGame;

namespace QuizMaker.MenuScene
{
    public class Popup_Success : Popup
    {
        [SerializeField] InGameState_SM gameState = null;
        [SerializeField] Text textMoneyReceived = null;
        [SerializeField] InGame.Panel_Gameover panelGameover = null;
        [SerializeField] GameObject buttonPlayAgain = null;
        [SerializeField] GameObject buttonEndGame = null;
        [SerializeField] Text textDes = null;
        string message;
        Coroutine autoTypeCoroutine;
        private float letterPause = 0.01f;

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// The game-over panel gets the received text with the fixed top value 1000000.
        /// </summary>
        public void DoEndGame()
        {
            panelGameover.SetTextWin(textMoneyReceived.text, 1000000);
            panelGameover.Show();
            AdManager.instance.ShowTopBanner(false);
        }

        /// <summary>
        /// Credits 1000000 to the profile, pushes the new total, and sets it as the best game when
        /// it is higher than the stored best. It then closes the popup and reloads the game.
        /// Nothing is saved when there is no profile.
        /// </summary>
        public void DoRestartGame()
        {
            var userProfile = GameSystem.Instance().userProfile;
            if (userProfile != null)
            {
                int totalEarn = 1000000;
                long moneyAfterEarn = userProfile.money + totalEarn;
                userProfile.money = moneyAfterEarn;
                FirebaseAPI.UpdateMoney(userProfile, moneyAfterEarn);

                if (totalEarn > userProfile.statistic.bestGame)
                {
                    userProfile.statistic.bestGame = totalEarn;
                    FirebaseAPI.UpdateBestGame(userProfile, totalEarn);
                }
            }
            HidePopup();
            gameState.ReloadGame();
            AdManager.instance.ShowTopBanner(false);
        }

        public void ShowPopup(string money)
        {
            textMoneyReceived.text = money;
            base.ShowPopup();
            Sound.SoundManager.SayGoodByeSound();

            buttonPlayAgain.SetActive(false);
            buttonEndGame.SetActive(false);
            textMoneyReceived.gameObject.SetActive(false);

            // Stores the label's current text and clears the label for retyping; an earlier typing
            // run is stopped first.
            message = textDes.text;
            textDes.text = string.Empty;
            if (autoTypeCoroutine != null)
            {
                StopCoroutine(autoTypeCoroutine);
            }
            autoTypeCoroutine = StartCoroutine(TypeText());

            AdManager.instance.ShowTopBanner(true);
        }

        IEnumerator TypeText()
        {
            foreach (char letter in message.ToCharArray())
            {
                textDes.text += letter;
                yield return new WaitForSeconds(letterPause);
            }
            yield return new WaitForSeconds(0.5f);
            textMoneyReceived.gameObject.SetActive(true);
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
