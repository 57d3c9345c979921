using UnityEngine;

/// <summary>
/// A line of the chat screens: the speaker's head, name, channel icon, king and vip marks, and a
/// bubble (back) holding the text or a voice message. Its children: Head, Collider, LabelName,
/// Icon, King, Vip (with LabVip), back, Label (a SymbolLabel) and VoiceItem (with TimeLabel).
/// Subclasses lay the parts out for their side in ResetPosition.
/// </summary>
public class ChatItem : ChatItemBase
{
    public enum VoicePlayState
    {
        Stop,
        Play,
    }

    /// <summary>
    /// Name of the recording countdown timer, followed by the screen's name.
    /// </summary>
    public const string voiceCountDownPriex = "ChatVoiceCountDown";
    /// <summary>
    /// Text keys of the recording tip: recording (slide up to cancel), and release to cancel.
    /// </summary>
    public const string voiceStateName_003 = "UIVoice003";
    public const string voiceStateName_004 = "UIVoice004";

    private static int mVoiceSecondsLeft = 0;

    public UILabel LabelName;
    public SymbolLabel LabelText;
    public UISprite head;
    public GameObject boxCollider;
    public GameObject VoiceItem;

    protected UISprite m_icon;
    protected UISprite m_vip;
    protected UISprite m_king;
    protected UISprite m_labBg;
    protected UILabel m_voiceTime;

