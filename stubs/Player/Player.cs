// Stand-in for the Unity player on a device: runs frames, reads typed commands (from the console or a piped file)
// and prints the screen as text after each one. Tests drive the same calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>The game time that each command lets pass.</summary>
        public const float CommandTime = 0.5f;

        public const string Help = "commands: click NAME | type NAME TEXT | toggle NAME | press ACTION | key escape | wait SECONDS | pause | resume | look | quit";

        static readonly List<string> notices = new List<string>();

        /// <summary>What the device did during the command (a URL opened, an ad shown, a notification), printed with the screen.</summary>
        public static void Notice(string text)
        {
            notices.Add(text);
        }

        /// <summary>Loads the first scene and lets the game start.</summary>
        public static void Start(string scene)
        {
            Engine.Run(() => SceneManager.LoadScene(scene));
            Engine.Advance(CommandTime);
        }

        /// <summary>Reads commands until quit or the end of the input, printing the screen after each.</summary>
        public static void Run(string scene, TextReader input, TextWriter output)
        {
            output.WriteLine(Help);
            Start(scene);
            output.Write(Screen());
            string line;
            while (!Application.HasQuit && (line = input.ReadLine()) != null)
            {
                if (string.IsNullOrWhiteSpace(line)) continue;
                output.WriteLine("> " + line.Trim());
                string error = Execute(line.Trim());
                if (error != null) output.WriteLine(error);
                if (!Application.HasQuit) output.Write(Screen());
            }
        }

        /// <summary>Carries out one command; returns an error message, or null.</summary>
        public static string Execute(string command)
        {
            notices.Clear();
            string[] parts = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = parts[0].ToLowerInvariant();
            string arg = parts.Length > 1 ? command.Substring(command.IndexOf(' ') + 1).Trim() : "";
            switch (verb)
            {
                case "click": return Click(arg);
                case "type": return parts.Length < 2 ? Help : Type(parts[1], parts.Length > 2 ? parts[2] : "");
                case "toggle": return Toggle(arg);
                case "press": return Press(arg);
                case "key":
                    if (arg.ToLowerInvariant() != "escape") return "unknown key: " + arg;
                    Input.PressKey(KeyCode.Escape);
                    Engine.Advance(CommandTime);
                    return null;
                case "wait":
                    if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds)) return Help;
                    Engine.Advance(seconds);
                    return null;
                case "pause": return Broadcast("OnApplicationPause", true);
                case "resume": return Broadcast("OnApplicationPause", false);
                case "look": return null;
                case "quit":
                    Broadcast("OnApplicationQuit", null);
                    Application.Quit();
                    return null;
                default: return Help;
            }
        }

        // The first one on screen with that name; "NAME N" is the Nth of several with the same name.
        static T Find<T>(string name) where T : Component
        {
            T[] found = Named<T>(name);
            int space = name.LastIndexOf(' ');
            if (found.Length == 0 && space > 0 && int.TryParse(name.Substring(space + 1), out int n) && n > 0)
                return Named<T>(name.Substring(0, space)).Skip(n - 1).FirstOrDefault();
            return found.FirstOrDefault();
        }

        static T[] Named<T>(string name) where T : Component
        {
            return Engine.AllGameObjects().Where(g => g.activeInHierarchy && g.name == name)
                .Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();
        }

        public static string Click(string name)
        {
            Button button = Find<Button>(name);
            if (button == null) return "no button on screen: " + name;
            if (!button.IsInteractable()) return "not interactable: " + name;
            Engine.Run(button.Press);
            Engine.Advance(CommandTime);
            return null;
        }

        public static string Type(string name, string text)
        {
            InputField field = Find<InputField>(name);
            if (field == null) return "no input field on screen: " + name;
            Engine.Run(() =>
            {
                field.text = text;
                field.onEndEdit.Invoke(text);
            });
            Engine.Advance(CommandTime);
            return null;
        }

        public static string Toggle(string name)
        {
            Toggle toggle = Find<Toggle>(name);
            if (toggle == null) return "no toggle on screen: " + name;
            if (!toggle.IsInteractable()) return "not interactable: " + name;
            Engine.Run(() => toggle.isOn = !toggle.isOn);
            Engine.Advance(CommandTime);
            return null;
        }

        public static string Press(string action)
        {
            bool found = false;
            Engine.Run(() => found = MNP.Press(action));
            if (!found) return "no dialog button: " + action;
            Engine.Advance(CommandTime);
            return null;
        }

        static string Broadcast(string message, object arg)
        {
            Engine.Run(() => Engine.SendToAll(message, arg));
            Engine.Advance(CommandTime);
            return null;
        }

        static readonly Regex RichText = new Regex("</?(color|b|i|size)(=[^>]*)?>");

        /// <summary>The screen as text: the scene, then each active object's text, buttons, fields and toggles.</summary>
        public static string Screen()
        {
            var screen = new StringBuilder();
            screen.AppendLine("== " + SceneManager.GetActiveScene().name + " ==");
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                string item = null;
                Text text = go.GetComponent<Text>();
                Button button = go.GetComponent<Button>();
                InputField field = go.GetComponent<InputField>();
                Toggle toggle = go.GetComponent<Toggle>();
                if (button != null) item = "[" + go.name + "]" + (button.IsInteractable() ? "" : " (disabled)");
                else if (field != null) item = "<" + go.name + ": " + field.text + ">";
                else if (toggle != null) item = "(" + go.name + ": " + (toggle.isOn ? "on" : "off") + ")";
                else if (text != null && text.text.Trim().Length > 0 && go.GetComponentInParent<InputField>() == null)
                    item = go.name + ": " + RichText.Replace(text.text.Trim(), "").Replace("\n", " / ");
                if (item != null) screen.AppendLine(new string(' ', 2 * Depth(go.transform)) + item);
            }
            foreach (BannerView banner in BannerView.Visible)
                screen.AppendLine("{banner " + banner.Position + "}");
            foreach (string notice in notices)
                screen.AppendLine("{" + notice + "}");
            foreach (MNNativeDialog dialog in MNP.Dialogs)
                screen.AppendLine("{dialog " + dialog.Title + ": " + dialog.Message + " " + string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]")) + "}");
            return screen.ToString();
        }

        static int Depth(Transform t)
        {
            int depth = 0;
            for (; t.parent != null; t = t.parent) depth++;
            return depth;
        }
    }
}
