/*
 * Keeps the client's pet data in step with two server views: view 12 holds one object per owned
 * pet, and view 14 holds the skills of one pet. At construction, one PetInfoVo is built per
 * configured pet and keyed by petID. When a view object arrives or changes, its "Config" string
 * selects that entry, which is filled from the object and stored in petVoDic. The current on-fight
 * pet is then recomputed and subscribers are told through onFightPet and three UserDelegates.
 * Static and instance helpers compute readiness to activate or upgrade, total combat power
 * including a bonus from groups of three pets, and sort orders.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

/// <summary>
/// 宠物数据管理类
/// </summary>
public class PetDataManager : IDataView
{
    /// <summary>
    /// Arguments as passed here: the current on-fight pet or null, then firstAdd and createView.
    /// on_create_view sends (null, true, true), on_view_add and AddOnFightPetCallback send (pet,
    /// true, false), and property changes send (pet, false, false).
    /// </summary>
    public delegate void OnFightPetCallback(PetInfoVo petvo, bool firstAdd, bool createView);

    /// <summary>
    /// 派宠请求类型
    /// </summary>
    public enum PetFightOperateType
    {
        /// <summary>
        /// None is 0, so the later members take 1, 2 and 3 in declaration order.
        /// </summary>
        None = 0,//无效的
        DireGoFight,//强制出战
        DireRest,//强制休息
        Replace//替换
    }

    /// <summary>
    /// 宠物容器视图id
    /// </summary>
    private const int PetContainerViewId = 12;
    /// <summary>
    /// 宠物技能视图id
    /// </summary>
    private const int PetSkillViewId = 14;

    /// <summary>
    /// 当前出征的宠物
    /// </summary>
    public PetInfoVo onFightPetVo;
    /// <summary>
    /// 宠物数据字典，key宠物唯一id
    /// </summary>
    public Dictionary<String, PetInfoVo> petVoDic = new Dictionary<String, PetInfoVo>();
    /// <summary>
    /// 宠物配置字典, key宠物唯一id
    /// </summary>
    public Dictionary<String, PetInfoVo> petConfigDic = new Dictionary<String, PetInfoVo>();
    /// <summary>
    /// Run at the end of on_view_add for every view id, not only 12 and 14, with the arguments
    /// {view_id, obj_index}. An early return inside the method skips the call. CleanInstance sets
    /// this to null, which is why each call site checks it first.
    /// </summary>
    public UserDelegate onViewAddDelegate;
    /// <summary>
    /// Run at the end of on_view_remove for every view id, with the arguments {view_id, obj_index}.
    /// </summary>
    public UserDelegate onViewRemoveDelegate;
    /// <summary>
    /// Run at the end of on_view_object_property_change for every view id, with the arguments
    /// {view_id, obj_index, name}.
    /// </summary>
    public UserDelegate onViewChangeDelegate;
    /// <summary>
    /// 宠物信息回调，当前宠物信息改变时回调
    /// </summary>
    public OnFightPetCallback onFightPet;
    /// <summary>
    /// 服务器下发要处理的操作，自动派宠还是替身休息等
    /// </summary>
    private int operateType = 0;
    /// <summary>
    /// 复活回调
    /// </summary>
    public UserDelegate petRelifeOk = new UserDelegate();

    /// <summary>
    /// The order matters here: petConfigDic must be filled first, because GetPetViewData only
    /// admits view objects whose Config is a key in it. Registering with ViewSystem comes last, so
    /// that callbacks for views 12 and 14 reach a fully built manager.
    /// </summary>
    public PetDataManager()
    {
        GetPetConfigData();
        GetPetViewData();
        onViewAddDelegate = new UserDelegate();
        onViewRemoveDelegate = new UserDelegate();
        onViewChangeDelegate = new UserDelegate();
        // From here on, the on_* methods below receive the events for the pet container view and
        // the pet skill view.
        ViewSystem.RegistViewCallback(PetContainerViewId, this);
        ViewSystem.RegistViewCallback(PetSkillViewId, this);
    }

    /// <summary>
    /// A plain accessor for operateType with no range check, so any int is stored as given.
    /// </summary>
    public int OperateType
    {
        get { return operateType; }
        set { operateType = value; }
    }

    /// <summary>
    /// 清理实例数据并注销视图回调
    /// </summary>
    public static void CleanInstance()
    {
        // Does nothing if no manager is registered. Otherwise it clears both dictionaries, drops
        // the three view delegates and unregisters from both views. The cleared entries are shared
        // objects, so anything still holding a PetInfoVo keeps its last values.
        PetDataManager manager = Instance.Get<PetDataManager>();
        if (manager != null)
        {
            if (manager.petVoDic != null)
                manager.petVoDic.Clear();
            if (manager.petConfigDic != null)
                manager.petConfigDic.Clear();
            manager.onViewAddDelegate = null;
            manager.onViewRemoveDelegate = null;
            manager.onViewChangeDelegate = null;
            ViewSystem.UnRegistViewCallback(PetContainerViewId, manager);
            ViewSystem.UnRegistViewCallback(PetSkillViewId, manager);
            manager.onFightPetVo = null;
        }
    }

    #region IDataView接口的实现
    /// <summary>
    /// 创建视图回调
    /// </summary>
    public void on_create_view(int view_id, int capacity)
    {
        // Only the container view is handled. Subscribers get a null pet with createView set to
        // true before any pet objects are added.
        if (view_id == PetContainerViewId)
        {
            if (onFightPet != null)
                onFightPet(null, true, true);
        }
    }
    /// <summary>
    /// 删除视图回调
    /// </summary>
    public void on_delete_view(int view_id)
    {
    }
    /// <summary>
    /// 设置视图属性
    /// </summary>
    public void on_view_property(int view_id, int count)
    {
    }
    /// <summary>
    /// 添加视图对象
    /// </summary>
    public void on_view_add(int view_id, int obj_index)
    {
        if (view_id == PetContainerViewId)
        {
            // A pet object is added: its Config string is the petID key into petConfigDic. The
            // config entry is activated, filled from the view object, stored in petVoDic, and then
            // the on-fight pet is recomputed and announced.
            IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (viewObj != null)
            {
                String configID = String.Empty;
                viewObj.QueryPropString("Config", ref configID);
                // A Config with no matching configured pet ends the method here, so
                // onViewAddDelegate is not run for this addition.
                if (!petConfigDic.ContainsKey(configID))
                    return;
                PetInfoVo petVo = this.petConfigDic[configID];
                petVo.objIndex = obj_index;
                petVo.Activate();
                PetInfoVo.Clone(viewObj, ref petVo);
                if (petVo != null)
                {
                    CheckPetVo(petVo);
                    onFightPetVo = GetOnFightPet();
                    if (onFightPet != null)
                        onFightPet(onFightPetVo, true, false);
                }
                // The same custom message (sub-id 4 with the pet's uniqueID) is sent for each pet
                // loaded in GetPetViewData.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET,4,petVo.uniqueID);
            }
        }
        else if (view_id.Equals(PetSkillViewId))
        {
            // A skill object is added. The owning pet is found from the Config of object 1 in this
            // view, which is matched against every configured pet's skillArray. The added object's
            // own Config is the skill id that gets recorded.
            IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (viewObj != null)
            {
                String configID = String.Empty;
                viewObj.QueryPropString("Config", ref configID);
                IGameViewObj petobj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, 1);
                if (petobj != null)
                {
                    string stringName = "";
                    petobj.QueryPropString("Config", ref stringName);
                    String belongPet = GetSkillBelongPet(stringName);
                    if (!String.IsNullOrEmpty(belongPet))
                    {
                        // Assumes the owning pet was already added through view 12; the dictionary
                        // indexer throws KeyNotFoundException if the pet is absent.
                        PetInfoVo petVo = this.petVoDic[belongPet];
                        if (petVo != null)
                        {
                            int skillLevel = 0;
                            viewObj.QueryPropInt("Level", ref skillLevel);
                            int lv = 0;
                            viewObj.QueryPropInt("RebirthType", ref lv);
                            // bookSkill is set by on_view_remove when it blanks a skill slot. The
                            // next new skill fills that slot at key obj_index - 1 and resets the
                            // state to normal. In every other state a new skill is appended.
                            if (petVo.isRelife == PetInfoVo.PetSkillRemoveType.bookSkill)
                            {
                                if (petVo.skilllDic.ContainsKey(configID))
                                    petVo.skilllDic[configID] = skillLevel;
                                else
                                {
                                    petVo.skilllDic.Add(configID, skillLevel);
                                    // Object indexes are 1-based and the slot keys are 0-based:
                                    // for example, object 3 fills key 2.
                                    petVo.skillIndexDic[obj_index - 1] = configID;
                                    petVo.isRelife = PetInfoVo.PetSkillRemoveType.normal;
                                }
                            }
                            else
                            {
                                if (petVo.skilllDic.ContainsKey(configID))
                                    petVo.skilllDic[configID] = skillLevel;
                                else
                                {
                                    petVo.skilllDic.Add(configID, skillLevel);
                                    // Appends at key Count, so keys stay 0..Count-1. With keys 0,
                                    // 1 and 2 present, the new skill gets key 3.
                                    int i = petVo.skillIndexDic.Count;
                                    petVo.skillIndexDic.Add(i, configID);
                                }
                            }
                        }
                    }
                }
            }
        }
        if (onViewAddDelegate != null)
            onViewAddDelegate.ExecuteCalls(new object[] { view_id, obj_index });
    }
    /// <summary>
    /// 移除视图
    /// </summary>
    public void on_view_remove(int view_id, int obj_index)
    {
        // Finds the pet whose objIndex equals the removed index and removes it from petVoDic by
        // petID. If several match, the last one enumerated wins.
        if (view_id == PetContainerViewId)
        {
            string petid = string.Empty;
            foreach (KeyValuePair<String, PetInfoVo> kvp in petVoDic)
            {
                if (kvp.Value.objIndex == obj_index)
                    petid = kvp.Value.petID;
            }
            if (!string.IsNullOrEmpty(petid))
                petVoDic.Remove(petid);
        }
        else if (view_id.Equals(PetSkillViewId))
        {
            // Object 1 is leaving, so the owner is found from object 2 instead. All of that pet's
            // skills are wiped and the pet is marked zhuansheng, so that later additions append
            // from key 0.
            if (obj_index == 1)
            {
                string upComponentName = string.Empty;
                IGameViewObj upobj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, 2);
                if (upobj != null)
                {
                    upobj.QueryPropString("Config", ref upComponentName);
                    if (!String.IsNullOrEmpty(upComponentName))
                    {
                        String belongPet = GetSkillBelongPet(upComponentName);
                        if (!String.IsNullOrEmpty(belongPet))
                        {
                            PetInfoVo petVo = this.petVoDic[belongPet];
                            petVo.skilllDic.Clear();
                            petVo.skillIndexDic.Clear();
                            petVo.isRelife = PetInfoVo.PetSkillRemoveType.zhuansheng;
                        }
                    }
                }
            }
            // For any other object, the owner comes from object 1. The slot is only blanked when
            // reLifeLv is nonzero and the index lies within the slot count.
            IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, 1);
            if (obj_index != 1 && viewObj != null)
            {
                string petSkillName = string.Empty;
                viewObj.QueryPropString("Config", ref petSkillName);
                String belongPet = GetSkillBelongPet(petSkillName);
                if (!String.IsNullOrEmpty(belongPet))
                {
                    PetInfoVo petVo = this.petVoDic[belongPet];
                    if (petVo != null)
                    {
                        if (petVo.reLifeLv != 0)
                        {
                            if (obj_index <= petVo.skillIndexDic.Count)
                            {
                                // Relies on the keys being 0..Count-1. For example, with obj_index
                                // 3 and 5 slots, key 2 is read, its skill is dropped from
                                // skilllDic and the slot is set to String.Empty. The keys stay
                                // contiguous, and the bookSkill state lets the next addition
                                // refill this slot.
                                String skillID = petVo.skillIndexDic[obj_index - 1];
                                petVo.skilllDic.Remove(skillID);
                                petVo.skillIndexDic[obj_index - 1] = string.Empty;
                                petVo.isRelife = PetInfoVo.PetSkillRemoveType.bookSkill;
                            }
                        }
                    }
                }
            }
        }
        if (onViewRemoveDelegate != null)
            onViewRemoveDelegate.ExecuteCalls(new object[] { view_id, obj_index });
    }
    /// <summary>
    /// 设置视图属性
    /// </summary>
    public void on_view_object_property(int view_id, int obj_index, int count)
    {
    }
    /// <summary>
    /// 设置视图指定属性
    /// </summary>
    public void on_view_object_property_change(int view_id, int obj_index, String name)
    {
        // Repeats the add-time refresh of the pet entry for any changed property. An unknown
        // Config returns early and skips onViewChangeDelegate.
        if (view_id.Equals(PetContainerViewId))
        {
            IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (viewObj != null)
            {
                String configID = String.Empty;
                viewObj.QueryPropString("Config", ref configID);
                if (!petConfigDic.ContainsKey(configID))
                    return;
                PetInfoVo petVo = this.petConfigDic[configID];
                petVo.objIndex = obj_index;
                petVo.Activate();
                PetInfoVo.Clone(viewObj, ref petVo);
                CheckPetVo(petVo);
				// Only a change to "Work" makes the manager search petVoDic again for the pet with
				// fightState 1.
				if ("Work".Equals(name))
				{
					onFightPetVo = GetOnFightPet();
					if (onFightPet != null)
                        onFightPet(onFightPetVo, false, false);
				}
                // When this pet is the current on-fight pet, subscribers are told again. If "Work"
                // changed on that same pet, both blocks run and each subscriber is called twice.
                if (onFightPetVo != null && petVo.petID.Equals(onFightPetVo.petID))
                {
                    if (onFightPet != null)
                        onFightPet(onFightPetVo, false, false);
                }
			}
		}
        else if (view_id.Equals(PetSkillViewId))
        {
            // A changed skill object finds its owner the same way as on_view_add. It updates the
            // level, or appends at key Count, and ignores isRelife.
            IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (viewObj != null)
            {
                String configID = String.Empty;
                viewObj.QueryPropString("Config", ref configID);
                IGameViewObj petobj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, 1);
                if (petobj != null)
                {
                    string stringName = "";
                    petobj.QueryPropString("Config", ref stringName);
                    String belongPet = GetSkillBelongPet(stringName);
                    if (!String.IsNullOrEmpty(belongPet))
                    {
                        PetInfoVo petVo = this.petVoDic[belongPet];
                        if (petVo != null)
                        {
                            int skillLevel = 0;
                            viewObj.QueryPropInt("Level", ref skillLevel);
                            if (petVo.skilllDic.ContainsKey(configID))
                                petVo.skilllDic[configID] = skillLevel;
                            else
                            {
                                petVo.skilllDic.Add(configID, skillLevel);
                                int i = petVo.skillIndexDic.Count;
                                petVo.skillIndexDic.Add(i, configID);
                            }
                        }
                    }
                }
            }
        }
        if (onViewChangeDelegate != null)
            onViewChangeDelegate.ExecuteCalls(new object[] { view_id, obj_index, name });
    }
    #endregion

    /// <summary>
    /// Inserts or overwrites by petID, so a pet seen again replaces its earlier entry.
    /// </summary>
    private void CheckPetVo(PetInfoVo petVo)
    {
        if (!petVoDic.ContainsKey(petVo.petID))
            petVoDic.Add(petVo.petID, petVo);
        else
            petVoDic[petVo.petID] = petVo;
    }

    /// <summary>
    /// Unlike GetPetInfoVoByPetID, a missing id returns a new default PetInfoVo rather than null.
    /// The three-pet bonus code reads levels from this object.
    /// </summary>
    private PetInfoVo GetPetVoByPetID(String petID)
    {
        if (petVoDic.ContainsKey(petID))
            return petVoDic[petID];
        return new PetInfoVo();
    }

    /// <summary>
    /// Returns null when the petID is not in petVoDic.
    /// </summary>
    public PetInfoVo GetPetInfoVoByPetID(String petID)
    {
        if (petVoDic.ContainsKey(petID))
            return petVoDic[petID];
        return null;
    }

    /// <summary>
    /// A linear scan that compares uniqueID by string value. It returns the first match in
    /// enumeration order, or null.
    /// </summary>
    public PetInfoVo GetPetInfoVoByPetUID(String petUid)
    {
        foreach (KeyValuePair<String, PetInfoVo> kvp in petVoDic)
        {
            if (kvp.Value.uniqueID == petUid)
                return kvp.Value;
        }
        return null;
    }

    /// <summary>
    /// Does nothing when the id is absent.
    /// </summary>
    private void DeletePetVo(String petID)
    {
        if (petVoDic.ContainsKey(petID))
            petVoDic.Remove(petID);
    }
    /// <summary>
    /// 获取宠物配置数据
    /// </summary>
    private void GetPetConfigData()
    {
		// One entry per configured pet, keyed by petID. Dictionary.Add throws ArgumentException if
		// two configs share a petID, so the ids must be unique. A null config list leaves the
		// dictionary empty.
		petConfigDic.Clear();
        PetBaseInfo[] allPetConfigArray = PetConfigManager.GetPetBaseList();
        if (allPetConfigArray == null)
            return;
        for (int c = 0; c < allPetConfigArray.Length; c++)
        {
            PetInfoVo petVo = new PetInfoVo(allPetConfigArray[c]);
            petConfigDic.Add(petVo.petID, petVo);
        }
    }
    /// <summary>
    /// 获取宠物视图中的数据
    /// </summary>
    private void GetPetViewData()
    {
        // Loads pets that are already in view 12 at construction. If the view does not exist yet,
        // they arrive later through on_view_add. Unlike that path, this one neither calls Activate
        // nor notifies subscribers.
        IGameView view = Instance.Get<Game>().mGameClient.GetView(PetContainerViewId);
        if (view == null)
            return;
        int capacity = view.GetCapacity();
        for (int i = 0; i < capacity; i++)
        {
            // View objects are looked up by 1-based ident: i = 0 reads ident 1 and records
            // objIndex 1.
            IGameViewObj viewObj = view.GetViewObjByIdent(i + 1);
            if (viewObj != null)
            {
                String configID = String.Empty;
                viewObj.QueryPropString("Config", ref configID);
                if (petConfigDic.ContainsKey(configID))
                {
                    PetInfoVo petVo = petConfigDic[configID];
                    petVo.objIndex = i + 1;
                    PetInfoVo.Clone(viewObj, ref petVo);
                    CheckPetVo(petVo);
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET,4,petVo.uniqueID);
                }
            }
        }
    }

    /// <summary>
    /// 获取技能归属哪个伙伴
    /// </summary>
    /// <param name="petSkillID"></param>
    /// <returns></returns>
    public string GetSkillBelongPet(string petSkillID)
    {
        // Scans every configured pet's skillArray and returns the first owner's petID in
        // enumeration order, or null if none matches. petSkillID must not be null, because Equals
        // is called on it.
        foreach (KeyValuePair<String, PetInfoVo> kvp in petConfigDic)
        {
            PetInfoVo vo = kvp.Value;
            int count = vo.skillArray.Length;
            for (int i = 0; i < count; i++)
            {
                if (petSkillID.Equals(vo.skillArray[i]))
                {
                    return vo.petID;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 添加当前出战伙伴信息改变回调
    /// </summary>
    /// <param name="callback"></param>
    public void AddOnFightPetCallback(OnFightPetCallback callback)
    {
        // A null callback is ignored. After subscribing, only the new callback is called at once,
        // with the freshly computed on-fight pet and firstAdd set to true.
        if (callback != null)
        {
            onFightPet += callback;
            onFightPetVo = GetOnFightPet();
            if (onFightPet != null)
                callback(onFightPetVo, true, false);
        }
    }
    /// <summary>
    /// 移除当前出战伙伴信息改变回调
    /// </summary>
    /// <param name="callback"></param>
    public void RemoveOnFightPetCallback(OnFightPetCallback callback)
    {
        if (callback != null)
        {
            onFightPet -= callback;
        }
    }

    /// <summary>
    /// 获取当前出战宠物
    /// </summary>
    /// <returns></returns>
    public PetInfoVo GetOnFightPet()
    {
        // Returns the first pet with fightState 1, or null if none has it.
        foreach (KeyValuePair<String, PetInfoVo> kvp in petVoDic)
        {
            PetInfoVo petVo = kvp.Value;
            if (petVo.fightState == 1)
                return petVo;
        }
        return null;
    }

    /// <summary>
    /// 是否有可派遣的宠物
    /// </summary>
    /// <returns></returns>
    public bool HasPetCanFight()
    {
        // A pet can fight once its rest cooldown has run out and its fightState is 0. For example,
        // resting at 1000 with deadCD 300 gives 50 seconds left at time 1250, so that pet does not
        // count.
        long totleSeconds = GameDefine.GetTotleSeconds();
        foreach (KeyValuePair<String, PetInfoVo> kvp in petVoDic)
        {
            PetInfoVo petVo = kvp.Value;
            long remainTime = petVo.lastRestTime + petVo.deadCD - totleSeconds;
            if (remainTime <= 0 && petVo.fightState == 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 获取最小CD
    /// </summary>
    /// <returns></returns>
    public int GetMinCD()
    {
        // Returns the smallest positive remaining cooldown in seconds, or -1 when no pet is
        // cooling down. Remaining times of 50, -10 and 20 give 20.
        int minCD = -1;
        long totleSeconds = GameDefine.GetTotleSeconds();
        foreach (KeyValuePair<String, PetInfoVo> kvp in petVoDic)
        {
            PetInfoVo petVo = kvp.Value;
            int remainTime = (int)(petVo.lastRestTime + petVo.deadCD - totleSeconds);
            if (remainTime > 0)
            {
                if (minCD == -1)
                    minCD = remainTime;
                if (remainTime < minCD)
                    minCD = remainTime;
            }
        }
        return minCD;
    }

    /// <summary>
    /// 是否有可操作项，激活、升级等
    /// </summary>
    /// <returns></returns>
    public bool CheckCanOperated()
    {
        // Only configured pets that are not yet owned are checked, since both dictionaries are
        // keyed by petID. Returns true as soon as one of them can be activated.
        foreach(KeyValuePair<string,PetInfoVo> kvp in petConfigDic)
        {
            if (petVoDic.ContainsKey(kvp.Key))
                continue;
            bool bRequestAct = CheckCanActivated(kvp.Value);
            if (bRequestAct)
                return bRequestAct;
        }
        return false;
    }

    /// <summary>
    /// 获取宠物队伍战斗力
    /// </summary>
    /// <returns></returns>
    public int GetPetAblity()
    {
        // Adds each owned pet's permanent fight value to the value of the cached onFightPetVo,
        // which is not recomputed here.
        int petAblity = 0;
        foreach(KeyValuePair<String,PetInfoVo> kvp in petVoDic)
        {
            petAblity += PetConfigManager.GetForeverFightValue(kvp.Value);
        }
        int extraAbility = 0;
        if (onFightPetVo != null)
        {
            PetConfigManager.GetFightValueByPetInfo(onFightPetVo, ref extraAbility);
        }
        return petAblity + extraAbility;
    }

    /// <summary>
    /// Same as GetPetAblity, plus the bonus from groups of three pets computed by
    /// getWanlingSuoAblity.
    /// </summary>
    public int GetPetAblitySum()
    {
        int petAblity = 0;
        foreach (KeyValuePair<string, PetInfoVo> kvp in petVoDic)
        {
            petAblity += PetConfigManager.GetForeverFightValue(kvp.Value);
        }
        petAblity += getWanlingSuoAblity();

        int extraAbility = 0;
        if (onFightPetVo != null)
        {
            PetConfigManager.GetFightValueByPetInfo(onFightPetVo, ref extraAbility);
        }
        return petAblity + extraAbility;
    }

    /// <summary>
    /// Starts from 0, so any early return in the helper yields 0.
    /// </summary>
    int getWanlingSuoAblity()
    {
        int nAbilty = 0;
        Get_all_can_add_step_star_info(ref nAbilty);
        return nAbilty;
    }

    /// <summary>
    /// Sums bonus property values over every tag, for both step and star tiers, first from the
    /// normal tables and then from the relife tables. It then converts the totals to combat power
    /// by each property's Rate. Every early return leaves ablity as it was passed in.
    /// </summary>
    void Get_all_can_add_step_star_info(ref int ablity)
    {
        DictionaryEx<string, int> dicWanLingPropNameAddValue = new DictionaryEx<string, int>();

        //取得需要加的属性种类
        string szProp = GameConfigManager.GetConfigDataById("PetWanLingAddPropType");
        if (szProp == null)
            return;
        string[] arrProp = szProp.Split(',');
        // Exactly 8 property names are required. They are seeded at 0, so each one is present
        // before any pack adds to it.
        if(arrProp == null || arrProp.Length != 8)
            return;
        dicWanLingPropNameAddValue.Clear();
        for (int i = 0; i < arrProp.Length; i++)
        {
            dicWanLingPropNameAddValue.Add(arrProp[i],0);
        }

        //当前图鉴标签总数
        string szTabTotalCount = GameConfigManager.GetConfigDataById("wanlingtuSumTags");
        if (string.IsNullOrEmpty(szTabTotalCount))
            return;
        // Tags are 0-based here and are passed as tagIdx + 1 to the config lookups.
        int tabTotalCount = UtilTools.IntParse(szTabTotalCount);

        float cur_prop_value = 0;
        //通灵阶 从条目1到tagTotalCount-1 Index号
        for (int tagIdx = 0; tagIdx < tabTotalCount; tagIdx++)
        {
            // -1 means the tag's three pets reach no tier, so no pack is added. A missing tier
            // config returns 0 instead, and the level-0 pack is then looked up.
            int curStepLvl = Get_now_stepLv(tagIdx, false);//获取对应条目进阶等级
            if (curStepLvl != -1)
            {
                PropPack packWanLing_tmp = new PropPack();
                string wanLingPackId = PetConfigManager.GetWanLing_step_PackId_By_Index_and_Lv(tagIdx + 1, curStepLvl, false);
                PetConfigManager.GetWanLingPackageByPackId(wanLingPackId, ref packWanLing_tmp);
                foreach (string propName in packWanLing_tmp.Keys)
                {
                    cur_prop_value = packWanLing_tmp.GetPropValue(propName);
                    if (string.IsNullOrEmpty(cur_prop_value.ToString()))
                        return;
                    if (!dicWanLingPropNameAddValue.ContainsKey(propName))
                    {
                        dicWanLingPropNameAddValue.Add(propName, (UtilTools.IntParse(cur_prop_value.ToString(), 0)));
                    }
                    else
                    {
                        dicWanLingPropNameAddValue[propName] = dicWanLingPropNameAddValue[propName] + (UtilTools.IntParse(cur_prop_value.ToString(), 0));
                    }
                }
            }
            // Star tiers are added the same way as step tiers, using the star pack for the tier
            // reached.
            int curStarLvl = Get_now_starLv(tagIdx, false);//获取对应条目星级等级
            if (curStarLvl != -1)
            {
                PropPack packWanLing_tmp_star = new PropPack();
                string wanLingPackId_star = PetConfigManager.GetWanLing_star_PackId_By_Index_and_Lv(tagIdx + 1, curStarLvl, false);
                PetConfigManager.GetWanLingPackageByPackId(wanLingPackId_star, ref packWanLing_tmp_star);
                foreach (string propName in packWanLing_tmp_star.Keys)
                {
                    cur_prop_value = packWanLing_tmp_star.GetPropValue(propName);
                    if (string.IsNullOrEmpty(cur_prop_value.ToString()))
                        return;
                    if (!dicWanLingPropNameAddValue.ContainsKey(propName))
                    {
                        dicWanLingPropNameAddValue.Add(propName, (UtilTools.IntParse(cur_prop_value.ToString(), 0)));
                    }
                    else
                    {
                        dicWanLingPropNameAddValue[propName] = dicWanLingPropNameAddValue[propName] + (UtilTools.IntParse(cur_prop_value.ToString(), 0));
                    }
                }
            }
        }
        // The relife pass. Here values are cast straight to int, and a zero value in any pack ends
        // the whole method, leaving ablity unchanged.
        for (int tagIdx = 0; tagIdx < tabTotalCount; tagIdx++)
        {
            int curStepLvl = Get_now_stepLv(tagIdx, true);//获取对应条目进阶等级
            if (curStepLvl != -1)
            {
                PropPack packWanLing_tmp = new PropPack();
                string wanLingPackId = PetConfigManager.GetWanLing_step_PackId_By_Index_and_Lv(tagIdx + 1, curStepLvl, true);
                PetConfigManager.GetWanLingPackageByPackId(wanLingPackId, ref packWanLing_tmp);
                foreach (string propName in packWanLing_tmp.Keys)
                {
                    cur_prop_value = packWanLing_tmp.GetPropValue(propName);
                    if (cur_prop_value == 0)
                        return;
                    if (!dicWanLingPropNameAddValue.ContainsKey(propName))
                    {
                        dicWanLingPropNameAddValue.Add(propName, (int)(cur_prop_value));
                    }
                    else
                    {
                        dicWanLingPropNameAddValue[propName] = dicWanLingPropNameAddValue[propName] + (int)(cur_prop_value);
                    }
                }
            }
            int curStarLvl = Get_now_starLv(tagIdx, true);//获取对应条目星级等级
            if (curStarLvl != -1)
            {
                PropPack packWanLing_tmp_star = new PropPack();
                string wanLingPackId_star = PetConfigManager.GetWanLing_star_PackId_By_Index_and_Lv(tagIdx + 1, curStarLvl, true);
                PetConfigManager.GetWanLingPackageByPackId(wanLingPackId_star, ref packWanLing_tmp_star);
                foreach (string propName in packWanLing_tmp_star.Keys)
                {
                    cur_prop_value = packWanLing_tmp_star.GetPropValue(propName);
                    if (cur_prop_value == 0)
                        return;
                    if (!dicWanLingPropNameAddValue.ContainsKey(propName))
                    {
                        dicWanLingPropNameAddValue.Add(propName, (int)(cur_prop_value));
                    }
                    else
                    {
                        dicWanLingPropNameAddValue[propName] = dicWanLingPropNameAddValue[propName] + (int)(cur_prop_value);
                    }
                }
            }
        }
        if(dicWanLingPropNameAddValue == null ||dicWanLingPropNameAddValue.Count == 0)
        {
            ablity = 0;
        }
        else
        {
			// For example, totals A = 100 with Rate 0.5 and B = 40 with Rate 2 give 50 + 80 = 130.
			// ablity is updated after each property, so a null rate pack partway through leaves
			// the running total so far.
			float nPetPropAbilityAll = 0;//所有属性打包战力综合
            for (int i = 0; i < dicWanLingPropNameAddValue.Count; i++)
            {
                PropPack packAllWanLingAddValue_ofPetPropPack = PropManager.GetBattleAbilityPropPack(dicWanLingPropNameAddValue.mList[i]);
                if (packAllWanLingAddValue_ofPetPropPack == null)
                    return;
                float cur_ability_parameter = UtilTools.FloatParse(packAllWanLingAddValue_ofPetPropPack.GetPropValue("Rate").ToString());
                nPetPropAbilityAll += dicWanLingPropNameAddValue[dicWanLingPropNameAddValue.mList[i]] * cur_ability_parameter;
                ablity = (int)(nPetPropAbilityAll);
            }
		}
    }

    /// <summary>
    /// Reads four comma-separated star tiers. A missing config or a count other than 4 returns 0.
    /// Otherwise it returns the tier that all three pets of the tag reach, or -1.
    /// </summary>
    int Get_now_starLv(int tagIdx, bool bReLife)
    {
        string szWanLingLevelMask = string.Empty;
        if(bReLife)
            szWanLingLevelMask = GameConfigManager.GetConfigDataById("WanLingReLifeStarLv");
        else
            szWanLingLevelMask = GameConfigManager.GetConfigDataById("WanLingStarLv");
        if (szWanLingLevelMask == null)
            return 0;
        string[] arrWanLingLevelMask = szWanLingLevelMask.Split(',');
        if (arrWanLingLevelMask == null || arrWanLingLevelMask.Length != 4)//目前系统配置4个档次，若做修改同时偏移量操作
            return 0;
        int[] arrLv = {
                          UtilTools.IntParse(arrWanLingLevelMask[0]),
                          UtilTools.IntParse(arrWanLingLevelMask[1]),
                          UtilTools.IntParse(arrWanLingLevelMask[2]),
                          UtilTools.IntParse(arrWanLingLevelMask[3])
                      };

        // Always three pets per tag, filled by Get_tagIdx_infoVo.
        PetInfoVo[] arrInfoVo = new PetInfoVo[3];
        Get_tagIdx_infoVo(tagIdx, ref arrInfoVo,bReLife);
        foreach (PetInfoVo vo in arrInfoVo)
        {
            if (vo == null)
                return -1;
        }//取得对应下标伙伴，并做健壮性判断，该条目是否有阶段数目达成
        int[] arrInfoVoLv = { arrInfoVo[0].starLevel, arrInfoVo[1].starLevel, arrInfoVo[2].starLevel };

        return Return_Lv(ref arrInfoVoLv, ref arrLv);
    }

    /// <summary>
    /// The same as Get_now_starLv, but it uses the step tier configs and each pet's stepLevel.
    /// </summary>
    int Get_now_stepLv(int tagIdx, bool bReLife)
    {
        string szWanLingLevelMask = string.Empty;
        if(bReLife)
            szWanLingLevelMask = GameConfigManager.GetConfigDataById("WanLingReLifeStepLv");
        else
            szWanLingLevelMask = GameConfigManager.GetConfigDataById("WanLingStepLv");
        if (szWanLingLevelMask == null)
            return 0;
        string[] arrWanLingLevelMask = szWanLingLevelMask.Split(',');
        if (arrWanLingLevelMask == null || arrWanLingLevelMask.Length != 4)//目前系统配置4个档次，若做修改同时偏移量操作
            return 0;
        int[] arrLv = {
                          UtilTools.IntParse(arrWanLingLevelMask[0]),
                          UtilTools.IntParse(arrWanLingLevelMask[1]),
                          UtilTools.IntParse(arrWanLingLevelMask[2]),
                          UtilTools.IntParse(arrWanLingLevelMask[3])
                      };

        PetInfoVo[] arrInfoVo = new PetInfoVo[3];
        Get_tagIdx_infoVo(tagIdx, ref arrInfoVo, bReLife);
        foreach (PetInfoVo vo in arrInfoVo)
        {
            if (vo == null)
                return -1;
        }//取得对应下标伙伴，并做健壮性判断，该条目是否有阶段数目达成
        int[] arrInfoVoLv = { arrInfoVo[0].stepLevel, arrInfoVo[1].stepLevel, arrInfoVo[2].stepLevel };

        return Return_Lv(ref arrInfoVoLv, ref arrLv);
    }

    /// <summary>
    /// Walks the tiers from the last index down and returns the first tier value that all three
    /// levels reach, or -1. With tiers [1, 3, 5, 8] and levels [6, 5, 9], tier 8 fails on 6 and
    /// tier 5 is returned. With tiers in ascending order, this is the highest tier reached.
    /// </summary>
    int Return_Lv(ref int[] arrInfoVoLv,ref int[] arrLv)
    {
        for (int i = arrLv.Length - 1; i >= 0; i--)//从大到小比较，是否有该阶段
        {
            if (arrInfoVoLv[0] >= arrLv[i] && arrInfoVoLv[1] >= arrLv[i] && arrInfoVoLv[2] >= arrLv[i])
                return (arrLv[i]);//记录当前加成等级值
        }
        return -1;

    }

    /// <summary>
    /// Tag index, then the tag's pet-id record, then three petIDs, then three PetInfoVo entries. If
    /// the record is null, the ids stay String.Empty.
    /// </summary>
    void Get_tagIdx_infoVo(int tagIdx, ref PetInfoVo[] arrInfoVo,bool bReLife)
    {
        WanLingTabPetIdInfo wanLingIdInfo;
        GetWanLingInfoByTabIndex( out wanLingIdInfo, tagIdx, bReLife);
        string[] petIdArr = new string[] { String.Empty, String.Empty , String.Empty };
        GetThreePetIds(ref petIdArr, ref wanLingIdInfo);
        GetThreePetInfoVo(ref arrInfoVo, ref petIdArr);
    }

    void GetWanLingInfoByTabIndex(out WanLingTabPetIdInfo wanLingIdInfo, int idx,bool bReLife)
    {
        // Converts the 0-based tag to the 1-based index that the config lookup takes.
        wanLingIdInfo = PetConfigManager.GetWanLingIdInfoByIndex(idx + 1, bReLife);
    }

    void GetThreePetIds(ref string[] petIdArr, ref WanLingTabPetIdInfo wanLingIdInfo)
    {
        // Leaves all three ids unchanged when there is no record for the tag.
        if (wanLingIdInfo == null)
            return;
        petIdArr[0] = wanLingIdInfo.petId_1;
        petIdArr[1] = wanLingIdInfo.petId_2;
        petIdArr[2] = wanLingIdInfo.petId_3;
    }

    void GetThreePetInfoVo(ref PetInfoVo[] arrInfoVo, ref string[] petIdArr)
    {
        // Each slot is filled through GetPetVoByPetID, which returns a new default object instead
        // of null for a pet that is not owned.
        arrInfoVo[0] = GetPetVoByPetID(petIdArr[0]);
        arrInfoVo[1] = GetPetVoByPetID(petIdArr[1]);
        arrInfoVo[2] = GetPetVoByPetID(petIdArr[2]);
        foreach (PetInfoVo vo in arrInfoVo)
        {
            if (vo == null)
                return;
        }

    }

    /// <summary>
    /// 排序比较函数
    /// </summary>
    /// <param name="vo1"></param>
    /// <param name="vo2"></param>
    /// <returns></returns>
    public static int SortCompare(PetInfoVo vo1, PetInfoVo vo2)
    {
        // Writes cdRemainSeconds, and for ready pets fightValue, into both objects as a side
        // effect. If both are ready, the higher fight value comes first, with ties broken by petID
        // descending. Otherwise the shorter remaining time comes first, so -5 sorts before 30 and
        // a ready pet comes before one still cooling down.
        int compareNum = 0;
        long totleSeconds = GameDefine.GetTotleSeconds();
        vo1.cdRemainSeconds = vo1.lastRestTime + vo1.deadCD - totleSeconds;
        vo2.cdRemainSeconds = vo2.lastRestTime + vo2.deadCD - totleSeconds;
        if (vo1.cdRemainSeconds <= 0 && vo2.cdRemainSeconds <= 0)
        {
            PetConfigManager.GetFightValueByPetInfo(vo1, ref vo1.fightValue);
            PetConfigManager.GetFightValueByPetInfo(vo2, ref vo2.fightValue);
            if (vo2.fightValue != vo1.fightValue)
                compareNum = vo2.fightValue.CompareTo(vo1.fightValue);
            else
                compareNum = vo2.petID.CompareTo(vo1.petID);
        }
        else
            compareNum = vo1.cdRemainSeconds.CompareTo(vo2.cdRemainSeconds);
        return compareNum;
    }

    /// <summary>
    /// 根据视图索引比较
    /// </summary>
    /// <param name="vo1"></param>
    /// <param name="vo2"></param>
    /// <returns></returns>
    public static int SortCD(PetInfoVo vo1, PetInfoVo vo2)
    {
        // Orders by objIndex ascending, which is the pet's slot in view 12.
        int compareNum = 0;
        compareNum = vo1.objIndex.CompareTo(vo2.objIndex);
        return compareNum;
    }

    /// <summary>
    /// 根据出战状态比较
    /// </summary>
    /// <param name="vo1"></param>
    /// <param name="vo2"></param>
    /// <returns></returns>
    public static int SortByStatus(PetInfoVo vo1, PetInfoVo vo2)
    {
        // Orders by fightState ascending, so 0 comes before 1.
        int compareNum = 0;
        compareNum = vo1.fightState.CompareTo(vo2.fightState);
        return compareNum;
    }

    /// <summary>
    /// 排序宠物顺序 -- 已激活>可激活>未激活
    /// </summary>
    /// <param name="petVoDic"></param>
    /// <returns></returns>
    public static void SortPetShowOrder(ref Dictionary<String, PetInfoVo> petVoDic)
    {
        // Splits the pets into activated, activatable and the rest. Only the activated group is
        // sorted, using SortCompare. The caller's dictionary is then cleared and refilled group by
        // group; the last two groups keep the order in which they were enumerated.
        List<PetInfoVo> activePets = new List<PetInfoVo>();
        List<PetInfoVo> hasActPets = new List<PetInfoVo>();
        List<PetInfoVo> notActPets = new List<PetInfoVo>();

        foreach (KeyValuePair<string, PetInfoVo> kvp in petVoDic)
        {
            PetInfoVo petVO = kvp.Value;
            if (petVO.isActivated)//若伙伴已激活,通过自定义方法SortCompare排序
                activePets.Add(petVO);
            else if (CheckCanActivated(petVO))//若伙伴未激活但可达到条件激活
                hasActPets.Add(petVO);
            else
                notActPets.Add(petVO);
        }
        activePets.Sort(SortCompare);
        petVoDic.Clear();

        for (int i = 0; i < activePets.Count; i++)
        {
            petVoDic.Add(activePets[i].petID, activePets[i]);
        }
        for (int i = 0; i < hasActPets.Count; i++)
        {
            petVoDic.Add(hasActPets[i].petID, hasActPets[i]);
        }
        for (int i = 0; i < notActPets.Count; i++)
        {
            petVoDic.Add(notActPets[i].petID, notActPets[i]);
        }

    }

    /// <summary>
    /// 是否可激活
    /// </summary>
    /// <param name="petVo"></param>
    /// <returns></returns>
    public static bool CheckCanActivated(PetInfoVo petVo)
    {
        // A positive activeVipLevel means the role's VIP level must reach it, and with no role
        // object the result is false. Otherwise the bag must hold at least activeNum of
        // activeItem: needing 30 while holding 25 gives false.
        bool result = false;
        if (petVo.activeVipLevel > 0)
        {
            CRoleObject roleObj = ObjectManager.mRole;
            if (roleObj != null)
            {
                result = roleObj.VipLevel >= petVo.activeVipLevel;
            }
        }
        else
        {
            int curItemNum = PackageDataManager.Instance.GetItemCountByItemId(petVo.activeItem);
            int requestItemNum = petVo.activeNum;
            result = curItemNum >= requestItemNum;
        }

        return result;
    }
    /// <summary>
    /// -- 激活,升级,升阶,升星
    /// </summary>
    /// <param name="petVo"></param>
    /// <returns></returns>
    public static bool CheckCanOperated(PetInfoVo petVo)
    {
        // A pet that is not yet activated is checked the same way as CheckCanActivated. An
        // activated pet returns true if any upgrade path is possible: level-up, step-up, or
        // star-up below the maximum star.
        bool result = false;
        if (!petVo.isActivated)
        {
            if (petVo.activeVipLevel > 0)
            {
                CRoleObject roleObj = ObjectManager.mRole;
                if (roleObj != null)
                {
                    result = roleObj.VipLevel >= petVo.activeVipLevel;
                }
            }
            else
            {
                int curItemNum = PackageDataManager.Instance.GetItemCountByItemId(petVo.activeItem);
                int requestItemNum = petVo.activeNum;
                result = curItemNum >= requestItemNum;
            }
        }
        else
        {
            // CheckLevelStepCondition gates level-up on the pet's level being below the next
            // step's needPetLevel. If the next step needs level 40, a level-39 pet may level up
            // but a level-40 pet may not. Step-up then requires level 40 or above through
            // CheckStepLevelCondition.
            if (CheckLevelUpConsume(petVo) && CheckLevelUpLevel(petVo) && CheckLevelStepCondition(petVo))
                return true;
            if (CheckStetUpConsume(petVo) && CheckStepLevelCondition(petVo))
                return true;
            if (CheckStarUpConsume1(petVo) && CheckStarUpConsume2(petVo) && CheckMaxStar(petVo))
                return true;
        }
        return result;
    }
    /// <summary>
    /// 检测是否满足升级消耗
    /// </summary>
    /// <param name="petVo"></param>
    /// <returns></returns>
    public static bool CheckLevelUpConsume(PetInfoVo petVo)
    {
        // The cost comes from the next level's row; if there is no row, the result is false. After
        // relife the cost is scaled by upRelifeRate and rounded up, so 10 × 1.25 = 12.5 becomes
        // 13.
        if (petVo == null)
            return false;
        PetLevelUp levelUpInfo = PetConfigManager.GetLevelInfoByIDAndLevel(petVo.petID, petVo.level + 1);
        if (levelUpInfo != null)
        {
            int curItemNum = PackageDataManager.Instance.GetItemCountByItemId(levelUpInfo.consumeItem);
			int requestItemNum = 0;
            if (petVo.reLifeLv == 0)
                requestItemNum = levelUpInfo.consumeItemN;
            else
                requestItemNum = (int)(Math.Ceiling(System.Convert.ToDouble(levelUpInfo.consumeItemN * levelUpInfo.upRelifeRate)));
            if (curItemNum >= requestItemNum)
                return true;
        }
        return false;
    }
    /// <summary>
    /// 检测是否满足升级等级
    /// </summary>
    /// <param name="petVo"></param>
    /// <returns></returns>
    public static bool CheckLevelUpLevel(PetInfoVo petVo)
    {
        // The role must be at least one level above the pet: a level-20 pet needs a role of level
        // 21 or higher. With no role object the result is false.
        if (petVo == null)
            return false;
        CGameObject role = ObjectManager.mRole;
        if (role != null)
        {
            int roleLevel = role.mLevel;
            if (roleLevel >= petVo.level + 1)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 检测是否满足升级阶条件
    /// </summary>
    /// <param name="petVo"></param>
    /// <returns></returns>
    public static bool CheckLevelStepCondition(PetInfoVo petVo)
    {
        // Returns false when there is no next step row, which blocks level-up in CheckCanOperated.
        if (petVo == null)
            return false;
        PetStepsUp levelStepUpInfo = PetConfigManager.GetStepsInfoByIDAndStepsLevel(petVo.petID, petVo.stepLevel + 1);
        if (levelStepUpInfo == null)
            return false;
        if (petVo.level < levelStepUpInfo.needPetLevel)
            return true;
        return false;
    }
    /// <summary>
    /// 检测是否满足升阶消耗
    /// </summary>
    /// <param name="petVo"></param>
    /// <returns></returns>
    public static bool CheckStetUpConsume(PetInfoVo petVo)
    {
        // Compares the bag count of the next step's consumeItem with consumeItemN. No next step
        // row gives false.
        if (petVo == null)
            return false;
        PetStepsUp stetUpInfo = PetConfigManager.GetStepsInfoByIDAndStepsLevel(petVo.petID, petVo.stepLevel + 1);
        if (stetUpInfo != null)
        {
            int curItemNum = PackageDataManager.Instance.GetItemCountByItemId(stetUpInfo.consumeItem);
            int requestItemNum = stetUpInfo.consumeItemN;
            if (curItemNum >= requestItemNum)
                return true;
        }
        return false;
    }
    /// <summary>
    /// 检测是否满足升阶条件
    /// </summary>
    /// <param name="petVo"></param>
    /// <returns></returns>
    public static bool CheckStepLevelCondition(PetInfoVo petVo)
    {
        // The pet must have reached the next step's needPetLevel; with no next step row the result
        // is false.
        PetStepsUp stepsUpInfo = PetConfigManager.GetStepsInfoByIDAndStepsLevel(petVo.petID, petVo.stepLevel + 1);
        if (stepsUpInfo == null)
            return false;
        if (petVo.level >= stepsUpInfo.needPetLevel)
            return true;
        return false;
    }

    /// <summary>
    /// 检测是否满足升星材料1消耗
    /// </summary>
    /// <param name="petVo"></param>
    /// <returns></returns>
    public static bool CheckStarUpConsume1(PetInfoVo petVo)
    {
        // Checks the first material for star starLevel + 1. No row for that star gives false.
        PetStarUp stepUpInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel + 1);
        if (stepUpInfo != null)
        {
            int curItemNum = PackageDataManager.Instance.GetItemCountByItemId(stepUpInfo.consumeItem);
            int requestItemNum = stepUpInfo.consumeItemN;
            return curItemNum >= requestItemNum;
        }
        return false;
    }
    /// <summary>
    /// 检测是否满足升星材料2消耗
    /// </summary>
    /// <param name="petVo"></param>
    /// <returns></returns>
    public static bool CheckStarUpConsume2(PetInfoVo petVo)
    {
        // Checks the second material (consumeItem2 and consumeItemN2) from the same star row.
        PetStarUp stepUpInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel + 1);
        if (stepUpInfo != null)
        {
            int curItemNum = PackageDataManager.Instance.GetItemCountByItemId(stepUpInfo.consumeItem2);
            int requestItemNum = stepUpInfo.consumeItemN2;
            return curItemNum >= requestItemNum;
        }
        return false;
    }

    /// <summary>
    /// 检测是否满足红星升星材料1消耗
    /// </summary>
    /// <param name="petVo"></param>
    /// <returns></returns>
    public static bool CheckRedStarUpConsume1(PetInfoVo petVo)
    {
        // Looks up the star row at reRedStarLv + 1 and checks its red material fields instead of
        // the normal ones.
        PetStarUp stepUpInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.reRedStarLv + 1);
        if (stepUpInfo != null)
        {
            int curItemNum = PackageDataManager.Instance.GetItemCountByItemId(stepUpInfo.redconsumeItem);
            int requestItemNum = stepUpInfo.redconsumeItemN;
            return curItemNum >= requestItemNum;
        }
        return false;
    }
    /// <summary>
    /// 检测是否满足红星升星材料2消耗
    /// </summary>
    /// <param name="petVo"></param>
    /// <returns></returns>
    public static bool CheckRedStarUpConsume2(PetInfoVo petVo)
    {
        // Checks the second red material from the same row as CheckRedStarUpConsume1.
        PetStarUp stepUpInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.reRedStarLv + 1);
        if (stepUpInfo != null)
        {
            int curItemNum = PackageDataManager.Instance.GetItemCountByItemId(stepUpInfo.redconsumeItem2);
            int requestItemNum = stepUpInfo.redconsumeItemN2;
            return curItemNum >= requestItemNum;
        }
        return false;
    }

    /// <summary>
    /// 检测是否未达最大星级
    /// </summary>
    /// <param name="petVo"></param>
    /// <returns></returns>
    public static bool CheckMaxStar(PetInfoVo petVo)
    {
        // Strictly less than the maximum, so a pet already at maxStarLevel cannot star up.
        return (petVo.starLevel < petVo.maxStarLevel);
    }
}

/// <summary>
/// A plain holder that pairs a role name with a pet's petID and petUID strings, all set through the
/// constructor.
/// </summary>
public class RoleExploreStruct
{
    public string roleName;
    public string petID;
    public string petUID;

    public RoleExploreStruct(string strRoleName, string strPetId, string strPetUID)
    {
        roleName = strRoleName;
        petID = strPetId;
        petUID = strPetUID;
    }
}
