/// <summary>
/// LightShaderConst.SetLightConst values: the scene's own lighting and the pet model preset.
/// </summary>
public class LightConstDefine
{
    public const int Normal = -1;
    public const int PetModel = 4;
}
