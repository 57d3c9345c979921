/*
 * Runs a timed scene: the NPC in pigImmortalNpcObj shows again, takes the wine jar in its left
 * hand and plays its drink action, then the jar moves off, breaks and is removed. A second pig
 * model plays its run-away action and is removed 5 s later. Each step does its work and schedules
 * the next through TimerManager under a fixed name: PigActionTotalEntry, PlayFogEffect after 0.01
 * s, AttachPigLeftHand after 1.9 s, PlayPigImmortalDrink, ChangeWineJarPosition after 3.8 s,
 * TriggerWineJarCrack after 0.15 s, and TriggerWineJarDisppear after 2 s. CreateWineJarFBX must
 * supply the jar model before the chain starts, and DestroyTimerManager cancels pending steps by
 * name. Each step method logs its own exceptions, so an exception ends the chain at that step.
 */
using System;
using System.Collections;
using UnityEngine;

public class PigWineJarManager
{
	// singleton
    private static PigWineJarManager uniqueInstance = null;
    /// <summary>
    /// Used only as the monitor for the lock in GetInstance.
    /// </summary>
    private static readonly UnityEngine.Object locker = new UnityEngine.Object();

    /// <summary>
    /// The outer null test skips locking once the instance exists. The inner test stops two threads
    /// that both passed the outer test from each creating an instance.
    /// </summary>
    public static PigWineJarManager GetInstance()
    {
	    if(uniqueInstance == null)
	    {
            lock (locker)
            {
                if (uniqueInstance == null)
                {
                    uniqueInstance = new PigWineJarManager();
                }
            }
	    }
	    return uniqueInstance;
    }

    /// <summary>
    /// Private, so GetInstance is the only way to obtain the object.
    /// </summary>
    private PigWineJarManager()
    {
    }

    /// <summary>
    /// Other code must set this before the appear chain runs. PlayPigImmortalAppearAction reads its
    /// FBX directly, so a null here sends that step to its catch block.
    /// </summary>
    public CNpcObject pigImmortalNpcObj = null;

    /// <summary>
    /// 猪藏起来之前的fbx
    /// </summary>
    public GameObject mPigFbx = null;

    // 酒壶的fbx
    public GameObject mWineFbx = null;

    /// <summary>
    /// Set true only by SetPigNpcHide; no code in this class sets it back to false.
    /// </summary>
    public bool isPigImmortalAppear = false;

    /// <summary>
    /// Cleared at the start of PlayPigImmortalAppearAction; no code in this class sets it.
    /// </summary>
    public bool isReceiveMsg = false;

    public bool isFbxDone = false;

    /// <summary>
    /// Calls go through GetInstance rather than this; they reach the same object, because the
    /// constructor is private and GetInstance creates only one.
    /// </summary>
    public void PigActionTotalEntry()
    {
        try
        {
            // 设置猪仙隐藏了的才设置为显示出来
            PigWineJarManager.GetInstance().SetPigImmortalActive();

            // 猪仙播放出现的动作
            PigWineJarManager.GetInstance().PlayPigImmortalAppearAction();
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("PigActionTotalEntry:  " + e.ToString());
        }
    }

    /// <summary>
    /// Shows the model and its head label again; SetPigNpcHide also schedules this method 0.2 s
    /// after hiding.
    /// </summary>
    public void SetPigImmortalActive()
    {
        try
        {
            if (this.pigImmortalNpcObj != null && pigImmortalNpcObj.FBX != null)
            {
                GameObjectUtils.SetActive(pigImmortalNpcObj.FBX, true);
                pigImmortalNpcObj.mPlayerHead.ShowText(pigImmortalNpcObj.mstrIdent);
            }
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("SetPigImmortalActive:  " + e.ToString());
        }
    }

    /// <summary>
    /// Hides the model and label and marks the NPC as appeared, then reactivates it through the
    /// OnSetPigImmortalActive timer 0.2 s later.
    /// </summary>
    public void SetPigNpcHide()
    {
        try
        {
            if (this.pigImmortalNpcObj != null && pigImmortalNpcObj.FBX != null)
            {
                isPigImmortalAppear = true;
                GameObjectUtils.SetActive(pigImmortalNpcObj.FBX, false);
                pigImmortalNpcObj.mPlayerHead.HidePlayer(pigImmortalNpcObj.mstrIdent);

                TimerManager.AddTimer("OnSetPigImmortalActive", 0.2f, SetPigImmortalActive);
            }
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("SetPigNpcHide:  " + e.ToString());
        }
    }

