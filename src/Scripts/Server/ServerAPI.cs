/*
 * Sends quiz-game requests to an HTTP backend and hands typed replies to callbacks. One persistent
 * MonoBehaviour instance is kept, and each public static method forwards to its instance
 * counterpart. That counterpart starts a coroutine running api_call with an action name and a flat
 * key/value string array. api_call posts the pairs as a form signed with a Date header, an Order
 * header and a hash field, waits for the reply, then parseResponse decodes the JSON into the
 * requested Response subtype. If no instance exists, a static call does nothing and its callback
 * is never invoked.
 */
using System.Collections;
using UnityEngine;
using System;
using Facebook.Unity;

namespace QuizMaker.Server {
public class ServerAPI : MonoBehaviour, IServerAPI {
	
	/// <summary>
	/// Set by the first instance to wake; every static entry point checks it before forwarding.
	/// </summary>
	private static ServerAPI singleton;

	/// <summary>
	/// Any later instance destroys its own GameObject, so only the first survives, and
	/// DontDestroyOnLoad keeps it across scene loads.
	/// </summary>
	private void Awake() {
		if (singleton != null) {
			Destroy (gameObject);
			return;
		}

		singleton = this;
		DontDestroyOnLoad (gameObject);
	}

	/// <summary>
	/// Data alternates key and value, for example {"token", t, "topic", "5"} gives the fields
	/// token=t and topic=5. The callback runs once the request ends, through parseResponse.
	/// </summary>
	private IEnumerator api_call<T>(string action, string[] data, Callback<T> callback) where T : Response  {
		if (singleton != null) {
			WWWForm form = new WWWForm ();
			// A request with no parameters still gets one placeholder pair, so the form and the
			// Order header and hash below always have data to cover.
			if(data.Length == 0) {
				data = new string[] {"key", "val"};
			}
			// Steps in pairs and stops before the last index, so a trailing key without a value is
			// dropped; five elements give two fields.
			for (int i = 0; i < data.Length - 1; i += 2) {
				form.AddField (data[i], data[i+1]);
			}
			// The same local-time string goes into both the Date header and the hash input, so the
			// two must come from this single value.
			string date = DateTime.Now.ToString();
			var headers = form.headers;
			headers["Date"] = date;
			// The Order header and the hash are built from the full data array, including any
			// placeholder pair, but the hash field itself is not in that array.
			headers["Order"] = Util.generateOrderString(data);
			form.AddField ("hash", Util.generateHash(data, date));
			// action is appended directly to the configured server URL, so the two together must
			// form the endpoint address.
			WWW w = new WWW (AppConfig.Instance.serverUrl + action, form.data, headers);
			yield return w;
			// A request counts as successful only when WWW reports no error text; the body is
			// passed along either way.
			parseResponse(string.IsNullOrEmpty (w.error), w.text, callback);
		}
	}

	/// <summary>
	/// The callback receives (false, null) on a transport failure, an empty body or an exception
	/// thrown while parsing. It receives (false, response) when the server's error.id is above 0,
	/// and (true, response) otherwise.
	/// </summary>
	private void parseResponse<T> (bool success, string json, Callback<T> callback) where T : Response {
		// Emptying the body sends failed requests down the (false, null) path below.
		if (!success)
			json = string.Empty;
		T parsedResponse = null;
		if (json.Length > 0) {
			try {
				parsedResponse = JsonUtility.FromJson<T>(json);
				if(callback != null) {
					// Reading error.id assumes the decoded reply has an error object; if it is
					// null, the exception path below is taken.
					if(parsedResponse.error.id > 0) {
						callback (false, parsedResponse);
					} else {
						callback (success, parsedResponse);
					}
				}
				return;

			} catch(Exception e) {
				// If decoding succeeded and the exception came later, from reading error or from
				// the callback, the method returns without calling the callback again. Only a
				// failed decode falls through to (false, null).
				Debug.LogError(e.Message);
				if (parsedResponse != null)
					return;
			}
		}
		if (callback != null) {
			callback (false, null);
		}
	}
	
	/// <summary>
	/// Each static wrapper like this one silently drops the request when no instance has woken yet.
	/// </summary>
	public static void signIn(string username, string password, Callback<LoginResponse> callback) {
		if (singleton != null) {
			singleton._signIn(username, password, callback);
		}
	}
	public void _signIn(string username, string password, Callback<LoginResponse> callback) {
		// The password is never sent itself; only its Util.Sha256 digest goes out as
		// password_hash.
		StartCoroutine (api_call ("signin", new string[] {"username", username, "password_hash", Util.Sha256(password)}, callback));
	}
	
