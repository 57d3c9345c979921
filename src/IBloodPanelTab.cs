/*
 * Blood panel tab contract: each tab reports its key and visibility and refreshes from
 * BloodInfoVo.
 */
using UnityEngine;

internal interface IBloodPanelTab
{
	BloodTool.TabKey GetTabType
	{
		get;
	}
	bool IsShow
	{
		get;
	}
	void OnClick(GameObject sender, object param);
	void Refresh(BloodInfoVo bloodInfoVo);
	void JustHide();
	void Dispose();
}
