using System;

/// <summary>
/// A row of the equipment modify map (ResourceDefine.XMLPATH_EQUIP_MODIFYMAP_REC): a property
/// pack, known by PropPackId.
/// </summary>
[Serializable]
public class CastModifyConfigData : PropPack
{
}
