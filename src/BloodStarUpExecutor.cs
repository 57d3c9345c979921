/*
 * Drives the star-upgrade tab of a bloodline panel: it binds widgets under a given prefab root,
 * redraws them for one bloodline record on each Refresh, and turns clicks into server commands or
 * tab switches on the owning panel. Refresh stores the record and remembers its index in
 * beforeIndex, so redrawing the same bloodline does not recenter the scrolling list. Dragging the
 * list raises a ChangeBloodInfoVo event carrying the centred entry's 1-based index. The upgrade
 * button sends the eat mode chosen by the two toggles. The constructor runs OnStart before
 * anything else because every other method reads the fields it binds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements the tab interface so the owning bloodline panel can refresh, show, hide and route
/// clicks to this tab.
/// </summary>
public class BloodStarUpExecutor : IBloodPanelTab
{
    //右区域
    private GameObject m_prefab;
    private UISprite bloodSprite;//当前血脉
    private UILabel bloodNameLabel;//血脉名称
    private UIGrid itemsGrid;//材料区域
    private UILabel costLabel;//消耗费用
    private UINumLabel LblPowerValue;//战力值
    private GameObject levelUpBtn;//升级按钮
    private UISprite expBall;//升级经验槽
    private UILabel nowExpLabel;//当前经验值Label
    private UIGrid bloodGrid;//左侧血脉列表
    private UICenterOnChild centerOnChild;//拖拽需要调用的一个脚本
    private GameObject tipLabel;//当前无可用道具提示
    private Transform stoneTrans;//共鸣石位置

    private GameObject switchStoneBtn;//切换共鸣石按钮
    private GameObject upStoneBtn;//提升共鸣石按钮

    private UIToggle eatOneToggle;//选择吃一颗原石
    private UIToggle eatTenToggle;//选择吃十颗原石

    //Tabs
    private List<UILabel> propList = new List<UILabel>();
    private List<UILabel> nextPropList = new List<UILabel>();

    private List<UIGridItem> bloodItemList = new List<UIGridItem>(); //血脉栏子物体列表
    private Transform shineTab;//点亮的Tab

    private List<Transform> emptyTabs = new List<Transform>();//空的Tab集合

    GameObject starTipsObj = null;
    private MountBloodTipsLittlePanel starTipsExecutor = null;//星级升级提示

    Transform itemSlot1;
    Transform itemSlot2;

    private BloodInfoVo mBloodInfoVo = null;//当前的想要查看的血脉信息
    /// <summary>
    /// Starts at -1 so the first Refresh never matches a real index and always recenters the list.
    /// </summary>
    private int beforeIndex = -1;

    /// <summary>
    /// Keyed by 1-based bloodline index and filled lazily in DisplayStarUpInfo; entries are never
    /// removed, so each bloodline's star sprites are searched for only once.
    /// </summary>
    private Dictionary<int, List<UISprite>> allStarDic = new Dictionary<int, List<UISprite>>();//所有星星的字典

    /// <summary>
    /// Multiplied by the per-star money cost in DisplayCosts to give the total shown in costLabel.
    /// </summary>
    private int totalCostCount = 0;//一个血脉强化共需要投入原石的数量
    private PackItemInfo tempPackInfo = null;

    private MountsBloodPanel mBloodPanel = null;//血脉界面的引用

    #region 合成原石相关
    /// <summary>
    /// Sent to the server as an int in the upgrade command, so EatOne goes out as 0 and EatTen as
    /// 1.
    /// </summary>
    enum EATTYPE
    {
        EatOne = 0,
        EatTen,
    }

    /// <summary>
    /// Stays EatOne until a toggle is switched on; switching a toggle off leaves it unchanged.
    /// </summary>
    private EATTYPE curEatType = EATTYPE.EatOne;
    #endregion

    /// <summary>
    /// A null root is only logged; OnStart still runs and reads children from it, so the prefab
    /// must contain every path OnStart looks up.
    /// </summary>
    public BloodStarUpExecutor(GameObject propTrans,MountsBloodPanel bloodPanel)
    {
        if (propTrans == null)
        {
            LogSystem.Log("BloodStarUpExecutor transform is null,please check BloodPanel prefab!");
        }
        m_prefab = propTrans;
        mBloodPanel = bloodPanel;
        OnStart();
    }

    private void OnStart()
    {
        // Widgets are found by fixed child paths. The five bloodline items and five tabs are added
        // in order, so list position i stands for bloodline index i + 1.
        bloodNameLabel = IView.GetChild<UILabel>("Title", m_prefab);
        LblPowerValue = IView.GetChild<UINumLabel>("Power/LblPowerValue", m_prefab);
        UILabel prop;
        prop = IView.GetChild<UILabel>("Props/Prop1", m_prefab);
        propList.Add(prop);
        prop = IView.GetChild<UILabel>("Props/Prop2", m_prefab);
        propList.Add(prop);
        prop = IView.GetChild<UILabel>("Props/Prop3", m_prefab);
        propList.Add(prop);
        prop = IView.GetChild<UILabel>("Props/Prop4", m_prefab);
        propList.Add(prop);
        prop = IView.GetChild<UILabel>("Props/Prop5", m_prefab);
        propList.Add(prop);
        prop = IView.GetChild<UILabel>("Props/Prop1/NextProp", m_prefab);
        nextPropList.Add(prop);
        prop = IView.GetChild<UILabel>("Props/Prop2/NextProp", m_prefab);
        nextPropList.Add(prop);
        prop = IView.GetChild<UILabel>("Props/Prop3/NextProp", m_prefab);
        nextPropList.Add(prop);
        prop = IView.GetChild<UILabel>("Props/Prop4/NextProp", m_prefab);
        nextPropList.Add(prop);
        prop = IView.GetChild<UILabel>("Props/Prop5/NextProp", m_prefab);
        nextPropList.Add(prop);
        costLabel = IView.GetChild<UILabel>("Consumes/Consume", m_prefab);
        tipLabel = IView.GetChild("NoItemTipLabel", m_prefab);
        tipLabel.gameObject.SetActive(false);

        levelUpBtn = IView.GetChild("Panel/StrengthBtn", m_prefab);
        expBall = IView.GetChild<UISprite>("Panel/StrengthBtn/BallSprite", m_prefab);
        nowExpLabel = IView.GetChild<UILabel>("Panel/StrengthBtn/ExpLabel", m_prefab);
        bloodGrid = IView.GetChild<UIGrid>("Bloods/Grid", m_prefab);
        // Star icons inside each grid item report their clicks through this callback to
        // OnClickSubGridItem.
        bloodGrid.fnonClickSubItem = OnClickSubGridItem;
        if (bloodGrid != null)
        {
            centerOnChild = bloodGrid.GetComponent<UICenterOnChild>();
            if (centerOnChild != null)
            {
                // Called once a drag has snapped a child to the centre, which lets OnDragFinished
                // switch the shown bloodline.
                centerOnChild.onFinished = OnDragFinished;
            }
        }

        UIGridItem gridItem;
        // Order matters: OnDragFinished turns the position in this list into the bloodline index,
        // and DisplayStarUpInfo reads back by index - 1.
        gridItem = IView.GetChild<UIGridItem>("Bloods/Grid/BloodItem_1", m_prefab);
        bloodItemList.Add(gridItem);
        gridItem = IView.GetChild<UIGridItem>("Bloods/Grid/BloodItem_2", m_prefab);
        bloodItemList.Add(gridItem);
        gridItem = IView.GetChild<UIGridItem>("Bloods/Grid/BloodItem_3", m_prefab);
        bloodItemList.Add(gridItem);
        gridItem = IView.GetChild<UIGridItem>("Bloods/Grid/BloodItem_4", m_prefab);
        bloodItemList.Add(gridItem);
        gridItem = IView.GetChild<UIGridItem>("Bloods/Grid/BloodItem_5", m_prefab);
        bloodItemList.Add(gridItem);

        //解锁引导相关
        stoneTrans = IView.GetChild("Panel/StoneItem/Solt", m_prefab).transform;

        switchStoneBtn = IView.GetChild("Panel/StoneItem/SwitchBtn", m_prefab);
        upStoneBtn = IView.GetChild("Panel/StoneItem/UpBtn", m_prefab);

        //合成一颗原石
        eatOneToggle = IView.GetChild<UIToggle>("Panel/Toggle/ChooseOne", m_prefab);
        // The handlers check the toggle's value, so only the toggle being switched on changes
        // curEatType.
        eatOneToggle.onChange.Add(new EventDelegate(this.OnClickEatOneToggle));
        //合成十颗原石
        eatTenToggle = IView.GetChild<UIToggle>("Panel/Toggle/ChooseTen", m_prefab);
        eatTenToggle.onChange.Add(new EventDelegate(this.OnClickEatTenToggle));

        // The highlight is moved onto the position of one of the five empty tabs by
        // SetShineTabIndex.
        shineTab = IView.GetChild("Panel/Tabs/ShineSprite", m_prefab).transform;
        Transform tabTrans;
        tabTrans = IView.GetChild("Panel/Tabs/EmptyTabs/Tab1", m_prefab).transform;
        emptyTabs.Add(tabTrans);
        tabTrans = IView.GetChild("Panel/Tabs/EmptyTabs/Tab2", m_prefab).transform;
        emptyTabs.Add(tabTrans);
        tabTrans = IView.GetChild("Panel/Tabs/EmptyTabs/Tab3", m_prefab).transform;
        emptyTabs.Add(tabTrans);
        tabTrans = IView.GetChild("Panel/Tabs/EmptyTabs/Tab4", m_prefab).transform;
        emptyTabs.Add(tabTrans);
        tabTrans = IView.GetChild("Panel/Tabs/EmptyTabs/Tab5", m_prefab).transform;
        emptyTabs.Add(tabTrans);

        //星级提升时的提示面板
        starTipsObj = IView.GetChild("Panel/MountBloodTipsLittlePanel", m_prefab);
        starTipsExecutor = new MountBloodTipsLittlePanel(starTipsObj);
        // The star tips panel starts hidden and is filled only when a star icon is clicked.
        starTipsExecutor.JustHide();

        itemSlot1 = IView.GetChild("Panel/Toggle/ChooseOne/Solt", m_prefab).transform;
        itemSlot2 = IView.GetChild("Panel/Toggle/ChooseTen/Solt", m_prefab).transform;

        //设置升级的原料图标
        //原石的图标
        UITexture stoneIcon = stoneTrans.GetComponentInChildren<UITexture>();
        UITexture iconOne = itemSlot1.GetComponentInChildren<UITexture>();
        UITexture iconTen = itemSlot2.GetComponentInChildren<UITexture>();

        if (stoneIcon != null)
        {
            UtilTools.SetMainTexture(stoneIcon, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "PItem2050104"));
        }
        if (iconOne != null)
        {
            UtilTools.SetMainTexture(iconOne, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "PItem2040201"));
        }
        if (iconTen != null)
        {
            UtilTools.SetMainTexture(iconTen, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "PItem2040201"));
        }
    }
    

    /// <summary>
    /// Dispatches by sender identity. Anything that is not one of the known buttons or the stone
    /// slot is passed to the star tips panel.
    /// </summary>
    public void OnClick(GameObject sender, object param)
    {        
        if (sender.Equals(levelUpBtn))//点击强化按钮的话
        {
            //检测消耗品是否不足，不足则发送获取物品的协议
            List<string> toolItemList = ItemManager.GetItemScriptInfo("RideEquipItem");
            if (toolItemList != null && toolItemList.Count > 0)
            {
                string keyId = toolItemList[0];
                int curCount = PackageDataManager.Instance.GetCertainKindItemCount("RideEquipItem", keyId);
                if (curCount <= 0)//没有消耗品的话
                {
                    SystemText.ShowMsgTips(TextManager.GetString("UIBlood0034"), PromptType.Style.OK);

                    // When the material is missing, a link of type 1 for that item is looked up to
                    // show where to get it; without a link only an alert is shown.
                    LinkVo linkVO = LinkDataManager.GetLinkByTypeAndConfigID(1, keyId);
                    if (null == linkVO)
                    {
                        PetTool.Alert(TextManager.GetUIString("UI210110"));
                        return;
                    }
                    LinkTipPanel.Show(linkVO, levelUpBtn.transform.position, "MountsPanel,MountsBloodPanel", true);
                    return;
                }
            }
            // Sends the upgrade operation, the current bloodline index and the eat mode. It needs
            // mBloodInfoVo, so Refresh must have been called first.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE_EQUIP, (int)BloodTool.EquipOprateType.UpQuality, mBloodInfoVo.bloodIndex, (int)curEatType);
        }
        else if (sender.Equals(switchStoneBtn))
        {
            OpenStoneAttachPanel();
        }
        else if (sender.Equals(upStoneBtn))
        {
            if (mBloodPanel != null)
            {
                mBloodPanel.OpenTab((int)BloodTool.TabKey.StoneUpTab);
            }
        }
        else if (sender.Equals(stoneTrans.gameObject))
        {
            // Clicking the stone slot opens the attach tab only when no stone is equipped on this
            // bloodline; otherwise the click does nothing.
            SoulStoneInfoVo vo = Instance.Get<BloodDataManager>().GetSoulStoneInfoByBloodIndex(mBloodInfoVo.bloodIndex);
            if (null == vo)
            {
                OpenStoneAttachPanel();
            }
        }
        else
        {
            starTipsExecutor.OnClick(sender, param);
        }
        
    }

    private void OpenStoneAttachPanel()
    {
        if (mBloodPanel != null)
        {
            mBloodPanel.OpenTab((int)BloodTool.TabKey.StoneAttachTab);
        }
    }

    /// <summary>
    /// beforeIndex must be compared before it is overwritten. Example: the first Refresh with index
    /// 2 sees -1, passes false and recenters; a second Refresh with 2 passes true and leaves the
    /// list where it is.
    /// </summary>
    public void Refresh(BloodInfoVo bloodInfoVo)
    {
        m_prefab.SetActive(true);
        mBloodInfoVo = bloodInfoVo;
        DisplayStarUpInfo(mBloodInfoVo.bloodIndex == beforeIndex);
        beforeIndex = mBloodInfoVo.bloodIndex;
        DisplayPowerValue();
    }

    public BloodTool.TabKey GetTabType
    {
        get
        {
            return BloodTool.TabKey.LevelUpTab;
        }
    }

    public bool IsShow
    {
        get
        {
            // Reads false whenever a parent is inactive, even if this root itself is active.
            return m_prefab.activeInHierarchy;
        }
    }

    public void JustHide()
    {
        m_prefab.SetActive(false);
    }

    /// <summary>
    /// Drops the label references, empties both property lists and disposes the tips panel; the tab
    /// should not be refreshed afterwards.
    /// </summary>
    public void Dispose()
    {
        bloodNameLabel = null;
        for (int i = 0; i < propList.Count; i++)
        {
            propList[i] = null;
        }
        propList.Clear();
        for (int j = 0; j < nextPropList.Count; j++)
        {
            nextPropList[j] = null;
        }
        nextPropList.Clear();
        costLabel = null;
        levelUpBtn = null;
        LblPowerValue = null;
        starTipsExecutor.Dispose();
    }

    /// <summary>
    /// Only acts when the centred object is one of the five bloodline items.
    /// </summary>
    public void OnDragFinished()
    {
        GameObject centerObj = centerOnChild.centeredObject;//当前被摆放到中间的游戏物体
        if (centerObj)
        {
            UIGridItem gridItem = centerObj.GetComponent<UIGridItem>();
            if (gridItem != null)
            {
                // IndexOf gives -1 for an unknown item, which becomes 0 and is skipped. Centring
                // BloodItem_3 gives index 3, and the highlight is moved before the event is sent.
                int index = bloodItemList.IndexOf(gridItem) + 1;
                if (index != 0)
                {
                    ClientEvent evt = ClientEvent.GetClientEvent();
                    evt.eventType = CEventType.ChangeBloodInfoVo;
                    evt.args = new object[] { index };
                    SetShineTabIndex(index);
                    CEventSystem.GetInstance().DispatchIMEvent(evt);
                }
            }
        }
    }

    /// <summary>
    /// 设置点亮的Tab位置
    /// </summary>
    /// <param name="nBloodIndex"></param>
    private void SetShineTabIndex(int nBloodIndex)
    {
        // Expects a 1-based index from 1 to 5 to match the five empty tabs; 3 uses emptyTabs[2].
        shineTab.localPosition = emptyTabs[nBloodIndex - 1].localPosition;
    }

    /// <summary>
    /// 点击曼陀罗九阶之类的底下的星级图标
    /// </summary>
    /// <param name="item"></param>
    /// <param name="subItem"></param>
    public void OnClickSubGridItem(UIGridItem item, GameObject subItem)
    {
        if (item == null || subItem == null)
        {
            return;
        }
        string childName = subItem.name;
        // Star icons are named Star_N with N counted from 0. A name that fails to parse is treated
        // as star 0.
        if (childName.Contains("Star_"))
        {
            string starStr = childName.Replace("Star_", string.Empty);
            int star = UtilTools.IntParse(starStr, 0);

            // Quality config IDs appear to count from 1, so star N is looked up as ID N + 1.
            BloodQualityConfig bloodQuaCfg = BloodConfigManager.GetQualityConfigByID(star + 1);
            if (bloodQuaCfg != null)
            {
                int realStar = BloodConfigManager.GetRealStar(mBloodInfoVo.bloodQuality, mBloodInfoVo.bloodStar);
                // With realStar 3, clicking Star_2 gives 2 < 3 and the tips open with mode 0;
                // clicking Star_3 or higher opens them with -1.
                if (star < realStar)
                {
                    //点击的星级比现有的星级虚拟后面一个等级，能点击查看
                    starTipsExecutor.RefreshBloodInfo(bloodQuaCfg.quality, bloodQuaCfg.stars, mBloodInfoVo.bloodLevel, mBloodInfoVo.bloodIndex, 0);
                }
                else
                {
                    starTipsExecutor.RefreshBloodInfo(bloodQuaCfg.quality, bloodQuaCfg.stars, mBloodInfoVo.bloodLevel, mBloodInfoVo.bloodIndex, -1);
                }
            }
        }
    }

    /// <summary>
    /// 显示星级提升的相关信息,isRefresh标记是否是刷新现在显示的界面？
    /// </summary>
    private void DisplayStarUpInfo(bool isRefresh)
    {
        // Recenters only when a different bloodline is shown, so a plain refresh does not jerk a
        // list the player may be dragging.
        if (!isRefresh && centerOnChild != null)//切换到新的血脉之后需要对准原血脉栏的位置
        {
            centerOnChild.CenterOn(bloodItemList[mBloodInfoVo.bloodIndex - 1].transform);
        }
        SetShineTabIndex(mBloodInfoVo.bloodIndex);
        BloodMainConfig mainConfig = BloodConfigManager.GetMainConfigByIndex(mBloodInfoVo.bloodIndex);
        bloodNameLabel.text = TextManager.GetUIString(mainConfig.bloodName);

        //显示几个星级
        int totalStar = BloodConfigManager.TotalStar; //强化遗种的总星数

        UIGridItem gridItem = bloodItemList[mBloodInfoVo.bloodIndex - 1];
        if (gridItem == null)
        {
            return;
        }

        // Collects Star_0 to Star_(totalStar - 1) under Stars. Missing children are skipped, so
        // the cached list can be shorter than totalStar.
        if (!allStarDic.ContainsKey(mBloodInfoVo.bloodIndex))
        {
            List<UISprite> starSpriteLst = new List<UISprite>();
            Transform starsParenTrans = gridItem.transform.Find("Stars");
            for (int i = 0; i < totalStar; i++)
            {
                string starItem = UtilTools.StringBuilder("Star_", i);
                Transform starTrans = starsParenTrans.Find(starItem);
                if (starTrans != null)
                {
                    UISprite starSprite = starTrans.GetComponent<UISprite>();
                    if (starSprite != null)
                    {
                        starSpriteLst.Add(starSprite);
                    }
                }
            }
            allStarDic.Add(mBloodInfoVo.bloodIndex, starSpriteLst);
        }

        //变灰，或者点亮
        List<UISprite> lightStarSpriteLst = allStarDic[mBloodInfoVo.bloodIndex];
        int realStar = BloodConfigManager.GetRealStar(mBloodInfoVo.bloodQuality, mBloodInfoVo.bloodStar);
        // The first realStar sprites are lit white and the rest black; with realStar 4 and nine
        // sprites, four are white and five black.
        for (int i = 0; i < lightStarSpriteLst.Count; i++)
        {
            if (i < realStar)
            {
                lightStarSpriteLst[i].color = Color.white;
            }
            else
            {
                lightStarSpriteLst[i].color = Color.black;
            }
        }

        BloodQualityConfig qualityConfig = BloodConfigManager.GetQualityConfigByQuality(mBloodInfoVo.bloodQuality, mBloodInfoVo.bloodStar);
        if (qualityConfig != null)
        {
            //需要判断是否有下一级，没有就不用显示了。
            BloodQualityConfig nextConfig = BloodConfigManager.GetQualityConfigByID(qualityConfig.ID + 1);
            if (nextConfig != null)
            {
                // The float multiply avoids integer division; 30 exp toward an UpExp of 120 fills
                // the bar to 0.25 and shows 30/120.
                expBall.fillAmount = mBloodInfoVo.bloodExp * 1.0f / qualityConfig.UpExp;
                nowExpLabel.text = UtilTools.StringBuilder(mBloodInfoVo.bloodExp, "/", qualityConfig.UpExp);
            }
            else
            {
                expBall.fillAmount = 0;
                nowExpLabel.text = UtilTools.StringBuilder(0, "/", 0);
            }
        }

        //显示原石道具相关////////////////////
        SoulStoneInfoVo soulVo = Instance.Get<BloodDataManager>().GetSoulStoneInfoByBloodIndex(mBloodInfoVo.bloodIndex);
        if (soulVo!=null)
        {
            PackItemInfo item = Instance.Get<ShowTip>().GetItemInfo(soulVo.stoneID, 1);
            if (item != null)
            {
                ItemObjectShow.SingleItemShow(item, stoneTrans, 0, null, false, 0, 0);
                UILabel nameLabel = stoneTrans.Find("ItemName").GetComponent<UILabel>();
                nameLabel.text = BloodTool.GetSoulStoneName(soulVo.stoneID, 0, soulVo.stoneType);
            }
            else
            {
                ItemObjectShow.SingleItemShow(null, stoneTrans, 0, null, false, 0, 0);
            }
        }
        else//共鸣石未装备
        {
            ItemObjectShow.SingleItemShow(null, stoneTrans, 0, null, false, 0, 0);
            // An empty slot gets a placeholder quality sprite and a fixed text.
            UISprite qualitySprite = stoneTrans.FindChild("Quality").GetComponent<UISprite>();
            qualitySprite.spriteName = "kong";
            UILabel nameLabel = stoneTrans.Find("ItemName").GetComponent<UILabel>();
            nameLabel.text = TextManager.GetUIString("UIBlood0055");
        }
        
        /////////////////////////////////////////
        //显示合成原石相关////////////////////////
        List<string> items = ItemManager.GetItemScriptInfo("RideEquipItem");
        if (items != null && items.Count > 0)
        {
            string keyId = items[0];
            PackItemInfo item = Instance.Get<ShowTip>().GetItemInfo(keyId, 1);
            ItemObjectShow.SingleItemShow(item, itemSlot1, 0, null, false, 0, 0);
            ItemObjectShow.SingleItemShow(item, itemSlot2, 0, null, false, 0, 0);
        }
        //////////////////////////////////////////

        UITexture bgTex = null;//血脉具体项的贴图
        // The background texture is looked up on the bloodline's own grid item and set from its
        // main config by SetBg.
        Transform bgTrans = gridItem.transform.FindChild("BgTexture");
        if (bgTrans != null)
        {
            bgTex = bgTrans.GetComponent<UITexture>();
        }
        if (bgTex != null)
        {
            SetBg(bgTex, mBloodInfoVo.bloodIndex);
        }
    }

    /// <summary>
    /// 显示战力值
    /// </summary>
    private void DisplayPowerValue() 
    {
        if (LblPowerValue != null) 
        {
            int nPowerNum = 0; //战斗力值
            // The cast drops any fractional part of the power value before it is written as text.
            nPowerNum = (int)BloodConfigManager.GetBloodPowerValue(mBloodInfoVo.bloodIndex);
            LblPowerValue.WriteConstomNumText(nPowerNum.ToString(), "zdl", string.Empty);
        }
    }

    private void SetBg(UITexture bgTex, int nBloodIndex)
    {
        if (bgTex == null)
        {
            return;
        }
        BloodMainConfig mainConfig = BloodConfigManager.GetMainConfigByIndex(nBloodIndex);
        if (mainConfig == null)
        {
            return;
        }
        // The texture path joins the background folder, the xuemai_ prefix and the icon name from
        // the main config.
        string texPath = UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "xuemai_", mainConfig.bloodIcon);
        UtilTools.SetMainTexture(bgTex, texPath);
    }

    //////////////////////////////////////////////////////////////////////////

    void OnClickEatOneToggle()
    {
        if (eatOneToggle.value)
        {
            curEatType = EATTYPE.EatOne;
        }
    }
    void OnClickEatTenToggle()
    {
        if (eatTenToggle.value)
        {
            curEatType = EATTYPE.EatTen;
        }
    }

    /// <summary>
    /// 显示消费有多少金券相关
    /// </summary>
    void DisplayCosts()
    {
        // Looks up the config for the next star. If there is none, the cost shows 0; otherwise a
        // per-star cost of 50 with totalCostCount 10 shows 500.
        BloodQualityConfig qualityConfig = BloodConfigManager.GetQualityConfigByQuality(mBloodInfoVo.bloodQuality, mBloodInfoVo.bloodStar + 1);
		if (null == qualityConfig)
		{
			costLabel.text = TextManager.GetString("UIBlood0019",0);
            return;
		}
        int totalCost = qualityConfig.UpMoney * totalCostCount;
        costLabel.text = TextManager.GetString("UIBlood0019", totalCost);
    }
}
