/////////////////////////////////////////////////////////////////////
// 脚本名 ：FightOrderData.cs
// 用   途 ：住建模块：战令数据回调用于处理
// 创建日期：2013.5.20 
// 类    型：客户端
/////////////////////////////////////////////////////////////////////

using System;
using System.Collections.Generic;
using SysUtils;

/// <summary>
/// Collects battle and nation announcements pushed by the server into a bounded text log, then
/// notifies UI listeners. Init reads the log limit from game config and registers four handlers by
/// custom message id. Each handler reads a subtype int at index 2, reads the fields that follow in
/// a fixed order, formats a localized line, appends it through UpdateChatContent and fires the
/// matching static UserDelegate. GetChatContent joins the log for display. The log, its limit and
/// the delegates are static and shared, and UnInit clears all of them, so listeners must subscribe
/// after Init.
/// </summary>
public class FightOrderData
{ 
    public static UserDelegate KingSpeakCallBack = new UserDelegate();//国王发言回调
    public static UserDelegate KingOrderCallBack = new UserDelegate();//国王命令回调
    public static UserDelegate NationWarWeaponCallBack = new UserDelegate();//战略武器
    public static UserDelegate NationOfficialSkillCallBack = new UserDelegate();//国家官职技能
    public static UserDelegate KingMarkFlag = new UserDelegate();//国王合影通知
    public static UserDelegate KingSpeek = new UserDelegate();//国王发言通知
    /// <summary>
    /// Must run before the handlers are useful, because it sets limitCount, which ends up 0 when
    /// the config entry does not parse. Calling UnInit first means a repeated Init starts from an
    /// empty log and unregisters each handler before registering it again.
    /// </summary>
    public static void Init()
    {
        UnInit();
        limitCount = UtilTools.IntParse(GameConfigManager.GetConfigDataById("FightOrderContentLimit"), 0);
        CustomSystem.RegistCustomCallback(25, OnRefPushResult);//聊天推送
        CustomSystem.RegistCustomCallback(803, ReceiveMsg);//战略武器
        CustomSystem.RegistCustomCallback(433, OnNationCallBack);//国家官职
        CustomSystem.RegistCustomCallback(2011, OnCrossWarCallBack);//跨服战回调
    }

    /// <summary>
    /// Also clears every listener list, so anything subscribed to these delegates has to subscribe
    /// again after the next Init.
    /// </summary>
    public static void UnInit()
    {
        chatContent.Clear();
        CustomSystem.UnRegistCustomCallback(25, OnRefPushResult);
        CustomSystem.UnRegistCustomCallback(803, ReceiveMsg);
        CustomSystem.UnRegistCustomCallback(433, OnNationCallBack);
        CustomSystem.UnRegistCustomCallback(2011, OnCrossWarCallBack);
        KingSpeakCallBack.ClearCalls();
        KingOrderCallBack.ClearCalls();
        NationWarWeaponCallBack.ClearCalls();
        NationOfficialSkillCallBack.ClearCalls();
        KingMarkFlag.ClearCalls();
        KingSpeek.ClearCalls();
    }

