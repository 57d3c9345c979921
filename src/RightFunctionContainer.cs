/*
 * Manages the right-side function strip: a slide toggle, a hangup button, a pack button with a red
 * dot, and a forge button. EventCallBack sets the strip's visibility from the scene mode, and it
 * runs on role-level and scene-state changes. Pack and forge visibility also depend on free pack
 * slots, the role's ChangeSkin property and the scene mode. The strip also opens or updates a
 * CountDownPanel for nation-war and revive countdown events. OnShow leads to OnRoleEnter, which
 * binds these handlers and schedules the pack bindings. OnSceneExit, also run by OnHide, unbinds
 * most of them.
 */
using UnityEngine;
using ZenvaLor.Interface;
using LitJson;

public class RightFunctionContainer : MainViewContainer
{
    GameObject FunctionObj;
    UISprite hangupIcon;
    UISprite packIcon;
    UISprite packIconPoint;
    UISprite forgeIcon;
    UISprite switchIcon;

    /// <summary>
    /// Slide state: it is flipped on each switch click and forced true by ForceOpenOrHide. It
    /// starts false, to match OnStart calling EffectMoveOut.
    /// </summary>
    bool bOpen = false;
    public RightFunctionContainer(GameObject go)
        : base(go, true, true, true)
    {
    }
    public override void OnDestroy()
    {
        CustomSystem.UnRegistCustomCallback(416, ServerRedPushCallBack);
        BindPropManager.UnBindProp(ObjectManager.mRole, "ChangeSkin", OnChangeSkinProp);
        FunctionObj = null;

        hangupIcon = null;
        packIcon = null;
        packIconPoint = null;
        switchIcon = null;

        forgeIcon = null;

        base.OnDestroy();
    }
    /// <summary>
    /// Adds 180 degrees to the switch icon's Y rotation on every call, so each slide flips the
    /// arrow relative to its current angle. It runs right after the tween starts, not when the
    /// tween finishes.
    /// </summary>
    private void OnSiderOnFinished()
    {
        if (switchIcon != null)
        {
            Vector3 rotation = switchIcon.gameObject.transform.localRotation.eulerAngles;
            rotation.y += 180;
            switchIcon.gameObject.transform.localRotation = Quaternion.Euler(rotation);
        }
    }
    /// <summary>
    /// Plays the icon root's TweenPosition backward. The method relies on that component being
    /// present on FunctionObj.
    /// </summary>
    public void EffectMoveOut()
    {
        if (FunctionObj != null)
        {
            TweenPosition tweenPos = FunctionObj.GetComponent<TweenPosition>();
            tweenPos.steeperCurves = true;
            tweenPos.method = UITweener.Method.EaseInOut;
            tweenPos.PlayReverse();
            OnSiderOnFinished();
        }
    }

    public void EffectMoveIn()
    {
        if (FunctionObj != null)
        {
            TweenPosition tweenPos = FunctionObj.GetComponent<TweenPosition>();
            tweenPos.steeperCurves = true;
            tweenPos.method = UITweener.Method.EaseInOut;
            tweenPos.PlayForward();
            OnSiderOnFinished();
        }
    }
    public override void OnStart()
    {
        base.OnStart();
        switchIcon = GetChild<UISprite>("SlideOut");
        hangupIcon = GetChild<UISprite>("view/icon/hangup_icon");
        packIcon = GetChild<UISprite>("view/icon/pack");
        packIconPoint = GetChild<UISprite>("view/icon/pack/point");
        forgeIcon = GetChild<UISprite>("view/icon/forge");
        // The forge button stays hidden until OnPackLeftNine finds the pack nearly full.
        forgeIcon.gameObject.SetActive(false);
        
        FunctionObj = GetChild("view/icon");

        // Starts slid out, consistent with bOpen being false.
        EffectMoveOut();
    }

