// Stand-in for NGUI's UIRoot: the top of a UI hierarchy, designed for a fixed screen height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    /// <summary>The screen height, in UI units, that the UI is laid out for.</summary>
    public int manualHeight = 720;
}
