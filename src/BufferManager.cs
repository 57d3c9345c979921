/*
 * Mirrors the server's buffer view into roleBufferList as BufferVo entries taken from a pool, and
 * raises add, change and remove events for them. Once AddListener registers the manager for the
 * VIEWPORT_BUFFER view, it replays the slots already present through on_view_add. Later view
 * callbacks go to BuffAdd, BuffChange and RemoveBuffer. Each of those reads the object's Config
 * string, looks it up in the client buffer config with GetBufferById, and works on the list entry
 * whose BufferData has that config, so a config is added to the list at most once. Entries are
 * popped from pool 2030 on add and pushed back on remove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenvaLor.Interface;

public class VipItemInfo
{    
    public int ID;
    public string Name;
    public string ItemConfigID;
    public string OriginalPrice;   //原始价     商店购买物判断的关键字
    public string Price;           //终价
    public int IsBuy;              //是否可购买
}

public class ShopItemInfo : Item
{
    public string ID;
    public string Name;
    public string ConfigID;
    public int ItemType;
    public int TypeFlag;
    public int IsRecommend;  //推荐
    public string PriceRule;  //显示价格读此算法
    public string Rule;       //购买读此算法

    public string CanBuyNumVipKey; //是否可购买，根据vip等级判断
    public string ShopBuyCount;    //购买数量

    public int isUnion;            // 是否绑定商品 0 绑定 1 不绑定
    public int ItemSubType;       // 商品子类型
}
//礼包配置 记录 TABLE_PACKAGE_GIFT定义
public class PackageGiftItem
{
    public string strID;
    public string strName;
    public int iGrade;
    public int iPrice;
    public string strDesc;
    public int   iLimitNum;
    public string strGoods;
    public string strAddedTime;
    public string strShelfTime;
    public int iBuyNum;
    public string strIconPath;
}

//消费记录数据结构
public class RecordInfo
{
    public string Index;
    public int ItemCount;
    public int ItemTotal;
}

public class FristRechageItem : Item
{
    public string Id;// 配置表id
    public string ItemNum;// 个数
    public bool bEffect;
}

/// <summary>
/// Runtime record for one buffer in roleBufferList; objIndex ties it to the view slot it came from,
/// so removal can still find it when that view object can no longer be fetched.
/// </summary>
public class BufferVo : IObject
{
    BufferData mBufferData;

    public BufferData BufferData
    {
        set { mBufferData = value; }
        get { return mBufferData; }

    }

    public int objIndex;
    public int miLifeTime; // buffer 存活时间
    public long mlAddTime; // buffer 添加时间
    public int remianTime; // 处理的剩余时间

    /// <summary>
    /// Sets every numeric field to -1 and drops the config reference, so a reused instance holds
    /// nothing of its previous buffer until BuffAdd fills it.
    /// </summary>
    public override void Reset()
    {
        miLifeTime = -1;
        mlAddTime = -1;
        remianTime = -1;
        objIndex = -1;
        BufferData = null;
    }

    public BufferVo() { }
}


public class BufferManager : IDataView
{
    /// <summary>
    /// Pool key shared by PopObject in BuffAdd and PushObject in RemoveBuffer; both must use the
    /// same id.
    /// </summary>
    private const int BufferPoolId = 2030;

    /// <summary>
    /// One entry per distinct buffer config on the role, in the order the adds arrived.
    /// </summary>
    public List<BufferVo> roleBufferList = new List<BufferVo>();

    /// <summary>
    /// Listeners receive the BufferVo. Change fires on property updates and on a repeated add of a
    /// config already held. Add fires on a first add. Remove fires just before the entry goes back
    /// to the pool.
    /// </summary>
    public UserDelegate mBuffChange = new UserDelegate();
    public UserDelegate mBuffAdd = new UserDelegate();
    public UserDelegate mBuffRemove = new UserDelegate();

    public BufferManager()
    {
        Instance.Set<BufferManager>(this, true);
    }


    public static void Init(Action completeCallback)
    {
    }

    /// <summary>
    /// Registration comes first, so the slots already present are replayed through the same add
    /// path that live additions use.
    /// </summary>
    public void AddListener()
    {
        ViewSystem.RegistViewCallback(DataViewRecordNameDefine.VIEWPORT_BUFFER, this);
        QueryData();
    }

    public void RemoveListener()
    {
        ViewSystem.UnRegistViewCallback(DataViewRecordNameDefine.VIEWPORT_BUFFER, this);
    }

    /// <summary>
    /// Unregisters first so no view callback can refill the list after it is emptied; no remove
    /// events fire for the cleared entries and they are not pushed back to the pool.
    /// </summary>
    public void Clear()
    {
        RemoveListener();
        roleBufferList.Clear();
    }

    /// <summary>
    /// Only adds the listener: its caller replays roleBufferList to it (CharacterContainer's
    /// AddBuffFirstTime), so existing effects reach it once and change listeners get no events.
    /// </summary>
    public void AddCallBack(UserDelegate.OnCallBack callBack)
    {
        mBuffAdd.AppendCalls(callBack);
    }

    /// <summary>
    /// Walks slots 1 to capacity-1 of the current view, treating each as a fresh add; a missing
    /// view leaves the list unchanged.
    /// </summary>
    void QueryData()
    {
        ZenvaLor.Interface.IGameView view = Instance.Get<Game>().mGameClient.GetView(DataViewRecordNameDefine.VIEWPORT_BUFFER);
        if (view != null)
        {
            int count = view.GetCapacity();
            for (int n = 1; n < count; ++n)
            {
                on_view_add(DataViewRecordNameDefine.VIEWPORT_BUFFER, n);
            }
        }
    }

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
        IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
        BuffAdd(viewObj, obj_index);
    }

    public void on_view_remove(int view_id, int obj_index)
    {
        IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
        RemoveBuffer(viewObj, obj_index);
    }

    public void on_view_object_property(int view_id, int obj_index, int count)
    {
    }

    /// <summary>
    /// Any property change, whatever its name, re-reads the entry's timing through BuffChange; a
    /// missing Game or client makes this a no-op.
    /// </summary>
    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {
        Game game = Instance.Get<Game>();
        if (game != null)
        {
            if (game.mGameClient != null)
            {
                IGameViewObj viewObj = game.mGameClient.GetViewObj(view_id, obj_index);
                BuffChange(viewObj);
            }
        }

    }

    //根据Id查找本地Buff信息
    public static BufferData GetBufferById(string id)
    {
        // Linear scan of the client buffer config list, where the first match on mstrConfig wins.
        // A missing list or no match logs a warning and returns null, which the three handlers
        // here treat as an unknown buffer and skip.
        BufferDataList bufferList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_BUFFERCLIENT) as BufferDataList;
        if (bufferList != null)
        {
            if (bufferList.list != null)
            {
                foreach (BufferData buff in bufferList.list)
                {
                    if (buff.mstrConfig == id)
                    {
                        return buff;
                    }
                }
            }
        }
        LogSystem.LogWarning("BufferManager::GetBufferById Error : bufferId = ", id);
        return null;
    }

    void BuffAdd(IGameViewObj obj, int objIndex)
    {
        if (obj != null)
        {
            string config = string.Empty;
            if (obj.QueryPropString("Config", ref config))
            {
                BufferData buff = GetBufferById(config);
                if (buff != null)
                {
                    BufferVo bufferVo = null;
                    // A config already held keeps its existing entry: its LifeTime, AddTime and
                    // objIndex are not refreshed here, and listeners get a change event instead of
                    // an add.
                    if (IsBufferExits(config) == false)
                    {
                        // The entry is filled from the view object before it enters the list, so
                        // add listeners already see its timing, slot and config.
                        bufferVo = PoolManager.PopObject<BufferVo>(BufferPoolId);
                        obj.QueryPropInt("LifeTime", ref bufferVo.miLifeTime);
                        obj.QueryPropInt64("AddTime", ref bufferVo.mlAddTime);
                        bufferVo.objIndex = objIndex;
                        bufferVo.BufferData = buff;
                        roleBufferList.Add(bufferVo);
                        if (mBuffAdd != null)
                            mBuffAdd.ExecuteCalls(bufferVo);
                    }                
                    else
                    {
                        bufferVo = GetBufferVoByID(config);
                        if (mBuffChange != null)
                            mBuffChange.ExecuteCalls(bufferVo);
                        LogSystem.LogWarning("BuffAdd Role has already own this buffer:", config);
                    }
                }
                else
                {
                    LogSystem.LogWarning("BuffAdd client without buffer:", config);
                }
            }
        }
    }

    void BuffChange(IGameViewObj obj)
    {
        if (obj != null)
        {
            string config = string.Empty;
            if (obj.QueryPropString("Config", ref config))
            {
                BufferData buff = GetBufferById(config);
                if (buff != null)
                {
                    // Only the timing fields are refreshed; objIndex and BufferData stay as they
                    // were set on add.
                    BufferVo buffVo = GetBufferVoByID(config);
                    if (buffVo != null)
                    {
                        obj.QueryPropInt("LifeTime", ref buffVo.miLifeTime);
                        obj.QueryPropInt64("AddTime", ref buffVo.mlAddTime);
                        if (mBuffChange != null)
                            mBuffChange.ExecuteCalls(buffVo);
                    }
                    else
                    {
                        LogSystem.LogWarning("BudderManager::BuffChange buffVo is null of ConfigID = ",config);
                    }
                    
                }
                else
                {
                    LogSystem.LogWarning("BuffChange client without buffer:", config);
                }
            }
        }
    }

    /// <summary>
    /// With a live view object the entry is found by config. When the object can no longer be
    /// fetched, the slot index recorded on add is used instead.
    /// </summary>
    void RemoveBuffer(IGameViewObj obj, int obj_index)
    {
        if (obj != null)
        {
            string config = string.Empty;
            if (obj.QueryPropString("Config", ref config))
            {
                BufferData buff = GetBufferById(config);
                if (buff != null)
                {
                    BufferVo buffVo = GetBufferVoByID(config);
                    // Remove listeners run after the entry leaves the list and before it returns
                    // to the pool, so they should not keep the reference.
                    roleBufferList.Remove(buffVo);
                    if (mBuffRemove != null)
                        mBuffRemove.ExecuteCalls(buffVo);
                    PoolManager.PushObject<BufferVo>(BufferPoolId, buffVo);
                }
                else
                {
                    LogSystem.LogWarning("RemoveBuffer client without buffer:", config);
                }
            }
        }        
        else
        {
            // Stops at the first match, so only one entry is removed per slot index.
            for (int i = 0; i < roleBufferList.Count; i++)
            {
                BufferVo bv = roleBufferList[i];
                if (bv != null && bv.BufferData != null && bv.objIndex == obj_index)
                {
                    roleBufferList.Remove(bv);
                    if (mBuffRemove != null)
                        mBuffRemove.ExecuteCalls(bv);
                    PoolManager.PushObject<BufferVo>(BufferPoolId, bv);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same match rule as GetBufferVoByID; entries with null BufferData never match.
    /// </summary>
    bool IsBufferExits(string config)
    {
        for (int i = 0; i < roleBufferList.Count; i++)
        {
            BufferVo bv = roleBufferList[i];
            if (bv != null && bv.BufferData !=null && bv.BufferData.mstrConfig == config)
            {
                return true;
            }
        }
        return false;
    }

    public BufferVo GetBufferVoByID(string config)
    {
        for (int i = 0; i < roleBufferList.Count; i++)
        {
            BufferVo bv = roleBufferList[i];
            if (bv != null && bv.BufferData != null && bv.BufferData.mstrConfig == config)
            {
                return bv;
            }
        }
        return null;
    }
}
