/// <summary>
/// Game constants.
/// </summary>
public class GameConstDefine
{
    // Seconds the player's role takes to ease to a spell's move target.
    public const float SpellTime = 0.5f;
}
