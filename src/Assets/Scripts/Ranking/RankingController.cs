/*
 * Ranking screen with three lists (money, level and wins), switched by tab buttons. Show refuses
 * with a popup when the device is offline or no Facebook user is logged in. Otherwise it clears
 * all three lists, shows the money tab and requests the top 50 users three times; the second and
 * third requests pass an extra argument of "level" or "statistic/totalMillionaires". Each reply is
 * stored on its list on the main thread and shown at once only if its tab is still selected. A tab
 * chosen later builds from its stored reply when that list's Show runs.
 */
using QuizMaker.Server;
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.InGame
{
    public class RankingController : Panel
    {
        [SerializeField]
        RankContentController rankTopMoneyController;
        [SerializeField]
        RankContentController rankTopLevelController;
        [SerializeField]
        RankContentController rankTopWinController;
        [SerializeField]
        ButtonRankType[] buttonRankTypeList;

        RankType selectedRankType;

        // Use this for initialization
        void Start()
        {

        }
        // Update is called once per frame
        void Update()
        {

        }

        public override void Show()
        {
            // Both guard branches leave the panel hidden and send no requests.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                new MNPopup("Confirm", "Require Internet connection to get data!")
                    .AddAction("OK", () =>
                    {
                     
                    })
                    .AddDismissListener(() =>
                    {
                        Debug.Log("dismiss listener");
                    })
                    .Show();
            }
            else if (!ProfileManager.facebookAuthManager.IsUserLogin())
            {
                new MNPopup("Confirm", "Please login with Facebook account!")
                    .AddAction("OK", () =>
                    {

                    })
                    .AddDismissListener(() =>
                    {
                        Debug.Log("dismiss listener");
                    })
                    .Show();
            }
            else
            {
                // The lists are cleared before the requests go out, so rows and responses from a
                // previous visit are not reused.
                selectedRankType = RankType.TopMoney;
                rankTopMoneyController.CleanOldItem();
                rankTopLevelController.CleanOldItem();
                rankTopWinController.CleanOldItem();
                base.Show();
                ShowRankPanelWithType();
                DeselectAllButton();
                // Select default first button
                buttonRankTypeList[0].SetSelected(true);
                // The first button gets the underline and UI focus to match the TopMoney selection
                // set above.
                buttonRankTypeList[0].GetComponent<Button>().Select();
                // Replies are passed through UnityMainThreadDispatcher, so the list fields and the
                // UI are only touched on the main thread.
                FirebaseAPI.getTopUsers(50, (success, res) =>
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        rankTopMoneyController.responseList = res;
                        // If another tab is selected, the reply is only stored. Switching to this
                        // tab later calls Show, which builds the list from it.
                        if (selectedRankType == RankType.TopMoney)
                            ShowRankPanelWithType();
                    });

                });
                FirebaseAPI.getTopUsers(50, (success, res) =>
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        rankTopLevelController.responseList = res;
                        if (selectedRankType == RankType.TopLevel)
                            ShowRankPanelWithType();
                    });

                }, "level");
                FirebaseAPI.getTopUsers(50, (success, res) =>
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        rankTopWinController.responseList = res;
                        if (selectedRankType == RankType.TopWin)
                            ShowRankPanelWithType();
                    });

                }, "statistic/totalMillionaires");
            }
        }

        /// <summary>
        /// Hide also clears every list, so rows and their click listeners do not carry over to the
        /// next visit.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            rankTopMoneyController.CleanOldItem();
            rankTopLevelController.CleanOldItem();
            rankTopWinController.CleanOldItem();
        }

        void DeselectAllButton()
        {
            foreach (ButtonRankType button in buttonRankTypeList)
            {
                button.SetSelected(false);
            }
        }

        void HideAllRankPanel()
        {
            rankTopMoneyController.Hide();
            rankTopLevelController.Hide();
            rankTopWinController.Hide();
        }
        
        /// <summary>
        /// Every list is hidden before the selected one is shown, so only one is active. The shown
        /// list builds if its reply has arrived; otherwise it waits with its overlay on.
        /// </summary>
        public void ShowRankPanelWithType()
        {
            HideAllRankPanel();
            switch (selectedRankType)
            {
                case RankType.TopMoney:
                    rankTopMoneyController.Show();
                    break;
                case RankType.TopLevel:
                    rankTopLevelController.Show();
                    break;
                case RankType.TopWin:
                    rankTopWinController.Show();
                    break;
            }

        }

        /// <summary>
        /// Clicking the tab that is already selected does nothing, so Show is not run again on its
        /// list.
        /// </summary>
        public void DoSelectRankType(ButtonRankType button)
        {
            if (selectedRankType != button.rankType)
            {
                DeselectAllButton();
                selectedRankType = button.rankType;
                ShowRankPanelWithType();
                button.SetSelected(true);
            }

        }

    }

}
