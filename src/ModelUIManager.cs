using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows 3D models inside the interface. Each model gets its own camera on the UIModel layer,
/// beside the model and looking at it, whose picture the camera's UIViewport fits into the screen
/// rect between two corner transforms of the layout (vp.topLeft, vp.bottomRight), seen through the
/// interface camera (vp.sourceCamera). Screens set those after creating the model.
/// </summary>
public class ModelUIManager
{
    public class UIModelInfo
    {
        public GameObject oModel;
        public Camera camera;
        public UIViewport vp;
        /// <summary>
        /// 1 while the model shows in a screen: IView hides such cameras while a screen shows a
        /// still of the scene behind it.
        /// </summary>
        public int iState = 1;
    }

    public static List<UIModelInfo> mUIModels = new List<UIModelInfo>();

    private const string ModelLayer = "UIModel";
    /// <summary>
    /// How far in front of its model a camera stands when the screen gives no camera place.
    /// </summary>
    private const float CameraDistance = 10f;
    private const float DefaultFov = 30f;

    /// <summary>
    /// The model at (x, y, z) in its parent; the light turned by fLightAngle.
    /// </summary>
    public static UIModelInfo CreateUIModel2(GameObject oModel, float fLightAngle, float x, float y, float z)
    {
        PlaceModel(oModel, new Vector3(x, y, z), float.NaN);
        UIModelInfo info = Create(oModel, 1, DefaultFov, Vector3.zero, Vector3.zero);
        AddLight(info, fLightAngle);
        return info;
    }

    /// <summary>
    /// The model at (x, y, z) in its parent, seen with field of view fFov.
    /// </summary>
    public static UIModelInfo CreateUIModel3(int iState, GameObject oModel, float x, float y, float z, float fFov)
    {
        PlaceModel(oModel, new Vector3(x, y, z), float.NaN);
        return Create(oModel, iState, fFov, Vector3.zero, Vector3.zero);
    }

    /// <summary>
    /// The model at (x, y, z) turned fRotationY about its up axis, the camera at vCameraPos turned
    /// by vCameraRot in the model's parent (zero: in front of the model); bChangeShader puts
    /// strShader on the model.
    /// </summary>
    public static UIModelInfo CreateUIModel3(GameObject oModel, float fRotationY, float x, float y, float z, Vector3 vCameraPos, Vector3 vCameraRot, string strShader, bool bChangeShader)
    {
        PlaceModel(oModel, new Vector3(x, y, z), fRotationY);
        if (bChangeShader)
        {
            ChangeShader(oModel, string.Empty, strShader);
        }
        return Create(oModel, 1, DefaultFov, vCameraPos, vCameraRot);
    }

    /// <summary>
    /// As CreateUIModel3, the model at (x, y) with field of view fFov.
    /// </summary>
    public static UIModelInfo CreateUIModel4(GameObject oModel, float fRotationY, float x, float y, float fFov, Vector3 vCameraPos, Vector3 vCameraRot, string strShader, bool bChangeShader)
    {
        PlaceModel(oModel, new Vector3(x, y, 0f), fRotationY);
        if (bChangeShader)
        {
            ChangeShader(oModel, string.Empty, strShader);
        }
        return Create(oModel, 1, fFov, vCameraPos, vCameraRot);
    }

    /// <summary>
    /// The two models of a new role side by side, at the places given for the chosen job; the
    /// camera follows the first.
    /// </summary>
    public static UIModelInfo CreateUIModel7(int iJob, GameObject oModel1, GameObject oModel2, Vector3 vPos1, Vector3 vPos2, float fLightAngle)
    {
        PlaceModel(oModel1, vPos1, float.NaN);
        PlaceModel(oModel2, vPos2, float.NaN);
        UIModelInfo info = Create(oModel1, 1, DefaultFov, Vector3.zero, Vector3.zero);
        AddLight(info, fLightAngle);
        return info;
    }

    /// <summary>
    /// The model's light: on or off, its intensity and its place beside the camera.
    /// </summary>
    public static void SetLight(UIModelInfo info, bool bOn, float fIntensity, float x, float y, float z)
    {
        if (info == null || info.camera == null)
        {
            return;
        }
        Light light = info.camera.GetComponentInChildren<Light>();
        if (light == null)
        {
            light = AddLight(info, 0f);
        }
        light.enabled = bOn;
        light.intensity = fIntensity;
        light.transform.localPosition = new Vector3(x, y, z);
    }

