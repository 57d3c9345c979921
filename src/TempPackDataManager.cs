/*
 * Mirrors game view 13 into mPackInscriptionDataDic as InscriptionBagInfo records keyed by slot
 * index. The constructor registers this object for that view's callbacks. QueryViewData fills the
 * dictionary in one pass by calling on_view_add for each slot from 1 to the view's capacity. Later
 * adds overwrite the record at their index.
 */
using ZenvaLor.Interface;
using System;
using UnityEngine;
public class TempPackDataManager : IDataView
{
    /// <summary>
    /// Id of the mirrored view; on_view_add ignores callbacks for any other view.
    /// </summary>
    const int TempPackID = 13;
    public DictionaryEx<int, InscriptionBagInfo> mPackInscriptionDataDic = new DictionaryEx<int, InscriptionBagInfo>();
    public TempPackDataManager()
    {
        ViewSystem.RegistViewCallback(TempPackID, this);
    }
    public void QueryViewData()
    {
        IGameView iGameView = ModuleManager.Instance.Get<Game>().mGameClient.GetView(TempPackID);
        if (iGameView != null)
        {
            int capacity = iGameView.GetCapacity();
            // Slots are 1-based, so a capacity of 20 queries indexes 1 to 20; a slot with no
            // object adds nothing.
            for (int obj_index = 1; obj_index <= capacity; obj_index++)
            {
                on_view_add(TempPackID, obj_index);
            }
        }
    }

    public static void CleanInstance()
    {
        // Unregisters the InscriptionContainerManager module, found through ModuleManager, from
        // view 13 callbacks.
        InscriptionContainerManager temp = ModuleManager.Instance.Get<InscriptionContainerManager>();
        if (temp != null)
        {
            ViewSystem.UnRegistViewCallback(TempPackID, temp);
        }
    }

    public void on_create_view(int view_id, int capacity) { }
    public void on_delete_view(int view_id) { }
    public void on_view_property(int view_id, int count) { }
    public void on_view_add(int view_id, int obj_index)
    {
        if (view_id.Equals(TempPackID))
        {
            IGameViewObj iGameViewObj = ModuleManager.Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (iGameViewObj != null)
            {
                // The empty and -1 defaults stay whenever a query leaves its ref argument
                // unchanged.
                string configID = string.Empty;
                string uniqueID = string.Empty;
                int equipType = -1;
                int strengthLevel = -1;
                int curStrExp = -1;
                int curInsState = -1;
                int suitType = -1;
                int mainPropPack = -1;
                iGameViewObj.QueryPropString("Config", ref configID);
                iGameViewObj.QueryPropString("UniqueID", ref uniqueID);
                iGameViewObj.QueryPropInt("EquipType", ref equipType);
                iGameViewObj.QueryPropInt("StrengthLevel", ref strengthLevel);
                iGameViewObj.QueryPropInt("CurStrExp", ref curStrExp);
                iGameViewObj.QueryPropInt("CurInsState", ref curInsState);
                iGameViewObj.QueryPropInt("SuitType", ref suitType);
                iGameViewObj.QueryPropInt("MainPropPack", ref mainPropPack);
                InscriptionBagInfo packItemData = new InscriptionBagInfo();
                packItemData.index = obj_index;
                packItemData.equipType = equipType;
                packItemData.configID = configID;
                packItemData.uniqueID = uniqueID;
                packItemData.strengthLevel = strengthLevel;
                packItemData.curStrExp = curStrExp;
                packItemData.curInsState = curInsState;
                packItemData.suitType = suitType;
                packItemData.mainPropPack = mainPropPack;
                // Insert or replace, so adding the same slot again keeps one record with the
                // latest values.
                if (!mPackInscriptionDataDic.ContainsKey(obj_index))
                {
                    mPackInscriptionDataDic.Add(obj_index, packItemData);
                }
                else
                {
                    mPackInscriptionDataDic[obj_index] = packItemData;
                }
            }
        }
    }
    /// <summary>
    /// Removals leave the stored record in place until an add at the same index replaces it.
    /// </summary>
    public void on_view_remove(int view_id, int obj_index) { }
    public void on_view_object_property(int view_id, int obj_index, int count) { }
    public void on_view_object_property_change(int view_id, int obj_index, string name) { }
}
