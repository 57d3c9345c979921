/*
 * A modal prompt that shows a PromptType's title and text and arranges the sure and cancel buttons
 * by its style. OnShow and UpdateContent store the prompt and call CalculateChildPos, which also
 * copies the prompt's layer into uiFlag. A button click runs the matching callback with the prompt
 * and hides the view, and OnHide disposes the prompt. The static Show, ShowMsgBox and their
 * callbacks open a SystemPrompt view and fill it through GUIManager.CallViewFunc.
 */
using UnityEngine;
using System;

public class SystemIndulgePromptPanel : IView
{
    /// <summary>
    /// The prompt on display; callbacks receive it whole, so they can read okParam or cancelParam.
    /// </summary>
    private PromptType m_promptData;
    private UILabel labTitle; // title 
    private UILabel labContent; // content 
    private UIButton btnSure; //确定
    private UIButton btnCancel; //取消

    public SystemIndulgePromptPanel()
        : base("SystemIndulgePromptPanel")
    {
        isDefault = true;
        isBgReceiveEvent = false;
        isShowBlackBg = true;
        bKeyBackCantClose = true;
        uiFlag = 6;
    }

    /// <summary>
    /// Init info and data
    /// </summary>
    public override void OnStart()
    {
        isGuideDefault = true;

        labTitle = GetChild<UILabel>("back4/title");
        labContent = GetChild<UILabel>("content");
        btnSure = GetChild<UIButton>("sure");
        btnCancel = GetChild<UIButton>("cancel");
    }

    /// <summary>
    /// Update view info
    /// </summary>
    /// <param name="arge"></param>
    public override void OnShow(object arge)
    {
        // An argument that is not a PromptType gives null, and CalculateChildPos then leaves the
        // view unchanged.
        m_promptData = arge as PromptType;

        //初始化
        CalculateChildPos();
    }

    /// <summary>
    /// 设置 确定 按钮的文字 
    /// </summary>
    /// <param name="txt"></param>
    public void SetSureText(string txt)
    {

        if (btnSure != null)
        {
            // Looks up the child named Label on each call; the text stays until set again, since
            // CalculateChildPos does not reset it.
            UILabel ogcBtn = GetChild<UILabel>("Label", btnSure.gameObject);
            ogcBtn.text = txt;
        }
    }

    /// <summary>
    /// 设置 取消 按钮的文字 
    /// </summary>
    /// <param name="txt"></param>
    public void SetCancelText(string txt)
    {
        if (btnCancel != null)
        {
            UILabel ogcBtn = GetChild<UILabel>("Label", btnCancel.gameObject);
            ogcBtn.text = txt;
        }
    }

    /// <summary>
    /// Update info and update view
    /// </summary>
    /// <param name="arge"></param>
    public void UpdateContent(object arge)
    {
        // The layer test below reads uiFlag before CalculateChildPos updates it, so it uses the
        // constructor's value (6) or the previous prompt's layer.
        m_promptData = arge as PromptType;

        //建议显示在系统二级界面上
        if (uiFlag == GUILayerManager.LAYER_EFFECT_SHOW)
            GUIManager.Move2Effect(this);
        else
            GUIManager.Move2SystemPrompt(this);

        CalculateChildPos();
    }

    /// <summary>
    /// Calculate the position of many childs
    /// </summary>
    private void CalculateChildPos()
    {
        if (m_promptData == null)
            return;

        // Stored before the style checks, so an unrecognised style still updates uiFlag while
        // changing nothing else.
        uiFlag = m_promptData.layer;

        if (m_promptData.style == PromptType.Style.CANCEL)// two style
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
                btnCancel.gameObject.SetActive(true);
            }

            // CANCEL places sure and cancel symmetrically at x = -150 and x = 150, both at y =
            // -135.
            Vector3 lPosition = Vector3.zero;
            lPosition.x = -150f;
            lPosition.y = -135f;
            lPosition.z = 0f;
            if (btnSure != null)
            {
                btnSure.transform.localPosition = lPosition;
            }

