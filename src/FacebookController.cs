/*
 * Drives the login screen's panels from Facebook and Firebase sign-in events. Start hides the top,
 * bottom and loading groups and subscribes to the static FacebookAuthManager events. When
 * GameSystem already holds a stored profile, Start then shows either the login panel or the user
 * panel, depending on the Facebook login state. Sign-in runs either from the connect button or,
 * once the SDK reports a logged-in user after init, from an automatic coroutine. Both routes end
 * in onAuthSuccessful or onAuthFailed, which hide the loading panel and turn the trobber off, and
 * OnDestroy removes the same three handlers.
 */
using QuizMaker.Auth;
using QuizMaker.Server;
using System;
using System.Collections;
using UnityEngine;
namespace QuizMaker
{
	public class FacebookController : MonoBehaviour
	{
		[SerializeField]
		private UserPanelController userPanelController;
		[SerializeField]
		private GameObject panelLogin;
		[SerializeField]
		private GameObject groupTop;
		[SerializeField]
		private GameObject groupBottom;
		[SerializeField]
		private GameObject panelLoading;
		[SerializeField]
		public Trobber trobber;
		private void Start()
		{
			this.groupTop.SetActive(false);
			this.groupBottom.SetActive(false);
			this.panelLoading.SetActive(false);
			// The events are static and keep a reference to this instance until OnDestroy removes
			// the handlers, so a handler left attached would still run against this controller's
			// panels after it is destroyed.
			FacebookAuthManager.onAuthSuccessful += new Action<UserProfile>(this.onAuthSuccessful);
			FacebookAuthManager.onAuthFailed += new Action(this.onAuthFailed);
			FacebookAuthManager.onFacebookInit += new Action(this.onFacebookInit);
			this.LogTest(1);
			// Without a stored profile nothing more is shown here, and the groups stay hidden
			// until onFacebookInit or an auth event arrives.
			if (GameSystem.Instance().userProfile != null)
			{
				this.LogTest(2);
				this.userPanelController.initialize(GameSystem.Instance().userProfile);
				// IsUserLogin returns false while the SDK is not initialized, so this branch also
				// covers Facebook not having finished starting.
				if (!ProfileManager.facebookAuthManager.IsUserLogin())
				{
					this.LogTest(3);
					this.panelLogin.SetActive(true);
					this.groupTop.SetActive(true);
					this.groupBottom.SetActive(true);
					this.panelLoading.SetActive(false);
					this.trobber.TurnOff();
				}
				else
				{
					this.LogTest(4);
					this.panelLogin.SetActive(false);
					this.userPanelController.gameObject.SetActive(true);
					this.groupTop.SetActive(true);
					this.groupBottom.SetActive(true);
					this.panelLoading.SetActive(false);
					this.trobber.TurnOff();
				}
				this.LogTest(5);
			}
		}
		private void Update()
		{
		}
		public void LogTest(int number)
		{
		}
		private void OnDestroy()
		{
			// A new delegate for the same method on the same instance compares equal to the one
			// added in Start, so this detaches it.
			FacebookAuthManager.onAuthSuccessful -= new Action<UserProfile>(this.onAuthSuccessful);
			FacebookAuthManager.onAuthFailed -= new Action(this.onAuthFailed);
			FacebookAuthManager.onFacebookInit -= new Action(this.onFacebookInit);
			this.LogTest(6);
		}
		public void OnClickFacebookConnect()
		{
			this.LogTest(7);
			// The loading panel and trobber stay on until onAuthSuccessful or onAuthFailed turns
			// them off.
			this.panelLoading.SetActive(true);
			this.trobber.TurnOn();
			ProfileManager.facebookAuthManager.FacebookConnect();
		}
		private void onFacebookInit()
		{
			this.LogTest(8);
			if (!ProfileManager.facebookAuthManager.IsUserLogin())
			{
				this.LogTest(9);
				this.panelLogin.SetActive(true);
				this.groupTop.SetActive(true);
				this.groupBottom.SetActive(true);
				this.trobber.TurnOff();
				this.panelLoading.SetActive(false);
			}
			else
			{
				this.LogTest(10);
				this.groupTop.SetActive(true);
				this.groupBottom.SetActive(true);
				this.panelLogin.SetActive(false);
				this.userPanelController.gameObject.SetActive(true);
				// When offline, no sign-in is attempted; the user panel is shown and the loading
				// panel is left as it was.
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					this.LogTest(11);
					base.StartCoroutine(this.StartAutoSignin());
				}
			}
		}
		private void onAuthFailed()
		{
			this.LogTest(12);
			Debug.Log("Login failed!");
			// The panel depends on whether the Facebook session is still live, so a failed
			// Firebase step with a live Facebook login still shows the user panel.
			if (!ProfileManager.facebookAuthManager.IsUserLogin())
			{
				this.LogTest(13);
				this.panelLogin.SetActive(true);
				this.userPanelController.gameObject.SetActive(false);
			}
			else
			{
				this.LogTest(14);
				this.panelLogin.SetActive(false);
				this.userPanelController.gameObject.SetActive(true);
			}
			this.groupTop.SetActive(true);
			this.groupBottom.SetActive(true);
			this.panelLoading.SetActive(false);
			this.trobber.TurnOff();
			this.LogTest(15);
		}
		private void onAuthSuccessful(UserProfile profile)
		{
			this.LogTest(16);
			UserProfile userProfile;
			// The cloud profile wins when there is no local one or it has at least as many games;
			// for example, cloud 10 against local 12 keeps the local profile and takes only id,
			// fbID, displayname and avatar from the cloud.
			if (GameSystem.Instance().userProfile == null || profile.statistic.totalGames >= GameSystem.Instance().userProfile.statistic.totalGames)
			{
				this.LogTest(17);
				userProfile = profile;
				GameSystem.Instance().userProfile = profile;
				GameSystem.Instance().SaveUserProfileLocal();
				Debug.Log("Take profile from cloud");
			}
			else
			{
				this.LogTest(18);
				userProfile = GameSystem.Instance().userProfile;
				userProfile.id = profile.id;
				userProfile.fbID = profile.fbID;
				userProfile.displayname = profile.displayname;
				userProfile.avatar = profile.avatar;
				GameSystem.Instance().SaveUserProfileLocal();
				Debug.Log("Take profile from local");
			}
			this.LogTest(19);
			this.userPanelController.gameObject.SetActive(true);
			this.userPanelController.initialize(userProfile);
			this.panelLogin.SetActive(false);
			this.panelLoading.SetActive(false);
			this.trobber.TurnOff();
		}
		private IEnumerator StartAutoSignin()
		{
			this.LogTest(20);
			yield return new WaitForSeconds(0.1f);
			this.LogTest(21);
			this.panelLoading.SetActive(true);
			this.trobber.TurnOn();
			// A profile without a Facebook id needs the full Facebook login, while one with an id
			// signs in to Firebase directly with the current access token.
			if (GameSystem.Instance().userProfile == null || string.IsNullOrEmpty(GameSystem.Instance().userProfile.fbID))
			{
				this.LogTest(22);
				ProfileManager.facebookAuthManager.FacebookConnect();
			}
			else
			{
				this.LogTest(23);
				// Polls every 0.1 s with no time limit until FirebaseAPI reports online;
				// LoginDirectlyToFirebase then reads GameSystem's profile, which the check above
				// has shown is non-null.
				while (!FirebaseAPI.FirebaseOnline())
				{
					yield return new WaitForSeconds(0.1f);
				}
				ProfileManager.facebookAuthManager.LoginDirectlyToFirebase();
			}
			yield break;
		}
	}
}
