using UnityEngine;

/// <summary>
/// 鲜花排行奖励: the award view of the flower boards; OnShow gets 1 for the send board and 2 for
/// the receive board, and the page of that board is shown ("Send", "Get").
/// </summary>
public class FlowerRankAwardPanel : IView
{
    private UIButton mclose = null;
    private GameObject mSendPage = null;
    private GameObject mGetPage = null;

    public FlowerRankAwardPanel() : base("FlowerRankAwardPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mclose = GetChild<UIButton>("close");
        mSendPage = GetChild("Send");
        mGetPage = GetChild("Get");
    }

    public override void OnShow(object args)
    {
        int board = args is int ? (int)args : 1;
        if (mSendPage != null)
        {
            mSendPage.SetActive(board == 1);
        }
        if (mGetPage != null)
        {
            mGetPage.SetActive(board == 2);
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mclose != null && sender == mclose.gameObject)
        {
            Hiding();
        }
    }
}
