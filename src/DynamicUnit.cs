public class DynamicUnit : GameObjectUnit
{
    public delegate void MoveListener();
    public delegate void PathEndListener();
    public delegate void PathInterruptedListener();
    public delegate void PathNextPointListener();
}
