using UnityEngine;
using Xunit;
using static GameSession;

// The combat job. A monster the server puts in view (a BattleNpc of the NPC table) is the target of
// the main screen's skill buttons: a touch casts the shortcut's skill at it (custom 701 with the
// skill and the target). The server's target (the player's LastObject) shows in the target frame
// with its name and HP; its skill message (1401, a hit) floats the hurt over the monster and its
// HP property moves the frame's HP. A buff in the player's buffer view (8) is listed by a touch on
// the head's buffs (BuffIntroductionPanel); the server's skill unlock message (1001 3) shows the
// new skill (SkillUnLockEffectPanel), which a touch closes.
[Collection("Game")]
public class CombatTests
{
    const string Target = "PlayerMainViewPanel/ThirdRoleUnit/Role";

    readonly GameSession game;

    public CombatTests(GameSession game)
    {
        this.game = game;
    }

    /// <summary>The server puts a wolf (a BattleNpc of the NPC table) in view at x, z.</summary>
    void AddWolf(string id, float x, float z)
    {
        game.Server(string.Format("add {0} {1} {2} Type=i:4 Name=w:Wolf Config=s:mon_wolf Script=s:BattleNpc Resource=s:mon_wolf HP=l:300 MaxHP=l:300 Level=i:12 Nation=i:99", id, x, z));
    }

    /// <summary>Whether a hurt text of the head panel shows text.</summary>
    static bool HurtShown(string text)
    {
        foreach (TextHurtLabel hurt in GameObject.Find("PlayerHeadPanel/TextContent").GetComponentsInChildren<TextHurtLabel>())
        {
            UILabel label = hurt.GetComponentInChildren<UILabel>();
            if (label != null && label.text == text)
            {
                return true;
            }
        }
        return false;
    }

    [Fact]
    public void ASkillButtonCastsAtTheMonsterAndTheServersHitShows()
    {
        Vector3 at = ObjectManager.mRole.Position + new Vector3(2, 0, 0);
        AddWolf("300-2", at.x, at.z);
        SysUtils.ObjectID wolf = SysUtils.ObjectID.FromString("300-2");
        Assert.True(game.Until(() => ObjectManager.FindObject(wolf) != null && ObjectManager.FindObject(wolf).FBX != null, 30), "the monster stands in view");

        game.Click("PlayerMainViewPanel/SkillControlPanel/offset/attackBtn2");
        string cast = game.ServerSaid("custom 701 s:110101", 30);
        Assert.NotNull(cast);
        Assert.Contains("o:300-2", cast);

        game.Server("prop LastObject o:300-2");
        Assert.True(game.Until(() => GameSession.Shown(Target), 30), "the target frame shows the monster");
        Assert.Equal("Wolf", Text(Target + "/Name"));
        Assert.Equal("300/300", Text(Target + "/hp/HP"));

        game.Server("custom 1401 i:3 i:16777216 l:1 o:300-2 i:120 o:100-1");
        game.Server("objprop 300-2 HP l:180");
        Assert.True(game.Until(() => HurtShown("#-#1#2#0"), 30), "the hurt floats over the monster");
        Assert.True(game.Until(() => Text(Target + "/hp/HP") == "180/300", 30), "the frame follows the monster's HP");

        game.Server("objprop 300-2 Dead i:1");
        game.Server("remove 300-2");
        game.Server("prop LastObject o:0-0");
        Assert.True(game.Until(() => ObjectManager.FindObject(wolf) == null && !GameSession.Shown(Target), 30), "the monster and the frame go");
    }

    // The normal attack's button (attackBtn1, ShortCut row 0: 110001) holds the attack from the
    // press and casts it each frame until the touch is let go (Input.GetMouseButtonUp(0)): one
    // touch attacks the selected monster (the server's LastObject) once, and so does the next.
    [Fact]
    public void ATouchOnTheAttackButtonAttacksTheSelectedMonsterOnce()
    {
        const string Attack = "PlayerMainViewPanel/SkillControlPanel/offset/attackBtn1";
        Vector3 at = ObjectManager.mRole.Position + new Vector3(1, 0, 0);
        AddWolf("300-7", at.x, at.z);
        game.Server("prop LastObject o:300-7");
        try
        {
            Assert.True(game.Until(() => GameSession.Shown(Target) && Text(Target + "/Name") == "Wolf", 30), "the wolf is selected");
            Assert.Equal("skill_110001", Sprite(Attack));

            game.Click(Attack);
            string cast = game.ServerSaid("custom 701 s:110001", 30);
            Assert.NotNull(cast);
            Assert.Contains("o:300-7", cast);
            Assert.Null(game.ServerSaid("custom 701", 30));

            game.Click(Attack);
            Assert.NotNull(game.ServerSaid("custom 701 s:110001", 30));
            Assert.Null(game.ServerSaid("custom 701", 30));
        }
        finally
        {
            game.Server("remove 300-7");
            game.Server("prop LastObject o:0-0");
            Assert.True(game.Until(() => ObjectManager.FindObject(SysUtils.ObjectID.FromString("300-7")) == null && !GameSession.Shown(Target), 30), "the wolf and the frame go");
        }
    }

