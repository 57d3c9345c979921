/// <summary>
/// Logic types at slot 1 of the cross-server match messages: each is the number of the message
/// that carries it (ServerCustom registers the two match listeners on 2009, 2010, 2013, 2014).
/// </summary>
public class CustomEventIDConstDefine
{
    public enum EventID
    {
        EventID_CrossServerMatch = 2009,    // 跨服组队匹配
        EventID_CrossServer = 2010,         // 跨服组队房间消息
        EventID_MapMatch = 2013,            // 组队跨服状态
        EventID_CVC = 2014,                 // 跨服夺宝房间
    }
}
