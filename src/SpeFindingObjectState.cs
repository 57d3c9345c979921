/// <summary>
/// Asks the finder for a player position within FindingDis and, failing that, an NPC position,
/// storing each result on target.position. The first position found switches the machine to
/// SPE_MOVE with Move_Timer as the delay. When both searches return Vector3NULL it returns false,
/// and the state is unchanged.
/// </summary>
public class SpeFindingObjectState : HangUpState
{
    public SpeFindingObjectState(HangUpMachine mac)
        : base(mac)
    {
    }

    public override void Enter(HangUpMachine.HangUPType state)
    {

    }
    public override bool DoAction()
    {
        machine.target.position = HangUpManager.Finding.GetTargetPosition(HangUpManager.setting.FindingDis, CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER);
        if(GuideManager.Vector3NULL != machine.target.position)
        {
            machine.SetCurState(HangUpMachine.HangUPType.SPE_MOVE, HangUpManager.setting.Move_Timer, false);
            return true;
        }
        else
        {
            machine.target.position = HangUpManager.Finding.GetTargetPosition(HangUpManager.setting.FindingDis, CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC);
            if (GuideManager.Vector3NULL != machine.target.position)
            {
                machine.SetCurState(HangUpMachine.HangUPType.SPE_MOVE, HangUpManager.setting.Move_Timer, false);
                return true;
            }
        }
        return false;
    }
 
    public override void Exit()
    {

    }
}
