/*
 * Handles the client side of the lover feature. OnReciveServerInfo reads a sub-type from a server
 * value list and hands the list, with a shared read index, to one handler per sub-type; each
 * handler reads its own values in order. Static state records whether a wedding is running and
 * whether the local role is one of the couple. Wedding-stage messages update that state, toggle
 * the role's visibility and the red-pack icon, and fire loverStateChange. Wedding and upgrade
 * requests raise confirm prompts whose buttons send replies through GameCommand.SendCustom, and a
 * wedding CG message loads and plays one sequence at a time.
 */
using ZenvaLor.Interface;
using UnityEngine;

/// <summary>
/// 婚恋管理器
/// </summary>
public partial class LoverManager {

    /// <summary>
    /// These hold the running time and place from the last CG message for OnWeddingLoaded, which
    /// runs later when the asset arrives.
    /// </summary>
    private static long movieTime = 0;
    private static Vector3 moviePos = Vector3.zero;
    /// <summary>
    /// This is the sequence now playing. While it is set, new CG messages are ignored, and it is
    /// cleared when playback finishes or stops.
    /// </summary>
    private static WellFired.USSequencer movie = null;

    /// <summary>
    /// Fired after every handled wedding-stage change, once m_isWedding and the icon are updated.
    /// </summary>
    public static UserDelegate loverStateChange = new UserDelegate();

    private static bool m_isWedding  = false;

    /// <summary>
    /// True when the local role's name matches either name in the last stage message. It decides
    /// which panel the red-pack icon opens.
    /// </summary>
    private static bool isSelfMarried = false;

    public static bool isWedding
    {
        get { return m_isWedding  ;}
    }


    /// <summary>
    /// Resets both flags without firing loverStateChange and without touching the icon or the role.
    /// </summary>
    public static void Clear()
    {
        m_isWedding = false;
        isSelfMarried = false;
    }

    /// <summary>
    /// 婚礼状态（0：婚礼结束；1：婚礼准备中；2：游行中；3：仪式中）
    /// INT 婚礼状态
    /// STRING 婚礼举办者名称
    /// STRING 另一半名称
    /// </summary>
    private static void OnReciveSceneChangeLoverWedding(ref SysUtils.VarList args, ref int p)
    {
        // Stage value: 0 ends the wedding and 1 to 3 mark it as running. Any other value changes
        // only isSelfMarried.
        int p2 = args.GetInt(p++);
        string giverName = args.GetString(p++);
        string receriverName = args.GetString(p++);

        // With no role loaded, the flag keeps its value from the previous message.
        if (ObjectManager.mRole != null)
        {
            if (giverName == ObjectManager.mRole.Name || receriverName == ObjectManager.mRole.Name)
            {
                isSelfMarried = true;
            }
            else
            {
                isSelfMarried = false;
            }
        }

        // Receiver comes first, then giver. When someone outside the couple clicks the icon, this
        // array reaches LoverRedPack as its open argument.
        object[] varParams = {receriverName, giverName};

        if (p2 == 0)
        {
            m_isWedding = false;
            
            // 婚礼结束
            if (isSelfMarried)
            {
                // The couple's own role is shown again here, undoing the hiding done in stages 2
                // and 3.
                OnSetMainRoleVisible(true);                
            }
            OnSetUseItemIcon(false, isSelfMarried, varParams);
            loverStateChange.ExecuteCalls();
        }
        else if (p2 == 1)
        {
            m_isWedding = true;

            // 婚礼准备中
            OnSetUseItemIcon(true, isSelfMarried, varParams);
            loverStateChange.ExecuteCalls();

        }
        else if (p2 == 2)
        {
            m_isWedding = true;

            // 游行中
            if (isSelfMarried)
            {
                OnSetMainRoleVisible(false);
            }
            OnSetUseItemIcon(true, isSelfMarried, varParams);
            loverStateChange.ExecuteCalls();
        }
        else if (p2 == 3)
        {
            m_isWedding = true;

            // 仪式中
            if (isSelfMarried)
            {
                OnSetMainRoleVisible(false);
            }
            OnSetUseItemIcon(true, isSelfMarried, varParams);
            loverStateChange.ExecuteCalls();
        }
    }

    /// <summary>
    /// Turns both the role object and its model on or off. The name tag is shown again only when
    /// the role becomes visible.
    /// </summary>
    private static void OnSetMainRoleVisible(bool visible)
    {
        if (ObjectManager.mRole != null)
        {
            ObjectManager.mRole.SetActive(visible);
            ObjectManager.mRole.SetFbxActive(visible);
            if (visible)
            {
                ObjectManager.mRole.ShowObjName();
            }            
        }
    }

