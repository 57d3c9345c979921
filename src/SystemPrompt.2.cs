/*
 * Shows a modal prompt whose text, buttons and callbacks all come from one pooled PromptType. The
 * static Show, ShowMsgBox and ShowUrlMsgBox entry points create the view if needed and fill in the
 * data. They then pass it through GUIManager.CallViewFunc to UpdateContent, which picks the
 * display layer from the data's layer and lays out labels and buttons in CalculateChildPos.
 * OnClick runs the matching callback from the data and then hides the view. OnHide returns the
 * current PromptType to the pool through Dispose, so a callback must not hold on to the data once
 * the prompt has hidden.
 */
using System;
using UnityEngine;

/// <summary>
/// 提示框(确定/取消两个按钮的对话框)
/// </summary>
public class SystemPrompt : IView
{
    #region member

    /// <summary>
    /// The prompt currently shown. The view owns it while it is shown and disposes it in OnHide;
    /// UpdateContent replaces it with the next call's data.
    /// </summary>
    private PromptType m_promptData;
    private UILabel labTitle;
    private UILabel labContent;
    private UIButton btnSure;
    private UIButton btnCancel;
    private UIButton close;

    #endregion

    /// <summary>
    /// uiFlag starts at 3 and is overwritten by the data's layer once content arrives.
    /// </summary>
    public SystemPrompt() : base("SystemPrompt")
	{
		isDefault = true;
		isBgReceiveEvent = false;
		isShowBlackBg = true;
		bKeyBackCantClose = true;
        uiFlag = 3;
	}

    public override void OnStart()
    {
		isGuideDefault = true;
        // Paths are relative to the view root. A missing child leaves its field null, and most
        // layout steps check for that.
        labTitle = GetChild<UILabel>("back4/title");
        labContent = GetChild<UILabel>("content");
        btnSure = GetChild<UIButton>("sure");
        btnCancel = GetChild<UIButton>("cancel");
        close = GetChild<UIButton>("close");
        
		SkillButtonAction.INSTANCE.MaskMainView();
    }

	public override void OnShow(object arge)
    {
        // Data can also arrive through GUIManager.ShowView's argument, as SystemShopPrompt sends
        // it. If the argument is not a PromptType, m_promptData is null and CalculateChildPos
        // returns at once.
        m_promptData = arge as PromptType;
        CalculateChildPos();
    }

    /// <summary>
    /// 设置确定按钮文字
    /// </summary>
    public void SetSureText(string txt)
    {
        if (btnSure != null)
        {
            // The caption label is looked up under the button on each call. Any later
            // CalculateChildPos run rewrites this text.
            UILabel labText = GetChild<UILabel>("Label", btnSure.gameObject);
            labText.text = txt;
        }
    }

    /// <summary>
    /// 设置取消按钮的文本
    /// </summary>
    public void SetCancelText(string txt)
    {
        if (btnCancel != null)
        {
            UILabel labText = GetChild<UILabel>("Label", btnCancel.gameObject);
            labText.text = txt;
        }
    }

    /// <summary>	
    /// 更新内容
    /// </summary>
    public void UpdateContent(object arge)
    {
        m_promptData = arge as PromptType;

        // With a null argument, uiFlag keeps its previous value. A layer of 3 (set by the
        // ShowMsgBox helpers) goes through Move2Effect. Any other layer, such as 5 from
        // PromptType.Reset, goes through Move2SystemPrompt.
        if (m_promptData != null)
            uiFlag = m_promptData.layer;

        if (uiFlag == 3)
            GUIManager.Move2Effect(this);
        else
            GUIManager.Move2SystemPrompt(this);

        CalculateChildPos();
    }

