using UnityEngine;

/// <summary>
/// Switches the point-light constants the character shaders read: -1 is the scene's own
/// lighting, other numbers are the presets of the interface views.
/// </summary>
public class LightShaderConst
{
    public enum LightShaderID
    {
        LightID_2 = 2,
    }

    int mLightID = -1;

    public void SetLightConst(int id = -1)
    {
        mLightID = id;
        Shader.SetGlobalFloat("_LightConstID", mLightID);
    }
}
