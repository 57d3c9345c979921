/// <summary>
/// Holds the integer numbers that tell the server's custom messages apart, one constant for each
/// kind of message. DataViewRecordNameDefine holds numeric view ids and record-name strings. In
/// CallbackDefine, no two constants share a value. The numbers fall roughly into groups: 1 to 32,
/// the 200s, 400s, 600s, 800s, 1000s to 1200s, 1400s, 1600s, 1800s, 1900s and 2000s, plus 952 and
/// 2376. They are not listed in order, so a new value must be checked against the whole class and
/// not just its neighbours. Each member is const, so its value is copied into every caller at
/// compile time, and changing one means rebuilding every assembly that uses it.
/// </summary>
public class CallbackDefine {

    /// <summary>
    /// The values 1 through 11 run without a gap. No constant in this class uses 12 through 21, so
    /// the next value listed is 22.
    /// </summary>
    public const int SERVER_CUSTOMMSG_SYSINFO = 1;
    public const int SERVER_CUSTOMMSG_SPEECH = 2;
    public const int SERVER_CUSTOMMSG_VIRTUALREC_ADD = 3;
    public const int SERVER_CUSTOMMSG_VIRTUALREC_CLEAR = 4;
    public const int SERVER_CUSTOMMSG_VIRTUALREC_UPDATE = 5;
    public const int SERVER_CUSTOMMSG_VIRTUALREC_UPDATE_ROW = 6;
    public const int SERVER_CUSTOMMSG_VIRTUALREC_REMOVE_ROW = 7;
    public const int SERVER_CUSTOMMSG_SHOWMESSAGEBOX = 8;
    public const int SERVER_CUSTOMMSG_SHOWINPUTBOX = 9;
    public const int SERVER_CUSTOMMSG_EFFECT = 10;
    public const int SERVER_CUSTOMMSG_DISPLAY = 11;


    /// <summary>
    /// The values resume at 22 and run to 32, but 27 is unused: SERVER_CUSTOMMSG_HISTORY_SPEECH
    /// takes 26 and SERVER_CUSTOMMSG_CONNECT_CLOSE takes 28.
    /// </summary>
    public const int SERVER_CUSTOMMSG_ESCAPE_LOCK              = 22;
    public const int SERVER_CUSTOMMSG_QUERY_PUSH_CONFIG        = 23;
    public const int SERVER_CUSTOMMSG_SNS_DATA                 = 24;
    public const int SERVER_CUSTOMMSG_SNS_PUSH_MODULE          = 25;
    public const int SERVER_CUSTOMMSG_HISTORY_SPEECH           = 26;                              //业务代码顶替，这个是老号码冲突
    public const int SERVER_CUSTOMMSG_CONNECT_CLOSE            = 28;                               // 连接中断
    public const int SERVER_CUSTOMMSG_BACKGROUND               = 29;                               // 战场背景图
    public const int SERVER_CUSTOMMSG_PLAY_SURFACE_ANI         = 30;                            // 播放Boss动画
    public const int SERVER_CUSTOMMSG_ONLOOKER                 = 31;                               // 围观
    public const int SERVER_CUSTOMMSG_PREVENT_WALLOW           = 32;                        // 防沉迷

    /// <summary>
    /// 1202 is listed among the small numbers, but its value sits next to
    /// SERVER_CUSTOMMSG_GUIDE_BATTLE (1201), which is declared much further down. The order of the
    /// lines says nothing about the order of the values.
    /// </summary>
    public const int SERVER_CUSTOMMSG_SCENE_GROUP_HELP         = 1202;                             // 场景组相关信息提示