    /// <summary>
    /// 根据数据，调整内容，按钮的位置
    /// </summary>
    private void CalculateChildPos()
    {
        if (m_promptData == null)
            return;
        
        // The data's layer overwrites uiFlag here, so uiFlag records the layer of the prompt
        // being shown.
        uiFlag = m_promptData.layer;

        // Layout by style. CANCEL puts sure at x=-150 and cancel at x=150, both at y=-135. OK
        // hides cancel and centres sure at x=0, y=-135. HIDE hides both buttons. Any other style
        // leaves text and buttons as the last layout set them.
        if (m_promptData.style == PromptType.Style.CANCEL)
        {
            if (labTitle != null)
            {
                labTitle.text = m_promptData.title;
            }

            if (labContent != null)
            {
                // ForceBR is applied to the content before it is shown; the title is set as given.
                labContent.text = UILabel.ForceBR(m_promptData.content);
            }

            if (btnCancel != null)
            {
                btnCancel.gameObject.SetActive(true);
            }

            Vector3 v = Vector3.zero;
            v.x = -150f;
            v.y = -135f;
            v.z = 0f;

            if (btnSure != null)
            {
                btnSure.gameObject.SetActive(true);
                btnSure.transform.localPosition = v;
            }

            v.x = 150f;
            v.y = -135f;
            v.z = 0f;

            if (btnCancel != null)
            {
                btnCancel.transform.localPosition = v;
            }
        }
        else if (m_promptData.style == PromptType.Style.OK)
        {
            if (labTitle != null)
            {
                labTitle.text = m_promptData.title;
            }

            if (labContent != null)
            {
                labContent.text = UILabel.ForceBR(m_promptData.content);
            }

            if (btnCancel != null)
            {
                btnCancel.gameObject.SetActive(false);
            }

            Vector3 v = Vector3.zero;
            v.x = 0f;
            v.y = -135f;
            v.z = 0f;

            if (btnSure != null)
            {
                btnSure.gameObject.SetActive(true);
                btnSure.transform.localPosition = v;
            }
        }
        else if (m_promptData.style == PromptType.Style.HIDE)
        {
            if (labTitle != null)
            {
                labTitle.text = m_promptData.title;
            }

            if (labContent != null)
            {
                labContent.text = UILabel.ForceBR(m_promptData.content);
            }

            if (btnCancel != null)
            {
                btnCancel.gameObject.SetActive(false);
            }

            if (btnSure != null)
            {
                btnSure.gameObject.SetActive(false);
            }

        }

        // The caption comes from the data's m_btnSureText if that is non-empty, otherwise from the
        // default UI string. Because this runs on every layout, CallShow applies its caption
        // overrides only after UpdateContent.
        Transform tf_btnSure = btnSure.transform.FindChild("Label");

        if (tf_btnSure != null)
        {
            UILabel btnLabel = tf_btnSure.GetComponent<UILabel>();

            if (btnLabel != null)
            {
                if (!string.IsNullOrEmpty(m_promptData.m_btnSureText))
                {
                    btnLabel.text = m_promptData.m_btnSureText;
                }
                else
                {
                    btnLabel.text = TextManager.GetUIString("UI310061");
                }
            }
        }


        Transform tf_btnCancel = btnCancel.transform.FindChild("Label");

        if (tf_btnCancel != null) 
        {
            UILabel btnLabel = tf_btnCancel.GetComponent<UILabel>(); 

            if (btnLabel != null)
            {
                if (!string.IsNullOrEmpty(m_promptData.m_btnCancelText))
                {
                    btnLabel.text = m_promptData.m_btnCancelText;
                }
                else
                {
                    btnLabel.text = TextManager.GetUIString("UI310076");
                }
            }
        }

        // When the content contains "[url", a box collider sized to the label is enabled, so
        // clicks reach OnClick with labContent as sender. Otherwise an existing collider is
        // disabled, so the label stops taking clicks.
        if (labContent.text.Contains("[url"))
        {
            BoxCollider bc = labContent.gameObject.GetComponent<BoxCollider>();

            if (bc == null)
            {
                bc = labContent.gameObject.AddComponent<BoxCollider>();
            }

            bc.enabled = true;
            labContent.autoResizeBoxCollider = true;
            labContent.SetBoxCollider(bc);
            labContent.ResizeCollider();
        }
        else
        {
            BoxCollider bc = labContent.gameObject.GetComponent<BoxCollider>();

            if (bc != null)
            {
                bc.enabled = false;
            }
        }
    }

    public override void OnHide()
    {
        if (m_promptData != null)
            m_promptData.Dispose();
    }

