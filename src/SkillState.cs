/*
 * Chooses a skill for the current target and decides whether it can be used. With no target, or
 * when the role cannot attack outside a safe area, the target is dropped and the machine returns
 * to its finding state. Otherwise the skill is picked by 2D distance, through GetSimpleNor_Skill
 * when miSilent is 1 and GetSkill otherwise. The machine then goes to FIGHTING if the point
 * TryMove gives is within that skill's range of the target, or to MOVE to close in.
 */
using UnityEngine;

public class SkillState : HangUpState
{
	public SkillState(HangUpMachine mac)
        : base(mac)
    {
    }

    public override void  Enter(HangUpMachine.HangUPType state)
    {
 
    }
    public override bool DoAction()
    {
        if(machine.target.Null)
        {
            LogSystem.LogWarning("Hangup.SkillState, target is null");
            // Clears the reference so the next search starts fresh.
            machine.target.target = null;
            machine.SetCurState(machine.GetHangupFindingState());
        }
        else
        {
            if (ObjectManager.mRole == null)
            {
                LogSystem.LogWarning("Hangup.MoveState, ObjectManager.mRole == null ");
                return false;
            }
            if (ObjectManager.mRole.CanAttack && ObjectManager.mRole.CanUseSkill)
            {

                float distance = MathUtils.Distance2D(ObjectManager.mRole.Position, machine.target.target.Position);
                // Flag 0 uses the one-argument selectors. Flag 1 passes a bool that is true only
                // when SprintDis is positive. Any other flag leaves skillID as it was.
                if (machine.target.flag == 0)
                {
                    if (ObjectManager.mRole.miSilent == 1)
                    {
                        machine.target.skillID = HangUpManager.Skill.GetSimpleNor_Skill(distance);
                    }
                    else
                    { 
                        machine.target.skillID = HangUpManager.Skill.GetSkill(distance);
                    }
                }
                else if (machine.target.flag == 1)
                {
                    if (HangUpManager.setting.SprintDis <= 0)
                    {
                        if (ObjectManager.mRole.miSilent == 1)
                        {
                            machine.target.skillID = HangUpManager.Skill.GetSimpleNor_Skill(distance, false);
                        }
                        else
                        {
                            machine.target.skillID = HangUpManager.Skill.GetSkill(distance, false);
                        }
                    }
                    else
                    {
                        if (ObjectManager.mRole.miSilent == 1)
                        {
                            machine.target.skillID = HangUpManager.Skill.GetSimpleNor_Skill(distance, true);
                        }
                        else
                        {
                            machine.target.skillID = HangUpManager.Skill.GetSkill(distance, true);
                        }
                    }
                }

                // No skill fits this distance, so clearing bFindItem makes MoveState chase
                // target.target rather than an item position.
                if (string.IsNullOrEmpty(machine.target.skillID))
                {
                    machine.target.bFindItem = false;
                    machine.SetCurState(HangUpMachine.HangUPType.MOVE);
                }
                else
                {

                    float atkDistance = HangUpManager.Skill.SkillAttackDistance(machine.target.skillID);

                    // A negative range drops the target and restarts the search, still returning
                    // true because the state changed.
                    if (atkDistance < 0)
                    {
                        LogSystem.LogWarning("Hangup.SkillState, you are already find skill,but the skill attackDistance is 0 = =#");
                        machine.target.target = null;
                        machine.SetCurState(machine.GetHangupFindingState());
                        return true;
                    }

                    bool isTrap = false;
                    Vector3 target = ObjectManager.mRole.mDynamicUnit.TryMove(machine.target.target.Position, out isTrap, true);
                    // Range is measured from the point TryMove returns, not the role's current
                    // position. For example, with range 5 and that point 4 from the target,
                    // FIGHTING is entered.
                    if (MathUtils.Distance2DLessEqual(target, machine.target.target.Position, atkDistance))
                    {
                        machine.SetCurState(HangUpMachine.HangUPType.FIGHTING);
                    }
                    else
                    {
                        machine.target.bFindItem = false;
                        machine.SetCurState(HangUpMachine.HangUPType.MOVE);
                    }

                }
            }
            else
            {
                if (ObjectManager.mRole == null)
                {
                    LogSystem.LogWarning("Hangup.MoveState, ObjectManager.mRole == null ");
                    return false;
                }
                // Inside a safe area it returns false and keeps the target, leaving the machine
                // state as it was. Anywhere else the target is dropped and searching resumes.
                if (ObjectManager.mRole.CheckSafeArea(ObjectManager.mRole.Position))
                {
                    LogSystem.LogWarning("Hangup.SkillState, player in SafeArea now!!");
                    return false;
                }
                else
                {
                    LogSystem.LogWarning("Hangup.SkillState, you can not attack now!!");
                    machine.target.target = null;
                    machine.SetCurState(machine.GetHangupFindingState());
                }
            }
        }
        return true;

    }
   
    public override void Exit()
    {

    }
   
}
