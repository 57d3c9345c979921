/*
 * Shows one aura icon, looked up by an id string, or a lock sprite when there is no matching aura.
 * In TIPS mode it also shows a cooldown mask and a countdown label, fed by SkillCDRecord change
 * callbacks and a named counting timer. OnShow fills the slot through OnUpdate and registers the
 * cooldown callback; OnHide unregisters it and destroys the timer, so the two calls must be
 * paired. Pressing the slot opens GloryAuraTips, or a level prompt for an empty TIPS slot, and
 * releasing closes the tips. In CHOOSE mode, a click within one second of the press sends the
 * choose query.
 */
using UnityEngine;

/// <summary>
///     光环
/// </summary>
public class GloryAuraObject : SubUIObject
{
    /// <summary>
    /// The default NULL function enables neither choosing nor cooldown tracking; group is the
    /// slot's row number, used to look up its open level, and 0 suppresses the locked-level prompt.
    /// </summary>
    public GloryAuraObject(GameObject go, GloryAuraFunction function = GloryAuraFunction.NULL, int group = 0) : base(go)
    {
        this.function = function;
        this.group = group;
    }

    /// <summary>
    ///     点击光环状态回调
    /// </summary>
    public static UserDelegate GloryAuraObjectChooseCallBack = new UserDelegate();

    private UITexture tex;
    private UISprite unLock;
    private UISprite mask;
    private UILabel time;

    /// <summary>
    /// Null while the slot is empty; press, click, cooldown and hide logic all branch on it.
    /// </summary>
    private GloryAuraUnit data;

    private GloryAuraFunction function;

    private int group;

    /// <summary>
    /// Realtime of the last press: a press at 10.2 and a click at 10.9 gives 0.7 &lt; 1 and counts
    /// as a choose, while a click at 11.5 is ignored.
    /// </summary>
    private float fPress;

    public override void OnStart()
    {
        tex = GetChild<UITexture>("Icon");
        unLock = GetChild<UISprite>("Lock");
        mask = GetChild<UISprite>("mask");
        time = GetChild<UILabel>("time");
    }

    public override void OnDestroy()
    {
        if (tex != null)
        {
            // Dropping the material reference so the widget no longer points at the loaded
            // texture's material.
            tex.material = null;
            tex = null;
        }
        unLock = null;
        time = null;
        mask = null;
    }

