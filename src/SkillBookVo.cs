/*
 * Maps a skill book ID to a skill ID; rows match by bookId alone, using ordinal string equality.
 */
using System;

[Serializable]
public class SkillBookVo : IConfigCompare
{
    public string bookId;//技能书Id

    public string skillId;//技能Id

    public bool ConfigCompare(object obj)
    {
        SkillBookVo sinfo = obj as SkillBookVo;
        if (sinfo == null)
        {
            return false;
        }

        return this.bookId.Equals(sinfo.bookId);
    }
}
