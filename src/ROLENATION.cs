
/// <summary>
/// 角色阵营，与NationData.Nation同值
/// </summary>
public enum ROLENATION
{
    QI = 1,
    CHU = 2,
}
