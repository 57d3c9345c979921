/*
 * A view registered as AutoSeekingPrompt whose hooks add nothing; OnStart skips the base call,
 * while the other hooks forward to it.
 */
using UnityEngine;

/// <summary>
/// 自动寻路提示窗口
/// </summary>
public class AutoSeekingPrompt : IView
{
	public AutoSeekingPrompt() :
		base("AutoSeekingPrompt") {}
	
	public override void OnStart()
	{}
	
	public override void OnShow()
	{
		base.OnShow();
	}
	
	public override void OnHide()
	{
		base.OnHide();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}
}
