using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cooldown overlay of a skill button: a grey mask (UIMask) that can sweep, a seconds label
/// (Label), a ready effect (GoEffect), and for stored-use skills a count (LabStorage) and a
/// recharge bar (ChargeCD). While a countdown runs the component is enabled and the button's
/// collider is off. Subclasses give the behaviour of each kind of skill; AddFreezeUI puts the
/// right one on a button.
/// </summary>
public class FreezeUI : MonoBehaviour
{
    /// <summary>
    /// Every overlay alive, so a passive skill change can re-pick their kinds.
    /// </summary>
    private static List<FreezeUI> mAll = new List<FreezeUI>();

    //绑定的技能ID
    public string mstrSkillID = string.Empty;
    public int miCoolDownCategory = -1;

    /// <summary>
    /// The skill the button casts now when it differs from the bound one; empty otherwise.
    /// </summary>
    protected string mstrCurSkillID = string.Empty;

    protected Transform mTrans;
    protected UILabel mlabTxt;
    protected UISprite msprEffect;
    protected UISprite msprMask;
    protected BoxCollider mMaskBoxcolider;
    protected UILabel mLabStorage;
    protected UISprite msprChargeCd;
    protected BoxCollider mboxcolider;

    protected float mfTotalCD = 0f;
    protected float mfCurCD = 0f;
    protected float mfPubllcTotalCD = 0f;

    /// <summary>
    /// A FreezeUIState: publiccd while a shared cooldown shows, skillcd while the skill's own does.
    /// </summary>
    protected int iDisplayCDState = (int)FreezeUIState.none;

    private UserDelegate.OnCallBack mCdEndCalls;

    protected string mSkillID
    {
        get { return mstrSkillID; }
    }

    /// <summary>
    /// Whether a press casts the skill now: when no countdown runs.
    /// </summary>
    public virtual bool CanPress
    {
        get { return mfCurCD <= 0f; }
    }

    /// <summary>
    /// Whether a press now stops the running skill instead of casting.
    /// </summary>
    public virtual bool IsStopSkillState
    {
        get { return false; }
    }

    void Awake()
    {
        mTrans = transform;
        InitComponent();
        enabled = false;
        mAll.Add(this);
    }

    void Update()
    {
        FreezeUpdate();
    }

    void OnApplicationPause(bool paused)
    {
        FreezeApplicationPause(paused);
    }

    void OnDestroy()
    {
        mAll.Remove(this);
        FreezeDestroy();
    }

    protected virtual void InitComponent()
    {
        if (mTrans == null)
        {
            return;
        }
        Transform tf = mTrans.FindChild("Label");
        if (tf != null)
        {
            mlabTxt = tf.GetComponent<UILabel>();
            SetGoActive(mlabTxt, false);
        }
        tf = mTrans.FindChild("GoEffect");
        if (tf != null)
        {
            msprEffect = tf.GetComponent<UISprite>();
            SetGoActive(msprEffect, false);
        }
        tf = mTrans.FindChild("UIMask");
        if (tf != null)
        {
            msprMask = tf.GetComponent<UISprite>();
            SetGoActive(msprMask, false);
            mMaskBoxcolider = tf.GetComponent<BoxCollider>();
            SetGoEnabled(mMaskBoxcolider, false);
        }
        tf = mTrans.FindChild("LabStorage");
        if (tf != null)
        {
            mLabStorage = tf.GetComponent<UILabel>();
            SetGoActive(mLabStorage, false);
        }
        tf = mTrans.FindChild("ChargeCD");
        if (tf != null)
        {
            msprChargeCd = tf.GetComponent<UISprite>();
            SetGoActive(msprChargeCd, false);
        }
        mboxcolider = mTrans.GetComponent<BoxCollider>();
    }

    /// <summary>
    /// Runs once the skill is bound.
    /// </summary>
    protected virtual void FreezeInit()
    {
    }

    /// <summary>
    /// Each frame while enabled: counts the cooldown down, then ends.
    /// </summary>
    protected virtual void FreezeUpdate()
    {
        if (mfCurCD > 0f)
        {
            mfCurCD -= Time.deltaTime;
            SetLabCD(mfCurCD);
            if (mfTotalCD > 0f)
            {
                SetMaskFillAmount(mfCurCD / mfTotalCD);
            }
        }
        else
        {
            End();
        }
    }

