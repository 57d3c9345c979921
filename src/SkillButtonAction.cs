/*
 * Runs a skill button as an on-screen stick. Pressing shows a back disc, a front knob and a cancel
 * target; dragging moves the knob within the disc and steers the 3D preview. Releasing fires the
 * skill's virtual key unless the finger ended over the cancel target. All 3D work is forwarded to
 * the RoleBaseEffectContorl singleton. mIsFirstPress is DoNothing until the first press event and
 * PressOnce while held; it becomes ChangeScene or OtherUi when a scene change or covering UI
 * interrupts, which makes the release skip the skill. InitUIPrefabs must run first, since later
 * calls use the sprites it stores.
 */
using UnityEngine;
using MRolePreEffect;

public class SkillButtonAction
{
    enum PressState
    {
        DoNothing,
        PressOnce,
        ChangeScene,
        OtherUi,
    }

    GameObject mUINode;

    UISprite mspBack;
    UISprite mspFront;
    GameObject mCancelObj;

    PressState mIsFirstPress = PressState.DoNothing;

    /// <summary>
    /// Radius of the disc in screen pixels; the knob offset is clamped to it, and InitUIPos
    /// replaces it from config.
    /// </summary>
    int mBackRadius = 60;
    Vector3 mBackCenterPixelPos;
    bool mIsInCancelRegion = false;

    Color mRedColor = new Color(1f, 0f, 0f,1.0f);
    Color mWhite = new Color(1.0f, 1.0f,1.0f,1.0f);

    #region instance
    private SkillButtonAction()
    {
    }