    private ChatInfo m_chatInfo;
    private VoicePlayState mVoiceState = VoicePlayState.Stop;
    private bool isInit = false;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        // Data can be given before Unity runs Awake on a fresh copy.
        if (isInit)
        {
            return;
        }
        isInit = true;
        GameObject go = gameObject;
        LabelName = IView.GetChild<UILabel>("LabelName", go);
        LabelText = IView.GetChild<SymbolLabel>("Label", go);
        head = IView.GetChild<UISprite>("Head", go);
        boxCollider = IView.GetChild("Collider", go);
        VoiceItem = IView.GetChild("VoiceItem", go);
        m_icon = IView.GetChild<UISprite>("Icon", go);
        m_vip = IView.GetChild<UISprite>("Vip", go);
        m_king = IView.GetChild<UISprite>("King", go);
        m_labBg = IView.GetChild<UISprite>("back", go);
        m_voiceTime = IView.GetChild<UILabel>("VoiceItem/TimeLabel", go);
    }

    public override ChatInfo Data
    {
        get { return m_chatInfo; }
        set
        {
            Init();
            m_chatInfo = value;
            if (value == null)
            {
                return;
            }

            if (LabelName != null)
            {
                LabelName.text = value.realName;
            }
            if (m_icon != null)
            {
                m_icon.spriteName = ChatDataManager.GetItemTypeSpriteName(value.type);
            }
            if (head != null)
            {
                ModelInfo model = RoleConfigManager.GetModelInfo(value.modelId);
                head.spriteName = model != null ? model.strIcon : string.Empty;
            }
            SetKing(value);
            SetVip(value);

            bool isVoice = value.messageType == ChatDataManager.MessageType.AudioMessage;
            mVoiceState = VoicePlayState.Stop;
            if (VoiceItem != null)
            {
                VoiceItem.SetActive(isVoice);
            }
            if (isVoice && m_voiceTime != null)
            {
                m_voiceTime.text = value.SpanTime.ToString() + "\"";
            }
            if (LabelText != null)
            {
                LabelText.text = value.realText;
            }

            ResetPosition(isVoice);
            FitCollider();
        }
    }

    /// <summary>
    /// Lays the name, bubble and text out for this side (isShowVoiceLb: the bubble holds a voice
    /// message); returns the far end of the name. Here the parts keep the layout's places.
    /// </summary>
    protected virtual Vector3 ResetPosition(bool isShowVoiceLb)
    {
        Clear();
        Vector3 pos = Vector3.zero;
        if (LabelName != null)
        {
            pos = LabelName.transform.localPosition;
            pos.x += LabelName.width;
        }
        return pos;
    }

    /// <summary>
    /// Width of the voice message in the bubble, 0 when there is none.
    /// </summary>
    protected int VoiceWidth(bool isShowVoiceLb)
    {
        if (!isShowVoiceLb || VoiceItem == null)
        {
            return 0;
        }
        UIWidget widget = VoiceItem.GetComponent<UIWidget>();
        return widget != null ? widget.width : 0;
    }

    protected virtual void SetVip(ChatInfo info)
    {
        if (m_vip == null)
        {
            return;
        }
        if (info.vip == 0)
        {
            m_vip.gameObject.SetActive(false);
            return;
        }
        m_vip.gameObject.SetActive(true);
        UINumLabel lab = IView.GetChild<UINumLabel>("LabVip", m_vip.gameObject);
        if (lab != null)
        {
            lab.WriteConstomNumText(info.vip.ToString(), "vip", string.Empty);
        }
    }

    protected virtual void SetKing(ChatInfo value)
    {
        if (m_king != null)
        {
            m_king.gameObject.SetActive(value.isKing);
        }
    }

    /// <summary>
    /// Takes the voice message off the line: hidden and no longer playing.
    /// </summary>
    protected void Clear()
    {
        VoiceSpAnimStop();
        if (VoiceItem != null && (m_chatInfo == null || m_chatInfo.messageType != ChatDataManager.MessageType.AudioMessage))
        {
            VoiceItem.SetActive(false);
        }
    }

    private void FitCollider()
    {
        BoxCollider collider = GetComponent<BoxCollider>();
        if (collider == null)
        {
            return;
        }
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
        collider.center = bounds.center;
        collider.size = new Vector3(bounds.size.x, bounds.size.y, 0f);
    }

    public string GetInfoUrlAtPostion(Vector3 pos)
    {
        if (LabelText == null || LabelText.labelText == null)
        {
            return string.Empty;
        }
        return LabelText.labelText.GetUrlAtPosition(pos);
    }

    public string GetNameUrlAtPostion(Vector3 pos)
    {
        return LabelName != null ? LabelName.GetUrlAtPosition(pos) : string.Empty;
    }

    public VoicePlayState GetVoicePlayState()
    {
        return mVoiceState;
    }

    /// <summary>
    /// Plays this line's voice message (a second click while it plays stops it).
    /// </summary>
    public void OnAudioClick()
    {
        if (m_chatInfo == null || m_chatInfo.messageType != ChatDataManager.MessageType.AudioMessage)
        {
            return;
        }
        m_chatInfo.mIsFirstRead = true;
        LanvaVan.Instane.SnailAudioMessageStartPlay((int)m_chatInfo.type, m_chatInfo.MessageUrl);
    }

    /// <summary>
    /// The voice message started playing: its icon animates.
    /// </summary>
    public void VoiceSpAnimPlay()
    {
        mVoiceState = VoicePlayState.Play;
        SetVoiceAnimation(true);
    }

    public void VoiceSpAnimStop()
    {
        mVoiceState = VoicePlayState.Stop;
        SetVoiceAnimation(false);
    }

    private void SetVoiceAnimation(bool play)
    {
        if (VoiceItem == null)
        {
            return;
        }
        UISpriteAnimation anim = VoiceItem.GetComponentInChildren<UISpriteAnimation>(true);
        if (anim != null)
        {
            anim.enabled = play;
        }
    }

    /// <summary>
    /// The recording tip of a chat screen (voiceBg): shown with the text of code and the seconds of
    /// recording left, counted by the timer voiceCountDownPriex + strName; hidden stops the count.
    /// </summary>
    public static void SetVoiceTip(bool isShow, GameObject voiceBg, string code, string strName, ChatDataManager.ChatType type)
    {
        string timer = voiceCountDownPriex + strName;
        if (voiceBg == null)
        {
            return;
        }
        voiceBg.SetActive(isShow);
        if (!isShow)
        {
            if (TimerManager.IsHaveTimer(timer))
            {
                TimerManager.DestroyTimer(timer);
            }
            return;
        }

        UILabel tip = IView.GetChild<UILabel>("Label", voiceBg);
        if (tip != null && !string.IsNullOrEmpty(code))
        {
            tip.text = TextManager.GetUIString(code);
        }
        if (!TimerManager.IsHaveTimer(timer))
        {
            mVoiceSecondsLeft = (int)LanvaVan.Instane.audioMaxtime;
            ShowVoiceSeconds(voiceBg);
            TimerManager.AddTimerRepeat(timer, 1f, OnVoiceCountDown, voiceBg, timer);
        }
    }

    private static void OnVoiceCountDown(params object[] args)
    {
        GameObject voiceBg = args[0] as GameObject;
        string timer = args[1] as string;
        mVoiceSecondsLeft--;
        if (voiceBg == null || mVoiceSecondsLeft <= 0)
        {
            TimerManager.DestroyTimer(timer);
            mVoiceSecondsLeft = 0;
        }
        ShowVoiceSeconds(voiceBg);
    }

    private static void ShowVoiceSeconds(GameObject voiceBg)
    {
        UILabel time = IView.GetChild<UILabel>("Time", voiceBg);
        if (time != null)
        {
            time.text = mVoiceSecondsLeft.ToString();
        }
    }
}
