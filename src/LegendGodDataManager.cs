/*
 * Keeps the state of legend gods. A table of configured gods is built first; live state from game
 * view 22 is laid over it, matching each view object to a god by its "Config" property; skill
 * cooldown records are then copied onto the same god objects. The constructor's steps must run in
 * order: the config load fills the table that the view and cooldown steps read, and the cooldown
 * step sets mSkillCdRecord before the callback is registered on it. View and cooldown callbacks
 * refresh an entry and then notify on-fight subscribers and the generic listeners. The extract and
 * quenching helpers look up static config lists by ID, and CleanInstance reverses the
 * registration.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;

public class LegendGodDataManager : IDataView
{
	/// <summary>
	/// Listeners invoked with (view_id, obj_index) after on_view_add has processed an object of any
	/// registered view.
	/// </summary>
	public UserDelegate onViewAddDelegate;

	public UserDelegate onViewRemoveDelegate;

	public UserDelegate onViewChangeDelegate;

	public UserDelegate onCDRecordDelegate;

	/// <summary>
	/// Cached result of GetOnFightLegendGod, refreshed on subscription, on add to view 22 and on
	/// "Work" changes; it may be null.
	/// </summary>
	public LegendGodInfo onFightLegendGodVo;

	/// <summary>
	/// Multicast list of on-fight subscribers; the first bool is true when a god is added or a
	/// subscriber joins, false on property changes.
	/// </summary>
	public LegendGodDataManager.OnFightLegenGodCallback onFightPet;

	/// <summary>
	/// Configured gods keyed as filled by LegendGodConfigManager; the view table holds these same
	/// LegendGodInfo objects, so updating one entry updates both tables.
	/// </summary>
	public DictionaryEx<string, LegendGodInfo> mLegendGodCfgInfo = new DictionaryEx<string, LegendGodInfo>();

	/// <summary>
	/// Gods keyed by mGodId, filled through AddGodElement from the config table and from view 22.
	/// </summary>
	public DictionaryEx<string, LegendGodInfo> mLegendGodViewInfo = new DictionaryEx<string, LegendGodInfo>();

	public SkillCDRecord mSkillCdRecord;

	public delegate void OnFightLegenGodCallback(LegendGodInfo info, bool firstAdd, bool createView);

	public LegendGodDataManager()
	{
		this.GetInitCfgData();
		this.GetInitViewData();
		this.GetInitCDData();
		this.onViewAddDelegate = new UserDelegate();
		this.onViewRemoveDelegate = new UserDelegate();
		this.onViewChangeDelegate = new UserDelegate();
		this.onCDRecordDelegate = new UserDelegate();
		ViewSystem.RegistViewCallback(22, this);
		ViewSystem.RegistViewCallback(23, this);
		// mSkillCdRecord is only assigned inside GetInitCDData, so that call must come first or
		// this line would run on null.
		this.mSkillCdRecord.RegistCallback(new DelegateFunction<SkillCDData>(this.OnCDInfoChanged));
	}

	/// <summary>
	/// Joins the subscriber and calls it once at once with the current on-fight god, which is null
	/// when none is in the NowChange state, so it does not have to wait for the next view event.
	/// </summary>
	public void AddOnFightLegendGodCallback(LegendGodDataManager.OnFightLegenGodCallback callback)
	{
		if (callback != null)
		{
			this.onFightPet = (LegendGodDataManager.OnFightLegenGodCallback)Delegate.Combine(this.onFightPet, callback);
			this.onFightLegendGodVo = this.GetOnFightLegendGod();
			if (this.onFightPet != null)
			{
				callback(this.onFightLegendGodVo, true, false);
			}
		}
	}

	public void RemoveOnFightLegendGodCallback(LegendGodDataManager.OnFightLegenGodCallback callback)
	{
		if (callback != null)
		{
			this.onFightPet = (LegendGodDataManager.OnFightLegenGodCallback)Delegate.Remove(this.onFightPet, callback);
		}
	}

	/// <summary>
	/// Returns the first god in the view table's iteration order whose state is NowChange, or null.
	/// </summary>
	public LegendGodInfo GetOnFightLegendGod()
	{
		foreach (KeyValuePair<string, LegendGodInfo> entry in this.mLegendGodViewInfo)
		{
			LegendGodInfo godInfo = entry.Value;
			if (godInfo != null && godInfo.GetGodState() == LegendGodTool.ModelNowState.NowChange)
			{
				return godInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// True when any god has a cooldown of zero or less and is in the BeforeChange_NoCD state; an
	/// empty table gives false.
	/// </summary>
	public bool HasLegendGodCanFight()
	{
		foreach (KeyValuePair<string, LegendGodInfo> entry in this.mLegendGodViewInfo)
		{
			LegendGodInfo godInfo = entry.Value;
			if (godInfo != null && godInfo.GetGodCd() <= 0f && godInfo.GetGodState() == LegendGodTool.ModelNowState.BeforeChange_NoCD)
			{
				return true;
			}
		}
		return false;
	}

	private void GetInitCfgData()
	{
		this.mLegendGodCfgInfo.Clear();
		LegendGodConfigManager.GetGodBaseCfgInfo(this.mLegendGodCfgInfo);
		// Level data is set up before the entries are copied into the view table, so those entries
		// carry it.
		LegendGodConfigManager.SetDicLvInit(this.mLegendGodCfgInfo);
		for (int i = 0; i < this.mLegendGodCfgInfo.Count; i++)
		{
			this.AddGodElement(this.mLegendGodCfgInfo.GetValue(i));
		}
	}

	/// <summary>
	/// View objects are addressed by 1-based idents, so slot i maps to ident i+1, which is also
	/// stored as objIndex. Objects whose Config is not in the config table are skipped, and so is
	/// the whole step if view 22 does not exist yet.
	/// </summary>
	private void GetInitViewData()
	{
		IGameView view = Instance.Get<Game>().mGameClient.GetView(22);
		if (view == null)
		{
			return;
		}
		int capacity = view.GetCapacity();
		for (int i = 0; i < capacity; i++)
		{
			IGameViewObj viewObjByIdent = view.GetViewObjByIdent(i + 1);
			if (viewObjByIdent != null)
			{
				string configId = string.Empty;
				viewObjByIdent.QueryPropString("Config", ref configId);
				if (this.mLegendGodCfgInfo.ContainsKey(configId))
				{
					LegendGodInfo legendGodInfo = this.mLegendGodCfgInfo[configId];
					legendGodInfo.objIndex = i + 1;
					LegendGodInfo.GetPropData(viewObjByIdent, legendGodInfo);
					this.AddGodElement(legendGodInfo);
				}
			}
		}
	}

	/// <summary>
	/// Linear search of the extract config for an exact ID match; it returns null on no match and
	/// also logs a warning when the list itself is missing.
	/// </summary>
	private Legend_god_extractDataVo GetLegendGodExtractVo(string strID)
	{
		Legend_god_extractDataList voList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGEND_GOD_EXTRACT) as Legend_god_extractDataList;
		if (voList != null && voList.list != null)
		{
			Legend_god_extractDataVo[] extractVos = voList.list;
			for (int i = 0; i < extractVos.Length; i++)
			{
				Legend_god_extractDataVo legend_god_extractDataVo = extractVos[i];
				if (legend_god_extractDataVo.ID == strID)
				{
					return legend_god_extractDataVo;
				}
			}
		}
		else
		{
			LogSystem.LogWarning(new object[]
			{
				"LegendGodDataManager::GetLegendGodExtractPropInfo() legend_god_extract.xml==null"
			});
		}
		return null;
	}

	/// <summary>
	/// Only the first key of the prop pack counts. For example, a per-level value of 2.5 at level 4
	/// returns 10 and writes 2.5 to fValue. With no pack or an empty one it returns 0 and leaves
	/// both ref arguments untouched.
	/// </summary>
	private float GetLegendGodExtractPackageAddValue(string strPackageId, int nLevel, ref string strPropKey, ref float fValue)
	{
		float propValue = 0f;
		PropPack legendExtractPropPack = PropManager.GetLegendExtractPropPack(strPackageId);
		if (legendExtractPropPack != null && legendExtractPropPack.Keys.Count > 0)
		{
			strPropKey = legendExtractPropPack.Keys[0];
			propValue = legendExtractPropPack.GetPropValue(strPropKey);
			fValue = propValue;
		}
		return propValue * nLevel;
	}

	public string GetLegendGodExtractPropName(string strPackId)
	{
		string result = string.Empty;
		Legend_god_extractDataVo legendGodExtractVo = this.GetLegendGodExtractVo(strPackId);
		if (legendGodExtractVo != null)
		{
			result = legendGodExtractVo.ExtractPropWord;
		}
		return result;
	}

	/// <summary>
	/// Goes from strID to its quenching base pack, then through its ModifyPack to the extract
	/// entry. It fills stPropInfo in place and returns that same object; if stPropInfo is null or
	/// either lookup fails, it returns null.
	/// </summary>
	public stLegendGodExtractProp GetLegendGodExtractPropInfo(string strID, int nLevel, stLegendGodExtractProp stPropInfo)
	{
		Legend_god_quenching_basepackDataVo quenchingbasePackVo = this.GetQuenchingbasePackVo(strID);
		if (quenchingbasePackVo != null && stPropInfo != null)
		{
			Legend_god_extractDataVo legendGodExtractVo = this.GetLegendGodExtractVo(quenchingbasePackVo.ModifyPack);
			if (legendGodExtractVo != null)
			{
				string propKey = string.Empty;
				stPropInfo.strPropIndex = strID;
				stPropInfo.nLevel = nLevel;
				stPropInfo.strExtractImg = legendGodExtractVo.ExtractImg;
				stPropInfo.strExtractLeftImg = legendGodExtractVo.ExtractLeftImg;
				stPropInfo.strExtractRightImg = legendGodExtractVo.ExtractRightImg;
				stPropInfo.strExtractPropWord = legendGodExtractVo.ExtractPropWord;
				stPropInfo.strFeedImg = legendGodExtractVo.FeedImg;
				// fMaxPackageValue receives the value for one level, while fAddPackageValue is
				// that value multiplied by nLevel.
				stPropInfo.fAddPackageValue = this.GetLegendGodExtractPackageAddValue(quenchingbasePackVo.ModifyPack, nLevel, ref propKey, ref stPropInfo.fMaxPackageValue);
				stPropInfo.strPropName = propKey;
				return stPropInfo;
			}
		}
		return null;
	}

	private Legend_god_quenching_basepackDataVo GetQuenchingbasePackVo(string strID)
	{
		Legend_god_quenching_basepackDataList voList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGEND_GOD_QUENCHING_BASEPACK) as Legend_god_quenching_basepackDataList;
		if (voList != null && voList.list != null)
		{
			Legend_god_quenching_basepackDataVo[] basepackVos = voList.list;
			for (int i = 0; i < basepackVos.Length; i++)
			{
				Legend_god_quenching_basepackDataVo legend_god_quenching_basepackDataVo = basepackVos[i];
				if (legend_god_quenching_basepackDataVo.ID == strID)
				{
					return legend_god_quenching_basepackDataVo;
				}
			}
		}
		else
		{
			LogSystem.LogWarning(new object[]
			{
				"LegendGodDataManager::Legend_god_quenching_basepackDataVo() legend_god_queching_basepack.xml==null"
			});
		}
		return null;
	}

	public Legend_god_quenching_basepackDataVo[] GetAllQuenchingbasePack()
	{
		Legend_god_quenching_basepackDataList voList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGEND_GOD_QUENCHING_BASEPACK) as Legend_god_quenching_basepackDataList;
		if (voList != null && voList.list != null)
		{
			return voList.list;
		}
		return null;
	}

	/// <summary>
	/// Gathers the extract image of each base pack in list order, skipping packs with no extract
	/// entry or an empty image; repeated images stay in the list.
	/// </summary>
	public System.Collections.Generic.List<string> GetExtractPropImgs()
	{
		System.Collections.Generic.List<string> imgs = new System.Collections.Generic.List<string>();
		Legend_god_quenching_basepackDataList voList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_LEGEND_GOD_QUENCHING_BASEPACK) as Legend_god_quenching_basepackDataList;
		if (voList != null && voList.list != null)
		{
			Legend_god_quenching_basepackDataVo[] basepackVos = voList.list;
			for (int i = 0; i < basepackVos.Length; i++)
			{
				Legend_god_quenching_basepackDataVo legend_god_quenching_basepackDataVo = basepackVos[i];
				Legend_god_extractDataVo legendGodExtractVo = this.GetLegendGodExtractVo(legend_god_quenching_basepackDataVo.ModifyPack);
				if (legendGodExtractVo != null && !string.IsNullOrEmpty(legendGodExtractVo.ExtractImg))
				{
					imgs.Add(legendGodExtractVo.ExtractImg);
				}
			}
		}
		return imgs;
	}

	public LegendGodInfo GetLegendGodInfo(string godId)
	{
		if (this.mLegendGodCfgInfo.ContainsKey(godId))
		{
			return this.mLegendGodCfgInfo[godId];
		}
		return null;
	}

	/// <summary>
	/// Returns the key of the first configured god whose mCDType equals cdType, or an empty string
	/// when none matches.
	/// </summary>
	private string IsContainCD(int cdType)
	{
		for (int i = 0; i < this.mLegendGodCfgInfo.Count; i++)
		{
			LegendGodInfo godInfo = this.mLegendGodCfgInfo.GetValue(i);
			if (godInfo.mCDType == cdType)
			{
				return this.mLegendGodCfgInfo.GetKey(i);
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// First resets every god's cooldown window to zero, then reapplies every current record, so a
	/// god whose record is gone ends up with no cooldown. When two records map to the same god, the
	/// later one wins.
	/// </summary>
	private void GetInitCDData()
	{
		for (int i = 0; i < this.mLegendGodCfgInfo.Count; i++)
		{
			LegendGodInfo godInfo = this.mLegendGodCfgInfo.GetValue(i);
			godInfo.mCDStartTime = 0L;
			godInfo.mCDEndTime = 0L;
		}
		for (int j = 0; j < this.mLegendGodViewInfo.Count; j++)
		{
			LegendGodInfo godInfo = this.mLegendGodViewInfo.GetValue(j);
			godInfo.mCDStartTime = 0L;
			godInfo.mCDEndTime = 0L;
		}
		this.mSkillCdRecord = Instance.Get<SkillCDRecord>();
		for (int k = 0; k < this.mSkillCdRecord.Data.Count; k++)
		{
			SkillCDData cd = this.mSkillCdRecord.Data[k];
			string godId = this.IsContainCD(cd.miCooldownType);
			if (!string.IsNullOrEmpty(godId))
			{
				// Both checks are kept because the two tables are keyed separately, and a god may
				// be missing from the view table.
				if (this.mLegendGodCfgInfo.ContainsKey(godId))
				{
					this.mLegendGodCfgInfo[godId].mCDStartTime = cd.mlStartTime;
					this.mLegendGodCfgInfo[godId].mCDEndTime = cd.mlEndTime;
				}
				if (this.mLegendGodViewInfo.ContainsKey(godId))
				{
					this.mLegendGodViewInfo[godId].mCDStartTime = cd.mlStartTime;
					this.mLegendGodViewInfo[godId].mCDEndTime = cd.mlEndTime;
				}
			}
		}
	}

	/// <summary>
	/// Inserts or replaces by mGodId, so adding the same god again only refreshes its entry; null
	/// is ignored.
	/// </summary>
	private void AddGodElement(LegendGodInfo fInfo)
	{
		if (fInfo != null)
		{
			if (!this.mLegendGodViewInfo.ContainsKey(fInfo.mGodId))
			{
				this.mLegendGodViewInfo.Add(fInfo.mGodId, fInfo);
			}
			else
			{
				this.mLegendGodViewInfo[fInfo.mGodId] = fInfo;
			}
		}
	}

	/// <summary>
	/// Works on the shared instance, not on this. It empties both tables, drops the listener lists
	/// and unregisters from views 22 and 23 and from the cooldown record. A new delegate over the
	/// same target and method matches the registered one for UnRegistCallback.
	/// </summary>
	public static void CleanInstance()
	{
		LegendGodDataManager legendGodDataManager = Instance.Get<LegendGodDataManager>();
		if (legendGodDataManager != null)
		{
			if (legendGodDataManager.mLegendGodCfgInfo != null)
			{
				legendGodDataManager.mLegendGodCfgInfo.Clear();
			}
			if (legendGodDataManager.mLegendGodViewInfo != null)
			{
				legendGodDataManager.mLegendGodViewInfo.Clear();
			}
			legendGodDataManager.onViewAddDelegate = null;
			legendGodDataManager.onViewRemoveDelegate = null;
			legendGodDataManager.onViewChangeDelegate = null;
			legendGodDataManager.onCDRecordDelegate = null;
			ViewSystem.UnRegistViewCallback(22, legendGodDataManager);
			ViewSystem.UnRegistViewCallback(23, legendGodDataManager);
			legendGodDataManager.mSkillCdRecord.UnRegistCallback(new DelegateFunction<SkillCDData>(legendGodDataManager.OnCDInfoChanged));
		}
	}

	/// <summary>
	/// Ignores records with no cooldown type and records that match no configured god. For a match
	/// it rebuilds all cooldown windows rather than only this row, then forwards the record
	/// arguments unchanged to onCDRecordDelegate.
	/// </summary>
	private void OnCDInfoChanged(RecordMode mode, Record<SkillCDData> teamData, SkillCDData item, int row)
	{
		if (this == null || item == null)
		{
			return;
		}
		if (item.miCooldownType <= 0)
		{
			return;
		}
		string godId = this.IsContainCD(item.miCooldownType);
		if (string.IsNullOrEmpty(godId))
		{
			return;
		}
		this.GetInitCDData();
		if (this.onCDRecordDelegate != null)
		{
			this.onCDRecordDelegate.ExecuteCalls(new object[]
			{
				mode,
				teamData,
				item,
				row
			});
		}
	}

	public void on_create_view(int view_id, int capacity)
	{
	}

	public void on_delete_view(int view_id)
	{
	}

	public void on_view_property(int view_id, int count)
	{
	}

	/// <summary>
	/// Only view 22 updates god data: the object's Config selects the god, its properties are
	/// copied in, and the on-fight god is recomputed. Listeners of onViewAddDelegate are told for
	/// every view, including unknown ones, unless the Config check returns early.
	/// </summary>
	public void on_view_add(int view_id, int obj_index)
	{
		if (view_id == 22)
		{
			IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
			if (viewObj != null)
			{
				string configId = string.Empty;
				viewObj.QueryPropString("Config", ref configId);
				if (!this.mLegendGodCfgInfo.ContainsKey(configId))
				{
					return;
				}
				LegendGodInfo legendGodInfo = this.mLegendGodCfgInfo[configId];
				legendGodInfo.objIndex = obj_index;
				LegendGodInfo.GetPropData(viewObj, legendGodInfo);
				this.AddGodElement(legendGodInfo);
				this.onFightLegendGodVo = this.GetOnFightLegendGod();
				if (this.onFightPet != null)
				{
					this.onFightPet(this.onFightLegendGodVo, true, false);
				}
			}
		}
		if (this.onViewAddDelegate != null)
		{
			this.onViewAddDelegate.ExecuteCalls(new object[]
			{
				view_id,
				obj_index
			});
		}
	}

	/// <summary>
	/// Only forwards the removal to listeners; entries in both tables stay as they are.
	/// </summary>
	public void on_view_remove(int view_id, int obj_index)
	{
		if (this.onViewRemoveDelegate != null)
		{
			this.onViewRemoveDelegate.ExecuteCalls(new object[]
			{
				view_id,
				obj_index
			});
		}
	}

	public void on_view_object_property(int view_id, int obj_index, int count)
	{
	}

	public void on_view_object_property_change(int view_id, int obj_index, string name)
	{
		if (view_id.Equals(22))
		{
			IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
			if (viewObj != null)
			{
				string configId = string.Empty;
				viewObj.QueryPropString("Config", ref configId);
				if (this.mLegendGodCfgInfo.ContainsKey(configId))
				{
					LegendGodInfo legendGodInfo = this.mLegendGodCfgInfo[configId];
					legendGodInfo.objIndex = obj_index;
					LegendGodInfo.GetPropData(viewObj, legendGodInfo);
					this.AddGodElement(legendGodInfo);
					// A "Work" change can move which god is on fight, so only this property
					// recomputes the cached on-fight god.
					if (name == "Work")
					{
						this.onFightLegendGodVo = this.GetOnFightLegendGod();
						if (this.onFightPet != null)
						{
							this.onFightPet(this.onFightLegendGodVo, false, false);
						}
					}
					// Any property change on the god currently cached as on fight also reaches
					// subscribers, compared by mGodId.
					if (this.onFightLegendGodVo != null && legendGodInfo.mGodId.Equals(this.onFightLegendGodVo.mGodId) && this.onFightPet != null)
					{
						this.onFightPet(this.onFightLegendGodVo, false, false);
					}
				}
			}
		}
		if (this.onViewChangeDelegate != null)
		{
			this.onViewChangeDelegate.ExecuteCalls(new object[]
			{
				view_id,
				obj_index,
				name
			});
		}
	}
}
