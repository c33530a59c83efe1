/*
 * List item that toggles a topic's selection on click, tinting its Image with the active or
 * inactive color and adding or removing the topic in ProfileInitState.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.ProfileInit
{
    public class TopicListItemProfileInit : TopicListItem
    {
        [SerializeField]
        private Color activeColor;
        [SerializeField]
        private Color unactiveColor;

        private bool _isActive;
        private bool isActive {
            get {
                return _isActive;
            }
            // The setter also recolors, so every assignment, including the reset in Start, keeps
            // the tint in step with the state.
            set {
                _isActive = value;
                GetComponent<Image>().color = isActive ? activeColor : unactiveColor;
            }
        }
    
        protected override void Start()
        {
            base.Start();
            isActive = false;
        }

        public override void OnClick()
        {
            isActive = !isActive;
            if(isActive) {
                ProfileInitState.AddTopic(topic);
            } else {
                ProfileInitState.RemoveTopic(topic);
            }
        }
    }
}
