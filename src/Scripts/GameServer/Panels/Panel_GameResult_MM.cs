/*
 * Fills the end-of-match result screen from a GameInfoUpdate and then plays its celebration. The
 * static Initialize reaches the instance stored by Awake, so it does nothing until this panel has
 * awoken. initialize writes names, scores and levels, and picks win, lose or draw by comparing the
 * two scores. It then moves the local player's coins by 40 and, half a second later, starts the
 * shine coroutine and BetAnimation. BetAnimation flies the 40-coin pot to the winner, or splits it
 * on a draw, and then brings in the OK button, whose OnClickContinue may try an interstitial ad
 * once before leaving the game.
 */
using System.Collections;

namespace QuizMaker.InGame {
    using QuizMaker.Sound;
    using QuizMaker.UI;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using UnityEngine.SceneManagement;

    public class Panel_GameResult_MM : Panel {

        // Singleton
        private static Panel_GameResult_MM singleton;

        // Inspector
        [SerializeField] private Text player1Name;
        [SerializeField] private Text player2Name;
        [SerializeField] private Text player1Score;
        [SerializeField] private Text player2Score;
        [SerializeField] private Text player1Level;
        [SerializeField] private Text player2Level;
        [SerializeField] private GameObject GameStatusLose;
        [SerializeField] private GameObject GameStatusWin;
        [SerializeField] private GameObject GameStatusDraw;
        /// <summary>
        /// Guards OnClickContinue so the ad attempt and the exit are scheduled only on the first
        /// click.
        /// </summary>
        private bool adIsRequested;
        [SerializeField] private Image myAvatar;
        [SerializeField] private Image opponentAvatar;
        [SerializeField] private Image myCrown;
        [SerializeField] private Image opponentCrown;
        [SerializeField] private Transform myStartShine;
        [SerializeField] private Transform opponentStartShine;
        [SerializeField] private ButtonOkController buttonOk;
        [SerializeField] private ChatController chatController;

        /// <summary>
        /// During BetAnimation the pot text counts down from 40 to 0 while the receiving side's
        /// text counts up from 0.
        /// </summary>
        [SerializeField] private Text textMyCoins;
        [SerializeField] private Text textOpponentCoins;
        [SerializeField] private Text textBetCoins;
        /// <summary>
        /// Templates cloned by BetAnimation, ten times in a win or loss and twenty in a draw; each
        /// clone flies to the local origin of the template's parent.
        /// </summary>
        [SerializeField] private GameObject coinFlyLeft;
        [SerializeField] private GameObject coinFlyRight;
        [SerializeField] private GameObject headLineBow;

        protected override void Awake() {
            base.Awake();
            singleton = this;
        }

        public static void Initialize(GameInfoUpdate info) {

            if (singleton != null) {
                singleton.initialize(info);
            }
        }

        private void initialize(GameInfoUpdate info) {
            AdManager.instance.ShowBannerTopAtResultIfNecessary();
            // Stop
            SoundManager.StopChallengeMusic();

            // Name
            player1Name.text = info.me.playerObject.displayname;
            player2Name.text = info.opponent.playerObject.displayname;

            // Score
            player1Score.text = info.me.gameInfo.score.ToString();
            player2Score.text = info.opponent.gameInfo.score.ToString();

            // The format string is used as it stands; only the level number is filled in at {0}.
            player1Level.text = string.Format("kMrit{0}", info.me.playerObject.level);
            player2Level.text = string.Format("kMrit{0}", info.opponent.playerObject.level);

            // Avatar
            myAvatar.sprite = ProfileManager.gameManager.currentGame.me.avatar;
            opponentAvatar.sprite = ProfileManager.gameManager.currentGame.opponent.avatar;

            // Status
            bool isWin = info.me.gameInfo.score > info.opponent.gameInfo.score;
            bool isLose = info.me.gameInfo.score < info.opponent.gameInfo.score;

            GameStatusWin.SetActive(isWin);
            GameStatusLose.SetActive(isLose);
            GameStatusDraw.SetActive(info.me.gameInfo.score == info.opponent.gameInfo.score);

            // The crown goes on the higher scorer; on a draw both crowns stay hidden.
            myCrown.gameObject.SetActive(isWin);
            opponentCrown.gameObject.SetActive(isLose);

            if(isWin) {
                SoundManager.WinSound();
                // Only the local profile's coin count changes, by the same 40 that the animation
                // shows; a draw leaves it unchanged.
                ProfileManager.gameManager.currentGame.me.coins += 40;
            }
            else if (isLose) {
                SoundManager.LoseSound();
                ProfileManager.gameManager.currentGame.me.coins -= 40;
            }
            else {
                SoundManager.DrawSound();
            }

            // The shine, music and coin flight start together half a second after the result
            // sound.
            ExecWithDelay.Exec(0.5f, () =>
            {
                if (isWin)
                {
                    myStartShine.gameObject.SetActive(true);
                    StartCoroutine(Rotating(myStartShine, 15.0f));
                }
                else if (isLose)
                {
                    opponentStartShine.gameObject.SetActive(true);
                    StartCoroutine(Rotating(opponentStartShine, 15.0f));
                }

                SoundManager.PlayMusic();
                BetAnimation(isWin, isLose);
            });
        }

