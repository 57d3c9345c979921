/*
 * Keeps one object on a map overlay up to date. It clones a template UISprite, turns the object's
 * x/y coordinates into a local position using the config's offset, scale and angle, and picks the
 * sprite name and visibility from the dead flag and the object type. Init stores the id and type
 * before its first Update, so the sprite-name lookup, which is passed this object, already sees
 * them. Later Update calls refresh the state, and Dispose destroys the clone.
 */
using UnityEngine;

public class MapObjectData
{
    protected string objectID;
    protected MapData.MapConfigData config;
    protected MapData.GVGObjTypes type;
    protected UISprite sp;
    protected int camp = -1;
    /// <summary>
    /// A dead value of 1 means dead; every other value, including the starting -1, counts as alive.
    /// </summary>
    protected int dead = -1;
    /// <summary>
    /// Starting at -999 makes the first OnlySetPosition call do the full positioning, unless the
    /// first coordinates are themselves -999.
    /// </summary>
    private float x = -999;
    private float y = -999;
    /// <summary>
    /// Scratch vector whose y is never set, so it stays zero and the rotation about the y axis only
    /// turns it within the x–z plane.
    /// </summary>
    private Vector3 temp = Vector3.zero;
    protected Vector3 position = Vector3.zero;
    public MapObjectData(MapData.MapConfigData _config, UISprite _sp)
    {
        this.config = _config;
        if (null != _sp)
        {
            // The clone sits under the template's parent and stays hidden until a position or
            // survival update shows it.
            sp = Object.Instantiate(_sp) as UISprite;
            sp.transform.parent = _sp.transform.parent;
            sp.transform.localScale = Vector3.one;
            sp.gameObject.SetActive(false);
        }
    }

    public void Init(float _x, float _y, int _camp, int _dead, string _objectID, MapData.GVGObjTypes _type)
    {
        this.objectID = _objectID;
        this.type = _type;
        this.Update(_x, _y, _camp, _dead);
        if (null != sp)
        {
            BoxCollider component = sp.gameObject.GetComponent<BoxCollider>();
            // Update has already run, so the sprite name and pixel-perfect size are set before the
            // collider is sized from width and height. On small maps any collider is removed
            // unless WatchCrossMapContainers.bClick is true.
            if (null != config && config.big == true)
            {
                if (type == MapData.GVGObjTypes.GVG_OBJ_TYPE_BOSS ||
                    type == MapData.GVGObjTypes.GVG_OBJ_TYPE_BASELAND ||
                    type == MapData.GVGObjTypes.GVG_OBJ_TYPE_REVIVE ||
                    type == MapData.GVGObjTypes.GVG_OBJ_TYPE_TURRET ||
                    type == MapData.GVGObjTypes.GVG_OBJ_TYPE_SMALLDRAGON ||
                    type == MapData.GVGObjTypes.GVG_OBJ_TYPE_CRYSTAL)
                {
                    if (null == component)
                    {
                        component = sp.gameObject.AddComponent<BoxCollider>();
                    }
                    component.center = Vector3.zero;
                    component.size = new Vector2(sp.width, sp.height);
                }
                else if (null != component)
                {
                    DestroyUtils.GameDestory(component);
                }
            }
            else if (WatchCrossMapContainers.bClick == false && null != component)
            {
                DestroyUtils.GameDestory(component);
            }
        }
    }

    /// <summary>
    /// Position is applied before dead is stored, so OnlySetPosition decides visibility from the
    /// previous dead value, and OnlySetSurvivr may then change it.
    /// </summary>
    public bool Update(float _x, float _y, int _camp, int _dead)
    {
        OnlySetPosition(_x, _y);
        camp = _camp;
        return OnlySetSurvivr(_dead);
    }

