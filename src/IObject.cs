/*
 * Base class for pooled data objects with a virtual Reset hook, and an abstract pool base whose
 * virtual members do nothing by default, returning size 0 and a null list.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// 池子中的数据对象
/// </summary>
public class IObject
{
    protected bool disposed = false;


    /// <summary>
    /// 重置数据对象
    /// </summary>
    public virtual void Reset()
    {
    }

}


/// <summary>
/// 对象池结构定义
/// </summary>
public abstract class Pools : IDisposable
{
    public bool isdestory = false;


    public virtual int GetSize()
    {
        return 0;
    }


    /// <summary>
    /// 当池子被销毁的时候
    /// </summary>
    public virtual void Dispose()
    {
    }
    public virtual void Clear()
    {
    }


    public virtual System.Collections.Generic.List<string> GetList()
    {
        return null;
    }

}
