/*
 * Runs the fireworks entry panel. On show it sends fire-module sub-code 2, and GameMessage routes
 * the reply into fireworks, which fills the total label. The button does something only in the
 * nation's home scene (2 for nation 1, 52 otherwise); elsewhere NotStayMain shows a prompt whose
 * OK sends sub-code 1. In the home scene StayMain measures the distance to the "FireworksPos"
 * point. In range, it checks the three ammunition items and level 20, then sends sub-code 3 and
 * opens PaidFireworksPanel. Out of range, it pathfinds there and closes the panel.
 */
using UnityEngine;

public class FireworksPanel : IView
{
    #region 界面公用定义
    public FireworksPanel()
        : base("FireworksPanel")
    {
        isPop = false;
        isHideMainView = true;
        bEarlyZ = true;
    }
    #endregion

    #region 打开与关闭
    public override void OnShow()
    {
        base.OnShow();
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FIRE_MODULE, 2);
        if (back != null)
        {
            UtilTools.SetMainTexture(back, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/beijing"));
        }
    }
    public override void OnHide()
    {
        base.OnHide();
    }
    /// <summary>
    /// Controls are resolved by path under the prefab; OnClick and fireworks use them directly, so
    /// they depend on OnStart having run first.
    /// </summary>
    public override void OnStart()
    {
        mButton = GetChild<UIButton>("BG/Button");
        mCloseButton = GetChild<UIButton>("close");
        mLabel = GetChild<UILabel>("BG/back5/Label1");
        back = GetChild<UITexture>("BG/back");
        base.OnStart();
    }
    #endregion

