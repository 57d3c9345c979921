using UnityEngine;
using Xunit;
using static GameSession;

// The pets' exploring. The role's CanDrink 6 shows the main screen's explore icon (TaskUnit's
// GuildDrink), which opens the explore screen (PetExploreMain): it asks for the exploring pets
// (custom 267 i:7) and shows the day's free hunts (vip_right) and the pets exploring against the
// guild level's limit (PetTreasureHuntConst); without a guild the hunt is refused. The server's list
// (custom 467 i:8) puts the role's pet on its treasure with the time left; in a guild of level 1 the
// hunt is asked (custom 267 i:3). The pet's head asks for its treasure (custom 267 i:5), whose
// details (custom 467 i:2: PetExploreDetail) show the condition, the hourly income and the role's
// pet with its recall button; the final reward opens its preview (AwardDescriptionPanel). The
// server's reward message (custom 467 i:3) opens the hunt's rewards (ImmortalSpiritualAwardPanel):
// the time, the bonuses, the rewards; its OK asks for them (custom 267 i:5).
[Collection("Game")]
public class PetExploreTests
{
    const string Icon = "PlayerMainViewPanel/TaskUnit/GuildDrink";
    const string Main = "PetExploreMain/Main/";
    const string Detail = "PetExploreDetail/Main/";
    const string Head = Main + "Treasures/Treasure1/PetParent/BasePetItem(Clone)";

    readonly GameSession game;

