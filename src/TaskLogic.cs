/*
 * Turns a quest id into a client action. StartTask looks up the TaskVo, takes a comma-separated
 * target string from its localized simple description, and switches on CriteriaType to a handler.
 * Some handlers only open a UI panel. The walking handlers parse a scene id and x,y,z from the
 * string into the shared tempPos field, call HangUpManager.CloseHangup and then
 * FindRoadTool.FindPath. Most of them pass a callback that tells the server about the task through
 * CheckNoticeServer. StartTaskBeforeCheckScene asks the server to switch scenes instead: it sends
 * at once when the target is the current scene, and otherwise only after the player confirms a
 * prompt.
 */
using UnityEngine;
using System;

/// <summary>
/// 任务逻辑
/// </summary>
public class TaskLogic
{

    /// <summary>
    /// Passed as the distance argument to every FindRoadTool.FindPath call in this class.
    /// </summary>
    public const float FINDDISTANCE = 5.0f;

    /// <summary>
    /// Scratch target that each walking handler overwrites before calling FindPath. Vector3 is a
    /// struct and is not passed by ref, so FindPath receives a copy, and a later handler
    /// overwriting this field does not move an earlier path's target.
    /// </summary>
    private Vector3 tempPos = Vector3.zero;

    /// <summary>
    /// Resolves the task's target scene and requests TASK_SWITCH_SCENE from the server. It sends
    /// immediately when that scene is the current one; otherwise it shows a confirm box whose
    /// callback, ReqSwitchScene, receives taskId as its ok parameter. An unknown task does nothing.
    /// </summary>
    public void StartTaskBeforeCheckScene(int taskId)
    {
        TaskVo taskVo =TaskManager.GetTaskById(taskId);
        if (taskVo != null)
        {
            int targetSceneId = 0;
            // A task with no scene resolves to 0, which is then compared with
            // GameSceneManager.sceneID like any other id.
            if (string.IsNullOrEmpty(taskVo.scene))
            {
                targetSceneId = 0;
            }
            else
            {
                // The scene field is evaluated as an expression, and the cast truncates the result
                // to an int.
                targetSceneId = (int)Expression.Express(taskVo.scene);
            }

            if(targetSceneId == GameSceneManager.sceneID)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, TASK_CLIENT_SECOND.TASK_SWITCH_SCENE, taskId);
            }
            else
            {
                // The value -1 from this lookup is treated below as "no nation", so such scenes
                // get only the region name.
                int currentNationId = MapConfigManager.QueryNationIdBySceneId(targetSceneId);
                SceneIDComparisionData comparisionData = MapConfigManager.GetSceneIDComparisionData(targetSceneId);

                string nationName = string.Empty;
                // When no comparison data exists, nationName stays empty and the prompt is still
                // shown, with an empty name.
                if (comparisionData != null)
                {
                    // Scenes that have a nation and are not mid scenes get a label of the form
                    // "Nation •Region". It is coloured green when the player's role belongs to
                    // that nation, and red otherwise, including when there is no role.
                    if (currentNationId != -1 && !MapConfigManager.IsMidScene(targetSceneId))
                    {
                        nationName = UtilTools.StringBuilder(NationData.GetNationName(currentNationId),
                           " •", TextManager.GetString(comparisionData.regionMapName));

                        if (ObjectManager.mRole != null && ObjectManager.mRole.Nation == currentNationId)
                        {
                            nationName = LabelTool.GreenString(nationName);
                        }
                        else
                        {
                            nationName = LabelTool.RedString(nationName);
                        }
                    }
                    else
                    {
                        nationName = TextManager.GetString(comparisionData.regionMapName);
                    }
                }

                // taskId becomes the prompt's okParam, and ReqSwitchScene unboxes it if the player
                // confirms.
                SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"),
                    TextManager.GetString("sys_task_nation_prompt", nationName),
                    PromptType.Style.CANCEL, ReqSwitchScene, taskId);// 可自动寻路
            }
        }
    }
    /// <summary>
    /// 任务开始
    /// </summary>
    public void StartTask(int taskId)
    {
        TaskVo taskVo = TaskManager.GetTaskById(taskId);
        if (taskVo != null)
        {
            // GetUrlValue extracts the target string from the task's localized SimpleDesc. The
            // walking handlers below expect "sceneExpr,x,y,z", and some of them need a fifth
            // field.
            var url = UtilTools.GetUrlValue(TaskManager.GetString(taskVo.SimpleDesc));
            // Dispatches through the instance registered with Instance.Get rather than through
            // this object, so that instance's tempPos is the one written.
            Instance.Get<TaskLogic>().StartTask( url , taskId);
        }
    }

    /// <summary>
    /// Lets a caller supply its own target string instead of the one from the description. An
    /// unknown task id returns silently.
    /// </summary>
    public void StartTask(string url, int taskId)
    {
        TaskVo taskVo = TaskManager.GetTaskById(taskId);
        if (taskVo == null)
        {
            return;
        }

        // KILLPLAYER, ITEM_COLLECT, EXTRACTION and every value without a case (for example
        // CONTINUE_SKILL, ATTACK_FLAG and BATTLE_KILL_ENEMY) take no action here. The transform
        // check below still runs for them.
        switch ((TaskType.SubType)taskVo.CriteriaType)
        {
            case TaskType.SubType.CRITERIA_TYPE_KILLNPC: OnToFindMonster(url, taskVo); break;// 打怪 

            case TaskType.SubType.CRITERIA_TYPE_KILLPLAYER: break; // 杀死玩家
                
            // Only walks to the position in the url and reports to the server on arrival; nothing
            // here creates an NPC.
            case TaskType.SubType.CRITERIA_TYPE_TALKWITHNPC: OnTalkNotCreateNpc(url, taskVo); break; // 进入场景
                
            case TaskType.SubType.CRITERIA_TYPE_EQUIP: OnPutOnEquipTask(url, taskVo); break;// 装备

            case TaskType.SubType.CRITERIA_TYPE_ENHANCE: OnStrengthenTask(url, taskVo); break; // 强化
                
            // Both item criteria types share one handler, which requires a five-field url.
            case TaskType.SubType.CRITERIA_TYPE_USEITEM: 
            case TaskType.SubType.CRITERIA_TYPE_USEITEMS: OnUsePropsTask(url, taskVo); break; // 使用道具
                
            case TaskType.SubType.CRITERIA_TYPE_ITEM_COLLECT: break;// 获得物品
                
            case TaskType.SubType.CRITERIA_TYPE_FINDPATH: OnFindRoadTask(url, taskVo); break; // 寻路
                
            case TaskType.SubType.CRITERIA_TYPE_ESCORT: OnEscortTask(url, taskVo); break; // 护送

            case TaskType.SubType.CRITERIA_TYPE_GATHER: OnGatherTask(url, taskVo); break; // 采集物品

            case TaskType.SubType.CRITERIA_TYPE_EXTRACTION: break; // 萃取

            case TaskType.SubType.CRITERIA_TYPE_BESIEGE: OnBesiegeTask(url, taskVo); break; // 围剿

            case TaskType.SubType.CRITERIA_TYPE_ENTERACTIVE: OnEnterTask(url, taskVo); break; // 进入活动

            case TaskType.SubType.CRITERIA_TYPE_SINGLEROAD: OnFindSingleRoadTask(url, taskVo); break; // 单一寻路

            case TaskType.SubType.CRITERIA_TYPE_PASSSECRET: OnEnterSecretTask(url, taskVo); break; // 通关秘境

            case TaskType.SubType.CRITERIA_TYPE_STONE_INSET: OnStoneTask(url, taskVo); break; // 宝石镶嵌
                
            case TaskType.SubType.CRITERIA_TYPE_SOUL: OnSoulTask(url, taskVo); break;// 魔魂激活  

            case TaskType.SubType.CRITERIA_TYPE_ACTIVE_SOULEQUIP : OnSoulEquipTask(url, taskVo); break; // 魔魂装备激活

            case TaskType.SubType.CRITERIA_TYPE_EQUIP_SMELT: OnEquipSmeltTask(url, taskVo); break;// 装备熔炼

            case TaskType.SubType.CRITERIA_TYPE_MYSTERYSHOP_REFRESH: OnEquipRefreshShopTask(url, taskVo); break; // 神秘商店刷新

            case TaskType.SubType.CRITERIA_TYPE_MYSTERYSHOP_BUY: OnEquipShopTask(url, taskVo); break;  // 神秘商店购买

            case TaskType.SubType.CRITERIA_TYPE_SKILL_LEVELUP: OnSkllLevelUpTask(url, taskVo); break; // 技能升级

            case TaskType.SubType.CRITERIA_TYPE_ANSWER: OnAnswerTask(url, taskVo); break;// 答题

        }

        // Runs whatever the criteria branch did, so a task with a TransformResource also sends the
        // transform request right after its handler starts any walk.
        if (!string.IsNullOrEmpty( taskVo.TransformResource ) )
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, TASK_CLIENT_SECOND.CLIENT_QUEST_SUB_TRANSFORM_REQ, taskVo.ID);
        }
    }

    /// <summary>
    /// Confirm callback of the scene-switch prompt. Null data or a null okParam sends nothing, and
    /// so does a negative task id.
    /// </summary>
    void ReqSwitchScene(PromptType data)
    {
        if (data != null && data.okParam != null)
        {
            int TaskId = 0;
            // The unboxing cast relies on okParam holding a boxed int, which
            // StartTaskBeforeCheckScene supplies.
            TaskId = (int)data.okParam;
            if (TaskId < 0)
            {
                return;
            }
            else
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, TASK_CLIENT_SECOND.TASK_SWITCH_SCENE, TaskId);
            }
        }
    }

    /// <summary>
    /// Called from the FindPath callbacks. It reports TASK_SCENE with the task id, and a null task
    /// sends nothing.
    /// </summary>
    void CheckNoticeServer(TaskVo taskvo)
    {
        if (taskvo != null)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, TASK_CLIENT_SECOND.TASK_SCENE, taskvo.ID);
        }
    }

    /// <summary>
    /// 技能升级
    /// </summary>
    /// <param name="taskVo"></param>
    void OnSkllLevelUpTask(string url , TaskVo taskVo)
    {
        // The panel handlers ignore url and taskVo. They open their panel only when it is not
        // already shown, so an open panel is left as it is.
        if (GUIManager.HasView<SkillPanel>() == false)
        {
            GUIManager.ShowView<SkillPanel>();
        }
    }

    /// <summary>
    /// 神秘商店购买
    /// </summary>
    /// <param name="url"></param>
    /// <param name="taskVo"></param>
    void OnEquipShopTask(string url,TaskVo taskVo)
    {
        if (GUIManager.HasView<EquipmenetShopPanel>() == false)
        {
            GUIManager.ShowView<EquipmenetShopPanel>();
        }
    }

    /// <summary>
    /// 神秘商店刷新
    /// </summary>
    /// <param name="url"></param>
    /// <param name="taskVo"></param>
    void OnEquipRefreshShopTask(string url,TaskVo taskVo)
    {
        // Refreshing and buying in the shop both open the same EquipmenetShopPanel.
        if (GUIManager.HasView<EquipmenetShopPanel>() == false)
        {
            GUIManager.ShowView<EquipmenetShopPanel>();
        }
    }

    /// <summary>
    /// 装备熔炼
    /// </summary>
    /// <param name="url"></param>
    /// <param name="taskVo"></param>
    void OnEquipSmeltTask(string url,TaskVo taskVo)
    {
        if (GUIManager.HasView<EquipmenetMain>() == false)
        {
            GUIManager.ShowView<EquipmenetMain>();
        }
    }

    /// <summary>
    /// 魔魂装备
    /// </summary>
    /// <param name="url"></param>
    /// <param name="taskVo"></param>
    void OnSoulEquipTask( string url , TaskVo taskVo)
    {
        // StrengthenPanel opens on the tab that matches the criteria: SOUL for soul and soul-equip
        // tasks, GEMMOUNT for stones, STRENGTHEN for enhancing. If the panel is already open, it
        // keeps its current tab.
        if (GUIManager.HasView<StrengthenPanel>() == false)
        {
            StrengthenPanel.PanelOpenParam param = new StrengthenPanel.PanelOpenParam();
            param.tab = StrengthenPanel.TABNAME.SOUL;

            GUIManager.ShowView<StrengthenPanel>(param);
        }
    }

    void OnSoulTask( string url , TaskVo taskVo)
    {
        if (GUIManager.HasView<StrengthenPanel>() == false)
        {
            StrengthenPanel.PanelOpenParam param = new StrengthenPanel.PanelOpenParam();
            param.tab = StrengthenPanel.TABNAME.SOUL;

            GUIManager.ShowView<StrengthenPanel>(param);
        }
    }

    void OnStoneTask(string url,TaskVo taskVo)
    {
        if (GUIManager.HasView<StrengthenPanel>() == false)
        {
            StrengthenPanel.PanelOpenParam param = new StrengthenPanel.PanelOpenParam();
            param.tab = StrengthenPanel.TABNAME.GEMMOUNT;

            GUIManager.ShowView<StrengthenPanel>(param);
        }
    }

    void OnPutOnEquipTask(string url, TaskVo taskVo)
    {
        if (GUIManager.HasView<CharacterPanel>() == false)
        {
            GUIManager.ShowView<CharacterPanel>();
        }
    }

    void OnStrengthenTask(string url, TaskVo taskVo)
    {
        if (GUIManager.HasView<StrengthenPanel>() == false)
        {
            StrengthenPanel.PanelOpenParam param = new StrengthenPanel.PanelOpenParam();
            param.tab = StrengthenPanel.TABNAME.STRENGTHEN;

            GUIManager.ShowView<StrengthenPanel>(param);
        }
    }


    /// <summary>
    /// The first url field selects the action: 1 opens ActivePanel, 2 shows a link tip for the
    /// level in the second field, and any other value does nothing. For example, "2,15" calls
    /// OnShowLinkView("15").
    /// </summary>
    void OnEnterTask(string url, TaskVo taskVo)
    {
        // Splitting comes before the empty check. An empty url splits into one empty element, but
        // the check below then skips it.
        var urlValue = url.Split(',');

        if (!string.IsNullOrEmpty(url))
        {
            var id = UtilTools.IntParse(urlValue[0]);
            switch (id)
            {
                case 1:
                    if (GUIManager.HasView<ActivePanel>() == false)
                        GUIManager.ShowView<ActivePanel>();                    
                    break;
                case 2:
                    string level = urlValue[1];
                    OnShowLinkView(level);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Looks up a link of type 3 with level as its config id. If none exists, it shows the UI210110
    /// alert and stops; otherwise it shows LinkTipPanel at the pointer position.
    /// </summary>
    void OnShowLinkView(string level)
    {
        LinkVo linkVo = LinkDataManager.GetLinkByTypeAndConfigID(3, level);
        if (linkVo == null)
        {
            PetTool.Alert(TextManager.GetUIString("UI210110"));
            return;
        }

        Camera camer = GUIManager.GetCurrentCamera();
        // The mouse position is converted from screen to world space through the current GUI
        // camera, so the tip is placed in UI space at the pointer.
        LinkTipPanel.Show(linkVo, camer.ScreenToWorldPoint(Input.mousePosition) , string.Empty, true);
    }

    void OnEnterTeamSecretTask(string url, TaskVo taskvo)
    {

    }

    /// <summary>
    /// The url is read as a boolean, and only true enters the secret scene. The scene id here comes
    /// from IntParse on taskVo.scene, unlike StartTaskBeforeCheckScene, which evaluates it as an
    /// expression.
    /// </summary>
    void OnEnterSecretTask(string url, TaskVo taskVo)
    {
        bool val = UtilTools.BoolParse(url);
        if (val == true)
        {
            string id = taskVo.scene;
            OnShowSecretPanel(UtilTools.IntParse(id));
        }
    }

    /// <summary>
    /// Returns SecretManager.EnterSecretScene's result. The path handlers treat false as "not
    /// entered" and walk instead.
    /// </summary>
    bool OnShowSecretPanel(int sceneId)
    {
        return SecretManager.EnterSecretScene(sceneId);
    }

    /// <summary>
    /// Needs exactly four url fields. While TaskCustomLogic.escortPos is zero, it walks to the url
    /// position and notifies the server on arrival. Otherwise it walks to escortPos with no
    /// callback and without calling CloseHangup.
    /// </summary>
    void OnEscortTask(string url, TaskVo taskVo)
    {
        var urlValue = url.Split(',');
        if (urlValue.Length == 4)
        {
            // The scene expression is evaluated and formatted with "F0", which rounds to a
            // whole-number string; a result of 12.0 becomes "12".
            string id = Expression.Express(urlValue[0]).ToString("F0"); ;
            // A zero vector is what marks "no escort position set".
            if (TaskCustomLogic.escortPos == Vector3.zero)
            {
                tempPos.x = UtilTools.FloatParse(urlValue[1]);
                tempPos.y = UtilTools.FloatParse(urlValue[2]);
                tempPos.z = UtilTools.FloatParse(urlValue[3]);
                HangUpManager.CloseHangup();
                FindRoadTool.FindPath(id, tempPos, FINDDISTANCE, () => {
                    CheckNoticeServer(taskVo);
                });
            }
            else
            {
                FindRoadTool.FindPath(id, TaskCustomLogic.escortPos, FINDDISTANCE);
            }
        }
        else
        {
            LogSystem.LogWarning("TaskString config error format : ", taskVo.ID, "url : ", url);
        }
    }

    /// <summary>
    /// Same as the monster handler, except that hang-up is not switched back on after arrival.
    /// </summary>
    void OnBesiegeTask(string url, TaskVo taskVo)
    {
        var urlValue = url.Split(',');
        if (urlValue.Length == 4)
        {
            string id = Expression.Express(urlValue[0]).ToString("F0"); ;
            tempPos.x = UtilTools.FloatParse(urlValue[1]);
            tempPos.y = UtilTools.FloatParse(urlValue[2]);
            tempPos.z = UtilTools.FloatParse(urlValue[3]);
            HangUpManager.CloseHangup();
            FindRoadTool.FindPath(id, tempPos, FINDDISTANCE, () => {
                CheckNoticeServer(taskVo);
            });
        }
        else
        {
            LogSystem.LogWarning("TaskString config error format : ", taskVo.ID, "url : ", url);
        }
    }

    /// <summary>
    /// Before walking, it first tries to enter the url's scene id as a secret scene and walks only
    /// if that returns false. For example, "1001,10.5,0,-3" gives id "1001" and tempPos (10.5, 0,
    /// -3).
    /// </summary>
    void OnFindRoadTask(string url, TaskVo taskVo)
    {
        var urlValue = url.Split(',');
        if (urlValue.Length == 4)
        {
            string id = Expression.Express(urlValue[0]).ToString("F0");
            tempPos.x = UtilTools.FloatParse(urlValue[1]);
            tempPos.y = UtilTools.FloatParse(urlValue[2]);
            tempPos.z = UtilTools.FloatParse(urlValue[3]);
            if (!OnShowSecretPanel(UtilTools.IntParse(id)))
            {
                HangUpManager.CloseHangup();
                FindRoadTool.FindPath(id, tempPos, FINDDISTANCE, () => {
                    CheckNoticeServer(taskVo);
                });
            }
        }
        else
        {
            LogSystem.LogWarning("TaskString config error format : ", taskVo.ID, "url : ", url);
        }
    }

    /// <summary>
    /// Same steps as OnFindRoadTask, reached through the separate single-road criteria type.
    /// </summary>
    void OnFindSingleRoadTask(string url, TaskVo taskVo)
    {
        var urlValue = url.Split(',');
        if (urlValue.Length == 4)
        {
            string id = Expression.Express(urlValue[0]).ToString("F0");
            tempPos.x = UtilTools.FloatParse(urlValue[1]);
            tempPos.y = UtilTools.FloatParse(urlValue[2]);
            tempPos.z = UtilTools.FloatParse(urlValue[3]);
            if (!OnShowSecretPanel(UtilTools.IntParse(id)))
            {
                HangUpManager.CloseHangup();
                FindRoadTool.FindPath(id, tempPos, FINDDISTANCE, () => {
                    CheckNoticeServer(taskVo);
                });
            }
        }
        else
        {
            LogSystem.LogWarning("TaskString config error format : ", taskVo.ID, "url : ", url);
        }
    }


    /// <summary>
    /// Requires five url fields, but only the first four are read here.
    /// </summary>
    void OnUsePropsTask(string url, TaskVo taskVo)
    {
        var urlValue = url.Split(',');
        if (urlValue.Length == 5)
        {
            string id = Expression.Express(urlValue[0]).ToString("F0");
            tempPos.x = UtilTools.FloatParse(urlValue[1]);
            tempPos.y = UtilTools.FloatParse(urlValue[2]);
            tempPos.z = UtilTools.FloatParse(urlValue[3]);

            HangUpManager.CloseHangup();
            FindRoadTool.FindPath(id, tempPos, FINDDISTANCE, () => {
                CheckNoticeServer(taskVo);
            });
        }
        else
        {
            LogSystem.LogWarning("TaskString config error format : ", taskVo.ID, "url : ", url);
        }
    }

    /// <summary>
    /// Requires five url fields. On arrival it first runs the CheckPos registered for this task
    /// through its callFunction, if one exists, and then notifies the server.
    /// </summary>
    void OnGatherTask(string url, TaskVo taskVo)
    {
        var urlValue = url.Split(',');
        if (urlValue.Length == 5)
        {
            string id = Expression.Express(urlValue[0]).ToString("F0");
            tempPos.x = UtilTools.FloatParse(urlValue[1]);
            tempPos.y = UtilTools.FloatParse(urlValue[2]);
            tempPos.z = UtilTools.FloatParse(urlValue[3]);

            HangUpManager.CloseHangup();
            FindRoadTool.FindPath(id, tempPos, FINDDISTANCE, () => {
                if (taskVo != null)
                {
                    CheckPos cNode = CheckPosManager.GetCheckPos(taskVo.ID);
                    if (cNode != null)
                    {
                        cNode.callFunction(cNode);
                    }
                }
                CheckNoticeServer(taskVo);
            });
        }
        else
        {
            LogSystem.LogWarning("TaskString config error format : ", taskVo.ID, "url : ", url);
        }
    }

    /// <summary>
    /// An empty url returns without a warning. On arrival it notifies the server and then calls
    /// HangUpManager.SetHangUp, turning hang-up back on after the CloseHangup before the walk.
    /// </summary>
    void OnToFindMonster(string url, TaskVo taskVo)
    {
        if(string.IsNullOrEmpty(url))
        {
            return;
        }
        var urlValue = url.Split(',');

        if (urlValue.Length == 4)
        {
            string id = Expression.Express(urlValue[0]).ToString("F0");
            tempPos.x = UtilTools.FloatParse(urlValue[1]);
            tempPos.y = UtilTools.FloatParse(urlValue[2]);
            tempPos.z = UtilTools.FloatParse(urlValue[3]);
            HangUpManager.CloseHangup();
            FindRoadTool.FindPath(id, tempPos, FINDDISTANCE, () => 
            {
                CheckNoticeServer(taskVo);
                HangUpManager.SetHangUp();
            });
        }
        else
        {
            LogSystem.LogWarning("TaskString config error format : ", taskVo.ID, "url : ", url);
        }
    }

    /// <summary>
    /// Requires five url fields, with the fifth unused. It reports arrival to the server through
    /// CheckNoticeServer.
    /// </summary>
    void OnTalkNotCreateNpc(string url, TaskVo taskVo)
    {
        var urlValue = url.Split(',');

        if (urlValue.Length == 5)
        {
            string id = Expression.Express(urlValue[0]).ToString("F0");
            tempPos.x = UtilTools.FloatParse(urlValue[1]);
            tempPos.y = UtilTools.FloatParse(urlValue[2]);
            tempPos.z = UtilTools.FloatParse(urlValue[3]);
            HangUpManager.CloseHangup();
            FindRoadTool.FindPath(id, tempPos, FINDDISTANCE, () => { CheckNoticeServer(taskVo); });
        }
        else
        {
            LogSystem.LogWarning("TaskString config error format : ", taskVo.ID, "url : ", url);
        }
    }

    /// <summary>
    /// The fifth url field is the NPC id. On arrival, a task with a TalkId sets up the dialogue and
    /// shows TaskDialoguePanel if it is not already open. The server gets TASK_SCENE right after
    /// that, without waiting for the dialogue to end.
    /// </summary>
    void OnAnswerTask(string url, TaskVo taskVo)
    {
        var urlValue = url.Split(',');
        if (urlValue.Length == 5)
        {
            string id = Expression.Express(urlValue[0]).ToString("F0");
            tempPos.x = UtilTools.FloatParse(urlValue[1]);
            tempPos.y = UtilTools.FloatParse(urlValue[2]);
            tempPos.z = UtilTools.FloatParse(urlValue[3]);
            string npcId = urlValue[4];

            HangUpManager.CloseHangup();
            FindRoadTool.FindPath(id, tempPos, FINDDISTANCE, () =>
            {
                if (taskVo != null)
                {
                    if (string.IsNullOrEmpty(taskVo.TalkId) == false)
                    {
                        // The Dialogue instance is shared: setting talkId and callFunction
                        // overwrites earlier values even when the panel is already open and is not
                        // shown again.
                        Dialogue d = Dialogue.getInstance();
                        d.talkId = taskVo.TalkId;
                        d.callFunction = () => { OnTalkComplete(taskVo, npcId); };

                        if (GUIManager.HasView<TaskDialoguePanel>() == false)
                        {
                            GUIManager.ShowView<TaskDialoguePanel>(d);
                        }
                    }
                }

                CheckNoticeServer(taskVo);
            });
        }
        else
        {
            LogSystem.LogWarning("TaskString config error format : ", taskVo.ID, "url : ", url);
        }
    }

    /// <summary>
    /// Runs when the dialogue finishes. It sends TASK_COMPLETE with the task id and the NPC id
    /// string taken from the url.
    /// </summary>
    void OnTalkComplete(TaskVo taskVo, string npcId)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, TASK_CLIENT_SECOND.TASK_COMPLETE, taskVo.ID, npcId);
    }
}
