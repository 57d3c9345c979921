/*
 * Parses two binary XML tables into lookup maps and answers queries on them. InitOutsideBoss fills
 * a map from scene ID to level limit and comma-separated boss IDs, and InitOutsideBossPos fills a
 * map from boss ID to placement values. The getters only read these maps, so they return empty,
 * null or 0 results until the matching Init method has run. When a key repeats, the first row read
 * is kept.
 */
using System;
using System.Collections.Generic;
using TinyBinaryXml;

    public class OutSideBossCfg
    {
         /// <summary>
         /// Keyed by each row's SceneId string; the value keeps the raw LimitLv and BossId strings.
         /// </summary>
         private Dictionary<string, BossReward> m_bossDatas = new Dictionary<string, BossReward>();
         /// <summary>
         /// Keyed by BossId; only InitOutsideBossPos fills it.
         /// </summary>
         private Dictionary<string, BossPosInfo> m_bossPosDatas = new Dictionary<string, BossPosInfo>();
        public OutSideBossCfg() 
        {
           
        }
       
        public void InitOutsideBoss(byte[] bytes)
        {
            // If Load yields no document node, the method returns and the map keeps whatever it
            // already holds.
            TbXmlNode rootNode = TinyBinaryXml.TbXml.Load(bytes).docNode;

            if (rootNode == null)
            {
                return;
            }

            List<TbXmlNode> scenelist = rootNode.GetNodes("Object/Property");
            for (int i = 0; i < scenelist.Count; ++i)
            {
                TbXmlNode node = scenelist[i];
                BossReward bossReward = new BossReward();
                string SceneId = node.GetStringValue("SceneId");
                bossReward.level = node.GetStringValue("LimitLv");
                bossReward.boss = node.GetStringValue("BossId");

                // Only the first row for a SceneId is kept; later rows with the same SceneId are
                // ignored.
                if (!m_bossDatas.ContainsKey(SceneId))
                {
                    m_bossDatas.Add(SceneId, bossReward);
                }
            }
          
        }
        public void InitOutsideBossPos(byte[] bytes)
        {
            TbXmlNode rootNode = TinyBinaryXml.TbXml.Load(bytes).docNode;

            if (rootNode == null)
            {
                return;
            }

            List<TbXmlNode> scenelist = rootNode.GetNodes("Object/Property");
            for (int i = 0; i < scenelist.Count; ++i)
            {
                TbXmlNode node = scenelist[i];
                BossPosInfo posInfo = new BossPosInfo();
                string bossId = node.GetStringValue("BossId");
                // Missing attributes default to 0, so a row without Scale gives a scale of 0.
                posInfo.Px = node.GetFloatValue("Px", 0);
                posInfo.Py = node.GetFloatValue("Py", 0);
                posInfo.Rx = node.GetFloatValue("Rx", 0);
                posInfo.Ry = node.GetFloatValue("Ry", 0);
                posInfo.Scale = node.GetFloatValue("Scale", 0);

                if (!m_bossPosDatas.ContainsKey(bossId))
                {
                    m_bossPosDatas.Add(bossId, posInfo);
                }
            }
        }
     
        /// <summary>
        /// Returns a new list of scene ID strings in dictionary enumeration order; callers parse
        /// and sort them.
        /// </summary>
        public List<string> GetOutsideBossList()
        {
            List<string> lst = new List<string>();
            foreach (string strKey in m_bossDatas.Keys)
            {
                lst.Add(strKey);
                

            }
            return lst;
        }
        public List<string> GetBossDataByID(int ID)
        {
            if (m_bossDatas == null)
            { return null;}
            BossReward boss = new BossReward();
           // On a miss, TryGetValue sets boss to null and replaces the object created above, so
           // the null check below catches unknown IDs.
           m_bossDatas.TryGetValue(ID.ToString(), out boss);
           if (boss == null)
           { return null; }
           // The boss field holds comma-separated IDs, e.g. "101,102" becomes ["101", "102"].
           string[] nameList = boss.boss.Split(',');
           if (nameList == null)
           { return null;}
           List<string> List = new List<string>();
           List.Clear();
           for (int i = 0; i < nameList.Length; i++)
           {
               List.Add(nameList[i]);
           }

           return List;
            
        }
        public BossPosInfo GetBossPosDataByID(string ID)
        {
            if (m_bossPosDatas == null)
            { return null; }
            BossPosInfo boss = new BossPosInfo();
            m_bossPosDatas.TryGetValue(ID,out boss);
            if (boss == null)
            { return null; }
            return boss;

        }
        public int GetSceneLvByID(int ID)
        {
            if (m_bossDatas == null)
            { return 0;}
            BossReward boss = new BossReward();
          // An unknown scene gives 0, and int.Parse throws if LimitLv is not an integer.
          m_bossDatas.TryGetValue(ID.ToString(), out boss);
          if (boss == null)
          { return 0;}
          int sceneLv = int.Parse(boss.level);
          return sceneLv;
        }
        public class BossReward
        {
            public string level;
            public string boss;
        }
        /// <summary>
        /// OutSideBossPanel uses Px and Py as the model's local x and y, Rx and Ry as Euler X and Y
        /// angles, and Scale as a uniform scale.
        /// </summary>
        public class BossPosInfo
        {

            public float Px;
            public float Py;
            public float Rx;
            public float Ry;
            public float Scale;
        }
    }
