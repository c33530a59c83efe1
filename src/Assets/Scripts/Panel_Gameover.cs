/*
 * End-of-game panel. SetTextWin or SetTextLose fills the heading, the amount and the character
 * image. Show then types that heading out letter by letter, reveals the amount, shows an
 * interstitial ad and finally shows the button that ends the game. On a win the amount is also
 * added to the player's profile and sent through FirebaseAPI, and the best-game record is raised
 * when it is beaten.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using QuizMaker.InGame;
using QuizMaker.Sound;
using QuizMaker.Server;

namespace QuizMaker.InGame
{
    public class Panel_Gameover : Panel
    {
        [SerializeField] Text textTotalMoney;
        [SerializeField] Text textDes;
        [SerializeField] Sprite spriteWin;
        [SerializeField] Sprite spriteLose;
        [SerializeField] Image imagePerson;
        [SerializeField] Image imagePersonLose;
        [SerializeField] Button buttonAgree;
        [SerializeField] GameObject moneyFallingEffect;

        private string message;
        private Coroutine autoTypeCoroutine;
        private float letterPause = 0.02f;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public override void Show()
        {
            base.Show();
            
            textTotalMoney.gameObject.SetActive(false);
            buttonAgree.gameObject.SetActive(false);
            // Show retypes whatever text textDes holds, so SetTextWin or SetTextLose has to be
            // called before Show.
            message = textDes.text;
            textDes.text = string.Empty;
            if (autoTypeCoroutine != null)
            {
                StopCoroutine(autoTypeCoroutine);
            }
            autoTypeCoroutine = StartCoroutine(TypeText());

            SoundManager.StopChallengeMusic();
            SoundManager.PlayMusic();
            AdManager.instance.ShowTopBanner(true);
        }

        public void DoThankYou()
        {
            AdManager.instance.ShowTopBanner(false);
            // Hides the banner shown in Show and moves the UI to the Exit state, which returns to
            // mode selection.
            InGameState_SM.EndGame();
        }

        public void SetTextWin(string money, int moneyValue)
        {
            textDes.text = "Congratulation!\nYou have earned";
            textTotalMoney.text = money;
            imagePerson.gameObject.SetActive(true);
            imagePersonLose.gameObject.SetActive(false);

            UserProfile profile = GameSystem.Instance().userProfile;
            // Without a profile the win is still shown, but nothing is stored or sent.
            if (profile != null)
            {
                // The local profile is updated before sending; for example, 1000 stored plus a 500
                // win gives 1500.
                long money2Update = profile.money + moneyValue;
                profile.money = money2Update;

                FirebaseAPI.UpdateMoney(profile, money2Update);

                if (moneyValue > profile.statistic.bestGame)
                {
                    profile.statistic.bestGame = moneyValue;
                    FirebaseAPI.UpdateBestGame(profile, moneyValue);
                }

            }

            moneyFallingEffect.SetActive(true);
        }

        public void SetTextLose(string money)
        {
            textDes.text = "Sorry!\nYou have earned";
            textTotalMoney.text = money;
            imagePersonLose.gameObject.SetActive(true);
            imagePerson.gameObject.SetActive(false);
        }

        IEnumerator TypeText()
        {
            foreach (char letter in message.ToCharArray())
            {
                textDes.text += letter;
                yield return new WaitForSeconds(letterPause);
            }
            // The amount appears 1 s after the heading finishes, and the button 1 s after that.
            yield return new WaitForSeconds(1.0f);
            textTotalMoney.gameObject.SetActive(true);
            AdManager.instance.ShowIntersitial();
            StartCoroutine(WaitBeforeShowButton());
        }

        IEnumerator WaitBeforeShowButton()
        {
            yield return new WaitForSeconds(1.0f);
            buttonAgree.gameObject.SetActive(true);
        }
    }
}
