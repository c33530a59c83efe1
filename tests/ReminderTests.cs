/*
 * Checks the times each reminder strategy computes against today's date, and the notification ids
 * the Android strategy keeps in PlayerPrefs across separate instances. Each test runs in a fresh
 * game.
 */
using System;
using System.Linq;
using Xunit;

// The reminders' times and the Android strategy's ids kept in PlayerPrefs.
public class ReminderTests
{
    /// <summary>
    /// Builds a time on today's date at the given hour and minute, with seconds zero, shifted by
    /// the given number of days.
    /// </summary>
    static DateTime Today(int hour, int minute = 0, int days = 0)
    {
        DateTime now = DateTime.Now;
        return new DateTime(now.Year, now.Month, now.Day, hour, minute, 0).AddDays(days);
    }

    [Fact]
    public void ThreeConsecutiveDaysFollowTheHourOfThePause() => Fresh.Run(static () =>
    {
        var strategy = new ConsecutiveDayStrategy();
        // A pause at 10 gives 13:00 today, then 12:30 on each of the next two days. A pause at 16
        // gives 19:00, then 17:30 the next day. A pause at 20 moves the first reminder to noon
        // tomorrow and the third to 19:00 in two days.
        Assert.Equal(Today(13), strategy.GetRemindHoursFirstTime(10));
        Assert.Equal(Today(12, 30, 1), strategy.GetRemindHoursSecondTime(10));
        Assert.Equal(Today(12, 30, 2), strategy.GetRemindHoursThirdTime(10));
        Assert.Equal(Today(19), strategy.GetRemindHoursFirstTime(16));
        Assert.Equal(Today(17, 30, 1), strategy.GetRemindHoursSecondTime(16));
        Assert.Equal(Today(12, 0, 1), strategy.GetRemindHoursFirstTime(20));
        Assert.Equal(Today(19, 0, 2), strategy.GetRemindHoursThirdTime(20));
    });

    [Fact]
    public void OneTimeInTheDayMovesToTheNextSlot() => Fresh.Run(static () =>
    {
        var strategy = new RemindOneTimeInTheDayStrategy();
        // Each hour moves to the next slot among 12, 16, 18 and 20; an hour past 20 rolls over to
        // 20:00 tomorrow.
        Assert.Equal(Today(12), strategy.GetRemindHoursTime(11));
        Assert.Equal(Today(16), strategy.GetRemindHoursTime(13));
        Assert.Equal(Today(18), strategy.GetRemindHoursTime(15));
        Assert.Equal(Today(20), strategy.GetRemindHoursTime(19));
        Assert.Equal(Today(20, 0, 1), strategy.GetRemindHoursTime(21));
    });

    [Fact]
    public void AndroidStrategyKeepsItsIdsInPlayerPrefsAndCancelsThemAll() => Fresh.Run(static () =>
    {
        new ConsecutiveDayStrategy().StartOrResume();
        // The three reminders get ids 1, 2 and 3.
        Assert.Equal(new[] { 1, 2, 3 }, LocalNotification.Scheduled.Select(n => n.Id));

        var later = new AndroidNativePluginStrategy();
        // A new instance reads the ids back from PlayerPrefs, and cancelling 2 removes it from the
        // stored list.
        Assert.Equal(new[] { 1, 2, 3 }, later.FindScheduleNotification());
        later.CancelNotification(2);
        Assert.Equal(new[] { 1, 3 }, new AndroidNativePluginStrategy().FindScheduleNotification());

        new ConsecutiveDayStrategy().Pause();
        // Id 2 comes first because it was cancelled earlier; Pause then cancels 1 and 3.
        Assert.Equal(new[] { 2, 1, 3 }, LocalNotification.Cancelled);
        Assert.Empty(LocalNotification.Scheduled);
        Assert.Empty(new AndroidNativePluginStrategy().FindScheduleNotification());
        // The next id is 4 even with the list empty, so ids are not reused.
        Assert.Equal(4, new AndroidNativePluginStrategy().ScheduleNotificationAtTime(DateTime.Now.AddHours(1), "t", "m"));
    });
}
