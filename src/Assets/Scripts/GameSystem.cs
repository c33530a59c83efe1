/*
 * Builds a single persistent GameSystem object that creates the app's manager components as child
 * objects. It also holds shared state such as the user profile, the ads settings and a saved count
 * of correct answers. Instance creates the object on first use, runs Initialize and keeps it
 * across scene loads. Start then fetches a remote version and ads config in the background. The
 * user profile is read from and written to a JSON file in the document directory through
 * SaveLoadControl.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using QuizMaker;
using Facebook.Unity;
using QuizMaker.AppStateMachine;
using QuizMaker.Auth;
using QuizMaker.Server;
using UnityEngine;
using QuizMaker.UI;
using UnityEngine.Networking;
using UnityEngine.Serialization;
using SimpleJSON;
using Object = System.Object;

/// <summary>
/// Pairs a numeric id with a text entry; Initialize fills speechList with these.
/// </summary>
public class Speech
{
	public int id;
	public string speechText;

	public Speech(int id, string speech)
	{
		this.id = id;
		this.speechText = speech;
	}
}

public class GameSystem : MonoBehaviour
{
		
	
	#region FIELD

	/// <summary>
	/// Assigned only inside Instance.
	/// </summary>
	private static GameSystem instance = null;

	//Save IsFirst Load
	public int _isFirstLoad = 1;
	public FacebookAuthManager facebookAuthManager;

	public DataManager dataManager;
	public StateMachine stateMachine;
	public UserProfile userProfile;
	public UserProfile opponentProfile;
	public string server_version_name;
	public int server_version_code;
	public AdsConfig adsConfig;
	/// <summary>
	/// Backing field for LocalCorrects; Initialize reloads it from PlayerPrefs.
	/// </summary>
	public int _localCorrects = 0;
	public string currentPlayerNameFromFacebook;

	
	public QuestionLevel questionLevel = QuestionLevel.LEVEL_EASY;
	

	public RateSystem rateSystem;
	
	//speech
	public List<Speech> speechList;
	public SaveLoadControl saveLoadControl;
	
	#endregion
	
	#region PROPERTIES

	public int LocalCorrects
	{
		get { return _localCorrects; }
		// Setting the value also stores it in PlayerPrefs under local_corrects so it outlasts a
		// restart; writing _localCorrects directly skips that save.
		set
		{
			_localCorrects = value;
			PlayerPrefs.SetInt("local_corrects", _localCorrects);
		}
	}


#endregion

			/// <summary>
			/// Returns the existing instance. On the first call it builds a new GameObject, adds
			/// this component, runs Initialize and only then marks the object to survive scene
			/// loads. Start, and with it the version download, runs on a later frame.
			/// </summary>
			public static GameSystem Instance()
		{
			if (instance == null && !is_initilize)
			{
				GameObject go = new GameObject("GameSystem");
				instance = go.AddComponent<GameSystem>();
				instance.Initialize();
				DontDestroyOnLoad(go);

				return instance;
			}
			else
			{
				return instance;
			}
		}

		void Start()
		{
			// No callback is passed, so the result only lands in the server version fields and in
			// adsConfig.
			StartCoroutine(DownLoadGameVersion(null));
		}





		private static bool is_initilize = false;

		void Initialize()
		{
			// Restores the count saved by the LocalCorrects setter, or 0 if none was saved.
			_localCorrects = PlayerPrefs.GetInt("local_corrects", 0);

			//init RateSystem
			GameObject goRateSystem = new GameObject("RateSystem");
			// Each manager object is parented to this one, so it shares this object's lifetime
			// across scene loads.
			goRateSystem.transform.SetParent(transform);
			rateSystem = goRateSystem.AddComponent<RateSystem>();

			speechList = new List<Speech>
			{
				new Speech(1, "sMNagl¥"),
				new Speech(2, "ehÁml¥"),
				new Speech(3, "suMsresIr"),
				new Speech(4, "Rbjab;eLIg"),
				new Speech(5, "s‘yEmn"),
				new Speech(6, "RbwgeLIg"),
				new Speech(7, "GrKuN"),
				new Speech(8, "BUEkEmn"),
				new Speech(9, "eronbEnßm")
			};

			adsConfig = new AdsConfig();
			adsConfig.Log();
			saveLoadControl = new SaveLoadControl();
			// saveLoadControl must exist before this call, because the profile is read through it.
			LoadUserProfileLocal();

			
			
				
				GameObject goAppLifecycleManager = new GameObject("AppLifecycleManager");
				goAppLifecycleManager.transform.SetParent(transform);
				goAppLifecycleManager.AddComponent<AppLifecycleManager>();
			

			
			GameObject goFacebookAuthManager = new GameObject("FacebookAuthManager");
			goFacebookAuthManager.transform.SetParent(transform);
			facebookAuthManager = goFacebookAuthManager.AddComponent<FacebookAuthManager>();

			GameObject goProfileManager = new GameObject("ProfileManager");
			goProfileManager.transform.SetParent(transform);
			
			// Hands the Facebook manager to ProfileManager's static field directly.
			ProfileManager.facebookAuthManager = facebookAuthManager.GetComponent<FacebookAuthManager>();



			GameObject goGameManager = new GameObject("GameManager");
			goGameManager.transform.SetParent(transform);
			goGameManager.AddComponent<GameManager>();



			GameObject goFireBaseAPI = new GameObject("FireBaseAPI");
			goFireBaseAPI.transform.SetParent(transform);
			goFireBaseAPI.AddComponent<QuizMaker.Server.FirebaseAPI>();

			GameObject goFireBaseManager = new GameObject("FireBaseManager");
			goFireBaseManager.transform.SetParent(transform);
			goFireBaseManager.AddComponent<FireBaseDatabaseManager>();


		}

		public void LoadUserProfileLocal()
		{
			string userProfileString = saveLoadControl.LoadJsonFromDocumentDirectory("tmp.ab.1.json");
			// An empty or missing result gives a default UserProfile instead of a parsed one.
			if (!string.IsNullOrEmpty(userProfileString))
			{
				userProfile = new UserProfile(userProfileString);
			}
			else
			{
				userProfile = new UserProfile();
			}
		}

		public void SaveUserProfileLocal()
		{
			// Overwrites the same file that LoadUserProfileLocal reads.
			saveLoadControl.saveJsonDirectly(userProfile.ExportAsJSON().ToString(), "tmp.ab.1.json");
		}

		/// <summary>
		/// Runs action once after delayInSeconds of scaled time, as a coroutine owned by this
		/// object.
		/// </summary>
		public void Exec(float delayInSeconds, System.Action action)
		{
			StartCoroutine(Wait(delayInSeconds, action));
		}

		public IEnumerator Wait(float seconds, System.Action action)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}
		
		/// <summary>
		/// Reads the android version fields, the ads flags and api_version from the config JSON. If
		/// callBack is given, it gets true on success and false on a request error.
		/// </summary>
		public IEnumerator DownLoadGameVersion(System.Action<bool> callBack)
		{
			string url = "http://config.example/games/battlequiz/configs/currentversion.json";
			WWW www = new WWW(url);
			yield return www;
			// Only a request error counts as failure here.
			if (www.error == null)
			{
				JSONNode Json = JSONNode.Parse(www.text);
				server_version_name = Json["android"]["version_name"].Value;
				server_version_code = Json["android"]["version_code"].AsInt;
				Debug.Log("Local version name: " + AppConfig.Instance.currentVersionName);
				Debug.Log("Local version code: " + AppConfig.Instance.currentVersionCode);
				Debug.Log("Server version name: " + server_version_name);
				Debug.Log("Server version code: " + server_version_code);

				adsConfig.banner_top_loader = Json["ads"]["banner_top_loader"].AsBool;
				adsConfig.banner_bottom_loader = Json["ads"]["banner_bottom_loader"].AsBool;
				adsConfig.banner_top_search = Json["ads"]["banner_top_search"].AsBool;
				adsConfig.banner_top_result = Json["ads"]["banner_top_result"].AsBool;
				adsConfig.banner_bottom_history = Json["ads"]["banner_bottom_history"].AsBool;
				adsConfig.banner_bottom_request = Json["ads"]["banner_bottom_request"].AsBool;
				adsConfig.banner_bottom_leaderboard = Json["ads"]["banner_bottom_leaderboard"].AsBool;
				adsConfig.gameover_video_counter = Json["ads"]["gameover_video_counter"].AsInt;
				adsConfig.api_version = (string)Json["api"]["api_version"];

				adsConfig.Log();
				if (callBack != null) callBack(true);
			}
			else
			{
				Debug.Log("ERROR: " + www.error);
				if (callBack != null) callBack(false);
			}
			// Disposed on both paths, after the callback has run.
			www.Dispose();
		}

		

}
