/*
 * Ties the app's lifecycle to local reminders. On start and on resume it cancels pending
 * notifications. When the app goes to the background it cancels them and schedules new ones
 * through a NotificationManager set up with ConsecutiveDayStrategy. Pause and resume also raise
 * the static OnApllicationPause event, with true or false, so other code can react.
 */
using System;
using UnityEngine;


public class AppLifecycleManager : MonoBehaviour
{

    private const string LAST_FREE_TURN_TIME_NAME = "LastFreeTurnTimeTicks";

    /// <summary>
    /// Static event raised with true before going to the background and false on resume; it is
    /// null-checked because it has no subscribers until other code adds one.
    /// </summary>
    public static Action<bool> OnApllicationPause;
    public NotificationManager notificationManager;

    #region  Lifecycle methods

    public void Awake()
    {
        OnApplicationDidStart();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("OnApplicationPause : " + pauseStatus);
        if (pauseStatus)
        {
            OnApplicationWillGoToBackground();
        }
        else
        {
            OnApplicationDidResume();
        }
    }

    #endregion

    //Event call when user force kill application
    public void OnApplicationWillManuallyTerminate()
    {
        SetNotification();
        Debug.Log("OnApplicationWillManuallyTerminate");
    }


    public void OnApplicationWillGoToBackground()
    {
        Debug.Log("OnApplicationWillGoToBackground");
        if (OnApllicationPause != null)
            OnApllicationPause(true);
        SetNotification();
    }

    public void OnApplicationDidStart()
    {
        Debug.Log("OnApplicationDidStart");
        // Must run before ClearNotification, because ClearNotification's null guard would
        // otherwise skip the cancel on start.
        Initialize();
        ClearNotification();


    }

    public void OnApplicationDidResume()
    {
        Debug.Log("OnApplicationDidResume");
        if (OnApllicationPause != null)
            OnApllicationPause(false);
        ClearNotification();
    }

    #region Notification Handling methods


    void Initialize()
    {
        notificationManager = new NotificationManager();
        notificationManager.InitializeWithStrategy(new ConsecutiveDayStrategy());
    }

    void SetNotification()
    {
        if (notificationManager == null)
        {
            return;
        }

        // Pause cancels every pending notification first, so the fresh set from StartOrResume does
        // not pile on top of the set scheduled on an earlier pause.
        notificationManager.getSchedulingStrategy.Pause();
        notificationManager.getSchedulingStrategy.StartOrResume();
    }

    void ClearNotification()
    {
        if (notificationManager == null)
        {
            return;
        }
        notificationManager.getSchedulingStrategy.Pause();
    }

    #endregion


}
