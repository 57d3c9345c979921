//剪猴子活动消息定义

using ZenvaLor.Interface;
using SysUtils;
using UnityEngine;

/// <summary>
/// Static hub for the fire-module activity: MonkeysBattle reads the reply sub-code and opens or
/// updates the matching view, and two static flags record whether the activity is available and
/// whether the game phase is on.
/// </summary>
public class GameMessage
{
    /// <summary>
    /// Set true when state_info carries nAreaId 1, 2 or 3 and reset only by end_game_info;
    /// OnCallFireworks listeners receive this value.
    /// </summary>
    private static bool hasItem = false;
    /// <summary>
    /// True only while the latest state_info carried nAreaId 3; read through Gaming.
    /// </summary>
    private static bool gameItem = false;
    public static bool Gaming
    {
        get { return gameItem; }
    }
    //活动状态
    public enum E_FireModule_MainState
    {
        FIRE_MODULE_main_init = -1,				//主状态-初始化
        FIRE_MODULE_main_idle = 0,				    //主状态-活动空闲（空闲状态可以设置活动开始时间）
        FIRE_MODULE_main_starting_pre,		         //主状态-活动倒计时
        FIRE_MODULE_main_starting,		          //主状态-活动进行中
        FIRE_MODULE_main_coerce_end,			  //主状态-活动强制结束
    };

    public enum E_FireModule_SubState
    {
        FIRE_MODULE_sub_init = -1,				 //子状态-初始化
        FIRE_MODULE_sub_idle = 0,				 //子状态-空闲
        FIRE_MODULE_sub_pre_starting,
        FIRE_MODULE_sub_starting_pre,			 //子状态-活动预开始（倒计时结束）
        FIRE_MODULE_sub_starting,				 //子状态-活动开始开始
        FIRE_MODULE_sub_coerce_end				//子状态-活动强制结束
    };

    /// <summary>
    /// Sent as the value after sub-code 1: ConfirmQuit sends 1 (scene) and
    /// FireworksPanel.ConfirmQuit1 sends 0 (devote).
    /// </summary>
    public enum E_FireModule_PassType
    {
        FIRE_MODULE_Pass_devote = 0,		//国家贡献点
        FIRE_MODULE_Pass_scene = 1,				//场景次数
    };


    //client 发送
    public enum E_CS_FireModuleMsg
    {
        CS_FIRE_MODULE_lookup_state_info = 0,			      //查询活动静态信息
        CS_FIRE_MODULE_pass = 1,			                    //使用放炮次数
        CS_FIRE_MODULE_lookup_local_nation_sumall = 2,         //查询当前国家总共有多少个国家福包
        CS_FIRE_MODULE_lookup_submit = 3,                  //查询提交弹药物品
        CS_FIRE_MODULE_start_game = 4,                     //请求开始游戏(计算开始请求者的状态是否允许游戏)
        CS_FIRE_MODULE_clicked_monkey = 5,                 //点击猴子

    }



    //server 发送
    public enum E_SC_FireModuleMsg
    {
        SC_FIRE_MODULE_state_info = 0,
        SC_FIRE_MODULE_local_nation_sumall_info,
        SC_FIRE_MODULE_submit_info,
        SC_FIRE_MODULE_start_game_info,
        SC_FIRE_MODULE_end_game_info,

    }

    /// <summary>
    /// Listeners get hasItem after each state_info and end_game_info; Clear removes them all.
    /// </summary>
    public static UserDelegate OnCallFireworks = new UserDelegate();
    static int fireworksLevel = 20;

    public static void Clear()
    {
        if (OnCallFireworks != null)
        {
            OnCallFireworks.ClearCalls();
        }
    }

