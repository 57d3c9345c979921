using System;
using UnityEngine;

[Serializable]
public class SceneConfigInfo : IConfigCompare
{
    public string strID;
    // 绑定的采集物ID。
    public string strSceneType = string.Empty;
    public float fRotate;
    public string OffsetPos;
    public string OffsetRot;
    public string strBgMusic;
    // 战场祭坛视野
    public int iViewField;
    public string strBornEffect;
    public string GSP;
//地图类型	UShort	双字节无符号整数	 	普通地图310，副本地图 311。embed
	public int iGWC;
//格子矩阵行数	Int32	带符号32位数值	 	embed

	public int iGHC;
//格子矩阵列数	Int32	带符号32位数值	 	embed

	public bool ConfigCompare(object obj)
    {
        // Matches on strID, which must be set. strSceneType starts as string.Empty, not null.
        SceneConfigInfo sceneConfig = obj as SceneConfigInfo;
        if (sceneConfig == null)
        {
            return false;
        }

        return this.strID.Equals(sceneConfig.strID);
    }
}
