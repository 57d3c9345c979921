/*
 * Lets the player pick the game language from a grid of toggles and, after confirmation, stores it
 * and restarts. OnShow fills the grid from Language.GetLanguages and selects the row of the
 * current language. OnLanguageChange draws each row and checks its toggle only when that row
 * matches Language.LanguageVersion. Picking a different language checks that row, unchecks the
 * previous pick, keeps the type in curLanguageType and opens a confirm prompt; the prompt's OK
 * callback queues a zero-delay timer whose handler stores the language and asks for a restart.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectLanguagePanel : IView
{
    /// <summary>
    /// The same key is used when the timer is added and when OnHide destroys it, so both calls
    /// refer to one timer.
    /// </summary>
    private const string SelectLanguageTimerKey = "SELECTLANGUAGETIMERKEY";    

    UIScrollView mscrollView;
    UITexture mback;
    UIGrid mgrid;
    UILabel mtitle;
    /// <summary>
    /// The row picked last during this showing; its toggle is unchecked when another row is picked.
    /// </summary>
    UIGridItem lastGridItem = null;
    int lastGridItemIndex = -1;
    GameObject btnClose;
    Language.LanguageType curLanguageType;
    List<System.Object> list;
    
    
    public SelectLanguagePanel()
        : base("SelectLanguagePanel")
	{
        bBlur = true;
        bEarlyZ = true;
        isEffect = true;
        isHideMainView = true;
        Vector3 size = Vector3.zero;
        size.x = 940;
        size.y = 540;
        maskSize = size;
	}
    
    public override void OnStart()
    {
        mscrollView = GetChild<UIScrollView>("scrollView");       
        btnClose = GetChild("CloseButton");
        mback=GetChild<UITexture>("back1");
        mgrid=GetChild<UIGrid>("scrollView/grid");
        mgrid.SelectItem=OnGridSelected;
        mgrid.BindCustomCallBack(OnLanguageChange);
        mgrid.StartCustom();
        mtitle=GetChild<UILabel>("title");
        UtilTools.SetMainTexture(mback, ResourceDefine.UITexPath + "BackGrounds/selectLang_back");
        UITexture upflower=GetChild<UITexture>("UpFlower");
        UtilTools.SetMainTexture(upflower, ResourceDefine.UITexPath + "BackGrounds/shuimobianshang");
        UITexture bottomflower = GetChild<UITexture>("BottomFlower");
        UtilTools.SetMainTexture(bottomflower, ResourceDefine.UITexPath + "BackGrounds/shuimobianxia");
    }

    void OnLanguageChange(UIGridItem item)
    {
        if (item == null || item.oData == null)
            return;
        Language.LangVo data = item.oData as Language.LangVo;
        int index = 0;
        // Row scripts are found by position: 0 is the toggle and 1 is the name label.
        UIToggle toog = item.mScripts[index++] as UIToggle;
        UILabel mLabel = item.mScripts[index++] as UILabel;
        // Allows the toggle to be unchecked, which the panel does when another row takes its
        // place.
        toog.optionCanBeNone = true;
        if (data.language == Language.LanguageVersion)
        {
            SetToogleState(item, true);
        }
        else
        {
            SetToogleState(item, false);
        }
        if (data != null)
        {
            mLabel.text = data.name;
        }
    }
    
    void OnGridSelected(int iSelect, bool active, bool selected)
    {
        if (!active || !selected) return;
        UIGridItem griditem = mgrid.GetSelectedGridItem();
        Language.LangVo data = griditem.oData as Language.LangVo;
        if (data == null)
            return;
        // Picking the language already in use does nothing: no prompt appears and no toggle
        // changes.
        if (data.language == Language.LanguageVersion)
        {           
            return;
        }
        if (lastGridItem != null)
        {            
            SetToogleState(lastGridItem, false);
        }
        SetToogleState(griditem, true);
        lastGridItemIndex = iSelect;
        lastGridItem = griditem;
        curLanguageType = data.language;
        OnShowTip(data.name);
    }

    static void SetToogleState(UIGridItem griditem,bool value)
    {
        UIToggle toog = griditem.mScripts[0] as UIToggle;
        if (toog != null)
        {
            toog.value = value;
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        list = Language.GetLanguages();
        mgrid.AddCustomDataList(list);
        // GetCurLangIndex falls back to row 0 when the current language isn't in the list.
        mgrid.SetSelect(GetCurLangIndex());
    }
    
    public override void OnHide()
    {
        base.OnHide();
        list.Clear();        
		TimerManager.DestroyTimer(SelectLanguageTimerKey);
    }
    
    public override void OnClick(GameObject sender, System.Object param)
    {
        if(btnClose == sender)
            Hiding();
    }
    
    int GetCurLangIndex()
    {
        if(list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Language.LangVo data = list[i] as Language.LangVo;
                if (data != null)
                {
                    if (data.language == Language.LanguageVersion)
                    {
                        return i;
                    }
                }
            }
        }
        return 0;
    }
    
    void OnShowTip(string value)
    {
        PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        prompt.layer = 5;
        prompt.title = TextManager.GetUIString("UI30108");
        prompt.content = TextManager.GetString("ui_Language_setting",value);
        prompt.style = PromptType.Style.CANCEL;
        // Only OK has a callback, so cancelling stores no setting.
        prompt.callback_ok = OnClickShowButton;

        SystemPrompt.Show(prompt, TextManager.GetString("UI00010"), string.Empty);
    }
    
    void OnClickShowButton(PromptType data)
    {
		// A zero delay moves the language change and restart out of the prompt's own callback and
		// into the timer's next run.
		TimerManager.AddTimer(SelectLanguageTimerKey,0f,OnAndroidSelectLang);
    }

	void OnAndroidSelectLang()
	{
		// The language is stored first, and the restart is requested after that.
		Language.SettingLanguage(curLanguageType);
		SnailPluginsUtils.getInstance.RestartGame();
	}
	
    /// <summary>
    /// Shows a prompt about restarting and stores the language, but doesn't request a restart
    /// itself.
    /// </summary>
    void OnIOSSureSelectLang()
    {
        PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        prompt.layer = 5;
        prompt.title = TextManager.GetUIString("UI30108");
        prompt.content = TextManager.GetUIString("ui_Setting_restart");
        prompt.style = PromptType.Style.HIDE;
        SystemPrompt.Show(prompt, TextManager.GetString("UI00010"), string.Empty);
        Language.SettingLanguage(curLanguageType);
    }
}
