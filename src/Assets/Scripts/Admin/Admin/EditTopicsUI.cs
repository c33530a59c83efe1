/*
 * Lists topics as rows in a vertical layout each time the panel is shown, cloning a template row
 * once per topic. In multiplayer mode the topics come from an asynchronous server request, and the
 * shared loader stays visible until the callback runs. In single mode they come at once from
 * GeneralData.Topics. Closing returns to the settings panel for the same mode.
 */
using UnityEngine;
using UnityEngine.UI;
using QuizMaker.Server;
using System.Linq;

namespace QuizMaker.Administrator
{
    public class EditTopicsUI : Panel
    {
        #region Editor
        [SerializeField] VerticalLayoutGroup layout;
        [SerializeField] TopicListItem itemTemplate;
        #endregion
        

        private void Start()
        {
            // Spacing scales with screen height, so a 1000-pixel-tall screen gives a gap of 20
            // units.
            layout.spacing = Screen.height / 50f;
        }
        public override void Show()
        {
            base.Show();
            loadTopicsList();
        }

        void loadTopicsList()
        {
            // Old rows are removed first, so showing the panel again does not duplicate entries.
            clearLayout();

            if (AdminController.mode == GameMode.Multiplayer)
            {
                AdminUI.SetLoaderActive(true);
                ServerAPI.getGeneralData(onLoadGeneralData);
            }
            else if (AdminController.mode == GameMode.Single)
            {
                initializeItems(GeneralData.Topics);
            }
        }

        private void onLoadGeneralData(bool success, GeneralDataResponse res)
        {
            // The loader is hidden whether or not the request succeeded; on failure the list stays
            // empty.
            AdminUI.SetLoaderActive(false);
            
            if (success)
            {
                initializeItems(res.data.topics);
            }
        }
        void clearLayout()
        {
            // Children are walked backwards so that destroying them does not disturb the remaining
            // indices. The template row is kept because Instantiate uses it as the source.
            for (int i = layout.transform.childCount - 1; i >= 0; i--)
            {
                Transform child = layout.transform.GetChild(i);
                if (child.GetComponent<TopicListItem>() != itemTemplate)
                {
                    Destroy(child.gameObject);
                }
            }
        }
        void initializeItems(Topic[] topics)
        {
            foreach (var t in topics)
            {
                var g = Instantiate(itemTemplate, layout.transform);
                // Each clone is activated explicitly, so it appears whatever the template's own
                // active state is.
                g.gameObject.SetActive(true);
                g.Initialize(t);
            }
        }

        public void onClickClose()
        {
            if (AdminController.mode == GameMode.Single)
            {
                AdminUI.OpenLocalSettings();
            }
            else if (AdminController.mode == GameMode.Multiplayer)
            {
                AdminUI.OpenServerSettings();
            }
        }

    }
}
