/*
 * Client-side hub for the master and apprentice feature, kept in static state. Init loads level
 * thresholds and task costs from game config, and GetTeacherPupilRela classifies a level and
 * relation code against them, so Init must run first or every threshold reads as 0. OnReceive
 * reads a sub-header from each server message and passes the VarList and the index after the
 * header to one of ten UserDelegate events, which UI panels subscribe to. The Query and Agree
 * methods send requests under a single custom header, with the sub-command as the first element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SysUtils;
using UnityEngine;


/// <summary>
/// 师徒关系
/// </summary>
public class TeacherAndPupilRela
{
    // 徒弟等级段下限 
    static int pupil_min_level_limit;
    // 徒弟等级段上限
    static int pupil_max_level_limit;
    // 徒弟毕业等级
    static int pupil_graduation_min_level_limit;
    // 师傅等级段下限；
    static int teacher_level_limit;

    /// <summary>
    /// 刷新师徒栏列表
    /// </summary>
    public static UserDelegate OnTeacherAndPupilListCallBack = new UserDelegate();

    /// <summary>
    /// 验证师徒、同步师徒申请
    /// </summary>
    public static UserDelegate OnTeacherAndPupilApplyListOrPromptCallBack = new UserDelegate();

    /// <summary>
    /// 师徒信息
    /// </summary>
    public static UserDelegate OnTeacherPupilInfoCallBack = new UserDelegate();

    /// <summary>
    /// 查找师徒返回
    /// </summary>
    public static UserDelegate OnSearchTeacherAndPupilCallBack = new UserDelegate();

    /// <summary>
    /// 发送师徒申请
    /// </summary>
    public static UserDelegate OnTeacherAndPupilReciveCallBack = new UserDelegate();

    /// <summary>
    /// 发布任务返回
    /// </summary>
    public static UserDelegate OnReleaseTaskCallBack = new UserDelegate();

    /// <summary>
    /// 移除与师傅或徒弟的关系
    /// </summary>
    public static UserDelegate OnRemoveTeacherPupilRelaCallBack = new UserDelegate();

    /// <summary>
    /// 同步师徒任务
    /// </summary>
    public static UserDelegate OnSynchTaskListOrPrompyCallBack = new UserDelegate();

    /// <summary>
    /// 师傅同意徒弟申请任务
    /// </summary>
    public static UserDelegate OnTeacherAgreeTaskCallBack = new UserDelegate();

    /// <summary>
    /// 弃任务
    /// </summary>
    public static UserDelegate OnTeacherGiveUpTaskSucessCallBack = new UserDelegate();
    // 任务发布费用
    static int copper_cost;
    /// <summary>
    /// Filled in Init from the GoldTask config key and returned by GetTaskReleaseCost for the
    /// silver currency.
    /// </summary>
    static int silver_cost;
    static int five_star_cost;

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init ()
    {
        // Each value is parsed with 0 passed to IntParse as its second argument; before Init runs,
        // these statics hold the int default 0.
        pupil_min_level_limit = UtilTools.IntParse(GameConfigManager.GetConfigDataById("PupilMinLevel"), 0);
        pupil_max_level_limit = UtilTools.IntParse(GameConfigManager.GetConfigDataById("PupilMaxLevel"), 0);
        pupil_graduation_min_level_limit = UtilTools.IntParse(GameConfigManager.GetConfigDataById("GraduationMinLevel"), 0);
        teacher_level_limit = UtilTools.IntParse(GameConfigManager.GetConfigDataById("TeacherMinLevel"), 0);
        copper_cost = UtilTools.IntParse(GameConfigManager.GetConfigDataById("CopperTask"), 0);
        silver_cost = UtilTools.IntParse(GameConfigManager.GetConfigDataById("GoldTask"), 0);
    }

    /// <summary>
    /// 获取徒弟毕业等级
    /// </summary>
    /// <returns></returns>
    public static int GetPupil_graduation_min_level_limit ()
    {
        // Returns whatever Init loaded, or 0 if Init has not run yet.
        return pupil_graduation_min_level_limit;
    }

    /// <summary>
    /// 获取任务发布费用
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static int GetTaskReleaseCost ( MoneyData.CapitalType type )
    {
        // Only copper and silver have a cost; any other currency type falls through to 0.
        if ( type == MoneyData.CapitalType.CAPITAL_COPPER ) {
            return copper_cost;
        } else if ( type == MoneyData.CapitalType.CAPITAL_SILVER ) {
            return silver_cost;
        }
        return 0;
    }

    #region 获取师徒关系

    /// <summary>
    /// 获取师徒关系
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static TeacherPupilEm GetTeacherPupilRela ( CGameObject obj )
    {
        // A missing object or data object counts as having no relation, not as an error.
        if ( obj == null || obj.mDataObject == null ) {
            return TeacherPupilEm.NULL;
        }

        // Starts at 0, so if QueryPropInt does not write MasterAprtc the object is classified as
        // having no master or apprentice.
        int apprtc = 0;
        obj.mDataObject.QueryPropInt("MasterAprtc", ref apprtc);

        return GetTeacherPupilRela(obj.mLevel, apprtc);
    }

    /// <summary>
    /// 获取师徒关系
    /// </summary>
    /// <param name="lv"></param>
    /// <param name="rela"></param>
    /// <returns></returns>
    public static TeacherPupilEm GetTeacherPupilRela ( int lv, int rela )
    {
        // Relation 0 means unbound, and the level picks a band. For example, with min 10, max 40
        // and teacher 50: level 5 gives NULL, 30 gives MAY_PUPIL, 45 gives NO_PUPIL_AND_TEACHER
        // and 60 gives MAY_TEACHER. The bounds are tested in this order, so the bands assume min ≤
        // max < teacher.
        if ( rela == 0 ) {
            if ( lv < pupil_min_level_limit ) {
                return TeacherPupilEm.NULL;
            } else if ( lv <= pupil_max_level_limit ) {
                return TeacherPupilEm.MAY_PUPIL;
            } else if ( lv < teacher_level_limit ) {
                return TeacherPupilEm.NO_PUPIL_AND_TEACHER;
            } else {
                return TeacherPupilEm.MAY_TEACHER;
            }
        } else if ( 1 == rela ) {
            // Relation 1 is a bound apprentice. With a graduation level of 45, level 44 gives
            // PUPIL and level 45 gives MAY_GRADUATION.
            if ( lv < pupil_graduation_min_level_limit ) {
                return TeacherPupilEm.PUPIL;
            } else {
                return TeacherPupilEm.MAY_GRADUATION;
            }
        } else if ( 2 == rela ) {
            // Relation 2 is a bound master, whatever the level.
            return TeacherPupilEm.TEACHER;
        }

        // Any other relation code gives NULL.
        return TeacherPupilEm.NULL;
    }

    #endregion



    #region 通信逻辑处理部分

    /// <summary>
    /// 清除注册的回调函数
    /// </summary>
    public static void Clear ()
    {
        // Empties the subscriber lists of all ten events without replacing the event objects, so
        // later AppendCalls still work.
        if ( OnTeacherAndPupilListCallBack != null ) {
            OnTeacherAndPupilListCallBack.ClearCalls();
        }

        if ( OnTeacherAndPupilApplyListOrPromptCallBack != null ) {
            OnTeacherAndPupilApplyListOrPromptCallBack.ClearCalls();
        }

        if ( OnTeacherPupilInfoCallBack != null ) {
            OnTeacherPupilInfoCallBack.ClearCalls();
        }

        if ( OnSearchTeacherAndPupilCallBack != null ) {
            OnSearchTeacherAndPupilCallBack.ClearCalls();
        }

        if ( OnTeacherAndPupilReciveCallBack != null ) {
            OnTeacherAndPupilReciveCallBack.ClearCalls();
        }

        if ( OnReleaseTaskCallBack != null ) {
            OnReleaseTaskCallBack.ClearCalls();
        }

        if ( OnRemoveTeacherPupilRelaCallBack != null ) {
            OnRemoveTeacherPupilRelaCallBack.ClearCalls();
        }

        if ( OnSynchTaskListOrPrompyCallBack != null ) {
            OnSynchTaskListOrPrompyCallBack.ClearCalls();
        }

        if ( OnTeacherAgreeTaskCallBack != null ) {
            OnTeacherAgreeTaskCallBack.ClearCalls();
        }

        if ( OnTeacherGiveUpTaskSucessCallBack != null ) {
            OnTeacherGiveUpTaskSucessCallBack.ClearCalls();
        }
    }

    /// <summary>
    /// 服务器消息响应
    /// </summary>
    /// <param name="args"></param>
    public static void OnReceive ( VarList args )
    {
        // Elements 0 and 1 of the message come before the sub-header, which sits at index 2. Each
        // handler receives index 3 as the start of its payload.
        int startIndex = 2;
        SCMasterAprtcMsg head = (SCMasterAprtcMsg)args.GetInt(startIndex++);

        switch ( head ) {
            case SCMasterAprtcMsg.SC_MASTERAPRTC_RECOMMAND:         // 师徒信息
                if ( OnTeacherAndPupilListCallBack != null ) {
                    // Every handler gets object[] { VarList, int }, and the subscribers in
                    // TeacherContainer reject any other length.
                    OnTeacherAndPupilListCallBack.ExecuteCalls(new object[] { args, startIndex });
                }
            break;
            case SCMasterAprtcMsg.SC_MASTERAPRTC_APPLY:             // 验证好友或是同步状态信息
                if ( OnTeacherAndPupilApplyListOrPromptCallBack != null ) {
                    OnTeacherAndPupilApplyListOrPromptCallBack.ExecuteCalls(new object[] { args, startIndex });
                }

                // Reads the first payload value at the same index the subscribers started from;
                // the boxed index given to them is a copy, so this local is unaffected.
                int state = args.GetInt(startIndex);
                // On state 0 the quick function is switched off with 0, and the role's own class
                // picks which one: the pupil list for a current or possible apprentice, the
                // teacher list otherwise.
                if ( state == 0 ) {
                    TeacherPupilEm em = GetTeacherPupilRela(ObjectManager.mRole);
                    if ( em == TeacherPupilEm.PUPIL || em == TeacherPupilEm.MAY_PUPIL ) {
                        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.PUPILLIST, 0);
                    } else {
                        FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEACHERLIST, 0);
                    }
                }
            break;
            case SCMasterAprtcMsg.SC_MASTERAPRTC_INFO:              // 师徒信息列表
                if ( OnTeacherPupilInfoCallBack != null ) {
                    OnTeacherPupilInfoCallBack.ExecuteCalls(new object[] { args, startIndex });
                }
            break;
            case SCMasterAprtcMsg.SC_MASTERAPRTC_FIND:              // 查找师傅或徒弟
                if ( OnSearchTeacherAndPupilCallBack != null ) {
                    OnSearchTeacherAndPupilCallBack.ExecuteCalls(new object[] { args, startIndex });
                }
            break;
            case SCMasterAprtcMsg.SC_MASTERAPRTC_CONFIRM_REFUSE:    // 发送师徒请求
                if ( OnTeacherAndPupilReciveCallBack != null ) {
                    OnTeacherAndPupilReciveCallBack.ExecuteCalls(new object[] { args, startIndex });
                }
                break;
            case SCMasterAprtcMsg.SC_MASTERAPRTC_RELEASE_TASK_REFUSE:  // 发布任务
                if ( OnReleaseTaskCallBack != null ) {
                    OnReleaseTaskCallBack.ExecuteCalls(new object[] { args, startIndex });
                }
                break;
            case SCMasterAprtcMsg.SC_MASTERAPRTC_DELETE_REFUSE: // 移除关系
                if ( OnRemoveTeacherPupilRelaCallBack != null ) {
                    OnRemoveTeacherPupilRelaCallBack.ExecuteCalls(new object[] { args, startIndex });
                }
                break;
            case SCMasterAprtcMsg.SC_MASTERAPRTC_APPLYTASK_SHOW:        // 师傅任务列表
                if ( OnSynchTaskListOrPrompyCallBack != null ) {
                    OnSynchTaskListOrPrompyCallBack.ExecuteCalls(new object[] { args, startIndex });
                }

                // Task state 0 sets the task quick function to 0 and state 2 sets it to -1. Any
                // other value leaves it as it was.
                int task = args.GetInt(startIndex);
                if ( task == 0 ) {
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEACHER_PUPIL_TASK, 0);
                } else if ( task == 2 ) {
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.TEACHER_PUPIL_TASK, -1);
                }
            break;
            case SCMasterAprtcMsg.SC_MASTERAPRTC_GET_APPLYTASK_REFUSE:  // 师傅接受徒弟引导任务
                if ( OnTeacherAgreeTaskCallBack != null ) {
                    OnTeacherAgreeTaskCallBack.ExecuteCalls(new object[] { args, startIndex });
                }
            break;
            case SCMasterAprtcMsg.SC_MASTERAPRTC_GIVEUP_TASK_REPLY:     // 放弃任务
                if ( OnTeacherGiveUpTaskSucessCallBack != null ) {
                    OnTeacherGiveUpTaskSucessCallBack.ExecuteCalls(new object[] { args, startIndex });
                }
            break;
        }
    }

    #endregion

    #region 请求

    /// <summary>
    /// 请求添加师徒
    /// </summary>
    /// <param name="uid">服务器ID</param>
    /// <returns></returns>
    public static bool QueryAddTeacherPupil ( string uid )
    {
        // An empty uid returns false without sending anything. Otherwise the result is whatever
        // SendCustom returns.
        if ( string.IsNullOrEmpty(uid) ) {
            return false;
        }

        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MASTER_APPRENTICE, new object[] { 
            (int)CSMasterAprtcMsg.CS_MASTERAPRTC_REQUEST_RELA, uid });
    }

    /// <summary>
    /// 操作师徒申请
    /// </summary>
    /// <param name="uid">服务器ID</param>
    /// <returns></returns>
    public static bool AgreeTeacherPupilApply ( string uid, bool agree )
    {
        if ( string.IsNullOrEmpty(uid) ) {
            return false;
        }

        // The decision is sent inverted: agree is sent as 0 and refuse as 1.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MASTER_APPRENTICE, new object[] { 
            (int)CSMasterAprtcMsg.CS_MASTERAPRTC_AGREE_REFUSE, uid, agree ? 0 : 1 });
    }

    /// <summary>
    /// 请求师徒列表
    /// </summary>
    /// <returns></returns>
    public static bool QueryTeacherPupilList ()
    {
        // Takes no arguments, so this sends only the sub-command code.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MASTER_APPRENTICE, new object[] { 
            (int)CSMasterAprtcMsg.CS_MASTERAPRTC_TEACHER_INFO });
    }

    /// <summary>
    /// 请求移除师徒关系
    /// </summary>
    /// <param name="uid"></param>
    /// <returns></returns>
    public static bool QueryRemoveRela ( string uid )
    {
        if ( string.IsNullOrEmpty(uid) ) {
            return false;
        }

        // The reply comes back as SC_MASTERAPRTC_DELETE_REFUSE and reaches
        // OnRemoveTeacherPupilRelaCallBack.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MASTER_APPRENTICE, new object[] { 
            (int)CSMasterAprtcMsg.CS_MASTERAPRTC_DELETE_REQUEST, uid });
    }

    /// <summary>
    /// 请求师徒信息
    /// </summary>
    /// <returns></returns>
    public static bool QueryTeacherPupilInfo ()
    {
        // The reply comes back as SC_MASTERAPRTC_INFO; TeacherContainer parses it as a list of
        // pupil records.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MASTER_APPRENTICE, new object[] { 
            (int) CSMasterAprtcMsg.CS_MASTERAPRTC_INFO });
    }

    /// <summary>
    /// 根据昵称发现师徒
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool FindTeacherPupilByName ( string name )
    {
        if ( string.IsNullOrEmpty(name) ) {
            return false;
        }

        // The nickname is converted with WideString.ToWideString before sending, matching the
        // GetWideStr used to read names from replies.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MASTER_APPRENTICE, new object[] { 
            (int) CSMasterAprtcMsg.CS_MASTERAPRTC_FIND, WideString.ToWideString(name) });
    }

    /// <summary>
    /// 获取师徒申请
    /// </summary>
    /// <returns></returns>
    public static bool QueryTeacherPupilApplyList ()
    {
        // Sends only the APPLYTASK_LIST sub-command code.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MASTER_APPRENTICE, new object[] { 
            (int) CSMasterAprtcMsg.CS_MASTERAPRTC_APPLYTASK_LIST });
    }

    /// <summary>
    /// 发布徒弟任务
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="copper"></param>
    /// <returns></returns>
    public static bool QueryReleaseTask ( string uid, bool copper )
    {
        if ( string.IsNullOrEmpty(uid) ) {
            return false;
        }

        // The currency flag is sent as 0 for copper and 1 otherwise, the same codes
        // GetTaskReleaseCost distinguishes.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MASTER_APPRENTICE, new object[] { 
            (int) CSMasterAprtcMsg.CS_MASTERAPRTC_RELEASE_TASK, uid, copper ? 0 : 1 });
    }

    /// <summary>
    /// 领取任务
    /// </summary>
    /// <param name="taskID"></param>
    /// <returns></returns>
    public static bool QueryApplyTask ( int taskID )
    {
        // No validation is done; the task id is sent as given.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MASTER_APPRENTICE, new object[] { 
            (int) CSMasterAprtcMsg.CS_MASTERAPRTC_APPLY_TASK, taskID });
    }


    /// <summary>
    /// 师傅同意徒弟任务
    /// </summary>
    /// <param name="uid"></param>
    /// <returns></returns>
    public static bool AgreeTaskApply ( string uid )
    {
        if ( string.IsNullOrEmpty(uid) ) {
            return false;
        }

        // The reply comes back as SC_MASTERAPRTC_GET_APPLYTASK_REFUSE and reaches
        // OnTeacherAgreeTaskCallBack.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MASTER_APPRENTICE, new object[] { 
         (int) CSMasterAprtcMsg.CS_MASTERAPRTC_AGREE_TASK, uid });
    }

    /// <summary>
    /// 请求师傅任务列表
    /// </summary>
    /// <returns></returns>
    public static bool QueryTaskApplyList ()
    {
        // Asks for the task state. The reply comes back as SC_MASTERAPRTC_APPLYTASK_SHOW, whose
        // first value also drives the task quick function.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MASTER_APPRENTICE, new object[] { 
            (int) CSMasterAprtcMsg.CS_MASTERAPRTC_REQUEST_TASK_STATE });
    }

    /// <summary>
    /// 请求放弃任务
    /// </summary>
    /// <returns></returns>
    public static bool QueryGiveUpTask ( int taskID )
    {
        // The reply comes back as SC_MASTERAPRTC_GIVEUP_TASK_REPLY and reaches
        // OnTeacherGiveUpTaskSucessCallBack.
        return GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MASTER_APPRENTICE, new object[] { 
            (int) CSMasterAprtcMsg.CS_MASTERAPRTC_GIVEUP_TASK, taskID });
    }

    #endregion

    #region 数据

    /// <summary>
    /// 个人人物简单数据
    /// </summary>
    public class PersonData : IComparer<PersonData>
    {
        /// <summary>
        /// Server-side id of the player, matched by string equality when replies name a player.
        /// </summary>
        public string uid;
        public string name;
        public int job;
        public int sex;
        public int lv;
        public int fight;
        public int nation;
        public string guildName;
        /// <summary>
        /// 0 means online; Compare treats any other value as offline.
        /// </summary>
        public long offline;
        /// <summary>
        /// Not read or written anywhere in this code.
        /// </summary>
        public float point;

        /// <summary>
        /// Online entries come before offline ones, and ties are ordered by ascending fight. For
        /// example, with A online at fight 900, B offline at 100 and C online at 500, sorting gives
        /// C, A, B.
        /// </summary>
        public int Compare ( PersonData data1, PersonData data2 )
        {
            // Both online: fight alone decides.
            if ( data1.offline == data2.offline && data1.offline == 0 ) {
                return data1.fight.CompareTo(data2.fight);
            }

            if ( data1.offline == 0 ) // 标识在线，将前一个放到前面
                return -1;
            if ( data2.offline == 0 ) // 标识在线，将后一个放到前面
                return 1;

            // Both offline: fight alone decides, the same as when both are online.
            return data1.fight.CompareTo(data2.fight);
        }
    }

    /// <summary>
    /// Pupil record parsed by TeacherContainer.OnPupilInfoCallBack, with two extra task flags.
    /// </summary>
    public class PupilData : PersonData
    {
        /// <summary>
        /// Set to 1 by TeacherContainer when the server confirms a task release for this pupil.
        /// </summary>
        public int release; // 是否释放了任务
        /// <summary>
        /// Read from the last field of each info record, and set to 1 when a give-up reply names
        /// this pupil.
        /// </summary>
        public int bSync;
    }

    #endregion
}
