/*
 * Sends incoming manor-war server messages to the panels that handle them and loads the personal
 * award table. ManorListen reads a type code from index 2 of the VarList. Most types are forwarded
 * unchanged to a static UserDelegate that panels subscribe to and unsubscribe from. A few types
 * open a view directly, and the convene type builds an entry prompt. Init fills mAwardData from an
 * XML asset asynchronously and then calls its completion callback. The enums hold the numeric
 * sub-message codes used when sending and receiving.
 */
using SysUtils;
using System;
using System.Collections.Generic;
using TinyBinaryXml;
using UnityEngine;

public class ManorDataManager
{
    /// <summary>
    /// Each handler receives an object[] whose single element is the full VarList, so handlers read
    /// from index 3 onward.
    /// </summary>
    public static UserDelegate ManorCollectCallBack = new UserDelegate();
    public static UserDelegate ManorPointCallBack = new UserDelegate();
    public static UserDelegate ManorChooseCallBack = new UserDelegate();
    public static UserDelegate ManorOpenOrCloseCallBack = new UserDelegate();
    public static UserDelegate ManorMemberPos = new UserDelegate();
    public static UserDelegate ManorWarChariotCallBack = new UserDelegate();
    public static  UserDelegate ManorWarGetTimeCallBack = new UserDelegate();
    private static PromptType.CallFunction tt;
    /// <summary>
    /// Set when a convene message arrives and read only when the prompt's OK is pressed, so a newer
    /// convene before the click changes the scene that is entered.
    /// </summary>
    private static int mSceneId = -1;
    public static List<ManorAwardData> mAwardData = new List<ManorAwardData>();
    /// <summary>
    /// Implicit values run from 0 to 8, for example ENTER_SCENE = 3, LEAVE_SCENE = 4 and
    /// CS_GUILD_RES_BATTLE_QUERY_MAP_INFO_PREPARE = 8. They are sent as the first element of a
    /// CLIENT_CUSTOMMSG_GUILD_RES_BATTLE command.
    /// </summary>
    public enum ManorMsgType : int
    {
        COLLECT,
        BREAK,
        MAP_INFO,
        ENTER_SCENE,//进入东北关卡
        LEAVE_SCENE,//离开东北
        CONVENE,//召开
        MEMBER_POS,//获得当前副本人数坐标
        CHARIOT_INFO,
        CS_GUILD_RES_BATTLE_QUERY_MAP_INFO_PREPARE,
    };


    /// <summary>
    /// Implicit values from 0 to 12 are compared with the int at index 2 of incoming messages.
    /// </summary>
    public enum ManorListenType : int
    {
        GUILDPOINT,//公会目前获得积分
        OVER,//活动结束
        ACTIVITYSTART,//活动开始
        ACTIVITYCLOSE,//活动关闭
        CHOOSEMAP,//活动中军旗
        CANMINE,//能否采矿
        CANTMINE,//不能采矿提示
        PENSONALPOINT,//个人积分
        CONVENE,//召唤 弹出副本提示
        GETPOSITION,//得到副本内同公会人数坐标
        ACTIVITYTIP,//活动开始前10分钟显示提示
        CHARIOTINFO,//战车召唤和技能相关协议
        SC_GUILD_RES_BATTLE_MINE_TIME,
    };

