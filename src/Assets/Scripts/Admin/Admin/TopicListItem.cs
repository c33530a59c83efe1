/*
 * One row in the topic list: it shows "#id name" and routes edit and remove clicks. Removal splits
 * by mode as question rows do. In multiplayer mode the row is destroyed only after a confirmation
 * whose removed id equals this topic's id.
 */
using UnityEngine;
using UnityEngine.UI;

using QuizMaker.Server;
namespace QuizMaker.Administrator
{
    public class TopicListItem : MonoBehaviour
    {
        [SerializeField] Text infoText;
        Topic topic;
        public void Initialize(Topic topic)
        {
            this.topic = topic;
            infoText.text = string.Format("#{0} {1}", this.topic.id, this.topic.name);
        }

        public void OnClickRemove()
        {
            if (AdminController.mode == GameMode.Multiplayer)
            {
                AdminUI.SetLoaderActive(true);
                AdminAPI.RemoveTopic(topic.id, onRemove);
            }
            else if (AdminController.mode == GameMode.Single)
            {
                // Single mode removes the topic from local data and destroys the row immediately,
                // with no success check.
                LocalDataLoader.RemoveTopic(topic.id);
                Destroy(gameObject);
            }
        }

        void onRemove(bool success, RemoveStatusResponse res)
        {
            AdminUI.SetLoaderActive(false);
            if (success && res.Success)
            {
                if(topic != null && topic.id == res.removedItemId)
                {
                    Destroy(gameObject);
                }
            }
        }

        public void OnClickEdit()
        {
            AdminUI.OpenTopicEditor(topic);
        }
    }
}
