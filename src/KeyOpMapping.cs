/// <summary>
/// Gamepad commands as VirtualKeyControl key codes (CustomKeyCode): F the attack, the others the
/// skill buttons.
/// </summary>
public class KeyOpMapping
{
    public enum KeyType
    {
        KeyF = (int)CustomKeyCode.Attack1,
        KeyX = (int)CustomKeyCode.Skill1,
        KeyY = (int)CustomKeyCode.Skill2,
        KeyL1X = (int)CustomKeyCode.Skill3,
        KeyL1Y = (int)CustomKeyCode.Skill4,
        KeyR1X = (int)CustomKeyCode.Skill5,
        KeyR1Y = (int)CustomKeyCode.Skill6,
        KeyL1A = (int)CustomKeyCode.Skill7,
        KeyR1A = (int)CustomKeyCode.Skill8,
    }
}