    public override void OnClick(GameObject sender,object param)
    {
        if (sender == btnCancel.gameObject)
        {
            // Each callback gets the data itself, including okParam or cancelParam, before Hiding
            // triggers OnHide and disposes it.
            if (m_promptData.callback_cancel != null)
            {
                m_promptData.callback_cancel(m_promptData);
            }

            this.Hiding();
        }
        else if (sender == btnSure.gameObject)
        {
            if (m_promptData.callback_ok != null)
            {
                m_promptData.callback_ok(m_promptData);
            }

            this.Hiding();
        }
        else if (sender == close.gameObject)
        {
            // If callback_close is set, only it runs and the prompt is not hidden here. Without
            // it, close acts like cancel: it runs callback_cancel if present and then hides.
            if (m_promptData.callback_close != null)
            {
                m_promptData.callback_close(m_promptData);
            }
            else 
            {
                if (m_promptData.callback_cancel != null)
                {
                    m_promptData.callback_cancel(m_promptData);
                }

                this.Hiding();
            }
        }
        else if (sender == labContent.gameObject)
        {
            if (m_promptData.callback_click_url != null)
            {
                 // The link under the UI camera's last hit point is parsed into urlData just
                 // before the callback reads it. urlData is null when no link is at that point.
                 m_promptData.urlData = GetInfoUrlAtPostion(labContent, UICamera.lastHit.point);
                 m_promptData.callback_click_url(m_promptData); 
            }
        }
    }

    /// <summary>
    /// 拿到超链接后解析返回解析后的字符串数组
    /// </summary>
    /// <param name="lbl">Lbl.</param>
    /// <param name="pos">Position.</param>
    public UrlData GetInfoUrlAtPostion(UILabel lbl, Vector3 pos)
    {

        string url = string.Empty;

        if (lbl != null)
        {
            // Returns null when the label is null or when no link text lies at pos. Otherwise the
            // raw link string is parsed by UrlData.FormatUrlData.
            url = lbl.GetUrlAtPosition(pos);

            if (!string.IsNullOrEmpty(url))
                return UrlData.FormatUrlData(url); 
        }

        return null;
    }


	public override void OnDestroy()
	{
		labTitle = null;
		labContent = null;
		btnSure = null;
		btnCancel = null;
		close = null;
		base.OnDestroy();
	}

    #region create

    /// <summary>
    /// 显示信息框
    /// </summary>
    /// <param name="prompt"></param>
    public static void Show(PromptType prompt,string sureTxt="",string cancelTxt="")
    {
        // Creates the view first when it does not exist, so that CallViewFunc has an instance to
        // call into.
        if (GUIManager.HasView<SystemPrompt>() == false)
            GUIManager.ShowView<SystemPrompt>();

        GUIManager.CallViewFunc<SystemPrompt>(CallShow,prompt,sureTxt,cancelTxt);
    }

    private static void CallShow(IView view, params object[] args)
    {
        if(args == null)
        {
            return;
        }

        // args follow Show's order: prompt, sure caption, cancel caption. An empty caption string
        // leaves the caption set by the layout.
        PromptType prompt = args[0] as PromptType;

        string sureTxt = args[1] as string;

        string cancelText = args[2] as string;

        SystemPrompt self = view as SystemPrompt;

        if(self != null)
        {
	         // The captions are applied after UpdateContent because its layout would otherwise
	         // reset them to the data or default text.
	         self.UpdateContent(prompt);

             if(!string.IsNullOrEmpty(sureTxt))
             {
                    self.SetSureText(sureTxt);
             }

             if(!string.IsNullOrEmpty(cancelText))
             {
                 self.SetCancelText(cancelText);
             }
        }
    }

    /// <summary>
    /// 提示信息框
    /// </summary>
    /// <param name="strTitle">标题</param>
    /// <param name="strContent">提示内容</param>
    /// <param name="style">界面显示风格</param>
    /// <param name="funOk">确定按钮回调函数</param>
    /// <param name="argsOk">确定按钮用户参数</param>
    /// <param name="funCancel">取消按钮回调函数</param>
    /// <param name="argsCancel">取消按钮用户参数</param>
    static public void ShowMsgBox(string strTitle, string strContent, PromptType.Style style = PromptType.Style.OK, PromptType.CallFunction funOk = null, object argsOk = null,
                                                PromptType.CallFunction funCancel = null, object argsCancel = null)
    {   
        if (GUIManager.HasView<SystemPrompt>() == false)
            GUIManager.ShowView<SystemPrompt>();
        
        // The pooled object comes back with layer 5 from Reset. Setting layer to 3 here makes
        // UpdateContent move the view with Move2Effect.
        PromptType data = PoolManager.PopObject<PromptType>(PoolObjHandleType.PromptType);
        data.layer = 3;
        data.title = strTitle;
        data.content = strContent;
        data.style = style;
        data.callback_ok = funOk;
        data.callback_cancel = funCancel;
        data.okParam = argsOk;
        data.cancelParam = argsCancel;

        GUIManager.CallViewFunc<SystemPrompt>(CreateSystemPromptCallback,data);
    }

