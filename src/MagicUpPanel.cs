/*
 * Drives the upgrade window for the role's talisman, which climbs through three nested tiers read
 * from the role properties TalismanCloud, TalismanOrder and TalismanLevel. Property bindings feed
 * OnTalismanChanged, which caches the tier values and decides whether the next step is a level,
 * order or cloud step; OnPropChangeUpdateUI then loads the matching config row and UpdateMainUI
 * fills the cost slot, the current and next attribute text and the visible button group. Button
 * clicks check item cost and max level, then send a custom message with step code 1, 2 or 5. The
 * server reply comes back through OnMessageCallback with the same codes and shows either a success
 * sprite animation or a floating failure text.
 */
using UnityEngine;
using ZenvaLor.Interface;
using System.Collections.Generic;
using SysUtils;

public class MagicUpPanel : IView
{
    public const string NAME = "MagicUpPanel";
    /// <summary>
    /// Sprite names for the success image, one per step kind; ShowSucceedSprite picks one by the
    /// reply type.
    /// </summary>
    private const string UpgradeSuccee = "gongxishengjichenggong";
    private const string UpStepSuccee = "gongxijinjiechenggong";
    private const string UpCloudSuccee = "niepanchenggong";
    private UnityEngine.GameObject GradeItem;
    private UnityEngine.GameObject StepItem;
    private UnityEngine.GameObject NirvanaItem;
    private UnityEngine.GameObject Closebtn;
    private UnityEngine.GameObject UpGradeBtn;
    private UnityEngine.GameObject UpGradeTenBtn;
    private UnityEngine.GameObject UpStepBtn;
    private UnityEngine.GameObject UpNirvanaBtn;
    private UnityEngine.GameObject SoltItem;
    private UnityEngine.GameObject NoTake;
    private UILabel CurrntItemNum;
    private UILabel CurrentVauleLable;
    private UILabel NextVauleLable;
    private UISprite succeedSprite;
    private UISprite FrameQuality;
    private UITexture UpItemIcon;
    /// <summary>
    /// Sent as the second argument of a level-up request: Max (0) from the ten-level button, Onece
    /// (1) from the single button.
    /// </summary>
    public enum UpCount
    {
        Max,
        Onece,
    }
    /// <summary>
    /// Cost item of the current step, set by UpdateMainUI and reused by the item-shortage link and
    /// the item tip.
    /// </summary>
    private string CurrentItemID = string.Empty;
    /// <summary>
    /// False when the pack holds fewer cost items than the current step needs; ItemCountLess blocks
    /// the request in that case.
    /// </summary>
    private bool bCanUp = true;

    private int mRoleCloud = 0;
    private int mRoleOrder = 0;
    private int mRoleLevel = 0;
    /// <summary>
    /// Set by OnTalismanChanged when the level has passed its maximum, so the next step is an order
    /// step rather than a level step.
    /// </summary>
    private bool bCanOrder = false;
    /// <summary>
    /// Set together with bCanOrder when the order is also at its maximum, so the next step is a
    /// cloud step.
    /// </summary>
    private bool bCanCloud = false;

    private bool bforcecloud = false;

    /// <summary>
    /// Equipment slot index read in OnPropChangeUpdateUI to fetch the currently worn item for the
    /// cloud comparison.
    /// </summary>
    private int mFaBaoEquipIndex = 11;

    public MagicUpPanel()
        : base(NAME)
	{
        this.isHideMainView = true;
        this.bAdaptUIZ = true;
        this.isPop = true;
	}

    /// <summary>
    /// Setter also swaps the slot view: when true the NoTake object is shown and the cost slot
    /// hidden, so the setter must not run before OnStart has looked both up.
    /// </summary>
    bool bForceCloud
    {
        get { return bforcecloud; }
        set
        {
            bforcecloud = value;
            NoTake.SetActive(bforcecloud);
            SoltItem.SetActive(!bforcecloud);
        }
    }