    public PetExploreTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheExploreScreenShowsThePetsTreasureAndItsFinalReward()
    {
        game.Server("prop CanDrink i:6");
        Assert.True(game.Until(() => GameSession.Shown(Icon), 100), "the explore icon shows");
        game.Click(Icon);
        Assert.True(game.Until(() => GameSession.Shown("PetExploreMain"), 100), "the explore screen opens");
        Assert.NotNull(game.ServerSaid("custom 267 i:7", 100));
        Assert.Equal("今日免费探索：3次", Text(Main + "TodayCountLabel"));
        Assert.Equal("探索中的宠物：0/0", Text(Main + "CurExplore"));
        game.Click(Main + "ExploreBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "探索的宠物已达上限", 60), "no guild, no hunt");

        game.Server("prop GuildLevel i:1");
        game.Server("custom 467 i:8 i:1 i:0 s:Pet10001 i:1 i:2 l:9999999999 i:0");
        Assert.True(game.Until(() => GameSession.Shown(Head), 100), "the exploring pet shows on its treasure");
        Assert.Equal("02:00", Text(Head + "/StateLabel"));
        Assert.Equal("探索中的宠物：1/2", Text(Main + "CurExplore"));
        game.Click(Main + "ExploreBtn");
        Assert.NotNull(game.ServerSaid("custom 267 i:3", 100));

        game.Click(Head);
        Assert.NotNull(game.ServerSaid("custom 267 i:5 l:-1 s:800-1", 100));
        game.Server("custom 467 i:2 i:1 l:9001 l:9999999999 l:1800 i:1 s:800-1 s:Pet10001 s:Hero s: s:");
        Assert.True(game.Until(() => GameSession.Shown("PetExploreDetail"), 100), "the treasure's details open");
        Assert.Contains("1星以上宠物可参与", Text(Detail + "TipsLabel"));
        Assert.Contains("灵狐参与时收益提高20%", Text(Detail + "TipsLabel"));
        Assert.Equal("每小时收益：2", Text(Detail + "DownPart/BaseIncome"));
        Assert.Equal("Hero", Text(Detail + "PetItems/PetItem1/Info"));
        Assert.True(GameSession.Shown(Detail + "PetItems/PetItem1/TakeBackBtn"), "the role's pet can be recalled");
        Assert.False(GameSession.Shown(Detail + "PetItems/PetItem2/AddBtn"), "the role explores with one pet only");

        game.Click(Detail + "DownPart/FinalRewardItem");
        Assert.True(game.Until(() => GameSession.Shown("AwardDescriptionPanel"), 100), "the final reward's preview opens");
        Assert.Equal("大奖预览", Text("AwardDescriptionPanel/LblTitle"));
        Assert.Equal("探索满时间后，参与的宠物分得以下大奖", Text("AwardDescriptionPanel/LblContent"));
        Assert.Equal("2", Text("AwardDescriptionPanel/RewardScrollView/UIGrid/0/Count"));
        game.Click("AwardDescriptionPanel/BtnOk");
        Assert.True(game.Until(() => GameObject.Find("AwardDescriptionPanel") == null, 100), "the preview closes");

        game.Click("PetExploreDetail/BackgroundLayer/BtnClose");
        Assert.True(game.Until(() => GameObject.Find("PetExploreDetail") == null, 100), "the details close");
        game.Click("PetExploreMain/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("PetExploreMain") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the explore screen closes");
        game.Server("prop GuildLevel i:0");
        game.Server("prop CanDrink i:0");
        Assert.True(game.Until(() => !GameSession.Shown(Icon), 100), "the explore icon goes");
    }

    [Fact]
    public void TheHuntsRewardsShowAndAreClaimed()
    {
        const string Labels = "ImmortalSpiritualAwardPanel/Controller/LabelGather/";
        game.Server("custom 467 i:3 i:1 s:800-1 i:1500 l:9000 s:Item10001:4 s:Jewel10001:2 s: l:600 s:back");
        Assert.True(game.Until(() => GameSession.Shown("ImmortalSpiritualAwardPanel"), 100), "the rewards open");
        Assert.Equal("探索了2小时30分钟", Text(Labels + "LabelText"));
        Assert.Equal("仙域加成：20%", Text(Labels + "LabelSpiritualAddition"));
        Assert.Equal("战力加成：5%", Text(Labels + "LabelPowerAddition"));
        Assert.Equal("托管时间：10:00", Text(Labels + "LabelMandateTime"));
        Assert.Equal("4", Text("ImmortalSpiritualAwardPanel/Controller/AwardsPanel/Grid/0/stackNumber"));
        Assert.Equal("2", Text("ImmortalSpiritualAwardPanel/Controller/AwardsPanel/Grid/1/stackNumber"));
        Assert.Equal("2", Text("ImmortalSpiritualAwardPanel/Controller/FinallyAwardPanel/Grid/0/stackNumber"));
        game.Click("ImmortalSpiritualAwardPanel/Controller/OKBtn");
        Assert.NotNull(game.ServerSaid("custom 267 i:5 s:800-1", 100));
        Assert.True(game.Until(() => GameObject.Find("ImmortalSpiritualAwardPanel") == null, 100), "the rewards close");
    }

    [Fact]
    public void AHuntPastTheDaysFreeHuntsAsksItsPriceFirst()
    {
        game.Server("prop GuildLevel i:1");
        game.Server("prop TodayPetTreasureHuntNum i:3");
        game.Server("prop CanDrink i:6");
        Assert.True(game.Until(() => GameSession.Shown(Icon), 100), "the explore icon shows");
        game.Click(Icon);
        Assert.True(game.Until(() => GameSession.Shown("PetExploreMain"), 100), "the explore screen opens");
        Assert.NotNull(game.ServerSaid("custom 267 i:7", 100));
        Assert.Equal("探索花费：10元宝", Text(Main + "Consume/ConsumeLabel"));
        game.Click(Main + "ExploreBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 60), "the hunt's price is asked");
        Assert.Equal("花费10元宝探索一次？", Text("SystemPrompt/content"));
        Assert.Null(game.ServerSaid("custom 267 i:3", 10));
        game.Click("SystemPrompt/cancel");
        Assert.True(game.Until(() => !GameSession.Shown("SystemPrompt"), 60), "the prompt closes");

        game.Click("PetExploreMain/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("PetExploreMain") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the explore screen closes");
        game.Server("prop TodayPetTreasureHuntNum i:0");
        game.Server("prop GuildLevel i:0");
        game.Server("prop CanDrink i:0");
        Assert.True(game.Until(() => !GameSession.Shown(Icon), 100), "the explore icon goes");
    }
}
