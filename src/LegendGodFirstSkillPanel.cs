/*
 * Fills a god's skill panel: three fixed skill slots plus one slot whose skill the player picks
 * from a list of four. RefreshAllInfo resolves the god's client config through
 * LegendGodConfigManager and draws every slot through ShowSkillInfo, while UpdataSkillChoose
 * redraws only the chosen slot. Clicking the choose icon toggles the four-option list, and
 * clicking an option goes through SendChooseSkillInfo, which may send a change request. OnStart
 * must run first, since every other method uses the widgets it looks up.
 */
using UnityEngine;

public class LegendGodFirstSkillPanel : SubUIObject
{
    /// <summary>
    /// Values are the slot numbers appended to strNamePrefix for the name labels: the fixed slots
    /// use 1, 3 and 4, and the choosable slot uses 2.
    /// </summary>
    private enum SkillType
    {
        One = 1,
        Choose = 2,
        Three = 3,
        Four =4
    }
    /// <summary>
    /// Values 0 to 3 serve both as indices into mChooseSkills and as the int sent to the server in
    /// SendChooseSkillInfo.
    /// </summary>
    private enum ChooseSkillIdx
    {
        One = 0,
        Two,
        Three,
        Four
    }
    #region  Object
    private UISprite mspSkill_1;

    private UILabel mName_1;

    private UILabel mDes_1;

    private UISprite mspSkill_3;

    private UILabel mName_3;

    private UILabel mDes_3;

    private UISprite mspSkill_4;

    private UILabel mName_4;

    private UILabel mDes_4;

    private UISprite mspSkill_choose;

    private UILabel mName_choose;

    private UILabel mDes_choose;

    private GameObject mAllChooseItem;

    private UISprite mItem_1;

    private UISprite mItem_2;

    private UISprite mItem_3;

    private UISprite mItem_4;

    private const string strDesPrefix = "UI_FengShen_SkillDes_";

    private const string strNamePrefix = "UI_FengShen_SkillName_";
    #endregion

    private float buttonClickInterval = 0.5f;
    /// <summary>
    /// Mirrors whether mAllChooseItem is active; only SetItemsAct changes it, so the toggle in
    /// OnClick relies on every show or hide going through that method.
    /// </summary>
    private bool nowItemIsShow = false;

    private LegendGodInfo mGodInfo;

    public LegendGodFirstSkillPanel(GameObject go) : base(go)
    {
        Active = false;
    }

    public override void OnStart()
    {
        mspSkill_1 = GetChild<UISprite>("skillNode1/Skill/icon");
        mName_1 = GetChild<UILabel>("skillNode1/name");
        mDes_1 = GetChild<UILabel>("skillNode1/info");

        mspSkill_3 = GetChild<UISprite>("skillNode2/Skill/icon");
        mName_3 = GetChild<UILabel>("skillNode2/name");
        mDes_3 = GetChild<UILabel>("skillNode2/info");

        mspSkill_4 = GetChild<UISprite>("skillNode3/Skill/icon");
        mName_4 = GetChild<UILabel>("skillNode3/name");
        mDes_4 = GetChild<UILabel>("skillNode3/info");

        mspSkill_choose = GetChild<UISprite>("skillNodeChoose/Skill/icon");
        mName_choose = GetChild<UILabel>("skillNodeChoose/name");
        mDes_choose = GetChild<UILabel>("skillNodeChoose/info");

        mAllChooseItem = GetChild("skillNodeChoose/FourSkillIcon");
        mItem_1 = GetChild<UISprite>("skillNodeChoose/FourSkillIcon/Skill0");
        mItem_2 = GetChild<UISprite>("skillNodeChoose/FourSkillIcon/Skill1");
        mItem_3 = GetChild<UISprite>("skillNodeChoose/FourSkillIcon/Skill2");
        mItem_4 = GetChild<UISprite>("skillNodeChoose/FourSkillIcon/Skill3");
    }

    public override void OnShow(params object[] args)
    {
        
    }

