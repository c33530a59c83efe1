using UnityEngine;

namespace QuizMaker
{
    /// <summary>
    /// Fills a list with an item per loaded topic, cloning the (inactive) item template beside them.
    /// </summary>
    public class TopicsListInitializer : MonoBehaviour
    {
        [SerializeField] private TopicListItem itemTemplate;

        private int count;

        public int Count
        {
            get { return count; }
        }

        void Start()
        {
            foreach (Topic topic in DataManager.Data.topics)
            {
                TopicListItem item = Instantiate(itemTemplate, itemTemplate.transform.parent);
                item.name = topic.name;
                item.Initialize(topic);
                item.gameObject.SetActive(true);
                count++;
            }
        }
    }
}
