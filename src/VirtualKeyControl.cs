/*
 * Maps on-screen skill keys, identified by int key codes, to their button objects, FreezeUI
 * cooldown widgets and skill infos, and turns key events into skill casts. Three maps share the
 * key code: _goMap gives each button object its code, _uiMap gives each code its widget, and
 * _KeyCodeMap gives each code its VirtualKeyInfo. OnKeyBinding should run before OnKeyCodeBinding
 * for a code, because the latter attaches the widget to the object already bound to that code. The
 * freeze methods find widgets through these maps and start or break cooldowns on them.
 */
using System;
using ZenvaLor.Interface;

public class VirtualKeyControl
{
	/// <summary>
	/// Written by both OnKeyBinding and OnKeyCodeBinding; the later call for a code wins.
	/// </summary>
	private DictionaryEx<int, FreezeUI> _uiMap = new DictionaryEx<int, FreezeUI>();

	/// <summary>
	/// Keyed by object, so one code can belong to several objects; lookups by code take the first
	/// one.
	/// </summary>
	private DictionaryEx<UnityEngine.GameObject, int> _goMap = new DictionaryEx<UnityEngine.GameObject, int>();

	private DictionaryEx<int, VirtualKeyInfo> _KeyCodeMap = new DictionaryEx<int, VirtualKeyInfo>();

	public VirtualKeyControl()
	{
		Instance.Set<VirtualKeyControl>(this, true);
	}

	public void OnKeyDown(int keyCode)
	{
		FreezeUI freezeUI = null;
		try
		{
            // Key code 3 skips lookup and casting, so freezeUI stays null and the auto-move break
            // below is skipped; the panel move still runs.
            if (3 == keyCode)
            {
            }
            else
            {
                freezeUI = this.GetFreezeByKeyCode(keyCode);
                // With GetOpenVideo on, any found key casts even when CanPress is false; otherwise
                // CanPress must be true.
                if (Config.GetOpenVideo())
                {
                    if (freezeUI != null)
                    {
                        Instance.Get<SkillControl>().CastSkill(freezeUI.mstrSkillID);
                    }
                    else
                    {
                        LogSystem.Log(new object[]
                        {
                            "not find skillid by keyCode:",
                            keyCode
                        });
                    }
                }
                else if (freezeUI != null && freezeUI.CanPress)
                {
                    Instance.Get<SkillControl>().CastSkill(freezeUI.mstrSkillID);
                }
                else
                {
                    LogSystem.Log(new object[]
                    {
                        "not find skillid by keyCode:",
                        keyCode
                    });
                }
            }
			// Runs after every attempt that does not throw, whether or not a skill was cast.
			if (GUIManager.GetViewRuning<PlayerMainViewPanel>("PlayerMainViewPanel") != null)
			{
				GUIManager.GetView<PlayerMainViewPanel>("PlayerMainViewPanel").SetPanelPos(WindowLayer.Scene);
			}
		}
		catch (Exception ex)
		{
			LogSystem.Log(new object[]
			{
				"[skill]",
				ex.ToString()
			});
		}
        // freezeUI is set even when the cast was refused, so a blocked press still breaks
        // auto-move; skill id "10999" is excluded. Because this sits outside the try, it also runs
        // after a logged exception.
        if (freezeUI != null && !"10999".Equals(freezeUI.mstrSkillID))
        {
            FindRoadTool.BreakAutoMove();
            HangUpManager.ArtificialSleep();
        }
    }

	public void OnKeyPress(int keyCode)
	{
		FreezeUI freezeUI = null;
		try
		{
			freezeUI = this.GetFreezeByKeyCode(keyCode);
			if (freezeUI != null)
			{
				// Uses PressSkill instead of CastSkill and does not check CanPress.
				Instance.Get<SkillControl>().PressSkill(freezeUI.mstrSkillID);
			}
			else
			{
				LogSystem.Log(new object[]
				{
					"not find skillid by keyCode:",
					keyCode
				});
			}
		}
		catch (Exception ex)
		{
			LogSystem.Log(new object[]
			{
				"[skill]",
				ex.ToString()
			});
		}
		// Unlike in OnKeyDown, this runs on every press, even when no widget was found.
		HangUpManager.ArtificialSleep();
        if (freezeUI != null && !"10999".Equals(freezeUI.mstrSkillID))
        {
            FindRoadTool.BreakAutoMove();
        }
    }

