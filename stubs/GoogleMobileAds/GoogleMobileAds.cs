// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): a plain ad stand-in. Banners show and hide (the
// ones showing are listed in BannerView.Visible for the player to print); an interstitial always loads, and when
// shown is printed by the player and closed at once; the rewarded video loads on request and, when shown, raises
// opening, started, rewarded (unless a test skips it) and closed, in that order. With
// RewardBasedVideoAd.VideosAvailable off (also when the environment variable ADS_NO_VIDEO is 1) a video request
// fails, raising OnAdFailedToLoad, and a loaded one is no longer ready. Everything happens at once, inside the call.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class BannerView
    {
        // The banners on screen, in the order they were shown.
        public static readonly List<BannerView> Visible = new List<BannerView>();

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            Position = position;
        }

        public AdPosition Position { get; private set; }

        public void LoadAd(AdRequest request)
        {
        }

        public void Show()
        {
            if (!Visible.Contains(this))
            {
                Visible.Add(this);
            }
        }

        public void Hide()
        {
            Visible.Remove(this);
        }
    }

    public class InterstitialAd
    {
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            UnityEngine.Player.Notice("interstitial ad shown");
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class RewardBasedVideoAd
    {
        public static bool VideosAvailable = Environment.GetEnvironmentVariable("ADS_NO_VIDEO") != "1";

        /// <summary>A test's own call: the next video shown is skipped (closed without a reward).</summary>
        public static bool SkipNext;

        private static RewardBasedVideoAd instance;

        private bool loaded;

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardBasedVideoAd();
                }
                return instance;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public event EventHandler<EventArgs> OnAdOpening;

        public event EventHandler<EventArgs> OnAdStarted;

        public event EventHandler<Reward> OnAdRewarded;

        public event EventHandler<EventArgs> OnAdClosed;

        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (!VideosAvailable)
            {
                loaded = false;
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                }
                return;
            }
            loaded = true;
            if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded()
        {
            return loaded && VideosAvailable;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            if (OnAdOpening != null)
            {
                OnAdOpening(this, EventArgs.Empty);
            }
            if (OnAdStarted != null)
            {
                OnAdStarted(this, EventArgs.Empty);
            }
            UnityEngine.Player.Notice(SkipNext ? "video ad skipped" : "video ad watched");
            if (OnAdRewarded != null && !SkipNext)
            {
                OnAdRewarded(this, new Reward { Type = "coins", Amount = 1 });
            }
            SkipNext = false;
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }
    }
}
