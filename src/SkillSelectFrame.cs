using UnityEngine;

public class SkillSelectFrame : MonoBehaviour
{
}
