using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace QuizMaker.MenuScene
{
    /// <summary>
    /// Offers a rewarded video. AdMob is tried first, then Unity Ads, and if neither is ready a
    /// retry message is shown.
    /// </summary>
    public class VideoConfirmPopup : Popup
    {
        private RewardBasedVideoAd rewardBasedVideo;
        
        private string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

        void Start()
        {
            InitAdmobVideo();
        }

        void Update()
        {
            
        }

        /// <summary>
        /// rewardBasedVideo must already be set here. OnEnable and Start both assign it.
        /// </summary>
        public void PlayVideo()
        {
            if (rewardBasedVideo.IsLoaded())
            {
                rewardBasedVideo.Show();
            }
            else if (Advertisement.IsReady())
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = result => {
                    // Coins are granted only for a finished Unity Ads view. A skipped or failed
                    // view leaves the popup open.
                    if (result == ShowResult.Finished) {
                        Server.ServerAPI.updatePlayerCoins(UpdateCoinsCallBack);
                        HidePopup();
                    }
                };
                Advertisement.Show(options);
            }
            else
            {
                MNPopup popup = new MNPopup("Confirm", "Video is not ready, please try again!");
                popup.AddAction("OK", () => {
                    Debug.Log("action 1 action callback");
                    HidePopup();
                });

                popup.AddDismissListener(() => {
                    Debug.Log("dismiss listener");
                });


                popup.Show();
            }
        }

        void UpdateCoinsCallBack(bool success, Server.Response res)
        {
            // Refreshes the profile whether or not the server call succeeded.
            ProfileManager.UpdateProfile();
        }

        void ReloadVideo()
        {
            AdRequest request = new AdRequest.Builder().Build();
            rewardBasedVideo.LoadAd(request, adUnitId);
        }

        #region Admob Delegates
        /// <summary>
        /// OnEnable runs before Start, so the handlers are attached before the first load request.
        /// </summary>
        void OnEnable()
        {
            InitAdmobDelegate();
        }

        /// <summary>
        /// Detaching on disable keeps a hidden popup from handling reward or close events on the
        /// shared ad instance. It also pairs with the re-attach in OnEnable, so handlers never
        /// stack.
        /// </summary>
        void OnDisable()
        {
            RemoveAdmobDelegate();
        }

        private void InitAdmobDelegate()
        {
            // OnEnable runs before Start, so the shared instance is fetched here as well.
            if (rewardBasedVideo == null)
            {
                rewardBasedVideo = RewardBasedVideoAd.Instance;
            }

            // Called when an ad request has successfully loaded.
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            // Called when an ad request failed to load.
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            // Called when an ad is shown.
            rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            // Called when the ad starts to play.
            rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            // Called when the user should be rewarded for watching a video.
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            // Called when the ad is closed.
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            // Called when the ad click caused the user to leave the application.
            rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        }

        private void RemoveAdmobDelegate()
        {
            // Called when an ad request has successfully loaded.
            rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
            // Called when an ad request failed to load.
            rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            // Called when an ad is shown.
            rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
            // Called when the ad starts to play.
            rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
            // Called when the user should be rewarded for watching a video.
            rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            // Called when the ad is closed.
            rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
            // Called when the ad click caused the user to leave the application.
            rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
        }

        private void InitAdmobVideo()
        {
            rewardBasedVideo = RewardBasedVideoAd.Instance;
            ReloadVideo();
        }

        void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
        {
            Debug.Log("HandleRewardBasedVideoLoaded");
        }

        void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Debug.Log("HandleRewardBasedVideoFailedToLoad : "+ args.Message);
            // Retries loading after 3 seconds. Invoke finds ReloadVideo by name, so renaming that
            // method silently stops the retry.
            Invoke("ReloadVideo", 3.0f);
        }


        void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
        {
            Debug.Log("HandleRewardBasedVideoOpened");
        }

        void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
        {
            Debug.Log("HandleRewardBasedVideoStarted");
        }

        public void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            string type = args.Type;
            double amount = args.Amount;
            MonoBehaviour.print("User rewarded with: " + amount.ToString() + " " + type);

            // The reward grants coins through the server and closes the popup. The reward type and
            // amount are only logged.
            Server.ServerAPI.updatePlayerCoins(UpdateCoinsCallBack);
            HidePopup();
        }

        void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
        {
            Debug.Log("HandleRewardBasedVideoClosed");
            // Requests the next video once one closes, so a later PlayVideo can find it loaded.
            ReloadVideo();
        }

        void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
        {
            Debug.Log("HandleRewardBasedVideoClosed");
        }
        #endregion
    }
}