    /// <summary>
    /// The property bindings go last because OnTalismanChanged writes bForceCloud, whose setter
    /// needs NoTake and SoltItem already assigned.
    /// </summary>
    public override void OnStart()
    {
        GradeItem = this.GetChild("LevelUp");
        StepItem = this.GetChild("StepUp");
        NirvanaItem = this.GetChild("NirvanaUp");
        Closebtn = this.GetChild("close");
        UpGradeBtn = this.GetChild("LevelUp/LevelUpBtn");
        UpGradeTenBtn = this.GetChild("LevelUp/TenLevelUpBtn");
        UpStepBtn = this.GetChild("StepUp/StepUpBtn");
        UpNirvanaBtn = this.GetChild("NirvanaUp/NirvanaUpBtn");
        CurrntItemNum = this.GetChild<UILabel>("Solt/name");
        CurrentVauleLable = this.GetChild<UILabel>("CurrentLevel/Vaule");
        NextVauleLable = this.GetChild<UILabel>("NextLevel/Vaule");
        NoTake = this.GetChild("NoTake");
        succeedSprite = this.GetChild<UISprite>("SucceedSprite");
        FrameQuality = this.GetChild<UISprite>("Solt/Quality");
        UpItemIcon = this.GetChild<UITexture>("Solt/icon");
        SoltItem = this.GetChild("Solt");
        BindAttribution();
    }

