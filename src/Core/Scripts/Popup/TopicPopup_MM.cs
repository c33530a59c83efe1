/*
 * Topic detail popup. Showing it fills the title, image and follower count, requests the question
 * count, the user's place and the topic leaderboard, and subscribes to follow changes so the
 * follow button label stays current. Each asynchronous reply is applied only if it matches the
 * topic still on display, so late replies for a closed or replaced topic are ignored. Play
 * requires at least 20 coins; otherwise a popup with a fixed message appears. Hiding clears the
 * current topic and unsubscribes, and OnDestroy unsubscribes as well.
 */
using QuizMaker.AppStateMachine;
using QuizMaker.Sound;
using UnityEngine;
using UnityEngine.UI;
using QuizMaker.Server;
using UnityEngine.Events;
using QuizMaker.InGame;

namespace QuizMaker.MenuScene
{
    public class TopicPopup_MM : TopicPopup
    {
        [SerializeField] private Text followersCount;
        [SerializeField] private Text questionsCount;
        [SerializeField] private Text yourPlace;
        [SerializeField] private Text followButtonTitle;
        [SerializeField] private LeaderboardItem[] leaderboardItems;
        [SerializeField] private GameObject emptyLeaderboardMessage;
        [SerializeField] private Animator contentAnimator;
        [SerializeField] public Trobber trobber;

        [SerializeField] RectTransform content;
        [SerializeField] GridLayoutGroup gridGroup;


        void Start()
        {
            // The grid's cell height sizes the leaderboard content in onLoadLeaderboard. This
            // assignment overwrites any gridGroup value set in the inspector.
            gridGroup = content.GetComponent<GridLayoutGroup>();
        }
        void initialize(Topic topic)
        {
            title.text = topic.name;
            image.sprite = topic.Sprite;

            // The reply checks and the follow actions both use current. HidePopup sets it to null.
            current = topic;

            // These fields are cleared until the requests reply, so values from the previous topic
            // are not shown.
            questionsCount.text = string.Empty;
            yourPlace.text = string.Empty;
            followersCount.text = current.followersNumber.ToString();
            updateFollowButton();

            DataManager.GetQuestionsCount(topic.id, onGetQuestionsCount);
            ProfileManager.GetPlaceInTopic(topic.id, onGetPlaceInTopic);
        }

        void updateFollowButton()
        {
            // The label depends on whether the topic is followed. It is refreshed on initialize
            // and on every followed-topics change.
            followButtonTitle.text = ProfileManager.IsTopicFollowedByMe(current.id) ? "Qb;cUlcitþ" : "cUlcitþ";
        }

        private void onGetQuestionsCount(bool success, GetQuestionsCountByTopicResponse res)
        {
            // Replies for a different topic, or replies that arrive after the popup closed
            // (current is null), are dropped.
            if (success && current != null && current.id == res.topicID)
            {
                questionsCount.text = res.questionsNumber.ToString();
            }
        }

        private void onGetPlaceInTopic(bool success, GetPlaceInTopicResponse res)
        {
            if (success && current != null && current.id == res.topicID)
            {
                yourPlace.text = res.place;
            }
        }

        public override void OnClickPlay()
        {
            // 20 coins is the threshold. The ad banner is hidden and normal music is paused when
            // the game search popup opens.
            if (ProfileManager.Profile.coins >= 20)
            {
                AdManager.instance.HideBottomBanner();
                FindGamePopup.ShowStatic(current);
                SoundManager.PauseNormalMusic();
            }
            else
            {
                new MNPopup("បញ្ជាក់", "អ្នកត្រូវមានយ៉ាងតិច២០កាក់ដើម្បីដាក់ប្រកួត។")
                    .AddAction("យល់ព្រម", () =>
                    {
                        Debug.Log("action 1 action callback");
                    })
                    .AddDismissListener(() =>
                    {
                        Debug.Log("dismiss listener");
                    })
                    .Show();
            }
        }

        public void OnClickFollow()
        {
            // Toggles the follow state without touching the label. The OnChangeFollowedTopics
            // handler refreshes the label.
            if (ProfileManager.IsTopicFollowedByMe(current.id))
            {
                ProfileManager.UnfollowTopics(new Topic[] { current });
            }
            else
            {
                ProfileManager.FollowTopics(new Topic[] { current });
            }
        }

        public void OnClickLeaderboard()
        {
            // Slides to the leaderboard view and reloads it, resetting the rows first so old
            // entries are not shown while loading.
            contentAnimator.SetTrigger("GoDown");
            resetLeaderboard();
            DataManager.GetLeaderboardByTopic(current.id, onLoadLeaderboard);

        }

        public void OnClickGoBackToDefault()
        {
            contentAnimator.SetTrigger("GoUp");
        }

        void onLoadLeaderboard(bool success, GetLeaderboardForTopicResponse res)
        {
            // The throbber started in ShowPopup is stopped on any reply, including failed replies
            // and replies for another topic.
            if (trobber != null)
            {
                trobber.TurnOff();
            }

            if (success && current != null && current.id == res.topic)
            {
                emptyLeaderboardMessage.SetActive(res.leaderboard.Length == 0);
                emptyLeaderboardMessage.GetComponent<Text>().text = "Gt;Tan;manGñkyk)ancMNat;fñak;eT";
                // Content height is the cell height per row, plus 10 per row, plus 30 on top. For
                // example, 5 rows with 100-pixel cells give 500 + 50 + 30 = 580.
                int rows = res.leaderboard.Length;
                int top = 30;
                int height = 10 * rows;
                content.sizeDelta = new Vector2(content.sizeDelta.x, gridGroup.cellSize.y * rows + height + top);
                // The item slots are fixed in number and ranks are 1-based. Slots beyond the reply
                // are reset, and entries beyond the slot count are not shown.
                for (int i = 0; i < leaderboardItems.Length; i++)
                {
                    if (res.leaderboard.Length > i)
                    {
                        leaderboardItems[i].initialize(res.leaderboard[i], i+1);
                    }
                    else
                    {
                        leaderboardItems[i].reset();
                    }
                }
            }
        }

        void resetLeaderboard()
        {
            foreach (var item in leaderboardItems)
            {
                item.reset();
            }
        }

        public override void ShowPopup(Topic t)
        {
            base.ShowPopup(t);
            if (trobber != null)
            {
                trobber.TurnOn();
            }
            initialize(t);
            // The handler is added on every show and removed in HidePopup and OnDestroy. In C#,
            // removing a handler that is not subscribed has no effect.
            ProfileManager.OnChangeFollowedTopics += onChangeFollowedTopics;
            contentAnimator.SetTrigger("Default");
            resetLeaderboard();
            // The leaderboard loads immediately, and the throbber keeps running until
            // onLoadLeaderboard receives a reply.
            DataManager.GetLeaderboardByTopic(current.id, onLoadLeaderboard);
        }

        void onChangeFollowedTopics(int[] followedTopics)
        {
            updateFollowButton();
        }

        public override void HidePopup()
        {
            base.HidePopup();
            current = null;
            ProfileManager.OnChangeFollowedTopics -= onChangeFollowedTopics;
            AdManager.instance.HideBottomBanner();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribing here also covers the case where the popup is destroyed while it is
            // still shown.
            ProfileManager.OnChangeFollowedTopics -= onChangeFollowedTopics;
        }
    }
}
