/// <summary>
/// Gamepad commands as VirtualKeyControl key codes (CustomKeyCode): F the attack, the others the
/// skill buttons.
/// </summary>
public class KeyOpMapping
{
    public enum KeyType
    {
        KeyF = CustomKeyCode.Attack1,
        KeyX = CustomKeyCode.Skill1,
        KeyY = CustomKeyCode.Skill2,
        KeyL1X = CustomKeyCode.Skill3,
        KeyL1Y = CustomKeyCode.Skill4,
        KeyR1X = CustomKeyCode.Skill5,
        KeyR1Y = CustomKeyCode.Skill6,
        KeyL1A = CustomKeyCode.Skill7,
        KeyR1A = CustomKeyCode.Skill8,
    }
}
