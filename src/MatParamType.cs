/// <summary>
/// Material parameter kinds, valued 0 to 4 by position, from int through texture.
/// </summary>
public enum MatParamType
{
	Type_Int,
	Type_Float,
	Type_Color,
	Type_Vector4,
	Type_Texture
}
