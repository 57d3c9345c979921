/*
 * Runs the skill panel, where a tab button switches between up to three SkillContainer views
 * (active, passive and one-on-one passive) and the player's gold and skill points are shown.
 * OnStart finds the widgets and builds each container whose child object exists, storing it at the
 * slot of its skill type. Each OnShow shows or hides the gated tabs, registers for money changes,
 * binds the two skill-point properties and then selects a tab; OnHide undoes those registrations.
 * The selected container lives in the static SkillContainer.selectedContainer, which receives
 * forwarded clicks and money changes.
 */
using UnityEngine;
using System;
using ZenvaLor.Interface;
public class SkillPanel : IView
{
    /// <summary>
    /// Static, so the last selected tab outlives the panel: OnShow(arg) reopens on it, and
    /// OnDestroy resets it to the passive tab.
    /// </summary>
    public static int nCurrentSelectTab = 1;
    UIButton      closedBtn;
    UILabel       lb_curMoney;
    UILabel       lb_skillPoint;
    UILabel       skillPoint_title;
    SingleSelectionButton singleBtn;
    GameObject passSkillObj;
    GameObject passSkillObj_OneOnOne;
    /// <summary>
    /// Slots follow SkillType values, with the one-on-one container in slot 2; a slot stays null
    /// when its child object is missing.
    /// </summary>
    SkillContainer[] skillContainers = new SkillContainer[3];
    public SkillPanel() : base("SkillPanel")
    {
        bBlur       = true;
        isEffect    = true;
        bEarlyZ     = true;
        Vector3 v   = Vector3.zero;
        isHideMainView = true;
        v.x = 1030;
        v.y = 460;
        maskSize    = v;
    }

    public override void OnStart()
    {
        closedBtn =       GetChild<UIButton>     ("back/closeBtn");
        lb_curMoney =     GetChild<UILabel>      ("moneyCount");
        lb_skillPoint =   GetChild<UILabel>      ("skillPoint");
        skillPoint_title =GetChild<UILabel>      ("label");
        passSkillObj =    GetChild                ("tab/tab2");
        passSkillObj_OneOnOne = GetChild          ("tab/tab3");
        var iniSkillContainer = GetChild("initiative");
        if (iniSkillContainer != null)
            skillContainers[(int) SkillData.SkillType.SKILLTYPE_ACTIVE] = new InitiativeSkillContainer(iniSkillContainer);
        var passIkillContainer = GetChild("passivity");
        if (passIkillContainer != null)
            skillContainers[(int) SkillData.SkillType.SKILLTYPE_PASSIVE] = new PassivityskillContainer(passIkillContainer);
        var passOneOnOneSkillContainer = GetChild("passivityOneOnOne");
        if (passOneOnOneSkillContainer != null)
            skillContainers[2] = new OneOnOnePassivityskillContainer(passOneOnOneSkillContainer);
        singleBtn = GetChild<SingleSelectionButton>("tab");
        if (singleBtn != null)
            singleBtn.Init(false, null);
    }

