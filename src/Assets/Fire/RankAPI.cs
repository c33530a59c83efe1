/*
 * Response classes for server replies. Each one derives from Response, so every reply carries an
 * error field next to its own payload: a token, profiles, general data, game requests, histories,
 * followed topic ids or a found game. The ready and answer replies store their flags as strings,
 * and read-only properties turn those strings into booleans.
 */
using QuizMaker;

namespace QuizMaker.Server
{
    [System.Serializable]
    public class Response
    {
        public Error error;
    }

    [System.Serializable]
    public class LoginResponse : Response
    {
        public string token;
    }

    [System.Serializable]
    public class UserProfileResponse: Response
    {
        public UserProfile userProfile;
        public Firebase.Auth.FirebaseUser firebaseUser;
    }

    [System.Serializable]
    public class UserListResponse: Response
    {
        public System.Collections.Generic.List<UserProfile> userProfile;
    }

    [System.Serializable]
    public class GeneralDataResponse: Response
    {
        public GeneralData data;
    }

    public class GameRequestResponse : Response
    {
        public GameRequest[] game_requests;
    }

    public class GameHistoriesResponse : Response
    {
        public GameHistory[] games;
    }

    public class UserInfoResponse : Response
    {
        public UserProfile profile;
    }
    [System.Serializable]
    public class FollowTopicsResponse : Response
    {
        public int[] topics;
    }


    [System.Serializable]
    public class FindGameResponse : Response
    {
        public string status;
        public GameInfo game;
    }

    [System.Serializable]
    public class WaitForAnotherPlayerResponse : Response
    {
        public string readyString;
        /// <summary>
        /// True only when readyString is exactly "true". "True", null or any other text gives
        /// false.
        /// </summary>
        public bool readyBool
        {
            get { return readyString == "true"; }
        }
    }

    [System.Serializable]
    public class AnswerResponse : Response
    {
        public string successString;
        /// <summary>
        /// Same string check as readyBool: only the exact text "true" counts as success.
        /// </summary>
        public bool success
        {
            get { return successString == "true"; }
        }
    }

}
