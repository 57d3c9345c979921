/*
 * Keeps a client-side copy of two inscription containers, view 24 (the box) and view 25 (the bag),
 * each as a dictionary from view object index to InscriptionBagInfo. The constructor registers
 * this object as the data view callback for both views and then replays the objects already
 * present through on_view_add. After that, the server-driven on_view_add, on_view_remove and
 * on_view_object_property_change calls rebuild or drop entries and fire the matching UserDelegate
 * so that listeners can refresh. Bag queries return lists sorted by strength level, suit type and
 * state. Box queries count suit pieces and full-level pieces for suit bonuses. CleanInstance
 * undoes the registration and drops the listeners.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

public class InscriptionContainerManager : IDataView
{
    /// <summary>
    /// The view ids passed to ViewSystem and mGameClient, and compared in every data view callback.
    /// </summary>
    public static readonly int VIEWPORT_INSCRIPTION_BOX = 24;
    public static readonly int VIEWPORT_INSCRIPTION_BAG = 25;

    /// <summary>
    /// Listeners get (view_id, obj_index) on add and remove, the same plus the changed property
    /// name on change, and the bag capacity on onViewContainerNum.
    /// </summary>
    public UserDelegate onViewAddDelegate;
    public UserDelegate onViewRemoveDelegate;
    public UserDelegate onViewChangeDelegate;
    public UserDelegate onViewContainerNum;

    /// <summary>
    /// Box and bag use the same entry type and are both keyed by the view object index, which
    /// starts at 1 as QueryViewData shows.
    /// </summary>
    public DictionaryEx<int, InscriptionBagInfo> inscriptionBoxDic = new DictionaryEx<int, InscriptionBagInfo>();
    public DictionaryEx<int, InscriptionBagInfo> inscriptionBagDic = new DictionaryEx<int, InscriptionBagInfo>();

    public InscriptionContainerManager()
    {
        // The delegates are created before registration and before the initial queries, so the
        // callbacks those queries trigger find them non-null.
        onViewAddDelegate = new UserDelegate();
        onViewRemoveDelegate = new UserDelegate();
        onViewChangeDelegate = new UserDelegate();
        onViewContainerNum = new UserDelegate();

        ViewSystem.RegistViewCallback(VIEWPORT_INSCRIPTION_BOX, this);
        ViewSystem.RegistViewCallback(VIEWPORT_INSCRIPTION_BAG, this);
        // Objects that existed before this manager was created produce no server add event, so
        // they are loaded here.
        QueryViewData();
        QueryViewContainerNum();
    }

    /// <summary>
    /// Scans for the key and returns null when the index is absent. on_view_remove relies on that
    /// null to skip unknown indexes.
    /// </summary>
    private InscriptionBagInfo GetInscriptionBoxObjByObjIndex(int viewObjIndex)
    {
        foreach (KeyValuePair<int, InscriptionBagInfo> item in inscriptionBoxDic)
        {
            if (item.Key == viewObjIndex)
            {
                return item.Value;
            }
        }
        return null;
    }

    private InscriptionBagInfo GetInscriptionBagObjByObjIndex(int viewObjIndex)
    {
        foreach (KeyValuePair<int, InscriptionBagInfo> item in inscriptionBagDic)
        {
            if (item.Key == viewObjIndex)
            {
                return item.Value;
            }
        }
        return null;
    }

    public void QueryViewContainerNum()
    {
        // Reports the bag's capacity, not the number of filled slots, as a single int inside an
        // object array. Nothing is sent when the view does not exist yet.
        IGameView inscriptionView = Instance.Get<Game>().mGameClient.GetView(VIEWPORT_INSCRIPTION_BAG);
        if (inscriptionView != null)
        {
            int countNum = inscriptionView.GetCapacity();
            if (onViewContainerNum != null)
                onViewContainerNum.ExecuteCalls(new object[] { countNum });
        }
    }

    public void QueryViewData()
    {
        IGameView gameView = Instance.Get<Game>().mGameClient.GetView(VIEWPORT_INSCRIPTION_BOX);
        if (gameView != null)
        {
            int capacity = gameView.GetCapacity();
            // Slots are numbered 1 through capacity inclusive. Each slot goes through on_view_add,
            // so empty slots add no entry but still fire onViewAddDelegate.
            for (int i = 1; i <= capacity; ++i)
            {
                this.on_view_add(VIEWPORT_INSCRIPTION_BOX, i);
            }
        }

        IGameView gameViewBag = Instance.Get<Game>().mGameClient.GetView(VIEWPORT_INSCRIPTION_BAG);
        if (gameViewBag != null)
        {
            int capacity = gameViewBag.GetCapacity();
            for (int i = 1; i <= capacity; ++i)
            {
                this.on_view_add(VIEWPORT_INSCRIPTION_BAG, i);
            }
        }


    }

    public static void CleanInstance()
    {
        // Only the listeners and the view registration are removed; both dictionaries keep their
        // contents.
        InscriptionContainerManager inst = Instance.Get<InscriptionContainerManager>();
        if (inst != null)
        {
            inst.onViewAddDelegate = null;
            inst.onViewRemoveDelegate = null;
            inst.onViewChangeDelegate = null;
            inst.onViewContainerNum = null;

            ViewSystem.UnRegistViewCallback(VIEWPORT_INSCRIPTION_BOX, inst);
            ViewSystem.UnRegistViewCallback(VIEWPORT_INSCRIPTION_BAG, inst);
        }
    }

    /// <summary>
    /// Returns box entries in dictionary order, unsorted, as a new list, so callers may change the
    /// list without affecting the dictionary.
    /// </summary>
    public List<InscriptionBagInfo> GetInscriptionBoxInfos()
    {
        List<InscriptionBagInfo> inscriptionInfos = new List<InscriptionBagInfo>();
        foreach (KeyValuePair<int, InscriptionBagInfo> item in inscriptionBoxDic)
        {
            inscriptionInfos.Add(item.Value);
        }
        return inscriptionInfos;
    }

    /// <summary>
    /// Same entries as GetInscriptionBagInfos but typed as objects, sorted with the same rule
    /// through the object adapter.
    /// </summary>
    public List<object> GetInscriptionBagInfosObj()
    {
        List<object> inscriptionInfos = new List<object>();
        foreach (KeyValuePair<int, InscriptionBagInfo> item in inscriptionBagDic)
        {
            inscriptionInfos.Add(item.Value);
        }
        inscriptionInfos.Sort(this.SortInscriptionBagObj);
        return inscriptionInfos;
    }

    public List<InscriptionBagInfo> GetInscriptionBagInfos()
    {
        // The dictionary is public and can be replaced, so a null one yields an empty list instead
        // of an exception.
        if (inscriptionBagDic == null)
        {
            return new List<InscriptionBagInfo>();
        }


        List<InscriptionBagInfo> vos = new List<InscriptionBagInfo>(inscriptionBagDic.Values);
        vos.Sort(this.SortInscriptionBag);
        return vos;
    }

    public List<object> GetInscriptionBagInfosByType(int equipType, int suitType)
    {
        // A value of -1 means no filter for that field. For example, (-1, 3) filters by suit 3
        // only, (2, -1) filters by equip type 2 only, (2, 3) needs both to match, and (-1, -1)
        // returns the whole bag.
        if (equipType == -1 && suitType != -1)
            return GetInscriptionBagInfosBySuitType(suitType);

        if (suitType == -1 && equipType != -1)
            return GetInscriptionBagInfosByEquipType(equipType);

        if (equipType != -1 && suitType != -1)
            return GetInscriptionBagInfosByEquipSuitType(equipType, suitType);

        else
            return GetInscriptionBagInfosObj();
    }

    /// <summary>
    /// An entry is kept only when both fields match. The result is sorted like every other bag
    /// query.
    /// </summary>
    private List<object> GetInscriptionBagInfosByEquipSuitType(int equipType, int suitType)
    {
        List<object> inscriptionBagInfoVos = new List<object>();
        foreach (KeyValuePair<int, InscriptionBagInfo> item in inscriptionBagDic)
        {
            if (item.Value.equipType == equipType && item.Value.suitType == suitType)
            {
                inscriptionBagInfoVos.Add(item.Value);
            }
        }
        inscriptionBagInfoVos.Sort(this.SortInscriptionBagObj);
        return inscriptionBagInfoVos;
    }

    private List<object> GetInscriptionBagInfosByEquipType(int type)
    {
        List<object> inscriptionBagInfoVos = new List<object>();
        foreach (KeyValuePair<int, InscriptionBagInfo> item in inscriptionBagDic)
        {
            if (item.Value.equipType.Equals(type))
            {
                inscriptionBagInfoVos.Add(item.Value);
            }
        }
        inscriptionBagInfoVos.Sort(this.SortInscriptionBagObj);
        return inscriptionBagInfoVos;
    }

    private List<object> GetInscriptionBagInfosBySuitType(int type)
    {
        List<object> inscriptionBagInfoVos = new List<object>();
        foreach (KeyValuePair<int, InscriptionBagInfo> item in inscriptionBagDic)
        {
            if (item.Value.suitType.Equals(type))
            {
                inscriptionBagInfoVos.Add(item.Value);
            }
        }
        inscriptionBagInfoVos.Sort(this.SortInscriptionBagObj);
        return inscriptionBagInfoVos;
    }

    /// <summary>
    /// The `as` casts turn any non-InscriptionBagInfo element into null, which SortInscriptionBag
    /// then treats as equal to everything.
    /// </summary>
    private int SortInscriptionBagObj(object vo1, object vo2)
    {
        InscriptionBagInfo info1 = vo1 as InscriptionBagInfo;
        InscriptionBagInfo info2 = vo2 as InscriptionBagInfo;

        return SortInscriptionBag(info1, info2);
    }

    private int SortInscriptionBag(InscriptionBagInfo info1, InscriptionBagInfo info2)
    {
        int value = 0;
        // Null entries are logged and compared as equal, so the sort keeps going instead of
        // throwing.
        if (info1 == null || info2 == null)
        {
            LogSystem.LogWarning("Inscription not config info1 : ", info1, "  info2 : ", info2);
            return value;
        }

        // Higher strength level comes first because the operands are swapped. For example, levels
        // 15 and 10 give 10.CompareTo(15) < 0, so the level 15 entry sorts ahead. Ties then go by
        // ascending suit type and then ascending current state; full ties return 0.
        if (info1.strengthLevel != info2.strengthLevel)
            value = info2.strengthLevel.CompareTo(info1.strengthLevel) ;
        else if (info1.suitType != info2.suitType)
            value = info1.suitType.CompareTo(info2.suitType);
        else if (info1.curInsState != info2.curInsState)
            value = info1.curInsState.CompareTo(info2.curInsState);
        return value;

    }

    #region IDataView 成员
    /// <summary>
    /// These IDataView members have empty bodies, so view creation, deletion and view property
    /// events change nothing here.
    /// </summary>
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
        if (view_id == VIEWPORT_INSCRIPTION_BOX)
        {
            // The object can be missing for an empty slot. In that case no entry is stored, but
            // the add delegate below still fires.
            IGameViewObj inscriptionBoxViewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (inscriptionBoxViewObj != null)
            {
                // Each field starts at -1 or an empty string. A property that the query does not
                // fill keeps that default in the stored entry.
                string strConfig = string.Empty;
                string strUniqueID = string.Empty;
                int equipType = -1;
                int strengthLevel = -1;
                int curStrExp = -1;
                int curInsState = -1;
                int suitType = -1;
                int mainPropPack = -1;
                int BelongPlayerSuitType = -1;

                inscriptionBoxViewObj.QueryPropString("Config", ref strConfig);
                inscriptionBoxViewObj.QueryPropString("UniqueID", ref strUniqueID);
                inscriptionBoxViewObj.QueryPropInt("EquipType", ref equipType);
                inscriptionBoxViewObj.QueryPropInt("StrengthLevel", ref strengthLevel);
                inscriptionBoxViewObj.QueryPropInt("CurStrExp", ref curStrExp);
                inscriptionBoxViewObj.QueryPropInt("CurInsState", ref curInsState);
                inscriptionBoxViewObj.QueryPropInt("SuitType", ref suitType);
                inscriptionBoxViewObj.QueryPropInt("MainPropPack", ref mainPropPack);
                inscriptionBoxViewObj.QueryPropInt("BelongPlayerSuitType", ref BelongPlayerSuitType);
                                
                InscriptionBagInfo info = new InscriptionBagInfo();
                info.index = obj_index;
                info.equipType = equipType;
                info.configID = strConfig;
                info.uniqueID = strUniqueID;
                info.strengthLevel = strengthLevel;
                info.curStrExp = curStrExp;
                info.curInsState = curInsState;
                info.suitType = suitType;
                info.mainPropPack = mainPropPack;
                info.BelongPlayerSuitType = BelongPlayerSuitType;

                // An add for an index already present replaces the whole entry instead of throwing
                // on a duplicate key.
                if (!this.inscriptionBoxDic.ContainsKey(obj_index))
                    this.inscriptionBoxDic.Add(obj_index, info);
                else
                    this.inscriptionBoxDic[obj_index] = info;
            }
        }
        else if (view_id == VIEWPORT_INSCRIPTION_BAG)
        {
            IGameViewObj bagInscriptionViewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (bagInscriptionViewObj != null)
            {
                string strConfig = string.Empty;
                string strUniqueID = string.Empty;
                int equipType = -1;
                int strengthLevel = -1;
                int curStrExp = -1;
                int curInsState = -1;
                int suitType = -1;
                int mainPropPack = -1;
                int BelongPlayerSuitType = -1;
                

                bagInscriptionViewObj.QueryPropString("Config", ref strConfig);
                bagInscriptionViewObj.QueryPropString("UniqueID", ref strUniqueID);
                bagInscriptionViewObj.QueryPropInt("EquipType", ref equipType);
                bagInscriptionViewObj.QueryPropInt("StrengthLevel", ref strengthLevel);
                bagInscriptionViewObj.QueryPropInt("CurStrExp", ref curStrExp);
                bagInscriptionViewObj.QueryPropInt("CurInsState", ref curInsState);
                bagInscriptionViewObj.QueryPropInt("SuitType", ref suitType);
                bagInscriptionViewObj.QueryPropInt("MainPropPack", ref mainPropPack);
                bagInscriptionViewObj.QueryPropInt("BelongPlayerSuitType", ref BelongPlayerSuitType);
                

                InscriptionBagInfo info = new InscriptionBagInfo();
                info.index = obj_index;
                info.equipType = equipType;
                info.configID = strConfig;
                info.uniqueID = strUniqueID;
                info.strengthLevel = strengthLevel;
                info.curStrExp = curStrExp;
                info.curInsState = curInsState;
                info.suitType = suitType;
                info.mainPropPack = mainPropPack;
                info.BelongPlayerSuitType = BelongPlayerSuitType;

                if (!this.inscriptionBagDic.ContainsKey(obj_index))
                    this.inscriptionBagDic.Add(obj_index, info);
                else
                    this.inscriptionBagDic[obj_index] = info;
            }
        }

        // Fires for every view id this object receives, including the box and bag when the object
        // was missing.
        if (onViewAddDelegate != null)
            onViewAddDelegate.ExecuteCalls(new object[] { view_id, obj_index });
    }

    public void on_view_remove(int view_id, int obj_index)
    {
        if (view_id == VIEWPORT_INSCRIPTION_BOX)
        {
            InscriptionBagInfo info = GetInscriptionBoxObjByObjIndex(obj_index);
            // Box entries are stored under the object index in on_view_add, so this removes by
            // that index.
            if (info != null)
                this.inscriptionBoxDic.Remove(info.index);
        }
        else if (view_id == VIEWPORT_INSCRIPTION_BAG)
        {
            // An unknown index is skipped without error, but the remove delegate below is still
            // scheduled.
            InscriptionBagInfo info = GetInscriptionBagObjByObjIndex(obj_index);
            if (info != null)
                this.inscriptionBagDic.Remove(info.index);
        }

        if (onViewRemoveDelegate != null)
        {
            // Listeners run from a zero-delay timer, after this callback has returned and the
            // entry has been removed. view_id and obj_index are captured by the lambda, and the
            // delegate field is read when the timer fires.
            TimerManager.AddDelayTimer("InscriptionContainerManager_Remove", 0f, () =>
            {
                onViewRemoveDelegate.ExecuteCalls(new object[] { view_id, obj_index });
            });
        }
    }

    public void on_view_object_property(int view_id, int obj_index, int count)
    {
    }
    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {
        if (view_id == VIEWPORT_INSCRIPTION_BOX)
        {
            // Whatever property changed, the whole entry is read again from the view object and
            // replaces the stored one. The name is only passed on to listeners.
            IGameViewObj inscriptionBoxViewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (inscriptionBoxViewObj != null)
            {
                string strConfig = string.Empty;
                string strUniqueID = string.Empty;
                int equipType = -1;
                int strengthLevel = -1;
                int curStrExp = -1;
                int curInsState = -1;
                int suitType = -1;
                int mainPropPack = -1;
                int BelongPlayerSuitType = -1;

                inscriptionBoxViewObj.QueryPropString("Config", ref strConfig);
                inscriptionBoxViewObj.QueryPropString("UniqueID", ref strUniqueID);
                inscriptionBoxViewObj.QueryPropInt("EquipType", ref equipType);
                inscriptionBoxViewObj.QueryPropInt("StrengthLevel", ref strengthLevel);
                inscriptionBoxViewObj.QueryPropInt("CurStrExp", ref curStrExp);
                inscriptionBoxViewObj.QueryPropInt("CurInsState", ref curInsState);
                inscriptionBoxViewObj.QueryPropInt("SuitType", ref suitType);
                inscriptionBoxViewObj.QueryPropInt("MainPropPack", ref mainPropPack);
                inscriptionBoxViewObj.QueryPropInt("BelongPlayerSuitType", ref BelongPlayerSuitType);


                InscriptionBagInfo info = new InscriptionBagInfo();
                info.index = obj_index;
                info.equipType = equipType;
                info.configID = strConfig;
                info.uniqueID = strUniqueID;
                info.strengthLevel = strengthLevel;
                info.curStrExp = curStrExp;
                info.curInsState = curInsState;
                info.suitType = suitType;
                info.mainPropPack = mainPropPack;
                info.BelongPlayerSuitType = BelongPlayerSuitType;

                // As in on_view_add, box entries changed here are keyed by object index.
                if (!this.inscriptionBoxDic.ContainsKey(obj_index))
                    this.inscriptionBoxDic.Add(obj_index, info);
                else
                    this.inscriptionBoxDic[obj_index] = info;
            }
        }
        else if (view_id == VIEWPORT_INSCRIPTION_BAG)
        {
            IGameViewObj bagInscriptionViewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (bagInscriptionViewObj != null)
            {
                string strConfig = string.Empty;
                string strUniqueID = string.Empty;
                int equipType = -1;
                int strengthLevel = -1;
                int curStrExp = -1;
                int curInsState = -1;
                int suitType = -1;
                int mainPropPack = -1;
                int BelongPlayerSuitType = -1;


                bagInscriptionViewObj.QueryPropString("Config", ref strConfig);
                bagInscriptionViewObj.QueryPropString("UniqueID", ref strUniqueID);
                bagInscriptionViewObj.QueryPropInt("EquipType", ref equipType);
                bagInscriptionViewObj.QueryPropInt("StrengthLevel", ref strengthLevel);
                bagInscriptionViewObj.QueryPropInt("CurStrExp", ref curStrExp);
                bagInscriptionViewObj.QueryPropInt("CurInsState", ref curInsState);
                bagInscriptionViewObj.QueryPropInt("SuitType", ref suitType);
                bagInscriptionViewObj.QueryPropInt("MainPropPack", ref mainPropPack);
                bagInscriptionViewObj.QueryPropInt("BelongPlayerSuitType", ref BelongPlayerSuitType);

                InscriptionBagInfo info = new InscriptionBagInfo();
                info.index = obj_index;
                info.equipType = equipType;
                info.configID = strConfig;
                info.uniqueID = strUniqueID;
                info.strengthLevel = strengthLevel;
                info.curStrExp = curStrExp;
                info.curInsState = curInsState;
                info.suitType = suitType;
                info.mainPropPack = mainPropPack;
                info.BelongPlayerSuitType = BelongPlayerSuitType;

                // A change for an index not stored yet adds it, so change events can also create
                // bag entries.
                if (!this.inscriptionBagDic.ContainsKey(obj_index))
                    this.inscriptionBagDic.Add(obj_index, info);
                else
                    this.inscriptionBagDic[obj_index] = info;
            }
        }

        // Fires even when the object lookup returned null and nothing was stored.
        if (onViewChangeDelegate != null)
            onViewChangeDelegate.ExecuteCalls(new object[] { view_id, obj_index, name });
    }
    #endregion
    //获取该套装已经满级的魂体数量
    public int GetNowMaxLvSuitNums(int fsuitType)
    {
        // A piece counts only when its suit matches and its strength level is exactly 15. For
        // example, box pieces of suit 2 at levels 15, 15 and 9 give 2.
        int fullLevelCount = 0;
        // GetValue(i) reads by position, so every entry in the box dictionary is counted.
        for (int i = 0; i < this.inscriptionBoxDic.Count; i++)
        {
            InscriptionBagInfo info = inscriptionBoxDic.GetValue(i);
            if (info != null)
            {
                if (info.suitType == fsuitType && info.strengthLevel == 15)
                {
                    fullLevelCount++;
                }
            }
        }
        return fullLevelCount;
    }
    //获取该套装已存在的魂体数量
    public int GetNowSuitNums(int fsuitType)
    {
        // Counts box pieces of the given suit at any level, skipping null values.
        int suitCount = 0;
        for (int i = 0; i < this.inscriptionBoxDic.Count; i++)
        {
            InscriptionBagInfo info = inscriptionBoxDic.GetValue(i);
            if (info != null)
            {
                if (info.suitType == fsuitType)
                {
                    suitCount++;
                }
            }
        }
        return suitCount;
    }
    //特定魂体装备或强化后激活的套装
    public int GetNextSuitNums(InscriptionBagInfo fInfo)
    { 
        // The count starts from the suit's current box count and rises by one only when no box
        // piece shares both the equip type and the suit. For example, if suit 2 fills equip types
        // 1 and 3, then a suit 2 piece for type 5 gives 3 and one for type 3 gives 2. A null
        // argument gives 0.
        int suitCount = 0;
        if (fInfo != null)
        {
            suitCount = GetNowSuitNums(fInfo.suitType);
            bool IsNow = false;
            for (int i = 0; i < this.inscriptionBoxDic.Count; i++)
            {
                InscriptionBagInfo info = inscriptionBoxDic.GetValue(i);
                if (info != null)
                {
                    if (info.equipType  == fInfo.equipType && info.suitType == fInfo.suitType)
                    {
                        IsNow = true;
                        break;
                    }
                }
            }
            if (!IsNow)
                suitCount++;
        }
        return suitCount;
    }
    //特定位置的魂体是否达到满级
    public bool IsMaxLvInBox(InscriptionBagInfo fInfo)
    {
        // The first box piece matching both equip type and suit decides the result: true only at
        // level 15. With no match or a null argument the result is false.
        if (fInfo != null)
        {
            bool IsNow = false;
            for (int i = 0; i < this.inscriptionBoxDic.Count; i++)
            {
                InscriptionBagInfo info = inscriptionBoxDic.GetValue(i);
                if (info != null)
                {
                    if (info.equipType == fInfo.equipType && info.suitType == fInfo.suitType)
                    {
                        if (info.strengthLevel.Equals(15))
                            return true;
                        else
                            return false;
                    }
                }
            }
        }
        return false;
    }
}
