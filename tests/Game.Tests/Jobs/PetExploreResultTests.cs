using UnityEngine;
using Xunit;
using static GameSession;

// A hunt's result: on the explore screen (PetExploreMain, opened from the main screen's explore
// icon as in PetExploreTests) the server's hunt message (custom 467 i:1 with the treasure) flies the
// soul effect from the pets to the treasure for six seconds, then opens the found treasure
// (PetExploreResult): its quality and place, the condition of its pets, a flipped card for each of
// its quality's rewards. Its confirm button lists the role's pets that meet the condition; a pet
// touched and confirmed is sent to the treasure (custom 267 i:2 with the pet) and the screen closes.
[Collection("Game")]
public class PetExploreResultTests
{
    const string Icon = "PlayerMainViewPanel/TaskUnit/GuildDrink";
    const string Result = "PetExploreResult/";

    readonly GameSession game;

    public PetExploreResultTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void AFoundTreasureShowsAndAPetIsSentToIt()
    {
        game.Server("prop CanDrink i:6");
        Assert.True(game.Until(() => GameSession.Shown(Icon), 100), "the explore icon shows");
        game.Click(Icon);
        Assert.True(game.Until(() => GameSession.Shown("PetExploreMain"), 100), "the explore screen opens");

        game.Server("custom 467 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown("PetExploreMain/Main/Soul_Effect_001"), 100), "the soul effect flies");
        Assert.True(game.Until(() => GameSession.Shown("PetExploreResult"), 260), "the found treasure opens");
        Assert.Null(GameObject.Find("PetExploreMain/Main/Soul_Effect_001"));
        Assert.Equal("三星·仙灵之源", Text(Result + "BackgroundLayer/Title"));
        Assert.Contains("1星以上宠物可参与", Text(Result + "Main/TipsLabel"));
        Assert.Equal("翻牌奖励", Text(Result + "Main/RewardItem/RewardItem2/LabelDics"));
        Assert.Equal("2", Text(Result + "Main/RewardItem/RewardItem2/Count"));
        Assert.False(GameSession.Shown(Result + "Main/RewardItem/RewardItem3"), "a treasure of quality 2 flips two cards");
        Assert.Equal("最终奖励", Text(Result + "Main/RewardItem/FinalRewardItem/LabelDics"));

        game.Click(Result + "Main/ConfirmBtn");
        Assert.True(game.Until(() => GameSession.Shown(Result + "SelectPetPanel/FightList/UIGrid/0"), 60), "the role's pet is listed");
        Assert.Null(GameObject.Find(Result + "SelectPetPanel/FightList/UIGrid/1"));
        game.Click(Result + "SelectPetPanel/FightList/UIGrid/0");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 60), "the choice is asked");
        Assert.Equal("确定派这只宠物去探索？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 267 i:2 s:800-1", 100));
        Assert.True(game.Until(() => GameObject.Find("PetExploreResult") == null && GameObject.Find("SystemPrompt") == null, 100), "the found treasure closes");

        game.Click("PetExploreMain/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("PetExploreMain") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the explore screen closes");
        game.Server("prop CanDrink i:0");
        Assert.True(game.Until(() => !GameSession.Shown(Icon), 100), "the explore icon goes");
    }
}
