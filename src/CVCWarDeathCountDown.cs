/*
 * Shows the CVC war death and revive countdown on top of the shared cross-server count panel. The
 * static StartCountDown builds the time and visibility argument, OnShow applies that visibility to
 * the back sprite, and each timer tick redraws the number and restarts three tweens.
 */
using UnityEngine;

/// <summary>
/// CVC战死亡复活倒计时；服务器让角色复活时 (Dead为0) 关闭
/// </summary>
public class CVCWarDeathCountDown : CrossServerFightCountPanel
{
    private const string NAME = "CrossServerFightDeadCountPanel";

    protected GameObject mBackSprite;
    public CVCWarDeathCountDown()
    {
        m_PrefabId = NAME;
    }

    public override void OnStart()
    {
        base.OnStart();

        mBackSprite = GetChild("back");
    }

    public override void OnShow(object args)
    {
        base.OnShow(args);
        ServerDeadInfo info = args as ServerDeadInfo;
        if (info != null)
        {
            // Arguments of any other type leave the back sprite as it was.
            mBackSprite.SetActive(info.visible);
        }
    }

    protected override void OnCountDownTimer(int count, params object[] args)
    {
        mLabel.text = count.ToString();
        meffect.ResetToBeginning();
        meffect.PlayForward();
        mBackeffect.ResetToBeginning();
        mBackeffect.PlayForward();
        mLabeleffect.ResetToBeginning();
        mLabeleffect.PlayForward();
    }

    public class ServerDeadInfo : CrossServerFightCountPanel.ServerInfo
    {
        public bool visible;
    }

    public static void StartCountDown(int nLeftTime)
    {
        ServerDeadInfo info = new ServerDeadInfo();
        info.time = nLeftTime;
        info.visible = true;
        // Any existing dead-count panel is destroyed first, so the new countdown starts fresh
        // instead of reusing one that is already running.
        if (GUIManager.HasView<CrossServerFightDeadCountPanel>())
            GUIManager.DestroyView<CrossServerFightDeadCountPanel>();
        GUIManager.ShowView<CVCWarDeathCountDown>(info);
    }

    public static void EndCountDown()
    {
        if (GUIManager.HasView<CrossServerFightDeadCountPanel>())
            GUIManager.DestroyView<CrossServerFightDeadCountPanel>();
    }
}
