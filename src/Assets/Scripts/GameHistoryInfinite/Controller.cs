/*
 * Shows the player's battle histories in an InfiniteScroll that reuses a fixed set of row objects.
 * ShowPopup shows a preloader and requests up to 50 games. onLoadData appends them to historyList
 * and tells the scroll how many rows exist, and the scroll then calls FillItem with an index and a
 * row, which InitViewWithItem fills. Rows are reused while opponent profiles load in the
 * background, so rowHistories records which history each row shows, and a late avatar is applied
 * only to a row still showing that game. historyList is cleared whenever the object is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuizMaker;
using QuizMaker.Server;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Controller : Popup
{
    public InfiniteScroll scroll;
    List<GameHistory> historyList;
    /// <summary>
    /// The history most recently bound to each row, checked by avatar callbacks before they write
    /// to the row.
    /// </summary>
    Dictionary<GameHistoryItem, GameHistory> rowHistories = new Dictionary<GameHistoryItem, GameHistory>();

    void Start()
    {
        historyList = new List<GameHistory>();
        // An index at or beyond historyList.Count leaves the row as it was.
        scroll.FillItem += (int index, GameObject item) =>
        {
            Debug.Log("Fill new item....." + "index : " + index);
            GameHistoryItem historyUI = item.GetComponent<GameHistoryItem>();
            if (index < historyList.Count)
            {
                GameHistory historyServer = historyList[index];
                InitViewWithItem(historyUI, historyServer);
            }
        };
        // Pulling only logs; no further pages are requested.
        scroll.PullLoad += delegate(InfiniteScroll.Direction obj)
        {
            Debug.Log("Pull to load more.....");
        };
    }

    private void OnDisable()
    {
        Debug.Log("Clear list");
        // Needed because onLoadData appends rather than replaces; without it, reopening would
        // repeat entries.
        historyList.Clear();
    }

    public override void ShowPopup()
    {
        base.ShowPopup();
        
        Debug.Log("Load data first time.....");
        LoadGameRequestFromServers();
    }

    public void LoadGameRequestFromServers()
    {
        // Preloader with a title and message, hidden again in onLoadData.
        MNP.ShowPreloader("បញ្ជាក់", "កំពុងទាញយកទិន្នន័យ...សូមមេត្តារង់ចាំ។");
        ServerAPI.getGameHistoriesData(50, 0, onLoadData);
    }
    
    private void onLoadData(bool success, GameHistoriesResponse res)
    {
        if (success)
        {
            foreach (var history in res.games)
            {
                historyList.Add(history);
            }
        }
        
        // Runs even when the request fails, so the scroll starts with whatever historyList holds
        // (possibly zero rows) and the preloader is always hidden.
        scroll.InitData(historyList.Count);
        Debug.Log("Done loading first time.....");
        MNP.HidePreloader();
    }
    
    /// <summary>
    /// Same row layout as BattleHistoriesController: the player1 panel is the local profile, and
    /// the score and result text are from the local player's side. Text colours are not set here.
    /// </summary>
    private void InitViewWithItem(GameHistoryItem historyItem, GameHistory history)
    {
        // First throws if the topic id is not in DataManager.Data.topics.
        Topic topic = DataManager.Data.topics.Where(t => t.id == history.topic.id).First();
        
        // Set before the profile request starts, so that if the row is later refilled with another
        // game, this game's callbacks are recognised as stale.
        rowHistories[historyItem] = history;
        // Shows player1:player2, which is already the local player's side in the first branch; the
        // else branch replaces it with the swapped order.
        historyItem.textMatchResultCounter.text = history.player1.score + ":" + history.player2.score;
        historyItem.player1.initializeWithCustom(ProfileManager.Profile);
        if (ProfileManager.Profile.id == history.player1.id)
        {
            if (history.player1.score > history.player2.score)
            {
                historyItem.textWinOrLose.text = "Gñk)anQñH";
                historyItem.imageCrown1.gameObject.SetActive(true);
                historyItem.imageCrown2.gameObject.SetActive(false);
            }
            else if (history.player1.score < history.player2.score)
            {
                historyItem.textWinOrLose.text = "Gñk)ancaj;";
                historyItem.imageCrown2.gameObject.SetActive(true);
                historyItem.imageCrown1.gameObject.SetActive(false);
            }
            else
            {
                historyItem.textWinOrLose.text = "esµIKña";
                historyItem.imageCrown1.gameObject.SetActive(false);
                historyItem.imageCrown2.gameObject.SetActive(false);
            }
            ServerAPI.getUserInfoData(history.player2.id, delegate(bool _success, UserInfoResponse _res)
            {
                UserProfile targetUser = _success ? _res.profile : new UserProfile();
                StartCoroutine(loadOpponentAvatar(targetUser, _profile =>
                {
                    // Skips the update if the scroll has since bound this row to another history.
                    if (rowHistories[historyItem] == history)
                        historyItem.player2.initializeWithCustom(targetUser);
                }));
            });
        }
        else
        {
            if (history.player2.score > history.player1.score)
            {
                historyItem.textWinOrLose.text = "Gñk)anQñH";
                historyItem.imageCrown1.gameObject.SetActive(true);
                historyItem.imageCrown2.gameObject.SetActive(false);
                
            }
            else if (history.player2.score < history.player1.score)
            {
                historyItem.textWinOrLose.text = "Gñk)ancaj;";
                historyItem.imageCrown2.gameObject.SetActive(true);
                historyItem.imageCrown1.gameObject.SetActive(false);
                
            }
            else
            {
                historyItem.textWinOrLose.text = "esµIKña";
                historyItem.imageCrown1.gameObject.SetActive(false);
                historyItem.imageCrown2.gameObject.SetActive(false);
            }
            historyItem.textMatchResultCounter.text = history.player2.score + ":" + history.player1.score;

            ServerAPI.getUserInfoData(history.player1.id, delegate(bool _success, UserInfoResponse _res)
            {
                UserProfile targetUser = _success ? _res.profile : new UserProfile();
                StartCoroutine(loadOpponentAvatar(targetUser, _profile =>
                {
                    if (rowHistories[historyItem] == history)
                        historyItem.player2.initializeWithCustom(targetUser);
                }));
            });
        }

        historyItem.topic1.Initialize(topic);
        historyItem.topic2.Initialize(topic);
    }
    
    /// <summary>
    /// Downloads the picture every time, with no disk cache, and calls callback once with either
    /// the downloaded sprite or Resources/Sprites/DefaultAvatar when fbID is empty or the download
    /// fails.
    /// </summary>
    public IEnumerator loadOpponentAvatar(UserProfile profile, Action<UserProfile> callback)
    {
        Debug.Log("Load avatar.......");
        if (!string.IsNullOrEmpty(profile.fbID))
        {
            string url = string.Format("https://graph.facebook.com/{0}/picture?width=150&height=150", profile.fbID);
 
            using WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error) && www.texture != null)
            {
                profile.avatar = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f,0.5f));
                callback(profile);
                yield break;
            }
        }
        
        Texture2D texture = Resources.Load<Texture2D>("Sprites/DefaultAvatar");
        profile.avatar = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,0.5f));

        callback(profile);
    }
}