	public static void signUp(string username, string password, Callback<LoginResponse> callback) {
		if (singleton != null) {
			singleton._signUp(username, password, callback);
		}
	}
	public void _signUp(string username, string password, Callback<LoginResponse> callback) {
		StartCoroutine (api_call ("signup", new string[] {"username", username, "password_hash", Util.Sha256(password)}, callback));
	}
	
	public static void facebookConnect(string fbID, string displayname, string email, Callback<LoginResponse> callback) {
		if (singleton != null) {
			singleton._facebookConnect(fbID, displayname, email, callback);
		}
	}
	public void _facebookConnect(string fbID, string displayname, string email, Callback<LoginResponse> callback) {
		StartCoroutine (api_call ("facebook-connect", new string[] {"fbID", fbID, "displayname", displayname, "email", email}, callback));
	}
	
	public static void getUserProfile(string token, Callback<UserProfileResponse> callback) {
		if (singleton != null) {
			singleton._getUserProfile(token, callback);
		}
	}
	public void _getUserProfile(string token, Callback<UserProfileResponse> callback) {
		StartCoroutine (api_call ("get-user-profile", new string[] {"token", token}, callback));
	}
	
	/// <summary>
	/// The static name and the instance method name differ, but both send the get-user-info action.
	/// </summary>
	public static void getUserInfoData(string player_id, Callback<UserInfoResponse> callback) {
		if (singleton != null) {
			singleton._getUserInfo(player_id, callback);
		}
	}
	public void _getUserInfo(string player_id, Callback<UserInfoResponse> callback) {
		StartCoroutine (api_call ("get-user-info", new string[] {"player_id", player_id}, callback));
	}
	
	public static void updatePlayerCoins(Callback<Response> callback) {
		if (singleton != null) {
			singleton._updatePlayerCoins(callback);
		}
	}
	public static void getGameRequestData(Callback<GameRequestResponse> callback) {
		if (singleton != null) {
			singleton._getGameRequestData(callback);
		}
	}
	public static void getGameHistoriesData(int limit, int skip, Callback<GameHistoriesResponse> callback) {
		if (singleton != null) {
			singleton._getGameHistoriesData(limit, skip, callback);
		}
	}
	/// <summary>
	/// This and the next two methods read ProfileManager.Profile.id, so a profile must be loaded
	/// before they are called.
	/// </summary>
	public void _updatePlayerCoins(Callback<Response> callback) {
		StartCoroutine (api_call ("update-coins", new string[] {"player_id", ProfileManager.Profile.id}, callback));
	}
	public void _getGameHistoriesData(int limit, int skip, Callback<GameHistoriesResponse> callback) {
		StartCoroutine (api_call ("get-game-histories", new string[] {"player_id", ProfileManager.Profile.id, "limit", limit.ToString(), "skip", skip.ToString()}, callback));
	}
	public void _getGameRequestData(Callback<GameRequestResponse> callback) {
		StartCoroutine (api_call ("get-game-request", new string[] {"player_id", ProfileManager.Profile.id}, callback));
	}
	
	public static void getGeneralData(Callback<GeneralDataResponse> callback) {
		if (singleton != null) {
			singleton._getGeneralData(callback);
		}
	}
	public void _getGeneralData(Callback<GeneralDataResponse> callback) {
		// The empty array becomes the placeholder pair inside api_call.
		StartCoroutine (api_call ("get-general-data", new string[] {}, callback));
	}
	
	public static void followTopics(string token, int[] ids, Callback<FollowTopicsResponse> callback) {
		if (singleton != null) {
			singleton._followTopics(token, ids, callback);
		}
	}
	public void _followTopics(string token, int[] ids, Callback<FollowTopicsResponse> callback) {
		// Topic ids are joined with commas, for example {3, 7} becomes "3,7"; an empty array sends
		// an empty string.
		StartCoroutine (api_call ("follow-topics", new string[] {"token", token, "ids", string.Join(",", Array.ConvertAll<int, string>(ids, Convert.ToString))}, callback));
	}
	
	public static void unfollowTopics(string token, int[] ids, Callback<FollowTopicsResponse> callback) {
		if (singleton != null) {
			singleton._unfollowTopics(token, ids, callback);
		}
	}
	public void _unfollowTopics(string token, int[] ids, Callback<FollowTopicsResponse> callback) {
		StartCoroutine (api_call ("unfollow-topics", new string[] {"token", token, "ids", string.Join(",", Array.ConvertAll<int, string>(ids, Convert.ToString))}, callback));
	}
	