    private static void OnSetUseItemIcon(bool visible, bool isSelf, object[] args)
    {
        PlayerMainViewPanel selfViewPanel = GUIManager.GetViewRuning<PlayerMainViewPanel>("PlayerMainViewPanel");
        if (selfViewPanel != null)
        {
            if (visible)
            {
                // The path is IconItemPath followed by a fixed subfolder and the lover_redpack
                // name. Clicking the icon calls OnClickUseItemHandler with args.
                string icoResPath = ResourceDefine.IconItemPath + 399 + "/" + "lover_redpack";
                selfViewPanel.DisplayItemIcon(true, icoResPath, string.Empty, OnClickUseItemHandler, args, true, false, true);
            }
            else
            {
                selfViewPanel.DisplayItemIcon(false, string.Empty, string.Empty, null, null, true, false, true);
            }
        }
    }

    /// <summary>
    /// Couple members get RedPackPanel in send mode and anyone else gets LoverRedPack with the two
    /// names. Either view opens only if it is not already open.
    /// </summary>
    private static void OnClickUseItemHandler(object[] args)
    {
        if (isSelfMarried)
        {
            if (!GUIManager.HasView<RedPackPanel>())
            {
                RedPackPanel.OpenParm parm = new RedPackPanel.OpenParm();
                parm.type = RedPackPanel.TYPE.SENDPACK;
                GUIManager.ShowView<RedPackPanel>(parm);
            }
        }
        else
        {
            if (!GUIManager.HasView<LoverRedPack>())
            {
                GUIManager.ShowView<LoverRedPack>(args);
            }
        }
    }

    /// <summary>
    /// 服务器数据分发
    /// </summary>
    /// <param name="args"></param>
    public static void OnReciveServerInfo(SysUtils.VarList args)
    {
        // Index 2 holds the sub-type, so reading starts there. p then moves past each value a
        // handler reads, so handlers must read in the server's order.
        int p = 2;
        LoverDefine.LoverServerMsg subType = (LoverDefine.LoverServerMsg)args.GetInt(p++);//子分类
        
        // A sub-type with no case is ignored and nothing further is read.
        switch (subType)
        {
            case LoverDefine.LoverServerMsg.SC_LOVER_HOLD_WEDDING:  // 对男方举办婚礼
                {
                    OnReciveHoldWedding(ref args, ref p);

                    break;
                }
            case LoverDefine.LoverServerMsg.SC_LOVER_BREAK_LOVER_RESULT: // 告诉AI系统玩家分手
                {
                    OnReciveBreakLover(ref args, ref p);

                    break;
                }
            case LoverDefine.LoverServerMsg.SC_LOVER_UP_LOVER_LEVEL: // 提升亲密度到下一级
                {
                    OnReciveLoverUpgrade(ref args, ref p);

                    break;
                }
            case LoverDefine.LoverServerMsg.SC_LOVER_UP_LOVER_LEVEL_RESLUT: // 提升亲密度到下一结果
                {
                    OnReciveLoverUpgradeResult(ref args, ref p);

                    break;
                }
            case LoverDefine.LoverServerMsg.SC_LOVER_USE_LOVER_BUFF_RESULT: // 使用Buff结果
                {
                    OnReciveLoverUseBuffer(ref args, ref p);

                    break;
                }
            case LoverDefine.LoverServerMsg.SC_LOVER_TRANS_LOVER_RESULT: // 传送去对方身边
                {
                    OnReciveMoveLover(ref args, ref p);

                    break;
                }
            case LoverDefine.LoverServerMsg.SC_LOVER_PLAY_WEDDING_CG://婚礼CG动画包
                {
                    OnRecivePlayWeddingCG(ref args, ref p);
                    break;
                }
            case LoverDefine.LoverServerMsg.SC_LOVER_PLAYER_INFO://超链接请求
                {
                    OnRecivePlayerInfo(ref args, ref p);
                    break;
                }
            case LoverDefine.LoverServerMsg.SC_LOVER_WEDDING_STAGE:
                {
                    OnReciveSceneChangeLoverWedding(ref args, ref p);
                    break;
                }
        }
    }

    private static void OnRecivePlayerInfo(ref SysUtils.VarList args, ref int p)
    {
        // Fills an open LoversPanel with both models and the level value. If the panel is closed,
        // the values are read and dropped.
        string masterName = args.GetString(p++);
        string masterClassName = args.GetString(p++);
        string loverName = args.GetString(p++);
        string loverClassName = args.GetString(p++);
        int levelValue = args.GetInt(p++);

        if (GUIManager.HasView<LoversPanel>())
        {
            LoversPanel loverPanel = GUIManager.GetViewRuning<LoversPanel>("LoversPanel");
            if (loverPanel != null)
            {
                loverPanel.CreateModelSelf(masterName, masterClassName);
                loverPanel.CreateModelLover(loverName, loverClassName);
                loverPanel.SetUpGradeLevelValue(levelValue);
            }
        }
    }

