/*
 * Shows a button's cooldown look using a mask, label and effect sprite found as children in Awake,
 * plus the root's collider. StartFn, StartFn2 and StartEffect set a state and enable the
 * component. Update then shows the public-CD look while mfCurFreeTime counts down, or else ticks
 * mfCurCD and redraws for miFreezeState. When mfCurCD runs out, End asks SkillControl for the
 * skill's remaining cooldown: more than 1 second restarts the timer in the notenough state,
 * otherwise ClearUIEff resets the widgets, disables the component and raises OnComplete with the
 * skill ID.
 */
using System;
using UnityEngine;
using Object = System.Object;

//按钮组件
public class FreezeUITime : MonoBehaviour {

    /// <summary>
    /// Passed as ints to StartFn; FreezeDisplay draws one look per value, and none or any unlisted
    /// value draws nothing.
    /// </summary>
    private enum FreezeTimeState
    {
        none = 0,
        unfreeze = 1,
        notenough = 2,
        frozen = 3,
        cooling = 4,
        effect = 5,
        publiccd = 6,
    }

    private const float fPassiveCD = 5;
    /// <summary>
    /// Seconds of public-CD look that StartFn2 adds after StartFn accepts a timer.
    /// </summary>
    private const float fFreezeTime = 1;
    
    [HideInInspector]
    public System.Action<string> OnComplete;
    
    //上次点击时间
    [HideInInspector]
    public float mfCurFreeTime = 0f;
    
    //cd时间 (如果是共享cd，则value的值为公共cd的值，如果是独立cd，则传过来的是随意值)
    [HideInInspector]
    public float mfCD = 0;

    //当前cd时间
    [HideInInspector]
    public float mfCurCD = 0;
    
    //遮盖
    [HideInInspector]
    public UISprite msprMask;
    
    //碰撞体
    [HideInInspector]
    public BoxCollider mboxcolider;

    //文本
    [HideInInspector]
    public UILabel mlabTxt;
    
    //特效
    [HideInInspector]
    public UISprite msprEffect;

    //自身transform
    private Transform mTrans;

    /// <summary>
    /// Current FreezeTimeState as an int; it chooses the look CountDown redraws.
    /// </summary>
    public int miFreezeState
    { get; private set; }
    
    public VirtualKeyInfo mvkInfo
    { get; private set; }

    //绑定的技能ID
    public string mstrSkillID
    {
        // Empty when no key info is bound; GetSkillCD, GetSkillData and OnComplete all use this
        // value.
        get 
        {
            if (mvkInfo != null)
            {
                return mvkInfo.mSkillID;
            }
            return string.Empty;
        }
    }

    private void Awake()
    {
        mTrans = transform;
        InitComponent();
        // Starts disabled so Update runs only after a Start call or StartEffect enables it.
        enabled = false;
    }

    void Start () {
	
	}

    void Update()
    {
        // Below 0.1 the remaining public-CD time is left as is and the normal countdown takes
        // over.
        if (mfCurFreeTime > 0.1f)
        {
            mfCurFreeTime -= Time.deltaTime;
            FreezeDisplay((int)FreezeTimeState.publiccd);
        }
        else
        {
            //倒计时
            CountDown();
        }
    }

    private void CountDown()
    {
        // The effect state has no timer and keeps redrawing until another call changes the state.
        if (miFreezeState != (int)FreezeTimeState.effect)
        {
            if (mfCurCD > 0)
            {
                mfCurCD -= Time.deltaTime;
                FreezeDisplay(miFreezeState);
            }
            else
            {
                End();
            }
        }
        else
        {
            FreezeDisplay(miFreezeState);
        }
    }

    public void End()
    {
        float time = GetSkillCD(gameObject);
        // E.g. SkillControl reports 3 seconds: mfCurCD is zeroed first so StartFn's guard accepts
        // a 3-second notenough countdown.
        if (time > 1f)
        {
            mfCurCD = 0;
            StartFn(time, (int)FreezeTimeState.notenough);
        }
        else
        {
            ClearUIEff();
        }
    }

    /// <summary>
    /// Returns every widget to idle and the collider to clickable, then disables Update.
    /// </summary>
    public void ClearUIEff()
    {
		enabled = false;
        mfCD = 0;
        mfCurCD = 0;
        miFreezeState = (int)FreezeTimeState.none;
        SetGoActive(msprEffect, false);
        SetGoActive(mlabTxt, false);
        SetGoActive(msprMask, false);
        SetGoEnabled(mboxcolider, true);
        if (OnComplete != null)
        {
           OnComplete(mstrSkillID);
        }
    }

    public float GetSkillCD(GameObject go)
    {
        if (go != null)
        {
            return SkillControl.GetSkillCD(mstrSkillID);
        }
        return 0;
    }

    public void BindSkill(VirtualKeyInfo vkInfo)
    {
        mvkInfo = vkInfo;
        Instance.Get<SkillManager>().RegistSkillModifyCallBack(SkillModifyCallBack);
    }

