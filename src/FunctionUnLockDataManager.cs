/*
 * Decides whether a game function is open for the current role, using unlock rows from
 * ConfigManager's guide-level list and the finished-guide record. Each check finds the row for the
 * function's numeric value. It then tests the role's level, the guide record, or both, depending
 * on the row's unlock type.
 */
using System;
using TinyBinaryXml;
using UnityEngine;

public class FunctionUnLockDataManager
{
	public FunctionUnLockDataManager()
	{
	}

	public static void Init(Action completeCallback)
	{
	}

	public static bool CheckActivityOpenStatus(FunctionType funType)
	{
		return FunctionUnLockDataManager.CheckOpenFunction(funType);
	}

	/// <summary>
	/// Linear scan of the config list; a missing list or an unknown id logs a warning and returns
	/// null.
	/// </summary>
	public static FunctionUnLockData GetFunctionUnLockDataById(int functionID)
	{
		FunctionUnLockDataList functionUnLockDataList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_GUIDELEVEL) as FunctionUnLockDataList;
		if (functionUnLockDataList != null)
		{
			FunctionUnLockData[] list = functionUnLockDataList.list;
			if (list != null)
			{
				for (int i = 0; i < list.Length; i++)
				{
					if (list[i].id == functionID)
					{
						return list[i];
					}
				}
			}
		}
		LogSystem.LogWarning(new object[]
		{
			"FunctionUnLockDataManager::GetFunctionUnLockDataById Error : id = ",
			functionID
		});
		return null;
	}

	/// <summary>
	/// The role is checked first, so when there is no role no row lookup or row warning happens.
	/// </summary>
	public static bool CheckOpenFunction(FunctionType type)
	{
		if (ObjectManager.mRole == null)
		{
			LogSystem.LogWarning(new object[]
			{
				"mRole is null In FunctionUnLockDataManager.CheckOpenFunction!"
			});
			return false;
		}
		int id = (int)type;
		FunctionUnLockData functionUnLockDataById = FunctionUnLockDataManager.GetFunctionUnLockDataById(id);
		if (functionUnLockDataById == null)
		{
			LogSystem.LogWarning(new object[]
			{
				"FunctionUnLockData is NULL, and id = ",
				type
			});
			return false;
		}
		// Type 1 needs only the level, type 0 only the finished guide, and type 2 both. For
		// example, with levelValue 30 a level 29 role is refused under types 1 and 2 even if the
		// guide is done. Any other type is logged and refused.
		if (functionUnLockDataById.unLockType == 1)
		{
			int mLevel = ObjectManager.mRole.mLevel;
			return mLevel >= functionUnLockDataById.levelValue;
		}
		if (functionUnLockDataById.unLockType == 0)
		{
			return Instance.Get<FunctionUnLockRecord>().Contains(functionUnLockDataById.guideValue);
		}
		if (functionUnLockDataById.unLockType == 2)
		{
			int mLevel2 = ObjectManager.mRole.mLevel;
			return mLevel2 >= functionUnLockDataById.levelValue && Instance.Get<FunctionUnLockRecord>().Contains(functionUnLockDataById.guideValue);
		}
		LogSystem.Log(new object[]
		{
			"Unlock type error!"
		});
		return false;
	}

	/// <summary>
	/// Returns the row's levelValue whatever its unlock type, or -1 when the role or the row is
	/// missing.
	/// </summary>
	public static int GetOpenFunction(FunctionType type)
	{
		if (ObjectManager.mRole == null)
		{
			LogSystem.LogWarning(new object[]
			{
				"mRole is null In FunctionUnLockDataManager.CheckOpenFunction!"
			});
			return -1;
		}
		int id = (int)type;
		FunctionUnLockData functionUnLockDataById = FunctionUnLockDataManager.GetFunctionUnLockDataById(id);
		if (functionUnLockDataById == null)
		{
			LogSystem.LogWarning(new object[]
			{
				"FunctionUnLockData is NULL, and id = ",
				type
			});
			return -1;
		}
		return functionUnLockDataById.levelValue;
	}
}