    /// <summary>
    /// Puts go (an effect) on the model created last.
    /// </summary>
    public static void AttachModel2(GameObject go)
    {
        if (go == null || mUIModels.Count == 0)
        {
            return;
        }
        UIModelInfo info = mUIModels[mUIModels.Count - 1];
        if (info == null || info.oModel == null)
        {
            return;
        }
        go.transform.parent = info.oModel.transform;
        NGUITools.SetLayer(go, info.oModel.layer);
    }

    /// <summary>
    /// Gives every material below go whose shader is strFrom (empty: any) the shader strTo.
    /// </summary>
    public static void ChangeShader(GameObject go, string strFrom, string strTo)
    {
        if (go == null || string.IsNullOrEmpty(strTo))
        {
            return;
        }
        Shader shader = Shader.Find(strTo);
        if (shader == null)
        {
            return;
        }
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            Material[] materials = renderers[i].materials;
            for (int j = 0; j < materials.Length; j++)
            {
                Material mat = materials[j];
                if (mat != null && (string.IsNullOrEmpty(strFrom) || (mat.shader != null && mat.shader.name == strFrom)))
                {
                    mat.shader = shader;
                }
            }
        }
    }

    /// <summary>
    /// Takes away the model's camera and light; the model itself stays with its screen.
    /// </summary>
    public static void DestroryUIModel(UIModelInfo info)
    {
        if (info == null)
        {
            return;
        }
        mUIModels.Remove(info);
        if (info.camera != null)
        {
            DestroyUtils.GameDestory(info.camera.gameObject);
        }
        info.camera = null;
        info.vp = null;
        info.oModel = null;
    }

    public static void Clear()
    {
        for (int i = mUIModels.Count - 1; i >= 0; i--)
        {
            DestroryUIModel(mUIModels[i]);
        }
        mUIModels.Clear();
    }

    private static void PlaceModel(GameObject oModel, Vector3 pos, float fRotationY)
    {
        if (oModel == null)
        {
            return;
        }
        oModel.transform.localPosition = pos;
        if (!float.IsNaN(fRotationY))
        {
            oModel.transform.localRotation = Quaternion.Euler(0f, fRotationY, 0f);
        }
        int layer = LayerMask.NameToLayer(ModelLayer);
        if (layer >= 0)
        {
            NGUITools.SetLayer(oModel, layer);
        }
    }

    private static UIModelInfo Create(GameObject oModel, int iState, float fFov, Vector3 vCameraPos, Vector3 vCameraRot)
    {
        UIModelInfo info = new UIModelInfo();
        info.oModel = oModel;
        info.iState = iState;

        GameObject camGo = new GameObject("UIModelCamera");
        int layer = LayerMask.NameToLayer(ModelLayer);
        if (layer >= 0)
        {
            camGo.layer = layer;
        }
        Transform camTrans = camGo.transform;
        if (oModel != null)
        {
            camTrans.parent = oModel.transform.parent;
        }
        if (vCameraPos != Vector3.zero || vCameraRot != Vector3.zero)
        {
            camTrans.localPosition = vCameraPos;
            camTrans.localRotation = Quaternion.Euler(vCameraRot);
        }
        else
        {
            Vector3 modelPos = oModel != null ? oModel.transform.localPosition : Vector3.zero;
            camTrans.localPosition = modelPos - new Vector3(0f, 0f, CameraDistance);
            camTrans.localRotation = Quaternion.identity;
        }
        camTrans.localScale = Vector3.one;

        Camera camera = camGo.AddComponent<Camera>();
        camera.clearFlags = CameraClearFlags.Depth;
        camera.fieldOfView = fFov;
        if (layer >= 0)
        {
            camera.cullingMask = 1 << layer;
        }
        info.camera = camera;
        info.vp = camGo.AddComponent<UIViewport>();

        mUIModels.Add(info);
        return info;
    }

    private static Light AddLight(UIModelInfo info, float fAngle)
    {
        GameObject lightGo = new GameObject("UIModelLight");
        lightGo.layer = info.camera.gameObject.layer;
        lightGo.transform.parent = info.camera.transform;
        lightGo.transform.localPosition = Vector3.zero;
        lightGo.transform.localRotation = Quaternion.Euler(0f, fAngle, 0f);
        Light light = lightGo.AddComponent<Light>();
        light.type = LightType.Directional;
        light.cullingMask = info.camera.cullingMask;
        return light;
    }
}
