using System;

/// <summary>
/// One row of the legend god table (legend_godList); nothing reads its values.
/// </summary>
[Serializable]
public class MonsterInfoVo
{
}
