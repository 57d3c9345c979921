/// <summary>
/// An effect configuration row matched by its string ID. SetEffect turns a semicolon-separated
/// string into an EffectVo array such as Effects or EffectsByRide, building one EffectVo per piece.
/// </summary>
[System.Serializable]
public class EffectInfo : IConfigCompare
{
    /// <summary>
    /// Starts as an empty string rather than null, so ID.Equals in ConfigCompare has a receiver
    /// even before ID is assigned.
    /// </summary>
    public string ID = string.Empty;

    public EffectVo[] Effects;

    public EffectVo[] EffectsByRide;

    public float PlayTime = 0;

    public string JoyControl = string.Empty;

    public bool JoyCantmove;

    public bool BeBreak = false;

    public float PublicCD;

    public bool bSkillEffect;

    public bool bDisplacement = false;
    public bool JoyCantRotate;

    public string SkillMoveAction; //技能移动动作

    public string SkillIdleAction;//技能等待动作
    //预加载的大的资源列表
    public string mPreBigEffectId = string.Empty;
    //预加载的小特效资源列表
    public string mPreSubEffectId = string.Empty;

    public string mPreUiId = string.Empty;

    /// <summary>
    /// Null or empty input leaves the caller's array untouched; otherwise the array is replaced.
    /// For example, "a;;b" gives three EffectVo, and the middle one is built from an empty string.
    /// </summary>
    public void SetEffect(string effect,ref EffectVo[] effectArr)
    {
        if (!string.IsNullOrEmpty(effect))
        {
            string[] arr = effect.Split(new char[] { ';' });
            effectArr = new EffectVo[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                effectArr[i] = new EffectVo(arr[i]);
            }
        }
    }

    /// <summary>
    /// Null or another type returns false; otherwise the rows are compared by ordinal ID equality.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        EffectInfo vo = obj as EffectInfo;
        if (vo == null)
        {
            return false;
        }
        return ID.Equals(vo.ID);
    }
}
