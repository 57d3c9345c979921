// Stand-in for NGUI's UICamera: the UI's event source. With no screen to touch, a touch is a call:
// Click, Press, Drag and Drop act on a GameObject the way a finger on it would, and selectedObject
// selects one (an input) as a touch does. Each event goes to the object's scripts by name
// (OnPress, OnSelect, OnClick, OnDragStart, OnDrag, OnDragEnd, OnDrop, through SendMessage, which
// reaches UIEventListener, UIButton, UIToggle, ...) and then to the handler the game set with
// SetNotifyUIEvent.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification
    {
        None,
        Always,
        BasedOnDelta,
    }

    /// <summary>The touch being processed.</summary>
    public class MouseOrTouch
    {
        /// <summary>Screen position.</summary>
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        /// <summary>The object under the touch.</summary>
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public bool dragStarted;
        /// <summary>Whether the release counts as a click; a drag sets None.</summary>
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    public delegate void NotifyUIEvent(GameObject go, string funcName, object obj);

    static readonly List<UICamera> list = new List<UICamera>();
    static NotifyUIEvent mNotify;
    static GameObject mSelected;
    static Camera mCurrentCamera;

    public static MouseOrTouch currentTouch;
    public static GameObject hoveredObject;
    public static RaycastHit lastHit;

    /// <summary>The camera of the first active UICamera.</summary>
    public static Camera mainCamera
    {
        get
        {
            foreach (UICamera uc in list)
            {
                if (uc == null || !uc.isActiveAndEnabled) continue;
                Camera cam = uc.GetComponent<Camera>();
                if (cam != null) return cam;
            }
            return null;
        }
    }

    /// <summary>The camera of the latest event, else the main one.</summary>
    public static Camera currentCamera { get { return mCurrentCamera != null ? mCurrentCamera : mainCamera; } }

    void Awake() { list.Add(this); }

    void OnDestroy() { list.Remove(this); }

    /// <summary>The game's handler that sees every UI event after the object's own scripts.</summary>
    public static void SetNotifyUIEvent(NotifyUIEvent notify) { mNotify = notify; }

    static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        if (mNotify != null) mNotify(go, funcName, obj);
    }

    /// <summary>A touch reaches active objects whose collider and button are enabled.</summary>
    static bool Hittable(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        Collider col = go.GetComponent<Collider>();
        if (col != null && !col.enabled) return false;
        UIButton button = go.GetComponent<UIButton>();
        return button == null || button.isEnabled;
    }

    static void Hover(GameObject go)
    {
        hoveredObject = go;
        if (go == null) return;
        RaycastHit hit = new RaycastHit();
        hit.point = go.transform.position;
        lastHit = hit;
    }

    /// <summary>
    /// The selected object (an input being typed in). Setting it sends OnSelect(false) to the
    /// object selected before and OnSelect(true) to the new one.
    /// </summary>
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = value;
            if (old != null) Notify(old, "OnSelect", false);
            if (value != null) Notify(value, "OnSelect", true);
        }
    }

    /// <summary>A press and release on go. False when go can't be touched.</summary>
    public static bool Click(GameObject go)
    {
        if (!Press(go, true)) return false;
        return Press(go, false);
    }

    /// <summary>
    /// Pressing go sends it OnPress(true) and selects it (OnSelect(false) to the object selected
    /// before, OnSelect(true) to go). Releasing it ends a drag (OnDragEnd), sends OnPress(false),
    /// then OnDrop to the object under the touch after a drag, or else OnClick; the next frame
    /// reads the release as Input.GetMouseButtonUp(0). False when go
    /// can't be touched, or for a release of an object that isn't pressed.
    /// </summary>
    public static bool Press(GameObject go, bool pressed)
    {
        if (pressed)
        {
            if (!Hittable(go)) return false;
            if (currentTouch != null && currentTouch.pressed != null)
            {
                currentTouch.clickNotification = ClickNotification.None;
                Press(currentTouch.pressed, false);
            }
            MouseOrTouch touch = new MouseOrTouch();
            touch.pressed = touch.current = go;
            Camera cam = mainCamera;
            if (cam != null)
            {
                Vector3 sp = cam.WorldToScreenPoint(go.transform.position);
                touch.pos = new Vector2(sp.x, sp.y);
            }
            else touch.pos = Input.mousePosition;
            currentTouch = touch;
            mCurrentCamera = cam;
            Hover(go);
            Notify(go, "OnPress", true);
            selectedObject = go;
            return true;
        }

        MouseOrTouch t = currentTouch;
        if (t == null || go == null || t.pressed != go) return false;
        if (t.dragStarted) Notify(t.dragged, "OnDragEnd", null);
        Notify(go, "OnPress", false);
        if (t.dragStarted)
        {
            if (t.current != null) Notify(t.current, "OnDrop", t.dragged);
        }
        else if (t.clickNotification != ClickNotification.None) Notify(go, "OnClick", null);
        t.pressed = null;
        Input.Release();
        return true;
    }

    /// <summary>
    /// Moves a touch on go by delta (screen pixels), pressing go first if it isn't pressed. The
    /// first move sends OnDragStart; each sends OnDrag(delta). A dragged touch makes no click.
    /// </summary>
    public static bool Drag(GameObject go, Vector2 delta)
    {
        MouseOrTouch t = currentTouch;
        if (t == null || go == null || t.pressed != go)
        {
            if (!Press(go, true)) return false;
            t = currentTouch;
        }
        t.delta = delta;
        t.totalDelta += delta;
        t.pos += delta;
        t.clickNotification = ClickNotification.None;
        if (!t.dragStarted)
        {
            t.dragStarted = true;
            t.dragged = go;
            t.current = null;
            Hover(null);
            Notify(go, "OnDragStart", null);
        }
        Notify(t.dragged, "OnDrag", delta);
        return true;
    }

    /// <summary>
    /// Lets go of dragged over target: dragged gets OnDragEnd and OnPress(false), target gets
    /// OnDrop(dragged). Starts the drag first if dragged isn't being dragged.
    /// </summary>
    public static bool Drop(GameObject target, GameObject dragged)
    {
        MouseOrTouch t = currentTouch;
        if (t == null || dragged == null || t.pressed != dragged || !t.dragStarted)
        {
            if (!Drag(dragged, Vector2.zero)) return false;
            t = currentTouch;
        }
        t.current = target;
        Hover(target);
        return Press(dragged, false);
    }
}