    /// <summary>
    /// Values in the 200s start at 201. The bare GUILD constant near the end of the class holds
    /// 200, so 200 is already taken too.
    /// </summary>
    public const int SERVER_CUSTOMMSG_RANKING                  = 201;                        // 排行榜
    /// <summary>
    /// 203 has no constant between 202 and 204 and is free in this class.
    /// </summary>
    public const int SERVER_CUSTOMMSG_ITEM_DROP                = 202;
    public const int SERVER_CUSTOMMSG_SHOP_INFO                = 204;
    public const int SERVER_CUSTOMMSG_DYNAMIC_ACTIVITY         = 205;
    public const int SERVER_CUSTOMMSG_LIMIT_PET                = 206;                            // 限时神兽
    public const int SERVER_CUSTOMMSG_BLACK_SHOP_OPEN          = 207;                       // 打开黑市
    public const int SERVER_CUSTOMMSG_BLACK_SHOP_CLOSE         = 208;                      // 关闭黑市
    public const int SERVER_CUSTOMMSG_QUERY_BLACK_SHOP_INFO    = 209;                 // 查看黑市
    public const int SERVER_CUSTOMMSG_GLOBAL_RANK_LIST         = 210;                        // 全区
    public const int SERVER_CUSTOMMSG_PAY_ACTIVITY             = 211;                        // 充值活动
    /// <summary>
    /// 215 is listed ahead of SERVER_CUSTOMMSG_PICK_ITEM (213). Nothing uses 212 or 214, so the
    /// 200s here hold 201, 202, 204 to 211, 213 and 215.
    /// </summary>
    public const int SERVER_CUSTOMMSG_ORDER_BOARDCAST          = 215;                      // 充值公告
    public const int SERVER_CUSTOMMSG_PICK_ITEM                = 213;                      // 塔防中打开的拾取界面
    /// <summary>
    /// 623 is listed with the 200s but falls inside the 600 run, between SERVER_CUSTOMMSG_TALISMAN
    /// (622) and SERVER_CUSTOMMSG_INSCRIPTION (624).
    /// </summary>
    public const int SERVER_CUSTOMMSG_TOOL_EXCHANGE            = 623;                  // 道具兑换

    /// <summary>
    /// From 401 up to 421, every number has exactly one constant. 422 is the first free value after
    /// that.
    /// </summary>
    public const int SERVER_CUSTOMMSG_ADDFRIEND_CONFIRM        = 401;
    public const int SERVER_CUSTOMMSG_LOOKUP_FRIEND_INFO       = 402;
    public const int SERVER_CUSTOMMSG_GUILD                    = 403;
    public const int SERVER_CUSTOMMSG_ADD_NATION_CONFIRM       = 404;
    public const int SERVER_CUSTOMMSG_LOOK_ITEM_ECHO           = 405;
    public const int SERVER_CUSTOMMSG_LOOK_EQUIPS_ECHO         = 406;
    public const int SERVER_CUSTOMMSG_NATION_BATTLE            = 407;
    public const int SERVER_CUSTOMMSG_SHOW_BATTLETEAM_POS      = 408;                  // 显示战场坐标点
    public const int SERVER_CUSTOMMSG_INVINCIBLE_EFFECT        = 409;                   // 无敌特效的显示和关闭
    public const int SERVER_CUSTOMMSG_OFFLINE_INFO             = 410;                        // 好友离线信息
    public const int SERVER_CUSTOMMSG_OFFLINE_REQUEST          = 411;                     // 查看离线好友信息
    public const int SERVER_CUSTOMMSG_REQUEST                  = 412;                             // 请求事件
    public const int SERVER_CUSTOMMSG_SHOW_TEAM_DISCRIPTION    = 413;               // 显示队伍描述
    public const int SERVER_CUSTOMMSG_CHANGE_CLONE             = 414;                         // 改变缘身
    public const int SERVER_CUSTOMMSG_AWARD_GET                = 415;                            // 打开领取称号
    public const int SERVER_CUSTOMMSG_NEW_NOTIFY               = 416;                           // 有新通知
    public const int SERVER_CUSTOMMSG_AWARD_MEET               = 417;               // 打开奖励相遇界面
    /// <summary>
    /// 419 is declared before 418. Each constant carries its own value, so swapping or sorting
    /// these lines changes nothing for callers.
    /// </summary>
    public const int SERVER_CUSTOMMSG_DEAD_MANAGER             = 419;                 // 死亡传送界面
    public const int SERVER_CUSTOMMSG_SECRET_SCENE             = 418;                     // 副本
    /// <summary>
    /// 453 is declared among the 410s, while 452 (SERVER_CUSTOMMSG_OFFICER_WORSHIP) and 454
    /// (SERVER_CUSTOMMSG_ANSWER) appear much lower. Look for it here when checking whether a
    /// 450-range number is free.
    /// </summary>
    public const int SERVER_CUSTOMMSG_GUILD_BONUS              = 453;                      // 公会福利
    
