/*
 * A config row keyed by ID that holds a list of integers. The constructor starts with an empty
 * list, and Null is a single shared placeholder instance with ID -1.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class EffectBatch:IConfigCompare
{
    public EffectBatch(int id)
    {
        ID = id;
        levelBatch = new List<int>();
    }

    public static EffectBatch Null = new EffectBatch(-1);

    public int ID;
    public List<int> levelBatch;

    public bool ConfigCompare(object obj)
    {
        EffectBatch vo = obj as EffectBatch;
        if (vo == null)
        {
            return false;
        }
        return ID.Equals(vo.ID);
    }
}
