/*
 * Handles a WeChat share result by turning its code into a localized top-of-screen prompt on the
 * SystemText view and, on success, notifying the server.
 */
using UnityEngine;

public class WeiXinShare  {
    public static void OnCallSystemText(IView view, params object[] args)
    {
        // Expects exactly one argument, the prompt text.
        if (args == null || args.Length != 1)
            return;

        SystemText systemTxt = view as SystemText;
        if (systemTxt != null)
        {
            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.top = true;
            prompt.content = (string)args[0];
            prompt.style = PromptType.Style.NONE;
            systemTxt.AddText(prompt);
        }
    }
    /// <summary>
    /// 微信分享回调
    /// </summary>
    public static void OnShareCallback(string result)
    {
        if (string.IsNullOrEmpty(result))
            return;

        // Any non-zero code is treated as cancelled, and non-numeric text makes Convert.ToInt32
        // throw.
        int resultCode = System.Convert.ToInt32(result);
        //分享取消;
        if (resultCode != 0)
        {
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("ui_share_002"));
        }
        //分享成功;
        else if(resultCode == 0)
        {
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("ui_share_001"));
            //分享成功通知服务器;
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND_SHARED);
        }
    }
}
