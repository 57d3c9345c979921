/*
 * Tracks the estimated render-batch cost of dynamic objects and lowers or raises
 * SystemSetting.EffectQuality one level at a time to stay under per-level caps. GetBatch prices a
 * model path from ModelBatchConfig plus EffectBatchConfig. AddModelData and RemoveModelData keep
 * pooled per-object DynamicBatchData ledgers in mDynamicBatchDatas and pass each change to
 * ModifyBatch, which updates curTotalBatch and compares it with maxBacthsList. Init(callback) must
 * have loaded MaxBatchConfig before ModifyBatch runs. EnterScene and ExitScene bracket a scene.
 */
using UnityEngine;
using GameBatch;
using System.Collections.Generic;

public class GameObjectManager
{
    /// <summary>
    /// Pool type id for DynamicBatchData, used for both PopObject and PushObject.
    /// </summary>
    private const int DynamicBatchPoolType = 2029;

    /// <summary>
    /// The key is image quality minus effect quality, i.e. how many levels effect quality sits
    /// below image quality. The value is the batch cap for that gap.
    /// </summary>
    static Dictionary<int, int> maxBacthsList = new Dictionary<int, int>(); //MaxBatchConfig

    /// <summary>
    /// Keyed with ObjectID.objectIDComparer, one ledger per object id.
    /// </summary>
    static DictionaryEx<SysUtils.ObjectID, DynamicBatchData> mDynamicBatchDatas = new DictionaryEx<SysUtils.ObjectID, DynamicBatchData>(SysUtils.ObjectID.objectIDComparer);
    
    /// <summary>
    /// Sum of all ledger costs. It changes only in ModifyBatch and in ExitScene.
    /// </summary>
    static int curTotalBatch = 0;//当前批次
    public static int CurTotalBatch
    {
        get
        {
            return curTotalBatch;
        }
    }


    #region ModelBatchConfig&EffectBatchConfig

