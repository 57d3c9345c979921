/*
 * Maps a numeric property value to a skill index string. The first row of the jinyong skill table
 * whose ID equals fPropVal supplies SKillIndex. Null comes back when no row matches, or with a
 * warning when the table or its list is missing.
 */
using UnityEngine;
using TinyBinaryXml;

public class JinyongConfigManager
{
    public static string GetInfoByVal(int fPropVal)
    {
        Jinyong_skillDataList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_jinyong) as Jinyong_skillDataList;
        if (vo != null && vo.list != null)
        {
            Jinyong_skillDataVo[] array = vo.list;
            for (int i = 0; i < array.Length; ++i)
            {
                if (array[i].ID == fPropVal)
                {
                    return array[i].SKillIndex;
                }
            }
        }
        else
        {
            LogSystem.LogWarning("JinyongConfigManager::Jinyong_skillDataVo() null");
        }
        return null;
    }
}
