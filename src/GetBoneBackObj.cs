using UnityEngine;

public class GetBoneBackObj : MonoBehaviour
{
}
