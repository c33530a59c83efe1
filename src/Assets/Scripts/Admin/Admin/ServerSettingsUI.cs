/*
 * Server-settings panel that edits the stored IP and port, checks the connection, and opens the
 * topic, question and game-settings editors. Every status change goes through the status property,
 * which recolours the indicator and enables or disables two button groups. A check sets Wait, and
 * the CheckConnection reply then sets Success or Failed. Enabling the panel switches the admin
 * mode to Multiplayer, which QuestionPreview uses to load images over the network.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.Administrator
{
    public class ServerSettingsUI : Panel
    {
        [SerializeField] InputField ipField;
        [SerializeField] InputField portField;
        [SerializeField] Text statusValue;
        [SerializeField] Image statusImage;

        [SerializeField] Button[] buttonsToBlockWhileWaiting;
        [SerializeField] Button[] buttonsToBlockWhileFailed;

        protected override void Awake()
        {
            base.Awake();
        }
        private void Start()
        {
            resetSettingsFields();
            UpdateServerStatus();
        }

        void OnEnable()
        {
            AdminController.mode = GameMode.Multiplayer;
        }

        void resetSettingsFields()
        {
            ipField.text = AppConfig.Instance.serverIP;
            portField.text = AppConfig.Instance.serverPort;
        }

        public enum ServerStatus { Wait, Failed, Success }
        ServerStatus _status;
        /// <summary>
        /// The setter runs onChangeServerStatus before storing, so during that call _status still
        /// holds the previous value.
        /// </summary>
        ServerStatus status
        {
            get
            {
                return _status;
            }
            set
            {
                onChangeServerStatus(value);
                _status = value;
            }
        }

        void onChangeServerStatus(ServerStatus newStatus)
        {
            // Waiting-blocked buttons are re-enabled first so that leaving Wait unlocks them; the
            // Wait case below locks them again.
            setButtonsIneractable(true, buttonsToBlockWhileWaiting);

            statusValue.text = newStatus.ToString();

            switch (newStatus)
            {
                case ServerStatus.Failed:
                    statusImage.color = Color.red;
                    setButtonsIneractable(false, buttonsToBlockWhileFailed);
                    break;
                // Failed-blocked buttons are not touched here, so after a failure they stay
                // disabled while the next check runs.
                case ServerStatus.Wait:
                    statusImage.color = Color.gray;
                    setButtonsIneractable(false, buttonsToBlockWhileWaiting);
                    break;
                case ServerStatus.Success:
                    statusImage.color = Color.green;
                    setButtonsIneractable(true, buttonsToBlockWhileFailed);
                    break;
            }
        }

       

        void setButtonsIneractable(bool interactable, Button[] buttons)
        {
            if(buttons == null)
            {
                return;
            }
            foreach(var b in buttons)
            {
                b.interactable = interactable;
            }
        }

        public void OnClickSaveSettings()
        {
            // The new values are stored first, and then a fresh connection check runs.
            AppConfig.Instance.SetServerIP(ipField.text);
            AppConfig.Instance.SetServerPort(portField.text);
            UpdateServerStatus();
        }
        public void OnClickEditTopics()
        {
            AdminUI.OpenTopicsList();
        }
        public void OnClickEditQuestions()
        {
            AdminUI.OpenQuestionsList();
        }

        public void OnClickUpdateServerStatus()
        {
            UpdateServerStatus();
        }
        
        public void OnClickGameSettings()
        {
            AdminUI.OpenGameSettings();
        }

        public void UpdateServerStatus()
        {
            _updateServerStatus();
            status = ServerStatus.Wait;
        }
        protected void _updateServerStatus()
        {
            status = ServerStatus.Wait;
            AdminAPI.CheckConnection(onCheckConnection);
        }
        void onCheckConnection(bool success, CheckConnectionResponse res)
        {
            // Success needs a request with no transport or server error, a parsed reply and a true
            // Status. Anything else shows Failed.
            if(success && res!= null && res.Status)
            {
                status = ServerStatus.Success;
            }
            else
            {
                status = ServerStatus.Failed;
            }
        }

    }
}