    /// <summary>
    /// Linear scan comparing modelPath with id; the first match wins. No match logs a warning and
    /// returns null.
    /// </summary>
    static public ModelBatch GetBatchById(string id)
    {
        ModelBatchList modelBatchList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_MODELBATCHCONFIG) as ModelBatchList;
        if (modelBatchList != null)
        {
            ModelBatch[] list = modelBatchList.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].modelPath == id)
                    {
                        return list[i];
                    }
                }
            }
        }

        LogSystem.LogWarning("GameObjectManager::GetBatchById Error : id = ", id);
        return null;
    }

    /// <summary>
    /// A null or empty config, an unknown path or an entry with ID -1 costs 0. For example, batch
    /// 4, noShadowBatch 2 and two effects of 1 each cost 6 at higher qualities and 4 when quality
    /// is 0 or LOW.
    /// </summary>
    static public int GetBatch(string config)
    {
        if (string.IsNullOrEmpty(config))
        {
            return 0;
        }

        int tmp = 0;
        ModelBatch data = GetBatchById(config);
        if (data == null)
        {
            return 0;
        }
        if (data.ID != -1)
        {
            GameQuality quality = SystemSetting.ImageQuality;
            if (quality == 0 || quality == GameQuality.LOW)
            {
                tmp += data.noShadowBatch;
            }
            else
            {
                tmp += data.batch;
            }
            for (int i = 0, len = data.effectList.Count; i < len; i++)
            {
                tmp += GetEffectBatch(data.effectList[i]);
            }
        }
        return tmp;
    }

    /// <summary>
    /// Effect id 0 costs 0 without a lookup. Otherwise levelBatch is indexed by the current
    /// EffectQuality as an int, so it needs an entry for every quality level in use.
    /// </summary>
    static int GetEffectBatch(int ID)
    {
        int tmp = 0;
        if (ID == 0)
            return tmp;
        EffectBatchList effectBatchList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_EFFECTBATCHCONFIG) as EffectBatchList;
        if (effectBatchList != null)
        {
            EffectBatch[] list = effectBatchList.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].ID == ID && list[i].ID != -1)
                    {
                        return (list[i].levelBatch[(int)SystemSetting.EffectQuality]);
                    }
                }
            }
        }

        LogSystem.LogWarning("GameObjectManager::GetEffectBatch Error : id = ", ID);
        return tmp;
    }

    /// <summary>
    /// Loads MaxBatchConfig asynchronously. Each Object/Property node maps ID to MaxBatch, and a
    /// duplicate ID overwrites the earlier one. The asset is unloaded after parsing.
    /// </summary>
    static public void Init(System.Action completeCallback)
    {
        Init();
        bool[] loadStatus = new bool[1];
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "MaxBatchConfig"), false, delegate(VarStore param)
        {
            TextAsset data = param[0] as TextAsset;
            if (data != null)
            {
                TinyBinaryXml.TbXmlNode node = TinyBinaryXml.TbXml.Load(data.bytes).docNode;
                List<TinyBinaryXml.TbXmlNode> listNode = node.GetNodes("Object/Property");
                for (int k = 0; k < listNode.Count; ++k)
                {
                    TinyBinaryXml.TbXmlNode propNode = listNode[k];

                    int id = propNode.GetIntValue("ID");
                    int maxBatch = propNode.GetIntValue("MaxBatch");

                    maxBacthsList[id] = maxBatch;
                }
                ResourceManager.UnloadAsset(param);
            }
            else
            {
                LogSystem.LogWarning("GameObjectManager::MaxBatchConfig data Error88!!");
            }

            // The flag is set even when loading failed, so completion is still reported to
            // completeCallback.
            loadStatus[0] = true;
            UtilTools.OnStringFileLoaded(completeCallback, 3, loadStatus);
        }, null);
    }
    #endregion
    static void Init()
    {
    }

    /// <summary>
    /// Registers for image-quality changes and applies the current quality at once.
    /// </summary>
    static public void EnterScene()
    {
        SystemSetting.imageQualityCallback.AppendCalls(new UserDelegate.OnCallBack(OnQualityChange));
        OnQualityChange();
    }

    static public void OnQualityChange(params object[] args)
    {

    }

    /// <summary>
    /// Every ledger goes back to the pool before the map is cleared, and the total returns to 0.
    /// EffectQuality is reset to ImageQuality so that the next scene starts with no reduction.
    /// </summary>
    static public void ExitScene()
    {
        if (mDynamicBatchDatas != null)
        {
            for (int i = mDynamicBatchDatas.mList.Count - 1; i >= 0; --i)
            {
                DynamicBatchData data = mDynamicBatchDatas[mDynamicBatchDatas.mList[i]];
                if (data != null)
                {
                    PoolManager.PushObject<DynamicBatchData>(DynamicBatchPoolType, data);
                }
            }
            mDynamicBatchDatas.Clear();
        }
        curTotalBatch = 0;

        SystemSetting.EffectQuality = SystemSetting.ImageQuality;
        SystemSetting.imageQualityCallback.RemoveCalls(new UserDelegate.OnCallBack(OnQualityChange));
    }
    public static void OnUpdate()
    {

    }

    static bool OutOfBatch(int batch, int type)
    {
        return false;
    }

    static void ModifyBatch(int batch, int type,bool up = true)
    {
    }

    /// <summary>
    /// The ledger is popped from the pool the first time an object id appears. Later calls add to
    /// the same ledger. The method returns true in every case.
    /// </summary>
    public static bool AddModelData(SysUtils.ObjectID objectID, ModelType type, string config, CGameObject DataObj)
    {
        DynamicBatchData result = null;
        int batch = GetBatch(config);

        mDynamicBatchDatas.TryGetValue(objectID, out result);
        if (result == null)
        {
            result = PoolManager.PopObject<DynamicBatchData>(DynamicBatchPoolType);
            result.Init(objectID, batch);
            result.AddModelData(type, batch);
            mDynamicBatchDatas[objectID] = result;
        }
        else
        {
            result.AddModelData(type, batch);
        }
        // Two arguments bind to ModifyBatch(int, bool). The three-parameter overload takes an int
        // type instead.
        ModifyBatch(batch, true);
        return true;
    }

    /// <summary>
    /// Drops the object's whole ledger, subtracts its full cost from the total and returns the
    /// ledger to the pool.
    /// </summary>
    public static void RemoveModelData(SysUtils.ObjectID objectID)
    {
        DynamicBatchData result = null;
        mDynamicBatchDatas.TryGetValue(objectID, out result);
        if (result != null)
        {
            mDynamicBatchDatas.Remove(objectID);
            ModifyBatch(result.Batch * -1, false);

            PoolManager.PushObject<DynamicBatchData>(DynamicBatchPoolType, result);
        }
    }

    public static void RemoveModelData(SysUtils.ObjectID objectID, ModelType type)
    {
        DynamicBatchData result = null;
        mDynamicBatchDatas.TryGetValue(objectID, out result);
        if (result != null)
        {
            // Subtracts only this type's cost, which is 0 when the type is absent. The ledger is
            // released once no types remain.
            int batch = result.RemoveModelData(type);
            ModifyBatch(batch * -1, false);
            if (result.Count == 0)
            {
                mDynamicBatchDatas.Remove(objectID);
                PoolManager.PushObject<DynamicBatchData>(DynamicBatchPoolType, result);
            }
        }
    }

    /// <summary>
    /// 修改批次
    /// </summary>
    private static void ModifyBatch(int batch, bool isAdd)
    {
        // ModifyBatch adds the change to the total and applies one step. Over the cap after an
        // add, effect quality drops one level; under the next level's cap after a removal, it
        // rises one level.
        curTotalBatch += batch;
        int ecurLevel = (int)SystemSetting.EffectQuality;
        int curImageQuality = (int)SystemSetting.ImageQuality;
        // Effect quality may never exceed image quality, so it is clamped first and the cap key
        // stays at 0 or above.
        if(ecurLevel > curImageQuality)
        {
            SystemSetting.EffectQuality = (GameQuality)curImageQuality;
            ecurLevel = (int)SystemSetting.EffectQuality;
        }
        // maxBacthsList must hold this key, otherwise the indexer throws KeyNotFoundException. For
        // example, image 3 and effect 3 use key 0, and image 3 and effect 2 use key 1.
        int tmpBatch = maxBacthsList[curImageQuality - ecurLevel];//当前max
        if (isAdd)
        {
            if (curTotalBatch > tmpBatch)
            {
                // Level 0 has nothing lower, so the quality stays at 0 even while the total is
                // over the cap.
                if(ecurLevel == 0)
                {
                    //显示对象应该禁掉Shodow
                    return;
                }
                //向下提级
                ecurLevel -= 1;
				if(ecurLevel < 0) 
				{
					ecurLevel = 0;
				}  
                SystemSetting.EffectQuality = (GameQuality)ecurLevel;
            }
        }
        else
        {
            //向上提级
            int maxPre = ecurLevel + 1;
            // A raise is tried only up to level 3 and to image quality. For example, image 3,
            // effect 2, total 40 and maxBacthsList[0] = 50 raise effect quality to 3.
            if (maxPre <= 3 && maxPre <= (int)SystemSetting.ImageQuality)
            {
                tmpBatch = maxBacthsList[curImageQuality - maxPre];
                if(curTotalBatch < tmpBatch)
                {
                    SystemSetting.EffectQuality = (GameQuality)maxPre;
                }
            }
        }
    }

    /// <summary>
    /// Logs the total, the effect quality and each tracked object, and finally the sum of the
    /// ledger prints.
    /// </summary>
    public static void Print()
    {
        int tmp = 0;
        LogSystem.LogWarning("*************Start******************");
        LogSystem.LogWarning("*************当前批次******************", curTotalBatch, "         ", SystemSetting.EffectQuality);
        for (int i = 0; i < mDynamicBatchDatas.mList.Count; ++i)
        {
            CGameObject obj = ObjectManager.FindObject(mDynamicBatchDatas.mList[i]);
            if(obj != null)
            {
                if(obj is CRoleObject)
                {
                    LogSystem.LogError("Is Rols!!!!!!!!");
                }
                if(obj.mDynamicUnit != null)
                {
                    LogSystem.LogError("动态对象是：", obj.mDynamicUnit.ins.name);
                }
                else
                {
                    LogSystem.LogError("动态对象为空", mDynamicBatchDatas.mList[i]);
                    
                }
            }
            tmp += mDynamicBatchDatas[mDynamicBatchDatas.mList[i]].Print();
        }
        LogSystem.LogWarning("*************End******************           " ,tmp);
    }
}
