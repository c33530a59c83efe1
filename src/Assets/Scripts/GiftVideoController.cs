/*
 * Manages rewarded video ads that let the player continue a quiz round. It uses two ad networks:
 * an AdMob rewarded video, with Unity Ads as the fallback. Every frame it shows the gift button
 * group only when either network has a video ready and the stock panel allows a gift. Playing a
 * video tries AdMob first, then Unity Ads, and otherwise shows a native "not ready" popup. A
 * completed view starts a coroutine that resets the lifeline buttons, hides the gift popup and
 * returns the UI to play. AdMob handlers are attached in OnEnable and detached in OnDisable, and a
 * failed load retries every three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using QuizMaker.InGame;
using QuizMaker.MenuScene;

public class GiftVideoController : MonoBehaviour {
    [SerializeField] Panel_StockAction panelStock;
    [SerializeField] Popup_GiftVideo popupGift;
    [SerializeField] GameObject giftGroup;

    private RewardBasedVideoAd rewardBasedVideo;
    private String adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

    /// <summary>
    /// Set by AdMob's rewarded event and consumed in the closed handler. It is cleared only when a
    /// close happens while isMeWhoPlayVideo is also true.
    /// </summary>
    private bool shouldRewared;
    /// <summary>
    /// True only between DoPlayVideoToContinue and the next AdMob close or Unity result. The AdMob
    /// close handler grants the continue only when this is set.
    /// </summary>
    private bool isMeWhoPlayVideo;

    // Use this for initialization
    void Start () {
        // Hidden until the first Update checks whether a video is available.
        giftGroup.SetActive(false);
        InitAdmobVideo();
    }

    void Update()
    {
        ShowGiftIfNecessary();
    }

    public void ShowGiftIfNecessary()
    {
        // Either network being ready is enough, which matches the order PlayVideo tries them in.
        if (rewardBasedVideo.IsLoaded() || Advertisement.IsReady())
        {
            if (panelStock.ShouldDisplayGift())
            {
                giftGroup.SetActive(true);
                return;
            }
        }
        giftGroup.SetActive(false);
    }

    public void DoShowPopupGift()
    {
        popupGift.ShowPopup();
    }

    public void DoPlayVideoToContinue()
    {
        isMeWhoPlayVideo = true;
        PlayVideo();
    }

    /// <summary>
    /// Runs half a second after a reward. It then resets the lifeline buttons, hides the gift popup
    /// and puts the UI state back to GameProcess.
    /// </summary>
    IEnumerator ResetLifeLine()
    {
        yield return new WaitForSeconds(0.5f);

        panelStock.ResetButtons();
        popupGift.HidePopup();
        InGameUI_SM.singleton.state = InGameUIState.GameProcess;
    }

    public void PlayVideo()
    {
        if(rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else if(Advertisement.IsReady())
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(options);
        }
        else
        {
            MNPopup popup = new MNPopup("Confirm", "Video is not ready, please try again!");
            popup.AddAction("OK", () => {
                Debug.Log("action 1 action callback");
                popupGift.HidePopup();
            });
            popup.AddDismissListener(() => {
                Debug.Log("dismiss listener");
            });
            popup.Show();
        }
    }
    /// <summary>
    /// On the Unity Ads path, only Finished grants the continue; Skipped and Failed just log.
    /// isMeWhoPlayVideo is cleared after every result.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Unity Video completed - Offer a reward to the player");
                StartCoroutine(ResetLifeLine());
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Unity Video was skipped - Do NOT reward the player");
                break;
            case ShowResult.Failed:
                Debug.LogError("Unity Video failed to show");
                break;
        }
        isMeWhoPlayVideo = false;
    }

    private void ReloadVideo()
    {
        // Skips the request when a video is already loaded, so repeated calls from the close and
        // failed-load handlers don't reload a ready ad.
        if (rewardBasedVideo.IsLoaded())
        {
            return;
        }

        AdRequest request = new AdRequest.Builder()
            .Build();
        // Load the rewarded video ad with the request.
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    void OnEnable()
    {
        InitAdmobDelegate();
    }

    void OnDisable()
    {
        RemoveAdmobDelegate();
    }

    void InitAdmobDelegate()
    {
        // OnEnable runs before Start, so the instance is fetched here first and the handlers are
        // attached before Start issues the first load request.
        if(rewardBasedVideo == null)
        {
            rewardBasedVideo = RewardBasedVideoAd.Instance;
        }
        rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;

        rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
        rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
    }

    void RemoveAdmobDelegate()
    {
        rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;

        rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
        rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
    }

    void InitAdmobVideo()
    {
        Debug.Log("Init admob Video!");
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        ReloadVideo();
    }

    private void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoLoaded");
    }

    private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoFailedToLoad : " + args.Message);
        // Retries after 3 seconds. If a video loaded in the meantime, ReloadVideo returns at once.
        Invoke("ReloadVideo", 3);
    }

    private void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoOpened");
    }

    private void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoStarted");
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        print("User rewarded with: " + amount.ToString() + " " + type);
        shouldRewared = true;
    }

    private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoClosed");
        // Requests the next video right away so the gift group can appear again later.
        ReloadVideo();
        // Both flags must hold. The rewarded event alone doesn't grant the continue, and neither
        // does a close without a reward, such as a player closing the video early.
        if(shouldRewared && isMeWhoPlayVideo)
        {
            shouldRewared = false;
            StartCoroutine(ResetLifeLine());
        }
        isMeWhoPlayVideo = false;
    }

    private void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoClosed");
    }
}
