/*
 * Routes the national banquet activity messages from the server to static state and to the
 * activity panels, and holds helpers that send some client replies. NationalBattle reads a
 * sub-message id from the argument list. It then either updates the static flags and shortcut
 * states, or makes sure a panel is shown before passing it the whole list. The OnCall* helpers
 * turn that call back into a typed method on the panel. Other code can read the game flags through
 * read-only properties and can subscribe to OnCallNationalActivity and OnDrinkingSuccess.
 */
using System;
using UnityEngine;
using SysUtils;

public class NationalActivityMessage
{
    public static string uid;
    public enum E_CS_NationalActivity
    {
        SUB_MSG_KING_IMPROVE_AWARD = 1,    //皇帝全民活动加强奖励
        SUB_MSG_PLAY_EATING_QUICKLY = 2,    //进行快速进餐的请求
        SUB_MSG_PICK_UP_FOOD = 3,   //拾取
        SUB_MSG_PLAY_EATING_EXACTLY = 5,    //进行细嚼慢咽的请求
        SUB_MSG_CHOOSE_FOOD = 6,    //细嚼慢咽的选择
        SUB_MSG_DRINK = 8,  //开始豪饮
        SUB_MSG_NEED_FOR_HELP = 9,  //寻求帮助
        SUB_MSG_SAVE_OTHERS = 10,   //帮助朋友
        SUB_MSG_QUERY_ACTIVITY = 12,    //查询活动
        SUB_MSG_SWITCH_SCENE = 14,  //离开交谈场地
        SUB_MSG_GET_TIPSY_LIST = 15,    //获取醉酒列表
    }
    
    public enum E_SC_NationalActivity
    {
        SUB_MSG_KING_IMPROVE_AWARD = 1,    //皇帝全民活动加强奖励
        SUB_MSG_PLAY_EATING_QUICKLY = 2,    //进行快速进餐的请求
        SUB_MSG_EATING_QUICKLY_FINISH = 4,  //完成快速进餐
        SUB_MSG_PLAY_EATING_EXACTLY = 5,    //进行细嚼慢咽的请求       
        SUB_MSG_EATING_EXACTLY_FINISH = 7,  //完成细嚼慢咽
        SUB_MSG_DRINK = 8,  //开始豪饮
        SUB_MSG_RECEIVE_ASK_FOR_HELP = 11,    //接受到求助
        SUB_MSG_QUERY_ACTIVITY = 12,    //查询活动
        SUB_MSG_START_ACTIVITY = 13,    //开始活动
        SUB_MSG_GET_TIPSY_LIST = 15,    //获取醉酒列表
    }
    /// <summary>
    /// Holds the activity state last reported by START_ACTIVITY or QUERY_ACTIVITY. It is passed to
    /// OnCallNationalActivity subscribers each time it is set.
    /// </summary>
    private static bool activityItem = false;
    public static UserDelegate OnCallNationalActivity = new UserDelegate();

    public static UserDelegate OnDrinkingSuccess = new UserDelegate();

    /// <summary>
    /// Set by the king reward message. It is cleared whenever the activity is reported as closed,
    /// so each new activity can show the king shortcut again.
    /// </summary>
    public static bool KingAdd = false;
    private static bool game2Prepare = false;
    private static bool game2Item = false;
    private static bool game3Item = false;
    private static bool game4Item = false;
    private static bool game3Prepare = false;
    private static bool isDrink = false;
    public static bool Gaming2
    {
        get { return game2Item; }
    }
    public static bool Gaming2P
    {
        get { return game2Prepare; }
    }
    public static bool Gaming3
    {
        get { return game3Item; }
    }
    public static bool Gaming3P
    {
        get { return game3Prepare; }
    }
    public static bool Gaming4
    {
        get { return game4Item; }
    }
    public static bool Drunk
    {
        get { return isDrink; }
    }

