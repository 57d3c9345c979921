/*
 * Holds a model path's batch counts with and without shadow and the IDs of its effects. Two rows
 * count as the same config when their ID values are equal.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 模型合批配置 (ModelBatchConfig)：模型的批次数 (有无阴影) 和所带特效的ID；ID为-1的行不计
/// </summary>
[Serializable]
public class ModelBatch : IConfigCompare
{
    public int ID;
    public string modelPath = string.Empty;
    public int batch;
    public int noShadowBatch;
    public List<int> effectList = new List<int>();

    public bool ConfigCompare(object obj)
    {
        ModelBatch vo = obj as ModelBatch;
        return vo != null && vo.ID.Equals(ID);
    }
}
