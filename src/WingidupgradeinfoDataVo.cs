/*
 * Serializable upgrade row identified by ID, with WingType, Stage and Level plus progress, item,
 * pack, model and scale values kept as strings; ConfigCompare matches on ID only.
 */
using System;

[Serializable]
public class WingidupgradeinfoDataVo : IConfigCompare
{
    public int ID;

    public int WingType;

    public int Stage;

    public int Level;

    public string AddProgress;

    public string MaxProgress;

    public string NeedItemID;

    public string NeedItemNum;

    public string BasePackID;

    public string ExPackID;

    public string WingModel;

    public string Scale;

    public bool ConfigCompare(object obj)
    {
        WingidupgradeinfoDataVo wingidupgradeinfoDataVo = obj as WingidupgradeinfoDataVo;
        if (wingidupgradeinfoDataVo != null && wingidupgradeinfoDataVo.ID == this.ID)
        {
            return true;
        }
        return false;
    }
}
