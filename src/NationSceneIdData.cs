public class NationSceneIdData
{
}
