/// <summary>
/// Asks the finder for an NPC position within FindingDis. A found position is stored on the target
/// and the machine switches to SPE_MOVE with Move_Timer as the delay. Finding none returns false
/// and leaves the state unchanged.
/// </summary>
public class SpeFindingNpcState : HangUpState
{
    public SpeFindingNpcState(HangUpMachine mac)
        : base(mac)
    {
    }

    public override void Enter(HangUpMachine.HangUPType state)
    {

    }

    public override bool DoAction()
    {
        machine.target.position = HangUpManager.Finding.GetTargetPosition(HangUpManager.setting.FindingDis, CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC);
        if (GuideManager.Vector3NULL != machine.target.position)
        {
            machine.SetCurState(HangUpMachine.HangUPType.SPE_MOVE, HangUpManager.setting.Move_Timer, false);
            return true;
        }

        return false;
    }
    public override void Exit()
    {

    }
}