            lPosition.x = 150f;
            lPosition.y = -135f;
            lPosition.z = 0f;
            if (btnCancel != null)
            {
                btnCancel.transform.localPosition = lPosition;
            }
        }
        else if (m_promptData.style == PromptType.Style.OK)// sure style
        {
            // OK hides cancel and centers sure at (0, -135).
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

            Vector3 lPosition = Vector3.zero;
            lPosition.x = 0f;
            lPosition.y = -135f;
            lPosition.z = 0f;
            if (btnSure != null)
            {
                btnSure.transform.localPosition = lPosition;
            }
        }
        else if (m_promptData.style == PromptType.Style.HIDE)// hide style
        {
            // HIDE hides both buttons, leaving only the title and content.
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
    }

    public override void OnHide()
    {
        if (m_promptData != null)
        {
            // Disposed on every hide; m_promptData keeps pointing at it until the next OnShow or
            // UpdateContent.
            m_promptData.Dispose();
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == btnCancel.gameObject)
        {
            // The callback runs before Hiding, while m_promptData still holds the prompt it is
            // given.
            if (m_promptData.callback_cancel != null)
            {
                m_promptData.callback_cancel(m_promptData);
            }
            Hiding();
        }
        else if (sender == btnSure.gameObject)
        {
            if (m_promptData.callback_ok != null)
            {
                m_promptData.callback_ok(m_promptData);
            }
            Hiding();
        }
    }

    public override void OnDestroy()
    {
        labTitle = null;
        labContent = null;
        btnSure = null;
        btnCancel = null;

        base.OnDestroy();
    }

    private static void CallShow(IView view, params object[] args)
    {
        if (args != null)
        {
            // Expects exactly [PromptType, sure text, cancel text]; Show always passes these
            // three.
            PromptType type = args[0] as PromptType;
            string sureTxt = args[1] as string;
            string cancelTxt = args[2] as string;

            SystemPrompt prompt = view as SystemPrompt;
            if (prompt != null)
            {
                prompt.UpdateContent(type);

                // Empty texts leave the button labels as they were.
                if (!System.String.IsNullOrEmpty(sureTxt))
                    prompt.SetSureText(sureTxt);

                if (!System.String.IsNullOrEmpty(cancelTxt))
                    prompt.SetCancelText(cancelTxt);
            }
        }
    }

    public static void Show(PromptType prompt, string sureTxt = "", string cancelTxt = "")
    {
        // An already open prompt view is reused and its content replaced.
        if (!GUIManager.HasView<SystemPrompt>())
            GUIManager.ShowView<SystemPrompt>();


        GUIManager.CallViewFunc<SystemPrompt>(CallShow, prompt, sureTxt, cancelTxt);
    }

    /// <summary>
    /// 显示简单提示框,如:alert(msg);
    /// </summary>
    /// <param name="strTitle"></param>
    /// <param name="strContent"></param>
    /// <param name="funOk"></param>
    public static void ShowMsgBox(string strTitle, string strContent, PromptType.Style style = PromptType.Style.OK, PromptType.CallFunction funOk = null, object argsOk = null, PromptType.CallFunction funCancel = null, object argsCancel = null)
    {
        if (!GUIManager.HasView<SystemPrompt>())
            GUIManager.ShowView<SystemPrompt>();

        // A pooled prompt on layer 3, with style OK by default; this path does not change the
        // button labels.
        PromptType type = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        type.layer = 3;
        type.title = strTitle;
        type.content = strContent;
        type.style = style;
        type.callback_ok = funOk;
        type.callback_cancel = funCancel;
        type.okParam = argsOk;
        type.cancelParam = argsCancel;
        GUIManager.CallViewFunc<SystemPrompt>(CreateSystemPromptCallback, type);
    }

    public static void CreateSystemPromptCallback(IView pView, params object[] args)
    {
        SystemPrompt prompt = pView as SystemPrompt;
        if (prompt != null && args != null)
        {
            // Checks the length and the type, so an empty argument list or a non-PromptType does
            // nothing.
            if (args.Length > 0)
            {
                PromptType type = args[0] as PromptType;
                if (type != null)
                    prompt.UpdateContent(type);
            }
        }
    }
}
