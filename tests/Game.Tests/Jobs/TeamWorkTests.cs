using UnityEngine;
using Xunit;
using static GameSession;

// The team work job: in a team dungeon (a scene whose SceneFuncType is TeamScene) the main screen
// shows its time strip (TeamWorkTimePanel) with the time the server gives (custom 447
// sub-message 5); its quit button asks and sends the leave (custom 402 i:4). The end of the
// dungeon (custom 447 sub-message 4) shows the win (TeamWorkWinPanel: time, kills, rewards) or the
// fail (TeamWorkFailPanel: rewards) screen, whose close button asks to leave (custom 402 i:2); the server's
// leave (custom 447 sub-message 2) closes it.
[Collection("Game")]
public class TeamWorkTests
{
    readonly GameSession game;

    public TeamWorkTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void ATeamDungeonShowsItsTimeAndItsEnd()
    {
        game.Server("scene 2001 10 10 SceneFuncType=s:TeamScene");
        try
        {
            Assert.True(game.Until(() => GameSession.Shown("TeamWorkTimePanel"), 200), "the dungeon's time strip shows");
            game.Server("custom 447 i:5 i:600");
            Assert.True(game.Until(() => TextOrNull("TeamWorkTimePanel/TimeLeft/alonetime") == "09:59", 100), "the time left counts down");
            game.Click("TeamWorkTimePanel/quit");
            Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 60), "leaving is asked");
            game.Click("SystemPrompt/sure");
            Assert.NotNull(game.ServerSaid("custom 402 i:4", 100));

            // A fail: the strip gives way to the fail screen, with its reward's quality and count.
            game.Server("custom 447 i:4 i:0 i:300 i:20 i:3 i:5 i:120 i:2 s:Item10001 i:3");
            Assert.True(game.Until(() => GameSession.Shown("TeamWorkFailPanel"), 100), "the fail screen shows");
            Assert.Null(GameObject.Find("TeamWorkTimePanel"));
            Assert.True(game.Until(() => TextOrNull("TeamWorkFailPanel/RewardScroll/Grid/0/Count") == "3", 100), "the reward's count shows");
            Assert.Equal("quality1", GameObject.Find("TeamWorkFailPanel/RewardScroll/Grid/0/Quality").GetComponent<UISprite>().spriteName);
            game.Click("TeamWorkFailPanel/CloseBtn");
            Assert.NotNull(game.ServerSaid("custom 402 i:2", 100));
            game.Server("custom 447 i:2");
            Assert.True(game.Until(() => GameObject.Find("TeamWorkFailPanel") == null, 100), "the fail screen closes");

            // A win: its time, kills and rewards.
            game.Server("custom 447 i:4 i:1 i:300 i:20 i:3 i:5 i:120 i:4 s:Item10001 i:2 s:Jewel10001 i:1");
            Assert.True(game.Until(() => GameSession.Shown("TeamWorkWinPanel"), 100), "the win screen shows");
            Assert.Equal("05:00", TextOrNull("TeamWorkWinPanel/Background/Time"));
            Assert.Equal("20", TextOrNull("TeamWorkWinPanel/Background/NormalNum"));
            Assert.Equal("3/5", TextOrNull("TeamWorkWinPanel/Background/MainNum"));
            Assert.True(game.Until(() => GameSession.Shown("TeamWorkWinPanel/RewardScroll/Grid/1"), 100), "the rewards show");
            game.Click("TeamWorkWinPanel/CloseBtn");
            Assert.NotNull(game.ServerSaid("custom 402 i:2", 100));
            game.Server("custom 447 i:2");
            Assert.True(game.Until(() => GameObject.Find("TeamWorkWinPanel") == null, 100), "the win screen closes");
        }
        finally
        {
            game.Server("scene 1001 10 10 SceneFuncType=s:");
            game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && GameObject.Find("TeamWorkTimePanel") == null, 200);
            
        }
    }
}
