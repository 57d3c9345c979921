using System;

/// <summary>
/// One NPC of the NPC tables (npc, function npc and trap npc): its id and script, kind, look,
/// sounds, effects and sizes.
/// </summary>
[Serializable]
public class ObjectInfo
{
    public string strID = string.Empty;             // 配置ID
    public string strScript = string.Empty;         // 脚本
    public int iNpcType;                            // NPC类型
    public int iLevel;                              // 等级
    public string strResouce = string.Empty;        // 资源
    public string mapSpriteName = string.Empty;     // 地图图标
    public AppearState aAppear;                     // 出现方式
    public bool AttackDontRotation;                 // 攻击时不转向
    public bool bImmediatelyCreate;                 // 立即创建
    public string[] strBossbgSound;                 // BOSS背景音乐
    public string strSound = string.Empty;          // 声音
    public string strWeapon = string.Empty;         // 武器
    public string strBornEffect = string.Empty;     // 出生特效
    public string strDieEffect = string.Empty;      // 死亡特效
    public float fNPCLiveTime;                      // 存活时间
    public float fRadius;                           // 半径
    public int iSpringRange;                        // 触发范围
    public int iCollideRadius;                      // 碰撞半径
    public string strActivatedRide = string.Empty;  // 激活的坐骑
    public int iRideSurfaceIndex;                   // 坐骑外观
}
