/*
 * Holds one summon row: scene, item, target position and range, which default to empty or zero.
 */
using UnityEngine;

/// <summary>
/// 召唤仪式配置一行 (CallBoss_Info)：场景、召唤道具、召唤位置与范围
/// </summary>
public class CallBossInfo
{
    public string strSceneId = string.Empty;
    public string strItemId = string.Empty;
    public Vector3 targetPos = Vector3.zero;
    public float fRange;
}
