/*
 * Serializable row for an order number with a pack id, a needed count and a display name;
 * ConfigCompare treats rows as matching when mOrder is equal.
 */
using System;

[Serializable]
public class legend_god_matrix_orderClass : IConfigCompare
{
    public int mOrder;

    public string mMatrixOrderPackId;

    public int mNeedNums;

    public string mDesName;

    public bool ConfigCompare(object obj)
    {
        legend_god_matrix_orderClass legend_god_matrix_orderClass = obj as legend_god_matrix_orderClass;
        if (legend_god_matrix_orderClass != null && legend_god_matrix_orderClass.mOrder.Equals(this.mOrder))
        {
            return true;
        }
        return false;
    }
}
