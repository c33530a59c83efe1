using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker
{
    /// <summary>
    /// An item of a topic list: shows its topic's name and picture; a click is handled by the list it belongs to.
    /// </summary>
    public class TopicListItem : MonoBehaviour
    {
        [SerializeField] private Text title;
        [SerializeField] private Image image;

        protected Topic topic;

        protected virtual void Start()
        {
        }

        public void Initialize(Topic topic)
        {
            this.topic = topic;

            if (title != null)
            {
                title.text = topic.name;
            }
            if (image != null && topic.Sprite != null)
            {
                image.sprite = topic.Sprite;
            }
        }

        public virtual void OnClick()
        {
        }
    }
}
