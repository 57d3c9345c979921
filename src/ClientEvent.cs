/*
 * Carries an event id and its arguments. Instances come from Aollector, and Collect drops the args
 * before returning the object there.
 */
using System;
using Object = UnityEngine.Object;

public class ClientEvent {
    public int eventType;
    public object[] args;

    public static ClientEvent GetClientEvent() {
        return Aollector.GetObject<ClientEvent>() as ClientEvent;
    }

    public void Clear() {
        args = null;
    }

    public void Collect() {
        Clear();
        Aollector.CollectObject(this);
    }
}
