/// <summary>
/// Holds one chat message's sender, channel, text and timing, and turns them into display strings
/// for a chat list, while UrlData builds and parses the bracketed [url=...] link markup embedded in
/// those strings. Each ChatInfo takes a sequence number from a static counter when constructed.
/// Setting name compares it with the current player's Name property to flag the player's own
/// messages. realName picks a header template per chat type and wraps the sender in a Name link
/// through UrlData.Format, and realText wraps the body in a per-channel template. FormatUrlData
/// splits the comma-separated payload that the Format overloads write after url= back into a
/// UrlData.
/// </summary>
public class ChatInfo
{
    bool m_isMainPlayer;
    int m_vip;
    int m_GuildTitle;
    int m_CountryTitle;
    string m_guildName;
    ChatDataManager.ChatType m_type;
    public ChatDataManager.MessageType messageType;
    long m_time;
    string m_targetName;
    string m_name;
    int m_nation;
    int m_serverID;
    string m_text;
    string m_messageUrl;
    int m_spanTime;
    bool bAudioToText;
    public bool mIsFirstRead;
    /// <summary>
    /// Shared by all instances; each constructor takes the current value and increments it, so
    /// index reflects creation order starting at 0.
    /// </summary>
    static int TotalIndex = 0;
    string mModelId;
    int m_index;
    public ChatInfo()
    {
        NextIndex();
    }
    /// <summary>
    /// Assigns name and text through their setters, so the main-player flag is computed and
    /// newlines are stripped; targetName and modelId are stored as given.
    /// </summary>
    public ChatInfo(ChatDataManager.ChatType type,string name,string text,string modelId,string targetName,string messageUrl)
    {
        NextIndex();
        this.type = type;
        m_targetName = targetName;
        this.name = name;
        this.text = text;
        this.MessageUrl = messageUrl;
        mModelId = modelId;
    }

    /// <summary>
    /// Set only by the name setter and never cleared, so it stays true even if name is later
    /// changed to another player.
    /// </summary>
    public bool IsMainPlayer
    {
        get { return m_isMainPlayer; }
    }
    public int vip
    {
        get
        {
            return m_vip;
        }
        set
        {
            m_vip = value;
        }
    }

    public int GuildTitle
    {
        get
        {
            return m_GuildTitle;
        }
        set
        {
            m_GuildTitle = value;
        }
    }

