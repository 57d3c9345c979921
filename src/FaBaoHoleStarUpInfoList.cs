
public class FaBaoHoleStarUpInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public FaBaoHoleStarUpInfo[] list;

    /// <summary>
    /// Highest star in the table; keyNo is hole * 100 + star (FaBaoConfigManager.GetStarUpKey).
    /// </summary>
    public int MaxStarLv
    {
        get
        {
            int max = 0;
            for (int i = 0; list != null && i < list.Length; i++)
            {
                max = UnityEngine.Mathf.Max(max, list[i].keyNo % 100);
            }
            return max;
        }
    }

    /// <summary>
    /// Highest hole number in the table.
    /// </summary>
    public int MaxHoleNums
    {
        get
        {
            int max = 0;
            for (int i = 0; list != null && i < list.Length; i++)
            {
                max = UnityEngine.Mathf.Max(max, list[i].keyNo / 100);
            }
            return max;
        }
    }

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new FaBaoHoleStarUpInfo[0];
    }
}
