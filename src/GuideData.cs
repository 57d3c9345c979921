/*
 * Loads the beginner-guide table from a binary XML asset into the static guideDatas cache, and
 * answers whether a given step and index were loaded. Init asks ResourceManager for the asset
 * named Guide, and its callback clears the cache, walks every GuideStep node and every Guide node
 * under it, and turns each child element into a GuideUnit whose flag records which of seventeen
 * element kinds it came from. Each Guide becomes one BeginnerGuideInfo, keyed first by step ID and
 * then by its Index, filled with its units and then sorted. UnNormalData reads the same cache, so
 * it reports true for every pair until Init's callback has filled it. The enums name integer
 * codes: GuideDirection is cast straight from the file, while flag and callbackFlag are stored as
 * plain integers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyBinaryXml;

/// <summary>
/// Static holder with no instance state: the cache, the loader that fills it, one lookup over it,
/// and the enums for the codes the loader writes.
/// </summary>
public class GuideData
{    
    //<引导步骤ID,<Index,BeginnerGuideInfo>>加载文件缓存
    public static Dictionary<int, Dictionary<int, BeginnerGuideInfo>> guideDatas
        = new Dictionary<int, Dictionary<int, BeginnerGuideInfo>>();

	#region Interface Functions

    /// <summary>
    /// Does all of its work in the callback handed to ResourceManager.LoadAsset. The table is ready
    /// only when completeCallback fires, not when Init returns. A failed load still reaches
    /// completeCallback, and so does a file with no GuideStep nodes, so the callback alone does not
    /// signal success. Check guideDatas or UnNormalData to see what was actually loaded.
    /// </summary>
    public static void Init(Action completeCallback)
    {
        // The asset path is built from ResourceDefine.XMLPath and the name Guide. The lambda
        // receives the loaded objects as args, and the same args are passed back to UnloadAsset
        // once parsing ends.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "Guide"), false, (args) =>
        {
            // The as-cast gives null when the first loaded object is missing or is not a
            // TextAsset. Either case takes the warning branch below and leaves the previous cache
            // untouched.
            TextAsset file = args[0] as TextAsset;
            if (file != null)
            {
                // The cache is cleared only once a file is in hand, so a missing asset keeps
                // whatever an earlier Init loaded, while a present but empty file leaves the cache
                // empty.
                guideDatas.Clear();
                // The TextAsset's raw bytes are handed to TbXml.Load. If parsing throws, the
                // exception leaves the lambda before UnloadAsset and completeCallback are reached.
                TbXmlDoc xml = TbXml.Load(file.bytes);
                TbXmlNode docNode = xml.docNode;
                // Only GuideStep elements directly under Object under the document node are read.
                // A null list means there is no such node and leads to the warning in the else
                // branch.
                List<TbXmlNode> guideTable = docNode.GetNodes("Object/GuideStep");
                if (guideTable != null)
                {
                    // Steps are processed in file order. Because of the merge rule below, that
                    // order matters only when two Guide rows collide on the same step and index.
                    for (int i = 0; i < guideTable.Count; i++)
                    {
                        TbXmlNode guideRow = guideTable[i];
                        // A GuideStep with no ID attribute is filed under step 0.
                        int guideStep = guideRow.GetIntValue("ID", 0);

                        // Two GuideStep nodes with the same ID share one inner dictionary, so
                        // their Guide rows merge instead of the second step replacing the first.
                        if (!guideDatas.ContainsKey(guideStep))
                        {
                            guideDatas[guideStep] = new Dictionary<int, BeginnerGuideInfo>();
                        }
                        // A step with no Guide children still gets its empty inner dictionary, so
                        // UnNormalData reports every index of that step as missing while the step
                        // key exists.
                        List<TbXmlNode> guideTableRow = guideRow.GetNodes("Guide");
                        if (guideTableRow != null)
                        {
                            // Each Guide row becomes one BeginnerGuideInfo, no matter how many
                            // unit elements it holds.
                            for (int j = 0; j < guideTableRow.Count; j++)
                            {
                                TbXmlNode row = guideTableRow[j];
                                BeginnerGuideInfo info = new BeginnerGuideInfo();                                
                                // Index is read as a string and parsed with -1 as the fallback, so
                                // a missing or non-numeric Index files the guide under -1. The
                                // unit-level Index attributes below default to 0 instead.
                                int index = UtilTools.IntParse(row.GetStringValue("Index"),-1);
                                // The plain indexer overwrites silently. For example, two Guide
                                // rows with Index "2" under step 5 leave only the later one in
                                // guideDatas[5][2], and the first is discarded. The info is stored
                                // before it is filled, but the later Add calls work on the same
                                // object, so the stored entry ends up complete.
                                guideDatas[guideStep][index] = info;
                                // Every child list is fetched up front, one per element kind. A
                                // null list just means that kind does not occur in this Guide row,
                                // and its block below is skipped.
                                List<TbXmlNode> maskRows = row.GetNodes(UtilTools.StringBuilder("MaskUnit"));
                                List<TbXmlNode> maskBoxRows = row.GetNodes(UtilTools.StringBuilder("MaskBoxUnit"));
                                List<TbXmlNode> chatStaticRows = row.GetNodes(UtilTools.StringBuilder("ChatStaticUnit"));
                                List<TbXmlNode> chatDynamicRows = row.GetNodes(UtilTools.StringBuilder("ChatDynamicUnit"));
                                List<TbXmlNode> gesturesStaticRows = row.GetNodes(UtilTools.StringBuilder("GesturesStaticUnit"));
                                List<TbXmlNode> gesturesDynamicRows = row.GetNodes(UtilTools.StringBuilder("GesturesDynamicUnit"));
                                List<TbXmlNode> gesturesStaticMoveRows = row.GetNodes(UtilTools.StringBuilder("GesturesStaticMoveUnit"));
                                List<TbXmlNode> gesturesDynamicMoveRows = row.GetNodes(UtilTools.StringBuilder("GesturesDynamicMoveUnit"));
                                List<TbXmlNode> gesturesSpecialRows = row.GetNodes(UtilTools.StringBuilder("GesturesSpecialUnit"));
                                List<TbXmlNode> iconStaticPromptRows = row.GetNodes(UtilTools.StringBuilder("IconStaticPromptUnit"));
                                List<TbXmlNode> iconStaticMovePromptRows = row.GetNodes(UtilTools.StringBuilder("IconStaticMovePromptUnit"));
                                List<TbXmlNode> iconDynamicPromptRows = row.GetNodes(UtilTools.StringBuilder("IconDynamicPromptUnit"));
                                List<TbXmlNode> guidePromptBoxRows = row.GetNodes(UtilTools.StringBuilder("GuidePromptBoxUnit"));
                                List<TbXmlNode> guideFunctionRows = row.GetNodes(UtilTools.StringBuilder("GuideFunctionUnit"));
                                List<TbXmlNode> speHandRows = row.GetNodes(UtilTools.StringBuilder("SpeHandUnit"));
                                List<TbXmlNode> npcRows = row.GetNodes(UtilTools.StringBuilder("NPCUnit"));
                                List<TbXmlNode> positionRows = row.GetNodes(UtilTools.StringBuilder("PositionUnit"));
                                // Every block below follows the same pattern. It creates the
                                // kind's payload and a GuideUnit, adds the unit to info straight
                                // away, and reads the unit's own Index (default 0). It then sets
                                // the fixed flag for the kind, reads Cover and Mask, and reads the
                                // callback attributes only when IsCallBack is true. After that
                                // come the kind's own attributes and DelayTime.
                                if (maskRows != null)
                                {
                                    foreach (TbXmlNode m in maskRows)
                                    {
                                        // A MaskUnit row yields flag 0, which GuideFlag names
                                        // MASK_NORMAL.
                                        BeginnerGuideInfo.MaskUnit maskInfo = new BeginnerGuideInfo.MaskUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.maskUnit = maskInfo;
                                        // This index orders units inside one guide and is separate
                                        // from the Guide row's Index that keys the dictionary.
                                        guideInfo.index = m.GetIntValue("Index", 0);
                                        guideInfo.flag = 0;
                                        guideInfo.cover = m.GetBooleanValue("Cover");
                                        guideInfo.mask = m.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = m.GetBooleanValue("IsCallBack");
                                        // When IsCallBack is false, callbackFlag, the three
                                        // callback strings and fAutoTimer keep whatever defaults
                                        // GuideUnit gives them. A true IsCallBack with no
                                        // CallBackFlag gives 0, which CallbackFlag names
                                        // JOYSTICK_DRAG.
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = m.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = m.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = m.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = m.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = m.GetFloatValue("AutoTime", 0f);
                                        }
                                        // bPack picks how the mask is located. When it is false,
                                        // the location comes from Count plus a path or vector
                                        // pair. When it is true, only ItemID is read and the
                                        // maskInfo location fields stay unset.
                                        guideInfo.bPackData = m.GetBooleanValue("bPack");
                                        if (!guideInfo.bPackData)
                                        {
                                            maskInfo.count = m.GetIntValue("Count", 0);
                                            maskInfo.readPath = m.GetBooleanValue("ReadPath");
                                            // ReadPath picks between a named view with two paths
                                            // and two raw Vector4 values. Whichever pair is not
                                            // chosen stays at its default.
                                            if (maskInfo.readPath)
                                            {
                                                maskInfo.viewName = m.GetStringValue("ViewName");
                                                maskInfo.path1 = m.GetStringValue("Path1");
                                                maskInfo.path2 = m.GetStringValue("Path2");
                                            }
                                            else
                                            {
                                                // V1 and V2 are parsed from their attribute strings
                                                // by UtilTools.ParseVector4 and are read only when
                                                // ReadPath is false.
                                                maskInfo.V1 = UtilTools.ParseVector4(m.GetStringValue("V1"));
                                                maskInfo.V2 = UtilTools.ParseVector4(m.GetStringValue("V2"));
                                            }
                                        }
                                        else
                                        {
                                            guideInfo.itemID = m.GetStringValue("ItemID");
                                        }
                                        // Dynamic is read for both bPack branches. MaskBoxUnit
                                        // rows never read it, so their maskInfo.bDynamic keeps its
                                        // default.
                                        maskInfo.bDynamic = m.GetBooleanValue("Dynamic");                                        
                                        // MaskFlag goes through UtilTools.IntParse with -1 as the
                                        // fallback, the same missing-value result as the
                                        // GetIntValue(..., -1) calls used by most later kinds.
                                        guideInfo.forceOpenFunction = UtilTools.IntParse(m.GetStringValue("MaskFlag"),-1);
                                        // DelayTime is read for every kind, defaulting to 0, and
                                        // lands on the shared GuideUnit rather than on the
                                        // payload.
                                        guideInfo.fDelayTimes = m.GetFloatValue("DelayTime", 0f);
                                    }
                                }
                                if (maskBoxRows != null)
                                {
                                    foreach (TbXmlNode m in maskBoxRows)
                                    {
                                        // A MaskBoxUnit row reuses the MaskUnit payload type and
                                        // the same attribute names. Only the flag and the missing
                                        // Dynamic read set it apart.
                                        BeginnerGuideInfo.MaskUnit maskInfo = new BeginnerGuideInfo.MaskUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.maskUnit = maskInfo;
                                        guideInfo.index = m.GetIntValue("Index", 0);
                                        // Flag 1, which GuideFlag names MASK_DYNAMIC.
                                        guideInfo.flag = 1;
                                        guideInfo.cover = m.GetBooleanValue("Cover");
                                        guideInfo.mask = m.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = m.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = m.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = m.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = m.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = m.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = m.GetFloatValue("AutoTime", 0f);
                                        }
                                        guideInfo.bPackData = m.GetBooleanValue("bPack");
                                        if (!guideInfo.bPackData)
                                        {
                                            maskInfo.count = m.GetIntValue("Count", 0);
                                            maskInfo.readPath = m.GetBooleanValue("ReadPath");
                                            if (maskInfo.readPath)
                                            {
                                                maskInfo.viewName = m.GetStringValue("ViewName");
                                                maskInfo.path1 = m.GetStringValue("Path1");
                                                maskInfo.path2 = m.GetStringValue("Path2");
                                            }
                                            else
                                            {
                                                maskInfo.V1 = UtilTools.ParseVector4(m.GetStringValue("V1"));
                                                maskInfo.V2 = UtilTools.ParseVector4(m.GetStringValue("V2"));
                                            }

                                        }
                                        else
                                        {
                                            guideInfo.itemID = m.GetStringValue("ItemID");
                                        }
                                        
                                        // Same MaskFlag parsing as the MaskUnit block: a missing
                                        // or non-numeric value becomes -1.
                                        guideInfo.forceOpenFunction = UtilTools.IntParse(m.GetStringValue("MaskFlag"), -1);
                                        guideInfo.fDelayTimes = m.GetFloatValue("DelayTime", 0f);
                                    }
                                }
                                if (chatStaticRows != null)
                                {
                                    foreach (TbXmlNode c in chatStaticRows)
                                    {
                                        // A ChatStaticUnit row yields flag 2 (TALK_NORMAL). It has
                                        // no bPack branch, so itemID is never set for chat units.
                                        BeginnerGuideInfo.ChatContentUnit chatUnit = new BeginnerGuideInfo.ChatContentUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.chatUnit = chatUnit;
                                        guideInfo.index = c.GetIntValue("Index", 0);
                                        guideInfo.flag = 2;
                                        guideInfo.cover = c.GetBooleanValue("Cover");
                                        guideInfo.mask = c.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = c.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = c.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = c.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = c.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = c.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = c.GetFloatValue("AutoTime", 0f);
                                        }
                                       
                                        // The Content attribute is a key. The shown text comes
                                        // from TextManager.GetString, so changing the wording
                                        // means changing the text table, not this file.
                                        string contentText = TextManager.GetString(c.GetStringValue("Content"));
                                        // The looked-up text is cut at each '|' into the content
                                        // array, so one key can carry several pieces of chat.
                                        chatUnit.content = UtilTools.Split(contentText, '|');
                                        chatUnit.readPath = c.GetBooleanValue("ReadPath");
                                        // ReadPath picks between a view name with one path and a
                                        // single Vector3 point. The unused option stays at its
                                        // default.
                                        if (chatUnit.readPath)
                                        {
                                            chatUnit.viewName = c.GetStringValue("ViewName");
                                            chatUnit.path = c.GetStringValue("Path");
                                        }
                                        else
                                        {
                                            chatUnit.point = UtilTools.ParseVector3(c.GetStringValue("Point"));
                                        }
                                        // DelayTime and MaskFlag are read after the location.
                                        // Their order has no effect because each sets its own
                                        // field.
                                        guideInfo.fDelayTimes = c.GetFloatValue("DelayTime", 0f);
                                        guideInfo.forceOpenFunction = UtilTools.IntParse(c.GetStringValue("MaskFlag"), -1);
                                    }
                                }
                                if (chatDynamicRows != null)
                                {
                                    foreach (TbXmlNode c in chatDynamicRows)
                                    {
                                        // A ChatDynamicUnit row reads exactly the same attributes
                                        // as a static chat row. Only flag 3 (TALK_DYNAMIC) tells
                                        // the two apart.
                                        BeginnerGuideInfo.ChatContentUnit chatUnit = new BeginnerGuideInfo.ChatContentUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.chatUnit = chatUnit;
                                        guideInfo.index = c.GetIntValue("Index", 0);
                                        guideInfo.flag = 3;
                                        guideInfo.cover = c.GetBooleanValue("Cover");
                                        guideInfo.mask = c.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = c.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = c.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = c.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = c.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = c.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = c.GetFloatValue("AutoTime", 0f);
                                        }
                                        
                                        string contentText = TextManager.GetString(c.GetStringValue("Content"));
                                        chatUnit.content = UtilTools.Split(contentText, '|');
                                        chatUnit.readPath = c.GetBooleanValue("ReadPath");
                                        if (chatUnit.readPath)
                                        {
                                            chatUnit.viewName = c.GetStringValue("ViewName");
                                            chatUnit.path = c.GetStringValue("Path");
                                        }
                                        else
                                        {
                                            chatUnit.point = UtilTools.ParseVector3(c.GetStringValue("Point"));
                                        }
                                        guideInfo.fDelayTimes = c.GetFloatValue("DelayTime", 0f);
                                        guideInfo.forceOpenFunction = UtilTools.IntParse(c.GetStringValue("MaskFlag"), -1);
                                    }
                                }
                                if (gesturesStaticRows != null)
                                {
                                    foreach (TbXmlNode g in gesturesStaticRows)
                                    {
                                        // A GesturesStaticUnit row yields flag 4 (GESTURES_STATIC)
                                        // and carries a single location and a single sprite.
                                        BeginnerGuideInfo.GesturesUnit gesturesUnit = new BeginnerGuideInfo.GesturesUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.gesturesUnit = gesturesUnit;
                                        guideInfo.index = g.GetIntValue("Index", 0);
                                        guideInfo.flag = 4;
                                        guideInfo.cover = g.GetBooleanValue("Cover");
                                        guideInfo.mask = g.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = g.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = g.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = g.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = g.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = g.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = g.GetFloatValue("AutoTime", 0f);
                                        }
                                        
                                        // As with masks, bPack true skips the location entirely
                                        // and reads ItemID instead.
                                        guideInfo.bPackData = g.GetBooleanValue("bPack");
                                        if (!guideInfo.bPackData)
                                        {
                                            // The flag read from ReadPath goes into readPathV3.
                                            // When it is true, path1 is filled from the attribute
                                            // named Path, not Path1.
                                            gesturesUnit.readPathV3 = g.GetBooleanValue("ReadPath");
                                            if (gesturesUnit.readPathV3)
                                            {
                                                gesturesUnit.viewName = g.GetStringValue("ViewName");
                                                gesturesUnit.path1 = g.GetStringValue("Path");
                                            }
                                            else
                                            {
                                                // Without a path, the start position comes from the
                                                // Point attribute parsed as a Vector3.
                                                gesturesUnit.start = UtilTools.ParseVector3(g.GetStringValue("Point"));
                                            }

                                        }
                                        else
                                        {
                                            guideInfo.itemID = g.GetStringValue("ItemID");
                                        }
                                        // SpriteName is read whatever bPack and ReadPath say.
                                        gesturesUnit.spriteName1 = g.GetStringValue("SpriteName");
                                        guideInfo.fDelayTimes = g.GetFloatValue("DelayTime", 0f);
                                        // For this kind a missing MaskFlag yields 0, while the
                                        // dynamic gesture block below uses -1.
                                        guideInfo.forceOpenFunction = g.GetIntValue("MaskFlag", 0);
                                    }
                                }
                                if (gesturesDynamicRows != null)
                                {
                                    foreach (TbXmlNode g in gesturesDynamicRows)
                                    {
                                        // A GesturesDynamicUnit row yields flag 5
                                        // (GESTURES_DYNAMIC_SINGLE). It reads the same attributes
                                        // as the static gesture row, differing only in the
                                        // MaskFlag default.
                                        BeginnerGuideInfo.GesturesUnit gesturesUnit = new BeginnerGuideInfo.GesturesUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.gesturesUnit = gesturesUnit;
                                        guideInfo.index = g.GetIntValue("Index", 0);
                                        guideInfo.flag = 5;
                                        guideInfo.cover = g.GetBooleanValue("Cover");
                                        guideInfo.mask = g.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = g.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = g.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = g.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = g.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = g.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = g.GetFloatValue("AutoTime", 0f);
                                        }
                                       
                                        guideInfo.bPackData = g.GetBooleanValue("bPack");
                                        if (!guideInfo.bPackData)
                                        {
                                            gesturesUnit.readPathV3 = g.GetBooleanValue("ReadPath");
                                            if (gesturesUnit.readPathV3)
                                            {
                                                gesturesUnit.viewName = g.GetStringValue("ViewName");
                                                gesturesUnit.path1 = g.GetStringValue("Path");
                                            }
                                            else
                                            {
                                                gesturesUnit.start = UtilTools.ParseVector3(g.GetStringValue("Point"));
                                            }

                                        }
                                        else
                                        {
                                            guideInfo.itemID = g.GetStringValue("ItemID");
                                        }
                                        gesturesUnit.spriteName1 = g.GetStringValue("SpriteName");
                                        guideInfo.fDelayTimes = g.GetFloatValue("DelayTime", 0f);
                                        guideInfo.forceOpenFunction = g.GetIntValue("MaskFlag", -1);
                                    }
                                }
                                if (gesturesStaticMoveRows != null)
                                {
                                    foreach (TbXmlNode g in gesturesStaticMoveRows)
                                    {
                                        // A GesturesStaticMoveUnit row yields flag 6
                                        // (GESTURES_STATIC_MOVE). It does not read bPack, so
                                        // bPackData and itemID keep their defaults and the
                                        // location always comes from ReadPath.
                                        BeginnerGuideInfo.GesturesUnit gesturesUnit = new BeginnerGuideInfo.GesturesUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.gesturesUnit = gesturesUnit;
                                        guideInfo.index = g.GetIntValue("Index", 0);
                                        guideInfo.flag = 6;
                                        guideInfo.cover = g.GetBooleanValue("Cover");
                                        guideInfo.mask = g.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = g.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = g.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = g.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = g.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = g.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = g.GetFloatValue("AutoTime", 0f);
                                        }
                                       
                                        gesturesUnit.readPathV3 = g.GetBooleanValue("ReadPath");
                                        if (gesturesUnit.readPathV3)
                                        {
                                            gesturesUnit.viewName = g.GetStringValue("ViewName");
                                            gesturesUnit.path1 = g.GetStringValue("Path");
                                        }
                                        else
                                        {
                                            gesturesUnit.start = UtilTools.ParseVector3(g.GetStringValue("Point"));
                                        }
                                        gesturesUnit.spriteName1 = g.GetStringValue("SpriteName");
                                        // The attribute really is spelled Offest. It is parsed as
                                        // a Vector3 into gesturesUnit.offest no matter which
                                        // location branch ran.
                                        gesturesUnit.offest = UtilTools.ParseVector3(g.GetStringValue("Offest"));
                                        guideInfo.fDelayTimes = g.GetFloatValue("DelayTime", 0f);
                                        guideInfo.forceOpenFunction = g.GetIntValue("MaskFlag", -1);
                                    }
                                }
                                if (gesturesDynamicMoveRows != null)
                                {
                                    foreach (TbXmlNode g in gesturesDynamicMoveRows)
                                    {
                                        // A GesturesDynamicMoveUnit row yields flag 7
                                        // (GESTURES_DYNAMIC_SINGLE_MOVE) and reads the same
                                        // attributes as the static move row, Offest included.
                                        BeginnerGuideInfo.GesturesUnit gesturesUnit = new BeginnerGuideInfo.GesturesUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.gesturesUnit = gesturesUnit;
                                        guideInfo.index = g.GetIntValue("Index", 0);
                                        guideInfo.flag = 7;
                                        guideInfo.cover = g.GetBooleanValue("Cover");
                                        guideInfo.mask = g.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = g.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = g.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = g.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = g.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = g.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = g.GetFloatValue("AutoTime", 0f);
                                        }

                                        gesturesUnit.readPathV3 = g.GetBooleanValue("ReadPath");
                                        if (gesturesUnit.readPathV3)
                                        {
                                            gesturesUnit.viewName = g.GetStringValue("ViewName");
                                            gesturesUnit.path1 = g.GetStringValue("Path");
                                        }
                                        else
                                        {
                                            gesturesUnit.start = UtilTools.ParseVector3(g.GetStringValue("Point"));
                                        }
                                        gesturesUnit.spriteName1 = g.GetStringValue("SpriteName");
                                        gesturesUnit.offest = UtilTools.ParseVector3(g.GetStringValue("Offest"));
                                        guideInfo.fDelayTimes = g.GetFloatValue("DelayTime", 0f);
                                        guideInfo.forceOpenFunction = g.GetIntValue("MaskFlag", -1);
                                    }
                                }
                                if (gesturesSpecialRows != null)
                                {
                                    foreach (TbXmlNode g in gesturesSpecialRows)
                                    {
                                        // A GesturesSpecialUnit row yields flag 8
                                        // (GESTURES_DYNAMIC_THREE). It is the only gesture kind
                                        // with two positions and two sprites, and it has no bPack
                                        // branch.
                                        BeginnerGuideInfo.GesturesUnit gesturesUnit = new BeginnerGuideInfo.GesturesUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.gesturesUnit = gesturesUnit;
                                        guideInfo.index = g.GetIntValue("Index", 0);
                                        guideInfo.flag = 8;
                                        guideInfo.cover = g.GetBooleanValue("Cover");
                                        guideInfo.mask = g.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = g.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = g.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = g.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = g.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = g.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = g.GetFloatValue("AutoTime", 0f);
                                        }

                                        gesturesUnit.readPathV3 = g.GetBooleanValue("ReadPath");
                                        if (gesturesUnit.readPathV3)
                                        {
                                            gesturesUnit.viewName = g.GetStringValue("ViewName");
                                            // Unlike the other gesture kinds, this reads the
                                            // attributes Path1 and Path2 into path1 and path2,
                                            // under one shared ViewName.
                                            gesturesUnit.path1 = g.GetStringValue("Path1");
                                            gesturesUnit.path2 = g.GetStringValue("Path2");
                                        }
                                        else
                                        {
                                            gesturesUnit.start = UtilTools.ParseVector3(g.GetStringValue("Point"));
                                            // Without paths, start comes from Point and end from
                                            // the attribute named Target, both parsed as Vector3.
                                            gesturesUnit.end = UtilTools.ParseVector3(g.GetStringValue("Target"));

                                        }
                                        // Both SpriteName1 and SpriteName2 are read for every
                                        // special gesture row, whichever location branch ran.
                                        gesturesUnit.spriteName1 = g.GetStringValue("SpriteName1");
                                        gesturesUnit.spriteName2 = g.GetStringValue("SpriteName2");
                                        guideInfo.fDelayTimes = g.GetFloatValue("DelayTime", 0f);
                                        guideInfo.forceOpenFunction = g.GetIntValue("MaskFlag", -1);
                                    }
                                }
                                if (iconStaticPromptRows != null)
                                {
                                    foreach (TbXmlNode ic in iconStaticPromptRows)
                                    {
                                        // An IconStaticPromptUnit row yields flag 9 (ICON_STATIC).
                                        // It fills only the start side of the IconPromptUnit, so
                                        // readPath2, viewName2, endPath and end stay at their
                                        // defaults.
                                        BeginnerGuideInfo.IconPromptUnit iconUnit = new BeginnerGuideInfo.IconPromptUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.iconUnit = iconUnit;
                                        guideInfo.index = ic.GetIntValue("Index", 0);
                                        guideInfo.flag = 9;
                                        guideInfo.cover = ic.GetBooleanValue("Cover");
                                        guideInfo.mask = ic.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = ic.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = ic.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = ic.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = ic.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = ic.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = ic.GetFloatValue("AutoTime", 0f);
                                        }

                                        // The attribute is plain ReadPath, and its value goes into
                                        // readPath1. Path goes into startPath, and Point into
                                        // start.
                                        iconUnit.readPath1 = ic.GetBooleanValue("ReadPath");
                                        if (iconUnit.readPath1)
                                        {
                                            iconUnit.viewName1 = ic.GetStringValue("ViewName");
                                            iconUnit.startPath = ic.GetStringValue("Path");
                                        }
                                        else
                                        {
                                            iconUnit.start = UtilTools.ParseVector3(ic.GetStringValue("Point"));
                                        }
                                        iconUnit.spriteName = ic.GetStringValue("SpriteName");
                                        guideInfo.fDelayTimes = ic.GetFloatValue("DelayTime", 0f);
                                        guideInfo.forceOpenFunction = ic.GetIntValue("MaskFlag", -1);
                                    }
                                }
                                if (iconStaticMovePromptRows != null)
                                {
                                    foreach (TbXmlNode ic in iconStaticMovePromptRows)
                                    {
                                        // An IconStaticMovePromptUnit row yields flag 10
                                        // (ICON_STATIC_MOVE) and uses numbered attribute names,
                                        // because it locates both a start and an end.
                                        BeginnerGuideInfo.IconPromptUnit iconUnit = new BeginnerGuideInfo.IconPromptUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.iconUnit = iconUnit;
                                        guideInfo.index = ic.GetIntValue("Index", 0);
                                        guideInfo.flag = 10;
                                        guideInfo.cover = ic.GetBooleanValue("Cover");
                                        guideInfo.mask = ic.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = ic.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = ic.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = ic.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = ic.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = ic.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = ic.GetFloatValue("AutoTime", 0f);
                                        }

                                        // Start and end are resolved independently. For example,
                                        // ReadPath1="true" with ReadPath2="false" takes startPath
                                        // from Path1 under ViewName1, and takes end from the End
                                        // vector.
                                        iconUnit.readPath1 = ic.GetBooleanValue("ReadPath1");
                                        if (iconUnit.readPath1)
                                        {
                                            iconUnit.viewName1 = ic.GetStringValue("ViewName1");
                                            iconUnit.startPath = ic.GetStringValue("Path1");
                                        }
                                        else
                                        {
                                            // The start point here comes from an attribute named
                                            // Start, not the Point used by the single-location
                                            // icon kinds.
                                            iconUnit.start = UtilTools.ParseVector3(ic.GetStringValue("Start"));
                                        }

                                        iconUnit.readPath2 = ic.GetBooleanValue("ReadPath2");
                                        if (iconUnit.readPath2)
                                        {
                                            iconUnit.viewName2 = ic.GetStringValue("ViewName2");
                                            iconUnit.endPath = ic.GetStringValue("Path2");
                                        }
                                        else
                                        {
                                            // The end point comes from the attribute End and is
                                            // read only when ReadPath2 is false.
                                            iconUnit.end = UtilTools.ParseVector3(ic.GetStringValue("End"));
                                        }
                                        iconUnit.spriteName = ic.GetStringValue("SpriteName");
                                        guideInfo.fDelayTimes = ic.GetFloatValue("DelayTime", 0f);
                                        guideInfo.forceOpenFunction = ic.GetIntValue("MaskFlag", -1);
                                    }
                                }
                                if (iconDynamicPromptRows != null)
                                {
                                    foreach (TbXmlNode ic in iconDynamicPromptRows)
                                    {
                                        // An IconDynamicPromptUnit row yields flag 11
                                        // (ICON_DYNAMIC) and reads the same attributes as the
                                        // static icon row.
                                        BeginnerGuideInfo.IconPromptUnit iconUnit = new BeginnerGuideInfo.IconPromptUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.iconUnit = iconUnit;
                                        guideInfo.index = ic.GetIntValue("Index", 0);
                                        guideInfo.flag = 11;
                                        guideInfo.cover = ic.GetBooleanValue("Cover");
                                        guideInfo.mask = ic.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = ic.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = ic.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = ic.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = ic.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = ic.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = ic.GetFloatValue("AutoTime", 0f);
                                        }
                                        iconUnit.readPath1 = ic.GetBooleanValue("ReadPath");
                                        if (iconUnit.readPath1)
                                        {
                                            iconUnit.viewName1 = ic.GetStringValue("ViewName");
                                            iconUnit.startPath = ic.GetStringValue("Path");
                                        }
                                        else
                                        {
                                            iconUnit.start = UtilTools.ParseVector3(ic.GetStringValue("Point"));
                                        }
                                        iconUnit.spriteName = ic.GetStringValue("SpriteName");
                                        guideInfo.fDelayTimes = ic.GetFloatValue("DelayTime", 0f);
                                        guideInfo.forceOpenFunction = ic.GetIntValue("MaskFlag", -1);
                                    }
                                }
                                if (guidePromptBoxRows != null)
                                {
                                    foreach (TbXmlNode b in guidePromptBoxRows)
                                    {
                                        // A GuidePromptBoxUnit row yields flag 12
                                        // (GUIDEBOX_PROMPT). Like masks and single gestures, bPack
                                        // swaps the location for an ItemID.
                                        BeginnerGuideInfo.GuidePromptBoxUnit promptBoxUnit = new BeginnerGuideInfo.GuidePromptBoxUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.boxUnit = promptBoxUnit;
                                        guideInfo.index = b.GetIntValue("Index", 0);
                                        guideInfo.flag = 12;
                                        guideInfo.cover = b.GetBooleanValue("Cover");
                                        guideInfo.mask = b.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = b.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = b.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = b.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = b.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = b.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = b.GetFloatValue("AutoTime", 0f);
                                        }
                                        guideInfo.bPackData = b.GetBooleanValue("bPack");
                                        if (!guideInfo.bPackData)
                                        {
                                            // ReadPath picks between a view name with one path and
                                            // a single Vector3 from Point.
                                            promptBoxUnit.readPath = b.GetBooleanValue("ReadPath");
                                            if (promptBoxUnit.readPath)
                                            {
                                                promptBoxUnit.viewName = b.GetStringValue("ViewName");
                                                promptBoxUnit.path = b.GetStringValue("Path");
                                            }
                                            else
                                            {
                                                promptBoxUnit.point = UtilTools.ParseVector3(b.GetStringValue("Point"));
                                            }
                                        }
                                        else
                                        {
                                            guideInfo.itemID = b.GetStringValue("ItemID");
                                        }
                                        // The Content key is looked up through
                                        // TextManager.GetString and kept as one string. Unlike
                                        // chat units, it is not split on '|'.
                                        promptBoxUnit.content = TextManager.GetString(b.GetStringValue("Content"));
                                        // The raw integer is cast to GuideDirection without a
                                        // range check. A missing attribute gives 0 (LeftTop), and
                                        // a value such as 9 is kept as an unnamed enum value.
                                        promptBoxUnit.dir = (GuideData.GuideDirection)b.GetIntValue("GuideDirection",0);
                                        guideInfo.fDelayTimes = b.GetFloatValue("DelayTime", 0f);
                                        guideInfo.forceOpenFunction = b.GetIntValue("MaskFlag", -1);
                                    }
                                }
                                if (guideFunctionRows != null)
                                {
                                    foreach (TbXmlNode f in guideFunctionRows)
                                    {
                                        // A GuideFunctionUnit row yields flag 13
                                        // (FUNCTION_UNLOCK). It has the same bPack and ReadPath
                                        // handling as the prompt box, plus a description and an
                                        // icon.
                                        BeginnerGuideInfo.GuideFunctionUnLockUnit functionUnit = new BeginnerGuideInfo.GuideFunctionUnLockUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.functionUnit = functionUnit;
                                        guideInfo.index = f.GetIntValue("Index", 0);
                                        guideInfo.flag = 13;
                                        guideInfo.cover = f.GetBooleanValue("Cover");
                                        guideInfo.mask = f.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = f.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = f.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = f.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = f.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = f.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = f.GetFloatValue("AutoTime", 0f);
                                        }
                                        guideInfo.bPackData = f.GetBooleanValue("bPack");
                                        if (!guideInfo.bPackData)
                                        {
                                            functionUnit.readPath = f.GetBooleanValue("ReadPath");
                                            if (functionUnit.readPath)
                                            {
                                                functionUnit.viewName = f.GetStringValue("ViewName");
                                                functionUnit.path = f.GetStringValue("Path");
                                            }
                                            else
                                            {
                                                functionUnit.point = UtilTools.ParseVector3(f.GetStringValue("Point"));
                                            }
                                        }
                                        else
                                        {
                                            guideInfo.itemID = f.GetStringValue("ItemID");
                                        }
                                        // DelayWait feeds functionUnit.delay and is separate from
                                        // DelayTime, which feeds guideInfo.fDelayTimes two lines
                                        // below. The two delays are independent.
                                        functionUnit.delay = f.GetFloatValue("DelayWait", 0f);
                                        // Desc is a text key resolved through
                                        // TextManager.GetString. Icon is stored as written.
                                        functionUnit.desc = TextManager.GetString(f.GetStringValue("Desc"));
                                        functionUnit.icon = f.GetStringValue("Icon");
                                        guideInfo.fDelayTimes = f.GetFloatValue("DelayTime", 0f);
                                        guideInfo.forceOpenFunction = f.GetIntValue("MaskFlag", -1);
                                    }
                                }
                                if (speHandRows != null)
                                {
                                    foreach (TbXmlNode f in speHandRows)
                                    {
                                        // A SpeHandUnit row yields flag 14 (GUIDE_HAND_SPE).
                                        BeginnerGuideInfo.SpeHandUnit speHandUnit = new BeginnerGuideInfo.SpeHandUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.speHandUnit = speHandUnit;
                                        guideInfo.index = f.GetIntValue("Index", 0);
                                        guideInfo.flag = 14;
                                        guideInfo.cover = f.GetBooleanValue("Cover");
                                        guideInfo.mask = f.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = f.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = f.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = f.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = f.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = f.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = f.GetFloatValue("AutoTime", 0f);
                                        }
                                        guideInfo.bPackData = f.GetBooleanValue("bPack");
                                        if (!guideInfo.bPackData)
                                        {
                                            speHandUnit.readPath = f.GetBooleanValue("ReadPath");
                                            // This branch has no else. With ReadPath false and
                                            // bPack false, the unit gets neither a path nor a
                                            // point from this file.
                                            if (speHandUnit.readPath)
                                            {
                                                speHandUnit.viewName = f.GetStringValue("ViewName");
                                                speHandUnit.path = f.GetStringValue("Path");
                                            }
                                        }
                                        else
                                        {
                                            guideInfo.itemID = f.GetStringValue("ItemID");
                                        }
                                        
                                        // Radius and Speed are read for every row, defaulting to
                                        // 0, whatever bPack and ReadPath say.
                                        speHandUnit.radius = f.GetFloatValue("Radius", 0f);
                                        speHandUnit.speed = f.GetFloatValue("Speed", 0f);
                                        guideInfo.fDelayTimes = f.GetFloatValue("DelayTime", 0f);
                                        guideInfo.forceOpenFunction = f.GetIntValue("MaskFlag", -1);
                                    }
                                }
                                if (npcRows != null)
                                {
                                    foreach (TbXmlNode n in npcRows)
                                    {
                                        // An NPCUnit row yields flag 15 (GEUDIE_NPC). It reads no
                                        // bPack, location or MaskFlag, so itemID and
                                        // forceOpenFunction keep GuideUnit's defaults.
                                        BeginnerGuideInfo.NpcGuideUnit npcGuideUnit = new BeginnerGuideInfo.NpcGuideUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.npcUnit = npcGuideUnit;
                                        guideInfo.index = n.GetIntValue("Index", 0);
                                        guideInfo.flag = 15;
                                        guideInfo.cover = n.GetBooleanValue("Cover");
                                        guideInfo.mask = n.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = n.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = n.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = n.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = n.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = n.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = n.GetFloatValue("AutoTime", 0f);
                                        }
                                        // Type defaults to 0. Resources is stored as written.
                                        npcGuideUnit.npcType = n.GetIntValue("Type", 0);
                                        npcGuideUnit.resources = n.GetStringValue("Resources");
                                        guideInfo.fDelayTimes = n.GetFloatValue("DelayTime", 0f);
                                    }
                                }
                                if (positionRows != null)
                                {
                                    foreach (TbXmlNode n in positionRows)
                                    {
                                        // A PositionUnit row yields flag 16 (POSITION_3D). Like
                                        // the NPC kind, it reads no MaskFlag and no bPack.
                                        BeginnerGuideInfo.PositionGuideUnit positionGuideUnit = new BeginnerGuideInfo.PositionGuideUnit();
                                        BeginnerGuideInfo.GuideUnit guideInfo = new BeginnerGuideInfo.GuideUnit();
                                        info.Add(guideInfo);
                                        guideInfo.positionUnit = positionGuideUnit;
                                        guideInfo.index = n.GetIntValue("Index", 0);
                                        guideInfo.flag = 16;
                                        guideInfo.cover = n.GetBooleanValue("Cover");
                                        guideInfo.mask = n.GetBooleanValue("Mask");
                                        guideInfo.isCallBack = n.GetBooleanValue("IsCallBack");
                                        if (guideInfo.isCallBack)
                                        {
                                            guideInfo.callbackFlag = n.GetIntValue("CallBackFlag", 0);
                                            guideInfo.callbackViewName = n.GetStringValue("CallbackViewName");
                                            guideInfo.callbackPath = n.GetStringValue("CallbackPath");
                                            guideInfo.callbackValue = n.GetStringValue("CallbackValue");
                                            guideInfo.fAutoTimer = n.GetFloatValue("AutoTime", 0f);
                                        }
                                        // The position always comes from the Point attribute
                                        // parsed as a Vector3. This kind has no path alternative.
                                        positionGuideUnit.position = UtilTools.ParseVector3(n.GetStringValue("Point"));
                                        positionGuideUnit.resources = n.GetStringValue("Resources");
                                        guideInfo.fDelayTimes = n.GetFloatValue("DelayTime", 0f);
                                    }
                                }
                                // Units are added grouped by kind, all masks first and all
                                // position units last, not in Index order. Sorting after every
                                // kind has been added lets BeginnerGuideInfo order the whole guide
                                // at once.
                                info.Sort();
                            }
                        }
                    }
                }
                else
                {
                    // By this point the cache has already been cleared, so a file without
                    // GuideStep nodes leaves guideDatas empty.
                    LogSystem.LogWarning("Xml node error , not found GuideStep Node in Guide!");
                }
                // The asset is released once, after parsing, both when steps were found and when
                // they were not. It is not reached when no TextAsset was loaded.
                ResourceManager.UnloadAsset(args);
            }
            else
            {
                // The missing-file branch leaves guideDatas as it was and falls through to the
                // completion callback.
                LogSystem.LogWarning("Config error , not found Guide!");
            }

            // This is reached after success, after the GuideStep warning and after the
            // missing-file warning alike. It is skipped only if something above threw.
            if (completeCallback != null)
            {
                completeCallback();
            }
        }, null);
    }

    /// <summary>
    /// Returns true when the pair cannot be found and false when guideDatas[guideStep][guideIndex]
    /// exists. For example, after loading a step 3 that has a Guide with Index 2, (3, 2) gives
    /// false, while (3, 5) and (4, 2) give true.
    /// </summary>
    public static bool UnNormalData(int guideStep,int guideIndex)
    {
        // The field is initialised and Init only clears it, but it is public and assignable, so a
        // null table is treated as holding nothing.
        if (guideDatas == null)
            return true;
        // Both keys are checked before indexing, so a missing step never throws
        // KeyNotFoundException. A guide filed under -1 because its Index failed to parse is found
        // only with guideIndex -1.
        if (guideDatas.ContainsKey(guideStep) && guideDatas[guideStep].ContainsKey(guideIndex))
            return false;
        return true;
    }
    #endregion

    /// <summary>
    /// Only the GuidePromptBoxUnit rows use this enum, casting their GuideDirection attribute to
    /// it.
    /// </summary>
    public enum GuideDirection
    {
        /// <summary>
        /// 0 is also the result when a prompt box has no GuideDirection attribute.
        /// </summary>
        LeftTop = 0,
        LeftBotton = 1,
        RightBotton = 2,
        RightTop = 3,
        Left = 4,
        Right = 5,
    }

    /// <summary>
    /// GuideUnit.flag: the unit kind Init gives each element type, MaskUnit 0 to PositionUnit 16.
    /// </summary>
    public enum GuideFlag
    {
        /// <summary>
        /// Written for MaskUnit rows.
        /// </summary>
        MASK_NORMAL = 0,
        /// <summary>
        /// Written for MaskBoxUnit rows, which never read the Dynamic attribute.
        /// </summary>
        MASK_DYNAMIC = 1,
        /// <summary>
        /// Written for ChatStaticUnit rows.
        /// </summary>
        TALK_NORMAL = 2,
        /// <summary>
        /// Written for ChatDynamicUnit rows, which read the same attributes as the static chat
        /// rows.
        /// </summary>
        TALK_DYNAMIC = 3,
        /// <summary>
        /// Written for GesturesStaticUnit rows.
        /// </summary>
        GESTURES_STATIC = 4,
        /// <summary>
        /// Written for GesturesDynamicUnit rows.
        /// </summary>
        GESTURES_DYNAMIC_SINGLE = 5,
        /// <summary>
        /// Written for GesturesStaticMoveUnit rows, which also carry an offset.
        /// </summary>
        GESTURES_STATIC_MOVE = 6,
        /// <summary>
        /// Written for GesturesDynamicMoveUnit rows.
        /// </summary>
        GESTURES_DYNAMIC_SINGLE_MOVE = 7,
        /// <summary>
        /// Written for GesturesSpecialUnit rows, the only gesture kind with a start, an end and two
        /// sprites.
        /// </summary>
        GESTURES_DYNAMIC_THREE = 8,
        /// <summary>
        /// Written for IconStaticPromptUnit rows.
        /// </summary>
        ICON_STATIC = 9,
        /// <summary>
        /// Written for IconStaticMovePromptUnit rows, which locate both a start and an end.
        /// </summary>
        ICON_STATIC_MOVE = 10,
        /// <summary>
        /// Written for IconDynamicPromptUnit rows.
        /// </summary>
        ICON_DYNAMIC = 11,
        /// <summary>
        /// Written for GuidePromptBoxUnit rows.
        /// </summary>
        GUIDEBOX_PROMPT = 12,
        /// <summary>
        /// Written for GuideFunctionUnit rows.
        /// </summary>
        FUNCTION_UNLOCK = 13,
        /// <summary>
        /// Written for SpeHandUnit rows.
        /// </summary>
        GUIDE_HAND_SPE = 14,
        /// <summary>
        /// Written for NPCUnit rows.
        /// </summary>
        GEUDIE_NPC = 15,
        /// <summary>
        /// Written for PositionUnit rows, the last kind the loader adds.
        /// </summary>
        POSITION_3D = 16,
    }

    /// <summary>
    /// GuideUnit.callbackFlag, the CallBackFlag attribute: what the player must do to go on.
    /// </summary>
    public enum CallbackFlag
    {
        /// <summary>
        /// 0 is also what Init stores when IsCallBack is true but the CallBackFlag attribute is
        /// missing.
        /// </summary>
        JOYSTICK_DRAG = 0,
        BUTTON_CLICK = 1,
        OBJECT_DRAG = 2,
        BUTTONCLICK_PRESS = 3,
        BUTTON_PRESS = 4,
    }
}
