using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the local player's role every frame. It turns stick, keyboard, gamepad and d-pad input
/// into movement and keeps move/stop requests to the server throttled. It also runs click-to-select
/// in the editor, pinch zoom, automatic pathing within a scene and across scenes, and a direction
/// arrow toward a target.
/// </summary>
public class RoleControl : MonoBehaviour
{
    private const int mfSkillRollSpeed = 3;
    /// <summary>
    /// Copied into the dynamic unit's dontComputeCollision when AutoFindPath starts a path.
    /// </summary>
    public bool bInsertObj;
    public Ray mouseRay;
    public RaycastHit hitdist;
    /// <summary>
    /// Bitmask of the Ground, Player and NPC layers, rebuilt in Start.
    /// </summary>
    public int clickMask;
    /// <summary>
    /// Bit for the UI layer alone, set in Start and passed to the editor click raycast in Update.
    /// </summary>
    public int uiClickMask;
    private VCAnalogJoystickBase joy;
    /// <summary>
    /// Last underwater state seen; DetectRoleUnderwater plays a footstep sound only when the unit's
    /// state differs from this.
    /// </summary>
    private bool bUnderWater;
    private Camera uiCamera;
    private GameObject mMouseObject;
    private CRoleObject mRole;
    /// <summary>
    /// Normalized world direction from the latest input. sendPosToServer projects the destination
    /// along it, and sendToServer compares it with mvRotation to detect turns.
    /// </summary>
    private Vector3 dir = Vector3.zero;
    /// <summary>
    /// Point one joyStep ahead of the unit, clamped by TryMove, that the role is told to walk to
    /// this frame.
    /// </summary>
    private Vector3 nextTarget;
    private UISprite joyPart;
    /// <summary>
    /// Position at the last move request. sendToServer measures the distance walked from here, and
    /// Start seeds it from the role's data object.
    /// </summary>
    private Vector3 mvRoleStepPos = Vector3.zero;
    /// <summary>
    /// Destination of the last move request; Vector3.zero means none is outstanding, which makes
    /// sendToServer send as soon as the role is over 2 units from mvRoleStepPos.
    /// </summary>
    private Vector3 mvRoleDestPos = Vector3.zero;
    /// <summary>
    /// Last facing sent by the rotate-in-place branch of Update; a new stop request is sent only
    /// when the facing moves more than 0.5 from it.
    /// </summary>
    private float mfRoleDeg;
    /// <summary>
    /// Direction recorded when the last request was made; a different dir while under 2 units from
    /// the step position counts as a turn.
    /// </summary>
    private Vector3 mvRotation = Vector3.zero;
    /// <summary>
    /// Set on a turn; makes the next sendToServer call past the 2-unit radius send at once instead
    /// of waiting for the old destination to be passed.
    /// </summary>
    private bool mbDirChanged;
    /// <summary>
    /// True while manual movement is under way; the first idle frame after it stops the role and
    /// plays the stand action.
    /// </summary>
    private bool mbOnMoving;
    /// <summary>
    /// True while an AutoFindPath route is running; manual input clears it through BreakAutoMove.
    /// </summary>
    public bool mbAutoMove;
    public bool mbBlockMove;
    /// <summary>
    /// Previous two touch positions, compared with the current ones to tell a pinch-out from a
    /// pinch-in.
    /// </summary>
    private Vector2 oldPosition1 = Vector2.zero;
    private Vector2 oldPosition2 = Vector2.zero;
    /// <summary>
    /// Target of the running auto path, or GuideManager.Vector3NULL when there is none;
    /// AutoFindPath ignores a repeat request for the same target.
    /// </summary>
    public Vector3 mbAutoTargetPos = GuideManager.Vector3NULL;
    private Vector3 mvAutoDestPos = Vector3.zero;
    /// <summary>
    /// Callback invoked when an auto path arrives, or at once when the target is already in reach.
    /// </summary>
    public Action mAutoCompleteBackFun = null;
    /// <summary>
    /// While set, each idle frame in Update calls OnBlockFindPath, which counts frames in
    /// miBlockTick before re-requesting the path.
    /// </summary>
    private bool mbBlocked;
    private int miBlockTick;
    /// <summary>
    /// Destination marker instance, created from mMouseObject by ShowDest and destroyed by
    /// BreakAutoMove.
    /// </summary>
    private GameObject moCurDest;
    private DirectionArrow dirArrow;
    private Transform mTrans;
    private Transform mCameraTrans;
    private FirstPersonCameraControl mFirstCameraControl;
    private JoyStickControlor stickControlor;
    private DateTime mBackageTime;
    /// <summary>
    /// Load callback for the marker prefab: args[0] is the loaded object, kept as the template
    /// ShowDest instantiates, before the asset args are unloaded.
    /// </summary>
    private void LoadMousePrefabOk(params object[] args)
    {
        mMouseObject = args[0] as GameObject;
        ResourceManager.UnloadAsset(args);
    }

    /// <summary>
    /// Caches the transform in Awake so mTrans is ready before Start and before any outside call
    /// such as AutoFindPath or DisplayArrow.
    /// </summary>
    private void Awake()
    {
        mTrans = transform;
    }