    /// <summary>
    /// ioffset starts at 2 and reads the type, which leaves it at 3 for type-specific fields. A
    /// type that matches no branch is ignored.
    /// </summary>
    public static void ManorListen(VarList args)
    {
        int ioffset = 2;
        int type = args.GetInt(ioffset++);
        if (type == (int)ManorListenType.GUILDPOINT)
        {
            // Score updates are dropped unless ManorPointPanel is open.
            if (GUIManager.HasView<ManorPointPanel>())
            {
                ManorPointCallBack.ExecuteCalls(new object[] { args });
            }
        }
        else if (type == (int)ManorListenType.OVER)
        {
            // The results panel is opened only if it is not already shown.
            if (!GUIManager.HasView<ManorWarOverPanel>())
            {
                GUIManager.ShowView<ManorWarOverPanel>(args);
            }
        }
        else if (type == (int)ManorListenType.ACTIVITYSTART) //显示图标
        {
            //ui of fast pick 
            CRoleObject mRole = ObjectManager.mRole;
            // The icon is opened and the callback fired only when a role exists, the role has a
            // non-empty guild name and the guild level is at least the activity's open level;
            // otherwise nothing happens.
            if (mRole != null)
            {
                GuildActivityData.GuildActivityUnit unit = GuildDataManager.activityData.GetActivityUnit(GuildActivityData.GuildActivityMode.ManorWar);
                //当公会等级大于 活动开启等级 以及 玩家有工会时
                if (!UtilTools.isEmpty(mRole.GuildName) && mRole.GuildLevel >= unit.openLevel)
                {
                    //显示icon
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.ManorWar, (int)FastFunctionManager.FunctionState.OPEN);
                    ManorOpenOrCloseCallBack.ExecuteCalls(new object[] { args });
                }
            }
        }
        else if (type == (int)ManorListenType.ACTIVITYCLOSE)
        {
            // Unlike the start message, the close message is forwarded unconditionally before the
            // icon state is reset.
            ManorOpenOrCloseCallBack.ExecuteCalls(new object[] { args });

            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.ManorWar, (int)FastFunctionManager.FunctionState.NULL);
        }
        else if (type == (int)ManorListenType.CHOOSEMAP)
        {
            ManorChooseCallBack.ExecuteCalls(new object[] { args });
        }
        else if (type == (int)ManorListenType.CANMINE || type == (int)ManorListenType.CANTMINE)
        {
            // Both mining states go to the same callback, which must check the type itself.
            ManorCollectCallBack.ExecuteCalls(new object[] { args });
        } 
        else if (type == (int)ManorListenType.CONVENE) //活动开始了 有玩家召唤 
        {
            // Index 3 is the scene to enter, kept for the OK callback. Index 4 is the scene used
            // only to build the prompt text, and both names stay empty if the lookups fail.
            mSceneId = args.GetInt(ioffset++);
            int conveneSceneId = args.GetInt(ioffset++);

            string strongName = string.Empty;
            string localName = string.Empty;
            SceneIDComparisionData data = MapConfigManager.GetSceneIDComparisionData(conveneSceneId);
            if (data != null)
            {
                localName = TextManager.GetString(data.regionMapName);
                int nationId = MapConfigManager.QueryNationIdBySceneId(conveneSceneId);
                NationSceneIdData nationdata = MapConfigManager.GetNationSceneIdData(nationId);
                if (nationdata != null)
                {
                    strongName = TextManager.GetString(nationdata.nationName);
                }
            }
            
            string content = string.Empty;
            content = TextManager.GetString("UIGuildWar013", strongName, localName);
            // The prompt object comes from a pool. Any SystemPrompt already shown is destroyed
            // first so this one replaces it.
            PromptType data1 = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
            data1.layer = PromptLayer.LAYER_NOTICE;
            data1.title = TextManager.GetUIString("UI50022");
            data1.content = content;
            data1.style = PromptType.Style.CANCEL;
            data1.callback_ok = (PromptType data) =>
            {
                // Reads mSceneId when pressed, not when the prompt was built.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, new object[] { (int)ManorDataManager.ManorMsgType.ENTER_SCENE, mSceneId });

            };
            if (GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.DestroyView<SystemPrompt>();
            }
            GUIManager.ShowView<SystemPrompt>(data1);

        }
        else if (type == (int)ManorListenType.GETPOSITION)
        {
            ManorMemberPos.ExecuteCalls(new object[] { args });
        }
        else if (type == (int)ManorListenType.ACTIVITYTIP)
        {

            ManorOpenOrCloseCallBack.ExecuteCalls(new object[] { args }); //icon显示开启活动时间
        }
        else if (type == (int)ManorListenType.CHARIOTINFO)
        {
            ManorWarChariotCallBack.ExecuteCalls(new object[] { args });
        }
         else if (type == (int)ManorListenType.SC_GUILD_RES_BATTLE_MINE_TIME) //告知客户端开始挖矿时间 客户端计算中
         {
             ManorWarGetTimeCallBack.ExecuteCalls(new object[] { args });
         }
        
    }

    /// <summary>
    /// load Resource "ManorWarPensonalAward"
    /// </summary>
    /// <param name="completeCallback"></param>
    public static void Init(Action completeCallback)
    {
        // Records are appended only once the asset has loaded, so the list stays empty until then.
        mAwardData.Clear();
        mAwardData = new List<ManorAwardData>();
        ResourceManager.LoadAsset(ResourceDefine.XMLPath + "ManorWarPensonalAward", false, (VarStore args) =>
        {
            TextAsset xmlFile = args[0] as TextAsset;
            if (xmlFile != null)
            {
                TbXmlNode xml = TbXml.Load(xmlFile.bytes).docNode;
                //得到每个属性节点
                List<TbXmlNode> propertyXmlNodes = xml.GetNodes("Object/Property");

                if (propertyXmlNodes != null)
                {
                    for (int i = 0; i < propertyXmlNodes.Count; i++)
                    {
                        TbXmlNode propertyXmlNode = propertyXmlNodes[i];
                        ManorAwardData unit = new ManorAwardData();
                        unit.Level = propertyXmlNode.GetIntValue("Level", 0);
                        unit.Point = propertyXmlNode.GetIntValue("Point", 0);
                        // Both fields are comma-separated strings split into arrays of strings.
                        unit.ItemIds = UtilTools.Split(propertyXmlNode.GetStringValue("ItemIds"), ',');
                        unit.Values = UtilTools.Split(propertyXmlNode.GetStringValue("Values"), ',');
                        mAwardData.Add(unit);   
                    }
                }
            }
            // The asset is released and completeCallback runs even when no TextAsset was loaded,
            // leaving the list empty.
            ResourceManager.UnloadAsset(args);
            if (completeCallback != null)
            {
                completeCallback();
            }
        });   
        
    }

    /// <summary>
    /// Explicit codes from 1 to 7 for chariot requests sent to the server.
    /// </summary>
    public enum ManorWarSendMsg
    {
         CS_SUBMSG_CHARIOT_REQUEST_CHANGE_CHARIOT = 1,
         CS_SUBMSG_CHARIOT_USE_CHARIOT_SKILL = 2,
         CS_SUBMSG_CHARIOT_END_CHARIOT_SKILL = 3,
         CS_SUBMSG_CHARIOT_REQUEST_ORE_CHARIOT_NUM = 4,
         CS_SUBMSG_CHARIOT_REQUEST_CHARIOT_LOCATION = 5,
         CS_SUBMSG_CHARIOT_END_CHANGE_CHARIOT = 6,
         CS_SUBMSG_CHARIOT_REQUEST_WARNING_INFO = 7,
    }

    /// <summary>
    /// Explicit codes from 1 to 7 for chariot messages received from the server.
    /// </summary>
    public enum ManorWarListenMsg
    {
         SC_SUBMSG_CHARIOT_QUERY_ORE_CHARIOT_NUM = 1,
         SC_SUBMSG_CHARIOT_QUERY_CHARIOT_INFO = 2,
         SC_SUBMSG_CHARIOT_BREAK_CHANGE_CHARIOT = 3,
         SC_SUBMSG_CHARIOT_BREAK_CHARIOT_USE_SKILL = 4,
         SC_SUBMSG_CHARIOT_RETURN_CHANGE_TIME = 5,
         SC_SUBMSG_CHARIOT_RETURN_USE_SKILL_TIME = 6,
         SC_SUBMSG_CHARIOT_USE_SKILL_SUCCESS = 7,
    }
}


/// <summary>
/// Holds one Property node from the award XML. Level and Point default to 0 when the attribute is
/// absent.
/// </summary>
public class ManorAwardData
{
    public int Level;
    public int Point;
    public string[] ItemIds;
    public string[] Values;
}
