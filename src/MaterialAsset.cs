using UnityEngine;

/// <summary>
/// A material saved as an asset of its own; MaterialLoader loads it by name and puts it on the
/// renderer of its object.
/// </summary>
public class MaterialAsset : ScriptableObject
{
    public Material material;
}
