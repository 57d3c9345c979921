using UnityEngine;
using Xunit;
using static GameSession;

// The skill job: the main screen's skill button (in the head's function menu) opens the skill
// screen (SkillPanel). It lists the four techniques of the role's job (SkillInfo.xml) with the
// levels of the server's CittaRecord and shows the first technique's skill with its description
// (its value pack in SkillDescPack); a touched technique shows its skill; a technique the role has
// not learned can't be touched; the close button closes the screen. A role of another job (the
// server's Resource names its model, RoleInfo.xml its job) has that job's techniques and skills,
// on the skill screen and on the main screen's skill buttons (the ShortCut record). From the
// unlock level of GuideLevel (39 at 32, 65 at 35) the passive and one-on-one tabs show; each lists
// its passive skills, and a touched one's level-up asks the server (custom 709 / 711 and its ID);
// the server's row in passive_skill_rec shows the new level. A cast skill's button shows the
// seconds left of the server's cooldown row. The main screen's potion button drinks the potion
// (skill 10999). A shape the server gives the role (ChangeSkin, a row of ShapeChange.xml) puts its
// skills (IllusionSkillsRec) on its buttons and hides the others; a shape the table lacks refuses
// every cast but the potion.
[Collection("Game")]
public class SkillTests
{
    const string Left = "SkillPanel/initiative/left/";
    const string Skill = "SkillPanel/initiative/right/skill/";

    readonly GameSession game;

    public SkillTests(GameSession game)
    {
        this.game = game;
    }

    void Open()
    {
        game.MenuButton("Spell");
        Assert.True(game.Until(() => GameSession.Shown("SkillPanel"), 100));
    }

