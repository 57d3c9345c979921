using UnityEngine;

/// <summary>
/// A screen's show or hide animation (IView.TweenIn and TweenOut): plays on go, then calls cb; obj
/// rides along to the callback.
/// </summary>
public delegate void ViewTweenMethod(GameObject go, IViewTweenCallBackDelegate cb, object obj);
