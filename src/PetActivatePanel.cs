/*
 * Shows the activation details of the pet the open PetPanel is working on. OnStart looks up every
 * widget once. OnShow then reads PetPanel.CurOperatePet, moves that panel's model under this
 * panel, and fills the name, stars, three combat values, up to four bonus stats and two permanent
 * stats from PropPacks. If no PetPanel exists, the panel destroys itself. OnCreate requests a
 * background texture that arrives in OnTextureLoaded, and OnHide hands that material to
 * CacheObjects and calls PetPanel.ShowMainUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// FileName:PetActivatePanel.cs
/// Description:宠物激活界面
/// Time:2014/5/9 15:22:29
/// </summary>
public class PetActivatePanel : IView
{
    #region 变量

    /// <summary>
    /// 宠物名字
    /// </summary>
    private UILabel petNameLabel;
    /// <summary>
    /// 宠物类型
    /// </summary>
    private UISprite petTypeSprite;

    /// <summary>
    /// 星级的图片
    /// </summary>
    private List<UISprite> starsList = new List<UISprite>();

    /// <summary>
    /// 攻击 命中 暴击
    /// </summary>
    private UILabel attackLabel;
    private UILabel hitLabel;
    private UILabel critLabel;

    /// <summary>
    /// 附加属性的名称
    /// </summary>
    private UILabel strLabelStr;
    private UILabel dexLabelStr;
    private UILabel staLabelStr;
    private UILabel intLabelStr;

    /// <summary>
    /// 附加属性的数值
    /// </summary>
    private UILabel strLabel;
    private UILabel dexLabel;
    private UILabel staLabel;
    private UILabel intLabel;

    /// <summary>
    /// 永久属性
    /// </summary>
    private UILabel foreverProp1Label;
    private UILabel foreverProp2Label;

    /// <summary>
    /// 永久属性名称
    /// </summary>
    private UILabel foreverProp1NameLabel;
    private UILabel foreverProp2NameLabel;

    private UISprite bg;

    /// <summary>
    /// 模型的父节点
    /// </summary>
    private Transform modelParent;

    /// <summary>
    /// 属性列表
    /// </summary>
    private List<UILabel> addPropLabelList = new List<UILabel>();
    /// <summary>
    /// Name labels in the same str, dex, sta, int order as addPropLabelList, so index i in both
    /// lists is one row and OnShow fills them pairwise.
    /// </summary>
    private List<UILabel> addPropStrLabelList = new List<UILabel>();
    /// <summary>
    /// 宠物界面
    /// </summary>
    private PetPanel petPanel;

    private UITexture effectTexture;
    #endregion

    #region 方法
    /// <summary>
    /// 构造函数
    /// </summary>
    public PetActivatePanel()
        : base("PetActivatePanel")
    {
        isPop = true;
        bHideModel = false;
        bAdaptUIZ = true;
        isHideMainView = true;
    }

    public override void OnStart()
    {
        petNameLabel = GetChild<UILabel>("LeftPart/PetNameLabel");
        petTypeSprite = GetChild<UISprite>("LeftPart/PetTypeSprite");
        bg = GetChild<UISprite>("Bg");

        // Star sprites are added in numeric order, Star_01 to Star_06, so a list position matches
        // the star's number when the list is handed to PetTool.ShowStars.
        var sprite = GetChild<UISprite>("RightPart/Stars/Star_01");
        starsList.Add(sprite);
        sprite = GetChild<UISprite>("RightPart/Stars/Star_02");
        starsList.Add(sprite);
        sprite = GetChild<UISprite>("RightPart/Stars/Star_03");
        starsList.Add(sprite);
        sprite = GetChild<UISprite>("RightPart/Stars/Star_04");
        starsList.Add(sprite);
        sprite = GetChild<UISprite>("RightPart/Stars/Star_05");
        starsList.Add(sprite);
        sprite = GetChild<UISprite>("RightPart/Stars/Star_06");
        starsList.Add(sprite);

        attackLabel = GetChild<UILabel>("RightPart/AtkPropLabel");
        hitLabel = GetChild<UILabel>("RightPart/HitPropLabel");
        critLabel = GetChild<UILabel>("RightPart/CritPropLabel");

        strLabelStr = GetChild<UILabel>("RightPart/FightProp/StrPropString");
        dexLabelStr = GetChild<UILabel>("RightPart/FightProp/DexPropString");
        staLabelStr = GetChild<UILabel>("RightPart/FightProp/StaPropString");
        intLabelStr = GetChild<UILabel>("RightPart/FightProp/IntPropString");

        addPropStrLabelList.Add(strLabelStr);
        addPropStrLabelList.Add(dexLabelStr);
        addPropStrLabelList.Add(staLabelStr);
        addPropStrLabelList.Add(intLabelStr);

        strLabel = GetChild<UILabel>("RightPart/FightProp/StrPropLabel");
        dexLabel = GetChild<UILabel>("RightPart/FightProp/DexPropLabel");
        staLabel = GetChild<UILabel>("RightPart/FightProp/StaPropLabel");
        intLabel = GetChild<UILabel>("RightPart/FightProp/IntPropLabel");

        addPropLabelList.Add(strLabel);
        addPropLabelList.Add(dexLabel);
        addPropLabelList.Add(staLabel);
        addPropLabelList.Add(intLabel);

        foreverProp1Label = GetChild<UILabel>("RightPart/ForeverProp/StrPropLabel");
        foreverProp2Label = GetChild<UILabel>("RightPart/ForeverProp/DexPropLabel");

        foreverProp1NameLabel = GetChild<UILabel>("RightPart/ForeverProp/StrPropString");
        foreverProp2NameLabel = GetChild<UILabel>("RightPart/ForeverProp/DexPropString");

        effectTexture = GetChild<UITexture>("LeftPart/EffectBg");
        // OnShow uses this node as the new parent of PetPanel's model.
        modelParent = GetChild("LeftPart/ModelParent").transform;
    }

    public override void OnShow()
    {
        petPanel = GUIManager.GetView("PetPanel") as PetPanel;
        // Without PetPanel there is no pet to read, so the panel removes itself and returns before
        // any label is written.
        if (petPanel == null)
        {
            if (GUIManager.HasView<PetActivatePanel>())
            {
                GUIManager.DestroyView<PetActivatePanel>();
            }
            return;
        }

        PetInfoVo vo = petPanel.CurOperatePet;
        // A null pet returns before NormalAddLayer and TweenIn, so the panel is not added to a
        // layer or tweened in.
        if (vo == null) { return; }

        ItemInfo itemInfo = ItemManager.GetItemInfo(vo.activeItem);

        // The colour level of the pet's active item sets the quality colouring of the name.
        petNameLabel.text = LabelTool.Quality(TextManager.GetNameString(vo.petName), itemInfo.iColorLevel);
        petTypeSprite.spriteName = PetTool.GetPetTypeSprite(vo.petType);

        //显示模型
        var model = petPanel.Model;
        // The local position is saved before reparenting and restored after it. The model then
        // keeps the same offset under modelParent instead of keeping its old world position.
        var localPosition = model.transform.localPosition;
        model.transform.parent = modelParent;
        model.transform.localPosition = localPosition;

        //显示星级
        PetTool.ShowStars(vo.starLevel, vo.maxStarLevel, ref starsList);

        //显示战斗包
        PropPack pack = new PropPack();
        // The pack is filled through ref. The Attack, Hit and Crit values below are read from it
        // by name.
        PetConfigManager.GetFightPackageByPetInfo(vo, ref pack);
        // Each line joins a stat name, the shared UI210026 string and the value. Hit and Crit use
        // the same pattern.
        attackLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210010"), TextManager.GetUIString("UI210026"), pack.GetPropValue("Attack"));
        hitLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210011"), TextManager.GetUIString("UI210026"), pack.GetPropValue("Hit"));
        critLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210012"), TextManager.GetUIString("UI210026"), pack.GetPropValue("Crit"));

        //显示属性加成包
        PropPack supplyPack = new PropPack();
        PetConfigManager.GetFightAddPackageByPetInfo(vo, ref supplyPack);
        // Keys fill rows in enumeration order and stop at the four labels, so any extra keys are
        // dropped. With fewer keys, the rows left over keep whatever text they already had. For
        // example, three keys fill the str, dex and sta rows but leave int untouched.
        int index = 0;
        foreach (var key in supplyPack.Keys)
        {
            if (index >= addPropLabelList.Count)
            {
                break;
            }
            addPropStrLabelList[index].text = TextManager.GetUIString(key);
            addPropLabelList[index].text = UtilTools.StringBuilder(TextManager.GetUIString("UI210026"), supplyPack.GetPropValue(key));
            index++;
        }

        //显示永久属性
        PropPack forevernPack = new PropPack();
        PetConfigManager.GetAddPackageByPetInfo(vo, ref forevernPack);
        index = 0;
        // The index is raised before the checks, so the first key is 1 and the second is 2. Later
        // keys change nothing, and with a single key the second pair keeps its earlier text.
        foreach (var key in forevernPack.Keys)
        {
            index++;
            if (index == 1)
            {
                foreverProp1NameLabel.text = TextManager.GetUIString(key);
                foreverProp1Label.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210026"), forevernPack.GetPropValue(key));
            }
            else if (index == 2)
            {
                foreverProp2NameLabel.text = TextManager.GetUIString(key);
                foreverProp2Label.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210026"), forevernPack.GetPropValue(key));
            }
        }
        // This is reached only when PetPanel and its current pet both exist.
        GUIManager.NormalAddLayer(this);
        TweenIn(m_UIPrefab, null, null);

    }

    public override void OnHide()
    {
        if (effectTexture != null)
        {
            // The material set in OnTextureLoaded is passed to CacheObjects.PopCache when the
            // panel hides.
            CacheObjects.PopCache(effectTexture.material);
        }
        if (petPanel != null)
        {
            // Hiding this panel calls ShowMainUI on the PetPanel that OnShow looked up.
            petPanel.ShowMainUI();
        }
    }

    public override void OnDestroy()
    {
        petNameLabel = null;
        petTypeSprite = null;
        // Lists are cleared, not nulled, while the single widget fields are set to null.
        if(starsList != null) starsList.Clear();
        attackLabel = null;
        hitLabel = null;
        critLabel = null;
        strLabel = null;
        dexLabel = null;
        staLabel = null;
        intLabel = null;
        foreverProp1Label = null;
        foreverProp2Label = null;
        foreverProp1NameLabel = null;
        foreverProp2NameLabel = null;
        bg = null;
        modelParent = null;
        effectTexture = null;

        if(addPropLabelList != null) addPropLabelList.Clear();
        if(addPropStrLabelList != null) addPropStrLabelList.Clear();
        base.OnDestroy();
    }

    public override void OnTextureLoaded(VarStore store)
    {
        // The material is taken from slot 1 before store.Collect runs and is then held only in the
        // local variable.
        var mat = store[1] as Material;
        store.Collect();
        if (effectTexture != null && mat != null)
        {
            effectTexture.material = mat;
        }
    }
    #endregion

    public override void OnCreate(object arge)
    {
        // The path is UITexPath plus a relative file name, and the loaded material comes back
        // through OnTextureLoaded.
        SetTexture(UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/jihuobeijingguang"));
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Only a click on the background closes the panel, and the HasView check avoids destroying
        // a view that is not registered.
        if (sender == bg.gameObject)
        {
            if (GUIManager.HasView<PetActivatePanel>())
            {
                GUIManager.DestroyView<PetActivatePanel>();
            }
        }
    }
}
