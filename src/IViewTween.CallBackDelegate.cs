/// <summary>
/// The callback gets the IViewTween instance that raised it as its argument.
/// </summary>
public delegate void IViewTweenCallBackDelegate(IViewTween arge);
