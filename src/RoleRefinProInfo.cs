using System;

/// <summary>
/// One row of the equipment refine property tables (RefineDataManager): the refine slot id and the
/// property name of each of its lineSums lines. The job helpers say which main attribute a job uses
/// (Str for the physical jobs, Ing for the others).
/// </summary>
[Serializable]
public class RoleRefinProInfo
{
    // 洗练属性条数
    public const int lineSums = 4;

    public string mEquProID = string.Empty;
    public string[] mPro = new string[lineSums];

    /// <summary>
    /// The line that holds that property, or -1.
    /// </summary>
    public int Contains(string proName)
    {
        for (int i = 0; i < mPro.Length; i++)
        {
            if (mPro[i] == proName)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 物理职业：霸煌(1)、逸剑(2)、无双剑士(4)
    /// </summary>
    public static bool IsWuliJob(int job)
    {
        return job == 1 || job == 2 || job == (int)JOB_TYPE.PEERLESS_COMBAT_SWORDMAN;
    }

    /// <summary>
    /// 使枪的职业：霸煌(1)
    /// </summary>
    public static bool IsQiang(int job)
    {
        return job == 1;
    }

    /// <summary>
    /// The main attribute of the job in place of Str or Ing; any other property name is returned as it is.
    /// </summary>
    public static string GetIngOrStr(int job, string proName)
    {
        if (proName == "Str" || proName == "Ing")
        {
            return IsWuliJob(job) ? "Str" : "Ing";
        }
        return proName;
    }

    /// <summary>
    /// The empty weapon frame sprite of the job.
    /// </summary>
    public static string GetJobWeaponName(int job)
    {
        return UtilTools.StringBuilder("wuqi", job);
    }
}
