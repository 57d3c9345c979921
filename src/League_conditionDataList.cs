
public class League_conditionDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public League_conditionDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new League_conditionDataVo[0];
    }
}
