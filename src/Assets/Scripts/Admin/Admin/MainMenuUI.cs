/*
 * Main menu panel whose button handlers forward to AdminUI's static navigation to open the server
 * or local settings.
 */
using UnityEngine;

namespace QuizMaker.Administrator
{
    public class MainMenuUI : Panel
    {


        public void openServerSettings()
        {
            AdminUI.OpenServerSettings();
        }
        public void openLocalSettings()
        {
            AdminUI.OpenLocalSettings();
        }

    }
}
