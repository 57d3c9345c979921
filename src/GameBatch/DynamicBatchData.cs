/*
 * Per-object batch ledger used by GameObjectManager. For each model type attached to one object it
 * records the summed batch cost, and it keeps the grand total in batch. Reset empties the ledger
 * so that a pooled instance can be reused.
 */
using UnityEngine;

namespace GameBatch
{
    public class DynamicBatchData : IObject
    {
        private SysUtils.ObjectID objectID;

        /// <summary>
        /// Running sum of every value in modelDatas, changed in step with each add and remove.
        /// Batch exposes it.
        /// </summary>
        private int batch = 0;

        private float point;

        /// <summary>
        /// The key is the ModelType cast to int, and the value is the summed batch of that type.
        /// </summary>
        DictionaryEx<int, int> modelDatas = new DictionaryEx<int, int>();

        public void Init(SysUtils.ObjectID objectID, int batch)
        {
        }

        public int Batch
        {
            get
            {
                return batch;
            }
        }

        public int Count
        {
            get
            {
                if (modelDatas == null)
                {
                    return 0;
                }
                // Counts the types held, through the DictionaryEx key list. GameObjectManager
                // releases the ledger when this reaches 0.
                return modelDatas.mList.Count;
            }
        }

        /// <summary>
        /// Repeated adds of one type accumulate. For example, adding type A with 3 and then A with
        /// 2 stores A=5 and makes batch 5.
        /// </summary>
        public void AddModelData(ModelType type, int batch)
        {
            if (modelDatas != null)
            {
                int tmp = (int)type;
                if (!modelDatas.ContainsKey(tmp))
                {
                    modelDatas.Add(tmp, batch);
                }
                else
                {
                    modelDatas[tmp] = batch + modelDatas[tmp];
                }
                this.batch += batch;
            }
        }

        /// <summary>
        /// Removes the whole type and returns its summed cost. In the example above it returns 5
        /// and batch drops to 0. An absent type returns 0, so the caller's adjustment does nothing.
        /// </summary>
        public int RemoveModelData(ModelType type)
        {
            if (modelDatas != null)
            {
                int tmp = (int)type;
                if (modelDatas.ContainsKey(tmp))
                {
                    int result = modelDatas[tmp];
                    modelDatas.Remove(tmp);
                    batch -= result;
                    return result;
                }
            }

            return 0;
        }

        public override void Reset()
        {
            if (modelDatas != null)
            {
                modelDatas.Clear();
            }
            batch = 0;
        }

        /// <summary>
        /// Logs each type with its cost and returns the sum. That sum equals Batch as long as every
        /// change went through AddModelData and RemoveModelData.
        /// </summary>
        public int Print()
        {
            LogSystem.LogWarning("*************DynamicBatchData Start****************");
            int tmp = 0;
            for (int i = 0; i < modelDatas.mList.Count; ++i)
            {
                LogSystem.LogWarning("modelDatas  ", modelDatas.mList[i], "   ", modelDatas[modelDatas.mList[i]]);
                tmp += modelDatas[modelDatas.mList[i]];
            }
            LogSystem.LogWarning("*************总批次****************", tmp);
            LogSystem.LogWarning("*************DynamicBatchData End******************");
            return tmp;
        }
    }
}
