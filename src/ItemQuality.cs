/// <summary>
/// Qualities run white=0 to gold=6, and max shares 6 with gold.
/// </summary>
public enum ItemQuality
{
	white,
	green,
	blue,
	purple,
	orange = 4,
	red,
	gold,
	max = 6
}
