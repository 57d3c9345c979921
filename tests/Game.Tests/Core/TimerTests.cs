/*
 * Checks two TimerManager-driven click guards by running the engine loop whole frames at a time
 * and asserting when each guard opens again. Every test first resets the loop, the named timers
 * and the Instance singletons, so no timer or guard state carries over from an earlier test.
 */
using UnityEngine;
using Xunit;

// TimerManager's named timers, through the first commit's click guards: the login screen's
// enter button waits out ButtonCoolTimerManager's cool time, and ButtonTimerPlugins blocks
// clicks for a second. Frames are run with the Unity stand-in's loop (1/30 s a frame).
[Collection("EngineLoop")]
public class TimerTests
{
    /// <summary>
    /// Rounds the span to whole frames: at 1/30 s a frame, 4.5 s gives 135 frames and 0.9 s gives
    /// 27, so time always moves in exact frame steps.
    /// </summary>
    static void Seconds(float seconds)
    {
        int frames = Mathf.RoundToInt(seconds / EngineLoop.FrameTime);
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.Frame();
        }
    }

    static void NewScene()
    {
        EngineLoop.Init(null, null);
        TimerManager.ClearTimer();
        Instance.ClearAll();
    }

    [Fact]
    public void ButtonCoolTimerRejectsRepeatClicksUntilTheCoolTimePasses()
    {
        NewScene();
        ButtonCoolTimerManager cool = Instance.Get<ButtonCoolTimerManager>();
        // Instance.Get hands back one shared object per type, so any later lookup finds this same
        // guard.
        Assert.Same(cool, Instance.Get<ButtonCoolTimerManager>());
        cool.Init();
        GameObject button = new GameObject("EnterGame");

        Assert.True(cool.Click(button, 5f));
        Assert.False(cool.Click(button, 5f));
        // At 4.5 s the 5 s cool time is still running; one more second, 5.5 s in all, lets the
        // next click through.
        Seconds(4.5f);
        Assert.False(cool.Click(button, 5f));
        Seconds(1f);
        Assert.True(cool.Click(button, 5f));
    }

    [Fact]
    public void ButtonTimerPluginsOpensAgainOneSecondLater()
    {
        NewScene();
        ButtonTimerPlugins plugin = ButtonTimerPlugins.getInstance;
        plugin.AwakeInit();

        plugin.SrtatTimer();
        Assert.False(plugin.GetButtonTimeType());
        Seconds(0.9f);
        Assert.False(plugin.GetButtonTimeType());
        Seconds(0.2f);
        Assert.True(plugin.GetButtonTimeType());
        // Opening again also removes the timer named after the plugin, so none is left waiting.
        Assert.False(TimerManager.IsHaveTimer("ButtonTimerPlugins"));
    }

    [Fact]
    public void StartingAgainUnderTheSameNameRestartsTheSecond()
    {
        NewScene();
        ButtonTimerPlugins plugin = ButtonTimerPlugins.getInstance;
        plugin.AwakeInit();

        plugin.SrtatTimer();
        Seconds(0.6f);
        // Restarting at 0.6 s replaces the running timer: at 1.2 s the button is still blocked,
        // and it opens only by 1.7 s, 1.1 s after the restart.
        plugin.SrtatTimer();
        Seconds(0.6f);
        Assert.False(plugin.GetButtonTimeType());
        Seconds(0.5f);
        Assert.True(plugin.GetButtonTimeType());
    }
}
