/*
 * Handles signing in, either with a username and password or through the Facebook SDK, and all
 * these paths end in loginCallback, which stores the returned token and asks ServerAPI for the
 * user profile. A loaded profile then gets an avatar before onAuthSuccessful is raised. The avatar
 * comes from the Facebook picture, or else from a PNG cached in persistent data, or else from a
 * bundled default sprite. Failures along the way raise onAuthFailed. The events are static, so
 * listeners subscribe on the class rather than on an instance. CheckSavedToken restores an earlier
 * session by sending the stored token through the same profile fetch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using QuizMaker.Server;
using Facebook.Unity;

namespace QuizMaker.Auth
{
    public class AuthManager : MonoBehaviour
    {
        /// <summary>
        /// Raised when Facebook init or login fails, when the server rejects sign-in, sign-up or
        /// Facebook connect, and when the profile fetch with a token fails.
        /// </summary>
        public static event Action onAuthFailed;
        public static event Action<UserProfile> onAuthSuccessful;
        public static event Action<UserProfile> onProfileUpdated;

        /// <summary>
        /// One fixed file, so only one user's avatar is cached at a time; saveAvatarToLocal
        /// overwrites it and SignOut deletes it.
        /// </summary>
        private string avatarPath {
            get {
                return Path.Combine(Application.persistentDataPath, "Avatar.png");
            }
        }

        /// <summary>
        /// Kept in PlayerPrefs so it survives restarts; an empty string means no session, and both
        /// SignOut and a failed profile fetch reset it to empty.
        /// </summary>
        public string Token {
            get {
                return PlayerPrefs.GetString("KMVJQbHgVKqa3RTHvnsjznJNZJMlx5lu", string.Empty);
            }
            set {
                PlayerPrefs.SetString("KMVJQbHgVKqa3RTHvnsjznJNZJMlx5lu", value);
            }
        }

        public bool HasToken {
            get {
                return Token.Length > 0;
            }
        }

        /// <summary>
        /// Raises no event at all when no token is stored, so callers must handle that case
        /// themselves.
        /// </summary>
        public void CheckSavedToken()
        {
            if(HasToken) {
                onTokenLoaded(Token);
            }
        }

        /// <summary>
        /// Returns false without contacting the server when either field is empty; true only means
        /// the request was sent, and the outcome arrives later as onAuthSuccessful or onAuthFailed.
        /// </summary>
        public bool SignIn(string username, string password)
        {
            if(username.Length > 0 && password.Length > 0) {
                ServerAPI.signIn(username, password, loginCallback);
                return true;
            }
            return false;
        }

        public bool SignUp(string username, string password)
        {
            if(username.Length > 0 && password.Length > 0) {
                ServerAPI.signUp(username, password, loginCallback);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the session locally and raises no event; a later CheckSavedToken then does
        /// nothing.
        /// </summary>
        public void SignOut()
        {
            if(FB.IsInitialized) {
                FB.LogOut();
            }

            Token = string.Empty;
            deleteAvatar();
        }

        /// <summary>
        /// When the SDK is not yet initialized, login continues in facebookInitCallback after init
        /// finishes; both paths ask for the same public_profile and email read permissions.
        /// </summary>
        public void FacebookConnect()
        {
            if(!FB.IsInitialized) {
                FB.Init(facebookInitCallback);
            } else {
                FB.ActivateApp();
                var perms = new List<string>() { 
                    "public_profile", "email"
                };
                FB.LogInWithReadPermissions (perms, facebookAuthCallback);
            }
        }

        private void facebookInitCallback()
        {
            if(FB.IsInitialized) {
                FB.ActivateApp();
                var perms = new List<string>() { 
                    "public_profile", "email"
                };
                FB.LogInWithReadPermissions (perms, facebookAuthCallback);
            } else {
                Debug.LogError ("Failed to Initialize the Facebook SDK");
                if(onAuthFailed != null) {
                    onAuthFailed();
                }
            }
        }

        /// <summary>
        /// After a successful login this queries the Graph API for id, name and email; a cancelled
        /// login or a Graph error reaches onFacebookGetInfo with success false.
        /// </summary>
        private void facebookAuthCallback(ILoginResult result) {
            if (FB.IsLoggedIn) {
                FB.API("/me?fields=email,name", HttpMethod.GET, delegate(IGraphResult graphResult) {
                    if (!string.IsNullOrEmpty(graphResult.Error)) {
                        Debug.Log("could not get email address");
                        onFacebookGetInfo(false, null, null, null);
                        return;
                    }

                    string id = graphResult.ResultDictionary["id"] as string;

					// if user has just given permission of email address
					string email = id;
					if (graphResult.ResultDictionary.ContainsKey("email")) {
						email = graphResult.ResultDictionary["email"] as string;
					}
					string username = graphResult.ResultDictionary["name"] as string;

                    foreach(var key in graphResult.ResultDictionary.Keys) {
                        Debug.Log("Key :" + key + ", Value: " + graphResult.ResultDictionary[key]);
                    }
                    Debug.Log("User login name: " + username);
                    Debug.Log("User login email: " + email);

                    if(graphResult.ResultDictionary.ContainsKey("name")) {
                        GameSystem.Instance().currentPlayerNameFromFacebook = graphResult.ResultDictionary["name"] as string;
                    }

                    onFacebookGetInfo(true, email, username, id);
                });

            } else {
                Debug.Log("User cancelled login");
                onFacebookGetInfo(false, null, null, null);
            }
        }

        /// <summary>
        /// On success this passes the Facebook id, name and email to the server, whose reply joins
        /// the password sign-in path in loginCallback.
        /// </summary>
        private void onFacebookGetInfo(bool success, string email, string displayname, string id)
        {
            UserProfile profile = new UserProfile();
            profile.displayname = displayname;
            profile.fbID = id;
            profile.id = id;
            
            if(success) {
                ServerAPI.facebookConnect(id, displayname, email, loginCallback);
            } else {
                if(onAuthFailed != null) {
                    onAuthFailed();
                }
            }
        }

        /// <summary>
        /// Tries the 150x150 Facebook picture when fbID is set and caches it as PNG, so a later
        /// load that fails to download can fall back to that file; every path calls callback
        /// exactly once.
        /// </summary>
        public IEnumerator loadAvatar(UserProfile profile, Action<UserProfile> callback)
        {
            Debug.Log("Load avatar.......");

            if(!string.IsNullOrEmpty(profile.fbID)) {
                string url = string.Format("https://graph.facebook.com/{0}/picture?width=150&height=150", profile.fbID);
                using WWW www = new WWW(url);
                yield return www;

                if(string.IsNullOrEmpty(www.error) && www.texture != null) {
                    profile.avatar = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
                    saveAvatarToLocal(profile.avatar);

                    callback(profile);
                    yield break;
                }
            }

            loadAvatarFromLocal(profile);
            callback(profile);
        }

        /// <summary>
        /// Works like loadAvatar, but it never reads or writes the local cache, so the signed-in
        /// user's cached file stays as it is; the fallback is the bundled default sprite.
        /// </summary>
        public IEnumerator loadOpponentAvatar(UserProfile profile, Action<UserProfile> callback)
        {
            Debug.Log("Load avatar.......");

            if(!string.IsNullOrEmpty(profile.fbID)) {
                string url = string.Format("https://graph.facebook.com/{0}/picture?width=150&height=150", profile.fbID);
                using WWW www = new WWW(url);
                yield return www;

                if(string.IsNullOrEmpty(www.error) && www.texture != null) {
                    profile.avatar = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));

                    callback(profile);
                    yield break;
                }
            }
            Texture2D defaultTexture = Resources.Load<Texture2D>("Sprites/DefaultAvatar");
            profile.avatar = Sprite.Create(defaultTexture, new Rect(0, 0, defaultTexture.width, defaultTexture.height), new Vector2(0.5f, 0.5f));
            
            callback(profile);
        }

        private void loginCallback(bool success, LoginResponse res)
        {
            if(success) {
                onTokenLoaded(res.token);
            } else {
                if(onAuthFailed != null) {
                    onAuthFailed();
                }
                // res is checked for null on failure before its error message is logged.
                if(res != null && res.error != null) {
                    Debug.LogError(res.error.message);
                }
            }
        }

        /// <summary>
        /// The token is saved before the fetch, so the profile request and any later updateProfile
        /// call both use it.
        /// </summary>
        private void onTokenLoaded(string token)
        {
            Token = token;
            ServerAPI.getUserProfile(Token, onProfileLoaded);
        }

        private void onProfileLoaded(bool success, UserProfileResponse res)
        {
            if(success) {
                StartCoroutine(loadAvatar(res.userProfile, onAvatarLoaded));
            } else {
                // Clearing the token here stops CheckSavedToken from retrying the same rejected
                // token on the next launch.
                Token = string.Empty;
                if(onAuthFailed != null) {
                    onAuthFailed();
                }
            }
        }

        private void onAvatarLoaded(UserProfile profile)
        {
            if(onAuthSuccessful != null) {
                onAuthSuccessful(profile);
            }
        }

        private void saveAvatarToLocal(Sprite avatar)
        {
            var bytes = avatar.texture.EncodeToPNG();
            File.WriteAllBytes(avatarPath, bytes);
        }

        private void deleteAvatar()
        {
            if(File.Exists(avatarPath)) {
                File.Delete(avatarPath);
            }
        }

        private void loadAvatarFromLocal(UserProfile profile)
        {
            if(File.Exists(avatarPath)) {
                var bytes = File.ReadAllBytes(avatarPath);

                // LoadImage replaces the 1x1 placeholder size with the size of the decoded image;
                // the size check decides whether to use it or the default.
                Texture2D tempTexture = new Texture2D(1, 1);
                tempTexture.LoadImage(bytes);
                if(tempTexture != null && tempTexture.width > 0 && tempTexture.height > 0) {
                    profile.avatar = Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), new Vector2(0.5f, 0.5f));

                    return;
                }
            }
            Texture2D defaultTexture = Resources.Load<Texture2D>("Sprites/DefaultAvatar");
            profile.avatar = Sprite.Create(defaultTexture, new Rect(0, 0, defaultTexture.width, defaultTexture.height), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Fetches the profile again with the stored token; onProfileUpdated is raised only on
        /// success, and a failure raises nothing.
        /// </summary>
        public void updateProfile()
        {
            ServerAPI.getUserProfile(Token, onProfileUpdatedLocal);
        }

        private void onProfileUpdatedLocal(bool success, UserProfileResponse res)
        {
            if(success) {
                if(onProfileUpdated != null) {
                    onProfileUpdated(res.userProfile);
                }
            }
        }
    }
}
