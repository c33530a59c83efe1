/*
 * Wraps Firebase Auth and the Realtime Database behind a single persistent MonoBehaviour whose
 * static methods forward to the stored instance. Start checks Firebase dependencies asynchronously
 * and, on success, brings the database online and sets the flag that FirebaseOnline reports.
 * Sign-in exchanges a Facebook token for a Firebase user, then loads that user's record under
 * Users/{uid} or writes a new one. getTopUsers reads a leaderboard ordered by one child field. The
 * Update methods save the profile locally first and then write one field for the signed-in user.
 * Results reach callers through callbacks run inside task continuations.
 */
using System;
using System.Collections.Generic;

using System.Collections;
using UnityEngine.Networking;

using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Unity.Editor;
using UnityEngine;
using MyCode;

namespace QuizMaker.Server
{
    public class FirebaseAPI : MonoBehaviour
    {
        /// <summary>
        /// Set once by the first Awake; every static wrapper reads it and does nothing, or returns
        /// false, while it is null.
        /// </summary>
        static FirebaseAPI singleton;
        DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
        /// <summary>
        /// Stays false until the dependency check succeeds and InitializeFirebase runs.
        /// </summary>
        bool isOnline = false;

        // Use this for initialization
        void Awake()
        {
            if (singleton != null)
            {
                // Destroying the whole GameObject also removes any other components on the
                // duplicate.
                Destroy(this.gameObject);
                return;
            }
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        // Use this for initialization
        void Start()
        {
            // Only an Available status reaches InitializeFirebase. Any other status just logs,
            // leaving isOnline false.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = task.Result;
                if (dependencyStatus == DependencyStatus.Available)
                {
                    Debug.Log("Init firebase database!");
                    InitializeFirebase();
                }
                else
                {
                    Debug.LogError(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }

        protected virtual void InitializeFirebase()
        {
            FirebaseApp app = FirebaseApp.DefaultInstance;
            // GoOnline reconnects the database client before the flag is raised, so the flag is
            // never true while the database is still offline.
            FirebaseDatabase.DefaultInstance.GoOnline();
            Debug.Log("Firebase become online!");
            isOnline = true;
        }
        
        public bool _firebaseOnline()
        {
            return isOnline;
        }

        public static bool FirebaseOnline()
        {
            // Returns false both when no instance exists and when initialization has not finished
            // yet.
            if (singleton != null)
            {
                return singleton._firebaseOnline();
            }
            return false;
        }

        #region User List by Mony
        /// <summary>
        /// orderBy defaults to money. Without a singleton the callback is never invoked.
        /// </summary>
        public static void getTopUsers(int limit, Callback<UserListResponse> callback, string orderBy = "money")
        {
            if (singleton != null)
            {
                singleton._getTopUsers(limit, callback, orderBy);
            }
        }

        public void _getTopUsers(int limit, Callback<UserListResponse> callback, string orderBy)
        {
            // OrderByChild followed by LimitToLast(limit) keeps the limit children with the
            // largest values of that field. For example, limit 10 with money gives the ten richest
            // users.
            FirebaseDatabase.DefaultInstance.GetReference("Users").OrderByChild(orderBy).LimitToLast(limit).GetValueAsync().ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    Debug.Log("Handle the error...");
                    // On failure the callback gets a null response, so callers must not read it
                    // when the flag is false.
                    if (callback != null) callback(false, null);
                }
                else if (task.IsCompleted)
                {
                    List<UserProfile> userTopList = new List<UserProfile>();
                    UserListResponse response = new UserListResponse();
                    foreach (DataSnapshot item in task.Result.Children)
                    {
                        UserProfile userInTopList = new UserProfile();
                        userInTopList.statistic = new Statistic();
                        
                        // Each record must hold fbID, money, displayname and a statistic map with
                        // all six counters. A missing one makes the conversion throw, and the
                        // callback is not reached.
                        var dict = (IDictionary)item.Value;
                        userInTopList.id = item.Key;
                        userInTopList.fbID = dict["fbID"].ToString();
                        // Database values come back as boxed objects, so each one is turned into a
                        // string and parsed into the field's numeric type.
                        userInTopList.money = long.Parse(dict["money"].ToString());
                        userInTopList.displayname = dict["displayname"].ToString();

						IDictionary statistic = (IDictionary)dict["statistic"];
						userInTopList.statistic.correctAnswers = int.Parse(statistic["correctAnswers"].ToString());
                        userInTopList.statistic.incorrectAnswers = int.Parse(statistic["incorrectAnswers"].ToString());
                        userInTopList.statistic.totalQuestions = int.Parse(statistic["totalQuestions"].ToString());
                        userInTopList.statistic.totalGames = int.Parse(statistic["totalGames"].ToString());
                        userInTopList.statistic.totalMillionaires = int.Parse(statistic["totalMillionaires"].ToString());
                        userInTopList.statistic.bestGame = long.Parse(statistic["bestGame"].ToString());
                        // Level is derived with integer division. For example, 25 correct answers
                        // give 25/10 + 1 = 3, and 0 to 9 give level 1. UpdateCorrectAnswers uses
                        // the same formula.
                        int level = ((userInTopList.statistic.correctAnswers) / 10) + 1;
                        userInTopList.level = level;

                        userTopList.Add(userInTopList);
                    }

					response.userProfile = userTopList;
                    if (callback != null) callback(true, response);
                }
            });
        }
        #endregion

