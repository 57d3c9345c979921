/*
 * Keeps the hang-up machine chasing a target for a limited window after a fight. Each DoAction
 * hands control back to the machine's finding state once skillCastTimer has run out; until then it
 * searches again and reschedules itself. The search looks for NPCs only in NPC finding mode, and
 * otherwise for players first with NPCs as a fallback. A flag-1 hit walks the role toward the
 * target through MoveToTarget, which stops short when the role is already inside the current
 * skill's range.
 */
using UnityEngine;

public class FightStraightState : HangUpState
{
    /// <summary>
    /// Real-time timestamp that DoAction measures elapsed time from.
    /// </summary>
    private float delay;
    public FightStraightState(HangUpMachine mac)
        : base(mac)
    {
    }

    public override void Enter(HangUpMachine.HangUPType state)
    {
        // Only an entry from FIGHTING restarts the window, so an entry from any other state keeps
        // the earlier timestamp.
        if (state == HangUpMachine.HangUPType.FIGHTING)
        {
            delay = Time.realtimeSinceStartup;
        }
    }
    public override bool DoAction()
    {
        // For example, with an entry at 100.0 and skillCastTimer 3, a call at 103.2 gives 3.2 >= 3
        // and returns to finding mode, while a call at 101.5 keeps chasing.
        if (Time.realtimeSinceStartup - delay >= machine.skillCastTimer)
        {
            machine.SetCurState(machine.GetHangupFindingState(), 0, false);
        }
        else
        {
            if (machine.GetHangupFindingState() == HangUpMachine.HangUPType.FINDING_NPC)
            {
                machine.target.flag = HangUpManager.Finding.FindTarget(HangUpManager.setting.OutSightDis, HangUpManager.setting.FindingDis, HangUpManager.setting.AttackDis, CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC, ref machine.target.target);
            }
            else
            {
                machine.target.flag = HangUpManager.Finding.FindTarget(HangUpManager.setting.OutSightDis, HangUpManager.setting.FindingDis, HangUpManager.setting.AttackDis, CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER, ref machine.target.target);
                if (machine.target.Null)
                {
                    machine.target.flag = HangUpManager.Finding.FindTarget(HangUpManager.setting.OutSightDis, HangUpManager.setting.FindingDis, HangUpManager.setting.AttackDis, CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC, ref machine.target.target);
                }
            }

            if (!machine.target.Null)
            {
                // Only flag 1 moves the role and re-runs this state with a delay of 0. Other flags
                // poll again after 0.1, and having no target polls again after 0.2.
                if (machine.target.flag == 1)
                {
                    MoveToTarget();
                    machine.SetCurState(HangUpMachine.HangUPType.FIGHTSTRAIGHT,0);
                }
                else
                {
                    machine.SetCurState(HangUpMachine.HangUPType.FIGHTSTRAIGHT, 0.1f);
                }
            }
            else
            {
                machine.SetCurState(HangUpMachine.HangUPType.FIGHTSTRAIGHT, 0.2f);
            }
        }

        return true;
    }
    public override void Exit()
    {
    }

    void MoveToTarget()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDead == 1 || ObjectManager.mRole.mCantMove == 1)
            return;//死亡后不自动行走

        if (ObjectManager.mRole.RoleJoyControl == false || ObjectManager.mRole.JoyCantMove == true)
            return;//手动控制下，挂机-追击不生效	


        // The current skill's range, not the AttackDis setting, decides whether the role still has
        // to close in.
        float SkillMaxDistance = HangUpManager.Skill.SkillAttackDistance(machine.target.skillID);

        float distance = MathUtils.Distance2D(ObjectManager.mRole.Position,machine.target.target.Position);
        if(distance < SkillMaxDistance)
        {
            return;
        }

        bool isTrap = false;
        Vector3 target = ObjectManager.mRole.mDynamicUnit.TryMove(machine.target.target.Position, out isTrap, true);
        // Cancels any running auto-path before the direct move, so the two don't compete for the
        // role.
        ObjectManager.mRole.BreakAutoMove();
        ObjectManager.mRole.mDynamicUnit.Move(target, ObjectManager.mRole.mfMoveSpeed, true);

        GameCommand.RequstMove(1, ObjectManager.mRole.Position.x, ObjectManager.mRole.Position.z, target.x, target.z);
    }
}
