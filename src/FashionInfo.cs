using System;

/// <summary>
/// 时装配置 (FashionInfoList): a weapon or cloth appearance with its models, icon and property
/// packs; CharacterPanel also fills one from an appearance row.
/// </summary>
[Serializable]
public class FashionInfo
{
    public string ID = string.Empty;
    public string name = string.Empty;
    public string type = string.Empty;              // 大类（武器、衣服）
    public string limitJob = string.Empty;          // 职业限制
    public string color = string.Empty;             // 品质
    public string model1 = string.Empty;            // 男模型
    public string model2 = string.Empty;            // 女模型
    public string picpath = string.Empty;           // 图标
    public string property = string.Empty;          // 属性包
    public string PhantomPackage = string.Empty;    // 幻化属性包
    public string ablity = string.Empty;            // 战斗力
}