        /// <summary>
        /// Each landing moves a share of a 40-coin pot. In a win or loss, ten clones start i × 0.2
        /// s apart, so the last starts at 1.8 s and the 2.0 clamp never binds; each landing moves
        /// 4, and 10 × 4 = 40. In a draw twenty clones each move 2, giving 20 per side. totalBet,
        /// myCoin and opponentCoin are locals captured by every callback, so the texts show the
        /// running totals in landing order.
        /// </summary>
        void BetAnimation(bool isWin, bool isLose)
        {
            int totalBet = 40;
            int myCoin = 0;
            int opponentCoin = 0;

            if (isWin)
            {
                for (int i = 0; i < 10; i += 1)
                {
                    GameObject coin = Instantiate(coinFlyLeft, coinFlyLeft.transform.parent);
                    coin.transform.localScale = new Vector3(1, 1, 1);
                    coin.SetActive(true);
                    float delay = i * 0.2f;
                    delay = Mathf.Clamp(delay, 0.00f, 2.00f);
                    LeanTween.moveLocal(coin, new Vector3(0, 0, 0), 1.0f).setDelay(delay)
                    .setOnComplete(() =>
                    {
                        coin.SetActive(false);
                        totalBet -= 4;
                        myCoin += 4;
                        // Keeps the shown pot from dropping below zero; with exactly 40 taken it
                        // ends at 0.
                        totalBet = Mathf.Clamp(totalBet, 0, totalBet);
                        textBetCoins.text = totalBet.ToString();
                        textMyCoins.text = myCoin.ToString();
                        // All callbacks capture the same loop variable i, which is already 10 when
                        // any coin lands. The first coin to land passes this test and sets i to
                        // -10, so every later callback fails it. The OK button is therefore
                        // scheduled once, 3 s after that first landing.
                        if (i >= 10)
                        {
                            i = -10;

                            ExecWithDelay.Exec(3.0f, () =>
                            {
                                headLineBow.SetActive(false);
                                buttonOk.MoveButtonIn();
                            });
                        }
                        SoundManager.PayCollectCoins();
                    });
                }
            }
            else if (isLose)
            {
                for (int i = 0; i < 10; i += 1)
                {
                    float delay = i * 0.2f;
                    delay = Mathf.Clamp(delay, 0.00f, 2.00f);
                    GameObject coinRight = Instantiate(coinFlyRight, coinFlyRight.transform.parent);
                    coinRight.transform.localScale = new Vector3(1, 1, 1);
                    coinRight.SetActive(true);
                    LeanTween.moveLocal(coinRight, new Vector3(0, 0, 0), 1.0f).setDelay(delay)
                    .setOnComplete(() =>
                    {
                        coinRight.SetActive(false);
                        totalBet -= 4;
                        opponentCoin += 4;
                        totalBet = Mathf.Clamp(totalBet, 0, totalBet);
                        textBetCoins.text = totalBet.ToString();
                        textOpponentCoins.text = opponentCoin.ToString();
                        if (i >= 10)
                        {
                            // Same shared-i test as the win branch: only the first opponent coin
                            // to land schedules the OK button.
                            i = -10;

                            ExecWithDelay.Exec(3.0f, () =>
                            {
                                headLineBow.SetActive(false);
                                buttonOk.MoveButtonIn();
                            });
                        }
                        SoundManager.PayCollectCoins();
                    });
                }
            }
            else
            {
                for (int i = 0; i < 10; i += 1)
                {
                    GameObject coin = Instantiate(coinFlyLeft, coinFlyLeft.transform.parent);
                    coin.transform.localScale = new Vector3(1, 1, 1);
                    coin.SetActive(true);

                    float delay = i * 0.2f;
                    delay = Mathf.Clamp(delay, 0.00f, 2.00f);
                    LeanTween.moveLocal(coin, new Vector3(0, 0, 0), 1.0f).setDelay(delay)
                    .setOnComplete(() =>
                    {
                        coin.SetActive(false);
                        // In a draw the left coins only update the counters; the one-time OK
                        // button scheduling is in the right-coin callback.
                        totalBet -= 2;
                        myCoin += 2;
                        totalBet = Mathf.Clamp(totalBet, 0, totalBet);
                        textBetCoins.text = totalBet.ToString();
                        textMyCoins.text = myCoin.ToString();
                    });
                    GameObject coinRight = Instantiate(coinFlyRight, coinFlyRight.transform.parent);
                    coinRight.transform.localScale = new Vector3(1, 1, 1);
                    coinRight.SetActive(true);
                    LeanTween.moveLocal(coinRight, new Vector3(0, 0, 0), 1.0f).setDelay(delay)
                    .setOnComplete(() =>
                    {
                        coinRight.SetActive(false);
                        totalBet -= 2;
                        opponentCoin += 2;
                        totalBet = Mathf.Clamp(totalBet, 0, totalBet);
                        textBetCoins.text = totalBet.ToString();
                        textOpponentCoins.text = opponentCoin.ToString();
                            
                        // The first right coin lands after 1 s, so the OK button comes in about 4
                        // s after BetAnimation starts, after the last coins have landed at 2.8 s.
                        if (i >= 10)
                        {
                            i = -10;

                            ExecWithDelay.Exec(3.0f, () =>
                            {
                                headLineBow.SetActive(false);
                                buttonOk.MoveButtonIn();
                            });
                        }
                        SoundManager.PayCollectCoins();
                    });
                }
            }
        }