    void Close()
    {
        game.Click("SkillPanel/back/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("SkillPanel"), 100));
        game.CloseMenu();
    }

    [Fact]
    public void TheSkillButtonListsTheRolesSkillsAndShowsATouchedOne()
    {
        Open();

        Assert.Equal("铁风诀", Text(Left + "Skill1/name"));
        Assert.Equal("Lv 12", Text(Left + "Skill1/Lv"));
        Assert.Equal("Lv 8", Text(Left + "Skill2/Lv"));
        Assert.Equal("雷步诀", Text(Left + "Skill4/name"));
        Assert.Equal("裂风斩", Text(Skill + "name"));
        Assert.Equal("挥剑卷起狂风，劈砍面前的敌人，造成[ff0000]340[-][ffd400](360)[-]点伤害。", Text(Skill + "desc"));
        // Below the unlock levels (the role is 30) the passive tabs are hidden.
        Assert.False(GameSession.Shown("SkillPanel/tab/tab2"));
        Assert.False(GameSession.Shown("SkillPanel/tab/tab3"));

        game.Click(Left + "Skill2");
        Assert.Equal("潮涌斩", Text(Skill + "name"));
        Assert.False(UICamera.Click(GameObject.Find(Left + "Skill4")));
        Assert.Equal("潮涌斩", Text(Skill + "name"));

        Close();
    }

    /// <summary>Gives the role the model of a job, its shortcuts and techniques the IDs of that
    /// job's skills (as the server makes a role of that job), and enters the scene again, where
    /// the client takes the role's job anew.</summary>
    void AsJob(int job)
    {
        for (int i = 1; i <= 3; i++)
        {
            game.Server("recset ShortCut " + i + " 0 s:1" + job + "0" + i + "01");
            game.Server("recset CittaRecord " + (i - 1) + " 0 s:1" + job + "0" + i);
        }
        game.Server("prop Resource s:role_" + (job * 2 - 1));
        object before = ObjectManager.mRole;
        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => ObjectManager.mRole != null && ObjectManager.mRole != before && GameSession.Shown("PlayerMainViewPanel"), 300), "the role enters again");
        game.Frames(30);
        // The skill view's levels (the view stays) for that job's skills.
        for (int i = 1; i <= 3; i++)
            game.Server("viewprop 7 " + i + " Config s:1" + job + "0" + i + "01");
        game.Frames(10);
    }

    [Fact]
    public void ARoleOfTheSecondJobHasItsOwnSkills()
    {
        AsJob(2);
        try
        {
            Assert.Equal("skill_120101", Sprite("PlayerMainViewPanel/SkillControlPanel/offset/attackBtn2"));
            Assert.Equal("skill_120301", Sprite("PlayerMainViewPanel/SkillControlPanel/offset/attackBtn4"));

            Open();
            Assert.Equal("烈焰诀", Text(Left + "Skill1/name"));
            Assert.Equal("Lv 12", Text(Left + "Skill1/Lv"));
            Assert.Equal("清心诀", Text(Left + "Skill4/name"));
            Assert.Equal("烈焰焚天", Text(Skill + "name"));
            Assert.Equal("召唤烈焰焚烧一片敌人，造成[ff0000]340[-][ffd400](360)[-]点伤害。", Text(Skill + "desc"));
            game.Click(Left + "Skill3");
            Assert.Equal("天雷引", Text(Skill + "name"));
            Assert.Equal("引天雷落下，造成[ff0000]280[-][ffd400](300)[-]点伤害。", Text(Skill + "desc"));
            // Past the first levels, up to the technique's top level 40 (no next level there).
            game.Server("viewprop 7 3 Level i:40");
            Assert.True(game.Until(() => Text(Skill + "desc") == "引天雷落下，造成[ff0000]980[-]点伤害。", 30), "level 40's value");
            Close();
        }
        finally
        {
            game.Server("viewprop 7 3 Level i:5");
            AsJob(1);
        }
    }

    [Fact]
    public void AtTheUnlockLevelThePassiveTabsLevelUpATouchedSkill()
    {
        const string Passive = "SkillPanel/passivity/";
        const string Duel = "SkillPanel/passivityOneOnOne/";
        game.Server("prop Level i:35");
        Assert.True(game.Until(() => ObjectManager.mRole.mLevel == 35, 100));
        try
        {
            Open();
            game.Click("SkillPanel/tab/tab2");
            Assert.True(GameSession.Shown(Passive + "type1/skill1"));
            Assert.Equal("pskill_2102", Sprite(Passive + "type1/skill2/Icon"));
            Assert.False(GameSession.Shown(Passive + "type1/skill3"));
            Assert.Equal("5", Text("SkillPanel/skillPoint"));
            // The first of the second row is chosen; a touched one shows its next level.
            Assert.Equal("锐锋", Text(Passive + "skillDesc/Name"));
            game.Click(Passive + "type1/skill2");
            Assert.Equal("铁骨", Text(Passive + "skillDesc/Name"));
            Assert.Equal("Lv 0", Text(Passive + "skillDesc/lv"));
            Assert.Equal("防御提高[ff0000]50[-]点。", Text(Passive + "skillDesc/UnMax/nextDesc"));
            // Without the skill points the level-up only says so; with them it asks the server.
            game.Server("prop SkillPoint i:0");
            Assert.True(game.Until(() => ObjectManager.mRole.SkillPoint == 0, 100));
            game.Click(Passive + "upgradeBtn");
            Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "升级条件不足", 60), "too few skill points");
            Assert.Null(game.ServerSaid("custom 709", 10));
            game.Server("prop SkillPoint i:5");
            Assert.True(game.Until(() => ObjectManager.mRole.SkillPoint == 5, 100));
            game.Frames(10);
            game.Click(Passive + "upgradeBtn");
            Assert.NotNull(game.ServerSaid("custom 709 i:2102", 100));
            // The server's answer: the skill's row in passive_skill_rec (ID, level, highest level).
            game.Server("recadd passive_skill_rec i:2102 i:1 i:1 i:0 i:0");
            Assert.True(game.Until(() => Text(Passive + "skillDesc/lv") == "Lv 1", 100), "the level shows");
            Assert.Equal("防御提高[ff0000]50[-]点。", Text(Passive + "skillDesc/curDesc"));
            Assert.Equal("防御提高[ff0000]100[-]点。", Text(Passive + "skillDesc/UnMax/nextDesc"));
            Assert.Equal("Lv 1", Text(Passive + "type1/skill2/Label"));
            // Level 2 has a level 3 to rise to (MaxLv 10), from the role's level 32.
            game.Server("recset passive_skill_rec 0 1 i:2");
            Assert.True(game.Until(() => Text(Passive + "skillDesc/UnMax/nextDesc") == "防御提高[ff0000]150[-]点。", 100), "level 3 shows next");
            Assert.Equal("32", Text(Passive + "skillDesc/UnMax/roleLv"));

            game.Click("SkillPanel/tab/tab3");
            Assert.False(GameSession.Shown(Passive + "type1"));
            Assert.Equal("破势", Text(Duel + "skillDesc/Name"));
            game.Click(Duel + "type3/skill1");
            Assert.Equal("不屈", Text(Duel + "skillDesc/Name"));
            game.Click(Duel + "upgradeBtn");
            Assert.NotNull(game.ServerSaid("custom 711 i:2221", 100));
            Close();
        }
        finally
        {
            game.Server("recclear passive_skill_rec");
            game.Server("prop Level i:30");
            game.Until(() => ObjectManager.mRole.mLevel == 30, 100);
        }
    }

    // A skill button (attackBtn2, the first technique's skill 110101) casts its skill (custom
    // 701); the server's cooldown row (cooldown_rec: the skill's cooldown category of
    // Skill.asset.json, its start and end in the server's milliseconds) greys the button with the
    // seconds left, and it takes no touch until the row goes.
    [Fact]
    public void ACastSkillsButtonShowsItsSecondsLeft()
    {
        const string Button = "PlayerMainViewPanel/SkillControlPanel/offset/attackBtn2";
        game.Click(Button);
        Assert.NotNull(game.ServerSaid("custom 701 s:110101", 30));
        long now = GameDefine.ServerNowTicks();
        game.Server("recadd cooldown_rec i:1101 l:" + now + " l:" + (now + 8000));
        try
        {
            Assert.True(game.Until(() => GameSession.Shown(Button + "/Label") && Text(Button + "/Label") != "", 60), "the seconds show");
            Assert.InRange(int.Parse(Text(Button + "/Label")), 5, 8);
            Assert.True(GameSession.Shown(Button + "/UIMask"));
            Assert.False(UICamera.Click(GameObject.Find(Button)));
        }
        finally
        {
            game.Server("recdel cooldown_rec 0");
            Assert.True(game.Until(() => !GameSession.Shown(Button + "/Label"), 60), "the cooldown ends");
        }
    }

    // The pet's skill (ShortCut row 6, a skill of PetSkillInfo) shows on attackBtn7, and a touch
    // casts it (custom 701) by its row of Skill.asset.json.
    [Fact]
    public void APetSkillsButtonCastsIt()
    {
        const string Button = "PlayerMainViewPanel/SkillControlPanel/offset/attackBtn7";
        game.Server("recset ShortCut 6 0 s:PetSkill2");
        try
        {
            Assert.True(game.Until(() => GameSession.Shown(Button), 30), "the pet's skill shows");
            game.Click(Button);
            Assert.NotNull(game.ServerSaid("custom 701 s:PetSkill2", 30));
        }
        finally
        {
            game.Server("recset ShortCut 6 0 s:");
            Assert.True(game.Until(() => !GameSession.Shown(Button), 30), "the pet's skill goes");
        }
    }

    // ChangeSkin 9 has no row in ShapeChange.xml: a skill button is refused with the shape's text.
    // ChangeSkin 3 is the chariot (TaskChangeMode.ChangeCar, three buttons): the server's
    // IllusionSkillsRec rows (its AddSkill) go on the first three buttons, the second casts its
    // skill, and the role's fourth button (110301) is hidden. ChangeSkin 1 is a CrossBoss shape:
    // GameConfig's crossBossSkillIndex puts its skills on the first three buttons, each with the
    // sprite its UIString names. Clearing the record and ChangeSkin gives the role's buttons back.
    [Fact]
    public void AShapeCastsItsOwnSkillsOnly()
    {
        const string Buttons = "PlayerMainViewPanel/SkillControlPanel/offset/";
        try
        {
            game.Server("prop ChangeSkin i:9");
            Assert.True(game.Until(() => ObjectManager.mRole.ChangeSkin == 9, 100));
            game.Click(Buttons + "attackBtn2");
            Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "变身状态下无法使用该技能", 60), "the shape's refusal");
            Assert.Null(game.ServerSaid("custom 701", 10));

            game.Server("prop ChangeSkin i:3");
            foreach (string skill in new[] { "140001", "140101", "140201" })
                game.Server("recadd IllusionSkillsRec s:" + skill);
            Assert.True(game.Until(() => !GameSession.Shown(Buttons + "attackBtn4"), 100), "the chariot's three buttons");
            Assert.Equal("lingdiskill1", Sprite(Buttons + "attackBtn2"));
            Assert.True(GameSession.Shown(Buttons + "attackBtn3"));
            game.Click(Buttons + "attackBtn2");
            Assert.NotNull(game.ServerSaid("custom 701 s:140101", 30));

            game.Server("recclear IllusionSkillsRec");
            game.Server("prop ChangeSkin i:1");
            foreach (string skill in new[] { "120001", "120101", "120201" })
                game.Server("recadd IllusionSkillsRec s:" + skill);
            Assert.True(game.Until(() => Sprite(Buttons + "attackBtn2") == "crossbossskill120101", 100), "the cross boss shape's buttons");
            Assert.False(GameSession.Shown(Buttons + "attackBtn4"));
            game.Click(Buttons + "attackBtn2");
            Assert.NotNull(game.ServerSaid("custom 701 s:120101", 30));
        }
        finally
        {
            game.Server("recclear IllusionSkillsRec");
            game.Server("prop ChangeSkin i:0");
            Assert.True(game.Until(() => GameSession.Shown(Buttons + "attackBtn4") && ObjectManager.mRole.ChangeSkin == 0, 100), "the role's buttons again");
            Assert.Equal("skill_110101", Sprite(Buttons + "attackBtn2"));
        }
    }

    // The potion button (BloodPack) casts the potion (Skill 10999): at full HP it sends nothing;
    // with HP lost, above GameConfig's AotoHP (0.3, below it the potion is drunk by itself), it
    // asks the server to drink it (custom 701 s:10999 at the role's place). Its bottle (UIMask)
    // shows, and it lights up (GoEffect) at or below half HP.
    [Fact]
    public void ThePotionButtonDrinksThePotionOnceHPIsLost()
    {
        const string Potion = "PlayerMainViewPanel/SkillControlPanel/offset/BloodPack";
        Assert.True(GameSession.Shown(Potion + "/UIMask"));
        game.Click(Potion);
        Assert.Null(game.ServerSaid("custom 701 s:10999", 10));
        game.Server("prop HP l:800");
        try
        {
            Assert.True(game.Until(() => ObjectManager.mRole.mHp == 800, 100), "HP is lost");
            Assert.False(GameSession.Shown(Potion + "/GoEffect"));
            game.Click(Potion);
            Assert.NotNull(game.ServerSaid("custom 701 s:10999", 30));
            game.Server("prop HP l:500");
            Assert.True(game.Until(() => GameSession.Shown(Potion + "/GoEffect"), 100), "half HP lights it");
        }
        finally
        {
            game.Server("prop HP l:1000");
            Assert.True(game.Until(() => !GameSession.Shown(Potion + "/GoEffect"), 100), "full HP darkens it");
        }
    }
}
