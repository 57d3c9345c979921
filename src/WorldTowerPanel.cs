using UnityEngine;
using SysUtils;

/// <summary>
/// 天界试炼: the tower's entry screen. On show it asks the server for the player's floors (tower
/// message 1); the reply (sub 1: current floor, best floor) comes through onWorldData. Challenge
/// sends the same request as the result screen's continue; the reward button lists the floors'
/// rewards. Shown with 1 when the player comes back after leaving the tower for a while.
/// </summary>
public class WorldTowerPanel : IView
{
    // 最高层数
    public const int MAXLEVEL = 100;

    // 暂时离开试炼（服务器通知），回到场景时重新打开界面
    public static bool m_sLeaveTempFlag = false;

    private UIButton mclose;
    private UIButton mchallenge;
    private UIButton mreward;
    private UILabel mcurLevel;
    private UILabel mmaxLevel;

    private int m_curLevel = 1;
    private int m_maxLevel = 0;

    public WorldTowerPanel()
        : base("WorldTowerPanel")
    {
        isPop = true;
        isShowBlackBg = true;
    }

    public override void OnStart()
    {
        mclose = GetChild<UIButton>("close");
        mchallenge = GetChild<UIButton>("challengeBtn");
        mreward = GetChild<UIButton>("rewardBtn");
        mcurLevel = GetChild<UILabel>("curLevel");
        mmaxLevel = GetChild<UILabel>("maxLevel");
    }

    public override void OnShow(object args)
    {
        base.OnShow();
        m_sLeaveTempFlag = false;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WORLD_TOWER, new object[] { 1 });
        Refresh();
    }

    /// <summary>
    /// Tower message sub 1: current floor, best floor.
    /// </summary>
    public void onWorldData(VarList args)
    {
        m_curLevel = Mathf.Clamp(args.GetInt(3), 1, MAXLEVEL);
        m_maxLevel = args.GetInt(4);
        Refresh();
    }

    void Refresh()
    {
        if (mcurLevel != null)
        {
            mcurLevel.text = m_curLevel.ToString();
        }
        if (mmaxLevel != null)
        {
            mmaxLevel.text = m_maxLevel.ToString();
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mclose != null && sender == mclose.gameObject)
        {
            GUIManager.DestroyView<WorldTowerPanel>();
        }
        else if (mchallenge != null && sender == mchallenge.gameObject)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WORLD_TOWER, new object[] { 2, 0 });
            GUIManager.DestroyView<WorldTowerPanel>();
        }
        else if (mreward != null && sender == mreward.gameObject)
        {
            GUIManager.ShowView<WorldTowerDicPanel>(m_curLevel);
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        mclose = null;
        mchallenge = null;
        mreward = null;
        mcurLevel = null;
        mmaxLevel = null;
    }
}
