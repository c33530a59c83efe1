/*
 * Holds the app's settings as a ScriptableObject asset, loaded from Resources on first access to
 * Instance and cached statically. Setters change the loaded asset at runtime, serverUrl builds the
 * address from IP and port, and the count of games since the last ad lives in PlayerPrefs.
 */
using UnityEngine;

namespace QuizMaker
{
	[CreateAssetMenu(fileName = "ApplicationCfg", menuName = "Settings/Application config")]
	public class AppConfig : ScriptableObject
	{
		private static AppConfig _instance = null;
		public static AppConfig Instance
		{
			get
			{
				if (_instance == null)
				{
					// If no asset is at this path, Load returns null and the next access tries
					// again.
					_instance = Resources.Load<AppConfig>("Settings/ApplicationCfg");
				}
				return _instance;
			}
		}

		[Header("Game settings")]
		public GameMode gameMode;
		public string currentVersionName;
		public int currentVersionCode;

		[Header("Server settings")]
		public string serverIP;
		public string serverPort;

		[Header("Advertising settings")]
		public bool showAdAfterGame;
		public int showAdEachNGames = 3;
		public string androidGameId;
		public string iOSGameId;

		[Header("Single mode settings")]
		public int questionsInAGame;

		public string serverUrl
		{
			get { return "http://" + serverIP + ":" + serverPort + "/"; }
		}

		public void SetServerIP(string ip)
		{
			serverIP = ip;
		}

		public void SetServerPort(string port)
		{
			serverPort = port;
		}

		public void SetQuestionsNumberInAGame(int number)
		{
			questionsInAGame = number;
		}

		public int gamesAfterLastAd
		{
			// This returns 0 until the key has been set.
			get { return PlayerPrefs.GetInt("GamesAfterLastAd"); }
			set { PlayerPrefs.SetInt("GamesAfterLastAd", value); }
		}
	}
}