    /// <summary>
    /// Drops all subscribers of both delegates but leaves every static flag as it is.
    /// </summary>
    public static void Clear()
    {
        if (OnCallNationalActivity != null)
        {
            OnCallNationalActivity.ClearCalls();
        }
        if (OnDrinkingSuccess != null)
        {
            OnDrinkingSuccess.ClearCalls();
        }
    }
    /// <summary>
    /// 全民活动
    /// </summary>
    /// <param name="args"></param>
    public static void NationalBattle(VarList args)
    {
        if (args == null)
        {
            return;
        }
        // Indices 0 and 1 are not read here. The sub-message id is at index 2, and any extra
        // fields follow it.
        int i = 2;
        int code = args.GetInt(i++);
        switch ((E_SC_NationalActivity)code)
        {
            case E_SC_NationalActivity.SUB_MSG_GET_TIPSY_LIST:                  //取好友醉酒列表
                // Showing the panel first means the panel exists when CallViewFunc passes it the
                // whole argument list.
                if (!GUIManager.HasView<HelpFriendsPanel>())
                {
                    GUIManager.ShowView<HelpFriendsPanel>();
                }
                GUIManager.CallViewFunc<HelpFriendsPanel>(OnCallHelpFriendsPanel,args);
                break;           
            case E_SC_NationalActivity.SUB_MSG_KING_IMPROVE_AWARD:          //皇帝全名活动加强奖励
                KingAdd = true;
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.NATIONALACTIVITY, -1);
                break;
            case E_SC_NationalActivity.SUB_MSG_DRINK:  //开始豪饮
                isDrink = true;
                OnDrinkingSuccess.ExecuteCalls(isDrink);
                break;
            case E_SC_NationalActivity.SUB_MSG_PLAY_EATING_QUICKLY:                    //快速进餐
                if (!GUIManager.HasView<ReceiveFoodPanel>())
                {
                    GUIManager.ShowView<ReceiveFoodPanel>();
                }
                GUIManager.CallViewFunc<ReceiveFoodPanel>(OnCallReceiveFoodPanel, args);
                break;
            case E_SC_NationalActivity.SUB_MSG_EATING_QUICKLY_FINISH:                   //快速进餐结束
                if (!GUIManager.HasView<ReceiveFoodFinishPanel>())
                {
                    GUIManager.ShowView<ReceiveFoodFinishPanel>();
                }
                GUIManager.CallViewFunc<ReceiveFoodFinishPanel>(OnCallReceiveFoodFinishPanel, args);
                break;
            case E_SC_NationalActivity.SUB_MSG_PLAY_EATING_EXACTLY:                    //细嚼慢咽
                // Unlike the other panel cases, this one only forwards to a ChooseFoodPanel that
                // is already open and never opens one.
                if (GUIManager.HasView<ChooseFoodPanel>())
                {
                    GUIManager.CallViewFunc<ChooseFoodPanel>(OnCallChooseFoodPanel, args);
                }
              
                break;
            case E_SC_NationalActivity.SUB_MSG_EATING_EXACTLY_FINISH:                           //细嚼慢咽结束
                if (!GUIManager.HasView<ReceiveFoodFinishPanel>())
                {
                    GUIManager.ShowView<ReceiveFoodFinishPanel>();
                }
                GUIManager.CallViewFunc<ReceiveFoodFinishPanel>(OnCallReceiveFoodFinishPanel, args);
                break;
            case E_SC_NationalActivity.SUB_MSG_RECEIVE_ASK_FOR_HELP:                            //是否收到帮助请求  
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.HELPFRIENDS, 0);
                break;
            case E_SC_NationalActivity.SUB_MSG_START_ACTIVITY:
                // Any nonzero type marks the activity open. Zero marks it closed and also resets
                // KingAdd.
                int type = args.GetInt(i++);
                if (type != 0)
                {
                    activityItem = true;
                }
                else
                {
                    KingAdd = false;
                    activityItem = false;
                }
                OnCallNationalActivity.ExecuteCalls(activityItem);
                break;
            case E_SC_NationalActivity.SUB_MSG_QUERY_ACTIVITY:                      //询问活动开启
                int typeone = args.GetInt(i++);
                int gameType = args.GetInt(i++);
                // Reads typeone and gameType from indices 3 and 4. typeone sets the open state the
                // same way as START_ACTIVITY.
                if (typeone != 0)
                {
                    activityItem = true;
                }
                else
                {
                    KingAdd = false;
                    activityItem = false;
                }
                OnCallNationalActivity.ExecuteCalls(activityItem);
                var menu = false;
                if (ObjectManager.mRole != null)
                    menu = ObjectManager.mRole.mOfficial == NationData.ENationOfficialType.NATION_OFFICIAL_king;
                // The NATIONALACTIVITY shortcut gets 0 only when gameType is 1, the role is king
                // and no king reward has arrived yet. In every other case it gets -1. With no
                // role, menu stays false.
                if (gameType == 1 && menu && !(KingAdd))
                {
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.NATIONALACTIVITY, 0);
                }
                else
                {
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.NATIONALACTIVITY, -1);
                }
                // Each flag is recalculated on every query, so at most one is true. gameType 2
                // sets game2Item, 200 sets game2Prepare, 3 sets game3Item, 300 sets game3Prepare
                // and 4 sets game4Item, while any other value clears all five.
                if (gameType == 2)
                {
                    game2Item = true;
                }
                else
                {
                    game2Item = false;
                }
                if (gameType == 200)
                {
                    game2Prepare = true;
                }
                else
                {
                    game2Prepare = false;
                }

                if (gameType == 3)
                {
                    game3Item = true;
                }
                else
                {
                    game3Item = false;
                }
                if (gameType == 300)
                {
                    game3Prepare = true;
                }
                else
                {
                    game3Prepare = false;
                }
                if (gameType == 4)
                {
                    game4Item = true;
                }
                else
                {
                    game4Item = false;
                }
                // gameType 0 also passes -1 to the HELPFRIENDS shortcut. game4Item is already
                // false by this point.
                if (gameType == 0)
                {
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.HELPFRIENDS, -1);
                    game4Item = false;
                }           
                break;
        }
    }

    public static void OnCallHelpFriendsPanel(IView view, params object[] arge)
    {
        // Each OnCall helper expects exactly one argument, the VarList. It returns quietly if the
        // count differs or if the view is not the expected panel type.
        if (arge == null || arge.Length != 1)
            return;
        VarList args = arge[0] as VarList;
        HelpFriendsPanel friendspanel = view as HelpFriendsPanel;
        if (friendspanel != null)
        {
            friendspanel.HelpFriends(args);
        }
    }

    public static void OnCallReceiveFoodFinishPanel(IView view, params object[] arge)
    {
        if (arge == null || arge.Length != 1)
            return;
        VarList args = arge[0] as VarList;
        ReceiveFoodFinishPanel receivepanel = view as ReceiveFoodFinishPanel;
        if (receivepanel != null)
        {
            receivepanel.ReceiveFoodFinish(args);
        }
    }

    public static void OnCallReceiveFoodPanel(IView view, params object[] arge)
    {
        if (arge == null || arge.Length != 1)
            return;
       VarList args = arge[0] as VarList;
        ReceiveFoodPanel receivepanel = view as ReceiveFoodPanel;
        if (receivepanel != null)
        {
            receivepanel.ReceiveFood(args);
        }
    }

    public static void OnCallChooseFoodPanel(IView view, params object[] arge)
    {
        if (arge == null || arge.Length != 1)
            return;
        VarList args = arge[0] as VarList;
        ChooseFoodPanel choosepanel = view as ChooseFoodPanel;
        if (choosepanel != null)
        {
            choosepanel.ChooseFood(args);
        }
    }

    public static void ActivityNotStayMain()
    {
        string stStily = string.Empty;
        stStily = TextManager.GetUIString("UI232003");
        var ptData = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        ptData.layer = 3;
        ptData.title = TextManager.GetUIString("UI50022");
        ptData.content = stStily;
        ptData.style = PromptType.Style.CANCEL;
        ptData.callback_ok = ConfirmQuit;
        
        // An open prompt is destroyed first so that the new prompt data is the one shown.
        if (GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.DestroyView<SystemPrompt>();
        }
        GUIManager.ShowView<SystemPrompt>(ptData);

    }
    /// <summary>
    /// OK on that prompt sends sub-message 14, the request to leave the talk area.
    /// </summary>
    private static void ConfirmQuit(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, 14);
    }

    public static void OnCallSystemText(IView view, params object[] args)
    {
        // Takes a prompt object from the pool and fills it. The text is added only when the view
        // passed in is a SystemText.
        var data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        data.top = false;
        data.content = TextManager.GetUIString("UI232015");
        data.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        SystemText view1 = view as SystemText;
        if (view1 != null) view1.AddText(data);
    }
    /// <summary>
    /// 城市大殿
    /// </summary>
    public static void StayMain()
    {

        var Role = ObjectManager.mRole;
        if (Role == null)
            return;
        var mPostion = Role.Position;
        string pos = GameConfigManager.GetConfigDataById("CenterLocation"); 
        string[] posArr = pos.Split(',');
        // The config must split into exactly six comma-separated fields. Fields 4 and 5 are read
        // as the x and z target; a failed parse gives 0.
        if (posArr == null || posArr.Length != 6)
        {
            return;
        }

        float xPostion = UtilTools.IntParse(posArr[4], 0) - mPostion.x;
        float yPostion = UtilTools.IntParse(posArr[5], 0) - mPostion.z;

        Vector3 vecPos;

        // The squared horizontal distance is compared with 100, so the role moves only when it is
        // more than 10 units away. For example, a target of (30,40) with the role at (24,32) gives
        // 36+64=100, which is not greater than 100, so the role stays.
        if (Mathf.Pow((xPostion), 2) + (Mathf.Pow(yPostion, 2)) > 100)
        {

            if (UtilTools.GetWorship(GameSceneManager.sceneID.ToString(), GameConfigManager.GetConfigDataById("CenterLocation"), out vecPos))
            {
                HangUpManager.CloseHangup();
                // Hang-up is closed before auto-pathing toward the point that GetWorship gives for
                // the current scene.
                ObjectManager.mRole.mRoleControl.AutoFindCrossSencePath(GameSceneManager.sceneID.ToString(), vecPos, 5f);
            }
        }
    }

    public static void HelpDrinkNotStayMain()
    {
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        // The callback gets no extra arguments; OnCallSystemText ignores them and uses only the
        // view.
        GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
    }
}
