/*
 * Opens a mailto link filled from inspector fields. Each call rebuilds the body from a fixed
 * prompt plus app version, OS and device model. It then percent-escapes subject and body and
 * passes the URL to the platform.
 */
using UnityEngine;

public class SendEmail : MonoBehaviour
{
	[SerializeField]
    private string email;
	[SerializeField]
    private string subject_text;
	[SerializeField][Multiline(8)]
    private string text_body;

    public void SendEmailTO(RectTransform button)
    {
        string appVersion = QuizMaker.AppConfig.Instance.currentVersionName;
        string deviceOS = SystemInfo.operatingSystem; //To get Operating System information
        string deviceModel = SystemInfo.deviceModel; //To get Device Model	

        // Overwrites the serialized body on every call, so any text set in the inspector is
        // replaced.
        text_body = "Write something here.....\n\n\n\n" + "Version:" + appVersion + "\n" +
        "Device Info:" + deviceOS + "\n" + "Model:" + deviceModel; //Email Text Body 

        // A null subject becomes an empty string before escaping.
        string subject = MyEscapeURL(subject_text ?? string.Empty);
        string body = MyEscapeURL(text_body);
        Application.OpenURL("mailto:" + email +
        "?subject=" + subject +
        "&body=" + body);
    }
    private string MyEscapeURL(string url)
    {
        // EscapeURL encodes spaces as "+". Mail clients can show "+" literally in mailto links, so
        // each one is rewritten as %20.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
    private string DeviceOS()
    {
        return "Android";
    }
}
