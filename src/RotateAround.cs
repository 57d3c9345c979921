using UnityEngine;

/// <summary>
/// Makes an effect circle its character (cObj) about the vertical axis, under the character's
/// SHIFANG pivot, until the script is removed.
/// </summary>
public class RotateAround : MonoBehaviour
{
    // Degrees a second.
    const float Speed = 180f;

    public CGameObject cObj;

    void Update()
    {
        if (cObj == null || cObj.FBX == null)
        {
            return;
        }
        transform.RotateAround(cObj.FBX.transform.position, Vector3.up, Speed * Time.deltaTime);
    }
}
