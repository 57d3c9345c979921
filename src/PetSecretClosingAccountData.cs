/*
 * Static handler for one group of server messages about the pet secret brawl. The message subtype
 * picks the action. A statistics message is parsed into one ClosingAccountData list per entry and
 * opens the closing account view. Begin and end messages toggle the corner mark on the running
 * main view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SysUtils;

/// <summary>
/// 大乱斗结算数据类
/// </summary>
public class PetSecretClosingAccountData
{
    /// <summary>
    /// 大乱斗间隙统计信息
    /// </summary>
    public class ClosingAccountData
    {
        public string accumulativeValue;    /// 累计信息
        public PackItemInfo packItemInfo;   /// 累计奖励
    }

    /// <summary>
    /// 收到消息回调
    /// </summary>
    /// <param name="args"></param>
    public static void OnReciveServerMsgCallBack(SysUtils.VarList args)
    {
        // The subtype is read from position 2, and the data follows it.
        int index = 2;
        PetSecretMsgDefine.OutterRoomS2C type = (PetSecretMsgDefine.OutterRoomS2C)args.GetInt(index++);

        switch (type)
        {
            /// 同步仇杀大乱斗信息
            case PetSecretMsgDefine.OutterRoomS2C.S2C_CSSWAR_STAT:
                HandleData(args, index);
                break;
            /// 开宠域大奖
            case PetSecretMsgDefine.OutterRoomS2C.S2C_CSSWAR_BEGIN_WILD:
                SetCornerMarkState(true);
                break;
            /// 关闭宠域大奖
            case PetSecretMsgDefine.OutterRoomS2C.S2C_CSSWAR_END_WILD:
                SetCornerMarkState(false);
                break;
        }
    }

    /// <summary>
    /// 设置角标是否显示
    /// </summary>
    /// <param name="isShow"></param>
    private static void SetCornerMarkState(bool isShow)
    {
        // Nothing happens when the main view is not open.
        if (GUIManager.HasView<PetSecretMainUI>())
        {
            PetSecretMainUI petSecretMainUI = GUIManager.GetViewRuning<PetSecretMainUI>("PetSecretMainUI");
            if (petSecretMainUI != null)
            {
                petSecretMainUI.ShowCornerMarkParent(isShow);
            }
        }
    }

    /// <summary>
    /// 处理信息，存储需要显示的数据
    /// </summary>
    /// <param name="args"></param>
    /// <param name="index"></param>
    private static void HandleData(SysUtils.VarList args, int index)
    {
        if (args == null) { return; }

        //接受消息处理数据
        string valueStr = string.Empty;
        Dictionary<int, List<ClosingAccountData>> infoDic = new Dictionary<int, List<ClosingAccountData>>();
        // length counts values, and each entry uses two of them, an int and a reward string; for
        // example, a length of 6 gives entries 0, 1 and 2.
        int length = args.GetInt(index++);

        for (int i = 0; i < length / 2; i++)
        {
            int value = args.GetInt(index++);
            string rewardStr = args.GetString(index++);
            // The text key is built from "UISecretPet02" and the entry index, and the int value is
            // inserted into that text.
            valueStr = TextManager.GetString(UtilTools.StringBuilder("UISecretPet02", i), value);

            if (!infoDic.ContainsKey(i))
            {
                infoDic.Add(i, GetPackItemInfoList(rewardStr, valueStr));
            }
        }

        // The view is only opened when it is not already open, so a statistics message that
        // arrives while it is shown opens nothing new.
        if (!GUIManager.HasView<PetSecretClosingAccountUI>())
        {
            GUIManager.ShowView<PetSecretClosingAccountUI>(infoDic);
        }
    }

    /// <summary>
    /// 根据字符串获取信息
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private static List<ClosingAccountData> GetPackItemInfoList(string str, string content)
    {
        List<ClosingAccountData> infoList = new List<ClosingAccountData>();

        // An empty reward string still yields one entry with the text and no item.
        if (string.IsNullOrEmpty(str))
        {
            ClosingAccountData closingData = new ClosingAccountData();
            closingData.accumulativeValue = content;
            closingData.packItemInfo = null;
            infoList.Add(closingData);
        }
        else
        {
            // Reward strings are id:count pairs joined by commas. For example, "1001:2,1002:0"
            // splits into four parts, keeps 1001 with a count of 2 and skips 1002 because its
            // count is 0. A trailing odd part is ignored.
            string[] itemStrArray = str.Split(new Char[] { ':', ',' });

            for (int i = 0; i < itemStrArray.Length / 2; i++)
            {
                ClosingAccountData closingData = new ClosingAccountData();
                string id = itemStrArray[i * 2];
                int count = UtilTools.IntParse(itemStrArray[i * 2 + 1]);

                //当服务器发送的int值结果为0时，不显示此奖励，过滤掉
                if (count == 0) { continue; }

                closingData.accumulativeValue = content;
                closingData.packItemInfo = Instance.Get<ShowTip>().GetItemInfo(id, count);
                infoList.Add(closingData);
            }
        }
        return infoList;
    }
}
