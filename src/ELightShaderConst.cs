/// <summary>
/// Point-light presets of LightShaderConst.SetLightConst for interface models.
/// </summary>
public enum ELightShaderConst
{
    GUI_1 = 1,
}