    public int CountryTitle
    {
        get
        {
            return m_CountryTitle;
        }
        set
        {
            m_CountryTitle = value;
        }
    }
    /// <summary>
    /// Builds a new Name-type UrlData on every read, so changes made to the returned object are not
    /// kept.
    /// </summary>
    public UrlData urlData
    {
        get
        {
            return new UrlData(UrlData.UrlType.Name,name);
        }
    }
    /// <summary>
    /// realName checks this to drop the guild-title prefix for World messages and for types handled
    /// by its final branch.
    /// </summary>
    public bool isKing
    {
        get
        {
            return m_CountryTitle == 5;
        }
    }
    public string guildName
    {
        get
        {
            return m_guildName;
        }
        set
        {
            m_guildName = value;
        }
    }
    public ChatDataManager.ChatType type
    {
        get
        {
            return m_type;
        }
        set
        {
            m_type = value;
        }
    }
    /// <summary>
    /// Zero means unset. The first read stamps it with GameDefine.GetTotleSeconds() and keeps that
    /// value, so a message never given a time gets the moment it was first read.
    /// </summary>
    public long time
    {
        get
        {
            if (m_time == 0)
            {
                m_time = GameDefine.GetTotleSeconds();
            }
            return m_time;
        }
        set
        {
            m_time = value;
        }

    }
    /// <summary>
    /// Unlike time, this does not stamp a missing value; it returns an empty string until time is
    /// set or read once.
    /// </summary>
    public string showTime
    {
        get
        {
            if (m_time == 0)
                return string.Empty;
            return GameDefine.ConverLocSecsToTime(m_time);

        }
    }
    public string targetName
    {
        get
        {
            return m_targetName;
        }
        set
        {
            m_targetName = value;
        }
    }
    public string name
    {
        get
        {
            return m_name;
        }
        set
        {
            m_name = value;
            // Looks up the current player on every assignment; if there is no player yet, the flag
            // is left unchanged.
            ZenvaLor.Interface.IGameObj m_player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (m_player != null)
            {
                string m_strName = string.Empty;
                // Equals is an exact, case-sensitive match, so a name that differs only in letter
                // case leaves the flag false.
                m_player.QueryPropStringW("Name", ref m_strName);
                if (m_strName.Equals(m_name))
                {
                    m_isMainPlayer = true;
                }
            }
        }
    }
    public int nation
    {
        get
        {
            return m_nation;
        }
        set
        {
            m_nation = value;
        }
    }
    public int ServerID
    {
        get
        {
            return m_serverID;
        }
        set
        {
            m_serverID = value;
        }
    }
    public string text
    {
        get
        {
            return m_text;
        }
        set
        {
            // Removes every "\n" so the message renders on one line; "\r" is not touched, so a
            // "\r\n" pair leaves a "\r". A null value throws at IndexOf.
            if (value.IndexOf("\n") > -1)
            { 
                m_text = value.Replace("\n", string.Empty);
            }
            else
            {
                m_text = value;
            }
        }
    }
    public string MessageUrl
    {
        get { return m_messageUrl; }
        set { m_messageUrl = value; }
    }
    public int SpanTime
    {
        get { return m_spanTime; }
        set { m_spanTime = value; }
    }

    public bool AudioToText
    {
        get { return bAudioToText; }
        set { bAudioToText = value; }
    }

