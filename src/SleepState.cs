/// <summary>
/// Holds the machine in SLEEP. It reschedules itself after Sleep_Timer while the role is missing,
/// has no mRoleControl or is moving, and after RestOfSkillTime while that is positive. Once none of
/// these applies, it schedules the finding state with a delay of 0, passing true as the third
/// argument unlike the other states, and then sends a CLIENT_CUSTOMMSG_QUEST_MSG custom message.
/// </summary>
public class SleepState : HangUpState
{
	public SleepState(HangUpMachine mac)
        : base(mac)
    {
    }

    public override void  Enter(HangUpMachine.HangUPType state)
    {
    }
    public override bool DoAction()
    {
        if (ObjectManager.mRole == null)
        {
            LogSystem.LogWarning("Hangup.SleepState, ObjectManager.mRole == null ");
            machine.SetCurState(HangUpMachine.HangUPType.SLEEP, HangUpManager.setting.Sleep_Timer, false);
            return true;
        }
        if (ObjectManager.mRole.mRoleControl == null)
        {
            machine.SetCurState(HangUpMachine.HangUPType.SLEEP, HangUpManager.setting.Sleep_Timer, false);
            return true;
        }
        if (ObjectManager.mRole.mMoveState)
        {
            machine.SetCurState(HangUpMachine.HangUPType.SLEEP, HangUpManager.setting.Sleep_Timer, false);
            return true;
        }

        // 吟唱
        if (ObjectManager.mRole.RestOfSkillTime > 0)
        {
            machine.SetCurState(HangUpMachine.HangUPType.SLEEP, ObjectManager.mRole.RestOfSkillTime, false);
            return true;
        }

        machine.SetCurState(machine.GetHangupFindingState(), 0, true);

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] { 21, 1 });

        return true;
    }
    

    public override void Exit()
    {
    }
}