    /// <summary>
    /// Cross-server form of the king flag and king speech pushes: the text is built as in
    /// OnRefPushResult, but it fires KingMarkFlag and KingSpeek instead of KingOrderCallBack and
    /// KingSpeakCallBack.
    /// </summary>
    public static void OnCrossWarCallBack(VarList varlist)
    {
        if (varlist == null)
        {
            return;
        }
        // Index 2 holds the subtype, and each case then reads its fields strictly in sequence, so
        // every offset++ must follow the server's field layout.
        int offset = 2;
        NationData.SC_After_CorrssMsg msg = (NationData.SC_After_CorrssMsg)varlist.GetInt(offset++);
        switch (msg)
        {
            case NationData.SC_After_CorrssMsg.R2C_NVNWAR_SIGN_FLAG:
                {
                    string nation = varlist.GetWideStr(offset++);
                    // The camp int both picks the flag name through GetZhanQiName and is passed on
                    // to KingMarkFlag listeners.
                    int camp = varlist.GetInt(offset++);

                    string content = TextManager.GetString("War_order_04", nation, NationData.GetZhanQiName(camp));
                    UpdateChatContent(content);
                    if (KingMarkFlag != null)
                    {
                        KingMarkFlag.ExecuteCalls(camp);
                    }
                }
                break;
            case NationData.SC_After_CorrssMsg.R2C_NVNWAR_KING_SPEAK:
                {
                    string nation = varlist.GetWideStr(offset++);
                    string content = varlist.GetWideStr(offset++);
                    string chatcontent = TextManager.GetString("War_order_03", nation, content);
                    UpdateChatContent(chatcontent);
                    if (KingSpeek != null)
                    {
                        KingSpeek.ExecuteCalls();
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Only the skill-cast subtype is handled; other subtypes are ignored.
    /// </summary>
    public static void OnNationCallBack(VarList args)
    {

        int offset = 2;
        NationData.SCNationOfficialMsg msg = (NationData.SCNationOfficialMsg)args.GetInt(offset++);
        switch (msg)
        {
            case NationData.SCNationOfficialMsg.SC_NATION_OFFICIAL_MODULE_use_skill_cast:
                {
                    // Skips index 3, so the localization key is read from index 4.
                    offset++;
                    string key = args.GetString(offset++);
                    string content = string.Empty;//最后文本内容
                    List<string> contentParam = new List<string>();//参数
                    // In cross-server mode the fields are fixed: a server id shown by its server
                    // name, a localized server text, a player name and a localized skill name,
                    // filling the four placeholders of the key's text.
                    if (ActiveFunctionPrompt.bIsCrossWar)
                    {
                        int otherserverid = args.GetInt(offset++);
                        string otherserver = TextManager.GetString(args.GetWideStr(offset++));
                        string name = args.GetWideStr(offset++);
                        string skillName = TextManager.GetString(args.GetWideStr(offset++));
                        content = string.Format(TextManager.GetString(key), ServerStateManager.GetServerNameByID(otherserverid.ToString()), otherserver, name, skillName);
                    }
                    else
                    {
                        // Otherwise every remaining entry is turned into a string and used as a
                        // format argument, which leaves offset equal to args.GetCount().
                        for (; offset < args.GetCount(); ++offset)
                        {
                            contentParam.Add(UtilTools.GetVarList(args, offset));
                        }

                        content = TextManager.GetString(key, contentParam.ToArray());
                    }
                    UpdateChatContent(content);//聊天内容处理
                    if (NationOfficialSkillCallBack != null)
                    {
                        // Listeners get the raw list and the current offset, which equals the
                        // count in the normal branch but is the index after the skill name in
                        // cross-server mode.
                        NationOfficialSkillCallBack.ExecuteCalls(args, offset);
                    }

                    // Rebuilds a list for ServerCustom.on_system_info: two zero ints first, then
                    // Copy is given args from index 3 up to its count.
                    VarList serverVar = new VarList();
                    serverVar.AddInt(0);
                    serverVar.AddInt(0);
                    serverVar.Copy(args, 3, args.GetCount());
                    //需要服务器要进行聊天社屏蔽内容推送,刚好这边参数都是标准的几个参数,客户端拿服务器推送的数据，模拟出利用服务器推过来的数据特性拿已经是翻译的数据用于聊天社
                    ServerCustom.on_system_info(serverVar);
                }
                break;
        }
    }

    /// <summary>
    /// Handles war weapon pushes. For both subtypes the user's job int decides whether a position
    /// title appears, and cross-server mode swaps the nation name for a server name and uses the
    /// ui_nation_war keys.
    /// </summary>
    static void ReceiveMsg(VarList args)
    {
        int offset = 2;
        int msg = args.GetInt(offset++);
        switch ((WarWeaponsData.E_SCWarWeaponsNpcMsg)msg)
        {
            case WarWeaponsData.E_SCWarWeaponsNpcMsg.SC_WAR_WEAPONS_use_skill_cast:
                {
                    int ownnationid = args.GetInt(offset++);//给谁用的国家ID
                    //国家处理
                    int onejob = args.GetInt(offset++);//使用者职位
                    int gettedjob = args.GetInt(offset++);//被使用者职位
                    string gettedname = args.GetWideStr(offset++);//被使用者名字
                    string castername = args.GetWideStr(offset++);//施加者名
                    int skillid = args.GetInt(offset++);//技能Id

                    string chatcontent = string.Empty;
                    if (ActiveFunctionPrompt.bIsCrossWar)
                    {//如果是跨服，都是以国家来显示
                        // Example: onejob 0 and gettedjob 2 put the position name for 2 before the
                        // target's name, while any other onejob leaves that slot as an empty
                        // string.
                        if (onejob == 0)
                        {
                            chatcontent = TextManager.GetString("ui_nation_war_1", ServerStateManager.GetServerNameByID(ownnationid.ToString()), NationData.GetNationPositionName(gettedjob), gettedname, castername, NationData.GetZhanQiName(skillid));
                        }
                        else
                        {//如果是施法者不是国王，显示为空
                            chatcontent = TextManager.GetString("ui_nation_war_1", ServerStateManager.GetServerNameByID(ownnationid.ToString()), string.Empty, gettedname, castername, NationData.GetZhanQiName(skillid));
                        }
                    }
                    else
                    {
                        if (onejob == 0)
                        {
                            chatcontent = TextManager.GetString("ui_form_war_weapons_module_9", NationData.GetNationName(ownnationid), NationData.GetNationPositionName(gettedjob), gettedname, castername, NationData.GetZhanQiName(skillid));
                        }
                        else
                        {//如果是施法者不是国王，显示为空
                            chatcontent = TextManager.GetString("ui_form_war_weapons_module_9", NationData.GetNationName(ownnationid), string.Empty, gettedname, castername, NationData.GetZhanQiName(skillid));
                        }
                    }
                    UpdateChatContent(chatcontent);
                    if (NationWarWeaponCallBack != null)
                    {
                        NationWarWeaponCallBack.ExecuteCalls();
                    }
                }
                break;
            // Repair cast carries no skill id, and the position and name come from the stone's
            // source rather than from a target.
            case WarWeaponsData.E_SCWarWeaponsNpcMsg.SC_WAR_WEAPONS_repair_cast:
                {
                    int nationid = args.GetInt(offset++);
                    //国家处理
                    int onejob = args.GetInt(offset++);//使用者职位
                    int stonejob = args.GetInt(offset++);//石头来源的国王或者总督职位
                    string stonename = args.GetWideStr(offset++);//石头来源的国王总督名字
                    string castername = args.GetWideStr(offset++);//施加者名

                    string chatcontent = string.Empty;
                    if (ActiveFunctionPrompt.bIsCrossWar)
                    {//如果是跨服，都是以国家来显示
                        if (onejob == 0)
                        {
                            chatcontent = TextManager.GetString("ui_nation_war_2", ServerStateManager.GetServerNameByID(nationid.ToString()), NationData.GetNationPositionName(stonejob), stonename, castername);
                        }
                        else
                        {//如果是施法者不是国王，显示为空
                            chatcontent = TextManager.GetString("ui_nation_war_2", ServerStateManager.GetServerNameByID(nationid.ToString()), string.Empty, stonename, castername);
                        }
                    }
                    else
                    {
                        if (onejob == 0)
                        {
                            chatcontent = TextManager.GetString("ui_form_war_weapons_module_10", NationData.GetNationName(nationid), NationData.GetNationPositionName(stonejob), stonename, castername);
                        }
                        else
                        {//如果是施法者不是国王，显示为空
                            chatcontent = TextManager.GetString("ui_form_war_weapons_module_10", NationData.GetNationName(nationid), string.Empty, stonename, castername);
                        }
                    }
                    UpdateChatContent(chatcontent);
                    if (NationWarWeaponCallBack != null)
                    {
                        NationWarWeaponCallBack.ExecuteCalls();
                    }
                }
                break;
        }
    }

    //route ref push information
    static void OnRefPushResult(VarList args)
    {
        int offset = 2;
        // Handles same-server king speech and king flag order pushes; other subtypes fall to
        // default and are dropped.
        NationData.SCSnsPushModuleMsg msg = (NationData.SCSnsPushModuleMsg)args.GetInt(offset++);
        switch (msg)
        {
            case NationData.SCSnsPushModuleMsg.SC_GUIDE_BATTLE_king_speek://国王发言
                {
                    string nation = args.GetWideStr(offset++);
                    string content = args.GetWideStr(offset++);
                    string chatcontent = TextManager.GetString("War_order_03", nation, content);
                    UpdateChatContent(chatcontent);
                    if (KingSpeakCallBack != null)
                    {
                        KingSpeakCallBack.ExecuteCalls();
                    }
                }
                break;
            case NationData.SCSnsPushModuleMsg.SC_GUIDE_BATTLE_king_flag_order://国王军令旗
                {
                    string nation = args.GetWideStr(offset++);
                    int camp = args.GetInt(offset++);
                    string chatcontent = TextManager.GetString("War_order_04", nation, NationData.GetZhanQiName(camp));
                    UpdateChatContent(chatcontent);
                    if (KingOrderCallBack != null)
                    {
                        // The camp int goes to KingOrderCallBack listeners, mirroring KingMarkFlag
                        // in the cross-server handler.
                        KingOrderCallBack.ExecuteCalls(camp);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Keeps the log as a queue of at most limitCount lines, dropping the oldest first. Example:
    /// with limitCount 3 and three lines held, the first is removed and the new one added, leaving
    /// three. If limitCount is 0 or below, the Count &gt;= 1 test still removes a line on each
    /// call, so only the newest line is kept. At most one line is removed per call.
    /// </summary>
    public static void UpdateChatContent(string content)
    {
        if (chatContent.Count >= 1 && chatContent.Count >= limitCount)
        {
            chatContent.RemoveAt(0);
        }
        chatContent.Add(content);
    }
    /// <summary>
    /// Joins the lines oldest first, each followed by a line break, through
    /// UtilTools.StringBuilder; an empty log gives an empty string.
    /// </summary>
    public static string GetChatContent()
    {
        string contents = string.Empty;
        if (FightOrderData.chatContent.Count > 0)
        {
            for (int index = FightOrderData.chatContent.Count, i = 0; i < index; i++)
            {
                contents = UtilTools.StringBuilder(contents, FightOrderData.chatContent[i], "\n");
            }
        }
        return contents;
    }

    /// <summary>
    /// Shared by every handler and emptied only by UnInit.
    /// </summary>
    private static List<string> chatContent = new List<string>();//聊天缓存记录

    /// <summary>
    /// Set from the FightOrderContentLimit config entry in Init; stays 0 until then.
    /// </summary>
    private static int limitCount = 0;
}