    protected virtual void FreezeDestroy()
    {
    }

    protected virtual void FreezeApplicationPause(bool paused)
    {
    }

    /// <summary>
    /// The skill's own cooldown of fCD seconds starts.
    /// </summary>
    public virtual void StartFn(float fCD)
    {
        iDisplayCDState = (int)FreezeUIState.skillcd;
    }

    /// <summary>
    /// A shared cooldown of fPublicCD seconds starts, caused by strSkillID.
    /// </summary>
    public virtual void StartPublicCD(float fPublicCD, string strSkillID)
    {
        iDisplayCDState = (int)FreezeUIState.publiccd;
        mfCurCD = fPublicCD;
        mfTotalCD = fPublicCD;
        mfPubllcTotalCD = fPublicCD;
        SetMaskActive(true);
    }

    /// <summary>
    /// The running skill was interrupted.
    /// </summary>
    public virtual void BreakSkill()
    {
    }

    /// <summary>
    /// The shared cooldown was lifted: the skill's own cooldown shows if one is left.
    /// </summary>
    public virtual void BreakPublicCD()
    {
        if (iDisplayCDState != (int)FreezeUIState.publiccd)
        {
            return;
        }
        mfPubllcTotalCD = 0f;
        float fSkillCD = GetSkillCD();
        if (fSkillCD > 0f)
        {
            mfCurCD = 0f;
            StartFn(fSkillCD);
        }
        else
        {
            End();
        }
    }

    /// <summary>
    /// Back to idle: timers cleared, the button pressable, and those registered hear of it.
    /// </summary>
    public virtual void End()
    {
        mfCurCD = 0f;
        mfTotalCD = 0f;
        mfPubllcTotalCD = 0f;
        iDisplayCDState = (int)FreezeUIState.none;
        ClearUIEff();
        if (mCdEndCalls != null)
        {
            mCdEndCalls(mstrSkillID);
        }
    }

    protected virtual void ClearUIEff()
    {
        SetEnable(false);
        SetGoActive(msprEffect, false);
        SetGoActive(mlabTxt, false);
        SetMaskActive(false);
        SetGoActive(msprChargeCd, false);
        SetGoEnabled(mboxcolider, true);
        SetGoEnabled(mMaskBoxcolider, false);
    }

    /// <summary>
    /// Whether no cooldown of the skill is running.
    /// </summary>
    public bool IsNohasSkillCd()
    {
        return mfCurCD <= 0f && GetSkillCD() <= 0f;
    }

    /// <summary>
    /// call gets the skill ID each time a cooldown ends.
    /// </summary>
    public void RegisterCdEndCall(UserDelegate.OnCallBack call)
    {
        mCdEndCalls -= call;
        mCdEndCalls += call;
    }

    public void UnRegisterCdEndCall(UserDelegate.OnCallBack call)
    {
        mCdEndCalls -= call;
    }

    protected float GetSkillCD()
    {
        return SkillControl.GetSkillCD(mstrSkillID);
    }

    protected float GetSkillTotalCD()
    {
        return SkillControl.GetSkillTotalCD(mstrSkillID);
    }

    protected void SetEnable(bool enable)
    {
        enabled = enable;
    }

    protected void SetGoActive(Component mono, bool active)
    {
        if (mono != null && mono.gameObject.activeSelf != active)
        {
            mono.gameObject.SetActive(active);
        }
    }

    protected void SetGoEnabled(Collider collider, bool enable)
    {
        if (collider != null && collider.enabled != enable)
        {
            collider.enabled = enable;
        }
    }

    protected void SetMaskActive(bool active)
    {
        SetGoActive(msprMask, active);
        if (active)
        {
            SetMaskFillAmount(1f);
        }
    }

    protected void SetMaskFillAmount(float value)
    {
        if (msprMask != null)
        {
            msprMask.fillAmount = Mathf.Clamp01(value);
        }
    }

    protected void SetChargeFillAmount(float value)
    {
        if (msprChargeCd != null)
        {
            msprChargeCd.fillAmount = Mathf.Clamp01(value);
        }
    }

    /// <summary>
    /// Whole seconds left, rounded up, so 0.2 s still reads 1.
    /// </summary>
    protected void SetLabCD(float cd)
    {
        if (mlabTxt != null)
        {
            mlabTxt.text = Mathf.Ceil(Mathf.Max(cd, 0f)).ToString("#0");
        }
    }

