/*
 * Base for the map message handlers: subclasses may override the per-frame Update and must supply
 * Dispose.
 */
using UnityEngine;

/// <summary>
/// 地图信息请求处理器
/// </summary>
public abstract class MapMsgMachine
{
    protected MapMsgMachine()
    {
    }
    public virtual void Update()
    { }

    public abstract void Dispose();
}
