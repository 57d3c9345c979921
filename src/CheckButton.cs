/// <summary>
/// A button whose look the screen sets: SetButtonState shows the sprite of a button state (pressed
/// reads as chosen), SetSpriteName puts any sprite of the atlas on it.
/// </summary>
public class CheckButton : UIButton
{
    public void SetButtonState(UIButtonColor.State state)
    {
        SetState(state, true);
    }

    public void SetSpriteName(string name)
    {
        UISprite sprite = tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : GetComponent<UISprite>();
        if (sprite != null)
        {
            sprite.spriteName = name;
        }
    }
}
