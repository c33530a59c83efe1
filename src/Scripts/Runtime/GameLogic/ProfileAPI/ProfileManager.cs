/*
 * Keeps the signed-in user's profile in static state and wraps game and topic server calls behind
 * static methods. Awake makes the first instance a persistent singleton, picks up the auth and
 * game managers from the same GameObject, and subscribes to scene loads and AuthManager events;
 * any later instance destroys its GameObject. A successful auth sets Profile, profile updates
 * replace it while keeping the old avatar, and follow or unfollow replies overwrite its topic list
 * and raise events. The private call classes hold a caller's callback until ServerAPI answers,
 * then reduce the reply to a bool and, for two of them, an info object.
 */
using System;
using QuizMaker.Auth;
using QuizMaker.Server;
using QuizMaker.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace QuizMaker
{
    public class ProfileManager : MonoBehaviour
    {
	    #region Field
	    // exposed field
	    public static event Action OnFollowTopicsSuccessful;
        public static event Action OnFollowTopicsFailed;
        public static event Action<UserProfile> OnUpdateProfile;
        public static event Action<int[]> OnChangeFollowedTopics;

        #endregion

        #region Properties
        /// <summary>
        /// True once onAuthSuccessful has stored a profile.
        /// </summary>
        public static bool Initialized
        {
            get
            {
                return Profile != null;
            }
        }

        public static UserProfile Profile
        {
            get;
            private set;
        }
        #endregion
        
        #region Field

        // singleton hidden field
        public static AuthManager authManager;
        public static FacebookAuthManager facebookAuthManager;
        public static GameManager gameManager;
        /// <summary>
        /// The first Awake claims this; later instances destroy their own GameObject before
        /// touching any static state.
        /// </summary>
        private static  ProfileManager singleton;

        #endregion
	    
        void Awake()
        {
            if (singleton != null)
            {
                Destroy(gameObject);
                return;
            }
            singleton = this;

            authManager = GetComponent<AuthManager>();
            // The Facebook manager is replaced only when one sits on this object; otherwise a
            // value set earlier from outside is kept.
            if (GetComponent<FacebookAuthManager>() != null) facebookAuthManager = GetComponent<FacebookAuthManager>();

            gameManager = GetComponent<GameManager>();
            DontDestroyOnLoad(gameObject);

            // Subscribed once, by the surviving singleton, so each event is handled a single time.
            SceneManager.sceneLoaded += onSceneLoaded;
            AuthManager.onAuthSuccessful += onAuthSuccessful;
            AuthManager.onProfileUpdated += onProfileUpdated;
        }


        /// <summary>
        /// Each time the scene named Auth loads, the saved token is checked again.
        /// </summary>
        void onSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == "Auth")
            {
                authManager.CheckSavedToken();
            }
        }

        private void onAuthSuccessful(UserProfile profile)
        {
            Profile = profile;
        }

       
        /// <summary>
        /// Only starts a refresh on authManager; this class learns of the new profile through the
        /// onProfileUpdated event.
        /// </summary>
        public static void UpdateProfile()
        {
            authManager.updateProfile();
        }
        
        #region Callbacks

        /// <summary>
        /// Profile must already be set, because its avatar is copied onto the incoming profile
        /// before that profile replaces it; listeners then get the new profile.
        /// </summary>
        private void onProfileUpdated(UserProfile profile)
        {
            profile.avatar = Profile.avatar;
            Profile = profile;

            if (OnUpdateProfile != null) OnUpdateProfile(Profile);
        }

        #endregion

        #region Topics

        public static void FollowTopics(Topic[] topics)
        {
            // Only the ids are sent, in the same order as topics; an empty array sends an empty id
            // list.
            var ids = new int[topics.Length];
            for (var i = 0; i < ids.Length; i++)
            {
                ids[i] = topics[i].id;
            }
            ServerAPI.followTopics(authManager.Token, ids, onFollowTopics);
        }

        /// <summary>
        /// The server's topic list replaces the local one instead of being merged into it, so
        /// Profile must be set. The success event fires before the change event.
        /// </summary>
        private static void onFollowTopics(bool success, FollowTopicsResponse res)
        {
            if (success)
            {
                Profile.topics = res.topics;
                if (OnFollowTopicsSuccessful != null) OnFollowTopicsSuccessful();
                if (OnChangeFollowedTopics != null) OnChangeFollowedTopics(Profile.topics);
            }
            else
            {
                if (OnFollowTopicsFailed != null) OnFollowTopicsFailed();
            }
        }

        public static void UnfollowTopics(Topic[] topics)
        {
            var ids = new int[topics.Length];
            for (var i = 0; i < ids.Length; i++)
            {
                ids[i] = topics[i].id;
            }
            // Same flow as FollowTopics with the unfollow endpoint. Its handler raises the same
            // success and failure events, so listeners can't tell the two apart.
            ServerAPI.unfollowTopics(authManager.Token, ids, onUnfollowTopics);
        }
        private static void onUnfollowTopics(bool success, FollowTopicsResponse res)
        {
            if (success)
            {
                Profile.topics = res.topics;
                if (OnFollowTopicsSuccessful != null) OnFollowTopicsSuccessful();
                if (OnChangeFollowedTopics != null) OnChangeFollowedTopics(Profile.topics);
            }
            else
            {
                if (OnFollowTopicsFailed != null) OnFollowTopicsFailed();
            }
        }

        #endregion

        public static void GetPlaceInTopic(int topicID, Callback<GetPlaceInTopicResponse> callback)
        {
            ServerAPI.getPlaceInTopic(authManager.Token, topicID, callback);
        }
        /// <summary>
        /// False while no profile is set; otherwise a linear scan of the followed ids.
        /// </summary>
        public static bool IsTopicFollowedByMe(int topicID)
        {
            if (Profile != null)
            {
                foreach (int id in Profile.topics)
                {
                    if (id == topicID) return true;
                }
            }
            return false;
        }

        #region API

        public static void WaitForAnotherPlayer(string gameID, Action<bool> callback)
        {
            // The call object isn't stored here; the onLoad delegate handed to ServerAPI holds the
            // only reference to it.
            new APICallWaitForAnotherPlayer(gameID, callback);
        }
        public static void SkipQuestion(string gameID, int questionID, Action<bool> callback)
        {
            new APICallSkipQuestion(gameID, questionID, callback);
        }
        public static void Answer(int answerID, string gameID, int questionID, Action<bool> callback)
        {
            new APICallAnswer(answerID, gameID, questionID, callback);
        }
        public static void WaitBothPlayers(string gameID, string timeStatus, Action<bool, GameInfoUpdate> callback)
        {
            new APICallWaitBothPlayers(gameID, timeStatus, callback);
            
        }
        public static void GameConnectionUpdate(string gameID, int questionID, Action<bool, GameConnectionUpdate> callback)
        {
            new APICallGameConnectionUpdate(gameID, questionID, callback);
            
        }
        #endregion

        #region API Call Classes
        /// <summary>
        /// Reports true only when the request succeeded and the reply's own success flag is set.
        /// </summary>
        private class APICallAnswer
        {
            public APICallAnswer(int answerID, string gameID, int questionID, Action<bool> callback)
            {
                this.callback = callback;
                ServerAPI.answer(authManager.Token, answerID, gameID, questionID, new Callback<AnswerResponse>(this.onLoad));
            }

            private void onLoad(bool success, AnswerResponse res)
            {
                // res is read whenever success is true, so a successful request must come with a
                // reply; on failure, && skips res.
                callback(success && res.success);
            }

            private Action<bool> callback;
        }
        /// <summary>
        /// Uses the AnswerResponse shape and the same success rule as APICallAnswer.
        /// </summary>
        private class APICallSkipQuestion
        {
            public APICallSkipQuestion(string gameID, int questionID, Action<bool> callback)
            {
                this.callback = callback;
                ServerAPI.skipQuestion(authManager.Token, gameID, questionID, new Callback<AnswerResponse>(this.onLoad));
            }

            private void onLoad(bool success, AnswerResponse res)
            {
                callback(success && res.success);
            }

            private Action<bool> callback;
        }

        /// <summary>
        /// Reports true only when the request succeeded and readyBool says the other player is
        /// ready.
        /// </summary>
        private class APICallWaitForAnotherPlayer
        {
            public APICallWaitForAnotherPlayer(string gameID, Action<bool> callback)
            {
                this.callback = callback;
                ServerAPI.waitForAnotherPlayer(authManager.Token, gameID, new Callback<WaitForAnotherPlayerResponse>(this.onLoad));
            }

            private void onLoad(bool success, WaitForAnotherPlayerResponse res)
            {
                callback(success && res.readyBool);
            }

            private Action<bool> callback;
        }

        private class APICallWaitBothPlayers
        {
            public APICallWaitBothPlayers(string gameID, string timeStatus, Action<bool, GameInfoUpdate> callback)
            {
                this.callback = callback;
                ServerAPI.waitBothPlayers(authManager.Token, gameID, timeStatus, new Callback<WaitBothPlayersResponse>(this.onLoad));
            }

            private void onLoad(bool success, WaitBothPlayersResponse res)
            {
                // Unlike the bool-only calls, success passes through unchanged and info is null
                // when no reply came back, so callers must check both.
                callback(success, res != null ? res.info : null);
            }

            private Action<bool, GameInfoUpdate> callback;
        }

        private class APICallGameConnectionUpdate
        {
            public APICallGameConnectionUpdate(string gameID, int questionID, Action<bool, GameConnectionUpdate> callback)
            {
                this.callback = callback;
                ServerAPI.connectionUpdate(authManager.Token, gameID, questionID, new Callback<GameConnectionResponse>(this.onLoad));
            }

            private void onLoad(bool success, GameConnectionResponse res)
            {
                // Same pattern as APICallWaitBothPlayers: success passes through, and info is null
                // without a reply.
                callback(success, res != null ? res.info : null);
            }

            private Action<bool, GameConnectionUpdate> callback;
        }

        #endregion

    }

}