    /// <summary>
    /// Index 2 of the list is the reply sub-code; the fields after it depend on the case, and each
    /// view handler gets the whole list.
    /// </summary>
    public static void MonkeysBattle(VarList args)
    {
        if (args == null)
        {
            return;
        }

        int iIndex = 2;
        int iChildInt = args.GetInt(iIndex++);
        int playerlevel = 0;
        if (ObjectManager.mRole != null)
        {
            playerlevel = ObjectManager.mRole.mLevel;
        }
        switch ((E_SC_FireModuleMsg)iChildInt)
        {
            case E_SC_FireModuleMsg.SC_FIRE_MODULE_state_info:
                {
                    // Index 3 is skipped, and index 4 holds nAreaId, the same slot OnOpenFireworks
                    // reads.
                    iIndex++;
                    int nAreaId = args.GetInt(iIndex++);

                    // Values 2 and 3 set the shortcut from the level. At 20 or above it is opened
                    // (0) and OnOpenFireworks is registered for custom message 460; below 20 it is
                    // closed (-1). Value 1 leaves the shortcut as it was. For example, 3 at level
                    // 25 opens it and sets both flags true.
                    if (nAreaId == 2 || nAreaId == 3)
                    {
                        if (playerlevel >= fireworksLevel)
                        {
                            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.FIRWWORKS, 0);
                            CustomSystem.RegistCustomCallback(460, OnOpenFireworks);
                        }
                        else
                        {
                            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.FIRWWORKS, -1);

                        }
                    }

                    // Other values leave hasItem unchanged rather than clearing it.
                    if ((nAreaId == 1) || (nAreaId == 3) || (nAreaId == 2))
                    {
                        hasItem = true;
                    }

                    if (nAreaId == 3)
                    {
                        gameItem = true;
                    }
                    else
                    {
                        gameItem = false;
                    }

                    if (OnCallFireworks != null)
                    {
                        OnCallFireworks.ExecuteCalls(hasItem);
                    }

                    break;
                }
            // End of game: the flag is cleared, listeners are told, the shortcut is closed and the
            // finish panel gets the full list.
            case E_SC_FireModuleMsg.SC_FIRE_MODULE_end_game_info:
                {
                    hasItem = false;
                    if (OnCallFireworks != null)
                    {
                        OnCallFireworks.ExecuteCalls(hasItem);
                    }
                    FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.FIRWWORKS, -1);
                    // Each case opens its view if needed and then runs the handler through
                    // CallViewFunc, passing args as the single extra argument the handlers check
                    // for.
                    if (!GUIManager.HasView<CutMonkeysFinishPanel>())
                    {
                        GUIManager.ShowView<CutMonkeysFinishPanel>();
                    }
                    GUIManager.CallViewFunc<CutMonkeysFinishPanel>(OnCallCutMonkeysFinishPanel, args);
                    break;
                }
            case E_SC_FireModuleMsg.SC_FIRE_MODULE_local_nation_sumall_info:
                {
                    if (!GUIManager.HasView<FireworksPanel>())
                    {
                        GUIManager.ShowView<FireworksPanel>();
                    }
                    // FireworksPanel.fireworks reads the nation total at index 3.
                    GUIManager.CallViewFunc<FireworksPanel>(OnCallFireworksPanel, args);
                    break;
                }
            case E_SC_FireModuleMsg.SC_FIRE_MODULE_start_game_info:
                {
                    if (!GUIManager.HasView<CutMonkeysPanel>())
                    {
                        GUIManager.ShowView<CutMonkeysPanel>();
                    }
                    GUIManager.CallViewFunc<CutMonkeysPanel>(OnCallCutMonkeysPanel, args);
                    break;
                }
            case E_SC_FireModuleMsg.SC_FIRE_MODULE_submit_info:
                {
                    if (!GUIManager.HasView<PaidFireworksPanel>())
                    {
                        GUIManager.ShowView<PaidFireworksPanel>();
                    }
                    // PaidFireworks reads the reward fields from index 3 onward.
                    GUIManager.CallViewFunc<PaidFireworksPanel>(OnCallPaidFireworksPanel, args);
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Each handler takes exactly one argument, casts it to VarList and does nothing if the view is
    /// of another type.
    /// </summary>
    public static void OnCallCutMonkeysFinishPanel(IView view, params object[] arge)
    {
        if (arge == null || arge.Length != 1)
        {
            return;
        }
        VarList vlist = (VarList)arge[0];
        CutMonkeysFinishPanel panel = view as CutMonkeysFinishPanel;
        if (panel != null)
        {
            panel.GameFinish(vlist);
        }

    }

    public static void OnCallFireworksPanel(IView view, params object[] arge)
    {
        if (arge == null || arge.Length != 1)
        {
            return;
        }
        VarList vlist = (VarList)arge[0];
        FireworksPanel panel = view as FireworksPanel;
        if (panel != null)
        {
            panel.fireworks(vlist);
        }

    }

    public static void OnCallCutMonkeysPanel(IView view, params object[] arge)
    {
        if (arge == null || arge.Length != 1)
        {
            return;
        }
        VarList vlist = (VarList)arge[0];
        CutMonkeysPanel panel = view as CutMonkeysPanel;
        if (panel != null)
        {
            panel.CutMonkeys(vlist);
        }

    }

    public static void OnCallPaidFireworksPanel(IView view, params object[] arge)
    {
        if (arge == null || arge.Length != 1)
        {
            return;
        }
        VarList vlist = (VarList)arge[0];
        PaidFireworksPanel panel = view as PaidFireworksPanel;
        if (panel != null)
        {
            panel.PaidFireworks(vlist);
        }

    }

    /// <summary>
    /// Works like FireworksPanel.NotStayMain but with text UI311011; it also closes FireworksPanel,
    /// and OK sends pass type 1 through ConfirmQuit.
    /// </summary>
    public static void GameNotStayMain()
    {
        string content = string.Empty;
        content = TextManager.GetUIString("UI311011");
        PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        pt.layer = 3;
        pt.title = TextManager.GetUIString("UI50022");
        pt.content = content;
        pt.style = PromptType.Style.CANCEL;
        pt.callback_ok = ConfirmQuit;
        if (GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.DestroyView<SystemPrompt>();
        }
        if (GUIManager.HasView<FireworksPanel>())
        {
            GUIManager.DestroyView<FireworksPanel>();
        }
        GUIManager.ShowView<SystemPrompt>(pt);

    }
    static private void ConfirmQuit(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FIRE_MODULE, 1, 1);
    }
    //开启焰火活动
    public static void OnOpenFireworks(SysUtils.VarList args)
    {
        int iIndex = 2;
        int iChildInt = args.GetInt(iIndex);

        E_SC_FireModuleMsg childType = (E_SC_FireModuleMsg)iChildInt;
        switch (childType)
        {
            case E_SC_FireModuleMsg.SC_FIRE_MODULE_state_info:
                {
                    iIndex = 4;
                    int nAreaId = args.GetInt(iIndex);
                    // Value 3 opens CutMonkeysPanel only in the nation's home scene (2 for nation
                    // 1, 52 for others) and otherwise prompts through GameNotStayMain; value 2
                    // shows the UI311029 text; other values do nothing.
                    if (nAreaId == 3)
                    {
                        if (ObjectManager.mRole.Nation == 1)
                        {
                            if (GameSceneManager.sceneID == 2)
                            {
                                if (!GUIManager.HasView<CutMonkeysPanel>())
                                {
                                    GUIManager.ShowView<CutMonkeysPanel>();
                                }
                            }
                            else
                            {
                                GameNotStayMain();
                            }
                        }
                        else
                        {
                            if (GameSceneManager.sceneID == 52)
                            {
                                if (!GUIManager.HasView<CutMonkeysPanel>())
                                {
                                    GUIManager.ShowView<CutMonkeysPanel>();
                                }
                            }
                            else
                            {
                                GameNotStayMain();
                            }
                        }
                    }
                    else if (nAreaId == 2)
                    {
                        if (!GUIManager.HasView<SystemText>())
                        {
                            GUIManager.ShowView<SystemText>();
                        }
                        GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                        return;
                    }

                    break;
                }

        }

    }
    /// <summary>
    /// Fills a pooled PromptType with the UI311029 text and queues it on the SystemText view passed
    /// in; the view is also opened if absent.
    /// </summary>
    public static void OnCallSystemText(IView view, params object[] args)
    {
        PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        pt.top = false;
        pt.content = TextManager.GetUIString("UI311029");
        pt.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        SystemText st = view as SystemText;
        if (null != st)
        {
            st.AddText(pt);
        }
    }
}
