/*
 * Keeps the first instance in the static databaseManager, which survives scene loads, and reads
 * and writes fixed children of the database's Users node. AddNewUser writes a JSON object under
 * 002 and a plain string under 003. UpdateUserScore writes score under 003. FindUser reads 002 and
 * logs each of its children from a task continuation.
 */
using Firebase.Database;
using UnityEngine;

using Firebase;
using Firebase.Unity.Editor;

public class FireBaseDatabaseManager : MonoBehaviour {
    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    public static FireBaseDatabaseManager databaseManager;
    
    // Use this for initialization
    void Awake () //not Start()!!!
    {
        // Only the first instance is stored; later instances stay alive but nothing references
        // them.
        if (databaseManager == null)
        {
            databaseManager = this;
            DontDestroyOnLoad(databaseManager);
        }
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    protected virtual void InitializeFirebase()
    {
        FirebaseApp app = FirebaseApp.DefaultInstance;
    }

    public void AddNewUser()
    {
        DatabaseReference userList = FirebaseDatabase.DefaultInstance.GetReference("Users");

        userList.Child("002").SetRawJsonValueAsync("{\"name\":\"sample\",\"score\":200}");
        
        // SetValueAsync replaces the whole 003 node, so any score child written there by
        // UpdateUserScore is replaced by the string.
        FirebaseDatabase.DefaultInstance.GetReference("Users").Child("003").SetValueAsync("hello");
    }

    public void UpdateUserScore(int score)
    {
        DatabaseReference userList = FirebaseDatabase.DefaultInstance.GetReference("Users");
        userList.Child("003").Child("score").SetValueAsync(score);
    }

    public void FindUser()
    {
        DatabaseReference userList = FirebaseDatabase.DefaultInstance.GetReference("Users");

        userList.Child("002").GetValueAsync().ContinueWith(x =>
        {
            if(x.Result == null)
            {
                Debug.Log("null!");
            }
            else if (!x.Result.HasChildren)
            {
                Debug.Log("no children!");
            }
            else
            {
                foreach (var item in x.Result.Children)
                {
                    Debug.Log(item.ToString());
                }
            }
        });
    }
}
