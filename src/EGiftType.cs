/// <summary>
/// WanLing star chests. First to Third are the chest index (WanLingPetViewPanel.receiveFlag);
/// Fourth, Fifth and NoneTook are the chest states the server sends (WanLingAwardPanel.SetBtn:
/// 1 not reached, 2 can be claimed, 3 claimed).
/// </summary>
public enum EGiftType
{
    eGiftT_First = 0,
    eGiftT_Second = 1,
    eGiftT_Third = 2,
    eGiftT_Fifth = 1,       //不可领取
    eGiftT_Fourth = 2,      //可领取
    eGiftT_NoneTook = 3,    //已领取
}
