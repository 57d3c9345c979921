/*
 * A map panel showing secret-area entry points as check buttons on a nation map texture,
 * switchable between the normal (ALONE) and elite (ALONE_ELITE) types. Choosing a type sends a
 * scene query, and the server's reply, delivered through custom callback 418, drives every
 * button's locked or unlocked look. The reply is reduced to the highest-level secret item
 * currently active, and that item is compared with each button's configured level range. Clicking
 * the map finds the button polygon under the touch and opens SecretScreenEnterPanel with that
 * button's level range and the current type. One button (mbtn101) differs throughout: it uses
 * Disabled or Pressed states, parent-level labels and a timer-driven rotation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class SecretMapPanel : IView
{
    #region 资源定义    
    public const string Name = "SecretMapPanel";
    #endregion

    #region 变量
    private UIButton mCloseButton;
    private UITexture mMapTexture;
    private CheckButton mbtn15;
    private CheckButton mbtn30;
    private CheckButton mbtn40;
    private CheckButton mbtn50;
    private CheckButton mbtn65;
    private CheckButton mbtn80;
    private CheckButton mbtn101;
    private CheckButton mbtn110;
    /// <summary>
    /// Button last highlighted by OnPress, restored on the next even-numbered press.
    /// </summary>
    private CheckButton mselected;
    private UIButton mGeneralBtn;
    private UIButton mEliteBtn;
    /// <summary>
    /// Press counter; OnPress ignores its param and uses the parity of this count to tell the first
    /// press of a pair from the second.
    /// </summary>
    private int state;
    /// <summary>
    /// Highest-minLevel item found by the last query reply, or null when none of the reply's scenes
    /// has data.
    /// </summary>
    private SecretItemVo mMaxSecretItemVo;
    private int shenHaiRotSpeed;
    /// <summary>
    /// Accumulated Z angle in degrees, grown by shenHaiRotSpeed on each timer tick.
    /// </summary>
    private int shenHaiRotate;
    private SecretManager.SecretType mCurSecretType;
    #endregion

    public SecretMapPanel()
        : base(Name)
    {
        bBlur = true;
        isPop = true;
        isHideMainView = true;
        bEarlyZ = true;
        // The mask covers a 1020 by 560 area with z left at 0.
        Vector3 size = Vector3.zero;
        size.x = 1020f;
        size.y = 560f;
        maskSize = size;
    }

    public override void OnStart()
    {
        mCloseButton = GetChild<UIButton>("UIFrame/CloseButton");
        mMapTexture = GetChild<UITexture>("MapTexture");
        mGeneralBtn = GetChild<UIButton>("UIFrame/GeneralBtn");
        mEliteBtn = GetChild<UIButton>("UIFrame/EliteBtn");
        // Every map button starts Normal until a query reply sets its real state.
        mbtn65 = GetChild<CheckButton>("MapTexture/btn65");
        mbtn65.SetButtonState(UIButtonColor.State.Normal);
        mbtn40 = GetChild<CheckButton>("MapTexture/btn40");
        mbtn40.SetButtonState(UIButtonColor.State.Normal);
        mbtn30 = GetChild<CheckButton>("MapTexture/btn30");
        mbtn30.SetButtonState(UIButtonColor.State.Normal);
        mbtn15 = GetChild<CheckButton>("MapTexture/btn15");
        mbtn15.SetButtonState(UIButtonColor.State.Normal);
        mbtn50 = GetChild<CheckButton>("MapTexture/btn50");
        mbtn50.SetButtonState(UIButtonColor.State.Normal);
        mbtn80 = GetChild<CheckButton>("MapTexture/btn80");
        mbtn80.SetButtonState(UIButtonColor.State.Normal);
        mbtn101 = GetChild<CheckButton>("MapTexture/btn101");
        mbtn101.SetButtonState(UIButtonColor.State.Normal);
        mbtn110 = GetChild<CheckButton>("MapTexture/btn110");
        mbtn110.SetButtonState(UIButtonColor.State.Normal);
    }

    public override void OnShow()
    {
        base.OnShow();
        UtilTools.SetMainTexture(mMapTexture, UtilTools.StringBuilder(ResourceDefine.MapTexPath, "Nationmap/nation_map"));
        // The callback is registered before OnTabSecretType sends the query, so the reply always
        // has a handler.
        CustomSystem.RegistCustomCallback(418, OnReciveSecret);
        OnTabSecretType(SecretManager.SecretType.ALONE);
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        UtilTools.SetMainTexture(mMapTexture, UtilTools.StringBuilder(ResourceDefine.MapTexPath, "Nationmap/nation_map"));
        CustomSystem.RegistCustomCallback(418, OnReciveSecret);
        // arge is unboxed to int before the cast, so it must hold a boxed integer or SecretType
        // value; null throws here.
        OnTabSecretType((SecretManager.SecretType)(int)arge);
    }
    #region 是否开启活动
    protected void OnReciveSecret(SysUtils.VarList args)
    {
        // Slot 2 holds the message code, and index is passed on as 3 to the parser.
        int index = 2;
        SecretEnterPanel.SecretSecondMsg code = (SecretEnterPanel.SecretSecondMsg)args.GetInt(index++);
        if (code == SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_QUERY)
        {
            OnResolveQueryServer(args, index);
        }
    }
    protected void OnResolveQueryServer(SysUtils.VarList args, int index)
    {
        // Slots 3 and 4 are skipped, the scene key is read from slot 5, and slot 6 is stepped over
        // unused.
        index++;
        index++;
        //根据key得到场景
        string strScenekey = args.GetString(index++);
        index++;
        Dictionary<int, int> dic = UtilTools.FormatSceneKey(strScenekey);
        mMaxSecretItemVo = ResloveActive(dic);

        // SetState reads the role's level, so buttons are only refreshed when a role exists. min
        // and max are reused across buttons; a button whose range cannot be read keeps its
        // previous look.
        if (ObjectManager.mRole != null)
        {
            int min = 0;
            int max = 0;
            if (GetMaxMin(ref min, ref max, mbtn15.gameObject))
            {
                SetState(mbtn15, min, max, mMaxSecretItemVo);
            }


            if (GetMaxMin(ref min, ref max, mbtn30.gameObject))
            {
                SetState(mbtn30, min, max, mMaxSecretItemVo);
            }
            if (GetMaxMin(ref min, ref max, mbtn40.gameObject))
            {
                SetState(mbtn40, min, max, mMaxSecretItemVo);
            }

            if (GetMaxMin(ref min, ref max, mbtn50.gameObject))
            {
                SetState(mbtn50, min, max, mMaxSecretItemVo);
            }

            if (GetMaxMin(ref min, ref max, mbtn65.gameObject))
            {
                SetState(mbtn65, min, max, mMaxSecretItemVo);
            }

            if (GetMaxMin(ref min, ref max, mbtn80.gameObject))
            {
                SetState(mbtn80, min, max, mMaxSecretItemVo);
            }

            if (GetMaxMin(ref min, ref max, mbtn101.gameObject))
            {
                SetState(mbtn101, min, max, mMaxSecretItemVo);
            }
            if (GetMaxMin(ref min, ref max, mbtn110.gameObject))
            {
                SetState(mbtn110, min, max, mMaxSecretItemVo);
            }


        }
    }

    /// <summary>
    /// Returns the localized area name for a button under the current type. Any other type, or a
    /// button not listed, yields an empty string.
    /// </summary>
    private string GetLabelName(CheckButton button)
    {
        if(mCurSecretType == SecretManager.SecretType.ALONE)
        {
            if (button == mbtn110)
            {
                return TextManager.GetString("uiLinShuangGuCheng_Name_Normal");
            }

            if (button == mbtn101)
            {
                return TextManager.GetString("uiShenHaiYiGong_Name_Normal");
            }

            if (button == mbtn80)
            {
                return TextManager.GetString("UI311024");
            }

            if (button == mbtn65)
            {
                return TextManager.GetString("UI310214");
            }

            if (button == mbtn50)
            {
                return TextManager.GetString("UI310213");
            }

            if (button == mbtn40)
            {
                return TextManager.GetString("UI310212");
            }

            if (button == mbtn30)
            {
                return TextManager.GetString("UI310211");
            }

            if (button == mbtn15)
            {
                return TextManager.GetString("UI310210");
            }
        }
        else if(mCurSecretType == SecretManager.SecretType.ALONE_ELITE)
        {
            if (button == mbtn110)
            {
                return TextManager.GetString("uiLinShuangGuCheng_jingYing");
            }

            if (button == mbtn101)
            {
                return TextManager.GetString("uiShenHaiYiGong_Name_jingYing");
            }

            if (button == mbtn80)
            {
                return TextManager.GetString("UI311026");
            }

            if (button == mbtn65)
            {
                return TextManager.GetString("UI310243");
            }

            if (button == mbtn50)
            {
                return TextManager.GetString("UI310242");
            }

            if (button == mbtn40)
            {
                return TextManager.GetString("UI310241");
            }

            if (button == mbtn30)
            {
                return TextManager.GetString("UI310240");
            }

            if (button == mbtn15)
            {
                return TextManager.GetString("UI310239");
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Picks the active item with the largest minLevel among the reply's scene ids. Ids with no
    /// data are skipped, a tie keeps the first seen, and a null dictionary or no match gives null.
    /// For example, items with minLevel 30, 50 and 40 yield the 50 one.
    /// </summary>
    protected SecretItemVo ResloveActive(Dictionary<int, int> dic)
    {
        if (dic == null)
        {
            return null;
        }

        SecretItemVo tempMax = null;
        SecretItemVo data = null;
        foreach (int sceneId in dic.Keys)
        {
            data = SecretManager.GetDataBySceneId(sceneId);
            if (data == null)
                continue;
            if (tempMax == null)
            {
                tempMax = data;
            }
            else if (tempMax.minLevel < data.minLevel)
            {
                tempMax = data;
            }
        }
        return tempMax;
    }
    #endregion
    /// <summary>
    /// Sets one button to one of three looks from its configured range and the active item, and
    /// colours its title and level labels to match.
    /// </summary>
    private void SetState(CheckButton button, int min, int max,
        SecretItemVo maxData)
    {
        if (button != null)
        {
            PolygonCollider2D polygon = button.GetComponent<PolygonCollider2D>();
            string titleColorTag = string.Empty;
            // A query that resolves no scene leaves maxData null, and the area is shown as locked.
            if (maxData == null || ObjectManager.mRole.mLevel < min || min > maxData.showMaxLevel)
            {
                titleColorTag = "UI310234";
                if (button != mbtn101)
                {
                    button.SetButtonState(UIButtonColor.State.Normal);
                }
                else
                {
                    button.SetButtonState(UIButtonColor.State.Disabled);
                }
                // Disabling the polygon stops the physics lookups in OnPress and the map-click
                // handler from finding a locked area.
                polygon.enabled = false;
            }
            else if (maxData.showMaxLevel <= max && maxData.showMinLevel >= min)
            {
                titleColorTag = "UI310233";
                button.SetSpriteName("null");
                polygon.enabled = true;
                if (button == mbtn101)
                {
                    button.SetButtonState(UIButtonColor.State.Pressed);
                }
            }

            else
            {
                titleColorTag = "UI310235";
                button.SetSpriteName("null");
                polygon.enabled = true;
                if (button == mbtn101)
                {
                    button.SetButtonState(UIButtonColor.State.Pressed);
                }
            }
            // Normal buttons keep their labels as children; mbtn101 keeps its labels on its parent
            // because the button itself rotates.
            if (button != mbtn101)
            {
                UILabel title = GetChild<UILabel>("title", button.gameObject);
                UILabel level = GetChild<UILabel>("level", button.gameObject);
                if (title != null && level != null)
                {
                    title.text = TextManager.GetString(titleColorTag, NGUIText.StripSymbols(GetLabelName(button)));
                    // StripSymbols removes the colour tag already in the text, so repeated
                    // refreshes wrap the plain level text once and do not stack tags.
                    level.text = TextManager.GetString(titleColorTag, NGUIText.StripSymbols(level.text));
                }
            }
            else
            {
                // Rotation runs only when a speed is configured; the labels are also refreshed
                // only in that case.
                string configSpeed = GameConfigManager.GetConfigDataById("SetShenHaiYiGongSpeed");
                if (!string.IsNullOrEmpty(configSpeed))
                {
                    shenHaiRotSpeed = UtilTools.IntParse(configSpeed);
                    // Ticks every 0.1 s with the button as argument; a speed of 5 turns it 50
                    // degrees per second. OnDestroy removes this timer by name.
                    TimerManager.AddTimerRepeat("XuanWo", 0.1f, OnShenHaiYiGongRotation, button);

                    Transform trans = button.gameObject.transform.parent;
                    if (trans != null)
                    {
                        UILabel title = GetChild<UILabel>("title101", trans.gameObject);
                        UILabel level = GetChild<UILabel>("level101", trans.gameObject);
                        if (title != null && level != null)
                        {
                            title.text = TextManager.GetString(titleColorTag, NGUIText.StripSymbols(GetLabelName(button)));
                            level.text = TextManager.GetString(titleColorTag, NGUIText.StripSymbols(level.text));
                        }
                    }
                }
            }
        }
    }

    public override void OnPress(GameObject sender, object param)
    {
        // Odd counts highlight the button under the touch; even counts restore the one highlighted
        // before.
        state++;
        if (state % 2 == 1)
        {
            Vector3 worldPos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
            Vector2 touchPoint = (Vector2)worldPos;
            Collider2D collider = Physics2D.OverlapPoint(touchPoint);
            if (collider != null)
            {
                CheckButton button = collider.GetComponent<CheckButton>();
                button.SetButtonState(UIButtonColor.State.Pressed);
                mselected = button;
            }
        }
        else
        {
            if (mselected != null)
            {
                // mbtn101 is put back into Pressed rather than released, because Pressed is its
                // unlocked look.
                if (mselected != mbtn101)
                {
                    mselected.SetSpriteName("null");
                    mselected = null;
                }
                else
                {
                    mbtn101.SetButtonState(UIButtonColor.State.Pressed);
                    mselected = mbtn101;
                }
            }
        }
    }
    public override void OnHide()
    {
        base.OnHide();
        if (mMapTexture != null)
        {
            // Releases the map material so the texture can be dropped while hidden; OnShow sets it
            // again.
            mMapTexture.material = null;
        }
        // Pairs with the registration in OnShow, so replies are not handled while the panel is
        // hidden.
        CustomSystem.UnRegistCustomCallback(418, OnReciveSecret);
    }

    #region Public Methods
    public override void OnClick(GameObject sender, object param)
    {
        if (mCloseButton.gameObject == sender)
        {
            GUIBackManager.ShowBack();
            Hiding();
        }
        else if (mMapTexture.gameObject == sender)
        {
            OnClickMapTextureHandler();
        }
        else if (mGeneralBtn.gameObject == sender)
        {
            OnTabSecretType(SecretManager.SecretType.ALONE);
        }
        else if (mEliteBtn.gameObject == sender)
        {
            // With no role, level stays 0, so the elite tab opens only if the configured limit is
            // 0 or below.
            int level = 0;
            if (ObjectManager.mRole != null)
            {
                level = ObjectManager.mRole.mLevel;
            }
            int limitLevel = UtilTools.IntParse(GameConfigManager.GetConfigDataById("SecretMapElite"));
            if (level >= limitLevel)
            {
                OnTabSecretType(SecretManager.SecretType.ALONE_ELITE);
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetString("UI310244"));
            }
        }
    }
    #endregion
    /// <summary>
    /// Disables the tab of the chosen type so it cannot be chosen again, stores the type for label
    /// lookup and later panels, and queries the server; the reply arrives in OnReciveSecret.
    /// </summary>
    private void OnTabSecretType(SecretManager.SecretType type)
    {
        mGeneralBtn.isEnabled = type != SecretManager.SecretType.ALONE;
        mEliteBtn.isEnabled = type != SecretManager.SecretType.ALONE_ELITE;
        mCurSecretType = type;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, 1, (int)mCurSecretType);
    }

    /// <summary>
    /// Maps a button's GameObject to its configured "min,max" string and parses both parts. An
    /// object matching no button leaves the string empty, the split yields nothing, and the method
    /// returns false with min and max untouched. Parts past the second are ignored.
    /// </summary>
    private bool GetMaxMin(ref int min, ref int max, GameObject go)
    {
        string minMax = string.Empty;

        if (go == mbtn15.gameObject)
        {
            minMax = GameConfigManager.GetConfigDataById("ShowMapSecret_KuShuiGeBi");
        }
        else if (go == mbtn30.gameObject)
        {
            minMax = GameConfigManager.GetConfigDataById("ShowMapSecret_TaiBaiShanDian");
        }
        else if (go == mbtn40.gameObject)
        {
            minMax = GameConfigManager.GetConfigDataById("ShowMapSecret_YunMengZe");
        }
        else if (go == mbtn50.gameObject)
        {
            minMax = GameConfigManager.GetConfigDataById("ShowMapSecret_QiShan");
        }
        else if (go == mbtn65.gameObject)
        {
            minMax = GameConfigManager.GetConfigDataById("ShowMapSecret_YinXuGuCheng");
        }
        else if (go == mbtn80.gameObject)
        {
            minMax = GameConfigManager.GetConfigDataById("ShowMapSecret_DongHaiGuDao");
        }
        else if (go == mbtn101.gameObject)
        {
            minMax = GameConfigManager.GetConfigDataById("ShowMapSecret_ShenHaiYiGong");
        }
        else if (go == mbtn110.gameObject)
        {
            minMax = GameConfigManager.GetConfigDataById("ShowMapSecret_new120");
        }

        string[] ss = minMax.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        if (ss.Length >= 2)
        {
            min = UtilTools.IntParse(ss[0]);
            max = UtilTools.IntParse(ss[1]);
            return true;
        }

        return false;
    }

    private void OnClickMapTextureHandler()
    {
        Vector3 worldPos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
        Vector2 touchPoint = (Vector2)worldPos;

        // Only polygons enabled by SetState can be found here, so locked areas do nothing when
        // clicked.
        Collider2D collider = Physics2D.OverlapPoint(touchPoint);

        if (collider != null)
        {
            int min = 0;
            int max = 0;
            if (GetMaxMin(ref min, ref max, collider.gameObject))
            {
                OnShowSecretView(min, max);
            }
        }
    }

    private void OnShowSecretView(int min, int max)
    {
        // Guard against opening the enter panel while it is already running.
        if (GUIManager.GetViewRuning<SecretScreenEnterPanel>("SecretScreenEnterPanel") == null)
        {
            SecretParam param = new SecretParam();
            param.minLevel = min;
            param.maxLevel = max;
            param.type = mCurSecretType;
            // Records this panel's name and current type with GUIBackManager before the enter
            // panel is shown.
            GUIBackManager.AddSign(Name, mCurSecretType);
            GUIManager.ShowView<SecretScreenEnterPanel>(param);
        }
    }

    public override void OnDestroy()
    {
        mCloseButton = null;
        mMapTexture = null;
        mbtn65 = null;
        mbtn40 = null;
        mbtn30 = null;
        mbtn15 = null;
        mbtn50 = null;
        mbtn80 = null;
        mbtn101 = null;
        mselected = null;
        mMaxSecretItemVo = null;
        mselected = null;
        mGeneralBtn = null;
        mEliteBtn = null;
        if (TimerManager.IsHaveTimer("XuanWo"))
        {
            TimerManager.DestroyTimer("XuanWo");
        }
        base.OnDestroy();
    }

    private void OnShenHaiYiGongRotation(params object[] args)
    {
        // Called by the timer with the button as first argument; shenHaiRotate keeps growing
        // across ticks, and the Euler angle wraps it visually.
        if (args == null)
        {
            return;
        }

        CheckButton button = args[0] as CheckButton;
        if (button != null)
        {
            shenHaiRotate += shenHaiRotSpeed;
            button.gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, shenHaiRotate);
        }
    }
}
