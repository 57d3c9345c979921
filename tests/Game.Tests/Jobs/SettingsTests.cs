using UnityEngine;
using Xunit;

// The settings job: the main screen's settings button (in the function menu the head opens) opens
// SystemSettingPanel, whose toggles show SystemSetting's values; touching the music toggle sets
// SystemSetting.Music, which PlayerPrefs keeps, and the screen shows the kept value when it opens
// again.
[Collection("Game")]
public class SettingsTests
{
    const string Music = "SystemSettingPanel/SystemOBJ/MusicToggle";

    readonly GameSession game;

    public SettingsTests(GameSession game)
    {
        this.game = game;
    }

    /// <summary>Opens the settings from the main screen's menu; the music toggle's value.</summary>
    bool Open()
    {
        game.MenuButton("Set");
        Assert.True(game.Until(() => GameSession.Shown("SystemSettingPanel"), 300));
        game.Frames(2);
        return GameObject.Find(Music).GetComponent<UIToggle>().value;
    }

    void Close()
    {
        game.Click("SystemSettingPanel/closedBtn");
        Assert.True(game.Until(() => !GameSession.Shown("SystemSettingPanel"), 300));
    }

    [Fact]
    public void ATouchedToggleIsKept()
    {
        bool music = SystemSetting.Music;
        Assert.Equal(music, Open());
        game.Click(Music);
        Assert.Equal(!music, SystemSetting.Music);
        Assert.Equal(music ? 0 : 1, PlayerPrefs.GetInt("Music", -1));
        Close();

        Assert.Equal(!music, Open());
        game.Click(Music);
        Assert.Equal(music, SystemSetting.Music);
        Close();
        game.CloseMenu();
    }
}