    /// <summary>
    /// Registers for the server reply on every show, then redraws from the cached tier values.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        OnRegisterMsg();
        OnPropChangeUpdateUI();
    }

    private void OnRegisterMsg()
    {
        CustomSystem.RegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_TALISMAN, OnMessageCallback);
    }

    private void OnUnRegisterMsg()
    {
        CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_TALISMAN, OnMessageCallback);
    }

    /// <summary>
    /// The cloud branch also compares the worn item with the item of the cloud config row: if the
    /// worn item's limit level is higher, bForceCloud is set, which hides the cost slot and lets
    /// ItemCountLess skip the item-count check.
    /// </summary>
    private void OnPropChangeUpdateUI()
    {
        if (bCanCloud)
        {
            FaBaoUpCloud cloudInfo = FaBaoConfigManager.GetUpCloudInfoByLev(mRoleCloud, ObjectManager.mRole.job);
            if (cloudInfo != null)
            {
                RoleEquipmentInfo retinueEquip = Instance.Get<RoleEquipmentInfo>();
                if (retinueEquip != null)
                {
                    PackItemInfo packItem = retinueEquip.GetEquipDataByIndex(mFaBaoEquipIndex);
                    if (packItem != null)
                    {
                        // At full max level there is no next cloud to compare against, so the
                        // comparison is skipped and only the UI refresh runs.
                        if (!IsMaxLevel())
                        {
                            EquipItemInfo roleEquipItem = ItemManager.GetEquipItemInfo(packItem.itemId);
                            if (roleEquipItem == null)
                            {
                                LogSystem.LogWarning("Get Role MagicEquipinfo faild!,this itemid:" + packItem.itemId);
                                return;
                            }

                            EquipItemInfo cloudEquipItem = ItemManager.GetEquipItemInfo(cloudInfo.ItemID);
                            if (cloudEquipItem == null)
                            {
                                LogSystem.LogWarning("Get Config MagicEquipinfo  faild!,this itemid:" + cloudInfo.ItemID);
                                return;
                            }
                            if (roleEquipItem.iLimitLevel > cloudEquipItem.iLimitLevel)
                            {
                                bForceCloud = true;
                            }
                        }

                        UpdateMainUI(cloudInfo);
                    }
                }
            }


        }
        else
        {
            // Uses the clamped cached values, so after a level overflow the row of the last real
            // level is looked up.
            FaBaoUpLevelInfo faboInfo = FaBaoConfigManager.GetUpLevelInfoByLevel(mRoleCloud, mRoleOrder, mRoleLevel);
            if (faboInfo != null)
            {
                UpdateMainUI(faboInfo);
            }
        }
    }

    private void BindAttribution()
    {
        CGameObject hero = ObjectManager.mRole;
        if (hero != null)
        {
            BindPropManager.BindProp(ObjectManager.mRole, "TalismanCloud",OnTalismanChanged,true);
            BindPropManager.BindProp(ObjectManager.mRole, "TalismanOrder", OnTalismanChanged, true);
            BindPropManager.BindProp(ObjectManager.mRole, "TalismanLevel", OnTalismanChanged, true);
        }
    }

    private void UnBindAttribution()
    {
        CGameObject hero = ObjectManager.mRole;
        if (hero != null)
        {
            BindPropManager.UnBindProp(ObjectManager.mRole, "TalismanCloud", OnTalismanChanged);
            BindPropManager.UnBindProp(ObjectManager.mRole, "TalismanOrder", OnTalismanChanged);
            BindPropManager.UnBindProp(ObjectManager.mRole, "TalismanLevel", OnTalismanChanged);
        }
    }

    /// <summary>
    /// Flags are reset first so each property change starts from a plain level step.
    /// </summary>
    private void OnTalismanChanged(IGameSceneObj sceneObj)
    {
        
        int cloud = -1;
        int order = -1;
        int level = -1;
        bCanOrder = false;
        bCanCloud = false;
        bForceCloud = false;
        

        sceneObj.QueryPropInt("TalismanCloud",ref cloud);
        sceneObj.QueryPropInt("TalismanOrder", ref order);
        sceneObj.QueryPropInt("TalismanLevel", ref level);

        // A level one past MaxLevel means the level stage is finished: the next step becomes an
        // order step, or a cloud step when the order is also at MaxOrder. The level is pulled back
        // to MaxLevel for config lookups, e.g. with MaxLevel 10 a reported level 11 is cached as
        // 10.
        if (level == FaBaoConfigManager.MaxLevel + 1)
        {
            if (order == FaBaoConfigManager.MaxOrder)
            {
                bCanCloud = true;
            }
            bCanOrder = true;
            level--;
        }

        // Missing or negative properties stay at -1 from the initialisers and are stored as 0.
        mRoleCloud = cloud > 0 ? cloud : 0;
        mRoleOrder = order > 0 ? order : 0;
        mRoleLevel = level > 0 ? level : 0;
        OnPropChangeUpdateUI();
    }

    /// <summary>
    /// Reads the live role properties instead of the cached fields, so it sees the raw level before
    /// any clamping. True only when cloud and order are both at their maximum and the level has
    /// gone past MaxLevel.
    /// </summary>
    private bool IsMaxLevel()
    {
        int cloudValue = -1;
        int orderValue = -1;
        int levelValue = -1;

        ObjectManager.mRole.mDataObject.QueryPropInt("TalismanLevel", ref levelValue);
        ObjectManager.mRole.mDataObject.QueryPropInt("TalismanOrder", ref orderValue);
        ObjectManager.mRole.mDataObject.QueryPropInt("TalismanCloud", ref cloudValue);

        return cloudValue == FaBaoConfigManager.MaxCloud && orderValue == FaBaoConfigManager.MaxOrder && levelValue > FaBaoConfigManager.MaxLevel;
    }

    /// <summary>
    /// Reply fields are read from index 2 onward: first the step type, then a result where 0 is
    /// success and 1 is failure. Types 1, 2 and 5 match the step codes OnClick sends; any other
    /// type or result value is ignored.
    /// </summary>
    private void OnMessageCallback(VarList args)
    {
        int field = 2;
        int type = args.GetInt(field++);
        int isSucceed = args.GetInt(field++);

        if (type == 1)
        {
            if (isSucceed == 0)
            {
                ShowSucceedSprite(UpgradeSuccee);
            }
            else if (isSucceed == 1)
            {
                UpFaildCallBack(TextManager.GetUIString("ui_FaBao_Fail_Level"));
            }

        }
        else if (type == 2)
        {
            if (isSucceed == 0)
            {
                ShowSucceedSprite(UpStepSuccee);
            }
            else if (isSucceed == 1)
            {
                UpFaildCallBack(TextManager.GetUIString("ui_FaBao_Fail_Order"));
            }
        }
        else if (type == 5)
        {
            if (isSucceed == 0)
            {
                ShowSucceedSprite(UpCloudSuccee);
            }
            else if (isSucceed == 1)
            {
                UpFaildCallBack(TextManager.GetUIString("ui_FaBao_Fail_Cloud"));
            }
        }
    }

    /// <summary>
    /// Opens the system text view first if it is not present, so the call below has a view to
    /// reach.
    /// </summary>
    private void UpFaildCallBack(string faildtext)
    {
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(OnCallSystemText, faildtext);
    }

    /// <summary>
    /// Fills a pooled prompt object with the failure text and hands it to the system text view.
    /// </summary>
    void OnCallSystemText(IView view, params object[] args)
    {
        SystemText portrait = view as SystemText;
        string faildtext = (string)args[0];
        if (portrait != null)
        {
            PromptType type = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
            type.top = false;
            type.content = faildtext;
            type.style = PromptType.Style.NONE;
            portrait.AddText(type);
        }
    }

    /// <summary>
    /// Keeps only entries whose value text parses to a number above zero, so keys with "0" or
    /// negative values produce no line.
    /// </summary>
    List<object> GetProps(PropPack package)
    {
        List<object> datas = new List<object>();
        string valueStr = string.Empty;
        foreach (string key in package.Keys)
        {
            valueStr = package.GetPropValue(key).ToString();
            if (!string.IsNullOrEmpty(valueStr) && UtilTools.FloatParse(valueStr) > 0f)
            {
                BasePackInfo info = new BasePackInfo();
                info.ValueName = key;
                info.ValueNum = valueStr;
                datas.Add(info);
            }
        }
        return datas;
    }

    /// <summary>
    /// At full max level the next column shows a fixed max-level text instead of attributes and
    /// returns before the package is read.
    /// </summary>
    private void ReadProps(PropPack package, bool isnext)
    {
        if (IsMaxLevel() && isnext)
        {
            NextVauleLable.text = TextManager.GetUIString("ui_Fabao_Maxlevel");
            NextVauleLable.transform.localPosition = new Vector3(NextVauleLable.transform.localPosition.x, 17, NextVauleLable.transform.localPosition.z);
            return;
        }

        if (package == null)
        {
            return;
        }
        int index = 0;
        string propStr = string.Empty;
        string valueStr = string.Empty;
        List<object> datas = GetProps(package);
        // The line count drives the label height offset below.
        index += datas.Count;
        if (datas != null && datas.Count > 0)
        {
			for (int j = datas.Count, i = 0; i < j; i++)
			{
                BasePackInfo info = datas[i] as BasePackInfo;
                string propKey = TextManager.GetUIString(RoleRefinProInfo.GetIngOrStr(ObjectManager.mRole.job, info.ValueName));
                // Each attribute becomes one line of a localized name, a plus sign and the value,
                // ending in a newline.
                propStr = propStr + propKey + "    + " + info.ValueNum + "\n";
            }
        }

        if (propStr.Length > 0)
        {
            // Drops the trailing newline of the last line.
            propStr = propStr.Remove(propStr.Length - 1, 1);
        }

        if (isnext)
        {
            NextVauleLable.text = propStr;
            // The label is shifted up by 13 per line from a base of 17, e.g. three attributes give
            // a y of 13 * 3 + 17 = 56.
            NextVauleLable.transform.localPosition = new Vector3(NextVauleLable.transform.localPosition.x, 13 * index + 17, NextVauleLable.transform.localPosition.z);
        }
        else
        {
            CurrentVauleLable.text = propStr;
            CurrentVauleLable.transform.localPosition = new Vector3(CurrentVauleLable.transform.localPosition.x, 13 * index + 17, CurrentVauleLable.transform.localPosition.z);
        }
    }

    /// <summary>
    /// The argument must be a FaBaoUpCloud when bCanCloud is set and a FaBaoUpLevelInfo otherwise;
    /// OnPropChangeUpdateUI passes them in that pairing, and any other pairing fails on the cast.
    /// </summary>
    private void UpdateMainUI(System.Object agre)
    {
        ItemInfo item = null;
        PropPack curPack = null;
        PropPack nextPack = null;
        bCanUp = true;
        int itemCount = 0;
        if (!IsMaxLevel())
        {
            // The cost item comes from the cloud row for a cloud step, from the order fields for
            // an order step and from the level fields otherwise. An empty item ID returns before
            // the attribute text and buttons are refreshed.
            if (bCanCloud)
            {
                FaBaoUpCloud curCloudInfo = (FaBaoUpCloud)agre;
                CurrentItemID = curCloudInfo.CostItem;
                itemCount = curCloudInfo.CostItemCount;
                if (string.IsNullOrEmpty(CurrentItemID))
                {
                    return;
                }
            }
            else
            {
                FaBaoUpLevelInfo curLevInfo = (FaBaoUpLevelInfo)agre;
                CurrentItemID = bCanOrder ? curLevInfo.CostItemOrderID : curLevInfo.NeedItemId;
                itemCount = bCanOrder ? curLevInfo.CostItemOrderCount : curLevInfo.NeedItemCount;
                if (string.IsNullOrEmpty(CurrentItemID))
                {
                    return;
                }
            }
            item = ItemManager.GetItemInfo(CurrentItemID);
            if (item != null)
            {
                UtilTools.SetItemTexture(UpItemIcon, item.strID);
                if (FrameQuality == null)
                {
                    LogSystem.Log("quality" + item.iColorLevel.ToString());
                }
                FrameQuality.spriteName = "quality" + item.iColorLevel.ToString();
                int itemNum = PackageDataManager.Instance.GetItemCountByItemId(CurrentItemID);
                // E.g. holding 3 of a needed 5 sets bCanUp false and shows "3/5" with the 3 in
                // red.
                bCanUp = (itemNum >= itemCount);
                string numStr = bCanUp ? itemNum.ToString() : LabelTool.RedString(itemNum.ToString());
                CurrntItemNum.text = numStr + "/" + itemCount;
            }
        }
        else
        {
            SoltItem.SetActive(false);
        }


        int cloud = 0;
        int order = 0;
        int level = 0;
        // The attribute packages use the raw property values, not the clamped cached ones, so an
        // overflowed level is looked up as it stands.
        GetRealData(ref cloud, ref order, ref level);
        curPack = PropManager.GetFaBaoPropPack(FaBaoConfigManager.GetGetLevlPackgeIDByLevel(cloud ,order ,level, ObjectManager.mRole.job).ToString());
        CurrentVauleLable.text = string.Empty;
        ReadProps(curPack, false);
        nextPack = PropManager.GetFaBaoPropPack(GetNextPackageStr(cloud, order,level, ObjectManager.mRole.job));
        NextVauleLable.text = string.Empty;
        ReadProps(nextPack, true);
        UpdateBtn();
    }

    private void GetRealData(ref int cloud, ref int order, ref int level)
    {
        int cloudValue = -1;
        int orderValue = -1;
        int levelValue = -1;

        ObjectManager.mRole.mDataObject.QueryPropInt("TalismanLevel", ref levelValue);
        ObjectManager.mRole.mDataObject.QueryPropInt("TalismanOrder", ref orderValue);
        ObjectManager.mRole.mDataObject.QueryPropInt("TalismanCloud", ref cloudValue);

        cloud = cloudValue;
        order = orderValue;
        level = levelValue ;
    }

    /// <summary>
    /// Works out the tier that follows the given one and returns its package ID. At full max level
    /// it stays on the max tier; a cloud step goes to the next cloud at order 1, level 1; an order
    /// step goes to the next order, or to the next cloud when order is already at MaxOrder, with
    /// level reset to 1; otherwise only the level goes up by one.
    /// </summary>
    private string GetNextPackageStr(int cloud,int order,int level, int job)
    {

        string packId = string.Empty;

        if (IsMaxLevel())
        {
            cloud = FaBaoConfigManager.MaxCloud;
            order = FaBaoConfigManager.MaxOrder;
            level = (FaBaoConfigManager.MaxLevel + 1);
        }
        else if (bCanCloud)
        {
            cloud++;
            if (cloud > FaBaoConfigManager.MaxCloud)
            {
                cloud = FaBaoConfigManager.MaxCloud;
            }
            order = 1;
            level = 1;
        }
        else if (bCanOrder)
        {
            if (order == FaBaoConfigManager.MaxOrder)
            {
                cloud++;
                order = 1;
            }
            else
            {
                order++;
            }
            level = 1;
        }
        else
        {
            level++;
        }

        // 防止超过最大级数
        if (cloud > FaBaoConfigManager.MaxCloud)
        {
            cloud = FaBaoConfigManager.MaxCloud;
        }
        if (order > FaBaoConfigManager.MaxOrder)
        {
            order = FaBaoConfigManager.MaxOrder;
        }
        if (level > FaBaoConfigManager.MaxLevel + 1)
        {
            level = FaBaoConfigManager.MaxLevel + 1;
        }
        
        packId = FaBaoConfigManager.GetGetLevlPackgeIDByLevel(cloud, order, level, job).ToString();

        return packId;
    }

    /// <summary>
    /// All three groups are hidden first, so at full max level no upgrade button is shown.
    /// </summary>
    private void UpdateBtn()
    {
        GradeItem.SetActive(false);
        StepItem.SetActive(false);
        NirvanaItem.SetActive(false);
        if (!IsMaxLevel())
        {
            if (bCanCloud)
            {
                NirvanaItem.SetActive(true);
            }
            else
            {
                // Exactly one of the level and order groups is shown, picked by bCanOrder.
                StepItem.SetActive(bCanOrder);
                GradeItem.SetActive(!bCanOrder);
            }
        }
    }

    /// <summary>
    /// Builds a throwaway pack entry from the current cost item so the item tip panel can show it.
    /// </summary>
    private void ShowItemInfo()
    {
        PackItemInfo packInfo = new PackItemInfo();
        ItemInfo item = ItemManager.GetItemInfo(CurrentItemID);
        packInfo.itemId = CurrentItemID;
        packInfo.iconPath = ResourceDefine.IconItemPath + item.strPhoto;
        packInfo.quality = item.iColorLevel;
        GUIManager.ShowView<ItemTipPanel>(packInfo);
    }

    /// <summary>
    /// Undoes both the message registration and the property bindings before dropping the cached UI
    /// references.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        OnUnRegisterMsg();
        UnBindAttribution();
        GradeItem = null;
        StepItem = null;
        NirvanaItem = null;
        Closebtn = null;
        UpGradeBtn = null;
        UpGradeTenBtn = null;
        UpStepBtn = null;
        UpNirvanaBtn = null;
        CurrntItemNum = null;
        CurrentVauleLable = null;
        NextVauleLable = null;
        succeedSprite = null;
        FrameQuality = null;
        UpItemIcon = null;
        SoltItem = null;
        NoTake = null;
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    /// <summary>
    /// Returns true when the request must not be sent. The item shortage is checked first and
    /// skipped while bForceCloud is set; it also opens the item's source link next to the clicked
    /// button when one exists. Full max level blocks every step.
    /// </summary>
    private bool ItemCountLess(GameObject go)
    {
        ///不能升级 并且 没有强制升级
        if (!bCanUp && !bForceCloud)
        {
            UpFaildCallBack(TextManager.GetUIString("ui_FaBao_ItemLess"));
            LinkVo linkData = LinkDataManager.GetLinkByTypeAndConfigID((int)LinkType.ITEM, CurrentItemID);
            if (linkData != null)
            {
                LinkTipPanel.Show(linkData, go.transform.position, MagicUpPanel.NAME, true);
            }
            return true;
        }
        if (IsMaxLevel())
        {
            UpFaildCallBack(TextManager.GetUIString("ui_faBao_MaxLevel"));
            return true;
        }
        return false;
    }


    /// <summary>
    /// Each upgrade button goes through a 0.3 second click cooldown and only continues when the
    /// cooldown manager accepts the click. The level buttons send code 1 with a count mode, the
    /// order button code 2 and the cloud button code 5.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == Closebtn)
        {
            GUIManager.DestroyView<MagicUpPanel>();
        }
        else if(sender == UpGradeBtn)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(UpGradeBtn, 0.3f))
            {
                if (ItemCountLess(sender))
                {
                    return;
                }
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TALISMAN, 1, (int)UpCount.Onece);
            }
        }
        else if (sender == UpGradeTenBtn)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(UpGradeTenBtn, 0.3f))
            {
                if (ItemCountLess(sender))
                {
                    return;
                }
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TALISMAN, 1, (int)UpCount.Max);
            }
        }
        else if (sender == UpStepBtn)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(UpStepBtn, 0.3f))
            {
                if (ItemCountLess(sender))
                {
                    return;
                }
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TALISMAN, 2);
            } 
        }
        else if (sender == UpNirvanaBtn)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(UpNirvanaBtn, 0.3f))
            {
                if (ItemCountLess(sender))
                {
                    return;
                }
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TALISMAN, 5);
            }
        }
        else if (sender == SoltItem)
        {
            ShowItemInfo();
        }
    }

    /// <summary>
    /// Resets the sprite to full alpha and its native size, then scales it from zero to one over
    /// 0.6 seconds; the end callback shrinks it away again.
    /// </summary>
    private void ShowSucceedSprite(string spriteName)
    {
        succeedSprite.spriteName = spriteName;
        succeedSprite.MakePixelPerfect();
        succeedSprite.alpha = 1;
        succeedSprite.gameObject.SetActive(true);
        CTweenScale tween = TweenerManager.Instance.BeginScale(succeedSprite.gameObject, 0.6f, Vector3.one);
		tween.from = Vector3.zero;
        tween.to = Vector3.one;
        tween.PlayForward();
        tween.callback = ShowSucceedSpriteEnd;
    }

    /// <summary>
    /// Scales back to zero in 0.01 seconds, which hides the sprite at once, and clears the callback
    /// so the shrink does not call itself again.
    /// </summary>
    private void ShowSucceedSpriteEnd()
    {
        CTweenScale tween = TweenerManager.Instance.BeginScale(succeedSprite.gameObject, 0.01f, Vector3.zero);
        tween.from = Vector3.one;
        tween.to = Vector3.zero;
        tween.PlayForward();
        tween.callback = null;
    }
}