    #region 回调
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mCloseButton.gameObject)
        {
            SoundControl.PlayUIAudio(1);
            GUIManager.DestroyView<FireworksPanel>();
        }
        else if (sender == mButton.gameObject)
        {
            SoundControl.PlayUIAudio(1);
            // The scene test depends on nation: nation 1 must stand in scene 2, and every other
            // nation in scene 52.
            if (ObjectManager.mRole.Nation == 1)
            {
                if (GameSceneManager.sceneID == 2)
                {
                    StayMain();
                }
                else
                {
                    NotStayMain();
                }
            }
            else
            {
                if (GameSceneManager.sceneID == 52)
                {
                    StayMain();
                }
                else
                {
                    NotStayMain();
                }
            }
        }
    }
    #endregion

    #region 事件
    private void StayMain()
    {
        int playerlevel = 0;
        if (ObjectManager.mRole != null)
        {
            playerlevel = ObjectManager.mRole.mLevel;
        }

        string nAreaId = GameConfigManager.GetConfigDataById("FireworksPos");
        // The config value is comma-separated and only fields 4 and 5 are used, as target x and z;
        // fewer than six fields ends the click with no feedback.
        string[] cMapPosStr = nAreaId.Split(',');
        if (null == cMapPosStr || cMapPosStr.Length < 6)
        {
            return;
        }

        mDestPos.x = UtilTools.IntParse(cMapPosStr[4]);
        mDestPos.z = UtilTools.IntParse(cMapPosStr[5]);

        CGameObject role = ObjectManager.mRole;
        if (null == role)
        {
            return;
        }

        Vector3 rolePos = role.Position;
        float fPosX = mDestPos.x - rolePos.x;
        float fPosZ = mDestPos.z - rolePos.z;
        // Compares squared distance on the x/z plane with 100, which is a 10-unit radius with
        // height ignored; offsets of 6 and 8 give 36+64=100 and still count as in range.
        if ((fPosX * fPosX + fPosZ * fPosZ) <= 100)
        {
            // Bag counts are read again on every in-range click; the UI311013 message appears only
            // when all three are zero.
            powderNum = PackageDataManager.Instance.GetItemCountByItemId(powderID);
            stoneNum = PackageDataManager.Instance.GetItemCountByItemId(stoneID);
            skinNum = PackageDataManager.Instance.GetItemCountByItemId(skinID);

            if (powderNum == 0 && stoneNum == 0 && skinNum == 0)
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                return;
            }

            if (playerlevel >= fireworksLevel)
            {
                // Sub-code 3 is CS_FIRE_MODULE_lookup_submit; GameMessage routes its submit_info
                // reply into PaidFireworksPanel.PaidFireworks, which fills the panel opened on the
                // next line.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FIRE_MODULE, 3);
                GUIManager.ShowView<PaidFireworksPanel>();
            }
            else
            {
                // Below fireworksLevel the UI311030 message is shown instead.
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
                return;
            }
        }
        else
        {
            Vector3 pos;
            // Out of range, GetWorship picks a destination from the current scene id and the same
            // config string. On success, HangUpManager.CloseHangup runs and the role pathfinds
            // there with argument 5.0. The panel closes whether or not a destination was found.
            if (UtilTools.GetWorship(GameSceneManager.sceneID.ToString(),
                  GameConfigManager.GetConfigDataById("FireworksPos"),
                  out pos))
            {
                HangUpManager.CloseHangup();
                ObjectManager.mRole.mRoleControl.AutoFindCrossSencePath(GameSceneManager.sceneID.ToString(), pos, 5.0f, null);
            }
            if (GUIManager.HasView<FireworksPanel>())
            {
                GUIManager.DestroyView<FireworksPanel>();
            }
        }
    }

    /// <summary>
    /// CallViewFunc callback: pops a pooled PromptType, fills it with the no-ammunition text and
    /// queues it on the view; nothing is added if the view is not a SystemText.
    /// </summary>
    void OnCallSystemText(IView view, params object[] args)
    {
        PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        pt.top = false;
        pt.content = TextManager.GetString("UI311013");
        pt.style = PromptType.Style.OK;
        SystemText st = view as SystemText;
        if (null != st)
        {
            st.AddText(pt);
        }
    }

    /// <summary>
    /// Same as OnCallSystemText, but with the level-too-low text UI311030.
    /// </summary>
    void OnCallSystemText1(IView view, params object[] args)
    {
        PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        pt.top = false;
        pt.content = TextManager.GetString("UI311030");
        pt.style = PromptType.Style.OK;
        SystemText st = view as SystemText;
        if (null != st)
        {
            st.AddText(pt);
        }
    }


    private void NotStayMain()
    {
        string content = string.Empty;
        content = TextManager.GetUIString("UI311010");
        PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        pt.layer = 3;
        pt.title = TextManager.GetUIString("UI50022");
        pt.content = content;
        pt.style = PromptType.Style.CANCEL;
        pt.callback_ok = ConfirmQuit1;
        // Any open SystemPrompt is destroyed first, so ShowView builds a new one from this
        // PromptType.
        if (GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.DestroyView<SystemPrompt>();
        }
        GUIManager.ShowView<SystemPrompt>(pt);
    }
    /// <summary>
    /// Sends sub-code 1 (CS_FIRE_MODULE_pass) with 0, the FIRE_MODULE_Pass_devote value;
    /// GameMessage.ConfirmQuit sends the same sub-code with 1.
    /// </summary>
    private void ConfirmQuit1(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FIRE_MODULE, 1, 0);
    }
    /// <summary>
    /// Called through GameMessage.OnCallFireworksPanel with the local_nation_sumall_info reply;
    /// index 3 is read as a 64-bit total and appended to the UI311017 text.
    /// </summary>
    public void fireworks(SysUtils.VarList args)
    {
        if (args == null)
        {
            return;
        }

        int iIndex = 3;
        lPaidTotal = args.GetInt64(iIndex);
        mLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI311017"), lPaidTotal.ToString());

    }
    #endregion

    #region

    public override void OnDestroy()
    {
        mButton = null;
        mCloseButton = null;
        mLabel = null;
        back = null;
        base.OnDestroy();
    }


    #endregion

    #region 界面控件

    private UIButton mButton;//购买
    private UIButton mCloseButton;
    private UILabel mLabel;
    public long lPaidTotal;
    private UITexture back;
    #endregion

    #region 数据

    /// <summary>
    /// StayMain writes only x and z; y stays 0, and the range check ignores it.
    /// </summary>
    public Vector3 mDestPos = Vector3.zero;
    public static bool gameItem;
    /// <summary>
    /// Bag item ids of the three ammunition kinds; PaidFireworksPanel keys its counts by the same
    /// strings.
    /// </summary>
    private string powderID = "Item3850001";
    private string stoneID = "Item3850002";
    private string skinID = "Item3850003";

    /// <summary>
    /// Minimum role level for sending sub-code 3, the same threshold GameMessage uses.
    /// </summary>
    private int fireworksLevel = 20;

    private int powderNum;
    private int stoneNum;
    private int skinNum;
    #endregion
}
