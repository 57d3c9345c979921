/*
 * Holds the client's settings as static state that start-up fills step by step. SetUpdaterAddress
 * picks the updater address from the Login text, and GetConfigAddress builds the settings address
 * from it. The downloaded texts then go to SetUpdateGuideInfo, SetCustomInfoList, SetWordsInfo,
 * SetServerNotice, SetShopList and SetServerList. Every XML parser goes through LoadXml, so empty
 * or malformed text leaves the matching state empty instead of throwing. CustomInfo items reach
 * fields by reflection on their names, and InitMenuShow later applies the items for one server on
 * top of them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using UnityEngine;

/// <summary>
/// The client's settings: the paths and versions set at the start, the updater address read from
/// Resources/Local/Config/Login, and the files the start downloads from it: the updater settings
/// (Config_Android.xml), the custom settings (CustomInfo.xml, whose items set the fields of the
/// same name), the updater's words (Language.xml), the notice, the shop list and the server list.
/// </summary>
public class Config
{
    /// <summary>
    /// One updater address of the Login file: its id, its domain address and its IP address.
    /// </summary>
    public class GameAddress
    {
        public string strID = string.Empty;
        public string strDomainAddress = string.Empty;
        public string strIPAddress = string.Empty;
    }

    /// <summary>
    /// The region of a server of the server list; RegionId counts from 1.
    /// </summary>
    public class RegionServerInfo
    {
        public string RegionId = string.Empty;
        public string RegionName = string.Empty;
    }

    #region platform
    /// <summary>
    /// These are read from Unity on every call, not cached. In the editor, Application.platform is
    /// the editor's own platform, so bAndroid and bIPhone are false there even when the build
    /// target is a phone.
    /// </summary>
    public static bool bEditor { get { return Application.isEditor; } }
    public static bool bWin { get { return Application.platform == RuntimePlatform.WindowsPlayer; } }
    public static bool bMac { get { return Application.platform == RuntimePlatform.OSXPlayer; } }
    public static bool bAndroid { get { return Application.platform == RuntimePlatform.Android; } }
    public static bool bIPhone { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }

    public static string ScreenResolution { get { return Screen.width + "*" + Screen.height; } }
    #endregion

    #region custom settings (CustomInfo.xml items of the same name)
    /// <summary>
    /// SetField finds these fields by their exact, case-sensitive name. Renaming one changes which
    /// CustomInfo key sets it, and a key that matches no field is only kept in mCustomValues.
    /// </summary>
    public static string gameId = "0";
    public static string channelId = string.Empty;
    public static string appid = string.Empty;
    public static string appkey = string.Empty;
    public static bool debug;
    public static bool bANYSDK;
    public static bool bAppStore;
    public static bool bNeedDataCollect;
    public static bool bSdkTraceLog;
    public static bool bCanSwithAccount;
    public static string ClientInstallUrl = string.Empty;
    public static string payCallBackURL = string.Empty;
    public static string registerServerUrl = string.Empty;
    public static string pushServiceIP = string.Empty;
    public static string pushServicePOST = string.Empty;
    public static string pushPhoneTypeName = string.Empty;
    public static string wxAndroidId = string.Empty;
    public static string strAppStoreID = string.Empty;
    public static string AgentId = string.Empty;
    public static string operatorChannelId = string.Empty;
    public static string DefaultBundleIdentifier = string.Empty;
    /// <summary>
    /// These defaults hold until a CustomInfo item of the same name replaces them. ConfigXMLPath is
    /// the folder GetConfigAddress puts between the updater domain and the file name.
    /// </summary>
    public static string BundleIDSuffix = ".";
    public static string ConfigXMLPath = "/Config";
    public static string strNoticeName = "Notice.xml";
    public static string LaunchName = "Launch";
    public static string FrameAddress = string.Empty;
    public static string EventPreventWallowUrl = string.Empty;
    public static string GameInfoURL = string.Empty;
    public static string GameInfoRect = string.Empty;
    public static string Weixin_Link_Url = string.Empty;
    public static string WeChatShareImgUrl = string.Empty;
    public static string strGoogleAccount = "@gmail";
    public static string strTwNotionConfig = string.Empty;
    public static string strTwNotionUrl = string.Empty;
    public static string strTwFBAndroidApkUrl = string.Empty;
    public static string strTwFBImgUrl = string.Empty;
    public static string FaceBook_Share_strTitle = string.Empty;
    public static string FaceBook_Share_strContent = string.Empty;
    public static string FaceBook_Share_imageUrl = string.Empty;
    public static string FaceBook_Share_contentUrl = string.Empty;
    public static string VK_Share_strTitle = string.Empty;
    public static string VK_Share_strContent = string.Empty;
    public static string VK_Share_imageUrl = string.Empty;
    public static string VK_Share_contentUrl = string.Empty;
    /// <summary>
    /// "id:value,id:value" gifts of the shares.
    /// </summary>
    public static string share_Gift_1 = string.Empty;
    public static string share_Gift_2 = string.Empty;
    public static string Pc_UrlTC = string.Empty;
    public static string Pc_RechargeUrl = string.Empty;
    public static string Pc_BackendUrl = string.Empty;
    public static string Pc_FontendUrl = string.Empty;
    public static string Pc_Merchantid = string.Empty;
    public static string Pc_DESCryptoKey = string.Empty;
    public static string Pc_DESCryptoIV = string.Empty;
    public static string errorCollectUrl = string.Empty;
    public static int mSnailVoiceAppId;
    public static bool IsUseVoice;
    public static bool getAudioToText;
    public static int VoiceWorldTimeLimit;
    public static int VoiceCountryTimeLimit;
    public static int VoiceTranslateTimeLimit;
    public static bool IsScanCodeOpen;
    /// <summary>
    /// "1" shows the GM entry, "1" shows the frame rate, "0" hides the special gem slot.
    /// </summary>
    public static string IsGMOpen = "0";
    public static string isOpenFPS = "0";
    public static string IsSpecialGemOpen = "1";
    /// <summary>
    /// These are private, but SetField also looks up non-public fields, so CustomInfo items can
    /// still set them. Other code reads them through GetOpenVideo, GetQRCodeLogin and
    /// IsOpenPkLimit.
    /// </summary>
    static bool OpenVideo;
    static bool QRCodeLogin;
    static bool OpenPkLimit;

    /// <summary>
    /// Feature switches; the server may turn them on and off later.
    /// </summary>
    public static bool functionBtn_CDKey = true;
    public static bool functionBtn_PetMain = true;
    public static bool functionBtn_Rechange = true;
    public static bool functionBtn_BlackMarket = true;
    public static bool functionBtn_BattleWar = true;
    public static bool functionBtn_GangWar = true;
    public static bool functionBtn_TeacherAndPupil = true;
    public static bool functionBtn_LoveMain = true;
    public static bool functionBtn_NationalBanquet = true;
    public static bool functionBtn_ChangeJob = true;
    public static bool functionBtn_ExchangeShop = true;
    public static bool functionBtn_MountBoold = true;
    public static bool functionBtn_TheFirstMyth = true;
    public static bool functionBtn_PetReincarnated = true;
    public static bool functionBtn_GangResourcesWar = true;
    public static bool functionBtn_NationWar = true;
    public static bool functionBtn_EnableChangeNewJob = true;
    public static bool functionBtn_SmeltEquip = true;
    public static bool functionBtn_zalrerix_coin = true;
    public static bool functionBtn_vk_invite = true;
    public static bool functionBtn_SendFlower = true;
    public static bool functionBtn_1vs1 = true;
    public static bool functionBtn_25vs25 = true;

    /// <summary>
    /// Account check lists of the SDK, by key "1" and "2".
    /// </summary>
    public static Dictionary<string, List<string>> accInfo = new Dictionary<string, List<string>>();
    /// <summary>
    /// Device models by the image quality they get.
    /// </summary>
    public static DictionaryEx<int, List<string>> mDeviceQualityConfig = new DictionaryEx<int, List<string>>();
    #endregion

    #region state of the start and the session
    /// <summary>
    /// Any CustomInfo key that names one of these fields also sets it, because SetField matches
    /// every static field of this class, public or not.
    /// </summary>
    public static bool mbDynamicRes;
    public static bool mbMd5;
    public static bool mbVerifyVersion;
    public static bool mbEnableCatcher;
    public static bool bisOpenCommentValue;
    public static bool ConfigLoaded;
    public static bool bGameInitFailed;
    public static bool ErrorLogPhoneOpen = true;
    public static string strCollectUrl = string.Empty;
    public static string BundleIdentifier = string.Empty;
    public static string strChannelUniqueName = string.Empty;
    public static string strAdressId = string.Empty;
    public static string channelName = string.Empty;
    public static string version = string.Empty;
    public static string phoneType = string.Empty;
    public static string cid = string.Empty;
    public static string idfa = string.Empty;
    public static string mstrMacAddress = string.Empty;
    public static string mstrShopData = string.Empty;
    public static string mstrServerNotice = string.Empty;
    public static string serverId = string.Empty;
    public static string serverName = string.Empty;
    public static string curreRoleName = string.Empty;
    public static bool isFirstLogin;
    public static bool isServerReconnect;
    public static bool isPickGuildReward;
    public static bool bGoogleAccount;
    /// <summary>
    /// SetCacheVersion writes this value, and it is 0 when the version has no usable digits.
    /// </summary>
    public static int iCacheVersion;
    /// <summary>
    /// SetServerList rebuilds this map keyed by server ID, and InRegionServer reads it.
    /// </summary>
    public static Dictionary<string, RegionServerInfo> mRegionServersDic = new Dictionary<string, RegionServerInfo>();
    #endregion

    /// <summary>
    /// These are private but still static strings, so a CustomInfo item of the same name would
    /// overwrite them through SetField.
    /// </summary>
    static string mstrStreamSuffix = string.Empty;
    static string mstrAssetBundleRootPath = string.Empty;
    static string mstrStreamRootPath = string.Empty;
    static string mstrAssetBundleStreamRootPath = string.Empty;
    static string mstrSourceRootPath = string.Empty;
    static string mstrLocalVersion = string.Empty;
    static string mstrLocalNumberVersion = string.Empty;
    static string mstrVersionUseage = string.Empty;
    static string mstrInstallationVersion = string.Empty;
    static string mstrResourceVersion = string.Empty;
    static string mstrGoogleId = string.Empty;
    static string mstrServerList = string.Empty;

    static List<GameAddress> mUpdaterAddresses = new List<GameAddress>();
    /// <summary>
    /// This stays null until SetUpdaterAddress finds an Address element. While it is null,
    /// GetConfigAddress leaves out the domain.
    /// </summary>
    static GameAddress mUpdaterAddress;
    /// <summary>
    /// This stays null until SetUpdateGuideInfo parses a file, and GetUpdaterConfig returns empty
    /// while it is null.
    /// </summary>
    static XmlDocument mUpdaterConfig;
    /// <summary>
    /// This holds the raw values of the items without Server. A repeated key keeps the last value.
    /// </summary>
    static Dictionary<string, string> mCustomValues = new Dictionary<string, string>();
    /// <summary>
    /// The pairs are kept in file order as "server|key", so InitMenuShow applies a later item of
    /// the same key after an earlier one.
    /// </summary>
    static List<KeyValuePair<string, string>> mServerCustomValues = new List<KeyValuePair<string, string>>();
    /// <summary>
    /// This map is never cleared, so each SetWordsInfo call merges into the words already loaded.
    /// </summary>
    static Dictionary<string, string> mWords = new Dictionary<string, string>();

    #region paths and versions
    public static void SetStreamSuffix(string str) { mstrStreamSuffix = str; }
    public static string GetStreamSuffix() { return mstrStreamSuffix; }
    public static void SetAssetBundleRootPath(string str) { mstrAssetBundleRootPath = str; }
    public static string GetAssetBundleRootPath() { return mstrAssetBundleRootPath; }
    public static void SetStreamRootPath(string str) { mstrStreamRootPath = str; }
    public static string GetStreamRootPath() { return mstrStreamRootPath; }
    public static void SetAssetBundleStreamRootPath(string str) { mstrAssetBundleStreamRootPath = str; }
    public static void SetSourceRootPath(string str) { mstrSourceRootPath = str; }
    public static string GetSourceRootPath() { return mstrSourceRootPath; }
    public static void SetLocalVersion(string str) { mstrLocalVersion = str; }
    public static string GetLocalVersion() { return mstrLocalVersion; }
    public static void SetLocalNumberVersion(string str) { mstrLocalNumberVersion = str; }
    public static void SetVersionUseage(string str) { mstrVersionUseage = str; }
    public static string GetVersionUseage() { return mstrVersionUseage; }
    public static void SetInstallationVersion(string str) { mstrInstallationVersion = str; }
    public static void SetResourceVersion(string str) { mstrResourceVersion = str; }
    public static void SetMacAddress(string str) { mstrMacAddress = str; }
    public static void SetGoogleId(string str) { mstrGoogleId = str; }

    /// <summary>
    /// The prefix that makes a local file path a URL.
    /// </summary>
    public static string GetPreSuffix()
    {
        return "file://";
    }

    /// <summary>
    /// The cache version of downloaded bundles: the digits of the version ("1.0.3" gives 103).
    /// </summary>
    public static void SetCacheVersion(string str)
    {
        // Every digit is kept and everything else is dropped, so "v2.10.1-b3" gives "21013".
        // Separators vanish, which makes "1.0.3" and "10.3" both give 103.
        string digits = string.Empty;
        if (!string.IsNullOrEmpty(str))
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (char.IsDigit(str[i]))
                {
                    digits += str[i];
                }
            }
        }
        // int.TryParse writes 0 on failure. Null input, input without digits, and more digits than
        // an int holds, such as "12345678901", all leave iCacheVersion at 0.
        int.TryParse(digits, out iCacheVersion);
    }

    /// <summary>
    /// Only the phones read bundles through Unity's download cache.
    /// </summary>
    public static bool GetUseCacheWWW()
    {
        // This is false in the editor and on desktop players, because it tests the running
        // platform.
        return bAndroid || bIPhone;
    }
    #endregion

    #region updater address (Local/Config/Login)
    /// <summary>
    /// Reads &lt;Login Select="id"&gt;&lt;Address ID="" Domain="" IP=""/&gt;...&lt;/Login&gt;. The
    /// selected address (or the first) is the updater address.
    /// </summary>
    public static void SetUpdaterAddress(TextAsset info)
    {
        // The list and the address are cleared first, so a null or unparsable Login text leaves no
        // address at all.
        mUpdaterAddresses.Clear();
        mUpdaterAddress = null;
        XmlDocument doc = LoadXml(info != null ? info.text : null);
        if (doc == null)
        {
            return;
        }
        // A missing Select attribute reads as "". The first Address is then kept, unless a later
        // Address also has an empty ID.
        string strSelect = doc.DocumentElement.GetAttribute("Select");
        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
        {
            XmlElement e = node as XmlElement;
            if (e == null || e.Name != "Address")
            {
                continue;
            }
            GameAddress address = new GameAddress();
            address.strID = e.GetAttribute("ID");
            address.strDomainAddress = e.GetAttribute("Domain");
            address.strIPAddress = e.GetAttribute("IP");
            mUpdaterAddresses.Add(address);
            // The first Address is taken as a fallback, and a later one replaces it only when its
            // ID equals Select. With Select="2" and IDs 1, 2, 3, address 1 is taken, then 2
            // replaces it, and 3 is skipped. With repeated matching IDs, the last one wins.
            if (mUpdaterAddress == null || address.strID == strSelect)
            {
                mUpdaterAddress = address;
            }
        }
    }

    /// <summary>
    /// Returns null when the Login text had no Address element.
    /// </summary>
    public static GameAddress GetUpdaterAddress()
    {
        return mUpdaterAddress;
    }

    /// <summary>
    /// The updater settings file at the updater address.
    /// </summary>
    public static string GetConfigAddress()
    {
        // A domain D gives D + "/Config/Config_Android.xml". With no address, the result is just
        // "/Config/Config_Android.xml".
        string strAddress = mUpdaterAddress != null ? mUpdaterAddress.strDomainAddress : string.Empty;
        return strAddress + ConfigXMLPath + "/Config_Android.xml";
    }
    #endregion

    #region updater settings (Config_Android.xml)
    /// <summary>
    /// Reads &lt;Config&gt;&lt;Name Value=""/&gt;...&lt;/Config&gt;.
    /// </summary>
    public static void SetUpdateGuideInfo(string strContent)
    {
        // ConfigLoaded follows only the latest call. A failed reload drops the settings loaded
        // before.
        mUpdaterConfig = LoadXml(strContent);
        ConfigLoaded = mUpdaterConfig != null;
    }

    /// <summary>
    /// The attribute of the first setting of that name; empty when there is none.
    /// </summary>
    public static string GetUpdaterConfig(string strName, string strAttribute)
    {
        if (mUpdaterConfig == null)
        {
            return string.Empty;
        }
        // GetElementsByTagName searches the whole document at any depth, in document order, so the
        // first element of that name wins. A missing attribute reads as "".
        XmlNodeList nodes = mUpdaterConfig.GetElementsByTagName(strName);
        XmlElement e = nodes.Count > 0 ? nodes[0] as XmlElement : null;
        return e != null ? e.GetAttribute(strAttribute) : string.Empty;
    }
    #endregion

    #region custom settings (CustomInfo.xml)
    /// <summary>
    /// Reads &lt;CustomInfo&gt;&lt;Item Key="" Value="" [Server=""]/&gt;...&lt;/CustomInfo&gt;. An item
    /// without Server sets the static field of the same name, if there is one ("1" or "true" is
    /// true for a switch); one with Server is applied by InitMenuShow for that server.
    /// </summary>
    public static void SetCustomInfoList(string strContent)
    {
        // Both stores are cleared so that a reload replaces them. Fields that an earlier file
        // already set keep their values, though.
        mCustomValues.Clear();
        mServerCustomValues.Clear();
        XmlDocument doc = LoadXml(strContent);
        if (doc == null)
        {
            return;
        }
        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
        {
            XmlElement e = node as XmlElement;
            if (e == null || e.Name != "Item")
            {
                continue;
            }
            string strKey = e.GetAttribute("Key");
            string strValue = e.GetAttribute("Value");
            // HasAttribute is true even for Server="". Such an item is stored as "|key" and is
            // applied by InitMenuShow("").
            if (e.HasAttribute("Server"))
            {
                // For example, Server="5" and Key="functionBtn_NationWar" are stored as
                // "5|functionBtn_NationWar".
                mServerCustomValues.Add(new KeyValuePair<string, string>(e.GetAttribute("Server") + "|" + strKey, strValue));
                continue;
            }
            // The value is recorded before the field is set, so GetCustomValue also returns keys
            // that match no field.
            mCustomValues[strKey] = strValue;
            SetField(strKey, strValue);
        }
    }

    /// <summary>
    /// Only items without Server are found here. An unknown key gives "".
    /// </summary>
    public static string GetCustomValue(string strKey)
    {
        string strValue;
        return mCustomValues.TryGetValue(strKey, out strValue) ? strValue : string.Empty;
    }

    /// <summary>
    /// Applies the custom items meant for the server the player entered.
    /// </summary>
    public static void InitMenuShow(string strServerId)
    {
        // The trailing '|' keeps server "1" from matching items stored for "12". The ordinal
        // compare is case-sensitive. Items applied for an earlier server stay in effect, because a
        // later call only sets the items of its own server.
        string prefix = strServerId + "|";
        for (int i = 0; i < mServerCustomValues.Count; i++)
        {
            if (mServerCustomValues[i].Key.StartsWith(prefix, StringComparison.Ordinal))
            {
                // Only the server prefix is cut off, so a key that itself contains '|' is passed
                // on whole.
                SetField(mServerCustomValues[i].Key.Substring(prefix.Length), mServerCustomValues[i].Value);
            }
        }
    }

    public static bool GetOpenVideo()
    {
        return OpenVideo;
    }

    public static bool GetQRCodeLogin()
    {
        return QRCodeLogin;
    }

    public static bool IsOpenPkLimit()
    {
        return OpenPkLimit;
    }

    static void SetField(string strName, string strValue)
    {
        // Both public and non-public static fields are searched, with an exact name. An unknown
        // key returns null here and is ignored.
        FieldInfo field = typeof(Config).GetField(strName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        // Readonly fields are skipped rather than written through reflection.
        if (field == null || field.IsInitOnly)
        {
            return;
        }
        if (field.FieldType == typeof(string))
        {
            field.SetValue(null, strValue);
        }
        else if (field.FieldType == typeof(bool))
        {
            // Only "1" or a case-insensitive "true" gives true. "yes", "" and "0" all give false.
            field.SetValue(null, strValue == "1" || string.Equals(strValue, "true", StringComparison.OrdinalIgnoreCase));
        }
        else if (field.FieldType == typeof(int))
        {
            // The text goes to UtilTools.IntParse with 0 as its second argument. Field types other
            // than string, bool and int are left untouched.
            field.SetValue(null, UtilTools.IntParse(strValue, 0));
        }
    }
    #endregion

    #region words of the updater (Language.xml)
    /// <summary>
    /// Reads &lt;Language&gt;&lt;Words Lang=""&gt;&lt;Word Key="" Value=""/&gt;...&lt;/Words&gt;...&lt;/Language&gt;:
    /// the words of the current language replace those of the same key.
    /// </summary>
    public static void SetWordsInfo(string strContent)
    {
        // When the text is empty or not XML, the words already loaded stay.
        XmlDocument doc = LoadXml(strContent);
        if (doc == null)
        {
            return;
        }
        // Lang must equal the text of Language.LanguageVersion exactly. Several Words blocks of
        // that language merge, and later keys overwrite earlier ones.
        string strLang = Language.LanguageVersion.ToString();
        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
        {
            XmlElement words = node as XmlElement;
            if (words == null || words.Name != "Words" || words.GetAttribute("Lang") != strLang)
            {
                continue;
            }
            foreach (XmlNode child in words.ChildNodes)
            {
                XmlElement word = child as XmlElement;
                if (word != null && word.Name == "Word")
                {
                    // A Word without a Key attribute is stored under "".
                    mWords[word.GetAttribute("Key")] = word.GetAttribute("Value");
                }
            }
        }
    }

    /// <summary>
    /// The updater's text of that key; the key itself when there is none.
    /// </summary>
    public static string GetUdpateLangage(string strKey)
    {
        string strValue;
        // Falling back to the key means a missing word shows its key instead of an empty label.
        return mWords.TryGetValue(strKey, out strValue) ? strValue : strKey;
    }
    #endregion

    #region notice, shop list, server list
    public static void SetServerNotice(string strContent)
    {
        mstrServerNotice = strContent;
    }

    public static void SetShopList(string strContent)
    {
        mstrShopData = strContent;
    }

    /// <summary>
    /// Keeps the server list and the region of every server in it that names one (elements with
    /// ID, RegionId and RegionName attributes).
    /// </summary>
    public static void SetServerList(string strContent)
    {
        // The raw text is kept even when it is not XML. The region map is cleared first, so an
        // unparsable list leaves no regions.
        mstrServerList = strContent;
        mRegionServersDic.Clear();
        XmlDocument doc = LoadXml(strContent);
        if (doc == null)
        {
            return;
        }
        // The "*" tag matches every element at any depth, so the element name does not matter.
        // Only ID and RegionId must be present, a missing RegionName reads as "", and a repeated
        // ID keeps the last region.
        foreach (XmlNode node in doc.GetElementsByTagName("*"))
        {
            XmlElement e = node as XmlElement;
            if (e == null || !e.HasAttribute("ID") || !e.HasAttribute("RegionId"))
            {
                continue;
            }
            RegionServerInfo info = new RegionServerInfo();
            info.RegionId = e.GetAttribute("RegionId");
            info.RegionName = e.GetAttribute("RegionName");
            mRegionServersDic[e.GetAttribute("ID")] = info;
        }
    }

    /// <summary>
    /// The region of the server: its name and its index (RegionId - 1). Unknown servers leave
    /// both as they are.
    /// </summary>
    public static void InRegionServer(string strServerId, ref string strRegionName, ref int iRegionIndex)
    {
        RegionServerInfo info;
        int regionId;
        // The null check is needed because Dictionary.TryGetValue throws on a null key. RegionId
        // "3" gives index 2. "0", a negative value or non-numeric text leaves both refs unchanged,
        // so callers must preset them.
        if (strServerId != null && mRegionServersDic.TryGetValue(strServerId, out info) && int.TryParse(info.RegionId, out regionId) && regionId > 0)
        {
            strRegionName = info.RegionName;
            iRegionIndex = regionId - 1;
        }
    }
    #endregion

    #region purchase data of the store
    public static void SavePlayerPrefs(string strUserAccount, string strUserName, string strServerId, string strGameId, string strHttpUrl)
    {
        // Save writes the five keys to disk at once. Note that GetPlayerPrefs takes its ref
        // arguments in a different order: account, game ID, server ID, address, name.
        PlayerPrefs.SetString("IAP_UserAccount", strUserAccount);
        PlayerPrefs.SetString("IAP_UserName", strUserName);
        PlayerPrefs.SetString("IAP_ServerID", strServerId);
        PlayerPrefs.SetString("IAP_GameID", strGameId);
        PlayerPrefs.SetString("IAP_HttpUrl", strHttpUrl);
        PlayerPrefs.Save();
    }

    public static void GetPlayerPrefs(ref string strUserAccount, ref string strGameId, ref string strServerId, ref string strHttpUrl, ref string strUserName)
    {
        // A key that was never saved reads back as "".
        strUserAccount = PlayerPrefs.GetString("IAP_UserAccount", string.Empty);
        strGameId = PlayerPrefs.GetString("IAP_GameID", string.Empty);
        strServerId = PlayerPrefs.GetString("IAP_ServerID", string.Empty);
        strHttpUrl = PlayerPrefs.GetString("IAP_HttpUrl", string.Empty);
        strUserName = PlayerPrefs.GetString("IAP_UserName", string.Empty);
    }
    #endregion

    /// <summary>
    /// Parses the text as XML, skipping anything before the first '&lt;'; null when it is empty or
    /// not XML.
    /// </summary>
    static XmlDocument LoadXml(string strContent)
    {
        if (string.IsNullOrEmpty(strContent))
        {
            return null;
        }
        int iStart = strContent.IndexOf('<');
        if (iStart < 0)
        {
            return null;
        }
        XmlDocument doc = new XmlDocument();
        try
        {
            doc.LoadXml(strContent.Substring(iStart));
        }
        catch (XmlException e)
        {
            LogSystem.LogWarning("Config xml error : ", e.Message);
            return null;
        }
        return doc.DocumentElement != null ? doc : null;
    }
}
