/*
 * Holds the role model table. Init loads RoleInfo into a static list of ModelInfo rows in file
 * order. The getters read that list by model ID, by job and sex, by position, or as the same-sex
 * models of other jobs. The completion callback runs at the end of the asset callback whether or
 * not the file parsed, and until then every getter sees an empty list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyBinaryXml;
/// <summary>
/// 存储模型的信息
/// </summary>
public class ModelInfo
{
    public string strModelID;
    public int iJob;
    public int iSex;
    public string strEquipID;
    public string strIcon;//模型图片 头像
    public string strHighModelID;
    public string strDialogueModelID;
    public string strHighEffect;    //模型特效
    public string strRoleTitle; //角色模型显示头衔id
    public string strRoleIntroduce; //书籍界面模型职业介绍
}

public class RoleConfigManager
{
    private static List<ModelInfo> mRoleModelInfos = new List<ModelInfo>();

    public static void Init(Action completeCallback)
    {
        mRoleModelInfos.Clear();
        ResourceManager.LoadAsset(
       ResourceDefine.XMLPath + "RoleInfo",
       false,
       (VarStore args) =>
       {
           TextAsset xmlFile = args[0] as TextAsset;
           if (null != xmlFile)
           {
               // Clearing again inside the callback keeps the list to one load's rows, even if
               // Init runs twice before the first load returns.
               mRoleModelInfos.Clear();

               TbXmlNode root = TbXml.Load(xmlFile.bytes).docNode;
               List<TbXmlNode> modelInfos = root.GetNodes("Object/Property");
               if (null != modelInfos)
               {
                   int iCount = modelInfos.Count;
                   for (int i = 0; i < iCount; ++i)
                   {
                       TbXmlNode node = modelInfos[i];
                       ModelInfo info = new ModelInfo();
                       info.strModelID = node.GetStringValue("ID");
                       info.iJob = node.GetIntValue("Job");
                       info.iSex = node.GetIntValue("Sex");
                       info.strEquipID = node.GetStringValue("Weapon");
                       info.strIcon = node.GetStringValue("Icon");
                       info.strHighModelID = node.GetStringValue("HighModel");
                       info.strHighEffect = node.GetStringValue("HighEffect");
                       info.strDialogueModelID = node.GetStringValue("DialogueModel");
                       info.strRoleTitle = node.GetStringValue("Title");
                       info.strRoleIntroduce = node.GetStringValue("Introduce");
                       mRoleModelInfos.Add(info);
                   }
               }
               else
                   LogSystem.LogWarning("RoleConfigManager::RoleInfo data Error1!!");
           }
           else
               LogSystem.LogWarning("RoleConfigManager::RoleInfo data Error2!!");
           ResourceManager.UnloadAsset(args);

           // Reached on the success path and on both warning paths alike.
           if (completeCallback != null)
               completeCallback();

       }, null);
    }
    public static ModelInfo GetModelInfo(string strModelId)
    {
        for (int i = 0; i < mRoleModelInfos.Count; ++i)
        {
            // The first row with an equal ID wins; no match returns null.
            if (mRoleModelInfos[i].strModelID.Equals(strModelId))
            {
                return mRoleModelInfos[i];
            }
        }
        return null;
    }
    public static ModelInfo GetModelInfo(int iJob, int iSex)
    {
        for (int i = 0; i < mRoleModelInfos.Count; ++i)
        {
            ModelInfo info = mRoleModelInfos[i];
            // Returns the first row for the job and sex pair, so later rows with the same pair are
            // not reachable through this overload.
            if (null != info && info.iJob == iJob && info.iSex == iSex)
            {
                return mRoleModelInfos[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 获取换职业后的模型列表
    /// </summary>
    public static List<ModelInfo> GetNewModelInfoList(int iOriginalJob, int iSex)
    {
        List<ModelInfo> newModeList = new List<ModelInfo>();
        for (int i = 0; i < mRoleModelInfos.Count; ++i)
        {
            ModelInfo info = mRoleModelInfos[i];
            // Keeps each row of the same sex whose job differs from iOriginalJob, in file order.
            // The result is a new list, empty rather than null when nothing matches.
            if (null != info && info.iJob != iOriginalJob && info.iSex == iSex)
            {
                newModeList.Add(info);
            }
        }
        return newModeList;
    }
    public static ModelInfo GetModelInfo(int iIndex)
    {
        // The index follows file order. Together with GetModelMax, it lets callers walk every row,
        // and out-of-range values return null instead of throwing.
        if (iIndex < 0 || iIndex >= mRoleModelInfos.Count)
        {
            return null;
        }
        return mRoleModelInfos[iIndex];
    }
    public static int GetModelMax()
    {
        return mRoleModelInfos.Count;
    }
}
