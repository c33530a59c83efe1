/*
 * Shows the server-side game settings in two input fields and saves edits back. Show turns the
 * loader on and fetches the settings; the reply turns it off and either fills the fields or
 * returns to the main menu. Saving sends both values through AdminAPI and returns to the main menu
 * if the call or its Status fails.
 */
using UnityEngine;
using UnityEngine.UI;

using QuizMaker.Server;

namespace QuizMaker.Administrator
{
    public class GameSettingsUI : Panel
    {
        [SerializeField] InputField numberOfTopics;
        [SerializeField] InputField numberOfQuestionsInGame;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            AdminUI.SetLoaderActive(true);
            ServerAPI.getAppSettings(onLoadGameSettings);
        }

        void onLoadGameSettings(bool success, GetAppSettingsResponse res)
        {
            AdminUI.SetLoaderActive(false);
            if (success)
            {
                resetSettingsFields(res.settings);
            }
            else
            {
                AdminUI.OpenMainMenu();
            }
            
        }

        void resetSettingsFields(GameSettings settings)
        {
            numberOfTopics.text = settings.requiredNumberOfTopics.ToString();
            numberOfQuestionsInGame.text = settings.numberOfQuestionsInGame.ToString();
        }


        public void OnClickSave()
        {
            int topics, questions;
            // If either field is not an integer, nothing is sent and no loader is shown. The
            // second field is not parsed when the first one fails.
            if (!int.TryParse(numberOfTopics.text, out topics) || !int.TryParse(numberOfQuestionsInGame.text, out questions))
            {
                return;
            }
            AdminUI.SetLoaderActive(true);
            AdminAPI.SetGameSettings(topics, questions, onSetGameSettings);
        }

        void onSetGameSettings(bool success, SetGameSettingsResponse res)
        {
            AdminUI.SetLoaderActive(false);
            if (!success || !res.Status)
            {
                AdminUI.OpenMainMenu();
            }
        }
    }
}
