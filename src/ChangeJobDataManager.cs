/*
 * Parses the job-change config XML into a dictionary of ChangeJobConfigInfo keyed by the ID
 * attribute; ChangeJobPanel looks rows up by the id of the item it was opened with.
 * InitChangeJobData clears and rebuilds the dictionary, so a second call replaces all earlier
 * rows.
 */
using System;
using System.Collections.Generic;
using TinyBinaryXml;
public class ChangeJobDataManager
{
    private Dictionary<string, ChangeJobConfigInfo> changeJobConfigInfoDic = new Dictionary<string, ChangeJobConfigInfo>();
    public class ChangeJobConfigInfo
    {
        public string id = string.Empty;
        public bool mIsJob5 = false;
        /// <summary>
        /// level and capitalSilver are parallel lists. The panel takes the first index whose level
        /// is at least the player's level and charges the silver at that index, e.g. levels
        /// 30,60,100 with silver 100,200,300 at level 45 give 200.
        /// </summary>
        public List<int> level = new List<int>();
        public List<int> capitalSilver = new List<int>();
        public int day = 0;
    }
    public void InitChangeJobData(byte []bytes)
    {
        changeJobConfigInfoDic.Clear();
        TbXmlNode rootNode = TinyBinaryXml.TbXml.Load (bytes).docNode;
        List<TbXmlNode> entryNodes = rootNode.GetNodes ("Object/Property");
        if (entryNodes != null)
        {
            int count = entryNodes.Count;
            for (int i = 0; i < count; i++) {
                TbXmlNode entryNode = entryNodes [i];
                ChangeJobConfigInfo changeJobConfigInfo = new ChangeJobConfigInfo ();
                changeJobConfigInfo.id = entryNode.GetStringValue ("ID");
                // Only the value 1 means true; any other value, including the default 0 for a
                // missing attribute, gives false.
                changeJobConfigInfo.mIsJob5 = entryNode.GetIntValue ("IsJob5",0) == 1 ? true : false;
                changeJobConfigInfo.day = entryNode.GetIntValue ("day",0);
                string[] arrayLevels = UtilTools.Split (entryNode.GetStringValue ("Level"), ',');
                if (arrayLevels != null) {
                    for (int j = 0; j < arrayLevels.Length; j++) {
                        changeJobConfigInfo.level.Add (UtilTools.IntParse (arrayLevels [j]));
                    }
                }

                string[] arrayCapitalSilver = UtilTools.Split (entryNode.GetStringValue ("CapitalSilver"), ',');
                if (arrayCapitalSilver != null) {
                    for (int j = 0; j < arrayCapitalSilver.Length; j++) {
                        changeJobConfigInfo.capitalSilver.Add (UtilTools.IntParse (arrayCapitalSilver [j]));
                    }
                }
                // A repeated ID overwrites the earlier row, so the last one in the file wins.
                if (changeJobConfigInfoDic.ContainsKey (changeJobConfigInfo.id)) {
                    changeJobConfigInfoDic [changeJobConfigInfo.id] = changeJobConfigInfo;
                } else {
                    changeJobConfigInfoDic.Add (changeJobConfigInfo.id, changeJobConfigInfo);
                }
            }
        }
    }
    public ChangeJobConfigInfo GetChangeJobConfigInfoByID(string Id)
    {
        // Returns null for an unknown id, and the panel then loads no cost or day count.
        if (changeJobConfigInfoDic.ContainsKey (Id)) {
            return changeJobConfigInfoDic [Id];
        }
        return null;
    }
}