    /// <summary>
    /// Builds masks, finds cameras and the joystick, seeds step position and facing from the role's
    /// data, and subscribes to stick buttons. An exception is logged, not thrown, so a failure
    /// partway leaves the later fields unset.
    /// </summary>
    private void Start()
    {
        try
        {
            clickMask = 0;
            // Each named layer adds one bit; for example, a Ground layer at index 8 contributes 1
            // << 8 = 256.
            clickMask = clickMask | (1 << LayerMask.NameToLayer("Ground"));
            clickMask = clickMask | (1 << LayerMask.NameToLayer("Player"));
            clickMask = clickMask | (1 << LayerMask.NameToLayer("NPC"));
            uiClickMask = 1 << LayerMask.NameToLayer("UI");
            if (uiCamera == null)
            {
                GameObject uiCameraObj = GameObject.Find("UICamera");
                if (uiCameraObj != null)
                {
                    uiCamera = uiCameraObj.GetComponent<Camera>();
                }
            }
            if (Camera.main != null)
            {
                mCameraTrans = Camera.main.transform;
                mFirstCameraControl = Camera.main.GetComponent<FirstPersonCameraControl>();
            }
            if (joy == null)
            {
                joy = VCAnalogJoystickBase.GetInstance("stick");
            }
            // Update returns early every frame while this is null, so a role that does not exist
            // yet at Start disables this component's per-frame work.
            mRole = ObjectManager.mRole;
            if (mRole != null && mRole.mDataObject != null)
            {
                Vector3 tmpPos = Vector3.zero;
                tmpPos.x = mRole.mDataObject.GetPosiX();
                tmpPos.y = mRole.mDataObject.GetPosiY();
                tmpPos.z = mRole.mDataObject.GetPosiZ();
                // Seeding from the spawn position makes the first sendToServer distance check
                // measure from where the role stands, not from the world origin.
                mvRoleStepPos = tmpPos;
                mfRoleDeg = mRole.orient;
            }
            stickControlor = JoyStickControlor.GetInstance();
            if (stickControlor != null)
            {
                // Paired with RemoveListener in OnDestroy.
                stickControlor.AddListener(OnStickInput);
            }
        }
        catch (Exception ex)
        {
            LogSystem.LogError(ex.ToString());
        }
    }

