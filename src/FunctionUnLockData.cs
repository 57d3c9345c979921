using System;

/// <summary>
/// 功能开放配置 (FunctionUnLock)：unLockType 1按等级，0按完成引导，2两者都要
/// </summary>
[Serializable]
public class FunctionUnLockData
{
    public int id;
    public int unLockType;
    public int levelValue;
    public int guideValue;
}
