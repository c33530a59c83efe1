using QuizMaker.Server;
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.MenuScene
{
    /// <summary>
    /// The battle list: the game requests of the server (players waiting for an opponent on a topic),
    /// each shown with its player and its topic; the topic opens its popup, where it can be played.
    /// </summary>
    public class BattleListController : Popup
    {
        [SerializeField] private RectTransform content;
        [SerializeField] private RectTransform defaultItem;
        [SerializeField] private Text textListStatus;

        [SerializeField] public Trobber trobber;

        public override void ShowPopup()
        {
            base.ShowPopup();
            LoadGameRequestFromServers();
            // The banner is shown only while the popup is open; HidePopup hides it again.
            AdManager.instance.ShowBannerBottomAtRequestIfNecessary();
        }

        public override void HidePopup()
        {
            base.HidePopup();
            AdManager.instance.HideAllBanner();
        }

        public void LoadGameRequestFromServers()
        {
            CleanOldItem();
            textListStatus.gameObject.SetActive(false);
            trobber.TurnOn();
            ServerAPI.getGameRequestData(onLoadData);
        }

        private void CleanOldItem()
        {
            // Walks from the end, and the template item stays as a child because each request
            // clones it.
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                Transform child = content.GetChild(i);
                if (child != defaultItem)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        private void onLoadData(bool success, GameRequestResponse res)
        {
            trobber.TurnOff();
            // Clears a second time, so a reload started before this reply arrived cannot leave a
            // double list.
            CleanOldItem();

            int count = 0;
            if (success)
            {
                foreach (GameRequest request in res.game_requests)
                {
                    Topic topic = DataManager.GetTopicByID(request.topic);
                    // A request whose topic is not known locally is skipped and not counted.
                    if (topic == null)
                    {
                        continue;
                    }

                    RectTransform item = Instantiate(defaultItem, content);
                    item.gameObject.SetActive(true);
                    item.GetComponentInChildren<TopicListItemMain>().Initialize(topic);

                    UserPanelController player = item.GetComponentInChildren<UserPanelController>();
                    ServerAPI.getUserInfoData(request.player_id, (infoSuccess, info) =>
                    {
                        // Unity's == reports a destroyed object as null, so a reply that arrives
                        // after the list was rebuilt changes nothing.
                        if (infoSuccess && player != null)
                        {
                            player.initialize(info.profile);
                        }
                    });
                    count++;
                }
            }

            // The status text shows when the load failed or no item could be shown.
            textListStatus.gameObject.SetActive(count == 0);
        }
    }
}