    public void PlayPigImmortalAppearAction()
    {
        try
        {
            isReceiveMsg = false;
            // The chain continues only when both the NPC model and the jar model are active in the
            // scene. Otherwise no action plays and no later step is scheduled, but isReceiveMsg
            // has already been cleared.
            if (this.pigImmortalNpcObj.FBX != null && this.pigImmortalNpcObj.FBX.activeInHierarchy && this.mWineFbx != null && this.mWineFbx.activeInHierarchy)
            {
                // 设置酒坛出现的动作
                AnimationProxy ptrAnimElement = pigImmortalNpcObj.FBX.GetComponent<AnimationProxy>();
                if (ptrAnimElement != null)
                {
                    Instance.Get<ActionControl>().DoAction(ptrAnimElement, ActionName.APPEAR);
                }

                // 播放猪仙雾气音效
                SoundControl.PlayUIAudio(142);
                // 延时0.01秒播放动作
                TimerManager.AddTimer("OnPlaySeriesAction", 0.01f, PlayFogEffect);
            }
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("PlayPigImmortalAppearAction:  " + e.ToString());
        }
    }

    public void PlayFogEffect()
    {
        try
        {
            // Plays the fog effect on the NPC, then schedules the jar attach 1.9 s later.
            Instance.Get<EffectControl>().PlayEffect("EMN020120_6", pigImmortalNpcObj, null, UnityEngine.Vector3.zero);

            // 设置猪仙手挂载酒坛
            TimerManager.AddTimer("OnAttachPigLeftHand", 1.9f, AttachPigLeftHand);
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("PlayFogEffect:  " + e.ToString());
        }
    }

    public void AttachPigLeftHand()
    {
        try
        {
            // Needs the jar model taken by CreateWineJarFBX; without it nothing is attached and
            // the drink step is never scheduled.
            if (this.pigImmortalNpcObj != null && this.pigImmortalNpcObj.FBX != null && this.mWineFbx != null)
            {
                AssemblerControl.AttachmentPointObj(Slot.LeftHand, this.pigImmortalNpcObj.FBX, this.mWineFbx);

                // Offsets are local to the left-hand slot: x -1, y 0.57, z -0.1, with rotation
                // (-90, -83.4, 0) and a uniform scale of 2.
                Vector3 localPos = Vector3.zero;
                localPos.x = -1;
                localPos.y = 0.57f;
                localPos.z = -0.1f;
                this.mWineFbx.transform.localPosition = localPos;

                // 设置酒坛的初始角度和初始大小
                this.mWineFbx.transform.localRotation = Quaternion.Euler(-90, -83.4f, 0);
                this.mWineFbx.transform.localScale = new Vector3(2, 2, 2);

                // 猪仙播放喝酒动画
                TimerManager.AddTimer("OnPlayPigImmortalDrink", 0.1f, PlayPigImmortalDrink);

                PlayPigImmortalDrink();
            }
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("AttachPigLeftHand:  " + e.ToString());
        }
    }

    public void PlayPigImmortalDrink()
    {
        try
        {
            // 设置猪仙出现的动作
            if (this.pigImmortalNpcObj != null && this.pigImmortalNpcObj.FBX != null)
            {
                AnimationProxy ptrAnimElement = this.pigImmortalNpcObj.FBX.GetComponent<AnimationProxy>();
                if (ptrAnimElement != null)
                {
                    Instance.Get<ActionControl>().DoAction(ptrAnimElement, ActionName.APPEAR1);
                }

                // 3.8 s after the drink action starts, the jar is taken out of the hand and moved.
                TimerManager.AddTimer("OnChangeWineJarPosition", 3.8f, ChangeWineJarPosition);
            }
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("PlayPigImmortalDrink:  " + e.ToString());
        }
    }

    public void CreatePigFBX(CGameObject cGameObj)
    {
        try
        {
            // Takes the model away from its owner. The owner's FBX reference is cleared, and the
            // model is unparented and placed at the owner's visual position, so destroying the
            // owner's hierarchy leaves it alone. TriggerPigImmortalDisppear destroys it later.
            if (cGameObj == null || cGameObj.FBX == null || cGameObj.mVisualTrans == null)
            {
                return;
            }
            this.mPigFbx = cGameObj.FBX;
            cGameObj.FBX = null;
            this.mPigFbx.transform.parent = null;
            this.mPigFbx.transform.position = cGameObj.mVisualTrans.position;

            PigWineJarManager.GetInstance().PlayPigImmortalRunAway(cGameObj, this.mPigFbx);
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("CreatePigFBX:  " + e.ToString());
        }
    }

    public void PlayPigImmortalRunAway(CGameObject pigCGameObj, GameObject pigFbxObj)
    {
        try
        {
            // The head label is hidden even when the model is null, but the run-away action and
            // the 5 s removal timer need the model.
            if (pigCGameObj != null)
            {
                pigCGameObj.mPlayerHead.HidePlayer(pigCGameObj.mstrIdent);
            }

            if (pigFbxObj != null)
            {
                // 设置猪仙跑开的动作
                AnimationProxy ptrAnimElement = pigFbxObj.GetComponent<AnimationProxy>();
                if (ptrAnimElement != null)
                {
                    Instance.Get<ActionControl>().DoAction(ptrAnimElement, ActionName.DISAPPEAR);
                }

                // 触发猪仙消失
                TimerManager.AddTimer("OnTriggerPigImmortalDisppear", 5f, TriggerPigImmortalDisppear);
            }
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("PlayPigImmortalRunAway:  " + e.ToString());
        }
    }