    public override void OnShow(params object[] args)
    {
        Active = true;
        // Filling the slot first sets the initial cooldown state before change callbacks begin
        // arriving.
        OnUpdate(args);
        if (function == GloryAuraFunction.TIPS)
        {
            // Only TIPS slots follow cooldown changes; OnHide removes this same callback.
            Instance.Get<SkillCDRecord>().RegistCallback(OnCDInfoChanged);
        }
    }
    public override void OnUpdate(params object[] args)
    {
        if (args == null)
        {
            CloseOrOpen(false);
            return;
        }
        // A non-string argument becomes null through 'as' and is handled like an empty id: the
        // icon is hidden and the lock shown.
        string id = args[0] as string;
        if (string.IsNullOrEmpty(id))
        {
            CloseOrOpen(false);
            return;
        }
        data = GuildCrossData.GetGloryAura(id);
        if (data == null)
        {
            CloseOrOpen(false);
            return;
        }
        CloseOrOpen(true);
        if (tex != null)
        {
            // The path is a format string whose placeholder takes the language version.
            UtilTools.SetMainTexture(tex, string.Format(data.path, Language.LanguageVersion));
        }
    }
    public override void OnHide()
    {
        if (tex != null)
        {
            tex.material = null;
        }
        if (function == GloryAuraFunction.TIPS)
        {
            Instance.Get<SkillCDRecord>().UnRegistCallback(OnCDInfoChanged);
            if (data != null)
            {
                // The name must match the one built in SetCooldownState, or the countdown keeps
                // running after hide; it needs data, so data is cleared only afterwards.
                TimerManager.DestroyTimer("GloryAuraObject->SetCooldownState" + data.miCooldownType);
            }
        }
        data = null;
        Active = false;
    }
    public override bool OnClick(GameObject go)
    {
        // Any click on the root is consumed, even when nothing is chosen.
        if (go == root)
        {
            if (function == GloryAuraFunction.CHOOSE && data != null && (Time.realtimeSinceStartup - fPress) < 1f)
            {
                GuildCrossManager.QueryGloryAuraChoose(data.id);

                if (GloryAuraObjectChooseCallBack != null)
                {
                    GloryAuraObjectChooseCallBack.ExecuteCalls(data.id, root);
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs inside the SystemText view and pushes a pooled FAILED prompt whose text is formatted
    /// with the open level of this slot's row.
    /// </summary>
    public void OnCallSystemText(IView view, params object[] args)
    {
        int needlv = GuildCrossData.GetGloryAuraOpenLevelByRow(group);
        SystemText text = view as SystemText;
        if (text != null)
        {
            PromptType ptype = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            ptype.top = false;
            ptype.content = TextManager.GetString("UIMainNews006", needlv);
            ptype.style = PromptType.Style.FAILED;
            text.AddText(ptype);
        }
    }

    public bool OnPress(GameObject go, bool press)
    {
        if (go == root)
        {
            if (press)
            {
                // Recorded on every press, whether or not the slot has data, for OnClick's
                // one-second check.
                fPress = Time.realtimeSinceStartup;
                if (data == null)
                {
                    if (function == GloryAuraFunction.TIPS)
                    {
                        if (group > 0)
                        {
                            int needlv = GuildCrossData.GetGloryAuraOpenLevelByRow(group);
                            // A row with no positive open level shows no prompt.
                            if (needlv > 0)
                            {
                                if (!GUIManager.HasView<SystemText>())
                                {
                                    // The view has to exist before CallViewFunc can run the prompt
                                    // callback on it.
                                    GUIManager.ShowView<SystemText>();
                                }
                                GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                            }
                        }
                    }
                    else if (data != null)
                    {
                        GloryAuraTips.OpenGloryAuraTips(data.id, position);
                    }
                }
                else
                {
                    // Filled slots pass up = true, so the tips box is placed below the slot.
                    GloryAuraTips.OpenGloryAuraTips(data.id, position, true);
                }
            }
            else
            {
                // Release closes the tips whichever slot opened them.
                if (GUIManager.HasView<GloryAuraTips>())
                {
                    GUIManager.DestroyView<GloryAuraTips>();
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// true shows the icon and hides the lock, false the reverse; cooldown display is computed only
    /// for open TIPS slots and cleared otherwise.
    /// </summary>
    private void CloseOrOpen(bool result)
    {
        //CloseOrOpenTexture
        if (tex != null)
        {
            tex.gameObject.SetActive(result);
        }
        if (unLock != null)
        {
            unLock.gameObject.SetActive(!result);
        }
        if (result && function == GloryAuraFunction.TIPS)
        {
            if (data == null)
            {
                SetCooldownState(0f);
            }
            else
            {
                if (data.miCooldownType > 0)
                {
                    // The current total cooldown for this type; a positive value starts the mask
                    // full and begins counting down.
                    float time = Instance.Get<SkillCDRecord>().GetSkillTotalCd(data.miCooldownType);
                    SetCooldownState(time);
                }
                else
                {
                    SetCooldownState(0f);
                }
            }
        }
        else
        {
            SetCooldownState(0f);
        }
    }

    /// <summary>
    /// 总时间
    /// </summary>
    float total = 0f;

    /// <summary>
    /// A positive cooldown starts the countdown display, and zero or less hides the mask and label;
    /// for example, 12.7 shows "12" with a full mask.
    /// </summary>
    private void SetCooldownState(float cooldown)
    {
        if (cooldown > 0)
        {
            total = cooldown;
            //have cd
            if (mask != null)
            {
                mask.fillAmount = 1f;
                mask.gameObject.SetActive(true);
            }
            if (time != null)
            {
                time.text = ((int)cooldown).ToString();
                time.gameObject.SetActive(true);
            }
            // Reached only with data set, since callers pass a positive value only when data is
            // present; the name is per cooldown type.
            TimerManager.AddTimerCount("GloryAuraObject->SetCooldownState" + data.miCooldownType, cooldown, UpdateCooldown);
        }
        else
        {
            //no cd
            if (mask != null)
            {
                mask.gameObject.SetActive(false);
            }
            if (time != null)
            {
                time.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Timer tick with the remaining count: with a total of 10 and a count of 4, the fill is 0.4; a
    /// count of 0 hides the display.
    /// </summary>
    private void UpdateCooldown(int count, params object[] args)
    {
        if (count > 0)
        {
            if (mask != null)
            {
                mask.fillAmount = count / total;
            }
            if (time != null)
            {
                time.text = count.ToString();
            }
        }
        else
        {
            SetCooldownState(0f);
        }
    }

    /// <summary>
    /// Ignores changes for other cooldown types; a REMOVE clears the display, and any other mode
    /// restarts it from the item's current cooldown.
    /// </summary>
    private void OnCDInfoChanged(RecordMode mode, Record<SkillCDData> teamData, SkillCDData item, int row)
    {
        if (this == null || item == null)
        {
            return;
        }
        if (data == null)
        {
            return;
        }
        if (data.miCooldownType <= 0)
        {
            return;
        }
        if (data.miCooldownType != item.miCooldownType)
        {
            return;
        }
        float cooldown = 0f;
        if (mode == RecordMode.REMOVE)
        {
            cooldown = 0f;
        }
        else
        {
            cooldown = item.GetSkillCd();
        }
        SetCooldownState(cooldown);
    }

    /// <summary>
    /// 光环功能类型
    /// </summary>
    public enum GloryAuraFunction
    {
        /// <summary>
        /// 选择
        /// </summary>
        CHOOSE,
        /// <summary>
        /// 光环技能CD
        /// </summary>
        TIPS,
        /// <summary>
        /// 无效
        /// </summary>
        NULL
    }
}
