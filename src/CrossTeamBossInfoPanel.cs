/*
 * Shows a boss information panel with three areas: a left list of every boss, a middle area with
 * the chosen boss's 3D model, name and award grid for the current difficulty, and a right area
 * with strategy text and skill rows. OnStart finds the child widgets and binds the grid fill
 * callbacks. OnShow(object) stores the difficulty before the parameterless OnShow picks the first
 * boss, records its ID in strBossName and calls UpdateBossInfo, which fills the middle, then the
 * right, then rebuilds the left list. Clicking a boss tab moves the highlight and refreshes only
 * the middle and right areas. Model loading is asynchronous; its completion callback places the
 * model and links mouse spinning to the arrow sprites.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrossTeamBossInfoPanel : IView
{
    public CrossTeamBossInfoPanel():base("CrossTeamBossInfoPanel")
    {
        isPop = true;
        bAdaptUIZ = true;
    }
    private UIGrid mGridBossName;
    private UITable mTalbleSkillInfo;
    private GameObject mSkillInfoItem;
    private UIGrid mGridequip;
    private UISprite sp_LeftArrow;
    private UISprite sp_RightArrow;
    private GameObject mobjBossParent;
    private GameObject mobjBoss;
    private UILabel mlblBossName;
    private UITexture mtexBossBgPic;
    private GameObject mbtnClose;
	/// <summary>
	/// Boss list item whose mScripts[2] highlight is shown; it is turned off before another item is
	/// highlighted, so at most one is lit through this field.
	/// </summary>
	private UIGridItem mSelectItem;
    private UITexture mtexBg;
    private UILabel mlblStrategy;
    /// <summary>
    /// Difficulty used in the award lookup; starts at 1, is set by OnShow(object) and goes back to
    /// 1 in OnDestroy.
    /// </summary>
    private int nDifficulty = 1;
    /// <summary>
    /// BossID of the boss shown when the panel opens; OnGridBossNameChange compares against it to
    /// choose the initial highlight, and tab clicks do not change it.
    /// </summary>
    private string strBossName = string.Empty;
    /// <summary>
    /// Pool of instantiated skill rows reused across bosses; ShowRight only adds to it and hides
    /// rows it does not need.
    /// </summary>
    private List<UIGridItem> skillInfoList = new List<UIGridItem>();

    public override void OnStart()
    {
        mGridBossName = GetChild<UIGrid>("UIFrame/LeftBosslist/UIScrollView/UIGrid");
        if(mGridBossName!= null)
        {
            // Each boss entry is filled by OnGridBossNameChange, and selection events go to
            // ClickBossNameTabItem.
            mGridBossName.BindCustomCallBack(OnGridBossNameChange);
			mGridBossName.SelectItem = ClickBossNameTabItem;
            mGridBossName.StartCustom();
        }
        mTalbleSkillInfo = GetChild<UITable>("UIFrame/RightBossSkillInfo/UIScrollView/Table");
        mSkillInfoItem = GetChild("UIFrame/RightBossSkillInfo/Item");
        mobjBossParent = GetChild("UIFrame/MiddleBossPic/BossParent");
        mbtnClose = GetChild("UIFrame/CloseButton");
        mtexBossBgPic = GetChild<UITexture>("UIFrame/MiddleBossPic/texBossBGPic");
        mGridequip = GetChild<UIGrid>("UIFrame/MiddleBossPic/EquipPanel/grid");
        mlblBossName = GetChild<UILabel>("UIFrame/MiddleBossPic/lblBossName");
        // Each award entry in the middle grid is drawn by UpdateEquipGridChangeItem.
        mGridequip.BindCustomCallBack(UpdateEquipGridChangeItem);
        mGridequip.StartCustom();
        mtexBg = GetChild<UITexture>("UIFrame/BG");
        sp_LeftArrow = GetChild<UISprite>("UIFrame/MiddleBossPic/CircleArrow/LeftArrow");
        sp_RightArrow = GetChild<UISprite>("UIFrame/MiddleBossPic/CircleArrow/RightArrow");
        mlblStrategy = GetChild<UILabel>("UIFrame/RightBossSkillInfo/Strategy/lblStrategyDes");
    }
    public override void OnShow()
    {
        base.OnShow();
        UtilTools.SetMainTexture(mtexBossBgPic, UtilTools.StringBuilder(ResourceDefine.AchieticsPath, "jingjichangbeijing"));
        // The panel always opens on the first boss; with no boss data it returns after setting
        // only the background texture.
        Guild_pve_boss_infoDataVo firstInfo = CrossTeamBossData.GetFirstBossInfo();
        if (firstInfo == null)
            return;
        strBossName = firstInfo.BossID;
        UpdateBossInfo(firstInfo);
    }
	public override void OnShow (object arge)
	{
		base.OnShow (arge);
        // The argument is unboxed as an int and stored before the call below, so the award lookup
        // in ShowMiddle uses it.
        nDifficulty = (int)arge;
        // The parameterless overload runs its own base.OnShow() and then loads the first boss.
        this.OnShow();
	}
    public override void OnHide()
    {
        base.OnHide();
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        nDifficulty = 1;
        strBossName = string.Empty;
        mGridBossName = null;
        mTalbleSkillInfo = null;
        mSkillInfoItem = null;
        mGridequip = null;
        sp_LeftArrow = null;
        sp_RightArrow = null;
        mobjBossParent = null;
        mobjBoss = null;
        mlblBossName = null;
        mtexBossBgPic = null;
        mbtnClose = null;
        mSelectItem = null;
        mtexBg = null;
        mlblStrategy = null;
        skillInfoList = null;
    }
    public override void OnClick(GameObject sender, object param)
    {
        // Only the close button is handled; it destroys the view rather than hiding it.
        if (sender.Equals(mbtnClose))
        {
            if (GUIManager.HasView<CrossTeamBossInfoPanel>())
            {
                GUIManager.DestroyView<CrossTeamBossInfoPanel>();
            }
        }
    }
    /// <summary>
    /// Fills a skill row from a skill XmlItem: mScripts[0] gets the localized ItemID as the name
    /// and mScripts[1] the localized ItemDes as the description.
    /// </summary>
    void OnGridSkillInfoChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.mScripts.Length == 0)
        {
            return;
        }
        Guild_pve_boss_infoDataVo.XmlItem xmlitem = (Guild_pve_boss_infoDataVo.XmlItem)item.oData;
        if (xmlitem == null)
        {
            return;
        }
        item.gameObject.SetActive(true);
        UILabel lbskillName = item.mScripts[0] as UILabel;
        UILabel lbskillDes = item.mScripts[1] as UILabel;
        lbskillName.text = TextManager.GetString(xmlitem.ItemID);
        lbskillDes.text = TextManager.GetString(xmlitem.ItemDes);     
    }
	/// <summary>
	/// Acts only when the event is both active and a selection. It lights the selected row's
	/// highlight and redraws the middle and right areas from the selected data, without rebuilding
	/// the left list.
	/// </summary>
	private void ClickBossNameTabItem(int selectedItem, bool active, bool select)
	{
        if (!active || !select)
            return;
        // The previous highlight is cleared first so the old and new rows are never lit together.
        if (mSelectItem != null)
        {
            mSelectItem.mScripts[2].gameObject.SetActive(false);
        }
        mSelectItem = mGridBossName.GetSelectedGridItem();
        if (mSelectItem == null)
            return;
        mSelectItem.mScripts[2].gameObject.SetActive(true);
        Guild_pve_boss_infoDataVo bossinfo = mGridBossName.GetSelected() as Guild_pve_boss_infoDataVo;
        ShowMiddle(bossinfo);
        ShowRight(bossinfo);
	}
    /// <summary>
    /// Boss rows use mScripts[0] for the name label, [1] for the icon and [2] for the highlight. A
    /// row is highlighted only if its BossID equals strBossName, and that row is also stored in
    /// mSelectItem so a later click can clear it. For example, after OnShow sets strBossName to
    /// boss "A", only the row for "A" shows its highlight.
    /// </summary>
    void OnGridBossNameChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.mScripts.Length == 0)
        {
            return;
        }

        Guild_pve_boss_infoDataVo xmlItem = (Guild_pve_boss_infoDataVo)item.oData;
        if (xmlItem == null )
        {
            return;
        }
        item.gameObject.SetActive(true);
        UILabel bossNameTab = item.mScripts[0] as UILabel;
        UISprite bossIcon = item.mScripts[1] as UISprite;
        UISprite bgSelect = item.mScripts[2] as UISprite;
        bossNameTab.text = TextManager.GetString(xmlItem.BossID);
        bossIcon.spriteName = xmlItem.Icon;
        if (string.IsNullOrEmpty(strBossName))
        {
            bgSelect.gameObject.SetActive(false);
        }
        else
        {
            if (strBossName.Equals(xmlItem.BossID))
            {
                bgSelect.gameObject.SetActive(true);
                mSelectItem = mGridBossName.GetItemByData(item.oData);
            }
            else
            {
                bgSelect.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// ShowLeft runs last, after strBossName is set, so the list callback can highlight the boss
    /// already shown in the middle and right.
    /// </summary>
    void UpdateBossInfo(Guild_pve_boss_infoDataVo info)
    {
        UtilTools.SetMainTexture(mtexBg, UtilTools.StringBuilder(ResourceDefine.AchieticsPath, "pve"));
        ShowMiddle(info);
        ShowRight(info);
        ShowLeft();
    }
    void ShowMiddle(Guild_pve_boss_infoDataVo info)
    {
        if (info == null)
            return;
        mlblBossName.text = TextManager.GetString(info.BossID);
        // The model resource name comes from the boss ID; if it is empty no load starts and any
        // previously loaded model stays in place.
        string strModelName = NPCManager.GetObjectResouce(info.BossID);
        if (!string.IsNullOrEmpty(strModelName))
        {
            // info and strModelName are passed as extra arguments and come back as args[0] and
            // args[1] in OnLoadBossModeComplete.
            ResourceManager.LoadModel(UtilTools.StringBuilder(string.Empty, strModelName), strModelName, OnLoadBossModeComplete, true, info, strModelName);
        }
        if (mGridequip == null)
            return;
        // The award grid is cleared before refilling, so a boss without awards leaves it empty.
        mGridequip.ClearCustomGrid();

        // Awards are looked up by boss ID together with nDifficulty; if the award list is null the
        // method returns without calling UpdateCustomView.
        Guild_pve_boss_awardDataVo bossAward = CrossTeamBossData.GetBossAwardByIdAndDiff(info.BossID, nDifficulty);
        if (bossAward.mAwardItemlist == null)
            return;
        var awardCount = bossAward.mAwardItemlist.Count;
        for (int i = 0; i < awardCount; ++i)
        {
            mGridequip.AddCustomData(bossAward.mAwardItemlist[i]);
        }
        mGridequip.UpdateCustomView();
    }
    /// <summary>
    /// Runs only when exactly two arguments come back and the model, info and name are all present.
    /// </summary>
    void OnLoadBossModeComplete(GameObject go, params object[] args)
    {
        if (args != null && args.Length == 2)
        {
            Guild_pve_boss_infoDataVo info = args[0] as Guild_pve_boss_infoDataVo;
            string strModelName = args[1] as string;
            if (info != null && go != null && !string.IsNullOrEmpty(strModelName))
            {
                // The old model is destroyed before the new one is stored, so only one boss model
                // sits under the parent.
                if (mobjBoss != null)
                    DestroyUtils.GameDestory(mobjBoss);
                mobjBoss = go;
                mobjBoss.name = strModelName;
                // Keeps the prefab's original x scale for the particle ratio below; values under
                // 0.01 count as 1 so the division cannot blow up.
                float currScale = mobjBoss.transform.localScale.x;
                if (currScale < 0.01f)
                    currScale = 1.0f;
                mobjBoss.transform.parent = mobjBossParent.transform;
                Vector3 pos = Vector3.zero;
                pos.x = info.PosX;
                pos.y = info.PosY;
                pos.z = info.PosZ;
                mobjBoss.transform.localPosition = pos;
                // Position, uniform scale and Y rotation all come from the boss info row,
                // overriding the prefab's transform.
                mobjBoss.transform.localScale = Vector3.one * info.Scale;
                mobjBoss.transform.localRotation = Quaternion.Euler(0, info.RoateY, 0);
                AnimationProxy animation = mobjBoss.GetComponent<AnimationProxy>();
                Instance.Get<ActionControl>().DoAction(animation, ActionName.AC_STAND, string.Empty, null);
                UtilTools.ChangeShader(mobjBoss);
                Instance.Get<LightShaderConst>().SetLightConst(4);
                // The ratio is the absolute m00 entry of the model's world matrix after parenting
                // and rescaling, divided by the original scale; for example m00 of -0.4 with
                // currScale 2 gives 0.2.
                float scaleFactor = Mathf.Abs(mobjBoss.transform.localToWorldMatrix.m00) / currScale;
                NGUITools.AdjustParticlesToUI(mobjBoss, scaleFactor);
                // Effects that finish loading later get a callback capturing the same scaleFactor,
                // so they receive the same particle adjustment and UI render queue as the model.
                ModelLoadEffect[] loaders = mobjBoss.GetComponentsInChildren<ModelLoadEffect>(true);
                if (loaders != null && loaders.Length > 0)
                {
                    for(int i = 0; i < loaders.Length; ++i)
                        loaders[i].LoadModelComplete = (GameObject effect) => {
                            if (effect)
                            {
                                NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                                UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                            }
                        };
                }
                // The UIEffect layer and a render queue relative to the UI let the model draw
                // inside the panel.
                UtilTools.SetLayer(mobjBoss, LayerMask.NameToLayer("UIEffect"));
                UtilTools.SetModelEffectRenderQueneByUI(mobjBoss, 1);
                mobjBoss.SetActive(true);
                // The spinner on the parent is pointed at the new model, and its drag and press
                // events drive the arrow sprites.
                SpinWithMouse spinMouse = mobjBossParent.GetComponent<SpinWithMouse>();
                if (spinMouse != null)
                {
                    spinMouse.target = mobjBoss.transform;
                    spinMouse.onDrag = OnModelDrag;
                    spinMouse.onPress = OnModelPress;
                }
            }
        }
    }
    /// <summary>
    /// Reuses pooled rows in three cases. With an empty pool, one row is created per skill. With
    /// enough rows, the first N are filled and the rest hidden. With too few, all existing rows are
    /// filled and the rest created. For example, a pool of 3 and a boss with 5 skills refills 3
    /// rows and adds 2; a later boss with 2 skills fills rows 0 and 1 and hides rows 2 to 4.
    /// </summary>
    void ShowRight(Guild_pve_boss_infoDataVo info)
    {
        if (info == null)
            return;
        mlblStrategy.text = TextManager.GetString(info.Strategy);
        var skillItemCount = info.mSkillItemlist.Count;
        if (skillInfoList.Count > 0)
        {
            if (skillItemCount <= skillInfoList.Count)
            {
                for (int i = 0; i < skillItemCount; ++i)
                {
                    UIGridItem item = skillInfoList[i];
                    item.gameObject.SetActive(true);
                    UILabel lbskillName = item.mScripts[0] as UILabel;
                    lbskillName.text = TextManager.GetString(info.mSkillItemlist[i].ItemID);

                    UILabel lbskillDes = item.mScripts[1] as UILabel;
                    lbskillDes.text = TextManager.GetString(info.mSkillItemlist[i].ItemDes);
                }
                for (int i = skillItemCount; i < skillInfoList.Count; ++i)
                {
                    UIGridItem item = skillInfoList[i];
                    item.gameObject.SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < skillInfoList.Count; ++i)
                {
                    UIGridItem item = skillInfoList[i];
                    item.gameObject.SetActive(true);
                    UILabel lbskillName = item.mScripts[0] as UILabel;
                    lbskillName.text = TextManager.GetString(info.mSkillItemlist[i].ItemID);

                    UILabel lbskillDes = item.mScripts[1] as UILabel;
                    lbskillDes.text = TextManager.GetString(info.mSkillItemlist[i].ItemDes);
                }
                for(int i = skillInfoList.Count; i < skillItemCount; ++i)
                {
                    // New rows are cloned from the mSkillInfoItem template under the table and
                    // then kept in the pool.
                    UIGridItem item = NGUITools.AddChild(mTalbleSkillInfo.gameObject, mSkillInfoItem).GetComponent<UIGridItem>();
                    item.gameObject.SetActive(true); 
                    UILabel lbskillName = item.mScripts[0] as UILabel;
                    lbskillName.text = TextManager.GetString(info.mSkillItemlist[i].ItemID);

                    UILabel lbskillDes = item.mScripts[1] as UILabel;
                    lbskillDes.text = TextManager.GetString(info.mSkillItemlist[i].ItemDes);
                    skillInfoList.Add(item);
                }
            }
        }
        else
        {
            for (int i = 0; i < skillItemCount; ++i)
            {
                UIGridItem item = NGUITools.AddChild(mTalbleSkillInfo.gameObject, mSkillInfoItem).GetComponent<UIGridItem>();
                item.gameObject.SetActive(true);
                UILabel lbskillName = item.mScripts[0] as UILabel;
                lbskillName.text = TextManager.GetString(info.mSkillItemlist[i].ItemID);

                UILabel lbskillDes = item.mScripts[1] as UILabel;
                lbskillDes.text = TextManager.GetString(info.mSkillItemlist[i].ItemDes);
                skillInfoList.Add(item);
            }
        }         
        // The table is laid out again after rows change visibility, and the parent panel is
        // refreshed so the scroll view shows the new contents.
        mTalbleSkillInfo.Reposition(); 
        UIPanel panel = mTalbleSkillInfo.gameObject.transform.parent.GetComponent<UIPanel>();
        if(panel != null)
        {
            panel.Refresh();
        }
    }
    /// <summary>
    /// Rebuilds the boss list from all boss data; with no data it returns and leaves the current
    /// list untouched.
    /// </summary>
    void ShowLeft()
    {
        Guild_pve_boss_infoDataVo[] infoList = CrossTeamBossData.GetBossInfoList();
        if (infoList == null || infoList.Length < 1)
            return;
        if (mGridBossName == null)
            return;
        mGridBossName.ClearCustomGrid();
        var infoCount  = infoList.Length;
        for (int i = 0; i < infoCount; ++i)
        {
            mGridBossName.AddCustomData(infoList[i]);
        }
        mGridBossName.UpdateCustomView();
    }
    /// <summary>
    /// Builds item info from the award's ItemID and ItemCount and draws it under the grid item. The
    /// click handler is assigned rather than added, so refilling an entry replaces its handler. A
    /// click opens ItemTipPanel with that info unless a tip panel is already open.
    /// </summary>
    private void UpdateEquipGridChangeItem(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }
        Guild_pve_boss_awardDataVo.XmlItem equipOrItem = item.oData as Guild_pve_boss_awardDataVo.XmlItem;
        if (equipOrItem != null)
        {
            PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(equipOrItem.ItemID, equipOrItem.ItemCount);
            ItemObjectShow.SingleItemShow(itemInfo, item.transform, 0, null, false, 0,0);
            UIEventListener.Get(item.transform.gameObject).onClick = (GameObject go) =>
            {
                if (!GUIManager.HasView<ItemTipPanel>())
                {
                    GUIManager.ShowView<ItemTipPanel>(itemInfo);
                }
            };
        }
    }
    /// <summary>
    /// The drag direction picks which arrow shows the "down" sprite; a drag with zero horizontal
    /// movement leaves both sprites unchanged. MakePixelPerfect resizes each sprite to its new
    /// image.
    /// </summary>
    void OnModelDrag(Vector2 delta)
    {
        if (delta.x < 0)
        {
            sp_LeftArrow.spriteName = "zuozhuan-down";
            sp_RightArrow.spriteName = "zuozhuan-up";
        }else if (delta.x > 0)
        {
            sp_LeftArrow.spriteName = "zuozhuan-up";
            sp_RightArrow.spriteName = "zuozhuan-down";
        }
        sp_LeftArrow.MakePixelPerfect();
        sp_RightArrow.MakePixelPerfect();
    }
    /// <summary>
    /// Releasing the press sets both arrows back to the "up" sprite; pressing down leaves the
    /// current sprites unchanged.
    /// </summary>
    private void OnModelPress(bool isDown)
    {
        if (!isDown)
        {
            sp_LeftArrow.spriteName = "zuozhuan-up";
            sp_RightArrow.spriteName = "zuozhuan-up";
        }
        sp_LeftArrow.MakePixelPerfect();
        sp_RightArrow.MakePixelPerfect();
    }
}
