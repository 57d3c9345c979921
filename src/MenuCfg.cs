/*
 * Loads the MenuCfg XML asset asynchronously and flattens its menu tree into one static list of
 * FunBtnData. Each top-level sub_menu keeps its own index and has no parent. Each child_menu gets
 * an index offset by its parent's index times ten, and the parent's btndef is recorded with it.
 * The list is sorted by index, then the asset is unloaded and the completion callback runs,
 * whether or not the asset loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using TinyBinaryXml;

public class MenuCfg
{
    /// <summary>
    /// Shared static list filled only inside the load callback, so it holds the parsed entries only
    /// once completeCallback has fired. Init appends to it and does not clear it.
    /// </summary>
    public static List<FunBtnData> mListFunBtn = new List<FunBtnData>();
    public static void Init(System.Action completeCallback)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "MenuCfg"), false, (VarStore args) =>
        {
            TextAsset ta = args[0] as TextAsset;
            if (ta != null)
            {
                TbXmlNode root = TbXml.Load(ta.bytes).docNode;
                List<TbXmlNode> subNodes = root.GetNodes("root/menu/sub_menu");
                int count = subNodes.Count;

                int i, j;
                int index = 0;
                int defIndex = 0;
                int subDefIndex = 0;
                int btnDef = -1;
                int subBtnDef = -1;
                bool checkUnLock = false;
                bool checkOpen = false;
                bool checkShow = true;


                FunBtnData funData = null;
                for (i = 0; i < count; i++)
                {
                    TbXmlNode node = subNodes[i];
                    if (node == null) continue;

                    // Missing index or btndef attributes default to 0.
                    defIndex = node.GetIntValue("index", 0);
                    btnDef = node.GetIntValue("btndef", 0);
                    checkUnLock = node.GetBooleanValue("checkunlock");
                    checkOpen = node.GetBooleanValue("checkopen");
                    // A top-level button is shown up front only when neither the unlock check nor
                    // the open check is requested.
                    checkShow = !checkOpen && !checkUnLock;

                    funData = null;
                    // Top-level entries pass Invalid as their parent define; children pass their
                    // parent's btndef.
                    funData = new FunBtnData(defIndex, (CharacterContainer.FunBtnDefine)btnDef, checkShow, checkUnLock, CharacterContainer.FunBtnDefine.Invalid, checkOpen);
                    mListFunBtn.Add(funData);

                    List<TbXmlNode> subList = node.GetNodes("child_menu");
                    if (subList == null || subList.Count == 0) continue;

                    // Example: a parent with index 3 gives children with indices 0, 1 and 2 the
                    // indices 30, 31 and 32. A child index of 10 or more spills into the range of
                    // the next parent index.
                    subDefIndex = defIndex * 10;

                    int subCounter = subList.Count;
                    for (j = 0; j < subCounter; j++)
                    {
                        TbXmlNode subNode = subList[j];
                        if (subNode == null) continue;

                        index = 0;
                        index = subNode.GetIntValue("index", 0);
                        index += subDefIndex;
                        subBtnDef = subNode.GetIntValue("btndef", 0);

                        checkUnLock = subNode.GetBooleanValue("checkunlock");
                        checkOpen = subNode.GetBooleanValue("checkopen");
                        // Unlike a top-level entry, a child's initial visibility ignores
                        // checkunlock and depends only on checkopen.
                        checkShow = !checkOpen;

                        funData = null;
                        funData = new FunBtnData(index, (CharacterContainer.FunBtnDefine)subBtnDef, checkShow, checkUnLock, (CharacterContainer.FunBtnDefine)btnDef, checkOpen);
                        mListFunBtn.Add(funData);
                    }
                }
                // Orders the whole list by nIndex. List.Sort is not stable, so entries with equal
                // indices may end up in any order.
                mListFunBtn.Sort((FunBtnData data1, FunBtnData data2) => { return data1.nIndex.CompareTo(data2.nIndex); });
            }

            // Unloading and the callback run even when the asset is missing, so the caller is
            // never left waiting.
            ResourceManager.UnloadAsset(args);
            if (completeCallback != null)
            {
                completeCallback();
            }
        }, null);
    }
}