    /// <summary>
    /// 420 and 421 close the unbroken run from 401. 422 is skipped, and
    /// SERVER_CUSTOMMSG_PUBLIC_OFFICE continues at 423.
    /// </summary>
    public const int SERVER_CUSTOMMSG_RELIVE_TIPS              = 420;                     // 复活提示
    public const int SERVER_CUSTOMMSG_RIDE                     = 421;                             // 坐骑
    public const int SERVER_CUSTOMMSG_PUBLIC_OFFICE            = 423;                    // 公用弹窗
    
    /// <summary>
    /// 424 and 425 sit between SERVER_CUSTOMMSG_PUBLIC_OFFICE (423) and
    /// SERVER_CUSTOMMSG_LOOK_SHOWOFF_ITEM_ECHO (426). Their names stand as spelled, and callers
    /// must use them exactly so.
    /// </summary>
    public const int SERVER_COSTOMMSG_FACADE                   = 424;
    public const int SERVER_COSTOMMSG_GETINFO                  = 425;
    public const int SERVER_CUSTOMMSG_LOOK_SHOWOFF_ITEM_ECHO   = 426;

    /// <summary>
    /// 428 and 429 are unused between 427 and 430.
    /// </summary>
    public const int SERVER_CUSTOMMSG_DAILY_ACTIVITY           = 427;                   // 每日活动已经入口库
    public const int SERVER_CUSTOMMSG_MAP                      = 430;                           // 地图界面
    public const int SERVER_CUSTOMMSG_INSTANCE_ZONES           = 431;                // 副本地图
    public const int SERVER_CUSTOMMSG_DEAD_MANAGER_POSI        = 432;             // 死亡传送点
    public const int SERVER_CUSTOMMSG_NATION_OFFICIAL_MODULE   = 433;             // 国家官职
    public const int SERVER_CUSTOMMSG_PET                      = 434;                             // 恶魔果实
    public const int SERVER_CUSTOMMSG_GUILD_ACTIVITY           = 435;                  // 联盟活动
    
    /// <summary>
    /// 436 is unused between SERVER_CUSTOMMSG_GUILD_ACTIVITY (435) and 437. 440 falls in this run
    /// but is declared lower down, as SERVER_CUSTOMMSG_ACHIEVEMENT.
    /// </summary>
    public const int SERVER_CUSTOMMSG_WORLD_BOSS_ACTIVE        = 437;                 // boss活动模块消息
    public const int SERVER_CUSTOMMSG_RED_PACKET_MODULE        = 438;                 // redpacket模块
    public const int SERVER_CUSTOMMSG_COMPENSATE_REWARD        = 439;                 // 补偿领取
    public const int SERVER_CUSTOMMSG_POPULAR                  = 441;                           // 人气界面
    public const int SERVER_CUSTOMMSG_INVEST                   = 442;                            // 妖怪进贡
    public const int SERVER_CUSTOMMSG_DRINK                    = 443;                             // 联盟聚餐
    /// <summary>
    /// 444 and 445 are unused between SERVER_CUSTOMMSG_DRINK (443) and 446.
    /// </summary>
    public const int SERVER_CUSTOMMSG_LOAT_AWARD               = 446;                        // 甩将奖励
    public const int SERVER_CUSTOMMSG_TEAM_SCENE               = 447;                       // 组队活动副本
    public const int SERVER_CUSTOMMSG_SYSTEM_MAIL              = 448;                      // 邮件系统
    public const int SERVER_CUSTOMMSG_TEAM                     = 449;                             // 组队
    public const int SERVER_CUSTOMMSG_CHASE                    = 450;                            // 单身贵族
    public const int SERVER_CUSTOMMSG_SEVEN_DAYS               = 451;                            // 开服七天活动
    public const int SERVER_CUSTOMMSG_OFFICER_WORSHIP          = 452;                    // 膜拜国将
    public const int SERVER_CUSTOMMSG_ANSWER                   = 454;                            // 科举答题
    /// <summary>
    /// 455 is unused between 454 and 456. From 456 to 477, every number has a constant, though 461
    /// to 464 and 475 are declared out of order.
    /// </summary>
    public const int SERVER_CUSTOMMSG_GUILD_DINE               = 456;                        // 联盟宴会
    public const int SERVER_CUSTOMMSG_REQUEST_NEW_NOTIFY       = 457;                   // 通知
    public const int SERVER_CUSTOMMSG_GUILD_PRESENT            = 458;                      // 公会礼物
    public const int SERVER_CUSTOMMSG_WORLD_TOWER              = 459;                      // 世界杀塔
    public const int SERVER_CUSTOMMSG_FIRE_MODULE              = 460;                          // 烽火预警
    /// <summary>
    /// 465 and 466 are declared before 461 to 464, which follow on the next lines.
    /// </summary>
    public const int SERVER_CUSTOMMSG_MASTER_APRTC             = 465;                     // 师徒招生
    public const int SERVER_CUSTOMMSG_STATE_BANQUET            = 466;                    // 国家盛宴
    public const int SERVER_CUSTOMMSG_DIG_TREASURE             = 461;                     // 挖宝
    public const int SERVER_CUSTOMMSG_GVG_BATTLE               = 462;                       // 行会战
    public const int SERVER_CUSTOMMSG_LEVEL_LOCK               = 463;                       // 等级禁封界面
    public const int SERVER_CUSTOMMSG_LOVER                    = 464;                           // 情侣系统消息
    public const int SERVER_CUSTOMMSG_PET_TREASURE_HUNT        = 467;                // 神兽寻宝
    public const int SERVER_CUSTOMMSG_HIJACK_HOSTAGE           = 468;                   // 神兽劫持
    public const int SERVER_CUSTOMMSG_OPEN_SERVER_RECOUP       = 469;               // 开服找零
    public const int SERVER_CUSTOMMSG_NEW_TREASURE             = 470;                     // 挖宝（优化）
    public const int SERVER_CUSTOMMSG_GUILD_BUILDING           = 471;                  // 联盟建筑
    public const int SERVER_CUSTOMMSG_GUILD_RES_BATTLE         = 472;                // 联盟资源战
    public const int SERVER_CUSTOMMSG_INVITE                   = 473;                           // 输入邀请码
    public const int SERVER_CUSTOMMSG_FREESHOP_LOGIN_PC        = 474;                  // 登入PC免费商城
    public const int SERVER_CUSTOMMSG_KILL_MSG                 = 476;                   // 击杀提示
    /// <summary>
    /// 477 is the highest value of the 400 run, and 478 is the first free number above it.
    /// </summary>
    public const int SERVER_CUSTOMMSG_GUILD_BATTLE             = 477;                  // 联盟争霸