    /// <summary>
    /// Builds the sender header shown before the text. System and Faction_System messages have no
    /// header. For Private messages the header reads "to target" when the local player sent it, and
    /// otherwise shows the sender link with the nation name.
    /// </summary>
    public string realName
    {
        get
        {
            if (this.type == ChatDataManager.ChatType.System || this.type == ChatDataManager.ChatType.Faction_System)
            {
                return string.Empty;
            }
            else if (this.type == ChatDataManager.ChatType.Private)
            {
                if (this.IsMainPlayer)
                {
                    return TextManager.GetString("ui_chat_to", targetName);
                }
                else
                {
                    return TextManager.GetString("ui_chat_from_info", UrlData.Format(UrlData.UrlType.Name, name), NationData.GetNationName(nation));
                }
            }
            else if (this.type == ChatDataManager.ChatType.Faction)
            {
                // A GuildTitle of zero or more selects the titled template, with the key built as
                // "GuildLevel" plus the number, so 2 gives "GuildLevel2". Negative values use the
                // plain template.
                if (GuildTitle >= 0)
                {
                    return TextManager.GetString("ui_chat_name_faction_title", TextManager.GetString("GuildLevel" + GuildTitle), UrlData.Format(UrlData.UrlType.Name, name));
                }
                else
                {
                    return TextManager.GetString("ui_chat_name_faction", UrlData.Format(UrlData.UrlType.Name, name));
                }
            }
            else if (this.type == ChatDataManager.ChatType.World)
            {
                // Only messages without a MessageUrl can show a guild title, and isKing suppresses
                // it. With a MessageUrl, the plain world template with nation is used.
                if (string.IsNullOrEmpty(MessageUrl))
                {
                    if (!isKing && GuildTitle >= 0)
                    {
                        return TextManager.GetString("ui_chat_name_world_title", TextManager.GetString("GuildLevel" + GuildTitle), UrlData.Format(UrlData.UrlType.Name, name), TextManager.GetString("UI10171", NationData.GetNationName(nation)));
                    }
                    else
                    {
                        return TextManager.GetString("ui_chat_name_world", UrlData.Format(UrlData.UrlType.Name, name), TextManager.GetString("UI10171", NationData.GetNationName(nation)));
                    }
                }
                else
                {
                    return TextManager.GetString("ui_chat_name_world", UrlData.Format(UrlData.UrlType.Name, name), TextManager.GetString("UI10171", NationData.GetNationName(nation)));
                }
            }
            else if (this.type == ChatDataManager.ChatType.AllCamp)
            {
                // Starts with the raw nation. When a MessageUrl is present, it becomes 0 if the
                // sender's nation equals the local role's Camp property and 1 otherwise, and
                // GetCampString receives that instead.
                int CampType = nation;
                if (!string.IsNullOrEmpty(MessageUrl))
                {
                    if (nation == CHelper.QueryPropertyInt(ObjectManager.mRole, "Camp", 0))
                    {
                        CampType = 0;
                    }
                    else
                    {
                        CampType = 1;
                    }
                }
                return TextManager.GetString("ui_chat_name_world", UrlData.Format(UrlData.UrlType.Name, name), ChatDataManager.GetCampString(CampType));
            }
            else if (this.type == ChatDataManager.ChatType.OwnCamp)
            {
                return TextManager.GetString("ui_chat_name_faction", UrlData.Format(UrlData.UrlType.Name, name));
            }
            else
            {
                // Handles any type not matched above, such as Country, Team and AllServerHorn. It
                // follows the World rules but uses the "other" templates without a nation; a
                // MessageUrl still switches to the world template with nation.
                if (string.IsNullOrEmpty(MessageUrl))
                {
                    if (!isKing && GuildTitle >= 0)
                    {
                        return TextManager.GetString("ui_chat_name_other_title", TextManager.GetString("GuildLevel" + GuildTitle), UrlData.Format(UrlData.UrlType.Name, name));
                    }
                    else
                    {
                        return TextManager.GetString("ui_chat_name_other", UrlData.Format(UrlData.UrlType.Name, name));
                    }
                }
                else
                {
                    return TextManager.GetString("ui_chat_name_world", UrlData.Format(UrlData.UrlType.Name, name), TextManager.GetString("UI10171", NationData.GetNationName(nation)));
                }
            }
        }
    }

    /// <summary>
    /// Wraps text in a per-channel template. OwnCamp reuses the faction template, and AllServerHorn
    /// and any unlisted type use the world template.
    /// </summary>
    public string realText
    {
        get
        {
            switch (this.type)
            {
                case ChatDataManager.ChatType.System:
                    return TextManager.GetString("ui_chat_system", text);
                case ChatDataManager.ChatType.Private:
                    return TextManager.GetString("ui_chat_whisper", text);
                case ChatDataManager.ChatType.Country:
                    return TextManager.GetString("ui_chat_country", text);
                case ChatDataManager.ChatType.Faction:
                    return TextManager.GetString("ui_chat_faction", text);
                case ChatDataManager.ChatType.Faction_System:
                    return TextManager.GetString("ui_chat_faction_system", text);
                case ChatDataManager.ChatType.Team:
                    return TextManager.GetString("ui_chat_team", text);
                case ChatDataManager.ChatType.OwnCamp:
                    return TextManager.GetString("ui_chat_faction", text);
                case ChatDataManager.ChatType.World:
                case ChatDataManager.ChatType.AllServerHorn:
                    return TextManager.GetString("ui_chat_world", text);
                default:
                    return TextManager.GetString("ui_chat_world", text);
            }
        }
    }

    public string modelId
    {
        get
        {
            return mModelId;
        }
        set
        {
            mModelId = value;
        }
    }
    public int index
    {
        get
        {
            return m_index;
        }
    }
    /// <summary>
    /// Post-increment, so the first ChatInfo created gets index 0, the next 1, and so on.
    /// </summary>
    void NextIndex()
    {
        m_index = TotalIndex++;
    }

