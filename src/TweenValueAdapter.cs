/// <summary>
/// Base of the objects a value tween drives (CrossServerFightOverPanel's ValueAdapter and
/// LabelAdapter).
/// </summary>
public class TweenValueAdapter
{
}
