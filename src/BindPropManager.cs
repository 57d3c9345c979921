/*
 * Keeps a static registry of property callbacks, keyed first by object ID and then by property
 * name, each name holding a list without repeated callbacks. BindProp adds a callback and can run
 * it at once with the object's current scene data, and CallBackProp later runs every callback
 * bound to one object and property. UnBindProp removes one callback and prunes property and object
 * entries left empty, while UnBindAllProp, OnRemoveObject and Clear drop a whole object or
 * everything. The table is shared by all callers, so an object's entries stay until one of the
 * removal methods is called for its ID.
 */
using SysUtils;
using System;
using System.Collections.Generic;

public class BindPropManager
{
	/// <summary>
	/// Maps object ID to property name to callbacks; the ID comparer decides which ObjectID values
	/// share an entry.
	/// </summary>
	private static Dictionary<ObjectID, DictionaryEx<string, List<BindCallBackDelelage>>> callBackTable = new Dictionary<ObjectID, DictionaryEx<string, List<BindCallBackDelelage>>>(ObjectID.objectIDComparer);

	public static void Clear()
	{
		BindPropManager.callBackTable.Clear();
	}

	/// <summary>
	/// Logs and returns false when the object, callback or property name is missing; otherwise
	/// binds under the object's ident and passes its data object for the immediate call.
	/// </summary>
	public static bool BindProp(CGameObject mObj, string prop, BindCallBackDelelage callback, bool FirstCall = true)
	{
		if (mObj == null || callback == null || string.IsNullOrEmpty(prop))
		{
			LogSystem.LogWarning(new object[]
			{
				"error:",
				mObj,
				"|",
				callback,
				"|",
				prop
			});
			return false;
		}
		BindPropManager.BindProp(mObj.mstrIdent, prop, callback, FirstCall, mObj.mDataObject);
		return true;
	}

	/// <summary>
	/// The property table and callback list are created on first use. A callback already in the
	/// list is not added again, but with FirstCall it is still invoked, so binding the same
	/// callback twice runs it twice.
	/// </summary>
	public static void BindProp(ObjectID strIdent, string prop, BindCallBackDelelage callback, bool FirstCall, ZenvaLor.Interface.IGameSceneObj sceneObj)
	{
		DictionaryEx<string, List<BindCallBackDelelage>> propTable;
		if (BindPropManager.callBackTable.TryGetValue(strIdent, out propTable))
		{
			List<BindCallBackDelelage> callbackList;
			if (propTable.TryGetValue(prop, out callbackList))
			{
				if (!callbackList.Contains(callback))
				{
					callbackList.Add(callback);
				}
			}
			else
			{
				callbackList = new List<BindCallBackDelelage>();
				callbackList.Add(callback);
				propTable.Add(prop, callbackList);
			}
		}
		else
		{
			propTable = new DictionaryEx<string, List<BindCallBackDelelage>>();
			List<BindCallBackDelelage> callbackList = new List<BindCallBackDelelage>();
			callbackList.Add(callback);
			propTable.Add(prop, callbackList);
			BindPropManager.callBackTable[strIdent] = propTable;
		}
		// This overload does not reject null, so a null callback can be stored; it is skipped here
		// and in CallBackProp.
		if (FirstCall && callback != null)
		{
			callback(sceneObj);
		}
	}

	public static bool UnBindProp(CGameObject mObj, string prop, BindCallBackDelelage callback)
	{
		// False for a null object; otherwise true only if that exact callback was bound for the
		// property.
		return !(mObj == null) && BindPropManager.UnBindProp(mObj.mstrIdent, prop, callback);
	}

	public static void UnBindAllProp(ObjectID strIdent)
	{
		DictionaryEx<string, List<BindCallBackDelelage>> propTable;
		if (BindPropManager.callBackTable.TryGetValue(strIdent, out propTable))
		{
			propTable.Clear();
			BindPropManager.callBackTable.Remove(strIdent);
		}
	}

	private static bool UnBindProp(ObjectID strIdent, string prop, BindCallBackDelelage callback)
	{
		DictionaryEx<string, List<BindCallBackDelelage>> propTable;
		List<BindCallBackDelelage> callbackList;
		if (BindPropManager.callBackTable.TryGetValue(strIdent, out propTable) && propTable.TryGetValue(prop, out callbackList) && callbackList.Contains(callback))
		{
			callbackList.Remove(callback);
			// Empty levels are removed so IsHaveBind turns false once an object's last callback is
			// gone.
			if (callbackList.Count == 0)
			{
				propTable.Remove(prop);
				if (propTable.Count == 0)
				{
					BindPropManager.callBackTable.Remove(strIdent);
				}
			}
			return true;
		}
		return false;
	}

	public static void CallBackProp(CGameObject mObj, string prop)
	{
		if (mObj == null)
		{
			LogSystem.LogWarning(new object[]
			{
				"CallBackProp: mObj is null"
			});
			return;
		}
		BindPropManager.CallBackProp(mObj.mstrIdent, prop, mObj.mDataObject);
	}

	public static void CallBackProp(ObjectID strIdent, string prop)
	{
		// Resolves the scene object through the game client, for callers that have only an ID.
		BindPropManager.CallBackProp(strIdent, prop, Instance.Get<Game>().mGameClient.GetSceneObj(strIdent));
	}

	/// <summary>
	/// The callbacks are copied before the loop, so a callback that unbinds during the loop does not
	/// cause another to be skipped. Callbacks added during the loop wait for the next call.
	/// </summary>
	public static void CallBackProp(ObjectID strIdent, string prop, ZenvaLor.Interface.IGameSceneObj sceneObj)
	{
		DictionaryEx<string, List<BindCallBackDelelage>> propTable;
		List<BindCallBackDelelage> callbackList;
		if (BindPropManager.callBackTable.TryGetValue(strIdent, out propTable) && propTable.TryGetValue(prop, out callbackList))
		{
			BindCallBackDelelage[] callbacks = callbackList.ToArray();
			for (int i = 0, count = callbacks.Length; i < count; i++)
			{
				if (callbacks[i] != null && callbackList.Contains(callbacks[i]))
				{
					callbacks[i].Invoke(sceneObj);
				}
			}
		}
	}

	/// <summary>
	/// Since empty entries are always pruned, this is true exactly while at least one callback is
	/// still stored for the ID.
	/// </summary>
	public static bool IsHaveBind(ObjectID strIdent)
	{
		return BindPropManager.callBackTable.ContainsKey(strIdent);
	}

	/// <summary>
	/// Drops the object's entry without clearing its property table, unlike UnBindAllProp.
	/// </summary>
	public static void OnRemoveObject(ObjectID strIdent)
	{
		if (BindPropManager.callBackTable.ContainsKey(strIdent))
		{
			BindPropManager.callBackTable.Remove(strIdent);
		}
	}
}
