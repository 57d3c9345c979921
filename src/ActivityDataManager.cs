/*
 * Caches activity counters and flags that the server pushes through a custom message, and turns
 * them into icon visibility checks and entry actions for activity entries. Init registers
 * OnReciveActivity for message 431 and Clear unregisters it and drops any pending callback.
 * GetActivityData stores an optional callback and sends a request, and a full reply overwrites the
 * static fields in a fixed order before that callback runs. CheckVisibleIcon reads those fields by
 * ActivityVo id. OnEnterHandler routes a click either to a sub panel or to EnterFuncHandler, which
 * opens the matching view or sends a request. All state is static and shared, so values persist
 * until the next full reply replaces them.
 */
using System;

public class ActivityDataManager {
    public enum CLIENT_ACTIVITY_MSG {
        CS_SUB_MSG_REQUEST_TIMES_INFO = 0,
        CS_SUB_MSG_PAY_REPEAT_QUEST   = 1,
    };

    public enum SERVER_ACTIVITY_MSG {
        SC_SUB_MSG_RESPOND_TIMES_INFO = 0,
        SC_SUB_MSG_PAY_REPEAT_QUEST_RESULT=1,
    };

    /// <summary>
    /// Icon 1 shows while the current count is below the total; for example, 2 of 3 shows it and 3
    /// of 3 hides it.
    /// </summary>
    public static int screenTotalSecret = 0;
    public static int screenCurrSecret = 0;

    /// <summary>
    /// Each current/total pair drives its own icon (11, 12 or 13), and icon 2 shows when any of the
    /// three pairs has room left.
    /// </summary>
    public static int awardCurSecret_CangBin = 0;
    public static int awardTotalSecret_CangBin = 0;
    public static int awardCurSecret_NaJin = 0;
    public static int awardTotalSecret_NaJin = 0;
    public static int awardCurSecret_NiBao = 0;
    public static int awardTotalSecret_NiBao = 0;

    /// <summary>
    /// Any positive value makes icon 14 visible.
    /// </summary>
    public static int outSideBossFlag = 0;

    public static int petCurrSecret = 0;
    public static int petTotalSecret = 0;

    /// <summary>
    /// dailyCurrFight above zero shows icon 4, and both counts are handed to ActivityPrompt when
    /// that entry is opened.
    /// </summary>
    public static int dailyCurrFight = 0;
    public static int dailyTotalFight = 0;

    public static int fireCurrTask = 0;
    public static int fireTotalTask = 0;
    public static int firePrice = 0;

    public static int escortCurrTask = 0;
    public static int escortTotalTask = 0;
    public static int escortPrice = 0;
    /// <summary>
    /// Set when the matching reply field equals 1, and passed as the fourth prompt argument for the
    /// escort entry.
    /// </summary>
    public static bool bTransporting = false;

    /// <summary>
    /// Compared against GameDefine.GetTotleSeconds(), with the window inclusive at both ends.
    /// </summary>
    public static long nationfightstartTime = 0;
    public static long nationfightendTime = 0;

    //增加新活动的按钮 
    public static bool athleticsShow = false;
    /// <summary>
    /// Each flag becomes true only when its reply field equals 1.
    /// </summary>
    public static bool kingdomShow = false;
	public static bool WorldBossOrNianShouShowRedPoint = false;
    public static bool teamActivity_35 = false;
    public static bool teamActivity_50 = false;
    public static bool teamActivity_65 = false;
    public static bool teamActivity_85 = false;
    public static bool guildFigherTag = false;
    /// <summary>
    /// Icon 20 needs guildFigherTag set and guildCurrentNum strictly below guildMaxNum.
    /// </summary>
    public static int guildCurrentNum = 0;
    public static int guildMaxNum = 0;
    /// <summary>
    /// Cast directly from a reply integer, so any value the sender writes is stored without a range
    /// check.
    /// </summary>
    public static WorldBossManager.ActivityType WorldBossOrNianShou;

    public static bool worldTowerFlag = false;

    /// <summary>
    /// One pending callback shared by all callers. Each GetActivityData call replaces it, it stays
    /// set after use, and Clear resets it.
    /// </summary>
    static Action callFunction;

    public static void Init () {
        CustomSystem.RegistCustomCallback(431, OnReciveActivity);
    }

