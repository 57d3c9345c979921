/*
 * Loads achievement rows from a binary XML asset into a static list, then checks live role
 * properties against them to unlock Google achievements. AddRole and RemoveRole bind and unbind
 * three property watchers: Level and BattleAbility changes go through SendAchievementID to
 * SendMessage, while the GoogleAchievement property rebuilds the bCollected flags. Init must have
 * filled the list before a watcher fires, or nothing matches. A row is sent on each qualifying
 * change until the GoogleAchievement property lists its ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;

public class GoogleDataManager
{
    /// <summary>
    /// Shared by every method here; Init appends to it without clearing, and SetCompleteAchiID
    /// changes entries in place.
    /// </summary>
    static List<GoogleDataVo> GoogleDataList = new List<GoogleDataVo>();
    public static void Init(Action completeCallback)
    {
        // completeCallback runs on every path, including a null result or a non-text asset, so the
        // list may still be empty afterwards.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "GoogleAchievement"), (args) =>
        {
            if (args != null)
            {
                UnityEngine.TextAsset stuffPath = args[0] as UnityEngine.TextAsset;
                if (stuffPath != null)
                {
                    TinyBinaryXml.TbXmlNode node = TinyBinaryXml.TbXml.Load(stuffPath.bytes).docNode;
                    List<TinyBinaryXml.TbXmlNode> nodeList = node.GetNodes("Object/Property");
                    foreach (TinyBinaryXml.TbXmlNode node1 in nodeList)
                    {
                        GoogleDataVo vo = new GoogleDataVo();
                        vo.ID = UtilTools.IntParse(node1.GetStringValue("ID"));
                        vo.strTitle = node1.GetStringValue("Title");
                        vo.strPropNmae = node1.GetStringValue("PropNmae");
                        // -1 is passed as IntParse's fallback; if it applies, any property value
                        // of 0 or more meets this row's threshold.
                        vo.iPropVal = UtilTools.IntParse(node1.GetStringValue("PropVal"), -1);
                        vo.strAchievementID = node1.GetStringValue("AchievementID");
                        vo.strGooleAchievementID = node1.GetStringValue("GooleAchievementID");
                        vo.iPts = UtilTools.IntParse(node1.GetStringValue("pts"));
                        GoogleDataList.Add(vo);
                    }   
                }
                else
                {
                    LogSystem.LogWarning("RankData::RankInfo data Error1!!");
                }
                ResourceManager.UnloadAsset(args);
            }
            else
            {
                LogSystem.LogWarning("RankData::RankInfo data Error1!!");
            }

            if (completeCallback != null)
            {
                completeCallback();
            }
        });
         
    }

    public static void LevelChange(IGameSceneObj sceneObj)
    {
        int iLevel = 0;
        sceneObj.QueryPropInt("Level", ref iLevel);
        LogSystem.LogWarning("LevelChange:" + iLevel);

        SendAchievementID("Level", iLevel);
    }
    public static void BattleAbilityChange(IGameSceneObj sceneObj)
    {
        int iBattleAbility = 0;
        sceneObj.QueryPropInt("BattleAbility", ref iBattleAbility);
        LogSystem.LogWarning("BattleAbility:" + iBattleAbility);
        SendAchievementID("BattleAbility", iBattleAbility);
    }
    /// <summary>
    /// Sends each uncollected row whose PropNmae equals strPropName and whose PropVal is at most
    /// iValue; e.g. Level rows at 10 and 30 with iValue 25 send only the first. bCollected is not
    /// set here, so a later change sends the row again.
    /// </summary>
    public static void SendAchievementID(string strPropName, int iValue)
    {
        if (string.IsNullOrEmpty(strPropName))
            return;
        for (int i = 0; i < GoogleDataList.Count; ++i)
        {
            GoogleDataVo info = GoogleDataList[i];
            if (info == null || info.bCollected)
                continue;
            if (strPropName.Equals(info.strPropNmae) && iValue >= info.iPropVal)
            {
                SendMessage(info);
            }
        }
    }
    static void SendMessage(GoogleDataVo info)
    {
        if (info == null)
            return;
        LogSystem.LogWarning("SendMessage:" + info.ID);
        // Without a Google account nothing is unlocked or reported.
        if (Config.bGoogleAccount)
        {
            DalradorPluginsUtils.getInstance.UnLockGoogleAward(info.strGooleAchievementID);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACEBOOK, 2, info.ID);
        }
    }
    /// <summary>
    /// Rebuilds every flag: each row is cleared, then marked if its ID is in itemp; e.g. {3, 7}
    /// marks IDs 3 and 7 and unmarks the rest. A null array leaves all flags as they were.
    /// </summary>
    public static void SetCompleteAchiID(int[] itemp)
    {
        if (itemp == null)
            return;
        for (int i = 0; i < GoogleDataList.Count; ++i)
        {
            GoogleDataVo info = GoogleDataList[i];
            if (info == null)
                continue;
            info.bCollected = false;
            for (int j = 0; j < itemp.Length; ++j)
            {
                if (info.ID == itemp[j])
                {
                    info.bCollected = true;
                }
            }
        }
    }
    public static void GoogleAchievementChange(IGameSceneObj sceneObj)
    {
        string strGoogleAchievement = string.Empty;
        sceneObj.QueryPropString("GoogleAchievement", ref strGoogleAchievement);
        LogSystem.LogWarning("strGoogleAchievement:" + strGoogleAchievement);

        // Split always returns at least one element, so this branch runs even for an empty string.
        string[] SplitStr = strGoogleAchievement.Split(',');
        if (SplitStr.Length != 0)
        {
            int[] itemp = new int[SplitStr.Length];
            for (int i = 0; i < SplitStr.Length; ++i)
            {
                itemp[i] = UtilTools.IntParse(SplitStr[i]);
                // Runs on every pass with the array filled so far; for "3,7" the first pass sees
                // {3, 0} and the last {3, 7}, so the flags are final only after the loop.
                SetCompleteAchiID(itemp);
            }
        }
    }

    /// <summary>
    /// RemoveRole unbinds the same three properties under the same condition, so the two must stay
    /// paired.
    /// </summary>
    public static void AddRole(CRoleObject cobj)
    {
        if (Config.bGoogleAccount)
        {
            BindPropManager.BindProp(cobj, "GoogleAchievement", GoogleAchievementChange, true);
            BindPropManager.BindProp(cobj, "Level", LevelChange, true);
            BindPropManager.BindProp(cobj, "BattleAbility", BattleAbilityChange, true);
        }
    }
    public static void RemoveRole(CRoleObject cobj)
    {
        if (Config.bGoogleAccount)
        {
            BindPropManager.UnBindProp(cobj, "GoogleAchievement", GoogleAchievementChange);
            BindPropManager.UnBindProp(cobj, "Level", LevelChange);
            BindPropManager.UnBindProp(cobj, "BattleAbility", BattleAbilityChange);
        }
    }
    public class GoogleDataVo
    {
        public int ID;
        public string strTitle;
        public string strPropNmae;
        public int iPropVal;
        public string strAchievementID;
        public string strGooleAchievementID;
        public int iPts;
        public bool bCollected;
    }
}
