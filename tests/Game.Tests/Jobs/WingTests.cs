using UnityEngine;
using Xunit;
using static GameSession;

// The wing job: the main screen's wing button (in the head's function menu) opens the wing screen
// (WingPanel). It shows the role's wing from the server's wing box (view 15: the wing's Config and
// StarLevel) with its name from WingMain and its strength level from the wing record
// (wing_system_rec row 0); the strengthen button opens WingStrengthenPanel, whose button asks the
// server to strengthen the wing with two items of the bag; a level the server sets shows on the
// wing screen, and past the first rows (6 of a cap of 50) with its row's values on the strengthen
// screen. The break tab lists what each star adds and asks to break to the next star (custom 312
// i:20), refused below the strength level the star needs. The fly-up tab shows the flying wings
// (WingFlyUp), the middle one chosen, with its top properties (WingidUpgradeInfo,
// immortal_devil_pack), and asks to fly it up (custom 312 i:5); the close buttons close both
// screens.
[Collection("Game")]
public class WingTests
{
    const string Role = "WingPanel/LeftPart/RoleInfo/";
    const string Info = "WingPanel/Containers/PropExecutor/Table/InfoPart/";
    const string Choose = "WingPanel/Containers/WingFlyUpExecutor/WingChoose/UIControl/";
    const string Break = "WingPanel/Containers/BreakExecutor/";

    readonly GameSession game;

    public WingTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheWingButtonShowsTheRolesWingAndAsksToStrengthenIt()
    {
        game.MenuButton("Wing");
        Assert.True(game.Until(() => GameSession.Shown("WingPanel"), 100));

        Assert.Equal("[F9BB02]破晓之翼[-]", Text(Info + "WingName"));
        Assert.Equal("[F9BB02]3[-]", Text(Info + "WingLevel"));
        Assert.Equal("shenglixingxing", Sprite(Role + "Stars/Star_1"));
        Assert.Equal("shenglixingxing2", Sprite(Role + "Stars/Star_2"));

        game.Click(Role + "OverPanel/StrengthenBtn");
        Assert.True(game.Until(() => GameSession.Shown("WingStrengthenPanel"), 100));
        Assert.Equal("40/100", Text("WingStrengthenPanel/PropPart/ExpPart/Exp"));
        game.Click("WingStrengthenPanel/StrengthenPart/Btns/StrenBtn");
        // CLIENT_CUSTOMMSG_WING_SYSTEM, strengthen, two items (sent two seconds after the touch)
        Assert.NotNull(game.ServerSaid("custom 312 i:1 i:2", 300));

        // The server's answer raises the wing past the first rows: level 6's properties and the
        // experience level 7 needs (WingStrengthen) show once the arrow stops.
        game.Server("recset wing_system_rec 0 0 i:6");
        game.Server("custom 613 i:1 i:2");
        Assert.True(game.Until(() => Text(Info + "WingLevel") == "[F9BB02]6[-]"
            && Text("WingStrengthenPanel/PropPart/ExpPart/Exp") == "40/140", 300));
        Assert.Equal("[F9BB02]6/50[-]", Text("WingStrengthenPanel/PropPart/LevelPart/WingLevel"));
        Assert.Equal("生命：[F9BB02]900[-]", Text("WingStrengthenPanel/PropPart/Props/Prop1/PropLabel"));
        game.Server("recset wing_system_rec 0 0 i:3");
        Assert.True(game.Until(() => Text(Info + "WingLevel") == "[F9BB02]3[-]", 100));

        game.Click("WingStrengthenPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("WingStrengthenPanel"), 100));

        // The break tab: a row a star (WingMain's 10), each with the property its star's pack
        // adds over the star before (wing_proptery_pack), marked reached up to the wing's star 2;
        // the next star's cost (WingPenetration: 5 and 1 小还丹, strength level 1).
        game.Click("WingPanel/SubTabs/BreakTab");
        Assert.True(GameSession.Shown(Break + "Consumes/SlillUpBtn"));
        string[] stars = { "最小攻击[F9BB02]+10[-]（已突破）", "最大攻击[F9BB02]+40[-]（已突破）",
            "生命[F9BB02]+150[-]（突破后）", "防御[F9BB02]+15[-]（突破后）", "力量[F9BB02]+10[-]（突破后）",
            "敏捷[F9BB02]+10[-]（突破后）", "体质[F9BB02]+10[-]（突破后）", "攻击[F9BB02]+30[-]（突破后）",
            "伤害加成[F9BB02]+1%[-]（突破后）", "伤害减免[F9BB02]+1%[-]（突破后）" };
        for (int i = 0; i < stars.Length; i++)
        {
            Assert.Equal(stars[i], Text(Break + "StarPropPart/ScrollView/StarProps/" + i.ToString("D2")));
        }
        Assert.Equal("5/5", Text(Break + "Consumes/StarSlot1/stackNumber"));
        Assert.Equal("1", Text(Break + "Consumes/LevelLimit"));
        game.Click(Break + "Consumes/SlillUpBtn");
        // CLIENT_CUSTOMMSG_WING_SYSTEM, break (20) the wing of config 1
        Assert.NotNull(game.ServerSaid("custom 312 i:20 s:1", 60));
        // Below the strength level the next star needs, it says so and sends nothing.
        game.Server("recset wing_system_rec 0 0 i:0");
        Assert.True(game.Until(() => Text(Break + "Consumes/LevelLimit") == LabelTool.RedString("1"), 100));
        game.Click(Break + "Consumes/SlillUpBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "翅膀强化等级不足，无法突破", 30));
        Assert.Null(game.ServerSaid("custom 312 i:20", 30));
        game.Server("recset wing_system_rec 0 0 i:3");
        Assert.True(game.Until(() => Text(Break + "Consumes/LevelLimit") == "1", 100));

        game.Click("WingPanel/Tabs/FlyUpTab");
        Assert.True(game.Until(() => GameSession.Shown(Choose + "WingWnd/wingData/skill/0/bg")
            && Sprite(Choose + "WingWnd/wingData/skill/0/bg") == "feisheng_jineng_mo", 100), "the middle wing is chosen");
        game.Click(Choose + "WingWnd/wingData/btnProp");
        Assert.Equal("生命", Text(Choose + "PropWnd/ScrollViewFlyUpProp/UIGrid/0/name"));
        Assert.Equal("+1200", Text(Choose + "PropWnd/ScrollViewFlyUpProp/UIGrid/0/add"));
        game.Click(Choose + "PropWnd/btnClose");
        game.Click(Choose + "WingWnd/btnFlyUp");
        // CLIENT_CUSTOMMSG_WING_SYSTEM, choose (5) the second flying wing
        Assert.NotNull(game.ServerSaid("custom 312 i:5 i:2", 100));
        game.Click("WingPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("WingPanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
        game.CloseMenu();
    }
}
