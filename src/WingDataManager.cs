using System.Collections.Generic;
using ZenvaLor.Interface;

/// <summary>
/// The player's wing and runes: the wing box view (WingTool.VIEWPORT_WING_BOX) holds the worn wing
/// at WingTool.wingPos and the runes at WingTool.runeSlotStartPos onward; the wing record
/// (WingTool.WING_SYSTEM_RECORD_NAME) holds one row a position, row 0 the wing: strength level,
/// experience. Values are read from the server's view and record when asked; their changes are
/// passed on to the UI through the delegate fields, as BloodDataManager does.
/// </summary>
public class WingDataManager : IDataView, IRecord
{
    const int COL_STREN_LEVEL = 0;
    const int COL_EXP = 1;
    const int WING_RECORD_ROW = 0;

    public UserDelegate onRecordAddDelegate = new UserDelegate();
    public UserDelegate onRecordRemoveDelegate = new UserDelegate();
    public UserDelegate onRecordChangeDelegate = new UserDelegate();
    public UserDelegate onViewAddDelegate = new UserDelegate();
    public UserDelegate onViewRemoveDelegate = new UserDelegate();
    public UserDelegate onViewChangeDelegate = new UserDelegate();
    public UserDelegate onStrengthLevelChanged = new UserDelegate();

    public WingDataManager()
    {
        RecordSystem.RegistRecordCallback(WingTool.WING_SYSTEM_RECORD_NAME, this);
        ViewSystem.RegistViewCallback(WingTool.VIEWPORT_WING_BOX, this);
    }

    static IGameObj GetPlayer()
    {
        Game game = Instance.Get<Game>();
        return game != null && game.mGameClient != null ? game.mGameClient.GetCurrentPlayer() : null;
    }

    static IGameViewObj GetViewObj(int pos)
    {
        Game game = Instance.Get<Game>();
        return game != null && game.mGameClient != null ? game.mGameClient.GetViewObj(WingTool.VIEWPORT_WING_BOX, pos) : null;
    }

    static int QueryRecordInt(int row, int col)
    {
        int value = 0;
        IGameObj player = GetPlayer();
        if (player != null && row < player.GetRecordRows(WingTool.WING_SYSTEM_RECORD_NAME))
        {
            player.QueryRecordInt(WingTool.WING_SYSTEM_RECORD_NAME, row, col, ref value);
        }
        return value;
    }

    // 翅膀强化等级
    public int wingStrenLevel
    {
        get { return QueryRecordInt(WING_RECORD_ROW, COL_STREN_LEVEL); }
    }

    // 翅膀强化经验
    public int wingExp
    {
        get { return QueryRecordInt(WING_RECORD_ROW, COL_EXP); }
    }

    // 穿戴的翅膀配置ID，未激活为空
    public string curWingID
    {
        get
        {
            string id = string.Empty;
            IGameViewObj obj = GetViewObj(WingTool.wingPos);
            if (obj != null)
            {
                obj.QueryPropString("Config", ref id);
            }
            return id;
        }
    }

    /// <summary>
    /// The worn wing with its star and strength levels; null when none is worn.
    /// </summary>
    public WingInfoVo GetCurEquipWing()
    {
        IGameViewObj obj = GetViewObj(WingTool.wingPos);
        if (obj == null)
        {
            return null;
        }
        string id = string.Empty;
        obj.QueryPropString("Config", ref id);
        WingConfigInfo config = WingConfigManager.GetWingConfigByID(id);
        if (config == null)
        {
            return null;
        }
        WingInfoVo wing = new WingInfoVo(config);
        wing.isActivated = true;
        wing.starLevel = config.defaultStar;
        obj.QueryPropInt("StarLevel", ref wing.starLevel);
        wing.strenLevel = wingStrenLevel;
        return wing;
    }

    /// <summary>
    /// The rune worn at that position of the wing box, or null.
    /// </summary>
    public RuneObjInfo GetRuneObjInfoByIndex(int pos)
    {
        IGameViewObj obj = GetViewObj(pos);
        if (obj == null)
        {
            return null;
        }
        string id = string.Empty;
        int quality = 0;
        obj.QueryPropString("Config", ref id);
        obj.QueryPropInt("ColorLevel", ref quality);
        RuneObjInfo info = new RuneObjInfo(id, quality);
        info.pos = pos;
        info.index = pos;
        info.viewObjIndex = pos;
        info.viewid = WingTool.VIEWPORT_WING_BOX;
        obj.QueryPropString("UniqueID", ref info.uniqueId);
        obj.QueryPropInt("BasePackage", ref info.addPackage);
        int randomPackage = 0;
        obj.QueryPropInt("RandomPackage", ref randomPackage);
        info.modifyPackage = randomPackage.ToString();
        obj.QueryPropInt("BattleAbility", ref info.battleAbility);
        obj.QueryPropInt("BaptisePackId", ref info.rumingBasePackageId);
        obj.QueryPropInt("BaptiseType", ref info.rumingQuality);
        return info;
    }

