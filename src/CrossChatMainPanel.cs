/*
 * Shows the two most recent cross-server chat messages in a small strip on the main screen. It
 * keeps them in a rolling list, binds them to two pooled CrossMainChatItem rows cloned in OnStart,
 * stacks the rows by label height and fades the strip in with a TweenAlpha. The timer handlers
 * later fade it out and hand off to Reset, which hides it. Each row cuts its text to a pixel
 * budget using NGUIText's static font state, which its Data setter prepares just before measuring.
 * The same panel runs a hold-to-talk voice button: OnPress starts a repeating timer, OnPressVoice
 * starts recording once the hold passes defindTime, OnDrag flips a cancel flag, and release ends
 * the recording. A short tap instead opens or closes the room group, whose choice lives in the
 * static myChatType.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrossChatMainPanel : IView
{
    private const string GotyeYuYing = "yuyin-up";
    private const string GotyeYuYingZhong = "yuyinzhong-up";

    /// <summary>
    /// Number of messages held and rows cloned. OnStart makes this many rows, and
    /// AddAllChatInfoToChatItem drops the oldest message once the list already holds this many.
    /// </summary>
    private const int MAXCOUNT = 2;

    private const int MAXHORNINFOCOUNT = 2;
    /// <summary>
    /// Minimum gap in seconds, on Time.realtimeSinceStartup, between accepted messages. A message
    /// arriving sooner after the last accepted one is dropped, not queued.
    /// </summary>
    private float DELAYTIME = 0.1f;
    /// <summary>
    /// Vertical gap added under each row's label height when AddAllChatInfoToChatItem stacks the
    /// rows.
    /// </summary>
    private int offsetJG = 30;
    private UIScrollView mScrollView;
    private ChatGrid mgrid;
    private UIScrollBar mscrollBar;
    private UISprite m_picAnimation;
    private GameObject chatBtn;
    private GameObject redpoint;
    private TweenAlpha tween;
    private GameObject m_blackbg;
    private UISprite mHornBgAnimationParent;
    private UISprite mHornBgAnimation;
    /// <summary>
    /// Component on each pooled chat row. Assigning Data rebuilds the name, icon and a
    /// width-limited copy of the text, then refits the back sprite and the box collider to the new
    /// size.
    /// </summary>
    public class CrossMainChatItem : ChatItemBase
    {
        public enum InfoType
        {
            Text,
            Name,
            Face

        }
        [HideInInspector]
        public string infoColor;
        public SymbolLabel m_label;                 // 聊天内容
        private UILabel m_labelName;                // 聊天名字
        private UISprite m_icon;                    // 聊天标记
        private UISprite m_voice;                   // 聊天语音
        private UISprite m_vip;                     // VIP等级
        private UISprite m_king;                    // 皇冠标记
        private ChatInfo m_chatInfo;
        private UISprite m_back;
        private GameObject voiceItem;
        private UISprite voiceSprite;
        private UILabel timeSpanLabel;
        private BoxCollider bxcollider;
        /// <summary>
        /// Pixel width budget handed to GetEndOfLineThatFits; text measuring wider than this is
        /// cut.
        /// </summary>
        private int textMaxSize = 800;
        /// <summary>
        /// Lets the Data setter call Awake itself when data is bound to a freshly cloned row before
        /// Unity has run Awake on it.
        /// </summary>
        private bool isInit = false;
        private int defaultWidth;
        /// <summary>
        /// Extra action run after a tap on the text has opened the chat panel.
        /// </summary>
        public System.Action callFunction;
        public CrossMainChatItem()
        {

        }

        /// <summary>
        /// Finds the row's child widgets by path and hooks taps: the Voice sprite to OnAudioClick
        /// and the text label to OnShowChatPanel. The Voice and Label children must exist, because
        /// their handlers are attached directly.
        /// </summary>
        void Awake()
        {
            isInit = true;
            m_label = IView.GetChild<SymbolLabel>("Label", transform.gameObject);
            m_icon = IView.GetChild<UISprite>("Icon", transform.gameObject);
            m_voice = IView.GetChild<UISprite>("Voice", transform.gameObject);
            m_vip = IView.GetChild<UISprite>("Vip", transform.gameObject);
            m_king = IView.GetChild<UISprite>("King", transform.gameObject);
            m_labelName = IView.GetChild<UILabel>("LabelName", transform.gameObject);
            m_back = IView.GetChild<UISprite>("back", transform.gameObject);
            voiceItem = IView.GetChild("VoiceItem", transform.gameObject);
            // voiceItem and voiceSprite both come from the VoiceItem child; the sprite's starting
            // width is kept in defaultWidth.
            voiceSprite = IView.GetChild<UISprite>("VoiceItem", this.gameObject);
            timeSpanLabel = IView.GetChild<UILabel>("VoiceItem/TimeLabel", this.gameObject);
            if (voiceSprite != null)
            {
                defaultWidth = voiceSprite.width;
            }
            bxcollider = transform.GetComponent<BoxCollider>();
            UIEventListener.Get(m_voice.gameObject).onClick = OnAudioClick;
            UIEventListener.Get(m_label.gameObject).onClick = OnShowChatPanel;
        }

        /// <summary>
        /// Opens CrossChatPanel only if it is not already shown, then runs callFunction when one
        /// was assigned.
        /// </summary>
        private void OnShowChatPanel(GameObject go)
        {
            if (!GUIManager.HasView<CrossChatPanel>())
            {
                GUIManager.ShowView<CrossChatPanel>();
            }
            if (callFunction != null)
            {
                callFunction();
            }
        }

        /// <summary>
        /// Asks the text label first and returns its link id when the point hits one. Otherwise it
        /// returns whatever the name label reports for the same point.
        /// </summary>
        public string GetUrlAtPosition(Vector3 pos)
        {
            string url = string.Empty;
            if (m_label != null)
            {
                url = m_label.labelText.GetUrlAtPosition(pos);
                if (!string.IsNullOrEmpty(url))
                {
                    return url;
                }
            }
            // 处理名字上的链接
            if (m_labelName != null)
            {
                url = m_labelName.GetUrlAtPosition(pos);
                if (!string.IsNullOrEmpty(url))
                {
                    return url;
                }
            }
            return url;
        }

        /// <summary>
        /// Returns the plain name text under pos in the name label, or an empty string. Example:
        /// "[url=1]Bob[/url]" hit at index 8 finds ']' at 6, so the name starts at 7. The next '['
        /// is at 10, and "[/url]" at 10 is not before 8, so "Bob" is returned.
        /// </summary>
        public string GetNameAtPosition(Vector3 pos)
        {
            if (m_label != null)
            {
                // -1 means the point is not over any character of the name label.
                int result = m_labelName.GetCharacterIndexAtPosition(pos);
                string labelText = m_labelName.text;
                if (result != -1 && result < labelText.Length)
                {
                    int index = 0;
                    // 可能有道超链接，所以要先走到最后一个]  模仿NGUI本身的源代码去实现
                    int temp = labelText.LastIndexOf("]", result);

                    // temp is the last ']' at or before the hit character; the name is taken as
                    // the run from just after it up to the next '['.
                    if (temp != -1)
                    {
                        index = temp + 1;
                        int endIndex = labelText.IndexOf("[", index);
                        if (endIndex != -1)
                        {
                            int value = labelText.IndexOf("[/url]", endIndex);
                            // A "[/url]" that starts before the hit index means the point lies
                            // past the link, so nothing is returned.
                            if (value == -1 || value >= result)
                            {
                                return labelText.Substring(index, endIndex - index);
                            }
                        }
                    }
                }
                return string.Empty;
            }
            return string.Empty;
        }
        /// <summary>
        /// Rows are reused for new messages, so each assignment sets every widget the layout
        /// depends on again before resizing.
        /// </summary>
        public override ChatInfo Data
        {
            get
            {
                return m_chatInfo;
            }
            set
            {
                // Cloned rows can receive data before Unity's own Awake, and the lookups below
                // need the child references.
                if (!isInit)
                {
                    Awake();
                }
                m_chatInfo = value;

                // NGUIText is static shared state. These lines load this label's font, size and
                // line limit so that GetGlyphWidth inside GetEndOfLineThatFits measures with the
                // right font; they must run before the text is cut.
                NGUIText.bitmapFont = null;
                NGUIText.fontSize = m_label.labelText.fontSize;
                NGUIText.pixelDensity = 1f;
                NGUIText.fontScale = 1f;
                NGUIText.dynamicFont = m_label.labelText.trueTypeFont;
                NGUIText.maxLines = m_label.maxLine;
                NGUIText.Update();
                // Prepare lets the dynamic font load the characters of realText before their
                // widths are read.
                NGUIText.Prepare(m_chatInfo.realText);
                //世界喇叭
                if (m_chatInfo.type == ChatDataManager.ChatType.Speaker)
                {
                    // Speaker rows hide icon, crown and VIP and show the voice sprite. The name
                    // comes from the localized sys_chat_world_horn format, and the text is cut
                    // with no ellipsis.
                    if (m_icon != null)
                    {
                        m_icon.gameObject.SetActive(false);
                    }
                    if (m_king != null)
                    {
                        m_king.gameObject.SetActive(false);
                    }
                    if (m_vip != null)
                    {
                        m_vip.gameObject.SetActive(false);
                    }
                    CheckHornAudio();



                    // The format receives the sender name, an empty string and
                    // ChatDataManager.playerNationStr as its arguments.
                    m_labelName.text = TextManager.GetString("sys_chat_world_horn", m_chatInfo.name, "", ChatDataManager.playerNationStr);
                    // Speaker rows display text rather than realText.
                    m_label.text = GetEndOfLineThatFits(m_chatInfo.text, textMaxSize, m_chatInfo);
                    m_label.gameObject.SetActive(true);
                    voiceItem.SetActive(false);
                }
                else
                {
                    // Non-Speaker rows: label and back shown, voice item, crown, VIP and voice
                    // sprite hidden, the name from realName and the type icon from
                    // ChatDataManager.
                    m_label.gameObject.SetActive(true);
                    m_back.gameObject.SetActive(true);
                    voiceItem.SetActive(false);
                    // 名字前面的表情
                    SetVip(value);
                    SetKing(value);

                    // 设置历史提示
                    m_voice.gameObject.SetActive(false);

                    // 聊天名字
                    m_labelName.text = m_chatInfo.realName;
                    // 聊天标记
                    m_icon.gameObject.SetActive(true);
                    // The icon sprite is picked per chat type by
                    // ChatDataManager.GetItemTypeSpriteName.
                    m_icon.spriteName = ChatDataManager.GetItemTypeSpriteName(m_chatInfo.type);
                    // Normal and audio messages are cut the same way. For any other message type
                    // the label text is not set here and keeps the value the row had before.
                    if (m_chatInfo.messageType == ChatDataManager.MessageType.NormalMessage)
                    {
                        m_label.text = GetEndOfLineThatFits(m_chatInfo.realText, textMaxSize, m_chatInfo);
                    }
                    else if (m_chatInfo.messageType == ChatDataManager.MessageType.AudioMessage)
                    {
                        m_label.text = GetEndOfLineThatFits(m_chatInfo.realText, textMaxSize, m_chatInfo);
                    }
                }
                // The back sprite takes the label width. Labels of 50 pixels or less get 55 extra
                // pixels of height: a 30-pixel label gives an 85-pixel back, while a 60-pixel
                // label gives 60.
                m_back.width = m_label.width;
                if (m_label.height > 50)
                {
                    m_back.height = m_label.height;
                }
                else
                {
                    m_back.height = m_label.height + 55;
                }
                if (bxcollider != null)
                {
                    // The collider is refit to the combined bounds of all child widgets, with zero
                    // depth, so taps cover whatever area the row now spans.
                    Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
                    bxcollider.center = b.center;
                    Vector3 r = Vector3.zero;
                    r.x = b.size.x;
                    r.y = b.size.y;
                    r.z = 0f;
                    bxcollider.size = r;
                }
                // Places the name after the height and collider are set.
                ResetPostion();
            }
        }
        /// <summary>
        /// 获得段落
        /// </summary>
        /// <param name="text"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private string GetEndOfLineThatFits(string text, float width, ChatInfo chatInfo)
        {
            // Returns null for null or empty text. Otherwise it strips url tags, then walks the
            // characters, subtracting each glyph width from width. With 20-pixel glyphs and width
            // 800, a non-Speaker row returns 37 characters plus "..." because it stops once less
            // than 50 pixels remain. A Speaker row returns 40 characters with no ellipsis.
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            // Tags are removed before measuring so that link markup neither counts toward the
            // width nor gets cut in half.
            string newtext = OnRemoveUrlText(text);

            int glyph = 0;
            int previousGlyph = 0;
            float widthLeft = width;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            int i = 0;
            int length = newtext.Length;
            while (i < length)
            {
                glyph = newtext[i];
                // 91 is the code of '['. A bracket that NGUIText.ParseSymbol accepts as a symbol,
                // such as a color code, is copied whole and costs no width. A bracket that fails
                // to parse is measured like any other character.
                if (glyph == 91)
                {
                    int sub = 0;
                    bool bold = false;
                    bool italic = false;
                    bool underline = false;
                    bool strike = false;
                    int symbolEnd = i;
                    //颜色和URL基本都是[ffffff] [url=5]
                    //这里转调了NGUIText的函数
                    if (NGUIText.ParseSymbol(newtext, ref symbolEnd, null, false, ref sub, ref bold, ref italic, ref underline, ref strike))
                    {
                        string input = newtext.Substring(i, symbolEnd - i);
                        stringBuilder.Append(input);
                        i = symbolEnd;
                        continue;
                    }
                }
                // Speaker rows may use the whole width. The character that overflows is not
                // appended, and a dangling symbol fragment is trimmed by RemoveSymble.
                if (chatInfo.type == ChatDataManager.ChatType.Speaker)
                {
                    widthLeft -= (float)NGUIText.GetGlyphWidth(glyph, previousGlyph);
                    if (widthLeft < 0f)
                    {
                        string value = RemoveSymble(stringBuilder.ToString());
                        return value;
                    }
                    stringBuilder.Append(newtext[i]);
                }
                else
                {
                    widthLeft -= (float)NGUIText.GetGlyphWidth(glyph, previousGlyph);
                    // Other rows stop while 50 pixels are still left, keeping room for the "..."
                    // appended to the trimmed text.
                    if (widthLeft < 50)
                    {                        
                        string value = RemoveSymble(stringBuilder.ToString());
                        return UtilTools.StringBuilder(value, "...");
                    }
                    stringBuilder.Append(newtext[i]);
                }

                i++;
            }
            // When everything fits, the url-stripped text is returned as is, without ellipsis.
            return newtext;
        }

        //去掉不完整的超链接
        public string RemoveSymble(string value)
        {
            // Trims a cut-off markup fragment from the end. A '{' in the last three characters or
            // a '[' in the last seven is removed with everything after it, and the check repeats
            // on the shorter string. Example: "abc[ff" has '[' at 3 and 6 - 3 = 3 < 8, so it
            // becomes "abc". A bracket at index 0 is kept because i must be above 0.
            int i = value.LastIndexOf("{");
            if ((i > 0) && (value.Length - i < 4) && !string.IsNullOrEmpty(value) && i < value.Length)
            {
                value = value.Remove(i);
                value = RemoveSymble(value);
            }
            i = value.LastIndexOf("[");
            if ((i > 0) && (value.Length - i < 8) && !string.IsNullOrEmpty(value) && i < value.Length)
            {
                value = value.Remove(i);
                value = RemoveSymble(value);
            }
            return value;
        }
        /// <summary>
        /// [url=5]{1,3}[丫丫丫丫丫丫丫|]'s HP[1nacfb][/url]
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private string OnRemoveUrlText(string text)
        {
            // Removes the first "[url=" opening tag up to its ']', then the first "[/url]" in what
            // is left, and recurses until no "[url=" remains. The link text stays and only the
            // tags go, as in the summary example. If no "[/url]" exists, Remove receives -1 and
            // throws. The exception is logged, and the text passed to that call is returned with
            // its tag still in it.
            int index = text.IndexOf("[url=");
            try
            {

                if (index > -1)
                {
                    int valueE = text.IndexOf("]", index);
                    if (valueE > -1)
                    {
                        string ss = text.Remove(index, valueE - index + 1);
                        int nindex = ss.IndexOf("[/url]");
                        return OnRemoveUrlText(ss.Remove(nindex, 6));
                    }
                }
            }
            catch (System.Exception e)
            {
                LogSystem.Log("MainChatPanel.OnRemoveUrlText", e.ToString());
            }
            return text;
        }

        /// <summary>
        /// Always hides the crown without reading the ChatInfo; SetVip below does the same for the
        /// VIP icon.
        /// </summary>
        private void SetKing(ChatInfo value)
        {
            m_king.gameObject.SetActive(false);
        }

        private void SetVip(ChatInfo info)
        {
            m_vip.gameObject.SetActive(false);
        }

        //重置位置
        private Vector3 ResetPostion()
        {
            //自己的名字Item
            Vector3 position = Vector3.zero;
            // Lays out from x = 80: the name goes there, or 66 pixels further when the crown is
            // active, and an active VIP icon sits right after the name's width. It returns the x
            // after the last element. SetKing, SetVip and the Speaker branch all hide both
            // markers, so after Data the name sits at (80, 0).
            position.x = 80;
            position.y = 0;
            position.z = 0;
            Vector3 pos = position;
            //皇冠
            if (m_king.gameObject.activeSelf)
            {
                pos.x += 66;
            }
            //名字            
            m_labelName.transform.localPosition = pos;
            pos.x += m_labelName.width;
            //vip图标
            if (m_vip.gameObject.activeSelf)
            {
                position.x = pos.x;
                position.y = 0;
                position.z = 0;
                m_vip.transform.localPosition = position;
                pos.x += 50;
            }

            return pos;
        }

        private void CheckHornAudio()
        {
            // Shows the voice sprite only for Speaker messages and hides it otherwise.
            if (m_chatInfo.type == ChatDataManager.ChatType.Speaker)
            {
                m_voice.gameObject.SetActive(true);
            }
            else
            {
                m_voice.gameObject.SetActive(false);
            }
        }
        private Vector3 GetAudioPostion()
        {
            Vector3 position = Vector3.zero;
            return position;
        }
        /// <summary>
        /// 语音事件
        /// </summary>
        /// <param name="go"></param>
        private void OnAudioClick(GameObject go)
        {

        }


    }


    /// <summary>
    /// Latest press state from OnPress. OnPressVoice starts recording only while it is still true.
    /// </summary>
    private bool mIsPress = true;


    /// <summary>
    /// Pooled rows in display order; row i shows mMainChatData[i].
    /// </summary>
    private List<CrossMainChatItem> mMainChatItem = new List<CrossMainChatItem>();
    /// <summary>
    /// Rolling list of at most MAXCOUNT messages, oldest first.
    /// </summary>
    private List<ChatInfo> mMainChatData = new List<ChatInfo>();

    private UISprite msprGotye;
    private UISprite spRoomAudio;
    private GameObject mChildSnailAudio;
    private UISprite mBtnSnailAudio;
    /// <summary>
    /// Turns true only when the room group's slide-out tween finishes, and false when the slide-in
    /// finishes. During the one-second tween it keeps its old value.
    /// </summary>
    private bool mIsShowChildren = false;

    private UISprite mAllRoom;
    private UISprite mZhengyinRoom;
    private GameObject mRecordVoiceIng;

    /// <summary>
    /// Maps the Background child of each room button to the chat type whose autoplay it toggles.
    /// Clicks are matched against these keys.
    /// </summary>
    private DictionaryEx<GameObject, ChatDataManager.ChatType> mAutoVoiceBtnDic = new DictionaryEx<GameObject, ChatDataManager.ChatType>();

    /// <summary>
    /// Time.realtimeSinceStartup of the last message that passed the DELAYTIME check.
    /// </summary>
    private float mLastTime = 0;
    /// <summary>
    /// Vertical drag distance summed while recording; zeroed when a recording starts.
    /// </summary>
    private float inputMouse = 0;
    /// <summary>
    /// Set while the drag is beyond SnailAudioTools.cancalY, and passed to SnailAudioMessageEnd on
    /// release.
    /// </summary>
    private bool isOutRane = false;
    /// <summary>
    /// Seconds the voice button has been held. OnPressVoice adds Time.deltaTime to it, and every
    /// OnPress event sets it back to zero.
    /// </summary>
    private float startTime = 0;

    /// <summary>
    /// Stack height, in pixels, beyond which the grid is pushed up by the excess.
    /// </summary>
    private int maxHeight = 100;
    /// <summary>
    /// Hold threshold for starting a recording, and also the click cooldown passed to
    /// ButtonCoolTimerManager.
    /// </summary>
    private float defindTime = 0.2f;
    /// <summary>
    /// Name of the repeating timer that polls a held voice button. Each start path destroys any
    /// existing timer first, so only one runs.
    /// </summary>
    private string pressRepeatName = "CrosspressRepeatName";

    public CrossChatMainPanel() : base("CrossChatMainPanel")
    {
        uiFlag = 2;
        isDefault = true;
    }
    /// <summary>
    /// Static, so the chosen room survives between instances of this panel; AllCamp until a room is
    /// picked.
    /// </summary>
    private static ChatDataManager.ChatType myChatType = ChatDataManager.ChatType.AllCamp;
    /// <summary>
    /// Builds the pool and the voice controls. The template row gets CrossMainChatItem before the
    /// clones are made, so each clone carries its own component.
    /// </summary>
    public override void OnStart()
    {
        GameObject chatitem = GetChild("ChatUnit/ScrollView/Grid/ChatItem");//主界面聊天面板
        chatitem.AddComponent<CrossChatMainPanel.CrossMainChatItem>();
        PoolManager.CreatePrefabPools(PoolManager.PoolEnum.GUI_ChatMainPanel, chatitem, true);
        mScrollView = GetChild<UIScrollView>("ChatUnit/ScrollView");

        GameObject grid = GetChild("ChatUnit/ScrollView/Grid");
        // Vertical grid with unsorted, non-animated cells; inactive rows are skipped by
        // hideInactive.
        mgrid = grid.AddComponent<ChatGrid>();
        mgrid.arrangement = ChatGrid.Arrangement.Vertical;
        mgrid.cellWidth = 200f;
        mgrid.cellHeight = 75;
        mgrid.animateSmoothly = false;
        mgrid.sorted = false;
        mgrid.hideInactive = true;
        mscrollBar = GetChild<UIScrollBar>("ChatUnit/Scroll Bar");
        tween = GetChild<TweenAlpha>("ChatUnit/ScrollView");
        m_blackbg = GetChild("ChatUnit/blackbg");
        mHornBgAnimation = GetChild<UISprite>("ChatUnit/HornMsgAnimationBg");
        mHornBgAnimation.gameObject.SetActive(false);
        m_picAnimation = GetChild<UISprite>("ChatUnit/Background");
        m_picAnimation.gameObject.SetActive(false);
        chatBtn = GetChild("ChatUnit/chatbutton");
        redpoint = GetChild("ChatUnit/redpoint");

        // The red point starts from the stored ChatGuildItem state.
        redpoint.SetActive(MainViewRedPointManager.GetRedPoint((int)RedType.ChatGuildItem));

        for (int i = 0; i < 1 * MAXCOUNT; i++)
        {
            GameObject continue_chat_item = CacheObjects.Instantiate(chatitem.gameObject) as GameObject;
            // Clones are parked inactive under the grid at unit scale and the origin. Only clones
            // whose CrossMainChatItem is found are added to mMainChatItem.
            if ((bool)continue_chat_item)
            {

                continue_chat_item.gameObject.SetActive(false);
                continue_chat_item.gameObject.transform.parent = mgrid.transform;
                continue_chat_item.gameObject.transform.localScale = Vector3.one;
                continue_chat_item.gameObject.transform.localPosition = Vector3.zero;
                CrossChatMainPanel.CrossMainChatItem ChatMainItem = continue_chat_item.transform.GetComponent<CrossChatMainPanel.CrossMainChatItem>();
                if (ChatMainItem != null)
                {
                    mMainChatItem.Add(ChatMainItem);
                }
            }
        }

        msprGotye = GetChild<UISprite>("ChatUnit/BtnGotye");
        spRoomAudio = GetChild<UISprite>("ChatUnit/BtnGotye/ShowRoomType");
        mChildSnailAudio = GetChild("ChatUnit/ChildSnailAudio");
        mBtnSnailAudio = GetChild<UISprite>("ChatUnit/ChildSnailAudio/RoomBtnGroup");
        mAllRoom = GetChild<UISprite>("ChatUnit/ChildSnailAudio/RoomBtnGroup/All");
        mZhengyinRoom = GetChild<UISprite>("ChatUnit/ChildSnailAudio/RoomBtnGroup/Zhenying");
        mRecordVoiceIng = GetChild("ChatUnit/voiceBg");

        // Registers the All and Zhenying Background objects with AllCamp and OwnCamp for the
        // autoplay toggles.
        mAutoVoiceBtnDic.Clear();
        GameObject backgournd = GetChild("ChatUnit/ChildSnailAudio/RoomBtnGroup/All/Background");
        mAutoVoiceBtnDic.Add(backgournd, ChatDataManager.ChatType.AllCamp);

        backgournd = GetChild("ChatUnit/ChildSnailAudio/RoomBtnGroup/Zhenying/Background");
        mAutoVoiceBtnDic.Add(backgournd, ChatDataManager.ChatType.OwnCamp);


        // SetSnailMainAudio shows or hides the voice button when IMSnailVoiceLogin is raised.
        CEventSystem.GetInstance().AddEvent(ClientEventType.IMSnailVoiceLogin, SetSnailMainAudio);

        // The voice button starts visible only when LanvaVan reports bShowMainAudioButton, and the
        // room highlight then follows myChatType.
        if (LanvaVan.Instane.bShowMainAudioButton)
        {
            SetGoActive(msprGotye, true);
            ShowButtonUI(myChatType);
        }
        else
        {
            SetGoActive(msprGotye, false);
        }

        CEventSystem.GetInstance().AddEvent(ClientEventType.IMShowSnailVoiceUI, ShowRecordingUI);

        // Dispatching false right after registering runs ShowRecordingUI once, so the recording
        // tip starts hidden.
        CEventSystem.GetInstance().DispatchEvent(ClientEventType.IMShowSnailVoiceUI, false, string.Empty);
        // Collapses the room group at once through a zero-length tween.
        ShowChildRoomType(false, true);
        UIEventListener.Get(mAllRoom.gameObject).onClick = OnClickRoom;
        UIEventListener.Get(mZhengyinRoom.gameObject).onClick = OnClickRoom;
    }

    public override void OnShow()
    {
        base.OnShow();

    }

    /// <summary>
    /// Hides the strip through Reset and stops both named timers.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        Reset();
        TimerManager.DestroyTimer("DestroyHornMsg");
        TimerManager.DestroyTimer("ChatContainerTimer");        
    }

    /// <summary>
    /// Destroys the cloned rows and drops references. Once mMainChatItem is null,
    /// AddAllChatInfoToChatItem returns at its first check.
    /// </summary>
    public override void OnDestroy()
    {
        for (int i = 0; i < mMainChatItem.Count; i++)
        {
            GameObject.Destroy(mMainChatItem[i].gameObject);
        }
        mMainChatItem.Clear();
        mMainChatItem = null;

        mScrollView = null;
        mgrid = null;
        mscrollBar = null;
        m_picAnimation = null;
        chatBtn = null;
        tween = null;

        msprGotye = null;
        if (TimerManager.IsHaveTimer(pressRepeatName))
        {
            TimerManager.DestroyTimer(pressRepeatName);
        }      
        CEventSystem.GetInstance().RemoveEvent((int)ClientEventType.IMSnailVoiceLogin, SetSnailMainAudio);
        CEventSystem.GetInstance().RemoveEvent((int)ClientEventType.IMShowSnailVoiceUI, ShowRecordingUI);
        base.OnDestroy();
    }

    /// <summary>
    /// Accepts one message into the rolling list and redraws the strip. Messages rejected by
    /// CrossChatCheck, non-Speaker messages while a Speaker row is showing, and messages within
    /// DELAYTIME of the last accepted one are all dropped.
    /// </summary>
    public void AddAllChatInfoToChatItem(ChatInfo chatInfo)
    {
        if (mMainChatItem==null)
        {
            return;
        }
        //非跨服聊天过来的数据
        if (!ChatDataManager.CrossChatCheck(chatInfo))
        {
            return;
        }

        try
        {
            // Speaker messages skip this check. Other messages wait until no active row holds a
            // Speaker message, which ends when Reset hides the scroll view and the rows leave the
            // active hierarchy.
            if (chatInfo.type != ChatDataManager.ChatType.Speaker)
            {
                if (mMainChatItem != null && mMainChatItem.Count > 0)
                {
                    for(int i=0;i<mMainChatItem.Count;i++)
                    {
                        CrossChatMainPanel.CrossMainChatItem chatitem=mMainChatItem[i].GetComponent<CrossChatMainPanel.CrossMainChatItem>();
                        if (chatitem!=null&&chatitem.gameObject.activeInHierarchy&&chatitem.Data!=null&&chatitem.Data.type==ChatDataManager.ChatType.Speaker)
                        {
                            return;
                        }
                    }
                }
            }
           
        }
        catch (System.Exception ex)
        {
            // An exception here is only logged, and the message still goes on to the delay check.
            LogSystem.LogError("AddChildInfo:  " + ex.ToString());
        }

        // Example: with mLastTime at 10.00, a message at 10.05 is dropped and one at 10.15 is
        // shown.
        if (Time.realtimeSinceStartup - mLastTime > DELAYTIME)
        {
            // 激活聊天容器
            mScrollView.gameObject.SetActive(true);
            // Clearing onFinished first stops a fade-out still in progress from calling Reset and
            // hiding the strip that is being shown again.
            tween.onFinished.Clear();
            // 播放聊天伸缩
            tween.PlayForward();

            // 移除第一个
            if (mMainChatData.Count >= MAXCOUNT)
            {
                // With two messages held, the oldest is removed, so the newest always ends up
                // last.
                mMainChatData.RemoveAt(0);
            }
            // 然后数据加入到最后
            mMainChatData.Add(chatInfo);
            m_blackbg.SetActive(true);

            // Row i gets message i. The check guards against fewer rows than messages when a clone
            // lacked the component.
            for (int i = 0; i < mMainChatData.Count; i++)
            {
                if (i >= mMainChatItem.Count)
                {
                    continue;
                }
                mMainChatItem[i].gameObject.SetActive(true);
                mMainChatItem[i].Data = mMainChatData[i];
            }
            // Rows past the number of messages are hidden, so a single message shows one row.
            for (int i = mMainChatData.Count; i < MAXCOUNT; i++)
            {
                if (i >= mMainChatItem.Count)
                {
                    continue;
                }
                mMainChatItem[i].gameObject.SetActive(false);
            }

            // Stacks active rows downward by label height plus offsetJG. With labels 40 and 60,
            // the rows sit at y 0 and -70 and totalheight ends at 160.
            int totalheight = 0;
            Vector3 localpos = Vector3.zero;
            for (int i = 0; i < mMainChatItem.Count; i++)
            {
                CrossChatMainPanel.CrossMainChatItem tempItem = mMainChatItem[i];
                if (tempItem == null)
                {
                    continue;
                }
                Transform t = tempItem.transform;
                SymbolLabel botlable = tempItem.m_label;
                if (botlable == null)
                {
                    continue;
                }

                if (!NGUITools.GetActive(t.gameObject))
                {
                    continue;
                }

                // Each row keeps its own z, so only x and y are set.
                float depth = t.localPosition.z;

                localpos.x = 0;
                localpos.y = -totalheight;
                localpos.z = depth;
                Vector3 pos = localpos;
                totalheight += botlable.height + offsetJG;

                t.localPosition = pos;

            }
            // A stack under maxHeight puts the grid at y 46; a taller one raises it by the excess,
            // so 160 gives 46 + 60 = 106 and keeps the newest row in view.
            if (totalheight < maxHeight)
            {
                localpos.y = 46;
            }
            else
            {
                localpos.y = 46 + (totalheight - maxHeight);
            }

            localpos.x = 0;
            mgrid.transform.localPosition = localpos;



            // Only accepted messages move the DELAYTIME reference point.
            mLastTime = Time.realtimeSinceStartup;

        }
    }

    /// <summary>
    /// Shows the horn background animation and restarts it through its UISpriteAnimation.
    /// </summary>
    private void PlayHornBgAnimation()
    {
        if (mHornBgAnimation != null)
        {
            // 世界喇叭流动动画
            mHornBgAnimation.gameObject.SetActive(true);
            mHornBgAnimation.GetComponent<UISpriteAnimation>().Reset(1);
        }
    }

    /// <summary>
    /// Acts only in a cross-server scene with a tween present and the horn animation set. It hides
    /// the animation and the dark background, plays the alpha tween backwards and hands Reset to
    /// its finish callback, so the scroll view is hidden when the fade ends.
    /// </summary>
    void OnDestroyHornMsg()
    {
        if (!GameSceneManager.IsCrossScene())
        {
            return;
        }
        // 自动销毁光效
        if (tween == null)
        {
            return;
        }
        if (mHornBgAnimation != null)
        {
            mHornBgAnimation.gameObject.SetActive(false);
            // 不再显示聊天信息
            m_blackbg.SetActive(false);
            tween.PlayReverse();
            tween.SetOnFinished(new EventDelegate(Reset));
        }
    }
    /// <summary>
    /// 定时
    /// </summary>
    void OnChatContainerTimer()
    {
        // Same fade-out as OnDestroyHornMsg but without touching the horn animation.
        if (!GameSceneManager.IsCrossScene())
        {
            return;
        }
        // 聊天自动消失
        if (tween == null)
        {
            return;
        }
        // 不再显示聊天信息
        m_blackbg.SetActive(false);
        tween.PlayReverse();
        tween.SetOnFinished(new EventDelegate(Reset));
    }
    /// <summary>
    /// Repositions the grid and sets the scroll bar once the grid reports InitDone. Otherwise it
    /// retries through a 0.05-second delay timer carrying value.
    /// </summary>
    private void SetBarValue(float value)
    {
        if (!GameSceneManager.IsCrossScene())
        {
            return;
        }
        if (mgrid.InitDone)
        {
            mgrid.Reposition();
            mscrollBar.value = value;
        }
        else
        {
            TimerManager.AddDelayTimer("DelayTimerChatGridContainer", 0.05f, OnDelayTimerChatGridContainer, value);
        }
    }
    /// <summary>
    /// Acts only when more than one argument arrives; the first is read as an int for the scroll
    /// bar.
    /// </summary>
    void OnDelayTimerChatGridContainer(params object[] args)
    {
        if (!GameSceneManager.IsCrossScene())
        {
            return;
        }
        if (args != null && args.Length > 1)
        {
            int value = (int)args[0];
            if (mgrid != null)
            {
                mgrid.Reposition();
                mscrollBar.value = value;
            }
        }
    }

    /// <summary>
    /// Hides the dark background and the scroll view and clears onFinished so the callback does not
    /// stay registered.
    /// </summary>
    private void Reset()
    {
        if (!GameSceneManager.IsCrossScene())
        {
            return;
        }
        m_blackbg.SetActive(false);
        tween.onFinished.Clear();
        mScrollView.gameObject.SetActive(false);
    }

    void GotyeChannelChange(params object[] args)
    {
        CheckGotyeActive();
    }

    void GotyeTalkIng(params object[] args)
    {
    }

    /// <summary>
    /// Null-safe, and calls SetActive only when the state actually changes.
    /// </summary>
    void SetGoActive(Component mono, bool flag)
    {
        if (mono != null && mono.gameObject != null && mono.gameObject.activeSelf != flag)
        {
            mono.gameObject.SetActive(flag);
        }
    }

    private void SetSpriteName(UISprite spr, string name)
    {
        if (spr != null)
        {
            spr.spriteName = name;
        }
    }

    /// <summary>
    /// Expects exactly two arguments, a RedType as int and a bool; red types other than
    /// ChatGuildItem are ignored.
    /// </summary>
    void OnRegistGuildItemRedPoint(params object[] args)
    {
        if (!GameSceneManager.IsCrossScene())
        {
            return;
        }
        if (args == null || args.Length != 2)
        {
            return;
        }

        RedType mtype = (RedType)((int)args[0]);
        bool type = (bool)args[1];
        if (mtype == RedType.ChatGuildItem)
        {
            redpoint.SetActive(type);
        }
    }

    void CheckGotyeActive()
    {
        if (!GameSceneManager.IsCrossScene())
        {
            return;
        }
    }
    /// <summary>
    /// While ActiveFunctionPrompt.bIsCrossWar is set, the flash is forced off whatever isShow says.
    /// </summary>
    public void SetFlashEnable(bool isShow)
    {
        if (!GameSceneManager.IsCrossScene())
        {
            return;
        }
        if (ActiveFunctionPrompt.bIsCrossWar)
        {
            isShow = false;
        }

        m_picAnimation.gameObject.SetActive(isShow);
    }
    /// <summary>
    /// Opens CrossChatPanel unless it is already shown and turns the flash off.
    /// </summary>
    void ShowChatPanel()
    {
        if (!GameSceneManager.IsCrossScene())
        {
            return;
        }
        if (!GUIManager.HasView<CrossChatPanel>())
        {
            GUIManager.ShowView<CrossChatPanel>();
        }
        SetFlashEnable(false);
    }

    /// <summary>
    /// A room is chosen only when LanvaVan reports it created, id 10 for all camps and 9 for own
    /// camp. Otherwise a UI string tip is shown and myChatType stays unchanged.
    /// </summary>
    private void OnClickRoom(GameObject go)
    {
        if (mAllRoom != null && go == mAllRoom.gameObject)
        {
            //全体聊天室
            if (LanvaVan.Instane.isRoomCreate(10))
            {
                SetRoomType(ChatDataManager.ChatType.AllCamp);
                ShowButtonUI(ChatDataManager.ChatType.AllCamp);
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice022"));
            }

        }
        else if (mZhengyinRoom != null && go == mZhengyinRoom.gameObject)
        {
            //阵营聊天室
            if (LanvaVan.Instane.isRoomCreate(9))
            {
                SetRoomType(ChatDataManager.ChatType.OwnCamp);
                ShowButtonUI(ChatDataManager.ChatType.OwnCamp);
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice023"));
            }
        }
    }
    //点击获取自己预先创建好的聊天室类型

    private void SetRoomType(ChatDataManager.ChatType type = ChatDataManager.ChatType.AllCamp)
    {
        // Stores the choice, swaps the room icon and slides the room group back in. Types other
        // than AllCamp and OwnCamp only update myChatType.
        myChatType = type;
        if (myChatType == ChatDataManager.ChatType.AllCamp)
        {
            spRoomAudio.spriteName = "yuyin_suoyou";
            if (mBtnSnailAudio != null)
            {
                ChildMoveIn(mBtnSnailAudio.gameObject);
            }
        }
        else if (myChatType == ChatDataManager.ChatType.OwnCamp)
        {
            spRoomAudio.spriteName = "yuyin_zhenying";
            if (mBtnSnailAudio != null)
            {
                ChildMoveIn(mBtnSnailAudio.gameObject);
            }
        }
    }

    /// <summary>
    /// Plays the object's TweenPosition backwards to slide it in, over one second or instantly when
    /// bReverseImmediately is set. The object must carry a TweenPosition.
    /// </summary>
    public void ChildMoveIn(GameObject obj, bool bReverseImmediately = false)
    {
        if (obj != null)
        {
            TweenPosition twp = obj.GetComponent<TweenPosition>();

            twp.steeperCurves = true;
            twp.method = UITweener.Method.EaseInOut;

            if (bReverseImmediately)
            {
                twp.duration = 0;
            }
            else
            {
                twp.duration = 1.0f;
            }
            twp.PlayReverse();
            // onFinished is cleared after the tween starts and before the handler is added, so
            // only OnFinishedMoveIn remains registered.
            twp.onFinished.Clear();
            EventDelegate.Add(twp.onFinished, OnFinishedMoveIn);
        }
    }

    void OnFinishedMoveOut()
    {
        mIsShowChildren = true;
    }

    void OnFinishedMoveIn()
    {
        mIsShowChildren = false;
    }
    /// <summary>
    /// Plays the TweenPosition forward over one second; mIsShowChildren becomes true only when it
    /// finishes.
    /// </summary>
    public void ChildMoveOut(GameObject obj)
    {
        if (obj != null)
        {
            TweenPosition twp = obj.GetComponent<TweenPosition>();
            twp.steeperCurves = true;
            twp.method = UITweener.Method.EaseInOut;
            twp.duration = 1.0f;
            twp.PlayForward();
            twp.onFinished.Clear();
            EventDelegate.Add(twp.onFinished, OnFinishedMoveOut);
        }
    }

    /// <summary>
    /// 改变一级界面显示
    /// </summary>
    /// <param name="type"></param>
    private void ShowButtonUI(ChatDataManager.ChatType type = ChatDataManager.ChatType.World)
    {
        //全体聊天室
        if (type == ChatDataManager.ChatType.AllCamp)
        {
            // Marks the selected room by giving it one sprite and the other room the second. Any
            // other type, including the World default, changes nothing.
            mAllRoom.spriteName = "xiaoxietiaodi";
            mZhengyinRoom.spriteName = "xuanzhong(1)";
        }
        else if (type == ChatDataManager.ChatType.OwnCamp) //阵营聊天室
        {
            mAllRoom.spriteName = "xuanzhong(1)";
            mZhengyinRoom.spriteName = "xiaoxietiaodi";
        }
    }
    /// <summary>
    /// args[0] must be a bool; the optional args[1] is the tip code string, empty when absent.
    /// Nothing happens without the voiceBg object.
    /// </summary>
    public void ShowRecordingUI(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            bool isShow = (bool)args[0];
            if (mRecordVoiceIng == null)
            {
                return;
            }
            string code = args.Length > 1 ? (string)args[1] : string.Empty;
            ShowRecrdIng(isShow, code);
        }
    }
    /// <summary>
    /// ChatItem.SetVoiceTip gets this panel's name and the current room type along with the show
    /// flag and code.
    /// </summary>
    private void ShowRecrdIng(bool isShow, string code)
    {
        ChatItem.SetVoiceTip(isShow, mRecordVoiceIng, code, "CrossChatMainPanel", myChatType);
    }

    /// <summary>
    /// args[0] must be a bool. Showing the button reapplies myChatType, which also slides the room
    /// group in, and refreshes the highlight.
    /// </summary>
    private void SetSnailMainAudio(params object[] args)
    {
        bool showVoice = (bool)args[0];
        SetGoActive(msprGotye, showVoice);
        if (showVoice)
        {
            SetRoomType(myChatType);
            ShowButtonUI(myChatType);
        }
    }
    /// <summary>
    /// 展示按钮
    /// </summary>
    public void ShowChildRoomType(bool bShow = true, bool bReverseImmediately = false)
    {
        // Opening needs a visible msprGotye and refreshes the autoplay checkmarks as the group
        // slides out. Closing slides it in, instantly when bReverseImmediately is set.
        if (bShow)
        {
            //更新信息            
            if (msprGotye == null || !msprGotye.isVisible)
            {
                return;
            }
            if (mBtnSnailAudio != null)
            {
                ChildMoveOut(mBtnSnailAudio.gameObject);
                ShowAllAudioAute();
            }
        }
        else
        {
            if (mBtnSnailAudio != null)
            {
                ChildMoveIn(mBtnSnailAudio.gameObject, bReverseImmediately);
            }
        }
    }

    /// <summary>
    /// Runs repeatedly while the voice button is held. Once startTime passes defindTime it stops
    /// its own timer, starts recording if the press is still down and the room group is closed, and
    /// clears mClickState. With ticks of about 0.0167 s, the threshold is passed on the 13th tick.
    /// </summary>
    void OnPressVoice(params object[] objs)
    {
        startTime += Time.deltaTime;
        if (objs != null)
        {
            if (startTime > defindTime)
            {
                if (TimerManager.IsHaveTimer(pressRepeatName))
                {
                    TimerManager.DestroyTimer(pressRepeatName);
                }
                if (mIsPress)
                {
                    GameObject go = objs[0] as GameObject;
                    if (msprGotye != null && go != null && go == msprGotye.gameObject && !mIsShowChildren)
                    {
                        OnSpeechPress(go, true);
                    }
                    mClickState = false;
                }
            }
            else
            {
                mClickState = true;
            }
        }

    }

    /// <summary>
    /// True while a hold is still under defindTime, which lets OnClick treat the release as a tap
    /// that toggles the room group.
    /// </summary>
    private bool mClickState = false;

    /// <summary>
    /// Records the press state and restarts the hold timing. Pressing the voice button starts the
    /// polling timer when LanvaVan.AudioPlatform is set, or shows a tip and returns otherwise. Any
    /// other object stops the timer.
    /// </summary>
    public override void OnPress(GameObject go, object param)
    {
        bool ispress = (bool)param;
        mIsPress = ispress;
        startTime = 0;
        if (msprGotye != null && go == msprGotye.gameObject)
        {
            if (LanvaVan.AudioPlatform)
            {
                if (TimerManager.IsHaveTimer(pressRepeatName))
                {
                    TimerManager.DestroyTimer(pressRepeatName);
                }
                // The timer passes go to OnPressVoice, which compares it with msprGotye before
                // recording.
                TimerManager.AddTimerRepeat(pressRepeatName, 0f, OnPressVoice, go);
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice019"));
                return;
            }

        }
        else
        {
            if (TimerManager.IsHaveTimer(pressRepeatName))
            {
                TimerManager.DestroyTimer(pressRepeatName);
            }
        }
        // Releasing the voice button ends a recording unless the room group is open.
        if (msprGotye != null && go == msprGotye.gameObject)
        {
            if (!ispress)
            {
                if (LanvaVan.AudioPlatform && !mIsShowChildren)
                {
                    OnSpeechPress(go, false);
                }
            }
        }
        //世界广播的背景
        if (m_blackbg != null && m_blackbg.gameObject == go)
        {
            // Any press event on the dark background, down or up, opens the chat panel.
            ShowChatPanel();
        }


    }
    /// <summary>
    /// Starts recording on press and ends it on release, on the channel that matches myChatType,
    /// and stops the press timer either way. Exceptions are caught and discarded.
    /// </summary>
    void OnSpeechPress(GameObject go, bool isPressed)
    {
        try
        {
            //开始录音
            if (isPressed && go == msprGotye.gameObject)
            {
                if (LanvaVan.AudioPlatform)
                {
                    // The drag distance and cancel flag are zeroed so OnDrag measures from this
                    // press.
                    inputMouse = 0;

                    isOutRane = false;
                    bool success = false;
                    //判断当前是滑屏还是按住（现在只剩下世界、私聊、阵营）
                    if (myChatType == ChatDataManager.ChatType.Complex)
                    {
                        // Complex records on channel 2; other types pass their own enum value, and
                        // the recording tip shows only if the start succeeded.
                        success = LanvaVan.Instane.SnailAudioMessageStart(2);
                        ShowRecrdIng(success, ChatItem.voiceStateName_003);
                    }
                    else
                    {
                        success = LanvaVan.Instane.SnailAudioMessageStart((int)myChatType);
                        ShowRecrdIng(success, ChatItem.voiceStateName_003);
                    }
                }
                else
                {
                    SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice019"));
                }
            }
            //结束录音
            else if (LanvaVan.AudioPlatform && go == msprGotye.gameObject)
            {
                // World and Complex end on channel 2 and the rest on their enum value. isOutRane
                // tells the end call whether the drag crossed the cancel line.
                ShowRecrdIng(false, string.Empty);
                if ((int)myChatType == (int)ChatDataManager.ChatType.World || myChatType == ChatDataManager.ChatType.Complex)
                {
                    LanvaVan.Instane.SnailAudioMessageEnd(2, isOutRane);
                }
                else
                {
                    LanvaVan.Instane.SnailAudioMessageEnd((int)myChatType, isOutRane);
                }
            }

            if (TimerManager.IsHaveTimer(pressRepeatName))
            {
                TimerManager.DestroyTimer(pressRepeatName);
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Clicks within defindTime of the last one on the same sender are ignored by
    /// ButtonCoolTimerManager.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        //避免按键或鼠标滑轮过快时，多次触发
        if (!Instance.Get<ButtonCoolTimerManager>().Click(sender, defindTime))
        {
            return;
        }
        //如果当前自动语音界面是激活的，且不是点击的自动语音界面，那么现在需要隐藏
        if (sender != msprGotye.gameObject && !IsClickAutoBtn(sender) && mIsShowChildren)
        {
            // A click anywhere except the voice button or an autoplay background closes an open
            // room group.
            ShowChildRoomType(false);
        }
        if (sender == chatBtn)
        {
            ShowChatPanel();
        }
        else if (mClickState && msprGotye != null && sender == msprGotye.gameObject)
        {
            // Only a short tap toggles the room group; a hold that reached recording left
            // mClickState false.
            if (LanvaVan.AudioPlatform)
            {
                if (!mIsShowChildren)
                {
                    ShowChildRoomType(true);
                }
                else
                {
                    ShowChildRoomType(false);
                }
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UIVoice019"));
            }
            if (TimerManager.IsHaveTimer(pressRepeatName))
            {
                TimerManager.DestroyTimer(pressRepeatName);
            }

        }
        else if (IsClickAutoBtn(sender))
        {
            // Clicking a room's Background toggles that room's autoplay.
            OnClickAudioAute(sender);
        }

    }
    /// <summary>
    /// Acts only while the voice button is recording. Drag y is summed into inputMouse, and
    /// crossing SnailAudioTools.cancalY in either direction flips isOutRane and swaps the tip
    /// between voiceStateName_003 and voiceStateName_004. The tip changes only on a crossing, not
    /// on every drag event.
    /// </summary>
    public override void OnDrag(GameObject sender, object param)
    {
        //只有长按才会产生滑屏的表现
        if (sender == msprGotye.gameObject && LanvaVan.Instane.PlayAudioState == AudioMessageState.RECORDING)
        {
            inputMouse += ((Vector2)param).y;
            if (inputMouse <= SnailAudioTools.cancalY && isOutRane)
            {
                isOutRane = false;
                object[] pramaters = new object[2];
                pramaters[0] = true;
                pramaters[1] = ChatItem.voiceStateName_003;
                ShowRecordingUI(pramaters);
            }
            else if (inputMouse > SnailAudioTools.cancalY && !isOutRane)
            {
                isOutRane = true;
                object[] pramaters = new object[2];
                pramaters[0] = true;
                pramaters[1] = ChatItem.voiceStateName_004;
                ShowRecordingUI(pramaters);
            }
        }
    }

    #region    预国播放

    /// <summary>
    /// 判断滑动得到的是否是对应的滑动物
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    private bool IsClickAutoBtn(GameObject obj)
    {
        // True only for the Background objects registered in OnStart.
        return mAutoVoiceBtnDic.ContainsKey(obj);
    }

    /// <summary>
    /// 检查当前是否需要自动播放
    /// </summary>
    /// <param name="obj"></param>
    private void OnClickAudioAute(GameObject obj)
    {
        // Reads the current autoplay flag for the mapped type from DragonAudio and writes its
        // inverse to both the checkmark and DragonAudio, so autoplay on becomes checkmark hidden
        // and autoplay off.
        ChatDataManager.ChatType key;
        if (mAutoVoiceBtnDic.TryGetValue(obj, out key))
        {
            //更新按钮状态
            bool bAuto = DragonAudio.bAytoPlay((int)key);
            SetAutoAudioUi(obj, !bAuto);
            //设置自动播放
            SetAutoAudioState(!bAuto, key);
        }
    }

    /// <summary>
    /// 展示所有
    /// </summary>
    private void ShowAllAudioAute()
    {
        // Walks the map by index and sets each checkmark from the stored autoplay flag.
        for (int i = 0; i < mAutoVoiceBtnDic.Count; i++)
        {
            GameObject obj = mAutoVoiceBtnDic.GetKey(i);
            ChatDataManager.ChatType key = mAutoVoiceBtnDic.GetValue(i);
            //获取当前状态
            bool bAuto = DragonAudio.bAytoPlay((int)key);
            SetAutoAudioUi(obj, bAuto);
        }
    }

    /// <summary>
    /// 改变UI图表是否显示
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="nowIsShow"></param>
    private void SetAutoAudioUi(GameObject obj, bool nowIsShow)
    {
        // The Checkmark is looked up under the Background's parent, the room button, not under the
        // Background itself.
        if (obj != null)
        {
            Transform pTran = obj.transform.parent;
            //找到最外面层            
            if (pTran != null)
            {
                Transform childImg = pTran.FindChild("Checkmark");
                if (childImg != null)
                {
                    //显示或不显示图表
                    childImg.gameObject.SetActive(nowIsShow);
                }
            }
        }
    }
    private void SetAutoAudioState(bool nowIsShow, ChatDataManager.ChatType fType)
    {
        // Stores the autoplay flag in DragonAudio, keyed by the chat type as an int.
        DragonAudio.SetAutoplay((int)fType, nowIsShow);
    }
    #endregion   预国播放
}
