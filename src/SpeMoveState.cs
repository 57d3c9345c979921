/*
 * Moves the role toward the target.position found by the SPE_ finding states, using the scene's
 * path request when a scene and mapPath exist. With two or more path points, the last leg is
 * shortened to stop near the target and the role auto-paths to the new end point. The delay is
 * then the path length over move speed, capped at three Move_Timer. With a shorter path it falls
 * back to a direct move like MoveState's chase. Either branch then schedules the finding state
 * after that delay; a missing role, blocked movement or path errors return false.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeMoveState : HangUpState
{
    public SpeMoveState(HangUpMachine mac)
        : base(mac)
    {
    }

    public override void Enter(HangUpMachine.HangUPType state)
    {
    }

    public override bool DoAction()
    {
        if (GuideManager.Vector3NULL == machine.target.position)
        {
            return false;
        }

        if (ObjectManager.mRole != null && ObjectManager.mRole.mDead != 1 && ObjectManager.mRole.mCantMove != 1)
        {
            if (ObjectManager.mRole.RoleJoyControl == true && ObjectManager.mRole.JoyCantMove == false)
            {
                if (GameSceneManager.scene != null && GameSceneManager.scene.mapPath != null)
                {
                    List<Vector3> path = new List<Vector3>();
                    try
                    {
                        GameSceneManager.scene.RequestPaths(ObjectManager.mRole.Position, machine.target.position, 1, out path);
                    }
                    catch (System.Exception e)
                    {
                        LogSystem.LogError("SpeMoveState RequestPaths Error", e.ToString());
                        return false;
                    }

                    float time = HangUpManager.setting.Move_Timer;
                    if (path.Count >= 2)
                    {
                        // dir points from the final point back along the last leg, so moving the
                        // end along it pulls the stop short of the target.
                        Vector3 dir = path[path.Count - 2] - path[path.Count - 1];
                        float disBetween = MathUtils.Distance2D(path[path.Count - 2], path[path.Count - 1]);
                        float macDistance;
                        if(machine.target.flag == 0)
                        {
                            macDistance = HangUpManager.setting.AttackDis;
                        }
                        else
                        {
                            macDistance = HangUpManager.setting.MaxAttack;
                        }

                        // For a long last leg, the end is replaced by a point at the average of
                        // AttackDis and MaxAttack from the target; for example, 2 and 6 put it 4
                        // units back along the leg. For a short leg, the final point is dropped
                        // and the role stops at the one before.
                        if (disBetween > macDistance)
                        {
                            Vector3 tmp = path[path.Count - 1] + dir.normalized * ((HangUpManager.setting.AttackDis + HangUpManager.setting.MaxAttack) / 2);
                            path.RemoveAt(path.Count - 1);
                            path.Add(tmp);
                        }
                        else
                        {
                            path.RemoveAt(path.Count - 1);
                        }

                        float spe_dis = TotalLength(path);
                        time = spe_dis / ObjectManager.mRole.mfMoveSpeed;
                        // For example, with Move_Timer 2, a 30-unit path at speed 3 gives 10,
                        // which is capped to 6.
                        if (time > HangUpManager.setting.Move_Timer * 3)
                        {
                            time = HangUpManager.setting.Move_Timer * 3;
                        }

                        
                        try
                        {
                            // Only the final point goes to AutoFindPath; the rest of the requested
                            // path is used only for the timing.
                            ObjectManager.mRole.mRoleControl.AutoFindPath(path[path.Count - 1]);
                        }
                        catch (System.Exception e)
                        {
                            LogSystem.LogError("SpeMoveState AutoFindPath Error ", e.ToString());
                            return false;
                        }
                    }
                    else
                    {

                        Vector3 dir = ObjectManager.mRole.Position - machine.target.position;
                        float tarDistance = MathUtils.Distance2D(ObjectManager.mRole.Position, machine.target.position);
                        float macDistance;
                        if (machine.target.flag == 0)
                        {
                            macDistance = HangUpManager.setting.AttackDis;
                        }
                        else
                        {
                            macDistance = HangUpManager.setting.MaxAttack;
                        }

                        // Already within range, no move is issued and the default Move_Timer delay
                        // stands.
                        if (tarDistance > macDistance)
                        {
                            float distance = tarDistance - macDistance;
                            Vector3 target = machine.target.position + dir.normalized * (distance > 2 ? macDistance : macDistance * 0.5f);
                            bool isTrap = false;
                            target = ObjectManager.mRole.mDynamicUnit.TryMove(target, out isTrap, true);
                            float dis = MathUtils.Distance2D(ObjectManager.mRole.Position, target);
                            ObjectManager.mRole.BreakAutoMove();
                            ObjectManager.mRole.mDynamicUnit.Move(target, ObjectManager.mRole.mfMoveSpeed, true);
                            GameCommand.RequstMove(1, ObjectManager.mRole.Position.x, ObjectManager.mRole.Position.z, target.x, target.z);


                            time = dis / ObjectManager.mRole.mfMoveSpeed;
                        }
                    }

                    machine.SetCurState(machine.GetHangupFindingState(), time, false);
                    return true;

                }

                // Reached when no scene or mapPath is available; the method then returns false.
                LogSystem.LogWarning("Hangup.SpeMoveState, Dead = ", ObjectManager.mRole.mDead, " CantMove = ", ObjectManager.mRole.mCantMove, " RoleJoyControl = ", ObjectManager.mRole.RoleJoyControl, " JoyCantMove =", ObjectManager.mRole.JoyCantMove);
            }
        }
        return false;
    }

    public override void Exit()
    {
    }

    /// <summary>
    /// Sums the 2D lengths of consecutive segments. For example, (0,0,0), (3,0,0) and (8,0,0) give
    /// 3 + 5 = 8, and fewer than two points give 0.
    /// </summary>
    private float TotalLength(List<Vector3> path)
    {
        int length = path.Count;
        float total = 0;
        if (length >= 2)
        {
            for (int i = 1; i < length; i++)
            {
                total += MathUtils.Distance2D(path[i - 1], path[i]);
            }
        }

        return total;
    }
}
