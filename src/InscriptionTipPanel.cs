/*
 * Shows a detail tip for one inscription taken from either the bag or the box container: the item
 * slot, name and slot label, the main property, up to four secondary properties and four
 * suit-bonus lines. OnStart caches the child widgets once. OnShow copies the TipArguInfo argument
 * into fields, then fills the view in a fixed order: slot, main property, secondary properties,
 * suit lines, button label, lock sprite. While shown, the panel listens to the container manager's
 * view-change delegate so lock changes on the same unique ID refresh the lock sprite; OnHide
 * removes that listener. Clicks send container or inscription messages or open the strengthening
 * view, and every click except the lock one closes both tip panels.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvaLor;
using ZenvaLor.Interface;

/// <summary>
/// <para>铭文提示面板</para>
/// </summary>
public class InscriptionTipPanel : IView
{
    /// <summary>
    /// Item slot whose children (icon, lv, Quality, quan, effect, Effect, script, prop) are looked
    /// up by name on every ShowInscriptionData call.
    /// </summary>
    private UnityEngine.Transform mSlot;
    private UILabel name;
    private UILabel part;
    private UISprite mSpLock;
    private UISprite boxcolider;//点击空白处关闭
    private UILabel basePropNameLbl;
    private UILabel basePropValueLbl;

    /// <summary>
    /// Filled in OnStart in the order Prop1 to Prop4, so index i pairs with addPropNameList[i] and
    /// with row i of the secondary property record.
    /// </summary>
    private List<UILabel> addPropValueList = new List<UILabel>();
    private List<UILabel> addPropNameList = new List<UILabel>();
    /// <summary>
    /// Indexes 0 to 2 hold the 2-, 4- and 6-piece bonus lines, and index 3 holds the 8-piece line
    /// taken from minLvSuitNames or maxLvSuitNames.
    /// </summary>
    private List<UILabel> suitPropList = new List<UILabel>();

    private UIButton equipBtn;
    private UIButton strengthBtn;

    private UISprite midFrame;
    private GameObject bottomObj;
    private UISprite outFrame;


    //部位名字
    private string[] boxNames = new string[]{ "None" , "ui_Inscription_021" , "ui_Inscription_022" , "ui_Inscription_023" , "ui_Inscription_024" , "ui_Inscription_025" , "ui_Inscription_026" , "ui_Inscription_027" , "ui_Inscription_028" , "ui_Inscription_029" , "ui_Inscription_030" };

    /// <summary>
    /// Indexed by info.equipType to pick the slot's prop sprite. It is read once, when the panel
    /// object is constructed.
    /// </summary>
    private string[] _equipNames = InscriptionDataManager.GetEquipNamesByJob();
    /// <summary>
    /// Both arrays have five entries indexed by info.suitType, and entry 0 is the text "None". A
    /// suitType outside 0 to 4 throws IndexOutOfRangeException.
    /// </summary>
    private string[] minLvSuitNames = new string[] { "None" , "ui_Inscription_037" , "ui_Inscription_039" , "ui_Inscription_036" , "ui_Inscription_038" };
    private string[] maxLvSuitNames = new string[] { "None" , "ui_Inscription_059" , "ui_Inscription_061" , "ui_Inscription_058" , "ui_Inscription_060" };
    /// <summary>
    /// Stays null until OnShow receives a TipArguInfo. Most display methods check it before doing
    /// anything.
    /// </summary>
    private InscriptionBagInfo info = null;
    /// <summary>
    /// Compared with the bag and box viewport constants to choose the branches in OnShow,
    /// ShowSuitPropData and OnClick. It is also passed as the view id when reading the secondary
    /// property record.
    /// </summary>
    private int containerNum = -1;

    private static readonly int minLv = 0; //铭文强化最低级
    /// <summary>
    /// Holds one row of the "sub_prop_pack_rec" record: column 0 is read as the property pack id
    /// and column 1 as its level.
    /// </summary>
    public class InscriptionRecordData
    {
        public int id = 0;
        public int lv = 0;
    }
    //二级铭文界面使用
    private InscriptionContainerManager inscriptionDataManagerObj = null;//铭文容器数据管理器
    private UISprite mspBack;
    private GameObject mBtnNode;
    private GameObject mSuitNode;
    /// <summary>
    /// When true, the height adapter uses the mTwo_ baseline with no offset, and the box branch of
    /// ShowSuitPropData leaves the suit line colors as they are.
    /// </summary>
    private bool mIsTwoTips = false;

    /// <summary>
    /// Receives the background sprite, button node and suit node in OnStart. Each layout pass calls
    /// SaveInitVal, then InitOffset, then SetAdapter, in that order.
    /// </summary>
    private AdapterInscriptTipHeight mAdapetrHeightClass = new AdapterInscriptTipHeight();
    /// <summary>
    /// Baseline values for a single tip. They are passed to SaveInitVal, and
    /// ShowInscriptionAddPropData then offsets them by the number of secondary properties.
    /// </summary>
    private int mOne_BackH = 449;
    private float mOne_BtnY = -229.02f;
    private float mOne_SuitNode = -46.68f;

    /// <summary>
    /// Baseline values for the two-tip layout, applied with a zero offset.
    /// </summary>
    private int mTwo_BackH = 550;
    private float mTwo_BtnY = -330f;
    private float mTwo_SuitNode = -149.2f;

    /// <summary>
    /// Used to color the suit lines in the box branch, and passed on to the strengthening view.
    /// </summary>
    private int suitNums = 0;//当前的套装数目
    /// <summary>
    /// Checked against 2, 4, 6 and 8 to decide how many suit lines switch to their max-level
    /// values.
    /// </summary>
    private int maxLvSuitNums = 0;//拖动满级铭文时，另自身铭文能力并入一套套装的个数
    private int maxLvNums = 0;
    /// <summary>
    /// Starts at -1. ShowSuitPropData treats -1 as a sentinel: all suit lines turn gray, and bigNum
    /// is 0 when the inscription is at max level.
    /// </summary>
    private int curSameSuitNum = -1;

    /// <summary>
    /// NAME is a static readonly field, so it is initialized before this constructor runs even
    /// though it is declared further down.
    /// </summary>
    public InscriptionTipPanel() : base(NAME)
    {
        isPop = true;
        isSound = false;
        isShowBlackBg = false;
        isBgReceiveEvent = true;
    }

    static readonly string NAME = "InscriptionTipPanel";
    /// <summary>
    /// The level at which the max-level suit texts apply. The box branch of ShowSuitPropData uses
    /// the literal 15 and bagLv compares with 15 as well, so all of these must change together.
    /// </summary>
    private static readonly int maxLv = 15;

    /// <summary>
    /// Passed to ButtonCoolTimerManager.Click. OnClick returns early whenever Click returns false.
    /// </summary>
    private float buttonClickInterval = 0.2f;

    public override void OnStart()
    {
        // Shifts the whole prefab 134 units left of its parent's origin.
        UIprefab.transform.localPosition = new Vector3(-134f, 0, 0);

        mSlot = UIprefab.transform.FindChild("Item");
        name = GetChild<UILabel>("name");
    
        part = GetChild<UILabel>("desc1");
        mSpLock = GetChild<UISprite>("lock");
        boxcolider = GetChild<UISprite>("boxcolider");

        basePropValueLbl = GetChild<UILabel>("PropTable/BasePropLabel/Prop1");
        basePropNameLbl = GetChild<UILabel>("PropTable/BasePropLabel/name");

        // The order of these Add calls fixes the label indexes that ShowInscriptionAddPropData and
        // SetAddPropValueColor rely on.
        UILabel tempLbl = GetChild<UILabel>("PropTable/RandomPropLabel/Prop1");
        addPropValueList.Add(tempLbl);
        tempLbl = GetChild<UILabel>("PropTable/RandomPropLabel/Prop2");
        addPropValueList.Add(tempLbl);
        tempLbl = GetChild<UILabel>("PropTable/RandomPropLabel/Prop3");
        addPropValueList.Add(tempLbl);
        tempLbl = GetChild<UILabel>("PropTable/RandomPropLabel/Prop4");
        addPropValueList.Add(tempLbl);

        tempLbl = GetChild<UILabel>("PropTable/RandomPropLabel/name1");
        addPropNameList.Add(tempLbl);
        tempLbl = GetChild<UILabel>("PropTable/RandomPropLabel/name2");
        addPropNameList.Add(tempLbl);
        tempLbl = GetChild<UILabel>("PropTable/RandomPropLabel/name3");
        addPropNameList.Add(tempLbl);
        tempLbl = GetChild<UILabel>("PropTable/RandomPropLabel/name4");
        addPropNameList.Add(tempLbl);

        // Same pattern for the suit lines: the 2-, 4- and 6-piece lines go to indexes 0 to 2, and
        // the 8-piece line goes to index 3.
        UILabel sutepLbl = GetChild<UILabel>("PropTable/SuitPropLabel/Prop1");
        suitPropList.Add(sutepLbl);
        sutepLbl = GetChild<UILabel>("PropTable/SuitPropLabel/Prop2");
        suitPropList.Add(sutepLbl);
        sutepLbl = GetChild<UILabel>("PropTable/SuitPropLabel/Prop3");
        suitPropList.Add(sutepLbl);
        sutepLbl = GetChild<UILabel>("PropTable/SuitPropLabel/Prop4");
        suitPropList.Add(sutepLbl);

        equipBtn = GetChild<UIButton>("Buttons/Button1");
        strengthBtn = GetChild<UIButton>("Buttons/Button2");

        mspBack = GetChild<UISprite>("UIFrame/bg");
        mBtnNode = GetChild("Buttons");
        mSuitNode = GetChild("PropTable/SuitPropLabel");
        // Hands the three layout nodes to the adapter and gives it the single-tip baseline, so
        // defaults exist before any OnShow.
        mAdapetrHeightClass.InitGameobj(mspBack, mBtnNode, mSuitNode);
        mAdapetrHeightClass.SaveInitVal(mOne_BackH, mOne_BtnY, mOne_SuitNode);
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        // With a null argument the panel keeps the state from its previous show and skips both the
        // subscription and the refresh.
        if (arge == null)
            return;

        // The callback is added on each show and removed in OnHide. Nothing is subscribed when the
        // manager or its delegate is missing.
        inscriptionDataManagerObj = Instance.Get<InscriptionContainerManager>();
        if (inscriptionDataManagerObj != null)
        {
            if (inscriptionDataManagerObj.onViewChangeDelegate != null)
            {
                inscriptionDataManagerObj.onViewChangeDelegate.AppendCalls(on_view_object_property_change);
            }
        }

        // The 'as' cast yields null for any other argument type. In that case the fields keep
        // their earlier values.
        InscriptionTipLittlePanel.TipArguInfo orgObj = arge as InscriptionTipLittlePanel.TipArguInfo;
        if (orgObj != null)
        {
            info = orgObj.mInfo;
            containerNum = orgObj.mcontainerNum;
            suitNums = orgObj.suitNums;
            mIsTwoTips = orgObj.isTwoTips;
            maxLvSuitNums = orgObj.maxLvSuitNums;
            maxLvNums = orgObj.maxLvNums;
            curSameSuitNum = orgObj.curSameSuitNum;
        }

        // Call order matters: ShowInscriptionAddPropData reads the record with containerNum and
        // info.index, and it sets the layout that ShowSuitPropData's lines sit in.
        if (info != null)
        {
            ShowInscriptionData();
            ShowInscriptionMainPropData();
            ShowInscriptionAddPropData();
            ShowSuitPropData();

            if (equipBtn != null)
            {
                UILabel btnLabel = equipBtn.transform.FindChild("Label").GetComponent<UILabel>();
                if (btnLabel != null)
                {
                    // The label text depends on the container: the box and the bag each get their
                    // own string key, and any other container leaves the text unchanged.
                    if (containerNum == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX)
                    {
                        btnLabel.text = TextManager.GetUIString("UI80002");
                    }
                    else if (containerNum == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG)
                    {
                        btnLabel.text = TextManager.GetUIString("ui_Inscription_001");
                    }
                }
            }

            SetLockShow();
        }
    }
    
    /// <summary>
    /// Draws nothing at all when no config entry exists for info.configID.
    /// </summary>
    void ShowInscriptionData()
    {
        if (info != null)
        {
            InscriptionDataVo inscriptionDataVo = InscriptionDataManager.GetInscriptionConfigByID(info.configID);
            if (inscriptionDataVo != null)
            {
                UISprite icon = mSlot.transform.FindChild("icon").GetComponent<UISprite>();
                if (icon != null)
                {
                    icon.gameObject.SetActive(false);
                    icon.spriteName = inscriptionDataVo.Photo;
                }
                UILabel count = mSlot.transform.FindChild("lv").GetComponent<UILabel>();
                if (count != null)
                {
                    // The "+N" badge appears only above level 0. For example, strengthLevel 3
                    // shows "+3", and level 0 hides the badge.
                    if (info.strengthLevel > 0)
                    {
                        count.gameObject.SetActive(true);
                        count.text = "+" + info.strengthLevel.ToString();

                    }
                    else
                    {
                        count.gameObject.SetActive(false);
                    }
                }
                UISprite quality = mSlot.FindChild("Quality").GetComponent<UISprite>();
                if (quality != null)
                {
                    quality.gameObject.SetActive(false);
                    quality.spriteName = "quality" + 1;
                }
                UISprite quan = mSlot.FindChild("quan").GetComponent<UISprite>();
                if (quan != null)
                {
                    quan.gameObject.SetActive(true);
                }

                //套装效果
                Transform effectParent = mSlot.FindChild("effect");
                if (effectParent != null)
                {
                    // Any existing child named by effectNames[suitType] is destroyed immediately.
                    // Then the configured Effect is instantiated under the same parent on the UI
                    // layer, at scale 120.
                    Transform childEffect = effectParent.FindChild( InscriptionDataManager.effectNames[info.suitType] );
                    if (childEffect != null)
                    {
                        DelegateProxy.DestroyObjectImmediate(childEffect.gameObject);
                    }
                    UtilTools.InstantiateUIPanelEffect(effectParent, quan, inscriptionDataVo.Effect, Vector3.one * 120f, Vector3.one, null, LayerMask.NameToLayer("UI"));
                }

                Transform effect = mSlot.FindChild("Effect");
                if (effect != null)
                {
                    // RareMarker comes from the growth pack of mainPropPack and falls back to 0
                    // when there is no pack. Marker 1 shows the Effect node, 0 hides it, and any
                    // other value leaves it as it was.
                    int rareNum = -1;
                    Add_grow_packDataVo data = InscriptionDataManager.GetInscriptionpack(info.mainPropPack);
                    if (data != null)
                    {
                        rareNum = data.RareMarker;
                    }
                    else
                    {
                        rareNum = 0;
                    }
                    if (rareNum == 1)
                    {
                        effect.gameObject.SetActive(true);
                    }
                    else if (rareNum == 0)
                    {
                        effect.gameObject.SetActive(false);
                    }
                }

                UISprite script = mSlot.FindChild("script").GetComponent<UISprite>();
                if (script != null)
                {
                    script.gameObject.SetActive(true);
                    // The New state shows the "xin" sprite at its pixel size. Locked and None hide
                    // the badge. Any other state keeps it active with its previous sprite.
                    if (info.curInsState == (int)itemState.New)
                    {
                        script.spriteName = "xin";
                        script.MakePixelPerfect();
                    }
                    else if (info.curInsState == (int)itemState.Locked)
                    {
                        script.gameObject.SetActive(false);
                    }
                    else if (info.curInsState == (int)itemState.None)
                    {
                        script.gameObject.SetActive(false);
                    }
                }
                UISprite eq = mSlot.FindChild("prop").GetComponent<UISprite>();
                if(eq != null)
                {
                    eq.gameObject.SetActive(true);
    					//贴图
                    eq.spriteName = _equipNames[info.equipType];
                    eq.MakePixelPerfect();
                }
                //设置名字
                if(name != null)
                {
                    // The level is always appended, even at 0. For example, level 0 gives the
                    // localized name, two spaces, then "+0".
                    name.text = TextManager.GetUIString(info.configID) + "  " + "+" + info.strengthLevel;
                }
                //设置部位
                if(part != null)
                {
                    string boxName = TextManager.GetUIString(boxNames[info.equipType]);
                    part.text = string.Format(TextManager.GetUIString("ui_Inscription_020"), boxName);
                }
                // The lock sprite is refreshed here and again at the end of OnShow.
                SetLockShow();
            }
        }
    }
    
    /// <summary>
    /// The base pack is found by mainPropPack, and its growth record names an addition pack. The
    /// label shows base plus addition times strengthLevel. Names containing "Rate" are scaled by
    /// 0.01 and shown as a percent: base 500, addition 20, level 5 gives (500+20*5)*0.01, shown as
    /// "+6%". Other names show the raw sum: base 100, addition 10, level 3 gives "+130".
    /// </summary>
    void ShowInscriptionMainPropData()
    {
        if (info != null)
        {
            string propName = string.Empty;
            float baseValue = 0f;
            float additionalValue = 0f;
            PropPack pack = PropManager.GetInscriptionPropPack(info.mainPropPack.ToString());//通过铭文表要获得的主属性包id获得一条属性包记录（基础属性）
            if (pack != null)
            {
                // propName ends up as the last key of the pack. The value is read only for
                // non-empty keys.
                foreach (string key in pack.Keys)
                {
                    propName = key;
                    if (!string.IsNullOrEmpty(propName))
                    {
                        baseValue = pack.GetPropValue(key);
                    }
                }
            }
            int addPackId = InscriptionDataManager.GetInscriptionpack(info.mainPropPack).AddPack;//通过铭文表要获得的主属性包id获得铭文强化加成包
            PropPack additionPack = PropManager.GetInscriptionPropPack(addPackId.ToString());
            if (additionPack != null)
            {
                foreach (string key in additionPack.Keys)
                {
                    // When the addition pack holds several keys, the value of the last key wins.
                    additionalValue = additionPack.GetPropValue(key);
                }
            }
            // The second operand relies on the implicit bool conversion of UnityEngine.Object.
            if (basePropNameLbl != null && basePropValueLbl)
            {
                if (propName.Contains("Rate"))
                {
                    basePropNameLbl.text = TextManager.GetUIString(propName);
                    basePropValueLbl.text = "+" + (baseValue + (additionalValue * info.strengthLevel)) * 0.01 + "%";

                }
                else
                {
                    basePropNameLbl.text = TextManager.GetUIString(propName);
                    basePropValueLbl.text = "+" + (baseValue + additionalValue * info.strengthLevel);
                }
            }
        }
    }
    
    /// <summary>
    /// Reads the live view object at (containerNum, info.index) and copies each row of its
    /// "sub_prop_pack_rec" record into InscriptionRecordData. Each row's pack id then yields a name
    /// and a value, using the same base plus addition times level rule as the main property, but
    /// with the row's own level.
    /// </summary>
    void ShowInscriptionAddPropData()
    {
        IGameViewObj tmp = Instance.Get<Game>().mGameClient.GetViewObj(containerNum, info.index);
        if (tmp != null)
        {
            List<InscriptionRecordData> recordList = new List<InscriptionRecordData>();
            GameRecord record = tmp.GetGameRecordByName("sub_prop_pack_rec");
            
            int rowMax = record.GetRowCount();
            for (int i = 0; i < rowMax; i++)
            {
                // Inside this loop the local 'info' hides the field of the same name.
                InscriptionRecordData info = new InscriptionRecordData();
                int array_id = 0;
                int array_lv = 0;

                record.GetInt(i, 0, ref array_id);
                record.GetInt(i, 1, ref array_lv);
                info.id = array_id;
                info.lv = array_lv;

                recordList.Add(info);
            }

            //属性工具
            string propName = string.Empty;
            float baseValue = 0f;
            float additionalValue = 0f;
            List<string> propValueAddList = new List<string>();
            List<string> propNameList = new List<string>();
            if (recordList.Count > 0)
            {
                for (int i = 0; i < recordList.Count; i++)
                {

                    int propPackId = recordList[i].id;
                    //基本属性包
                    PropPack basePropPack = PropManager.GetInscriptionPropPack(propPackId.ToString());//通过铭文表要获得的主属性包id获得一条属性包记录（基础属性）
                    if (basePropPack != null)
                    {
                        foreach (string key in basePropPack.Keys)
                        {
                            propName = key;
                            if (!string.IsNullOrEmpty(propName))
                            {
                                baseValue = basePropPack.GetPropValue(key);
                            }
                        }
                    }
                    //追加属性包
                    int addPackId = InscriptionDataManager.GetInscriptionpack(propPackId).AddPack;//通过铭文表要获得的主属性包id获得铭文强化加成包
                    PropPack additionPack = PropManager.GetInscriptionPropPack(addPackId.ToString());
                    // The addition value is read only when the base pack was found.
                    if (additionPack != null && basePropPack != null)
                    {
                        foreach (string key in additionPack.Keys)
                        {
                            additionalValue = additionPack.GetPropValue(key);
                        }
                    }

                    //属性值(百分比属性需要单独拿出来做处理)
                    string targetAddValue = string.Empty;
                    string targetAddName = string.Empty;
                    if (!string.IsNullOrEmpty(propName))
                    {
                        if (propName.Contains("Rate"))
                        {
                            // For example, a Rate property with base 300, addition 50 and row
                            // level 2 gives (300+100)*0.01, shown as "+4%".
                            targetAddValue = "+" + (baseValue + (additionalValue * recordList[i].lv)) * 0.01 + "%";

                            targetAddName = TextManager.GetUIString(propName);
                        }
                        else
                        {
                            targetAddValue = "+" + (baseValue + additionalValue * recordList[i].lv);
                            targetAddName = TextManager.GetUIString(propName);
                        }
                    }
                    // Every row adds one entry, an empty string when no name was found, so both
                    // lists stay aligned with the record rows.
                    propValueAddList.Add(targetAddValue);
                    propNameList.Add(targetAddName);
                }
            }
            
            //属性赋值，隐藏
            if (propValueAddList.Count > 0 && propValueAddList.Count <= addPropValueList.Count)
            {
                for (int i = 0; i < propValueAddList.Count; i++)
                {
                    addPropValueList[i].text = propValueAddList[i];
                    addPropNameList[i].text = propNameList[i];
                }
            }
            SetAddPropValueColor(recordList);

            // Single tip: restore the one-tip baseline, offset it by row count times the height of
            // the first label, then apply. The Count check guards the read of index 0.
            if(!mIsTwoTips)
            {
                if (addPropValueList.Count > 0)
                {
                    mAdapetrHeightClass.SaveInitVal(mOne_BackH, mOne_BtnY, mOne_SuitNode);
                    mAdapetrHeightClass.InitOffset(propValueAddList.Count, addPropValueList[0].height);
                    mAdapetrHeightClass.SetAdapter();
                }
            }
            else
            {
                // Two-tip layout: fixed baseline with a zero offset.
                mAdapetrHeightClass.SaveInitVal(mTwo_BackH, mTwo_BtnY, mTwo_SuitNode);
                mAdapetrHeightClass.InitOffset(0, 0);
                mAdapetrHeightClass.SetAdapter();
            }
            
        }
    }
    /// <summary>
    /// 设置次级属性的颜色
    /// </summary>
    /// <param name="infoList">InscriptionRecordData数据链表</param>
    void SetAddPropValueColor(List<InscriptionRecordData> infoList)
    {
        // Rows whose growth pack has RareMarker equal to NUM.One turn their name and value labels
        // green, provided the row count fits both label lists. Other rows are not recolored here.
        if (infoList != null && infoList.Count > 0)
        {
            for (int i = 0; i < infoList.Count; i++)
            {
                
                int id = infoList[i].id;
                Add_grow_packDataVo data = InscriptionDataManager.GetInscriptionpack(id);
                if (data != null)
                {
                    int rareMarker = data.RareMarker;
                    if (rareMarker.Equals((int)NUM.One))
                    {
                        if(infoList.Count <= addPropValueList.Count && infoList.Count <= addPropNameList.Count)
                        {
                            addPropValueList[i].color = Color.green;
                            addPropNameList[i].color = Color.green;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获得套装属性的标题
    /// </summary>
    /// <param name="suitType">套装类型</param>
    /// <param name="num">件数</param>
    /// <param name="lv">强化等级</param>
    /// <returns>string属性</returns>
    string GetSuitPropName(int suitType, int num, int lv)
    {
        // Returns the first non-empty key of the suit pack chosen by suit type, piece count and
        // level. Returns null when the pack is missing or has only empty keys.
        int id = InscriptionDataManager.GetInscriptionSuitPackID(suitType, num, lv);
        
        PropPack pack = PropManager.GetInscriptionPropPack(id.ToString());
        if (pack != null)
        {
            foreach (string key in pack.Keys)
            {
                string propName = key;
                if (!string.IsNullOrEmpty(propName))
                {
                    return propName;                  
                }
            }
        }
        return null;
    }


    /// <summary>
    /// 获得套装属性的值
    /// </summary>
    /// <param name="suitType">套装类型</param>
    /// <param name="num">件数</param>
    /// <param name="lv">强化等级</param>
    /// <returns>string数值</returns>
    float GetSuitPropValue(int suitType, int num, int lv)
    {
        // Returns the value of the first non-empty key divided by 100, for example 1250 becomes
        // 12.5. Returns 0 when nothing is found.
        int id = InscriptionDataManager.GetInscriptionSuitPackID(suitType, num, lv);
        PropPack pack = PropManager.GetInscriptionPropPack(id.ToString());
        if (pack != null)
        {
            foreach (string key in pack.Keys)
            {
                string propName = key;
                if (!string.IsNullOrEmpty(propName))
                {
                    return pack.GetPropValue(key) / 100f;
                }
            }

        }
        return 0;
    }
    /// <summary>
    /// Both container branches first write the level-0 lines for 2, 4 and 6 pieces plus the 8-piece
    /// name. When a max-level condition holds, they overwrite the first bigMaxLvInt lines with
    /// level-15 values, and index 3 with the max-level 8-piece name when the count reaches 8.
    /// Finally they set the colors.
    /// </summary>
    void ShowSuitPropData()
    {
        //显示背包数据
        string propName = string.Empty;
        float value = 0f;

        int bagLv = -1;

        if (containerNum == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG)
        {
            if (info != null)
            {
                // Two or more counted max-level pieces switch the display to the max-level values.
                if (maxLvSuitNums >= 2)
                {
                    bagLv = 15;
                }
                else
                {
                    bagLv = 0;
                }
            
                string strLv = "+" + 0;
                // Runs for i = 0, 1, 2, giving piece counts 2, 4 and 6 at level 0.
                for (int i = 0; i < suitPropList.Count - 1; i++)
                {
                    propName = GetSuitPropName(info.suitType, (i * 2) + 2, 0);
                    value = GetSuitPropValue(info.suitType, (i * 2) + 2, 0);
                    if (!string.IsNullOrEmpty(propName))
                    {
                        suitPropList[i].text = string.Format(TextManager.GetUIString("ui_Inscription_034"), (i * 2 + 2), strLv) + " " +
                        string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(propName), value);
                    }
                }
                
                string lName = minLvSuitNames[info.suitType];
                if (!string.IsNullOrEmpty(lName))
                {
                    suitPropList[3].text = string.Format(TextManager.GetUIString("ui_Inscription_034"), (8), strLv) + " " + TextManager.GetUIString(lName);
                }

                // With no counted max-level pieces, an inscription that is itself at maxLv still
                // gets the max-level display.
                if (maxLvSuitNums.Equals(0))
                {
                    if (info.strengthLevel.Equals(maxLv))
                    {
                        bagLv = 15;
                    }
                }
                
                if (bagLv.Equals(15))
                {
                    strLv = "+" + maxLv;
                    int bigNum = -1;
                    // Below max level, bigNum depends on whether maxLvNums is even and on
                    // IsMaxLvInBox. For example, maxLvNums 2 with the inscription not in the box
                    // gives 2, so one line. An odd maxLvNums 3 gives bigNum 3, also one line.
                    if (info.strengthLevel < maxLv)
                    {

                        // This local hides the field of the same name. Returning here also skips
                        // the coloring at the end of the method.
                        InscriptionContainerManager inscriptionDataManagerObj = Instance.Get<InscriptionContainerManager>();
                        if (inscriptionDataManagerObj == null)
                            return;

                        if (maxLvNums % 2 == 0)
                        {
                            if (maxLvNums.Equals(2))
                            {
                                if (inscriptionDataManagerObj.IsMaxLvInBox(info))
                                {
                                    bigNum = -1;
                                }
                                else
                                {
                                    bigNum = 2;
                                }
                            }
                            else
                            {
                                if (inscriptionDataManagerObj.IsMaxLvInBox(info))
                                {
                                    bigNum = maxLvSuitNums - 1;
                                }
                                else
                                {
                                    bigNum = maxLvSuitNums;
                                }
                            }
                        }
                        else
                        {
                            bigNum = maxLvNums;
                        }
                    }
                    else
                    {
                        // At max level, bigNum is 0 when curSameSuitNum is -1. Otherwise an even
                        // maxLvNums uses maxLvSuitNums. An odd one uses maxLvSuitNums when the
                        // inscription is in the box, else maxLvNums+2: for example 3 becomes 5,
                        // which gives two lines.
                        if (curSameSuitNum == -1)
                        {
                            bigNum = 0;
                        }
                        else
                        {
                            InscriptionContainerManager inscriptionDataManagerObj = Instance.Get<InscriptionContainerManager>();
                            if (inscriptionDataManagerObj == null)
                                return;

                            if (maxLvNums % 2 == 0)
                            {
                                bigNum = maxLvSuitNums;
                            }
                            else
                            {
                                if (inscriptionDataManagerObj.IsMaxLvInBox(info))
                                {
                                    bigNum = maxLvSuitNums;
                                }
                                else
                                {
                                    bigNum = maxLvNums + 2;
                                }
                            }
                        }
                    }
                    // Thresholds: 8 or more gives 3 lines plus the max-level 8-piece name, 6 or
                    // more gives 3, 4 or more gives 2, 2 or more gives 1. Values 0 and 1 give 1
                    // below max level or 0 at max level, but only when curSameSuitNum is not -1. A
                    // negative bigNum gives 0.
                    int bigMaxLvInt = 0;
                    if (bigNum >= 8)
                    {
                        bigMaxLvInt = 3;
                        string lName1 = maxLvSuitNames[info.suitType];
                        suitPropList[3].text = string.Format(TextManager.GetUIString("ui_Inscription_034"), (8), strLv) + " " + TextManager.GetUIString(lName1);
                    }
                    else if (bigNum >= 6)
                    {
                        bigMaxLvInt = 3;
                    }
                    else if (bigNum >= 4)
                    {
                        bigMaxLvInt = 2;
                    }
                    else if (bigNum >= 2)
                    {
                        bigMaxLvInt = 1;
                    }
                    else if (bigNum >= 0 && curSameSuitNum != -1)
                    {
                        if (info.strengthLevel < maxLv)
                        {
                            bigMaxLvInt = 1;
                        }
                        else
                        {
                            bigMaxLvInt = 0;
                        }
                    }
                    // Overwrites the first bigMaxLvInt lines with maxLv values for 2, 4 and 6
                    // pieces, labelled with "+15".
                    for (int i = 0; i < bigMaxLvInt; i++)
                    {
                        propName = GetSuitPropName(info.suitType, (i * 2) + 2, maxLv);
                        value = GetSuitPropValue(info.suitType, (i * 2) + 2, maxLv);
                        if (!string.IsNullOrEmpty(propName))
                        {
                            suitPropList[i].text = string.Format(TextManager.GetUIString("ui_Inscription_034"), (i * 2 + 2), strLv) + " " +
                            string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(propName), value);

                        }
                    }
                }

                // -1 grays every suit line. Otherwise the manager's GetNextSuitNums(info) decides
                // how many stay white.
                if (curSameSuitNum.Equals(-1))
                {
                    //套装属性的颜色
                    ShowPropColor(0);
                }
                else
                {
                    //套装属性的颜色
                    InscriptionContainerManager inscriptionDataManagerObj = Instance.Get<InscriptionContainerManager>();
                    if (inscriptionDataManagerObj != null)
                    {
                        int suitNum = inscriptionDataManagerObj.GetNextSuitNums(info);
                        ShowPropColor(suitNum);
                    }
                }
            }
        }

        //显示铭文盒数据
        else if (containerNum == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX)
        {
            // The box branch counts max-level lines directly from maxLvSuitNums, without the
            // parity and in-box adjustments of the bag branch.
            if (info != null)
            {
                if (maxLvSuitNums >= 2)
                {
                    bagLv = 15;
                }
                else
                {
                    bagLv = 0;
                }

                string strLv = "+" + 0;
                for (int i = 0; i < suitPropList.Count - 1; i++)
                {
                    propName = GetSuitPropName(info.suitType, (i * 2) + 2, 0);
                    value = GetSuitPropValue(info.suitType, (i * 2) + 2, 0);
                    if (!string.IsNullOrEmpty(propName))
                    {
                        suitPropList[i].text = string.Format(TextManager.GetUIString("ui_Inscription_034"), (i * 2 + 2), strLv) + " " +
                        string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(propName), value);
                    }
                }

                string lName = minLvSuitNames[info.suitType];
                if (!string.IsNullOrEmpty(lName))
                {
                    suitPropList[3].text = string.Format(TextManager.GetUIString("ui_Inscription_034"), 8, strLv) + " " + TextManager.GetUIString(lName);
                }

                if (bagLv.Equals(15))
                {
                    strLv = "+" + maxLv;
                    int bigMaxLvInt = 0;
                    if (maxLvSuitNums >= 8)
                    {
                        bigMaxLvInt = 3;
                        string lName1 = maxLvSuitNames[info.suitType];
                        suitPropList[3].text = string.Format(TextManager.GetUIString("ui_Inscription_034"), 8, strLv) + " " + TextManager.GetUIString(lName1);
                    }
                    else if (maxLvSuitNums >= 6)
                    {
                        bigMaxLvInt = 3;
                    }
                    else if (maxLvSuitNums >= 4)
                    {
                        bigMaxLvInt = 2;
                    }
                    else if (maxLvSuitNums >= 2)
                    {
                        bigMaxLvInt = 1;
                    }
                    
                    for (int i = 0; i < bigMaxLvInt; i++)
                    {
                        propName = GetSuitPropName(info.suitType, (i * 2) + 2, 15);
                        value = GetSuitPropValue(info.suitType, (i * 2) + 2, 15);
                        if (!string.IsNullOrEmpty(propName))
                        {
                            suitPropList[i].text = string.Format(TextManager.GetUIString("ui_Inscription_034"), (i * 2 + 2), strLv) + " " +
                            string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(propName), value);
                        }
                    }
                }

                //套装属性的颜色
                if(!mIsTwoTips)
                {
                    ShowPropColor(suitNums);
                }

            }

        }

    }


    /// <summary>
    /// 显示颜色
    /// </summary>
    /// <param name="fNun"></param>
    void ShowPropColor(int fNun)
    {
        if (fNun >= 8)
        {
            suitPropList[0].color = Color.white;
            suitPropList[1].color = Color.white;
            suitPropList[2].color = Color.white;
            suitPropList[3].color = Color.white;
        }
        else if (fNun >= 6)
        {
            suitPropList[0].color = Color.white;
            suitPropList[1].color = Color.white;
            suitPropList[2].color = Color.white;
            suitPropList[3].color = Color.gray;
        }
        else if (fNun >= 4)
        {
            suitPropList[0].color = Color.white;
            suitPropList[1].color = Color.white;
            suitPropList[2].color = Color.gray;
            suitPropList[3].color = Color.gray;
        }
        else if (fNun >= 2)
        {
            suitPropList[0].color = Color.white;
            suitPropList[1].color = Color.gray;
            suitPropList[2].color = Color.gray;
            suitPropList[3].color = Color.gray;
        }
        else if (fNun >= 0)
        {
            suitPropList[0].color = Color.gray;
            suitPropList[1].color = Color.gray;
            suitPropList[2].color = Color.gray;
            suitPropList[3].color = Color.gray;
        }
    }

    /// <summary>
    /// Returns when any of the three frame fields is null. For num 1 to 5, each step adds 27 to
    /// both frame heights and lowers midFrame by 12, bottomObj by 22 and outFrame by 10. Any other
    /// num does nothing.
    /// </summary>
    void AutoAdaptPostion(int num)
    {
        if (midFrame == null || bottomObj == null || outFrame == null)
        {
            return;
        }
        if (num == (int)InscriptionTipPanel.NUM.One)
        {
            midFrame.height = 42;
            midFrame.transform.localPosition = new Vector3(-116f, 53f);
            bottomObj.transform.localPosition = new Vector3(0f, 88f);
            outFrame.height = 292;
            outFrame.transform.localPosition = new Vector3(0, 40f);
        }
        else if (num == (int)InscriptionTipPanel.NUM.Two)
        {
            midFrame.height = 69;
            midFrame.transform.localPosition = new Vector3(-116f, 41f);
            bottomObj.transform.localPosition = new Vector3(0, 66f);
            outFrame.height = 319;
            outFrame.transform.localPosition = new Vector3(0f, 30f);
        }
        else if (num == (int)InscriptionTipPanel.NUM.Three)
        {
            midFrame.height = 96;
            midFrame.transform.localPosition = new Vector3(-116f, 29f);
            bottomObj.transform.localPosition = new Vector3(0, 44f);
            outFrame.height = 346;
            outFrame.transform.localPosition = new Vector3(0, 20f);

        }
        else if (num == (int)InscriptionTipPanel.NUM.Four)
        {
            midFrame.height = 123;
            midFrame.transform.localPosition = new Vector3(-116f, 17f);
            bottomObj.transform.localPosition = new Vector3(0f, 22f);
            outFrame.height = 373;
            outFrame.transform.localPosition = new Vector3(0f, 10f);
        }
        else if (num == (int)InscriptionTipPanel.NUM.Five)
        {
            midFrame.height = 150;
            midFrame.transform.localPosition = new Vector3(-116f, 5f);
            bottomObj.transform.localPosition = new Vector3(0f, 0f);
            outFrame.height = 400;
            outFrame.transform.localPosition = new Vector3(0f, 0f);

        }
    }

    public override void OnClick(GameObject sender , object param)
    {
        // Clicks that arrive within buttonClickInterval of the previous one on the same sender are
        // ignored.
        if ( !Instance.Get<ButtonCoolTimerManager>().Click( sender , buttonClickInterval ) )
        {
            return;
        }
        if (sender.Equals(equipBtn.gameObject))
        {
            if (info != null)
            {
                if (containerNum == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG)
                {
                    // From the bag the message carries the bag view, the item index, the box view
                    // and the equip type. From the box it carries the box view, the equip type, -1
                    // and 0.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CONTAINER , new object[]{ 5 , InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG , info.index , InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX , info.equipType });

                }
                else if (containerNum == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CONTAINER , new object[]{ 5 , InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX , info.equipType , -1 , 0 });
                }
            }
            // Both tip panels close even when info is null and nothing was sent.
            CloseTipPanel();
        }
        else if (sender.Equals(strengthBtn.gameObject))
        {
            // The strengthening view receives info, containerNum and suitNums in that order. It
            // opens only if it is not already shown.
            object[] arge = new object[3];
            arge[0] = info;
            arge[1] = containerNum;
            arge[2] = suitNums;
            if(!GUIManager.HasView<InscriptionStrengPanel>())
            {
                GUIManager.ShowView<InscriptionStrengPanel>(arge);

            }
            CloseTipPanel();
        }
        else if (sender.Equals(mSpLock.gameObject))
        {
            if (info != null)
            {
                if (info.curInsState == (int)itemState.Locked)
                {
                    // The fourth argument is 2 when the inscription is currently Locked and 1 when
                    // it is None. The New state sends nothing. The panel stays open, and the
                    // sprite updates later through on_view_object_property_change.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, new object[] { (int)COUSTOMINSCRIPTION.cis_locked, containerNum, info.uniqueID, 2 } );
                }
                else if (info.curInsState == (int)itemState.None)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, new object[] { (int)COUSTOMINSCRIPTION.cis_locked, containerNum, info.uniqueID, 1 } );
                }
            }
        }
        else if (sender.Equals(boxcolider.gameObject))
        {
            CloseTipPanel();
        }
    }

    public override void OnHide()
    {
        base.OnHide();

        // Removes the callback added in OnShow so the manager stops notifying a hidden panel.
        InscriptionContainerManager inscriptionDataObj = Instance.Get<InscriptionContainerManager>();
        if (inscriptionDataObj != null)
        {
            if (inscriptionDataObj.onViewChangeDelegate != null)
            {
                inscriptionDataObj.onViewChangeDelegate.RemoveCalls(on_view_object_property_change);
            }
        }
    }

    public override void OnDestroy()
    {
        mSlot = null;
        name = null;
        part = null;
        mSpLock = null;
        basePropNameLbl = null;
        basePropValueLbl = null;
        // The lists are cleared rather than nulled, so they exist again should OnStart refill
        // them.
        addPropValueList.Clear();
        addPropNameList.Clear();
        suitPropList.Clear();
        equipBtn = null;
        strengthBtn = null;
        midFrame = null;
        bottomObj = null;
        outFrame = null;
        base.OnDestroy();
    }

    void SetLockSp(bool fIsLock)
    {
        
        if(mSpLock != null)
        {
            if(fIsLock)
            {
                // The sprite names "locked" and "open" must exist in the atlas of mSpLock.
                mSpLock.spriteName = "locked";
            }
            else
            {
                mSpLock.spriteName = "open";
            }
        }
    }

    void SetLockShow()
    {
        if(mSpLock != null)
        {
            // Expects info to be set. Locked shows the closed sprite, None and New show the open
            // one, and any other state leaves the sprite unchanged.
            if(info.curInsState == (int)itemState.Locked)
            {
                SetLockSp(true);
            }
            else if(info.curInsState == (int)itemState.None || info.curInsState == (int)itemState.New)
            {
                SetLockSp(false);
            }
        }
    }

    void SetLockPropChange(int view_id , int obj_index)
    {
        IGameViewObj tempViewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
        
        // Only a change to the same unique ID as the shown inscription re-reads its lock state
        // into info and redraws the sprite.
        if(InscriptionBagInfo.GetUid(tempViewObj) == info.uniqueID)
        {
            info.GetLockState(tempViewObj);
            SetLockShow();
        }
    }
    /// <summary>
    /// manager触发的事件回调
    /// </summary>
    /// <param name="args"></param>
    public void on_view_object_property_change( params object[] args )
    {
        // args[0] and args[1] must be boxed ints, the view id and the object index. Only the bag
        // and box views are handled, and both take the same path.
        int view_id = (int)args[0];
        int obj_index = (int)args[1];
        if(view_id == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX)
        {
            SetLockPropChange(view_id, obj_index);
        }
        else if(view_id == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG)
        {
            SetLockPropChange(view_id, obj_index);
        }
        
        
    }
    private void CloseTipPanel()
    {
        // Closes this panel and the small tip panel together, each only if it is currently
        // present.
        if(GUIManager.HasView<InscriptionTipPanel>())
        {
            GUIManager.DestroyView<InscriptionTipPanel>();
        }
        if(GUIManager.HasView<InscriptionTipLittlePanel>())
        {
            GUIManager.DestroyView<InscriptionTipLittlePanel>();
        }
    }

    /// <summary>
    /// SetAddPropValueColor and AutoAdaptPostion compare against these values after casting them to
    /// int.
    /// </summary>
    private enum NUM
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
    }

    /// <summary>
    /// Compared with info.curInsState after casting to int: New is 0, Locked is 1, None is 2.
    /// </summary>
    private enum itemState
    {
        New = 0,
        Locked = 1,
        None = 2,
    }
}
