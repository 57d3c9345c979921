using UnityEngine;
using Xunit;

// The hang-up job: the right function bar's hang-up button starts automatic fighting (the prompt
// HangUpPropmtPanel opens, the button shows it): the role finds the monster in view and casts its
// normal attacks at it by itself (custom 701 with the target); a second touch stops it and closes
// the prompt.
[Collection("Game")]
public class HangUpTests
{
    const string Button = "PlayerMainViewPanel/RightTab/view/icon/hangup_icon";

    readonly GameSession game;

    public HangUpTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheHangUpButtonFightsTheMonsterByItselfUntilTouchedAgain()
    {
        Vector3 at = ObjectManager.mRole.Position + new Vector3(0, 0, 2);
        game.Server(string.Format("add 300-3 {0} {1} Type=i:4 Name=w:Wolf Config=s:mon_wolf Script=s:BattleNpc Resource=s:mon_wolf HP=l:300 MaxHP=l:300 Level=i:12 Nation=i:99", at.x, at.z));
        Assert.True(game.Until(() => ObjectManager.FindObject(SysUtils.ObjectID.FromString("300-3")) != null, 30), "the monster stands in view");

        game.Click(Button);
        Assert.True(game.Until(() => GameSession.Shown("HangUpPropmtPanel"), 10), "the hang-up prompt opens");
        Assert.Equal("guajizhong1", GameObject.Find(Button).GetComponent<UISprite>().spriteName);
        string attack = game.ServerSaid("custom 701 s:110001", 60);
        Assert.NotNull(attack);
        Assert.Contains("o:300-3", attack);

        game.Click(Button);
        Assert.True(game.Until(() => GameObject.Find("HangUpPropmtPanel") == null, 10), "the prompt closes");
        Assert.Equal("guaji1", GameObject.Find(Button).GetComponent<UISprite>().spriteName);
        Assert.False(HangUpManager.Hangup);

        game.Server("remove 300-3");
        Assert.True(game.Until(() => ObjectManager.FindObject(SysUtils.ObjectID.FromString("300-3")) == null, 30), "the monster goes");
    }
}
