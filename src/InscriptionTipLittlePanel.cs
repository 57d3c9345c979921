/*
 * Shows a small popup tip for one inscription item. OnStart caches the prefab's labels, sprites
 * and buttons. OnShow copies a TipArguInfo into fields, subscribes to the container manager's
 * view-change callback, and fills the item slot, base property, random properties and suit
 * properties in that order. It then sets the lock sprite and buttons according to whether
 * InscriptionStrengPanel is open. The random-property row count and the one-or-two-tip mode drive
 * AdapterInscriptTipHeight to size the background and place the button and suit nodes. Clicks send
 * custom commands or open the strengthen panel, and property-change callbacks refresh the lock
 * state until OnHide unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenvaLor.Interface;
using UnityEngine;

public class InscriptionTipLittlePanel : IView
{
    /// <summary>
    /// Argument bag handed to OnShow; of its fields, OnShow copies mInfo, mcontainerNum, suitNums,
    /// isTwoTips and maxLvSuitNums into the panel.
    /// </summary>
    public class TipArguInfo
    {
        public InscriptionBagInfo mInfo;
        public int mcontainerNum;
        public int suitNums;
        public int maxLvSuitNums;
        public int maxLvNums;
        public bool isTwoTips;
        public int curSameSuitNum;
    }

    /// <summary>
    /// The three label lists are filled in OnStart in Prop1..Prop4 and name1..name4 order, so index
    /// i of addPropValueList and addPropNameList belong to the same random-property row; each list
    /// holds four labels.
    /// </summary>
    private List<UILabel> addPropValueList = new List<UILabel>();
    private List<UILabel> addPropNameList = new List<UILabel>();
    private List<UILabel> suitPropList = new List<UILabel>();

    /// <summary>
    /// Indexed by info.equipType to get the text key shown in the part label; index 0 is a
    /// placeholder entry.
    /// </summary>
    private string[] boxNames = new string[]{"None", "ui_Inscription_021", "ui_Inscription_022", "ui_Inscription_023", "ui_Inscription_024", "ui_Inscription_025", "ui_Inscription_026",
        "ui_Inscription_027", "ui_Inscription_028", "ui_Inscription_029", "ui_Inscription_030"};

    /// <summary>
    /// Sprite names indexed by info.equipType for the slot's prop icon.
    /// </summary>
    private string[] _equipNames = InscriptionDataManager.GetEquipNamesByJob();
    /// <summary>
    /// Indexed by info.suitType to get the text key of the 8-piece suit line at level 0; index 0 is
    /// a placeholder entry.
    /// </summary>
    private string[] minLvSuitNames = new string[] { "None", "ui_Inscription_037", "ui_Inscription_039", "ui_Inscription_036", "ui_Inscription_038"};

    /// <summary>
    /// Indexed by info.suitType to get the text key of the 8-piece suit line at maxLv, used once at
    /// least eight max-level pieces are counted.
    /// </summary>
    private string[] maxLvSuitNames = new string[] { "None", "ui_Inscription_059", "ui_Inscription_061", "ui_Inscription_058", "ui_Inscription_060" };

    private UIButton equipBtn;
    private UIButton strengthBtn;
    private Transform mSlot;
    private UILabel name;
    private UILabel part;
    private UISprite mSpLock;
    private UILabel basePropNameLbl;
    private UILabel basePropValueLbl;
    private InscriptionBagInfo info;
    private int containerNum;

    /// <summary>
    /// Suit level used for items shown from the bag container.
    /// </summary>
    private static readonly int minLv = 0;
    private static readonly string NAME = "InscriptionTipLittlePanel";
    private int suitNums;
    private int maxLvSuitNums;

    /// <summary>
    /// Looked up in OnShow to append the change callback; OnHide fetches the manager again rather
    /// than using this field.
    /// </summary>
    private InscriptionContainerManager inscriptionDataManagerObj;

    /// <summary>
    /// Cooldown in seconds passed to ButtonCoolTimerManager.Click; a second click inside this
    /// window is ignored.
    /// </summary>
    private float buttonClickInterval = 0.2f; 

    private UISprite mspBack;
    private GameObject mBtnNode;
    private GameObject mSuitNode;
    /// <summary>
    /// Receives the background, button and suit nodes in OnStart and its starting values and
    /// offsets in ShowInscriptionAddPropData.
    /// </summary>
    private AdapterInscriptTipHeight mAdapetrHeightClass = new AdapterInscriptTipHeight();

    // 初始数值
    private int mOne_BackH = 449;
    /// <summary>
    /// With mOne_BackH, the button node Y and suit node Y used as the starting layout for the
    /// single-tip mode.
    /// </summary>
    private float mOne_BtnY = -229.02f;
    private float mOne_SuitNode = -46.68f;

    // 初始数值
    private int mTwo_BackH = 550;
    /// <summary>
    /// With mTwo_BackH, the button node Y and suit node Y used as the fixed layout for the two-tip
    /// mode.
    /// </summary>
    private float mTwo_BtnY = -330f;
    private float mTwo_SuitNode = -149.2f;

    // 减去的高度
    private int mSubBackY = 50;

    /// <summary>
    /// Suit level used for the max-level suit lines, also shown as the "+15" in their text.
    /// </summary>
    private static readonly int maxLv = 15;
    /// <summary>
    /// Chooses the two-tip layout and, in the box container, allows max-level suit lines to replace
    /// the level 0 ones.
    /// </summary>
    private bool mIsTwoTips;

    /// <summary>
    /// Registers the view under NAME and sets the base flags: popup, no sound, no black background,
    /// background not receiving events.
    /// </summary>
    public InscriptionTipLittlePanel() : base(NAME)
    {
        isPop = true;
        isSound = false;
        isShowBlackBg = false;
        isBgReceiveEvent = false;
    }

    /// <summary>
    /// Compared against info.curInsState; New shows the new marker, Locked shows the locked sprite,
    /// and New or None show the open sprite.
    /// </summary>
    enum itemState
    {
        New = 0,
        Locked = 1,
        None = 2,
    }

    /// <summary>
    /// All child lookups happen here, before OnShow, because the display methods index the label
    /// lists by position and expect four entries in each.
    /// </summary>
    public override void OnStart()
    {
        // Shifts the whole prefab 460 units left, away from its default position.
        UIprefab.transform.localPosition = new Vector3(-460f, 0f, 0f); // 特殊处理
        mSlot = UIprefab.transform.FindChild("Item");
        name = GetChild<UILabel>("name");
        part = GetChild<UILabel>("desc1");
        mSpLock = GetChild<UISprite>("lock");
        basePropValueLbl = GetChild<UILabel>("PropTable/BasePropLabel/Prop1");
        basePropNameLbl = GetChild<UILabel>("PropTable/BasePropLabel/name");

        UILabel tmpUI = GetChild<UILabel>("PropTable/RandomPropLabel/Prop1");
        addPropValueList.Add(tmpUI);
        tmpUI = GetChild<UILabel>("PropTable/RandomPropLabel/Prop2");
        addPropValueList.Add(tmpUI);
        tmpUI = GetChild<UILabel>("PropTable/RandomPropLabel/Prop3");
        addPropValueList.Add(tmpUI);
        tmpUI = GetChild<UILabel>("PropTable/RandomPropLabel/Prop4");
        addPropValueList.Add(tmpUI);
        tmpUI = GetChild<UILabel>("PropTable/RandomPropLabel/name1");
        addPropNameList.Add(tmpUI);
        tmpUI = GetChild<UILabel>("PropTable/RandomPropLabel/name2");
        addPropNameList.Add(tmpUI);
        tmpUI = GetChild<UILabel>("PropTable/RandomPropLabel/name3");
        addPropNameList.Add(tmpUI);
        tmpUI = GetChild<UILabel>("PropTable/RandomPropLabel/name4");
        addPropNameList.Add(tmpUI);

        UILabel tmpUI2 = GetChild<UILabel>("PropTable/SuitPropLabel/Prop1");
        suitPropList.Add(tmpUI2);
        tmpUI2 = GetChild<UILabel>("PropTable/SuitPropLabel/Prop2");
        suitPropList.Add(tmpUI2);
        tmpUI2 = GetChild<UILabel>("PropTable/SuitPropLabel/Prop3");
        suitPropList.Add(tmpUI2);
        tmpUI2 = GetChild<UILabel>("PropTable/SuitPropLabel/Prop4");
        suitPropList.Add(tmpUI2);

        equipBtn = GetChild<UIButton>("Buttons/Button1");
        strengthBtn = GetChild<UIButton>("Buttons/Button2");

        // 自适应背景板的高度
        mspBack = GetChild<UISprite>("UIFrame/bg");
        mBtnNode = GetChild("Buttons");
        mSuitNode = GetChild("PropTable/SuitPropLabel");
        // The adapter gets the single-tip starting values here as a default;
        // ShowInscriptionAddPropData sets them again for the mode in use.
        mAdapetrHeightClass.InitGameobj(mspBack, mBtnNode, mSuitNode);
        mAdapetrHeightClass.SaveInitVal(mOne_BackH, mOne_BtnY, mOne_SuitNode);
    }

    /// <summary>
    /// A null argument returns right after the base call; an argument that is not a TipArguInfo
    /// leaves the fields from a previous show in place, and nothing is drawn while info is null.
    /// </summary>
    public override void OnShow(object arge)
    {
        base.OnShow(arge);

        if (arge == null)
            return;

        TipArguInfo arg = arge as TipArguInfo;
        if (arg != null) 
        {
            info = arg.mInfo;
            containerNum = arg.mcontainerNum;
            suitNums = arg.suitNums;
            mIsTwoTips = arg.isTwoTips;
            maxLvSuitNums = arg.maxLvSuitNums;
        }

        if (info != null)
        {
            // The callback appended here is removed in OnHide, so each show is paired with one
            // hide.
            inscriptionDataManagerObj = Instance.Get<InscriptionContainerManager>();
            if (inscriptionDataManagerObj != null)
            {
                if (inscriptionDataManagerObj.onViewChangeDelegate != null)
                {
                    inscriptionDataManagerObj.onViewChangeDelegate.AppendCalls(new UserDelegate.OnCallBack(on_view_object_property_change));
                }
            }

            // ShowInscriptionAddPropData needs containerNum and info.index set above, and it also
            // applies the height layout, so it runs before the suit lines are drawn.
            ShowInscriptionData();
            ShowInscriptionMainPropData();
            ShowInscriptionAddPropData();
            ShowSuitPropData();

            if (equipBtn != null)
            {
                UILabel label = equipBtn.transform.FindChild("Label").GetComponent<UILabel>();
                if (label != null)
                {
                    // Containers 24 and 25 select different button texts; any other containerNum
                    // keeps the label text set in the prefab.
                    switch (containerNum)
                    {
                        case 24: label.text = TextManager.GetUIString("UI80002"); break;
                        case 25: label.text = TextManager.GetUIString("ui_Inscription_001"); break;
                        default:
                            break;
                    }
                }
            }


            // With the strengthen panel open the lock sprite is forced to "open" and both buttons
            // are hidden, overriding the SetLockShow call made inside ShowInscriptionData.
            if (GUIManager.HasView<InscriptionStrengPanel>())
            {
                if (mSpLock != null)
                {
                    SetLockSp(false);
                }

                // 隐藏按钮
                SetBtnAct(false);
            }
            else
            {
                SetLockShow();
                SetBtnAct(true);
            }
        }
    }

    /// <summary>
    /// Resolves a suit pack id from suit type, piece count and level, and returns the first
    /// non-empty key of that pack; returns null when there is no pack or no such key.
    /// </summary>
    private string GetSuitPropName(int suitType, int num, int lv)
    {
        int packNum = InscriptionDataManager.GetInscriptionSuitPackID(suitType, num, lv);
        PropPack pack = PropManager.GetInscriptionPropPack(packNum.ToString());
        if (pack != null)
        {
            foreach (string key in pack.Keys)
            {
                string name = key;
                if (!string.IsNullOrEmpty(name))
                {
                    return name;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same lookup as GetSuitPropName and returns the first non-empty key's value divided
    /// by 100, for example 250 becomes 2.5; returns 0 when there is no pack or no such key.
    /// </summary>
    private float GetSuitPropValue(int suitType, int num, int lv)
    {
        int packNum = InscriptionDataManager.GetInscriptionSuitPackID(suitType, num, lv);
        PropPack pack = PropManager.GetInscriptionPropPack(packNum.ToString());
        if (pack != null)
        {
            foreach (string key in pack.Keys)
            {
                string name = key;
                if (!string.IsNullOrEmpty(name))
                {
                    return pack.GetPropValue((name)) / 100.0f;
                }
            }
        }
        return 0.0f;
    }

    /// <summary>
    /// Fills the item slot from the config found by info.configID; if no config is found, nothing
    /// in the slot or the labels changes.
    /// </summary>
    private void ShowInscriptionData()
    {
        if (info != null)
        {
            InscriptionDataVo dataVo = InscriptionDataManager.GetInscriptionConfigByID(info.configID);
            if (dataVo != null)
            {
                UISprite icon = mSlot.FindChild("icon").GetComponent<UISprite>();
                if (icon != null)
                {
                    // The icon sprite name is set while the icon object stays hidden.
                    icon.gameObject.SetActive(false);
                    icon.spriteName = dataVo.Photo;
                }

                UILabel strLvlabel = mSlot.FindChild("lv").GetComponent<UILabel>();
                if (strLvlabel != null)
                {
                    // The "+N" badge appears only for a strength level above zero; at level 0 it
                    // is hidden.
                    if (info.strengthLevel > 0)
                    {
                        strLvlabel.gameObject.SetActive(true);
                        strLvlabel.text = UtilTools.StringBuilder("+", info.strengthLevel);
                    }
                    else
                    {
                        strLvlabel.gameObject.SetActive(false);
                    }
                }

                UISprite quality = mSlot.FindChild("Quality").GetComponent<UISprite>();
                if (quality != null)
                {
                        // The quality frame is hidden, though its sprite is still set to
                        // "quality1".
                        quality.gameObject.SetActive(false);
                        quality.spriteName = UtilTools.StringBuilder("quality", 1);
                }
                UISprite quan = mSlot.FindChild("quan").GetComponent<UISprite>();
                if (quan != null)
                {
                    quan.gameObject.SetActive(true);
                }

                Transform effctParent = mSlot.FindChild("effect");
                if (effctParent != null)
                {
                    // A child named from effectNames by info.suitType is destroyed at once before
                    // dataVo.Effect is spawned under the same parent.
                    Transform tran = effctParent.FindChild(InscriptionDataManager.effectNames[info.suitType]);
                    if (tran != null)
                    {
                        DelegateProxy.DestroyObjectImmediate(tran.gameObject);
                    }

                    UtilTools.InstantiateUIPanelEffect(effctParent, quan, dataVo.Effect, new Vector3(120f, 120f, 120f), new Vector3(1f, 1f, 1f), null, LayerMask.NameToLayer("UI"), 1,1,true);
                }

                Transform effectTran = mSlot.FindChild("Effect");
                if (effectTran != null)
                {
                    // RareMarker 1 shows the Effect node and 0 hides it; a missing grow pack
                    // counts as 0, and any other marker value leaves the node as it was.
                    int rareMarker = -1;
                    Add_grow_packDataVo vo = InscriptionDataManager.GetInscriptionpack(info.mainPropPack);
                    if (vo != null)
                    {
                        rareMarker = vo.RareMarker;
                    }
                    else
                    {
                        rareMarker = 0;
                    }
                    if (rareMarker == 1)
                        effectTran.gameObject.SetActive(true);
                    else if (rareMarker == 0)
                        effectTran.gameObject.SetActive(false);
                }

                UISprite script = mSlot.FindChild("script").GetComponent<UISprite>();
                if (script != null)
                {
                    script.gameObject.SetActive(true);
                    // New shows the "xin" sprite at its pixel size; Locked and None hide the
                    // marker; any other state leaves it active with its previous sprite.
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

                UISprite prop = mSlot.FindChild("prop").GetComponent<UISprite>();
                if (prop != null)
                {
                    prop.gameObject.SetActive(true);
                    prop.spriteName = _equipNames[info.equipType];
                    prop.MakePixelPerfect();
                }

                if (name != null)
                {
                    // The strength suffix is always appended, so level 0 reads as "+0" here even
                    // though the badge is hidden.
                    name.text = UtilTools.StringBuilder(TextManager.GetUIString(info.configID), "  ", "+", info.strengthLevel);
                }

                if (part != null)
                {
                    string partName = TextManager.GetUIString(boxNames[info.equipType]);
                    // The part name from boxNames is inserted into the ui_Inscription_020 format
                    // string.
                    part.text = string.Format(TextManager.GetUIString("ui_Inscription_020"), partName);
                }

                SetLockShow();
            }
        }
    }

    /// <summary>
    /// The base value comes from the main pack's last non-empty key, and the per-level growth comes
    /// from the last key of the grow pack's AddPack. The shown value is value + addvalue ×
    /// strengthLevel.
    /// </summary>
    private void ShowInscriptionMainPropData()
    {
        if (info != null)
        {
            string name = string.Empty;
            float value = 0;
            float addvalue = 0;
            PropPack pack = PropManager.GetInscriptionPropPack(info.mainPropPack.ToString());
            if (pack != null)
            {
                foreach (string key in pack.Keys)
                {
                    name = key;
                    if (!string.IsNullOrEmpty(name))
                    {
                        value = pack.GetPropValue(key);
                    }
                }
            }

            int addPackNum = InscriptionDataManager.GetInscriptionpack(info.mainPropPack).AddPack;
            PropPack addPack = PropManager.GetInscriptionPropPack(addPackNum.ToString());
            if (addPack != null)
            {
                foreach (string key in addPack.Keys)
                {
                    addvalue = addPack.GetPropValue(key);
                }
            }   

            // basePropValueLbl is tested through Unity's Object-to-bool conversion, which is also
            // false for a destroyed component.
            if (basePropNameLbl != null && basePropValueLbl)
            {
                // Names containing "Rate" are scaled by 0.01 and get a percent sign: value 500,
                // growth 20 and level 5 give 600, shown as "+6%". Other names show the raw sum:
                // 100, 10 and 3 give "+130".
                if (name.Contains("Rate"))
                {
                    basePropNameLbl.text = TextManager.GetUIString(name);
                    basePropValueLbl.text = UtilTools.StringBuilder("+", ((value + addvalue * info.strengthLevel) * 0.01), "%");
                }
                else
                {
                    basePropNameLbl.text = TextManager.GetUIString(name);
                    basePropValueLbl.text = UtilTools.StringBuilder("+", (value + addvalue * info.strengthLevel));
                }
            }
        }
    }

    /// <summary>
    /// Reads the "sub_prop_pack_rec" record of the view object at containerNum and info.index, with
    /// column 0 as pack id and column 1 as level. Each row is turned into a value text and a name
    /// text using the same formula as the main property.
    /// </summary>
    private void ShowInscriptionAddPropData()
    {
        IGameViewObj obj = Instance.Get<Game>().mGameClient.GetViewObj(containerNum, info.index);
        if (obj != null)
        {
            List<InscriptionRecordData> infoList = new List<InscriptionRecordData>();
            ZenvaLor.GameRecord subProp = obj.GetGameRecordByName("sub_prop_pack_rec");
            int rowCount = subProp.GetRowCount();
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                InscriptionRecordData data = new InscriptionRecordData();
                int propId = 0;
                int propLevel = 0;
                subProp.GetInt(rowIndex, 0, ref propId);
                subProp.GetInt(rowIndex, 1, ref propLevel);
                data.id = propId;
                data.lv = propLevel;
                infoList.Add(data);
            }

            string name = string.Empty;
            float value = 0;
            float addvalue = 0;
            List<string> strList = new List<string>();
            List<string> nameList = new List<string>();
            if (infoList.Count > 0)
            {
                for (int i = 0; i < infoList.Count; i++)
                {
                    int key = infoList[i].id;
                    PropPack pack = PropManager.GetInscriptionPropPack(key.ToString());
                    if (pack != null)
                    {
                        foreach (string packkey in pack.Keys)
                        {
                            name = packkey;
                            if (!string.IsNullOrEmpty(name))
                            {
                                value = pack.GetPropValue(packkey);
                            }
                        }
                    }
                    int addPackNum = InscriptionDataManager.GetInscriptionpack(key).AddPack;
                    PropPack addPack = PropManager.GetInscriptionPropPack(addPackNum.ToString());
                    if (addPack != null && pack != null)
                    {
                        foreach (string addpackkey in addPack.Keys)
                        {
                            addvalue = addPack.GetPropValue(addpackkey);
                        }
                    }

                    string valueStr = string.Empty;
                    string nameStr = string.Empty;
                    if (!string.IsNullOrEmpty(name))
                    {
                        if (name.Contains("Rate"))
                        {
                            // For example, a rate pack with value 300, growth 50 and row level 2
                            // shows "+4%".
                            valueStr = UtilTools.StringBuilder("+", ((value + addvalue * infoList[i].lv) * 0.01), "%");
                            nameStr = TextManager.GetUIString(name);
                        }
                        else
                        {
                            valueStr = UtilTools.StringBuilder("+", (value + addvalue * infoList[i].lv));
                            nameStr = TextManager.GetUIString(name);
                        }
                    }
                    strList.Add(valueStr);
                    nameList.Add(nameStr);
                }
            }

            // Labels are written only when there are one to four rows; with more rows than labels,
            // none of them are changed. Labels past the row count keep their earlier text.
            if (strList.Count > 0 && strList.Count <= addPropValueList.Count)
            {
                for (int j = 0; j < strList.Count; j++)
                {
                    addPropValueList[j].text = strList[j];
                    addPropNameList[j].text = nameList[j];
                }
            }

            SetAddPropValueColor(infoList);

            // The single-tip mode starts from the one-tip values and offsets them by the row count
            // times the first label's height. With the strengthen panel open, mSubBackY (50) is
            // taken off for the hidden buttons. The two-tip mode uses its fixed values with no
            // offset.
            if (!mIsTwoTips)
            {
                if (addPropValueList.Count > 0)
                {
                    mAdapetrHeightClass.SaveInitVal(mOne_BackH, mOne_BtnY, mOne_SuitNode);
                    mAdapetrHeightClass.InitOffset(strList.Count, addPropValueList[0].height);
                    mAdapetrHeightClass.SetAdapter();
                    if (GUIManager.HasView<InscriptionStrengPanel>())
                    {
                        mAdapetrHeightClass.SubBtnHeight(mSubBackY);
                    }
                }
            }
            else
            {
                mAdapetrHeightClass.SaveInitVal(mTwo_BackH, mTwo_BtnY, mTwo_SuitNode);
                mAdapetrHeightClass.InitOffset(0, 0);
                mAdapetrHeightClass.SetAdapter();
            }
        }
    }

    /// <summary>
    /// 修改随机属性的颜色
    /// </summary>
    /// <param name="infoList"></param>
    private void SetAddPropValueColor(List<InscriptionRecordData> infoList)
    {
        // Only rows whose grow pack has RareMarker 1 are turned green; other rows keep their
        // current colour. Colouring happens only when the row count fits both label lists.
        if (infoList != null && infoList.Count > 0)
        {
            for (int i = 0; i < infoList.Count; i++)
            {
                int key = infoList[i].id;
                Add_grow_packDataVo vo = InscriptionDataManager.GetInscriptionpack(key);
                if (vo != null)
                {
                    int markerValue = vo.RareMarker;
                    if (markerValue.Equals(1))
                    {
                        if (infoList.Count <= addPropValueList.Count
                            && infoList.Count <= addPropNameList.Count)
                        {
                            addPropValueList[i].color = Color.green;
                            addPropNameList[i].color = Color.green;
                        }
                    }
                }
            }
        }
    }

    private void ShowSuitPropData()
    {
        // 套装属性   
        string name = string.Empty;
        float value = 0;
        // Stays -1 in the box container unless two-tip mode sets it, so the max-level block below
        // is skipped.
        int lv = -1;

        if (containerNum == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX)
        {
            if (info != null)
            {
                if (mIsTwoTips)
                {
                    // Two-tip mode uses the max-level data only when at least two max-level pieces
                    // are counted; otherwise lv becomes 0.
                    if (maxLvSuitNums >= 2)
                    {
                        lv = maxLv;
                    }
                    else
                    {
                        lv = 0;
                    }
                }

                string suitLvStr = UtilTools.StringBuilder("+", "0");
                // Loops over the first three lines, with i = 0, 1, 2 giving piece counts 2, 4 and
                // 6 at level 0, all shown with "+0".
                for (int i = 0; i < suitPropList.Count - 1; i++)
                {
                    name = GetSuitPropName(info.suitType, i * 2 + 2, 0);
                    value = GetSuitPropValue(info.suitType, i * 2 + 2, 0);
                    if (!string.IsNullOrEmpty(name))
                    {
                        suitPropList[i].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), i * 2 + 2, suitLvStr),
                                                               " ",
                                                               string.Format(TextManager.GetUIString("ui_Inscription_035"),
                                                                             TextManager.GetUIString(name),
                                                                             value));
                    }
                }
                // The 8-piece line shows a text key instead of a property value.
                string lockSuitName = minLvSuitNames[info.suitType];
                if (!string.IsNullOrEmpty(lockSuitName))
                {
                    suitPropList[3].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 8, suitLvStr),
                                                                   " ",
                                                                   TextManager.GetUIString(lockSuitName));
                }

                if (lv.Equals(maxLv))
                {
                    suitLvStr = UtilTools.StringBuilder("+", maxLv);
                    int showNum = 0;
                    // showNum is the number of leading lines rewritten with max-level data: 8 or
                    // more pieces give 3 and also replace the 8-piece text, 6 or 7 give 3, 4 or 5
                    // give 2, and 2 or 3 give 1. For example, maxLvSuitNums 5 rewrites the 2-piece
                    // and 4-piece lines with "+15" and leaves the 6-piece line at "+0".
                    if (maxLvSuitNums >= 8)
                    {
                        showNum = 3;

                        string specSuitName = maxLvSuitNames[info.suitType];
                        suitPropList[3].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 8, suitLvStr),
                                                                       " ",
                                                                       TextManager.GetUIString(specSuitName));
                    }
                    else if (maxLvSuitNums >= 6)
                    {
                        showNum = 3;
                    }
                    else if (maxLvSuitNums >= 4)
                    {
                        showNum = 2;
                    }
                    else if (maxLvSuitNums >= 2)
                    {
                        showNum = 1;
                    }

                    for (int i = 0; i < showNum; i++)
                    {
                        name = GetSuitPropName(info.suitType, i * 2 + 2, maxLv);
                        value = GetSuitPropValue(info.suitType, i * 2 + 2, maxLv);
                        if (!string.IsNullOrEmpty(name))
                        {
                            suitPropList[i].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), i * 2 + 2, suitLvStr),
                                                                   " ",
                                                                   string.Format(TextManager.GetUIString("ui_Inscription_035"),
                                                                                 TextManager.GetUIString(name),
                                                                                 value));
                        }
                    }
                }

                // Lines for reached piece counts turn white and the rest grey. Only suitNums 0, 2,
                // 4, 6 and 8 are handled; any other value, such as 3, leaves the colours
                // unchanged.
                if (suitNums.Equals(0))
                {
                    suitPropList[0].color = Color.gray;
                    suitPropList[1].color = Color.gray;
                    suitPropList[2].color = Color.gray;
                    suitPropList[3].color = Color.gray;
                }
                else if (suitNums.Equals(2))
                {
                    suitPropList[0].color = Color.white;
                    suitPropList[1].color = Color.gray;
                    suitPropList[2].color = Color.gray;
                    suitPropList[3].color = Color.gray;
                }
                else if (suitNums.Equals(4))
                {
                    suitPropList[0].color = Color.white;
                    suitPropList[1].color = Color.white;
                    suitPropList[2].color = Color.gray;
                    suitPropList[3].color = Color.gray;
                }
                else if (suitNums.Equals(6))
                {
                    suitPropList[0].color = Color.white;
                    suitPropList[1].color = Color.white;
                    suitPropList[2].color = Color.white;
                    suitPropList[3].color = Color.gray;
                }
                else if (suitNums.Equals(8))
                {
                    suitPropList[0].color = Color.white;
                    suitPropList[1].color = Color.white;
                    suitPropList[2].color = Color.white;
                    suitPropList[3].color = Color.white;
                }
            }
        }
        else if (containerNum == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG)
        {
            if (info != null)
            {
                // Bag items always show level 0 suit data with every line greyed out.
                lv = minLv;
                string suitLvStr = UtilTools.StringBuilder("+", lv);
                for (int i = 0; i < suitPropList.Count - 1; i++)
                {
                    name = GetSuitPropName(info.suitType, i * 2 + 2, lv);
                    value = GetSuitPropValue(info.suitType, i * 2 + 2, lv);
                    if (!string.IsNullOrEmpty(name))
                    {
                        suitPropList[i].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), i * 2 + 2, suitLvStr),
                                                               " ",
                                                               string.Format(TextManager.GetUIString("ui_Inscription_035"),
                                                                             TextManager.GetUIString(name),
                                                                             value));

                        suitPropList[i].color = Color.gray;
                    }
                }

                string suitName = string.Empty;
                if (lv.Equals(maxLv))
                {
                    suitName = maxLvSuitNames[info.suitType];
                }
                else if (lv.Equals(minLv))
                {
                    suitName = minLvSuitNames[info.suitType];
                }

                // Because lv is set to minLv above, suitName comes from minLvSuitNames.
                if (suitName != null)
                {
                    suitPropList[3].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 8, suitLvStr),
                                                                   " ",
                                                                   TextManager.GetUIString(suitName));
                    suitPropList[3].color = Color.gray;
                }
            }
        }
    }

    /// <summary>
    /// Nothing happens while info is null or while the cooldown rejects the click; the cooldown is
    /// checked before the sender is identified.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (info != null)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(sender, buttonClickInterval))
                return;

            if (sender.Equals(equipBtn.gameObject))
            {
                if (info != null)
                {
                    // Both branches send sub-command 5 on the container header. From the bag it
                    // passes the bag index and the box slot equal to equipType; from the box it
                    // passes the box slot followed by -1 and 0.
                    if (containerNum == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG)
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CONTAINER,
                                       5,
                                       InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG,
                                       info.index,
                                       InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX,
                                       info.equipType);
                    }
                    else if (containerNum == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX)
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CONTAINER,
                                       5,
                                       InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX,
                                       info.equipType,
                                       -1,
                                       0);
                    }
                }

                // Both tip panel types are destroyed after the command is sent, without waiting
                // for a reply.
                CloseTipPanel();
            }
            else if (sender.Equals(strengthBtn.gameObject))
            {
                // The strengthen panel receives the info, container number and suit count as an
                // object array, and it is opened only if it is not already shown.
                object[] args = new object[3] { info, containerNum, suitNums };
                if (!GUIManager.HasView<InscriptionStrengPanel>())
                {
                    GUIManager.ShowView<InscriptionStrengPanel>(args);
                }

                CloseTipPanel();
            }
            else if (sender.Equals(mSpLock.gameObject))
            {
                if (info == null)
                    return;

                // Locked items send 2 as the last argument and New or None items send 1; any other
                // state sends nothing. The tip stays open, and its sprite updates through
                // on_view_object_property_change.
                if (info.curInsState == (int)itemState.Locked)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, 1, containerNum, info.uniqueID, 2);
                }
                else if (info.curInsState == (int)itemState.New || info.curInsState == (int)itemState.None)
                {
                    // With the strengthen panel open, container 25 is sent instead of
                    // containerNum.
                    if (GUIManager.HasView<InscriptionStrengPanel>())
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, 1, 25, info.uniqueID, 1);
                    }
                    else
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, 1, containerNum, info.uniqueID, 1);
                    }
                }
            }
        } 
    }


    /// <summary>
    /// Removes the callback that OnShow appended.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();

        InscriptionContainerManager manager = Instance.Get<InscriptionContainerManager>();
        if (manager != null)
        {
            if (manager.onViewChangeDelegate != null)
            {
                manager.onViewChangeDelegate.RemoveCalls(new UserDelegate.OnCallBack(on_view_object_property_change));
            }
        }
    }

    /// <summary>
    /// Drops the cached references and empties the label lists before the base teardown.
    /// </summary>
    public override void OnDestroy()
    {
        mSlot = null;
        name = null;
        part = null;
        mSpLock = null;
        basePropNameLbl = null;
        basePropValueLbl = null;
        addPropValueList.Clear();
        addPropNameList.Clear();
        suitPropList.Clear();

        base.OnDestroy();
    }

    /// <summary>
    /// True sets the "locked" sprite and false sets the "open" sprite.
    /// </summary>
    private void SetLockSp(bool fIsLock)
    {
        if (mSpLock != null)
        {
            if (fIsLock)
            {
                mSpLock.spriteName = "locked";
            }
            else
            {
                mSpLock.spriteName = "open";
            }
        }
    }

    /// <summary>
    /// The buttons are toggled only when both references exist.
    /// </summary>
    private void SetBtnAct(bool isShow)
    {
        if (equipBtn != null && strengthBtn != null)
        {
            equipBtn.gameObject.SetActive(isShow);
            strengthBtn.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// Destroys whichever of InscriptionTipPanel and this panel are shown, so both tip forms close
    /// together.
    /// </summary>
    private void CloseTipPanel()
    {
        if (GUIManager.HasView<InscriptionTipPanel>())
        {
            GUIManager.DestroyView<InscriptionTipPanel>();
        }
        if (GUIManager.HasView<InscriptionTipLittlePanel>())
        {
            GUIManager.DestroyView<InscriptionTipLittlePanel>();
        }
    }

    /// <summary>
    /// 显示锁定
    /// </summary>
    private void SetLockShow()
    {
        // Reads info.curInsState without a null check, so callers run it only once info is set.
        // States other than Locked, New and None leave the sprite unchanged.
        if (mSpLock != null)
        {
            if (info.curInsState == (int)itemState.Locked)
            {
                SetLockSp(true);
            }
            else if (info.curInsState == (int)itemState.New || info.curInsState == (int)itemState.None)
            {
                SetLockSp(false);
            }
        }
    }

    /// <summary>
    /// Acts only when the changed object's uid matches the shown item. With the strengthen panel
    /// open it destroys this tip; otherwise it reloads the lock state into info and redraws the
    /// sprite.
    /// </summary>
    private void SetLockPropChange(int view_id, int obj_index)
    {
        IGameViewObj obj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
        if (InscriptionBagInfo.GetUid(obj) == info.uniqueID)
        {
            if (GUIManager.HasView<InscriptionStrengPanel>())
            {
                GUIManager.DestroyView<InscriptionTipLittlePanel>();
            }
            else
            {
                info.GetLockState(obj);
                SetLockShow();
            }
        }
    }

    /// <summary>
    /// 容器物品变化时，检测当前item
    /// </summary>
    /// <param name="args"></param>
    public void on_view_object_property_change(params object[] args)
    {
        // args[0] is the view id and args[1] the object index, both unboxed straight to int;
        // changes in views other than the box and bag are ignored.
        int view_id = (int)args[0];
        int obj_index = (int)args[1];
        if (view_id == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX)
        {
            SetLockPropChange(view_id, obj_index);
        }
        else if (view_id == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG)
        {
            SetLockPropChange(view_id, obj_index);
        }
    }

    /// <summary>
    /// One row of sub_prop_pack_rec: id is the pack id from column 0, and lv is the level from
    /// column 1.
    /// </summary>
    private class InscriptionRecordData
    {
        public int id;
        public int lv;
    }
}
