/*
 * Delegates for actions, animation events, function buttons and widget atlas loading.
 */
using UnityEngine;

public delegate void OnActionCallback();
public delegate void OnAnimationPlayCallBack(string strAnimationName, AnimationProxy aProxy);
public delegate void OnFunctionButtonClick(FunctionButtonType type);
public delegate void OnUIWidgetAtlasAllLoaded(GameObject oGo, params object[] args);
/// <summary>
/// The per-atlas callback carries the all-loaded callback with the same GameObject and args, so it
/// can pass them on when loading finishes.
/// </summary>
public delegate void OnUIWidgetAtlasLoaded(UIWidget[] spList, OnUIWidgetAtlasAllLoaded onLoaded, GameObject oGo, params object[] args);
public delegate void OnWatchAnimationPlayed(AnimationProxy aProxy, string strAnimationName, string strNextAnimation);
