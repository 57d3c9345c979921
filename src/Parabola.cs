using UnityEngine;

public class Parabola : MonoBehaviour
{
}
