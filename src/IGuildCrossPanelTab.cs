/*
 * Guild cross panel tabs report their key, and have separate Init, Refresh, hide and dispose
 * steps.
 */
using UnityEngine;

internal interface IGuildCrossPanelTab
{
	GuildCrossPanel.GuildCrossTabKey GetTabType
	{
		get;
	}
	void OnClick(GameObject sender, object param);
	void Refresh();
	void Init();
	void JustHide();
	void OnDispose();
}
