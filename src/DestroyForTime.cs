using UnityEngine;

public class DestroyForTime : MonoBehaviour
{
}
