/*
 * Builds one leaderboard list from a UserListResponse that an owner assigns to responseList. Show
 * turns on the waiting overlay. If data is present and not yet built, a coroutine sorts the users
 * by the configured rank type, clones a template row for each named user into the scroll content,
 * and then hides the overlay. A pinned player row shows the signed-in user's rank. CleanOldItem
 * destroys the cloned rows and clears both the response and the built flag, so the next Show with
 * new data rebuilds the list.
 */
using QuizMaker.Server;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker
{

    public class RankContentController : MonoBehaviour
    {

        [SerializeField]
        RectTransform content;
        [SerializeField]
        RectTransform defaultItem;
        [SerializeField]
        ScrollRect scrollRect;
        [SerializeField]
        RankType rankType;
        [SerializeField]
        UserPanelController playerItem;
        [SerializeField]
        public PanelWaiting panelWaiting;

        [SerializeField]
        private ProfileController profileController;

        /// <summary>
        /// While this is null, Show leaves the waiting overlay running. Show has to run again after
        /// the response is assigned for the list to build.
        /// </summary>
        public UserListResponse responseList;
        /// <summary>
        /// Stops the rows from being built twice when Show is called repeatedly for the same
        /// response. Within this class it is reset only by CleanOldItem.
        /// </summary>
        bool alreadyInitData = false;

        // Use this for initialization
        void Start()
        {

        }
        // Update is called once per frame
        void Update()
        {

        }

        public void Show()
        {
            gameObject.SetActive(true);
            panelWaiting.Show();
            // If already get response
            if (responseList != null)
            {
                // A second or later Show with the same data skips the rebuild and just drops the
                // overlay.
                if (!alreadyInitData)
                {
                    StartCoroutine(InitDataToList());
                    alreadyInitData = true;
                } else
                {
                    panelWaiting.Hide();
                }
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
        IEnumerator InitDataToList()
        {
            // Waits 0.1 s so the overlay is on screen before the rows are built, then keeps the
            // overlay up for 2 s more before hiding it.
            yield return new WaitForSeconds(0.1f);
            HandleResponse(true, responseList);
            yield return new WaitForSeconds(2f);
            panelWaiting.Hide();
        }

        /// <summary>
        /// The only caller, InitDataToList, passes success as true. A null or empty user list just
        /// hides the template row and leaves the player row as it was.
        /// </summary>
        void HandleResponse(bool success, UserListResponse res)
        {
            if (success)
            {
                if (res.userProfile != null && res.userProfile.Count != 0)
                {
                    // Sort by rank type
                    switch (rankType)
                    {
                        case RankType.TopMoney:
                            // Each case sorts in descending order so that index 0 is the top user.
                            // A rank type not listed here keeps the server's order.
                            res.userProfile = res.userProfile.OrderByDescending(o => o.money).ToList();
                            break;
                        case RankType.TopLevel:
                            res.userProfile = res.userProfile.OrderByDescending(o => o.level).ToList();
                            break;
                        case RankType.TopWin:
                            res.userProfile = res.userProfile.OrderByDescending(o => o.statistic.totalMillionaires).ToList();
                            break;
                    }

                    // length counts the users plus one extra slot. For example, 50 users give a
                    // length of 51 before skipped users are subtracted.
                    int length = res.userProfile.Count + 1;
                    int itemHeight = 10;
                    float containerHeight = (10) * length;
                    int totalIgnoreUser = 0;
                    int realRank = 1;
                    bool alreadyHaveMe = false;
                    int myRank = 0;
                    // Get current user's firebase uid
                    Firebase.Auth.FirebaseUser currentUser = Firebase.Auth.FirebaseAuth.DefaultInstance.CurrentUser;
                    // i starts at 1, so i - 1 indexes the sorted list. realRank only advances for
                    // users that get a row, so rank numbers stay consecutive after skipped users.
                    for (int i = 1; i <= res.userProfile.Count; i++)
                    {
                        UserProfile userData = res.userProfile[i - 1];

                        // Users without a display name get no row and use up no rank number.
                        if (string.IsNullOrEmpty(userData.displayname))
                        {
                            totalIgnoreUser += 1;
                        }
                        else
                        {
                            // Clone default item
                            RectTransform cloneItem = Instantiate(defaultItem);
                            UserPanelController itemScript = cloneItem.gameObject.GetComponent<UserPanelController>();
                            itemScript.initialize(userData);
                            // rename item
                            itemScript.name = "" + realRank;
                            // update rank
                            itemScript.SetRank(realRank);

							// Rows alternate between two transparencies of the same blue,
							// depending on whether the rank is even or odd.
							if (realRank % 2 == 0) {
								itemScript.SetBgColor (new Color (0.5019608f, 0.7137255f, 0.8901961f, 0.41568628f));
							} else {
								itemScript.SetBgColor (new Color (0.5019608f, 0.7137255f, 0.8901961f, 0.52156866f));
							}


                            // Update my item
                            if (currentUser != null && userData.id == currentUser.UserId)
                            {	
								itemScript.SetBgColor (new Color (0.050980393f, 0.8039216f, 1, 1));
                                alreadyHaveMe = true;
                                myRank = realRank;
                            }

                            realRank += 1;
                            // Update on click
                            itemScript.button.onClick.AddListener(() => onClick(itemScript));

                            // Download user avatar
                            GameSystem.Instance().StartCoroutine(GameSystem.Instance().facebookAuthManager.loadAvatar(userData, (UserProfile newProfile) =>
                            {
                                itemScript.SetAvatar(newProfile.avatar);
                            }));

                            // Parenting under content places the row in the scroll list. The scale
                            // is then reset to 1 and the clone is activated.
                            cloneItem.transform.SetParent(content);
                            cloneItem.transform.localScale = new Vector3(1f, 1f, 1f);
                            cloneItem.gameObject.SetActive(true);
                        }

                    }

                    // Update content size
                    length -= totalIgnoreUser;
                    // Worked example: 50 users with 2 unnamed give length 49 and containerHeight
                    // 490, so the height is 205*49 + 490 + 10 = 10545. With a length of 2 or less,
                    // the content keeps its existing height.
                    containerHeight = 10 * (length);
                    if (length > 2)
                    {
                        float heightUI = 205f;

                        content.sizeDelta = new Vector2(content.sizeDelta.x, heightUI * length + containerHeight + itemHeight);
                    }

                    // The player row always shows the local profile. If the user has no row here,
                    // the label reads "> #length"; for example, 48 named rows give "> #49" because
                    // length includes the extra slot.
                    UserPanelController playerScript = playerItem.GetComponent<UserPanelController>();

                    UserProfile userProfile = GameSystem.Instance().userProfile;
                    if (alreadyHaveMe)
                    {
                        playerScript.initialize(userProfile);
                        playerScript.SetUserName("<color=#00ffffff>You</color> #<color=#f1c40f>" + myRank + "</color>");
                    }
                    else
                    {
                        playerScript.initialize(userProfile);
                        playerScript.SetUserName("<color=#00ffffff>You</color> > #<color=#f1c40f>" + length + "</color>");
                    }
                    playerItem.gameObject.SetActive(true);

                    // A listener is added on each build. A rebuild first requires CleanOldItem,
                    // which removes these listeners, so they do not stack.
                    playerScript.button.onClick.AddListener(() => onClick(playerScript));
                }
                else
                {
                    defaultItem.gameObject.SetActive(false);
                }

            }
            else
            {
            }
        }
        public void onClick(UserPanelController userPanelController)
        {
            profileController.ShowWithCustom(userPanelController.profile);
        }

        /// <summary>
        /// The template is marked as default only for the duration of the loop, so it survives
        /// while every other child of content is unhooked and destroyed. Every child is expected to
        /// have a UserPanelController.
        /// </summary>
        public void CleanOldItem()
        {
            alreadyInitData = false;
            defaultItem.GetComponent<UserPanelController>().isDefault = true; ;

            foreach (Transform child in content.transform)
            {
                if (!child.GetComponent<UserPanelController>().isDefault)
                {
                    child.GetComponent<UserPanelController>().button.onClick.RemoveAllListeners();
                    Destroy(child.gameObject);
                }
            }
            defaultItem.GetComponent<UserPanelController>().isDefault = false;
            // With the response cleared, the next Show waits with the overlay on until new data is
            // assigned.
            responseList = null;
            playerItem.button.onClick.RemoveAllListeners();
            playerItem.gameObject.SetActive(false);
        }
    }

}
