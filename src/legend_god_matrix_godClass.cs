/*
 * Serializable matrix-god record with a pack id, a name, an integer ID and a list of god id
 * strings; ConfigCompare matches on ID only.
 */
using LitJson;
using System;
using System.Collections.Generic;

[Serializable]
public class legend_god_matrix_godClass : IConfigCompare
{
    public string mGodListPackId;

    public string mName;

    public int ID;

    /// <summary>
    /// Starts as an empty list on construction.
    /// </summary>
    public List<string> mGodIdList = new List<string>();

    public bool ConfigCompare(object obj)
    {
        legend_god_matrix_godClass legend_god_matrix_godClass = obj as legend_god_matrix_godClass;
        if (legend_god_matrix_godClass != null && legend_god_matrix_godClass.ID.Equals(this.ID))
        {
            return true;
        }
        return false;
    }
}