    /// <summary>
    /// 440 belongs in the 400 run, between SERVER_CUSTOMMSG_COMPENSATE_REWARD (439) and
    /// SERVER_CUSTOMMSG_POPULAR (441), though it is declared here.
    /// </summary>
    public const int SERVER_CUSTOMMSG_ACHIEVEMENT              = 440;                           // 成就界面
    /// <summary>
    /// 1103 and 1104 fill the gap between SERVER_CUSTOMMSG_EAI_GET_GIFT_SUCCUSS (1102) and
    /// SERVER_CUSTOMMSG_CHANGE_RACE (1105), which are declared under the 1100 banner further down.
    /// </summary>
    public const int SERVER_CUSTOMMSG_CHANGE_NAME              = 1103;                        // 更名
    public const int SERVER_CUSTOMMSG_PLAYER_CAMERA            = 1104;                     // 剧情镜头

    /// <summary>
    /// 601 through 610 are consecutive. In the 600 run, 611, 612 and 617 have no constant, and 623
    /// is declared up with the 200s.
    /// </summary>
    public const int SERVER_CUSTOMMSG_EQUIP_STRENTHEN          = 601;                  // 装备强化
    public const int SERVER_CUSTOMMSG_EQUIP_SMELT              = 602;                       // 装备熔炼
    public const int SERVER_CUSTOMMSG_JEWEL_INLAY              = 603;                       // 宝石镶嵌
    public const int SERVER_CUSTOMMSG_SOUL_INLAY               = 604;                        // 附魂
    public const int SERVER_CUSTOMMSG_CONTAINER                = 605;                         // 获得产出物时的打开物品获得框
    public const int SERVER_CUSTOMMSG_CALLHELP                 = 606;                          // 召唤帮助
    public const int SERVER_CUSTOMMSG_ITEM_REMIND              = 607;                       // 使用装备提示？
    public const int SERVER_CUSTOMMSG_EQUIP_FORGING            = 608;                     // 装备铸造(强化)
    public const int SERVER_CUSTOMMSG_EQUIP_BAPTISE_RESULT     = 609;               // 装备洗练结果
    public const int SERVER_CUSTOMMSG_EQUIP_BAPTISE_SAVE_SUCCESS = 610;          // 装备洗练保存成功
    public const int SERVER_CUSTOMMSG_WING_SYSTEM              = 613;                   //  翅膀
    public const int SERVER_CUSTOMMSG_FUWEN_LOTTERY_SUCCESS    = 614;       //  符文抽奖
    public const int SERVER_CUSTOMMSG_FUWEN_LOTTERY_VIP_NUMS   = 615;       //  符文抽奖剩余次数
    public const int SERVER_CUSTOMMSG_WRAITHSTONE_MODULE       = 616;       //  魂石
    /// <summary>
    /// 618 follows 616 directly in the listing. 617 is unused.
    /// </summary>
    public const int SERVER_CUSTOMMSG_GET_FLOWER               = 618;              //  得到的鲜花
    public const int SERVER_CUSTOMMSG_SendFlowerSuccess        = 619;       //  赠送鲜花成功
    public const int SERVER_CUSTOMMSG_RIDE_EQUIP               = 620;              //  坐骑装备
    public const int SERVER_CUSTOMMSG_SHAPE_CHANGE             = 621;            //  排序情况改变
    public const int SERVER_CUSTOMMSG_TALISMAN                 = 622;                //  法宝系统  
    public const int SERVER_CUSTOMMSG_INSCRIPTION              = 624;             // 符文

