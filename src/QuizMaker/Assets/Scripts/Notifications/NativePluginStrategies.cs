/*
 * Platform back ends for NotificationUtils. The Android one hands notifications to
 * LocalNotification and keeps two values in PlayerPrefs so they survive new instances and
 * restarts. One is a counter that hands out IDs; the other is a pipe-separated list of pending
 * IDs, mirrored in memory. The constructor reloads the list, scheduling appends to it, a single
 * cancel removes one ID and cancel-all empties it. The iOS one implements every member as an empty
 * stub.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class AndroidNativePluginStrategy : SMPINotifcationAwareStrategy
{
    private const string NOTIFICATION_LIST_ID_KEY = "ELVOVEXAndroidNotificationManagerKey";
    private const string NOTIFICATION_ID_KEY = "ELVOVEXAndroidNotificationManagerKey_ID";
    private const char DATA_SPLITTER = '|';

    /// <summary>
    /// In-memory copy of the stored list; each change also writes the string form, so a later
    /// instance loads the same IDs.
    /// </summary>
    private List<int> list_notification_id;

    public AndroidNativePluginStrategy()
    {
        InitListID();
    }

    public int[] FindScheduleNotification()
    {
        return list_notification_id.ToArray();

    }

    public void CancelAllNotification()
    {
        // Cancels every ID recorded on this device, including ones scheduled by earlier instances
        // or sessions, then empties both copies.
        foreach (int id in list_notification_id)
        {
            LocalNotification.CancelNotification(id);
        }
        ClearId();
    }

    public int ScheduleNotificationAtTime(DateTime time, string title, string message)
    {
        // Seconds until time, truncated toward zero: a time 90.7 s ahead gives 90, and a time
        // already past gives a negative value.
        int intervalSeconds = (int)time.Subtract(DateTime.Now).TotalSeconds;
        int notificationID = this.GetNextId;
        LocalNotification.SendNotification(notificationID, intervalSeconds, title, message, Color.black, true, true, true, string.Empty, LocalNotification.NotificationExecuteMode.ExactAndAllowWhileIdle);
        AddNewId(notificationID);
        return notificationID;

    }

    public void CancelNotification(int notificationID)
    {
        // IDs not in the list are ignored, and nothing is sent to LocalNotification for them.
        if (list_notification_id.Contains(notificationID))
        {
            RemoveId(notificationID);
            LocalNotification.CancelNotification(notificationID);
        }
    }

    /// <summary>
    /// Returns 1 when no counter exists, otherwise the stored value plus one, and saves it right
    /// away, so IDs keep rising across instances and launches; e.g. stored 5 yields 6. Although it
    /// is a property, each read advances the counter.
    /// </summary>
    int GetNextId
    {
        get
        {
            int index = 1;
            if (PlayerPrefs.HasKey(NOTIFICATION_ID_KEY))
            {
                index = PlayerPrefs.GetInt(NOTIFICATION_ID_KEY);
                index = index + 1;
            }
            PlayerPrefs.SetInt(NOTIFICATION_ID_KEY, index);
            return index;
        }
    }

    void AddNewId(int id)
    {
        if (PlayerPrefs.HasKey(NOTIFICATION_LIST_ID_KEY))
        {
            string str_list_id = PlayerPrefs.GetString(NOTIFICATION_LIST_ID_KEY);
            // An empty stored string, as left by ClearId, must not get a leading splitter; "|7"
            // would split into an empty piece that int.Parse rejects on the next load.
            if (str_list_id != string.Empty)
            {
                str_list_id = str_list_id + DATA_SPLITTER + id;
            }
            else
            {//case str_list_id was empty 
                str_list_id = string.Empty + id;
            }
            PlayerPrefs.SetString(NOTIFICATION_LIST_ID_KEY, string.Empty + str_list_id);
        }
        else
        {
            PlayerPrefs.SetString(NOTIFICATION_LIST_ID_KEY, string.Empty + id);
        }
        list_notification_id.Add(id);
    }

    void RemoveId(int id)
    {
        // List.Remove drops only the first matching entry. The string is then rebuilt from what
        // remains, e.g. [3,4,5] minus 4 becomes "3|5", and an empty list writes an empty string.
        list_notification_id.Remove(id);
        if (PlayerPrefs.HasKey(NOTIFICATION_LIST_ID_KEY))
        {
            string str_list_id = string.Empty;
            if (list_notification_id.Count >= 1)
            {
                str_list_id = string.Empty + list_notification_id[0];
            }
            if (list_notification_id.Count > 1)
            {
                for (int i = 1; i < list_notification_id.Count; i++)
                {
                    str_list_id = str_list_id + DATA_SPLITTER + list_notification_id[i];
                }
            }
            PlayerPrefs.SetString(NOTIFICATION_LIST_ID_KEY, string.Empty + str_list_id);
        }
    }

    void InitListID()
    {
        list_notification_id = new List<int>();
        if (PlayerPrefs.HasKey(NOTIFICATION_LIST_ID_KEY))
        {
            string str_list_id = PlayerPrefs.GetString(NOTIFICATION_LIST_ID_KEY);

            if (str_list_id != string.Empty)
            {
                // Each piece goes through int.Parse, which throws on anything non-numeric; e.g.
                // "3|5" loads as [3,5] and "7" as [7].
                if (str_list_id.Contains(string.Empty + DATA_SPLITTER))
                {//case there is more than one notification-id in the list
                    string[] str_array_id = str_list_id.Split(DATA_SPLITTER);
                    foreach (string str_id in str_array_id)
                    {
                        list_notification_id.Add(int.Parse(str_id));
                    }
                }
                else
                {//case there is only one notification-id in the list
                    list_notification_id.Add(int.Parse(str_list_id));
                }
            }
        }

    }

    /// <summary>
    /// Last ID handed out, or 0 when none was ever issued; unlike GetNextId, it does not advance
    /// the counter.
    /// </summary>
    int UsedNotificationID()
    {
        int index = 0;
        if (PlayerPrefs.HasKey(NOTIFICATION_ID_KEY))
        {
            index = PlayerPrefs.GetInt(NOTIFICATION_ID_KEY);
        }
        return index;
    }

    void ClearId()
    {
        // Writes an empty string instead of deleting the key, which AddNewId and InitListID both
        // treat as an empty list. The ID counter is untouched, so later IDs keep rising.
        PlayerPrefs.SetString(NOTIFICATION_LIST_ID_KEY, string.Empty);
        list_notification_id.Clear();
    }
}

public class SMPiOSNativePluginStrategy : SMPINotifcationAwareStrategy
{
    public SMPiOSNativePluginStrategy()
    {
    }

    /// <summary>
    /// Returns null rather than an empty array.
    /// </summary>
    public int[] FindScheduleNotification()
    {
        return null;
    }

    public void CancelAllNotification()
    {
    }

    public int ScheduleNotificationAtTime(DateTime time, string title, string message)
    {
        return 0;
    }

    public void CancelNotification(int notificationID)
    {
    }
}
