/*
 * Loads secret-passage records from an XML asset into a static table keyed by ID, and, as a
 * per-scene component, follows the role's "Action" property through the scene record's Pass list.
 * For each stage it points a direction arrow at the stage's guide point, opens or closes door
 * effects and collision units, and waits until the role enters the stage's rectangle. Init must
 * have delivered its callback before SetInfo runs, because SetInfo reads the scene's record from
 * the table. SetInfo arms Update. Update binds the property callback once a role exists, polls the
 * rectangle, and steers the arrow. DestoryInfo unbinds the callback and releases the effects and
 * collision units.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TinyBinaryXml;

public class SecretPassControl : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance and by the static helpers. Because Init clears it and refills it
    /// only when the asynchronous load completes, lookups return null until completeCallback has
    /// fired.
    /// </summary>
    private static Dictionary<string, SecretPassData> mSecretPassInfo = new Dictionary<string, SecretPassData>();
    public static void Init(Action completeCallback)
    {
        mSecretPassInfo.Clear();
        // Everything in the delegate, including the completion callback, runs when the asset load
        // finishes, not when Init returns.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "SecretPass"), delegate(VarStore store)
        {
            TextAsset ta = store[0] as TextAsset;
            store.Collect();
            if (ta != null)
            {
                TbXmlNode doc = TbXml.Load(ta.bytes).docNode;
                // Each "Object/Property" node becomes one SecretPassData; its ID attribute is the
                // table key.
                List<TbXmlNode> list = doc.GetNodes("Object/Property");

                for (int i = 0; i < list.Count; i++)
                {
                    TbXmlNode xml = list[i];

                    SecretPassData tdata = new SecretPassData();
                    tdata.strID = xml.GetStringValue("ID");

                    string rectPos = xml.GetStringValue("RectPos");
                    string rectSize = xml.GetStringValue("RectSize");
                    float rectRot = xml.GetFloatValue("RectRot", 0f);

                    // The rectangle is built from a position string, a rotation in degrees (0 when
                    // the attribute is absent) and a size string, and is later tested against the
                    // role's XZ position.
                    tdata.Rect = UtilTools.ParseRect(rectPos, rectRot, rectSize);

                    tdata.EffectPos = UtilTools.ParseVector3(xml.GetStringValue("EffectPos"));
                    tdata.EffectYRot = xml.GetFloatValue("EffectRot", 0f);
                    tdata.MapCollisionId = xml.GetIntValue("MapCollision", 0);
                    tdata.EffectPath = xml.GetStringValue("EffectPath");
                    // Pass is a comma-separated list of record IDs whose order is the stage index.
                    // For example, "a,b,c" gives three stages, and stage 1 refers to record "b".
                    tdata.Pass = xml.GetStringValue("Pass").Split(',');
                    tdata.fEffectXScale = xml.GetFloatValue("EffectXScale", 0f);


                    // ArrowGuide is written as "x,z" on the ground plane with y forced to 0;
                    // "12.5,-3" becomes (12.5, 0, -3). An empty value, or one that does not split
                    // into exactly two parts, leaves ArrowGuide at its default zero vector.
                    string uValue = xml.GetStringValue("ArrowGuide");
                    if (!string.IsNullOrEmpty(uValue))
                    {
                        string[] array = uValue.Split(',');
                        if (array.Length == 2)
                        {
                            Vector3 vPos = Vector3.zero;
                            vPos.x = UtilTools.FloatParse(array[0]);
                            vPos.y = 0.0f;
                            vPos.z = UtilTools.FloatParse(array[1]);
                            tdata.ArrowGuide = vPos;
                        }
                    }

                    // A repeated ID replaces the earlier record instead of throwing, as Add would
                    // on a duplicate key.
                    if (mSecretPassInfo.ContainsKey(tdata.strID))
                    {
                        mSecretPassInfo[tdata.strID] = tdata;
                    }
                    else
                    {
                        mSecretPassInfo.Add(tdata.strID, tdata);
                    }
                }
            }
            else
            {
                // A missing asset only logs a warning; the table stays empty, but the asset is
                // still unloaded and the callback still fires below.
                LogSystem.LogWarning("SecretPassControl::SecretPass data Error1!!");
            }

            ResourceManager.UnloadAsset(store);

            if (completeCallback != null)
            {
                completeCallback();
            }
        }, null);
    }

    public static void Destory()
    {
        mSecretPassInfo.Clear();
    }

    /// <summary>
    /// Returns null for an unknown ID, so every caller checks the result before use.
    /// </summary>
    public static SecretPassData GetSecretPassInfo(string strID)
    {
        if (mSecretPassInfo.ContainsKey(strID))
        {
            return mSecretPassInfo[strID];
        }
        return null;
    }

    // 获取秘道前往的坐标点（相对有遮挡物的地下层）
    public static Vector3 GetSecretCurrentPosition()
    {
        // Returns the zero vector when no role exists, and the role's own position when the scene
        // has no record or the Action stage is out of range. Otherwise it returns the ArrowGuide
        // of the stage record.
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole == null)
            return Vector3.zero;

        SecretPassData secretData = SecretPassControl.GetSecretPassInfo(GameSceneManager.sceneID.ToString());
        if (secretData == null)
        {
            return mRole.Position;
        }

        // Action counts from one relative to Pass. With Pass "p1,p2", an Action of 2 selects
        // Pass[1] = "p2" and returns its guide point; values of 0 or less, or above Pass.Length,
        // fall through to the role position.
        int roleState = -2;
        if (mRole.mDataObject.QueryPropInt("Action", ref roleState) && IsLegality(secretData.Pass, roleState - 1))
        {
            secretData = SecretPassControl.GetSecretPassInfo(secretData.Pass[roleState - 1]);
            if (secretData != null)
                return secretData.ArrowGuide;
        }
        return mRole.Position;
    }





    #region
    /// <summary>
    /// mRole is cached once the Action callback is bound. mSecretData is the scene record and
    /// mSecretPassData the record of the current stage.
    /// </summary>
    private CRoleObject mRole;
    private SecretPassData mSecretData;
    private bool mbStart;
    private bool mbHitTest;
    private SecretPassData mSecretPassData;
    /// <summary>
    /// EffectList and DynamicList run parallel to mSecretData.Pass: slot i holds stage i's door
    /// effect and collision unit, or null.
    /// </summary>
    private GameObject[] EffectList;
    private DynamicUnit[] DynamicList;
    private DirectionArrow mDirArrow;
    private GameObject[] vertices;
    /// <summary>
    /// Frame counter that throttles HitTest.
    /// </summary>
    private int miDegreeCount;

    /// <summary>
    /// -1 means no stage has been applied yet, so the first legal stage, including 0, counts as a
    /// change.
    /// </summary>
    private int miRoleState = -1;

    void Awake()
    {

    }

    /// <summary>
    /// Only a scene that has a record arms the component; otherwise mbStart stays false and Update
    /// returns immediately. The arrays get one slot per Pass entry.
    /// </summary>
    public void SetInfo(string strSceneID)
    {
        mSecretData = GetSecretPassInfo(strSceneID);
        if (mSecretData != null)
        {
            EffectList = new GameObject[mSecretData.Pass.Length];
            DynamicList = new DynamicUnit[mSecretData.Pass.Length];
            mbStart = true;
            mbHitTest = false;
        }
    }

    void Update()
    {
        if (mbStart == false)
            return;
        // The role may not exist when SetInfo runs, so binding waits for the first frame in which
        // ObjectManager.mRole is set. After that mRole is non-null and the bind is not repeated.
        if (mRole == null)
        {
            mRole = ObjectManager.mRole;
            if (mRole == null)
                return;
            BindPropManager.BindProp(mRole, "Action", SetRoleState);
        }

        if (mbHitTest)
        {
            // The count is tested before it is incremented, so HitTest runs when it was 0, 3, 6
            // and so on: one frame in three while hit testing is armed.
            if (miDegreeCount++ % 3 == 0)
                HitTest();
        }

        // Recomputed every frame so the arrow keeps pointing at its target as the role and camera
        // move.
        if (mDirArrow != null)
            mDirArrow.CaculateDirection();
    }

    /// <summary>
    /// Runs when the bound Action property changes. The value is made zero-based and then ignored
    /// if it is outside Pass or equals the stage already applied. mSecretData is non-null here,
    /// because the binding only happens after SetInfo found a record.
    /// </summary>
    void SetRoleState(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        int roleState = -1;
        if (sceneObj.QueryPropInt("Action", ref roleState))
        {
            roleState -= 1;
            if (IsLegality(mSecretData.Pass, roleState) && roleState != miRoleState)
            {
                miRoleState = roleState;
                mSecretPassData = GetSecretPassInfo(mSecretData.Pass[miRoleState]);
                if (mSecretPassData != null)
                {
                    DisplayArrow(mSecretPassData.ArrowGuide);
                    // Stage 0 shows the arrow but does not arm hit testing. Any later stage arms
                    // it, and it stays armed until HitTest sees the role inside the stage
                    // rectangle.
                    if (roleState != 0)
                    {
                        mbHitTest = true;
                    }
                    // mbHitTest may still be true from an earlier stage that was never reached,
                    // which makes SetDoor open doors even when the new stage is 0.
                    SetDoor(mSecretData, miRoleState, mbHitTest);
                    // 因为指引箭头引导的区域可能太小，角色移动不了一步就走到地方，因此得延迟执行自动挂机
                    TimerManager.AddTimer("HangUpManager_PassControl", 1f, AutoHangUp);
                }
            }
        }
    }

    // 触发自动挂机
    void AutoHangUp()
    {
        // Reads mSecretPassData when the one-second timer fires, so if the stage changed in the
        // meantime, the newer guide point is used.
        HangUpManager.ResetHangUpPosition(mSecretPassData.ArrowGuide);
    }

    /// <summary>
    /// The role's X and Z become the 2D point's x and y to match the rectangle's plane. On entry,
    /// polling stops, the arrow is removed, the current stage's door closes and the return-trip
    /// skill is stopped.
    /// </summary>
    void HitTest()
    {
        if (mSecretPassData == null)
            return;
        Vector2 mRolePoint = Vector2.zero;
        mRolePoint.x = mRole.Position.x;
        mRolePoint.y = mRole.Position.z;
        Vector2 mRoleTwoPoint = mRolePoint;
        if (ShapeCollision.CheckPointInRectangle(mRoleTwoPoint, mSecretPassData.Rect))
        {
            mbHitTest = false;
            HideDirArrow();
            CloseDoor(mSecretData, miRoleState);
            Instance.Get<SkillControl>().StopReturnTripSkill();
        }
    }
    /// <summary>
    /// Always closes the next stage's door. With hit testing, it opens the current door, and also
    /// the previous one unless that is door 0. Without hit testing, it closes the current door
    /// unless the stage is 0. For stage 2 with hit testing, door 3 closes and doors 2 and 1 open;
    /// indexes outside Pass are ignored by the door methods.
    /// </summary>
    void SetDoor(SecretPassData secretData, int state, bool hitTest)
    {
        CloseDoor(secretData, state + 1);
        if (hitTest)
        {
            OpenDoor(state);
            if ((state - 1) != 0)
            {
                OpenDoor(state - 1);
            }
        }
        else
        {
            if (state != 0)
            {
                CloseDoor(secretData, state);
            }
        }
    }

    /// <summary>
    /// Closing a door turns on the stage's collision unit at once and spawns its effect when the
    /// asynchronous load ends. The prefab path comes from the scene record, while placement,
    /// rotation and scale come from the stage record.
    /// </summary>
    void CloseDoor(SecretPassData secretData, int index)
    {
        if (IsLegality(EffectList, index) == false)
            return;
        SecretPassData tData = GetSecretPassInfo(secretData.Pass[index]);
        if (tData == null)
            return;
        if (EffectList[index] == null)
        {
            // 加载特效
            ResourceManager.LoadAsset(secretData.EffectPath, delegate (VarStore store)
            {
                GameObject prefab = store[0] as GameObject;
                store.Collect();
                // The slot is checked again inside the callback, so two loads requested before
                // either finished produce only one effect.
                if (prefab != null && EffectList[index] == null)
                {
                    GameObject effect = CacheObjects.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                    // Only X takes the configured scale; EffectXScale 2 gives (2, 1, 1), and a
                    // missing attribute gives an X scale of 0.
                    Vector3 vScale = Vector3.zero;
                    vScale.x = tData.fEffectXScale;
                    vScale.y = 1;
                    vScale.z = 1;
                    effect.transform.localScale = vScale;
                    effect.transform.rotation = Quaternion.Euler(0, tData.EffectYRot, 0);
                    // Writes the sampled terrain height into the shared record in the static
                    // table, so the adjusted Y persists for later reads of that record.
                    tData.EffectPos.y = GameScene.mainScene.SampleHeight(tData.EffectPos);
                    effect.transform.position = tData.EffectPos;
                    EffectList[index] = effect;
                }
            }, null);
        }

        // An existing unit is reused and only has its collision re-enabled.
        DynamicUnit mdUnit = DynamicList[index];;
        if (mdUnit == null)
        {
            mdUnit = GameSceneManager.scene.CreateDynamicUnit(tData.EffectPos, UtilTools.StringBuilder(ResourceDefine.OtherPath, "RoleRoot"));
            // Each read of MapCollision looks up and parses the grid again, and yields null when
            // no collision entry exists.
            mdUnit.grids = tData.MapCollision;
            DynamicList[index] = mdUnit;
        }
        mdUnit.SetCustomCollision(true);
    }

    /// <summary>
    /// Opening destroys the effect but keeps the collision unit in DynamicList with collision off,
    /// so a later CloseDoor can re-enable it.
    /// </summary>
    void OpenDoor(int index)
    {
        if (IsLegality(EffectList, index) == false)
            return;
        if (EffectList[index] != null)
        {
            DestroyUtils.GameDestory(EffectList[index]);
            EffectList[index] = null;
        }

        DynamicUnit mdUnit = DynamicList[index];
        if (mdUnit != null)
        {
            mdUnit.SetCustomCollision(false);
        }
    }

    /// <summary>
    /// The arrow is created on first need, from the object tagged "UICamera", the main camera and
    /// arrow sprite 1 of PlayerHeadPanel. If any of these is missing, nothing is shown and creation
    /// is tried again on the next call.
    /// </summary>
    public void DisplayArrow(Vector3 target)
    {
        if (mDirArrow == null)
        {
            GameObject uiroot = GameObject.FindGameObjectWithTag("UICamera");
            PlayerHeadPanel php = GUIManager.GetView<PlayerHeadPanel>("PlayerHeadPanel");
            UISprite arrow = null;
            if (php != null)
                arrow = php.GetArrow(1);
            if (uiroot != null && Camera.main != null && arrow != null)
                mDirArrow = new DirectionArrow(uiroot.GetComponent<Camera>(), Camera.main, null, mRole.mVisualTrans, arrow.transform, 5.0f);
        }

        if (mDirArrow != null)
            mDirArrow.TargetPoint = target;
    }

    /// <summary>
    /// FinishTrack runs before the reference is dropped; the next DisplayArrow then builds a new
    /// arrow.
    /// </summary>
    void HideDirArrow()
    {
        if (mDirArrow != null)
        {
            mDirArrow.FinishTrack(true);
            mDirArrow = null;
        }
    }

    /// <summary>
    /// True only for a non-null array with 0 &lt;= index &lt; Length. String and GameObject arrays
    /// are accepted through C# array covariance.
    /// </summary>
    static bool IsLegality(object[] arr, int index)
    {
        if (arr != null && arr.Length > index && index >= 0)
            return true;
        return false;
    }
    #endregion

    #region
    /// <summary>
    /// Places four cube markers at the corners of the current stage rectangle, one unit above the
    /// role's height. A zero width or height returns before any cube is created.
    /// </summary>
    void DrawRect()
    {
        if (mSecretPassData == null)
            return;
        Rectangle2D rect = mSecretPassData.Rect;
        if (rect.width == 0 || rect.height == 0)
            return;
        if (vertices == null)
        {
            vertices = new GameObject[4];
            vertices[0] = GameObject.CreatePrimitive(PrimitiveType.Cube);
            vertices[1] = GameObject.CreatePrimitive(PrimitiveType.Cube);
            vertices[2] = GameObject.CreatePrimitive(PrimitiveType.Cube);
            vertices[3] = GameObject.CreatePrimitive(PrimitiveType.Cube);
        }
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole == null)
            return;
        Vector3 _pos = Vector3.zero;
        _pos.x = 0.5f * rect.width;
        _pos.y = 0;
        _pos.z = 0.5f * rect.height;
        Vector3 pos = _pos;
        // Atan2(x, y) / Deg2Rad gives the orientation in degrees from +Y. It is moved into [0,
        // 360) and then negated to match the counter-clockwise angles used by RotationVec.
        float angle = Mathf.Atan2(rect.orient.x, rect.orient.y) / Mathf.Deg2Rad;
        if (angle < 0)
            angle = 360 + angle;
        angle *= -1;
        Vector2 d1 = Vector2.zero;
        d1.x = pos.x;
        d1.y = pos.z;
        // Angle of the half-diagonal from +X. For width 4 and height 2, pos is (2, 0, 1) and ang
        // is about 26.57 degrees. With angle 0, the four corners land at about 26.57, 153.43,
        // 206.57 and 333.43 degrees, which are (2, 1), (-2, 1), (-2, -1) and (2, -1) around the
        // centre.
        float ang = Angle(d1);
        float newangle = ang + angle;
        Vector3 p1 = RotationVec(pos, newangle, rect);
        Vector3 p2 = RotationVec(pos, newangle + (360 - ang * 4) * 0.5f , rect);
        Vector3 p3 = RotationVec(pos, newangle + 2 * ang + (360 - 4 * ang) * 0.5f, rect);
        Vector3 p4 = RotationVec(pos, 360 - ang + angle, rect);
        vertices[0].transform.position = p2;
        vertices[1].transform.position = p1;
        vertices[2].transform.position = p3;
        vertices[3].transform.position = p4;
    }

    float Angle(Vector2 vec)
    {
        return Vector2.Angle(Vector2.right, vec);
    }

    /// <summary>
    /// Places a point at the half-diagonal's length (about 2.236 for a 4 by 2 rectangle) from the
    /// rectangle centre in the given direction. Y is one above the role, and the zero vector is
    /// returned when no role exists.
    /// </summary>
    Vector3 RotationVec(Vector3 _pos, float angle, Rectangle2D _rect)
    {
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole == null)
            return Vector3.zero;
        Vector3 mRolePos = mRole.Position;
        float newX = Mathf.Cos(angle * Mathf.Deg2Rad) * _pos.magnitude + _rect.pos.x;
        float newZ = Mathf.Sin(angle * Mathf.Deg2Rad) * _pos.magnitude + _rect.pos.y;
        Vector3 p = Vector3.zero;
        p.x = newX;
        p.y = mRolePos.y + 1;
        p.z = newZ;
        Vector3 pos = p;
        return pos;
    }
    #endregion

    /// <summary>
    /// Reverses what the component set up: the Action binding, the arrow, each spawned effect and
    /// each collision unit. Units are removed from the scene only while GameSceneManager.scene
    /// still exists.
    /// </summary>
    public void DestoryInfo()
    {
        BindPropManager.UnBindProp(mRole, "Action", SetRoleState);
        if (mDirArrow != null)
        {
            HideDirArrow();
        }
        if (EffectList != null)
        {
            for (int i = 0; i < EffectList.Length; i++)
            {
                if (EffectList[i] != null)
                {
                    DestroyUtils.GameDestory(EffectList[i]);
                    EffectList[i] = null;
                }
            }
        }
        if (DynamicList != null && GameSceneManager.scene != null)
        {
            for (int i = 0; i < DynamicList.Length; i++)
            {
                if (DynamicList[i] != null)
                {
                    GameSceneManager.scene.RemoveDynamicUnit(DynamicList[i]);
                    DynamicList[i] = null;
                }
            }
        }
    }
}

/// <summary>
/// One XML record. Rect, EffectPos and ArrowGuide are in world XZ terms, and Pass lists the IDs of
/// other records.
/// </summary>
public class SecretPassData
{
    public string strID;
    public Rectangle2D Rect;
    public Vector3 EffectPos;
    public float EffectYRot;
    public int MapCollisionId;
    public string EffectPath;
    public string[] Pass;
    public float fEffectXScale;
    public Vector3 ArrowGuide;
    /// <summary>
    /// Resolved on every read from MapCollisionManager by MapCollisionId and parsed into a grid;
    /// null when no entry exists for that ID.
    /// </summary>
    public int[,] MapCollision
    {
        get
        {
            MapCollisionData mdData = MapCollisionManager.GetMapCollisionInfo(MapCollisionId);
            if (mdData != null)
                return UtilTools.ParseInts(mdData.MapCollision);
            return null;
        }
    }
}
