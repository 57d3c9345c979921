/*
 * Drives the pet secret-scene HUD: a quit button, a tiredness label, and two tinted sprites for
 * the boss and the PK warning. OnShow first registers callbacks on PetSecretSceneData's static
 * delegate objects and on the CrossSecretPropManager instance. It then sends two room requests and
 * binds the tiredness and PK-switch properties, so later updates come back through those
 * callbacks. Each callback unpacks its payload and either recolours a sprite, rewrites the label,
 * or toggles the PK icon on the main view's character container. OnDestroy removes the same
 * callbacks, unbinds the same properties and then drops the widget references.
 */
using System;
using SysUtils;
using UnityEngine;

/// <summary>
/// 宠物秘境场景ui
/// </summary>
public class PetSecretSceneUI : IView {
    static readonly string NAME = "PetSecretSceneUI";

    /// <summary>
    /// Minimum interval, in seconds, that OnClick passes to ButtonCoolTimerManager for the quit
    /// button.
    /// </summary>
    static readonly float btnClickInterval = 1f;

    UIButton quitBtn;

    UILabel tiredValue;
    UISprite bossComing;
    UISprite warning;

    public PetSecretSceneUI() : base(PetSecretSceneUI.NAME) {
        this.isGuideDefault = true;
        this.mbHideDestroy = false;
        this.isDefault = true;
    }

    /// <summary>
    /// The bossComing field is bound to the node named bossAppear, not bossComing. Every later use
    /// of tiredValue, bossComing and warning null-checks the field.
    /// </summary>
    public override void OnStart() {
        quitBtn = this.GetChild<UIButton>("offset/Container/quitBtn");
        tiredValue = this.GetChild<UILabel>("offset/Container/tiredValue");
        bossComing = this.GetChild<UISprite>("offset/Container/bossAppear");
        warning = this.GetChild<UISprite>("offset/Container/warning");
    }

    /// <summary>
    /// SetBossState compares the integer it reads against these members. Their order therefore
    /// fixes the numbers 0, 1 and 2 that select each sprite.
    /// </summary>
    public enum BossState : byte {
        NotRefresh = 0,
        AlreadyReresh,
        BeKilled
    }
    /// <summary>
    /// Open is 0 and Close is 1. Any other value leaves both the warning sprite and the PK icon
    /// unchanged.
    /// </summary>
    public enum PKSwitchState : byte {
        Open = 0,
        Close
    }

    /// <summary>
    /// The callbacks are appended before the requests and bindings, so a reply or bound update
    /// arriving afterwards reaches these handlers. Each AppendCalls here has a matching RemoveCalls
    /// in OnDestroy.
    /// </summary>
    public override void OnShow() {
        base.OnShow();
        PetSecretSceneData.delegatePropObj.AppendCalls(WaringAndPKBtnCallBack);
        PetSecretSceneData.delegateBossInfoObj.AppendCalls(SetBossState);
        //-->请求boss状态
        GameCommand.SendCustom((uint)CustomHeader.CLIENT_CUSTOMMSG_CROSS_SECRET_SCENE_ROOM, 1
            );
        //-->请求玩家属性
        GameCommand.SendCustom((uint)CustomHeader.CLIENT_CUSTOMMSG_CROSS_SECRET_SCENE_ROOM, 3);
        // Both managers come from Instance.Get and may be null. When one is absent, its callback
        // and binding are skipped here, and again in OnDestroy.
        CrossSecretPropManager propManager = Instance.Get<CrossSecretPropManager>();
        if (propManager != null) {
            propManager.delegateObj.AppendCalls(TiredValueCallBack);
            propManager.BindTiredValueProp();
        }
        PetSecretSceneData sceneData = Instance.Get<PetSecretSceneData>();
        if (sceneData != null) {
            sceneData.BindPKSwitch();//--> 绑定pk开关属性
        }
    }

    /// <summary>
    /// Reads the state from index 3 of the VarList in args[0]. A value of 1 shows sprite boss4 in
    /// white, 0 shows boss3 tinted gray, and 2 shows boss2 in white. Any other value leaves the
    /// sprite as it was.
    /// </summary>
    void SetBossState(params object[] args) {
        if (args == null || bossComing == null) {
            return;
        }
        int start = 3;
        VarList list = args[0] as VarList;
        if (list == null) {
            return;
        }
        int state = list.GetInt(start++);
        switch (state) {
            case (int)BossState.NotRefresh: {
                    bossComing.spriteName = "boss3";
                    bossComing.color = Color.gray;
                    break;
                }
            case (int)BossState.AlreadyReresh: {
                    bossComing.spriteName = "boss4";
                    bossComing.color = Color.white;
                    break;
                }
            case (int)BossState.BeKilled: {
                    bossComing.spriteName = "boss2";
                    bossComing.color = Color.white;
                    break;
                }
               
            default:
                break;

        }
    }

