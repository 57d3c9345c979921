using UnityEngine;
using Xunit;
using static GameSession;

// The server gift job: the server's list of server activities (custom 205 i:0, type 8) shows the
// benefits' server gift button, which opens ServerGiftPanel; it asks for the activities (custom
// 107 i:0 i:8), then for the server gift's (kind 84) rewards (custom 107 i:2), whose three
// thresholds fill the stars (a touched star tells its own), then for its state (custom 107 i:1), whose description and count of
// packs bought on the server show.
[Collection("Game")]
public class ServerGiftTests
{
    const string Btn = "PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/";
    const string Slider = "ServerGiftPanel/MidNode/ServerValueNode/Slider/";

    readonly GameSession game;

    public ServerGiftTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheServerGiftShowsTheServersPurchases()
    {
        game.Server("custom 205 i:0 i:8 i:1 i:900");
        game.Frames(5);
        game.CloseMenu();
        game.Click(Btn + "BenefitsButton");
        game.Frames(35);
        Assert.True(GameSession.Shown(Btn + "ChildBtnPanel/BtnGroup/ServerGift"), "the server gift button shows");
        game.Click(Btn + "ChildBtnPanel/BtnGroup/ServerGift");
        Assert.True(game.Until(() => GameSession.Shown("ServerGiftPanel"), 100), "the server gift opens");
        Assert.NotNull(game.ServerSaid("custom 107 i:0 i:8", 100));

        game.Server("custom 205 i:0 i:8 i:1 i:900 w:全服礼包 i:0 i:84");
        Assert.NotNull(game.ServerSaid("custom 107 i:2 i:900", 100));
        game.Server("custom 205 i:2 i:900 i:3 i:1 s:a i:100 i:0 s:Item10001 s: i:0 i:2 s:b i:200 i:0 s:Item10001 s: i:0 i:3 s:c i:400 i:0 s:Item10001 s: i:0");
        Assert.NotNull(game.ServerSaid("custom 107 i:1 i:900", 100));
        game.Click(Slider + "sliderNode/star2");
        Assert.True(GameSession.Shown(Slider + "sliderNode/star2/des"), "a star tells its threshold");
        Assert.Equal("全服购买200份可领取", Text(Slider + "sliderNode/star2/des"));
        Assert.Equal("zdl4zdl0zdl0", GameObject.Find(Slider + "sliderNode/star3/limit3").GetComponent<UINumLabel>().text);

        game.Server("custom 205 i:1 i:900 i:8 i:84 i:0 i:0 i:1 s:全服礼包 s:全服限购礼包 i:2026 i:12 i:1 i:0 i:0 i:2099 i:1 i:1 i:0 i:0 i:0 i:1 i:0 i:150");
        Assert.True(game.Until(() => Text("ServerGiftPanel/LeftNode/ActiveDes") == "全服限购礼包", 100), "the activity shows");
        Assert.Equal("zdl1zdl5zdl0", GameObject.Find(Slider + "giftRightName/allNums").GetComponent<UINumLabel>().text);

        game.Click("ServerGiftPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("ServerGiftPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the server gift closes");
        game.Server("custom 205 i:0 i:8 i:0");
        // The benefits button slides its buttons back in.
        game.Click(Btn + "BenefitsButton");
        game.Frames(35);
    }

    // A personal pack (kind 83) whose rewards came but not yet its state (its end time): a touch
    // on its picture shows the pack's items, and once the state comes, its time too.
    [Fact]
    public void APersonalPackShowsItsItemsBeforeItsEndTimeComes()
    {
        game.Server("custom 205 i:0 i:8 i:1 i:901");
        game.Frames(5);
        game.CloseMenu();
        game.Click(Btn + "BenefitsButton");
        game.Frames(35);
        game.Click(Btn + "ChildBtnPanel/BtnGroup/ServerGift");
        Assert.True(game.Until(() => GameSession.Shown("ServerGiftPanel"), 100), "the server gift opens");
        Assert.NotNull(game.ServerSaid("custom 107 i:0 i:8", 100));
        game.Server("custom 205 i:0 i:8 i:1 i:901 w:个人礼包 i:0 i:83");
        Assert.NotNull(game.ServerSaid("custom 107 i:2 i:901", 100));
        game.Server("custom 205 i:2 i:901 i:1 i:1 s:a i:1 i:0 s:Item10001:2 s: i:0");
        Assert.NotNull(game.ServerSaid("custom 107 i:1 i:901", 100));
        game.Click("ServerGiftPanel/RightNode/node1/giftIcon");
        Assert.True(GameSession.Shown("ServerGiftPanel/RightTipPanel"), "the pack's items show");
        Assert.Equal("2", Text("ServerGiftPanel/RightTipPanel/ScrollView/Grid/0/GameSlot/stackNumber"));

        game.Server("custom 205 i:1 i:901 i:8 i:83 i:0 i:0 i:1 s:个人礼包 s:个人礼包 i:2026 i:12 i:1 i:0 i:0 i:2099 i:1 i:1 i:0 i:0 i:0 i:1 i:0 i:0");
        game.Frames(20);
        game.Click("ServerGiftPanel/RightNode/node1/giftIcon");
        Assert.True(game.Until(() => Text("ServerGiftPanel/RightTipPanel/timeNode/Time") != "", 60), "its time counts down");

        game.Click("ServerGiftPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("ServerGiftPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the server gift closes");
        game.Server("custom 205 i:0 i:8 i:0");
        game.Click(Btn + "BenefitsButton");
        game.Frames(35);
    }
}