    public override void OnShow(params object[] args)
    {
        base.OnShow(args);
        OnRoleEnter();
        // The handler for custom message 416 is registered on each show and removed only in
        // OnDestroy.
        CustomSystem.RegistCustomCallback(416, ServerRedPushCallBack);

    }

    public override void OnRoleEnter()
    {
        base.OnRoleEnter();

        BindCallBack();

        NWMessageHandle.NationWarReadyCountDownCallBack.AppendCalls(NationWarCountDownCallBack);
        NWMessageHandle.InterSceneTimeQuery.AppendCalls(NationWarCountDownCallBack);
        NWMessageHandle.WaitReLive.AppendCalls(ReLiveCountDownCallBack);

        // Pack bindings are delayed. OnSceneExit destroys this timer by the same name, so an early
        // exit cancels the pending InitPackData.
        TimerManager.AddDelayTimer("InitPackData", 3, InitPackData);
    }

    public void InitPackData()
    {
        BindPropManager.BindProp(ObjectManager.mRole, "ChangeSkin", OnChangeSkinProp, true);

        PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
        // Evaluates the forge button once right away instead of waiting for the first pack update.
        OnPackLeftNine();
    }

    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {
        // Reacts only to pack view 18 and only to remove, property and change updates; every other
        // update type is ignored.
        if (sPackViewID == 18)
        {
            switch (updataType)
            {
                case UpdataType.REMOVE:
                case UpdataType.PROPERTY:
                case UpdataType.CHANAGE:
                    OnPackLeftNine();
                    break;
            }
        }
    }
    private void SetRedPoint(bool isShow)
    {
        packIconPoint.gameObject.SetActive(isShow);
    }
    private void ServerRedPushCallBack(SysUtils.VarList args)
    {
        // Reads the type from index 2 and the flag from index 3. Only type 8 drives the pack red
        // dot, and any nonzero flag shows it.
        int type = args.GetInt(2);
        if (type == 8)
        {
            bool value = args.GetInt(3) == 0 ? false : true;
            SetRedPoint(value);
        }
    }

    /// <summary>
    /// With ten or fewer free slots in pack 18, the forge button is shown when the scene is not
    /// excluded, RongLian is unlocked and the role is not in skin-change state. With 11 free slots,
    /// or with no pack data, the button is hidden. In excluded modes the method returns and leaves
    /// the button as it is.
    /// </summary>
    public void OnPackLeftNine()
    {
        PackageItemData packData = PackageDataManager.Instance.GetPackageItemData(18);
        if (packData != null && packData.FreePackBoxCount <= 10)
        {
            SceneMode mode = NationData.GetSceneMode();
            if (mode == SceneMode.Athletics || mode == SceneMode.CrossFight || mode == SceneMode.CrossGuild || mode == SceneMode.CVCWar || mode == SceneMode.MapMath || mode == SceneMode.CSSWarScene)
                return;

            if (forgeIcon != null && !forgeIcon.gameObject.activeInHierarchy && FunctionUnLockDataManager.CheckOpenFunction(FunctionType.RongLian) && !ShapeChangeDataManager.IsChangeSkinState())
                forgeIcon.gameObject.SetActive(true);
        }
        else
        {
            if (forgeIcon != null && forgeIcon.gameObject.activeInHierarchy)
                forgeIcon.gameObject.SetActive(false);
        }
    }

    public override void OnSceneExit()
    {
        SceneMode mode = NationData.GetSceneMode();
        if (mode == SceneMode.Athletics
            ||mode==SceneMode.CrossFight
            || mode == SceneMode.CrossGuild
            || mode == SceneMode.ManorWar
            || mode == SceneMode.CVCWar
            || mode == SceneMode.MapMath
            || (mode == SceneMode.TeamWork && CrossServerMatchManager.bIsTeamCrossServer))
        {
            // In these modes the pack button is made visible again on exit.
            packIcon.gameObject.SetActive(true);
        }

        NWMessageHandle.NationWarReadyCountDownCallBack.RemoveCalls(NationWarCountDownCallBack);
        NWMessageHandle.InterSceneTimeQuery.RemoveCalls(NationWarCountDownCallBack);
        NWMessageHandle.WaitReLive.RemoveCalls(ReLiveCountDownCallBack);

        base.OnSceneExit();
        UnBindCallBack();

        // Handler removal and the timer cleanup below are skipped when there is no
        // PackageDataManager instance.
        if (PackageDataManager.Instance == null)
            return;
        PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
        TimerManager.DestroyTimer("InitPackData");
    }

