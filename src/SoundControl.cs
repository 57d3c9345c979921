/*
 * Plays configured sounds on game objects and keeps a per-object record of the AudioSource
 * components it adds. A sound row is looked up by string id or numeric index in the sounds config,
 * PlayAudio adds a fresh AudioSource to the target, and SetAudioPlay loads the clip asynchronously
 * and applies the row's volume, pitch and distance values. Update destroys finished sources and
 * drops objects with none left. Settings callbacks registered in Awake re-apply volumes when
 * music, sound or voice options change, and QualityChange sets how many objects may sound at once.
 * A small holder class pairing a skill id with a key lock follows.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundControl : MonoBehaviour
{
	//界面音效(声音表的行)
	public enum UIAudioName
	{
		UIButton = 1,
	}

	/// <summary>
	/// 缓存音效最大数量
	/// </summary>
	private const int CACHE_AUDIOCLIP_MAX = 20;

	/// <summary>
	/// 没加载声音时的标记
	/// </summary>
	private const float mfUnLoadSoundFlag = 0.123456f;

	/// <summary>
	/// Clips loaded through SetAudioPlay, oldest first; entries leave only through
	/// DestoryAudioClip.
	/// </summary>
	private List<AudioClip> m_cacheClip = new List<AudioClip>();

	/// <summary>
	/// Created lazily on the main camera's object and shared by all UI sounds, so a new UI sound
	/// replaces the clip of the one before it.
	/// </summary>
	static AudioSource mUIAudioSource = null;
	static AudioSource mUIAudioSource_TaskDialogue;

	UnitySnailAudioClient myUnitySnailAudioClient;
	
	/// <summary>
	/// Sources added by PlayAudio, keyed by the object that holds them; keys are read by position
	/// with GetKey and reordered by Sort, so the order matters to GetAudionSource.
	/// </summary>
	DictionaryEx<GameObject, List<AudioSource>> mDicAudio = new DictionaryEx<GameObject, List<AudioSource>>();

	/// <summary>
	/// Cap on how many objects may hold tracked sounds; QualityChange replaces it with a value read
	/// from config.
	/// </summary>
	int miTotalMax = 8;

	/// <summary>
	/// Linear scan returning the first row with a matching index; null and a warning when the
	/// config or its list is missing or nothing matches. Static so the static UI methods can use
	/// it.
	/// </summary>
	private static SoundsDataVo GetSoundInfoByIndex(int index)
	{
		SoundsDataList file = ConfigManager.GetVoList(ResourceDefine.XMLPATH_SOUNDS) as SoundsDataList;
		if (file != null)
		{
			SoundsDataVo[] lstinfo = file.list;
			if (lstinfo != null)
			{
				for (int i = 0; i < lstinfo.Length; i++)
				{
					if (lstinfo[i].index == index)
						return lstinfo[i];
				}
			}
		}
		LogSystem.LogWarning("SoundControl::GetSoundInfoByIndex Error : strID = ", index);
		return null;	
	}

	/// <summary>
	/// Same scan keyed on the row's string id; clip names are later passed back here, so a clip's
	/// name is expected to equal its row id.
	/// </summary>
	private SoundsDataVo GetSoundInfoById(string strID)
	{
		SoundsDataList file = ConfigManager.GetVoList(ResourceDefine.XMLPATH_SOUNDS) as SoundsDataList;
		if (file != null)
		{
			SoundsDataVo[] lstinfo = file.list;
			if (lstinfo != null)
			{
				for (int i = 0; i < lstinfo.Length; i++)
				{
					if (lstinfo[i].strID.Equals(strID))
						return lstinfo[i];
				}
			}
		}
		LogSystem.LogWarning("SoundControl::GetSoundInfoById Error : strID = ", strID);
		return null;	
	}

	/// <summary>
	/// 清除音效缓存 
	/// </summary>
	public void ClearCacheAudioClips()
	{
		// Walks backwards because DestoryAudioClip removes each entry from m_cacheClip.
		for(int i = m_cacheClip.Count - 1; i >= 0; i--) {
			DestoryAudioClip(m_cacheClip[i]);
		}
	}

	// 播放声音物体中的声音
	public bool PlayObjectAudio(GameObject oSource, string strAudioId)
	{
		if (oSource == null || string.IsNullOrEmpty(strAudioId))
			return false;
		try
		{
			// Exceptions are logged and fall through to the not-found warning, so any failure
			// returns false.
			SoundsDataVo info = GetSoundInfoById(strAudioId);
			if (info != null)
			{
				return PlayAudio(info, oSource);
			}
		}
		catch (System.Exception ex)
		{
			LogSystem.LogError(ex.ToString());
		}
		LogSystem.LogWarning("not found sound file : ", strAudioId);
		return false;
	}

	/// <summary>
	/// Plays on a caller-owned AudioSource that is not added to mDicAudio, so Update never prunes
	/// it.
	/// </summary>
	public bool PlayObjectFootAudio(AudioSource audio, string strAudioId)
	{
		if (!SystemSetting.Sound)
			return false;
		if (audio == null || string.IsNullOrEmpty(strAudioId))
			return false;
		// The same clip already playing is left running rather than restarted.
		if (audio.isPlaying && audio.clip != null && audio.clip.name == strAudioId)
		{
			return true;	
		}
		audio.Stop();
		SoundsDataVo info = GetSoundInfoById(strAudioId);
		if (info != null)
		{
			SetAudioPlay(info, audio, SystemSetting.SoundVoice);
			return true;
		}
		return false;
	}

	public void StopObjectFootAudio(AudioSource audio)
	{
		if (audio == null)
			return;
		audio.Stop();
		// Clearing the clip keeps the next call with the same id from matching the already-playing
		// check.
		audio.clip = null;
	}

	// 播放ui声音
	public static void PlayUIAudio(int index)
	{
		if (!SystemSetting.Sound || Camera.main == null)
			return;
		if (mUIAudioSource == null)
		{
			mUIAudioSource = Camera.main.gameObject.AddComponent<AudioSource>();
		}
		SoundControl ctrl = Instance.Get<SoundControl>();
		if(ctrl != null)
		{
			SoundsDataVo info = GetSoundInfoByIndex(index);
			// UI sounds take the music volume setting, not the sound volume.
			if(info != null)
				ctrl.SetAudioPlay(info, mUIAudioSource, SystemSetting.MusicVoice);
		}
	}
	//播放专门用于任务对话音效
	public static void PlayUIAudio_TaskDialogue(int index)
	{
		if (!SystemSetting.Sound || Camera.main == null)
			return;
		if (mUIAudioSource_TaskDialogue == null)
		{
			// A second source, so dialogue audio is not cut off by button sounds that replace the
			// clip on the shared UI source.
			mUIAudioSource_TaskDialogue = Camera.main.gameObject.AddComponent<AudioSource>();
		}
		SoundControl ctrl = Instance.Get<SoundControl>();
		if(ctrl != null)
		{
			SoundsDataVo info = GetSoundInfoByIndex(index);
			if(info != null)
				ctrl.SetAudioPlay(info, mUIAudioSource_TaskDialogue, SystemSetting.MusicVoice);
		}
	}

	public static void PlayUIAudio(UIPlaySound.SoundMode soundMode)
	{
		// The enum value is used directly as the sound row index.
		PlayUIAudio((int)soundMode);
	}

	public bool StopObjectAudio(GameObject oSource, string strAudioId)
	{
		return RemoveAudio(oSource, strAudioId);
	}

	public bool PlayMusicBg(string strId)
	{
		if (Camera.main == null || string.IsNullOrEmpty(strId))
            return false;
		// The match is by clip name only, so a tracked music clip counts even if it has stopped
		// but not yet been pruned.
		if (Isplaying(Camera.main.gameObject, strId))
			return true;
		// Removes every tracked source on the camera object before the new music is added.
		StopMusicBack();
		return PlayObjectAudio(Camera.main.gameObject, strId);	
	}
	public bool StopMusicBack()
	{
		return RemoveAudio(Camera.main.gameObject);
	}

	/// <summary>
	/// 停止物体上的循环的声音
	/// </summary>
	/// <returns></returns>
	public bool StopLoopSound(GameObject oSource)
	{
		if (oSource == null)
			return false;
		List<AudioSource> lstAudio;
		if (mDicAudio.TryGetValue(oSource, out lstAudio))
		{
			int iTotal = lstAudio.Count;
			for (int i = iTotal - 1; i >= 0; i--)
			{
				if(lstAudio[i] != null)
				{
					// Sources with no clip are still waiting on their load and are removed along
					// with looping ones; returns true whenever the object was tracked, even if
					// nothing was removed.
					if(lstAudio[i].clip == null || lstAudio[i].loop)
					{
						Destroy(lstAudio[i]);
						lstAudio.RemoveAt(i);
					}
				}
			}
			if (lstAudio.Count == 0)
			{
				lstAudio = null;
				mDicAudio.Remove(oSource);
			}
			return true;
		}
		return false;
	}

	public bool RemoveAudio(GameObject oSource, string strAudioId)
	{
		if (oSource == null || string.IsNullOrEmpty(strAudioId))
			return false;
		List<AudioSource> lstAudio;
		if (mDicAudio.TryGetValue(oSource, out lstAudio))
		{
			int iTotal = lstAudio.Count;
			for (int i = iTotal - 1; i >= 0; i--)
			{
				if(lstAudio[i] != null)
				{
					// Sources with no clip are removed whatever id was asked for, which cancels
					// any load still pending on the object.
					if(lstAudio[i].clip == null || lstAudio[i].clip.name == strAudioId)
					{
						Destroy(lstAudio[i]);
						lstAudio.RemoveAt(i);
					}
				}
			}
			if (lstAudio.Count == 0)
			{
				lstAudio = null;
				mDicAudio.Remove(oSource);
			}
			return true;
		}
		return false;

	}

	public bool RemoveAudio(GameObject oSource)
	{
		if (oSource == null)
			return false;
		List<AudioSource> lstAudio;
		if (mDicAudio.TryGetValue(oSource, out lstAudio))
		{
			int iTotal = lstAudio.Count;
			for (int i = iTotal - 1; i >= 0; i--)
			{
				if(lstAudio[i] != null)
				{
					Destroy(lstAudio[i]);

				}
			}
			lstAudio.Clear();
			lstAudio = null;
			mDicAudio.Remove(oSource);
			return true;
		}
		return false;

	}

	// Use this for initialization
	void Awake()
    {
        // Registers this instance so the static PlayUIAudio methods can reach it through
        // Instance.Get.
        Instance.Set<SoundControl>(this);
		SetNotifyUIEvent();
		SceneSoundPlay.PlayObjectAudio = PlayObjectAudio;
		SystemSetting.imageQualityCallback.AppendCalls(QualityChange);
		SystemSetting.musicCallback.AppendCalls(OnMusicEvent);
		SystemSetting.musicVoiceCallback.AppendCalls(OnMusicVoiceEvent);
		SystemSetting.soundCallback.AppendCalls(OnSoundEvent);
		SystemSetting.soundVoiceCallback.AppendCalls(OnSoundVoiceEvent);
		// The speak callbacks are created here if absent, since both are later appended to and
		// removed from without checks.
		if(SystemSetting.speakCallback == null)
		{
			SystemSetting.speakCallback = new UserDelegate();
		}
		SystemSetting.speakCallback.AppendCalls(OnOpenVoiceEvent);
		if(SystemSetting.speakVoiceCallback == null)
		{
			SystemSetting.speakVoiceCallback = new UserDelegate();
		}
		SystemSetting.speakVoiceCallback.AppendCalls(OnOpenVoiceEvent);
		// Applies the current quality setting once so miTotalMax is set before any sound plays.
		QualityChange();
	}

	private void OnDestroy()
	{
		SystemSetting.imageQualityCallback.RemoveCalls(QualityChange);
		SystemSetting.musicCallback.RemoveCalls(OnMusicEvent);
		SystemSetting.musicVoiceCallback.RemoveCalls(OnMusicVoiceEvent);
		SystemSetting.soundCallback.RemoveCalls(OnSoundEvent);
		SystemSetting.soundVoiceCallback.RemoveCalls(OnSoundVoiceEvent);
		SystemSetting.speakCallback.RemoveCalls(OnOpenVoiceEvent);
		SystemSetting.speakVoiceCallback.RemoveCalls(OnOpenVoiceEvent);
	}

	// Update is called once per frame
	void Update()
    {
		// While paused nothing is pruned, so stopped sources and their entries stay until play
		// resumes.
		if (!Application.isPlaying || Instance.Get<Game>().mbPaused)
			return;
		
		//销毁完毕的音源
		try
		{
			int iTotalGo = mDicAudio.Count;
			bool bCanRemove = true;
			for (int i = iTotalGo - 1; i >= 0; i--)
			{
				GameObject oSource = mDicAudio.GetKey(i);
				List<AudioSource> lstAudio;
				if(oSource != null && mDicAudio.TryGetValue(oSource, out lstAudio))
				{
					int iTotal = lstAudio.Count;
					for (int j = iTotal - 1; j >= 0; j--)
					{
						// Removes missing sources and stopped ones, except those still at the
						// unloaded flag volume; a source whose object was inactive when its clip
						// loaded had its volume set to 0 and so is removed here.
						if(lstAudio[j] == null || (!lstAudio[j].isPlaying && lstAudio[j].volume != mfUnLoadSoundFlag))
						{
							if(lstAudio[j] != null)
								Destroy(lstAudio[j]);
							lstAudio.RemoveAt(j);
						}
					}
					if(lstAudio.Count > 0)
					{
						bCanRemove = false;
					}
				}

				// bCanRemove is reset each pass, so a key is removed only when its own list
				// emptied this frame or its object has been destroyed.
				if(bCanRemove && !object.ReferenceEquals(oSource, null))
				{
					mDicAudio.Remove(oSource);
				}
				bCanRemove = true;
			}
		}
		catch (System.Exception ex)
		{
			LogSystem.LogError(ex.ToString());
		}
	}

	void OnMusicEvent(params object[] args)
	{
		if (SystemSetting.Music)
		{
			// Turning music on asks the scene manager to start background music; turning it off
			// destroys every tracked source on the camera object.
			GameSceneManager.PlayBgSound(false);
		}
		else
		{
			StopMusicBack();
		}
	}

	void OnMusicVoiceEvent(params object[] args)
	{
		BackMusicChange(SystemSetting.MusicVoice);
	}

	void OnSoundEvent(params object[] args)
	{
		if(SystemSetting.Sound)
			BackSoundChange(SystemSetting.SoundVoice);
		else
			BackSoundChange(0f);
	}

	void OnSoundVoiceEvent(params object[] args)
	{
		BackSoundChange(SystemSetting.SoundVoice);
	}

	void OnOpenVoiceEvent(params object[] args)
	{
		SetSpeakVoiceValue();
	}

	public void SetSpeakVoiceValue()
	{
		if(SystemSetting.Speak)
		{
			OnSetVoiceValueEvent(SystemSetting.SpeakVoice);
		}
		else
		{
			OnSetVoiceValueEvent(0.0f);
		}
	}

	void OnSetVoiceValueEvent(float fVoiceValue, long huserClient = 0)
	{
		// Runs only when a role exists and the audio platform flag is set; the client component is
		// found once on the object named SnailAudio and reused.
		if (ObjectManager.mRole != null)
		{
			if(LanvaVan.AudioPlatform)
			{
				if (myUnitySnailAudioClient == null)
				{
					myUnitySnailAudioClient = GameObject.Find("SnailAudio").GetComponent<UnitySnailAudioClient>();
				}

				if (myUnitySnailAudioClient != null)
				{
					// A client id of 0 means every id in the client's list; the 0..1 value becomes
					// a whole percent, e.g. 0.75 gives 75.
					if(huserClient == 0)
					{
						for(int index = 0; index < myUnitySnailAudioClient.GetHousClientIdList().Count; index ++)
						{
							LogSystem.LogWarning( "OnSetVoiceValueEvent  id::" + myUnitySnailAudioClient.GetHousClientIdList()[index] );
							
							UnitySnailAudioClient.snail_audio_audiomsg_set_playout_volume( myUnitySnailAudioClient.GetHousClientIdList()[index], (uint)(100 * fVoiceValue) );
						}
					}
					else
					{
						UnitySnailAudioClient.snail_audio_audiomsg_set_playout_volume( huserClient, (uint)(100 * fVoiceValue) );
					}
				}
			}

		}
	}

	private void QualityChange(params object[] args)
	{
		string strPut = GameConfigManager.GetConfigDataById("Quality_Sound");
		if(!string.IsNullOrEmpty(strPut))
		{
			// The config value is a comma list indexed by image quality; e.g. "4,6,8" with quality
			// 1 sets the cap to 6. An index outside the list leaves the cap unchanged.
			string[] arrPut = strPut.Split(',');
			if ((int)SystemSetting.ImageQuality >= 0
			    && (int)SystemSetting.ImageQuality < arrPut.Length)
			{
				miTotalMax = int.Parse(arrPut[(int)SystemSetting.ImageQuality]);
			}
		}

	}

	private void SetNotifyUIEvent()
	{
		NGUITools.SetPlaySoundEvent(PlayUIAudio);
	}

	void BackMusicChange(float volume)
	{
		if (Camera.main == null)
			return;
		List<AudioSource> lstAudio;
		// Only looping sources on the camera object are changed, each to the setting times its row
		// volume, e.g. 0.5 × 0.8 = 0.4, or 0 while music is off.
		if (mDicAudio.TryGetValue(Camera.main.gameObject, out lstAudio))
		{
			int iTotal = lstAudio.Count;
			for (int j = iTotal - 1; j >= 0; j--)
			{
				AudioSource oAudio = lstAudio[j];
				if (oAudio != null && oAudio.loop == true && oAudio.clip != null)
				{
					SoundsDataVo info = GetSoundInfoById(oAudio.clip.name);
					if (info != null)
					{
						float fVolume = volume * info.Volume;
						
						if (!SystemSetting.Music)
						{
							fVolume = 0f;
						}
						oAudio.volume = fVolume;
					}
					
				}
				
			}
		}
	}
	
	public void BackSoundChange(float volume)
	{
		int iTotalGo = mDicAudio.Count;		
		for (int i = iTotalGo - 1; i >= 0; i--)
		{
			GameObject oSource = mDicAudio.GetKey(i);
			List<AudioSource> lstAudio;
			// Every tracked object except the main camera's; like BackMusicChange it touches only
			// looping sources with a loaded clip.
			if(oSource != null && Camera.main.gameObject != oSource && mDicAudio.TryGetValue(oSource, out lstAudio))
			{
				int iTotal = lstAudio.Count;
				for (int j = iTotal - 1; j >= 0; j--)
				{
					AudioSource oAudio = lstAudio[j];
					if (oAudio != null && oAudio.loop == true && oAudio.clip != null)
					{
						SoundsDataVo info = GetSoundInfoById(oAudio.clip.name);
						if (info != null)
						{
							float fVolume = volume * info.Volume;

							if (!SystemSetting.Sound)
							{
								fVolume = 0f;
							}
							oAudio.volume = fVolume;
						}
					}
				}
			}
		}		
	}

	/// <summary>
	/// 销毁音效缓存 
	/// </summary>
	/// <param name="audioClip"></param>
	private void DestoryAudioClip(AudioClip audioClip)
	{
		m_cacheClip.Remove(audioClip);
		// Drops the clip from the local list and passes it to CacheObjects.PopCache.
		CacheObjects.PopCache(audioClip);
	}

	void SetAudioPlay(SoundsDataVo info, AudioSource audio, float volume)
	{
		if (info == null || audio == null)
			return;
		// The callback runs after the load completes, by which time the source may have been
		// destroyed, hence the null check before use.
		ResourceManager.LoadAssetAsync(info.strResPath, delegate(  VarStore store  )
		{
			if ( null != store )
			{
				AudioClip clip = store[0] as AudioClip;
				
				if (clip != null)
				{
					if (m_cacheClip != null)
					{
						if(!m_cacheClip.Contains(clip)) {
							// Eviction happens only for clips not already in the list, so reusing
							// a cached clip does not reorder it.
							if(m_cacheClip.Count >= CACHE_AUDIOCLIP_MAX) {
								AudioClip front = m_cacheClip[0];
								DestoryAudioClip(front);
							}
							m_cacheClip.Add(clip);
						}
					}
					
					if (audio != null && audio.gameObject.activeSelf)
					{
						audio.clip = clip;
						audio.loop = info.Loop;
						float fvolume = info.Volume * volume;
						// Looping music gets its volume at once; anything else started while the
						// loading panel runs starts muted and its target volume is handed to the
						// panel.
						if (info.Type == 0 && info.Loop)
						{
							audio.volume = fvolume;
						}
						else
						{
							LoadingPanel loading = GUIManager.GetViewRuning<LoadingPanel>("LoadingPanel");
							if (loading != null)
							{
								loading.AddAudioSource(audio, fvolume);
								audio.volume = 0f;
							}
							else
							{
								audio.volume = fvolume;
							}
						}
						audio.pitch = info.Pitch;
						audio.panLevel = info.PanLevel;
						audio.maxDistance = info.MaxDistance;
						audio.minDistance = info.MinDistance;
						audio.Play();
					}
					else if(audio != null)
					{
						// A source on an inactive object is left silent and unplayed; since its
						// volume is no longer the unloaded flag, Update destroys it.
						audio.volume = 0f;
					}

				}
				ResourceManager.UnloadAsset(store);

			}

			return;
		}
		);
	}
	private bool PlayAudio(SoundsDataVo info, GameObject oSource)
	{
		if (info == null || oSource == null)
			return false;
		// Type 0 is background music and is refused while music is off; non-looping type 1 or 2
		// sounds are refused while sound is off, but looping ones still get a source at volume 0.
		if (!SystemSetting.Music && info.Type == 0)//背景音乐
		{
			return false;
		}
		if (!DragonAudio.skillVoice_AudioControl || (!SystemSetting.Sound && (info.Type == 2 || info.Type == 1) && (info.Loop == false)))
		{
			//如果关闭音效则只播放背景音乐
			return false;
		}
		List<AudioSource> lstAudio;
		if (!mDicAudio.TryGetValue(oSource, out lstAudio))
		{
			// Sorting by distance to the role puts the farthest object last, which GetAudionSource
			// returns as the eviction candidate.
			mDicAudio.Sort(Comparison);
			if (mDicAudio.Count >= miTotalMax)
			{
				GameObject oRemove = GetAudionSource();
				if (oRemove != null && ObjectManager.mRole != null)
				{
					Vector3 m = ObjectManager.mRole.Position;
					Vector3 n = oSource.transform.position;
					Vector3 r = oRemove.transform.position;
					float fnDis2 = MathUtils.SqrMagnitude2D(m.x, m.z, n.x, n.z);
					float frDis2 = MathUtils.SqrMagnitude2D(m.x, m.z, r.x, r.z);
					// A new object farther than the candidate is refused; otherwise the
					// candidate's sources are all removed. With no role nothing is evicted and the
					// cap is exceeded.
					if (fnDis2 > frDis2)
					{
						return false;
					}
					RemoveAudio(oRemove);
				}
			}
			
			lstAudio = new List<AudioSource>();
			mDicAudio.Add(oSource, lstAudio);
		}
		//判断播放列表中是否已存在相同音效，如已存在则忽略此次声音播放
		if (info.Loop && Isplaying(lstAudio, info.strID))
		{
			return true;
		}

		AudioSource sample = oSource.AddComponent<AudioSource>();
		// Marks the source as awaiting its clip until SetAudioPlay sets the real volume.
		sample.volume = mfUnLoadSoundFlag;
		lstAudio.Add(sample);
		
		float fMusiceVolume = SystemSetting.MusicVoice;
		float fSoundVolume = SystemSetting.SoundVoice;
		if (!SystemSetting.Sound)
		{
			fSoundVolume = 0;
		}
		if (!SystemSetting.Music)
		{
			fMusiceVolume = 0;
		}
		// Music rows take the music volume, all other types the sound volume, each 0 when its
		// switch is off.
		float fVolume = info.Type == 0 ? fMusiceVolume : fSoundVolume;
		SetAudioPlay(info, sample, fVolume);
		return true;
	}

	GameObject GetAudionSource()
	{
		// Scans from the end and skips the camera object, so background music is never chosen for
		// eviction.
		for (int i = mDicAudio.Count - 1; i >= 0; i--)
		{
			if (mDicAudio.GetKey(i) != Camera.main.gameObject)
			{
				return mDicAudio.GetKey(i);
			}
		}
		return null;
	}

	int Comparison(GameObject go1, GameObject go2)
	{
		if (go1 == null || go2 == null || ObjectManager.mRole == null)
			return 0;
		Vector3 m = ObjectManager.mRole.Position;
		Vector3 n = go1.transform.position;
		Vector3 r = go2.transform.position;
		float fnDis2 = MathUtils.SqrMagnitude2D(m.x, m.z, n.x, n.z);
		float frDis2 = MathUtils.SqrMagnitude2D(m.x, m.z, r.x, r.z);
		// Squared 2D distances on x and z; the difference is truncated to int, so e.g. 3.7 and 3.2
		// compare equal (0.5 becomes 0).
		return (int)(fnDis2 - frDis2);
	}

	private bool Isplaying(GameObject oSource, string strAudioId)
	{
		if (oSource == null || string.IsNullOrEmpty(strAudioId))
			return false;
		List<AudioSource> lstAudio;
		if (mDicAudio.TryGetValue(oSource, out lstAudio))
		{
			return Isplaying(lstAudio, strAudioId);
		}
		return false;
	}
	
	private bool Isplaying(List<AudioSource> audioList, string strAudioId)
	{
		if (audioList == null  || audioList.Count == 0 || string.IsNullOrEmpty(strAudioId))
			return false;
		for(int i=0;i<audioList.Count;i++)
		{
			// Matches on clip name, not on AudioSource.isPlaying; sources still loading have no
			// clip and do not count.
			if(audioList[i]!=null && audioList[i].clip != null && !string.IsNullOrEmpty(audioList[i].clip.name) && audioList[i].clip.name == strAudioId)
			{
				return true;
			}
		}
		return false;
	}


}






/// <summary>
/// Holds a skill id together with its VirtualKeyLock, both set only by the constructor.
/// </summary>
public  class VirtualKeyInfo
{
	public  string mSkillID;
	public VirtualKeyLock mLock;
	public VirtualKeyInfo(string sid,VirtualKeyLock slock)
	{
		mSkillID = sid;
		mLock = slock;
	}
}
