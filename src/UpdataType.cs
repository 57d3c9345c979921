
/// <summary>
/// What changed in a bag view; PackageItemData passes it to the pack data callbacks.
/// </summary>
public enum UpdataType
{
    CREATE,         // 容器创建
    DELETE,         // 容器删除
    PROPERTY,       // 容器属性改变
    ADD,            // 添加物品
    REMOVE_BEFORE,  // 物品移除之前
    REMOVE,         // 物品移除
    CHANAGE,        // 物品属性改变
}
