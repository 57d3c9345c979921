/*
 * Holds one effects-table row: which effect to load, where it attaches, its offsets, rotation and
 * scale, how it tracks and follows, and its weight. It is a serializable data holder with no
 * logic, so all behaviour comes from the code that reads these fields.
 */
using System;

/// <summary>
/// 特效配置一行 (Effects表)：资源、挂点、偏移、跟踪方式和权重
/// </summary>
[Serializable]
public class EffectControlEffectInfo
{
    public string strName = string.Empty;
    public string strEffectPath = string.Empty;
    /// <summary>
    /// 己方阵营看到的特效，为空时用strEffectPath
    /// </summary>
    public string OwnCampEffectPath = string.Empty;
    /// <summary>
    /// 飞行特效命中后再播的特效
    /// </summary>
    public string strAddEffect = string.Empty;
    /// <summary>
    /// 1为挂在角色部位上
    /// </summary>
    public int PlayType;
    /// <summary>
    /// EffectControlEffectType
    /// </summary>
    public int TrackType;
    public Slot InParent;
    public float OffsetX;
    public float OffsetY;
    public float OffsetZ;
    public float OffsetRX;
    public float fAngleY;
    public float fScale;
    public float iSpeed;
    public int iDynamicRot;
    /// <summary>
    /// 同屏特效的计数权重
    /// </summary>
    public int iWeight;
    public bool bAutoSize;
    public bool bFollow;
    public bool bLookAtCamera;
    public bool bNeedRandom;
    public bool bRotateAround;
    public bool bWatch;
}