    /// <summary>
    /// 婚礼CG动画: the sequence's name, its running time (hundredths of a second) and its place;
    /// the sequence prefab is loaded from the movie folder and played by OnWeddingLoaded.
    /// </summary>
    private static void OnRecivePlayWeddingCG(ref SysUtils.VarList args, ref int p)
    {
        string movieName = args.GetString(p++);
        movieTime = args.GetInt64(p++);
        // The three floats are x, y and z. C# evaluates arguments left to right, so p advances in
        // that order.
        moviePos = new Vector3(args.GetFloat(p++), args.GetFloat(p++), args.GetFloat(p++));
        // Time and place are stored even when the load is skipped, so they always hold the latest
        // message's values.
        if (movie != null || string.IsNullOrEmpty(movieName))
        {
            return;
        }
        ResourceManager.LoadAsset(ResourceDefine.MoviesPath + movieName, OnWeddingLoaded);
    }

    private static void OnWeddingLoaded(VarStore args)
    {
        if (args == null) return;

        GameObject objTemplate = args[0] as GameObject;
        if (objTemplate != null)
        {
            // The sequence hooks are set before the copy is made, so the sequence's actions go to
            // ActionControl.DoAction with isEditor off.
            SequenceManager.GetInstance().PlayActionFunc = Instance.Get<ActionControl>().DoAction;
            SequenceManager.GetInstance().isEditor = false;

            GameObject obj = CacheObjects.Instantiate(objTemplate) as GameObject;
            obj.transform.localPosition = moviePos;
            obj.transform.localScale = Vector3.one;

            movie = obj.GetComponent<WellFired.USSequencer>();
            if (movie != null)
            {
                // Example: a movieTime of 1250 gives 12.5 seconds. Finishing and stopping both
                // lead to the same cleanup.
                movie.RunningTime = movieTime / 100.0f;
                movie.PlaybackFinished = OnMoviePlayFinished;
                movie.PlaybackStopped = OnMoviePlayFinished;
                movie.Play();
            }
        }
    }

    /// <summary>
    /// Destroys the played copy and clears movie, which lets the next CG message load again.
    /// </summary>
    private static void OnMoviePlayFinished(WellFired.USSequencer sequencer)
    {
        if (movie != null)
        {
            GameObject.Destroy(movie.gameObject);

            movie = null;
        }
    }

    private static void OnReciveSendRedPackForWorld(ref SysUtils.VarList args, ref int p)
    {
    }

    private static void OnReciveSendRedPack(ref SysUtils.VarList args, ref int p)
    {
    }

    private static void OnReciveMoveLover(ref SysUtils.VarList args, ref int p) 
    {
    }

    private static void OnReciveLoverUseBuffer(ref SysUtils.VarList args, ref int p)
    {
        // A result of 1 is logged as true and any other value as false.
        int result = args.GetInt(p++);
        LogSystem.Log("OnReciveLoverUseBuffer : ", result == 1);
    }

    private static void OnReciveLoverUpgradeResult(ref SysUtils.VarList args, ref int p)
    {
        // The new level value is read only on success with the panel open. In every other case p
        // stops after the result.
        int result = args.GetInt(p++);
        if (result == 1 && GUIManager.HasView<LoversPanel>())
        {
            LoversPanel panel = GUIManager.GetViewRuning<LoversPanel>("LoversPanel");
            if (panel != null)
            {
                int value = args.GetInt(p++);
                panel.SetUpGradeLevelValue(value);
            }
        }
    }

    private static void OnReciveLoverUpgrade(ref SysUtils.VarList args, ref int p)
    {
        // Skips one value before reading the one shown in the prompt text.
        p++;
        int result = args.GetInt(p++);
        string titile = TextManager.GetString("UI00031");
        PromptType tipData = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        tipData.layer = 3;
        tipData.title = titile;
        tipData.content = TextManager.GetString("UI340087", result);
        tipData.style = PromptType.Style.CANCEL;
        // Both buttons send the same reply message, with Agree or Refuse as its value.
        tipData.callback_ok = OnClickAgreeUpgradeButton;
        tipData.callback_cancel = OnClickRefuseUpgradeButton;

        SystemPrompt.Show(tipData, string.Empty, string.Empty);    
    }

