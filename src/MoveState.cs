/*
 * Moves the role toward whatever the previous state picked, in one of two modes chosen by
 * target.bFindItem: walking straight to a stored item position, or closing on a live target until
 * it is within a distance that depends on the flag. Each move is issued on mDynamicUnit and
 * announced through GameCommand.RequstMove. The machine's finding state is then scheduled after
 * the estimated travel time, which is distance divided by mfMoveSpeed. When the role is missing,
 * dead, unable to move or lacks the required control flags, it logs the flags and returns false
 * without changing state.
 */
using UnityEngine;

public class MoveState : HangUpState
{
    public MoveState(HangUpMachine mac)
        : base(mac)
    {
    }

    public override void Enter(HangUpMachine.HangUPType state)
    {

    }
    public override bool DoAction()
    {
        if (machine.target.bFindItem)
        {
            // Vector3NULL marks an unset position, so there is nothing to walk to.
            if (GuideManager.Vector3NULL == machine.target.position)
            {
                return false;
            }

            if (ObjectManager.mRole != null && ObjectManager.mRole.mDead != 1 && ObjectManager.mRole.mCantMove != 1)
            {
                if (ObjectManager.mRole.RoleJoyControl == true && ObjectManager.mRole.JoyCantMove == false)
                {
                    bool isTrap = false;
                    // Overwrites the stored position with the point TryMove returns, so the
                    // distance and timing below use that point.
                    machine.target.position = ObjectManager.mRole.mDynamicUnit.TryMove(machine.target.position, out isTrap, true);
                    ObjectManager.mRole.BreakAutoMove();
                    ObjectManager.mRole.mDynamicUnit.Move(machine.target.position, ObjectManager.mRole.mfMoveSpeed, true);

                    GameCommand.RequstMove(1, ObjectManager.mRole.Position.x, ObjectManager.mRole.Position.z, machine.target.position.x, machine.target.position.z);

                    float dis = MathUtils.Distance2D(ObjectManager.mRole.Position, machine.target.position);
                    // Travel time becomes the revisit delay; for example, 9 units at speed 6
                    // schedules the next search after 1.5.
                    float time = dis / ObjectManager.mRole.mfMoveSpeed;
                    machine.SetCurState(machine.GetHangupFindingState(), time, false);
                    return true;
                }
                else
                {
                    LogSystem.LogWarning("Hangup.MoveState, Dead = ", ObjectManager.mRole.mDead, " CantMove = ", ObjectManager.mRole.mCantMove, " RoleJoyControl = ", ObjectManager.mRole.RoleJoyControl, " JoyCantMove =", ObjectManager.mRole.JoyCantMove);
                }
            }
            else
            {
                if (ObjectManager.mRole == null)
                {
                    LogSystem.LogWarning("Hangup.MoveState, ObjectManager.mRole == null");
                }
                else
                {
                    LogSystem.LogWarning("Hangup.MoveState, Dead = ", ObjectManager.mRole.mDead, " CantMove = ", ObjectManager.mRole.mCantMove, " RoleJoyControl = ", ObjectManager.mRole.RoleJoyControl, " JoyCantMove =", ObjectManager.mRole.JoyCantMove);
                }
            }
            
            return false;
        }
        else
        {
            if (!machine.target.Null)
            {
                if (ObjectManager.mRole != null && ObjectManager.mRole.mDead != 1 && ObjectManager.mRole.mCantMove != 1)
                {
                    if (ObjectManager.mRole.RoleJoyControl == true && ObjectManager.mRole.JoyCantMove == false)
                    {
                        float tarDistance = MathUtils.Distance2D(ObjectManager.mRole.Position, machine.target.target.Position);
                        float macDistance;
                        // A flag-0 target is approached to AttackDis; any other flag uses
                        // MaxAttack.
                        if (machine.target.flag == 0)
                        {
                            macDistance = HangUpManager.setting.AttackDis;
                        }
                        else
                        {
                            macDistance = HangUpManager.setting.MaxAttack;
                        }

                        if (tarDistance > macDistance)
                        {
                            Vector3 dir = ObjectManager.mRole.Position - machine.target.target.Position;
                            float distance = tarDistance - macDistance;
                            // The stop point lies on the line from the target back toward the
                            // role. For example, with AttackDis 3 and the role 10 away, the
                            // surplus is 7 > 2, so the role stops 3 from the target. At 4 away the
                            // surplus is 1, so it stops 1.5 out.
                            Vector3 target = machine.target.target.Position + dir.normalized * (distance > 2 ? macDistance : macDistance * 0.5f);
                            bool isTrap = false;
                            target = ObjectManager.mRole.mDynamicUnit.TryMove(target, out isTrap, true);
                            float dis = MathUtils.Distance2D(ObjectManager.mRole.Position, target);
                            ObjectManager.mRole.BreakAutoMove();
                            ObjectManager.mRole.mDynamicUnit.Move(target, ObjectManager.mRole.mfMoveSpeed, true);
                            GameCommand.RequstMove(1, ObjectManager.mRole.Position.x, ObjectManager.mRole.Position.z, target.x, target.z);


                            float time = dis / ObjectManager.mRole.mfMoveSpeed;
                            machine.SetCurState(machine.GetHangupFindingState(), time, false);
                        }
                        else
                        {
                            // Already within range, so it goes straight to SKILL.
                            machine.SetCurState(HangUpMachine.HangUPType.SKILL);
                        }
                        return true;
                    }
                    else
                    {
                        LogSystem.LogWarning("Hangup.MoveState, Dead = ", ObjectManager.mRole.mDead, " CantMove = ", ObjectManager.mRole.mCantMove, " RoleJoyControl = ", ObjectManager.mRole.RoleJoyControl, " JoyCantMove =", ObjectManager.mRole.JoyCantMove);
                    }
                }
                else
                {
                    if (ObjectManager.mRole == null)
                    {
                        LogSystem.LogWarning("Hangup.MoveState, ObjectManager.mRole == null");
                    }
                    else
                    {
                        LogSystem.LogWarning("Hangup.MoveState, Dead = ", ObjectManager.mRole.mDead, " CantMove = ", ObjectManager.mRole.mCantMove, " RoleJoyControl = ", ObjectManager.mRole.RoleJoyControl, " JoyCantMove =", ObjectManager.mRole.JoyCantMove);
                    }
                }
                
                return false;
            }
            else
            {
                // With no target to chase, the caller gets false and the state is left unchanged.
                return false;
            }

            

        }

    }

    public override void Exit()
    {

    }
}