	/// <summary>
	/// A null binder is ignored. Without a FreezeUI component only _goMap is updated, and binding
	/// the same object again moves it to the new code.
	/// </summary>
	public void OnKeyBinding(int keyCode, UnityEngine.GameObject binder)
	{
		if (binder == null)
		{
			return;
		}
		FreezeUI component = binder.GetComponent<FreezeUI>();
		if (component != null)
		{
			if (!this._uiMap.ContainsKey(keyCode))
			{
				this._uiMap.Add(keyCode, component);
			}
			else
			{
				this._uiMap[keyCode] = component;
			}
		}
		if (!this._goMap.ContainsKey(binder))
		{
			this._goMap.Add(binder, keyCode);
		}
		else
		{
			this._goMap[binder] = keyCode;
		}
	}

	public FreezeUI GetFreezeByKeyCode(int keyCode)
	{
		FreezeUI result = null;
		this._uiMap.TryGetValue(keyCode, out result);
		return result;
	}

	/// <summary>
	/// Linear scan over the bound objects. If several objects share a key code, the first in map
	/// order wins; a destroyed one (a main screen made again) is passed over. Returns null when
	/// none match, including for -1.
	/// </summary>
	public UnityEngine.GameObject GetGoByKeyCode(int keyCode)
	{
		for (int i = this._goMap.Count, j = 0; j < i; j++)
		{
			if (this._goMap.GetKey(j) != null && this._goMap[this._goMap.GetKey(j)] == keyCode)
			{
				return this._goMap.GetKey(j);
			}
		}
		return null;
	}

	/// <summary>
	/// Both a null binder and an unbound one give -1.
	/// </summary>
	public int GetKeyCodeByGo(UnityEngine.GameObject binder)
	{
		if (binder == null)
		{
			return -1;
		}
		int result = -1;
		if (this._goMap.ContainsKey(binder))
		{
			result = this._goMap[binder];
		}
		return result;
	}

	/// <summary>
	/// An unbound object gives -1 and therefore an empty string, unless -1 itself was bound to
	/// skill info.
	/// </summary>
	public string GetSkillIDByGo(UnityEngine.GameObject binder)
	{
		int keyCodeByGo = this.GetKeyCodeByGo(binder);
		return this.GetSkillNameByKeyCode(keyCodeByGo);
	}

	/// <summary>
	/// Replacing the info also replaces the widget: FreezeUI.AddFreezeUI is called on the object
	/// GetGoByKeyCode finds, which is null if OnKeyBinding has not run for this code. _uiMap
	/// changes only when a widget is returned.
	/// </summary>
	public void OnKeyCodeBinding(int keyCode, VirtualKeyInfo info)
	{
		if (info == null)
		{
			return;
		}
		if (!this._KeyCodeMap.ContainsKey(keyCode))
		{
			this._KeyCodeMap.Add(keyCode, info);
		}
		else
		{
			this._KeyCodeMap[keyCode] = info;
		}
		UnityEngine.GameObject goByKeyCode = this.GetGoByKeyCode(keyCode);
		FreezeUI freezeUI = FreezeUI.AddFreezeUI(goByKeyCode, info.mSkillID);
		if (freezeUI != null)
		{
			if (!this._uiMap.ContainsKey(keyCode))
			{
				this._uiMap.Add(keyCode, freezeUI);
			}
			else
			{
				this._uiMap[keyCode] = freezeUI;
			}
		}
	}

	/// <summary>
	/// Returns an empty string, not null, on a miss.
	/// </summary>
	public string GetSkillNameByKeyCode(int keyCode)
	{
		VirtualKeyInfo virtualKeyInfo;
		if (this._KeyCodeMap.TryGetValue(keyCode, out virtualKeyInfo))
		{
			return virtualKeyInfo.mSkillID;
		}
		return string.Empty;
	}