    /// <summary>
    /// 801 is unused, and the 800s here are 802, 803 and 804.
    /// </summary>
    public const int SERVER_CUSTOMMSG_BOSS_INFO                = 802;                // BOSS战

    public const int SERVER_CUSTOMMSG_WAR_WEAPONS              = 803;             // 战争武器系统

    public const int SERVER_CUSTOMMSG_AI_STAGE                 = 804;                // miss中自动挑战npc

    /// <summary>
    /// 1001 through 1005 are consecutive, and 1006 is the next free number in this group.
    /// </summary>
    public const int SERVER_CUSTOMMSG_SKILL_UPGRADE            = 1001;             // 技能筑基
    public const int SERVER_CUSTOMMSG_SKILL_SHORTCUT           = 1002;            // 技能快捷栏
    /// <summary>
    /// GameDefine's description names 1003 as the reply to GameDefine.GetServerTime, which it
    /// passes to CorrectLocalTime. That method stores the server time minus the local time, for
    /// example 1,000,005,000 ms against 1,000,000,000 ms gives a 5000 ms offset. If no seconds
    /// value is sent, the seconds offset is derived from that as 5. It then marks the clock
    /// synchronised and runs CorrectionTime.
    /// </summary>
    public const int SERVER_CUSTOMMSG_SERVER_TIME              = 1003;               // 服务器时间
    public const int SERVER_CUSTOMMSG_CHECK_STRENGTH           = 1004;            // 检查战斗力
    public const int SERVER_CUSTOMMSG_SWITCH_STATE             = 1005;              // 切换角色状态

    //////////////////////1100-1600为活动相关//////////////////////////////////////////////
    public const int SERVER_CUSTOMMSG_SIGN_IN                  = 1100;                       // 签到界面
    /// <summary>
    /// Together with 1100 above and 1103 and 1104 further up, every number from 1100 to 1107 is
    /// taken.
    /// </summary>
    public const int SERVER_CUSTOMMSG_MONTH_CARD               = 1101;                   // 终身卡
    public const int SERVER_CUSTOMMSG_EAI_GET_GIFT_SUCCUSS     = 1102;         // 领取礼物成功
    public const int SERVER_CUSTOMMSG_CHANGE_RACE              = 1105;                  // 变种
    public const int SERVER_CUSTOMMSG_VIP_PAY_SOLICIT          = 1106;             // VIP首冲提示
    public const int SERVER_CUSTOMMSG_CHANGE_NATION            = 1107;               // 改变国籍
   
   //////////////////////////////////////////////////////////////////////////////////

    public const int SERVER_CUSTOMMSG_GUIDE_BATTLE             = 1201;                  // 任务引导战斗
    /// <summary>
    /// 1401 and the constants below it make an unbroken run from 1401 to 1407, so 1408 is the next
    /// free value.
    /// </summary>
    public const int SERVER_CUSTOMMSG_SKILL                    = 1401;                         // 技能

