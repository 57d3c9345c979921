
/// <summary>
/// 表格记录类型 (BasicRec.type)，组队表与CRoleObject、LoverManager所用的4相同
/// </summary>
public enum eRecordType
{
    TeamBegin = 4,
}
