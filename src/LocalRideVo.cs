using System;
using System.Collections.Generic;

/// <summary>
/// One mount of the ride table (LocalRideList): its looks, where its model stands in the mount
/// screens, and its attribute pack ids.
/// </summary>
[Serializable]
public class LocalRideVo
{
    public string id = string.Empty;
    public string name = string.Empty;
    public string photo = string.Empty;         // 图标
    public int ColorLevel;                      // 品质
    public string strType = string.Empty;       // 骑乘动作后缀（Ridle/Rrun + strType）
    public List<string> model = new List<string>(); // 各外观的模型
    public int defaultLevel;                    // 初始等级
    public int defaultStep;                     // 初始阶数
    public string baseLevelAttrId = string.Empty;   // 等级属性包起始ID
    public string baseStepAttrId = string.Empty;    // 阶数属性包起始ID
    public int speedAdd;                        // 移动速度加成
    public int activateCondition;               // 激活条件，0 无
    public string useItem = string.Empty;       // 激活道具
    public string getLinkDes = string.Empty;    // 获取途径
    public string rideDesc = string.Empty;      // 描述
    public int uiMusicIndex;                    // 界面音效
    public float fRideHeight;                   // 骑乘高度
    public float fFabaoOffsetY;                 // 法宝高度偏移
    // 界面模型位置、朝向、缩放
    public float posX;
    public float posY;
    public float posZ;
    public float rotate;
    public float scale = 1f;
    public float modelScale = 1f;
}
