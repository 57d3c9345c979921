/// <summary>
/// The scroll view of the role information tips (RoleInfo resets its place when the tips tween
/// in).
/// </summary>
public class CustomScrollView : UIScrollView
{
}
