/*
 * Provides one scene-wide event hub. Code registers EventDelegate listeners under integer event
 * ids, and DispatchEvent queues a ClientEvent that is delivered to those listeners on the next
 * Update and then handed back through Collect. Access to the queue is locked, so events can be
 * queued from outside the update loop, while DispatchIMEvent delivers at once. The ClientEventType
 * overloads cast to int, so both kinds of id share one key space.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;
public class CEventSystem : MonoBehaviour {
    public delegate void EventDelegate(params object[] args);

    /// <summary>
    /// Listeners per event id. The same delegate may be added twice and is then invoked twice, and
    /// lists emptied by RemoveEvent stay in the map.
    /// </summary>
    Dictionary<int, List<EventDelegate>> eventListeners = new Dictionary<int, List<EventDelegate>>();
    List<ClientEvent> eventList = new List<ClientEvent>();
    private static CEventSystem eventDispatcher;

    public static bool bInited {
        get { return eventDispatcher != null; }
    }

    /// <summary>
    /// Reuses a GameObject named CEventSystem if one exists, otherwise creates it with this
    /// component, and caches the result in eventDispatcher.
    /// </summary>
    public static CEventSystem GetInstance() {
        if (eventDispatcher == null) {
            GameObject obj = GameObject.Find("CEventSystem");
            if (obj == null) {
                obj = new GameObject();
                eventDispatcher = obj.AddComponent<CEventSystem>();
                obj.name = "CEventSystem";
            } else {
                eventDispatcher = obj.GetComponent<CEventSystem>();
            }
        }

        return eventDispatcher;
    }

    private void Update() {
        if (eventList.Count <= 0)
            return;
        // If anything in the loop throws, the events left in the queue are dropped, because
        // finally clears the whole list.
        lock (eventList) {
            try {
                for (int i = 0; i < eventList.Count; i++) {
                    var nextEvent = eventList[i];
                    ExecuteEvent(nextEvent.eventType, nextEvent.args);
                    nextEvent.Collect();
                }
            } catch (Exception e) {
                LogSystem.LogWarning("ExecuteClientEvent  ", e.ToString());
            } finally {
                eventList.Clear();
            }
        }
    }

    void OnDestroy() {
        Clear();
    }

    public void AddEvent(int eventType, EventDelegate eventDelegate) {
        if (eventListeners.ContainsKey(eventType) == false) {
            var tmp = new List<EventDelegate>();
            tmp.Add(eventDelegate);
            eventListeners.Add(eventType, tmp);
        } else {
            eventListeners[eventType].Add(eventDelegate);
        }
    }

    public void AddEvent(ClientEventType eventType, EventDelegate eventDelegate) {
        AddEvent((int) eventType, eventDelegate);
    }

    public void RemoveEvent(int eventType, EventDelegate eventDelegate) {
        if (eventListeners.ContainsKey(eventType) == true) {
            eventListeners[eventType].Remove(eventDelegate);
        }
    }

    void ExecuteEvent(int eventType, params object[] args) {
        if (eventListeners.ContainsKey(eventType)) {
            // Copies the listener list so a listener may add or remove listeners during dispatch.
            // An exception from one listener skips the remaining listeners for this event.
            var targets = new List<EventDelegate>(eventListeners[eventType]);
            if (targets != null && targets.Count > 0) {
                try {
                    for (int i = 0; i < targets.Count; i++) {
                        if (AsyncTrigger.IsTargetValid(targets[i].Target)) {
                            targets[i](args);
                        }
                    }
                } catch (Exception e) {
                    LogSystem.LogWarning("GotyeExecuteEvent  ", e.ToString());
                }
            }
        }
    }

    public void DispatchEvent(int eventType, params object[] args) {
        var clientEvent = ClientEvent.GetClientEvent();
        clientEvent.eventType = eventType;
        clientEvent.args = args;
        DispatchEvent(clientEvent);
    }

    public void DispatchEvent(ClientEventType eventType, params object[] args) {
        DispatchEvent((int) eventType, args);
    }

    public void DispatchEvent(ClientEvent clientevent) {
        lock (eventList) {
            eventList.Add(clientevent);
        }
    }

    /// <summary>
    /// Runs the listeners immediately, bypassing the queue, and does not call Collect on the event.
    /// </summary>
    public void DispatchIMEvent(ClientEvent clientEvent) {
        ExecuteEvent(clientEvent.eventType, clientEvent.args);
    }

    /// <summary>
    /// Pending events are discarded here without Collect.
    /// </summary>
    public void Clear() {
        eventListeners.Clear();
        eventList.Clear();
    }
}