    /// <summary>
    /// Refills this instance from stored history fields through the property setters, so name
    /// updates the main-player flag again and text is stripped of newlines again. A time of 0
    /// leaves the value to be stamped on first read.
    /// </summary>
    public void CloneHistoryInfo(ChatDataManager.ChatType type, string name, string guildName,
    int vip, int countryTitle, int guildTitle,
    string modelId,
    long time, int ination, string text)
    {
        this.type = type;
        this.name = name;
        this.guildName = guildName;
        this.GuildTitle = guildTitle;
        this.modelId = modelId;
        this.targetName = targetName;
        this.nation = ination;
        this.CountryTitle = countryTitle;
        this.vip = vip;
        this.time = time;
        this.text = text;
    }
    /// <summary>
    /// Two messages count as the same when ChatGrid.CompareChatInfoTime returns 0 and both name and
    /// type match; text is not part of the comparison.
    /// </summary>
    public bool IsEqualInfo(ChatInfo other)
    {
        if(ChatGrid.CompareChatInfoTime(this, other) == 0
            && this.name == other.name
            && this.type == other.type
            )
            return true;
        return false;
    }
}

/// <summary>
/// Carries the fields of one chat link, filled according to type. Name links use only name. RedPack
/// links use name, id (holding the nation), value, time and uid. Other types use id and, when
/// present, itemid.
/// </summary>
public class UrlData
{
    public UrlData.UrlType type;

    public string name;
    public string id;
    public int quality;
    public string value;
    public long time;
    public string uid;
    public int job;
    public int sex;
    /// <summary>
    /// Starts empty, so ToString writes an empty fourth field instead of null when no item id was
    /// set.
    /// </summary>
    public string itemid = string.Empty;

    public UrlData(UrlData.UrlType type, string name)
    {
        this.type = type;
        this.name = name;
    }

    public UrlData(UrlData.UrlType type, string name, int job)
    {
        this.type = type;
        this.name = name;
        this.job = job;
    }

    public UrlData(UrlData.UrlType type, string name, int job, int sex)
    {
        this.type = type;
        this.name = name;
        this.job = job;
        this.sex = sex;
    }

    public UrlData(UrlData.UrlType type, string name, string id)
    {
        this.type = type;
        this.name = name;
        this.id = id;
    }

    /// <summary>
    /// Stores the nation string in id and the red packet type in value; FormatUrlData reads them
    /// back from the third and fourth fields.
    /// </summary>
    public UrlData(UrlData.UrlType type, string name, string nation, string redpacktype, long time, string uid)
    {
        this.type = type;
        this.name = name;
        this.id = nation;
        this.value = redpacktype;
        this.time = time;
        this.uid = uid;
    }

    /// <summary>
    /// Returns a bracketed label with no link markup. Quality is applied through LabelTool.Quality
    /// only for Equip, Props and Fuwen.
    /// </summary>
    public string ShowText
    {
        get
        {
            return WarpName(this.type, this.name, quality);
        }

    }
    /// <summary>
    /// Name links use the short payload "type,name". Every other type uses "type,id,itemid,name",
    /// which FormatUrlData can split back into a UrlData.
    /// </summary>
    public override string ToString()
    {
        if (this.type == UrlData.UrlType.Name)
        {
            return Format(this.type, this.name, quality);
        }
        return Format(this.type, this.name, this.id, itemid, quality);
    }

    /// <summary>
    /// The payload is the numeric type, a comma and the name; for example, Name with "abc" gives
    /// [[url=0,abc]abc[/url]]. Item types show the name through LabelTool.Quality, and LinkUrl
    /// omits the outer brackets.
    /// </summary>
    public static string Format(UrlData.UrlType type, string name, int quality = 0)
    {
        string urlText = UtilTools.StringBuilder(((int)type).ToString(), ",", name);
        string link;
        if (type == UrlType.Equip || type == UrlType.Props || type == UrlType.Fuwen)
        {
            string qualityText = LabelTool.Quality(name, quality);
            link = string.Format("[[url={0}]{1}[/url]]", urlText, qualityText);
        }
        else if (type == UrlType.LinkUrl)
        {
            link = string.Format("[url={0}]{1}[/url]", urlText, LabelTool.Quality(name, quality));
        }
        else
        {
            link = string.Format("[[url={0}]{1}[/url]]", urlText, name);
        }
        return link;
    }