    /// <summary>
    /// The strength of the rune position, or null when the record has no row for it.
    /// </summary>
    public RuneRecordItem GetRuneRecordByIndex(int pos)
    {
        IGameObj player = GetPlayer();
        if (player == null || pos >= player.GetRecordRows(WingTool.WING_SYSTEM_RECORD_NAME))
        {
            return null;
        }
        return new RuneRecordItem(pos, QueryRecordInt(pos, COL_STREN_LEVEL), QueryRecordInt(pos, COL_EXP));
    }

    /// <summary>
    /// The battle ability of the worn runes.
    /// </summary>
    public static int getRuneAbilitySum()
    {
        WingDataManager mgr = Instance.Get<WingDataManager>();
        int sum = 0;
        for (int i = 0; mgr != null && i < WingTool.runeSlotCount; i++)
        {
            RuneObjInfo rune = mgr.GetRuneObjInfoByIndex(WingTool.runeSlotStartPos + i);
            if (rune != null)
            {
                sum += rune.battleAbility;
            }
        }
        return sum;
    }

    static bool HasItems(string itemId, int num)
    {
        return string.IsNullOrEmpty(itemId) || num <= 0 || PackageDataManager.Instance.GetItemCountByItemId(itemId) >= num;
    }

    /// <summary>
    /// Enough of the next star's first material.
    /// </summary>
    public static bool CheckStarUpConsume1(WingInfoVo wingVo)
    {
        WingStarConfig star = wingVo != null ? WingConfigManager.GetStarConfigByStarLevel(wingVo, wingVo.starLevel + 1) : null;
        return star != null && HasItems(star.item1ID, star.item1Num);
    }

    /// <summary>
    /// Enough of the next star's second material.
    /// </summary>
    public static bool CheckStarUpConsume2(WingInfoVo wingVo)
    {
        WingStarConfig star = wingVo != null ? WingConfigManager.GetStarConfigByStarLevel(wingVo, wingVo.starLevel + 1) : null;
        return star != null && HasItems(star.item2ID, star.item2Num);
    }

    /// <summary>
    /// No wing yet, and the pieces of the job's wing are in the bag.
    /// </summary>
    public bool CheckWingCanActivate()
    {
        if (!string.IsNullOrEmpty(curWingID))
        {
            return false;
        }
        WingConfigInfo wing = WingConfigManager.GetDefaultWing();
        return wing != null && HasItems(wing.patchID, UtilTools.IntParse(wing.patckNum, 0));
    }

    /// <summary>
    /// The worn wing has a next strength level and its item is in the bag.
    /// </summary>
    public bool CheckWingCanStrength()
    {
        if (string.IsNullOrEmpty(curWingID))
        {
            return false;
        }
        WingStrengthenConfig next = WingConfigManager.GetStrenConfigByStrenLevel(wingStrenLevel + 1);
        return next != null && !string.IsNullOrEmpty(next.itemID) && PackageDataManager.Instance.GetItemCountByItemId(next.itemID) > 0;
    }

    /// <summary>
    /// The worn wing has a next star, its materials are in the bag and its strength level is reached.
    /// </summary>
    public bool CheckWingCanBreak()
    {
        WingInfoVo wing = GetCurEquipWing();
        if (wing == null || wing.starLevel >= wing.maxStarLevel)
        {
            return false;
        }
        WingStarConfig star = WingConfigManager.GetStarConfigByStarLevel(wing, wing.starLevel + 1);
        return star != null && CheckStarUpConsume1(wing) && CheckStarUpConsume2(wing) && wingStrenLevel >= star.strenLevelLimit;
    }

    #region IRecord

    public void on_record_table(int nRecordCount)
    {
    }

    public void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        for (int i = nRow; i < nRow + nRows; i++)
        {
            onRecordAddDelegate.ExecuteCalls(strRecordName, i);
        }
    }

    public void on_record_remove_row(string strRecordName, int nRow)
    {
        onRecordRemoveDelegate.ExecuteCalls(strRecordName, nRow);
    }

    public void on_record_grid(string strRecordName, int nCount)
    {
    }

    public void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        if (nRow == WING_RECORD_ROW && nCol == COL_STREN_LEVEL)
        {
            onStrengthLevelChanged.ExecuteCalls(wingStrenLevel);
        }
        onRecordChangeDelegate.ExecuteCalls(strRecordName, nCol, nRow);
    }

    public void on_record_clear(string strRecordName)
    {
    }

    #endregion

    #region IDataView

    public void on_create_view(int view_id, int capacity)
    {
    }

    public void on_delete_view(int view_id)
    {
    }

    public void on_view_property(int view_id, int count)
    {
    }

    public void on_view_add(int view_id, int obj_index)
    {
        onViewAddDelegate.ExecuteCalls(view_id, obj_index);
    }

    public void on_view_remove(int view_id, int obj_index)
    {
        onViewRemoveDelegate.ExecuteCalls(view_id, obj_index);
    }

    public void on_view_object_property(int view_id, int obj_index, int count)
    {
    }

    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {
        onViewChangeDelegate.ExecuteCalls(view_id, obj_index, name);
    }

    #endregion
}
