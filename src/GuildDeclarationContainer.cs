/*
 * Edits the guild's declaration text in a popup owned by a parent game object. OnShow fills the
 * input with the given declaration, or with the default text when none is given, and keeps that
 * value to compare against later. Pressing send checks the input for empty, unchanged and too
 * long, in that order. The first check that fails shows a failure prompt through the SystemText
 * view. Otherwise the text goes through the word filter, is sent as a wide string, and the popup
 * hides.
 */
using UnityEngine;

public class GuildDeclarationContainer : SubUIObject
{
    private UIButton closedBtn;
    private UIButton sendBtn;
    private UIInput input;

    private string declaration;
    public GuildDeclarationContainer(GameObject go)
        : base(go)
    {
    }

    public override void OnStart()
    {
        closedBtn = GetChild<UIButton>("BG/ClosedBtn");
        sendBtn = GetChild<UIButton>("send");
        input = GetChild<UIInput>("Input");
    }

    public override void OnShow(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        Active = true;
        // The stored value is the text the input starts with, so sending the default text
        // unchanged also counts as no change.
        declaration = args[0] as string;
        if (string.IsNullOrEmpty(declaration))
        {
            declaration = TextManager.GetString(GuildDataManager.guildDate.guildDefaultDeclaration);
        }
        input.value = declaration;
    }

    /// <summary>
    /// Callbacks for CallViewFunc. Each pops a pooled prompt and queues one failure message on the
    /// SystemText view, and they differ only in the text key.
    /// </summary>
    public void OnCallSystemText(IView view, params object[] args)
    {
        var st = view as SystemText;
        if (st != null)
        {
            var pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.content = TextManager.GetString("Guild004");
            pt.style = PromptType.Style.FAILED;
            st.AddText(pt);
        }
    }
    public void OnCallSystemText1(IView view, params object[] args)
    {
        var st = view as SystemText;
        if (st != null)
        {
            var pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.content = TextManager.GetString("ui_form_guild_41");
            pt.style = PromptType.Style.FAILED;
            st.AddText(pt);
        }
    }
    public void OnCallSystemText2(IView view, params object[] args)
    {
        var st = view as SystemText;
        if (st != null)
        {
            var pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.content = TextManager.GetString("sys_guild_02");
            pt.style = PromptType.Style.FAILED;
            st.AddText(pt);
        }
    }

    public override bool OnClick(GameObject go)
    {
        if (closedBtn != null && go == closedBtn.gameObject)
        {
            OnHide();
            return true;
        }
        if (sendBtn != null && go == sendBtn.gameObject)
        {
            if (input != null)
            {
                if (string.IsNullOrEmpty(input.value))
                {
                    // SystemText is opened first if it is absent, so the queued prompt has a view
                    // to go into.
                    if (GUIManager.HasView<SystemText>() == false)
                    {
                        GUIManager.ShowView<SystemText>();
                    }

                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                }
                else if (input.value == declaration)
                {
                    if (GUIManager.HasView<SystemText>() == false)
                    {
                        GUIManager.ShowView<SystemText>();
                    }

                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
                }
                else if (input.value.Length > GuildDataManager.guildDate.guildDeclarationLen)
                {
                    if (GUIManager.HasView<SystemText>() == false)
                    {
                        GUIManager.ShowView<SystemText>();
                    }

                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText2);
                }
                else
                {
                    // Length was checked on the raw input before filtering, in characters, against
                    // the configured limit. For example, a limit of 50 rejects a 51-character
                    // text.
                    string str = input.value;
                    str = FilterManager.FilterWords(str);
                    GuildDataManager.QueryModifyGuildDeclaration(WideString.ToWideString(str));
                    OnHide();
                }
            }
            // The send press is consumed even when a prompt was shown instead of a request, and
            // the popup then stays open for the text to be corrected.
            return true;
        }
        return false;
    }

    public override void OnHide()
    {
        Active = false;
    }

    public override void OnDestroy()
    {
        closedBtn = null;
        sendBtn = null;
        input = null;
    }
}