    private void OnlySetPosition(float _x, float _y)
    {
        // Unchanged coordinates skip the visibility and transform work.
        if (MathUtils.FloatEquals(_x, x) && MathUtils.FloatEquals(_y, y))
        {
            x = _x;
            y = _y;
            return;
        }
        x = _x;
        y = _y;
        if (null != sp)
        {
            if (dead != 1)
            {
                if (sp.gameObject.activeSelf == false)
                {
                    sp.gameObject.SetActive(true);
                }
            }
            else
            {
                sp.gameObject.SetActive(false);
            }
        }
        if (null == config)
        {
            return;
        }
        temp.x = x;
        temp.z = y;
        // For example, x 10 with offset 5 and scale 2 gives 30; an angle of 90 then turns (30,0,0)
        // into (0,0,-30).
        temp.x = (temp.x + config.x_Offest) * config.x_Scale;
        temp.z = (temp.z + config.y_Offest) * config.y_Scale;
        temp = Quaternion.Euler(0, config.angle, 0) * temp;
        // The map's z axis becomes the sprite's local y.
        position.x = temp.x;
        position.y = temp.z;
        if (null != sp)
        {
            sp.transform.localPosition = position;
        }
    }

    protected virtual bool OnlySetSurvivr(int _dead)
    {
        dead = _dead;
        if (null != sp)
        {
            string text = MapData.GetMapObjectSpriteName(this);
            // With a sprite name, a dead boss or small dragon is hidden and returns false, a dead
            // turret or baseland stays visible with its dead sprite, and other dead types are
            // hidden.
            if (dead == 1)
            {
                if (string.IsNullOrEmpty(text))
                {
                    if (sp.gameObject.activeSelf == true)
                    {
                        sp.gameObject.SetActive(false);
                    }
                }
                else
                {
                    sp.spriteName = text;
                    sp.MakePixelPerfect();
                    if (type == MapData.GVGObjTypes.GVG_OBJ_TYPE_BOSS ||
                        type == MapData.GVGObjTypes.GVG_OBJ_TYPE_SMALLDRAGON)
                    {
                        if (sp.gameObject.activeSelf == true)
                        {
                            sp.gameObject.SetActive(false);
                        }
                        return false;
                    }
                    if (type == MapData.GVGObjTypes.GVG_OBJ_TYPE_TURRET ||
                        type == MapData.GVGObjTypes.GVG_OBJ_TYPE_BASELAND)
                    {
                        if (sp.gameObject.activeSelf == false)
                        {
                            sp.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (sp.gameObject.activeSelf == true)
                        {
                            sp.gameObject.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                // A living object is shown only when a sprite name exists.
                if (!string.IsNullOrEmpty(text))
                {
                    sp.spriteName = text;
                    sp.MakePixelPerfect();
                    if (sp.gameObject.activeSelf == false)
                    {
                        sp.gameObject.SetActive(true);
                    }
                }
                else if (sp.gameObject.activeSelf == true)
                {
                    sp.gameObject.SetActive(false);
                }
            }
        }
        return true;
    }

    public int GetCamp()
    {
        return camp;
    }

    public float X { get { return position.x; } }
    /// <summary>
    /// Y and Z both give the transformed map y, not the raw input.
    /// </summary>
    public float Y { get { return Z; } }
    public float Z { get { return position.y; } }
    public string ObjectID { get { return objectID; } }
    public MapData.GVGObjTypes Type { get { return type; } }
    public MapData.MapConfigData Config { get { return config; } }
    public bool Dead { get { return dead == 1; } }

    /// <summary>
    /// Null or empty ids never match, not even each other.
    /// </summary>
    public bool Equals(string _objectID)
    {
        if (string.IsNullOrEmpty(objectID) || string.IsNullOrEmpty(_objectID))
        {
            return false;
        }
        return objectID.Equals(_objectID);
    }

    /// <summary>
    /// True only for the cloned sprite's own GameObject, not the template.
    /// </summary>
    public bool Equals(GameObject go)
    {
        if (null == go || null == sp)
        {
            return false;
        }
        return go == sp.gameObject;
    }

    /// <summary>
    /// After Dispose the sprite is null, so later Update calls only record coordinates, camp and
    /// dead.
    /// </summary>
    public virtual void Dispose()
    {
        if (null != config)
        {
            config = null;
        }
        if (null != sp)
        {
            DestroyUtils.GameDestory(sp.gameObject);
            sp = null;
        }
    }
}
