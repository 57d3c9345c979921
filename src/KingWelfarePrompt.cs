/// <summary>
/// 楚王福利界面   
/// </summary>

using UnityEngine;
using System;

public class KingWelfarePrompt : IView
{
    private UISprite mclosedBtn;
    private UIButton mButton;
    private UILabel mCount;
    private UILabel mStateCount;

    public KingWelfarePrompt()
        : base("KingWelfarePrompt")
    {
        isPop = true;
        uiFlag = 2;
    }

    public override void OnStart()
    {
        mclosedBtn = GetChild<UISprite>("closedBtn");
        mButton = GetChild<UIButton>("Button");
        mCount = GetChild<UILabel>("Count");
        mStateCount = GetChild<UILabel>("StateCount");
    }

    public override void OnDestroy()
    {
        mclosedBtn = null;
        mButton = null;
        mCount = null;
        mStateCount = null;
    }

    public override void OnShow()
    {
        // Subscribes before querying so the throne-info reply reaches OnKingWelfareCallBack.
        // OnHide unsubscribes.
        NationInfoManager.NationKingThroneInfoCallBack.AppendCalls(OnKingWelfareCallBack);
        NationInfoManager.QueryKingThroneInfo();
    }

    public override void OnHide()
    {
        NationInfoManager.NationKingThroneInfoCallBack.RemoveCalls(OnKingWelfareCallBack);
    }

    public override void OnClick(UnityEngine.GameObject sender, object param)
    {
        // The close button only hides the prompt; no welfare request is sent.
        if (sender == mclosedBtn.gameObject)
        {
            Hiding();
        }
        else if (sender == mButton.gameObject)
        {
            GetKingWelfare();
        }
    }
    /// <summary>
    /// When the player's nation matches the scene's nation and a worship position is found for the
    /// current scene in the WorshipPos config, auto hang-up is closed and the role pathfinds there.
    /// Otherwise the welfare is requested directly. The prompt hides in both cases.
    /// </summary>
    void GetKingWelfare()
    {
        Vector3 worshipPos;
        if (ObjectManager.mRole.Nation == GameSceneManager.iNation && UtilTools.GetWorship(Convert.ToString(GameSceneManager.sceneID), GameConfigManager.GetConfigDataById("WorshipPos"), out worshipPos))
        {
            HangUpManager.CloseHangup();
            ObjectManager.mRole.mRoleControl.AutoFindCrossSencePath(GameSceneManager.sceneID.ToString(), worshipPos, 5, null);
        }
        else
        {
            NationInfoManager.GetThroneWelfare();
        }
        Hiding();
    }

    /// <summary>
    /// Expects exactly two arguments: the reply VarList and the index to start reading from. It
    /// reads an int count and then a float state, shown as plain text and as a percent. Any other
    /// argument shape, or a null list, is ignored.
    /// </summary>
    void OnKingWelfareCallBack(params object[] args)
    {
        if (args == null || args.Length != 2) return;
        SysUtils.VarList returnList = args[0] as SysUtils.VarList;
        int index = (int)args[1];
        if (returnList == null) return;
        int issueCount = returnList.GetInt(index++);
        float issueState = returnList.GetFloat(index++);

        if (mCount != null)
        {
            mCount.text = issueCount.ToString();
        }
        if (mStateCount != null)
        {
            mStateCount.text = UtilTools.StringBuilder(issueState, "%");
        }
    }
}