    /// <summary>
    /// Reads one int from index 3 of the VarList in args[0]. A value of 0 tints the boss sprite
    /// gray and any other value tints it white; the sprite name is not changed.
    /// </summary>
    void SetBossComingState(params object[] args) {
        if (args == null) {
            return;
        }
        int start = 3;
        VarList list = args[0] as VarList;
        if (list == null) {
            return;
        }
        if (list.GetInt(start++).Equals(0)) {
            ShowBossComingSpr(false);
        } else {
            ShowBossComingSpr(true);
        }
    }
    /// <summary>
    /// 根据pk开关状态显示警告和pk按钮
    /// </summary>
    /// <param name="args"></param>
    void WaringAndPKBtnCallBack(params object[] args) {
        // The payload is cast with as, so a payload of any other type is ignored. The PK icon on
        // the main view follows the same switch value as the warning tint.
        CrossSecretPropManager.CrossSecretData crossSecretData = args[0] as CrossSecretPropManager.CrossSecretData;
        if (crossSecretData != null) {
            if (crossSecretData.pkSwitchState.Equals((int)PKSwitchState.Open)) {
                ShowWarningSpr(true);
            } else if (crossSecretData.pkSwitchState.Equals((int)PKSwitchState.Close)) {
                ShowWarningSpr(false);
            }
            SetPKBtnState(crossSecretData.pkSwitchState);
        }
       
    }

    /// <summary>
    /// Passes the tiredness value from the property manager's payload on to the label. Payloads of
    /// any other type are ignored.
    /// </summary>
    void TiredValueCallBack(params object[] args) {
        CrossSecretPropManager.CrossSecretData crossSecretData = args[0] as CrossSecretPropManager.CrossSecretData;
        if (crossSecretData != null) {
            ShowTiredValue(crossSecretData.tiredValue);
        }
    }

    /// <summary>
    /// 设置pk按钮显示状态
    /// </summary>
    void SetPKBtnState(int val) {
        // Walks from the running main view panel to its CharacterUnit container, then to a
        // CharacterContainer. If any step is missing, the PK icon is left alone.
        PlayerMainViewPanel player = GUIManager.GetViewRuning<PlayerMainViewPanel>("PlayerMainViewPanel");
        if (player != null) {
            MainViewContainer container = player.GetViewContainer("CharacterUnit");
            if (container != null) {
                CharacterContainer chaContainer = container as CharacterContainer;
                if (chaContainer != null) {
                    if (val.Equals((int)PKSwitchState.Open)) {
                        chaContainer.msprPk.gameObject.SetActive(true);
                    } else if (val.Equals((int)PKSwitchState.Close)) {
                        chaContainer.msprPk.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Callback of the quit message box. It ignores the prompt data and sends the leave-room
    /// request to the cross secret-scene room.
    /// </summary>
    void ConfirmQuitScene(PromptType data) {
        GameCommand.SendCustom((uint)CustomHeader.CLIENT_CUSTOMMSG_CROSS_SECRET_SCENE_ROOM, 
            (int)PetSecretMsgDefine.InnerRoomC2S.C2R_CSSWAR_LEAVE_ROOM);
    }

    /// <summary>
    /// If the cooldown manager returns false for this button and interval, the click is dropped.
    /// Otherwise a cancel-style message box opens with ConfirmQuitScene as its callback.
    /// </summary>
    public override void OnClick(GameObject sender, object param) {
        if (sender.Equals(quitBtn.gameObject)) {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(quitBtn, btnClickInterval)) {
                return;
            }
            SystemPrompt.ShowMsgBox(string.Empty, TextManager.GetUIString("UISecretPet028"),
              PromptType.Style.CANCEL, ConfirmQuitScene);
        }
    }

    /// <summary>
    /// Shows the value through the UISecretPet018 text template rather than as a bare number.
    /// </summary>
    void ShowTiredValue(int val) {
        if (tiredValue != null) {
            tiredValue.text = TextManager.GetString("UISecretPet018", val);
        }
    }

    /// <summary>
    /// Shown and hidden differ only by tint: white for shown, gray for hidden. The sprite stays
    /// active in both cases.
    /// </summary>
    void ShowBossComingSpr(bool isShow) {
        if (bossComing != null) {
            if (isShow) {
                bossComing.color = Color.white;
            } else {
                bossComing.color = Color.gray;
            }
        }
    }

    void ShowWarningSpr(bool isShow) {
        if (warning != null) {
            if (isShow) {
                warning.color = Color.white;
            } else {
                warning.color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Undoes each registration and binding made in OnShow, using the same null checks. This
    /// happens before the widget references are cleared and the base view is destroyed.
    /// </summary>
    public override void OnDestroy() {
        PetSecretSceneData.delegatePropObj.RemoveCalls(WaringAndPKBtnCallBack);
        PetSecretSceneData.delegateBossInfoObj.RemoveCalls(SetBossState);
        CrossSecretPropManager propManager = Instance.Get<CrossSecretPropManager>();
        if (propManager != null) {
            propManager.delegateObj.RemoveCalls(TiredValueCallBack);
            propManager.UnBindTiredValueProp();
        }
        PetSecretSceneData sceneData = Instance.Get<PetSecretSceneData>();
        if (sceneData != null) {
            sceneData.UnBindPKSwitch();//--> 解绑pk开关属性
        }
        
        quitBtn = null;
        tiredValue = null;
        bossComing = null;
        warning = null;
        base.OnDestroy();
    }
}
