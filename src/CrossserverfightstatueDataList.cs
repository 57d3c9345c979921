
public class CrossserverfightstatueDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public CrossserverfightstatueDataVo[] list;

    /// <summary>
    /// The statue table has one row; null when it is empty.
    /// </summary>
    CrossserverfightstatueDataVo First()
    {
        return list != null && list.Length > 0 ? list[0] : null;
    }

    public string GetModelName()
    {
        CrossserverfightstatueDataVo vo = First();
        return vo != null ? vo.Modle : string.Empty;
    }

    public string GetTile()
    {
        CrossserverfightstatueDataVo vo = First();
        return vo != null ? vo.Tile : string.Empty;
    }

    public float GetOffsetHight()
    {
        CrossserverfightstatueDataVo vo = First();
        return vo != null ? vo.Offset : 0f;
    }

    /// <summary>
    /// Nation 1 stands at Pos1, the other nation at Pos2.
    /// </summary>
    public string GetModePosition(int nation)
    {
        CrossserverfightstatueDataVo vo = First();
        if (vo == null)
        {
            return string.Empty;
        }
        return nation == 1 ? vo.Pos1 : vo.Pos2;
    }

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new CrossserverfightstatueDataVo[0];
    }
}