    public void UnBindSkill()
    {
        mvkInfo = null;
        Instance.Get<SkillManager>().UnRegistSkillModifyCallBack(SkillModifyCallBack);
    }

    //技能数据状态显示
    private void SkillModifyCallBack(params object[] args)
    {
        
    }

    public SkillData.SkillInfo GetSkillData()
    {
        return SkillData.GetSkillInfo(mstrSkillID);
    }

    /// <summary>
    /// Refuses a time shorter than what is left; e.g. 4 seconds left and a 2-second request returns
    /// false, while an equal time is accepted.
    /// </summary>
    public bool StartFn(float time, int state)
    {
        if (mfCurCD > time)
        {
            return false;
        }
        mfCurCD = time;
        mfCD = time;
        miFreezeState = state;
        enabled = true;
        return true;
    }
    
    public void StartFn2(float time, int state)
    {
        if (StartFn(time, state))
        {
            mfCurFreeTime = fFreezeTime;
        }
    }

    public void StartEffect()
    {
        miFreezeState = (int) FreezeTimeState.effect;
        enabled = true;
    }
    
    private void FreezeDisplay(int state)
    {
        switch (state)
        {
            case (int) FreezeTimeState.unfreeze:
                FreezeDisplay1();
                break;
            case (int) FreezeTimeState.notenough:
                FreezeDisplay2();
                break;
            case (int) FreezeTimeState.frozen:
                FreezeDisplay3();
                break;
            case (int) FreezeTimeState.cooling:
                FreezeDisplay4();
                break;
            case (int)FreezeTimeState.effect:
                FreezeDisplay5();
                break;
            case (int)FreezeTimeState.publiccd:
                FreezeDisplay6();
                break;
        }
    }
    
    private void FreezeDisplay1()
    {
        SetGoActive(msprEffect, false);
        SetGoActive(mlabTxt, false);
        SetGoActive(msprMask, true);
        SetGoEnabled(mboxcolider, false);
        SetMaskFillAmount(1);
    }

    private void FreezeDisplay2()
    {
        SetGoActive(msprEffect, false);
        SetGoActive(mlabTxt, true);
        SetGoActive(msprMask, true);
        SetGoEnabled(mboxcolider, false);
        SetLabCD(mfCurCD);
        // mfCD is the total set by StartFn; e.g. 1.5 of 3 seconds left gives a half-filled mask.
        SetMaskFillAmount(mfCurCD / mfCD);
    }

    private void FreezeDisplay3()
    {
        SetGoActive(msprEffect, true);
        SetGoActive(mlabTxt, false);
        SetGoActive(msprMask, false);
        SetGoEnabled(mboxcolider, true);
    }

    private void FreezeDisplay4()
    {
        SetGoActive(msprEffect, true);
        SetGoActive(mlabTxt, true);
        SetGoActive(msprMask, true);
        SetGoEnabled(mboxcolider, false);
        SetMaskFillAmount(1);
        SetLabCD(mfCurCD);
    }

    private void FreezeDisplay5()
    {
        SetGoActive(msprEffect, true);
        SetGoActive(mlabTxt, false);
        SetGoActive(msprMask, false);
        SetGoEnabled(mboxcolider, true);
    }

    private void FreezeDisplay6()
    {
        SetGoActive(msprEffect, true);
        SetGoActive(mlabTxt, false);
        SetGoActive(msprMask, true);
        SetGoEnabled(mboxcolider, false);
        SetMaskFillAmount(1);
    }
    
    private void InitComponent()
    {
        if (mTrans != null)
        {
            // Widgets are found by child name, and any missing one is left null and skipped by the
            // Set helpers.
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
            }
            mboxcolider = mTrans.GetComponent<BoxCollider>();
        }
    }

    private void SetGoActive(Component mono, bool active)
    {
        // The Set helpers write only when the value actually changes.
        if (mono != null && mono.gameObject != null && mono.gameObject.activeSelf != active)
        {
            mono.gameObject.SetActive(active);
        }
    }

    private void SetGoEnabled(Collider collider, bool enable)
    {
        if (collider != null && collider.enabled != enable)
        {
            collider.enabled = enable;
        }
    }

    private void SetMaskFillAmount(float value)
    {
        if (msprMask != null && msprMask.fillAmount != value)
        {
            msprMask.fillAmount = value;
        }
    }

    private void SetLabCD(float cd)
    {
        if (mlabTxt != null)
        {
            // Shows mfCurCD rounded up to whole seconds, e.g. 2.1 shows 3.
            mlabTxt.text = Mathf.Ceil(mfCurCD).ToString("#0");
        }
    }

    private void OnDestroy()
    {
        msprMask = null;
        mboxcolider = null;
        mlabTxt = null;
        msprEffect = null;
        mTrans = null;
    }
}
