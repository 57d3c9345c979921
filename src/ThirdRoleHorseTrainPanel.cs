/*
 * Shows the training progress, by quality and stars, of one ride in a scrolling grid. OnSetCurrent
 * resets the panel and decides the lock state by comparing the remote ride's level with a
 * configured limit. When the panel is open, SetScrollData builds one TrainHorseData per quality
 * level, and GetProps fills each entry's attribute gains. OnGridChange then draws each row as the
 * grid binds it.
 */
using System.Collections.Generic;
using UnityEngine;
public class ThirdRoleHorseTrainPanel : BaseHorsePanel
{
	private UILabel mlabOpenConditionLabel;

	private int mOpenLevel;

	/// <summary>
	/// Because this field has an initializer, the list exists even while OnStart runs from the base
	/// constructor.
	/// </summary>
	private List<object> mCurrentStarList = new List<object>();

	private UIGrid mStarGrid;

	public ThirdRoleHorseTrainPanel(GameObject go)
		: base(go)
	{
		// This runs after OnStart, because the base constructor calls OnStart first.
		mOpenLevel = UtilTools.IntParse(GameConfigManager.GetConfigDataById("HorseTrainLimitLevel"), 0);
	}

	protected override void OnStart()
	{
		base.OnStart();
		mlabOpenConditionLabel = IView.GetChild<UILabel>("Lock/Label", mRoot);
		mStarGrid = IView.GetChild<UIGrid>("Open/StarInfo/UIScrollView/UIGrid", mRoot);
		mStarGrid.BindCustomCallBack(OnGridChange);
		mStarGrid.StartCustom();
	}

	protected override void RestPanel()
	{
		base.RestPanel();
		mCurrentStarList.Clear();
		mlabOpenConditionLabel.text = string.Empty;
	}

	/// <summary>
	/// mScripts[0] is the quality label, [1] the attribute label, and index 2 onward are star
	/// sprites.
	/// </summary>
	private void OnGridChange(UIGridItem item)
	{
		TrainHorseData trainHorseData = (TrainHorseData)item.oData;
		UILabel qualityLabel = (UILabel)item.mScripts[0];
		UILabel propLabel = (UILabel)item.mScripts[1];
		if (trainHorseData.bInQuality)
		{
			propLabel.color = Color.green;
		}
		else
		{
			propLabel.color = Color.grey;
		}
		// Example: with MaxStarNum 5 and CurrentStarNum 3, sprites 2, 3 and 4 get the filled name,
		// 5 and 6 the empty name, and any from 7 on are hidden.
		for (int i = 2; i < item.mScripts.Length; i++)
		{
			UISprite starSprite = (UISprite)item.mScripts[i];
			if (i < trainHorseData.MaxStarNum + 2)
			{
				if (i - 2 < trainHorseData.CurrentStarNum)
				{
					starSprite.spriteName = "xingji1";
				}
				else
				{
					starSprite.spriteName = "xingji2";
				}
				starSprite.gameObject.SetActive(true);
			}
			else
			{
				starSprite.gameObject.SetActive(false);
			}
		}
		qualityLabel.text = TextManager.GetString("UIMount0034", UtilTools.StringBuilder("ui_DataNums_", trainHorseData.QualityLevel));
		string propText = string.Empty;
		foreach (KeyValuePair<string, int> mAttributeDic in trainHorseData.mAttributeDic)
		{
			if (mAttributeDic.Value > 0)
			{
				// Integer division by 10 happens first, then float division by 10. For example,
				// 157 becomes 15, then 1.5, and is shown as "+1.5%".
				if (mAttributeDic.Key == "AddHurtRate" || mAttributeDic.Key == "DecHurtRate")
				{
					propText = propText + TextManager.GetUIString(mAttributeDic.Key) + "   +" + mAttributeDic.Value / 10 * 1f / 10f + "%" + "\n";
				}
				else
				{
					propText = propText + TextManager.GetUIString(mAttributeDic.Key) + "   +" + mAttributeDic.Value + "\n";
				}
			}
		}
		// Drops the newline that follows the last attribute line.
		if (propText.Length > 0)
		{
			propText = propText.Remove(propText.Length - 1, 1);
		}
		propLabel.text = propText;
	}

