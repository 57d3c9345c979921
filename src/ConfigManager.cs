/*
 * Caches loaded config lists by asset path in two parallel lists, where the same index links a
 * path in mKeys to its BaseVoList in mValues. GetVoList serves cached lists and loads missing ones
 * through ResourceManager, whose callback LoadComplete stores the result. TimerCheckClear is meant
 * to be called repeatedly and only scans once Check_Count reaches CHECK_TOTAL, evicting lists
 * whose Check reports them stale. ForceCheckClear evicts everything.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigManager {
	private static List<string> mKeys = new List<string>();

	private static List<BaseVoList> mValues = new List<BaseVoList>();

	private static int CHECK_TOTAL = 30;

	private static int Check_Count = 0;

	public static BaseVoList GetVoList(string path){
		int index = IndexOf(path);
		BaseVoList voList = null;
		if(index > -1){
			voList = mValues[index];
			// Every returned list is Reset, whether it came from the cache or was just loaded.
			voList.Reset();
			return voList;
		}
		else
		{
			LoadAsset(path);
			// The second lookup only finds the list if LoadComplete ran before LoadAsset returned;
			// otherwise this logs a warning and returns null.
			index = IndexOf(path);
			if(index > -1){
				voList = mValues[index];
				voList.Reset();
				return voList;
			}
			else
			{
				LogSystem.LogWarning("ConfigManager::GetVoList Error : ", path);	
			}
		}
		return voList;
	}

	//Ê¹ÓÃUnity×ÔÉíÊ±¼ä²ÉÑù£¬Ö¸¶¨Ê±¼äÄÚÇå¿Õ
	public static void TimerCheckClear(){
		if(Check_Count >= CHECK_TOTAL){
			float curtime = Time.realtimeSinceStartup;
			BaseVoList voList;
			for(int i = 0 ; i < mValues.Count ; i++){
				voList = mValues[i];
				if(voList.Check(curtime)){
					Remove(voList);
					voList.Destroy();
					// Remove shifted the later entries down by one, so the same index is checked
					// again.
					i--;
				}
			}
			Check_Count = 0;
		}
		Check_Count++;
	}

	//Ç¿ÖÆÇå¿Õ
	public static void ForceCheckClear(){
		// Ends because each pass removes index 0, which shrinks the list by one.
		while(mValues.Count > 0){
			BaseVoList vo = mValues[0];
			Remove(vo);
			vo.Destroy();
		}
	}

	public static void LoadAsset(string filePath){
		ResourceManager.LoadAsset(filePath, false, LoadComplete, null);
	}

	private static void LoadComplete(VarStore args){
		if(args != null)
		{
			BaseVoList vo = args[0] as BaseVoList;
			string path = (string)args[1];
			if(vo != null){
				// Add ignores a path that is already cached, so the first stored list for a path
				// stays.
				ConfigManager.Add(path, vo);
				//ÊÇ·ñÉ¾³ýÏÂÃæÕâÌõÏûÏ¢
				ResourceManager.UnloadAsset(args);
			}
			else
			{
				LogSystem.LogWarning("ConfigManager::LoadComplete error not found ", path);	
			}
		}
	}

	private static int IndexOf(string path){
		return mKeys.IndexOf(path);
	}

	private static void Add(string key,BaseVoList value){
		if(IndexOf(key) == -1){
			mKeys.Add(key);
			mValues.Add(value);
		}
	}
	
	private static void Remove(string key){
		int index = IndexOf(key);
		if(index > -1)
		{
			mKeys.RemoveAt(index);
			mValues.RemoveAt(index);
		}
	}

	//É¾³ývalue£¬key±£³ÖÔ­Àý£¬ÓÃÓÚ¶¨Ê±É¾³ý¼ÇÂ¼£¬ÆäËû·½·¨ÉÔ×ÊÓÅ»¯
	private static void Remove(BaseVoList value){
		// Removes the key at the same index as the value, which keeps mKeys and mValues aligned.
		int index = mValues.IndexOf(value);
		if(index > -1)
		{
			mKeys.RemoveAt(index);
			mValues.RemoveAt(index);
		}
	}
}
