/// <summary>
/// Answers scene-mode questions against the auto-broadcast list that ConfigManager holds, scanning
/// the whole list on every call.
/// </summary>
public class AutoBroadcastConfigManager
{
	public AutoBroadcastConfigManager()
	{
	}

	/// <summary>
	/// Returns the first entry whose mSceneMode matches. It returns null both on a miss and when
	/// the list is absent, but logs only when the list is absent.
	/// </summary>
	public static AutoBroadcastInfoDataVo GetSceneBroadcastInfo(int fSceneMode)
	{
		AutoBroadcastInfoDataList autoBroadcastInfoDataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_autobroadcast) as AutoBroadcastInfoDataList;
		if (autoBroadcastInfoDataList != null && autoBroadcastInfoDataList.list != null)
		{
			AutoBroadcastInfoDataVo[] list = autoBroadcastInfoDataList.list;
			for (int i = 0; i < list.Length; i++)
			{
				if (list[i].mSceneMode == fSceneMode)
				{
					return list[i];
				}
			}
		}
		else
		{
			LogSystem.LogWarning(new object[]
			{
				"LegendGodDataManager::Legend_god_quenching_basepackDataVo() AutoBroadcastInfo.xml==null"
			});
		}
		return null;
	}

	/// <summary>
	/// Same scan as GetSceneBroadcastInfo, but an absent list gives false with no warning.
	/// </summary>
	public static bool IsContainAutoBradcastScene(int fSceneMode)
	{
		AutoBroadcastInfoDataList autoBroadcastInfoDataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_autobroadcast) as AutoBroadcastInfoDataList;
		if (autoBroadcastInfoDataList != null && autoBroadcastInfoDataList.list != null)
		{
			AutoBroadcastInfoDataVo[] list = autoBroadcastInfoDataList.list;
			for (int i = 0; i < list.Length; i++)
			{
				if (list[i].mSceneMode == fSceneMode)
				{
					return true;
				}
			}
			return false;
		}
		return false;
	}
}
