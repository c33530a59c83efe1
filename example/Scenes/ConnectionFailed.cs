// The server answered battle mode's data request with an error: retry, or back to mode selection.
using UnityEngine;

public static partial class Scenes
{
    static void ConnectionFailed()
    {
        Transform canvas = Ui.Add<Canvas>(null, "Canvas").transform;
        var state = Ui.Add<FailedToConnectState>(canvas, "FailedToConnectState");
        Ui.Text(canvas, "Message", "Failed to connect to the server");
        Ui.Button(canvas, "Retry", state.OnClickRetry);
        Ui.Button(canvas, "Back", state.OnClickBack);
    }
}
