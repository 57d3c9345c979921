// Stand-in for the iTween tweening library. A call adds an iTween component to the target, which
// changes the target's position or scale frame by frame and, when done, sends the "oncomplete"
// message to the target and removes itself.
// Arguments (keys in any case): "position" or "path" (with "movetopath"), "scale", "amount",
// "time" (seconds, 1 by default), "speed" (units a second, wins over time), "delay", "easetype",
// "islocal", "oncomplete".
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutSine,
        easeOutExpo,
        easeOutBack,
        easeInBack
    }

    // Movement kinds as plain numbers: the game passes them where it takes an int arrow type
    // (WorldBossManager passes Warp where CRoleObject passes 1 for the same arrow).
    public static class MovementType
    {
        public const int Warp = 1;
    }

    private enum Kind
    {
        Move,
        Scale,
        Shake
    }

    private Kind kind;
    private Dictionary<string, object> args;
    private bool isLocal;
    private float duration;
    private float delay;
    private EaseType easeType;
    private float elapsed;
    private Vector3 from;
    private Vector3[] points;
    private Vector3 amount;

    /// <summary>
    /// Pairs of key and value, e.g. Hash("time", 0.5f, "islocal", true).
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Scale, args);
    }

    /// <summary>
    /// Jolts the target by up to "amount" on each axis, less and less, and puts it back where it
    /// was at the end.
    /// </summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Shake, args);
    }

    private static void Launch(GameObject target, Kind kind, Hashtable hash)
    {
        if (target == null || hash == null)
        {
            return;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry entry in hash)
        {
            tween.args[entry.Key.ToString()] = entry.Value;
        }
        tween.Begin();
    }

    private float GetFloat(string key, float defaultValue)
    {
        object value;
        if (args.TryGetValue(key, out value) && value != null)
        {
            return Convert.ToSingle(value);
        }
        return defaultValue;
    }

    private void Begin()
    {
        object value;
        isLocal = args.TryGetValue("islocal", out value) && value is bool && (bool)value;
        delay = GetFloat("delay", 0f);
        easeType = args.TryGetValue("easetype", out value) && value is EaseType ? (EaseType)value : EaseType.linear;

        float distance = 0f;
        if (kind == Kind.Move)
        {
            from = isLocal ? transform.localPosition : transform.position;
            if (args.TryGetValue("path", out value) && value is Vector3[])
            {
                List<Vector3> list = new List<Vector3>();
                if (args.TryGetValue("movetopath", out object toPath) && toPath is bool && (bool)toPath)
                {
                    list.Add(from);
                }
                // A point repeating the one before it (e.g. a path starting where the object is)
                // is left out, so no part of the time is spent standing still.
                foreach (Vector3 point in (Vector3[])value)
                {
                    if (list.Count == 0 || list[list.Count - 1] != point)
                    {
                        list.Add(point);
                    }
                }
                points = list.ToArray();
            }
            else
            {
                Vector3 to = args.TryGetValue("position", out value) && value is Vector3 ? (Vector3)value : from;
                points = new Vector3[] { from, to };
            }
            for (int i = 1; i < points.Length; i++)
            {
                distance += Vector3.Distance(points[i - 1], points[i]);
            }
        }
        else if (kind == Kind.Scale)
        {
            from = transform.localScale;
            Vector3 to = args.TryGetValue("scale", out value) && value is Vector3 ? (Vector3)value : from;
            points = new Vector3[] { from, to };
            distance = Vector3.Distance(from, to);
        }
        else
        {
            from = isLocal ? transform.localPosition : transform.position;
            amount = args.TryGetValue("amount", out value) && value is Vector3 ? (Vector3)value : Vector3.zero;
        }

        float speed = kind == Kind.Shake ? 0f : GetFloat("speed", 0f);
        duration = speed > 0f ? distance / speed : GetFloat("time", 1f);
    }

    private void Update()
    {
        if (args == null)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed < delay)
        {
            return;
        }
        float percent = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
        Apply(percent);
        if (percent >= 1f)
        {
            object value;
            args.TryGetValue("oncomplete", out value);
            args = null;
            if (value is string)
            {
                gameObject.SendMessage((string)value, SendMessageOptions.DontRequireReceiver);
            }
            Destroy(this);
        }
    }

    private void Apply(float percent)
    {
        if (kind == Kind.Shake)
        {
            Vector3 offset = Vector3.zero;
            if (percent < 1f)
            {
                float left = 1f - percent;
                offset = new Vector3(UnityEngine.Random.Range(-amount.x, amount.x) * left,
                    UnityEngine.Random.Range(-amount.y, amount.y) * left,
                    UnityEngine.Random.Range(-amount.z, amount.z) * left);
            }
            SetPosition(from + offset);
            return;
        }
        Vector3 point = PointOnPath(Ease(easeType, percent));
        if (kind == Kind.Scale)
        {
            transform.localScale = point;
        }
        else
        {
            SetPosition(point);
        }
    }

    private void SetPosition(Vector3 position)
    {
        if (isLocal)
        {
            transform.localPosition = position;
        }
        else
        {
            transform.position = position;
        }
    }

    /// <summary>
    /// A point on a Catmull-Rom curve through all points, t from 0 (first) to 1 (last); with two
    /// points it is the straight line. Eases that overshoot run past the ends along the curve.
    /// </summary>
    private Vector3 PointOnPath(float t)
    {
        int segments = points.Length - 1;
        if (segments < 1)
        {
            return points[0];
        }
        float u = t * segments;
        int i = Mathf.Clamp((int)Mathf.Floor(u), 0, segments - 1);
        float s = u - i;
        Vector3 p1 = points[i];
        Vector3 p2 = points[i + 1];
        Vector3 p0 = i > 0 ? points[i - 1] : p1 - (p2 - p1);
        Vector3 p3 = i + 2 < points.Length ? points[i + 2] : p2 + (p2 - p1);
        float s2 = s * s;
        float s3 = s2 * s;
        return 0.5f * ((2f * p1) + (p2 - p0) * s + (2f * p0 - 5f * p1 + 4f * p2 - p3) * s2 + (3f * p1 - p0 - 3f * p2 + p3) * s3);
    }

    private static float Ease(EaseType type, float t)
    {
        const float back = 1.70158f;
        switch (type)
        {
            case EaseType.easeOutSine:
                return Mathf.Sin(t * Mathf.PI * 0.5f);
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeOutBack:
                t -= 1f;
                return 1f + (back + 1f) * t * t * t + back * t * t;
            case EaseType.easeInBack:
                return (back + 1f) * t * t * t - back * t * t;
            default:
                return t;
        }
    }
}
