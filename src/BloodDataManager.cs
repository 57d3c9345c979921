/*
 * Keeps a client-side cache of the current player's blood entries and of the soul stones set into
 * them, fed by record and view callbacks. The constructor registers for two records and view 21.
 * It then replays the existing rows and slots through the same add handlers, so the cache starts
 * full. Both records write into one BloodInfoVo per key from column 0: the blood system record
 * fills quality, star, exp and level, and the ride-equip record fills only battleAbility. Soul
 * stones are cached per view slot index. UI code reads the caches through the getters and listens
 * on the six public delegates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenvaLor;
using ZenvaLor.Interface;

public class BloodDataManager : IDataView, IRecord
{
    /// <summary>
    /// Record listeners get (record name, row) on add and remove, and (record name, row, key) on
    /// change. View listeners get (view id, slot), plus the property name on change. Clear sets all
    /// six to null, which is why every handler checks for null before firing.
    /// </summary>
    public UserDelegate onRecordAddDelegate;
    public UserDelegate onRecordRemoveDelegate;
    public UserDelegate onRecordChangeDelegate;
    public UserDelegate onViewAddDelegate;
    public UserDelegate onViewRemoveDelegate;
    public UserDelegate onViewChangeDelegate;

    /// <summary>
    /// Keyed by the value in column 0 of a record row, not by row number. Both registered records
    /// write into the same object for a given key.
    /// </summary>
    private Dictionary<int, BloodInfoVo> bloodPosDic = new Dictionary<int, BloodInfoVo>();//位置里面装的英气信息
    /// <summary>
    /// Keyed by view 21 slot index, 1 to capacity. GetSoulStoneInfoByBloodIndex is called with
    /// blood indexes, so slot n is read as blood n.
    /// </summary>
    private DictionaryEx<int, SoulStoneInfoVo> dicSoulStoneInfo = new DictionaryEx<int, SoulStoneInfoVo>();//位置里面装的镶嵌魂石信息
    /// <summary>
    /// Package data for the Wraithstone type, looked up on first use by GetSoulStoneInfoInPack and
    /// kept once found.
    /// </summary>
    private PackageItemData m_PackItemData;

    public BloodDataManager()
    {
        // The delegates must exist before the queries below run, because the queries go through
        // the add handlers that fire them.
        onRecordAddDelegate = new UserDelegate();
        onRecordRemoveDelegate = new UserDelegate();
        onRecordChangeDelegate = new UserDelegate();
        onViewAddDelegate = new UserDelegate();
        onViewRemoveDelegate = new UserDelegate();
        onViewChangeDelegate = new UserDelegate();

        // Registration comes before the initial queries, which then pull whatever rows and slots
        // are already present.
        RecordSystem.RegistRecordCallback(BloodTool.BLOOD_SYSTEM_RECORD_NAME, this);
        RecordSystem.RegistRecordCallback(BloodTool.RIDE_EQUIP_BA_REC, this);
        ViewSystem.RegistViewCallback(21, this);
        QueryRecordData();
        QueryViewData();
    }

	public void Clear()
	{
		// Clears the caches and delegates of the instance returned by Instance.Get, and
		// unregisters this object; if Instance.Get returns null, nothing is done.
		BloodDataManager bdm = Instance.Get<BloodDataManager>();
		if (bdm != null)
		{
			if (bdm.bloodPosDic != null)
			{
				bdm.bloodPosDic.Clear();
			}
			if (bdm.dicSoulStoneInfo != null)
			{
				bdm.dicSoulStoneInfo.Clear();
			}
			// After this, the handlers skip firing, because each one checks its delegate for null
			// first.
			bdm.onRecordAddDelegate = null;
			bdm.onRecordRemoveDelegate = null;
			bdm.onRecordChangeDelegate = null;
			bdm.onViewAddDelegate = null;
			bdm.onViewRemoveDelegate = null;
			bdm.onViewChangeDelegate = null;
			RecordSystem.UnRegistRecordCallback(BloodTool.BLOOD_SYSTEM_RECORD_NAME, this);
			RecordSystem.UnRegistRecordCallback(BloodTool.RIDE_EQUIP_BA_REC, this);
			ViewSystem.UnRegistViewCallback(21, this);
		}
	}

    private void QueryRecordData()
    {
        // Without a current player there is nothing to read, so the cache stays empty until
        // callbacks arrive.
        IGameObj pPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (pPlayer == null) return;
        int nRecordRowCount = pPlayer.GetRecordRows(BloodTool.BLOOD_SYSTEM_RECORD_NAME);
        if (nRecordRowCount <= 0) return;
        for (int nCounter = 0; nCounter < nRecordRowCount; nCounter++)
        {
            // Each call reads the one row nCounter, and delegates fire once per row.
            this.on_record_add_row(BloodTool.BLOOD_SYSTEM_RECORD_NAME, nCounter, 1);
        }
    }


    public void QueryViewData()
    {
        // Slots run from 1 to capacity. Empty slots also go through on_view_add, which removes any
        // stale entry for them and still fires onViewAddDelegate.
        IGameView pView = Instance.Get<Game>().mGameClient.GetView(21);
        if (pView == null) return;
        int count = pView.GetCapacity();
        for (int i = 1; i <= count; i++)
        {
            on_view_add(21, i);
        }
    }


    public void on_record_table(int nRecordCount)
    {
    }
    /// <summary>
    /// Reads rows nRow to nRow+nRows-1: for nRow 2 and nRows 3 that is rows 2, 3 and 4.
    /// onRecordAddDelegate fires once, with row 2, not once per row.
    /// </summary>
    public void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        IGameObj pPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (pPlayer == null) return;

        if (strRecordName == BloodTool.BLOOD_SYSTEM_RECORD_NAME)
        {
            for (int i = nRow; i < nRow + nRows; ++i)
            {
                // Column 0 gives the blood key. An existing entry is reused, so fields set by the
                // other record, such as battleAbility, are kept.
                int idx = 0;
                pPlayer.QueryRecordInt(strRecordName, i, 0, ref idx);
                BloodInfoVo info = null;
                if (bloodPosDic.ContainsKey(idx))
                {
                    info = bloodPosDic[idx];
                }
                else
                {
                    info = new BloodInfoVo();
                }
                info.bloodIndex = idx;
                pPlayer.QueryRecordInt(strRecordName, i, 1, ref info.bloodQuality);
                pPlayer.QueryRecordInt(strRecordName, i, 2, ref info.bloodStar);
                pPlayer.QueryRecordInt(strRecordName, i, 3, ref info.bloodExp);
                pPlayer.QueryRecordInt(strRecordName, i, 4, ref info.bloodLevel);
                // The object is stored either way; when the key already existed, this only
                // reassigns the same object.
                if (!bloodPosDic.ContainsKey(info.bloodIndex))
                {
                    bloodPosDic.Add(info.bloodIndex, info);
                }
                else
                {
                    bloodPosDic[info.bloodIndex] = info;
                }
            }
            if (onRecordAddDelegate != null)
            {
                onRecordAddDelegate.ExecuteCalls(strRecordName, nRow);
            }
        }
        else if (strRecordName == BloodTool.RIDE_EQUIP_BA_REC)
        {
            // The ride-equip record supplies only battleAbility, from column 1. Creating the entry
            // here lets this row arrive before the blood system row. No delegate fires for this
            // record.
            for (int i = nRow; i < nRow + nRows; ++i)
            {
                int idx = 0;
                pPlayer.QueryRecordInt(strRecordName, i, 0, ref idx);
                BloodInfoVo info = null;
                if (bloodPosDic.ContainsKey(idx))
                {
                    info = bloodPosDic[idx];
                }
                else
                {
                    info = new BloodInfoVo();
                    bloodPosDic.Add(idx, info);
                }
                info.bloodIndex = idx;
                pPlayer.QueryRecordInt(strRecordName, i, 1, ref info.battleAbility);
            }
        }
    }

    /// <summary>
    /// Only the blood system record removes entries. The key is read from column 0 of the row being
    /// removed; if it stays -1 or is unknown, nothing is removed and no delegate fires. Removing
    /// drops the whole object, battleAbility included.
    /// </summary>
    public void on_record_remove_row(string strRecordName, int nRow)
    {
        IGameObj pPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (pPlayer == null) return;
        if (strRecordName == BloodTool.BLOOD_SYSTEM_RECORD_NAME)
        {
            int idx = -1;
            pPlayer.QueryRecordInt(strRecordName, nRow, 0, ref idx);
            if (bloodPosDic.ContainsKey(idx))
            {
                bloodPosDic.Remove(idx);
                if (onRecordRemoveDelegate != null)
                {
                    onRecordRemoveDelegate.ExecuteCalls(strRecordName, nRow);
                }
            }
        }
    }

    public void on_record_grid(string strRecordName, int nCount)
    {
    }
    /// <summary>
    /// nCol is not used: any changed cell makes all five blood columns of the row be re-read. The
    /// change delegate also gets the key, since row and key can differ.
    /// </summary>
    public void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        IGameObj pPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (pPlayer == null) return;
        if (strRecordName == BloodTool.BLOOD_SYSTEM_RECORD_NAME)
        {
            int idx = -1;
            pPlayer.QueryRecordInt(strRecordName, nRow, 0, ref idx);
            BloodInfoVo info = null;
            if (bloodPosDic.ContainsKey(idx))
            {
                info = bloodPosDic[idx];
            }
            else
            {
                info = new BloodInfoVo();
                bloodPosDic.Add(idx, info);
            }
            info.bloodIndex = idx;
            pPlayer.QueryRecordInt(strRecordName, nRow, 1, ref info.bloodQuality);
            pPlayer.QueryRecordInt(strRecordName, nRow, 2, ref info.bloodStar);
            pPlayer.QueryRecordInt(strRecordName, nRow, 3, ref info.bloodExp);
            pPlayer.QueryRecordInt(strRecordName, nRow, 4, ref info.bloodLevel);
            if (onRecordChangeDelegate != null)
            {
                onRecordChangeDelegate.ExecuteCalls(strRecordName, nRow, idx);
            }
        }
        else if (strRecordName == BloodTool.RIDE_EQUIP_BA_REC)
        {
            // Same as the add path for this record: only battleAbility is refreshed and no
            // delegate fires.
            int idx = -1;
            pPlayer.QueryRecordInt(strRecordName, nRow, 0, ref idx);
            BloodInfoVo info = null;
            if (bloodPosDic.ContainsKey(idx))
            {
                info = bloodPosDic[idx];
            }
            else
            {
                info = new BloodInfoVo();
                bloodPosDic.Add(idx, info);
            }
            info.bloodIndex = idx;
            pPlayer.QueryRecordInt(strRecordName, nRow, 1, ref info.battleAbility);
        }
    }

    public void on_record_clear(string strRecordName)
    {
    }

    /// <summary>
    /// Returns null for keys never seen or already removed.
    /// </summary>
    public BloodInfoVo GetBloodVoByIntex(int index)
    {
        if (bloodPosDic.ContainsKey(index))
        {
            return bloodPosDic[index];
        }
        return null;
    }



    #region IDataView 成员

    public void on_create_view(int view_id, int capacity)
    {
    }

    public void on_delete_view(int view_id)
    {
    }

    public void on_view_property(int view_id, int count)
    {
    }
    public void on_view_object_property(int view_id, int obj_index, int count)
    {
    }

    /// <summary>
    /// Handles only view 21. Reads the stone's config id, level, current exp and WSSumExp. The id
    /// is looked up at level 1 only to get its stone type, which stays 0 if no config matches.
    /// </summary>
    public void on_view_add(int view_id, int obj_index)
    {
        if (!view_id.Equals(21)) return;
        int index = obj_index;
        string strID = string.Empty;
        int level = 0;
        long exp_get = 0;
        long exp_need = 0;
        IGameViewObj obj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
        if (obj != null)
        {
            obj.QueryPropString("Config", ref strID);
            obj.QueryPropInt("WSLevel", ref level);
            obj.QueryPropInt64("WSExp", ref exp_get);
            obj.QueryPropInt64("WSSumExp", ref exp_need);

            int nStoneType = 0;
            SoulStoneMainConfig mainConfig = BloodConfigManager.GetSoulStoneInfo(strID, 1);
            if (mainConfig != null)
            {
                nStoneType = mainConfig.nStoneType;
            }

            // Existing entries are updated in place, so objects already handed out by
            // GetSoulStoneInfoByBloodIndex show the new values.
            if (!dicSoulStoneInfo.ContainsKey(index))
            {
                dicSoulStoneInfo.Add(index, new SoulStoneInfoVo(strID, level, exp_get, nStoneType, exp_need));
            }
            else
            {
                // stoneExpNeed (WSSumExp) is refreshed together with the other fields.
                dicSoulStoneInfo[index].stoneID = strID;
                dicSoulStoneInfo[index].stoneExpNeed = exp_need;
                dicSoulStoneInfo[index].stoneLevel = level;
                dicSoulStoneInfo[index].stoneExp = exp_get;
                dicSoulStoneInfo[index].stoneType = nStoneType;
            }
        }
        else
        {
            // A missing object means the slot is empty, so any cached stone for it is dropped; the
            // delegate below still fires.
            if (dicSoulStoneInfo.ContainsKey(index))
            {
                dicSoulStoneInfo.Remove(index);
            }
        }
        if (onViewAddDelegate != null)
        {
            onViewAddDelegate.ExecuteCalls(view_id, index);
        }
        return;
    }

    


    /// <summary>
    /// Drops the slot's stone entry if there is one; the delegate fires either way.
    /// </summary>
    public void on_view_remove(int view_id, int obj_index)
    {
        if (!view_id.Equals(21)) return;
        int index = obj_index;
        if (dicSoulStoneInfo.ContainsKey(index))
        {
            dicSoulStoneInfo.Remove(index);
        }
        if (onViewRemoveDelegate != null)
        {
            onViewRemoveDelegate.ExecuteCalls(view_id, index);
        }
    }


    /// <summary>
    /// name is only passed on to the listeners; all four properties are re-read whatever changed.
    /// If the view object cannot be fetched, the entry is still written with an empty id, zero
    /// level and exp, and the type found for the empty id.
    /// </summary>
    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {
        if (!view_id.Equals(21)) return;
        int index = obj_index;
        string strID = string.Empty;
        int level = 0;
        long exp_get = 0;
        long exp_need = 0;
        IGameViewObj obj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
        if (obj != null)
        {
            obj.QueryPropString("Config", ref strID);
            obj.QueryPropInt("WSLevel", ref level);
            obj.QueryPropInt64("WSExp", ref exp_get);
            obj.QueryPropInt64("WSSumExp", ref exp_need);
        }
        int nStoneType = 0;
        SoulStoneMainConfig mainConfig = BloodConfigManager.GetSoulStoneInfo(strID, 1);
        if (mainConfig != null)
        {
            nStoneType = mainConfig.nStoneType;
        }

        if (!dicSoulStoneInfo.ContainsKey(index))
        {
            dicSoulStoneInfo.Add(index, new SoulStoneInfoVo(strID, level, exp_get, nStoneType, exp_need));
        }
        else
        {
            dicSoulStoneInfo[index].stoneID = strID;
            dicSoulStoneInfo[index].stoneLevel = level;
            dicSoulStoneInfo[index].stoneExp = exp_get;
            dicSoulStoneInfo[index].stoneType = nStoneType;
            dicSoulStoneInfo[index].stoneExpNeed = exp_need;
        }
        if (onViewChangeDelegate != null)
        {
            onViewChangeDelegate.ExecuteCalls(view_id, index, name);
        }
        return;

    }

    #endregion


    //获取英气身上镶嵌的灵魂之石信息.
    //这里面是灵魂之石的id, 不是灵魂之石的类型.
    public SoulStoneInfoVo GetSoulStoneInfoByBloodIndex(int nBloodIndex)
    {
        // Returns the cached object itself, so callers see later view updates.
        if (dicSoulStoneInfo.ContainsKey(nBloodIndex))
        {
            return dicSoulStoneInfo[nBloodIndex];
        }
        return null;
    }


    //获取背包中的魂石信息.
    public SoulStoneInfoVo GetSoulStoneInfoInPack(string strStoneId, int nIndex)
    {
        // A null lookup is not kept, so it is tried again on the next call.
        if (m_PackItemData == null)
            m_PackItemData = PackageDataManager.Instance.GetPackageItemDataByType("Wraithstone");
        
        if (m_PackItemData != null)
        {
            // nIndex is passed as an ident to GetViewObjByIdent, not used as a slot position.
            IGameViewObj ViewObj = m_PackItemData.mPackView.GetViewObjByIdent(nIndex);
            if (ViewObj != null)
            {
                int level = 0;
                long exp_get = 0;
                long exp_need = 0;
                string strConfig = string.Empty;

                ViewObj.QueryPropString("Config", ref strConfig);
                // A stone whose config differs from strStoneId yields null, so the call succeeds
                // only when id and index refer to the same item.
                if (!strStoneId.Equals(strConfig)) return null;

                ViewObj.QueryPropInt("WSLevel", ref level);
                ViewObj.QueryPropInt64("WSExp", ref exp_get);
                ViewObj.QueryPropInt64("WSSumExp", ref exp_need);

                int nStoneType = 0;
                SoulStoneMainConfig mainConfig = BloodConfigManager.GetSoulStoneInfo(strConfig, 1);
                if (mainConfig != null)
                {
                    nStoneType = mainConfig.nStoneType;
                }

                // Built fresh on each call and not cached, unlike the equipped stones.
                return new SoulStoneInfoVo(strConfig, level, exp_get, nStoneType, exp_need);
            }
        }
        
        return null;
    }

    
}
