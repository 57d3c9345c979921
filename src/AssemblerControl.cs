/*
 * Builds the on-screen model of a scene object from parts that load separately: body, mount,
 * weapon, wing and statue base. Each load is asynchronous and stores its instance on the
 * CGameObject. Each part's completion callback asks CanAssemeble whether every requested part is
 * now present, and the callback of the last part to arrive runs AssembleElements, which parents
 * and attaches everything to root. Assemble starts the body load at once and queues mount, weapon
 * and wing on frame triggers 1, 2 and 3. The mstrAssemble* fields hold the wanted ids and the
 * matching object fields hold the loaded instances, so that pair drives both change detection and
 * readiness. Static state caps how many non-role objects show wing models, using a per-quality
 * config value, and the nested AssembleRole collects a standalone role whose five parts fire a
 * callback once all have been set.
 */
using System;
using ZenvaLor.Interface;
using UnityEngine;
using Object = UnityEngine.Object;
	public class AssemblerControl
	{
		/// <summary>
		/// Number of wing models in use. Only AddUseWingCount and DelUseWingCount change it, and
		/// only ClearWingModelCount resets it; nothing here clamps it, so callers keep it balanced
		/// by pairing each add with one delete.
		/// </summary>
		private static int mWingModelCount = 0;
		/// <summary>
		/// Cap compared against mWingModelCount for non-role objects. It stays 5 until
		/// QualityChange finds a valid entry for the current image quality.
		/// </summary>
		private static int mWingModelMaxCount = 5;
		/// <summary>
		/// While set, CanAssembleWingModel refuses every object, roles included.
		/// </summary>
		private static bool mbNationWarScene = false;

		public AssemblerControl() { }

		/// <summary>
		/// Names given to loaded part instances: a mount is renamed "Horse" and a body "FBX", and a
		/// weapon gets root.name followed by "WEAPON". These are plain static fields, so assigning
		/// to them changes the names used from then on.
		/// </summary>
		public static string HORSE = "Horse";
		public static string FBX = "FBX";
		public static string WEAPON = "WEAPON";
		public static string SHADOW = "FakePointLightMap";
		public static string WING = "WING";
		public static string WINGMODEL = "WINGMODEL";
		public static string STATUEBASE = "StatueBase";
		/// <summary>
		/// 清除翅膀计数
		/// </summary>
		public static void ClearWingModelCount()
		{
			mWingModelCount = 0;
		}
		/// <summary>
		/// 使用翅膀计数+1
		/// </summary>
		public static void AddUseWingCount()
		{
			mWingModelCount += 1;
		}
		/// <summary>
		/// 使用翅膀计数-1
		/// </summary>
		public static void DelUseWingCount()
		{
			mWingModelCount -= 1;
		}
		/// <summary>
		/// 设置是否国战场景
		/// </summary>
		/// <param name="bInNationWarScene"></param>
		public static void SetNationWarScene(bool bInNationWarScene)
		{
			mbNationWarScene = bInNationWarScene;
		}
		/// <summary>
		/// 判断是否可以组装翅膀
		/// </summary>
		public static bool CanAssembleWingModel(CGameObject cobj)
		{
			// The checks run in a fixed order: a null object is refused first, then the nation-war
			// flag refuses everything. A CRoleObject is then allowed whatever the count. Any other
			// object passes only while the count is below the cap, so with a cap of 5 a count of 4
			// gives true and a count of 5 gives false.
			if (cobj == null)
				return false;
			if (mbNationWarScene)
				return false;
			if (cobj is CRoleObject)
				return true;
			return mWingModelCount < mWingModelMaxCount;
		}
		/// <summary>
		/// 增加SystemSetting 画质设置回调
		/// </summary>
		public static void AddListener()
		{
			// QualityChange runs once right after registration, so the cap matches the current
			// quality without waiting for the first quality change.
			SystemSetting.imageQualityCallback.AppendCalls(new UserDelegate.OnCallBack(QualityChange));
			QualityChange();
		}
		/// <summary>
		/// 画质变化
		/// </summary>
		public static void QualityChange(params object[] args)
		{
			// The config value is a comma-separated list indexed by SystemSetting.ImageQuality.
			// For example "1,3,5" at quality 2 sets the cap to 5. An empty value, or a quality
			// outside the list, leaves the cap and all wing models unchanged, and int.Parse throws
			// if the chosen entry is not a number.
			string qualityStr = GameConfigManager.GetConfigDataById("Quality_WingModel");
			if (!string.IsNullOrEmpty(qualityStr))
			{
				string[] qs = qualityStr.Split(',');
				if ((int)SystemSetting.ImageQuality >= 0 && (int)SystemSetting.ImageQuality < qs.Length)
				{
					mWingModelMaxCount = int.Parse(qs[(int)SystemSetting.ImageQuality]);
					// Once the cap changes, every non-role object rebuilds its wing model so the
					// new limit applies at once.
					SetAllObjectWingModel();
				}
			}
		}
		/// <summary>
		/// 设置Object的WingModel
		/// </summary>
		public static void SetAllObjectWingModel()
		{
			// Roles are skipped because CanAssembleWingModel lets them through regardless of the
			// cap.
			foreach (CGameObject cobj in ObjectManager.mObjects.Values)
			{
				if (cobj is CRoleObject)
					continue;
				cobj.BuildWingModel();
			}
		}
		
		/// <summary>
		/// 组装坐骑
		/// </summary>
		/// <param name="root"></param>
		/// <param name="DataObj"></param>
		public static void AssembleHorse(GameObject root, CGameObject DataObj,IGameSceneObj SceneObj)
		{
			// Resolves the wanted mount, loads it when it differs from what the object already
			// records, and dismounts when none is wanted.
			if(root==null||DataObj==null||SceneObj==null)
				return;
			string rideId=string.Empty;
			int rideIndex=-1;
			// A task-model or transformed object (see bTaskModel) leaves rideId empty and
			// rideIndex at -1, so the code below takes the dismount branch.
			if (!bTaskModel(DataObj))
			{
				if (CNpcObject.bobjIsPatrolNpc(DataObj))
				{
					CNpcObject npcObj=DataObj as CNpcObject;
					rideId=npcObj.mNpcInfo.strActivatedRide;
					rideIndex=npcObj.mNpcInfo.iRideSurfaceIndex;
				}
				else
				{
					SceneObj.QueryPropString("ActivatedRide",ref rideId);
					SceneObj.QueryPropInt("RideSurfaceIndex",ref rideIndex);
				}
			}
			// A mount counts as wanted only with a non-empty id and an index of 0 or more. For
			// example, id "r1" with index -1 is treated as no mount.
			if(!string.IsNullOrEmpty(rideId)&&rideIndex>-1)
			{
				// A change in either the id or the surface index triggers a reload. The new values
				// are recorded before the load starts, so a repeat call while the load is in
				// flight sees no change and does not request it again.
				if(rideId!=DataObj.mstrAssembleHorse||rideIndex!=DataObj.miRideSurfaceIndex)
				{
					DataObj.mstrAssembleHorse=rideId;
					DataObj.miRideSurfaceIndex=rideIndex;
					// The ride id and surface index map to a model id, and the asset path is
					// OtherPath followed by that id.
					string id=MountManager.GetRideModelId(rideId, rideIndex);
					string model = UtilTools.StringBuilder(ResourceDefine.OtherPath,id);
					DataObj.mbAssembleComplete=false;
					// The three trailing arguments come back to OnLoadHorseModeComplete as
					// args[0..2], in the order DataObj, model path, root.
					ResourceManager.LoadModel(model, id, OnLoadHorseModeComplete,true,DataObj,model,root);
				}
			}
			else
			{
                // The dismount work runs only when a mount was recorded, so repeated calls with no
                // mount do nothing. miRideSurfaceIndex keeps its old value.
                if(DataObj.mstrAssembleHorse!=string.Empty)
				{
					DataObj.mstrAssembleHorse=string.Empty;
                    GameObjectManager.RemoveModelData(DataObj.mstrIdent, GameBatch.ModelType.MOUNT);
                    DataObj.DownHorse();
				}
			}
		}
		/// <summary>
		/// 加载坐骑
		/// </summary>
		/// <param name="HorseMode"></param>
		/// <param name="args"></param>
		static void OnLoadHorseModeComplete(GameObject HorseMode, params object[] args)
		{
			// The args must match what AssembleHorse passed: exactly three entries, in the order
			// DataObj, model, root.
			if(args!=null&&args.Length==3)
			{
				CGameObject DataObj=args[0] as CGameObject;
				string model=args[1] as string;
				GameObject root=args[2] as GameObject;
				if(!string.IsNullOrEmpty(model)&&root!=null)
				{
					// If the object is gone or has been marked not assemblable, the new instance
					// goes back to the pool and DelUnuseRes releases every part the object still
					// holds.
					if (DataObj == null || DataObj.mbCanAssemble == false)
					{
						CacheObjects.DestoryPoolObject(HorseMode);
                        DelUnuseRes(DataObj);
                        LogSystem.LogWarning("AssemblerControl::OnLoadHorseModeComplete DataObj is null ", model);
                        return;
					}
					if (HorseMode != null)
					{
                        UtilTools.SetLayer(HorseMode, LayerMask.NameToLayer("Player"));
						// Before the old mount is detached and returned to the pool, the role node
						// is moved back off it.
						if (DataObj.mHorse != null)
						{
							DataObj.MoveRoleNodeBack();
							DataObj.mHorse.transform.parent = null;
							CacheObjects.DestoryPoolObject(DataObj.mHorse);
							DataObj.mHorse = null;
						}
						DataObj.mHorse = HorseMode;
                        // The mount stays inactive until AssembleElements parents and activates
                        // it, so it never shows on its own before the other parts are ready.
                        GameObjectUtils.SetActive(DataObj.mHorse, false);
                        DataObj.mHorse.name = HORSE;
						GameObjectManager.AddModelData(DataObj.mstrIdent, GameBatch.ModelType.MOUNT, model, DataObj);
                        LockModelLoadEffects(HorseMode);
						// If some other requested part is still loading, assembly waits, and the
						// callback of the last part to arrive runs it.
						if (CanAssemeble(DataObj))
						{
							AssembleElements(root, DataObj);
						}
					}
					else
					{
						LogSystem.LogWarning("AssembleHorse LoadAsset",model,"is null");
					}
				}
			}
		}
		/// <summary>
		/// Maps a clothing equip id to the model for this character's sex and job. It returns res
		/// unchanged when there is no equip id or no ModelInfo for res. GetModelID can return an
		/// empty string, and AssembleFBX then falls back to the plain Resource value.
		/// </summary>
		public static string GetCloth(string res, string equipID)
		{
			if (string.IsNullOrEmpty(equipID))
				return res;
			ModelInfo ModelInfo = RoleConfigManager.GetModelInfo(res);
			if (ModelInfo == null)
				return res;
            return GetModelID(ModelInfo, equipID);
        }
        /// <summary>
        /// Unlike GetCloth, there is no early return for an empty equip id: it is passed on to
        /// GetModelID as it is. The result is empty when res has no ModelInfo.
        /// </summary>
        public static string GetWingModel(string res, string strEquipWing)
        {
            ModelInfo ModelInfo = RoleConfigManager.GetModelInfo(res);
            if (ModelInfo == null)
                return string.Empty;
            return GetModelID(ModelInfo, strEquipWing);
        }
        
        /// <summary>
        /// A non-empty strWeaponModel is returned verbatim as the model id, with no equip lookup.
        /// Otherwise the default equip id from the model info is mapped through GetModelID.
        /// </summary>
        public static string GetWeaponModel(string res, string strWeaponModel)
        {
            if (!string.IsNullOrEmpty(strWeaponModel))
            {
                return strWeaponModel;
            }
            ModelInfo ModelInfo = RoleConfigManager.GetModelInfo(res);
            if (ModelInfo == null)
                return string.Empty;
            return GetModelID(ModelInfo, ModelInfo.strEquipID);
        }

        /// <summary>
        /// iSex 1 selects the Male model columns and iSex 2 the Female ones. GetIndexByJob chooses
        /// column 1, 2 or 3; for example iSex 2 with index 3 returns strOriFemaleModel3. Any other
        /// index logs a warning and returns empty, and any other sex returns empty without a
        /// warning.
        /// </summary>
        static string GetModelID(ModelInfo mInfo, string equipID)
        {
            var equipInfoData = ItemManager.GetEquipItemInfo(equipID);
            if (mInfo != null && equipInfoData != null)
            {
                int iSex = mInfo.iSex;
                int iJob = mInfo.iJob;
                int index = ItemManager.GetIndexByJob(iJob, equipInfoData.iClasslimit);
                if (iSex == 1)
                {
                    if (index == 1)
                        return equipInfoData.strOriMaleModel1;
                    else if (index == 2)
                        return equipInfoData.strOriMaleModel2;
                    else if (index == 3)
                        return equipInfoData.strOriMaleModel3;
                    else
                        LogSystem.LogWarning("could not get index ", iJob, "!=", equipInfoData.iClasslimit);

                }
                else if (iSex == 2)
                {
                    if (index == 1)
                        return equipInfoData.strOriFemaleModel1;
                    else if (index == 2)
                        return equipInfoData.strOriFemaleModel2;
                    else if (index == 3)
                        return equipInfoData.strOriFemaleModel3;
                    else
                        LogSystem.LogWarning("could not index ", iJob, "!=", equipInfoData.iClasslimit);
                }
            }
            return string.Empty;
        }
		/// <summary>
		/// 是否组装
		/// </summary>
		/// <param name="type"></param>
		/// <param name="SceneObj"></param>
		/// <returns></returns>
		public static bool IsAssmbler(int type,IGameSceneObj SceneObj)
		{
			// Decides whether an object is built from equip-driven parts (body by cloth, weapon,
			// wing) rather than from one fixed model.
			if(SceneObj==null)
				return false;
			// A player qualifies only when untransformed: ChangeSkin must be 0 and must have no
			// ChangeList model. For example, ChangeSkin 0 with no list entry gives true, and
			// ChangeSkin 7 gives false. A null ChangeList gives false.
			if(type==(int)CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)// 玩家
			{
				string res=string.Empty;
				int usechangeskin=0;
				SceneObj.QueryPropInt("ChangeSkin",ref usechangeskin);
				if(ShapeChangeDataManager.ChangeList==null){
					return false;
				}
				if(ShapeChangeDataManager.ChangeList.ContainsKey(usechangeskin)&&ShapeChangeDataManager.ChangeList[usechangeskin]!=null)
				{
					res=ShapeChangeDataManager.ChangeList[usechangeskin].ModelId;
				}
				return string.IsNullOrEmpty(res)&&usechangeskin==0;
			}
			else if(type==(int)CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC)// NPC
			{
				// An NPC qualifies only with a non-empty Resource and ChangeSkin 0, and its Script
				// must be "BattleNpc" or "GuildTeamCall". Every other object type gives false.
				string res=string.Empty;
				SceneObj.QueryPropString("Resource",ref res);
				if(string.IsNullOrEmpty(res))
				{
					return false;
				}
				string script=string.Empty;
				if(type==(int)CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC)
				{
					int usechangeskin=0;
					SceneObj.QueryPropInt("ChangeSkin",ref usechangeskin);
					if(usechangeskin!=0)
						return false;
					if(SceneObj.QueryPropString("Script",ref script))
					{
						if(script.Equals("BattleNpc")||script.Equals("GuildTeamCall")){
							return true;
						}
					}

				}
				return false;
			}
			return false;
		}
		/// <summary>
		/// 组装身体
		/// </summary>
		/// <param name="root"></param>
		/// <param name="DataObj"></param>
		public static void AssembleFBX(GameObject root, CGameObject DataObj,IGameSceneObj SceneObj)
		{
			// Resolves the body model path for the object's type and starts loading it when it
			// differs from the recorded body.
			if(root==null||DataObj==null||SceneObj==null)
				return;
			string res=string.Empty;
			string cloth=string.Empty;
			string actRes=string.Empty;
			int type=0;
			// When the Type property is missing, res stays empty and no body load happens.
			if(SceneObj.QueryPropInt("Type",ref type))
			{
				//玩家
				if(IsAssmbler(type, SceneObj))
				{
					//玩家模型ID
					SceneObj.QueryPropString("Resource",ref res);
					//主角装备
					SceneObj.QueryPropString("Cloth",ref cloth);
					// The cloth equip id is mapped to a sex- and job-specific model. If nothing
					// maps, the next line falls back to the plain Resource value.
					res=GetCloth(res,cloth);
					// 没装备转主角衣服
					if(string.IsNullOrEmpty(res))
						SceneObj.QueryPropString("Resource",ref res);
					// 活动变身模型
					int usechangeskin=0;
					SceneObj.QueryPropInt("ChangeSkin",ref usechangeskin);
					if(usechangeskin!=0)
					{
						PigChangeSkinDataManager.PigInfo pigInfo= PigChangeSkinDataManager.GetModelInfoById(usechangeskin);
						if(pigInfo!=null)
						{
							res=pigInfo.modelPath;
							if(string.IsNullOrEmpty(res))
							{
								res=UtilTools.StringBuilder(ResourceDefine.NPCPath,pigInfo.modelName);
							}
						}
					}
				}
				else if(type==(int)CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC)
				{
                    // NPCs that are not equip-assembled: statue NPCs are built like players from
                    // Resource, Cloth and Wing, and other NPCs use their fixed mstrModel path.
                    CNpcObject NpcObj = DataObj as CNpcObject;
                    if (NpcObj != null && NpcObj.mNpcInfo != null)
                    {
                        var NpcInfo = NpcObj.mNpcInfo;
                        if (NpcInfo.strScript == "StatueNpc")
                        {
                            SceneObj.QueryPropString("Resource", ref res);
                            SceneObj.QueryPropString("Cloth", ref cloth);
                            res = GetCloth(res, cloth);
                            string strEquipWing = string.Empty;
                            SceneObj.QueryPropString("Wing", ref strEquipWing);
                            if (!string.IsNullOrEmpty(strEquipWing))
                                DataObj.mstrAssembleWing = UtilTools.StringBuilder(ResourceDefine.WeaponPath, GetWingModel(res, strEquipWing));
                            // Recording the body before the weapon and wing loads start makes
                            // CanAssemeble wait for the body if those loads finish first. res then
                            // gains the ObjectPath prefix, so the comparison further down still
                            // differs and the body load starts.
                            DataObj.mstrAssembleModel = res;
                            AssembleWeapon(root, DataObj, SceneObj);
                            AssembleWing(root, DataObj, SceneObj);
                            // Only StatueNpc gets a pedestal here, scaled through
                            // AssembleStatueBase. UnitStatueNpc gets weapon and wing but no base
                            // in this method.
                            AssembleStatueBase(root, DataObj, SceneObj);
                            res = UtilTools.StringBuilder(ResourceDefine.ObjectPath, res);
                        }
                        else if(NpcInfo.strScript == "UnitStatueNpc")
                        {
                            SceneObj.QueryPropString("Resource", ref res);
                            SceneObj.QueryPropString("Cloth", ref cloth);
                            res = GetCloth(res, cloth);
                            string strEquipWing = string.Empty;
                            SceneObj.QueryPropString("Wing", ref strEquipWing);
                            if (!string.IsNullOrEmpty(strEquipWing))
                                DataObj.mstrAssembleWing = UtilTools.StringBuilder(ResourceDefine.WeaponPath, GetWingModel(res, strEquipWing));
                            DataObj.mstrAssembleModel = res;
                            AssembleWeapon(root, DataObj, SceneObj);
                            AssembleWing(root, DataObj, SceneObj);
                            res = UtilTools.StringBuilder(ResourceDefine.ObjectPath, res);
                        }
                        else
                            res = DataObj.mstrModel;

                        // The NPC's collision size comes from its NPC info whenever a dynamic unit
                        // exists.
                        if (DataObj.mDynamicUnit != null)
                            DataObj.mDynamicUnit.collisionSize = NpcInfo.iCollideRadius;
                    }
					// A non-zero ChangeSkin replaces the NPC body with the transformation model:
					// PigInfo.modelPath if that is set, otherwise NPCPath followed by modelName.
					int usechangeskin=0;
					SceneObj.QueryPropInt("ChangeSkin",ref usechangeskin);
					if(usechangeskin!=0)
					{
						PigChangeSkinDataManager.PigInfo pigInfo= PigChangeSkinDataManager.GetModelInfoById(usechangeskin);
						if(pigInfo!=null)
						{
							res=pigInfo.modelPath;
							if(string.IsNullOrEmpty(res))
							{
								res=UtilTools.StringBuilder(ResourceDefine.NPCPath,pigInfo.modelName);
							}
						}
					}
				}
				else
				{
					// Every remaining case, including a transformed player, uses the ChangeList
					// model under NPCPath, and only when ChangeSkin is non-zero. With no list
					// entry res stays empty and the current body is kept; a null ChangeList
					// returns before any load.
					int usechangeskin=0;
					SceneObj.QueryPropInt("ChangeSkin",ref usechangeskin);
					if(ShapeChangeDataManager.ChangeList==null)
						return ;
					if(ShapeChangeDataManager.ChangeList.ContainsKey(usechangeskin)&&ShapeChangeDataManager.ChangeList[usechangeskin]!=null)
					{
						actRes=ShapeChangeDataManager.ChangeList[usechangeskin].ModelId;
					}
					if(usechangeskin!=0&&!string.IsNullOrEmpty(actRes))
					{
						res=UtilTools.StringBuilder(ResourceDefine.NPCPath,actRes);
					}
				}
			}
			// The recorded value is updated before the async load so repeat calls do not reload.
			// Equip-assembled objects store the bare id and load ObjectPath plus id: for example,
			// res "abc" is stored as "abc" and loaded from ObjectPath + "abc", so the next call
			// with "abc" matches and is skipped. Other objects already hold a full path.
			if(!string.IsNullOrEmpty(res) && res != DataObj.mstrAssembleModel)
			{
				DataObj.mstrAssembleModel = res;
				string mode=string.Empty;
				if(IsAssmbler(type,SceneObj))
				{
					mode = UtilTools.StringBuilder(ResourceDefine.ObjectPath,res);
				}
				else
				{
					mode = res ;
				}
				DataObj.mbAssembleComplete=false;
				// The arguments come back to OnLoadFBXModeComplete as DataObj, model path, root.
				ResourceManager.LoadModel(mode, string.Empty, OnLoadFBXModeComplete,true,DataObj,mode,root);
			}
		}
		/// <summary>
		/// 加载身体模型
		/// </summary>
		/// <param name="FBXMode"></param>
		/// <param name="args"></param>
		static void OnLoadFBXModeComplete(GameObject FBXMode, params object[] args)
		{
			if(args!=null&&args.Length==3)
			{
				CGameObject DataObj=args[0] as CGameObject;
				string model=args[1] as string;
				GameObject root=args[2] as GameObject;
				if(!string.IsNullOrEmpty(model)&&root!=null)
				{
					if (DataObj == null)
					{
						CacheObjects.DestoryPoolObject(FBXMode);
                        if (!CNpcObject.bObjIsPet(DataObj))
                        {
                            GameObjectManager.RemoveModelData(DataObj.mstrIdent, GameBatch.ModelType.MODEL);
                        }
                        else
                        {
                            GameObjectManager.RemoveModelData(DataObj.mstrIdent, GameBatch.ModelType.PET);
                        }
						LogSystem.LogWarning("AssemblerControl::OnLoadFBXModeComplete DataObj is null ", model);
						return;
					}
					if (FBXMode != null)
					{
						// RemoveAttackPointChild unparents and deactivates anything attached to
						// the old body without destroying it, so an existing weapon or wing
						// survives and can be reattached to the new body. The name height is
						// restored before the old body is pooled.
						if (DataObj.AssembFBX != null)
						{
                            AssemblerControl.RemoveAttackPointChild(DataObj.AssembFBX);
                            DataObj.ReverRoleNameHeight();
							DataObj.AssembFBX.transform.parent = null;
							CacheObjects.DestoryPoolObject(DataObj.AssembFBX);
							DataObj.AssembFBX = null;
						}
						DataObj.AssembFBX = FBXMode;
						DataObj.GetHeadPointObj();
						if (DataObj.AssembFBX != null)
						{
							DataObj.AssembFBX.name = FBX;
							DataObj.SetRoleNameHeight(DataObj.AssembFBX);
                            // The body is recorded under the PET model type for pets and the MODEL
                            // type for everything else.
                            if (!CNpcObject.bObjIsPet(DataObj))
                            {
                                GameObjectManager.AddModelData(DataObj.mstrIdent, GameBatch.ModelType.MODEL, model, DataObj);
                            }
                            else
                            {
                                GameObjectManager.AddModelData(DataObj.mstrIdent, GameBatch.ModelType.PET, model, DataObj);
                            }
							LockModelLoadEffects(DataObj.AssembFBX);
							if (CanAssemeble(DataObj))
							{
                                AssembleElements(root, DataObj);
							}
						}
                        // This runs whenever a body arrives, even if assembly is still waiting on
                        // other parts; the method returns early for anything but players.
                        AssemFashionPhantomEffect(DataObj, root);
					}
					else
					{
						// A failed body load marks the object not assemblable and releases all
						// parts. Part callbacks still pending check mbCanAssemble and then discard
						// whatever they load.
						DataObj.mbCanAssemble=false;
						DelUnuseRes(DataObj);
						LogSystem.LogWarning("Res not found ", model);
					}
				}
			}
		}

        public static void AssemFashionPhantomEffect(CGameObject cObj, GameObject root, System.Action<GameObject> callback=null)
        {
            // Only players with a data object get the effect; the ids come from the
            // ClothPhantomEffect property.
            if (root == null || cObj == null || cObj.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER || cObj.mDataObject == null)
                return;
            string strClothPhantomId = string.Empty;
            cObj.mDataObject.QueryPropString("ClothPhantomEffect", ref strClothPhantomId);
            LoadFashionPhantomEffect(root, strClothPhantomId, callback);
        }

        /// <summary>
        /// Keeps a "ClothPhantomEffect" child under root holding the effect for the given ids,
        /// creating, refilling or emptying it as needed.
        /// </summary>
        public static void LoadFashionPhantomEffect(GameObject root, string strClothPhantomId, System.Action<GameObject> callback = null)
        {
            if (root == null)
                return;
            if (!string.IsNullOrEmpty(strClothPhantomId))
            {
                // The ids are comma-separated. The first entry whose data has a non-empty
                // PhantomEffectId and whose ID equals strClothPhantomId supplies the effect.
                string[] strClothPhantomSplitIds = UtilTools.Split(strClothPhantomId, ',');
                string StrPhantomEffectId = string.Empty;
                for (int i = 0; i < strClothPhantomSplitIds.Length; i++)
                {
                    FashionphantomDataVo data = CharacterDataManager.GetFashionphantomDataById(strClothPhantomSplitIds[i]);
                    if (data != null && data.ID == strClothPhantomId && !string.IsNullOrEmpty(data.PhantomEffectId))
                    {
                        StrPhantomEffectId = data.PhantomEffectId;
                        break;
                    }
                }
                // An existing holder always has its old effects cleared. It is reset to root's
                // origin at scale 2 with the Spawn tag and root's layer, and it gets a new effect
                // only when one was found.
                Transform tf = root.transform.FindChild("ClothPhantomEffect");
                if (tf != null)
                {
                    if (tf.childCount > 0)
                    {
                        for (int i = 0; i < tf.childCount; i++)
                        {
                            CacheObjects.DestoryObject(tf.GetChild(i).gameObject);
                        }
                    }
                    if (!string.IsNullOrEmpty(StrPhantomEffectId))
                    {
                        tf.name = "ClothPhantomEffect";
                        tf.transform.parent = root.transform;
                        tf.transform.localPosition = Vector3.zero;
                        tf.transform.localScale = Vector3.one * 2;
                        tf.tag = "Spawn";
                        tf.gameObject.layer = root.layer;
                        UtilTools.InstantiateEffect(tf.transform, UtilTools.StringBuilder(ResourceDefine.EffectSkillOtherPath, StrPhantomEffectId), Vector3.one, Vector3.zero, tf.gameObject.layer, callback);
                    }
                }
                else if(!string.IsNullOrEmpty(StrPhantomEffectId))
                {
                    // With no holder, one is created only when an effect was found, so objects
                    // without an effect get no empty holder.
                    GameObject effectRoot = new GameObject();
                    effectRoot.name = "ClothPhantomEffect";
                    effectRoot.transform.parent = root.transform;
                    effectRoot.transform.localPosition = Vector3.zero;
                    effectRoot.transform.localScale = Vector3.one * 2;
                    effectRoot.tag = "Spawn";
                    effectRoot.layer = root.layer;
                    UtilTools.InstantiateEffect(effectRoot.transform, UtilTools.StringBuilder(ResourceDefine.EffectSkillOtherPath, StrPhantomEffectId), Vector3.one, Vector3.zero, effectRoot.layer, callback);
                }
            }
            else
            {
                // An empty id list clears the holder's effects but keeps the holder itself.
                Transform tf = root.transform.FindChild("ClothPhantomEffect");
                if (tf != null)
                {
                    for (int i = 0; i < tf.childCount; i++)
                    {
                        Transform tempTf = tf.GetChild(i);
                        if (tempTf != null)
                        {
                            CacheObjects.DestoryObject(tempTf.gameObject);
                        }
                    }
                }
            }
        }
        #region [=====删除无用组装对象===]

        /// <summary>
        /// Releases every loaded part: body, weapon (plus the left copy for double weapons), wing,
        /// wing model and mount. Each is removed from GameObjectManager's model data under its type
        /// and returned to the pool. Null fields are skipped, and the mstrAssemble* ids are left as
        /// they are.
        /// </summary>
        public static void DelUnuseRes(CGameObject cobj)
        {
            if (cobj == null)
                return;
            if (cobj.AssembFBX != null)
            {
                GameObjectManager.RemoveModelData(cobj.mstrIdent, GameBatch.ModelType.MODEL);
                CacheObjects.DestoryPoolObject(cobj.AssembFBX);
                cobj.AssembFBX = null;
            }
            if (cobj.moWeapon != null)
            {
                GameObjectManager.RemoveModelData(cobj.mstrIdent, GameBatch.ModelType.WEAPON);
                CacheObjects.DestoryPoolObject(cobj.moWeapon);
                cobj.moWeapon = null;
                if (cobj.IsDoubleWeapon)
                {
                    CacheObjects.DestoryPoolObject(cobj.LeftWeapon);
                    cobj.LeftWeapon = null;
                }
            }
            if (cobj.moWing != null)
            {
                GameObjectManager.RemoveModelData(cobj.mstrIdent, GameBatch.ModelType.FABAO);
                CacheObjects.DestoryPoolObject(cobj.moWing);
                cobj.moWing = null;
            }
            if (cobj.moWingModel != null)
            {
                GameObjectManager.RemoveModelData(cobj.mstrIdent, GameBatch.ModelType.WING);
                CacheObjects.DestoryPoolObject(cobj.moWingModel);
                cobj.moWingModel = null;
            }
            if (cobj.mHorse != null)
            {
                GameObjectManager.RemoveModelData(cobj.mstrIdent, GameBatch.ModelType.MOUNT);
                CacheObjects.DestoryPoolObject(cobj.mHorse);
                cobj.mHorse = null;
            }
        }
        #endregion




		/// <summary>
		/// 组装武器
		/// </summary>
		/// <param name="root"></param>
		/// <param name="DataObj"></param>
		public static void AssembleWeapon(GameObject root, CGameObject DataObj,IGameSceneObj SceneObj)
		{
			// Resolves the wanted weapon model, swaps out the old instance when the id changes,
			// and loads the new one asynchronously.
			if(root==null||DataObj==null||SceneObj==null)
				return;
			string modelId=string.Empty;
			// Task-model or transformed objects keep modelId empty, which removes any current
			// weapon below. Patrol NPCs take the weapon from their NPC info, and everything else
			// takes it from the Weapon and Resource properties.
			if (!bTaskModel(DataObj))
			{
				if (CNpcObject.bobjIsPatrolNpc(DataObj))
				{
					CNpcObject npcObj=DataObj as CNpcObject;
					modelId =npcObj.mNpcInfo.strWeapon;
				}	
				else
				{
					string strEquipWeapon=string.Empty;
					SceneObj.QueryPropString("Weapon",ref strEquipWeapon);
					string res=string.Empty;
					SceneObj.QueryPropString("Resource",ref res);
					modelId = GetWeaponModel(res,strEquipWeapon);
				}
			}
			// Change detection is by model id, so an unchanged id keeps the existing instance.
			if (modelId != DataObj.mstrAssembleWeapon)
			{
				if (!string.IsNullOrEmpty(DataObj.mstrAssembleWeapon)&&DataObj.moWeapon != null)
				{
					DataObj.moWeapon.transform.parent = null;
					CacheObjects.DestoryPoolObject(DataObj.moWeapon);
					DataObj.moWeapon = null;
					if (DataObj.IsDoubleWeapon)
					{
                        DataObj.LeftWeapon.transform.parent = null;
						CacheObjects.DestoryPoolObject(DataObj.LeftWeapon);
						DataObj.LeftWeapon = null;
					}
				}
				// The new id is recorded before the load, so CanAssemeble waits for this weapon.
				// An empty id leaves nothing to wait for.
				DataObj.mstrAssembleWeapon = modelId;
				if (!string.IsNullOrEmpty(DataObj.mstrAssembleWeapon))
				{
                    string strModel = UtilTools.StringBuilder(ResourceDefine.WeaponPath, DataObj.mstrAssembleWeapon);
					
                    DataObj.mbAssembleComplete = false;
					ResourceManager.LoadAsset(strModel, delegate(VarStore store)
					{
						// If the object was discarded while loading, the asset goes back through
						// PopCache and all parts are released.
						if (DataObj == null || DataObj.mbCanAssemble == false || root == null)
						{
							CacheObjects.PopCache(store[0] as Object);
							DelUnuseRes(DataObj);
							return;
						}
						Object o = store[0] as Object;
						if (o != null)
						{
							// Double-weapon objects get a second instance from the same asset, and
							// both are registered as WEAPON model data.
							DataObj.moWeapon = CacheObjects.Instantiate(o) as GameObject;
							if (DataObj.IsDoubleWeapon)
							{
								DataObj.LeftWeapon = CacheObjects.Instantiate(o) as GameObject;
							}
                            GameObjectManager.AddModelData(DataObj.mstrIdent, GameBatch.ModelType.WEAPON, strModel, DataObj);
							if (DataObj.IsDoubleWeapon)
							{
                                GameObjectManager.AddModelData(DataObj.mstrIdent, GameBatch.ModelType.WEAPON, strModel, DataObj);
							}
							if (DataObj.moWeapon != null)
							{
                                LockModelLoadEffects(DataObj.moWeapon);
								// Both instances are named after root; for example, root "Npc01"
								// gives "Npc01WEAPON".
								DataObj.moWeapon.name = root.name + WEAPON;
								if (DataObj.LeftWeapon != null)
								{
                                    LockModelLoadEffects(DataObj.LeftWeapon);
									DataObj.LeftWeapon.name = root.name + WEAPON;
								}
								if (CanAssemeble(DataObj))
								{
									AssembleElements(root, DataObj);
								}
							}
						}
						else
						{
                            CacheObjects.PopCache(store[0] as Object);
							LogSystem.LogWarning("AssembleWeapon LoadAsset", strModel, "is null");
						}
						ResourceManager.UnloadAsset(store);
					});
				}
			}
		}
		/// <summary>
		/// 组装底座
		/// </summary>
		/// <param name="root"></param>
		/// <param name="DataObj"></param>
		/// <param name="SceneObj"></param>
		public static void AssembleStatueBase(GameObject root, CGameObject DataObj, IGameSceneObj SceneObj)
		{
            // Loads the pedestal for a guild statue. The Rank property chooses the model, and -1
            // is used when Rank is absent.
            if (root == null || DataObj == null || SceneObj == null)
                return;
            int iQuality = -1;
            SceneObj.QueryPropInt("Rank", ref iQuality);
            string StrStatueBase = UtilTools.StringBuilder(ResourceDefine.NPCPath,GuildCrossData.GetStatueModelName(iQuality));
            if (!string.IsNullOrEmpty(StrStatueBase))
            {
                string strModel = StrStatueBase;
                DataObj.mbAssembleComplete = false;
                ResourceManager.LoadAsset(strModel, delegate(VarStore store)
                {
                    if (DataObj == null || DataObj.mbCanAssemble == false || root == null)
                    {
                        CacheObjects.PopCache(store[0] as UnityEngine.Object);
                        DelUnuseRes(DataObj);
                        return;
                    }
                    GameObject o = store[0] as GameObject;
                    if (o != null)
                    {
                        // An existing base is destroyed directly with Object.Destroy rather than
                        // returned to the pool, and the new one sits at root's origin at scale 2.
                        if(DataObj.moStatueBase != null)
                        {
                            UnityEngine.Object.Destroy(DataObj.moStatueBase);
                        }
                        DataObj.moStatueBase = CacheObjects.Instantiate(o) as GameObject;
                        if (DataObj.moStatueBase != null)
                        {
                            DataObj.moStatueBase.transform.parent = root.transform;
                            DataObj.moStatueBase.name = root.name + STATUEBASE;
                            DataObj.moStatueBase.transform.localPosition = Vector3.zero;
                            DataObj.moStatueBase.transform.localScale = Vector3.one*2;

                            GameObjectManager.AddModelData(DataObj.mstrIdent, GameBatch.ModelType.STATUEBSE, strModel, DataObj);
                            if (CanAssemeble(DataObj))
                            {
                                AssembleElements(root, DataObj);
                            }
                        }

                    }
                    else
                    {
                        CacheObjects.PopCache(store[0] as Object);
                        LogSystem.LogWarning("AssembleStatueBase LoadAsset", strModel, "is null");
                    }
                    ResourceManager.UnloadAsset(store);
                });
            }
		}


        /// <summary>
        /// 组装跨服石像底座
        /// </summary>
        /// <param name="root"></param>
        /// <param name="DataObj"></param>
        /// <param name="SceneObj"></param>
        public static void AssembleCrossServerFightStatueBase(GameObject root, CGameObject DataObj, IGameSceneObj SceneObj)
        {
            // Same flow as AssembleStatueBase, but the model name comes from
            // CrossServerFightManager and the base keeps scale 1.
            if (root == null || DataObj == null || SceneObj == null)
                return;
            string StrStatueBase = UtilTools.StringBuilder(ResourceDefine.NPCPath, CrossServerFightManager.GetStatueModelName());
            if (!string.IsNullOrEmpty(StrStatueBase))
            {
                string strModel = StrStatueBase;
                DataObj.mbAssembleComplete = false;
                ResourceManager.LoadAsset(strModel, delegate(VarStore store)
                {
                    if (DataObj == null || DataObj.mbCanAssemble == false || root == null)
                    {
                        CacheObjects.PopCache(store[0] as UnityEngine.Object);
                        DelUnuseRes(DataObj);
                        return;
                    }
                    GameObject o = store[0] as GameObject;
                    if (o != null)
                    {
                        if (DataObj.moStatueBase != null)
                        {
                            UnityEngine.Object.Destroy(DataObj.moStatueBase);
                        }
                        DataObj.moStatueBase = CacheObjects.Instantiate(o) as GameObject;
                        if (DataObj.moStatueBase != null)
                        {
                            DataObj.moStatueBase.transform.parent = root.transform;
                            DataObj.moStatueBase.name = root.name + STATUEBASE;
                            DataObj.moStatueBase.transform.localPosition = Vector3.zero;
                            DataObj.moStatueBase.transform.localScale = Vector3.one;

                            GameObjectManager.AddModelData(DataObj.mstrIdent, GameBatch.ModelType.STATUEBSE, strModel, DataObj);
                            if (CanAssemeble(DataObj))
                            {
                                AssembleElements(root, DataObj);
                            }
                        }

                    }
                    else
                    {
                        CacheObjects.PopCache(store[0] as Object);
                        LogSystem.LogWarning("AssembleStatueBase LoadAsset", strModel, "is null");
                    }
                    ResourceManager.UnloadAsset(store);
                });
            }
        }
		/// <summary>
		/// True when the object has a task resource, or when a role or player has a non-zero
		/// ChangeSkin. Callers then skip the mount, weapon and wing lookups, so those parts are
		/// removed. For example, a CPlayerObject with ChangeSkin 3 returns true.
		/// </summary>
		public static bool bTaskModel(CGameObject cobj)
		{
			if (cobj == null)
				return false;
			bool bchangeModel = false;
			if (!string.IsNullOrEmpty(cobj.mstrTaskResource))
			{
				bchangeModel = true;
			}
			else if (cobj is CRoleObject || cobj is CPlayerObject)
			{
				int changeskinInt = 0;
				if (cobj.mDataObject != null)
					cobj.mDataObject.QueryPropInt("ChangeSkin", ref changeskinInt);
				if (changeskinInt != 0)
				{
					bchangeModel = true;
				}
			}
			return bchangeModel;
		}

		/// <summary>
		/// Resolves the wing from the Wing and Resource properties, swaps the instance when the
		/// equip id changes, and loads it asynchronously.
		/// </summary>
		public static void AssembleWing(GameObject root, CGameObject DataObj,IGameSceneObj SceneObj)
        {
            if (root == null || DataObj == null || SceneObj == null)
                return;
			string modelId=string.Empty;
			string strEquipWing=string.Empty;
			string res = string.Empty;
			if (!bTaskModel(DataObj))
			{
				SceneObj.QueryPropString("Wing",ref strEquipWing);

				SceneObj.QueryPropString("Resource",ref res);
				modelId = GetWingModel(res,strEquipWing);
			}
			// The comparison uses the raw equip id, not the resolved model id.
			if (strEquipWing != DataObj.mstrAssembleWing)
			{
				//有变化删除原有数据，如果人物不存在了 直接退出 又如果空装备或 找不到装备数据 删除原来数据 使用角色默认数据
				if (!string.IsNullOrEmpty(DataObj.mstrAssembleWing)&&DataObj.moWing != null)
				{
					DataObj.moWing.transform.parent = null;
					CacheObjects.DestoryPoolObject(DataObj.moWing);
					DataObj.moWing = null;
				}

				// When no model resolves, the record is set empty so CanAssemeble does not wait
				// for a wing. For example, equip "w1" with no model data stores "", and the next
				// call compares "w1" against "" again and retries the lookup.
				DataObj.mstrAssembleWing = string.IsNullOrEmpty(modelId) ? string.Empty : strEquipWing;

				// 可以换装备
				if (!string.IsNullOrEmpty(modelId))
				{
					string strModel = UtilTools.StringBuilder(ResourceDefine.WeaponPath, modelId);
					DataObj.mbAssembleComplete = false;
					ResourceManager.LoadAsset(strModel, delegate(VarStore store)
					{
						if (DataObj == null || DataObj.mbCanAssemble == false || root == null)
						{
							CacheObjects.PopCache(store[0] as Object);
							DelUnuseRes(DataObj);
                            GameObjectManager.RemoveModelData(DataObj.mstrIdent, GameBatch.ModelType.FABAO);
                            LogSystem.LogWarning("AssemblerControl::AssembleWing DataObj is null ", strModel);
                            return;
						}
						GameObject o = store[0] as GameObject;
						if (o != null)
						{
                            // The wing is instantiated at the world origin with no rotation, and
                            // then takes the prefab's local scale.
                            DataObj.moWing = CacheObjects.Instantiate(o, Vector3.zero, Quaternion.identity) as GameObject;
                            if (DataObj.moWing != null)
                            {
                                DataObj.moWing.transform.localScale = o.transform.localScale;
                                DataObj.moWing.name = WING;
                                GameObjectManager.AddModelData(DataObj.mstrIdent, GameBatch.ModelType.FABAO, strModel, DataObj);
                                LockModelLoadEffects(DataObj.moWing);
                                if (CanAssemeble(DataObj))
                                {
                                    AssembleElements(root, DataObj);
                                }
                            }
						}
						else
						{
                            GameObjectManager.RemoveModelData(DataObj.mstrIdent, GameBatch.ModelType.FABAO);
                            CacheObjects.PopCache(store[0] as Object);
                            LogSystem.LogWarning("AssemblerControl::AssembleWing DataObj is null ", strModel);
                        }
						ResourceManager.UnloadAsset(store);
					});
				}


			}
		}

		/// <summary>
		/// 上坐骑装载组件处理
		/// </summary>
		/// <param name="args"></param>
		public static void AssembleFrameHorse(VarStore args)
		{
			// The three frame handlers unpack root, DataObj and SceneObj in the order Assemble
			// pushed them. They check again for null because by the trigger frame any of these may
			// be gone, and Unity objects that have been destroyed compare equal to null.
			if (args == null || args.GetParamsCount() < 3)
				return;
			GameObject root = args[0] as GameObject;
			CGameObject DataObj = args[1] as CGameObject;
			IGameSceneObj SceneObj = args[2] as IGameSceneObj;
			if (root == null || DataObj == null || SceneObj == null)
				return;
			AssembleHorse(root, DataObj,SceneObj);
		}
		/// <summary>
		/// 组装武器处理
		/// </summary>
		/// <param name="args"></param>
		public static void AssembleWeaponFrame(VarStore args)
		{
			if (args == null || args.GetParamsCount() < 3)
				return;
			GameObject root = args[0] as GameObject;
			CGameObject DataObj = args[1] as CGameObject;
			IGameSceneObj SceneObj = args[2] as IGameSceneObj;
			if (root == null || DataObj == null || SceneObj == null)
				return;
			AssembleWeapon(root, DataObj,SceneObj);
		}
		/// <summary>
		/// 组装翅膀处理
		/// </summary>
		/// <param name="args"></param>
		public static void AssembleWingFrame(VarStore args)
		{
			if (args == null || args.GetParamsCount() < 3)
				return;
			GameObject root = args[0] as GameObject;
			CGameObject DataObj = args[1] as CGameObject;
			IGameSceneObj SceneObj = args[2] as IGameSceneObj;
			if (root == null || DataObj == null || SceneObj == null)
				return;
			AssembleWing(root, DataObj,SceneObj);
		}

		/// <summary>
		/// 组装控制器
		/// </summary>
		/// <param name="root"></param>
		/// <param name="DataObj"></param>
		/// <param name="SceneObj"></param>
		public static void Assemble(GameObject root, CGameObject DataObj,IGameSceneObj SceneObj)
		{
			// Starts the body load now and queues the mount one frame later on the same VarStore.
			// Weapon and wing follow at frames 2 and 3, but only for equip-assembled objects or
			// patrol NPCs.
			if(root==null||DataObj==null||SceneObj==null)
				return;
			AssembleFBX(root, DataObj,SceneObj);
			VarStore args=VarStore.CreateVarStore();
			args.PushParams(root);
			args.PushParams(DataObj);
			args.PushParams(SceneObj);
			AsyncTrigger.CreateFrameTrigger(1, new AsyncTrigger.OnTrigger(AssembleFrameHorse), args);
			int type=0;
			if(SceneObj.QueryPropInt("Type",ref type))
			{
				string cloth=string.Empty;
				SceneObj.QueryPropString("Cloth",ref cloth);
				if(IsAssmbler(type, SceneObj)||CNpcObject.bobjIsPatrolNpc(DataObj))
				{
					AsyncTrigger.CreateFrameTrigger(2, new AsyncTrigger.OnTrigger(AssembleWeaponFrame), args);
					AsyncTrigger.CreateFrameTrigger(3, new AsyncTrigger.OnTrigger(AssembleWingFrame),args);
				}
			}
		}

		/// <summary>
		/// 是否可以执行组装
		/// </summary>
		/// <param name="DataObj"></param>
		/// <returns></returns>
		private static bool CanAssemeble(CGameObject DataObj)
		{
			// Every part with a recorded id must already have its instance, while parts with no id
			// are ignored. For example, a mount id with mHorse still null gives false. The statue
			// base and wing model are not checked.
			if (DataObj == null)
				return false;
			if (!string.IsNullOrEmpty(DataObj.mstrAssembleHorse) && DataObj.mHorse == null)
			{
				return false;
			}
			if (!string.IsNullOrEmpty(DataObj.mstrAssembleModel) && DataObj.AssembFBX == null)
			{
				return false;
			}
			if (!string.IsNullOrEmpty(DataObj.mstrAssembleWeapon) && DataObj.moWeapon == null)
			{
				return false;
			}
			if (!string.IsNullOrEmpty(DataObj.mstrAssembleWing) && DataObj.moWing == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 组装
		/// </summary>
		/// <param name="root"></param>
		/// <param name="DataObj"></param>
		private static void AssembleElements(GameObject root, CGameObject DataObj)
		{
			// Order: OnPreAssemble, then the body is placed and layered, OnFBX runs, and then come
			// the mount, weapon, wing and flower-NPC handling. OnAssembleReady runs last.
			DataObj.OnPreAssemble();
			if (DataObj.AssembFBX != null)
			{

				if (!DataObj.AssembFBX.activeInHierarchy)
				{
					DataObj.AssembFBX.SetActive(true);
				}
				// The body sits at root's origin with no local rotation before any statue offset
				// is added.
				DataObj.AssembFBX.transform.parent = root.transform;
				DataObj.AssembFBX.transform.localRotation = Quaternion.identity;
				DataObj.AssembFBX.transform.localPosition = Vector3.zero;
				DataObj.MoveRoleNodeBack();
                // All of root's hierarchy first goes to the Player layer, and then root itself
                // takes the body's layer.
                UtilTools.SetLayer(root, LayerMask.NameToLayer("Player"));
				root.layer = DataObj.AssembFBX.layer;
                if (DataObj.miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC)
                {
                    if (DataObj.mstrScript.Equals("StatueNpc"))
                    {
                        // Statue bodies are raised by a Y offset on top of the zeroed position;
                        // for example, an offset of 0.5 puts the body at (0, 0.5, 0).
                        int iQuality = -1;
                        DataObj.mDataObject.QueryPropInt("Rank", ref iQuality);
                        DataObj.AssembFBX.transform.localPosition += new Vector3(0, GuildCrossData.GetModelOffset(iQuality), 0);
                    }
                    if (DataObj.mstrScript.Equals("UnitStatueNpc"))
                    {
                        DataObj.AssembFBX.transform.localPosition += new Vector3(0, CrossServerFightManager.GetModelOffset(), 0);
                    }
                }

			}
            // OnFBX is called even when there is no body.
            DataObj.OnFBX();
			if (DataObj.mHorse != null)
			{
				DataObj.mHorse.transform.parent = root.transform;
				DataObj.mHorse.transform.localPosition = Vector3.zero;
				DataObj.mHorse.transform.localRotation = Quaternion.identity;
                GameObjectUtils.SetActive(DataObj.mHorse, true);
                DataObj.OnHorse();
                // With a mount, the body's local position is reset to zero after OnHorse, which
                // also discards any statue offset added above.
                DataObj.AssembFBX.transform.localPosition = new Vector3(0,0,0);
			}
			if (!string.IsNullOrEmpty(DataObj.mstrAssembleWeapon) && DataObj.moWeapon != null)
			{
                if (!DataObj.moWeapon.activeSelf)
                {
                    GameObjectUtils.SetActive(DataObj.moWeapon, true);
                }
				// Only the right-hand attach decides success. On failure the weapon is pooled and
				// the field cleared, while mstrAssembleWeapon keeps its value.
				bool isSuccess = false;
				if (DataObj.AssembFBX != null)
                {
                    Slot Slot = Slot.RightHand;
                    isSuccess = AttachmentPointObj(Slot, DataObj.AssembFBX, DataObj.moWeapon);
                    if (DataObj.IsDoubleWeapon)
                    {
                        if (!DataObj.LeftWeapon.activeSelf)
                        {
                            GameObjectUtils.SetActive(DataObj.LeftWeapon, true);
                        }
                        Slot leftSlot = Slot.LeftHand;
                        // The left-hand result is not checked.
                        AttachmentPointObj(leftSlot, DataObj.AssembFBX, DataObj.LeftWeapon);
                    }
				}
				else
				{
					LogSystem.LogWarning("AssembleWeapon Id",DataObj.mstrAssembleWeapon,"is not find");
				}
				if (!isSuccess)
				{
					CacheObjects.DestoryPoolObject(DataObj.moWeapon);
					DataObj.moWeapon = null;
				}
			}
			if (!string.IsNullOrEmpty(DataObj.mstrAssembleWing) && DataObj.moWing != null)
			{
                if (!DataObj.moWing.activeSelf)
                {
                    GameObjectUtils.SetActive(DataObj.moWing, true);
                }
				// The wing's slot comes from the equip data of mstrAssembleWing. If the data is
				// missing or no slot matches, the wing is pooled.
				EquipItemInfo equipInfoData = ItemManager.GetEquipItemInfo(DataObj.mstrAssembleWing);
				bool isSuccess = false;
				if (equipInfoData != null)
				{
					Slot Slot = GetWeaponSlot(equipInfoData);
					isSuccess = AttachmentPointObj(Slot, DataObj.AssembFBX, DataObj.moWing);
				}
				else
				{
					LogSystem.LogWarning("AssembleWing Id",DataObj.mstrAssembleWing,"is not find");
				}
				if (!isSuccess)
				{
					CacheObjects.DestoryPoolObject(DataObj.moWing);
					DataObj.moWing = null;
				}
			}
			if(DataObj is CNpcObject)
			{
				// Flower NPCs whose id matches one of the two ids in the "Flower_Nv_Qiang_NpcId"
				// config get a WeaponHide component on root, added only once. A config with any
				// other number of entries is ignored.
				if (CNpcObject.bFlowerNpc(DataObj)==CNpcObject.NpcType.FlowerSendNPC||CNpcObject.bFlowerNpc(DataObj)==CNpcObject.NpcType.FlowerGetNPC)
				{
					CNpcObject cobj=DataObj as CNpcObject;
					if(cobj!=null&&cobj.mNpcInfo!=null)
					{
						string invisibleNpcConfig=GameConfigManager.GetConfigDataById("Flower_Nv_Qiang_NpcId");
						if(!string.IsNullOrEmpty(invisibleNpcConfig))
						{
							string[] InvisibleNpcId=UtilTools.Split(invisibleNpcConfig,',');
							if(InvisibleNpcId.Length==2)
							{
								if(cobj.mNpcInfo.strID==InvisibleNpcId[0]||cobj.mNpcInfo.strID==InvisibleNpcId[1])
								{
									if(root.GetComponent <WeaponHide>()==null)
									root.AddComponent<WeaponHide>();
								}

							}
						}
					}
				}
			}
			DataObj.OnAssembleReady();
		}

		/// <summary>
		/// 组装翅膀模型并且返回是否使用
		/// </summary>
		/// <param name="cobj"></param>
		/// <returns></returns>
		public static bool AssemblerWingModel(CGameObject cobj)
		{
			// Attaches an existing wing model to the body's Wing slot and returns whether that
			// worked. Without a recorded id and an instance it returns false and changes nothing.
			// On a failed attach the instance is pooled and cleared.
			if (cobj == null)
			{
				return false;
			}
			bool chenggong = false;
			if (!string.IsNullOrEmpty(cobj.mstrAssembleWingModel) && cobj.moWingModel != null)
			{
				if (!cobj.moWingModel.activeSelf)
				{
					GameObjectUtils.SetActive(cobj.moWingModel, true);
				}
				var rideSlot = Slot.Wing;
				chenggong = AttachmentPointObj(rideSlot, cobj.AssembFBX, cobj.moWingModel);
				if (!chenggong)
				{
                    CacheObjects.DestoryPoolObject(cobj.moWingModel);
					cobj.moWingModel = null;
				}
			}
			return chenggong;
		}

        /// <summary>
        /// Searches obj's hierarchy, inactive children included, and attaches attackObj to the
        /// first AttachmentPoint whose slot matches. The local scale and Euler angles are saved and
        /// restored around Attach so the attached object keeps them. With no match it returns false
        /// and leaves attackObj untouched.
        /// </summary>
        public static bool AttachmentPointObj(Slot eSlot,GameObject obj, GameObject attackObj)
		{
            if (obj == null || attackObj == null)
				return false;
			AttachmentPoint[] AttachmentPoints = obj.GetComponentsInChildren<AttachmentPoint>(true);
			if (AttachmentPoints != null)
			{
				for (int i = 0, imax = AttachmentPoints.Length; i < imax; i++)
				{
					AttachmentPoint attackPoint = AttachmentPoints[i];
					if (attackPoint != null)
					{
						if (attackPoint.slot == eSlot)
						{
                            var originalscal = attackObj.transform.localScale;
                            var originalrotn = attackObj.transform.localEulerAngles;
                            attackPoint.Attach(attackObj);
                            attackObj.transform.localScale = originalscal;
                            attackObj.transform.localEulerAngles = originalrotn;
							return true;
						}
					}
				}
			}
			return false;
		}
        /// <summary>
        /// 获取武器和翅膀的插槽
        /// </summary>
		public static Slot GetWeaponSlot(EquipItemInfo eIInfo)
		{
            // Sword and gun types go to the right hand and Wing_Skyfallen to the shoulders. Any
            // other type, or null info, returns Slot.None, and other types also log a warning.
            if (eIInfo != null)
            {
                switch (eIInfo.iItemType)
                {
                    case (int)EQUIP_TYPE.Sword:
                    case (int)EQUIP_TYPE.Gun:
                    case (int)EQUIP_TYPE.Gun_2:
                    case (int)EQUIP_TYPE.NewHandGun:
                        return Slot.RightHand;
                    case (int)EQUIP_TYPE.Wing_Skyfallen:
                        return Slot.Shoulders;
                    default:
                        LogSystem.LogWarning(eIInfo.iItemType,"no define");
                        break;
                }
            }
            return Slot.None;
		}
		/// <summary>
		/// 释放组件
		/// </summary>
		/// <param name="go"></param>
		public static void DestoryAssembleModel(GameObject go)
		{
			// Only clears each attachment point's mChild reference; attached objects are not
			// detached or pooled separately before go goes back to the pool.
			if (go != null)
			{
				AttachmentPoint[] AttachmentPoints = go.GetComponentsInChildren<AttachmentPoint>(true);
				if (AttachmentPoints != null)
				{
					for (int i = 0, imax = AttachmentPoints.Length; i < imax; i++)
					{
						AttachmentPoint attackPoint = AttachmentPoints[i];
						if (attackPoint != null)
						{
							//释放链接对象
							if (attackPoint.mChild != null)
							{
								attackPoint.mChild = null;
							}
						}
					}
				}
				CacheObjects.DestoryPoolObject(go);
			}
		}

		/// <summary>
		/// 去掉根下所有的attackpoint子物体
		/// </summary>
		/// <param name="root"></param>
		public static void RemoveAttackPointChild(GameObject root)
		{
			// Used before an old body is pooled. Each attached child is unparented with its local
			// scale and Euler angles kept, then deactivated and unlinked, so it survives to be
			// reattached to a new body.
			if (root == null)
				return;
			AttachmentPoint[] AttachmentPoints = root.GetComponentsInChildren<AttachmentPoint>(true);
			if (AttachmentPoints != null)
			{
				for (int i = 0, imax = AttachmentPoints.Length; i < imax; i++)
				{
					AttachmentPoint attackPoint = AttachmentPoints[i];
					if (attackPoint != null)
					{
						if (attackPoint.mChild != null)
						{
                            Vector3 vScale = attackPoint.mChild.transform.localScale;
                            Vector3 vScal = attackPoint.mChild.transform.localEulerAngles;
							attackPoint.mChild.transform.parent = null;
                            attackPoint.mChild.transform.localScale = vScale;
                            attackPoint.mChild.transform.localEulerAngles = vScal;
							GameObjectUtils.SetActive(attackPoint.mChild, false);
							attackPoint.mChild = null;
						}
					}
				}
			}
		}
		/// <summary>
		/// 释放单个插槽模型
		/// </summary>
		/// <param name="go"></param>
		/// <param name="slot"></param>
		public static void DestoryAssembleModel(GameObject go, Slot slot)
		{
			// Unlike the overload above, this pools only the children of points with the given
			// slot and leaves go itself in place.
			if (go != null)
			{
				AttachmentPoint[] AttachmentPoints = go.GetComponentsInChildren<AttachmentPoint>(true);
				if (AttachmentPoints != null)
				{
					for (int i = 0, imax = AttachmentPoints.Length; i < imax; i++)
					{
						AttachmentPoint attackPoint = AttachmentPoints[i];
						if (attackPoint != null)
						{
							//释放链接对象
							if (attackPoint.slot == slot)
							{
								if (attackPoint.mChild != null)
								{
									CacheObjects.DestoryPoolObject(attackPoint.mChild);
									attackPoint.mChild = null;
								}
							}
						}
					}
				}
			}
		}
        public static void LockModelLoadEffects(GameObject go)
        {
            if (go == null)
                return;
            ModelLoadEffect[] modeLoadEffects = go.GetComponentsInChildren<ModelLoadEffect>(true);
            for (int i=0; i < modeLoadEffects.Length;i++)
            {
                if(modeLoadEffects[i]!=null)
                {
                }
            }
        }
		



        



		#region 组装角色外型

        /// <summary>
        /// Builds a standalone role. The cloth id maps through the model info to a body, and
        /// strModel is used when nothing maps. If both are empty nothing loads and the callback
        /// never fires.
        /// </summary>
        public static void AssembleRoleModel(AssembleRole assemb)
		{
            ModelInfo modelInfo = RoleConfigManager.GetModelInfo(assemb.strModel);
            string strModeID = GetModelID(modelInfo, assemb.clothId);
            if (string.IsNullOrEmpty(strModeID))
                strModeID = assemb.strModel;
            if (!string.IsNullOrEmpty(strModeID))
            {
                string strModel = ResourceDefine.ObjectPath + strModeID;
                ResourceManager.LoadModel(strModel, strModeID, OnLoadModelComplete, true, assemb);
            }
		}
		/// <summary>
		/// 加载FBX
		/// </summary>
		/// <param name="oModel"></param>
		/// <param name="args"></param>
		static void OnLoadModelComplete(GameObject oModel, params object[] args)
		{
			// The body is stored and kept inactive before the other parts are queued on frames 1
			// to 4, so their setters find m_fbxObj to attach to. A null body queues nothing, and
			// the role never finishes.
			if (args != null && args.Length > 0)
			{
				AssembleRole assemb = args[0] as AssembleRole;
				if (oModel != null)
				{
					VarStore argss = VarStore.CreateVarStore();
					argss.PushParams(assemb);
					oModel.transform.rotation = Quaternion.identity;
					oModel.transform.localPosition = Vector3.zero;
					assemb.fbxObj = oModel;
                    GameObjectUtils.SetActive(oModel, false);
					AsyncTrigger.CreateFrameTrigger(1, AssembleRoleWeaponFrame, argss);
					AsyncTrigger.CreateFrameTrigger(2, AssembleRoleWingFrame, argss);
                    AsyncTrigger.CreateFrameTrigger(3, AssembleRoleWingModelFrame, argss);
					AsyncTrigger.CreateFrameTrigger(4, AssembleRoleRideModeFrame, argss);

				}
			}
		}
		/// <summary>
		/// 组装坐骑
		/// </summary>
		/// <param name="args"></param>
		static void AssembleRoleRideModeFrame(VarStore args)
		{
			// The four frame handlers take the AssembleRole from args[0] and skip null.
			if (args == null || args.GetParamsCount() < 1)
				return;
			AssembleRole assemb = args[0] as AssembleRole;
			if (assemb != null)
			{
				AssembleRide(assemb);
			}
		}
		/// <summary>
		/// 组装武器
		/// </summary>
		/// <param name="args"></param>
		public static void AssembleRoleWeaponFrame(VarStore args)
		{
			if (args == null || args.GetParamsCount() < 1)
				return;
			AssembleRole assemb = args[0] as AssembleRole;
			if (assemb != null)
			{
				AssembleWeapon(assemb);
			}
		}
		/// <summary>
		/// 组装翅膀
		/// </summary>
		/// <param name="args"></param>
		public static void AssembleRoleWingFrame(VarStore args)
		{
			if (args == null || args.GetParamsCount() < 1)
				return;
			AssembleRole assemb = args[0] as AssembleRole;
			if (assemb != null)
			{
				AssembleWing(assemb);
			}
		}
        /// <summary>
        /// 组装翅膀模型
        /// </summary>
        /// <param name="args"></param>
        public static void AssembleRoleWingModelFrame(VarStore args)
        {
            if (args == null || args.GetParamsCount() < 1)
                return;
            AssembleRole assemb = args[0] as AssembleRole;
            if (assemb != null)
            {
                AssembleWingModel(assemb);
            }
        }
		/// <summary>
		/// 组装坐骑
		/// </summary>
		/// <param name="assemb"></param>
		static void AssembleRide(AssembleRole assemb)
		{
			// An empty rideId still sets rideObject, to null, so the ride counts as done.
			// Otherwise rideId is used directly as the model name under OtherPath, without the
			// surface-index mapping that AssembleHorse uses.
			if (string.IsNullOrEmpty(assemb.rideId))
			{
				assemb.rideObject = null;
			}
			else
			{
				string model = UtilTools.StringBuilder(ResourceDefine.OtherPath, assemb.rideId);
				ResourceManager.LoadModel(model, assemb.rideId, OnLoadRideModeComplete, true, assemb);
			}
		}
		/// <summary>
		/// 加载坐骑模型
		/// </summary>
		/// <param name="rideMode"></param>
		/// <param name="args"></param>
		static void OnLoadRideModeComplete(GameObject rideMode, params object[] args)
		{
			// A failed load sets null so the ride still counts toward completion.
			if (args != null && args.Length > 0)
			{
				AssembleRole assemb = args[0] as AssembleRole;
				if (assemb != null)
				{
					if (rideMode != null)
					{
						assemb.rideObject = rideMode;
					}
					else
                    {
						assemb.rideObject = null;
					}
				}
			}
		}

        /// <summary>
        /// 装配翅膀
        /// </summary>
        /// <param name="assemb"></param>
        static void AssembleWing(AssembleRole assemb) 
		{
			// Every branch ends by setting wingObj, to null or to an instance, so the wing always
			// counts as done once the load returns.
			if (string.IsNullOrEmpty(assemb.wingId))
			{
				assemb.wingObj=null;
			}
			else
			{
				string equipId = assemb.wingId;
				string modelId = GetWingModel(assemb.strModel, equipId);
				if (!string.IsNullOrEmpty(modelId))
				{

					string strModel = UtilTools.StringBuilder(ResourceDefine.WeaponPath, modelId);
					ResourceManager.LoadAsset(strModel, delegate(VarStore store) {
						GameObject o = store[0] as GameObject;
						if (o != null)
                        {
							assemb.wingObj = CacheObjects.Instantiate(o, Vector3.zero, Quaternion.identity) as GameObject;
						}
						else
						{
							assemb.wingObj=null;
						}
                        ResourceManager.UnloadAsset(store);
                    });
				}
				else
				{
					assemb.wingObj=null;
				}
			}
		}
		/// <summary>
		/// 装配武器
		/// </summary>
		/// <param name="assemb"></param>
		static void AssembleWeapon(AssembleRole assemb)
        {
            // Job PEERLESS_COMBAT_SWORDMAN gets a second instance for the left hand. LeftWeapon is
            // set after weaponObj, and its setter neither sets a completion flag nor calls
            // CheckFinished.
            string modelId = GetWeaponModel(assemb.strModel,assemb.weaponId);
			if (!string.IsNullOrEmpty(modelId))
			{

				string strModel = UtilTools.StringBuilder(ResourceDefine.WeaponPath, modelId);
				ResourceManager.LoadAsset(strModel, delegate(VarStore store) {
					UnityEngine.Object o = store[0] as UnityEngine.Object;
					if (o != null)
					{
						assemb.weaponObj = CacheObjects.Instantiate(o) as GameObject;
                        if (assemb.job == (int)JOB_TYPE.PEERLESS_COMBAT_SWORDMAN)
                        {
                            assemb.LeftWeapon =  CacheObjects.Instantiate(o) as GameObject;
                        }
                    }
					else
					{
						assemb.weaponObj=null;
					}
					ResourceManager.UnloadAsset(store);
				});
			}
			else
			{
				assemb.weaponObj = null;
			}
		}

        /// <summary>
        /// 装配翅膀模型
        /// </summary>
        /// <param name="assemb"></param>
        static void AssembleWingModel(AssembleRole assemb)
        {
            // An empty id marks the wing model done with null; otherwise it loads from OtherPath.
            if (string.IsNullOrEmpty(assemb.wingModel))
            {
                assemb.WingModelObj = null;
                return ;
            }
            string strModel = UtilTools.StringBuilder(ResourceDefine.OtherPath, assemb.wingModel);
            ResourceManager.LoadAsset(strModel, delegate(VarStore store)
            {
                UnityEngine.Object o = store[0] as UnityEngine.Object;
                if (o != null)
                {
                    assemb.WingModelObj = CacheObjects.Instantiate(o, Vector3.zero, Quaternion.identity) as GameObject;
                }
                else
                {
                    assemb.WingModelObj = null;
                }
                ResourceManager.UnloadAsset(store);
            });
        }

		/// <summary>
		/// 组装对象
		/// </summary>
		public class AssembleRole
		{
			/// <summary>
			/// 职业
			/// </summary>
			public int job = 0;
			/// <summary>
			/// 武器id
			/// </summary>
            public string weaponId;
			/// <summary>
			/// 衣服id
			/// </summary>
            public string clothId;
			/// <summary>
			/// 模型id
			/// </summary>
			string model;

			/// <summary>
			/// 翅膀id
			/// </summary>
			public string wingId;

			/// <summary>
			/// 唯一id
			/// </summary>
            public string uid;
            /// <summary>
            /// 翅膀模型id
            /// </summary>
            public string wingModel;
			/// <summary>
			/// 坐骑id
			/// </summary>
			public string rideId;
			/// <summary>
			/// 换主角色特效
			/// </summary>
			public bool isChangeShader;
			/// <summary>
			/// 武器
			/// </summary>
			bool weaponBool;
			/// <summary>
			/// FBX
			/// </summary>
			bool fbxBool;
			/// <summary>
			/// 翅膀
			/// </summary>
			bool wingBool;
            /// <summary>
            /// 翅膀模型
            /// </summary>
            bool wingModelBool;
			/// <summary>
			/// 坐骑
			/// </summary>
			bool rideBool;
            /// <summary>
            /// 预设父节点
            /// </summary>
            public Transform parent;
			/// <summary>
			/// Setting the model also copies the job from its ModelInfo; job stays unchanged when
			/// none is found. AssembleWeapon reads job, so strModel is set before assembly starts.
			/// </summary>
			public string strModel
			{
				set
				{
                    model = value;
					ModelInfo model_ = RoleConfigManager.GetModelInfo(model);
					if (model_ != null)
					{
						job = model_.iJob;
					}
				}
				get
				{
					return model;
				}
			}

			/// <summary>
			/// 武器
			/// </summary>
			UnityEngine.GameObject m_weaponObj;
			/// <summary>
			/// Marks the weapon done. It attaches to the right hand only when both the weapon and
			/// the body exist, then checks for completion.
			/// </summary>
			public UnityEngine.GameObject weaponObj
			{
				set
				{
					m_weaponObj = value;
					weaponBool = true;
					if (m_weaponObj != null && m_fbxObj != null)
					{
						m_weaponObj.name = "WEAPON";
                        Slot Slot = Slot.RightHand;
						AssemblerControl.AttachmentPointObj(Slot, m_fbxObj, m_weaponObj);
					}
                    CheckFinished();
				}
				get
				{
					return m_weaponObj;
				}
			}
			/// <summary>
			/// 身体
			/// </summary>
			GameObject m_fbxObj;
			/// <summary>
			/// Marks the body done and optionally swaps its shader. Nothing already loaded is
			/// reattached here, which is why the other parts are queued after the body.
			/// </summary>
			public GameObject fbxObj
			{
				set
				{
					m_fbxObj = value;
					fbxBool = true;
					if (isChangeShader)
					{
						ModelUIManager.ChangeShader(m_fbxObj,string.Empty,"Snail/Bumped Specular Point Light");
					}
					CheckFinished();
				}
				get
				{
					return m_fbxObj;
				}
			}

			/// <summary>
			/// 翅膀
			/// </summary>
			GameObject m_wingObj;
			/// <summary>
			/// The slot comes from the wingId equip data, and the wing attaches only when the equip
			/// data, the body and the wing all exist.
			/// </summary>
			public GameObject wingObj
			{
				set
				{
					m_wingObj = value;
					wingBool = true;
					if (!string.IsNullOrEmpty(wingId))
					{
						EquipItemInfo equipInfoData = ItemManager.GetEquipItemInfo(wingId);
						if (equipInfoData != null)
						{
							if (m_fbxObj != null && m_wingObj != null) {
								
                                Slot Slot = AssemblerControl.GetWeaponSlot(equipInfoData);
								AssemblerControl.AttachmentPointObj(Slot, m_fbxObj, m_wingObj);
							}
						}
					}
                    CheckFinished();
				}
				get
				{
					return m_wingObj;
				}
			}

            /// <summary>
            /// 翅膀模型
            /// </summary>
            GameObject m_wingModelObj;
            /// <summary>
            /// Puts the wing model in its stand action, activates it and attaches it to the Wing
            /// slot. A failed attach pools it and leaves null, but the part still counts as done.
            /// </summary>
            public GameObject WingModelObj
            {
                set
                {
                    m_wingModelObj = value;
                    wingModelBool = true;
                    if (m_wingModelObj != null)
                    {
                        AnimationProxy ap = m_wingModelObj.GetComponent<AnimationProxy>();
                        Instance.Get<ActionControl>().DoAction(ap, ActionName.AC_STAND, string.Empty, null);
                        if (!m_wingModelObj.activeSelf)
                        {
                            GameObjectUtils.SetActive(m_wingModelObj, true);
                        }
                        Slot rideSlot = Slot.Wing;
                        bool chenggong = AttachmentPointObj(rideSlot, m_fbxObj, m_wingModelObj);
                        if (!chenggong)
                        {
                            CacheObjects.DestoryPoolObject(m_wingModelObj);
                            m_wingModelObj = null;
                        }
                    }
                    CheckFinished();
                }
                get
                {
                    return m_wingModelObj;
                }
            }
			/// <summary>
			/// 坐骑
			/// </summary>
			GameObject m_rideObj;
			/// <summary>
			/// The ride is only stored and marked done; nothing is attached to it here.
			/// </summary>
			public GameObject rideObject
			{
				set
				{
					m_rideObj = value;
					rideBool = true;
                    CheckFinished();
				}
				get
				{
					return m_rideObj;
				}
			}
			/// <summary>
			/// 组装结束后的回调
			/// </summary>
			Action<AssembleRole> m_callFunc;
			public Action<AssembleRole> callFunc
			{
				set
				{
					m_callFunc = value;
				}
			}
			/// <summary>
			/// 是否结束
			/// </summary>
			public bool isFinished
            {
                // True once all five setters (weapon, body, wing, wing model, ride) have run at
                // least once; LeftWeapon is not counted.
                get
                {
                    return (weaponBool && fbxBool && wingBool && wingModelBool && rideBool);
                }
			}

			/// <summary>
			/// Every tracked setter calls this. Once all five flags are set, each later call acts
			/// again: a discarded role destroys every instance it holds, and any other role invokes
			/// the callback, so setting a part again after completion fires the callback again.
			/// </summary>
			void CheckFinished()
			{
				if (isFinished)
				{
					if (isDiscard)
					{
						if (m_weaponObj != null)
                        {
							DestroyUtils.GameDestory(m_weaponObj);
						}
						if (m_fbxObj != null)
                        {
							DestroyUtils.GameDestory(m_fbxObj);
						}
						if (m_wingObj != null)
						{
							DestroyUtils.GameDestory(m_wingObj);
						}
                        if (leftWeapon != null)
                        {
                            DestroyUtils.GameDestory(leftWeapon);
                        }
                        if(m_wingModelObj != null)
                        {
                            DestroyUtils.GameDestory(m_wingModelObj);
                        }
						if (m_rideObj != null)
						{
							DestroyUtils.GameDestory(m_rideObj);
						}
					}
					else if (m_callFunc != null)
					{
						m_callFunc(this);
					}
				}
			}

            /// <summary>
            /// Attaches to the left hand when the body exists.
            /// </summary>
            public GameObject LeftWeapon
            {
                set
                {
                    leftWeapon = value;
                    if (leftWeapon != null && m_fbxObj != null)
                    {
                        leftWeapon.name = "WEAPON";
                        Slot Slot = Slot.LeftHand;
                        AssemblerControl.AttachmentPointObj(Slot, m_fbxObj, leftWeapon);
                    }
                }
                get
                {
                    return leftWeapon;
                }
            }
            GameObject leftWeapon;

			/// <summary>
			/// 丢弃标识
			/// </summary>
			bool isDiscard = false;
			/// <summary>
			/// Only sets the flag; the instances are destroyed when CheckFinished next finds all
			/// five parts set.
			/// </summary>
			public void DiscardAssemble()
			{
				isDiscard = true;
			}

			/// <summary>
			/// Only clears references; no GameObject is destroyed here.
			/// </summary>
			~AssembleRole()
			{
				m_weaponObj = null;
				m_fbxObj = null;
				m_wingObj = null;
                parent = null;
			}
		}
		#endregion
	}
