using UnityEngine;

/// <summary>
/// Tab 2 of the guild cross panel, the match groups (赛区分组信息, 对阵信息): its page is shown
/// while the tab is chosen.
/// </summary>
public class GuildCrossAreaInfo : IGuildCrossPanelTab
{
	GameObject m_prefab;

	public GuildCrossAreaInfo(GameObject go)
	{
		m_prefab = go;
	}

	public GuildCrossPanel.GuildCrossTabKey GetTabType
	{
		get
		{
			return GuildCrossPanel.GuildCrossTabKey.MatchAreaInfo;
		}
	}

	public void Init()
	{
	}

	public void OnClick(GameObject sender, object param)
	{
	}

	public void Refresh()
	{
		if (m_prefab != null)
		{
			m_prefab.SetActive(true);
		}
	}

	public void JustHide()
	{
		if (m_prefab != null)
		{
			m_prefab.SetActive(false);
		}
	}

	public void OnDispose()
	{
		JustHide();
		m_prefab = null;
	}
}