    /// <summary>
    /// Every path returns false. Clicks are ignored until RefreshAllInfo or UpdataSkillChoose has
    /// supplied a god with client config.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        if (mGodInfo == null)
        {
            return false;
        }
        else
        {
            LegendGodClientInfoClass tempGodInfo = LegendGodConfigManager.GetGodClientInfo(mGodInfo.mGodId);
            if (tempGodInfo == null)
            {
                return false;
            }
            else
            {
                // Requiring at least four choosable skills keeps the indices 0 to 3 that are
                // passed to SendChooseSkillInfo inside mChooseSkills.
                if (tempGodInfo.mChooseSkills.Length < 4)
                {
                    return false;
                }
                if (go == this.mspSkill_choose.gameObject)
                {
                    // When ButtonCoolTimerManager.Click returns false for this button with the 0.5
                    // second interval, the click is dropped; each button is checked under its own
                    // GameObject.
                    if (Instance.Get<ButtonCoolTimerManager>().Click(this.mspSkill_choose.gameObject, buttonClickInterval) == false)
                    {
                        return false;
                    }
                    if (nowItemIsShow)
                    {
                        SetItemsAct(false);
                    }
                    else
                    {
                        SetItemsAct(true);
                    }
                }
                else if(go == this.mItem_1.gameObject)
                {
                    if (Instance.Get<ButtonCoolTimerManager>().Click(this.mItem_1.gameObject, buttonClickInterval) == false)
                    {
                        return false;
                    }
                    SendChooseSkillInfo(tempGodInfo, ChooseSkillIdx.One);
                }
                else if (go == this.mItem_2.gameObject)
                {
                    if (Instance.Get<ButtonCoolTimerManager>().Click(this.mItem_2.gameObject, buttonClickInterval) == false)
                    {
                        return false;
                    }
                    SendChooseSkillInfo(tempGodInfo, ChooseSkillIdx.Two);
                }
                else if (go == this.mItem_3.gameObject)
                {
                    if (Instance.Get<ButtonCoolTimerManager>().Click(this.mItem_3.gameObject, buttonClickInterval) == false)
                    {
                        return false;
                    }
                    SendChooseSkillInfo(tempGodInfo, ChooseSkillIdx.Three);
                }
                else if (go == this.mItem_4.gameObject)
                {
                    if (Instance.Get<ButtonCoolTimerManager>().Click(this.mItem_4.gameObject, buttonClickInterval) == false)
                    {
                        return false;
                    }
                    SendChooseSkillInfo(tempGodInfo, ChooseSkillIdx.Four);
                }
            }

        }
        return false;
    }

    /// <summary>
    /// Picking the skill that is already chosen only closes the option list. Otherwise message 7
    /// with the god id and index is sent only while mWork is 0; any other value shows the
    /// UI_FengShen_chuzhanjineng text and sends nothing. The panel changes no state here, so the
    /// display changes only when UpdataSkillChoose or RefreshAllInfo is called with new info.
    /// </summary>
    private void SendChooseSkillInfo(LegendGodClientInfoClass tempGodInfo,ChooseSkillIdx chooseType)
    {
        if (mGodInfo == null)
            return;
        if (tempGodInfo == null)
            return;
        if (mGodInfo.mChooseSkillId == tempGodInfo.mChooseSkills[(int)chooseType])
        {
            SetItemsAct(false);
        }
        else
        {
            if (mGodInfo.mWork == 0)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, 7, tempGodInfo.mGodId, (int)chooseType);
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetString("UI_FengShen_chuzhanjineng"));
            }
        }
    }

    public override void OnHide()
    {
        
    }

    public override void OnDestroy()
    {
        mspSkill_1 = null;
        mName_1 = null;
        mDes_1 = null;
        mspSkill_3 = null;
        mName_3 = null;
        mDes_3 = null;
        mspSkill_4 = null;
        mName_4 = null;
        mDes_4 = null;
        mspSkill_choose = null;
        mName_choose = null;
        mDes_choose = null;
        mAllChooseItem = null;
        mItem_1 = null;
        mItem_2 = null;
        mItem_3 = null;
        mItem_4 = null;
    }

    void SetItemsAct(bool bl)
    {
        mAllChooseItem.SetActive(bl);
        nowItemIsShow = bl;
    }
    /// <summary>
    /// If info is null or has no client config, the three fixed slots keep their previous contents.
    /// The choose slot is redrawn only when data exists, and the option list is always closed.
    /// </summary>
    public void RefreshAllInfo(LegendGodInfo info)
    {
        mGodInfo = info;
        if (mGodInfo != null)
        {
            LegendGodClientInfoClass tempGodInfo = LegendGodConfigManager.GetGodClientInfo(mGodInfo.mGodId);
            if (tempGodInfo != null)
            {
                // The fixed slots get sprites skill0, skill2 and skill3 with slot numbers 1, 3 and
                // 4, and each description is keyed by that slot's skill id.
                ShowSkillInfo(mspSkill_1, mName_1, mDes_1, tempGodInfo.mSkill_1, "skill0", (int)SkillType.One);
                ShowSkillInfo(mspSkill_3, mName_3, mDes_3, tempGodInfo.mSkill_3, "skill2", (int)SkillType.Three);
                ShowSkillInfo(mspSkill_4, mName_4, mDes_4, tempGodInfo.mSkill_4, "skill3", (int)SkillType.Four);
            }
        }
        ShowChooseSkillInfo();
        ShowFourSkillItem();
        SetItemsAct(false);
    }

    /// <summary>
    /// A lighter refresh for when only the chosen skill changes: it closes the list and redraws
    /// just the choose slot.
    /// </summary>
    public void UpdataSkillChoose(LegendGodInfo info)
    {
        mGodInfo = info;
        SetItemsAct(false);
        ShowChooseSkillInfo();
    }
    private void ShowFourSkillItem()
    {
        if (mGodInfo != null)
        {
            LegendGodClientInfoClass tempGodInfo = LegendGodConfigManager.GetGodClientInfo(mGodInfo.mGodId);
            if (tempGodInfo != null)
            {
                if (tempGodInfo.mChooseSkills.Length > 3)
                {
                }
            }
        }
    }

    private void ShowChooseSkillInfo()
    {
        if (mGodInfo != null)
        {
            LegendGodClientInfoClass tempGodInfo = LegendGodConfigManager.GetGodClientInfo(mGodInfo.mGodId);
            if (tempGodInfo != null)
            {
                if (mGodInfo.mIsAct)
                {
                    // The loop has no break, so if the id appears more than once the last match
                    // wins, and if it is absent idx stays 0. Adding one makes the sprite suffix
                    // 1-based: a chosen skill at index 2 gives a sprite built from "choose" and 3.
                    int idx = 0;
                    for (int i = 0; i < tempGodInfo.mChooseSkills.Length; i++)
                    {
                        if (mGodInfo.mChooseSkillId == tempGodInfo.mChooseSkills[i])
                        {
                            idx = i;
                        }
                    }
                    idx++;
                    string spName = UtilTools.StringBuilder("choose", idx);
                    ShowSkillInfo(mspSkill_choose, mName_choose, mDes_choose, mGodInfo.mChooseSkillId, spName, (int)SkillType.Choose);
                }
                else
                {
                    // A god that is not yet activated previews its first choosable skill with
                    // sprite choose1. An empty list leaves the slot unchanged.
                    if (tempGodInfo.mChooseSkills.Length > 0)
                    {
                        ShowSkillInfo(mspSkill_choose, mName_choose, mDes_choose, tempGodInfo.mChooseSkills[0], "choose1", (int)SkillType.Choose);
                    }
                }
            }
        }
    }
    /// <summary>
    /// The name key is strNamePrefix plus the slot number, so the name depends on the slot and not
    /// on the skill; for example, the fourth fixed slot uses prefix plus 4. The description key is
    /// strDesPrefix plus the skill id.
    /// </summary>
    void ShowSkillInfo(UISprite skillSp, UILabel lbName, UILabel lbDes, string skillId,string spName,int nameIdx)
    {
        skillSp.spriteName = spName;
        lbName.text = TextManager.GetUIString(UtilTools.StringBuilder(strNamePrefix, nameIdx));
        lbDes.text = TextManager.GetUIString(UtilTools.StringBuilder(strDesPrefix, skillId));
    }
}