        /// <summary>
        /// The banner is hidden, gamesAfterLastAd is incremented and the goodbye is said on every
        /// click. Only the interstitial attempt and the delayed exit are limited to the first click
        /// by adIsRequested.
        /// </summary>
        public void OnClickContinue() {

            AdManager.instance.HideAllBanner();

            AppConfig.Instance.gamesAfterLastAd++;
            chatController.SayGoodBye();
            int heart = GameSystem.Instance().adsConfig.gameover_video_counter;

            if (adIsRequested == false)
            {
                adIsRequested = true;

                // A shown interstitial resets the games-since-last-ad count; otherwise the count
                // keeps growing from game to game.
                if (AdManager.instance.ShowIntersitial())
                {
                    AppConfig.Instance.gamesAfterLastAd = 0;
                }

                // The exit state is set 0.2 s later whether or not an ad was shown.
                ExecWithDelay.Exec(0.2f, () => {
                    InGameUI_MM.setState(InGameUIState.Exit);
                });
            }
        }

        /// <summary>
        /// Endless coroutine for the winner's shine. It spins the shine at speed degrees per second
        /// and pulses its alpha between about 0.2 and 1.0 at one unit per second, and the scale
        /// moves 0.02 for each unit of alpha. For example, from alpha 1 and scale 1 it fades to 0.2
        /// in 0.8 s while the scale drops to 0.984, then reverses. It has no exit and ends only
        /// when this panel's object is deactivated or destroyed.
        /// </summary>
        IEnumerator Rotating(Transform trans, float speed)
        {
            Image sprite = trans.GetComponent<Image>();
            Color col = sprite.color;
            float alpa = col.a;
            float dir = -1.0f;

            float scale = trans.localScale.x;

            while (true)
            {
                trans.Rotate(Vector3.back * Time.deltaTime * speed);

                alpa += dir * Time.deltaTime;
                col.a = alpa;
                sprite.color = col;

                scale += dir * Time.deltaTime * 0.02f;
                trans.localScale = Vector3.one * scale;

                // The direction flips only after a bound has been crossed, so alpha can pass 0.2
                // or 1.0 by one frame's step.
                if (dir == -1.0f && alpa <= 0.2f)
                {
                    dir = 1.0f;
                }
                else if (dir == 1.0f && alpa >= 1.0f)
                {
                    dir = -1.0f;
                }

                yield return null;
            }
        }
    }
}
