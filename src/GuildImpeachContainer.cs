/*
 * Popup for starting an impeachment in the guild. OnShow sets the background texture and fills two
 * prompt labels from the guild config, using the job position passed as the first argument. The
 * impeach button opens a confirmation prompt. Its OK sends the impeach request when the player's
 * ingot balance covers the cost, and otherwise switches to the shop.
 */
using UnityEngine;

public class GuildImpeachContainer : SubUIObject
{
    private UITexture logo;
    private UIButton closedBtn;
    private UIButton impeachBtn;
    private UILabel promptContent1;
    private UILabel promptContent2;
    public GuildImpeachContainer(GameObject go)
        : base(go)
    {
    }

    public override void OnStart()
    {
        logo = GetChild<UITexture>("logo");
        closedBtn = GetChild<UIButton>("BG/ClosedBtn");
        impeachBtn = GetChild<UIButton>("Button");
        promptContent1 = GetChild<UILabel>("prompt1");
        promptContent2 = GetChild<UILabel>("prompt2");
    }

    public override void OnShow(params object[] args)
    {
        if (logo != null)
        {
            UtilTools.SetMainTexture(logo, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/renwu"));
        }
        // The texture is set even when args is null, but in that case the popup is not made
        // active.
        if (args == null)
        {
            return;
        }
        // The first argument must be a boxed int. It is the second value given to the first prompt
        // text, between the offline time and the duration.
        int jobposition = (int)args[0];
        Active = true;

        if (promptContent1 != null)
        {
            promptContent1.text = UILabel.ForceBR(
                TextManager.GetString("ui_form_guild_42",
                GuildDataManager.guildDate.offlineForImpeach,jobposition,GuildDataManager.guildDate.impeachContinuTimer));
        }
        if (promptContent2 != null)
        {
            promptContent2.text = UILabel.ForceBR(TextManager.GetString("ui_form_guild_43", GuildDataManager.guildDate.impeachCost));
        }
    }

    public override bool OnClick(GameObject go)
    {
        if (go == closedBtn.gameObject)
        {
            OnHide();
            return true;
        }
        if (go == impeachBtn.gameObject)
        {
            var pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.layer = 3;
            // okParam records which case was shown, so the shared callback knows whether to send
            // the request or go to the shop. For example, a cost of 100 with 100 ingots counts as
            // enough.
            if(Instance.Get<MoneyData>().MIngot >= GuildDataManager.guildDate.impeachCost)
            {
                pt.title = TextManager.GetString("UI00031");
                pt.content = TextManager.GetString("ui_form_guild_55", GuildDataManager.guildDate.impeachCost);
                pt.okParam = true;
            }
            else
            {
                pt.title = TextManager.GetString("UI50022");
                pt.content = TextManager.GetString("UIpay000022");
                pt.okParam = false;
            }

            pt.callback_ok = QueryImpeachEvent;
            pt.style = PromptType.Style.CANCEL;
            SystemPrompt.Show(pt, string.Empty, string.Empty);
            return true;
        }
        return false;
    }

    public override void OnHide()
    {
        if(logo != null)
        {
            // Drops the material set up by OnShow. The next show sets it again.
            logo.material = null;
        }
        Active = false;
    }

    private void QueryImpeachEvent(PromptType data)
    {
        if( data != null && data.okParam != null)
        {
            bool isSure = (bool)data.okParam;
            if(isSure)
            {
                GuildDataManager.QueryGuildImpeachOpen();
            }
            else
            {
                //跳转到商城界面
                GUIManager.DestroyView<GuildInfoPanel>();
                GUIManager.ShowView<ShopUIPanel>();
            }
        }
    }
}