    public override void OnShow()
    {
        base.OnShow();

        // The second and third tabs are shown only when their function is unlocked, and this is
        // checked again on every show.
        if (passSkillObj != null)
        {
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.JinengXinfa))
            {
                passSkillObj.SetActive(true);
            }
            else
            {
                passSkillObj.SetActive(false);
            }
        }

        if (passSkillObj_OneOnOne != null)
        {
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.OneOnOne))
            {
                passSkillObj_OneOnOne.SetActive(true);
            }
            else
            {
                passSkillObj_OneOnOne.SetActive(false);
            }
        }

        // Paired with UnRegistCallback in OnHide, so each show needs a matching hide.
        Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);
        if (singleBtn != null)
        {
            singleBtn.touchEvent = OnTouchSingle;
            singleBtn.Active(0);

            // OnTouchSingle is also called directly so the container and skill-point label match
            // the opening tab; this overload always opens tab 0.
            OnTouchSingle(0, null);
        }


        if (lb_curMoney != null)
        {
            lb_curMoney.text = Instance.Get<MoneyData>().MGold.ToString();
        }
        if (ObjectManager.mRole != null)
        {
            // These bindings keep the skill-point label current while the panel is open; OnHide
            // unbinds them with the same handlers.
            BindPropManager.BindProp(ObjectManager.mRole, "SkillPoint", OnPlayerSkillPointChanged);
            BindPropManager.BindProp(ObjectManager.mRole, "SVSSkillPoint",OnPlayerSkillPointWithOneOnOneChanged);
        }
    }

    public override void OnShow(System.Object arg)
    {
        // Same steps as the no-argument OnShow, except that arg is never read and the restored tab
        // is nCurrentSelectTab.
        base.OnShow();

        if (passSkillObj != null)
        {
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.JinengXinfa))
            {
                passSkillObj.SetActive(true);
            }
            else
            {
                passSkillObj.SetActive(false);
            }
        }

        if (passSkillObj_OneOnOne != null)
        {
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.OneOnOne))
            {
                passSkillObj_OneOnOne.SetActive(true);
            }
            else
            {
                passSkillObj_OneOnOne.SetActive(false);
            }
        }

        Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);
        if (singleBtn != null)
        {
            singleBtn.touchEvent = OnTouchSingle;
            singleBtn.Active(nCurrentSelectTab);
            OnTouchSingle(nCurrentSelectTab, null);
        }


        if (lb_curMoney != null)
        {
            lb_curMoney.text = Instance.Get<MoneyData>().MGold.ToString();
        }
        if (ObjectManager.mRole != null)
        {
            BindPropManager.BindProp(ObjectManager.mRole, "SkillPoint", OnPlayerSkillPointChanged);
            BindPropManager.BindProp(ObjectManager.mRole, "SVSSkillPoint", OnPlayerSkillPointWithOneOnOneChanged);
        }
    }
    public override void OnClick(GameObject sender, System.Object param)
    {
        // The close button goes back through GUIBackManager before hiding; any other click is
        // passed to the selected container.
        if (sender == closedBtn.gameObject)
        {
			GUIBackManager.ShowBack();
			Hiding();
		}
        else if (SkillContainer.selectedContainer != null)
        {
            SkillContainer.selectedContainer.OnClick(sender);
        }
    }

	
	public override void OnHide()
    {
        base.OnHide();
        Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);
        if (ObjectManager.mRole != null)
        {
            BindPropManager.UnBindProp(ObjectManager.mRole, "SkillPoint", OnPlayerSkillPointChanged);
            BindPropManager.UnBindProp(ObjectManager.mRole, "SVSSkillPoint", OnPlayerSkillPointWithOneOnOneChanged);
        }
        if (singleBtn != null)
        {
            // Clearing touchEvent stops tab presses from reaching a hidden panel.
            singleBtn.touchEvent = null;
        }
        if (SkillContainer.selectedContainer != null)
        {
            // The container is hidden and the static cleared, so the next OnTouchSingle has no
            // leftover container to hide.
            SkillContainer.selectedContainer.OnHide();
            SkillContainer.selectedContainer = null;
        }
    }

    public override void OnDestroy()
    {
        closedBtn = null;
        lb_curMoney = null;
        lb_skillPoint = null;
        skillPoint_title = null;
        singleBtn = null;
        passSkillObj = null;
        passSkillObj_OneOnOne = null;
        nCurrentSelectTab = (int)SkillData.SkillType.SKILLTYPE_PASSIVE;
        // Each built container is destroyed; slots left null in OnStart are skipped.
        for (int i = 0; i < 3; i++)
        {
            if (skillContainers[i] != null)
                skillContainers[i].OnDestroy();
        }
        if (SkillContainer.selectedContainer != null)
            SkillContainer.selectedContainer = null;
    }

    void OnMoneyDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
    {
        if (this == null) return;
        if (mode == RecordMode.CLEAR) return;
        if (unit == null) return;
        // Only money flags 0 and 1 are handled: the change is passed to the selected container and
        // its value is written to the money label.
        if (unit.m_flag == 0 || unit.m_flag == 1)
        {
            if (SkillContainer.selectedContainer != null)
            {
                SkillContainer.selectedContainer.OnMoneyDataChange(unit.m_flag, unit.DataValue);
            }
            if (lb_curMoney != null)
            {
                lb_curMoney.text = unit.DataValue.ToString();
            }
        }
    }
    void OnPlayerSkillPointWithOneOnOneChanged(IGameSceneObj sceneObj)
    {
        // Both skill-point handlers write the same label, so each one acts only while its own tab
        // is selected.
        if (nCurrentSelectTab != 2)
            return;
        if (lb_skillPoint != null && ObjectManager.mRole != null)
        {
            int skillPointWithOneOnOne = 0;
            ObjectManager.mRole.mDataObject.QueryPropInt("SVSSkillPoint", ref skillPointWithOneOnOne);
            lb_skillPoint.text = skillPointWithOneOnOne.ToString();
        }
    }
    void OnPlayerSkillPointChanged(IGameSceneObj sceneObj)
    {
        if (nCurrentSelectTab != (int)SkillData.SkillType.SKILLTYPE_PASSIVE)
            return;
        if (lb_skillPoint != null && ObjectManager.mRole != null)
        {
            lb_skillPoint.text = ObjectManager.mRole.SkillPoint.ToString();
        }
    }
    void OnTouchSingle(int index,GameObject go)
    {
        // The index is stored before the range check, so an out-of-range index is still remembered
        // but switches no container.
        nCurrentSelectTab = index;
        if (index > -1 && index < (int)SkillData.SkillType.SKILLTYPE_Count)
        {
            // The previous container is hidden before the new one is shown.
            if (SkillContainer.selectedContainer != null)
            {
                SkillContainer.selectedContainer.OnHide();
            }
            if (skillContainers[index] != null)
            {
                SkillContainer.selectedContainer = skillContainers[index];
                SkillContainer.selectedContainer.OnShow();
            }
        }
        // The active tab hides the skill-point label and its title; the passive tab writes
        // mRole.SkillPoint and the one-on-one tab reads the SVSSkillPoint property, and both then
        // show the label and title.
        if (index == (int) SkillData.SkillType.SKILLTYPE_ACTIVE)
        {
            if(lb_skillPoint!=null)
                lb_skillPoint.gameObject.SetActive(false);
            if(skillPoint_title!=null)
                skillPoint_title.gameObject.SetActive(false);

        }
        else if (index == (int)SkillData.SkillType.SKILLTYPE_PASSIVE || index == (int)SkillData.SkillType.SKILLTYPE_OneOnOne)
        {
            if (index == (int)SkillData.SkillType.SKILLTYPE_PASSIVE)
            {
                if (lb_skillPoint != null && ObjectManager.mRole != null)
                {
                    lb_skillPoint.text = ObjectManager.mRole.SkillPoint.ToString();
                }
            }
            else
            {
                if (lb_skillPoint != null && ObjectManager.mRole != null)
                {
                    int skillPointWithOneOnOne = 0;
                    ObjectManager.mRole.mDataObject.QueryPropInt("SVSSkillPoint", ref skillPointWithOneOnOne);
                    lb_skillPoint.text = skillPointWithOneOnOne.ToString();
                }
            }
            if (lb_skillPoint != null)
                lb_skillPoint.gameObject.SetActive(true);
            if (skillPoint_title != null)
                skillPoint_title.gameObject.SetActive(true);
        }
    }
}
