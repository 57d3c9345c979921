using UnityEngine;
using Xunit;
using static GameSession;

// The cross-server team boss job: in the guild team dungeon (a scene whose SceneFuncType is
// GuildTeamPVEScene) the boss screen (CrossTeamBossMainPanel) opens on its skill tab: the skill
// choice (CrossTeamSkillPanel) asks for the counts (custom 278 i:9), lists the skills of
// guild_pve_specialskill with the counts the server answers (custom 477 sub-message 9) and sends
// the skill touched (custom 278 i:4 with its id), then gives way to the dungeon tab, which names
// the six bosses of guild_pve_boss_info and lists every reward (guild_pve_boss_award) of the boss
// in progress at the difficulty the server's look answer gives (custom 477 sub-message 0, here
// 2), and whose help opens the boss's details (CrossTeamBossInfoPanel: name and rewards at that
// difficulty). The players online (sub-message 11) show, and the quit button asks and sends the
// leave (custom 278 i:3).
[Collection("Game")]
public class CrossTeamBossTests
{
    const string Main = "CrossTeamBossMainPanel/";
    const string Skills = "CrossTeamSkillPanel/Offset/Scrollview/UIGrid/";

    readonly GameSession game;

    public CrossTeamBossTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheGuildTeamDungeonChoosesASkillAndShowsItsBoss()
    {
        game.Server("scene 2003 10 10 SceneFuncType=s:GuildTeamPVEScene");
        try
        {
            Assert.True(game.Until(() => GameSession.Shown("CrossTeamSkillPanel"), 200), "the boss screen opens on its skills");
            Assert.True(GameSession.Shown("CrossTeamBossMainPanel"));
            Assert.NotNull(game.ServerSaid("custom 278 i:9", 100));
            game.Server("custom 477 i:9 i:1 s:pve_skill_1 i:2");
            Assert.True(game.Until(() => TextOrNull(Skills + "0/Count") == "已选2次", 100), "the skills show with their counts");
            Assert.Equal("怒火(2)", TextOrNull(Skills + "0/Skill0/Label"));
            Assert.Equal("坚守(0)", TextOrNull(Skills + "0/Skill1/Label"));
            game.Click(Skills + "0/Skill0");
            Assert.NotNull(game.ServerSaid("custom 278 i:4 s:pve_skill_1", 100));
            Assert.True(game.Until(() => GameObject.Find("CrossTeamSkillPanel") == null, 100), "the skill choice closes");
            Assert.True(GameSession.Shown(Main + "Anchor/Root/panel/Fuben"), "the dungeon tab shows");
            // count, active, difficulty, bosses beaten, bosses in all, the boss in progress
            game.Server("custom 477 i:0 i:2 i:1 i:2 i:0 i:6 s:1");
            const string Rewards = Main + "Anchor/Root/panel/Fuben/EquipPanel/grid/";
            Assert.True(game.Until(() => GameSession.Shown(Rewards + "2"), 100), "every reward is listed");
            Assert.Null(GameObject.Find(Rewards + "3"));
            Assert.Equal("4", TextOrNull(Rewards + "0/Count"));
            Assert.Equal("10000", TextOrNull(Rewards + "2/Count"));
            Assert.Equal("4.左护法,右护法", TextOrNull(Main + "Anchor/Root/panel/Fuben/BossList/lblBoss4"));

            game.Click(Main + "Anchor/Root/panel/Fuben/Help");
            Assert.True(game.Until(() => GameSession.Shown("CrossTeamBossInfoPanel"), 100), "the boss's details open");
            Assert.Equal("魔将", TextOrNull("CrossTeamBossInfoPanel/UIFrame/MiddleBossPic/lblBossName"));
            Assert.Equal("4", TextOrNull("CrossTeamBossInfoPanel/UIFrame/MiddleBossPic/EquipPanel/grid/0/Count"));
            game.Click("CrossTeamBossInfoPanel/UIFrame/CloseButton");
            Assert.True(game.Until(() => GameObject.Find("CrossTeamBossInfoPanel") == null, 100), "the boss's details close");

            game.Server("custom 477 i:11 i:3 i:3600");
            Assert.True(game.Until(() => TextOrNull(Main + "AnchorRight/TimeLeft/lblonline") == "3", 100), "the players online show");
            Assert.Equal("1200", TextOrNull(Main + "AnchorRight/TimeLeft/aveFightValue"));
            game.Click(Main + "AnchorRight/quit");
            Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 60), "leaving is asked");
            game.Click("SystemPrompt/sure");
            Assert.NotNull(game.ServerSaid("custom 278 i:3", 100));
        }
        finally
        {
            game.Server("scene 1001 10 10 SceneFuncType=s:");
            game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && !GameSession.Shown("CrossTeamBossMainPanel"), 200);
        }
    }
}
