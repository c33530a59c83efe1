/*
 * Popup showing one topic's name and sprite. ShowPopup stores the topic and shows a bottom banner
 * ad. OnClickPlay hands the stored topic to the in-game state, switches to single mode, pauses
 * menu music and hides the banner. HidePopup hides the banner and clears the stored topic.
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
    public class TopicPopup : Popup
    {
        [SerializeField] protected Text title;
        [SerializeField] protected Image image;
        protected Topic current;

        void initialize(Topic topic)
        {
            title.text = topic.name;
            image.sprite = topic.Sprite;

            current = topic;
        }

        public virtual void ShowPopup(Topic t)
        {
            // The base popup is shown first, then filled with the topic's text and sprite.
            base.ShowPopup();
            initialize(t);
            AdManager.instance.ShowBannerBottomAtLeaderboardIfNecessary();
        }
        public virtual void OnClickPlay()
        {
            // Uses the topic stored by the last ShowPopup call.
            InGameState_SM.SetTopic(current);
            StateMachine.ChangeState(State.InGameSingleMode);
            SoundManager.PauseNormalMusic();

            AdManager.instance.HideBottomBanner();
        }

        public override void HidePopup()
        {
            base.HidePopup();
            AdManager.instance.HideBottomBanner();
            // Cleared so the next ShowPopup sets a fresh topic.
            current = null;
        }
    }
}