    /// <summary>
    /// Writes the four-field payload "type,id,itemid,name"; Props with id 7, an empty itemid and
    /// name abc gives "2,7,,abc". LinkUrl also underlines the name with [u] tags before quality is
    /// applied. A comma inside any field shifts the fields that FormatUrlData reads back.
    /// </summary>
    public static string Format(UrlData.UrlType type, string name, string id, string itemid, int quality = 0)
    {
        string link = string.Empty;
        string urlText = UtilTools.StringBuilder(((int)type).ToString(), ",", id, ",", itemid, ",", name);
        if (type == UrlType.Equip || type == UrlType.Props || type == UrlType.Fuwen)
        {
            link = string.Format("[[url={0}]{1}[/url]]", urlText, LabelTool.Quality(name, quality));
        }
        else if (type == UrlType.LinkUrl)
        {
            link = string.Format("[url={0}]{1}[/url]", urlText, LabelTool.Quality(UtilTools.StringBuilder("[u]", name, "[/u]"), quality));
        }
        else
        {
            link = string.Format("[[url={0}]{1}[/url]]", urlText, name);
        }
        return link;
    }

    /// <summary>
    /// Splits on commas and takes the numeric type from the first field. A string with fewer fields
    /// than its type needs throws IndexOutOfRangeException when indexed.
    /// </summary>
    public static UrlData FormatUrlData(string value)
    {
        string[] strs = value.Split(',');
        UrlData.UrlType type = (UrlData.UrlType)UtilTools.IntParse(strs[0]);
        if (type == UrlData.UrlType.Name)
        {
            string name = strs[1];
            return new UrlData(type, name);
        }
        else if (type == UrlData.UrlType.RedPack)
        {
            string name = strs[1];
            string nation = strs[2];
            string redtype = strs[3];
            long totime = UtilTools.LongParse(strs[4]);
            string uid = strs[5];
            return new UrlData(type, name, nation, redtype, totime, uid);
        }
        else
        {
            string id = strs[1];
            // The non-Name branch reads the first field after the type as UrlData.id. In the
            // four-field layout "type,id,itemid,name" from the id overload, the third field is
            // itemid and the fourth is the name; a three-field string keeps the name third.
            UrlData data = new UrlData(type, strs[2], id);
            if (strs.Length > 3)
            {
                data.itemid = strs[2];
                data.name = strs[3];
            }
            return data;
        }
    }

    /// <summary>
    /// Surrounds the text with square brackets; only the three item types pass it through
    /// LabelTool.Quality first.
    /// </summary>
    public static string WarpName(UrlType type, string text, int quality = 0)
    {
        switch (type)
        {
            case UrlType.Equip:
            case UrlType.Props:
            case UrlType.Fuwen:
            string qualityText = LabelTool.Quality(text, quality);
            return UtilTools.StringBuilder("[", qualityText, "]");
            default:
            return UtilTools.StringBuilder("[", text, "]");
        }
    }
    /// <summary>
    /// These numbers are written into link payloads as text and parsed back by FormatUrlData, so
    /// renumbering a member changes how links already stored in chat text are read.
    /// </summary>
    public enum UrlType
    {
        Name = 0,
        Equip = 1,
        Props = 2,
        Team = 3,
        RedPack = 4,
        TeamActivityProp = 5,
        ShowGuildGift = 6,
        NewPeopleGift = 7,
        Fuwen = 8,
        PetExplore = 9,
        HelpDrink = 10,
        CVCWar=11,
        LinkUrl = 12
    }
}
