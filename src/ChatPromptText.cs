/*
 * Pop-up view for composing a short colored message: the player picks one of three colors, inserts
 * symbols from a pick list and sends the text through GameCommand.SendCustom. The chosen color is
 * only previewed in the input while typing; its tag is applied to the text at send time, and the
 * view hides itself after a non-empty send.
 */
using UnityEngine;
using System;

public class ChatPromptText : IView
{
    /// <summary>
    /// Character cap of the input field, also used by AddSymbol's room check.
    /// </summary>
    private const int MaxInputLimit = 25;

    public const string Name =  "ChatPromptText";
    UIButton m_blue;
    UIButton m_Send;
    UIButton m_SymbolBtn;
    UIButton m_green;
    UIButton m_purple;
    SymbolInput m_content;
    UIButton m_closeBtn;

    /// <summary>
    /// NGUI color tag from the last color button; it persists across shows because OnShow only
    /// empties the input.
    /// </summary>
    private string m_Color;
    private UIPanel mSymbolback;
    private UIPanel mSymbolScroll;
    public ChatPromptText()
        : base(ChatPromptText.Name)
    {
        isPop = true;
        isShowBlackBg = true;
        uiFlag = 2;
    }

    public override void OnStart()
    {
        m_blue = GetChild< UIButton>("Sprite/blue");
        m_Send = GetChild<UIButton>("Sprite/Send");
        m_SymbolBtn = GetChild<UIButton>("Sprite/SymbolBtn");
        m_green = GetChild<UIButton>("Sprite/green");
        m_purple = GetChild<UIButton>("Sprite/purple");
        mSymbolback = GetChild<UIPanel>("Symbolback");
        mSymbolScroll = GetChild<UIPanel>("Symbolback/SymbolScroll");
        m_content = GetChild<SymbolInput>("Sprite/content");
        m_closeBtn = GetChild<UIButton>("BtnClose");

        m_content.characterLimit = MaxInputLimit;

        // Each child of the symbol scroll is a clickable symbol whose GameObject name is the text
        // inserted.
        for (int i = 0; i < mSymbolScroll.transform.childCount; i++)
        {
            UIEventListener.Get(mSymbolScroll.transform.GetChild(i).gameObject).onClick = OnSelectSymbolClick;
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        m_content.value = string.Empty;
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_blue.gameObject)
        {
            // The tag goes into m_Color for sending while the input only changes its display
            // color; alpha is forced to 1 and the label redrawn.
            m_Color = "[4AA5FF]";
            m_content.activeTextColor = NGUIText.ParseColor("4AA5FF", 0);
            m_content.activeTextColor.a = 1f;
            m_content.UpdateLabel();
        }
        else if (sender == m_Send.gameObject)
        {
            OnClickSendHandler();
        }
        else if (sender == m_SymbolBtn.gameObject)
        {
            SetSymbolVisibel(true);
        }
        else if (sender == m_green.gameObject)
        {
            m_Color = "[74E800]";
            m_content.activeTextColor = NGUIText.ParseColor("74E800", 0);
            m_content.activeTextColor.a = 1f;
            m_content.UpdateLabel();
        }
        else if (sender == m_purple.gameObject)
        {
            m_Color = "[D25BBD]";
            m_content.activeTextColor =  NGUIText.ParseColor("D25BBD", 0);
            m_content.activeTextColor.a = 1f;
            m_content.UpdateLabel();
        }
        else if (sender == m_closeBtn.gameObject)
        {
            Hiding();
        }
    }

    private void SetSymbolVisibel(bool value)
    {
        mSymbolback.gameObject.SetActive(value);
    }

    private void OnSelectSymbolClick(GameObject go)
    {
        SetSymbolVisibel(false);
        AddSymbol(go.name);
    }

    /// <summary>
    /// Strips a leading 8-character color tag such as [4AA5FF], drops the last three characters
    /// when [-] appears, then wraps the value in the new color.
    /// </summary>
    private void SetColor(string color)
    {
        int colorIndex = 0;
        string value = m_content.value;
        if (NGUIText.ParseSymbol(m_content.value, ref colorIndex) && colorIndex == 8)
        {
            //将已有的颜色信息去掉
            value = value.Substring(8);
            if (value.LastIndexOf("[-]") > -1)
            {
                value = value.Substring(0, value.Length - 3);
            }
        }
        m_content.value = color + value + "[-]";
    }

    //判断是否可以添加符号
    void AddSymbol(string p)
    {
        // Adds the symbol only if visible length plus symbol plus 10 stays under 25, so combined
        // visible text is at most 14: 12 + 2 passes, 13 + 2 is refused. With a leading 8-character
        // tag, the last three characters are dropped when [-] appears and [-] is appended after
        // the symbol.
        int curCount = NGUIText.StripSymbols(m_content.value).Length;
        int addCount = NGUIText.StripSymbols(p).Length;
        if (curCount + addCount + 10 < MaxInputLimit)
        {
            int colorIndex = 0;
            string value = m_content.value;
            if (NGUIText.ParseSymbol(m_content.value, ref colorIndex) && colorIndex == 8
                && value.LastIndexOf("[-]") > -1)
            {
                value = m_content.value.Substring(0, m_content.value.Length - 3);
            }
            value += p;
            m_content.value = colorIndex == 8 ? value + "[-]" : value;
        }
    }

    private void OnClickSendHandler()
    {
        // Markup is stripped and the text trimmed before the empty check, so tags or spaces alone
        // are not sent; newlines are removed before sending the text as a wide string.
        string message = NGUIText.StripSymbols(m_content.value);
        message = message.Trim();
        bool isEmpty = string.IsNullOrEmpty(message);
        message = UtilTools.StringBuilder(m_Color, message, "[-]");

        if (!isEmpty)
        {
            string info = message.Replace("\n", string.Empty);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, 6, 0, WideString.ToWideString(info));

            Hiding();
        }
    }


    /// <summary>
    /// Drops the view's control references before the base cleanup.
    /// </summary>
    public override void OnDestroy()
    {
        m_blue = null;
        m_Send = null;
        m_SymbolBtn = null;
        m_green = null;
        m_purple = null;
        m_content = null;
        m_closeBtn = null;

        mSymbolback = null;
        mSymbolScroll = null;
        base.OnDestroy();
    }

}
