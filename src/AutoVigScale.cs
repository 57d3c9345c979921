/*
 * Shows a full-screen black overlay that switches to a pulsing red one while the player's HP is
 * below 20% of MaxHP. BindStart subscribes SetInfo to the role's HP and MaxHP properties, and
 * UnBind removes both subscriptions.
 */
using UnityEngine;
using System;
using ZenvaLor.Interface;

public class AutoVigScale : MonoBehaviour
 {
    //策划需求，交叉阈值
    private const float mfCrossover = 0.2f;

    public UISprite msRed;
    public UISprite msBlack;

    void Start()
    {
        if(msRed == null || msBlack == null)
        {
            return;
        }

        Camera uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();

        // Sizes both sprites from the constrained resolution times the UI camera's orthographic
        // size, plus small fixed margins.
        msRed.width = msBlack.width = Convert.ToInt32(ResolutionConstrain.Instance.width * uiCamera.orthographicSize) + 4;
        msRed.height = msBlack.height = Convert.ToInt32(ResolutionConstrain.Instance.height * uiCamera.orthographicSize) + 2;

        msRed.gameObject.SetActive(false);
        msBlack.gameObject.SetActive(true);
    }

    public void BindStart()
    {
        BindPropManager.BindProp(ObjectManager.mRole, "MaxHP", SetInfo, false);
        BindPropManager.BindProp(ObjectManager.mRole, "HP", SetInfo, true);
    }
    public void UnBind()
    {
        BindPropManager.UnBindProp(ObjectManager.mRole, "MaxHP", SetInfo);
        BindPropManager.UnBindProp(ObjectManager.mRole, "HP", SetInfo);
    }
    private void SetInfo(IGameSceneObj sceneObj)
    {
        Int64 iHP = 0;
        Int64 iMaxHP = 0;

        sceneObj.QueryPropInt64("HP", ref iHP);
        sceneObj.QueryPropInt64("MaxHP", ref iMaxHP);
        // HP 150 of MaxHP 1000 gives 0.15, which is below the 0.2 crossover and turns red; 250
        // gives 0.25 and restores black.
        float fPerCent = iHP / (float)iMaxHP;

        if (fPerCent < mfCrossover)
        {
            PlayRed();
        }
        else
        {
            StopRed();
        }
    
    }

    private void PlayRed()
    {
        if (msRed == null || msBlack == null)
        {
            return;
        }

        msBlack.gameObject.SetActive(false);
        msRed.gameObject.SetActive(true);
        // Starts a new alpha tween on every call while HP stays low, ping-ponging the red
        // overlay's alpha between 0 and 1.
        CTweenAlpha tween =  TweenerManager.Instance.BeginAlpha(msRed.gameObject, 1.0f, 1.0f);
        tween.style = CTweener.Style.PingPong;
        tween.from = 0.0f;
        tween.to = 1.0f;
    }

    private void StopRed()
    {
        if (msRed == null || msBlack == null)
        {
            return;
        }

        msRed.gameObject.SetActive(false);
        msBlack.gameObject.SetActive(true);
    }
}
