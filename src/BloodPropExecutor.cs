/*
 * Drives the properties tab of the blood panel, showing the summed attributes of all blood entries
 * and a grid with the soul stone set into each one. The constructor binds twelve labels, the stone
 * grid, its table and the soul stone suit child before anything is shown. Refresh activates the
 * tab and recomputes both parts from BloodDataManager for indexes 1 to the configured maximum. It
 * then re-lays out the table and stores the given entry for the suit button. The grid hands each
 * item to UpdateStoneItemGrid to fill.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvaLor;
using ZenvaLor.Interface;

//属性面板执行类.
public class BloodPropExecutor : IBloodPanelTab
{
    /// <summary>
    /// Root of the tab; its active state is the tab's visibility.
    /// </summary>
    private GameObject m_prefab;

    //当前使用的英气信息.
    private BloodInfoVo mBloodInfo;
    private UIGrid stoneGrid;
    private UITable propTable;
    private GameObject soulStoneSuitObj;
    private SoulStoneSuit stoneSuitExecutor;
    private GameObject m_BtnSoulStoneSuit;

    /// <summary>
    /// Labels Prop1 to Prop12 in order, filled by BloodTool.DisplayProps with the combined
    /// attributes.
    /// </summary>
    private List<UILabel> totalInfoPropList = new List<UILabel>();

    /// <summary>
    /// One grid entry: the blood index, plus the stone set in it, or null for an empty slot.
    /// </summary>
    private class stStoneInfo
    {
        public int nBloodIndex;
        public SoulStoneInfoVo infoVo;
    }

    public BloodPropExecutor(GameObject propTrans)
    {
        // A null root is only logged, not rejected.
        if (propTrans == null)
        {
            LogSystem.Log("BloodPropExecutor transform is null,please check BloodPanel prefab!");
        }
        m_prefab = propTrans;
        OnStart();
    }

    private void OnStart()
    {
        UILabel label;
        label = IView.GetChild<UILabel>("PropPanel/Table/PropPart/Prop1", m_prefab);
        totalInfoPropList.Add(label);
        label = IView.GetChild<UILabel>("PropPanel/Table/PropPart/Prop2", m_prefab);
        totalInfoPropList.Add(label);
        label = IView.GetChild<UILabel>("PropPanel/Table/PropPart/Prop3", m_prefab);
        totalInfoPropList.Add(label);
        label = IView.GetChild<UILabel>("PropPanel/Table/PropPart/Prop4", m_prefab);
        totalInfoPropList.Add(label);
        label = IView.GetChild<UILabel>("PropPanel/Table/PropPart/Prop5", m_prefab);
        totalInfoPropList.Add(label);
        label = IView.GetChild<UILabel>("PropPanel/Table/PropPart/Prop6", m_prefab);
        totalInfoPropList.Add(label);
        label = IView.GetChild<UILabel>("PropPanel/Table/PropPart/Prop7", m_prefab);
        totalInfoPropList.Add(label);
        label = IView.GetChild<UILabel>("PropPanel/Table/PropPart/Prop8", m_prefab);
        totalInfoPropList.Add(label);
        label = IView.GetChild<UILabel>("PropPanel/Table/PropPart/Prop9", m_prefab);
        totalInfoPropList.Add(label);
        label = IView.GetChild<UILabel>("PropPanel/Table/PropPart/Prop10", m_prefab);
        totalInfoPropList.Add(label);
        label = IView.GetChild<UILabel>("PropPanel/Table/PropPart/Prop11", m_prefab);
        totalInfoPropList.Add(label);
        label = IView.GetChild<UILabel>("PropPanel/Table/PropPart/Prop12", m_prefab);
        totalInfoPropList.Add(label);

        stoneGrid = IView.GetChild<UIGrid>("PropPanel/Table/StonePart/Grid", m_prefab);
        // The grid calls UpdateStoneItemGrid to fill each item from its stStoneInfo data.
        stoneGrid.BindCustomCallBack(this.UpdateStoneItemGrid);
        stoneGrid.StartCustom();

        propTable = IView.GetChild<UITable>("PropPanel/Table", m_prefab);

        m_BtnSoulStoneSuit = IView.GetChild("BtnSoulStoneSuit", m_prefab);
        soulStoneSuitObj = IView.GetChild("SoulStoneSuit", m_prefab);
        stoneSuitExecutor = new SoulStoneSuit(soulStoneSuitObj);
    }

	public void OnClick(GameObject sender, object param)
	{
		// The suit button opens the suit view with the entry stored by the last Refresh, which is
		// null until Refresh has run. Every other click goes to the suit executor.
		if (sender.Equals(m_BtnSoulStoneSuit))
		{
			stoneSuitExecutor.Refresh(mBloodInfo);
		}else
		{
			stoneSuitExecutor.OnClick(sender,param);
		}
    }

    /// <summary>
    /// What is displayed does not depend on bloodInfoVo; it is stored only for the suit button.
    /// Reposition runs after both parts are filled, so the table lays out their new sizes.
    /// </summary>
    public void Refresh(BloodInfoVo bloodInfoVo)
    {
        m_prefab.SetActive(true);
        DisplayPropInfo();
        DisplayStoneInfo();
        propTable.Reposition();

        mBloodInfo = bloodInfoVo;
    }

    public BloodTool.TabKey GetTabType
    {
        get
        {
            return BloodTool.TabKey.PropTab;
        }
    }

    public bool IsShow
    {
        get
        {
            // activeInHierarchy is false whenever a parent is inactive, even if JustHide was never
            // called.
            return m_prefab.activeInHierarchy;
        }
    }

    public void JustHide()
    {
        m_prefab.SetActive(false);
    }

    public void Dispose()
    {
        // Clears the grid's data before dropping it; the root and table references are left as
        // they are.
        for (int i = 0; i < totalInfoPropList.Count; ++i)
        {
            totalInfoPropList[i] = null;
        }
        totalInfoPropList.Clear();

        if (stoneGrid != null)
        {
            stoneGrid.ClearCustomGrid();
            stoneGrid = null;
        }

        m_BtnSoulStoneSuit = null;
        stoneSuitExecutor = null;
        soulStoneSuitObj = null;
    }


    //显示总的英气属性信息.
    private void DisplayPropInfo()
    {
        PropPack totalPack = new PropPack();

        // Sums the config packages of every existing entry. Indexes without an entry are skipped,
        // and if there are none the labels get an empty pack.
        int maxBloodIndex = BloodConfigManager.GetMaxBloodIndex();
        for (int i = 1; i <= maxBloodIndex; ++i)
        {
            BloodInfoVo vo = Instance.Get<BloodDataManager>().GetBloodVoByIntex(i);
            if (vo == null)
                continue;
            PropPack pack = BloodConfigManager.GetBloodTotalPackage(vo);
            totalPack.CombinePack(pack);
        }

        if (totalPack != null)
        {
            BloodTool.DisplayProps(totalPack, ref totalInfoPropList, 1);
        }
    }
    //显示魂石信息.

    private void DisplayStoneInfo()
    {
        // The grid is emptied and rebuilt on each Refresh. Every index gets an item even without a
        // stone: with a maximum of 6 and stones in 2 and 5, six items are added and four show as
        // empty slots.
        stoneGrid.ClearCustomGrid();

        int maxBloodIndex = BloodConfigManager.GetMaxBloodIndex();
        for (int i = 1; i <= maxBloodIndex; ++i)
        {
            SoulStoneInfoVo infoVo = Instance.Get<BloodDataManager>().GetSoulStoneInfoByBloodIndex(i);
            stStoneInfo si = new stStoneInfo();
            si.nBloodIndex = i;
            if (infoVo != null)
            {
                si.infoVo = infoVo;
            }
            stoneGrid.AddCustomData(si);
        }
        stoneGrid.transform.parent.gameObject.SetActive(true);
        stoneGrid.UpdateCustomView();
    }

    void UpdateStoneItemGrid(UIGridItem item)
    {
        // Items without data or scripts are left untouched.
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        stStoneInfo info = item.oData as stStoneInfo;
        Transform T = item.transform;
        Transform transStone = T.Find("SoulStone");
        Transform transBlood = T.Find("BloodIcon");

        Transform trans_Name = transStone.FindChild("ItemName");
        UILabel lab_Name = null;
        if (trans_Name != null)
        {
            lab_Name = trans_Name.GetComponent<UILabel>();
        }

        //英气类型
        DisplayBloodIcon(transBlood, info.nBloodIndex);

        // Empty slot: the quality sprite becomes kong, the icon texture and material are cleared,
        // and the name shows a grey placeholder text.
        if (info.infoVo == null)
        {
            Transform transQuality = transStone.FindChild("Quality");
            if (transQuality != null)
            {
                UISprite sprite = transQuality.GetComponent<UISprite>();
                if (sprite != null)
                {
                    sprite.spriteName = "kong";
                }
            }

            Transform transIcon = transStone.FindChild("icon");
            if (transIcon != null)
            {
                UITexture texture = transIcon.GetComponent<UITexture>();
                texture.mainTexture = null;
                texture.material = null;
            }

            if (trans_Name != null && lab_Name != null)
            {
                lab_Name.text = LabelTool.GreyString(TextManager.GetUIString("UIBlood0089"));
            }
            return;
        }

        // Clears the placeholder an empty-slot pass may have written; the stone name goes into
        // label0 instead.
        lab_Name.text = string.Empty;
        SoulStoneInfoVo infoVo = info.infoVo;
        PackItemInfo item_info = Instance.Get<ShowTip>().GetItemInfo(infoVo.stoneID, 1);
        if (item_info != null)
        {
            ItemObjectShow.SingleItemShow(item_info, transStone, 0);
        }
        // The item's first two scripts are used as the name label and the property label.
        UILabel label0 = item.mScripts[0] as UILabel;
        UILabel label1 = item.mScripts[1] as UILabel;

        //魂石名 xxxLevel : 1
        label0.text = BloodTool.GetSoulStoneName(infoVo.stoneID, infoVo.stoneLevel, infoVo.stoneType);
        PropPack stonepack = null;
        string stoneTips = string.Empty;
        // Stone properties depend on id and level. The returned type picks the layout: normal
        // stats as text, skill stats through SetSkillPropContent. Any other type leaves label1
        // unchanged.
        PropPackType prop_type =BloodConfigManager.GetSoulStonePropInfo(infoVo.stoneID, infoVo.stoneLevel, ref stonepack, ref stoneTips);
        if (stonepack != null)
        {
        	if (prop_type == PropPackType.PROP_NORMAL)//属性类型
        	{
			    string content = string.Empty;
			    float value = 0;
			    foreach (string name in stonepack.Keys)
			    {
			        // Each value is parsed as an integer and zeros are skipped, so values 30 and 0
			        // give a single bracket such as [name+30].
			        value = UtilTools.IntParse(stonepack.GetPropValue(name).ToString());
			        if (value == 0)
			        {
			            continue;
			        }
			        content += "[" + TextManager.GetUIString(name) + "+" + value + "]";
			    }
			    label1.text = content;
			}else if (prop_type == PropPackType.PROP_SKILL)//技能类型
			{
				BloodConfigManager.SetSkillPropContent(label1, stonepack, stoneTips);
			}
        }
    }

	/// <summary>
	/// Fills the icon only when the index has a main config; otherwise the item's blood part is
	/// left as it was. Quality falls back to 0 when no BloodInfoVo exists yet.
	/// </summary>
	private void DisplayBloodIcon(Transform transBlood, int nBloodIndex)
	{
		if (transBlood == null)
		{
		    return;
		}

		BloodMainConfig mainConfig = BloodConfigManager.GetMainConfigByIndex(nBloodIndex);
        BloodInfoVo bloodVO = Instance.Get<BloodDataManager>().GetBloodVoByIntex(nBloodIndex);
		if (mainConfig != null)
		{
		    UISprite sprBlood = transBlood.GetComponent<UISprite>();
		    sprBlood.spriteName = mainConfig.bloodIcon;
		    UISprite sprQuality = transBlood.Find("Quality").GetComponent<UISprite>();
            int nBloodQuality = 0;
            if(bloodVO !=null)
            {
                nBloodQuality = bloodVO.bloodQuality;
            }
		    sprQuality.spriteName = BloodTool.GetQualitySprite(nBloodQuality);
		    UILabel lblBlood = transBlood.Find("BloodName").GetComponent<UILabel>();
		    lblBlood.text = LabelTool.Quality(TextManager.GetUIString(mainConfig.bloodName), nBloodQuality);

		    transBlood.gameObject.SetActive(true);
		}
	}
}