    /// <summary>
    /// 提示信息框
    /// </summary>
    /// <param name="strTitle">标题</param>
    /// <param name="strContent">提示内容</param>
    /// <param name="strBtnSureText">按钮文字</param>
    /// <param name="strBtnCancelText">按钮文字</param>
    /// <param name="style">界面显示风格</param>
    /// <param name="funOk">确定按钮回调函数</param>
    /// <param name="argsOk">确定按钮用户参数</param>
    /// <param name="funCancel">取消按钮回调函数</param>
    /// <param name="argsCancel">取消按钮用户参数</param>
    /// <param name="funClose">关闭按钮回掉方法</param>
    /// <param name="argsClose">关闭按钮用户参数</param> 
    static public void ShowMsgBox(string strTitle, string strContent, string strBtnSureText, string strBtnCancelText, PromptType.Style style = PromptType.Style.OK, PromptType.CallFunction funOk = null, object argsOk = null,
                                                 PromptType.CallFunction funCancel = null, object argsCancel = null, PromptType.CallFunction funClose = null, object argsClose = null)
    {
        if (GUIManager.HasView<SystemPrompt>() == false)
            GUIManager.ShowView<SystemPrompt>();

        PromptType data = PoolManager.PopObject<PromptType>(PoolObjHandleType.PromptType);
        data.layer = 3;
        data.title = strTitle;
        data.content = strContent;
        data.style = style;
        data.callback_ok = funOk;
        data.callback_cancel = funCancel;
        // Unlike the shorter overload, this one sets the close callback and both captions. A null
        // or empty caption falls back to the default text in CalculateChildPos.
        data.callback_close = funClose;
        data.okParam = argsOk;
        data.cancelParam = argsCancel;
        data.closeParam = argsClose;
        data.m_btnSureText = strBtnSureText;
        data.m_btnCancelText = strBtnCancelText;

       GUIManager.CallViewFunc<SystemPrompt>(CreateSystemPromptCallback, data);
    }


    /// <summary>
    /// 提示信息框
    /// </summary>
    /// <param name="strTitle">标题</param>
    /// <param name="strContent">提示内容</param>
    /// <param name="style">界面显示风格</param>
    /// <param name="funOk">确定按钮回调函数</param>
    /// <param name="argsOk">确定按钮用户参数</param>
    /// <param name="funCancel">取消按钮回调函数</param>
    /// <param name="argsCancel">取消按钮用户参数</param> 
    /// <param name="funClickUrl">点击超链接</param>
    static public void ShowUrlMsgBox(string strTitle, string strContent, PromptType.Style style = PromptType.Style.OK, PromptType.CallFunction funOk = null, object argsOk = null,
                                                    PromptType.CallFunction funCancel = null, object argsCancel = null, PromptType.CallFunction funClickUrl = null)
    {
        if (GUIManager.HasView<SystemPrompt>() == false)
            GUIManager.ShowView<SystemPrompt>();

        PromptType data = PoolManager.PopObject<PromptType>(PoolObjHandleType.PromptType);
        data.layer = 3;
        data.title = strTitle;
        data.content = strContent;
        data.style = style;
        data.callback_ok = funOk;
        data.callback_cancel = funCancel;
        data.okParam = argsOk;
        data.cancelParam = argsCancel;
        // Only this builder sets callback_click_url. Without it, clicking a link in the content
        // does nothing.
        data.callback_click_url = funClickUrl;

        GUIManager.CallViewFunc<SystemPrompt>(CreateSystemPromptCallback, data);
    }

    

    public static void CreateSystemPromptCallback(IView pView, params object[] args)
    {

	  	// The call is ignored unless the view is a SystemPrompt and args[0] is a PromptType.
	  	if(pView == null) return;

        SystemPrompt pPromt = pView as SystemPrompt;
        
        if(args == null) return;

        if(args.Length <= 0) return;

        if(pPromt == null) return;

        PromptType data = args[0] as PromptType;

        if(data == null) return;

        pPromt.UpdateContent(data);
    }
    #endregion

}
