/*
 * Holds one config row with an integer ID, a title and a list of reward item ID and count pairs;
 * rows match by ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class PetsecretawardpreviewDataVo : IConfigCompare
{
    public int ID;
    public string Tile;

    [Serializable]
    public class XmlItem
    {
		public string ItemID;
		public int ItemCount ;
    }

    /// <summary>
    /// Starts as an empty list, so code can add to it or loop over it without a null check.
    /// </summary>
    public List<XmlItem> mAwardStrItemlist = new List<XmlItem>();

    public bool ConfigCompare(object obj)
    {
        var petAddCastDataVo = obj as PetsecretawardpreviewDataVo;
        if (petAddCastDataVo != null && petAddCastDataVo.ID.Equals(ID))
            return true;
        return false;
    }
}
