using UnityEngine;
using Xunit;
using static GameSession;

// Claiming another role's hunt rewards: the server's message (custom 467 i:4 with the role, its
// pet's id, the pet and the rewards) opens HelpOtherClaimAwardPanel: whose pet came back and the
// rewards. Past the day's help limit (PetTreasureHuntConst's TodayDeputyPetClaimMax 3, the role's
// TodayDeputyPetClaim) its OK asks first; under it, OK claims for the other role (custom 267 i:5
// with the pet's id) and the screen closes.
[Collection("Game")]
public class PetHelpClaimTests
{
    const string Panel = "HelpOtherClaimAwardPanel/Controller/";

    readonly GameSession game;

    public PetHelpClaimTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void AnotherRolesRewardsAreClaimedForIt()
    {
        game.Server("prop TodayDeputyPetClaim i:3");
        game.Server("custom 467 i:4 w:Friend s:800-9 s:Pet10001 s:Item10001:3,Jewel10001:1");
        Assert.True(game.Until(() => GameSession.Shown("HelpOtherClaimAwardPanel"), 100), "the claim opens");
        Assert.Equal("Friend的灵狐探索归来，帮他领取奖励吧", Text(Panel + "LabelText"));
        Assert.Equal("3", Text(Panel + "ClaimAwardsPanel/Grid/0/stackNumber"));
        Assert.False(GameSession.Shown(Panel + "ClaimAwardsPanel/Grid/1/stackNumber"), "a single item shows no count");

        game.Click(Panel + "OKBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 60), "past the day's limit the claim is asked");
        Assert.Equal("今日帮领次数已满，继续领取将没有奖励，确定吗？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/cancel");
        Assert.True(game.Until(() => GameObject.Find("SystemPrompt") == null, 60), "the question closes");

        game.Server("prop TodayDeputyPetClaim i:0");
        game.Frames(10);
        game.Click(Panel + "OKBtn");
        Assert.NotNull(game.ServerSaid("custom 267 i:5 s:800-9", 100));
        Assert.True(game.Until(() => GameObject.Find("HelpOtherClaimAwardPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the claim closes");
    }
}
