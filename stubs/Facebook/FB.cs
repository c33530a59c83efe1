// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a plain sign-in. The user comes from settings: the
// environment variables FB_USER_ID and FB_USER_NAME (the name defaults to the id). Without FB_USER_ID a login is
// cancelled, so nobody is signed in unless one is configured. Init reports ready on the next frame; login
// completes at once, calling its callback; the "/me" graph call answers the user's id and name. As on a device, the login is remembered across
// starts (the file facebook-session.txt in UnityEngine.Application.persistentDataPath) until LogOut.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        /// <summary>
        /// The real SDK's HttpMethod also has POST and DELETE; this stub has only GET.
        /// </summary>
        GET
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public class AccessToken
    {
        internal AccessToken(string userId, string userName)
        {
            UserId = userId;
            UserName = userName;
            TokenString = "fb-token-" + userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }

        internal string UserName { get; private set; }
    }

    internal class FacebookResult : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        private static string SessionPath
        {
            get { return Path.Combine(Application.persistentDataPath, "facebook-session.txt"); }
        }

        /// <summary>
        /// onHideUnity and authResponse are ignored here; the real SDK calls onHideUnity when its
        /// own UI hides or shows the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            AccessToken.CurrentAccessToken = null;
            if (File.Exists(SessionPath))
            {
                string[] lines = File.ReadAllLines(SessionPath);
                if (lines.Length >= 2)
                {
                    AccessToken.CurrentAccessToken = new AccessToken(lines[0], lines[1]);
                }
            }
            if (onInitComplete != null)
            {
                // As on a device, the SDK reports that it is ready a frame later.
                UnityMainThreadDispatcher.Instance().Enqueue(() => onInitComplete());
            }
        }

        /// <summary>
        /// Empty in this stub; the real SDK logs an app activation event for Facebook analytics.
        /// </summary>
        public static void ActivateApp()
        {
        }

        /// <summary>
        /// permissions are ignored here; the real SDK asks the user for them in its login dialog.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            FacebookResult result = new FacebookResult();
            string userId = Environment.GetEnvironmentVariable("FB_USER_ID");
            if (string.IsNullOrEmpty(userId))
            {
                result.ResultDictionary = new Dictionary<string, object> { { "cancelled", true } };
            }
            else
            {
                string userName = Environment.GetEnvironmentVariable("FB_USER_NAME");
                if (string.IsNullOrEmpty(userName))
                {
                    userName = userId;
                }
                AccessToken.CurrentAccessToken = new AccessToken(userId, userName);
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllLines(SessionPath, new string[] { userId, userName });
                result.ResultDictionary = new Dictionary<string, object>
                {
                    { "user_id", userId },
                    { "access_token", AccessToken.CurrentAccessToken.TokenString }
                };
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            if (File.Exists(SessionPath))
            {
                File.Delete(SessionPath);
            }
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            FacebookResult result = new FacebookResult();
            AccessToken token = AccessToken.CurrentAccessToken;
            if (token == null)
            {
                result.Error = "An active access token must be used to query information about the current user.";
            }
            else if (query.Split('?')[0].TrimEnd('/') != "/me")
            {
                result.Error = "Unsupported graph request: " + query;
            }
            else
            {
                result.ResultDictionary = new Dictionary<string, object>
                {
                    { "id", token.UserId },
                    { "name", token.UserName }
                };
            }
            if (result.Error != null)
            {
                result.ResultDictionary = new Dictionary<string, object>();
            }
            if (callback != null)
            {
                callback(result);
            }
        }
    }
}
