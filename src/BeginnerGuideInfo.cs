/*
 * Holds an ordered list of guide steps and a cursor that walks through them. Each GuideUnit
 * carries its step index, flags and callback target, plus optional sub-units for a mask, chat
 * text, gesture, icon, prompt box, unlock notice, hand sprite, NPC or position. Steps are appended
 * with Add and ordered by index with Sort, then read one at a time through Next. Reset rewinds the
 * cursor without clearing the list, and Pervious reads back the step before the last one Next
 * returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BeginnerGuideInfo
{
    public class GuideUnit : IComparable
    {
        public int index;
        public int flag;
        public float fDelayTimes = -1;
        public bool cover;
        public bool mask;
        public bool isCallBack;
        public int callbackFlag;
        public string callbackViewName;
        public string callbackPath;
        public string callbackValue;

        public MaskUnit maskUnit;
        public ChatContentUnit chatUnit;
        public GesturesUnit gesturesUnit;
        public IconPromptUnit iconUnit;
        public GuidePromptBoxUnit boxUnit;
        public GuideFunctionUnLockUnit functionUnit;
        public SpeHandUnit speHandUnit;
        public NpcGuideUnit npcUnit;
        public PositionGuideUnit positionUnit;

        public bool bPackData;
        public string itemID;

        public float fAutoTimer = 15;
        public int forceOpenFunction = -1;

        /// <summary>
        /// Orders units by ascending index, so Sort puts steps in play order. Equal indexes compare
        /// as 0, and List.Sort does not keep insertion order between them. The cast throws
        /// InvalidCastException if other is not a GuideUnit.
        /// </summary>
        public int CompareTo(object other)
        {
            int otherIndex = ((GuideUnit)other).index;
            if (index > otherIndex) { return 1; }
            if (index < otherIndex) { return -1; }
            return 0;
        }
    }

    public class MaskUnit
    {
        public int count;
        public bool readPath;
        public Vector4 V1;
        public Vector4 V2;
        public string viewName;
        public string path1;
        public string path2;
        public bool bDynamic;
    }

    public class ChatContentUnit
    {
        public string[] content;
        public Vector3 point;
        public bool readPath;
        public string viewName;
        public string path;
        public bool wait;
    }

    public class GesturesUnit
    {
        public bool readPathV3;
        public Vector3 start;
        public Vector3 offest;
        public Vector3 end;

        public string viewName;
        public string path1;
        public string path2;

        public string spriteName1;
        public string spriteName2;
    }


    public class IconPromptUnit
    {
        public string spriteName;
        public Vector3 start;
        public Vector3 end;

        public bool readPath1;
        public string viewName1;
        public string startPath;
        public bool readPath2;
        public string viewName2;
        public string endPath;

    }

    public class GuidePromptBoxUnit
    {
        public string content;
        public Vector3 point;

        public bool readPath;
        public string viewName;
        public string path;

        public GuideData.GuideDirection dir;

    }

    public class GuideFunctionUnLockUnit
    {
        public string desc;
        public string icon;
        public Vector3 point;

        public bool readPath;
        public string viewName;
        public string path;

        public float delay;
    }

    public class SpeHandUnit
    {
        public  string spriteName;

        public bool readPath;
        public string viewName;
        public string path;

        public float speed = 0;

        public float radius = 0;
    }

    public class NpcGuideUnit
    {
        public int npcType;
        public string resources;
    }

    public class PositionGuideUnit
    {
        public Vector3 position;
        public string resources;
    }

    public BeginnerGuideInfo()
    {
        units = new List<GuideUnit>();

        size = 0;
        currentIndex = 0;
    }

    /// <summary>
    /// Returns the unit at the cursor and then advances the cursor. It returns null once all size
    /// units have been read: with three units the fourth read returns null, and the cursor stays at
    /// 3 until Reset.
    /// </summary>
    public GuideUnit Next
    {
        get 
        {
            if (currentIndex >= size)
            {
                return null;
            }
            return units[currentIndex++]; 
        }
    }

    /// <summary>
    /// Reads without moving the cursor. After Next has returned units[0] and units[1], currentIndex
    /// is 2 and this returns units[0], the step before the latest one. With fewer than two reads it
    /// returns null.
    /// </summary>
    public GuideUnit Pervious
    {
        get
        {
            if ((currentIndex - 2) < 0 )
            {
                return null;
            }
            return units[currentIndex - 2];
        }
    }

    /// <summary>
    /// This is the live list itself, so items added through it are not counted in size and Next
    /// will not reach them.
    /// </summary>
    public List<GuideUnit> Units
    {
        get { return units; }
    }

    /// <summary>
    /// size must change in step with units, because Next bounds its reads by size and not by the
    /// list count.
    /// </summary>
    public void Add(GuideUnit unit)
    {
        size++;
        units.Add(unit);
    }

    public void Reset()
    {
        currentIndex = 0;
    }

    /// <summary>
    /// Sort leaves currentIndex where it is, so call Reset afterwards to walk the steps from the
    /// lowest index.
    /// </summary>
    public void Sort()
    {
        units.Sort();
    }

    private List<GuideUnit> units;
    private int currentIndex;
    private int size;
} 
