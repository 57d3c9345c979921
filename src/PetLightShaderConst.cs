using UnityEngine;

/// <summary>
/// Put on a pet model shown in a view: while it is enabled the point-light constants are the pet
/// preset (4) that the other pet views set.
/// </summary>
public class PetLightShaderConst : MonoBehaviour
{
    void OnEnable()
    {
        Instance.Get<LightShaderConst>().SetLightConst(4);
    }
}
