/*
 * Central navigator for the admin screens. The scene instance registers itself as a static
 * singleton in Awake, and the static Open methods forward to it, doing nothing when no instance
 * exists. Every navigation hides all panels and then shows one, so the chosen panel is the one
 * left visible. It also owns a shared loader overlay whose fade runs in a coroutine that restarts
 * on each SetLoaderActive call. At Start all panels are hidden instantly and the main menu is
 * shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace QuizMaker.Administrator
{
    public class AdminUI : MonoBehaviour
    {
        static AdminUI singleton;


        #region Editor
        [SerializeField] CanvasGroup loader;

        [Header("Panels")]

        [SerializeField] AddTopicUI AddTopicPanel;
        [SerializeField] AddQuestionUI AddQuestionPanel;
        [SerializeField] EditQuestionsUI EditQuestionsPanel;
        [SerializeField] EditTopicsUI EditTopicsPanel;
        [SerializeField] ServerSettingsUI ServerSettingsPanel;
        [SerializeField] GameSettingsUI GameSettingsPanel;
        [SerializeField] MainMenuUI MainMenuPanel;
        [SerializeField] LocalSettingsUI LocalSettingsPanel;

        #endregion

        private void Awake()
        {
            // The singleton is set in Awake, so static calls made from other objects' Start
            // methods already find it.
            singleton = this;
        }

        private void Start()
        {
            // Startup uses InstaHide, unlike the Hide calls used during navigation.
            instaHideAllUI();
            SetLoaderActive(false);
            MainMenuPanel.Show();
        }

        void reset()
        {
            SetLoaderActive(false);
            HideActivePanels();
        }

        void instaHideAllUI()
        {
            AddQuestionPanel.InstaHide();
            AddTopicPanel.InstaHide();
            EditQuestionsPanel.InstaHide();
            EditTopicsPanel.InstaHide();
            ServerSettingsPanel.InstaHide();
            GameSettingsPanel.InstaHide();
            MainMenuPanel.InstaHide();
            LocalSettingsPanel.InstaHide();
        }
        public void HideActivePanels()
        {
            MainMenuPanel.Hide();
            AddQuestionPanel.Hide();
            AddTopicPanel.Hide();
            EditQuestionsPanel.Hide();
            EditTopicsPanel.Hide();
            ServerSettingsPanel.Hide();
            GameSettingsPanel.Hide();
            LocalSettingsPanel.Hide();
        }



        public static void SetLoaderActive(bool active)
        {
            if(singleton != null)
            {
            singleton.setLoaderActive(active);
            }
        }
        public static void OpenTopicsList()
        {
            if(singleton != null)
            {
            singleton.OnClick_TopicsList();
            }
        }
        public static void OpenQuestionsList()
        {
            if(singleton != null)
            {
            singleton.OnClick_QuestionsList();
            }
        }
        
        public static void OpenGameSettings()
        {
            if(singleton != null)
            {
                singleton.OnClick_GameSettings();
            }
        }

        public static void OpenMainMenu()
        {
            if(singleton != null)
            {
                singleton.OnClick_MainMenu();
            }
        }

        public static void OpenServerSettings()
        {
            if(singleton != null)
            {
                singleton.OnClick_ServerSettings();
            }
        }

        public static void OpenQuestionEditor(Question q)
        {
            if(singleton != null)
            {

            // The question editor receives its question before it is shown; the topic editor below
            // is shown first and then given its topic.
            AddQuestionUI.Initialize(q);
            singleton.OnClick_AddQuestion();
            }
        }

        public static void OpenTopicEditor(Topic t)
        {
            if(singleton != null)
            {

            singleton.OnClick_AddTopic();
            AddTopicUI.Initialize(t);
            }
        }


        public static void OpenLocalSettings()
        {
            if(singleton != null)
            {
                singleton.OnClick_LocalSettings();
            }
        }


        Coroutine loaderAnimationCoroutine;
        void setLoaderActive(bool active)
        {
            // Stopping the running fade keeps two coroutines from writing the alpha at once; the
            // new fade starts from whatever alpha had been reached.
            if(loaderAnimationCoroutine != null)
            {
                StopCoroutine(loaderAnimationCoroutine);
            }

            // Active means a half-transparent overlay at alpha 0.5; inactive fades it to 0.
            loaderAnimationCoroutine = StartCoroutine(loaderFadeAnimation(active ? 0.5f : 0));
        }
        IEnumerator loaderFadeAnimation(float alphaTarget)
        {
            // The overlay is activated even when fading out, so it stays visible until the fade
            // ends.
            loader.gameObject.SetActive(true);
            float t = 0;

            float from = loader.alpha;
            // The fade lasts half the alpha distance in seconds: from 0 to 0.5, speed is 0.25, so
            // t reaches 1 after 0.25 s. Mathf.SmoothStep clamps t, so alpha lands exactly on the
            // target and the loop ends. If the alpha already equals the target, the loop is
            // skipped.
            float speed = Mathf.Abs(alphaTarget - loader.alpha) / 2;

            while (loader.alpha != alphaTarget)
            {
                t += Time.deltaTime / speed;
                loader.alpha = Mathf.SmoothStep(from, alphaTarget, t);
                yield return null;
            }

            // Only a fade-out to zero disables the overlay object.
            if (alphaTarget == 0)
            {
                loader.gameObject.SetActive(false);
            }
        }

        #region Click Handlers

        public void OnClick_AddTopic()
        {
            HideActivePanels();
            AddTopicPanel.Show();
        }

        public void OnClick_AddQuestion()
        {
            HideActivePanels();
            AddQuestionPanel.Show();
        }

        public void OnClick_QuestionsList()
        {
            HideActivePanels();
            EditQuestionsPanel.Show();
        }

        public void OnClick_TopicsList()
        {
            HideActivePanels();
            EditTopicsPanel.Show();
        }

        public void OnClick_MainMenu()
        {
            HideActivePanels();
            MainMenuPanel.Show();
        }

        public void OnClick_ServerSettings()
        {
            HideActivePanels();
            ServerSettingsPanel.Show();
        }

        public void OnClick_GameSettings()
        {
            HideActivePanels();
            GameSettingsPanel.Show();
        }

        public void OnClick_LocalSettings()
        {
            HideActivePanels();
            LocalSettingsPanel.Show();
        }
        #endregion
    }
}
