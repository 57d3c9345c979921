using UnityEngine;
using Xunit;
using static GameSession;

// The guild buildings. The guild screen's station tab (StationContainer) asks for the buildings
// (custom 272 i:0) and shows each one's level and progress from the server's answer (custom 471
// sub-message 0) against guild_building_config; a touched building opens the building screen
// (GuildBuildPanel) with the six buildings and the materials, which donates the amount set (custom
// 272 with the building, 1, the source and the amount) and tells the server when it closes. The
// library asks for its techs (custom 272 i:5 i:2) and shows a row for each of
// guild_building_tech_config's techs from the answer (custom 471 i:5 i:2: the guild's donation,
// then each tech's id and level), a tech at level 0 not learnt; a row's learn button asks to learn
// it (custom 272 i:5 i:3 with its id). The trade hall opens on its hire list. In
// the guild's station (a scene of type StationScene in SceneConfig) the server's demon boss
// (custom 471 sub-message 12) opens the boss strip (GuildBuildLeftPanel), which asks where the
// boss is (custom 272 i:6 i:12) and shows the time until it comes back and the role's rank; the
// boss's death (sub-message 17) closes it.
[Collection("Game")]
public class GuildBuildTests
{
    const string Station = "GuildInfoPanel/StationContainer/LeftPart/";
    const string Build = "GuildBuildPanel/";
    const string Info = "custom 403 i:6 w:Dragons w:Hero i:3 i:12 i:30 i:300 i:1200 w:Welcome i:50 i:100 i:0 i:0 i:1 w:Fight";
    const string Buildings = "i:0 i:2 l:300 i:1 i:1 l:0 i:2 i:1 l:0 i:3 i:1 l:0 i:4 i:1 l:0 i:5 i:1 l:0";

    readonly GameSession game;

    public GuildBuildTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheStationTabShowsTheBuildingsAndABuildingTakesADonationAndTheLibraryItsTechs()
    {
        game.Server("prop GuildName w:Dragons");
        try
        {
            Assert.True(game.Until(() => ObjectManager.mRole.GuildName == "Dragons", 100), "the role joins the guild");
            game.MenuButton("Guid");
            Assert.True(game.Until(() => GameSession.Shown("GuildInfoPanel"), 300), "the guild screen opens");
            game.Server(Info);
            Assert.True(game.Until(() => TextOrNull("GuildInfoPanel/infoContainer/labname") == "Dragons", 300), "the guild's name shows");

            game.Click("GuildInfoPanel/tab/tab6");
            Assert.True(game.Until(() => GameSession.Shown("GuildInfoPanel/StationContainer"), 100), "the station tab shows");
            Assert.NotNull(game.ServerSaid("custom 272 i:0", 100));
            game.Server("custom 471 i:0 l:500 l:2000 " + Buildings);
            Assert.True(game.Until(() => TextOrNull(Station + "Hall/LabelLv") == "Lv2", 100), "the buildings' levels show");
            Assert.Equal("300/1200", TextOrNull(Station + "Hall/Progress/Label"));
            Assert.Equal("Lv1", TextOrNull(Station + "DevilDemonPool/LabelLv"));

            game.Click(Station + "Hall/Sprite");
            Assert.True(game.Until(() => GameSession.Shown("GuildBuildPanel"), 100), "the building screen opens");
            Assert.Equal("议事厅", TextOrNull(Build + "ScrollView/Grid/0/Name"));
            Assert.Equal("Lv2", TextOrNull(Build + "ScrollView/Grid/0/Lv"));
            Assert.Equal("妖魔池", TextOrNull(Build + "ScrollView/Grid/5/Name"));
            Assert.True(GameSession.Shown(Build + "Containers/RightPart/HallParent"));
            Assert.Equal("500", TextOrNull(Build + "Containers/MidPart/Input/MySelfParent/LabelMyNumb"));
            game.Click(Build + "Containers/MidPart/Input/Plus");
            game.Click(Build + "Containers/MidPart/Input/Plus");
            Assert.Equal("2", TextOrNull(Build + "Containers/MidPart/Input/Number"));
            game.Click(Build + "Containers/MidPart/Input/sure");
            Assert.NotNull(game.ServerSaid("custom 272 i:1 i:1 i:0 l:2", 100));

            const string Techs = Build + "Containers/RightPart/LibrarySpavilionParent/LibrarySpavilion/ScrollView/Grid/";
            game.Click(Build + "ScrollView/Grid/4");
            Assert.NotNull(game.ServerSaid("custom 272 i:5 i:2", 100));
            game.Server("custom 471 i:5 i:2 i:0 i:500 s:1 i:0 s:2 i:1");
            Assert.True(game.Until(() => TextOrNull(Techs + "1/State") == "已解锁", 100), "the techs show");
            Assert.Equal("攻击科技", TextOrNull(Techs + "0/Name"));
            Assert.Equal("未解锁", TextOrNull(Techs + "0/State"));
            Assert.Equal("防御科技", TextOrNull(Techs + "1/Name"));
            Assert.False(GameSession.Shown(Techs + "2"));
            game.Click(Techs + "0/Learn");
            Assert.NotNull(game.ServerSaid("custom 272 i:5 i:3 s:1", 100));
            // the trade hall opens on its hire list (雇佣), the posted requests hidden
            game.Click(Build + "ScrollView/Grid/2");
            Assert.True(GameSession.Shown(Build + "Containers/RightPart/TradePlaceParent/Request"));
            Assert.False(GameSession.Shown(Build + "Containers/RightPart/TradePlaceParent/Send"));
            game.Click(Build + "UIFrame/CloseBtn");
            Assert.True(game.Until(() => GameObject.Find("GuildBuildPanel") == null, 100), "the building screen closes");
            Assert.NotNull(game.ServerSaid("custom 272 i:0", 100));

            game.Click("GuildInfoPanel/back/closeBtn");
            Assert.True(game.Until(() => !GameSession.Shown("GuildInfoPanel"), 100), "the guild screen closes");
        }
        finally
        {
            game.Server("prop GuildName w:");
            game.Until(() => ObjectManager.mRole.GuildName == "", 100);
            game.CloseMenu();
        }
    }

    [Fact]
    public void TheStationsDemonBossShowsItsStrip()
    {
        const string Strip = "GuildBuildLeftPanel/root/";
        game.Server("scene 3001 10 10 ProtoSceneID=i:3001");
        try
        {
            Assert.True(game.Until(() => GameSceneManager.sceneID == 3001 && GameSceneManager.bStationScene && ObjectManager.mRole != null, 200), "in the guild's station");
            game.Server("custom 471 i:6 i:12");
            Assert.True(game.Until(() => GameSession.Shown("GuildBuildLeftPanel"), 100), "the boss strip opens");
            Assert.NotNull(game.ServerSaid("custom 272 i:6 i:12", 100));
            game.Server("custom 471 i:6 i:12 f:20 f:30 i:-1 i:90");
            Assert.True(game.Until(() => (TextOrNull(Strip + "lbl4") ?? "").StartsWith("00:01:"), 100), "the time until the boss comes back shows");
            game.Server("custom 471 i:6 i:16 i:3 i:1");
            Assert.True(game.Until(() => TextOrNull(Strip + "lbl6") == "3", 100), "the role's rank shows");
            game.Server("custom 471 i:6 i:17");
            Assert.True(game.Until(() => GameObject.Find("GuildBuildLeftPanel") == null, 100), "the boss's death closes the strip");
        }
        finally
        {
            game.Server("scene 1001 10 10");
            game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null, 200);
        }
    }
}
