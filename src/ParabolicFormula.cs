using UnityEngine;

public class ParabolicFormula : MonoBehaviour
{
}
