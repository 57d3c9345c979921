/// <summary>
/// None is −1, the tools are 0–6, and TerrainToolCount (7) equals the tool count.
/// </summary>
public enum LODTerrainTool
{
	None = -1,
	PaintHeight,
	SetHeight,
	SmoothHeight,
	PaintTexture,
	CleanTexture,
	PlaceTree,
	TerrainSettings,
	TerrainToolCount
}
