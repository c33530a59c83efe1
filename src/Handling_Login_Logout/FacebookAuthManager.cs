/*
 * Runs the Facebook login and the Firebase sign-in that follows it, reporting results through
 * static events. Awake initializes the SDK and raises onFacebookInit. FacebookConnect initializes
 * the SDK if needed, requests public_profile and email, reads id and name from the Graph /me
 * query, and passes them with the current access token to FirebaseAPI.signIn. The returned profile
 * goes through loadAvatar, which downloads or loads a cached picture before onAuthSuccessful is
 * raised, while a failing step raises onAuthFailed. Avatars are cached as PNG files under
 * persistentDataPath, keyed by fbID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Facebook.Unity;
using QuizMaker.Server;
namespace QuizMaker.Auth
{
	public class FacebookAuthManager : MonoBehaviour
	{
		/// <summary>
		/// Static, so subscribers on any scene object receive them and must unsubscribe themselves.
		/// </summary>
		public static event Action onAuthFailed;
		public static event Action<UserProfile> onAuthSuccessful;
		public static event Action<UserProfile> onProfileUpdated;
		public static event Action onFacebookInit;
		/// <summary>
		/// For fbID "123" this gives Avatar_123.png inside the app's persistent data folder.
		/// </summary>
		private string avatarPath(string fbID)
		{
			return Path.Combine(Application.persistentDataPath, "Avatar_" + fbID + ".png");
		}
		/// <summary>
		/// Kept in PlayerPrefs, so the value persists between runs; an unset key reads as an empty
		/// string.
		/// </summary>
		public string Token
		{
			get
			{
				return PlayerPrefs.GetString("KMVJQbHgVKqa3RTHvnsjznJNZJMlx5lu", string.Empty);
			}
			set
			{
				PlayerPrefs.SetString("KMVJQbHgVKqa3RTHvnsjznJNZJMlx5lu", value);
			}
		}
		/// <summary>
		/// True once any non-empty string has been stored in Token.
		/// </summary>
		public bool HasToken
		{
			get
			{
				return this.Token.Length > 0;
			}
		}
		private void Awake()
		{
			this.InitFacebook();
		}
		private void Start()
		{
		}
		private void Update()
		{
		}
		public void InitFacebook()
		{
			// Both branches activate the app and raise onFacebookInit; when the SDK is already
			// initialized, the event fires synchronously during this call, so only handlers
			// attached before then receive it.
			if (!FB.IsInitialized)
			{
				FB.Init(delegate
				{
					Debug.Log("Facebook init successfully! And start activate app.");
					FB.ActivateApp();
					if (FacebookAuthManager.onFacebookInit != null)
					{
						FacebookAuthManager.onFacebookInit();
					}
				}, null, null);
			}
			else
			{
				Debug.Log("Facebook already init, so start activate app!");
				FB.ActivateApp();
				if (FacebookAuthManager.onFacebookInit != null)
				{
					FacebookAuthManager.onFacebookInit();
				}
			}
		}
		public bool IsUserLogin()
		{
			// Before initialization this reports logged out instead of querying the SDK.
			if (!FB.IsInitialized)
			{
				Debug.Log("Facebook not yet init! Init facebook before check login!");
				return false;
			}
			return FB.IsLoggedIn;
		}
		public void FacebookConnect()
		{
			// When the SDK is not ready, login moves to facebookInitCallback, which makes the same
			// permission request after init.
			if (!FB.IsInitialized)
			{
				FB.Init(new InitDelegate(this.facebookInitCallback), null, null);
			}
			else
			{
				FB.ActivateApp();
				List<string> permission = new List<string>
				{
					"public_profile",
					"email"
				};
				FB.LogInWithReadPermissions(permission, new FacebookDelegate<ILoginResult>(this.facebookAuthCallback));
			}
		}
		private void facebookInitCallback()
		{
			if (FB.IsInitialized)
			{
				FB.ActivateApp();
				List<string> permission = new List<string>
				{
					"public_profile",
					"email"
				};
				FB.LogInWithReadPermissions(permission, new FacebookDelegate<ILoginResult>(this.facebookAuthCallback));
			}
			else
			{
				Debug.LogError("Failed to Initialize the Facebook SDK");
				if (FacebookAuthManager.onAuthFailed != null)
				{
					FacebookAuthManager.onAuthFailed();
				}
			}
		}
		private void facebookAuthCallback(ILoginResult result)
		{
			// The login result object is not inspected; FB.IsLoggedIn alone decides, so any login
			// that leaves the user logged out takes the failure path.
			if (FB.IsLoggedIn)
			{
				FB.API("/me?fields=email,name", HttpMethod.GET, delegate(IGraphResult graphResult)
				{
					// A Graph error ends the attempt as a failure, which raises onAuthFailed.
					if (!string.IsNullOrEmpty(graphResult.Error))
					{
						Debug.Log("could not get email address");
						this.onFacebookGetInfo(false, null, null, null);
						return;
					}
					string id = graphResult.ResultDictionary["id"] as string;
					string email = id;
					string displayName = graphResult.ResultDictionary["name"] as string;
					if (graphResult.ResultDictionary.ContainsKey("email"))
					{
						email = (graphResult.ResultDictionary["email"] as string);
					}
					if (graphResult.ResultDictionary.ContainsKey("name"))
					{
						// The name is also kept on GameSystem, separately from the profile.
						GameSystem.Instance().currentPlayerNameFromFacebook = (graphResult.ResultDictionary["name"] as string);
					}
					this.onFacebookGetInfo(true, email, displayName, id);
				}, (IDictionary<string, string>)null);
			}
			else
			{
				Debug.Log("User cancelled login");
				this.onFacebookGetInfo(false, null, null, null);
			}
		}
		private void onFacebookGetInfo(bool success, string email, string displayname, string id)
		{
			// The Facebook id fills both id and fbID in the profile sent to Firebase.
			UserProfile profile = new UserProfile
			{
				displayname = displayname,
				fbID = id,
				id = id
			};
			if (success)
			{
				Debug.Log("Success from facebook now start Signin with firebase......");
				Debug.Log("Token received");
				// On success, the profile returned by Firebase moves on to avatar loading, not the
				// one built here.
				FirebaseAPI.signIn(profile, AccessToken.CurrentAccessToken.TokenString, delegate(bool sucess, UserProfileResponse response)
				{
					if (sucess)
					{
						this.OnFirebaseAuthenticated(response.userProfile);
					}
					else if (FacebookAuthManager.onAuthFailed != null)
					{
						FacebookAuthManager.onAuthFailed();
					}
				});
			}
			else if (FacebookAuthManager.onAuthFailed != null)
			{
				FacebookAuthManager.onAuthFailed();
			}
		}
		public void LoginDirectlyToFirebase()
		{
			UserProfile userProfile = GameSystem.Instance().userProfile;
			// Only displayname, fbID and id are copied into a fresh profile, so the request
			// carries identity fields without the stored statistics; GameSystem's profile must be
			// non-null and an access token current.
			userProfile = new UserProfile
			{
				displayname = userProfile.displayname,
				fbID = userProfile.fbID,
				id = userProfile.id
			};
			FirebaseAPI.signIn(userProfile, AccessToken.CurrentAccessToken.TokenString, delegate(bool sucess, UserProfileResponse response)
			{
				if (sucess)
				{
					this.OnFirebaseAuthenticated(response.userProfile);
				}
				else if (FacebookAuthManager.onAuthFailed != null)
				{
					FacebookAuthManager.onAuthFailed();
				}
			});
		}
		private void OnFirebaseAuthenticated(UserProfile profile)
		{
			base.StartCoroutine(this.loadAvatar(profile, new Action<UserProfile>(this.onAvatarLoaded)));
		}
		public IEnumerator FirebaseLoading(UserProfile profile)
		{
			// Waits 4 s, then follows the same success and failure paths as
			// LoginDirectlyToFirebase.
			yield return new WaitForSeconds(4f);
			FirebaseAPI.signIn(profile, AccessToken.CurrentAccessToken.TokenString, delegate(bool sucess, UserProfileResponse response)
			{
				if (sucess)
				{
					base.StartCoroutine(this.loadAvatar(response.userProfile, new Action<UserProfile>(this.onAvatarLoaded)));
				}
				else if (FacebookAuthManager.onAuthFailed != null)
				{
					FacebookAuthManager.onAuthFailed();
				}
			});
			yield break;
		}
		public IEnumerator loadAvatar(UserProfile profile, Action<UserProfile> callback)
		{
			Debug.Log("Load avatar.......");
			// Without an fbID no download is tried, and the local cache or the default image is
			// used.
			if (!string.IsNullOrEmpty(profile.fbID))
			{
				string url = string.Format("https://graph.facebook.com/{0}/picture?width=150&height=150", profile.fbID);
				WWW www = new WWW(url);
				yield return www;
				if (string.IsNullOrEmpty(www.error) && www.texture != null)
				{
					// The sprite covers the whole downloaded texture with a centered pivot, and
					// the PNG is cached before the callback so a later offline run can load it.
					profile.avatar = Sprite.Create(www.texture, new Rect(0f, 0f, (float)www.texture.width, (float)www.texture.height), new Vector2(0.5f, 0.5f));
					www.Dispose();
					this.saveAvatarToLocal(profile.avatar, profile);
					callback(profile);
					yield break;
				}
				www.Dispose();
			}
			// Reached on an empty fbID or a failed download; either path calls the callback once.
			this.loadAvatarFromLocal(profile);
			callback(profile);
			yield break;
		}
		private void onAvatarLoaded(UserProfile profile)
		{
			if (FacebookAuthManager.onAuthSuccessful != null)
			{
				FacebookAuthManager.onAuthSuccessful(profile);
			}
		}
		private void saveAvatarToLocal(Sprite avatar, UserProfile profile)
		{
			byte[] bytes = avatar.texture.EncodeToPNG();
			File.WriteAllBytes(this.avatarPath(profile.fbID), bytes);
		}
		private void deleteAvatar(UserProfile profile)
		{
			if (File.Exists(this.avatarPath(profile.fbID)))
			{
				File.Delete(this.avatarPath(profile.fbID));
			}
		}
		private void loadAvatarFromLocal(UserProfile profile)
		{
			if (File.Exists(this.avatarPath(profile.fbID)))
			{
				byte[] data = File.ReadAllBytes(this.avatarPath(profile.fbID));
				// The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded
				// image.
				Texture2D avatarTexture = new Texture2D(1, 1);
				avatarTexture.LoadImage(data);
				// A missing file or a failed decode falls through to the bundled default avatar
				// loaded from Resources.
				if (avatarTexture != null && avatarTexture.width > 0 && avatarTexture.height > 0)
				{
					profile.avatar = Sprite.Create(avatarTexture, new Rect(0f, 0f, (float)avatarTexture.width, (float)avatarTexture.height), new Vector2(0.5f, 0.5f));
					return;
				}
			}
			Texture2D defaultTexture = Resources.Load<Texture2D>("Sprites/DefaultAvatar");
			profile.avatar = Sprite.Create(defaultTexture, new Rect(0f, 0f, (float)defaultTexture.width, (float)defaultTexture.height), new Vector2(0.5f, 0.5f));
		}
	}
}
