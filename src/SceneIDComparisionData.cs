public class SceneIDComparisionData
{
}