	public override void OnSetCurrent(LocalRideVo rideVo, MountsPanel.RemoteRideVo remote)
	{
		// Clears the label and star list and locks the panel before the new ride is stored.
		RestPanel();
		base.OnSetCurrent(rideVo, remote);
		int rideLevel = 0;
		if (mCurRemoteRideVo != null)
		{
			rideLevel = mCurRemoteRideVo.level;
		}
		else
		{
			rideLevel = rideVo.defaultLevel;
		}
		// Only a ride with remote data can unlock; a ride without it stays locked even if its
		// default level reaches the limit.
		bUnLock = mCurRemoteRideVo != null && rideLevel >= mOpenLevel;
		if (!bUnLock)
		{
			mlabOpenConditionLabel.text = string.Format(TextManager.GetUIString("UIMount0032"), mOpenLevel);
			return;
		}
		RideMaxInfo rideMaxQualityLevel = MountManager.GetRideMaxQualityLevel(mCurRemoteRideVo.rideId);
		SetScrollData(rideMaxQualityLevel, mCurRemoteRideVo.qualityLevel, mCurRemoteRideVo.starLvel);
	}

	private void SetScrollData(RideMaxInfo maxinfo, int currentquality, int currentstar)
	{
		// Each quality from 1 to MaxQulityLevel gets a row. Lower qualities are full, the current
		// one shows its own stars, and higher ones show none and are marked not reached. Example:
		// max 4, current quality 2 with 3 stars, max stars 5 gives rows with 5, 3, 0 and 0 stars.
		mCurrentStarList.Clear();
		for (int i = 1; i < maxinfo.MaxQulityLevel + 1; i++)
		{
			TrainHorseData trainHorseData = new TrainHorseData();
			if (i == currentquality)
			{
				trainHorseData.bInQuality = true;
				trainHorseData.CurrentStarNum = currentstar;
			}
			else if (i < currentquality)
			{
				trainHorseData.bInQuality = true;
				trainHorseData.CurrentStarNum = maxinfo.MaxStarLevel;
			}
			else
			{
				trainHorseData.bInQuality = false;
				trainHorseData.CurrentStarNum = 0;
			}
			trainHorseData.MaxStarNum = maxinfo.MaxStarLevel;
			trainHorseData.QualityLevel = i;
			trainHorseData.mAttributeDic = GetProps(i, trainHorseData.CurrentStarNum, trainHorseData.MaxStarNum);
			mCurrentStarList.Add(trainHorseData);
		}
		mStarGrid.UpdateCustomDataList(mCurrentStarList);
	}

	/// <summary>
	/// Quality 1 returns the absolute values at starLevel. Higher qualities return, per key, the
	/// value at starLevel minus the previous quality's value at MaxStarNum. The result is empty
	/// when the needed star info is missing.
	/// </summary>
	private Dictionary<string, int> GetProps(int QulityLevel, int starLevel, int MaxStarNum)
	{
		Dictionary<string, int> props = new Dictionary<string, int>();
		if (QulityLevel == 1)
		{
			RideStarInfo rideStarInfo = MountManager.GetRideStarInfo(curRideVo.id, QulityLevel, starLevel);
			if (rideStarInfo != null)
			{
				PropPack rideStarPropPack = PropManager.GetRideStarPropPack(rideStarInfo.PackageName);
				if (rideStarPropPack != null)
				{
					for (int i = 0; i < rideStarPropPack.Keys.Count; i++)
					{
						if (!props.ContainsKey(rideStarPropPack.Keys[i]))
						{
							props.Add(rideStarPropPack.Keys[i], (int)rideStarPropPack.GetPropValue(rideStarPropPack.Keys[i]));
						}
					}
				}
			}
		}
		else
		{
			RideStarInfo curStarInfo = MountManager.GetRideStarInfo(curRideVo.id, QulityLevel, starLevel);
			RideStarInfo prevStarInfo = MountManager.GetRideStarInfo(curRideVo.id, QulityLevel - 1, MaxStarNum);
			if (curStarInfo != null && prevStarInfo != null)
			{
				PropPack curPropPack = PropManager.GetRideStarPropPack(curStarInfo.PackageName);
				PropPack prevPropPack = PropManager.GetRideStarPropPack(prevStarInfo.PackageName);
				if (curPropPack != null)
				{
					for (int j = 0; j < curPropPack.Keys.Count; j++)
					{
						if (!props.ContainsKey(curPropPack.Keys[j]))
						{
							props.Add(curPropPack.Keys[j], (int)curPropPack.GetPropValue(curPropPack.Keys[j]));
						}
					}
				}
				// Keys found only in the previous pack are ignored, so results can hold zero or
				// negative values, which OnGridChange does not display.
				if (prevPropPack != null)
				{
					for (int k = 0; k < prevPropPack.Keys.Count; k++)
					{
						if (props.ContainsKey(prevPropPack.Keys[k]))
						{
							props[prevPropPack.Keys[k]] -= (int)prevPropPack.GetPropValue(prevPropPack.Keys[k]);
						}
					}
				}
			}
		}
		return props;
	}

	public override void OnDestroy()
	{
		mlabOpenConditionLabel = null;
		mStarGrid = null;
		base.OnDestroy();
	}
}