    /// <summary>
    /// Per-frame order: editor click selection, then the death check, then either manual movement
    /// or idle handling, then pinch zoom, then the arrow. Exceptions are logged with a prefix and
    /// the frame is abandoned.
    /// </summary>
    private void Update()
    {
        try
        {
            if (mRole == null || mRole.mDynamicUnit == null)
            {
                return;
            }
            // Editor only, on left-button release: a UI raycast hit on any collider other than
            // "front" treats the click as UI and skips the rest of the frame, movement included.
            if (Config.bEditor && Input.GetMouseButtonUp(0) && uiCamera != null)
            {
                mouseRay = uiCamera.ScreenPointToRay(Input.mousePosition);
                if ((Physics.Raycast(mouseRay, out hitdist, uiClickMask) && hitdist.collider != null) && hitdist.collider.name != "front")
                {
                    return;
                }
                if (GameScene.mainScene != null)
                {
                    GameObjectUnit hitUnit = GameScene.mainScene.GetTouchDynamicUnit(700);
                    if (hitUnit != null && hitUnit.ins != null)
                    {
                        CGameObject mTouchCGameObject = ObjectManager.FindObject(hitUnit.insTrans);
                        if (mTouchCGameObject != null)
                        {
                            // Only another object whose CantBeAttack is true is selected; the
                            // highlight follows only if the server-side select succeeds and there
                            // is no current selection or it is the same object.
                            if (mTouchCGameObject != mRole && mTouchCGameObject.CantBeAttack)
                            {
                                bool select = GameCommand.Select(mTouchCGameObject.mstrIdent, 1);
                                if (select)
                                {
                                    if (mRole.mstrSelectIdent.IsNull() || mTouchCGameObject.mstrIdent == mRole.mstrSelectIdent)
                                    {
                                        CustomSelection.SetSelection(mTouchCGameObject.mstrIdent);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A dead role gets no movement, zoom or arrow update.
            if (mRole.Dead)
            {
                return;
            }
            // The frame in which the joystick is first found does no movement work, because the
            // else branch is skipped.
            if (joy == null)
            {
                joy = VCAnalogJoystickBase.GetInstance("stick");
            }
            else
            {
                // While the stick controller is in mouse mode, all movement and zoom handling is
                // skipped.
                if (stickControlor != null && stickControlor.MoustStatus == JoyStickControlor.UIMouseStatus.MouseActive)
                {
                    return;
                }
                float fWSAxis = Input.GetAxis("Vertical");
                float fADAxis = Input.GetAxis("Horizontal");
                float fPS3WSAxis = Input.GetAxis("joy_vertical");
                float fPS3ADAxis = Input.GetAxis("joy_horizontal");

                float fdpadWSAxis = Input.GetAxis("dpad_vertical");
                float fdpadADAxis = Input.GetAxis("dpad_horizontal");

                // Any nonzero axis from the on-screen stick, keyboard, PS3 stick or d-pad enters
                // manual movement, but only while the role accepts joystick control.
                if ((((((((((joy.AxisX != 0f) || (joy.AxisY != 0f)) || (fWSAxis != 0f)) || (fADAxis != 0f)) 
                    || (fPS3WSAxis != 0f)) || (fPS3ADAxis != 0f)) || (fdpadWSAxis != 0f)) || (fdpadADAxis != 0f)))
                    && mRole.RoleJoyControl)
                {
                    // Returning here also skips idle handling, so an in-progress auto path keeps
                    // no server sync this frame.
                    if (!mRole.CanMove)
                    {
                        return;
                    }
                    // If a skill is playing, its effect is broken instead and mbOnMoving stays
                    // false, so the next frame checks again.
                    if (!mbOnMoving)
                    {
                        if (!mRole.IsPlaySkill)
                        {
                            mbOnMoving = true;
                        }
                        else
                        {
                            mRole.BreakPrevEffect();
                        }
                    }
                    // Manual input cancels both this component's auto path and the FindRoadTool
                    // route.
                    if (mbAutoMove)
                    {
                        BreakAutoMove();
                    }
                    FindRoadTool.BreakAutoMove();
                    // Sources are tried in priority order (on-screen stick, keyboard, PS3 stick,
                    // d-pad), and the first nonzero one sets the angle.
                    float degree = 0f;
                    if (joy.AxisX != 0f || joy.AxisY != 0f)
                    {
                        degree = joy.AngleDegrees;
                    }
                    else if (fWSAxis != 0f || fADAxis != 0f)
                    {
                        // Atan2 gives radians, 57.29578 converts to degrees, and +180 shifts the
                        // range to 0..360. For example, W alone gives atan2(1, 0) = 90, so degree
                        // 270; D alone gives atan2(0, 1) = 0, so degree 180.
                        degree = (57.29578f * Mathf.Atan2(fWSAxis, fADAxis)) + 180f;
                    }
                    else if (fPS3WSAxis != 0f || fPS3ADAxis != 0f)
                    {
                        degree = (57.29578f * Mathf.Atan2(fPS3WSAxis, fPS3ADAxis)) + 180f;
                    }
                    else if (fdpadWSAxis != 0f || fdpadADAxis != 0f)
                    {
                        degree = (57.29578f * Mathf.Atan2(fdpadWSAxis, fdpadADAxis)) + 180f;
                    }
                    float xDetal = 0;
                    float zDetal = 0;
                    if (mCameraTrans == null && Camera.main != null)
                    {
                        mCameraTrans = Camera.main.transform;
                    }
                    // With JoyCantMove set or no camera, both deltas stay 0, so the code falls
                    // into the rotate-in-place branch below.
                    if (mRole.JoyCantMove == false && mCameraTrans != null)
                    {
                        if (!mRole.RoleJoyCantRotate)
                        {
                            // Camera-relative: D (180) turns -right by -180 to camera right, and W
                            // (270) turns -right by -270 to camera forward.
                            Quaternion Yawrotation = Quaternion.Euler(0, -degree, 0);
                            dir = (Yawrotation * -mCameraTrans.right).normalized;
                        }
                        else
                        {
                            // With rotation locked, the angle is offset by the yaw difference
                            // between role and camera and applied to the role's own right axis, so
                            // input stays relative to the role's fixed facing.
                            float cameroRelytransRole = mTrans.localEulerAngles.y - mCameraTrans.localEulerAngles.y;
                            Quaternion Yawrotation = Quaternion.Euler(0, -(degree + cameroRelytransRole), 0);

                            dir = (Yawrotation * mTrans.right * -1).normalized;
                        }

                        if (mRole != null && mRole.mDataObject != null)
                        {
                            int mConfusionMode = 0;
                            // A ConfusionMode property of 1 reverses the movement direction.
                            mRole.mDataObject.QueryPropInt("ConfusionMode", ref mConfusionMode);
                            if (mConfusionMode == 1)
                            {
                                dir = -dir;
                            }
                        }
                        // Probes one joyStep ahead; TryMove returns the reachable point, which may
                        // be closer than the probe or equal to the current position.
                        nextTarget = mRole.mDynamicUnit.position + dir * SyncSetting.joyStep;
                        bool bitset;
                        // Manual movement always collides, even if AutoFindPath turned collision
                        // off through bInsertObj.
                        mRole.mDynamicUnit.dontComputeCollision = false;
                        nextTarget = mRole.mDynamicUnit.TryMove(nextTarget, out bitset, true);
                        xDetal = nextTarget.x - mRole.mDynamicUnit.position.x;
                        zDetal = nextTarget.z - mRole.mDynamicUnit.position.z;
                    }
                    // A squared threshold of 0.001 means the reachable point must be about 0.032
                    // units or more away horizontally to count as a move.
                    if ((xDetal * xDetal) + (zDetal * zDetal) > 0.001f)
                    {
                        // Runs before Move, so the throttling check uses the position before this
                        // frame's step.
                        sendToServer();

                        // The last argument lets the unit turn toward its heading unless rotation
                        // is locked.
                        mRole.mDynamicUnit.Move(nextTarget, mRole.mfMoveSpeed, !mRole.RoleJoyCantRotate);
                    }
                    else if (!mRole.mDynamicUnit.moving)
                    {
                        if (mCameraTrans == null || mRole.RoleJoyCantRotate)
                        {
                            return;
                        }
                        Vector3 angle = mTrans.localEulerAngles;
                        // Yaw = -90 - degree + camera yaw; for W (270) with camera yaw 0 this
                        // gives -360, so the role faces the camera's forward, the same way it
                        // would walk.
                        angle.y = -90 - degree + mCameraTrans.localEulerAngles.y;
                        // Free movement snaps at once. With JoyCantMove set, the role turns
                        // smoothly at rate deltaTime*3 and sends a stop carrying the new facing
                        // whenever it moves more than 0.5 from the last one sent.
                        if (mRole.JoyCantMove == false)
                        {
                            mTrans.localEulerAngles = angle;
                        }
                        else
                        {
                            Quaternion tmpQuatTo = Quaternion.Euler(angle);
                            mTrans.rotation = Quaternion.Lerp(mTrans.rotation, tmpQuatTo, Time.deltaTime * 3);
                            float deg = MathUtils.Rad3Deg(mTrans.rotation.eulerAngles.y);
                            if (Math.Abs(mfRoleDeg - deg) > 0.5f)
                            {
                                GameCommand.RequstStop(mTrans.position.x, mTrans.position.z, deg);
                                mfRoleDeg = deg;
                            }
                        }
                        mRole.mDynamicUnit.SetRotation(mTrans.rotation);
                    }
                    // Checked only on input frames, so an underwater change during an auto path is
                    // picked up on the next manual input.
                    DetectRoleUnderwater();
                    HangUpManager.ArtificialSleep();
                }
                else
                {
                    // With no input, an auto path or a FindRoadTool sync still reports progress.
                    // Otherwise, the first idle frame after manual movement stops the role and
                    // plays stand, unless an effect is playing.
                    if (mbAutoMove || FindRoadTool.isSynServerPos)
                    {
                        sendToServer();
                    }
                    else if (mbOnMoving)
                    {
                        if (!mRole.IsPlayEffect)
                        {
                            mRole.StopMove();
                            mRole.DoAciton(ActionName.AC_STAND);
                        }
                        mbOnMoving = false;
                    }
                    if (mbBlocked)
                    {
                        OnBlockFindPath();
                    }

                    // Clearing both lets the next manual move begin a new request as soon as the
                    // role is over 2 units from the step position.
                    mvRotation = Vector3.zero;
                    mvRoleDestPos = Vector3.zero;
                }
                // Two or more touches act as pinch zoom, but only while the on-screen joystick
                // base sprite is hidden.
                if (Input.touchCount > 1)
                {
                    if (joyPart == null)
                    {
                        joyPart = joy.basePart.GetComponent<UISprite>();
                    }
                    if (joyPart.enabled)
                    {
                        return;
                    }
                    if ((Input.GetTouch(0).phase == TouchPhase.Moved) || (Input.GetTouch(1).phase == TouchPhase.Moved))
                    {
                        Vector2 oldPoint1 = Input.GetTouch(0).position;
                        Vector2 oldPoint2 = Input.GetTouch(1).position;
                        float fVelocity = 0.5f;
                        // A growing spread zooms with +0.5 and anything else with -0.5. The first
                        // pinch compares against the zero-initialized old positions.
                        if (isEnlarge(oldPosition1, oldPosition2, oldPoint1, oldPoint2))
                        {
                            fVelocity = 0.5f;
                        }
                        else
                        {
                            fVelocity = -0.5f;
                        }
                        if (mFirstCameraControl == null && Camera.main != null)
                        {
                            mFirstCameraControl = Camera.main.GetComponent<FirstPersonCameraControl>();
                        }
                        if (mFirstCameraControl != null)
                        {
                            mFirstCameraControl.ScrollMouse(fVelocity);
                        }
                        oldPosition1 = oldPoint1;
                        oldPosition2 = oldPoint2;
                        // Returning here skips the arrow update on zoom frames.
                        return;
                    }
                }
                if (dirArrow != null)
                {
                    dirArrow.CaculateDirection();
                }
            }
        }
        catch (Exception ex)
        {
            LogSystem.LogError(new object[] { "RoleContol: ", ex.ToString() });
        }
    }

    /// <summary>
    /// For each key id, a binding saved in PlayerPrefs under the id's string overrides the entry's
    /// key. An entry with no saved binding that shares a key with any other entry is cleared to 0.
    /// A null entry stops the whole pass.
    /// </summary>
    private void SetCustomKey()
    {
        if (KeyDataManager.mKeysData == null)
        {
            return;
        }
        // Copied into a list so the ids can be indexed by position in both loops.
        List<int> keys = new List<int>(KeyDataManager.mKeysData.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            if (KeyDataManager.mKeysData.ContainsKey(keys[i]))
            {
                if (PlayerPrefs.HasKey(keys[i].ToString()))
                {
                    if (KeyDataManager.mKeysData[keys[i]] == null)
                    {
                        return;
                    }
                    KeyDataManager.mKeysData[keys[i]].Key = (KeyCode)PlayerPrefs.GetInt(keys[i].ToString());


                }
                else
                {
                    for (int j = 0; j < keys.Count; j++)
                    {
                        if (keys[j] != keys[i])
                        {
                            if (KeyDataManager.mKeysData.ContainsKey(keys[j]))
                            {
                                if (KeyDataManager.mKeysData[keys[i]] == null || KeyDataManager.mKeysData[keys[j]] == null)
                                {
                                    return;
                                }
                                if (KeyDataManager.mKeysData[keys[i]].Key == KeyDataManager.mKeysData[keys[j]].Key)
                                {
                                    KeyDataManager.mKeysData[keys[i]].Key = 0;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays a footstep sound once on each change into or out of water, not every frame.
    /// </summary>
    private void DetectRoleUnderwater()
    {
        if (mRole == null || mRole.mDynamicUnit == null)
        {
            return;
        }
        if (bUnderWater != mRole.mDynamicUnit.underwater)
        {
            bUnderWater = mRole.mDynamicUnit.underwater;
            mRole.PlayFootSound();
        }
    }

    /// <summary>
    /// Returns the same 0..360 angle convention Update uses, or -1 with no input. On editor,
    /// Windows and Mac it also returns -1 unless W, A, S or D is held or the stick is deflected,
    /// whatever the axes read.
    /// </summary>
    public float GetJoyAngle()
    {
        if (this == null || joy == null)
            return -1f;
        if (Config.bEditor || Config.bWin || Config.bMac)
        {
            if (!Input.GetKey(KeyCode.W) && !Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.S) && !Input.GetKey(KeyCode.D)
                && (joy.AxisX == 0f && joy.AxisY == 0f))
                return -1f;
        }

        if ((((joy.AxisX != 0f) || (joy.AxisY != 0f)) || (Input.GetAxis("Vertical") != 0f)) || (Input.GetAxis("Horizontal") != 0f))
        {
            float degree = 0f;
            if (joy.AxisX != 0f || joy.AxisY != 0f)
            {
                degree = joy.AngleDegrees;
            }
            else
            {
                degree = (57.29578f * Mathf.Atan2(Input.GetAxis("Vertical"), Input.GetAxis("Horizontal"))) + 180f;
            }
            return degree;
        }
        return -1f;
    }

    /// <summary>
    /// True only when the distance between the two touch points grew; for example, 100 to 120 is
    /// true, and an equal distance is false.
    /// </summary>
    private bool isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        float leng1 = Mathf.Sqrt(((oP1.x - oP2.x) * (oP1.x - oP2.x)) + ((oP1.y - oP2.y) * (oP1.y - oP2.y)));
        float leng2 = Mathf.Sqrt(((nP1.x - nP2.x) * (nP1.x - nP2.x)) + ((nP1.y - nP2.y) * (nP1.y - nP2.y)));
        if (leng1 < leng2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Throttles move requests. A move is sent only once the role is over 2 units (squared 4) from
    /// the step position, and then only after a turn, with no destination outstanding, or once past
    /// the old destination's distance. Inside 2 units it only watches for turns.
    /// </summary>
    private void sendToServer()
    {
        Vector3 curPos = mTrans.position;
        float deltaX = curPos.x - mvRoleStepPos.x;
        float deltaZ = curPos.z - mvRoleStepPos.z;
        if (((deltaX * deltaX) + (deltaZ * deltaZ)) > 4f)
        {
            if (mbDirChanged)
            {
                sendPosToServer(curPos);
            }
            else if (mvRoleDestPos.Equals(Vector3.zero))
            {
                sendPosToServer(curPos);
            }
            else
            {
                deltaX = curPos.x - mvRoleStepPos.x;
                deltaZ = curPos.z - mvRoleStepPos.z;
                float destDeltaX = mvRoleDestPos.x - mvRoleStepPos.x;
                float destDeltaZ = mvRoleDestPos.z - mvRoleStepPos.z;
                // For example, with step (0,0) and destination (6,0): at (3,0), 9 < 36, so nothing
                // is sent; at (6.1,0), 37.21 >= 36, so a new request goes out.
                if ((deltaX * deltaX) + (deltaZ * deltaZ) >= (destDeltaX * destDeltaX) + (destDeltaZ * destDeltaZ))
                {
                    sendPosToServer(curPos);
                }
            }
        }
        else if (!mvRoleDestPos.Equals(Vector3.zero))
        {
            if (!mbDirChanged)
            {
                // The first call inside the radius just records the heading; a later differing
                // heading sends a stop at the step position and clears the destination.
                if (mvRotation.Equals(Vector3.zero))
                {
                    mvRotation = dir;
                }
                else if (!mvRotation.Equals(dir))
                {
                    mbDirChanged = true;
                    
                    float orient = Mathf.Atan2(-dir.x, -dir.z);
                    GameCommand.RequstStop(mvRoleStepPos.x, mvRoleStepPos.z, orient);
                    mvRoleDestPos = Vector3.zero;
                }
            }
        }
    }
    /// <summary>
    /// Sends a move from vRolePos to a point 6 units ahead along dir, clamped by TryMove. It then
    /// makes vRolePos the new step position and the clamped point the new destination, and clears
    /// turn tracking.
    /// </summary>
    private void sendPosToServer(Vector3 vRolePos)
    {
        if (mRole != null && mRole.mDynamicUnit != null)
        {
            Vector3 destPos = vRolePos + (dir * 6);

            bool bitset;
            destPos = mRole.mDynamicUnit.TryMove(destPos, out bitset, true);
            GameCommand.RequstMove(1, vRolePos.x, vRolePos.z, destPos.x, destPos.z);
            mvRoleDestPos = destPos;
            mvRoleStepPos = vRolePos;
            mbDirChanged = false;
            mvRotation = dir;
        }
    }

    /// <summary>
    /// Sends a stop at the unit's position using the visual transform's facing. Clearing the
    /// destination makes the next sendToServer past 2 units start a new request.
    /// </summary>
    public void SendStopPosToServer()
    {
        if (mRole != null && mRole.mDynamicUnit != null)
        {
            Vector3 currentPos = mRole.mDynamicUnit.position;
            float deg = MathUtils.Rad3Deg(mRole.mVisualTrans.rotation.eulerAngles.y);
            GameCommand.RequstStop(currentPos.x, currentPos.z, deg);
            mvRoleDestPos = Vector3.zero;
            mbDirChanged = false;
            mvRotation = dir;
        }
    }

    /// <summary>
    /// Requires a living, movable, joystick-controlled role with no skill playing. The same target
    /// is ignored unless bReSearchRoad is set. A target within squared distance 2 (about 1.41
    /// units) completes at once. Otherwise a path is started, and its success decides whether the
    /// listeners are attached.
    /// </summary>
    public void AutoFindPath(Vector3 vDestPos, Action callbackFun = null, bool bReSearchRoad = false)
    {
        if (mRole == null || mRole.mDead == 1 || mRole.mCantMove == 1 || !mRole.RoleJoyControl || mRole.IsPlaySkill)
            return;

        if (!bReSearchRoad)
        {
            if (vDestPos == mbAutoTargetPos)
                return;
        }

        mbAutoTargetPos = vDestPos;
        mAutoCompleteBackFun = callbackFun;
        // Refreshed from ObjectManager here, which also fills in mRole if Start ran before the
        // role existed.
        mRole = ObjectManager.mRole;
        float xDetal = vDestPos.x - this.mTrans.position.x;
        float zDetal = vDestPos.z - this.mTrans.position.z;
        // For example, offsets of 1 and 0.9 give 1.81 < 2, so the path is treated as arrived;
        // offsets of 1 and 1 give 2, so a path is searched.
        if (xDetal * xDetal + zDetal * zDetal < 2)
        {
            mbAutoMove = false;
            mbAutoTargetPos = GuideManager.Vector3NULL;
            ClearTaskAutoMoveInfo();
            // The callback runs synchronously inside this call in the arrival case.
            if (mAutoCompleteBackFun != null)
                mAutoCompleteBackFun();
        }
        else
        {
            mbAutoMove = true;
            mRole.mDynamicUnit.dontComputeCollision = bInsertObj;
            ObjectManager.mRole.mDynamicUnit.Stop();
            ObjectManager.mRole.mDynamicUnit.FindPathMove(vDestPos, ObjectManager.mRole.mfMoveSpeed, true, 30, false);
            // Success is read from the scene map path's pathFindResult right after FindPathMove.
            // On failure, the target is cleared so the same destination can be requested again.
            if (GameSceneManager.scene.mapPath.pathFindResult == false)
            {
                ClearTaskAutoMoveInfo();
                mbAutoMove = false;
                mbAutoTargetPos = GuideManager.Vector3NULL;
            }
            else
            {
                // Replaces any listeners from an earlier path, so only the latest path's callbacks
                // fire.
                mRole.mDynamicUnit.pathEndListener = new DynamicUnit.PathEndListener(this.PathEndListener);
                mRole.mDynamicUnit.pathInterruptedListener = new DynamicUnit.PathInterruptedListener(this.PathInterruptedListener);
                mRole.mDynamicUnit.pathNextPointListener = new DynamicUnit.PathNextPointListener(this.PathNextPointListener);
                // Pairs with the { 21, 0 } message sent by PathEndListener and BreakAutoMove.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] { 21, 1 });

            }
        }
    }

    /// <summary>
    /// Each waypoint reached sends a stop with the current position and facing, so the server is
    /// resynced per waypoint rather than by sendToServer's throttle.
    /// </summary>
    private void PathNextPointListener(Vector3 pos)
    {
        Vector3 roleCurPos = this.mTrans.position;
        GameCommand.RequstStop(roleCurPos.x, roleCurPos.z, MathUtils.Rad3Deg(this.mTrans.rotation.eulerAngles.y));
    }

    private void PathInterruptedListener(Vector3 pos)
    {
        Vector3 roleCurPos = this.mTrans.position;
        GameCommand.RequstStop(roleCurPos.x, roleCurPos.z, MathUtils.Rad3Deg(this.mTrans.rotation.eulerAngles.y));
    }

    /// <summary>
    /// On path end: sends a stop, clears the auto-move state, runs the callback, then sends the
    /// closing quest message.
    /// </summary>
    private void PathEndListener()
    {
        Vector3 roleCurPos = this.mTrans.position;
        GameCommand.RequstStop(roleCurPos.x, roleCurPos.z, MathUtils.Rad3Deg(this.mTrans.rotation.eulerAngles.y));
        mbAutoMove = false;
        mbBlocked = false;
        mbAutoTargetPos = GuideManager.Vector3NULL;
        if (mAutoCompleteBackFun != null)
            mAutoCompleteBackFun();

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] { 21, 0 });
    }

    /// <summary>
    /// Within the current scene, it completes or calls AutoFindPath directly. Otherwise it asks the
    /// cross-map control for a chain of hops and walks toward the first hop, keeping the rest in
    /// CRoleObject.cListPathInfo.
    /// </summary>
    public void AutoFindCrossSencePath(string scenceID, Vector3 vDestPos, float distance = 2, Action callbackFun = null)
    {
        if (mRole == null || mRole.mDead == 1 || mRole.mCantMove == 1 || !mRole.RoleJoyControl || mRole.IsPlaySkill)
            return;
        if (CRoleObject.cListPathInfo != null)
            CRoleObject.cListPathInfo.Clear();
        mAutoCompleteBackFun = callbackFun;
        string curScenceID = GameSceneManager.sceneID.ToString();
        if (scenceID.Equals(curScenceID))
        {
            float xDetal = vDestPos.x - this.mTrans.position.x;
            float zDetal = vDestPos.z - this.mTrans.position.z;
            // distance is compared with the squared offset, so the default 2 means about 1.41
            // units and a distance of 4 means 2 units.
            if (xDetal * xDetal + zDetal * zDetal < distance)
            {
                if (mAutoCompleteBackFun != null)
                    mAutoCompleteBackFun();
            }
            else
            {
                AutoFindPath(vDestPos, mAutoCompleteBackFun);
            }
        }
        else
        {
            // Also stored on CRoleObject so later legs can reach it; ClearTaskAutoMoveInfo clears
            // it.
            CRoleObject.mAutoCompleteBackFun = callbackFun;
            // Position and current scene are set before the search so FindCrossPath starts from
            // where the role is.
            mRole.mCrossMapControl.SetRolePos(this.mTrans.position);
            mRole.mCrossMapControl.OnEnterScene(curScenceID);
            if (CRoleObject.cListPathInfo != null)
                CRoleObject.cListPathInfo.Clear();
            List<CrossMapControl.CrossPathInfo> PathInfo;
            bool bfindpath = mRole.mCrossMapControl.FindCrossPath(scenceID, vDestPos, out PathInfo);
            if (!bfindpath)
            {
                LogSystem.LogWarning("from scene：", GameSceneManager.sceneID, "，to scene:", scenceID, ",no path!");
                return;
            }
            // With fewer than 2 entries there is no hop to take, so the code paths straight to the
            // target, unless the target is Vector3NULL.
            if (PathInfo.Count < 2)
            {
                if (vDestPos == GuideManager.Vector3NULL)
                {
                    return;
                }
                AutoFindPath(vDestPos, mAutoCompleteBackFun);
            }
            else
            {
                if (vDestPos == GuideManager.Vector3NULL)
                {
                    // A Vector3NULL target means only reaching the scene, so the final in-scene
                    // leg is dropped; for example, 3 entries become 2 and the hop still runs,
                    // while 2 become 1 and nothing happens.
                    PathInfo.RemoveAt(PathInfo.Count - 1);
                    if (PathInfo.Count < 2)
                    {
                        return;
                    }
                }
                CRoleObject.cListPathInfo = PathInfo;
                // Entry 0 is the current scene, so entry 1 is the first hop; after RemoveAt(0),
                // the list's head is that hop.
                CrossMapControl.CrossPathInfo nextInfo = PathInfo[1];
                Vector3 nextCrossPos = nextInfo.vDestPos;
                CRoleObject.cListPathInfo.RemoveAt(0);
                // No callback is passed for this leg; completion is left to CRoleObject's stored
                // callback.
                AutoFindPath(nextCrossPos);
            }
        }
    }

    /// <summary>
    /// Places the marker at mvAutoDestPos on x and z, with y sampled from the terrain height. It
    /// moves an existing marker, or creates one from the mMouseObject prefab, and does nothing if
    /// the prefab has not loaded.
    /// </summary>
    private void ShowDest(Vector3 vDestPos)
    {
        if (GameScene.mainScene == null)
            return;
        if (moCurDest != null)
        {
            Vector3 tmpDest = Vector3.zero;
            tmpDest.x = mvAutoDestPos.x;
            tmpDest.y = 0;
            tmpDest.z = mvAutoDestPos.z;
            float hei = GameScene.mainScene.SampleHeight(tmpDest, true);
            tmpDest.x = mvAutoDestPos.x;
            tmpDest.y = hei;
            tmpDest.z = mvAutoDestPos.z;
            Vector3 tmpDestination = tmpDest;
            moCurDest.transform.position = tmpDestination;
        }
        else
        {
            Vector3 tmpDest = Vector3.zero;
            tmpDest.x = mvAutoDestPos.x;
            tmpDest.y = 0;
            tmpDest.z = mvAutoDestPos.z;
            float hei = GameScene.mainScene.SampleHeight(tmpDest, true);
            tmpDest.x = mvAutoDestPos.x;
            tmpDest.y = hei;
            tmpDest.z = mvAutoDestPos.z;
            Vector3 tmpDestination = tmpDest;
            if (mMouseObject != null)
            {
                moCurDest = CacheObjects.Instantiate(mMouseObject, tmpDestination, Quaternion.identity) as GameObject;
            }
        }
    }

    public void OnMoveState(bool bFlag)
    {
    }
    /// <summary>
    /// Counts calls; from the eighth on, it re-requests the path to mvAutoDestPos with the stored
    /// callback. AutoFindPath's same-target check can make that request a no-op.
    /// </summary>
    public void OnBlockFindPath()
    {
        miBlockTick++;
        if (miBlockTick < 8)
            return;
        AutoFindPath(mvAutoDestPos, mAutoCompleteBackFun);
        mbBlocked = false;
    }

    /// <summary>
    /// Expects mRole and its dynamic unit to exist, since Stop is called before any check. It ends
    /// the quest message, stops the unit, sends a stop at the current position, resets every
    /// movement flag, and clears cross-scene hops.
    /// </summary>
    public void BreakAutoMove()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] { 21, 0 });
        mRole.mDynamicUnit.Stop();
        if (moCurDest != null)
        {
            DestroyUtils.GameDestory(moCurDest);
        }
        Vector3 roleCurPos;
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDynamicUnit != null)
        {
            roleCurPos = mRole.mDynamicUnit.position;
        }
        else
        {
            roleCurPos = ObjectManager.mRole.Position;
        }
        GameCommand.RequstStop(roleCurPos.x, roleCurPos.z, MathUtils.Rad3Deg(this.mTrans.rotation.eulerAngles.y));
        mbAutoMove = false;
        mbOnMoving = false;
        mbBlocked = false;
        mbAutoTargetPos = GuideManager.Vector3NULL;
        ClearTaskAutoMoveInfo();
        if (CRoleObject.cListPathInfo != null)
            CRoleObject.cListPathInfo.Clear();
    }

    /// <summary>
    /// Drops only the cross-scene callback; the instance callback mAutoCompleteBackFun is left
    /// alone.
    /// </summary>
    private void ClearTaskAutoMoveInfo()
    {
        CRoleObject.mAutoCompleteBackFun = null;
    }

    /// <summary>
    /// The arrow is built once, from the UI-tagged camera, the main camera, this transform and the
    /// PlayerHeadPanel sprite for type. Later calls only retarget it, so type and fminArrowDistance
    /// take effect only on the first successful call.
    /// </summary>
    public void DisplayArrow(Vector3 target, int type, float fminArrowDistance = 5f)
    {
        if (dirArrow == null)
        {
            GameObject uiCameraObj = GameObject.FindGameObjectWithTag("UICamera");
            PlayerHeadPanel playerHeadPanel = GUIManager.GetView<PlayerHeadPanel>("PlayerHeadPanel");
            UISprite arrow = null;
            if (playerHeadPanel != null)
            {
                arrow = playerHeadPanel.GetArrow(type);
            }
            if (uiCameraObj != null && Camera.main != null && arrow != null && mTrans != null)
            {
                dirArrow = new DirectionArrow(uiCameraObj.GetComponent<Camera>(), Camera.main, null, mTrans, arrow.transform, fminArrowDistance);
            }
        }
        if (dirArrow != null)
        {
            dirArrow.TargetPoint = target;
        }
    }

    /// <summary>
    /// Finishes tracking and drops the arrow, so the next DisplayArrow call builds a new one,
    /// possibly with another type.
    /// </summary>
    public void HideArrowPrompt()
    {
        if (dirArrow != null)
        {
            dirArrow.FinishTrack(false);
            dirArrow = null;
        }
    }
    /// <summary>
    /// On resume, every AudioSource on this object that has a clip is started again with Play,
    /// which starts from the beginning.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            LogSystem.LogWarning(new object[] { "Play Imediately!" });
            AudioSource[] audios = base.GetComponents<AudioSource>();
            for (int i = 0; i < audios.Length; i++)
            {
                if (audios[i].clip != null)
                {
                    audios[i].Play();
                }
            }
        }
    }

    /// <summary>
    /// Maps gamepad buttons to virtual keys while the controller is not in mouse mode; A_DOWN is
    /// sent as a key press, and the others as key down.
    /// </summary>
    private void OnStickInput(JoyStickControlor.StickButtonCode code)
    {
        if (stickControlor.MoustStatus != JoyStickControlor.UIMouseStatus.MouseActive)
        {
            if (code == JoyStickControlor.StickButtonCode.X)
            {
                Instance.Get<VirtualKeyControl>().OnKeyDown((int)KeyOpMapping.KeyType.KeyX);
            }
            else if (code == JoyStickControlor.StickButtonCode.Y)
            {
                Instance.Get<VirtualKeyControl>().OnKeyDown((int)KeyOpMapping.KeyType.KeyY);
            }
            else if (code == JoyStickControlor.StickButtonCode.A_DOWN)
            {
                Instance.Get<VirtualKeyControl>().OnKeyPress((int)KeyOpMapping.KeyType.KeyF);
            }
            else if (code == JoyStickControlor.StickButtonCode.L1_X)
            {
                Instance.Get<VirtualKeyControl>().OnKeyDown((int)KeyOpMapping.KeyType.KeyL1X);
            }
            else if (code == JoyStickControlor.StickButtonCode.L1_Y)
            {
                Instance.Get<VirtualKeyControl>().OnKeyDown((int)KeyOpMapping.KeyType.KeyL1Y);
            }
            else if (code == JoyStickControlor.StickButtonCode.R1_X)
            {
                Instance.Get<VirtualKeyControl>().OnKeyDown((int)KeyOpMapping.KeyType.KeyR1X);
            }
            else if (code == JoyStickControlor.StickButtonCode.R1_Y)
            {
                Instance.Get<VirtualKeyControl>().OnKeyDown((int)KeyOpMapping.KeyType.KeyR1Y);
            }
            else if (code == JoyStickControlor.StickButtonCode.L1_A)
            {
                Instance.Get<VirtualKeyControl>().OnKeyDown((int)KeyOpMapping.KeyType.KeyL1A);
            }
            else if (code == JoyStickControlor.StickButtonCode.R1_A)
            {
                Instance.Get<VirtualKeyControl>().OnKeyDown((int)KeyOpMapping.KeyType.KeyR1A);
            }
        }
    }
    /// <summary>
    /// Unsubscribes the handler added in Start, so a destroyed component stops receiving button
    /// events.
    /// </summary>
    private void OnDestroy()
    {
        if (JoyStickControlor.GetInstance() != null)
        {
            JoyStickControlor.GetInstance().RemoveListener(OnStickInput);
        }
    }
}
