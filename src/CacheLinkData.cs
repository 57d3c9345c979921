using UnityEngine;
using SysUtils;

public class LinkData
{
    
    public LinkState state = LinkState.NULL;

    public CGameObject target = null;

    public DynamicUnit self = null;

    public Vector3 position = Vector3.zero;

    public float orient = 0f;
    // 目标对象uuid
    public ObjectID targetIdent;
    // 目标对象strIdent
    public ObjectID strident;
    // 连接是否断掉
    public bool loss = false;
    // 缓存中起始位置复活点数据是否处理
    public bool cacheActive = false;
}

public class CacheLinkData
{
    public string strIdent;

    public Vector3 position = Vector3.zero;

    public float orient = 0f;

    public override int GetHashCode()
    {
        return strIdent == null ? 0 : strIdent.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        CacheLinkData key = obj as CacheLinkData;
        if (key == null)
            return false;

        // Equality compares only strIdent and throws if this strIdent is null; GetHashCode is
        // derived from strIdent as well, so equal entries hash alike.
        return strIdent.Equals(key.strIdent);
    }
}