    protected void SetLabStorage(int count)
    {
        if (mLabStorage != null)
        {
            mLabStorage.text = count.ToString();
        }
    }

    /// <summary>
    /// Puts the overlay for skill strSkillID on the button go, replacing one of another kind, and
    /// shows a cooldown the skill still has. Kinds: stored uses (a recharge time), a buff time, a
    /// cast that can be stopped, a two-click skill whose passive skill is learned (the second
    /// click casts strPSkillReset), else the plain one; the potion has its own (AddHPFreezeUI).
    /// </summary>
    public static FreezeUI AddFreezeUI(GameObject go, string strSkillID)
    {
        if (go == null)
        {
            return null;
        }
        Type type = GetFreezeType(strSkillID);
        FreezeUI ui = go.GetComponent<FreezeUI>();
        if (ui != null && ui.GetType() != type)
        {
            UnityEngine.Object.DestroyImmediate(ui);
            ui = null;
        }
        if (ui == null)
        {
            ui = go.AddComponent(type) as FreezeUI;
        }
        if (ui == null)
        {
            return null;
        }
        ui.mstrSkillID = strSkillID;
        ui.miCoolDownCategory = SkillControl.GetCDCategory(strSkillID);
        ui.FreezeInit();
        float fCD = ui.GetSkillCD();
        if (fCD > 0f)
        {
            ui.StartFn(fCD);
        }
        return ui;
    }

    private static Type GetFreezeType(string strSkillID)
    {
        if (strSkillID == SkillData.HP_SKILL_ID)
        {
            return typeof(AddHPFreezeUI);
        }
        SkillControl control = Instance.Get<SkillControl>();
        SkillInfo info = control != null ? control.GetSkillInfo(strSkillID) : null;
        if (info == null)
        {
            return typeof(NomalFreezeUI);
        }
        if (info.iChargeTime > 0)
        {
            return typeof(ChargeFreezeUI);
        }
        if (info.iBuffTime > 0)
        {
            return typeof(BuffFreezeUI);
        }
        if (info.bCanStopCase)
        {
            return typeof(CanStopFreezeUI);
        }
        if (info.Type == SkillType.TwoClickSkill && IsHavePassiveSkill(info))
        {
            return typeof(ChangeSkillFreezeUI);
        }
        return typeof(NomalFreezeUI);
    }

    /// <summary>
    /// The first of the skill's passive skills the role has learned, or null.
    /// </summary>
    public static SkillData.PassiveSkill GetHavePassiveSkill(SkillInfo info)
    {
        if (info == null || info.PassiveSkills == null)
        {
            return null;
        }
        for (int i = 0; i < info.PassiveSkills.Length; i++)
        {
            SkillData.PassiveSkill passive = SkillData.GetPassivitySkill(info.PassiveSkills[i]);
            if (passive != null && passive.UnLock)
            {
                return passive;
            }
        }
        return null;
    }

    public static bool IsHavePassiveSkill(SkillInfo info)
    {
        return GetHavePassiveSkill(info) != null;
    }

    public static void AddRegistPassivitySkillLockEvent()
    {
        Instance.Get<SkillManager>().RegistPassivitySkillLockCallBack(OnPassivitySkillLock);
    }

    public static void RemoveRegistPassivitySkillLockEvent()
    {
        Instance.Get<SkillManager>().UnRegistPassivitySkillLockCallBack(OnPassivitySkillLock);
    }

    /// <summary>
    /// A passive skill was learned or lost: buttons whose kind depends on it get the right one,
    /// and the key map learns of the new overlay.
    /// </summary>
    private static void OnPassivitySkillLock(params object[] args)
    {
        VirtualKeyControl keys = Instance.Get<VirtualKeyControl>();
        FreezeUI[] all = mAll.ToArray();
        for (int i = 0; i < all.Length; i++)
        {
            FreezeUI ui = all[i];
            if (ui == null || string.IsNullOrEmpty(ui.mstrSkillID) || ui.GetType() == GetFreezeType(ui.mstrSkillID))
            {
                continue;
            }
            GameObject go = ui.gameObject;
            AddFreezeUI(go, ui.mstrSkillID);
            if (keys != null)
            {
                int keyCode = keys.GetKeyCodeByGo(go);
                if (keyCode != -1)
                {
                    keys.OnKeyBinding(keyCode, go);
                }
            }
        }
    }
}
