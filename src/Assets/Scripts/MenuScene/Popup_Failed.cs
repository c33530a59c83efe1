/*
 * Runs the wrong-answer popup: it pauses the game, types the description, shows the kept prize,
 * and then brings in the continue-by-video, play-again and end-game buttons one after another.
 * Continuing plays a rewarded video, from Google Mobile Ads if one is loaded and from Unity Ads
 * otherwise. A finished Unity Ads video, or a Google video that grants its reward and is then
 * closed, resumes play with a new question. Play again credits the kept prize and reloads the
 * game, and end game opens the game-over panel. Ad handlers are attached in OnEnable and detached
 * in OnDisable.
 */
using System;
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
    public class Popup_Failed : Popup
    {
        [SerializeField] InGameState_SM gameState = null;
        [SerializeField] InGame.Panel_Gameover panelGameover = null;
        [SerializeField] GameObject buttonVideoContinue = null;
        [SerializeField] GameObject buttonPlayAgain = null;
        [SerializeField] GameObject buttonEndGame = null;
        [SerializeField] Text textDes = null;
        [SerializeField] Text textMoney = null;
        /// <summary>
        /// Kept prize passed in by ShowPopup; it decides win or lose at game over and is the amount
        /// credited on restart.
        /// </summary>
        int winValue;
        /// <summary>
        /// Set when the Google video grants its reward and read when the video closes, because only
        /// then is play resumed.
        /// </summary>
        bool shouldRewared;
        string message;
        Coroutine autoTypeCoroutine;
        private RewardBasedVideoAd rewardBasedVideo;
        string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";
        private float letterPause = 0.02f;

        void Start()
        {
            InitAdmobVideo();
        }

        void Update()
        {

        }

        /// <summary>
        /// textMoneyWin and valueWin are the prize the player keeps, as text and as a number. All
        /// buttons and the money label start hidden and appear in turn once typing ends.
        /// </summary>
        public void ShowPopup(string textMoneyWin, int valueWin)
        {
            InGameUI_SM.singleton.state = InGameUIState.GamePause;
            base.ShowPopup();
            buttonVideoContinue.SetActive(false);
            buttonPlayAgain.SetActive(false);
            buttonEndGame.SetActive(false);
            textMoney.gameObject.SetActive(false);
            textMoney.text = textMoneyWin;
            winValue = valueWin;

            // The label's current text is kept and the label cleared so TypeText can retype it.
            message = textDes.text;
            textDes.text = string.Empty;
            if (autoTypeCoroutine != null)
            {
                StopCoroutine(autoTypeCoroutine);
            }
            autoTypeCoroutine = StartCoroutine(TypeText());

            AdManager.instance.ShowTopBanner(true);
        }

        public void DoPlayVideoToContinue()
        {
            PlayVideo();
            AdManager.instance.ShowTopBanner(false);
        }

        /// <summary>
        /// A positive kept prize shows the win screen with that prize; zero shows the lose screen
        /// with 0$.
        /// </summary>
        public void DoEndGame()
        {
            AdManager.instance.ShowTopBanner(false);
            if (winValue > 0)
            {
                panelGameover.SetTextWin(textMoney.text, winValue);
            }
            else
            {
                panelGameover.SetTextLose("0$");
            }
            panelGameover.Show();
        }

        /// <summary>
        /// Adds the kept prize to the profile's money and pushes the new total. It also records the
        /// prize as the best game when it beats the stored best. Nothing is sent when there is no
        /// profile or no prize. winValue is cleared before the reload, so a second restart call
        /// credits nothing.
        /// </summary>
        public void DoRestartGame()
        {
            var userProfile = GameSystem.Instance().userProfile;
            if(userProfile!=null && winValue > 0)
            {
                int totalEarn = winValue;
                // The sum is held as a long; money of 2000000 plus a kept 32000 is stored as
                // 2032000.
                long moneyAfterEarn = userProfile.money + totalEarn;
                userProfile.money = moneyAfterEarn;
                FirebaseAPI.UpdateMoney(userProfile, moneyAfterEarn);

                if(totalEarn > userProfile.statistic.bestGame)
                {
                    userProfile.statistic.bestGame = totalEarn;
                    FirebaseAPI.UpdateBestGame(userProfile, totalEarn);
                }
            }
            HidePopup();
            winValue = 0;
            gameState.ReloadGame();
            AdManager.instance.ShowTopBanner(false);
        }

        IEnumerator TypeText()
        {
            foreach (char letter in message.ToCharArray())
            {
                textDes.text += letter;
                yield return new WaitForSeconds(letterPause);
            }
            yield return new WaitForSeconds(0.5f);
            textMoney.gameObject.SetActive(true);
            StartCoroutine(WaitBeforeShowButton());
        }

        /// <summary>
        /// The continue button appears only if either ad source has a video ready at this moment;
        /// the other two buttons follow 0.3 and 0.2 seconds apart.
        /// </summary>
        IEnumerator WaitBeforeShowButton()
        {
            if (rewardBasedVideo.IsLoaded() || Advertisement.IsReady())
            {
                yield return new WaitForSeconds(0.5f);
                buttonVideoContinue.SetActive(true);
            }
            else
            {
                buttonVideoContinue.SetActive(false);
            }
            yield return new WaitForSeconds(0.3f);
            buttonPlayAgain.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            buttonEndGame.SetActive(true);
        }

        /// <summary>
        /// Waits a second after the video, loads a fresh question, closes the popup and sets the UI
        /// back to play.
        /// </summary>
        IEnumerator ResumeGame()
        {
            yield return new WaitForSeconds(1f);
            if (Panel_MoneyTree.onNextQuestion != null)
            {
                Panel_MoneyTree.onNextQuestion();
            }
            HidePopup();
            InGameUI_SM.singleton.state = InGameUIState.GameProcess;
            AdManager.instance.ShowTopBanner(false);
        }

        /// <summary>
        /// Google's rewarded video is tried first and resumes play through its closed handler.
        /// Unity Ads reports through HandleShowResult. When neither is ready, a native dialog asks
        /// the player to retry, and its OK hides the continue button.
        /// </summary>
        public void PlayVideo()
        {
            if (rewardBasedVideo.IsLoaded())
            {
                rewardBasedVideo.Show();
                return;
            }
            else if (Advertisement.IsReady())
            {
                var options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show(options);
            }
            else
            {
                MNPopup popup = new MNPopup("Confirm", "Video is not ready, please try again!");
                popup.AddAction("OK", () => 
                {
                    Debug.Log("action 1 action callback");
                    buttonVideoContinue.SetActive(false);
                });
                popup.AddDismissListener(() =>
                {
                    Debug.Log("dismiss listener");
                });

                popup.Show();
            }
        }

        /// <summary>
        /// Only a finished Unity Ads video resumes play; a skipped or failed view only logs.
        /// </summary>
        private void HandleShowResult(ShowResult result)
        {
            if (result == ShowResult.Finished)
            {
                Debug.Log("Video completed - Offer a reward to the player");
                StartCoroutine(ResumeGame());
            }
            else if (result == ShowResult.Skipped)
            {
                Debug.LogWarning("Video was skipped - Do NOT reward the player");
            }
            else if (result == ShowResult.Failed)
            {
                Debug.LogError("Video failed to show");
            }
        }

        /// <summary>
        /// Requests the next rewarded video for adUnitId; it is called at start, after each close
        /// and after a failed load.
        /// </summary>
        private void ReloadVideo()
        {
            AdRequest request = new AdRequest.Builder().Build();
            rewardBasedVideo.LoadAd(request, adUnitId);
        }

        void OnEnable()
        {
            InitAdmobDelegate();
            Debug.Log("Pop failed enable!");
        }

        void OnDisable()
        {
            RemoveAdmobDelegate();
            Debug.Log("Pop failed OnDisable!");
        }

        /// <summary>
        /// OnEnable runs before Start, so the shared ad instance is fetched here while it is still
        /// unset. Together with RemoveAdmobDelegate in OnDisable, each enable adds the handlers
        /// once.
        /// </summary>
        private void InitAdmobDelegate()
        {
            if (this.rewardBasedVideo == null)
            {
                this.rewardBasedVideo = RewardBasedVideoAd.Instance;
            }
            // Called when an ad request has successfully loaded.
            this.rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            // Called when an ad request failed to load.
            this.rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            // Called when an ad is shown.
            this.rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            // Called when the ad starts to play.
            this.rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            // Called when the user should be rewarded for watching a video.
            this.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            // Called when the ad is closed.
            this.rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            // Called when the ad click caused the user to leave the application.
            this.rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        }

        private void RemoveAdmobDelegate()
        {
            // Called when an ad request has successfully loaded.
            this.rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
            // Called when an ad request failed to load.
            this.rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            // Called when an ad is shown.
            this.rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
            // Called when the ad starts to play.
            this.rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
            // Called when the user should be rewarded for watching a video.
            this.rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            // Called when the ad is closed.
            this.rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
            // Called when the ad click caused the user to leave the application.
            this.rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
        }

        /// <summary>
        /// Takes the shared rewarded-video instance and starts the first load.
        /// </summary>
        private void InitAdmobVideo()
        {
            // Get singleton reward based video ad reference.
            this.rewardBasedVideo = RewardBasedVideoAd.Instance;
            ReloadVideo();
        }

        #region RewardBasedVideo callback handlers

        private void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
        {
            print("HandleRewardBasedVideoLoaded");
        }

        /// <summary>
        /// Retries the load after 3 seconds. Invoke finds ReloadVideo by its name string, so
        /// renaming that method stops the retry.
        /// </summary>
        private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            print(
                "HandleRewardBasedVideoFailedToLoad : " + args.Message);
            Invoke("ReloadVideo", 3f);
        }

        private void HandleRewardBasedVideoOpened(object sender, EventArgs args)
        {
            print("HandleRewardBasedVideoOpened");
        }

        private void HandleRewardBasedVideoStarted(object sender, EventArgs args)
        {
            print("HandleRewardBasedVideoStarted");
        }

        public void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            string type = args.Type;
            double amount = args.Amount;
            
            MonoBehaviour.print(
                "User rewarded with: " + amount.ToString() + " " + type);

            shouldRewared = true;
        }

        /// <summary>
        /// A new video is requested for the next use. Play resumes only when the reward event came
        /// first, so closing the video early gives nothing.
        /// </summary>
        private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
        {
            print("HandleRewardBasedVideoClosed");
            ReloadVideo();
            if (shouldRewared)
            {
                shouldRewared = false;
                StartCoroutine(ResumeGame());
            }
        }

        private void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
        {
            print("HandleRewardBasedVideoClosed");
        }

        #endregion
    }
}