    private static void OnClickRefuseUpgradeButton(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LOVER,
            (int)LoverDefine.LoverClinetMsg.CS_LOVER_UP_LOVER_LEVEL_RESPOND,
            (int)LoverDefine.UpgradeType.Refuse);
    }

    private static void OnClickAgreeUpgradeButton(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LOVER,
            (int)LoverDefine.LoverClinetMsg.CS_LOVER_UP_LOVER_LEVEL_RESPOND,
            (int)LoverDefine.UpgradeType.Agree);
    }

    private static void OnReciveBreakLover(ref SysUtils.VarList args, ref int p)
    {
    }

    private static void OnReciveHoldWedding(ref SysUtils.VarList args, ref int p)
    {        
        // The proposer name is read as a wide string and is converted back with
        // WideString.ToWideString when the reply is sent.
        string proposerName = args.GetWideStr(p++);
        int types = args.GetInt(p++);

        string titile = TextManager.GetString("UI00031");
        PromptType tipData = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        tipData.layer = 3;
        tipData.title = titile;
        tipData.content = TextManager.GetString("UI340086", proposerName); ;
        tipData.style = PromptType.Style.CANCEL;
        tipData.callback_ok = OnClickAgreeButton;
        // The name goes in okParam and the wedding type in cancelParam. Both button handlers read
        // both, since either reply must echo them to the server.
        tipData.okParam = proposerName;
        tipData.cancelParam = types;
        tipData.callback_cancel = OnClickRefuseButton;
        SystemPrompt.Show(tipData, string.Empty, string.Empty);         
    }

    private static void OnClickRefuseButton(PromptType data)
    {
        string proposerName = data.okParam as string;
        // Unboxes the type stored by OnReciveHoldWedding, so it must be a boxed int.
        int types = (int)data.cancelParam;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LOVER,
            (int)LoverDefine.LoverClinetMsg.CS_LOVER_HOLD_WEDDING_RESPOND,
            (int)LoverDefine.AgreeOrRefuse.Refuse,
            WideString.ToWideString(proposerName),
            types);
    }

    private static void OnClickAgreeButton(PromptType data)
    {
        string proposerName = data.okParam as string;
        int types = (int)data.cancelParam;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LOVER,
            (int)LoverDefine.LoverClinetMsg.CS_LOVER_HOLD_WEDDING_RESPOND,
            (int)LoverDefine.AgreeOrRefuse.Agree,
            WideString.ToWideString(proposerName),
            types);
    }

    public static void OnNeverNpcShowPrompt()
    {
        // With no current player, nothing happens.
        IGameSceneObj player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (player != null)
        {
            string loverName = string.Empty;
            player.QueryPropStringW(LoverDefine.LOVER_NAME, ref loverName);
            // With no lover yet, a team record leads to a team check in a zero-delay timer, and no
            // team record shows UI340088. A player who has a lover opens LoversPanel instead.
            if (string.IsNullOrEmpty(loverName))
            {
                if (player.FindRecord("team_rec"))
                {
                    TeamMember member = new TeamMember(null, 4);
                    TimerManager.AddDelayTimer("LoverManager_TeamMember", 0f, OnTeamMemberDelay, member);
                }
                else
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("UI340088"));
                }
                
            }
            else
            {
                if (!GUIManager.HasView<LoversPanel>())
                {
                    GUIManager.ShowView<LoversPanel>();
                }
            }
        }
    }

    /// <summary>
    /// Decides by team size: one member or none shows UI340088, more than two shows UI340089, and
    /// exactly two need members of different sex.
    /// </summary>
    private static void OnTeamMemberDelay(params object[] args)
    {
        if (args != null && args.Length >= 1)
        {
            TeamMember member = args[0] as TeamMember;
            if (member != null)
            {
                if (member.List.Count <= 1)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("UI340088"));
                }
                else if (member.List.Count == 2)
                {
                    TeamItemData itemData1 = member.List[0] as TeamItemData;
                    TeamItemData itemData2 = member.List[1] as TeamItemData;
                    
                    // Members of the same sex get UI340088. Otherwise LoverPrompt opens with
                    // whichever member is not the local role.
                    if (itemData1.sex == itemData2.sex)
                    {
                        SystemText.ShowNoneSystemText(TextManager.GetString("UI340088"));
                    }
                    else
                    {
                        if (ObjectManager.mRole != null)
                        {
                            // Example: in a team of A and B where the role is named B, the prompt
                            // opens for A. If neither name matches, nothing is shown.
                            if (itemData1.name == ObjectManager.mRole.Name)
                            {
                                GUIManager.ShowView<LoverPrompt>(itemData2);
                            }
                            else if (itemData2.name == ObjectManager.mRole.Name)
                            {
                                GUIManager.ShowView<LoverPrompt>(itemData1);
                            }
                        }
                    }

                }
                else if (member.List.Count > 2)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("UI340089"));
                }
            }            
        }
    }
}