    // A monster's copper drop (custom 202 with the monster, COPPER and the amount) lies named by its
    // amount for GameConfig's ItemPickupTime; one within the scene's pickup distance of the role
    // (ItemPickupDistance) is picked up (custom 104 with COPPER and the amount), one beyond it stays.
    [Fact]
    public void ACopperDropInReachIsPickedUpAndOneOutOfReachStays()
    {
        Vector3 at = ObjectManager.mRole.Position;
        AddWolf("300-2", at.x, at.z);
        AddWolf("300-3", at.x + 25, at.z + 25);
        Assert.True(game.Until(() => ObjectManager.FindObject(SysUtils.ObjectID.FromString("300-3")) != null, 30), "the monsters stand in view");
        game.Server("custom 202 o:300-2 s: s:COPPER i:50");
        game.Server("custom 202 o:300-3 s: s:COPPER i:70");
        Assert.NotNull(game.ServerSaid("custom 104 s:COPPER i:50", 120));
        Assert.True(game.Until(() => !HeadShown("铜钱x50") && HeadShown("铜钱x70"), 30), "the near drop goes, the far one stays");
        game.Server("remove 300-2");
        game.Server("remove 300-3");
    }

    /// <summary>Whether a name over an object of the head panel reads text.</summary>
    static bool HeadShown(string text)
    {
        foreach (UILabel label in GameObject.Find("PlayerHeadPanel/TextContent").GetComponentsInChildren<UILabel>())
        {
            if (label.text == text)
            {
                return true;
            }
        }
        return false;
    }

    [Fact]
    public void ATouchOnTheHeadsBuffsListsTheRolesBuffs()
    {
        game.Server("viewadd 8 1 900-1 Config=s:buff_bless LifeTime=i:600000 AddTime=l:1");
        Assert.True(game.Until(() => Instance.Get<BufferManager>().roleBufferList.Count == 1, 30), "the role has the buff");

        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/hp/role/BuffMenuClick");
        Assert.True(GameSession.Shown("BuffIntroductionPanel/offset/AssistScroll/Grid/0"), "the buff list opens");
        Assert.Equal("长老的祝福", Text("BuffIntroductionPanel/offset/AssistScroll/Grid/0/Name"));
        Assert.Equal("buff_bless", GameObject.Find("BuffIntroductionPanel/offset/AssistScroll/Grid/0/Icon").GetComponent<UISprite>().spriteName);

        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/hp/role/BuffMenuClick");
        Assert.True(game.Until(() => GameObject.Find("BuffIntroductionPanel") == null, 10), "the buff list closes");
        game.Server("viewremove 8 1");
        Assert.True(game.Until(() => Instance.Get<BufferManager>().roleBufferList.Count == 0, 30), "the buff goes");
    }

    [Fact]
    public void TheServersSkillUnlockShowsTheNewSkill()
    {
        game.Server("custom 1001 i:3 i:1 s:110401 i:1");
        Assert.True(game.Until(() => GameSession.Shown("SkillUnLockEffectPanel/unLockSkill/desc"), 120), "the new skill shows");
        Assert.Equal("雷霆跃", Text("SkillUnLockEffectPanel/unLockSkill/name"));
        Assert.Equal("化作一道雷光，跃向敌人。", Text("SkillUnLockEffectPanel/unLockSkill/desc"));
        Assert.Equal("skill_110401", GameObject.Find("SkillUnLockEffectPanel/unLockSkill/skill/icon").GetComponent<UISprite>().spriteName);

        // A touch moves on once the words have stood a second.
        game.Frames(35);
        game.Click("SkillUnLockEffectPanel/unLockSkill/back");
        Assert.True(game.Until(() => !GameSession.Shown("SkillUnLockEffectPanel"), 60), "the panel closes");
    }

    // The server's change of ShortCut row 0 goes to the attack button (attackBtn1): with row 0
    // set to 110002 a touch casts 110002 at the selected monster.
    [Fact]
    public void TheAttackButtonCastsTheSkillTheServerPutsOnRowZero()
    {
        const string Attack = "PlayerMainViewPanel/SkillControlPanel/offset/attackBtn1";
        Vector3 at = ObjectManager.mRole.Position + new Vector3(1, 0, 0);
        AddWolf("300-8", at.x, at.z);
        game.Server("prop LastObject o:300-8");
        try
        {
            Assert.True(game.Until(() => GameSession.Shown(Target) && Text(Target + "/Name") == "Wolf", 30), "the wolf is selected");
            game.Server("recset ShortCut 0 0 s:110002");
            game.Frames(10);

            game.Click(Attack);
            string cast = game.ServerSaid("custom 701 s:", 30);
            Assert.NotNull(cast);
            Assert.Contains("custom 701 s:110002", cast);
            Assert.Contains("o:300-8", cast);
        }
        finally
        {
            game.Server("recset ShortCut 0 0 s:110001");
            game.Server("remove 300-8");
            game.Server("prop LastObject o:0-0");
            Assert.True(game.Until(() => SkillData.GetShortCutSkill(0) == "110001"
                && ObjectManager.FindObject(SysUtils.ObjectID.FromString("300-8")) == null && !GameSession.Shown(Target), 30), "row 0, the wolf and the frame go back");
        }
    }
}
