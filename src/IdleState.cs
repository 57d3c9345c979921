/// <summary>
/// If a hang-up point is set (not Vector3NULL), and the role is alive and able to move with
/// RoleJoyControl true and JoyCantMove false, the role auto-paths back when it is more than 2 units
/// from that point in 2D. Path errors are logged, not thrown. Then, in every case, the machine's
/// finding state is scheduled after Idle_Timer, so each idle step ends in a new search.
/// </summary>
public class IdleState : HangUpState
{
	public IdleState(HangUpMachine mac)
        : base(mac)
    {
    }

    public override void  Enter(HangUpMachine.HangUPType state)
    {
      
    }
    public override bool DoAction()
    {
        if (machine.target.hangupPoint != GuideManager.Vector3NULL)
        {
            if (ObjectManager.mRole != null && ObjectManager.mRole.mDead != 1 && ObjectManager.mRole.mCantMove != 1)
            {
                if (ObjectManager.mRole.RoleJoyControl == true && ObjectManager.mRole.JoyCantMove == false)
                {
                    if (!MathUtils.Distance2DLessEqual(ObjectManager.mRole.Position, machine.target.hangupPoint, 2.0f))
                    {
                        try
                        {
                            ObjectManager.mRole.mRoleControl.AutoFindPath(machine.target.hangupPoint);
                        }
                        catch (System.Exception e)
                        {
                            LogSystem.LogError("IdleState AutoFindPath Error", e.ToString());
                        }
                    }
                }
            }
        }

        machine.SetCurState(machine.GetHangupFindingState(), HangUpManager.setting.Idle_Timer, false);
        return true;
    }

    public override void  Exit()
    {
      
    }
}
