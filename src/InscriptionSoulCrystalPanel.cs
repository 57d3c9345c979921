/*
 * Lists the inscription bag's entries in a grid so the player can pick some to decompose into soul
 * crystal. It also shows the current crystal balance and the expected gain, and switches the
 * server-side auto-decompose option. OnStart binds the widgets and grid callbacks. OnShow copies
 * the InscriptionParameter, registers for money records, custom message 624 and the container
 * manager's remove and change delegates, then fills the grid. A cell tap flips its
 * InscriptionBagInfo.toggle and adds or subtracts that level's strengthen experience in
 * soulCrystalExpSum, with selectedList mirroring the checked entries. The decompose button sends
 * the checked unique IDs, and OnDestroy unregisters the same callbacks and resets every bag
 * toggle.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Selection state is kept in three places that must agree: each InscriptionBagInfo.toggle,
/// selectedList, and soulCrystalExpSum. soulCrystalExpSum is the sum of InscirptionExp from the
/// strengthen config of each selected entry's level. isAllMarked only drives the select-all label
/// and which branch the select-all button takes.
/// </summary>
public class InscriptionSoulCrystalPanel : IView
{

    #region 变量及定义

    /// <summary>
    /// Argument for OnShow. Its three fields are copied one to one into the panel's fields of the
    /// same names.
    /// </summary>
    public class InscriptionParameter
    {
        /// <summary>
        /// Passed to the tip panel in OnClickSubItem, except that the box viewport is replaced
        /// there by the bag viewport.
        /// </summary>
        public int containerNum;
        /// <summary>
        /// Forwarded unchanged to the tip panel.
        /// </summary>
        public int suitNums;
        /// <summary>
        /// Holds an AutoDecompose value as an int. The default 0 is Cancel, so a caller that leaves
        /// it unset gets an unchecked box.
        /// </summary>
        public int autoDecompose = 0;
    }

    /// <summary>
    /// 结晶界面自动分解选项
    /// </summary>
    public enum AutoDecompose
    {
        /// <summary>
        /// Only Cancel (0) unchecks the box in SetAutoDecomposeToggle. MainProp (1), ViceProp (2)
        /// and Both (3) all check it.
        /// </summary>
        Cancel = 0,      //不分解
        MainProp,        //主要属性
        ViceProp,        //附加属性
        /// <summary>
        /// Both is 3, the value ConfirmOpenAutoDecompose sends. The checkbox click in OnClick sends
        /// Cancel instead.
        /// </summary>
        Both             //全部
    }

    /// <summary>
    /// 套装形象名称
    /// </summary>
    private readonly string[] _suitNames = new string[] { "None", "hundun", "qiongqi", "taotie", "taowu" };
    /// <summary>
    /// 装备形象名称
    /// </summary>
    private readonly string[] _equipNames = InscriptionDataManager.GetEquipNamesByJob();

    //自己的UI
    private UIButton closeBtn;
    /// <summary>
    /// 玩家当前的结晶值--左
    /// </summary>
    private UILabel curSoulCrystalNumLbl;
    /// <summary>
    /// 预计可获得结晶值--右
    /// </summary>
    private UILabel addSoulCrystalNumLbl;
    /// <summary>
    /// 显示铭文的动态格子
    /// </summary>
    private UIGrid inscriptionUIGrid;
    /// <summary>
    /// 全选
    /// </summary>
    private UIButton allSelectedBtn;
    /// <summary>
    /// 全选标签
    /// </summary>
    private UILabel allSelectedLbl;
    /// <summary>
    /// 分解按钮
    /// </summary>
    private UIButton decomposeBtn;
    /// <summary>
    /// 自动分解复选框
    /// </summary>
    private UIToggle autoDecomposeUIToggle;

    /// <summary>
    /// 铭文数据管理
    /// </summary>
    private InscriptionContainerManager inscriptionDataManagerObj;
    /// <summary>
    /// 拥有的结晶值
    /// </summary>
    private long soulCrystalValue = 0;
    /// <summary>
    /// 增加的结晶值
    /// </summary>
    private int soulCrystalExpSum = 0;
    /// <summary>
    /// 容器类型
    /// </summary>
    private int containerNum;
    /// <summary>
    /// 背包已装备的铭文的套装id num
    /// </summary>
    private int suitNums;
    /// <summary>
    /// 铭文选项类型
    /// </summary>
    private int autoDecompose;
    /// <summary>
    /// 复选框选择的结果
    /// </summary>
    private List<InscriptionBagInfo> selectedList = new List<InscriptionBagInfo>();
    /// <summary>
    /// 全选按钮标记
    /// </summary>
    private bool isAllMarked = false;

    #endregion

    #region 继承接口

    /// <summary>
    /// Registers the view under NAME and sets the base flags for a popup with a black backdrop that
    /// receives events and no sound.
    /// </summary>
    public InscriptionSoulCrystalPanel()
       : base(NAME)
    {
        isPop = true;
        isSound = false;
        isShowBlackBg = true;
        isBgReceiveEvent = true;
    }

    /// <summary>
    /// Static field initializers run before any instance constructor, so NAME is already set when
    /// the constructor passes it to base.
    /// </summary>
    private static readonly string NAME = "InscriptionSoulCrystalPanel";

    public override void OnStart()
    {
        // OnClick, ShowUIGridData and OnRefreshUIGridData use closeBtn, allSelectedBtn,
        // autoDecomposeUIToggle, decomposeBtn and inscriptionUIGrid without null checks, so these
        // child paths must resolve in the prefab.
        closeBtn = GetChild<UIButton>("UIFrame/closeBtn");
        curSoulCrystalNumLbl = GetChild<UILabel>("SoulCrystalData/lbl1");
        addSoulCrystalNumLbl = GetChild<UILabel>("SoulCrystalData/lbl2");
        inscriptionUIGrid = GetChild<UIGrid>("ContainerPanel/Grid");
        //设置动态表格的回调函数
        if (inscriptionUIGrid != null)
        {
            inscriptionUIGrid.enabled = true;
            // OnUpdateUIGridItem draws each cell from its InscriptionBagInfo and OnClickSubItem
            // handles taps on a cell.
            inscriptionUIGrid.BindCustomCallBack(OnUpdateUIGridItem);
            inscriptionUIGrid.fnonClickSubItem = OnClickSubItem;
            inscriptionUIGrid.StartCustom();
        }
        allSelectedBtn = GetChild<UIButton>("BottomParent/AllBtn");
        allSelectedLbl = GetChild<UILabel>("BottomParent/AllBtn/Label");
        decomposeBtn = GetChild<UIButton>("BottomParent/DecomposeBtn");
        autoDecomposeUIToggle = GetChild<UIToggle>("BottomParent/AutoDecomposeToggle");
    }

    public override void OnShow(object arge)
    {
        // The base runs first. A null argument then returns before anything is registered, so the
        // grid stays unfilled and no updates arrive.
        base.OnShow(arge);

        if (arge == null)
        {
            return;
        }

        // An argument of another type leaves the three fields at their previous values, but the
        // registrations and refresh below still run.
        InscriptionParameter data = arge as InscriptionParameter;
        if (data != null)
        {
            containerNum = data.containerNum;
            suitNums = data.suitNums;
            autoDecompose = data.autoDecompose;
        }


        //注册属性变更回调
        Instance.Get<MoneyData>().RegistCallback(OnSoulCryStalDataChanged);
        // The query is sent after the callback is registered, so any record change it causes
        // reaches OnSoulCryStalDataChanged and fills the balance label.
        Instance.Get<MoneyData>().QueryData();

        //注册自定义消息的回调
        CustomSystem.RegistCustomCallback(624, RegistCallBackAndSynData);
        //获取铭文数据管理
        inscriptionDataManagerObj = Instance.Get<InscriptionContainerManager>();
        // Removals rebuild the whole grid and changes update single cells. OnDestroy removes these
        // same two handlers.
        if (inscriptionDataManagerObj != null)
        {
            //注册铭文动态格子更改
            if (inscriptionDataManagerObj.onViewRemoveDelegate != null)
            {
                inscriptionDataManagerObj.onViewRemoveDelegate.AppendCalls(on_view_remove_SoulCrystal);
            }

            if (inscriptionDataManagerObj.onViewChangeDelegate != null)
            {
                inscriptionDataManagerObj.onViewChangeDelegate.AppendCalls(on_view_object_property_change_SoulCrystal);
            }
        }
        //刷新格子数据
        OnRefreshUIGridData();
        //设置自动分解复选框状态
        SetAutoDecomposeToggle();
    }
    /// <summary>
    /// 移除物品的回调
    /// </summary>
    /// <param name="args"></param>
    public void on_view_remove_SoulCrystal(params object[] args)
    {
        // args[0] is the viewport and args[1] the slot. Only a removal in the bag viewport
        // rebuilds the grid, and the slot is not used.
        int containerNum = (int)args[0];
        int index = (int)args[1];
        //判断是否物品容器类型的改变
        if (containerNum.Equals(InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG))
        {
            OnRefreshUIGridData();
        }
    }

    /// <summary>
    /// 更改物品信息的回调
    /// 物品增加和更改回调是同一个函数
    /// </summary>
    /// <param name="args"></param>
    public void on_view_object_property_change_SoulCrystal(params object[] args)
    {
        // Finds the bag entry at the changed slot and then the grid entry with the same uniqueID.
        // It copies level, state and strength experience into the grid's own object instead of
        // rebuilding the list. The viewport argument is not checked.
        int viewport = (int)args[0];
        int index = (int)args[1];
        if (null == inscriptionUIGrid)
        {
            return;
        }
        // The inner loop stops at the first uniqueID match, but the outer loop keeps scanning for
        // further entries at the same slot.
        List<InscriptionBagInfo> bagobjs = inscriptionDataManagerObj.GetInscriptionBagInfos();
        if (bagobjs.Count > 0)
        {
            for (int i = 0; i < bagobjs.Count; i++)
            {
                if (bagobjs[i].index.Equals(index))
                {
                    InscriptionBagInfo objdata = bagobjs[i];
                    if (objdata != null)
                    {
                        List<object> objList = inscriptionUIGrid.mDataSource;
                        for (int j = 0; j < objList.Count; j++)
                        {
                            InscriptionBagInfo uigridData = objList[j] as InscriptionBagInfo;
                            if (uigridData != null)
                            {
                                if (objdata.uniqueID.Equals(uigridData.uniqueID))
                                {
                                    // Worked example: an entry selected at level 3 and raised to 4
                                    // gives the key "3". The amount subtracted is then exactly the
                                    // one added at selection.
                                    string key = uigridData.strengthLevel.ToString();
                                    uigridData.strengthLevel = objdata.strengthLevel;
                                    uigridData.curInsState = objdata.curInsState;
                                    uigridData.curStrExp = objdata.curStrExp;
                                    if (!string.IsNullOrEmpty(key) && selectedList.Contains(uigridData))
                                    {
                                        // A selected item that changed is deselected with the
                                        // experience of the level it was selected at.
                                        Strength_configDataVo data = InscriptionDataManager.GetInscriptionStrengthenInfo(key);
                                        if (data != null)
                                        {
                                            CancelSelectedOneItem(data, uigridData);
                                        }
                                    }
                                    //更新单独的数据
                                    if (inscriptionUIGrid != null)
                                    {
                                        // Redraws only this cell from the updated object. After a
                                        // deselect its toggle is false, so OnUpdateUIGridItem
                                        // hides the mark and mask.
                                        inscriptionUIGrid.UpdateCustomData(uigridData);
                                        if (GUIManager.HasView<InscriptionTipLittlePanel>())
                                        {
                                            // Closing the tip keeps it from staying open over a
                                            // cell whose values were just replaced.
                                            GUIManager.DestroyView<InscriptionTipLittlePanel>();
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private void RegistCallBackAndSynData(SysUtils.VarList args)
    {
        // Slot 2 holds the reply subtype. The post-increment leaves index on the first payload
        // value for the handler.
        int index = 2;
        InscriptionMsgDefine.InscriptionServerMsgToClient msgType = (InscriptionMsgDefine.InscriptionServerMsgToClient)args.GetInt(index++);
        // Subtypes other than the setup-info and decompose-success replies are ignored.
        switch (msgType)
        {
            case InscriptionMsgDefine.InscriptionServerMsgToClient.S2C_INSCRIPTION_MSG_REQUEST_SETUP_INFO:
                // 请求自动分解配置成功
                GetSoulCrystalConfigAndSuitStage(args, index);
                break;
            case InscriptionMsgDefine.InscriptionServerMsgToClient.S2C_INSCRIPTION_MSG_DECOMPOSE_SUCCESS:
                // 分解成功
                DecomposeInscriptionSuccess(args, index);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 请求自动分解配置成功
    /// </summary>
    /// <param name="args"></param>
    /// <param name="index"></param>
    private void GetSoulCrystalConfigAndSuitStage(SysUtils.VarList args, int index)
    {
        //返回的自动分解配置选项
        autoDecompose = args.GetInt(index++);
        // The option is stored before the checkbox is set, so the box and the next checkbox click
        // both follow the server's value.
        SetAutoDecomposeToggle();
    }
    /// <summary>
    /// 分解成功
    /// </summary>
    /// <param name="index"></param>
    private void DecomposeInscriptionSuccess(SysUtils.VarList args, int index)
    {
        //重置界面数据
        isAllMarked = false;
        // After a success the select-all label and flag are reset and selectedList is emptied.
        // soulCrystalExpSum is not reset here; OnSoulCryStalDataChanged zeroes it when the flag-13
        // money entry changes.
        ShowAllBtnLbl(true);
        if (selectedList != null && selectedList.Count > 0)
        {
            selectedList.Clear();
        }
    }
    /// <summary>
    /// 设置自动分解复选框状态
    /// </summary>
    private void SetAutoDecomposeToggle()
    {
        //关闭状态--打开状态
        if (autoDecompose.Equals((int)AutoDecompose.Cancel))
        {
            // Cancel unchecks the box; any other stored value checks it.
            ShowAutoDecomposeBtn(false);
        }
        else
        {
            ShowAutoDecomposeBtn(true);
        }
    }

    private void OnSoulCryStalDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
    {
        // A CLEAR record or a missing unit is ignored, so both labels keep their last values.
        if (mode == RecordMode.CLEAR || unit == null)
        {
            return;
        }
        // 变化的目标属性
        int showMessageType = unit.m_flag;
        // Only the money entry whose m_flag is 13 feeds this panel. Any other entry leaves the
        // balance and the gain untouched.
        if (showMessageType == 13)
        {
            soulCrystalValue = unit.DataValue;
            // Each change of this balance resets the expected gain to 0 and hides the right label.
            // selectedList and the entries' toggles are left as they are.
            soulCrystalExpSum = 0;//增加的变为0
            ShowAddSoulCrystalNum(soulCrystalExpSum, false);
            ShowSoulCrystalNum();
        }
    }

    /// <summary>
    /// 表格的回调
    /// </summary>
    /// <param name="item"></param>
    private void OnUpdateUIGridItem(UIGridItem item)
    {
        // Cells without scripts or data are skipped. The children "effect" and "Effect" have their
        // transform read directly, so they must exist in every cell; the other lookups are
        // null-checked.
        if (null == item || item.mScripts == null || item.oData == null)
        {
            return;
        }
        UISprite iconsprite = IView.GetChild<UISprite>("icon", item.gameObject);
        //等级
        UILabel levellabel = IView.GetChild<UILabel>("lv", item.gameObject);
        //品质背景(可以不用)
        UISprite qualitysprite = IView.GetChild<UISprite>("Quality", item.gameObject);
        //两个特效
        Transform normalEffect = IView.GetChild("effect", item.gameObject).transform;
        Transform lianghuaxingEffect = IView.GetChild("Effect", item.gameObject).transform;
        //新手标记
        UISprite normalsprite = IView.GetChild<UISprite>("script", item.gameObject);
        //等级背景
        UISprite quansprite = IView.GetChild<UISprite>("quan", item.gameObject);
        //部位
        UISprite propsprite = IView.GetChild<UISprite>("prop", item.gameObject);
        //选择
        UISprite marksprite = IView.GetChild<UISprite>("mark", item.gameObject);
        //阴影
        UISprite masksprite = IView.GetChild<UISprite>("mask", item.gameObject);

        InscriptionBagInfo data = item.oData as InscriptionBagInfo;
        if (data != null)
        {
            if (iconsprite != null)
            {
                // suitType indexes the five-entry _suitNames directly, so it must be 0 to 4. The
                // icon is hidden right after being set.
                iconsprite.spriteName = _suitNames[data.suitType];
                iconsprite.gameObject.SetActive(false);
            }
            //已吞噬状态
            if (data.curInsState.Equals(1))
            {
                // Entries in curInsState 1 are also filtered out of the grid by
                // OnRefreshUIGridData. Their cells show no level label.
                if (levellabel != null)
                {
                    levellabel.gameObject.SetActive(false);
                }
            }
            else
            {
                if (levellabel != null)
                {
                    // Level 0 hides the label, and level 5 shows "+5".
                    if (data.strengthLevel > 0)
                    {
                        levellabel.gameObject.SetActive(true);
                        levellabel.text = UtilTools.StringBuilder("+", data.strengthLevel.ToString());
                    }
                    else
                    {
                        levellabel.gameObject.SetActive(false);
                    }
                }
            }
            if (qualitysprite != null)
            {
                // Always set to "quality1" and then hidden.
                qualitysprite.spriteName = UtilTools.StringBuilder("quality", 1);
                qualitysprite.gameObject.SetActive(false);
            }
            if (normalEffect != null)
            {
                //铭文信息
                InscriptionDataVo dataInfo = InscriptionDataManager.GetInscriptionConfigByID(data.configID);
                //铭文特效
                if (dataInfo != null)
                {
                    // The loop starts at 1, so effectNames[0] is never searched for. Older effect
                    // children named by the other entries are destroyed before the configured
                    // Effect is spawned, so redrawing a reused cell does not stack effects.
                    for (int i = 1; i < InscriptionDataManager.effectNames.Length; i++)//铭文特效可以多种更换
                    {
                        Transform tran = normalEffect.FindChild(InscriptionDataManager.effectNames[i]);
                        if (tran != null)
                        {
                            DelegateProxy.DestroyObjectImmediate(tran.gameObject);
                        }
                    }
                    UtilTools.InstantiateUIPanelEffect(normalEffect, quansprite, dataInfo.Effect, Vector3.one * 120f, Vector3.one, null);
                }
            }
            if (lianghuaxingEffect != null)
            {
                // 对应的打造ID
                // 铭文炼化型资质发光特效
                #region // 炼化型 且资质为最高级 显示发光特效
                // 资质ID
                int validValue = -1;
                // The highlight follows the main property pack's RareMarker: 1 shows it, and 0 or
                // a missing pack hides it. Any other RareMarker value leaves the effect's active
                // state unchanged.
                Add_grow_packDataVo dataInfo = InscriptionDataManager.GetInscriptionpack(data.mainPropPack);
                if (dataInfo != null)
                {
                    validValue = dataInfo.RareMarker;
                }
                else
                {
                    validValue = 0;
                }
                if (validValue == 1)//资质为最高级
                {
                    lianghuaxingEffect.gameObject.SetActive(true);
                }
                else if (validValue == 0)
                {
                    lianghuaxingEffect.gameObject.SetActive(false);
                }
                #endregion
            }
            if (normalsprite != null)
            {
                // The marker starts hidden. It shows the "xin" sprite only for state 0 while
                // select-all is off. State 2 clears the sprite name but keeps the marker hidden.
                normalsprite.gameObject.SetActive(false);
                if (!isAllMarked)
                {
                    if (data.curInsState.Equals(0))
                    {
                        normalsprite.gameObject.SetActive(true);
                        normalsprite.spriteName = "xin";
                    }
                    else if (data.curInsState.Equals(2))
                    {
                        normalsprite.spriteName = string.Empty;
                    }
                }
            }
            //未吞噬状态
            if (!data.curInsState.Equals(1))
            {
                // For entries not in state 1, the mark and mask follow data.toggle. This is how
                // redraws after select-all, deselect-all or a change callback show the selection.
                if (quansprite != null)
                {
                    quansprite.gameObject.SetActive(true);
                }
                if (propsprite != null)
                {
                    propsprite.gameObject.SetActive(true);
                    // equipType indexes _equipNames directly and must lie within that array.
                    propsprite.spriteName = _equipNames[data.equipType];
                    propsprite.MakePixelPerfect();
                }
                if (marksprite != null)
                {
                    marksprite.gameObject.SetActive(data.toggle);
                }
                if (masksprite != null)
                {
                    masksprite.gameObject.SetActive(data.toggle);
                }
            }
            else
            {
                // For state 1 the effects are destroyed and every overlay is hidden.
                if (normalEffect != null)
                {
                    for (int i = 1; i < InscriptionDataManager.effectNames.Length; i++)
                    {
                        Transform tran = normalEffect.FindChild(InscriptionDataManager.effectNames[i]);
                        if (tran != null)
                        {
                            DelegateProxy.DestroyObjectImmediate(tran.gameObject);
                        }
                    }
                }
                if (quansprite != null)
                {
                    quansprite.gameObject.SetActive(false);
                }
                if (propsprite != null)
                {
                    propsprite.gameObject.SetActive(false);
                }
                if (marksprite != null)
                {
                    marksprite.gameObject.SetActive(false);
                }
                if (masksprite != null)
                {
                    masksprite.gameObject.SetActive(false);
                }
                if (lianghuaxingEffect != null)
                {
                    lianghuaxingEffect.gameObject.SetActive(false);
                }
                if (normalsprite != null)
                {
                    normalsprite.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 选中一个
    /// </summary>
    public void SeletectedOneItem(Strength_configDataVo data, InscriptionBagInfo toggleInfo)
    {
        // There is no duplicate check, so selecting an entry already in selectedList adds it and
        // its experience a second time. Callers must pass unselected entries only.
        if (selectedList != null)
        {
            toggleInfo.toggle = true;
            selectedList.Add(toggleInfo);
            // Worked example: with a sum of 40 and a config giving 15, the sum becomes 55 and the
            // label shows "(+55)".
            soulCrystalExpSum += data.InscirptionExp;
            ShowAddSoulCrystalNum(soulCrystalExpSum, true);
        }
    }

    /// <summary>
    /// 取消选中一个
    /// </summary>
    public void CancelSelectedOneItem(Strength_configDataVo data, InscriptionBagInfo toggleInfo)
    {
        // Reverses SeletectedOneItem with the config passed in. The caller must pass the config
        // for the level used at selection, or the sum drifts.
        if (selectedList != null)
        {
            toggleInfo.toggle = false;
            selectedList.Remove(toggleInfo);
            soulCrystalExpSum -= data.InscirptionExp;
            // A result of 0 or less hides the label instead of showing "(+0)". For example, 55
            // minus 15 shows "(+40)".
            if (soulCrystalExpSum <= 0)
            {
                ShowAddSoulCrystalNum(soulCrystalExpSum, false);
            }
            else
            {
                ShowAddSoulCrystalNum(soulCrystalExpSum, true);
            }
        }
    }

    /// <summary>
    /// 全选
    /// </summary>
    public void SelectedAllItems()
    {
        if (inscriptionUIGrid != null)
        {
            //得到所有激活的格子
            List<object> items = inscriptionUIGrid.GetActiveItems();
            // With no active cells nothing changes here, even though OnClick may already have
            // flipped isAllMarked.
            if (items != null && items.Count > 0)
            {
                // The gain is recounted from 0 here, and selectedList is rebuilt from scratch.
                soulCrystalExpSum = 0;//置空重新统计
                selectedList.Clear();
                for (int i = 0; i < items.Count; i++)
                {
                    InscriptionBagInfo toggleData = items[i] as InscriptionBagInfo;
                    if (toggleData != null)
                    {
                        //非吞噬状态
                        if (toggleData.curInsState.Equals(1))
                        {
                            // State-1 entries stay unselected and add nothing to the sum.
                            continue;
                        }
                        // A level with no strengthen config is skipped, so that entry stays out of
                        // selectedList and the sum.
                        string key = toggleData.strengthLevel.ToString();
                        Strength_configDataVo data = InscriptionDataManager.GetInscriptionStrengthenInfo(key);
                        if (data != null)
                        {
                            // Worked example: three active entries at levels 0, 2 and 2 give a sum
                            // of InscirptionExp(0) + 2 × InscirptionExp(2).
                            SeletectedOneItem(data, toggleData);
                        }
                    }
                }
                //选择相关的格子
                UpdateSelectedItems(selectedList);
            }
            else
            {
                return;
            }
        }
    }

    /// <summary>
    /// 取消全选
    /// </summary>
    public void CancelSelectedAllItems()
    {
        //已选择
        if (selectedList != null && selectedList.Count > 0)
        {
            // Flags are cleared and the cells redrawn from the list before it is emptied, because
            // UpdateSelectedItems needs the entries to reach their cells.
            for (int i = 0; i < selectedList.Count; i++)
            {
                selectedList[i].toggle = false;
            }
            //取消选择相关的格子
            UpdateSelectedItems(selectedList);
            //重新置空数组
            selectedList.Clear();
            // The sum returns to 0 and the gain label is hidden together with the emptied list.
            soulCrystalExpSum = 0;
            ShowAddSoulCrystalNum(soulCrystalExpSum, false);
        }
    }

    /// <summary>
    /// 更新选择的格子
    /// </summary>
    /// <param name="selecteds"></param>
    private void UpdateSelectedItems(List<InscriptionBagInfo> selecteds)
    {
        if (null == inscriptionUIGrid)
        {
            return;
        }
        if (null != selecteds && selecteds.Count > 0)
        {
            int selectedNum = selecteds.Count;
            // Each entry is pushed back to the grid on its own, so only those cells are redrawn
            // with their current toggle.
            for (int i = 0; i < selectedNum; i++)
            {
                //根据状态刷新UIGridItem
                inscriptionUIGrid.UpdateCustomData(selecteds[i]);
            }
        }
    }

    /// <summary>
    /// 判断是否全部取消复选
    /// </summary>
    /// <returns></returns>
    private bool IsAllDisSelect()
    {
        // Returns true when no active cell's entry has toggle set, including when there are no
        // active cells. inscriptionUIGrid must be set here.
        bool isallDisSelected = true;
        //得到所有激活的格子
        List<object> items = inscriptionUIGrid.GetActiveItems();
        if (items != null && items.Count > 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                InscriptionBagInfo toggleData = items[i] as InscriptionBagInfo;
                if (toggleData != null && toggleData.toggle)
                {
                    isallDisSelected = false;
                    break;
                }
            }
        }
        return isallDisSelected;
    }

    /// <summary>
    /// 刷新结晶网格数据
    /// </summary>
    private void OnRefreshUIGridData()
    {
        // State-1 entries are dropped before the list goes to the grid. A null or empty bag clears
        // the grid instead.
        if (inscriptionDataManagerObj == null)
        {
            return;
        }
        List<InscriptionBagInfo> objList = inscriptionDataManagerObj.GetInscriptionBagInfos();
        if (objList != null && objList.Count > 0)
        {
            List<object> bagList = new List<object>();
            for (int i = 0; i < objList.Count; i++)
            {
                //已吞噬状态
                if (objList[i].curInsState.Equals(1))
                {
                    continue;
                }
                bagList.Add(objList[i]);
            }
            ShowUIGridData(bagList);
        }
        else
        {
            inscriptionUIGrid.ClearCustomGrid();
        }
    }

    /// <summary>
    /// 更新显示表格数据
    /// </summary>
    /// <param name="_objList"></param>
    private void ShowUIGridData(List<object> _objList)
    {
        // The filtered list replaces the grid's data in a single call.
        inscriptionUIGrid.UpdateCustomDataListExForStrengthen(_objList);
    }

    /// <summary>
    /// 重置铭文数据
    /// </summary>
    private void ResetInsciptionBagData()
    {
        if (inscriptionDataManagerObj == null)
        {
            return;
        }
        // Clears toggle on every bag entry, not only the shown ones, so the next opening starts
        // with no marks.
        List<InscriptionBagInfo> objList = inscriptionDataManagerObj.GetInscriptionBagInfos();
        if (objList != null)
        {
            for (int i = 0; i < objList.Count; i++)
            {
                objList[i].toggle = false;
            }
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Dispatch is by sender. Each comparison reads a button's gameObject, so all four controls
        // must have been found in OnStart.
        if (sender.Equals(closeBtn.gameObject))
        {
            if (GUIManager.HasView<InscriptionSoulCrystalPanel>())
            {
                GUIManager.DestroyView<InscriptionSoulCrystalPanel>();
            }
            if (GUIManager.HasView<InscriptionTipLittlePanel>())
            {
                GUIManager.DestroyView<InscriptionTipLittlePanel>();
            }
        }
        else if (sender.Equals(allSelectedBtn.gameObject))
        {
            //防止外部界面操作的影响
            if (GUIManager.HasView<InscriptionTipLittlePanel>())
            {
                GUIManager.DestroyView<InscriptionTipLittlePanel>();
            }
            // A null list falls through and still flips isAllMarked; an empty list returns without
            // change.
            List<object> items = inscriptionUIGrid.GetActiveItems();
            if (items != null)
            {
                if (items.Count.Equals(0))
                {
                    return;
                }
            }

            // The flag flips first, and the label and selection follow it. Marked shows the
            // ui_Inscription_018 text and selects all; unmarked shows ui_Inscription_017 and
            // clears.
            isAllMarked = !isAllMarked;
            if (isAllMarked)
            {
                ShowAllBtnLbl(false);
            }
            else
            {
                ShowAllBtnLbl(true);
            }
            if (isAllMarked)
            {
                SelectedAllItems();
            }
            else
            {
                CancelSelectedAllItems();
            }
        }
        else if (sender.Equals(autoDecomposeUIToggle.gameObject))
        {
            //打开状态(==)
            if (!autoDecompose.Equals((int)AutoDecompose.Cancel))
            {
                //关闭自动分解--0
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, 7, (int)AutoDecompose.Cancel);
            }
            else
            {
                //弹出提示界面
                if (!GUIManager.HasView<InscriptionAutoDecomposePanel>())
                {
                    // Turning the option on goes through InscriptionAutoDecomposePanel, opened
                    // with the current value. Turning it off sends code 7 with Cancel straight
                    // away.
                    GUIManager.ShowView<InscriptionAutoDecomposePanel>(autoDecompose);
                }
            }
        }
        else if (sender.Equals(decomposeBtn.gameObject))
        {
            //防止外部界面操作的影响
            if (GUIManager.HasView<InscriptionTipLittlePanel>())
            {
                GUIManager.DestroyView<InscriptionTipLittlePanel>();
            }
            if (selectedList != null)
            {
                if (selectedList.Count.Equals(0))
                {
                    // An empty selection shows the ui_Inscription_056 prompt and sends nothing.
                    SystemText.ShowMsgTips(TextManager.GetUIString("ui_Inscription_056"), PromptType.Style.OK);
                    return;
                }
            }
            //得到激活的格子
            if (inscriptionUIGrid != null)
            {
                //得到所有激活的格子
                List<object> items = inscriptionUIGrid.GetActiveItems();
                // With no active cells nothing is sent.
                if (items.Count.Equals(0))
                {
                    return;
                }
            }
            //发送分解
            int decomposeCount = 0;
            string decomposeStr = string.Empty;
            if (selectedList != null && selectedList.Count > 0)
            {
                // Only entries whose toggle is still set are counted. Worked example: checked
                // uniqueIDs 11 and 12 give decomposeCount 2 and "11,12".
                for (int i = 0; i < selectedList.Count; i++)
                {
                    if (!selectedList[i].toggle)
                    {
                        continue;
                    }
                    decomposeCount++;
                    // The IDs are sent as one comma-separated string together with their count
                    // decomposeCount, for the bag viewport.
                    decomposeStr += UtilTools.StringBuilder(selectedList[i].uniqueID);
                    if (i != selectedList.Count - 1)
                    {
                        decomposeStr += ",";
                    }
                }
            }
            // Sends code 5 with the bag viewport, the count and the ID string. selectedList is not
            // cleared here but by the decompose-success reply.
            if (decomposeStr.Length > 0 && decomposeCount > 0)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, 5
                   , InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG, decomposeCount, decomposeStr);
            }
        }
    }

    /// <summary>
    /// 确定自动分解回调
    /// </summary>
    /// <param name="data"></param>
    private void ConfirmOpenAutoDecompose(PromptType data)
    {
        // Enables auto-decompose on the server with Both (3).
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, 7, (int)AutoDecompose.Both);
    }
    
    /// <summary>
    /// 取消自动分解回调
    /// </summary>
    /// <param name="data"></param>
    private void CancelOpenAutoDecompse(PromptType data)
    {
        // Only unchecks the box; nothing is sent to the server.
        ShowAutoDecomposeBtn(false);
    }

    /// <summary>
    /// 选择和取消的回调
    /// </summary>
    /// <param name="item"></param>
    /// <param name="subItem"></param>
    private void OnClickSubItem(UIGridItem item, GameObject subItem)
    {
        // A cell with no data or in state 1 ignores the tap. Otherwise the sprites are set
        // directly instead of through a grid redraw, so the mark, mask and script children must
        // exist.
        InscriptionBagInfo itemInfo = item.oData as InscriptionBagInfo;
        //已吞噬状态
        if (itemInfo == null || itemInfo.curInsState.Equals(1))
        {
            return;
        }
        itemInfo.toggle = !itemInfo.toggle;
        //选中标记
        UISprite marksprite = IView.GetChild<UISprite>("mark", item.gameObject);
        UISprite masksprite = IView.GetChild<UISprite>("mask", item.gameObject);
        UISprite scriptSprite = IView.GetChild<UISprite>("script", item.gameObject);
        if (itemInfo.toggle)
        {
            marksprite.gameObject.SetActive(true);
            masksprite.gameObject.SetActive(true);
            scriptSprite.gameObject.SetActive(false);
            // Selecting adds the current level's InscirptionExp and opens a tip. A level with no
            // config still flips the flag but leaves selectedList and the sum unchanged.
            string key = itemInfo.strengthLevel.ToString();
            if (!string.IsNullOrEmpty(key))
            {
                Strength_configDataVo data = InscriptionDataManager.GetInscriptionStrengthenInfo(key);
                if (data != null)
                {
                    //设置选中物品
                    SeletectedOneItem(data, itemInfo);
                }
            }
            //表格更新
            InscriptionTipLittlePanel.TipArguInfo tipInfo = new InscriptionTipLittlePanel.TipArguInfo();
            tipInfo.mInfo = itemInfo;
            // A panel opened on the box viewport shows the tip as if from the bag. Any other
            // container number is passed through unchanged.
            if (containerNum == InscriptionContainerManager.VIEWPORT_INSCRIPTION_BOX)
            {
                tipInfo.mcontainerNum = InscriptionContainerManager.VIEWPORT_INSCRIPTION_BAG;
            }
            else
            {
                tipInfo.mcontainerNum = containerNum;
            }
            tipInfo.suitNums = suitNums;
            tipInfo.isTwoTips = false;
            //tip显示
            if (GUIManager.HasView<InscriptionTipLittlePanel>())
            {
                // Any older tip is destroyed first, so only one tip is open at a time.
                GUIManager.DestroyView<InscriptionTipLittlePanel>();
            }
            GUIManager.ShowView<InscriptionTipLittlePanel>(tipInfo);
        }
        else
        {
            if (isAllMarked && IsAllDisSelect())
            {
                // When select-all was on and this was the last checked active cell, the flag and
                // the label go back to the select-all state.
                isAllMarked = !isAllMarked;
                ShowAllBtnLbl(true);
            }
            marksprite.gameObject.SetActive(false);
            masksprite.gameObject.SetActive(false);
            scriptSprite.gameObject.SetActive(true);
            string key = itemInfo.strengthLevel.ToString();
            if (!string.IsNullOrEmpty(key))
            {
                Strength_configDataVo data = InscriptionDataManager.GetInscriptionStrengthenInfo(key);
                if (data != null)
                {
                    // Subtracts using the current level. This matches the amount added unless the
                    // level changed in between, and the change callback deselects such entries
                    // first.
                    CancelSelectedOneItem(data, itemInfo);
                }
            }
            if (GUIManager.HasView<InscriptionTipLittlePanel>())
            {
                GUIManager.DestroyView<InscriptionTipLittlePanel>();
            }
        }
    }

    /// <summary>
    /// 显示全选按钮Lbl
    /// </summary>
    /// <param name="isShow"></param>
    private void ShowAllBtnLbl(bool isShow)
    {
        if (allSelectedLbl != null)
        {
            if (isShow)
            {
                // true sets the ui_Inscription_017 text, used while isAllMarked is off; false sets
                // ui_Inscription_018.
                allSelectedLbl.text = TextManager.GetUIString("ui_Inscription_017");
            }
            else
            {
                allSelectedLbl.text = TextManager.GetUIString("ui_Inscription_018");
            }
        }
    }

    /// <summary>
    /// 显示预计可获得结晶值Lbl
    /// </summary>
    /// <param name="isShow"></param>
    private void ShowAddSoulCrystalNum(int addNum, bool isShow)
    {
        if (addSoulCrystalNumLbl != null)
        {
            if (isShow)
            {
                addSoulCrystalNumLbl.gameObject.SetActive(true);
                // A gain of 40 shows as "(+40)". Callers pass false when the sum is 0 or below, so
                // no zero or negative gain is shown.
                addSoulCrystalNumLbl.text = UtilTools.StringBuilder("(", "+", addNum.ToString(), ")");
            }
            else
            {
                addSoulCrystalNumLbl.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 显示当前持有余额结晶Lbl
    /// </summary>
    private void ShowSoulCrystalNum()
    {
        if (curSoulCrystalNumLbl != null)
        {
            // soulCrystalValue is a long, so balances beyond the int range still print in full.
            curSoulCrystalNumLbl.text = soulCrystalValue.ToString();
        }
    }

    /// <summary>
    /// 显示自动分解复选框状态
    /// </summary>
    /// <param name="isShow"></param>
    private void ShowAutoDecomposeBtn(bool isShow)
    {
        if (autoDecomposeUIToggle != null)
        {
            // Only the checkbox changes here; autoDecompose keeps its value until a setup-info
            // reply arrives.
            autoDecomposeUIToggle.value = isShow;
        }
    }
    public override void OnHide()
    {
        // Nothing is unregistered on hide; all callbacks stay live until OnDestroy.
        base.OnHide();
    }

    public override void OnDestroy()
    {
        //解除对铭文数据的回调监听
        if (inscriptionDataManagerObj != null)
        {
            // Removes exactly the handlers added in OnShow: the two container delegates here, then
            // the money callback and message 624.
            if (inscriptionDataManagerObj.onViewRemoveDelegate != null)
            {
                inscriptionDataManagerObj.onViewRemoveDelegate.RemoveCalls(on_view_remove_SoulCrystal);
            }

            if (inscriptionDataManagerObj.onViewChangeDelegate != null)
            {
                inscriptionDataManagerObj.onViewChangeDelegate.RemoveCalls(on_view_object_property_change_SoulCrystal);
            }
        }
        //解除属性回调
        Instance.Get<MoneyData>().UnRegistCallback(OnSoulCryStalDataChanged);
        //解除自定义消息
        CustomSystem.UnRegistCustomCallback(624, RegistCallBackAndSynData);
        // Runs after unregistering, so no change callback can mark entries again while the toggles
        // are reset.
        ResetInsciptionBagData();
        //control
        closeBtn = null;
        curSoulCrystalNumLbl = null;
        addSoulCrystalNumLbl = null;
        inscriptionUIGrid = null;
        allSelectedBtn = null;
        decomposeBtn = null;
        autoDecomposeUIToggle = null;
        // Emptied after the toggles were reset, so no entry keeps selection state into the next
        // opening.
        if (selectedList != null && selectedList.Count > 0)
        {
            selectedList.Clear();
        }
        // The base destroy runs last, after every callback has been removed.
        base.OnDestroy();
    }
    #endregion
}
