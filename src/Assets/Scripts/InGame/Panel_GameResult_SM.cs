/*
 * Shows the end-of-round score and decides whether an interstitial plays before leaving the game
 * screen. The static Initialize routes to the instance registered in Awake, so it does nothing
 * until that Awake has run. Continue counts games since the last ad and exits either at once or
 * two seconds after an ad attempt.
 */
using UnityEngine;
using UnityEngine.UI;
using QuizMaker.InGame;
using QuizMaker.Sound;

namespace QuizMaker.InGame
{
    public class Panel_GameResult_SM : Panel
    {
        private static Panel_GameResult_SM singleton;
        [SerializeField] Text player1Score;
        private bool adIsRequested = false;
        protected override void Awake()
        {
            base.Awake();
            singleton = this;
        }

        public static void Initialize(int score)
        {
            if (singleton != null)
            {
                singleton.initialize(score);
            }
        }

        void initialize(int score)
        {
            SoundManager.StopChallengeMusic();
            player1Score.text = score.ToString();
            // The round score is added to the running total kept by GameSystem.
            GameSystem.Instance().LocalCorrects += score;
            SoundManager.DrawSound();
            ExecWithDelay.Exec(0.5f, () =>
            {
                SoundManager.PlayMusic();
            });
        }

        public void OnClickContinue()
        {
            AppConfig.Instance.gamesAfterLastAd++;
            // With showAdEachNGames = 3, counts 3, 6, 9 and so on take the ad branch. The divisor
            // must be nonzero, since % by zero throws.
            if (AppConfig.Instance.showAdAfterGame && AppConfig.Instance.gamesAfterLastAd % AppConfig.Instance.showAdEachNGames == 0)
            {
                if (!adIsRequested)
                {
                    // A later click that lands in this branch again does nothing, so the ad and
                    // the delayed exit are requested only once.
                    adIsRequested = true;
                    if (AdManager.instance.ShowIntersitial())
                    {
                        // The counter resets only when the interstitial actually showed, so a
                        // failed attempt leaves it at its multiple.
                        AppConfig.Instance.gamesAfterLastAd = 0;
                    }
                    ExecWithDelay.Exec(2f, () =>
                    {
                        InGameUI_SM.setState(InGameUIState.Exit);
                    });
                }
            }
            else
            {
                InGameUI_SM.setState(InGameUIState.Exit);
            }
        }
    }
}
