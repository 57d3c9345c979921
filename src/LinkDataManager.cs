/*
 * Finds link configuration rows. Init has an empty body, and GetLinkByTypeAndConfigID scans the
 * link table for the first row that matches both a link object type and a config ID. It returns
 * null without a warning when nothing matches.
 */
using System;

using UnityEngine;
using TinyBinaryXml;

public class LinkDataManager
{
    // 初始化配置表数据
    static public void Init(Action completeCallback)
    {
    }

    // 根据类型id取得vo
    static public LinkVo GetLinkByTypeAndConfigID(int linkObjType, string configID)
    {
        LinkList vo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LINK) as LinkList;
        if (vo != null)
        {
            LinkVo[] array = vo.list;
            if (array != null)
            {
                for (int i = 0; i < array.Length; ++i)
                {
                    if (array[i].linkObjType == linkObjType && array[i].configID.Equals(configID))
                    {
                        return array[i];
                    }
                }
            }
        }

        return null;
    }
}
