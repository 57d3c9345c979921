
/// <summary>
/// 魂石主表一个等级的配置 (WSMain)
/// </summary>
public class SoulStoneMainConfig
{
    public int nLevel;
    public long lExp;
    public string strSkill = string.Empty;
    public int nSkillLevel;
    public string strPropPackageId = string.Empty;
    public string strSkillDes = string.Empty;
    /// <summary>
    /// 可附魂的血脉位置列表，原样保存表中PosList
    /// </summary>
    public string strPosCanAttach = string.Empty;
    public int nStoneType;

    /// <summary>
    /// Copies each argument unchanged into the matching field. Nothing is parsed, checked or
    /// converted here, so strPosCanAttach keeps the PosList text in whatever form it had, and every
    /// empty-string initializer is replaced at once.
    /// </summary>
    public SoulStoneMainConfig(int _nLevel, long _lExp, string _strSkill, int _nSkillLevel, string _strPropPackageId, string _strSkillDes, string _strPosCanAttach, int _nStoneType)
    {
        nLevel = _nLevel;
        lExp = _lExp;
        strSkill = _strSkill;
        nSkillLevel = _nSkillLevel;
        strPropPackageId = _strPropPackageId;
        strSkillDes = _strSkillDes;
        strPosCanAttach = _strPosCanAttach;
        nStoneType = _nStoneType;
    }
}
