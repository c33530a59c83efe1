/*
 * Admin panel that adds a topic, or edits one, by name and image URL. Show clears the form back to
 * add mode. The static Initialize reaches the panel through the singleton set in Awake and loads a
 * topic for editing, so it has to come after Show, or Show wipes it. In multiplayer mode saving
 * goes to the server through AdminAPI, with the loader shown until the reply; in single mode it
 * goes straight to LocalDataLoader.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.Administrator
{
    public class AddTopicUI : Panel
    {
        static AddTopicUI singleton;

        #region Editor
        [SerializeField] InputField nameField;
        [SerializeField] InputField imageUrlField;
        #endregion

        // the topic being edited; null when a new topic is added
        Topic topic;

        protected override void Awake()
        {
            base.Awake();
            singleton = this;
        }

        /// <summary>
        /// Does nothing if no AddTopicUI has woken yet.
        /// </summary>
        public static void Initialize(Topic t)
        {
            if (singleton != null)
            {
                singleton.initialize(t);
            }
        }

        void initialize(Topic t)
        {
            topic = t;
            nameField.text = t.name;
            imageUrlField.text = t.imageUrl;
        }

        public override void Show()
        {
            base.Show();
            topic = null;
            nameField.text = string.Empty;
            imageUrlField.text = string.Empty;
        }

        public void OnClickSave()
        {
            // An empty name saves nothing; an empty image URL is accepted.
            if (nameField.text.Length == 0)
            {
                return;
            }

            if (AdminController.mode == GameMode.Multiplayer)
            {
                AdminUI.SetLoaderActive(true);
                if (topic != null)
                {
                    AdminAPI.EditTopic(topic.id, nameField.text, imageUrlField.text, onSave);
                }
                else
                {
                    AdminAPI.AddTopic(nameField.text, imageUrlField.text, onSave);
                }
            }
            else if (AdminController.mode == GameMode.Single)
            {
                if (topic != null)
                {
                    LocalDataLoader.EditTopic(topic.id, nameField.text, imageUrlField.text);
                }
                else
                {
                    LocalDataLoader.AddTopic(nameField.text, imageUrlField.text);
                }
                OnClickClose();
            }
        }

        void onSave(bool success, StatusResponse res)
        {
            AdminUI.SetLoaderActive(false);
            // On a failed request, or a reply without Success, the panel stays open with the
            // loader hidden, so the entry can be saved again.
            if (success && res.Success)
            {
                OnClickClose();
            }
        }

        public void OnClickClose()
        {
            AdminUI.OpenTopicsList();
        }
    }
}
