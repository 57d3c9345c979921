/*
 * Lists the player's strength ratings per feature and links each row to the panel for that
 * feature. OnShow calls CheckAblityCfg.Init with LoadXMLcomplete, which sends a check-strength
 * custom message. LoadAblityData reads the public static m_ablityList and turns each unlocked
 * entry into a grid row. Each entry's type, from 1 to 9, picks its icon, caption, unlock check and
 * the panel opened on click. LoadAblityData also shrinks m_ablityList to the unlocked entries, so
 * a row's grid index matches its list index in ClickSubItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckAblityPanel : IView
{
    /// <summary>
    /// One feature's ratings: type selects the feature (1 to 9), and fullAblity is the maximum used
    /// to cap the current value and scale the slider.
    /// </summary>
    public class AblityInfo
    {
        public int type;
        public int currentAblity;
        public int standardAblity;
        public int fullAblity;
    }
    private UIButton m_closeBtn;
    private UIGrid m_Ablity_Grid;
    /// <summary>
    /// Static, so it is shared by all instances and outlives the view; OnDestroy clears it but
    /// leaves the list object in place.
    /// </summary>
    public static List<AblityInfo> m_ablityList = null;

    public CheckAblityPanel()
        : base("CheckAblityPanel")
    {
        this.isHideMainView = true;
        this.bEarlyZ = true;
        Vector3 vec = Vector3.zero;
        vec.x = 820;
        vec.y = 480;
        maskSize = vec;
    }

    public override void OnStart()
    {
        m_closeBtn = GetChild<UIButton>("CloseBtn");
        m_Ablity_Grid = GetChild<UIGrid>("AblityScroll/Grid");
        m_Ablity_Grid.enabled = true;
        m_Ablity_Grid.BindCustomCallBack(OnUpdateDataRow);
        m_Ablity_Grid.fnonClickSubItem = ClickSubItem;
        m_Ablity_Grid.StartCustom();
    }
    //点击条目打开相应面板
    public void ClickSubItem(UIGridItem item, GameObject subItem)
    {
        // Relies on m_ablityList holding exactly the rows added to the grid, in the same order,
        // which LoadAblityData ensures; an index past the end of the list is ignored.
        int index = item.GetIndex();
        if (m_ablityList == null || m_ablityList.Count < index + 1)
        {
            return;
        }
        // Each case opens its panel only if that panel is not already shown, so a second click
        // does nothing. Types 6 and 7 open StrengthenPanel on a given tab, and types 5 and 9 also
        // call back into the new view to choose a tab.
        switch (m_ablityList[index].type)
        {
            case 1:
                if (!GUIManager.HasView<StrengthenPanel>())
                {
                    GUIManager.ShowView<StrengthenPanel>();
                }
                break;
            case 2:
                if (!GUIManager.HasView<PetPanel>())
                {
                    GUIManager.ShowView<PetPanel>();
                }
                break;
            case 3:
                if (!GUIManager.HasView<MountsPanel>())
                {
                    GUIManager.ShowView<MountsPanel>();
                }
                break;
            case 4:
                if (!GUIManager.HasView<SkillPanel>())
                {
                    GUIManager.ShowView<SkillPanel>();
                }
                break;
            case 5:
                if (!GUIManager.HasView<CharacterPanel>())
                {
                    GUIManager.ShowView<CharacterPanel>();
                    GUIManager.CallViewFunc<CharacterPanel>(OnCharacterView);
                }
                break;
            case 6:
                if (!GUIManager.HasView<StrengthenPanel>())
                {
                    GUIManager.ShowView<StrengthenPanel>(new StrengthenPanel.PanelOpenParam()
                    {
                        tab = StrengthenPanel.TABNAME.GEMMOUNT
                    });
                }
                break;
            case 7:
                if (!GUIManager.HasView<StrengthenPanel>())
                {
                    GUIManager.ShowView<StrengthenPanel>(new StrengthenPanel.PanelOpenParam()
                    {
                        tab = StrengthenPanel.TABNAME.SOUL
                    });
                }
                break;
            case 8:
                if (!GUIManager.HasView<WingPanel>())
                {
                    GUIManager.ShowView<WingPanel>();
                }
                break;
            case 9:
                if (!GUIManager.HasView<WingPanel>())
                {
                    GUIManager.ShowView<WingPanel>();
                    GUIManager.CallViewFunc<WingPanel>(OnWingView);
                }
                break;
            default:
                break;
        }
    }
    private void OnCharacterView(IView vieww, params object[] args)
    {
        CharacterPanel target = vieww as CharacterPanel;
        if (target != null)
        {
            target.ClickMainTag(CharacterPanel.CharacterTagType.Rank);
        }
    }
    private void OnWingView(IView vieww, params object[] args)
    {
        WingPanel target = vieww as WingPanel;
        if (target != null)
        {
            // Switches to tab 1 only when an equipped wing exists and is activated; otherwise
            // WingPanel keeps the tab it opened on.
            WingInfoVo wingInfo = Instance.Get<WingDataManager>().GetCurEquipWing();
            if (wingInfo == null) { return; }
            //如果当前翅膀没激活显示未激活的翅膀列表，否则要打开的时强化界面
            if (!wingInfo.isActivated)
            { return; }
            target.OnClickTab(1);
        }
    }
    /// <summary>
    /// Reads mScripts in a fixed order: icon, caption, standard label, current label, slider,
    /// current/full label; scriptIndex walks them in that order.
    /// </summary>
    public void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        AblityInfo ablityData = item.oData as AblityInfo;
        int scriptIndex = 0;
        UISprite typeIcon = item.mScripts[scriptIndex++] as UISprite;
        UILabel typeText = item.mScripts[scriptIndex++] as UILabel;
        switch (ablityData.type)
        {
            case 1:
                typeIcon.spriteName = "zhuangbei";
                typeText.text = TextManager.GetUIString("UI290003");
                break;
            case 2:
                typeIcon.spriteName = "chongwu";
                typeText.text = TextManager.GetUIString("UI290004");
                break;
            case 3:
                typeIcon.spriteName = "zuoqi";
                typeText.text = TextManager.GetUIString("UI290005");
                break;
            case 4:
                typeIcon.spriteName = "jineng";
                typeText.text = TextManager.GetUIString("UI290006");
                break;
            case 5:
                typeIcon.spriteName = "junjie";
                typeText.text = TextManager.GetUIString("UI290007");
                break;
            case 6:
                typeIcon.spriteName = "baoshi"; 
                typeText.text = TextManager.GetUIString("UI60001");
                break;
            case 7:
                typeIcon.spriteName = "qihun"; 
                typeText.text = TextManager.GetUIString("UI60002");
                break;
            case 8:
                typeIcon.spriteName = "chibang";
                typeText.text = TextManager.GetUIString("UI20172");
                break;
            case 9:
                typeIcon.spriteName = "fuwen";
                typeText.text = TextManager.GetUIString("UI310170");
                break;
            default:
                break;
        }
        // Caps the current rating at the full value and writes it back into the row data. For
        // current 1200 and full 1000, the labels show 1000 and 1000/1000 and the slider gets 1.0.
        ablityData.currentAblity = ablityData.currentAblity > ablityData.fullAblity ? ablityData.fullAblity : ablityData.currentAblity;
        UILabel standardLabel = item.mScripts[scriptIndex++] as UILabel;
        standardLabel.text = ablityData.standardAblity.ToString();
        UILabel currentLabel = item.mScripts[scriptIndex++] as UILabel;
        currentLabel.text = ablityData.currentAblity.ToString();
        UISlider ablitySider = item.mScripts[scriptIndex++] as UISlider;
        // The cast to float comes before the division, so 500 out of 1000 gives 0.5 rather than
        // integer 0.
        float sliderValue = ((float)ablityData.currentAblity) / ablityData.fullAblity;
        ablitySider.value = sliderValue;
        UILabel currentFullLabel = item.mScripts[scriptIndex++] as UILabel;
        currentFullLabel.text = ablityData.currentAblity.ToString() + "/" + ablityData.fullAblity.ToString();
    }
    public void LoadXMLcomplete()
    {
        // This is the callback handed to CheckAblityCfg.Init in OnShow; it sends the
        // check-strength custom message.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHECK_STRENGTH);
    }
    public void LoadAblityData()
    {
        // A null or empty list adds no rows and leaves the list untouched.
        if (null == m_ablityList || m_ablityList.Count == 0)
        {
            return;
        }
        List<object> list = new List<object>();
        List<int> removeIndexList = new List<int>();
        int count = m_ablityList.Count;
        for (int i = 0; i < count; i++)
        {
            // Maps each type to the function-unlock key it depends on. Types 8 and 9 share Wing,
            // and any type outside 1 to 9 is checked against QianDao.
            FunctionType type = FunctionType.QianDao;
            if (m_ablityList[i].type == 1)
            {
                type = FunctionType.SheZhi;
            }
            else if (m_ablityList[i].type == 2)
            {
                type = FunctionType.XianlingJihuo_ChuZhan;
            }
            else if (m_ablityList[i].type == 3)
            {
                type = FunctionType.ZuoqiJihuo;
            }
            else if (m_ablityList[i].type == 4)
            {
                type = FunctionType.RenwuJinengShengji;
            }
            else if (m_ablityList[i].type == 5)
            {
                type = FunctionType.JunjieYindao;
            }
            else if (m_ablityList[i].type == 6)
            {
                type = FunctionType.BaoshiXiangqian;
            }
            else if (m_ablityList[i].type == 7)
            {
                type = FunctionType.QiHun;
            }
            else if (m_ablityList[i].type == 8)
            {
                type = FunctionType.Wing;
            }
            else if (m_ablityList[i].type == 9)
            {
                type = FunctionType.Wing;
            }
            // Locked features are remembered by index. Unlocked ones become new AblityInfo rows
            // whose standard and full values come from CheckAblityCfg, with second argument 1 and
            // 0 respectively.
            if (!FunctionUnLockDataManager.CheckOpenFunction(type))
            {
                removeIndexList.Add(i);
            }
            else
            {
                AblityInfo data = new AblityInfo();
                data.type = m_ablityList[i].type;
                data.currentAblity = m_ablityList[i].currentAblity;
                data.standardAblity = CheckAblityCfg.GetConfigDataByType(m_ablityList[i].type, 1);
                data.fullAblity = CheckAblityCfg.GetConfigDataByType(m_ablityList[i].type, 0);
                list.Add(data);
            }
        }
        m_Ablity_Grid.AddCustomDataList(list);
        // Locked entries are nulled first and then filtered out, which keeps the stored indices
        // valid while marking. For example, with types 1, 4 and 8 where 4 is locked, the list
        // becomes 1, 8 at indices 0 and 1, matching the grid.
        for (int i = 0; i < removeIndexList.Count; i++)
        {
            m_ablityList[removeIndexList[i]] = null;
        }
        List<AblityInfo> removeList = new List<AblityInfo>();
        for (int i = 0; i < m_ablityList.Count; i++)
        {
            if (m_ablityList[i] != null)
            {
                removeList.Add(m_ablityList[i]);
            }
        }
        m_ablityList = removeList;
    }

    public override void OnShow()
    {
        base.OnShow();
        CheckAblityCfg.Init(LoadXMLcomplete);
    }

    /// <summary>
    /// Clears the shared static list, which would otherwise keep its entries after the view is
    /// gone.
    /// </summary>
    public override void OnDestroy()
    {
        if (m_ablityList != null)
        {
            m_ablityList.Clear();
        }
        m_closeBtn = null;
        m_Ablity_Grid = null;
        base.OnDestroy();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_closeBtn.gameObject)
        {
            OnClickCloseBtnHandler();
        }
    }

    private void OnClickCloseBtnHandler()
    {
        GUIManager.DestroyView<CheckAblityPanel>();
    }
}
