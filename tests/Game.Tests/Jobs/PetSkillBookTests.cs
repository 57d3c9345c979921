using UnityEngine;
using Xunit;
using static GameSession;

// The skill book job: a reborn pet ("Pet10001", RebirthType 1) with four skills in the pet skill
// view (14), the star-5 one (PetSkill5) at level 3, whose tip on the pet screen's reborn slot shows
// its level and description (pet_rebirth_skill, SkillDescPack); the training screen (PetTrainPanel)
// shows its level, this level's and the next one's effect, and at the top level (5, the server's
// viewprop) no next level, and its level-up says so. The second reborn skill's relearn button
// opens the skill book screen (PetSkillBookPanel) with the bag's book (SkillBook10001, teaching
// PetSkill4): its name, type and the success rate of its quality. A luck stone the bag lacks is
// refused; the study button asks the server to teach the book in that skill's place (custom 273
// i:4 with the pet, the skill, the book and no stones), and when the server takes the book the
// screen shows it has none left. The server then puts the pet back.
[Collection("Game")]
public class PetSkillBookTests
{
    const string Book = "PetSkillBookPanel/";
    const string Reborn = "PetPanel/Main/RightPart/PetInfoTipsPanel/skillpart/Skills_new/";
    const string Relife = "PetTrainPanel/SkillPart/relife/";

    readonly GameSession game;

    public PetSkillBookTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void ABookIsTaughtToARebornPetInPlaceOfASkill()
    {
        game.Server("viewprop 12 1 RebirthType i:1");
        game.Server("viewadd 14 1 803-1 Config=s:PetSkill1 Level=i:1");
        game.Server("viewadd 14 2 803-2 Config=s:PetSkill2 Level=i:1");
        game.Server("viewadd 14 3 803-3 Config=s:PetSkill3 Level=i:1");
        game.Server("viewadd 14 4 803-4 Config=s:PetSkill5 Level=i:3");
        game.Server("viewadd 17 2 502-2 Config=s:SkillBook10001 Script=s:ToolItem UniqueID=s:502-2 Amount=i:1 ColorLevel=i:3");
        game.MenuButton("Pet");
        Assert.True(game.Until(() => GameSession.Shown("PetPanel"), 300), "the pet screen opens");
        Assert.True(game.Until(() => Text(Reborn + "Skill3/stackNumber") == "Lv.3/10", 100), "the reborn slots show");
        game.Click(Reborn + "Skill3");
        Assert.Equal("[ffd400]突破技灵狐怒吼[-]\n[ffd400]3级[-]\n[ffd400]技能[-]\n[FFFFFF]攻击时有[ff0000]40[-]%的机会多造成一次伤害[-]\n", Text(Reborn + "lbNewIconTips"));
        game.Click(Reborn + "Skill3");
        game.Click("PetPanel/Main/MainPart/TrainBtn");
        Assert.True(game.Until(() => GameSession.Shown("PetTrainPanel/LeftPart/Skills/newSkill/Skill2"), 100), "the reborn skills show");
        game.Click("PetTrainPanel/LeftPart/Skills/newSkill/Skill2");
        Assert.True(game.Until(() => GameSession.Shown("PetTrainPanel/SkillPart/relife/ReStudyBtn"), 100), "the relearn button shows");
        game.Click("PetTrainPanel/SkillPart/relife/ReStudyBtn");
        Assert.True(game.Until(() => GameSession.Shown("PetSkillBookPanel"), 100), "the skill book screen opens");
        Assert.Equal("1", Text(Book + "LeftPart/BagView/Grid/0/count"));
        Assert.Equal("破军", Text(Book + "RightUpPart/hasContextNode/Skill/skillName"));
        Assert.Equal("（被动技能）", Text(Book + "RightUpPart/hasContextNode/Skill/skillType"));
        Assert.Equal("成功率：50%", Text(Book + "RightDownPart/hasContextNode/node/successPercent"));

        game.Click(Book + "RightDownPart/hasContextNode/node/AddBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "幸运石不足", 60), "no luck stone");
        Assert.Equal("0", Text(Book + "RightDownPart/hasContextNode/node/Frame/stackNums"));
        game.Click(Book + "RightDownPart/hasContextNode/studyBtn");
        Assert.NotNull(game.ServerSaid("custom 273 i:4 s:800-1 s:PetSkill3 s:SkillBook10001 i:0", 100));
        game.Server("viewremove 17 2");
        Assert.True(game.Until(() => GameSession.Shown(Book + "RightUpPart/noContextNode"), 100), "no book is left");
        game.Click(Book + "static/Close");
        Assert.True(game.Until(() => GameObject.Find("PetSkillBookPanel") == null, 100), "the skill book screen closes");

        game.Click("PetTrainPanel/LeftPart/Skills/newSkill/Skill3");
        Assert.Equal("Lv.3/10", Text("PetTrainPanel/LeftPart/Skills/newSkill/Skill3/stackNumber"));
        Assert.Equal("[FF26FF]灵狐怒吼[-]", Text(Relife + "SkillInfo/SkillName"));
        Assert.Equal("当前效果：攻击时有[CA2700]40[-]%的机会多造成一次伤害", Text(Relife + "SkillDes/Scroll View/Table/SkillDes1"));
        Assert.Equal("下级效果：攻击时有[CA2700]45[-]%的机会多造成一次伤害", Text(Relife + "SkillDes/Scroll View/Table/SkillDes2"));
        game.Server("viewprop 14 4 Level i:5");
        Assert.True(game.Until(() => Text("PetTrainPanel/LeftPart/Skills/newSkill/Skill3/stackNumber") == "Lv.5/10", 100), "the top level shows");
        game.Click("PetTrainPanel/LeftPart/Skills/newSkill/Skill3");
        Assert.Equal("当前效果：攻击时有[CA2700]50[-]%的机会多造成一次伤害", Text(Relife + "SkillDes/Scroll View/Table/SkillDes1"));
        Assert.Equal("下级效果：技能已满级", Text(Relife + "SkillDes/Scroll View/Table/SkillDes2"));
        game.Click("PetTrainPanel/SkillPart/SlillUpBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "技能已满级", 60), "no level above the top");

        game.Click("PetTrainPanel/Statics/ButtonClose");
        Assert.True(game.Until(() => GameObject.Find("PetTrainPanel") == null && GameSession.Shown("PetPanel/Main"), 100), "the training screen closes");
        game.Click("PetPanel/Main/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("PetPanel") == null, 100), "the pet screen closes");
        game.CloseMenu();
        game.Server("viewremove 14 1");
        game.Server("viewremove 14 2");
        game.Server("viewremove 14 3");
        game.Server("viewremove 14 4");
        game.Server("viewprop 12 1 RebirthType i:0");
        game.Frames(10);
    }
}