    public void TriggerPigImmortalDisppear()
    {
        try
        {
            // Clears mPigFbx after destroying it, so a second call finds null and does nothing.
            if (this.mPigFbx != null)
            {
                GameObjectUtils.SetActive(this.mPigFbx, false);
                CacheObjects.DestoryObject(this.mPigFbx);
                this.mPigFbx = null;
            }
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("TriggerWineJarDisppear:  " + e.ToString());
        }
    }

    public void CreateWineJarFBX(CGameObject cGameObj)
    {
        try
        {
            if (cGameObj == null || cGameObj.FBX == null || cGameObj.mVisualTrans == null)
            {
                return;
            }
            // Same hand-over as CreatePigFBX, but it starts no action; the jar stays where placed
            // until AttachPigLeftHand moves it into the hand.
            this.mWineFbx = cGameObj.FBX;
            cGameObj.FBX = null;
            this.mWineFbx.transform.parent = null;
            this.mWineFbx.transform.position = cGameObj.mVisualTrans.transform.position;
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("CreateWineJarFBX:  " + e.ToString());
        }
    }

    public void ChangeWineJarPosition()
    {
        try
        {
            if (this.pigImmortalNpcObj != null && this.pigImmortalNpcObj.FBX != null && this.mWineFbx != null)
            {
                // Detaches the jar from the hand slot first, then reactivates it, scales it to 7
                // and tweens it linearly to local position (-12.3, 121.9, 34.4).
                AssemblerControl.RemoveAttackPointChild(this.pigImmortalNpcObj.FBX);
                GameObjectUtils.SetActive(this.mWineFbx, true);
                Vector3 localScale = Vector3.zero;
                localScale.x = 7f;
                localScale.y = 7f;
                localScale.z = 7f;
                this.mWineFbx.transform.localScale = localScale;
                Vector3 targePos = Vector3.zero;
                targePos.x = -12.3f;
                targePos.y = 121.9f;
                targePos.z = 34.4f;
                Hashtable hash = new Hashtable();
                hash.Add("islocal", true);
                hash.Add("easeType", iTween.EaseType.linear);
                hash.Add("speed", 50f);
                hash.Add("time", 1.5f);
                hash.Add("position", targePos);
                iTween.MoveTo(this.mWineFbx, hash);

                // The crack is scheduled 0.15 s after the move starts, not after the move ends.
                TimerManager.AddTimer("OnTriggerWineJarCrack", 0.15f, TriggerWineJarCrack);
            }
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("ChangeWineJarPosition:  " + e.ToString());
        }
    }

    public void TriggerWineJarCrack()
    {
        try
        {
            if (this.mWineFbx != null)
            {
                // 设置酒壶破碎的动作
                AnimationProxy ptrAnimElement = this.mWineFbx.GetComponent<AnimationProxy>();
                if (ptrAnimElement != null)
                {
                    // Plays the AC_DIE action on the jar model as its breaking animation, then
                    // removes the jar 2 s later.
                    Instance.Get<ActionControl>().DoAction(ptrAnimElement, ActionName.AC_DIE);
                }

                TimerManager.AddTimer("OnWineJarDisppear", 2f, TriggerWineJarDisppear);
            }
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("TriggerWineJarCrack:  " + e.ToString());
        }
    }

    public void TriggerWineJarDisppear()
    {
        try
        {
            // Clears mWineFbx after destroying it, so a second call finds null and does nothing.
            if (this.mWineFbx != null)
            {
                GameObjectUtils.SetActive(this.mWineFbx, false);
                CacheObjects.DestoryObject(this.mWineFbx);
                this.mWineFbx = null;
            }
        }
        catch (System.Exception e)
        {
            LogSystem.LogError("TriggerWineJarDisppear:  " + e.ToString());
        }
    }

    /// <summary>
    /// The names here must match those passed to AddTimer; a step added under a different name
    /// would not be cancelled by this call.
    /// </summary>
    public void DestroyTimerManager()
    {
        TimerManager.DestroyTimer("OnSetPigImmortalActive");
        TimerManager.DestroyTimer("OnPlaySeriesAction");
        TimerManager.DestroyTimer("OnAttachPigLeftHand");
        TimerManager.DestroyTimer("OnPlayPigImmortalDrink");
        TimerManager.DestroyTimer("OnChangeWineJarPosition");
        TimerManager.DestroyTimer("OnTriggerPigImmortalDisppear");
        TimerManager.DestroyTimer("OnTriggerWineJarCrack");
        TimerManager.DestroyTimer("OnWineJarDisppear");
        TimerManager.DestroyTimer("OnSetPigImmortalProp");
    }
}
