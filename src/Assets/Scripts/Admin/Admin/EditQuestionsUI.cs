/*
 * Admin panel listing the questions, each cloned from an item template into a vertical layout,
 * with a preview panel opened through the static ShowPreview. Each Show hides the preview and
 * rebuilds the list: clearLayout destroys every child except the template, then items are filled.
 * In single mode they come from LocalDataLoader. In multiplayer mode they come from the server in
 * two steps, the general data first and then AdminAPI's question list, with the loader on until
 * the second reply or a failure.
 */
using UnityEngine;
using UnityEngine.UI;
using QuizMaker.Server;

namespace QuizMaker.Administrator
{
    public class EditQuestionsUI : Panel
    {
        static EditQuestionsUI singleton;

        #region Editor
        [SerializeField] VerticalLayoutGroup layout;
        [SerializeField] QuestionsListItem itemTemplate;
        [SerializeField] QuestionPreview preview;
        #endregion

        protected override void Awake()
        {
            base.Awake();
            singleton = this;
        }

        private void Start()
        {
            // Spacing is a fiftieth of the screen height, e.g. 21.6 on a 1080-pixel-high screen.
            layout.spacing = Screen.height / 50f;
        }

        public override void Show()
        {
            base.Show();
            preview.Hide();
            loadQuestionsList();
        }

        public static void ShowPreview(Question q)
        {
            if (singleton != null)
            {
                singleton.preview.Show();
                singleton.preview.Initialize(q);
            }
        }

        void loadQuestionsList()
        {
            clearLayout();

            if (AdminController.mode == GameMode.Multiplayer)
            {
                // the items show their topic's name: load the topics first
                AdminUI.SetLoaderActive(true);
                ServerAPI.getGeneralData(onLoadGeneralData);
            }
            else if (AdminController.mode == GameMode.Single)
            {
                // The local questions list is copied to an array for initializeItems.
                initializeItems(LocalDataLoader.GetQuestionsData().questions.ToArray());
            }
        }

        private void onLoadGeneralData(bool success, GeneralDataResponse res)
        {
            if (success)
            {
                AdminAPI.GetQuestionsList(onLoadQuestionsList);
            }
            else
            {
                // If the general data fails, the question list is never requested and the layout
                // stays empty.
                AdminUI.SetLoaderActive(false);
            }
        }

        private void onLoadQuestionsList(bool success, GetQuestionsListResponse res)
        {
            AdminUI.SetLoaderActive(false);

            if (success)
            {
                initializeItems(res.questions);
            }
        }

        void clearLayout()
        {
            for (int i = layout.transform.childCount - 1; i >= 0; i--)
            {
                Transform child = layout.transform.GetChild(i);
                // Only the template survives; a child with no QuestionsListItem gives null, which
                // differs from the template, so it is destroyed too.
                if (child.GetComponent<QuestionsListItem>() != itemTemplate)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        void initializeItems(Question[] questions)
        {
            foreach (var q in questions)
            {
                // Each clone of the inactive template is switched on before being filled.
                var g = Instantiate(itemTemplate, layout.transform);
                g.gameObject.SetActive(true);
                g.Initialize(q);
            }
        }

        /// <summary>
        /// Closing returns to the settings panel of the current mode.
        /// </summary>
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