        #region Sign In
        public static void signIn(UserProfile user, string token, Callback<UserProfileResponse> callback)
        {
            if (singleton != null)
            {
                singleton._signIn(user, token, callback);
            }
        }

        public void _signIn(UserProfile user, string token, Callback<UserProfileResponse> callback)
        {
            Debug.Log("Signin with firebase......");
            FirebaseAuth auth = FirebaseAuth.DefaultInstance;
            // The Facebook access token is exchanged for a Firebase credential before the Firebase
            // sign-in.
            Credential credential = FacebookAuthProvider.GetCredential(token);
            auth.SignInWithCredentialAsync(credential).ContinueWith(task =>
            {
                UserProfileResponse response = new UserProfileResponse();
                // The response holds the caller's own UserProfile object, so the changes below
                // land on that same instance.
                response.userProfile = user;
                // Canceled and failed sign-ins both invoke the callback with false and an error
                // message, and stop there.
                if (task.IsCanceled)
                {
                    Debug.Log("SignInWithCredentialAsync was canceled.");
                    response.error = new Error();
                    response.error.message = "SignInWithCredentialAsync was canceled.";
                    if (callback != null) callback(false, response);
                    return;
                }
                if (task.IsFaulted)
                {
                    Debug.Log("SignInWithCredentialAsync encountered an error: " + (task.Exception).ToString());
                    response.error = new Error();
                    response.error.message = "SignInWithCredentialAsync encountered an error: " + (task.Exception).ToString();
                    if (callback != null) callback(false, response);
                    return;
                }

                FirebaseUser newUser = task.Result;
                Debug.LogFormat("User signed in successfully: {0} ({1})",
                    newUser.DisplayName, newUser.UserId);
                // The Firebase user id becomes the profile id and the key of the user's node under
                // Users.
                response.userProfile.id = newUser.UserId;
                Debug.Log("Display name: " + newUser.DisplayName);
                Debug.Log("User id: " + newUser.UserId);
                Debug.Log("Provider User id: " + newUser.ProviderId);
                Debug.Log("Photo Url: " + newUser.PhotoUrl);
                Debug.Log("Phone number: " + newUser.PhoneNumber);

                DatabaseReference userList = FirebaseDatabase.DefaultInstance.GetReference("Users");
                // A second continuation, nested inside the first, reads the user's record only
                // after sign-in has succeeded.
                userList.Child(newUser.UserId).GetValueAsync().ContinueWith(x =>
                {
                    if (x.IsFaulted)
                    {
                        response.error = new Error();
                        response.error.message = "GetValueAsync encountered an error: " + (x.Exception).ToString();
                        if (callback != null) callback(false, response);
                        return;
                    }
                    // A null snapshot and an empty one are both treated as a new user and written
                    // with writeNewUser. Only the empty case sets level 1 first.
                    if (x.Result == null)
                    {
                        Debug.Log("null!");
                        writeNewUser(response.userProfile);
                        // Success is reported as soon as the write has started; the write's own
                        // task is not awaited.
                        if (callback != null) callback(true, response);
                    }
                    else if (!x.Result.HasChildren)
                    {
                        Debug.Log("no children!");
                        Debug.Log("Snapshot has not child, so write new user");
                        response.userProfile.level = 1;
                        writeNewUser(response.userProfile);
                        if (callback != null) callback(true, response);
                    }
                    else
                    {
                        // For an existing record, money, level and all statistics are replaced by
                        // the stored values, while fields such as the display name keep what the
                        // caller passed in.
                        response.userProfile.statistic = new Statistic();
                        response.userProfile.money = long.Parse(x.Result.Child("money").Value.ToString());
                        response.userProfile.level = int.Parse(x.Result.Child("level").Value.ToString());
                        response.userProfile.statistic.correctAnswers = int.Parse(x.Result.Child("statistic").Child("correctAnswers").Value.ToString());
                        response.userProfile.statistic.incorrectAnswers = int.Parse(x.Result.Child("statistic").Child("incorrectAnswers").Value.ToString());
                        response.userProfile.statistic.totalQuestions = int.Parse(x.Result.Child("statistic").Child("totalQuestions").Value.ToString());
                        response.userProfile.statistic.totalGames = int.Parse(x.Result.Child("statistic").Child("totalGames").Value.ToString());
                        response.userProfile.statistic.totalMillionaires = int.Parse(x.Result.Child("statistic").Child("totalMillionaires").Value.ToString());
                        response.userProfile.statistic.bestGame = long.Parse(x.Result.Child("statistic").Child("bestGame").Value.ToString());
                        
                        if (callback != null) callback(true, response);
                    }
                });
            });
        }
        #endregion

