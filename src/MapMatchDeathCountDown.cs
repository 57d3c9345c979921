/*
 * Runs a death countdown for map matches on the shared "CrossServerFightDeadCountPanel" prefab,
 * reusing the base countdown panel. StartCountDown removes any open CrossServerFightDeadCountPanel
 * view before showing this one with a ServerDeadInfo, whose visible flag toggles the back sprite.
 * Each tick restarts the three tweens. A count of zero or less requests map-match revival and
 * closes the panel; EndCountDown closes it without that request.
 */
using UnityEngine;

public class MapMatchDeathCountDown : CrossServerFightCountPanel
{
    private const string NAME = "CrossServerFightDeadCountPanel";

    protected GameObject mBackSprite;
    public MapMatchDeathCountDown()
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
        // Args of any other type leave the back sprite as the prefab has it.
        ServerDeadInfo info = args as ServerDeadInfo;
        if (info != null)
        {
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
        if (count <= 0)
        {
            CrossServerMatchManager.MapMatchReqRevive();
            if (GUIManager.HasView<CrossServerFightDeadCountPanel>())
                GUIManager.DestroyView<CrossServerFightDeadCountPanel>();
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public class ServerDeadInfo : CrossServerFightCountPanel.ServerInfo
    {
        public bool visible;
    }

    public static void StartCountDown(int nLeftTime)
    {
        ServerDeadInfo info = new ServerDeadInfo();
        info.time = nLeftTime;
        // Always true here, so the back sprite is shown for countdowns started through this
        // method.
        info.visible = true;
        if (GUIManager.HasView<CrossServerFightDeadCountPanel>())
            GUIManager.DestroyView<CrossServerFightDeadCountPanel>();
        GUIManager.ShowView<MapMatchDeathCountDown>(info);
    }

    public static void EndCountDown()
    {
        if (GUIManager.HasView<CrossServerFightDeadCountPanel>())
            GUIManager.DestroyView<CrossServerFightDeadCountPanel>();
    }
}