	public static void findGame(string token, int topicID, Callback<FindGameResponse> callback) {
		if (singleton != null) {
			singleton._findGame(token, topicID, callback);
		}
	}
	public void _findGame(string token, int topicID, Callback<FindGameResponse> callback) {
		StartCoroutine (api_call ("find-game", new string[] {"token", token, "topic", topicID.ToString()}, callback));
	}
	
	public static void waitForAnotherPlayer(string token, string gameID, Callback<WaitForAnotherPlayerResponse> callback) {
		if (singleton != null) {
			singleton._waitForAnotherPlayer(token, gameID, callback);
		}
	}
	public void _waitForAnotherPlayer(string token, string gameID, Callback<WaitForAnotherPlayerResponse> callback) {
		StartCoroutine (api_call ("wait-for-another-player", new string[] {"token", token, "game_id", gameID}, callback));
	}
	
	public static void answer(string token, int answerID, string gameID, int questionID, Callback<AnswerResponse> callback) {
		if (singleton != null) {
			singleton._answer(token, answerID, gameID, questionID, callback);
		}
	}
	public void _answer(string token, int answerID, string gameID, int questionID, Callback<AnswerResponse> callback) {
		StartCoroutine (api_call ("answer", new string[] {"token", token, "game_id", gameID, "question_id", questionID.ToString(), "answer_id", answerID.ToString()}, callback));
	}

	public static void skipQuestion(string token, string gameID, int questionID, Callback<AnswerResponse> callback) {
		if (singleton != null) {
			singleton._skipQuestion(token, gameID, questionID, callback);
		}
	}
	public void _skipQuestion(string token, string gameID, int questionID, Callback<AnswerResponse> callback) {
		StartCoroutine (api_call ("skip-question", new string[] {"token", token, "game_id", gameID, "question_id", questionID.ToString()}, callback));
	}

	public static void connectionUpdate(string token, string gameID, int questionID, Callback<GameConnectionResponse> callback) {
		if (singleton != null) {
			singleton._connectionUpdate(token, gameID, questionID, callback);
		}
	}
	public void _connectionUpdate(string token, string gameID, int questionID, Callback<GameConnectionResponse> callback) {
		StartCoroutine (api_call ("connection-update", new string[] {"token", token, "game_id", gameID, "question_id", questionID.ToString()}, callback));
	}
	
	public static void waitBothPlayers(string token, string gameID, string timeStatus, Callback<WaitBothPlayersResponse> callback) {
		if (singleton != null) {
			singleton._waitBothPlayers(token, gameID, timeStatus, callback);
		}
	}
	public void _waitBothPlayers(string token, string gameID, string timeStatus, Callback<WaitBothPlayersResponse> callback) {
		// The action name gets the ads config api_version appended, so the endpoint depends on
		// that config value, and GameSystem must be ready before this call.
		StartCoroutine (api_call ("wait-both-players" + GameSystem.Instance().adsConfig.api_version, new string[] {"token", token, "game_id", gameID, "timer_status", timeStatus}, callback));
	}
	
	public static void getQuestionsCountByTopic(int topicID, Callback<GetQuestionsCountByTopicResponse> callback) {
		if (singleton != null) {
			singleton._getQuestionsCountByTopic(topicID, callback);
		}
	}
	public void _getQuestionsCountByTopic(int topicID, Callback<GetQuestionsCountByTopicResponse> callback) {
		StartCoroutine (api_call ("get-questions-count-by-topic", new string[] { "topic", topicID.ToString()}, callback));
	}
	
	public static void getPlaceInTopic(string token, int topicID, Callback<GetPlaceInTopicResponse> callback) {
		if (singleton != null) {
			singleton._getPlaceInTopic(token, topicID, callback);
		}
	}
	public void _getPlaceInTopic(string token, int topicID, Callback<GetPlaceInTopicResponse> callback) {
		StartCoroutine (api_call ("get-place-in-topic", new string[] {"token", token, "topic", topicID.ToString()}, callback));
	}
	
	public static void getLeaderboardForTopic(int topicID, Callback<GetLeaderboardForTopicResponse> callback) {
		if (singleton != null) {
			singleton._getLeaderboardForTopic(topicID, callback);
		}
	}
	public void _getLeaderboardForTopic(int topicID, Callback<GetLeaderboardForTopicResponse> callback) {
		StartCoroutine (api_call ("get-leaderboard-by-topic", new string[] {"topic", topicID.ToString()}, callback));
	}
	
	public static void getAppSettings(Callback<GetAppSettingsResponse> callback) {
		if (singleton != null) {
			singleton._getAppSettings(callback);
		}
	}
	public void _getAppSettings(Callback<GetAppSettingsResponse> callback) {
		StartCoroutine (api_call ("get-app-settings", new string[] {}, callback));
	}
	
}
}
