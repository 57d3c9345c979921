/*
 * Serializable dialogue holding a TalkId, a sound number and its ordered TaskSentence list; two
 * dialogues match when their TalkId strings are equal.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TaskDialogue : IConfigCompare
{
    public string TalkId;
    public int iTaskSound;
    public List<TaskSentence> Sentences;

    public bool ConfigCompare(object obj)
    {
        TaskDialogue taskDialogue = obj as TaskDialogue;

        if (taskDialogue != null)
        {
            return this.TalkId == taskDialogue.TalkId;
        }
        return false;
    }
}
