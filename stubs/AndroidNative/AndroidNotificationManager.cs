// Stand-in for Stan's Assets Android Native local notifications: scheduled notifications are kept in a public list.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

public class AndroidNotificationBuilder
{
    public AndroidNotificationBuilder(int id, string title, string message, int time)
    {
        Id = id;
        Time = time;
    }

    public int Id { get; private set; }
    public int Time { get; private set; }
}

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    public readonly List<AndroidNotificationBuilder> Scheduled = new List<AndroidNotificationBuilder>();

    public event Action<int> OnNotificationIdLoaded;

    public int ScheduleLocalNotification(AndroidNotificationBuilder builder)
    {
        CancelLocalNotification(builder.Id);
        Scheduled.Add(builder);
        return builder.Id;
    }

    public void CancelLocalNotification(int id, bool clearFromPrefs = true)
    {
        Scheduled.RemoveAll(n => n.Id == id);
    }

    // The app is never launched from a notification here, so the id reported is -1.
    public void LocadAppLaunchNotificationId()
    {
        StandInDeferred.Next(() =>
        {
            if (OnNotificationIdLoaded != null)
            {
                OnNotificationIdLoaded(-1);
            }
        });
    }
}
