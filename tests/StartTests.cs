/*
 * Starts from the splash screen and checks mode selection, the escape key's quit confirmation and
 * the rate button's dialog.
 */
using UnityEngine;
using Xunit;

// The start, the quit dialog and the rate dialog.
public class StartTests
{
    [Fact]
    public void SplashLeadsToModeSelectionWhereEscapeAsksToQuit() => Fresh.Run(static () =>
    {
        string screen = Game.Start();
        Assert.Contains("== ModeSelection ==", screen);
        Assert.Contains("[Play]", screen);

        // Escape opens a confirm dialog. Pressing No closes it without quitting, while Yes sets
        // Application.HasQuit.
        Assert.Contains("{dialog Confirm: Are you sure you want to quit? [Yes sure!] [No]}", Game.Do("key escape"));
        Assert.DoesNotContain("{dialog", Game.Do("press No"));
        Assert.False(Application.HasQuit);
        Game.Do("key escape");
        Game.Do("press Yes sure!");
        Assert.True(Application.HasQuit);
    });

    [Fact]
    public void RateButtonAsksForARating() => Fresh.Run(static () =>
    {
        Game.Start();
        Assert.Contains("{dialog", Game.Do("click Rate"));
        Assert.Contains("Please help to rate it?", Player.Screen());
        // Pressing Rate in the dialog opens the store page.
        Assert.Contains("{open https://play.google.com/", Game.Do("press Rate"));
    });
}
