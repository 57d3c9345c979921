/*
 * Shows one xinfa entry in a list, with its icon, level, upgrade cost and a tip badge that appears
 * when the upgrade is affordable. Selection is shared across entries through the static
 * currentXinfa: a click on an unlocked entry unselects the previous one, selects this one and
 * raises the static onSelectedEvent with the entry's index. OnShow and OnUpdate take a
 * SkillData.XinfaInfo as the first argument and grey out and disable locked entries. BUpgrade
 * checks the role level and the coin or ingot balance; it runs silently to refresh the tip, or
 * with tip true to show a failure message, a link panel or a shop prompt.
 */
using System;
public class XinfaObject : SubUIObject
{
    static public XinfaObject currentXinfa;
    UISprite back;
    UISprite icon;
    UILabel name;
    UILabel lv;
    UISprite tip;
    UILabel money;
    UISprite select;
    UISprite moneyIcon;
    static public Action<int> onSelectedEvent;
    public SkillData.XinfaInfo info;

    public UnityEngine.Vector3 IconLocalPosition
    {
        get
        {
            // Returns zero when the icon has not been found yet or has already been cleared.
            if (icon == null)
            {
                return UnityEngine.Vector3.zero;
            }
            else
            {
                return icon.transform.localPosition;
            }
        }
    }

	public XinfaObject(UnityEngine.GameObject go) : base(go)
	{
	}

	public override void OnStart()
	{		
        // The sprite on the entry's root object is the click target, and it is greyed when the
        // entry is locked.
        back = root.GetComponent<UISprite>();
		icon = GetChild<UISprite>("Icon");
		tip = GetChild<UISprite>("tip");
        select = GetChild<UISprite>("select");
		name = GetChild<UILabel>("name");
		money = GetChild<UILabel>("money");
		lv = GetChild<UILabel>("Lv");
        moneyIcon =GetChild<UISprite>("Sprite");
		// The highlight starts hidden, and only OnSelected shows it.
		select.gameObject.SetActive(false);
	}
    public override void OnShow(params object[] args)
    {
		icon.atlas = SkillData.currentData.m_SkillAtlas;
        // Without info the entry is shown as locked.
        if (args == null)
        {
            Lock();
            return;
        }
        info = args[0] as SkillData.XinfaInfo;
        if (info == null || info == null) 
        {
            Lock();
            return;
        }
        OnUpdate(info);
        // When a list is refilled, the entry still held as currentXinfa gets its highlight and
        // selection event again.
        if (currentXinfa != null)
        {
            if (currentXinfa == this)
            {
                OnSelected();
            }
        }
        if (tip != null)
        {
            if(BUpgrade(false))
            {
                tip.gameObject.SetActive(true);
            }
            else
            {
                tip.gameObject.SetActive(false);
            }
        }
    }

	
	public override bool OnClick(UnityEngine.GameObject go)
    {
		// Returns true for any click on the background, even one ignored because info is missing
		// or locked, so the click counts as handled.
		if (go == back.gameObject)
        {
            if (info == null)
                return true;
            if (info._lock)
                return true;
			if (currentXinfa != null)
            {
				currentXinfa.OnUnSelected();
			}
			currentXinfa = this;
			currentXinfa.OnSelected();
			return true;
		}
		return false;
	}

	
    public override void OnUpdate(params object[] args)
    {
        if (args == null)
            return;
        info = args[0] as SkillData.XinfaInfo;
        if ( info == null)
            return;
        if (info._lock)
        {
            Lock();
        }
        else
        {
            UnLock();
        }

        if (tip != null)
        {
            if (BUpgrade(false))
            {
                tip.gameObject.SetActive(true);
            }
            else
            {
                tip.gameObject.SetActive(false);
            }
        }

        icon.spriteName = info._spriteName;
        name.text = info._name;
        // With a soul bonus the level text gets a formatted suffix; for example, level 5 with
        // bonus 2 gives "Lv 5" followed by UIFourStageSoul_6 formatted with 2.
        if (info._soulAddLvl > 0)
        {
            lv.text = "Lv " + info._level + TextManager.GetString("UIFourStageSoul_6", info._soulAddLvl);
        }else
	{
            lv.text = "Lv " + info._level;
	}

        XinFaUpGradeInfo currentXinFaUpGradeInfo = SkillData.GetXinfaUpGradeInfo(info);
        // Without upgrade data the cost shows 0 with the coin icon.
        if (currentXinFaUpGradeInfo == null)
        {
            moneyIcon.spriteName = GetMoneyIcon(0);
            money.text = "0";
        }
        else
        {
            moneyIcon.spriteName = GetMoneyIcon(currentXinFaUpGradeInfo.capitalType);
            money.text = currentXinFaUpGradeInfo.capitalAmount + "";

        }
    }

