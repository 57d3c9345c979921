
public class LegendSceneList : BaseVoList
{
    [UnityEngine.SerializeField]
    public LegendScene[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new LegendScene[0];
    }
}
