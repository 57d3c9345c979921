/*
 * Displays a role's profile received as a flat VarList: name, level, power, VIP, nation, HP, a
 * long list of attributes, eleven equipment slots and a 3D model that can be turned by dragging.
 * OnStart looks up every widget once. When data arrives, ToView hands it to FreshRoleInfo, which
 * decodes it into mRoleInfo, mRoleModel and mRoleEquipments. FreshView then writes those values
 * into the widgets and calls AssembleModel. OnAssemblerComplete parents, scales, poses and lights
 * the finished model, and OnHide destroys it. Clicking a filled slot builds a PackItemInfo from
 * mRoleEquipments and opens EquipmentTipsPanel through a callback that unpacks six values in a
 * fixed order.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThirdRoleInfoContainer : ThirdBase
{
    /// <summary>
    /// Serves two purposes: it is the count of slots that have star and stage widgets (0 to 9), and
    /// it is the index of the last equipment slot (10) in OnClick. FreshView passes it to ShowStars
    /// as the maximum.
    /// </summary>
    const int maxStarLv = 10;

    #region components
    // UI组件
    private UITexture mFlower;// 背景花
    private UILabel mlblName;
    private UILabel mlblLevel;
    private UINumLabel mlblBattlePower;
    private UISprite mspNation;
    private UISprite mspClass;
    private UINumLabel vipLevel;
    private GameObject mVip;

    //血量
    private UISprite mspHPBar;
    private UILabel mlblHPValue;

    //4个基础属性
    private UILabel mlblSTR;
    private UILabel mlblINT;
    private UILabel mlblAGL;
    private UILabel mlblSTA;

    //其他属性
    private UILabel mlblATK;
    private UILabel mlblDEF;
    private UILabel mlblHIT;
    private UILabel mlblDODGE;
    private UILabel mlblCRT;
    private UILabel mlblCRTR;
    private UILabel mlblRA;
    private UILabel mlblRECOVER;
    private UILabel mlblADD;
    private UILabel mlblREDUCE;
    private UILabel mlblRDIZZINESS;
    private UILabel mlblRSILENT;
    private UILabel mlblRRETARD;
    private UILabel mlblRRESTRICTION;
    private UILabel mlblTDIZZINESS;
    private UILabel mlblTSILENT;
    private UILabel mlblTRETARD;
    private UILabel mlblTRESTRICTION;
    private UILabel mlbExtraCritDamageRate;
    private UILabel mlbDecCritDamageRate;
    private UILabel mlbAddDamageRate;
    private UILabel mlbDecDamageRate;
    private UILabel mlbVertigoHit;
    private UILabel mlbSilentHit;
    private UILabel mlbDecSpeedHit;
    private UILabel mlbRestrictHit;
    private UILabel mlbBanRestroeHPHit;
    private UILabel mlbResistBanRestroeHP;
    private UILabel mlbDecBanRestroeHP;


    /// <summary>
    /// One entry per equipment slot, Slot0 to Slot10. Slot index i holds the item whose equipPos is
    /// i + 1, so equipPos 1 lands in slot 0 (see GetEquipmentInfo and FreshView). The next four
    /// arrays use the same indexing.
    /// </summary>
    private UnityEngine.GameObject[] mBoxs = new UnityEngine.GameObject[11];
    private UnityEngine.Transform[] mIcons = new UnityEngine.Transform[11];
    private UISprite[] mspDefault = new UISprite[11];
    private UISpriteAnimation[] mSouls = new UISpriteAnimation[11];
    private UILabel[] mStrLevel = new UILabel[11];
    /// <summary>
    /// Star rows, and the mScripts stage badges below, exist only for slots 0 to 9. The eleventh
    /// slot therefore never shows stars or a stage, and FreshView checks index against these
    /// lengths before touching them.
    /// </summary>
    private UnityEngine.GameObject[] mStars = new UnityEngine.GameObject[10];
    /// <summary>
    /// Scratch list that FreshView refills with the five star sprites of the slot it is drawing,
    /// then passes to ShowStars. Afterwards it still holds the last drawn slot's stars.
    /// </summary>
    private System.Collections.Generic.List<UISprite> starsList = new System.Collections.Generic.List<UISprite>();
    private UnityEngine.Transform[] mScripts = new UnityEngine.Transform[10];//阶数

    private UnityEngine.GameObject mModelParent;
    private SpinWithMouse mSpinWithMouse;
    private UISprite sp_LeftArrow;
    private UISprite sp_RightArrow;

    /// <summary>
    /// Prefix of the text key for the current action. OnShowActionName appends the numeric id, so
    /// id 3 gives the key action_mutex_conflict_3.
    /// </summary>
    private static readonly string actionName = "action_mutex_conflict_";
    private UILabel actionNameLbl;
    private UILabel mlblPlayerSign;//签名

    /// <summary>
    /// Decoded values persist across refreshes. FreshRoleInfo overwrites only the fields named in
    /// the incoming message, so a field missing from a later message keeps its earlier value.
    /// mRoleEquipments, by contrast, is cleared at the start of each equipment decode.
    /// </summary>
    private RoleInfo mRoleInfo = new RoleInfo();
    private RoleModel mRoleModel = new RoleModel();
    private List<Item> mRoleEquipments = new List<Item>();

    #endregion

    // 模型正在合成的标识
    private bool mbAssembleIng = false;
    // FBX模型文件
    private GameObject moFBX = null;

    // 属性表
    static Dictionary<string, int> xx;

    /// <summary>
    /// Binds this view to the rank-list-player request form. FreshRoleInfo ignores any data whose
    /// field 2 names a different form.
    /// </summary>
    public ThirdRoleInfoContainer(GameObject go) : base(go, ThirdRoleViewPanel.SNS_DATA_Em.SNS_DATA_REQUEST_FORM_RANK_LIST_PLAYER)
    {
        
    }

    /// <summary>
    /// Caches every widget by its hierarchy path once, so the paths must match the prefab. Only the
    /// action label, slot items, spin component and flower texture are null-checked here. FreshView
    /// writes to the remaining labels directly.
    /// </summary>
    public override void OnStart()
    {
        mFlower = this.GetChild<UITexture>("UIFrame/Flower1");
        mlblName = this.GetChild<UILabel>("RoleInfo/Name");
        mlblLevel = this.GetChild<UILabel>("RoleInfo/Level");
        mlblBattlePower = this.GetChild<UINumLabel>("RoleInfo/BattlePower");
        mVip = GetChild("RoleInfo/Vip");
        // The VIP badge stays hidden until FreshView shows it for a VIP level above zero.
        mVip.gameObject.SetActive(false);
        vipLevel = this.GetChild<UINumLabel>("RoleInfo/Vip/Viplevel");

        
        mspNation = this.GetChild<UISprite>("RoleInfo/Nation/Value");
        mspClass = this.GetChild<UISprite>("RoleInfo/Class/Value");

        mspHPBar = this.GetChild<UISprite>("Attribution/Bars/HPBar/HP");
        mlblHPValue = this.GetChild<UILabel>("Attribution/Bars/HPBar/Value");

        mlblSTR = this.GetChild<UILabel>("Attribution/Scroll View/BaseProp/STR/Value");
        mlblINT = this.GetChild<UILabel>("Attribution/Scroll View/BaseProp/INT/Value");
        mlblAGL = this.GetChild<UILabel>("Attribution/Scroll View/BaseProp/AGL/Value");
        mlblSTA = this.GetChild<UILabel>("Attribution/Scroll View/BaseProp/STA/Value");
        mlblATK = this.GetChild<UILabel>("Attribution/Scroll View/BaseProp/ATK/Value");
        mlblDEF = this.GetChild<UILabel>("Attribution/Scroll View/BaseProp/DEF/Value");

        mlblHIT = this.GetChild<UILabel>("Attribution/Scroll View/GrowProp/HIT/Value");
        mlblDODGE = this.GetChild<UILabel>("Attribution/Scroll View/GrowProp/DODGE/Value");
        mlblCRT = this.GetChild<UILabel>("Attribution/Scroll View/GrowProp/CRT/Value");
        mlblCRTR = this.GetChild<UILabel>("Attribution/Scroll View/GrowProp/CRTR/Value");
        mlblRA = this.GetChild<UILabel>("Attribution/Scroll View/GrowProp/RA/Value");
        mlblRECOVER = this.GetChild<UILabel>("Attribution/Scroll View/GrowProp/RECOVER/Value");
        mlblADD = this.GetChild<UILabel>("Attribution/Scroll View/GrowProp/ADD/Value");
        mlblREDUCE = this.GetChild<UILabel>("Attribution/Scroll View/GrowProp/REDUCE/Value");

        mlblRDIZZINESS = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/Resistance/DIZZINESS/Value");
        mlblRSILENT = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/Resistance/SILENT/Value");
        mlblRRETARD = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/Resistance/RETARD/Value");
        mlblRRESTRICTION = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/Resistance/RESTRICTION/Value");
        mlblTDIZZINESS = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/Tenacity/DIZZINESS/Value");
        mlblTSILENT = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/Tenacity/SILENT/Value");
        mlblTRETARD = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/Tenacity/RETARD/Value");
        mlblTRESTRICTION = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/Tenacity/RESTRICTION/Value");
        mlbExtraCritDamageRate = this.GetChild<UILabel>("Attribution/Scroll View/GrowProp/ExtraCritDamageRate/Value");
        mlbDecCritDamageRate = this.GetChild<UILabel>("Attribution/Scroll View/GrowProp/DecCritDamageRate/Value");
        mlbAddDamageRate = this.GetChild<UILabel>("Attribution/Scroll View/GrowProp/AddDamageRate/Value");
        mlbDecDamageRate = this.GetChild<UILabel>("Attribution/Scroll View/GrowProp/DecDamageRate/Value");
        mlbVertigoHit = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/hit/DIZZINESS/Value");
        mlbSilentHit = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/hit/SILENT/Value");
        mlbDecSpeedHit = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/hit/RETARD/Value");
        mlbRestrictHit = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/hit/RESTRICTION/Value");
        mlbResistBanRestroeHP = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/Resistance/BanRestroe/Value");
        mlbDecBanRestroeHP = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/Tenacity/BanRestroe/Value");
        mlbBanRestroeHPHit = this.GetChild<UILabel>("Attribution/Scroll View/StateProp/hit/BanRestroe/Value");

        actionNameLbl = this.GetChild<UILabel>("UIFrame/ActionName");
        if (actionNameLbl != null)
        {
            actionNameLbl.text = string.Empty;
        }
        mlblPlayerSign = this.GetChild<UILabel>("Attribution/lblSign");
        // Eleven slots, Slot0 to Slot10. Each slot's Item child becomes the icon root that
        // ClickEquipmentIcon checks before opening tips.
        for (int i = 0; i < mBoxs.Length; i++)
        {
            mBoxs[i] = GetChild("RoleInfo/Equipments/Slot" + i);
            
            GameObject slotItem = GetChild("RoleInfo/Equipments/Slot" + i + "/Item");
            if (slotItem != null)
            {
                mIcons[i] = slotItem.transform;
            }
            mspDefault[i] = this.GetChild<UISprite>("RoleInfo/Equipments/Slot" + i + "/itemFrame/backPad");
            mSouls[i] = this.GetChild<UISpriteAnimation>("RoleInfo/Equipments/Slot" + i + "/Effect/SoulRing");
            mStrLevel[i] = this.GetChild<UILabel>("RoleInfo/Equipments/Slot" + i + "/StrLv/Label");
        }
        // Only Slot0 to Slot9 get star and stage widgets, matching the sizes of mStars and
        // mScripts.
        for (int i = 0; i < maxStarLv; i++)
        {
            mStars[i] = GetChild("RoleInfo/Equipments/Slot" + i + "/Star");
            mScripts[i] = GetChild("RoleInfo/Equipments/Slot" + i + "/script").transform;
        }
        sp_LeftArrow = this.GetChild<UISprite>("RoleInfo/CircleArrow/LeftButton");
        sp_RightArrow = this.GetChild<UISprite>("RoleInfo/CircleArrow/RightButton");

        this.mModelParent = this.GetChild("RoleInfo/Model");
        Transform tf = this.mModelParent.transform.FindChild("ModelTexture");
        if (tf != null)
        {
            this.mSpinWithMouse = tf.GetComponent<SpinWithMouse>();
            if (this.mSpinWithMouse != null)
            {
                // Dragging and pressing the model texture update the rotation arrow sprites. The
                // component's target is assigned later, in OnAssemblerComplete.
                this.mSpinWithMouse.onDrag = new SpinWithMouse.OnDragHandle(this.OnModelDrag);
                this.mSpinWithMouse.onPress = new SpinWithMouse.OnPressHandle(this.OnModelPress);
            }
        }
        // The background texture is loaded from the UI texture path once at start. Its material is
        // released in OnDestroy.
        if (mFlower != null)
        {
            string path = UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/ShowRoleBg");
            UtilTools.SetMainTexture(mFlower, path);
        }

        // The view starts inactive; OnHide sets the same flag back to false.
        Active = false;
    }

    public override void OnDestroy()
    {
        // Base cleanup runs first. Then the background material is released and widget, model and
        // data references are dropped. The equipment list is cleared rather than nulled.
        base.OnDestroy();

        if (mFlower != null)
        {
            mFlower.material = null;
            mFlower = null;
        }
        mlblName = null;
        mlblLevel = null;
        mlblBattlePower = null;
        mspNation = null;
        mspClass = null;
        mlblHPValue = null;
        mspHPBar = null;
        mlblSTR = null;
        mlblINT = null;
        mlblAGL = null;
        mlblSTA = null;
        mlblATK = null;
        mlblDEF = null;
        mlblHIT = null;
        mlblDODGE = null;
        mlblCRT = null;
        mlblCRTR = null;
        mlblPlayerSign = null;
        mlblRA = null;
        mlblRECOVER = null;
        mlblADD = null;
        mlblREDUCE = null;
        mlblRDIZZINESS = null;
        mlblRSILENT = null;
        mlblRRETARD = null;
        mlblRRESTRICTION = null;
        mlblTDIZZINESS = null;
        mlblTSILENT = null;
        mlblTRETARD = null;
        mlblTRESTRICTION = null;
        actionNameLbl = null;

        for (int i = 0; i < mBoxs.Length; i++)
        {
            mBoxs[i] = null;
        }
        for (int i = 0; i < mIcons.Length; i++)
        {
            mIcons[i] = null;
        }
        for (int i = 0; i < mspDefault.Length; i++)
        {
            mspDefault[i] = null;
        }
        for (int i = 0; i < mSouls.Length; i++)
        {
            mSouls[i] = null;
        }
        for (int i = 0; i < mStrLevel.Length; i++)
        {
            mStrLevel[i] = null;
        }
        mModelParent = null;
        mSpinWithMouse = null;
        sp_LeftArrow = null;
        sp_RightArrow = null;
        moFBX = null;

        mRoleInfo = null;
        mRoleModel = null;
        if (mRoleEquipments != null)
        {
            mRoleEquipments.Clear();
        }
    }

    protected override void ToView()
    {
        // Draws only when ThirdBase holds data in fullData; with null nothing is touched and the
        // previous display stays.
        if (fullData != null)
        {
            FreshRoleInfo(fullData);
        }
    }

    public override void OnHide()
    {
        // Sets the shared light constant to -1, replacing the LightID_2 value that
        // OnAssemblerComplete sets. The model is destroyed so the next refresh assembles it again.
        Instance.Get<LightShaderConst>().SetLightConst(-1);
        if (moFBX != null)
        {
            AssemblerControl.DestoryAssembleModel(moFBX);
            moFBX = null;
        }
        Active = false;
    }

    public override bool OnClick(GameObject go)
    {
        // Maps a clicked slot box to its index 0 to 10 and opens that slot's tips. It returns true
        // only when go is one of the eleven boxes and false for anything else. The last branch
        // uses maxStarLv, which is 10, as the eleventh slot's index.
        if (mBoxs[0] != null && go == mBoxs[0])
        {
            ClickEquipmentIcon(0);
            return true;
        }
        else if (mBoxs[1] != null && go == mBoxs[1])
        {
            ClickEquipmentIcon(1);
            return true;
        }
        else if (mBoxs[2] != null && go == mBoxs[2])
        {
            ClickEquipmentIcon(2);
            return true;
        }
        else if (mBoxs[3] != null && go == mBoxs[3])
        {
            ClickEquipmentIcon(3);
            return true;
        }
        else if (mBoxs[4] != null && go == mBoxs[4])
        {
            ClickEquipmentIcon(4);
            return true;
        }
        else if (mBoxs[5] != null && go == mBoxs[5])
        {
            ClickEquipmentIcon(5);
            return true;
        }
        else if (mBoxs[6] != null && go == mBoxs[6])
        {
            ClickEquipmentIcon(6);
            return true;
        }
        else if (mBoxs[7] != null && go == mBoxs[7])
        {
            ClickEquipmentIcon(7);
            return true;
        }
        else if (mBoxs[8] != null && go == mBoxs[8])
        {
            ClickEquipmentIcon(8);
            return true;
        }
        else if (mBoxs[9] != null && go == mBoxs[9])
        {
            ClickEquipmentIcon(9);
            return true;
        }
        else if (mBoxs[maxStarLv] != null && go == mBoxs[maxStarLv])
        {
            ClickEquipmentIcon(maxStarLv);
            return true;
        }
        return false;
    }

    PackItemInfo GetEquipmentInfo(int i)
    {
        // A new PackItemInfo is returned even when no equipment matches, with none of the item
        // fields below assigned. Matching uses equipPos == i + 1, so slot 0 takes equipPos 1, and
        // the first match wins if two entries share a position.
        PackItemInfo info = new PackItemInfo();
        for (int j = 0; j < mRoleEquipments.Count; j++)
        {
            Item item = mRoleEquipments[j];
            EquipmentInfo xx = item.additional as EquipmentInfo;

            if (xx == null)
            {
                continue;
            }
            else if (xx.equipPos == i + 1)
            {
                info.uniqueId = item.uniqueId;
                info.itemId = item.itemId;
                info.quality = item.quality;
                info.iconPath = item.iconPath;
                // Equipment always counts as a single item, whatever the decoded stackNumber was.
                info.stackNumber = 1;
                info.battleAbility = xx.battleAbility;

                info.addPackage = xx.addPackage;
                info.modifyPackage = xx.modifyPackage;
                info.redPackage = xx.redPackage;
                info.redStageLevel = xx.redStageLevel;
                info.redStarLevel = xx.redStarLevel;
                info.additional = xx;
                break;
            }
        }
        return info;
    }

    void ClickEquipmentIcon(int i)
    {
        // Tips open only for a slot whose icon exists and is active, which FreshView arranges for
        // filled slots.
        if (mIcons[i] == null) return;
        if (!mIcons[i].gameObject.activeSelf) return;
        if (GetEquipmentInfo(i) == null) return;
        PackItemInfo packItemInfo = GetEquipmentInfo(i);
        EquipmentInfo equipInfo = packItemInfo.additional as EquipmentInfo;
        // Stops unless the matched entry carries an EquipmentInfo in additional.
        if (equipInfo == null) return;
        int level = equipInfo.strLevel;//强化等级
        string soul = equipInfo.soul;//魂印
        string imprints = equipInfo.jewelry;//宝石
        // Cloud and order belong to the role, not the item, and are passed to the tips unchanged.
        int talismandCloud = mRoleInfo.CLOUD;//云
        int talismanOrder = mRoleInfo.ORDER;//诀
        List<string> gemList = new List<string>();
        if (imprints == string.Empty || imprints == null)
        {
            // An empty or null jewelry string yields one empty entry, so the gem list is never
            // empty.
            gemList.Add(string.Empty);
        }
        else
        {
            string[] runesIds = imprints.Split(',');
            // Every piece except the last is kept. For example, "a,b," yields a and b, and "a,b"
            // yields only a.
            for (int j = 0; j < runesIds.Length - 1; j++)
            {
                gemList.Add(runesIds[j]);
            }
        }
        // The tips view is created only if it is not already present. CallViewFunc then passes the
        // six values in the order the callback unpacks them.
        if (!GUIManager.HasView<EquipmentTipsPanel>())
        {
            GUIManager.ShowView<EquipmentTipsPanel>();
        }
        GUIManager.CallViewFunc<EquipmentTipsPanel>(ClickEquipmentIcon_CallViewTips, packItemInfo, level, soul, talismandCloud,
             talismanOrder, gemList);
    }

    // 装备，强化等级，魂印，魔法藏书第三排技能，符文技能ID，总属性值
    void ClickEquipmentIcon_CallViewTips(IView view, params object[] args)
    {
        // Requires all six arguments. args[1], args[3] and args[4] are unboxed with (int) casts,
        // so they must be boxed ints as ClickEquipmentIcon supplies. The panel also receives the
        // role's job and the constant 5 alongside the item data.
        if (view == null || args == null || args.Length < 6) return;
        EquipmentTipsPanel tipsPanel = view as EquipmentTipsPanel;
        PackItemInfo packItemInfo = args[0] as PackItemInfo;
        int level = (int)args[1];
        string soul = args[2] as string;
        int talismanCloud = (int)args[3];
        int talismanOrder = (int)args[4];
        List<string> gemList = args[5] as List<string>;
        if(tipsPanel != null)
        tipsPanel.ThirdTipsPanelParam(mRoleInfo.job, packItemInfo, 5, level, soul, talismanCloud, talismanOrder, gemList);
    }

    void FreshRoleInfo(SysUtils.VarList args)
    {
        if (args == null)
        {
            return;
        }
        // Field 2 must name the request form this view was built with; data for any other form is
        // dropped without a redraw.
        if (args.GetInt(2) != (int)ThirdRoleViewPanel.SNS_DATA_Em.SNS_DATA_REQUEST_FORM_RANK_LIST_PLAYER)
        {
            return;
        }
        // Field 6 is the property count and field 7 the stride between properties. Property i has
        // its name at 8 + i * index and its value right after it. With len 3 and index 2, names
        // sit at 8, 10 and 12, and values at 9, 11 and 13.
        int len = args.GetInt(6);
        int index = args.GetInt(7);
        for (int i = 0; i < len; i++)
        {
            // Unknown names fall through to default and are skipped, so the order of properties in
            // the message does not matter.
            switch (args.GetString(8 + i * index))
            {
                //姓名
                case "Name":
                    mRoleInfo.name = args.GetWideStr(8 + i * index + 1).ToString();
                    break;
                //模型Id
                case "Resource":
                    mRoleModel.modelId = args.GetString(8 + i * index + 1);
                    break;
                //性别
                case "Sex":
                    mRoleModel.gender = args.GetInt(8 + i * index + 1);
                    break;
                //Job(职业)
                case "Job":
                    mRoleInfo.job = args.GetInt(8 + i * index + 1);
                    break;
                //Level(等级)
                case "Level":
                    mRoleInfo.level = args.GetInt(8 + i * index + 1);
                    break;
                //国家
                case "Nation":
                    mRoleInfo.nation = args.GetInt(8 + i * index + 1);
                    break;
                //战斗力
                case "BattleAbility":
                    mRoleInfo.power = args.GetInt(8 + i * index + 1);
                    break;
                case "Weapon":
                    mRoleModel.weapenModel = args.GetString(8 + i * index + 1);
                    break;
                case "Cloth":
                    mRoleModel.clothModel = args.GetString(8 + i * index + 1);
                    break;
                case "Wing":
                    mRoleModel.Wing = args.GetString(8 + i * index + 1);
                    break;
                //HP(生命)
                case "HP":
                    mRoleInfo.HP = args.GetInt(8 + i * index + 1);
                    break;
                case "MaxHP":
                    mRoleInfo.maxHP = args.GetInt(8 + i * index + 1);
                    break;
                //Str(力量)
                case "Str":
                    mRoleInfo.STR = args.GetInt(8 + i * index + 1);
                    break;
                //Ing(智力)
                case "Ing":
                    mRoleInfo.INT = args.GetInt(8 + i * index + 1);
                    break;
                //Dex(敏捷)
                case "Dex":
                    mRoleInfo.AGL = args.GetInt(8 + i * index + 1);
                    break;
                //Sta(耐力)
                case "Sta":
                    mRoleInfo.STA = args.GetInt(8 + i * index + 1);
                    break;
                case "MinAttack":
                    mRoleInfo.minATK = args.GetInt(8 + i * index + 1);
                    break;
                case "MaxAttack":
                    mRoleInfo.maxATK = args.GetInt(8 + i * index + 1);
                    break;
                //Defend(防御)
                case "Defend":
                    mRoleInfo.DEF = args.GetInt(8 + i * index + 1);
                    break;
                case "Hit":
                    mRoleInfo.HIT = args.GetInt(8 + i * index + 1);
                    break;
                case "Miss":
                    mRoleInfo.DODGE = args.GetInt(8 + i * index + 1);
                    break;
                case "Crit":
                    mRoleInfo.CRIT = args.GetInt(8 + i * index + 1);
                    break;
                case "Toug":
                    mRoleInfo.CRITR = args.GetInt(8 + i * index + 1);
                    break;
                case "VipLevel":
                    mRoleInfo.vip = args.GetInt(8 + i * index + 1);
                    break;
                //签名
                case "PlayerSign":
                    mRoleInfo.mstrPlayerSign = args.GetString(8 + i * index + 1);
                    break;
                case "BreakDefendRate":
                    mRoleInfo.RA = args.GetInt(8 + i * index + 1);
                    break;
                case "HealRate":
                    mRoleInfo.RECOVER = args.GetInt(8 + i * index + 1);
                    break;
                case "AddHurtRate":
                    mRoleInfo.ADD = args.GetInt(8 + i * index + 1);
                    break;
                case "DecHurtRate":
                    mRoleInfo.REDUCE = args.GetInt(8 + i * index + 1);
                    break;
                case "ResistVertigo":
                    mRoleInfo.RDIZZINESS = args.GetInt(8 + i * index + 1);
                    break;
                case "ResistSilent":
                    mRoleInfo.RSILENT = args.GetInt(8 + i * index + 1);
                    break;
                case "ResistDecSpeed":
                    mRoleInfo.RRETARD = args.GetInt(8 + i * index + 1);
                    break;
                case "ResistRestrict":
                    mRoleInfo.RRESTRICTION = args.GetInt(8 + i * index + 1);
                    break;
                case "DecVertigo":
                    mRoleInfo.TDIZZINESS = args.GetInt(8 + i * index + 1);
                    break;
                case "DecSilent":
                    mRoleInfo.TSILENT = args.GetInt(8 + i * index + 1);
                    break;
                case "DecDecSpeed":
                    mRoleInfo.TRETARD = args.GetInt(8 + i * index + 1);
                    break;
                case "DecRestrict":
                    mRoleInfo.TRESTRICTION = args.GetInt(8 + i * index + 1);
                    break;
                //云
                case "TalismanCloud":
                    mRoleInfo.CLOUD = args.GetInt(8 + i * index + 1);
                    break;
                //诀
                case "TalismanOrder":
                    mRoleInfo.ORDER = args.GetInt(8 + i * index + 1);
                    break;
                case "CurMutexAction":
                    // Applied to the action label at once rather than stored in mRoleInfo.
                    int actionId = args.GetInt(8 + i * index + 1);
                    OnShowActionName(actionId);
                    break;
                case "ExtraCritDamage":
                    mRoleInfo.ExtraCritDamage = args.GetInt(8 + i * index + 1);
                    break;
                case "DecCritDamage":
                    mRoleInfo.DecCritDamage = args.GetInt(8 + i * index + 1);
                    break;
                case "AddDamageRate":
                    mRoleInfo.AddDamageRate = args.GetInt(8 + i * index + 1);
                    break;
                case "DecDamageRate":
                    mRoleInfo.DecDamageRate = args.GetInt(8 + i * index + 1);
                    break;
                case "VertigoHit":
                    mRoleInfo.VertigoHit = args.GetInt(8 + i * index + 1);
                    break;
                case "SilentHit":
                    mRoleInfo.SilentHit = args.GetInt(8 + i * index + 1);
                    break;
                case "DecSpeedHit":
                    mRoleInfo.DecSpeedHit = args.GetInt(8 + i * index + 1);
                    break;
                case "RestrictHit":
                    mRoleInfo.RestrictHit = args.GetInt(8 + i * index + 1);
                    break;
                case "ResistBanRestroeHP":
                    mRoleInfo.ResistBanRestroeHP = args.GetInt(8 + i * index + 1);
                    break;
                case "DecBanRestroeHP":
                    mRoleInfo.DecBanRestroeHP = args.GetInt(8 + i * index + 1);
                    break;
                case "BanRestroeHPHit":
                    mRoleInfo.BanRestroeHPHit = args.GetInt(8 + i * index + 1);
                    break;


                default:
                    break;
            }
        }
        // The equipment list is rebuilt from scratch each time, unlike mRoleInfo.
        mRoleEquipments.Clear();
        // The gear block follows the properties. Its count is at 9 + len * index and its stride at
        // 10 + len * index, and gear i starts at 11 + len * index + i * offset. With len 3, index
        // 2 and offset 12: the count is field 15, the stride field 16, gear 0 starts at 17 and
        // gear 1 at 29.
        int gearCount = args.GetInt(9 + len * index);
        int offset = args.GetInt(10 + len * index);
        for (int i = 0; i < gearCount; i++)
        {
            Item additional = new Item();
            EquipmentInfo equipments = new EquipmentInfo();
            additional.uniqueId = string.Empty;
            // Field +0 is the item id, and entries with an empty id never reach mRoleEquipments.
            // Field +1 is not read. Fields +2 to +11 hold quality, battle ability, the packages,
            // red star and stage levels, strengthen level, jewelry and soul.
            additional.itemId = args.GetString(11 + len * index + i * offset);
            if (string.IsNullOrEmpty(additional.itemId))
            {
                continue;
            }
            additional.quality = args.GetInt(11 + len * index + i * offset + 2);
            EquipItemInfo equipInfo = ItemManager.GetEquipItemInfo(additional.itemId);
            // If the id has no EquipItemInfo, neither iconPath nor equipPos is assigned here.
            if (equipInfo != null)
            {
                additional.iconPath = ItemManager.GetEquipPhotoPath(equipInfo);
                //装备位置
                equipments.equipPos = UtilsProp.GetEquipPosition(equipInfo.strEquipType);
            }
            additional.stackNumber = 1;
            equipments.battleAbility = args.GetInt(11 + len * index + i * offset + 3);
            equipments.addPackage = args.GetInt(11 + len * index + i * offset + 4);
            equipments.modifyPackage = args.GetString(11 + len * index + i * offset + 5);
            equipments.redStarLevel = args.GetInt(11 + len * index + i * offset + 6);
            equipments.redStageLevel = args.GetInt(11 + len * index + i * offset + 7);
            equipments.redPackage = args.GetInt(11 + len * index + i * offset + 8);
            equipments.strLevel = args.GetInt(11 + len * index + i * offset + 9);
            equipments.jewelry = args.GetString(11 + len * index + i * offset + 10);
            equipments.soul = args.GetString(11 + len * index + i * offset + 11);

            additional.additional = equipments;
            mRoleEquipments.Add(additional);
        }

        // The refine block follows the gear block. Its count is at 12 + len * index + gearCount *
        // offset and its stride is the next field. Entry j starts at 14 + len * index + gearCount
        // * offset + j * refineOffset, with the equipment position first and four attribute values
        // after it. Continuing the example with two gears, the count is field 42, the stride field
        // 43 and entry 0 starts at 44.
        int refineCount = args.GetInt(12 + len * index + gearCount * offset);
        int refineOffset = args.GetInt(13 + len * index + gearCount * offset);
        for (int j = 0; j < refineCount; j++)
        {
            int equipPosition = args.GetInt(14 + len * index + gearCount * offset + j * refineOffset);
            // Matched by the raw 1-based equipPos, and positions with no decoded gear are skipped.
            // Old refine values are cleared first, so each matched item ends up with exactly these
            // four numbers.
            EquipmentInfo refineEquip = GetEquipmentInfoByPosition(equipPosition);
            if (refineEquip == null) continue;
            refineEquip.refineData.Clear();
            int attr1 = args.GetInt(14 + len * index + gearCount * offset + j * refineOffset + 1);
            int attr2 = args.GetInt(14 + len * index + gearCount * offset + j * refineOffset + 2);
            int attr3 = args.GetInt(14 + len * index + gearCount * offset + j * refineOffset + 3);
            int attr4 = args.GetInt(14 + len * index + gearCount * offset + j * refineOffset + 4);
            refineEquip.refineData.Add(attr1);
            refineEquip.refineData.Add(attr2);
            refineEquip.refineData.Add(attr3);
            refineEquip.refineData.Add(attr4);
        }
        // The view refreshes only after all three blocks have been decoded.
        FreshView();
    }

    void OnShowActionName(int id)
    {
        // A positive id looks up the key built from actionName and the id, then wraps that text in
        // the UiChakan_1 format. If the key has no text, an error is logged and the label keeps
        // its previous text. Zero or negative ids clear the label.
        if (id > 0)
        {
            if (actionNameLbl != null)
            {
                string tempStr = TextManager.GetString(UtilTools.StringBuilder(actionName, id));
                if (string.IsNullOrEmpty(tempStr))
                {
                    LogSystem.LogError("UIString hasn't config:  "+tempStr);
                    return;
                }
                actionNameLbl.text = TextManager.GetString("UiChakan_1",tempStr);
            }

        }
        else
        {
            if (actionNameLbl != null)
            {
                actionNameLbl.text = string.Empty;
            }
        }
    }

    EquipmentInfo GetEquipmentInfoByPosition(int equipPos)
    {
        // Returns the first EquipmentInfo with the given 1-based position. It returns null when
        // none matches or the list is missing, and skips entries that are null or carry no
        // EquipmentInfo.
        if (mRoleEquipments == null)
        {
            return null;
        }
        int count = mRoleEquipments.Count;
        for (int i = 0; i < count; i++)
        {
            if (mRoleEquipments[i] != null)
            {
                EquipmentInfo equipInfo = mRoleEquipments[i].additional as EquipmentInfo;
                if (equipInfo == null)
                {
                    continue;
                }
                if (equipInfo.equipPos == equipPos)
                {
                    return equipInfo;
                }
            }
        }
        return null;
    }

    void FreshView()
    {
        // Writes every decoded value into its widget, then draws the equipment slots, then starts
        // model assembly. The labels used here are not null-checked, so OnStart must have found
        // them all.
        mlblName.text = mRoleInfo.name;
        // Nation and class icons show once data arrives. The nation sprite is Nation followed by
        // the number, so nation 2 uses Nation2.
        mspNation.gameObject.SetActive(true);
        mlblLevel.text = UtilTools.StringBuilder("LV.", mRoleInfo.level.ToString());
        mlblBattlePower.WriteConstomNumText(mRoleInfo.power.ToString(), "zdl", string.Empty);
        mVip.gameObject.SetActive(mRoleInfo.vip > 0);
        vipLevel.WriteConstomNumText(mRoleInfo.vip.ToString(), ">", string.Empty);
        mspNation.spriteName = UtilTools.StringBuilder("Nation", mRoleInfo.nation.ToString());
        mspClass.gameObject.SetActive(true);
        if (string.IsNullOrEmpty(mRoleInfo.mstrPlayerSign))
        {
            mlblPlayerSign.text = TextManager.GetUIString("UI311001");
        }
        else
        {
            mlblPlayerSign.text = UtilTools.StringBuilder(TextManager.GetString("UI311003"), mRoleInfo.mstrPlayerSign);
        }

        mlblHPValue.text = UtilTools.StringBuilder(mRoleInfo.HP.ToString(), "/", mRoleInfo.maxHP.ToString());
        // The bar width scales to 350 at full HP and is truncated to an int: HP 750 of 1000 gives
        // 262.
        mspHPBar.width = (int)(mRoleInfo.HP / (float)mRoleInfo.maxHP * 350f);

        mlblSTR.text = mRoleInfo.STR.ToString();
        // A zero or negative strength is replaced by
        // CharacterDataManager.GetPartnerMaxCount(level, 1), provided the level has an entry and
        // the result is not negative; otherwise 0 is shown. Intelligence below follows the same
        // rule with 2.
        if (mRoleInfo.STR <= 0)
        {
            int level = mRoleInfo.level;
            if (CharacterDataManager.ContainsKey(level))
            {
                int getData = CharacterDataManager.GetPartnerMaxCount(level, 1);
                if (getData >= 0)
                {
                    mlblSTR.text = getData.ToString();
                }
                else
                {
                    mlblSTR.text = "0";
                }
            }
            else
            {
                mlblSTR.text = "0";
            }
        }
        else
        {
            mlblSTR.text = mRoleInfo.STR.ToString();
        }
        mlblINT.text = mRoleInfo.INT.ToString();
        if (mRoleInfo.INT <= 0)
        {
            int level = mRoleInfo.level;
            if (CharacterDataManager.ContainsKey(level))
            {
                int getData = CharacterDataManager.GetPartnerMaxCount(level, 2);
                if (getData >= 0)
                {
                    mlblINT.text = getData.ToString();
                }
                else
                {
                    mlblINT.text = "0";
                }
            }
            else
            {
                mlblINT.text = "0";
            }
        }
        else
        {
            mlblINT.text = mRoleInfo.INT.ToString();
        }
        mlblAGL.text = mRoleInfo.AGL.ToString();
        mlblSTA.text = mRoleInfo.STA.ToString();
        mlblATK.text = UtilTools.StringBuilder(mRoleInfo.minATK.ToString(), " ~ ", mRoleInfo.maxATK.ToString());
        mlblDEF.text = mRoleInfo.DEF.ToString();
        // These values are shown unscaled as whole numbers with a percent sign, unlike the rates
        // that follow.
        mlblHIT.text = UtilTools.StringBuilder(mRoleInfo.HIT.ToString(), "%");
        mlblDODGE.text = UtilTools.StringBuilder(mRoleInfo.DODGE.ToString(), "%");
        mlblCRT.text = UtilTools.StringBuilder(mRoleInfo.CRIT.ToString(), "%");
        mlblCRTR.text = UtilTools.StringBuilder(mRoleInfo.CRITR.ToString(), "%");

        // Rates arrive scaled by 100. KeepOnePointNum shows them with one decimal, so RA 1234
        // becomes 12.34 and displays as 12.3%.
        float RA1 = mRoleInfo.RA * 0.01f;
        KeepOnePointNum(mlblRA, RA1);

        float RECOVER1 = mRoleInfo.RECOVER * 0.01f;
        KeepOnePointNum(mlblRECOVER, RECOVER1);

        float ADD1 = mRoleInfo.ADD * 0.01f;
        KeepOnePointNum(mlblADD, ADD1);

        float REDUCE1 = mRoleInfo.REDUCE * 0.01f;
        KeepOnePointNum(mlblREDUCE, REDUCE1);

        mlblRDIZZINESS.text = UtilTools.StringBuilder(mRoleInfo.RDIZZINESS.ToString(), "%");
        mlblRSILENT.text = UtilTools.StringBuilder(mRoleInfo.RSILENT.ToString(), "%");
        mlblRRETARD.text = UtilTools.StringBuilder(mRoleInfo.RRETARD.ToString(), "%");
        mlblRRESTRICTION.text = UtilTools.StringBuilder(mRoleInfo.RRESTRICTION.ToString(), "%");
        mlblTDIZZINESS.text = UtilTools.StringBuilder(mRoleInfo.TDIZZINESS.ToString(), "%");
        mlblTSILENT.text = UtilTools.StringBuilder(mRoleInfo.TSILENT.ToString(), "%");
        mlblTRETARD.text = UtilTools.StringBuilder(mRoleInfo.TRETARD.ToString(), "%");
        mlblTRESTRICTION.text = UtilTools.StringBuilder(mRoleInfo.TRESTRICTION.ToString(), "%");

        // These four are scaled in decimal and converted to float only for display.
        decimal ExtraCriDamage1 = mRoleInfo.ExtraCritDamage * 0.01m;
        KeepOnePointNum(mlbExtraCritDamageRate, (float)ExtraCriDamage1);

        decimal DecCriDamage1 = mRoleInfo.DecCritDamage * 0.01m;
        KeepOnePointNum(mlbDecCritDamageRate, (float)DecCriDamage1);

        decimal AddDamgage1 = mRoleInfo.AddDamageRate * 0.01m;
        KeepOnePointNum(mlbAddDamageRate, (float)AddDamgage1);

        decimal DEcDamgage1 = mRoleInfo.DecDamageRate * 0.01m;
        KeepOnePointNum(mlbDecDamageRate, (float)DEcDamgage1);
        mlbVertigoHit.text = UtilTools.StringBuilder(mRoleInfo.VertigoHit.ToString(), "%");
        mlbSilentHit.text = UtilTools.StringBuilder(mRoleInfo.SilentHit.ToString(), "%");
        mlbDecSpeedHit.text = UtilTools.StringBuilder(mRoleInfo.DecSpeedHit.ToString(), "%");
        mlbRestrictHit.text = UtilTools.StringBuilder(mRoleInfo.RestrictHit.ToString(), "%");
        mlbBanRestroeHPHit.text = UtilTools.StringBuilder(mRoleInfo.BanRestroeHPHit.ToString(), "%");
        mlbResistBanRestroeHP.text = UtilTools.StringBuilder(mRoleInfo.ResistBanRestroeHP.ToString(), "%");
        mlbDecBanRestroeHP.text = UtilTools.StringBuilder(mRoleInfo.DecBanRestroeHP.ToString(), "%");

        // The weapon slot's empty frame uses a job-specific sprite; the other slots keep the
        // prefab's sprite.
        if (mspDefault[0] != null)
        {
            mspDefault[0].spriteName = RoleRefinProInfo.GetJobWeaponName(mRoleInfo.job);
        }
        // Every slot is first reset to an empty item with its default frame showing, so any slot
        // not filled below appears empty.
        for (int i = 0; i < 11; i++)
        {
            ItemObjectShow.SingleItemShow(new Item(), mIcons[i], 0, null, false, 0f, 0f);
            if (mspDefault[i] != null)
            {
                mspDefault[i].gameObject.SetActive(true);
            }
        }
        // Each decoded equipment is drawn into slot equipPos - 1, and items with equipPos 0 have
        // no slot. A slot is drawn only if all four of its widgets were found.
        for (int i = 0; i < mRoleEquipments.Count; i++)
        {
            int index = -1;
            EquipmentInfo equipInfo = mRoleEquipments[i].additional as EquipmentInfo;
            if (equipInfo != null)
            {
                if (equipInfo.equipPos == 0)
                {
                    continue;
                }
                else
                {
                    index = equipInfo.equipPos - 1;
                    if (mIcons[index] != null && mspDefault[index] != null && mSouls[index] != null && mStrLevel[index] != null)
                    {
                        // Fetched by slot index, so if two entries share a position, the first one
                        // is drawn both times.
                        PackItemInfo xx = GetEquipmentInfo(index);
                        // Quality 6 items are drawn differently: their own icon texture, a quality
                        // frame, a stage badge and stars, and no strengthen level label.
                        if (xx.quality == 6)
                        {
                            EquipItemInfo xxX = ItemManager.GetEquipItemInfo(xx.itemId);
                            if (xxX != null)
                            {
                                string redImagePath = UtilsProp.GetItemIconPath(xx.itemId);
                                UITexture temp = mBoxs[index].transform.FindChild("Item/icon").GetComponent<UITexture>();
                                if (temp != null)
                                {
                                    UtilTools.SetMainTexture(temp, redImagePath);
                                }
                                UISprite colorTemp = mBoxs[index].transform.FindChild("Item/Quality").GetComponent<UISprite>();
                                if (colorTemp != null)
                                {
                                    // Red equipment uses the frame one quality lower, so quality 6
                                    // shows quality5.
                                    if (ItemManager.IsRedEquip(xx))
                                    {
                                        colorTemp.spriteName = UtilTools.StringBuilder("quality", xx.quality - 1);
                                    }
                                    else
                                    {
                                        colorTemp.spriteName = UtilTools.StringBuilder("quality", xx.quality);
                                    }
                                }
                                mStrLevel[index].gameObject.SetActive(false);

                                // The stage badge appears only in slots 0 to 9 and only for a
                                // stage above 0. Its sprite is named by the stage number, so stage
                                // 3 uses sprite 3.
                                if (index < mScripts.Length && xx.redStageLevel > 0)
                                {
                                    mScripts[index].gameObject.SetActive(true);
                                    UISprite temp1 = mScripts[index].FindChild("jieshu").GetComponent<UISprite>();
                                    if (temp1 != null)
                                    {
                                        temp1.spriteName = xx.redStageLevel.ToString();
                                        temp1.MakePixelPerfect();
                                    }
                                }
                                else if (index < mScripts.Length)
                                {
                                    mScripts[index].gameObject.SetActive(false);
                                }

                                // Collects this slot's five star sprites into the shared
                                // starsList. Slot 10 has no star row and skips both this step and
                                // ShowStars.
                                if (index < mStars.Length)
                                {
                                    mStars[index].gameObject.SetActive(true);
                                    starsList.Clear();
                                    UISprite star = mStars[index].transform.FindChild("star1").GetComponent<UISprite>();
                                    starsList.Add(star);
                                    star = mStars[index].transform.FindChild("star2").GetComponent<UISprite>();
                                    starsList.Add(star);
                                    star = mStars[index].transform.FindChild("star3").GetComponent<UISprite>();
                                    starsList.Add(star);
                                    star = mStars[index].transform.FindChild("star4").GetComponent<UISprite>();
                                    starsList.Add(star);
                                    star = mStars[index].transform.FindChild("star5").GetComponent<UISprite>();
                                    starsList.Add(star);


                                }
                                if (index < mStars.Length && starsList.Count > 0)
                                {
                                    // Stars light from the left up to the red star level. Only
                                    // five sprites exist, so any level of 5 or more looks the same
                                    // as 5.
                                    ShowStars(xx.redStarLevel, maxStarLv, starsList);
                                }
                            }
                        }
                        else
                        {
                            // Other qualities use the generic item display plus a Lv. label taken
                            // from the item's level limit. GetEquipItemInfo must return an entry
                            // for this id.
                            mIcons[index].gameObject.SetActive(true);
                            ItemObjectShow.SingleItemShow(mRoleEquipments[i], mIcons[index], 0, null, false, 0f, 0f);
                            mStrLevel[index].gameObject.SetActive(true);
                            mStrLevel[index].text = UtilTools.StringBuilder("Lv.", ItemManager.GetEquipItemInfo(mRoleEquipments[i].itemId).iLimitLevel);
                        }

                        // Filled slots hide their empty frame. The soul ring shows only when the
                        // item has a soul string, and SoulEffectControl sets it up from the job
                        // and that string.
                        mspDefault[index].gameObject.SetActive(false);
                        if (string.IsNullOrEmpty(equipInfo.soul))
                        {
                            mSouls[index].gameObject.SetActive(false);
                        }
                        else
                        {
                            mSouls[index].gameObject.SetActive(true);
                            SoulEffectControl.SetSoulRingEffect(1, mRoleInfo.job, equipInfo.soul, mSouls[index]);
                        }
                    }
                }
            }
        }
        // Starts only if no assembly is already running; otherwise the call does nothing.
        AssembleModel();
    }

    void KeepOnePointNum(UILabel lable, float vaule)
    {
        // Truncates toward zero to one decimal and appends a percent sign. For example, 12.37
        // becomes 123.7, then 123, then 12.3%, and -0.57 becomes -0.5%.
        vaule = vaule * 10;
        float realVaule = ((int)vaule) * 1f / 10;
        lable.text = UtilTools.StringBuilder(realVaule, "%");
    }
    /// <summary>
    /// Resets every star to unlit, then lights the first curStarLv stars; levels beyond
    /// starList.Count are not drawn.
    /// </summary>
    void ShowStars(int curStarLv, int maxStarLv, List<UISprite> starList)
    {
        for (int i = 0; i < starList.Count; i++)
        {
            starList[i].spriteName = "xing1";
        }
        for (int i = 0; i < curStarLv && i < starList.Count; i++)
        {
            starList[i].spriteName = "xing3";
        }
    }

    void OnModelDrag(Vector2 delta)
    {
        // Marks the drag direction: a negative x delta gives the left arrow the ...2 sprite, a
        // positive one gives it to the right arrow, and a zero x delta leaves both unchanged.
        if (delta.x < 0)
        {
            sp_LeftArrow.spriteName = "renwuxuanzhuanzuo2";
            sp_RightArrow.spriteName = "renwuxuanzhuanzuo1";
        }
        else if (delta.x > 0)
        {
            sp_LeftArrow.spriteName = "renwuxuanzhuanzuo1";
            sp_RightArrow.spriteName = "renwuxuanzhuanzuo2";
        }
    }

    void OnModelPress(bool isDown)
    {
        // On release both arrows return to the ...1 sprite. Pressing down changes nothing.
        if (!isDown)
        {
            sp_LeftArrow.spriteName = "renwuxuanzhuanzuo1";
            sp_RightArrow.spriteName = "renwuxuanzhuanzuo1";
        }
    }

    // 合成模型
    void AssembleModel()
    {
        // Only one assembly runs at a time. A refresh that arrives during assembly is dropped
        // here, so the model reflects the data from when assembly began.
        if (mbAssembleIng)
            return;

        // The previous model is destroyed before the new request so it does not stay under
        // mModelParent beside the new one.
        if (moFBX != null)
        {
            AssemblerControl.DestoryAssembleModel(moFBX);
            moFBX = null;
        }

        mbAssembleIng = true;

        string model = mRoleModel.modelId;
        string weapnModle = mRoleModel.weapenModel;
        string wingModel = mRoleModel.Wing;
        string clothModel = mRoleModel.clothModel;
        // The finished model is delivered to OnAssemblerComplete along with mModelParent's
        // transform as its parent.
        AssemblerControl.AssembleRoleModel(new AssemblerControl.AssembleRole
        {
            strModel = model,
            weaponId = weapnModle,
            clothId = clothModel,
            wingId = wingModel,
            callFunc = OnAssemblerComplete,
            parent = mModelParent.transform,
        });
    }

    void OnAssemblerComplete(AssemblerControl.AssembleRole assemb)
    {
        // Unfinished callbacks are ignored and leave mbAssembleIng set.
        if (!assemb.isFinished)
            return;

        moFBX = assemb.fbxObj;
        // The flag is cleared only here, so AssembleModel accepts a new request once the model has
        // arrived.
        mbAssembleIng = false;

        Transform parent = assemb.parent;

        //保留原始的Scale值
        Vector3 org_scale = assemb.fbxObj.transform.localScale;
        float org_x = org_scale.x;
        // A near-zero original x scale is treated as 1, because this value divides the world scale
        // when particle effects are sized below.
        if (org_x < 0.01f)
        {
            org_x = 1;
        }

        // Parenting happens before scaling, so the scale set next is local to mModelParent.
        assemb.fbxObj.transform.parent = parent;
        assemb.fbxObj.name = "Role";

        // 调整LocalScale
        ModelInfo modelInfo = RoleConfigManager.GetModelInfo(assemb.strModel);
        // Scale multiplier: 115 when the model info has iSex 1, 121 for any other iSex, and 120
        // when no model info is found. The original scale is multiplied by it, so a scale of 1
        // becomes 115.
        int defaultScale = 120;
        if (modelInfo != null)
        {
            if (modelInfo.iSex == 1)
            {
                defaultScale = 115;     // 男性模型
            }
            else
            {
                defaultScale = 121;     // 女性模型
            }
        }

        assemb.fbxObj.transform.localScale = org_scale * defaultScale;//为了让模型放大

        // Fixed local pose under the model parent: 206 units down, 180 toward -z, and turned 180
        // degrees about y.
        Vector3 position = Vector3.zero;
        position.z = -180f;
        position.y = -206f;

        Vector3 rotation = Vector3.zero;
        rotation.y = 180f;//初始朝向

        if (mSpinWithMouse != null)
        {
            // The drag component now turns this model at speed 1.
            mSpinWithMouse.target = moFBX.transform;
            mSpinWithMouse.speed = 1f;
        }
        UtilTools.ChangeShader(assemb.fbxObj);
        // Sets the shared light constant that OnHide later resets to -1.
        Instance.Get<LightShaderConst>().SetLightConst((int)LightShaderConst.LightShaderID.LightID_2);

        assemb.fbxObj.transform.localRotation = Quaternion.Euler(rotation);

        assemb.fbxObj.transform.localPosition = position;
        UtilTools.SetLayer(assemb.fbxObj, UnityEngine.LayerMask.NameToLayer("UIEffect"));

        UtilTools.SetModelEffectRenderQueneByUI(assemb.fbxObj, 1);

        // 在UI中因为UI的放大，调整特效的大小  2016-1-3
        float scaleFactor = Mathf.Abs(assemb.fbxObj.transform.localToWorldMatrix.m00) / org_x;
        NGUITools.AdjustParticlesToUI(assemb.fbxObj, scaleFactor);

        // Effects that finish loading later get the same particle scaling and render queue through
        // this callback, which captures scaleFactor.
        ModelLoadEffect[] loadEffectList = assemb.fbxObj.GetComponentsInChildren<ModelLoadEffect>(true);
        if (loadEffectList != null && loadEffectList.Length > 0)
        {
            for (int i = 0, n = loadEffectList.Length; i < n; i++)
            {
                loadEffectList[i].LoadModelComplete = delegate (GameObject effect)
                {
                    if (effect)
                    {
                        NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                        UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                    }
                };
            }
        }

        // The model becomes visible only after scaling, posing, layering and effect setup are
        // done. The stand action then plays on its AnimationProxy.
        assemb.fbxObj.SetActive(true);
        AnimationProxy animProxy = assemb.fbxObj.gameObject.GetComponent<AnimationProxy>();
        assemb.fbxObj.AddComponent<ModelIdleLoop>();
        Instance.Get<ActionControl>().DoAction(animProxy, ActionName.AC_STAND3);
    }
}
