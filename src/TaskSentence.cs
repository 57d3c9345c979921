/*
 * Serializable record for one dialogue sentence, carrying speaker, model, camera, action, shader
 * and text settings; positions and rotations are kept as strings.
 */
using System;

[Serializable]
public class TaskSentence : IConfigCompare
{
    public int SentenceId;

    public string TalkerName;

    public string strResModel;

    public string vRolePos;

    public float fRoleScale;

    public float fRoleRotateY;

    public string vCameraPos;

    public string vCameraRot;

    public string strAction;

    public string strShaderPath;

    public int iLabelPosX;

    public int Type;

    public float Time;

    public string ManParams;

    public string WomanParams;

    public string Content;

    /// <summary>
    /// Matches another TaskSentence by SentenceId only, ignoring every other field; null or another
    /// type yields false.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        TaskSentence taskSentence = obj as TaskSentence;

        if (taskSentence != null && taskSentence.SentenceId == this.SentenceId)
        {
            return true;
        }
        return false;
    }
}
