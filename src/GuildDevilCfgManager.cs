/// <summary>
/// Reads two configuration lists from ConfigManager by resource path: one returns the devil config
/// row whose Level equals curLv, the other returns the whole common list; either returns null when
/// its list is missing or empty.
/// </summary>
public class GuildDevilCfgManager
{
    public static Guild_building_devil_configDataVo GetDevilDemonPoolData(int curLv)
    {
        Guild_building_devil_configDataList configList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_BUILDING_DEVIL_CONFIG) as Guild_building_devil_configDataList;

        if (configList != null && configList.list.Length > 0)
        {
            // This is a linear scan that returns the first row whose Level matches. With duplicate
            // levels, later rows are never reached, and an unknown level falls through to null.
            for (int i = 0; i < configList.list.Length; i++)
            {
                if (curLv == configList.list[i].Level)
                {
                    return configList.list[i];
                }
            }
        }
        return null;
    }

    public static Guild_build_commonDataVo[] GetDevilCommonData()
    {
        Guild_build_commonDataList commonDataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUILD_BUILD_COMMON) as Guild_build_commonDataList;

        if (commonDataList != null && commonDataList.list.Length > 0)
        {
            return commonDataList.list;
        }
        return null;
    }
}
