using UnityEngine;

/// <summary>
/// A tab of a SingleSelectionButton was clicked: its index and object.
/// </summary>
public delegate void TouchEvent(int index, GameObject go);
