/*
 * A Unity component that resolves client-side skill hits: it finds which targets a skill's hit
 * area covers, reports them to the server and plays their damage reactions. At Start it loads a
 * table of hit-range shapes into a dictionary keyed by range ID. ProcessSkill stores the current
 * skill, caster position, per-hit range entries and a list of hit intervals, then sets a running
 * flag. Update advances a millisecond clock while that flag is set, fires one hit each time an
 * interval elapses, and calls EndSkill after the last hit or when a channelled skill runs out. The
 * public CalculateDamage overloads resolve a single hit at once, without that timed state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SysUtils;
using TinyBinaryXml;



public class SkillProcessControl : MonoBehaviour {


    private long mUid;
    /// <summary>
    /// Range entries keyed by their table ID; filled by the asset-load callback in initData, and a
    /// duplicate ID keeps the first entry and logs a warning.
    /// </summary>
    private Dictionary<string, SkillRangeInfo> mSkillProcess = new Dictionary<string, SkillRangeInfo>();
    private SkillInfo mCurSkillInfo;
    /// <summary>
    /// Range entries for the running skill, in the same order as its range ID list; an ID that is
    /// not in the table leaves a null slot.
    /// </summary>
    private SkillRangeInfo[] mSkillRangeInfos;
    private bool mbStartSkillProcess = false;
    private Vector3 mCasterPos = Vector3.zero;
    /// <summary>
    /// Milliseconds since the previous hit, or since the start for the first one; it is reset to 0
    /// after every hit, so mListHitTimes holds gaps between hits rather than absolute times.
    /// </summary>
    private int miCurProcessTime = 0;
    /// <summary>
    /// Milliseconds since the process started; it is never reset between hits and is compared
    /// against the channel time to end channelled skills.
    /// </summary>
    private int miCastSkillTotalTime = 0;
    private int miCurHitTimeIndex = 0;
    /// <summary>
    /// Angle passed to SkillDetermination.FindObjectsByAngle when picking a target during nation
    /// war; 90 until initData reads it from config.
    /// </summary>
    private int miAngle = 90;
    private List<int> mListHitTimes = new List<int>();

    /// <summary>
    /// Last rectangle built by a rectangle hit test; DrawRect reads it.
    /// </summary>
    private Rectangle2D rect2D = new Rectangle2D();
    /// <summary>
    /// Four sphere markers that DrawRect creates the first time it gets past its size check, then
    /// moves on every later call.
    /// </summary>
    private GameObject[] vertices;

    private CGameObject mbcObj;
    public class SkillRangeInfo
    {
        public string strID;
        public string strHitRangeType;
        public HitRangeCylinder HitRangeCylinder;
        public HitRangeRectangular HitRangeRectangular;
        public int iHitRangePosCylinder;
    }

    /// <summary>
    /// mUid is sent as the uid for timed hits and for the range-based CalculateDamage overload.
    /// </summary>
    public long Uid
    {
        get
        {
            return mUid;
        }
        set
        {
            mUid = value;
        }
    }

	// Use this for initialization
	void Awake () 
    {
        // Awake runs before any Start, so the instance is registered with Instance before the
        // range table loads.
        Instance.Set<SkillProcessControl>(this);
	}

    void Start()
    {
        initData();
    }

    private void initData()
    {
		// The table is parsed inside the load callback, so range lookups made before this callback
		// runs find nothing; the angle config below does not wait for it.
		ResourceManager.LoadAsset(ResourceDefine.XMLPath + "char_skill_range", (store) => {
			var textAsset = store[0] as TextAsset;
			store.Collect();
	        if (textAsset != null)
	        {
	            TinyBinaryXml.TbXmlDocument xmlCSV = TbXml.Load(textAsset.bytes);
	            List<TbXmlNode> miscs = xmlCSV.docNode.GetNodes("Object/Property");
	            if (miscs != null)
	            {
	                for (int i = 0; i < miscs.Count; i++)
	                {
	                    SkillRangeInfo info = new SkillRangeInfo();
	                    info.strID = miscs[i].GetStringValue("ID");
	                    info.strHitRangeType = miscs[i].GetStringValue("HitRangeType");

	                    // Each shape field is a comma list that is parsed only when it has exactly
	                    // six parts; otherwise that shape keeps its default values.
	                    string[] temp = miscs[i].GetStringValue("HitRangeCylinder").Split(',');
	                    if (temp.Length == 6)
	                    {
	                        // Only the first four of the six parts are used: distance, max radius,
	                        // min radius and angle.
	                        info.HitRangeCylinder.fDistance = UtilTools.FloatParse(temp[0]);
	                        info.HitRangeCylinder.iMaxRadius = UtilTools.FloatParse(temp[1]);
	                        info.HitRangeCylinder.iMinRadius = UtilTools.FloatParse(temp[2]);
	                        info.HitRangeCylinder.iAngle = UtilTools.IntParse(temp[3]);
	                    }

	                    temp = miscs[i].GetStringValue("HitRangeRectangular").Split(',');
	                    if (temp.Length == 6)
	                    {
	                        // The second part is the height and the third is the width, so
	                        // "5,3,2,x,x,x" gives distance 5, height 3 and width 2.
	                        info.HitRangeRectangular.fDistance = UtilTools.FloatParse(temp[0]);
	                        info.HitRangeRectangular.iWidth = UtilTools.IntParse(temp[2]);
	                        info.HitRangeRectangular.iHeight = UtilTools.IntParse(temp[1]);
	                    }

	                    info.iHitRangePosCylinder = UtilTools.IntParse(miscs[i].GetStringValue("HitRangePosCylinder"));

	                    if (!mSkillProcess.ContainsKey(info.strID))
	                    {
	                        mSkillProcess.Add(info.strID, info);
	                    }                   
	                    else
	                    {
	                        LogSystem.LogWarning("error::Has been key", info.strID);
	                    }                
	                }
	            }
	        }
	        ResourceManager.UnloadAsset(store);
		}, null);

        // IntParse receives 90 as its fallback, so the angle keeps 90 when the config value is
        // missing or unusable.
        string strAngle = GameConfigManager.GetConfigDataById("NationSelectAngle");
        miAngle = UtilTools.IntParse(strAngle, 90);
    }

    public void ProcessSkill(SkillInfo skillInfo, Vector3 CasterPos, CGameObject bcObj, int idelay = 0) 
    {
        // Each early return here leaves the state of any running process untouched.
        if (skillInfo == null)
        {
            return;
        }

        if (!skillInfo.bIsClientHit)
        {
            return;
        } 

		// 水花职业被动技能挂在技能里，跳过处理
		if (skillInfo.ID == "10222") {
			return;
		}

        if (skillInfo.iHitTime < 0)
        {
            return;
        }

        // The range ID list decides which shapes are tested; a null list, an empty list or the
        // single ID "0" means the skill is not processed here.
        string[] sID = GetsRealHitRangelistId(skillInfo);
        if (sID == null)
        {
            return;
        }

        // Only one timed process runs at a time; a new cast is ignored while mbStartSkillProcess
        // is set, until EndSkill clears it.
        if (mbStartSkillProcess)
        {
            return;
        }
        
        //清除伤害无效的技能
        if (sID.Length == 0)
        {
            return;
        }

        // A list that is only "0" marks a skill without a damage range, so nothing is scheduled.
        if (sID.Length == 1 && sID[0] == "0")
        {
            return;
        }

        // These three fields are read by Update and CalculateDamage on every later hit, so they
        // must be set before the running flag.
        mCurSkillInfo = skillInfo;
        mbcObj = bcObj;
        mCasterPos = CasterPos;

        string[] sID2 = GetsRealHitRangelistId(mCurSkillInfo);
        if (sID2 != null)
        {
            // Slots stay null for IDs missing from the table; GetSkillTarget then returns null for
            // that hit, and an empty target list is still sent.
            mSkillRangeInfos = new SkillRangeInfo[sID2.Length];

            for (int i = 0; i < mSkillRangeInfos.Length; i++)
            {
                SkillRangeInfo sDataContent;

                if (mSkillProcess.TryGetValue(sID2[i], out sDataContent))
                {
                    mSkillRangeInfos[i] = sDataContent;
                }
            }
        }

        if (mSkillRangeInfos.Length == 0)
        {
            return;
        }

        // The interval list must be built before the counters are reset, because Update indexes it
        // as soon as the flag is set.
        PushHitTimeInQueue(mCurSkillInfo,idelay);

        if (mListHitTimes.Count == 0)
        {
            return;
        }

        // Resetting the counters together with setting the flag makes the first hit fire once
        // mListHitTimes[0] milliseconds have passed.
        miCurProcessTime = 0;
        miCastSkillTotalTime = 0;
        miCurHitTimeIndex = 0;
        mbStartSkillProcess = true;
    }

    /// <summary>
    /// Set only by the delayed wing-skill branch of PushHitTimeInQueue and cleared by EndSkill;
    /// Update then adds mListHitTimes[1] to the channel end time.
    /// </summary>
    bool isSpritSkill = false;
    private void PushHitTimeInQueue(SkillInfo skillInfo,int idelay)
    {
        // The list is cleared first, so a null skill leaves it empty and ProcessSkill then returns
        // without starting.
        mListHitTimes.Clear();
        if(skillInfo == null)
            return;

        // Normal branch: every interval gets idelay added. The other branch, used for that wing
        // skill when the role can move and idelay is positive, puts idelay first as its own
        // interval, followed by unshifted intervals.
        if (!SkillControl.Is_WingSkill_Luoxingci_Act(skillInfo.ID) || !ObjectManager.mRole.CanMove || idelay <= 0)
        {
            mListHitTimes.Add(skillInfo.iHitTime+idelay);

            // A channelled skill repeats its tick interval instead of using extra hit times. Extra
            // hit times are used only when the first one is positive.
            if (skillInfo.bIsLead)
            {
                // Integer division plus one gives the tick count, and iLeadSepTime must be
                // nonzero. With iHitTime 300, iLeadTime 2000, iLeadSepTime 500 and idelay 0:
                // 2000/500+1 = 5, so the list becomes [300,500,500,500,500,500].
                int i = skillInfo.iLeadTime / skillInfo.iLeadSepTime + 1;

                for (int j = 0; j < i; j++)
                {
                    mListHitTimes.Add(skillInfo.iLeadSepTime+idelay);
                }
            }
            else if (skillInfo.iExtraHitTimes != null && skillInfo.iExtraHitTimes.Length >0 && skillInfo.iExtraHitTimes[0] >0)
            {
                for (int j = 0; j < skillInfo.iExtraHitTimes.Length; j++)
                {
                    mListHitTimes.Add(skillInfo.iExtraHitTimes[j]+idelay);
                }
            }
        }
        else
        {
            // With idelay 200, iHitTime 300, iLeadTime 1000 and iLeadSepTime 500, the list becomes
            // [200,300,500,500,500].
            mListHitTimes.Add(idelay);
            isSpritSkill = true;

            //受击
            mListHitTimes.Add(skillInfo.iHitTime);

            if (skillInfo.bIsLead)
            {
                int i = skillInfo.iLeadTime / skillInfo.iLeadSepTime + 1;

                for (int j = 0; j < i; j++)
                {
                    mListHitTimes.Add(skillInfo.iLeadSepTime);
                }
            }
        }
    }

	// Update is called once per frame
	void Update () 
    {
      if (!mbStartSkillProcess)
      {
          return;
      }

      // The frame time is truncated to whole milliseconds; a 16.7 ms frame adds 16 to both clocks.
      miCurProcessTime += (int)(Time.deltaTime * 1000);
      miCastSkillTotalTime += (int)(Time.deltaTime * 1000);

      //取消引导
      if (mCurSkillInfo.bIsLead)
      {
          // A channelled skill ends once the total time passes iLeadTime, or in the wing-skill
          // case iLeadTime plus the second interval, even if intervals remain. With [300,500×5]
          // and iLeadTime 2000, the hit due at 2300 ms is never reached.
          if (!isSpritSkill)//没有受击事件相关的     
          {
              if (miCastSkillTotalTime > mCurSkillInfo.iLeadTime)
              {
                  EndSkill();
                  return;
              }
          }
          else if (1 < mListHitTimes.Count && miCastSkillTotalTime > mCurSkillInfo.iLeadTime + mListHitTimes[1])     //这里解决了只有突刺技能才有受击处理的问题 mListHitTimes[1]是特效持续时间
          {
              EndSkill();
              return;
          }
      }

      // At most one hit fires per frame, and the clock restarts at 0 instead of carrying the
      // overshoot. A 10 ms gap in a 33 ms frame still yields a single hit, and 23 ms is lost.
      if (miCurProcessTime >= mListHitTimes[miCurHitTimeIndex])
      {
          // Hits beyond the number of range entries reuse entry 0, via GetSkillRangeInfo.
          SkillRangeInfo soskillRangeInfo = GetSkillRangeInfo(miCurHitTimeIndex, mSkillRangeInfos);

          CalculateDamage(soskillRangeInfo, miCurHitTimeIndex, mbcObj, mCasterPos, mCurSkillInfo);
          miCurHitTimeIndex++;
          miCurProcessTime = 0;

          // The index only grows here, and EndSkill runs when it reaches the list size, so
          // mListHitTimes[miCurHitTimeIndex] is never read out of range.
          if (mListHitTimes.Count == miCurHitTimeIndex)
          {
              EndSkill();
          }
      }
	}

    public bool BreakSkillProcess(string skillID)
    {
        // EndSkill does not clear mCurSkillInfo, so after a process ends this still matches the
        // last skill's ID and returns true.
        if (mCurSkillInfo != null && mCurSkillInfo.ID.Equals(skillID))
        {
            EndSkill();
            return true;
        }
        return false;
    }

    public void EndSkill()
    {
        // mCurSkillInfo, mbcObj and mSkillRangeInfos are left as they were; only the timing state
        // and the running flag are reset.
        mbStartSkillProcess = false;
        miCurHitTimeIndex = 0;
        miCurProcessTime = 0;
        miCastSkillTotalTime = 0;
        mListHitTimes.Clear();
        isSpritSkill = false;
    }

    private void PlayObjActionDamage(List<CGameObject> listGo,SkillInfo skillInfo,int index)
    {
        CRoleObject mRole = ObjectManager.mRole;
        if (listGo == null || listGo.Count == 0)
        {
            return;
        }

        // Only the first target gets soundFlag true, so a hit on many targets plays the sound
        // once.
        for(int i = 0; i < listGo.Count;i++)
        {
            PlayObjActionDamage(listGo[i],mRole,skillInfo,i == 0,index);
        }        
    }

    private void PlayObjActionDamage(CGameObject bcObj, CRoleObject mRole, SkillInfo skillInfo, bool soundFlag,int index)
    {
        if (bcObj == null || mRole == null)
        {
            return;
        }

        //如果为npc,执行退击(是否物理免疫)
        if (skillInfo != null && skillInfo.RepelDist > 0 && bcObj is CNpcObject)
        {
            CNpcObject bcNpc = bcObj as CNpcObject;
            if (bcNpc != null && bcNpc.CanMove && bcNpc.mNpcInfo != null && bcNpc.mNpcInfo.iNpcType== 1)
            {
                Vector3 repelPos = MessageHandSkills.GetRepelDist(skillInfo.RepelDist, bcObj, mRole);
                if (bcObj.mDynamicUnit != null)
                {
                    // The unit turns to face the role, is placed at the repel point, and eases
                    // there over 0.5 seconds, with mDestPos and mBeReachDist set to the same
                    // point.
                    bcObj.mDynamicUnit.LookAt(mRole.Position);
                    bcObj.mDynamicUnit.OnLocation(repelPos, bcObj.orient);
                    bcObj.mDynamicUnit.EaseMove(repelPos, 0.5f, DynamicUnit.TimeType.byTime);
                    bcObj.mDestPos = repelPos;
                }
                bcNpc.mBeReachDist = repelPos;
            }
        }
        MessageHandSkills.PlayDamageEffect(bcObj, mRole.mstrIdent, skillInfo, soundFlag,index);
    }

    private void SetSelectionTarget(List<CGameObject> listGo)
    {
        if (listGo == null || listGo.Count == 0)
        {
            return;
        }

        //设置选中目标
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole == null)
        {
            return;
        }
				
        // The current selection is kept if the hit list contains it. Otherwise a new target is
        // picked: in nation war by angle and then nearest; otherwise the nearest player or battle
        // NPC, then the nearest boss or elite.
        if (!CheckObjInList(mRole.mstrSelectIdent, listGo))
        {
            CGameObject cObj = null;
            if (mRole.mbInNationWar)
            {
                cObj = FindSelectObj(listGo);
            }
            else
            {
                cObj = GetSelectAtkObject(listGo);
            }

            if (cObj != null)
            {                
                bool bSelect = GameCommand.Select(cObj.mstrIdent, (int)WndSelectWay.WND_SELECT_BY_NORMAL);                                        
                if (!bSelect)
                {
                    LogSystem.LogWarning("Choose Target Failed");
                }
            }
         }
         // Whether or not the selection changed, the role's current selection is pushed to
         // CustomSelection.
         if (!mRole.mstrSelectIdent.IsNull())
         {
            CustomSelection.SetSelection(mRole.mstrSelectIdent);
         }
    }

    private CGameObject GetSelectAtkObject(List<CGameObject> listGo)
    {
        CGameObject cObj = GetPlayerObject(listGo);
        if (cObj == null)
        {
            return GetNpcObject(listGo);
        }
        return cObj;
    }

    private CGameObject GetPlayerObject(List<CGameObject> listGo)
    {
        List<CGameObject> listObj = null;
        for (int i = 0; i < listGo.Count; i++)
        {
            // Battle NPCs count together with players here, so they win over bosses and elites in
            // GetSelectAtkObject.
            if (CPlayerObject.CObjAsCPlayer(listGo[i]) != null || CNpcObject.bBattleNpc(listGo[i]))
            {
                if (listObj == null)
                {
                    listObj = new List<CGameObject>();
                }
                listObj.Add(listGo[i]);
            }
        }
        if (listObj == null || listObj.Count == 0)
        {
            return null;
        }
        return SkillDetermination.GetTarByShortestDistance(listObj);
    }

    private CGameObject GetNpcObject(List<CGameObject> listGo)
    {
        List<CGameObject> listObj = null;
        for (int i = 0; i < listGo.Count; i++)
        {
            if (CNpcObject.bBossOrElite(listGo[i]))   //过滤非BOSS
            {
                if (listObj == null)
                {
                    listObj = new List<CGameObject>();
                }
                listObj.Add(listGo[i]);
            }
        }
        if (listObj == null || listObj.Count == 0)
        {
            return null;
        }
        return SkillDetermination.GetTarByShortestDistance(listObj);
    }

    private CGameObject FindSelectObj(List<CGameObject> listGo)
    {
        // Objects outside miAngle are dropped before the nearest one is chosen.
        List<CGameObject> listObj = SkillDetermination.FindObjectsByAngle(listGo,miAngle); //夹角判断
        return SkillDetermination.GetTarByShortestDistance(listObj);
    }

    private bool CheckObjInList(ObjectID mstrIdent, List<CGameObject> listGo)
    {
        for(int i = 0; i< listGo.Count;i++)
        {
            // Null entries are skipped, and identity is compared with ObjectID's == operator.
            if (listGo[i] != null && mstrIdent == listGo[i].mstrIdent)
            {
                return true;           
            }
        }
        return false;
    }

    /// <summary>
    /// Sends the skill ID, uid, 1-based hit number and a target count followed by target IDs. With
    /// multiple, the count is the number of non-null entries, so it matches the IDs sent.
    /// </summary>
    private void SendMsgToServer(string skillID, long uid, int hitNum, List<CGameObject> listGo,CGameObject cObj = null,bool multiple = true)
    {
        // Only the multiple path needs a list; the single path reads cObj and sends count 1, or 0
        // when cObj is null.
        if (multiple && listGo == null)
        {
            listGo = new List<CGameObject>();
        }

        VarList sVarList = VarList.GetVarList();
        // The selection is updated before packing, and it uses the full list including null
        // entries; SetSelectionTarget returns early on an empty list.
        SetSelectionTarget(listGo);

        if (multiple)
        {
            sVarList.AddInt(listGo.FindAll(go => go != null).Count);
            for (int i = 0; i < listGo.Count; i++)
            {
                if (listGo[i] != null)
                {
                    sVarList.AddObject(listGo[i].mstrIdent);
                }
            }
        }
        else
        {
            if (cObj != null)
            {
                sVarList.AddInt(1);
                sVarList.AddObject(cObj.mstrIdent);
            }
            else
            {
                sVarList.AddInt(0);
            }
       }

        // hitNum is zero-based here and sent as one-based, so the first timed hit goes out as 1.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_USE_SKILL_BY_CLIENT, new object[] { skillID, uid, hitNum + 1, sVarList });
        // The VarList is taken from a pool by GetVarList and returned by Collect once the message
        // is sent.
        sVarList.Collect();
    }

    private SkillRangeInfo GetSkillRangeInfo(int index , SkillRangeInfo[] rangeInfo)
    {
        // Returns null for a null or empty array; a slot that was left null is returned as null
        // too.
        if (rangeInfo == null || rangeInfo.Length == 0)
        {
            return null;
        }

        // With two entries, index 1 returns entry 1 and index 3 falls back to entry 0.
        if (index < rangeInfo.Length)
        {
            return rangeInfo[index];
        }
        else
        {
            return rangeInfo[0];
        }
    }

    private void CalculateDamage(SkillRangeInfo sRangeInfo, int index, CGameObject bcObj, Vector3 casterPos,SkillInfo skillInfo)
    {
        // Order: collect targets, report them, then play reactions. The report goes out even when
        // no targets are found, with count 0.
        List<CGameObject> listGo = GetSkillTarget(sRangeInfo, bcObj, casterPos,skillInfo);

        SendMsgToServer(skillInfo.ID, mUid, index, listGo);

        PlayObjActionDamage(listGo, skillInfo, index);
    }

    // 鼠标点选的对象
    public void CalculateDamage(CGameObject bcObj, SkillInfo skillInfo)
    {
        // A missing role does not block this path, but then no message is sent and
        // PlayObjActionDamage returns at once.
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole != null && !mRole.CanAttack)
        {
            return ;
        }

        if (skillInfo != null && mRole != null && bcObj != null)
        {
            // This path uses a uid from MessageHandSkills rather than mUid, and hit index 0, which
            // is sent as 1.
            long uid = MessageHandSkills.GetSkillUid(skillInfo.ID, mRole.mstrIdent);
            SendMsgToServer(skillInfo.ID, uid, 0, null, bcObj, false);
        }
        PlayObjActionDamage(bcObj, mRole, skillInfo, true,0);
    }

    /// <summary>
    /// One immediate hit using only the first range entry; it neither reads nor changes the timed
    /// process state, and it sends mUid.
    /// </summary>
    public void CalculateDamage(SkillInfo skillInfo, Vector3 CasterPos, CGameObject bcObj)
    {

        if (ObjectManager.mRole != null && !ObjectManager.mRole.CanAttack)
        {
            return;
        }

        if (skillInfo == null)
        {
            return;
        }

        // This check and the ones above return before anything is sent; a list of only "0" is
        // still processed here.
        string[] sID = GetsRealHitRangelistId(skillInfo);
        if (sID == null || sID.Length == 0)
        {
            return;
        }

        SkillRangeInfo[] skillRangeInfo = new SkillRangeInfo[sID.Length];

        SkillRangeInfo sDataContent;
        for (int i = 0; i < skillRangeInfo.Length; i++)
        {
            if (mSkillProcess.TryGetValue(sID[i], out sDataContent))
            {
                skillRangeInfo[i] = sDataContent;
            }
        }

        SkillRangeInfo soskillRangeInfo = GetSkillRangeInfo(0, skillRangeInfo);
        CalculateDamage(soskillRangeInfo, 0, bcObj, CasterPos,skillInfo);
    }

    private List<CGameObject> GetSkillTarget(SkillRangeInfo sRange ,  CGameObject bcObj, Vector3 casterPos,SkillInfo skillInfo)
    {
        if (sRange == null)
        {
            return null;
        }

        List<CGameObject> listGo = null;

        // Type "0" uses the given object, "2" a sector in front of the role, "3" a rectangle in
        // front of the role, and "4" a circle around casterPos. Type "1" and any other value give
        // a null list.
        switch (sRange.strHitRangeType)
        {
            case "0":
                listGo = GetSingleTarget(bcObj);
                break;
            case "1":
                break;
            case "2":
                listGo = GetCricleInSector(sRange, skillInfo);
                break;
            case "3":
                listGo = GetCricleInRectangle(sRange, skillInfo);           
                break;
            case "4":
                listGo = GetCricleInCricle(sRange, casterPos, skillInfo);
                break;
            default:
                break;
        }

        //指定技能限制目标个数
        if (skillInfo != null && listGo != null && listGo.Count > skillInfo.iHitCount)
        {
            // Only when the hit count is exceeded: players come first, the nearest NPCs fill any
            // free slots, and objects that are neither are dropped. With iHitCount 3, two players
            // and four NPCs, the result is the two players plus the nearest NPC.
            List<CGameObject> listGoPlayer = GetPlayerList(listGo);
            if (listGoPlayer.Count < skillInfo.iHitCount)
            {
                List<CGameObject> listGoPlayerMore = GetNPCList(listGo);
                listGoPlayerMore.Sort(Comparison);
                MergerList(ref listGoPlayer, listGoPlayerMore, skillInfo.iHitCount - listGoPlayer.Count);
            }
            else if (listGoPlayer.Count > skillInfo.iHitCount)
            {
                listGoPlayer.Sort(Comparison);    
                listGoPlayer.RemoveRange(skillInfo.iHitCount,listGoPlayer.Count - skillInfo.iHitCount);
            }
            listGo = listGoPlayer;
        }       
        return listGo;
    }

    private void MergerList(ref List<CGameObject> result,List<CGameObject> list ,int count)
    {
        if (result == null || list == null)
        {
            return;
        }
        // Adds at most count items, taken from the front of list, which the caller has sorted by
        // distance.
        int total = Mathf.Min(count, list.Count);
        for (int i = 0; i < total; i++)
        {
            result.Add(list[i]);
        }
    }

    private List<CGameObject> GetPlayerList(List<CGameObject> list )
    {
        List<CGameObject> result = new List<CGameObject>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                CGameObject cObj = list[i];
                if (cObj != null && cObj is CPlayerObject)
                {
                    result.Add(cObj);
                }
            }
        }
        return result;
    }

    private List<CGameObject> GetNPCList(List<CGameObject> list)
    {
        List<CGameObject> result = new List<CGameObject>();
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                CGameObject cObj = list[i];
                if (cObj != null && cObj is CNpcObject)
                {
                    result.Add(cObj);
                }
            }
        }
        return result;
    }

    private int Comparison(CGameObject go1,CGameObject go2)
    {
        if (go1 == null || go2 == null || ObjectManager.mRole == null)
        {
            return 0;
        }
        Vector3 role = ObjectManager.mRole.Position;
        Vector3 pos1 = go1.Position;
        Vector3 pos2 = go2.Position;
        float dist1 = MathUtils.SqrMagnitude2D(role.x, role.z, pos1.x, pos1.z); 
        float dist2 = MathUtils.SqrMagnitude2D(role.x, role.z, pos2.x, pos2.z);
        // Squared xz distances from the role are subtracted and truncated to int, so differences
        // under 1 compare as equal; 2.6 - 2.0 = 0.6 returns 0.
        return (int)(dist1 - dist2);
    }

    private List<CGameObject> GetSingleTarget(CGameObject bcObj)
    {
        List<CGameObject> listGo = new List<CGameObject>();

        CRoleObject mRole = ObjectManager.mRole;
        if (mRole == null)
        {
            return listGo;
        } 

        // The object is kept unless it is an NPC that bIsNpcExcludeBatter excludes, and the role's
        // mbCantAttackNpc flag overrides that exclusion.
        if (mRole.mbCantAttackNpc || !CNpcObject.bIsNpcExcludeBatter(bcObj))
        {
            listGo.Add(bcObj);         
        }
        return listGo;
    }

    private void SetTargetPos(ref Vector3 pos)
    {
        // Uses the preset position once; clearing the flag makes the next shape test fall back to
        // the role's position.
        pos = SkillControl.usePreVec3;
        SkillControl.isUsePrePos = false;
    }

    private List<CGameObject> GetCricleInSector(SkillRangeInfo sRange, SkillInfo skillInfo)
    {
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole == null)
        {
            // Returns null when there is no role or enemy list, and an empty list when sRange is
            // null.
            return null;
        }

        List<CGameObject> listGo_g = SkillDetermination.GetEnemyList();
        if (listGo_g == null)
        {
            return null; 
        }

        List<CGameObject> listResults = new List<CGameObject>();

        if (sRange == null)
        {
            return listResults;
        }

        Vector3 forward = mRole.Forward;
        Vector3 newPos = Vector3.zero;
        if (SkillControl.isUsePrePos)
        {
            SetTargetPos(ref newPos);
        }
        else
        {
            // The sector test is given the role position, this point fDistance ahead along
            // Forward, the facing, and the target's collision size.
            newPos = mRole.Position + sRange.HitRangeCylinder.fDistance * forward;
        }

        for (int i = 0; i < listGo_g.Count; i++)
        {
            CGameObject cGameObj = listGo_g[i];
            if(cGameObj != null)
            {
                if (!mRole.mbCantAttackNpc && CNpcObject.bIsNpcExcludeBatter(cGameObj))
                {
                    continue;
                }

                Vector3 pos = listGo_g[i].Position;

            // Targets without a dynamic unit are skipped, because the collision size comes from
            // it.
            if (cGameObj.mDynamicUnit != null && ShapeCollision.CheckCricleInSector(mRole.Position, newPos, forward, pos, cGameObj.mDynamicUnit.collisionSize, sRange.HitRangeCylinder))
            {
                listResults.Add(cGameObj);
            }
          }
        } 

        return listResults;
    }

    private List<CGameObject> GetCanAttackList()
    {
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole == null)
        {
            return null;
        }
        List<CGameObject> listGo_g = SkillDetermination.GetAllLiveAndExceptSelf();
        listGo_g = SkillDetermination.ExceptProtectionRating(listGo_g);


        // A positive camp filters by the role's own camp. Otherwise PK mode with bCanPk filters by
        // PK and nation enemy, and in any other case by nation enemy.
        if (mRole.mCamp > 0)
        {
            listGo_g = SkillDetermination.GetTarsWithCamp(listGo_g, mRole.mCamp);
        }
        else if (mRole.miPK == PKMode.PK && mRole.bCanPk)
        {
            listGo_g = SkillDetermination.GetTarsWithPKAndNation(listGo_g, NationData.NationRela.NATION_BATTLE_ENEMY);
        }
        else
        {
            listGo_g = SkillDetermination.GetTarsWithCamp(listGo_g, NationData.NationRela.NATION_BATTLE_ENEMY);
        }
        return listGo_g;
        
    }

    private List<CGameObject> GetCricleInRectangle(SkillRangeInfo sRange ,SkillInfo skillInfo)
    {
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole == null)
        {
            return null;
        }

        List<CGameObject> listGo_g = SkillDetermination.GetEnemyList();
        if (listGo_g == null)
        {
            return null;
        }

        Vector3 roleNew = Vector3.zero;
        if (SkillControl.isUsePrePos)
        {
            SetTargetPos(ref roleNew);
        }
        else
        {
            roleNew = mRole.Position;
        }
        
        List<CGameObject> listResults = new List<CGameObject>();

        if (sRange == null)
        {
            return listResults;
        }

        Vector3 forward = mRole.Forward;

        // The centre is shifted along Forward before y is zeroed, so any vertical part of Forward
        // also moves the centre. Only the orientation uses the flattened, normalised direction.
        Vector3 forPos = roleNew + forward * sRange.HitRangeRectangular.fDistance;

        forward.y = 0;
        forward.Normalize();

        Vector2 forPos2 = Vector2.zero;
        forPos2.x = forPos.x;
        forPos2.y = forPos.z;

        Vector2 newVec2 = Vector2.zero;
        newVec2.x = forward.x;
        newVec2.y = forward.z;

        Rectangle2D r2d = new Rectangle2D(forPos2, newVec2, sRange.HitRangeRectangular.iWidth, sRange.HitRangeRectangular.iHeight);
        // The rectangle is kept in rect2D so DrawRect can show the last tested area.
        rect2D = r2d;

        for (int i = 0; i < listGo_g.Count; i++)
        {
            CGameObject cgameObj = listGo_g[i];
            if (cgameObj != null)
            {
                if (!mRole.mbCantAttackNpc && CNpcObject.bIsNpcExcludeBatter(cgameObj))
                {
                    continue;
                }

                Vector3 pos = listGo_g[i].Position;

                if (cgameObj.mDynamicUnit != null)
                {
                    Vector2 posNew = Vector2.zero;
                    posNew.x = pos.x;
                    posNew.y = pos.z;

                    // Targets are tested as circles with their collision size, in the xz plane.
                    Cricle2D cricle2d = new Cricle2D(posNew, cgameObj.mDynamicUnit.collisionSize);

                    if (ShapeCollision.CheckCricleInRectangle(cricle2d, r2d))
                    {
                        listResults.Add(cgameObj);
                    }
                }
            }
        } 
        return listResults;
    }

    /// <summary>
    /// Same rectangle test for one object, but it always starts from the role position and passes
    /// Forward's x and z without normalising.
    /// </summary>
    private bool CricleInRectangle(SkillRangeInfo sRange , CGameObject bcObj)
    {
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole == null || sRange == null || bcObj == null)
        {
            return false;
        }
        Vector3 rolePos = mRole.Position;
        Vector3 forward = mRole.Forward;
        Vector3 forPos = rolePos + forward * sRange.HitRangeRectangular.fDistance;

        Vector2 forPos2 = Vector2.zero;
        forPos2.x = forPos.x;
        forPos2.y = forPos.z;

        Vector2 forward2 = Vector2.zero;
        forward2.x = forward.x;
        forward2.y = forward.z;

        Rectangle2D r2d = new Rectangle2D(forPos2, forward2, sRange.HitRangeRectangular.iWidth, sRange.HitRangeRectangular.iHeight);
        rect2D = r2d;
        Vector3 PosNew = bcObj.Position;
        if(bcObj.mDynamicUnit != null)
        {
            Vector2 posNew = Vector2.zero;
            posNew.x = PosNew.x;
            posNew.y = PosNew.z;
            Cricle2D cricle2d = new Cricle2D(posNew, bcObj.mDynamicUnit.collisionSize);

            return ShapeCollision.CheckCricleInRectangle(cricle2d, r2d);
        }      
        return false;
    }

    private List<CGameObject> GetCricleInCricle(SkillRangeInfo sRange ,Vector3 casterPos,SkillInfo skillInfo)
    {
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole == null)
        {
            return null;
        }


        List<CGameObject> listGo_g = SkillDetermination.GetEnemyList();
        if (listGo_g == null)
        {
            return null;
        }
        List<CGameObject> listResults = new List<CGameObject>();

        if (sRange == null)
        {
            return listResults;
        }

        for (int i = 0; i < listGo_g.Count; i++)
        {
            CGameObject cGameObjec = listGo_g[i];
            if(cGameObjec != null)
            {
                if (!mRole.mbCantAttackNpc && CNpcObject.bIsNpcExcludeBatter(cGameObjec))
                {
                    continue;
                }

                Vector3 pos = listGo_g[i].Position;

                Vector2 posNew = Vector2.zero;
                posNew.x = pos.x;
                posNew.y = pos.z;

                Vector2 casterPosNew = Vector2.zero;
                casterPosNew.x = casterPos.x;
                casterPosNew.y = casterPos.z;

                // Only the target's xz position is compared with casterPos against
                // iHitRangePosCylinder; collision size is not used, and no dynamic unit is needed.
                if (ShapeCollision.CheckPointToPointLessDist(posNew, casterPosNew, sRange.iHitRangePosCylinder))
                {
                    listResults.Add(cGameObjec);
                }
           }

        } 
        return listResults;
    }

    void DrawRect()
    {
        // Nothing is drawn, and no markers are created, until a rectangle test has set a non-zero
        // width and height.
        if (rect2D.width == 0 || rect2D.height == 0)
        {
            return;
        }

        if (vertices == null)
        {
            vertices = new GameObject[4];
            vertices[0] = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            vertices[1] = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            vertices[2] = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            vertices[3] = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        }

        CRoleObject cRole = ObjectManager.mRole;
        if (cRole == null)
        {
            return;
        }

        Vector3 pos = Vector3.zero;
        // The half extents of the rectangle; their length is the distance from the centre to each
        // corner.
        pos.x = 0.5f * rect2D.width;
        pos.y = 0;
        pos.z = 0.5f * rect2D.height;

        Vector3 inipos = pos;

        // Heading in degrees from atan2(x, y) of the orientation, moved into 0..360 and then
        // negated, so it adds clockwise turn in the xz angle convention that RotationVec uses.
        float radnew = Mathf.Atan2(rect2D.orient.x, rect2D.orient.y) / Mathf.Deg2Rad;

        if (radnew < 0)
            radnew = 360 + radnew;

        radnew *= -1;

        Vector2 posnew = Vector2.zero;
        posnew.x = inipos.x;
        posnew.y = inipos.z;

        // Angle of the half diagonal from the x axis; width 4 and height 2 give (2,1), about 26.57
        // degrees.
        float ang = Angle(posnew);

        float ang4 = ang + radnew;

        // The four corner angles work out to ang, 180 - ang, 180 + ang and 360 - ang, each plus
        // the heading. With ang 26.57 and no heading: 26.57, 153.43, 206.57 and 333.43.
        Vector3 posTPrr = RotationVec(inipos, ang4, rect2D);
        Vector3 posTPrl = RotationVec(inipos, ang4 + (360f - ang * 4) * 0.5f, rect2D);
        Vector3 posDPrl = RotationVec(inipos, ang4 + 2 * ang + (360f - 4 * ang) * 0.5f, rect2D);
        Vector3 posDPrr = RotationVec(inipos, (360 - ang + radnew), rect2D);

        vertices[0].transform.position = posTPrl;
        vertices[1].transform.position = posTPrr;
        vertices[2].transform.position = posDPrl;
        vertices[3].transform.position = posDPrr;
    }

    float Angle(Vector2 vec)
    {
        return Vector2.Angle(Vector2.right, vec);
    }

    Vector3 RotationVec(Vector3 _pos, float angle, Rectangle2D _rect)
    {
        CRoleObject cRole = ObjectManager.mRole;
        if (cRole == null)
        {
            return Vector3.zero;
        }
        Vector3 newPos = cRole.Position;

        // Places a point at the half-diagonal distance from the rectangle centre at the given
        // angle, one unit above the role's height; it returns Vector3.zero when there is no role.
        float posX = Mathf.Cos(angle * Mathf.Deg2Rad) * _pos.magnitude + _rect.pos.x;
        float posZ = Mathf.Sin(angle * Mathf.Deg2Rad) * _pos.magnitude + _rect.pos.y;

        Vector3 pos = Vector3.zero;
        pos.x = posX;
        pos.y = newPos.y + 1;
        pos.z = posZ;

        return pos;
    }
    private string[] GetsRealHitRangelistId(SkillInfo fskillInfo)
    {
        // The pre-model list is used only when it is non-empty and SystemSetting.PreSkillOpen is
        // set; otherwise the normal list is used. fskillInfo must not be null.
        if (fskillInfo.sHitPreModelRangeListID == null || fskillInfo.sHitPreModelRangeListID.Length == 0)
            return fskillInfo.sHitNormalRangeListID;
        if (!SystemSetting.PreSkillOpen)
            return fskillInfo.sHitNormalRangeListID;
        return fskillInfo.sHitPreModelRangeListID;
    }
    
}
