using UnityEngine;

/// <summary>
/// Wing panel tabs report a main key and a sub-key, and refresh from WingInfoVo.
/// </summary>
internal interface IWingPanelTab
{
	WingTool.WingTabKey GetTabType
	{
		get;
	}
	WingTool.SubTabKey GetSubTabType
	{
		get;
	}
	void OnClick(GameObject sender, object param);
	void Refresh(WingInfoVo wingInfoVo);
	void JustHide();
	void Dispose();
}
