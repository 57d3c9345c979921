using UnityEngine;
using Xunit;
using static GameSession;

// The daily fight job: in the daily fight's scene (SceneFuncType PersonalBattleScene) the main
// screen shows DailyFightPanel, which asks for the fight's end (custom 708 i:8) and counts down to
// the server's answer (custom 1201 sub 11); in its last minute DailyFightEffectPanel counts the
// seconds, and a flag under attack (sub 1) flashes its logo there. The quit button asks and sends
// the leave (custom 708 i:3). The fight's end (sub 2: win, kills, losses, contribution, stars,
// copper, experience, contribution, items) shows DailyFightFinishPanel, whose close button, once
// the stars have played, leaves (custom 708 i:3) and closes it. Nothing closes the fight's panel:
// the test leaves it through the role screen.
[Collection("Game")]
public class DailyFightTests
{
    const string Finish = "DailyFightFinishPanel/win/";

    readonly GameSession game;

    public DailyFightTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheDailyFightCountsDownAndEndsWithItsResult()
    {
        game.CloseMenu();
        game.Server("scene 1007 10 10 SceneFuncType=s:PersonalBattleScene");
        try
        {
            Assert.True(game.Until(() => GameSession.Shown("DailyFightPanel/Top_Right"), 300), "the fight's panel shows");
            Assert.NotNull(game.ServerSaid("custom 708 i:8", 100));
            game.Server("custom 1201 i:11 l:" + (GameDefine.GetUTCTime() + 62));
            Assert.True(game.Until(() => Text("DailyFightPanel/Top_Right/logo/time").StartsWith("01:0"), 60), "the fight's time counts down");
            Assert.True(game.Until(() => GameSession.Shown("DailyFightEffectPanel/Countdown/CountdownNum"), 150), "the last minute is counted");
            Assert.True(game.Until(() => Text("DailyFightEffectPanel/Countdown/CountdownNum").StartsWith("}5"), 60), "its seconds count");

            game.Server("custom 1201 i:1 i:1 i:2");
            Assert.True(game.Until(() => GameSession.Shown("DailyFightEffectPanel/flagFlash/logo"), 100), "the flag under attack flashes");
            Assert.Equal("zhongluwaiqi", GameObject.Find("DailyFightEffectPanel/flagFlash/logo").GetComponent<UISprite>().spriteName);

            game.Click("DailyFightPanel/Top_Right/quit");
            Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 60), "leaving is asked");
            Assert.Equal("确定要离开战场吗？", Text("SystemPrompt/content"));
            game.Click("SystemPrompt/sure");
            Assert.NotNull(game.ServerSaid("custom 708 i:3", 100));

            game.Server("custom 1201 i:2 i:1 i:15 i:3 i:40 i:2 i:800 i:1200 i:50 s:Item10001:2");
            Assert.True(game.Until(() => GameSession.Shown(Finish + "value/EquipPanel/grid/0"), 100), "the result shows");
            Assert.Equal("15", Text(Finish + "general/Sprite0/labTime"));
            Assert.Equal("3", Text(Finish + "general/Sprite1/labGNum"));
            Assert.Equal("40", Text(Finish + "general/Sprite2/labNum"));
            Assert.Equal("800", Text(Finish + "value/labMoney"));
            Assert.Equal("1200", Text(Finish + "value/labExp"));
            Assert.True(game.Until(() => GameSession.Shown("DailyFightFinishPanel/close"), 200), "the stars play before the close shows");
            Assert.True(GameSession.Shown(Finish + "general/star1"));
            Assert.False(GameSession.Shown(Finish + "general/star2"));
            game.Click("DailyFightFinishPanel/close");
            Assert.NotNull(game.ServerSaid("custom 708 i:3", 100));
            Assert.True(game.Until(() => GameObject.Find("DailyFightFinishPanel") == null, 100), "the result closes");
        }
        finally
        {
            game.Server("scene 1001 10 10");
            game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null, 300);
        }
        ChallengeTests.ReenterAsHero(game);
        Assert.Null(GameObject.Find("DailyFightPanel"));
    }
}
