/*
 * Keeps a per-role chat blacklist keyed by player name and mirrors it into one PlayerPrefs string.
 * setInit reloads the list from storage whenever the role name changes. AddNewMember and
 * DeleteOneMember edit the dictionary, and then SaveBlackData rewrites the whole string.
 * IsBlackFriend and isListNull answer from memory only. Entries are stored as name, model id and
 * nation triples, so saving and loading must agree on iBlackStructSize.
 */
using System.Collections.Generic;

public class BlackNameInfo
{
    public static bool isFirstRoleEnter = true;
    /// <summary>
    /// setInit reloads only when it is given a name different from this one.
    /// </summary>
    public static string isOldName = string.Empty;
    /// <summary>
    /// Order matters here: SaveBlackData writes entries by GetKey index, and AddNewMember evicts
    /// the key at index 0 when the list is full.
    /// </summary>
    public static DictionaryEx<string, BlackItemData> mAllStrDataList = new DictionaryEx<string, BlackItemData>();

    public static void setInit(string sName)
    {
        if (!isOldName.Equals(sName))
        {
            mAllStrDataList.Clear();
            isOldName = sName;
            // These are set before GetDataFromPlayerPerfers runs, because it reads the storage key
            // and divides by iBlackStructSize.
            iCeilBlacknameRange = 200;
            sBlackname_PlayerPrefs = UtilTools.StringBuilder("ChatPanelBlackName", ObjectManager.mRole.RoleName);
            iBlackStructSize = 3;
            GetDataFromPlayerPerfers();
        }
     }
    private static int iBlackStructSize;
    private static int iCeilBlacknameRange;

    public static int ICeilBlacknameRange
    {
        get { return iCeilBlacknameRange; }
        set { iCeilBlacknameRange = value; }
    }
    public static int IBlackStructSize
    {
        get { return iBlackStructSize; }
        set { iBlackStructSize = value; }
    }

    public static string sBlackname_PlayerPrefs = string.Empty;

    public static bool isListNull()
    {
        if (mAllStrDataList == null || mAllStrDataList.Count == 0)
        {
            return true;
        }
        return false;
    }
    //判断是否有此人 ，黑名单满了删除 头 项
    public static void AddNewMember(ChatItem newItem)
    {
        // Null items are ignored. When nothing is saved yet, or memory is empty, the name is added
        // without the duplicate or capacity checks. Otherwise a name already in the list only
        // shows the sys_friend_003 text. Each add saves at once and shows sys_friend_008.
        if (newItem != null)
        {
            string beModeString = UtilTools.StringBuilder(newItem.Data.name, ',', newItem.Data.modelId, ',', newItem.Data.nation);
            string blackName = newItem.Data.name;
            BlackItemData blakTemp = new BlackItemData(newItem.Data.name, newItem.Data.modelId, newItem.Data.nation);
            if (beModeString != null)
            {
                if (!UnityEngine.PlayerPrefs.HasKey(sBlackname_PlayerPrefs))
                {
                    mAllStrDataList.Add(blackName,blakTemp);
                    SaveBlackData();
                    SystemText.ShowNoneSystemText(TextManager.GetString("sys_friend_008", blackName));
                }
                else
                {
                    if (mAllStrDataList.Count == 0)
                    {
                        mAllStrDataList.Add(blackName,blakTemp);
                        SaveBlackData();
                        SystemText.ShowNoneSystemText(TextManager.GetString("sys_friend_008", blackName));
                        return;
                    }

                    if (mAllStrDataList.ContainsKey(newItem.Data.name))
                    {
                        SystemText.ShowNoneSystemText(TextManager.GetString("sys_friend_003", blackName));
                    }
                    else if (mAllStrDataList.Count >= iCeilBlacknameRange)
                    {
                        // With the cap at 200, a 201st name first removes the key at GetKey(0),
                        // the earliest one kept, and then appends, so Count stays at 200.
                        mAllStrDataList.Remove(mAllStrDataList.GetKey(0));
                        mAllStrDataList.Add(blackName,blakTemp);
                        SaveBlackData();
                        SystemText.ShowNoneSystemText(TextManager.GetString("sys_friend_008", blackName));
                    }
                    else
                    {
                        mAllStrDataList.Add(blackName, blakTemp);
                        SaveBlackData();
                        SystemText.ShowNoneSystemText(TextManager.GetString("sys_friend_008", blackName));
                    }

                }
            }
        }

    }
    //保存数据
    private static void SaveBlackData()
    {
        // Two entries (A, 12, 3) and (B, 7, 1) become "A,12,3,B,7,1". The else branch adds the
        // comma before each later triple.
        string blackString = string.Empty;
        for (int i = 0; i < mAllStrDataList.Count; i++)
        {
            BlackItemData temp = mAllStrDataList[mAllStrDataList.GetKey(i)];
            if (i == 0)
            {
                blackString = UtilTools.StringBuilder(temp.name, ",", temp.modelId,",",temp.ination);
            }
            else
            {
                blackString = UtilTools.StringBuilder(blackString, ",", temp.name, ",", temp.modelId, ",",temp.ination);
            }
        }
        // GetDataFromPlayerPerfers unescapes before splitting, so these two steps must stay
        // paired.
        blackString = UnityEngine.WWW.EscapeURL(blackString);
        UnityEngine.PlayerPrefs.SetString(sBlackname_PlayerPrefs, blackString);
    }
    //删除一个人 名字
    public static void DeleteOneMember(BlackItemData blackTemp)
    {
        mAllStrDataList.Remove(blackTemp.name);
        SaveBlackData();
    }
    //重头初始化数据
    private static void GetDataFromPlayerPerfers()
    {
        // A missing key empties memory. An empty stored value returns early and leaves memory
        // unchanged.
        if (string.IsNullOrEmpty(sBlackname_PlayerPrefs) || !UnityEngine.PlayerPrefs.HasKey(sBlackname_PlayerPrefs))
        {
            mAllStrDataList.Clear();
            return;
        }

        string blackString = string.Empty;
        blackString = UnityEngine.PlayerPrefs.GetString(sBlackname_PlayerPrefs, string.Empty);
        if (string.IsNullOrEmpty(blackString))
        {
            return;
        }
        else
        {
            mAllStrDataList.Clear();
            blackString = UnityEngine.WWW.UnEscapeURL(blackString);
            string[] allData = blackString.Split(',');
            // Integer division drops an incomplete trailing group: seven fields with a group size
            // of 3 give two entries, and the seventh field is ignored.
            int count = allData.Length / iBlackStructSize;
            for (int i = 0; i < count; i++)
            {
                BlackItemData blackTemp = new BlackItemData();
                blackTemp.name = allData[iBlackStructSize * i + 0];
                blackTemp.modelId = allData[iBlackStructSize * i + 1];
                blackTemp.ination = UtilTools.IntParse(allData[iBlackStructSize * i + 2]);
                mAllStrDataList.Add(allData[iBlackStructSize * i + 0], blackTemp);
            }
        }
    }
    #region public function

    //判断此人是否在黑名单里
    public static bool IsBlackFriend(string sName)
    {
        // This is an exact name match against memory, which setInit must have loaded for the
        // current role.
        if (mAllStrDataList != null && mAllStrDataList.ContainsKey(sName))
            return true;
        else
            return false;
    }
    #endregion
}
