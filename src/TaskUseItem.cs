/*
 * Serializable record tying a taskId to effect settings; ConfigCompare matches another TaskUseItem
 * on taskId alone and returns false for null or other types.
 */
using System;

[Serializable]
public class TaskUseItem : IConfigCompare
{
    public int taskId;

    public string effectName;

    public string postion;

    public string strEffect;

    public bool ConfigCompare(object obj)
    {
        TaskUseItem taskUseItem = obj as TaskUseItem;
        if (taskUseItem != null && taskUseItem.taskId == this.taskId)
        {
            return true;
        }
        return false;
    }
}
