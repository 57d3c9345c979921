/// <summary>
/// Searches first for a player and only then, if none is found, for an NPC, with the same distance
/// settings, writing the result into machine.target. A hit in either search sends the machine to
/// SKILL. When both searches come back empty it goes to PICKUP, which looks for dropped items
/// before falling back to the SPE_ search.
/// </summary>
public class FindingObjectState : HangUpState
{
    public FindingObjectState(HangUpMachine mac)
        : base(mac)
    {
    }

    public override void  Enter(HangUpMachine.HangUPType state)
    {
       
    }
    public override bool DoAction()
    {
        machine.target.flag = HangUpManager.Finding.FindTarget(HangUpManager.setting.OutSightDis, HangUpManager.setting.FindingDis, HangUpManager.setting.AttackDis, CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER, ref machine.target.target);
        if (machine.target.Null)
        {
            machine.target.flag = HangUpManager.Finding.FindTarget(HangUpManager.setting.OutSightDis, HangUpManager.setting.FindingDis, HangUpManager.setting.AttackDis, CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC, ref machine.target.target);
            if (machine.target.Null)
            {
                machine.SetCurState(HangUpMachine.HangUPType.PICKUP);
            }
            else
            {
                machine.SetCurState(HangUpMachine.HangUPType.SKILL);
            }
        }
        else
        {
            machine.SetCurState(HangUpMachine.HangUPType.SKILL);
        }
        return true;
    }
 
    public override void Exit()
    {
       
    }
}