    public override void OnSelected()
    {
        // Only the entry held in currentXinfa can show the highlight and raise the event.
        if (currentXinfa != this)
        {
            return;
        }
        if (info == null)
        {
            return;
        }
        if (info._lock)
            return;
        if (select != null)
            select.gameObject.SetActive(true);
        if (onSelectedEvent != null)
	{
            onSelectedEvent(info._index);
	}
	}

    public override void OnUnSelected()
    {
        if (select != null)
            select.gameObject.SetActive(false);
    }

    public override void OnHide()
    {
        base.OnHide();
        // The atlas is released on hide and set again from SkillData.currentData in OnShow.
        icon.atlas = null;
    }
    public override void OnDestroy()
    {
        back = null;
        icon = null;
        name = null;
        lv = null;
        tip = null;
        money = null;
        select = null;
        moneyIcon = null;
        base.OnDestroy();
    }

    public void OnMoneyDataChanged(int moneyType)
    {
        // Only money types 0 and 1 affect upgrade cost, so other money changes leave the tip as is.
        if (moneyType == 0 || moneyType == 1)
        {
            if (tip != null)
            {
                if (BUpgrade(false))
                {
                    tip.gameObject.SetActive(true);
                }
                else
                {
                    tip.gameObject.SetActive(false);
                }
            }
        }
        
    }
    /// <summary>
    /// Disabling the back collider stops clicks on a locked entry; this needs a Collider on the
    /// root sprite.
    /// </summary>
    void Lock()
    {
        icon.color = ColorDefine.Grey;
        back.GetComponent<UnityEngine.Collider>().enabled = false;
        back.color = ColorDefine.Grey;
    }

    void UnLock()
    {
        icon.color = ColorDefine.White;
        back.GetComponent<UnityEngine.Collider>().enabled = true;
        back.color = ColorDefine.White;
    }

    string GetMoneyIcon(int moneyType)
    {
        // Money type 1 maps to the ingot sprite; every other value, including the 0 used when
        // there is no upgrade data, maps to the coin sprite.
        if (moneyType == 1)
        {
            return "yuanbao";
        }
        return "tongqian";
    }

    public bool BUpgrade(bool tip = true, UnityEngine.GameObject go = null)
    {
        // Checks run in order: data and role present, level requirement met, upgrade data found,
        // then the balance for the cost's money type; an unknown money type returns false.
        if (info == null) return false;
        if (ObjectManager.mRole == null) return false;
        if (!info.Upgrade(ObjectManager.mRole.mLevel))
        {
            if (tip) SystemText.ShowMsgTips(TextManager.GetString("sys_info_citta_001"), PromptType.Style.FAILED);
            return false;
        }
        XinFaUpGradeInfo currentXinFaUpGradeInfo = SkillData.GetXinfaUpGradeInfo(info);
        if (currentXinFaUpGradeInfo == null) return false;

        if (currentXinFaUpGradeInfo.capitalType == 0)//铜钱 
        {
            if (Instance.Get<MoneyData>().MGold < currentXinFaUpGradeInfo.capitalAmount)
            {
                if (tip)
                {
                    SystemText.ShowMsgTips(TextManager.GetString("sys_strengthen_130003"), PromptType.Style.FAILED);
                    LinkVo tempLink = LinkDataManager.GetLinkByTypeAndConfigID(1, "CapitalCopper");
                    if (tempLink == null)
                    {
                        PetTool.Alert(TextManager.GetUIString("UI210110"));
                        return false;
                    }
                    // With tip true, go supplies the link panel's position, so callers asking for
                    // tips pass the clicked object.
                    LinkTipPanel.Show(tempLink, go.transform.position, "SkillPanel", true);
                }
                return false;
            }
        }
        else if (currentXinFaUpGradeInfo.capitalType == 1)
        {
            if (Instance.Get<MoneyData>().MIngot< currentXinFaUpGradeInfo.capitalAmount)
            {
                if (tip)
                {
                    string strContent = string.Empty;
                    strContent = TextManager.GetUIString("UIpay000022");
                    PromptType promptData = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                    promptData.layer = 3;
                    promptData.title = TextManager.GetUIString("UI50022");
                    promptData.content = strContent;
                    promptData.style = PromptType.Style.CANCEL;
                    promptData.callback_ok = ConfirmQuit;

                    // Any open SystemPrompt is destroyed first so the ingot prompt replaces it.
                    if (GUIManager.HasView<SystemPrompt>())
                    {
                        GUIManager.DestroyView<SystemPrompt>();
                    }
                    GUIManager.ShowView<SystemPrompt>(promptData);
                }
                return false;  
            }
        }
        else
        {
            return false; 
        }
        return true;
    }

    void ConfirmQuit(PromptType data)
    {
        // The shop opens only if it is not already shown.
        if (!GUIManager.HasView<ShopUIPanel>())
        {
            GUIManager.ShowView<ShopUIPanel>();
        }
    }
}