    /// <summary>
    /// The alignment of the constants below differs from the rest, but their values continue the
    /// 1400 run without a gap.
    /// </summary>
    public const int SERVER_CUSTOMMSG_SKILL_REQUEST_TARGET_POS = 1402;  // 请求目标点释放技能
    public const int SERVER_CUSTOMMSG_SKILL_LOCATE_OBJECT      =1403;       // 客户端定位技能作用对象
    public const int SERVER_CUSTOMMSG_SKILL_RANDOM_MULTI_ATTACK=1404;    // 随机多段技能表现
    public const int SERVER_CUSTOMMSG_SKILL_DEAD_EFFECT=1405;      //目标死亡效果
    public const int SERVER_CUSTOMMSG_SKILL_HIT_FAILED=1406;  //技能命中失败
    public const int SERVER_CUSTOMMSG_TRANSLATE_CONFIRM=1407;   // 聊天转移

    /// <summary>
    /// 1601 and 1602 are the only values in the 1600s, and 1801 is the only one in the 1800s.
    /// </summary>
    public const int SERVER_CUSTOMMSG_SHOWAWARD_MSG            = 1601;              // 显示奖励界面
    public const int SERVER_CUSTOMMSG_QUEST_MSG                = 1602;                  // 任务系统
    public const int SERVER_CUSTOMMSG_ARENA_MSG                = 1801;                  // 竞仙消息

    /// <summary>
    /// 1901 through 1903 are consecutive.
    /// </summary>
    public const int SERVER_CUSTOMMSG_PAY                      = 1901;                        // 商店支付
    public const int SERVER_CUSTOMMSG_SHOP                     = 1902;                       // 商店
    public const int SERVER_CUSTOMMSG_BUY_INFO                 = 1903;                  // limit buy information

    /// <summary>
    /// From 2001 to 2022, each number has exactly one constant, including 2015, whose name is
    /// spelled differently from its neighbours. 2023 is the first free value.
    /// </summary>
    public const int SERVER_CUSTOMMSG_BATTLE_WAR               = 2001;                 // 一战到底
    public const int SERVER_CUSTOMMSG_PVP_WAR                  = 2002;                    // PVP战场
    public const int SERVER_CUSTOMMSG_DA_YAN_WU                = 2003;                  // 打燕舞
    public const int SERVER_CUSTOMMSG_BATTLE_GVG_LOGIC         = 2004;           // 一战到底全局流程
    public const int SERVER_CUSTOMMSG_CVC_WAR_MEMBER           = 2005;             // 行会战成员
    public const int SERVER_CUSTOMMSG_CVC_WAR_ROOM             = 2006;               // 行会战总场次
    public const int SERVER_CUSTOMMSG_SVS_WAR                  = 2007;                    // 九州之战
    public const int SERVER_CUSTOMMSG_SVS_WAR_ROOM             = 2008;               // 九州之战个人场房间
    public const int SERVER_CUSTOMMSG_SVS_WAR_TEAM             = 2009;              // 九州之战个人场
    public const int SERVER_CUSTOMMSG_CROSS_TEAM_SCENE_ROOM    = 2010;     // 九州组队房间
    public const int SERVER_CUSTOMMSG_NVN_WAR_ROOM             = 2011;              // 大乱斗个人场房间
    public const int SERVER_CUSTOMMSG_NVN_WAR_MEMBER           = 2012;            // 大乱斗个人场
    public const int SERVER_CUSTOMMSG_TVM_WAR_ROOM             = 2013;              // 不甩不是朋友
    public const int SERVER_CUSTOMMSG_CROSS_DIG_TREASURE_ROOM  = 2014;   // 夺宝房间

    public const int SERVER_CUSTOMSG_LEAGUE_MEMBER             = 2015;            // 机甲战成员
    public const int SERVER_CUSTOMMSG_LEAGUE_ROOM              = 2016;              // 机甲战总场次
    public const int SERVER_CUSTOMMSG_EXPLOIT_RES_MEMBER       = 2017;     // 荣耀战成员
    public const int SERVER_CUSTOMMSG_EXPLOIT_RES_ROOM         = 2018;       // 房间个数
    public const int SERVER_CUSTOMMSG_UNIT_MANAGE              = 2019;            // 统计界面
    public const int SERVER_CUSTOMMSG_UNIT_LEAGUE_MEMBER       = 2020;     // 联盟战本联盟成员信息
    public const int SERVER_CUSTOMMSG_CROSS_SECRET_SCENE_MEMBER = 2021; // 单城虐神成员
    public const int SERVER_CUSTOMMSG_CROSS_SECRET_SCENE_ROOM  = 2022;  // 单城虐神房间个数
    /// <summary>
    /// 475 fills the slot between SERVER_CUSTOMMSG_FREESHOP_LOGIN_PC (474) and
    /// SERVER_CUSTOMMSG_KILL_MSG (476) in the 400 run, though it is declared after the 2000s.
    /// </summary>
    public const int SERVER_CUSTOMMSG_FRIEND_MSG               = 475;                  // 好友消息
    // 自定义消息
    public const int GUILD = 200;