	/// <summary>
	/// An unknown name becomes key -1 before the object lookup.
	/// </summary>
	public UnityEngine.GameObject GetGoBySkillName(string skillName)
	{
		int keyCodeBySkillName = this.GetKeyCodeBySkillName(skillName);
		return this.GetGoByKeyCode(keyCodeBySkillName);
	}

	public void EndFreezeCdBySkillName(string strSkilId)
	{
		FreezeUI freezeUIBySkillName = this.GetFreezeUIBySkillName(strSkilId);
		if (freezeUIBySkillName != null)
		{
			freezeUIBySkillName.End();
		}
	}

	/// <summary>
	/// Goes from name to key to widget through _uiMap; an unknown name looks up key -1.
	/// </summary>
	public FreezeUI GetFreezeUIBySkillName(string skillName)
	{
		int keyCodeBySkillName = this.GetKeyCodeBySkillName(skillName);
		FreezeUI result = null;
		this._uiMap.TryGetValue(keyCodeBySkillName, out result);
		return result;
	}

	/// <summary>
	/// Returns the first key in index order whose info carries this skill id, compared ordinally.
	/// Null or empty names and misses give -1.
	/// </summary>
	public int GetKeyCodeBySkillName(string skillName)
	{
		int result = -1;
		if (string.IsNullOrEmpty(skillName))
		{
			return result;
		}
		for (int i = this._KeyCodeMap.Count, j = 0; j < i; j++)
		{
			if (this._KeyCodeMap[this._KeyCodeMap.GetKey(j)] != null && !string.IsNullOrEmpty(this._KeyCodeMap[this._KeyCodeMap.GetKey(j)].mSkillID) && this._KeyCodeMap[this._KeyCodeMap.GetKey(j)].mSkillID.Equals(skillName))
			{
				return this._KeyCodeMap.GetKey(j);
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the first widget in index order with this cooldown category, or null.
	/// </summary>
	public FreezeUI GetFreezeByCoolDownCategory(int iCoolDownCategory)
	{
		for (int i = this._uiMap.Count, j = 0; j < i; j++)
		{
			if (this._uiMap[this._uiMap.GetKey(j)] != null && this._uiMap[this._uiMap.GetKey(j)].miCoolDownCategory == iCoolDownCategory)
			{
				return this._uiMap[this._uiMap.GetKey(j)];
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same match rule as GetKeyCodeBySkillName but returns the info instead of the key.
	/// </summary>
	public VirtualKeyInfo GetvkInfoBySkillName(string skillName)
	{
		if (string.IsNullOrEmpty(skillName))
		{
			return null;
		}
		for (int i = this._KeyCodeMap.Count, j = 0; j < i; j++)
		{
			if (this._KeyCodeMap[this._KeyCodeMap.GetKey(j)] != null && !string.IsNullOrEmpty(this._KeyCodeMap[this._KeyCodeMap.GetKey(j)].mSkillID) && this._KeyCodeMap[this._KeyCodeMap.GetKey(j)].mSkillID.Equals(skillName))
			{
				return this._KeyCodeMap[this._KeyCodeMap.GetKey(j)];
			}
		}
		return null;
	}

	/// <summary>
	/// Starts the widget's cooldown of the given time through StartFn; a code with no widget is
	/// only logged.
	/// </summary>
	public void FreezeKey(int keyCode, float time, int state)
	{
		FreezeUI freezeByKeyCode = this.GetFreezeByKeyCode(keyCode);
		if (freezeByKeyCode != null)
		{
			freezeByKeyCode.StartFn(time);
		}
		else
		{
			LogSystem.Log(new object[]
			{
				"[FreezeKey] not find go by ",
				keyCode
			});
		}
	}

	/// <summary>
	/// Reads the FreezeUI component from the bound object instead of from _uiMap, so it reaches the
	/// widget on that object even if _uiMap holds another one.
	/// </summary>
	public void BreakSkill(string skillName)
	{
		int keyCodeBySkillName = this.GetKeyCodeBySkillName(skillName);
		UnityEngine.GameObject goByKeyCode = this.GetGoByKeyCode(keyCodeBySkillName);
		if (goByKeyCode != null)
		{
			FreezeUI component = goByKeyCode.GetComponent<FreezeUI>();
			if (component != null)
			{
				component.BreakSkill();
			}
		}
	}

	/// <summary>
	/// Unknown names are skipped rather than freezing key -1.
	/// </summary>
	public void FreezeKey(string skillName, float time)
	{
		int keyCodeBySkillName = this.GetKeyCodeBySkillName(skillName);
		if (keyCodeBySkillName != -1)
		{
			this.FreezeKey(keyCodeBySkillName, time, 2);
		}
	}

	/// <summary>
	/// The int here is a cooldown category, not a key code; freezing by key code needs the
	/// three-argument overload. Only the first widget in that category is frozen.
	/// </summary>
	public void FreezeKey(int iCoolDownCategory, float time)
	{
		FreezeUI freezeByCoolDownCategory = this.GetFreezeByCoolDownCategory(iCoolDownCategory);
		if (freezeByCoolDownCategory != null)
		{
			freezeByCoolDownCategory.StartFn(time);
		}
	}

	/// <summary>
	/// Starts the shared cooldown on every unlocked key that has a widget; locked keys and keys
	/// without a widget are skipped.
	/// </summary>
	public void FreezePublicCDKey(float time, string strSkillID)
	{
		for (int i = this._KeyCodeMap.Count, j = 0; j < i; j++)
		{
			if (this._KeyCodeMap[this._KeyCodeMap.GetKey(j)] != null)
			{
				VirtualKeyInfo virtualKeyInfo = this._KeyCodeMap[this._KeyCodeMap.GetKey(j)];
				if (virtualKeyInfo.mLock == VirtualKeyLock.UnLock)
				{
					FreezeUI freezeByKeyCode = this.GetFreezeByKeyCode(this._KeyCodeMap.GetKey(j));
					if (freezeByKeyCode != null)
					{
						freezeByKeyCode.StartPublicCD(time, strSkillID);
					}
				}
			}
		}
	}

	/// <summary>
	/// Works like the other overload, but only for unlocked keys whose skill id equals
	/// strCaseSkillID.
	/// </summary>
	public void FreezePublicCDKey(string strCaseSkillID, float time, string strSkillID)
	{
		for (int i = this._KeyCodeMap.Count, j = 0; j < i; j++)
		{
			if (this._KeyCodeMap[this._KeyCodeMap.GetKey(j)] != null)
			{
				VirtualKeyInfo virtualKeyInfo = this._KeyCodeMap[this._KeyCodeMap.GetKey(j)];
				if (virtualKeyInfo.mLock == VirtualKeyLock.UnLock && virtualKeyInfo.mSkillID == strCaseSkillID)
				{
					FreezeUI freezeByKeyCode = this.GetFreezeByKeyCode(this._KeyCodeMap.GetKey(j));
					if (freezeByKeyCode != null)
					{
						freezeByKeyCode.StartPublicCD(time, strSkillID);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the first widget in index order that is a T, or null.
	/// </summary>
	public T GetFreezeControl<T>() where T : FreezeUI
	{
		for (int i = this._uiMap.Count, j = 0; j < i; j++)
		{
			if (this._uiMap[this._uiMap.GetKey(j)] != null && this._uiMap[this._uiMap.GetKey(j)] is T)
			{
				return this._uiMap[this._uiMap.GetKey(j)] as T;
			}
		}
		return default(T);
	}

	/// <summary>
	/// Ends the shared cooldown on the same keys FreezePublicCDKey starts it on: the unlocked ones
	/// that have a widget.
	/// </summary>
	public void BreakPublicCD()
	{
		for (int i = this._KeyCodeMap.Count, j = 0; j < i; j++)
		{
			if (this._KeyCodeMap[this._KeyCodeMap.GetKey(j)] != null)
			{
				VirtualKeyInfo virtualKeyInfo = this._KeyCodeMap[this._KeyCodeMap.GetKey(j)];
				if (virtualKeyInfo.mLock == VirtualKeyLock.UnLock)
				{
					FreezeUI freezeByKeyCode = this.GetFreezeByKeyCode(this._KeyCodeMap.GetKey(j));
					if (freezeByKeyCode != null)
					{
						freezeByKeyCode.BreakPublicCD();
					}
				}
			}
		}
	}
}