    static SkillButtonAction mInstance = null;
    public static SkillButtonAction INSTANCE
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new SkillButtonAction();
            }
            return mInstance;
        }
    }

    #endregion
    public void InitUIPrefabs(GameObject fBack, GameObject fFront, GameObject fCancel, GameObject fNode)
    {
        if (fBack != null && fFront != null && fCancel != null)
        {
            mspBack = fBack.GetComponent<UISprite>();
            mspFront = fFront.GetComponent<UISprite>();
            mCancelObj = fCancel;
            mUINode = fNode;
        }
    }

    /// <summary>
    /// Places the button node at the record's mUiX/mUiY and takes its disc radius; on a press it
    /// also clears the cancel flag and whitens the disc.
    /// </summary>
    public void InitUIPos(bool bPress,string fUiId)
    {
        PreskilleffectDataVo effectVo = RoleBaseEffectContorl.RoleInstance.GetPreEffectInfo(fUiId);
        if (effectVo != null)
        {
            Vector3 vec3 = Vector3.zero;
            vec3.x = effectVo.mUiX;
            vec3.y = effectVo.mUiY;
            mUINode.transform.localPosition = vec3;
            mBackRadius = effectVo.mUiRadius;
            if (bPress)
            {
                mIsInCancelRegion = false;
                Set2DColor(false);
            }
        }
    }

    #region Click Func
    public void OnPressFunc(GameObject go, bool bPress, string fBigEffectId, string fSubEffectId, Vector3 mInitSubPos)
    {
        // Setup runs only on the first press event after a reset, so repeated press events while
        // held do not restart the preview.
        if (mIsFirstPress == PressState.DoNothing)
        {
            InitInfo(fBigEffectId, fSubEffectId, mInitSubPos);
            mIsFirstPress = PressState.PressOnce;
        }

        if (!bPress)
        {
            //倘若过程中场景发生重大变革，则不算
            if (mIsFirstPress != PressState.ChangeScene
                && mIsFirstPress != PressState.OtherUi)
            {
                SetSpShow(false);
                ClickSkill(go);
                Over3DScene();
            }
            // Every release returns to DoNothing, so an interrupted press leaves no state for the
            // next one.
            mIsFirstPress = PressState.DoNothing;
        }
    }

    public void OnDragFunc(GameObject fobj)
    {
        Vector3 vec3 = SetFrontPos();
        Change3DPos(vec3);
    }

    public void OnDragEndFunc(GameObject fobj)
    {

    }

    public void OnDragOverFunc(GameObject fobj)
    {
        if (fobj == mCancelObj)
        {
            mIsInCancelRegion = true;
            Set2DColor(true);
            Set3DColor(true);
        }
    }

    public void OnDragOutFunc(GameObject fobj)
    {
        if (fobj == mCancelObj)
        {
            // The colours reset now, but the cancel flag clears one frame later, so a release
            // handled in between still skips the skill.
            AsyncTrigger.CreateFrameTrigger(1, ResetColorFunc);
            Set2DColor(false);
            Set3DColor(false);
        }
    }

    public void MaskMainView()
    {
        if (mCancelObj != null)
        {
            // Only a visible cancel target, meaning a press in progress, marks the press as
            // interrupted; the 3D preview is told either way.
            if (mCancelObj.activeInHierarchy)
            {
                SetSpShow(false);
                mIsFirstPress = PressState.OtherUi;
            }

            MaskMainView3D();
        }

    }

    public void ChangeScene()
    {
        SetSpShow(false);
        Change3DScene();
        mIsFirstPress = PressState.ChangeScene;
    }

    public void EnterScene()
    {
        mIsFirstPress = PressState.DoNothing;
    }
    #endregion

    void InitInfo(string fBigId,string fSubId,Vector3 fSubPos)
    {
        SetSpShow(true);

        // The disc centre is stored in screen pixels so touch positions can be compared with it
        // directly.
        mBackCenterPixelPos = GUIManager.GetCurrentCamera().WorldToScreenPoint(mspBack.transform.position);
        // Puts the knob under the finger; the direction result is not needed yet.
        SetFrontPos();

        Init3DSecene(fBigId,fSubId,fSubPos);
    }

    void Set2DColor(bool isRed)
    {
        if (isRed)
        {
            mspBack.color = mRedColor;
        }
        else
        {
            mspBack.color = mWhite;
        }
    }

    void ClickSkill(GameObject go)
    {
        if (!mIsInCancelRegion)
        {
            int iKeyCode = Instance.Get<VirtualKeyControl>().GetKeyCodeByGo(go);
            // -1 means the object has no key binding.
            if (iKeyCode != -1)
                Instance.Get<VirtualKeyControl>().OnKeyDown(iKeyCode);
        }
    }

    void ResetColorFunc(VarStore store)
    {
        mIsInCancelRegion = false;
    }

    void SetSpShow(bool blShow)
    {
        if (mCancelObj != null && mspBack != null && mspFront != null)
        {
            mCancelObj.SetActive(blShow);
            mspBack.gameObject.SetActive(blShow);
            mspFront.gameObject.SetActive(blShow);
        }
    }

    Vector2 GetDistanceToCenter()
    {
        Vector2 vec2 = Vector2.zero;
        vec2.x = UICamera.currentTouch.pos.x - mBackCenterPixelPos.x;
        vec2.y = UICamera.currentTouch.pos.y - mBackCenterPixelPos.y;
        return vec2;
    }

    //将圆盘内的控制杆随着offset且归一后的向量更新其在2D界面的位置，并返回2D界面到3D视角的偏差向量(不超过mBackRadius的范围即可)
    Vector3 SetFrontPos()
    {
        // Clamping example: radius 60 and a touch 90 pixels right of centre gives (60,0).
        Vector2 vec2_offset = GetDistanceToCenter();
        if (vec2_offset.magnitude > mBackRadius)
        {
            vec2_offset = vec2_offset.normalized * mBackRadius; 
        }
        Vector3 vec3_screenPos = Vector3.zero;
        vec3_screenPos.Set(mBackCenterPixelPos.x + vec2_offset.x, mBackCenterPixelPos.y + vec2_offset.y, 0);

        // The knob is placed through the GUI camera, while the direction below uses the main
        // camera.
        Vector3 vec3_worldPos = GUIManager.GetCurrentCamera().ScreenToWorldPoint(vec3_screenPos);
        mspFront.transform.position = vec3_worldPos;


        Vector2 center_to_newpos = vec2_offset.normalized;

        Vector3 vec3_result = Vector3.zero;
        float degree = UtilTools.TwoVector2Angle(new Vector2(1, 0), center_to_newpos);
        Quaternion rotation = Quaternion.Euler(0, degree, 0);
        // Rotates the main camera's right axis about world Y by the stick angle, so the direction
        // follows the view.
        Vector3 dirvec3 = (rotation * Camera.main.transform.right).normalized;
        vec3_result.x = dirvec3.x;
        // The world x and z of the direction go into x and y; z carries the push strength from 0
        // to 1, e.g. offset 30 with radius 60 gives 0.5.
        vec3_result.y = dirvec3.z;
        vec3_result.z = vec2_offset.magnitude / mBackRadius;
        return vec3_result;
    }

    void Init3DSecene(string fBigId, string fSubId, Vector3 fSubPos)
    {
        RoleBaseEffectContorl.RoleInstance.Init3DSecene(fBigId, fSubId,fSubPos);
    }

    void Change3DPos(Vector3 fOffsetVec3)
    {
        RoleBaseEffectContorl.RoleInstance.UpdateShow(fOffsetVec3);
    }

    void Set3DColor(bool isInCancelBtn)
    {
        RoleBaseEffectContorl.RoleInstance.SetColor(isInCancelBtn);
    }

    void Over3DScene()
    {
        RoleBaseEffectContorl.RoleInstance.Over3DScene();
    }

    void Change3DScene()
    {
        RoleBaseEffectContorl.RoleInstance.ChangeScene();
    }

    void MaskMainView3D()
    {
        RoleBaseEffectContorl.RoleInstance.MaskMainView();
    }

}
