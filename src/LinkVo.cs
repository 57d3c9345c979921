using System;

/// <summary>
/// 获取途径 (LinkList): for an item or capital (configID) of a link type, the ways to get it.
/// The arrays run in step: one entry a way (its text, the panel it opens with its parameter, the
/// panel it closes, and its opening condition: 1 a level, 2 a FunctionType).
/// </summary>
[Serializable]
public class LinkVo
{
    public int linkObjType;
    public string configID = string.Empty;
    public string title = string.Empty;
    public string[] desArray = new string[0];
    public string[] linkPanelArray = new string[0];
    public string[] linkParams = new string[0];
    public string[] closeSourcePanels = new string[0];
    public string[] openLevels = new string[0];
    public string[] openConditions = new string[0];
}
