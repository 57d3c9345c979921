/*
 * Serializable row giving the level for a matrix index; ConfigCompare matches on mMatrixIndex and
 * ignores mLevel, with null or other types returning false.
 */
using System;

[Serializable]
public class legend_god_matrix_lockClass : IConfigCompare
{
    public int mMatrixIndex;

    public int mLevel;

    public bool ConfigCompare(object obj)
    {
        legend_god_matrix_lockClass legend_god_matrix_lockClass = obj as legend_god_matrix_lockClass;
        if (legend_god_matrix_lockClass != null && legend_god_matrix_lockClass.mMatrixIndex.Equals(this.mMatrixIndex))
        {
            return true;
        }
        return false;
    }
}
