// Stand-in for NGUI's UIAtlas: the list of sprites an atlas holds (name, size and borders), which
// sprites read for their size and borders and sprite animations for their frames.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [System.Serializable]
    public class UISpriteData
    {
        public string name = "";
        public int width = 0;
        public int height = 0;
        public int borderLeft = 0;
        public int borderRight = 0;
        public int borderTop = 0;
        public int borderBottom = 0;
    }

    public List<UISpriteData> spriteList = new List<UISpriteData>();

    internal UISpriteData GetSprite(string spriteName)
    {
        if (string.IsNullOrEmpty(spriteName)) return null;
        foreach (UISpriteData sd in spriteList)
            if (sd != null && sd.name == spriteName) return sd;
        return null;
    }
}
