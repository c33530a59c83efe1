/*
 * Topic list item that opens the topic popup for its topic when clicked. At Start it sizes its
 * width from the parent's height, keeping a poster proportion.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.MenuScene
{
    public class TopicListItemMain : TopicListItem
    {
        [SerializeField] TopicPopup topicPopup;

        protected override void Start()
        {
            base.Start();

            LayoutElement layoutElement = GetComponent<LayoutElement>();
            if (layoutElement != null)
            {
                // Width is the parent height divided by 1.3; for example, a 390-high parent gives
                // a 300-wide item.
                layoutElement.preferredWidth = (transform.parent as RectTransform).rect.height / 1.3f; // poster height proportion
            }
        }

        public override void OnClick()
        {
            topicPopup.ShowPopup(topic);
        }
    }
}
