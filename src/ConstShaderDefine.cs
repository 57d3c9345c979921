/*
 * Holds shader names and two parallel lists that pair each point-light shader with its
 * replacement: index i of ToChangeShaders maps to index i of TargetChangeShaders. Init fills both
 * lists on the first access through any of the three properties, and also looks up the point-light
 * shader with Shader.Find. The lists are shared static instances, so every caller sees and can
 * change the same data.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConstShaderDefine
{
    static Shader POINT_LIGHT_SHADER = null;

    public static Shader PointLightShader
    {
        get
        {
            if (!inited)
            {
                Init();
            }
            return POINT_LIGHT_SHADER;
        }
    }

    public const string BUMPED_SPECULAR_POINT_LIGHT = "Snail/Bumped Specular Point Light";
    public const string BUMPED_SPECULAR_POINT_LIGHT_CUTOUT = "Snail/Bumped Specular Point Light Cutout";
    public const string BUMPED_SPECULAR_POINT_LIGHT_UV_ANIMA = "Snail/Bumped Specular Point Light UV Anima";
    public const string BUMPED_SPECULAR_POINT_LIGHT_CUTOUT_ADD = "Snail/Bumped Specular Point Light Cutout Add";
    public const string VIRPOINTLIGHTRIM = "Snail/VirPointLightRim";

    public const string BUMPED_SPECULAR_POINT_LIGHT2 = "Snail/Bumped Specular Point Light2";
    public const string BUMPED_SPECULAR_POINT_LIGHT_CUTOUT2 = "Snail/Bumped Specular Point Light Cutout2";
    public const string BUMPED_SPECULAR_POINT_LIGHT_UV_ANIMA2 = "Snail/Bumped Specular Point Light UV Anima2";
    public const string BUMPED_SPECULAR_POINT_LIGHT_CUTOUT_ADD2 = "Snail/Bumped Specular Point Light Cutout Add2";
    public const string VIRPOINTLIGHTRIM2 = "Snail/VirPointLightRim2";

    /// <summary>
    /// This name appears in neither replacement list.
    /// </summary>
    public const string BUMPED_SPECULAR_POINT_LIGHT_ZTEST = "Snail/Bumped Specular Point Light ZTest";

    static bool inited = false;
    static List<string> tochangeShaders = new List<string>();
    static List<string> targetChangeShaders = new List<string>();
    /// <summary>
    /// Runs only while inited is false; the flag stops repeated calls from adding duplicate
    /// entries.
    /// </summary>
    static void Init()
    {
        // 需要替换的shader
        tochangeShaders.Add(ConstShaderDefine.BUMPED_SPECULAR_POINT_LIGHT);
        tochangeShaders.Add(ConstShaderDefine.BUMPED_SPECULAR_POINT_LIGHT_CUTOUT);
        tochangeShaders.Add(ConstShaderDefine.BUMPED_SPECULAR_POINT_LIGHT_UV_ANIMA);
        tochangeShaders.Add(ConstShaderDefine.BUMPED_SPECULAR_POINT_LIGHT_CUTOUT_ADD);
        tochangeShaders.Add(ConstShaderDefine.VIRPOINTLIGHTRIM);

        // 替换成的shader
        targetChangeShaders.Add(ConstShaderDefine.BUMPED_SPECULAR_POINT_LIGHT2);
        targetChangeShaders.Add(ConstShaderDefine.BUMPED_SPECULAR_POINT_LIGHT_CUTOUT2);
        targetChangeShaders.Add(ConstShaderDefine.BUMPED_SPECULAR_POINT_LIGHT_UV_ANIMA2);
        targetChangeShaders.Add(ConstShaderDefine.BUMPED_SPECULAR_POINT_LIGHT_CUTOUT_ADD2);
        targetChangeShaders.Add(ConstShaderDefine.VIRPOINTLIGHTRIM2);

        // Shader.Find returns null when the shader is not found. PointLightShader then stays null,
        // and Init is not retried.
        POINT_LIGHT_SHADER = Shader.Find(ConstShaderDefine.BUMPED_SPECULAR_POINT_LIGHT);

        inited = true;
    }

    public static List<string> ToChangeShaders
    {
        get
        {
            if (!inited)
            {
                Init();
            }
            return tochangeShaders;
        }
    }

    public static List<string> TargetChangeShaders
    {
        get
        {
            if (!inited)
            {
                Init();
            }
            return targetChangeShaders;
        }
    }
}
