public class GameScene
{
}
