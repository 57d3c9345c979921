/*
 * Serializable cost row; ConfigCompare matches on type only, so two rows with the same type but
 * different lv compare as matching.
 */
using System;

[Serializable]
public class TowerCostUnit : IConfigCompare
{
    public int type;

    public int lv;

    public int upgrade_cost;

    public int replace_cost;

    public bool ConfigCompare(object obj)
    {
        TowerCostUnit towerCostUnit = obj as TowerCostUnit;
        if (towerCostUnit != null && towerCostUnit.type == type)
        {
            return true;
        }
        return false;
    }
}
