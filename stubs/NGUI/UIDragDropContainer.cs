// Stand-in for NGUI's UIDragDropContainer: marks an object that dragged items can be dropped on.
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour
{
    /// <summary>Where dropped items go; the container itself when not set.</summary>
    public Transform reparentTarget;
}