    public override bool OnClick(GameObject go)
    {
        // The switch is checked first. Each comparison dereferences an icon set in OnStart, so
        // those children must exist.
        if (go == switchIcon.gameObject)
        {
            if (bOpen)
            {
                EffectMoveOut();
            }
            else
            {
                EffectMoveIn();
            }
            // The state is flipped after the tween starts, so an open strip slides out and a
            // closed one slides in.
            bOpen = !bOpen;
            return true;
        }
        else if (go == hangupIcon.gameObject)
        {
            if (HangUpManager.Hangup)
                HangUpManager.CloseHangup();
            else
                HangUpManager.SetHangUp();

            return true;
        }
        else if (go == packIcon.gameObject)
        {
            // Opens the character panel on its pack tab only if it is not already open.
            if (!GUIManager.HasView<CharacterPanel>())
            {
                GUIManager.ShowView<CharacterPanel>((int)CharacterPanel.CharacterTagType.Pack);
            }
            return true;
        }
        else if (go == forgeIcon.gameObject)
        {
            if (!GUIManager.HasView<EquipmenetMain>())
            {
                GUIManager.ShowView<EquipmenetMain>();
            }
            return true;
        }

        return false;
    }

    public override void OnHide()
    {
        base.OnHide();
        OnSceneExit();
    }

    /// <summary>
    /// Binds the role's Level property and nation-war state changes, then applies the current mode
    /// once through EventCallBack.
    /// </summary>
    void BindCallBack()
    {
        if (ObjectManager.mRole != null)
        {
            BindPropManager.BindProp(ObjectManager.mRole, "Level", RoleLevelChangeCallBack, false);
        }
        NWMessageHandle.NwStateChange.AppendCalls(SenceChangeCallBack);

        EventCallBack();
    }
    void UnBindCallBack()
    {
        if (ObjectManager.mRole != null)
        {
            BindPropManager.UnBindProp(ObjectManager.mRole, "Level", RoleLevelChangeCallBack);
        }
        NWMessageHandle.NwStateChange.RemoveCalls(SenceChangeCallBack);
    }
    void NationWarGroupChange(IGameSceneObj sceneObj)
    {
        EventCallBack();
    }

    void RoleLevelChangeCallBack(IGameSceneObj sceneObj)
    {
        EventCallBack();
    }

    void SenceChangeCallBack(params object[] args)
    {
        EventCallBack();
    }


