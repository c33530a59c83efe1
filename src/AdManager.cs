/*
 * Runs a single persistent ad controller that shows Unity Ads and Google Mobile Ads interstitials
 * and Google Mobile Ads top and bottom banners. The instance is created on first access through
 * Instance() or the instance property, which builds a GameObject, runs Initialize and keeps the
 * object across scene loads. Initialize sets up both ad networks, takes the banner flags from
 * GameSystem's AdsConfig or a default one, and loads the first interstitial. A fresh interstitial
 * is requested after each close and after a show attempt that finds none loaded. Banners are
 * created on first show and then only toggled, with the per-screen methods mapping one AdsConfig
 * flag each to the top or bottom banner.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
namespace QuizMaker
{
	public class AdManager : MonoBehaviour
	{
		private static AdManager _instance;
		public AdsConfig adsConfig;
		private string gameId;
		private string adUnitId = "YOUR_ADMOB_BANNER_UNIT_ID";
		private string adUnitIdInterstitial = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
		private int interstitial_counter;
		private BannerView topBannerView;
		private BannerView bottomBannerView;
		private InterstitialAd interstitial;
		/// <summary>
		/// Reading creates the manager on demand through Instance(); assigning replaces the stored
		/// instance directly and runs no Initialize.
		/// </summary>
		public static AdManager instance
		{
			get
			{
				if (_instance == null)
				{
					AdManager.Instance();
				}
				return AdManager._instance;
			}
			set
			{
				AdManager._instance = value;
			}
		}
		private void Initialize()
		{
			this.gameId = AppConfig.Instance.androidGameId;
			if (Advertisement.isSupported)
			{
				Advertisement.Initialize(this.gameId, false);
			}
			// Falls back to a default AdsConfig so the per-screen banner methods have flags to
			// read even when GameSystem supplies none.
			this.adsConfig = GameSystem.Instance().adsConfig;
			if (this.adsConfig == null)
			{
				this.adsConfig = new AdsConfig();
			}
			string appId = "YOUR_ADMOB_APP_ID";
			MobileAds.Initialize(appId);
			this.ReloadInterstitial();
		}
		/// <summary>
		/// Initialize runs straight after AddComponent, so the ad networks and the first
		/// interstitial are set up before the first caller gets the instance; later calls return
		/// that same object.
		/// </summary>
		public static AdManager Instance()
		{
			if (AdManager._instance == null)
			{
				GameObject gameObject = new GameObject("AdManager");
				AdManager._instance = gameObject.AddComponent<AdManager>();
				AdManager._instance.Initialize();
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
				return AdManager._instance;
			}
			return AdManager._instance;
		}
		/// <summary>
		/// The handlers are detached before Destroy so the discarded ad cannot raise events into
		/// this manager, and the new ad gets the same two handlers before its load request is sent.
		/// </summary>
		private void ReloadInterstitial()
		{
			if (this.interstitial != null)
			{
				this.interstitial.OnAdFailedToLoad -= new EventHandler<AdFailedToLoadEventArgs>(this.HandleOnAdFailedToLoad);
				this.interstitial.OnAdClosed -= new EventHandler<EventArgs>(this.HandleOnAdClosed);
				this.interstitial.Destroy();
				this.interstitial = null;
			}
			this.interstitial = new InterstitialAd(this.adUnitIdInterstitial);
			this.interstitial.OnAdFailedToLoad += new EventHandler<AdFailedToLoadEventArgs>(this.HandleOnAdFailedToLoad);
			this.interstitial.OnAdClosed += new EventHandler<EventArgs>(this.HandleOnAdClosed);
			AdRequest request = new AdRequest.Builder().Build();
			this.interstitial.LoadAd(request);
		}
		/// <summary>
		/// Unity Ads takes priority and the interstitial is only a fallback. It relies on
		/// Initialize having created the interstitial, and the result tells the caller whether
		/// either network actually showed something.
		/// </summary>
		public bool ShowAd()
		{
			if (Advertisement.IsReady())
			{
				Advertisement.Show();
				return true;
			}
			if (this.interstitial.IsLoaded())
			{
				this.interstitial.Show();
				return true;
			}
			Debug.LogWarning("Unity Ads is not ready");
			return false;
		}
		/// <summary>
		/// Unlike ShowAd, a miss here starts a new load, so a later call can succeed once that load
		/// completes.
		/// </summary>
		public bool ShowIntersitial()
		{
			if (this.interstitial.IsLoaded())
			{
				this.interstitial.Show();
				return true;
			}
			this.ReloadInterstitial();
			return false;
		}
		public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			MonoBehaviour.print("Interstitial Failed to load: " + args.Message);
		}
		public void HandleOnAdClosed(object sender, EventArgs args)
		{
			MonoBehaviour.print("Interstitial Closed event ");
			// Reloading on close means the next show attempt has a new ad in flight rather than
			// the one already displayed.
			this.ReloadInterstitial();
		}
		/// <summary>
		/// Three cases: an existing view is shown or hidden; with no view and toShow true, a smart
		/// banner is created at the bottom, loaded and shown; with no view and toShow false nothing
		/// is created.
		/// </summary>
		public void ShowBottomBanner(bool toShow)
		{
			if (this.bottomBannerView != null)
			{
				if (toShow)
				{
					this.bottomBannerView.Show();
					Debug.Log("Show bottom banner");
				}
				else
				{
					Debug.Log("Hide bottom banner");
					this.bottomBannerView.Hide();
				}
			}
			else if (toShow)
			{
				Debug.Log("Init bottom banner");
				this.bottomBannerView = new BannerView(this.adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
				AdRequest request = new AdRequest.Builder().Build();
				this.bottomBannerView.LoadAd(request);
				this.bottomBannerView.Show();
			}
		}
		/// <summary>
		/// Same three cases as ShowBottomBanner, applied to the top view.
		/// </summary>
		public void ShowTopBanner(bool toShow)
		{
			if (this.topBannerView != null)
			{
				if (toShow)
				{
					this.topBannerView.Show();
				}
				else
				{
					this.topBannerView.Hide();
				}
			}
			else if (toShow)
			{
				this.topBannerView = new BannerView(this.adUnitId, AdSize.SmartBanner, AdPosition.Top);
				AdRequest request = new AdRequest.Builder().Build();
				this.topBannerView.LoadAd(request);
				this.topBannerView.Show();
			}
		}
		/// <summary>
		/// Views are only hidden, not destroyed, so a later ShowTopBanner or ShowBottomBanner
		/// reuses them without a new load.
		/// </summary>
		public void HideAllBanner()
		{
			if (this.topBannerView != null)
			{
				this.topBannerView.Hide();
			}
			if (this.bottomBannerView != null)
			{
				this.bottomBannerView.Hide();
			}
		}
		public void HideTopBanner()
		{
			if (this.topBannerView != null)
			{
				this.topBannerView.Hide();
			}
		}
		public void HideBottomBanner()
		{
			if (this.bottomBannerView != null)
			{
				this.bottomBannerView.Hide();
			}
		}
		/// <summary>
		/// A false flag hides the top banner if it already exists and creates nothing otherwise;
		/// the other per-screen methods below behave the same way with their own flag.
		/// </summary>
		public void ShowBannerTopAtLoaderIfNecessary()
		{
			if (this.adsConfig == null)
			{
				return;
			}
			this.ShowTopBanner(this.adsConfig.banner_top_loader);
		}
		public void ShowBannerBottomAtLoaderIfNecessary()
		{
			if (this.adsConfig == null)
			{
				return;
			}
			this.ShowBottomBanner(this.adsConfig.banner_bottom_loader);
		}
		public void ShowBannerTopAtSearchIfNecessary()
		{
			if (this.adsConfig == null)
			{
				return;
			}
			this.ShowTopBanner(this.adsConfig.banner_top_search);
		}
		public void ShowBannerTopAtResultIfNecessary()
		{
			if (this.adsConfig == null)
			{
				return;
			}
			this.ShowTopBanner(this.adsConfig.banner_top_result);
		}
		public void ShowBannerBottomAtHistoryIfNecessary()
		{
			if (this.adsConfig == null)
			{
				return;
			}
			this.ShowBottomBanner(this.adsConfig.banner_bottom_history);
		}
		public void ShowBannerBottomAtRequestIfNecessary()
		{
			if (this.adsConfig == null)
			{
				return;
			}
			this.ShowBottomBanner(this.adsConfig.banner_bottom_request);
		}
		public void ShowBannerBottomAtLeaderboardIfNecessary()
		{
			if (this.adsConfig == null)
			{
				return;
			}
			this.ShowBottomBanner(this.adsConfig.banner_bottom_leaderboard);
		}
		public void ShowInterstitialLeaderboardIfNecessary()
		{
		}
	}
}
