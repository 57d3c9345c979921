using UnityEngine;

public class RotateAround : MonoBehaviour
{
}