    /// <summary>
    /// 952 stands alone between the 800s and 1001. No other constant here falls in the 900s.
    /// </summary>
    public const int UPDATE_REGIONMAP_UNITS = 952;

    /// <summary>
    /// 语言回调消息编号
    /// </summary>
    public const int SERVER_CUSTOMMSG_VOICE = 2376;
}
/// <summary>
///  客户端用dataview名
/// </summary>
public class DataViewRecordNameDefine {
    /// <summary>
    /// The numeric ids in this class are 1, 10, 8 and 17 to 21, with no repeats. They reuse numbers
    /// that CallbackDefine also uses (1, 8, 10), so a bare value does not say which class it came
    /// from.
    /// </summary>
    public const int RoleEquipDataViewId = 1;
    // 角色的原始属性DataViewId
    public const int PackDataViewId = 10;
    /// <summary>
    /// 8 is declared after 10. 2 to 7, 9 and 11 to 16 are not used by any id in this class.
    /// </summary>
    public const int VIEWPORT_BUFFER = 8;
    // BUFF
    public const int VIEWPORT_ITEM_BOX = 17;
    // 物品箱
    public const int VIEWPORT_POWER_BOX = 18;
    // 异能箱
    public const int VIEWPORT_BADGE_BOX = 19;
    // 徽章箱
    public const int VIEWPORT_CHIP_BOX = 20;
    // 芯片箱
    public const int VIEWPORT_WRAITHSTONE_BOX = 21;
    // 魂石箱

    public const string RoleEquipRecordId = "EquStrengthenRec";
    // 角色的装备虚拟表
    public const string TeamRecordId = "team_rec";
    // 组队的虚拟表
    public const string AwardRecordId = "festival_sub_rec";
    // 节日活动的虚拟表
    public const string MailRecordId = "system_mail_rec";
    // 邮件的虚拟表
    public const string PartnerRecordId = "partner_rec";
    // 拥有伙伴的虚拟表
    public const string FriendApplyRecordId = "friend_apply_rec";
    // 请求添加好友记录表
    public const string FriendMemRecordId = "friend_rec";
    // 好友记录表
    public const string ShopItemRecordId = "shop_buy_item_record";
    // 商店的虚拟表
    public const string ShopPayRecordId = "first_pay_record";
    // 充值奖励虚拟表
    public const string GameActiviRecordId = "dynamic_act_award_record";
    // 游戏活动表（领取了的列表）
    public const string GameActiviVauleRecordId = "dynamic_act_unlock_count_record";
    // 游戏活动表（值）

    public const string CoolDownId = "cooldown_rec";
    // 玩家的cooldown记录
    public const string MoneyDataRecordId = "capital_rec";
    // 银元表
    public const string GiftJoinID = "guild_join_record_rec";
    // guild 加入记录
    public const string GiftReciveID = "guild_receive_record_rec";
    // receive gift record
    public const string GiftSendID = "guild_send_record_rec";
    // guild available send record
    public const string GiftOtherID = "guild_others_record_rec";
    // guild col receiving message

    public const string RefineStrengthenID = "EquBaptiseRec";
    // 装备洗练虚拟表
    public const string LegendGodRecName = "Legend_God_rec";
    // 传说神器
    public const string FaceBookItemRecordId = "facebook_award_rec";
    // facebook礼包

    public const string NationDayRecName = "QuestFestivalConfigRecord";

    /// <summary>
    /// This constant's text is identical to its own name, unlike the other record-name constants,
    /// whose names differ from their values.
    /// </summary>
    public const string Sub_prop_pack_rec = "sub_prop_pack_rec"; // 附属属性，宝石等属性变化监听

}
