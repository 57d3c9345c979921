/*
 * Shows the skill books in the player's bag in a grid. The player picks one to replace the pet
 * skill slot passed to OnShow, sets a luck-stone count that raises the shown success rate, and
 * sends the learn request to the server. OnShow builds objList from the bag through
 * GetSkillBookData, hands it to bagGrid, and registers for bag and pet view updates, which rebuild
 * the list through OnRefreshData; OnHide removes those registrations. Grid clicks set
 * mSelectPackInfo and mUseInfo, which the add, subtract and study buttons then read. The
 * luck-stone count is kept only in lbLuckStoneSum's text, with fSuccessPer tracking the rate
 * beside it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class PetSkillBookPanel : IView, IDataView
{
    public PetSkillBookPanel() : base("PetSkillBookPanel") 
    {
        isPop = true;
        isDefault = true;
    }
    /// <summary>
    /// Static, so it keeps its value after the panel is gone; it is set to the pet skill slot index
    /// each time a learn request is sent.
    /// </summary>
    public static int bookIdx = -1;
    /// <summary>
    /// View id whose add events in on_view_add trigger a list rebuild; it is also the id this panel
    /// registers under with ViewSystem.
    /// </summary>
    private const int PetViewId = 14;
    /// <summary>
    /// Bag view id that OnPackDataUpdataCallBack reacts to; updates from any other bag view are
    /// ignored.
    /// </summary>
    private const int SkillBookPackViewId = 17;
    private UITexture txLuckStone = null;
    private GameObject colseBtn = null;
    private UIGrid bagGrid = null;
    private UITexture txSkillIcon = null;
    private UILabel lbSkillName = null;
    private UILabel lbSkillType = null;
    private UILabel lbSkillDes = null;
    private UIButton btnAdd = null;
    private UIButton btnSub = null;
    private UIButton btnStudy = null;
    private UILabel lbLuckStoneSum = null;
    private UILabel lbSuccess = null;
    private GameObject rightUp_HasContextNode = null;
    private GameObject rightUp_NothingNode = null;
    private GameObject rightDown_HasContextNode = null;
    private GameObject rightDown_NothingNode = null;
    /// <summary>
    /// Grid data source: the skill books sorted by quality, followed by empty PackItemInfo fillers;
    /// GetSkillBookData rebuilds it.
    /// </summary>
    private List<object> objList = new List<object>();
    private GameObject objBlackBack = null;
    private Transform m_selectFrame = null;
    /// <summary>
    /// Book in the selected non-empty cell. It is null until one is clicked and again after a
    /// filler is clicked, and the study button does nothing while it is null.
    /// </summary>
    private PackItemInfo mSelectPackInfo = null;
    /// <summary>
    /// Success-rate config for the selected book's quality; the add and subtract buttons return
    /// early while this is null.
    /// </summary>
    private SkillBookUseInfo mUseInfo = null;
    /// <summary>
    /// Pet and slot index passed to OnShow; the slot whose skill the chosen book would replace.
    /// </summary>
    private PetSendChangeSkillClass mChangeSkillInfo = null;
    /// <summary>
    /// Running success rate: it starts at the config's initSuccess and moves by oneAddPercent for
    /// each luck stone added or removed.
    /// </summary>
    private float fSuccessPer = 0;
    /// <summary>
    /// Item type id that marks a bag tool item as a skill book, read from config in OnStart.
    /// </summary>
    private int skillBookType = 0;
    /// <summary>
    /// Minimum number of grid entries; shorter book lists are padded with empty entries up to this
    /// size.
    /// </summary>
    private int initGridNums = 0;
    /// <summary>
    /// Count of real books in objList, fillers excluded; UpdatePetSkillGrid uses it to find the
    /// last real cell.
    /// </summary>
    private int hasItemNums = 0;
    private float buttonClickInterval = 0.5f;
    /// <summary>
    /// Selected grid index saved before a refresh; -1 means no reselect is pending.
    /// </summary>
    private int oldGridSelectIndex = -1;
    /// <summary>
    /// Payload that OnShow expects: the pet and the index of the skill slot to change.
    /// </summary>
    public class PetSendChangeSkillClass
    {
        public PetInfoVo mPetVo;
        public int selectIdx;
    }
    /// <summary>
    /// Reads the two config values, caches child widgets by hierarchy path, and hooks the grid's
    /// draw and select callbacks; the luck-stone icon always uses the same fixed texture path.
    /// </summary>
    public override void OnStart()
    {
        string typeNumStr = GameConfigManager.GetConfigDataById("PetRelife_skillBookType");
        if (string.IsNullOrEmpty(typeNumStr))
        {
            GUIManager.DestroyView<PetSkillBookPanel>();
        }
        skillBookType = UtilTools.IntParse(typeNumStr); 
        string bookGridInitSizeStr = GameConfigManager.GetConfigDataById("PetRelife_bookGridInitSize");
        if (string.IsNullOrEmpty(bookGridInitSizeStr))
        {
            GUIManager.DestroyView<PetSkillBookPanel>();
        }
        initGridNums = UtilTools.IntParse(bookGridInitSizeStr);
        //txLuckStone
        txLuckStone = GetChild<UITexture>("RightDownPart/hasContextNode/node/Frame/icon");
        UtilTools.SetMainTexture(txLuckStone, UtilTools.StringBuilder(ResourceDefine.IconItemPath, "901/PItem9070001"));
        //btnColse
        colseBtn = GetChild("static/Close");
        //txSkillIcon
        txSkillIcon = GetChild<UITexture>("RightUpPart/hasContextNode/Skill/icon");
        lbSkillName = GetChild<UILabel>("RightUpPart/hasContextNode/Skill/skillName");
        lbSkillType = GetChild<UILabel>("RightUpPart/hasContextNode/Skill/skillType");
        lbSkillDes = GetChild<UILabel>("RightUpPart/hasContextNode/Skill/SkillDes/Scroll View/Table/SkillDes1");
        //btnAdd
        btnAdd = GetChild<UIButton>("RightDownPart/hasContextNode/node/AddBtn");
        //btnSub
        btnSub = GetChild<UIButton>("RightDownPart/hasContextNode/node/SubBtn");
        //btnStudy
        btnStudy = GetChild<UIButton>("RightDownPart/hasContextNode/studyBtn");
        //lbLuckStoneSum
        lbLuckStoneSum = GetChild<UILabel>("RightDownPart/hasContextNode/node/Frame/stackNums");
        //lbSuccess
        lbSuccess = GetChild<UILabel>("RightDownPart/hasContextNode/node/successPercent");
        //rightUp_HasContextNode
        rightUp_HasContextNode = GetChild("RightUpPart/hasContextNode");
        //rightUp_NothingNode
        rightUp_NothingNode = GetChild("RightUpPart/noContextNode");
        //rightDown_HasContextNode
        rightDown_HasContextNode = GetChild("RightDownPart/hasContextNode");
        //rightDown_NothingNode
        rightDown_NothingNode = GetChild("RightDownPart/noContextNode");
        m_selectFrame = GetChild("LeftPart/BagView/SelectFrame").transform;
        m_selectFrame.gameObject.SetActive(false);
        //objBlackBack
        objBlackBack = GetChild("blackBack");
        //bagGrid
        bagGrid = GetChild<UIGrid>("LeftPart/BagView/Grid");
        // UpdatePetSkillGrid draws each cell and ClickPackGridItem handles selection; both are
        // bound before StartCustom runs.
        bagGrid.BindCustomCallBack(UpdatePetSkillGrid);
        bagGrid.SelectItem = ClickPackGridItem;
        bagGrid.StartCustom();
    }
    public override void OnShow(object obj)
    {
        // Without a payload the panel registers no callbacks and loads no books.
        if(null == obj)
        {
            return;
        }
        base.OnShow();
        mChangeSkillInfo = obj as PetSendChangeSkillClass;
        // The book list is rebuilt before it goes to the grid. Selecting index 0 afterwards makes
        // the first cell current, which is the highest-quality book when any exist.
        GetSkillBookData();
        bagGrid.ClearCustomGrid();
        bagGrid.AddCustomDataList(objList);
        bagGrid.SetSelect(0);
        // Both registrations are undone in OnHide; while the panel is shown, bag changes and pet
        // view additions rebuild the list.
        PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
		ViewSystem.RegistViewCallback(PetViewId, this);
    }
    public override void OnHide()
    {
        PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
        ViewSystem.UnRegistViewCallback(PetViewId, this);
        base.OnHide();
    }
    public override void OnDestroy()
    {
        txLuckStone = null;
        //btnColse
        colseBtn = null;
        bagGrid = null;
        //txSkillIcon
        txSkillIcon = null;
        lbSkillName = null;
        lbSkillType = null;
        lbSkillDes = null;
        //btnAdd
        btnAdd = null;
        //btnSub
        btnSub = null;
        //btnStudy
        btnStudy = null;
        //lbLuckStoneSum
        lbLuckStoneSum = null;
        //lbSuccess
        lbSuccess = null;
        //rightUp_HasContextNode
        rightUp_HasContextNode = null;
        //rightUp_NothingNode
        rightUp_NothingNode = null;
        //rightDown_HasContextNode
        rightDown_HasContextNode = null;
        //rightDown_NothingNode
        rightDown_NothingNode = null;
        m_selectFrame = null;
        base.OnDestroy();
    }
    public override void OnClick(GameObject sender, object param)
    {
        // The label text is the only store of the chosen luck-stone count, so each click starts
        // from what SetRightDownInfo last wrote.
        int LuckStoneNums = UtilTools.IntParse(lbLuckStoneSum.text);
        if (sender == colseBtn )
        {
            GUIManager.DestroyView<PetSkillBookPanel>();
        }
        else if(sender == btnAdd.gameObject)
        {
            // Click returns false within the 0.5 s cooldown after a press, and the repeat press is
            // then dropped.
            if (false == Instance.Get<ButtonCoolTimerManager>().Click(btnAdd.gameObject, buttonClickInterval))
            {
                return;
            }
            if (null == mUseInfo)
            {
                return;
            }
            // Adding is capped by the config maximum and by the stones in the bag; for example,
            // with 2 chosen and 2 owned, the next add shows a not-enough message instead.
            if (LuckStoneNums >= mUseInfo.addMaxTimes)
            {
                SystemText.ShowNoneSystemText(TextManager.GetString("uiReLife_LuckStone_Max"));
                return;
            }
            else
            {
                int hasLuckStoneCounts = PackageDataManager.Instance.GetItemCountByItemId(mUseInfo.itemId);
                if (LuckStoneNums + 1 > hasLuckStoneCounts)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetSysString("sys_petrebirth_016"));
                    return;
                }
                // Example: with initSuccess 50 and oneAddPercent 5, the rate is 55 after one add
                // and 60 after two; subtract walks back by the same steps.
                ++LuckStoneNums;
                float OneLuckStoneSuccessPer = mUseInfo.oneAddPercent;
                fSuccessPer = OneLuckStoneSuccessPer + fSuccessPer;
                SetRightDownInfo(LuckStoneNums, fSuccessPer);
            }
        }
        else if (sender == btnSub.gameObject)
        {
            if (false == Instance.Get<ButtonCoolTimerManager>().Click(btnSub.gameObject, buttonClickInterval))
            {
                return;
            }
            if (null == mUseInfo)
            {
                return;
            }
            // The count never goes below zero; at zero the minimum message is shown instead.
            if (LuckStoneNums <= 0)
            {
                SystemText.ShowNoneSystemText(TextManager.GetString("uiReLife_LuckStone_Min"));
                return;
            }
            else
            {
                --LuckStoneNums;
                float OneLuckStoneSuccessPer = mUseInfo.oneAddPercent;
                fSuccessPer = fSuccessPer - OneLuckStoneSuccessPer;
                SetRightDownInfo(LuckStoneNums, fSuccessPer);
            }
        }
        else if(sender == btnStudy.gameObject)
        {
            if (false == Instance.Get<ButtonCoolTimerManager>().Click(btnStudy.gameObject, buttonClickInterval))
            {
                return;
            }
            // A pet, a slot and a selected book are all required; the request carries the pet's
            // unique id, the skill id in the chosen slot and the book's item id.
            if (null == mChangeSkillInfo || null == mChangeSkillInfo.mPetVo || null == mSelectPackInfo)
            {
                return;
            }
            // A trailing argument of 0 sends the request without luck stones; otherwise 1 is sent,
            // followed by the stone count.
            if (0 == LuckStoneNums)
            {
                // mSelectPackInfo is set only when a non-empty grid cell is selected.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_REBIRTH, 4, 
                    mChangeSkillInfo.mPetVo.uniqueID, mChangeSkillInfo.mPetVo.skillIndexDic[mChangeSkillInfo.selectIdx], mSelectPackInfo.itemId, 0);
            }
            else
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_REBIRTH, 4, 
                    mChangeSkillInfo.mPetVo.uniqueID, mChangeSkillInfo.mPetVo.skillIndexDic[mChangeSkillInfo.selectIdx], mSelectPackInfo.itemId, 1, LuckStoneNums);
            }
            //记录选中秘籍的idx
            PetSkillBookPanel.bookIdx = mChangeSkillInfo.selectIdx;
        }
        else if (sender == objBlackBack)
        {
            GUIManager.DestroyView<PetSkillBookPanel>();
        }
    }
    /// <summary>
    /// Draws one grid cell. mScripts must hold the icon, quality frame, usable mark and count label
    /// in that order, and filler entries with no itemId are blanked.
    /// </summary>
    private void UpdatePetSkillGrid(UIGridItem item)
    {
        if (null == item || null == item.mScripts)
        {
            return;
        }
        if (item.mScripts.Length < 4 )
        {
            return;
        }
        PackItemInfo mPackInfo = item.oData as PackItemInfo;
        if (null != mPackInfo)
        {
            UITexture icon = item.mScripts[0] as UITexture;
            UISprite quility = item.mScripts[1] as UISprite;
            UISprite useable = item.mScripts[2] as UISprite;
            UILabel count = item.mScripts[3] as UILabel;
            if (null != icon && null != quility && null != useable && null != count)
            {
                if (string.IsNullOrEmpty(mPackInfo.itemId) == true)
                {
                    icon.material = null;
                    icon.mainTexture = null;
                    quility.spriteName = " ";
                    useable.gameObject.SetActive(false);
                    count.text = string.Empty;
                }
                else
                {
                    UtilTools.SetMainTexture(icon, mPackInfo.iconPath);
                    quility.spriteName = UtilTools.StringBuilder("quality",mPackInfo.quality.ToString());
                    // The usable mark is left unchanged when the book maps to no skill or has no
                    // level-1 rebirth config.
                    string skillId = PetConfigManager.GetSkillIdByItemId(mPackInfo.itemId);
                    if (!string.IsNullOrEmpty(skillId))
                    {
                        RelifeSkillUpInfo curRelifeSkillInfo = PetConfigManager.GetRelifeSkillUpInfoBySkillId(skillId,1); //秘籍的描述没有区分等级
                        if (null != curRelifeSkillInfo && null != mChangeSkillInfo)
                        {
                            int tempSkillBookType = curRelifeSkillInfo.skillBookType;
                            //需要替换
                            bool isCanUse = false;
                            // The mark shows if any other slot holds a skill with the same
                            // skillBookType as the book, or if the chosen slot already holds the
                            // book's own skill. The loop stops at the first match and reads slots
                            // by keys 0 to Count-1.
                            for (int i = 0; i < mChangeSkillInfo.mPetVo.skillIndexDic.Count; i++)
                            {
                                if (mChangeSkillInfo.selectIdx != i)
                                {
                                    string tempSkillId = mChangeSkillInfo.mPetVo.skillIndexDic[i];
                                    RelifeSkillUpInfo otherRelifeSkillInfo = PetConfigManager.GetRelifeSkillUpInfoBySkillId(tempSkillId, 1);
                                    if (otherRelifeSkillInfo != null)
                                    {
                                        if (tempSkillBookType != otherRelifeSkillInfo.skillBookType)
                                        {
                                            isCanUse = false;
                                        }else
                                        {
                                            isCanUse = true;
                                            break;
                                        }
                                    }
                                }
                                else if (mChangeSkillInfo.mPetVo.skillIndexDic.ContainsKey(mChangeSkillInfo.selectIdx) == true)
                                {
                                    //替换的秘籍是手动选择的它支持替换相同位置的技能，主动技能就只支持主动的替换，被动技能只支持被动技能的替换
                                    if (skillId == mChangeSkillInfo.mPetVo.skillIndexDic[mChangeSkillInfo.selectIdx])
                                    {
                                        isCanUse = true;
                                        break;
                                    }
                                    isCanUse = false;
                                }
                            }
                            useable.gameObject.SetActive(isCanUse);
                        }
                    }
                    count.text = mPackInfo.stackNumber.ToString();
                }
            }
        }
        // During a refresh, once the last real book's cell or any later cell is drawn, the index
        // saved in OnRefreshData is reselected one time and the pending flag is cleared.
        if (item.GetIndex() + 1 >= hasItemNums && oldGridSelectIndex != -1)
        {
            //删除物品后，需要定位到一个没有的位置，没有这个会被下一个顶上来， 发生滚动
            bagGrid.SetSelect(oldGridSelectIndex);
            oldGridSelectIndex = -1;
        }
    }
    /// <summary>
    /// Keeps the bag's ToolItem entries whose item type equals skillBookType and counts them in
    /// hasItemNums, then sorts and pads the list; items with no ItemInfo are skipped.
    /// </summary>
    private void GetSkillBookData()
    {
        objList.Clear();
        hasItemNums = 0;
        Dictionary<string, PackItemInfo> SkillBookMap = new Dictionary<string, PackItemInfo>();
        SkillBookMap = PackageDataManager.Instance.GetCertainKindOfItems("ToolItem");
        Dictionary<string, PackItemInfo> SkillBookUIMap = new Dictionary<string, PackItemInfo>();
        foreach (KeyValuePair<string, PackItemInfo> entry in SkillBookMap)
        {
            ItemInfo itemInfo = UtilsProp.GetItemInfo(entry.Value.itemId);
            if (null != itemInfo)
            {
                if (itemInfo.iItemType == skillBookType)
                {
                    SkillBookUIMap.Add(entry.Key, entry.Value);
                }
            }
        }
        //放入GridList
        foreach (KeyValuePair<string, PackItemInfo> entry in SkillBookUIMap)
        {
            objList.Add(entry.Value);
            ++hasItemNums;
        }
        objList.Sort(SortBookByColor);
        //少于初始BookGrid的Size,目的是勺排序记录可以放进一个grid里面
        if (objList.Count < initGridNums)
        {
            // Padding starts at Count-1 so the list ends with at least initGridNums entries, which
            // keeps the grid at its initial size when there are few books.
            int fixNums = objList.Count - 1;
            for (int i = fixNums; i < initGridNums; ++i)
            {
                PackItemInfo nowPackItemInfo = new PackItemInfo();
                objList.Add(nowPackItemInfo);
            }
        }
        // With no books, both right halves switch to their empty nodes.
        if (SkillBookUIMap.Count > 0)
        {
            ShowRightPart(true);
        }
        else
        {
            ShowRightPart(false);
        }
    }
    /// <summary>
    /// Higher quality sorts first. Equal quality or a null argument returns 0, and List.Sort does
    /// not keep the original order of equal items.
    /// </summary>
    private int SortBookByColor(object obj1, object obj2)
    {
        if (null != obj1 && null != obj2)
        {
            PackItemInfo petSkillBookInfo1 = obj1 as PackItemInfo;
            PackItemInfo petSkillBookInfo2 = obj2 as PackItemInfo;
            if (petSkillBookInfo1.quality > petSkillBookInfo2.quality)
            {
                return -1;
            }
            else if (petSkillBookInfo1.quality < petSkillBookInfo2.quality)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Add, remove and change on the skill book bag view all rebuild the list; other update types
    /// are ignored.
    /// </summary>
    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {
        if (sPackViewID == SkillBookPackViewId)
        { 
            switch (updataType)
            {
                case UpdataType.ADD:
                case UpdataType.REMOVE:
                case UpdataType.CHANAGE:
                    OnRefreshData();
                    break;
            }
        }
    }
    /// <summary>
    /// Saves the current selection before rebuilding, because the new data can shift cells;
    /// UpdatePetSkillGrid restores it while the cells are redrawn.
    /// </summary>
    private void OnRefreshData()
    {
        //记录移除位置
        oldGridSelectIndex = bagGrid.GetSelectedIndex();
        GetSkillBookData();
        bagGrid.ClearCustomGrid();
        bagGrid.UpdateCustomDataList(objList);
    }
    private void ClickPackGridItem(int selectedItem, bool active, bool select)
    {
        // Only the select event on an active cell is handled; deselect callbacks are ignored.
        if (false == active || false == select)
        {
            return;
        }
        PackItemInfo nowPackInfo = bagGrid.GetSelected() as PackItemInfo;
        // For a real book, the selection frame moves onto its cell, the skill details are filled
        // in, and the luck stones and success rate are reset.
        if (string.IsNullOrEmpty(nowPackInfo.itemId) == false)
        {
            mSelectPackInfo = nowPackInfo;
            UnityEngine.Transform tr = bagGrid.GetCustomTransItem(selectedItem);
            if (tr != null && m_selectFrame != null)
            {
                m_selectFrame.gameObject.SetActive(true);
                m_selectFrame.position = tr.position;
            }
            ShowRightUpInfo();
            ShowInitRightDownInfo();
        }
        else
        {
            // Clicking a filler hides the frame and clears the selected book and its success data.
            CancelSelect();
            mSelectPackInfo = null;
            mUseInfo = null;
        }
    }
    /// <summary>
    /// Fills the skill panel from the level-1 data of the selected book; if the skill info, rebirth
    /// config or description props are missing, the previous texts stay.
    /// </summary>
    private void ShowRightUpInfo()
    {
        if (null != mSelectPackInfo)
        {
            string skillId = PetConfigManager.GetSkillIdByItemId(mSelectPackInfo.itemId);
            if (!string.IsNullOrEmpty(skillId))
            {
                PetSkillInfo curPetInfo = PetConfigManager.GetSkillInfoByID(skillId);
                if (null != curPetInfo)
                {
                    RelifeSkillUpInfo curSkillUp = PetConfigManager.GetRelifeSkillUpInfoBySkillId(skillId, 1);
                    string skillExpand = UtilTools.StringBuilder(skillId, "_", 1);//秘籍的都是默认显示1级的就好,大部分都变量都没啥区别
                    PropPack currentPack = PropManager.GetSkillDescPropPack(skillExpand);
                    if (null != curSkillUp && null != currentPack)
                    {
                        UtilTools.SetMainTexture(txSkillIcon, UtilTools.StringBuilder(ResourceDefine.PetSkillIconPath, curPetInfo.icon));

                        if (null != lbSkillName)
                        {
                            lbSkillName.text = TextManager.GetString(curPetInfo.skillName);
                        }

                        string skillTypeName = PetTool.GetPetSkillTypeName(curSkillUp.petType);
                        if (null != lbSkillType)
                        {
                            lbSkillType.text = TextManager.GetString("UI10171", skillTypeName);
                        }
                        ShowSkillDesInfo(ref currentPack, ref curSkillUp, ref lbSkillDes);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Formats each prop value, in the order left by currentPack.Sort, as one argument of the skill
    /// description text. It then sizes the label's collider to the new text height and repositions
    /// the parent table.
    /// </summary>
    private void ShowSkillDesInfo(ref PropPack currentPack, ref RelifeSkillUpInfo curSkillUp, ref UILabel curDes)
    {
        if (null != currentPack && null != currentPack.Keys)
        {
            int attrCount = currentPack.Keys.Count;
            string[] skillDesString = new string[attrCount];
            int i = 0;
            currentPack.Sort();
            foreach (string id in currentPack.Keys)
            {
                skillDesString[i] = LabelTool.SkillDesString(currentPack.GetPropValue(id).ToString());
                i++;
            }
            curDes.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210070"), TextManager.GetString(curSkillUp.skillDes, skillDesString));
        }

        //重置锚点，矫正位置
        BoxCollider parntColider = curDes.GetComponent<BoxCollider>();
        Vector3 tempSize = parntColider.size;
        // Example: a label 120 high gives a collider 130 high centred at -60, so it spans from the
        // label's top down past its bottom.
        tempSize.y = curDes.height + 10; //+10是矫正
        parntColider.size = tempSize;

        Vector3 tempCenter =  parntColider.center;
        tempCenter.y = curDes.height * -0.5f;
        parntColider.center = tempCenter;

        // Reposition lays the table out again so the description scroll area fits the new height.
        UITable table = curDes.transform.parent.GetComponent<UITable>();
        table.Reposition();
    }

    /// <summary>
    /// Looks up the success config by the book's quality and resets the count to 0 and the rate to
    /// initSuccess. If no config is found, mUseInfo stays null and the labels keep their old
    /// values.
    /// </summary>
    private void ShowInitRightDownInfo()
    {
        if (null != mSelectPackInfo)
        {
            mUseInfo = PetConfigManager.GetSkillBookInfoByLevel(mSelectPackInfo.quality);
            if (null != mUseInfo)
            {
                int initLuckStoneNums = 0;
                fSuccessPer = mUseInfo.initSuccess;
                SetRightDownInfo(initLuckStoneNums, mUseInfo.initSuccess);
            }
        }
    }
    /// <summary>
    /// Writes both labels; OnClick later reads the count back from lbLuckStoneSum.
    /// </summary>
    private void SetRightDownInfo(int luckStoneNums, float successRate)
    {
        lbLuckStoneSum.text = luckStoneNums.ToString();
        lbSuccess.text = TextManager.GetString("uiReLife_successPercent",successRate);
    }
    private void CancelSelect()
    {
        if (m_selectFrame != null)
        {
            m_selectFrame.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Switches the top and bottom halves together between their content nodes and their empty
    /// nodes.
    /// </summary>
    private void ShowRightPart(bool isShow)
    {
        rightUp_HasContextNode.SetActive(isShow);
        rightUp_NothingNode.SetActive(!isShow);
        rightDown_HasContextNode.SetActive(isShow);
        rightDown_NothingNode.SetActive(!isShow);
    }

	#region implement of IDataView
    /// <summary>
    /// Of the IDataView handlers, only on_view_add acts; the others are empty.
    /// </summary>
    public void on_create_view(int view_id, int capacity)
    {
    }
    public void on_delete_view(int view_id)
    {
    }
    public void on_view_property(int view_id, int count)
    {
    }
    /// <summary>
    /// A new object in the pet view rebuilds the book list, just as a bag update does.
    /// </summary>
    public void on_view_add(int view_id, int obj_index)
    {
        if (view_id == PetViewId)
        { 
            OnRefreshData();
        }
    }
    public void on_view_remove(int view_id, int obj_index)
    {
    }
    public void on_view_object_property(int view_id, int obj_index, int count)
    {
    }
    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {
    }
	#endregion
}
