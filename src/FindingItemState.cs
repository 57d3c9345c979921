/*
 * Looks for a dropped item within FindingDis. If it finds one, it stores the item's position on
 * the machine target, sets bFindItem and switches to MOVE. If none is found, it switches to the
 * SPE_ variant of the current finding mode, or returns false when no variant has been chosen.
 */
using UnityEngine;

public class FindingItemState : HangUpState
{
    /// <summary>
    /// Kept across calls and set only for the two recognised finding modes.
    /// </summary>
    HangUpMachine.HangUPType mode;
    public FindingItemState(HangUpMachine mac)
        : base(mac)
    {
    }

    public override void Enter(HangUpMachine.HangUPType state)
    {

    }
    public override bool DoAction()
    {
        ItemPickUp pickup = HangUpManager.Finding.FindDropItem(HangUpManager.setting.FindingDis);
        if (pickup == null)
        {
            HangUpMachine.HangUPType mod = machine.GetHangupFindingState();
            if (mod == HangUpMachine.HangUPType.FINDING_NPC)
            {
                mode = HangUpMachine.HangUPType.SPE_FINDING_NPC;
            }
            else if (mod == HangUpMachine.HangUPType.FINDING_OBJECT)
            {
                mode = HangUpMachine.HangUPType.SPE_FINDING_OBJECT;
            }

            if (mode == HangUpMachine.HangUPType.NULL)
            {
                return false;
            }

            machine.SetCurState(mode);
        }
        else
        {
            // Tells MoveState to walk to target.position instead of chasing target.target.
            machine.target.bFindItem = true;
            machine.target.position = pickup.transform.position;
            machine.SetCurState(HangUpMachine.HangUPType.MOVE);
        }
        return true;
    }

 
    public override void Exit()
    {
    }
}
