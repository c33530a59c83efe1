/*
 * Shows a popup listing up to 50 of the player's past battles, fetched from the server and laid
 * out as rows in a grid. ShowPopup pools the old rows and requests the data. onLoadData then takes
 * rows from that pool, sizes the content area and passes each row to InitViewWithItem, which fills
 * in the result, crowns, score and topic and then fetches the opponent's profile.
 * loadOpponentAvatar gets the opponent picture from a disk cache, a download or a bundled default.
 * A shared counter turns the loading spinner off once as many avatars have loaded as there are
 * histories, and Start must run before any cleanup because it creates the pool list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuizMaker;
using QuizMaker.MenuScene;
using QuizMaker.Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class BattleHistoriesController : Popup
{
    /// <summary>
    /// Parent of the row objects; the cell height of its GridLayoutGroup drives the computed
    /// content height.
    /// </summary>
    [SerializeField] private RectTransform content;
    /// <summary>
    /// Template row: hidden until data arrives, then reused as the first row and cloned for any
    /// rows the pool cannot supply.
    /// </summary>
    [SerializeField] private RectTransform defaultItem;
    /// <summary>
    /// Shown when the server call fails or returns no games.
    /// </summary>
    [SerializeField] private Text textListStatus;

    [SerializeField] public Trobber trobber;
    
    private const string PROFILE_IMG_PATH = "/FacebookProfile/";
    
    /// <summary>
    /// Rows parked by CleanOldItem, handed out again by onLoadData before any new clone is made.
    /// </summary>
    private List<RectTransform> itemPooling;

    /// <summary>
    /// Counts opponent avatars applied since the popup was last enabled, compared against
    /// totalHistories to decide when to stop the spinner.
    /// </summary>
    private int profileLoadedCounter;
    private int totalHistories;

    private GridLayoutGroup gridGroup;
    
    protected override void Start()
    {
        base.Start();
        gridGroup = content.GetComponent<GridLayoutGroup>();
        defaultItem.gameObject.SetActive(false);
        textListStatus.gameObject.SetActive(false);
        itemPooling = new List<RectTransform>();
    }

    public override void HidePopup()
    {
        base.HidePopup();
        AdManager.instance.HideAllBanner();
    }

    public override void ShowPopup()
    {
        textListStatus.gameObject.SetActive(false);
        defaultItem.gameObject.SetActive(false);
        // Rows from the previous showing are deactivated and pooled before the new request, so
        // stale entries are not visible while loading.
        CleanOldItem();
        base.ShowPopup();
        
        LoadGameRequestFromServers();
        base.ShowPopup();
        AdManager.instance.ShowBannerBottomAtHistoryIfNecessary();
    }

    private void OnEnable()
    {
        // Reset here and not on each request, so the counter starts from zero each time the popup
        // object is enabled.
        profileLoadedCounter = 0;
        totalHistories = 0;
    }

    private void OnDisable()
    {
        CleanOldItem();
    }

    /// <summary>
    /// Moves every current child of content into the pool and deactivates it; Contains stops a
    /// child from being pooled twice, and children are neither destroyed nor reparented. Relies on
    /// Start having created itemPooling.
    /// </summary>
    private void CleanOldItem()
    {
        for (int i = 0; i < content.transform.childCount; i++)
        {
            Transform child = content.transform.GetChild(i);
            RectTransform childRect = child.GetComponent<RectTransform>();
            if (!itemPooling.Contains(childRect))
            {
                itemPooling.Add(childRect);
            }
            child.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Starts the spinner if one is assigned, then asks for the first 50 histories at offset 0; the
    /// result arrives in onLoadData.
    /// </summary>
    public void LoadGameRequestFromServers()
    {
        if (trobber != null)
            trobber.TurnOn();
        ServerAPI.getGameHistoriesData(50, 0, onLoadData);
    }

    /// <summary>
    /// Same request as LoadGameRequestFromServers, but after a one-second delay and without
    /// touching the spinner.
    /// </summary>
    IEnumerator pauseAndRequest()
    {
        yield return new WaitForSeconds(1.0f);
        ServerAPI.getGameHistoriesData(50, 0, onLoadData);
    }
    
    private void onLoadData(bool success, GameHistoriesResponse res)
    {
        if (gameObject.activeSelf)
        {
            textListStatus.gameObject.SetActive(false);
        }
        
        // Pools everything again so rows from an earlier response are hidden and can be reused
        // before the new list is built.
        CleanOldItem();
        if (success)
        {
            int count = res.games.Count();
            totalHistories = count;
            if (count > 0)
            {
                // Height = cell height × count + 10 per row + 20 bottom padding; for example, 3
                // games with a 100-unit cell give 300 + 30 + 20 = 350.
                int paddingBot = 20;
                int spacing = 10 * count;
                defaultItem.gameObject.SetActive(true);
                for (int i = 0; i < count; i++)
                {
                    RectTransform instance;
                    // Row 0 is always the template itself. CleanOldItem may have pooled it as a
                    // child of content, so it is removed from the pool to keep it from also being
                    // handed out as a later row.
                    if (i == 0)
                    {
                        instance = defaultItem;
                        itemPooling.Remove(instance);
                    }
                    else
                    {
                        // Later rows take the first pooled object, and the template is cloned only
                        // when the pool is empty.
                        if (itemPooling.Count > 0)
                        {
                            instance = itemPooling[0];
                            itemPooling.Remove(instance);
                        }
                        else
                        {
                            instance = Instantiate(defaultItem);
                        }
                    }
                    instance.gameObject.SetActive(true);
                    GameHistory historyServer = res.games[i];
                    GameHistoryItem historyUI = instance.GetComponent<GameHistoryItem>();
                    InitViewWithItem(historyUI, historyServer);
                    // SetParent keeps the world transform by default, so local scale is set back
                    // to 1 afterwards to match the grid.
                    instance.transform.SetParent(content);
                    instance.localScale = new Vector3(1, 1, 1);
                }
                content.sizeDelta = new Vector2(content.sizeDelta.x, gridGroup.cellSize.y * count + spacing + paddingBot);
                    
            }
            else
            {
                // An empty list is handled like a failure: the status text shows and the spinner
                // stops here, since no avatar load would ever stop it.
                textListStatus.gameObject.SetActive(true);
                if (trobber != null)
                    trobber.TurnOff();
            }
        }
        else
        {
            textListStatus.gameObject.SetActive(true);
            if (trobber != null)
                trobber.TurnOff();
        }
    }

    /// <summary>
    /// Fills one row. The player1 panel always shows the local profile and player2 the opponent, so
    /// the shown score and the result text are always from the local player's side. imageCrown1
    /// marks a local win, imageCrown2 an opponent win, and neither shows on a tie.
    /// </summary>
    private void InitViewWithItem(GameHistoryItem historyItem, GameHistory history)
    {
        // First throws if the topic id is not in DataManager.Data.topics.
        Topic topic = DataManager.Data.topics.Where(t => t.id == history.topic.id).First();
        
        historyItem.player1.initializeWithCustom(ProfileManager.Profile);
        // Any history whose player1 id differs from the local profile is treated as the local
        // player being player2, so the scores are compared the other way round.
        if (ProfileManager.Profile.id == history.player1.id)
        {
            if (history.player1.score > history.player2.score)
            {
                historyItem.textWinOrLose.text = "Gñk)anQñH";
                historyItem.textWinOrLose.color = new Color(45f / 255, 220f / 255, 1f, 255f / 255);
                historyItem.imageCrown1.gameObject.SetActive(true);
                historyItem.imageCrown2.gameObject.SetActive(false);
            }
            else if (history.player1.score < history.player2.score)
            {
                historyItem.textWinOrLose.text = "Gñk)ancaj;";
                historyItem.textWinOrLose.color = new Color(225f / 255, 79f / 255, 119f / 255, 255f / 255);
                historyItem.imageCrown2.gameObject.SetActive(true);
                historyItem.imageCrown1.gameObject.SetActive(false);
            }
            else
            {
                historyItem.textWinOrLose.text = "esµIKña";
                historyItem.textWinOrLose.color = new Color(0f / 255, 255f / 255, 202f / 255, 255f / 255);
                historyItem.imageCrown1.gameObject.SetActive(false);
                historyItem.imageCrown2.gameObject.SetActive(false);
            }
            
            historyItem.textMatchResultCounter.text = history.player1.score + ":" + history.player2.score;
            
            
            // On failure a blank UserProfile is used, which has no fbID and so ends with the
            // default avatar. The coroutine is started only while the popup is active, since Unity
            // cannot start coroutines on an inactive object; when it is skipped, the counter does
            // not advance.
            ServerAPI.getUserInfoData(history.player2.id, delegate(bool _success, UserInfoResponse _res)
            {
                UserProfile targetUser = _success ? _res.profile : new UserProfile();
                if (gameObject.activeSelf)
                {
                    StartCoroutine(loadOpponentAvatar(targetUser, _profile =>
                    {
                        historyItem.player2.initializeWithCustom(targetUser);
                        ++profileLoadedCounter;
                        // Uses >= rather than ==, so the spinner still stops if more callbacks
                        // arrive than there are histories in the current response.
                        if (profileLoadedCounter >= totalHistories)
                        {
                            if (trobber != null)
                                trobber.TurnOff();
                        }
                    }));
                }
            });
        }
        else
        {
            if (history.player2.score > history.player1.score)
            {
                historyItem.textWinOrLose.text = "Gñk)anQñH";
                historyItem.textWinOrLose.color = new Color(45f / 255, 220f / 255, 1f, 255f / 255);
                historyItem.imageCrown1.gameObject.SetActive(true);
                historyItem.imageCrown2.gameObject.SetActive(false);
                
            }
            else if (history.player2.score < history.player1.score)
            {
                historyItem.textWinOrLose.text = "Gñk)ancaj;";
                historyItem.textWinOrLose.color = new Color(225f / 255, 79f / 255, 119f / 255, 255f / 255);
                historyItem.imageCrown2.gameObject.SetActive(true);
                historyItem.imageCrown1.gameObject.SetActive(false);
                
            }
            else
            {
                historyItem.textWinOrLose.text = "esµIKña";
                historyItem.textWinOrLose.color = new Color(0f / 255, 255f / 255, 202f / 255, 255f / 255);
                historyItem.imageCrown1.gameObject.SetActive(false);
                historyItem.imageCrown2.gameObject.SetActive(false);
            }

            historyItem.textMatchResultCounter.text = history.player2.score + ":" + history.player1.score;

            ServerAPI.getUserInfoData(history.player1.id, delegate(bool _success, UserInfoResponse _res)
            {
                UserProfile targetUser = _success ? _res.profile : new UserProfile();
                if (gameObject.activeSelf)
                {
                    StartCoroutine(loadOpponentAvatar(targetUser, _profile =>
                    {
                        historyItem.player2.initializeWithCustom(targetUser);
                        ++profileLoadedCounter;
                        if (profileLoadedCounter >= totalHistories)
                        {
                            if (trobber != null)
                                trobber.TurnOff();
                        }
                    }));
                }
            });
        }

        // Both topic slots show the same topic.
        historyItem.topic1.Initialize(topic);
        historyItem.topic2.Initialize(topic);
    }

    /// <summary>
    /// Sets profile.avatar and then calls callback once. It uses a cached or downloaded 150×150
    /// picture when fbID is set, and Resources/Sprites/DefaultAvatar when fbID is empty or when the
    /// download fails or returns no texture.
    /// </summary>
    public IEnumerator loadOpponentAvatar(UserProfile profile, Action<UserProfile> callback)
    {
        if (!string.IsNullOrEmpty(profile.fbID))
        {
            string url = string.Format("https://graph.facebook.com/{0}/picture?width=150&height=150", profile.fbID);
            // Cache key for each id; SaveImage and LoadImage turn it into a file name under
            // persistentDataPath/FacebookProfile/.
            string pathProfile = "profile"+profile.fbID;
            Texture2D cachedTexture = LoadImage(pathProfile);
            if (cachedTexture == null)
            {
                using WWW www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error) && www.texture != null)
                {
                    profile.avatar = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f,0.5f));
                    cachedTexture = new Texture2D(2, 2, TextureFormat.ETC2_RGBA8, false);
                    www.LoadImageIntoTexture(cachedTexture);
                    SaveImage(cachedTexture, pathProfile);
                    callback(profile);
                    yield break;
                }
            }
            else
            {
                profile.avatar = Sprite.Create(cachedTexture, new Rect(0, 0, cachedTexture.width, cachedTexture.height), new Vector2(0.5f,0.5f));
                callback(profile);
                yield break;
            }
            
        }

        Texture2D texture = Resources.Load<Texture2D>("Sprites/DefaultAvatar");
        profile.avatar = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,0.5f));

        callback(profile);
    }

    /// <summary>
    /// Writes img as PNG, creating the folder on first use. An IOException is only logged, so after
    /// a failed save the next load downloads the picture again.
    /// </summary>
    private void SaveImage(Texture2D img, string url){
        url = ImportUrl(url);
        try 
        {
            if(!Directory.Exists(Application.persistentDataPath + PROFILE_IMG_PATH))
            {
                Directory.CreateDirectory (Application.persistentDataPath + PROFILE_IMG_PATH);
            }
            File.WriteAllBytes(Application.persistentDataPath + PROFILE_IMG_PATH + url, img.EncodeToPNG());
        }
        catch (IOException e)
        {
            Debug.LogError("error save profile facebook : "+e.Message);
        }
    }
 
    /// <summary>
    /// Returns null when the file is missing, cannot be decoded, or reading throws an IOException,
    /// and callers treat null as a cache miss. The 2×2 size is only a placeholder, since LoadImage
    /// resizes the texture to the file's dimensions.
    /// </summary>
    private Texture2D LoadImage(string url){
        Texture2D img = null;
        url = ImportUrl(url);
        try
        {
            if (File.Exists (Application.persistentDataPath + PROFILE_IMG_PATH + url))
            {
                byte[] imgData = File.ReadAllBytes(Application.persistentDataPath + PROFILE_IMG_PATH + url);
                img = new Texture2D(2, 2, TextureFormat.ETC2_RGBA8, false);
                if (!img.LoadImage(imgData))
                    img = null;
            }
        }
        catch (IOException e)
        {
            Debug.LogError("error load profile facebook : "+e.Message);
        }
        
        return img;
    }
    
    
    /// <summary>
    /// Replaces '/' with '%' so a key maps to one flat file name, e.g. 'a/b' becomes 'a%b';
    /// ExportUrl reverses it.
    /// </summary>
    private string ImportUrl(string url){
        return url.Replace ("/", "%");
    }
    
    private string ExportUrl(string url){
        return url.Replace ("%", "/");
    }
    
}
