public class WorldTowerPanel : IView
{
}
