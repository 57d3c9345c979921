/// <summary>
/// Does nothing except end the machine's current run: each DoAction calls machine.EndState and
/// returns true.
/// </summary>
public class InterruptState : HangUpState
{
	public InterruptState(HangUpMachine mac)
        : base(mac)
    {
    }

    public override void  Enter(HangUpMachine.HangUPType state)
    {
        
    }
    public override bool DoAction()
    {
        
        machine.EndState();

        return true;
    }
   
    public override void  Exit()
    {
        
    }
}
