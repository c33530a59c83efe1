// Stand-in for the Mobile Native Popups plugin (MNPopup, MNRateUsPopup, MNDialogResult, MNP): a device dialog
// kept as static state for the player to print. Show() puts a dialog on screen (MNP.Dialogs, the newest last);
// MNP.Press(action) picks the button with that title on the newest dialog that has one, closes that dialog, runs
// the button's listener and then the dismiss listener, as an Android dialog does. MNP.ShowPreloader shows a
// dialog without buttons until MNP.HidePreloader. The rate dialog's Rate opens the store page it was given.
using System;
using System.Collections.Generic;

public enum MNDialogResult
{
    YES,
    NO,
    YES_PRESSED,
    NO_PRESSED
}

// What the player prints and presses: a title, a message and buttons with their listeners.
public abstract class MNNativeDialog
{
    private readonly List<KeyValuePair<string, Action>> buttons = new List<KeyValuePair<string, Action>>();
    private Action dismissListener;

    protected MNNativeDialog(string title, string message)
    {
        Title = title;
        Message = message;
    }

    public string Title { get; private set; }

    public string Message { get; private set; }

    public IList<string> Buttons
    {
        get { return buttons.ConvertAll(b => b.Key); }
    }

    protected void AddButton(string title, Action listener)
    {
        buttons.Add(new KeyValuePair<string, Action>(title, listener));
    }

    protected void SetDismissListener(Action listener)
    {
        dismissListener = listener;
    }

    internal bool Press(string action)
    {
        foreach (KeyValuePair<string, Action> button in buttons)
        {
            if (button.Key == action)
            {
                MNP.Dialogs.Remove(this);
                if (button.Value != null)
                {
                    button.Value();
                }
                if (dismissListener != null)
                {
                    dismissListener();
                }
                return true;
            }
        }
        return false;
    }
}

public class MNPopup : MNNativeDialog
{
    public MNPopup(string title, string message) : base(title, message)
    {
    }

    public MNPopup AddAction(string title, Action callback)
    {
        AddButton(title, callback);
        return this;
    }

    public MNPopup AddDismissListener(Action callback)
    {
        SetDismissListener(callback);
        return this;
    }

    public void Show()
    {
        MNP.Dialogs.Add(this);
    }
}

public class MNRateUsPopup : MNNativeDialog
{
    private Action rateListener;
    private Action declineListener;
    private Action remindListener;
    private string androidAppUrl;

    public MNRateUsPopup(string title, string message, string rate, string decline, string remind) : base(title, message)
    {
        AddButton(rate, () => { UnityEngine.Application.OpenURL(androidAppUrl); Call(rateListener); });
        AddButton(decline, () => Call(declineListener));
        AddButton(remind, () => Call(remindListener));
    }

    private static void Call(Action listener)
    {
        if (listener != null)
        {
            listener();
        }
    }

    public void SetAppleId(string appleId)
    {
    }

    public void SetAndroidAppUrl(string appUrl)
    {
        androidAppUrl = appUrl;
    }

    public void AddRateUsListener(Action callback)
    {
        rateListener = callback;
    }

    public void AddDeclineListener(Action callback)
    {
        declineListener = callback;
    }

    public void AddRemindListener(Action callback)
    {
        remindListener = callback;
    }

    public void AddDismissListener(Action callback)
    {
        SetDismissListener(callback);
    }

    public void Show()
    {
        MNP.Dialogs.Add(this);
    }
}

public class MNPreloader : MNNativeDialog
{
    internal MNPreloader(string title, string message) : base(title, message)
    {
    }
}

public static class MNP
{
    // The native dialogs on screen, the newest last.
    public static readonly List<MNNativeDialog> Dialogs = new List<MNNativeDialog>();

    public static void ShowPreloader(string title, string message)
    {
        HidePreloader();
        Dialogs.Add(new MNPreloader(title, message));
    }

    public static void HidePreloader()
    {
        Dialogs.RemoveAll(d => d is MNPreloader);
    }

    // Presses the button titled action on the newest dialog that has one; false when no dialog has it.
    public static bool Press(string action)
    {
        for (int i = Dialogs.Count - 1; i >= 0; i--)
        {
            if (Dialogs[i].Press(action))
            {
                return true;
            }
        }
        return false;
    }
}