    /// <summary>
    /// Hides the whole strip in combat-style modes. Daily fight counts as one only below VIP 5:
    /// VipLevel 4 hides the strip and 5 shows it. Entering nation-war fight also asks the server to
    /// join the war map.
    /// </summary>
    void EventCallBack()
    {
        if (ObjectManager.mRole == null) return;
        SceneMode mode = NationData.GetSceneMode();
        if (mode == SceneMode.SpeGuide
            || mode == SceneMode.NationWarFight
            || mode == SceneMode.GuideFight
            || mode == SceneMode.CrossFight
            || mode == SceneMode.ManorWar
            || mode == SceneMode.CrossGuild
            || mode == SceneMode.CVCWar
            || (mode == SceneMode.DailyFight && ObjectManager.mRole.VipLevel < 5)
            || mode == SceneMode.OneOnOne
            || mode == SceneMode.CrossResourceWar
             )
        {
            Active = false;

            if (mode == SceneMode.NationWarFight)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, (int)NationWarCustomPrtoType.ClientReqJoinWarMap);
            }
        }
        else
        {
            Active = true;

            // The hangup button appears only when GuaJi is unlocked and the mode is not GuildTeam.
            // HangUpCallBack then syncs its sprite and prompt panel with the current hangup state.
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.GuaJi) && mode != SceneMode.GuildTeam)
            {
                hangupIcon.gameObject.SetActive(true);
                HangUpCallBack(HangUpManager.Hangup);
            }
            else
            {
                hangupIcon.gameObject.SetActive(false);
            }
        }
        // Icon layout is recomputed whether the strip was hidden or shown.
        UpdateViewObject();
    }

    /// <summary>
    /// Lays the pack and forge buttons out leftward in 75-unit steps. With the hangup button
    /// active, pack sits at -75 and forge at -150; otherwise pack sits at 0 and forge at -75. Only
    /// the open state also sets the switch's Y angle to an absolute 180.
    /// </summary>
    private void UpdateViewObject()
    {
        if (bOpen)
        {
            if(hangupIcon.gameObject.activeSelf==true)
            {
                Vector3 pos = Vector3.zero;
                pos.x=-75f;
                packIcon.transform.localPosition = pos;

                pos.x=-150f;
                forgeIcon.transform.localPosition = pos;
            }
            else
            {
                packIcon.transform.localPosition = Vector3.zero;

                Vector3 pos = Vector3.zero;
                pos.x=-75f;
                forgeIcon.transform.localPosition = pos;
            }

            Vector3 newEuler = Vector3.zero;
            newEuler.y = 180;
            switchIcon.transform.localEulerAngles = newEuler;
        }
        else
        {
            if (hangupIcon.gameObject.activeSelf == true)
            {
                Vector3 pos = Vector3.zero;
                pos.x = -75f;
                packIcon.transform.localPosition = pos;

                pos.x = -150f;
                forgeIcon.transform.localPosition = pos;
            }
            else
            {
                packIcon.transform.localPosition = Vector3.zero;

                Vector3 pos = Vector3.zero;
                pos.x = -75f;
                forgeIcon.transform.localPosition = pos;
            }
        }
    }

    /// <summary>
    /// Passing false only deactivates the strip and leaves bOpen and the tween as they are. Passing
    /// true slides the strip in and marks it open.
    /// </summary>
    public void ForceOpenOrHide(bool result)
    {
        Active = result;

        if(result)
        {
            if (FunctionObj!=null)
            {
                EffectMoveIn();
            }
            bOpen = true;
            UpdateViewObject();
        }
    }

    /// <summary>
    /// The sprite name and HangUpPropmtPanel follow the hangup flag: true shows the panel if it is
    /// absent, and false destroys it if it is present.
    /// </summary>
    public void HangUpCallBack(bool result)
    {
        if (result)
        {
            if (hangupIcon != null)
            {
                hangupIcon.spriteName = "guajizhong1";
            }
            if (!GUIManager.HasView<HangUpPropmtPanel>())
            {
                GUIManager.ShowView<HangUpPropmtPanel>();
            }
        }
        else
        {
            if (GUIManager.HasView<HangUpPropmtPanel>())
            {
                GUIManager.DestroyView<HangUpPropmtPanel>();
            }
            if (hangupIcon != null)
                hangupIcon.spriteName = "guaji1";
        }
    }

    /// <summary>
    /// args[0] must be a boxed long end time. The remaining time is the end time minus
    /// GetUTCTime(), so an end of 1000 at a current 940 gives 60. It is shown only when positive,
    /// updating an open CountDownPanel or opening a new one. Before the clock is synced, a handler
    /// is queued on CorrectionTime instead.
    /// </summary>
    void NationWarCountDownCallBack(params object[] args)
    {
        if (args == null) return;
        long time = (long)args[0];
        if (GameDefine.SynTimer)
        {
            int v = (int)(time - GameDefine.GetUTCTime());
            if (v > 0)
            {
                if (GUIManager.HasView<CountDownPanel>())
                {
                    GUIManager.CallViewFunc<CountDownPanel>(OnCallCountDown, v);
                }
                else
                {
                    GUIManager.ShowView<CountDownPanel>(CountDownPanel.CountDownData.GetData(v));
                }
            }
        }
        else
        {
            GameDefine.CorrectionTime.AppendCalls(ServerSynTimerCallBack);
        }
    }

    /// <summary>
    /// Unlike the nation-war case, args[0] here is already the remaining time as a boxed int.
    /// </summary>
    void ReLiveCountDownCallBack(params object[] args)
    {
        if (args == null) return;
        int time = (int)args[0];
        if (time > 0)
        {
            if (GUIManager.HasView<CountDownPanel>())
            {
                GUIManager.CallViewFunc<CountDownPanel>(OnCallCountDown, time);
            }
            else
            {
                GUIManager.ShowView<CountDownPanel>(CountDownPanel.CountDownData.GetData(time));
            }
        }
    }

    /// <summary>
    /// Ignores calls unless exactly one argument is passed.
    /// </summary>
    void OnCallCountDown(IView view, params object[] args)
    {
        if (args == null || args.Length != 1) return;
        int time = (int)args[0];
        CountDownPanel count = view as CountDownPanel;
        if (count != null)
        {
            count.UpdateContent(CountDownPanel.CountDownData.GetData(time));
        }
    }
    /// <summary>
    /// Runs after time correction and re-sends both join-war-map requests instead of showing a
    /// countdown.
    /// </summary>
    void ServerSynTimerCallBack(params object[] args)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, (int)NationWarCustomPrtoType.ClientReqJoinWarMap);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_ROOM,(int)NVNCustomProtol.WarRoom_JoinInWarMap);
    }

    /// <summary>
    /// A nonzero ChangeSkin hides both pack and forge. On zero, both are restored by scene mode,
    /// and the forge is then re-checked against pack contents.
    /// </summary>
    void OnChangeSkinProp(IGameSceneObj sceneObj)
    {
        if (sceneObj != null)
        {
            int changeSkinStatu = 0;
            sceneObj.QueryPropInt("ChangeSkin", ref changeSkinStatu);
            if (changeSkinStatu != 0)
            {
                SetPackAndFrogeIconShow(false);
                return;
            }
            else
            {
                SetPackIconBySecene();
                // 切换状态需要刷新
                SetFrogeFalse();
                OnPackLeftNine();
            }
        }
    }

    void SetPackIconBySecene()
    {
        if (IsHidePackAndForgeIcon())
        {
            SetPackAndFrogeIconShow(false);
        }
        else
        {
            SetPackAndFrogeIconShow(true);
        }
    }
    // 必须OnPackLeftNine 刷新
    void SetFrogeFalse()
    {
        PackageItemData packData = PackageDataManager.Instance.GetPackageItemData(18);
        if (packData == null || packData.IsNotHasData())
        {
            forgeIcon.gameObject.SetActive(false);
        }
    }
   
    /// <summary>
    /// The pack and forge buttons always share one visibility here.
    /// </summary>
    void SetPackAndFrogeIconShow(bool show)
    {
        forgeIcon.gameObject.SetActive(show);
        packIcon.gameObject.SetActive(show);
    }

    bool IsHidePackAndForgeIcon()
    {
        SceneMode mode = NationData.GetSceneMode();
        // TeamWork counts only when the team match is cross-server.
        if (mode == SceneMode.Athletics
          || mode == SceneMode.CrossFight
          || mode == SceneMode.CrossGuild
          || mode == SceneMode.ManorWar
          || mode == SceneMode.CVCWar
          || mode == SceneMode.MapMath
          || mode == SceneMode.CSSWarScene
          || (mode == SceneMode.TeamWork && CrossServerMatchManager.bIsTeamCrossServer))
        {
            return true;
        }
        return false;
    }
}
