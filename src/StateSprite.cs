/// <summary>
/// A sprite button that shows the look of the state the screen gives it (normal, pressed,
/// disabled), such as the claim state of a reward chest.
/// </summary>
public class StateSprite : UIButton
{
    public void SetButtonState(UIButtonColor.State state)
    {
        SetState(state, true);
    }
}
