using UnityEngine;
using Xunit;
using static GameSession;

// The pet jungle job: the server's limited pet message (custom 206 i:1 i:1) shows the main screen's
// limited pet button, which opens the jungle screen (PetJunglePanel); it asks for the jungle's state
// (custom 108 i:2) and shows the server's (custom 206 i:2: the pet "Pet10002", an hour to the free
// try, five tries to a sure catch): the pet's name, the ingots, the count of pets to challenge and
// its price (heXieLimitPet_*). One more pet and the challenge button ask, after the price prompt,
// to challenge two (custom 108 i:3 i:2). The server then closes the jungle again.
[Collection("Game")]
public class PetJungleTests
{
    const string Button = "PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/LimitTimePet";
    const string Main = "PetJunglePanel/Main/MainPart/";

    readonly GameSession game;

    public PetJungleTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheJungleShowsTheLimitedPetAndChallengesIt()
    {
        game.Server("custom 206 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown(Button), 100), "the limited pet button shows");
        game.Click(Button);
        Assert.True(game.Until(() => GameSession.Shown("PetJunglePanel"), 100), "the jungle screen opens");
        Assert.NotNull(game.ServerSaid("custom 108 i:2", 100));
        game.Server("custom 206 i:2 s:Pet10002 i:3600 i:5 i:0");
        Assert.True(game.Until(() => Text("PetJunglePanel/PetModelInfo/petName") == "火麒麟", 100), "the limited pet shows");
        Assert.Equal("再挑战5次必得火麒麟", Text(Main + "PetNumber/mustGetTime"));
        Assert.Equal("500", Text("PetJunglePanel/Gold/Number"));
        Assert.Equal("1", Text(Main + "PetNumber/Num/PetNum"));
        game.Click(Main + "PetNumber/Plus");
        Assert.Equal("2", Text(Main + "PetNumber/Num/PetNum"));
        Assert.Equal("花费100元宝", Text(Main + "ChallengeBtn/TicketLabel"));
        game.Click(Main + "ChallengeBtn");
        Assert.Equal("花费100元宝挑战2只仙灵？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 108 i:3 i:2", 100));
        game.Click("PetJunglePanel/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("PetJunglePanel") == null, 100), "the jungle screen closes");
        game.Server("custom 206 i:1 i:0");
        Assert.True(game.Until(() => !GameSession.Shown(Button), 100), "the limited pet button hides");
    }

    [Fact]
    public void OnceTheFreeTryIsGoneTheChallengeAsksItsPrice()
    {
        game.Server("custom 206 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown(Button), 100), "the limited pet button shows");
        game.Click(Button);
        Assert.True(game.Until(() => GameSession.Shown("PetJunglePanel"), 100), "the jungle screen opens");
        Assert.NotNull(game.ServerSaid("custom 108 i:2", 100));
        game.Server("custom 206 i:2 s:Pet10002 i:0 i:5 i:1");
        Assert.True(game.Until(() => Text(Main + "FreeCDLabel") == "本次挑战免费", 100), "the free try shows");
        game.Server("custom 206 i:2 s:Pet10002 i:3600 i:4 i:0");
        Assert.True(game.Until(() => Text(Main + "FreeCDLabel").EndsWith("后可免费挑战"), 100), "the free try is gone");
        Assert.Equal("1", Text(Main + "PetNumber/Num/PetNum"));
        game.Click(Main + "ChallengeBtn");
        Assert.Equal("花费50元宝挑战1只仙灵？", Text("SystemPrompt/content"));
        Assert.Null(game.ServerSaid("custom 108 i:3", 10));
        game.Click("SystemPrompt/cancel");
        Assert.True(game.Until(() => !GameSession.Shown("SystemPrompt"), 60), "the prompt closes");
        game.Click("PetJunglePanel/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("PetJunglePanel") == null, 100), "the jungle screen closes");
        game.Server("custom 206 i:1 i:0");
        Assert.True(game.Until(() => !GameSession.Shown(Button), 100), "the limited pet button hides");
    }
}