    /// <summary>
    /// Undoes Init by unregistering the same handler for message 431.
    /// </summary>
    public static void Clear () {
        callFunction = null;
        CustomSystem.UnRegistCustomCallback(431, OnReciveActivity);
    }

    /// <summary>
    /// Maps an activity id to whether its entry should be shown, using only the cached fields or
    /// other managers' state. Ids without a case return false.
    /// </summary>
    public static bool CheckVisibleIcon (ActivityVo data) {
        switch (data.id) {
        case 1:
            return screenCurrSecret < screenTotalSecret;
        case 2:
            return awardCurSecret_CangBin < awardTotalSecret_CangBin ||
            awardCurSecret_NiBao < awardTotalSecret_NiBao ||
            awardCurSecret_NaJin < awardTotalSecret_NaJin;
        case 3:
            return petCurrSecret < petTotalSecret;
        case 4: {
            return dailyCurrFight > 0;
        }
        case 5:
            return escortCurrTask > 0;
        case 6:
            return fireCurrTask > 0;
        case 9:
            return kingdomShow;
	    // Ids 23 and 10 share the same world boss flag.
	    case 23:
			return WorldBossOrNianShouShowRedPoint;
		case 10:
			return WorldBossOrNianShouShowRedPoint;
        case 8:
            return athleticsShow;
        case 25:
            // Visible when any of athletics, daily fight or guild fight is active; for example,
            // athleticsShow false, dailyCurrFight 0 and guildFigherTag true gives true.
            if (!athleticsShow && dailyCurrFight == 0 && !guildFigherTag) {
                return false;
            } else {
                return true;
            }
        case 24:
            // Tests for a non-zero value rather than a positive one, unlike cases 5 and 6, which
            // need a count above zero.
            if (fireCurrTask == 0 && escortCurrTask == 0) {
                return false;
            } else {
                return true;
            }
        case 16:
            // Aggregates the 35, 50 and 65 team entries; the 85 entry is checked only by id 22.
            return teamActivity_35 || teamActivity_50 || teamActivity_65;
        case 17:
            return teamActivity_35;
        case 18:
            return teamActivity_50;
        case 19:
            return teamActivity_65;
        case 22:
            return teamActivity_85;
        case 21:
            return worldTowerFlag;
        case 12:
            return awardCurSecret_NaJin < awardTotalSecret_NaJin;
        case 13:
            return awardCurSecret_NiBao < awardTotalSecret_NiBao;
        case 11:
            return awardCurSecret_CangBin < awardTotalSecret_CangBin;
        case 14:
            return outSideBossFlag > 0;
        case 7:
            // True when start <= now <= end; with start 100 and end 200, now 150 is true and now
            // 201 is false.
            long starttime1 = GameDefine.GetTotleSeconds();
            return nationfightendTime >= starttime1 && !(nationfightstartTime > starttime1);
        case 0:
            long starttime = GameDefine.GetTotleSeconds();
            bool NationFightActivit = nationfightendTime >= starttime && !(nationfightstartTime > starttime);
            // The summary entry lights up if any of kingdom, world boss, the nation fight window
            // or treasure seeking is active.
            return kingdomShow || WorldBossOrNianShouShowRedPoint || NationFightActivit || TreasurySeekingCfg.CanTreasureSeeking();
        case 20:
            if (guildFigherTag) {
                // With guildCurrentNum 3 and guildMaxNum 5 this returns true; at 5 of 5 it returns
                // false.
                if (guildCurrentNum < guildMaxNum) {
                    return true;
                }
                else {
                    return false;
                }
            }
			return false;
        case 26:
            // The remaining ids ask other managers directly instead of reading cached fields from
            // this class.
            return CVCWarManager.IsCVCWarOpen();
        case 31:
            return HijackActivity.IsHijackActivityOpen();
        case 33:
            return OneOnOneFightPanelManager.IsActivityOpen();
        case 34:
            return CrossResourceWarManager.IsActivityOpen();
        case 30:
            return TreasurySeekingCfg.CanTreasureSeeking();
        default:
            return false;
        }
    }
    /// <summary>
    /// A null vo does nothing. A non-zero subItem opens ActivitySubPanel with that subItem, and id
    /// 2 additionally needs the BaoZangMiJing function unlocked or it shows text UI14005. A zero
    /// subItem falls through to EnterFuncHandler.
    /// </summary>
    public static void OnEnterHandler (ActivityVo vo) {
        if (vo != null) {
            if (vo.subItem != 0) {
                if (vo.id == 2) { //遗迹战场
                        if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.BaoZangMiJing)) {
                            // The HasView check keeps a second sub panel from opening over an
                            // existing one.
                            if (!GUIManager.HasView<ActivitySubPanel>()) {
                                GUIManager.ShowView<ActivitySubPanel>(vo.subItem);
                            }
                        } else {
                            SystemText.ShowNoneSystemText(TextManager.GetUIString("UI14005"));
                        }
                } else {
                    if (!GUIManager.HasView<ActivitySubPanel>()) {
                        GUIManager.ShowView<ActivitySubPanel>(vo.subItem);
                    }
                }
            } else {
                EnterFuncHandler(vo);
            }
        }
    }

    /// <summary>
    /// Dispatches on vo.id; ids without a branch do nothing. The branches for ids 1, 3, 8 and 11 to
    /// 13 add a back sign for "ActivityPanel" before showing their view.
    /// </summary>
    public static void EnterFuncHandler (ActivityVo vo) {
        if (vo.id == 3) {
            if (GUIManager.GetViewRuning<SecretPetEnterPanel>("SecretPetEnterPanel") == null) {
                GUIBackManager.AddSign("ActivityPanel", null);
                GUIManager.ShowView<SecretPetEnterPanel>();
            }
        } else if (vo.id == 4) {

            // Any existing ActivityPrompt is destroyed so the new one receives a fresh {vo,
            // current, total} array. SetHotBloodWarState is set before ShowView, and the stamp
            // request is sent afterwards.
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.RexueZhanChang)) {
                if (GUIManager.HasView<ActivityPrompt>()) {
                    GUIManager.DestroyView<ActivityPrompt>();
                }
                object[] objArr = new object[] { vo, dailyCurrFight, dailyTotalFight };
                ActivityPrompt.SetHotBloodWarState = true;
                GUIManager.ShowView<ActivityPrompt>(objArr);
                DailyFightManager.ReQuestDailyFightStamp();
            } else {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UI14004"));
            }

        } else if (vo.id == 1) {
            if (GUIManager.GetViewRuning<SecretMapPanel>("SecretMapPanel") == null) {
                GUIBackManager.AddSign("ActivityPanel", null);
                GUIManager.ShowView<SecretMapPanel>();
            }
        } else if (vo.id == 6) {
            if (GUIManager.HasView<ActivityPrompt>()) {
                GUIManager.DestroyView<ActivityPrompt>();
            }
            // Same destroy-then-show pattern as id 4, passing the fire counts without setting the
            // hot blood flag.
            object[] objArr = new object[] { vo, fireCurrTask, fireTotalTask };
            GUIManager.ShowView<ActivityPrompt>(objArr);
        } else if (vo.id == 5) {
            if (GUIManager.HasView<ActivityPrompt>()) {
                GUIManager.DestroyView<ActivityPrompt>();
            }
            // The escort prompt receives four arguments, the last being bTransporting.
            object[] objArr = new object[] { vo, escortCurrTask, escortTotalTask, bTransporting };
            GUIManager.ShowView<ActivityPrompt>(objArr);
        } else if (vo.id == 7) {
            if (!GUIManager.HasView<NWarSelectNationPanel>()) {
                GUIManager.ShowView<NWarSelectNationPanel>();
            }
        } else if (vo.id == 8) {
            if (!GUIManager.HasView<AthleticsPanel>()) {
                GUIBackManager.AddSign("ActivityPanel", null);
                GUIManager.ShowView<AthleticsPanel>();
            }
        } else if (vo.id == 14) {
            if (!GUIManager.HasView<OutSideBossPanel>()) {
                GUIManager.ShowView<OutSideBossPanel>();
            }
        } else if (vo.id == 9) {
            if (!GUIManager.HasView<SystemPrompt>()) {
                GUIManager.ShowView<SystemPrompt>();
            }
            // The prompt is shown if absent, then OnCallSystemPrompt fills its content through
            // CallViewFunc.
            GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt);
        }
		else if (vo.id == 10 || vo.id == 23) {
			  // Ids 10 and 23 both trigger the boss button event with true.
			  WorldBossManager.BossButtonEvent(true);
		}
        else if (vo.id == 11) {
            if (GUIManager.GetViewRuning<SecretAwardEnterPanel>("SecretAwardEnterPanel") == null) {
                // Ids 11, 12 and 13 differ only in the SecretType they pass to
                // SecretAwardEnterPanel.
                SecretParam param = new SecretParam();
                param.type = SecretManager.SecretType.AWARD_CANGBIN;
                GUIBackManager.AddSign("ActivityPanel", null);
                GUIManager.ShowView<SecretAwardEnterPanel>(param);
            }
        } else if (vo.id == 12) {
            if (GUIManager.GetViewRuning<SecretAwardEnterPanel>("SecretAwardEnterPanel") == null) {
                SecretParam param = new SecretParam();
                param.type = SecretManager.SecretType.AWARD_NAJIN;
                GUIBackManager.AddSign("ActivityPanel", null);
                GUIManager.ShowView<SecretAwardEnterPanel>(param);
            }
        } else if (vo.id == 13) {
            if (GUIManager.GetViewRuning<SecretAwardEnterPanel>("SecretAwardEnterPanel") == null) {
                SecretParam param = new SecretParam();
                param.type = SecretManager.SecretType.AWARD_NIBAO;
                GUIBackManager.AddSign("ActivityPanel", null);
                GUIManager.ShowView<SecretAwardEnterPanel>(param);
            }
        } else if (vo.id == 17) {
            if (!GUIManager.HasView<CreateTeamPanel>()) {
                // Ids 17, 18, 19 and 22 pick CreateTeamPanel.teamItem indexes 0 to 3, so that
                // array must hold at least four entries.
                GUIManager.ShowView<CreateTeamPanel>(new TeamOrSignal() { item = CreateTeamPanel.teamItem[0], itemU = string.Empty, type = ETeamOper.TeamOper });
            }
        } else if (vo.id == 18) {
            if (!GUIManager.HasView<CreateTeamPanel>()) {
                GUIManager.ShowView<CreateTeamPanel>(new TeamOrSignal() { item = CreateTeamPanel.teamItem[1], itemU = string.Empty, type = ETeamOper.TeamOper });
            }
        } else if (vo.id == 19) {
            if (!GUIManager.HasView<CreateTeamPanel>()) {
                GUIManager.ShowView<CreateTeamPanel>(new TeamOrSignal() { item = CreateTeamPanel.teamItem[2], itemU = string.Empty, type = ETeamOper.TeamOper });
            }
        } else if (vo.id == 22) {
            if (!GUIManager.HasView<CreateTeamPanel>()) {
                GUIManager.ShowView<CreateTeamPanel>(new TeamOrSignal() { item = CreateTeamPanel.teamItem[3], itemU = string.Empty, type = ETeamOper.TeamOper });
            }
        } else if (vo.id == 20) {
            if (!GUIManager.HasView<CrossServerFightMainPanel>()) {
                GUIManager.ShowView<CrossServerFightMainPanel>();
            }
        } else if (vo.id == 21) {
            if (!GUIManager.HasView<WorldTowerPanel>()) {
                GUIManager.ShowView<WorldTowerPanel>(0);
            }
        }else if(vo.id ==26){
          if (!GUIManager.HasView<CVCWarEnter>()) {
            GUIManager.ShowView<CVCWarEnter>();
          }
        }else if(vo.id == 31){
          HijackActivity.ReqJoinHijackActivity();
        }else if(vo.id == 33){
          if (!GUIManager.HasView<OneOnOneFightPanel>()) {
            GUIManager.ShowView<OneOnOneFightPanel>();
          }
        }else if(vo.id == 30){
          // Sends the dig treasure message with the single argument 4 instead of opening a view.
          GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DIG_TREASURE, new object[] { 4 });
        }else if(vo.id == 34){
            if (!GUIManager.HasView<CrossResourceWarFightPanel>()) {
            GUIManager.ShowView<CrossResourceWarFightPanel>();
          }
        }

    }


    /// <summary>
    /// Ignores views that are not a SystemPrompt. It takes a PromptType from the pool and fills it
    /// with layer 3, a title, a content string and the CANCEL style. Its OK callback asks to enter
    /// the guild activity.
    /// </summary>
    public static void OnCallSystemPrompt (IView view, params object[] args) {
        SystemPrompt p = view as SystemPrompt;
        if (p != null) {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.layer = 3;
            data.title = TextManager.GetUIString("UI30108");
            data.content = TextManager.GetString("guild_activity_enter_msg");
            data.style = PromptType.Style.CANCEL;
            data.callback_ok = (PromptType promptType) => {
                GuildDataManager.QueryEnterGuildActivity();
            };
            p.UpdateContent(data);
        }
    }


    public static void GetActivityData (Action call = null) {
        // The callback is stored before the request is sent so a reply can invoke it; passing null
        // removes any earlier callback.
        callFunction = call;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSTANCE_ZONES, new object[] { 0 });
    }

    /// <summary>
    /// Reads start at index 2, and the first value read is the state. State 0 is a full snapshot
    /// read strictly in sequence, so every read must match the sender's field order, and a new
    /// field must be inserted at its exact position. State 1 is a partial update.
    /// </summary>
    private static void OnReciveActivity (SysUtils.VarList args) {
        int index = 2;
        int state = args.GetInt(index++);

        if (state == 0) {
            screenCurrSecret = args.GetInt(index++);
            screenTotalSecret = args.GetInt(index++);

            awardCurSecret_CangBin = args.GetInt(index++);
            awardTotalSecret_CangBin = args.GetInt(index++);

            petCurrSecret = args.GetInt(index++);
            petTotalSecret = args.GetInt(index++);

            dailyCurrFight = args.GetInt(index++);
            dailyTotalFight = args.GetInt(index++);

            fireCurrTask = args.GetInt(index++);
            fireTotalTask = args.GetInt(index++);
            firePrice = args.GetInt(index++);

            escortCurrTask = args.GetInt(index++);
            escortTotalTask = args.GetInt(index++);
            escortPrice = args.GetInt(index++);
            bTransporting = args.GetInt(index++) == 1;

            // Read as ints and widened to long before being stored.
            nationfightstartTime = args.GetInt(index++);
            nationfightendTime = args.GetInt(index++);

            athleticsShow = args.GetInt(index++) == 1;

            kingdomShow = args.GetInt(index++) == 1;
			WorldBossOrNianShouShowRedPoint = args.GetInt(index++) == 1;
            awardCurSecret_NaJin = args.GetInt(index++);
            awardTotalSecret_NaJin = args.GetInt(index++);

            awardCurSecret_NiBao = args.GetInt(index++);
            awardTotalSecret_NiBao = args.GetInt(index++);

            outSideBossFlag = args.GetInt(index++);

            teamActivity_35 = args.GetInt(index++) == 1;
            teamActivity_50 = args.GetInt(index++) == 1;
            teamActivity_65 = args.GetInt(index++) == 1;
            teamActivity_85 = args.GetInt(index++) == 1;

            worldTowerFlag = args.GetInt(index++) == 1;

            guildFigherTag = args.GetInt(index++) == 1;

            guildCurrentNum = args.GetInt(index++);

            guildMaxNum = args.GetInt(index++);

			WorldBossOrNianShou = (WorldBossManager.ActivityType)args.GetInt(index++);

      // The last four fields go straight to other managers instead of being stored in this class.
      CVCWarManager.CVCWarState cvcStatus = (CVCWarManager.CVCWarState)args.GetInt(index++);
      CVCWarManager.SetCVCWarStatus(cvcStatus);

      int HijackState = 0;
      HijackState = args.GetInt(index++);
      HijackActivity.SetHijackActivtityState(HijackState);

      int OneOnOneState = 0;
      OneOnOneState = args.GetInt(index++);
      OneOnOneFightPanelManager.SetActivtityState(OneOnOneState);

      int CWROpenDay = args.GetInt(index++);
      CrossResourceWarManager.SetActivtityState(CWROpenDay);

            // Runs only after the whole snapshot is applied, so the callback sees updated values;
            // a state 1 reply never invokes it.
            if (callFunction != null) {
                callFunction();
            }


        } else if (state == 1) {
            // Only activityType 1 is handled. It carries an id and a value, where id 6 sets
            // fireTotalTask and id 9 sets escortTotalTask. Other ids and types change nothing.
            int activityType = args.GetInt(index++);
            if (activityType == 1) {
                int id = args.GetInt(index++);
                int value = args.GetInt(index++);
                switch (id) {
                case 6:
                    fireTotalTask = value;
                    break;
                case 9:
                    escortTotalTask = value;
                    break;
                }
            }
        }
    }

}
