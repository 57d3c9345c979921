/// <summary>
/// Lists model asset kinds with NONE as the zero default, and unlike the other enums it lacks the
/// Serializable attribute.
/// </summary>
public enum ModelAssetType
{
	NONE,
	MODEL,
	EFFECTMODEL,
}