        void OnAuthenticated()
        {
            // Relies on FireBaseDatabaseManager's Awake having already set its static
            // databaseManager.
            FireBaseDatabaseManager.databaseManager.FindUser();
        }
        
        IEnumerator FindUser()
        {
            // Waits one second before running the same lookup as OnAuthenticated.
            yield return new WaitForSeconds(1f);
            FireBaseDatabaseManager.databaseManager.FindUser();
        }

        public void writeNewUser(UserProfile user)
        {
            // The whole profile is serialized and written over Users/{id}, replacing every child
            // already there. user.id must be set first, as _signIn does.
            string json = user.ToJson();
            FirebaseDatabase.DefaultInstance.RootReference.Child("Users").Child(user.id).SetRawJsonValueAsync(json);
        }

        public static void UpdateMoney(UserProfile user, long money = 0)
        {
			// The local save happens before the sign-in check, so the local copy is updated even
			// when nothing is sent to the database.
			GameSystem.Instance().SaveUserProfileLocal();

			// The database path uses the current Firebase user's id, not the id of the profile
			// passed in.
			FirebaseUser firUser = FirebaseAuth.DefaultInstance.CurrentUser;
			if (firUser == null || string.IsNullOrEmpty(firUser.UserId))
				return;

			// money defaults to 0, and that is the value written when the argument is left out.
			FirebaseDatabase.DefaultInstance.GetReference("Users").Child(firUser.UserId).Child("money").SetValueAsync(money);
		}

        public static void UpdateTotalGame(UserProfile user, int totalGames)
        {
			GameSystem.Instance().SaveUserProfileLocal();

			FirebaseUser firUser = FirebaseAuth.DefaultInstance.CurrentUser;
			if (firUser == null || string.IsNullOrEmpty(firUser.UserId))
				return;

			FirebaseDatabase.DefaultInstance.GetReference("Users").Child(firUser.UserId).Child("statistic").Child("totalGames").SetValueAsync(totalGames);
		}

        public static void UpdateCorrectAnswers(UserProfile user, int correctAnswers)
        {
			GameSystem.Instance().SaveUserProfileLocal();

			FirebaseUser firUser = FirebaseAuth.DefaultInstance.CurrentUser;
			if (firUser == null || string.IsNullOrEmpty(firUser.UserId))
				return;

			FirebaseDatabase.DefaultInstance.GetReference("Users").Child(firUser.UserId).Child("statistic").Child("correctAnswers").SetValueAsync(correctAnswers);
            // Level is kept in step with correct answers. For example, 37 gives 37/10 + 1 = 4.
            int level = (correctAnswers / 10) + 1;
            FirebaseDatabase.DefaultInstance.GetReference("Users").Child(firUser.UserId).Child("level").SetValueAsync(level);
		}

        public static void UpdateTotalQuestions(UserProfile user, int totalQuestions)
        {
			GameSystem.Instance().SaveUserProfileLocal();

			FirebaseUser firUser = FirebaseAuth.DefaultInstance.CurrentUser;
			if (firUser == null || string.IsNullOrEmpty(firUser.UserId))
				return;

			FirebaseDatabase.DefaultInstance.GetReference("Users").Child(firUser.UserId).Child("statistic").Child("totalQuestions").SetValueAsync(totalQuestions);
		}

        public static void UpdateTotalMillionaires(UserProfile user, int totalMillionaires)
        {
			GameSystem.Instance().SaveUserProfileLocal();

			FirebaseUser firUser = FirebaseAuth.DefaultInstance.CurrentUser;
			if (firUser == null || string.IsNullOrEmpty(firUser.UserId))
				return;

			FirebaseDatabase.DefaultInstance.GetReference("Users").Child(firUser.UserId).Child("statistic").Child("totalMillionaires").SetValueAsync(totalMillionaires);
		}

        public static void UpdateBestGame(UserProfile user, int bestGame)
        {
			GameSystem.Instance().SaveUserProfileLocal();

			FirebaseUser firUser = FirebaseAuth.DefaultInstance.CurrentUser;
			if (firUser == null || string.IsNullOrEmpty(firUser.UserId))
				return;

			FirebaseDatabase.DefaultInstance.GetReference("Users").Child(firUser.UserId).Child("statistic").Child("bestGame").SetValueAsync(bestGame);
		}

	}
}
