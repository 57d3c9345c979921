/*
 * Type-keyed publish/subscribe registry. Each message type gets one shared Subject, created on the
 * first AddListener for that type, that holds its callbacks. Broadcasting a type that has no
 * subject returns false and calls nothing. A Subject keeps listeners in the order they were added,
 * accepts the same callback more than once, and calls every registration once per broadcast. Each
 * broadcast works on a snapshot, so callbacks can add or remove listeners while it runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class Subjects
{
    /// <summary>
    /// Keyed by the closed type Subject&lt;Message&gt;, so for example int and long messages get
    /// separate subjects. Every value is the matching Subject&lt;Message&gt;, which is why the
    /// casts below hold.
    /// </summary>
    private static Dictionary<Type, object> subjectsMap = new Dictionary<Type, object>();

    public class Subject<Message>
    {
        public delegate void NotifyCallback(Message message);

        private List<NotifyCallback> notificationList;
        private List<NotifyCallback> notificationCopyList;

        public Subject()
        {
            notificationList = new List<NotifyCallback>();
            //拷贝list，作为每次广播信息的list
            notificationCopyList = new List<NotifyCallback>();
        }

        public bool AddListener(NotifyCallback notifyCallback)
        {
            if (notifyCallback == null)
            {
                return false;
            }

            notificationList.Add(notifyCallback);
            return true;
        }

        public bool RemoveListener(NotifyCallback notifyCallback)
        {
            if (notifyCallback == null)
            {
                return false;
            }
            // List.Remove removes only the first equal registration, so a callback added twice has
            // to be removed twice.
            return notificationList.Remove(notifyCallback);
        }

        public void BroadcastMessage([Optional]Message message)
        {
            if (notificationList.Count > 0)
            {
                // The spare list is taken out and the field replaced before any callback runs. A
                // nested broadcast on this subject from inside a callback then fills a fresh list
                // instead of clearing the one being iterated. The list is put back afterwards for
                // reuse.
                List<NotifyCallback> copyList = notificationCopyList;
                notificationCopyList = new List<NotifyCallback>();
                copyList.Clear();
                copyList.AddRange(notificationList);

                // A listener removed during this broadcast is still called this time. One added
                // during it is first called on the next broadcast.
                foreach (NotifyCallback callback in copyList)
                {
                    if (callback != null)
                    {
                        callback(message);
                    }
                }

                notificationCopyList = copyList;
            }
        }
    }

    public static bool AddListener<Message>(Subject<Message>.NotifyCallback notifyCallback)
    {
        if (notifyCallback == null)
        {
            return false;
        }

        System.Type type = typeof(Subject<Message>);
        Subject<Message> subject = null;
        object value = null;
        if (subjectsMap.TryGetValue(type, out value))
        {
            subject = (Subject<Message>)value;
        }
        else
        {
            // Subjects are created only here; RemoveListener and BroadcastMessage never add one to
            // the map.
            subject = new Subject<Message>();
            subjectsMap.Add(type, subject);
        }

        return subject.AddListener(notifyCallback);
    }

    public static bool RemoveListener<Message>(Subject<Message>.NotifyCallback notifyCallback)
    {
        if (notifyCallback == null)
        {
            return false;
        }

        System.Type type = typeof(Subject<Message>);
        object value = null;
        if (subjectsMap.TryGetValue(type, out value))
        {
            Subject<Message> subject = (Subject<Message>)value;
            return subject.RemoveListener(notifyCallback);
        }
        return false;
    }

    public static bool BroadcastMessage<Message>([Optional]Message message)
    {
        System.Type type = typeof(Subject<Message>);
        object value = null;
        if (subjectsMap.TryGetValue(type, out value))
        {
            Subject<Message> subject = (Subject<Message>)value;
            subject.BroadcastMessage(message);
            return true;
        }
        return false;
    }
}
