/*
 * Shows level numbers for equipment slots in two forms. One is a "+N" label keyed by slot index.
 * The other is a "Lv.N" label, a star and a red-stage sprite under each equipment box transform,
 * where each box maps to a slot index. Values come from the box strengthen level, from the soul
 * level when StrenOrSoul is true, or from the item's limit level when IsStrenPlane is false. The
 * constructor subscribes to the three equipment events, Show redraws everything, OnRefreshByIndex
 * redraws after an event, and Dispose unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;
public class StrenLvNumControl
{
	/// <summary>
	/// Only a non-empty label map sets init. Otherwise no events are subscribed, and Show and Hide
	/// only log. The box map passed in replaces the field's default empty map, while mIsStrenPlane
	/// is stored even when init stays false.
	/// </summary>
	public StrenLvNumControl(Dictionary<int, UILabel> data, Dictionary<Transform, int> m_dicEquipBoxes, bool canUpdate = true, bool isStrenP=true)
	{
		mIsStrenPlane = isStrenP;
		if (data != null && data.Count > 0) {
			m_dicLabelNums = data;
            m_EquipBoxesDic = m_dicEquipBoxes;
			this.canUpdate = canUpdate;
			init = true;
		}
		

		if (init) {
			Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment += new RoleEquipmentInfo.OnChangeEquipment(this.OnRefreshByIndex);
			Instance.Get<RoleEquipmentInfo>().m_OnAddEquipment += new RoleEquipmentInfo.OnAddEquipment(this.OnRefreshByIndex);
			Instance.Get<RoleEquipmentInfo>().m_OnRemoveEquipment += new RoleEquipmentInfo.OnRemoveEquipment(this.OnRefreshByIndex);

			if (canUpdate) {
				Show(m_EquipBoxesDic);
			}
		}
	}

    Dictionary<int, UILabel> m_dicLabelNums;
    /// <summary>
    /// Maps each box transform to the slot index whose data it displays; the event handler and Hide
    /// read it.
    /// </summary>
    Dictionary<Transform, int> m_EquipBoxesDic = new Dictionary<Transform, int>();
    bool canUpdate;

    /// <summary>
    /// 强化 true
    /// 灵兽 false
    /// </summary>
    bool strenOrSoul;
	/// <summary>
	/// The constructor never sets this, so it starts false. The setter does not redraw; the new
	/// mode appears on the next Show call or equipment event.
	/// </summary>
	public bool StrenOrSoul
	{ set{ strenOrSoul = value;} }

	bool mIsStrenPlane;
	public bool IsStrenPlane
	{ set{ mIsStrenPlane = value;} }

	public bool CanUpdate
	{ set{ canUpdate = value;} }

    bool init = false;
	/// <summary>
	/// The parameter shadows the field of the same name, so the box loops here use the map passed
	/// in, not the stored one. For each label, a value is computed from that label's own slot
	/// index, then one of three branches runs. The box loops inside run again for every label that
	/// reaches them.
	/// </summary>
	public void Show(Dictionary<Transform, int> m_EquipBoxesDic)
	{
		if (!init) {
			LogSystem.Log("StrenLvNumControl init error");
			return;
		}
		
		foreach (var item in m_dicLabelNums)
		{
			// 一定要注意 property的index，不要随便更改
			int strenBoxes = 0; 
			// An empty slot hides its label and skips the box loops.
			if(Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(item.Key) == null){
				item.Value.gameObject.SetActive(false);
				continue;
			}
			else
			{
				var packItem = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(item.Key);
				// On the strengthen plane, the box level is read first and replaced by the soul
				// level in soul mode. Off the plane, the equipped item's limit level is used, and
				// a label whose item info is missing is skipped without change.
				if (mIsStrenPlane)
				{
					strenBoxes = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(item.Key);
					if (strenOrSoul) 
					{ // 灵兽阶数
						strenBoxes = Instance.Get<RoleEquipmentInfo>().GetSoulLevelByIndex(item.Key);
					}
				}
				else
				{
					EquipItemInfo equipItemInfo = ItemManager.GetEquipItemInfo(packItem.itemId);
					if (equipItemInfo == null) 
						continue;
					strenBoxes = equipItemInfo.iLimitLevel;
				}
				
				// A value of 0 hides this label, along with the star and stage sprite of every
				// box.
				if (strenBoxes == 0)
				{
					item.Value.gameObject.SetActive(false);
					foreach(var boxitem in m_EquipBoxesDic.Keys)
					{
						Transform star = boxitem.FindChild("Star");
						if(star!=null)
						{
							star.gameObject.SetActive(false);
						}
						Transform jieshu = boxitem.FindChild("script");
						if(jieshu!=null)
						{
							jieshu.gameObject.SetActive(false);
						}
					}
				}
				//这里的m_dicLEabelNums返回应是（每个strengiteminfo的id类型的Label）
				else if (mIsStrenPlane && !strenOrSoul)
				{
					// Strengthen mode on the strengthen plane: a level of 7 shows "+7" on the slot
					// label and hides every box's star and stage sprite.
					item.Value.gameObject.SetActive(true);
					item.Value.text = UtilTools.StringBuilder("+", strenBoxes.ToString());
					foreach(var boxitem in m_EquipBoxesDic.Keys)
					{
						Transform star = boxitem.FindChild("Star");
						if(star!=null)
						{
							star.gameObject.SetActive(false);
						}
						Transform jieshu = boxitem.FindChild("script");
						if(jieshu!=null)
						{
							jieshu.gameObject.SetActive(false);
						}
					}
				}
				else
				{
					// In soul mode, or off the strengthen plane, this label is left unchanged.
					// Instead, every box whose slot holds an item is redrawn from its own slot
					// index, and boxes with empty slots are not touched.
					foreach (var box in m_EquipBoxesDic)
					{
						//根据装备栏id拿到装备信息，赋予相应值
						var packItem1 = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(box.Value);
						if (packItem1 != null)
						{
							if (!strenOrSoul)
							{
								// Outside soul mode, a quality 6 item shows the star and hides the
								// Lv label. Its stage sprite shows only when redStageLevel is
								// above 0 and is named after that number, so 2 gives sprite "2".
								// GetComponent is called directly on the "StrLv/Label" lookup, so
								// each box needs that child.
								if (packItem1.quality == 6)
								{
									Transform star = box.Key.FindChild ("Star");
									if (star!= null) {
										star.gameObject.SetActive (true);
									}
                                    Transform jieshu = box.Key.FindChild("script");
 									if (jieshu != null) {
                                        if (packItem1.redStageLevel > 0)
                                        {
                                            jieshu.gameObject.SetActive(true);
                                            UISprite stageSprite = jieshu.FindChild ("jieshu").GetComponent<UISprite> ();
                                            if (stageSprite != null) {
                                                stageSprite.spriteName = packItem1.redStageLevel.ToString ();
                                            }
                                        }
                                        else
                                            jieshu.gameObject.SetActive(false);
									}
									
									UILabel strLabel = box.Key.FindChild ("StrLv/Label").GetComponent<UILabel> ();
									if (strLabel != null) {
										strLabel.gameObject.SetActive (false);
									}
								}
								else
								{
									// Other qualities hide the star and stage sprite and show
									// "Lv.N". N follows the same rule as the label value but uses
									// the box's slot index. Off the plane, a limit level of 40
									// reads "Lv.40", and missing item info gives "Lv.0".
									Transform star = box.Key.FindChild("Star");
									if(star!=null)
									{
										star.gameObject.SetActive(false);
									}
									Transform jieshu = box.Key.FindChild("script");
									if(jieshu!=null)
									{
										jieshu.gameObject.SetActive(false);
									}
									
									UILabel strLabel = box.Key.FindChild ("StrLv/Label").GetComponent<UILabel> ();
									if (strLabel != null) {
										int strenTime1 = 0;
										if(mIsStrenPlane){
											strenTime1 = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(box.Value);
											if (strenOrSoul) {
												strenTime1 = Instance.Get<RoleEquipmentInfo>().GetSoulLevelByIndex(box.Value);
											}
										}else{
											var equipInfo = ItemManager.GetEquipItemInfo(packItem1.itemId);
											if (equipInfo != null)
											{
												strenTime1 = equipInfo.iLimitLevel;
											}
										}
										strLabel.gameObject.SetActive (true);
										strLabel.text = UtilTools.StringBuilder("Lv.", strenTime1.ToString());
									}
								}
							}
							
							else
							{
								// Soul mode always uses the "Lv.N" form with the star and stage
								// sprite hidden, whatever the quality. On the strengthen plane, N
								// here is the soul level.
								Transform star = box.Key.FindChild("Star");
								if(star!=null)
								{
									star.gameObject.SetActive(false);
								}
								Transform jieshu = box.Key.FindChild("script");
								if(jieshu!=null)
								{
									jieshu.gameObject.SetActive(false);
								}
								UILabel strLabel = box.Key.FindChild ("StrLv/Label").GetComponent<UILabel> ();
								if (strLabel != null) {
									int strenTime1 = 0;
									if(mIsStrenPlane){
										strenTime1 = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(box.Value);
										if (strenOrSoul) {
											strenTime1 = Instance.Get<RoleEquipmentInfo>().GetSoulLevelByIndex(box.Value);
										}
									}else{
										var equipInfo = ItemManager.GetEquipItemInfo(packItem1.itemId);
										if (equipInfo != null) {
											strenTime1 = equipInfo.iLimitLevel;
										}
									}
									strLabel.gameObject.SetActive (true);
									strLabel.text = UtilTools.StringBuilder("Lv.", strenTime1.ToString());
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Hides every slot label and every box's star and stage sprite. The StrLv/Label texts under
	/// the boxes keep their current state.
	/// </summary>
	public void Hide()
	{
		if (!init) {
			LogSystem.Log("init error");
			return;
		}
		
		foreach (UILabel effect in m_dicLabelNums.Values) {
			effect.gameObject.SetActive(false);
		}
		
		//Hide the box on the right ui
		foreach(var equip in m_EquipBoxesDic)
		{
			Transform star = equip.Key.FindChild("Star");
			if(star!=null)
			{
				star.gameObject.SetActive(false);
			}
			Transform jieshu = equip.Key.FindChild("script");
			if(jieshu!=null)
			{
				jieshu.gameObject.SetActive(false);
			}
			
		}
		
	}
	
	/// <summary>
	/// Entry point for events that pass the index as a string: it is parsed with UtilTools.IntParse
	/// and handed to the int overload.
	/// </summary>
	void OnRefreshByIndex(string str_index)
	{
		this.OnRefreshByIndex(UtilTools.IntParse(str_index));
	}
	
	/// <summary>
	/// Redraws after one slot changes, using the stored box map, and runs only while canUpdate is
	/// true. m_dicLabelNums is non-null here, because handlers are subscribed only once init is
	/// set. An index with no label is logged and ignored. Unlike Show, missing item info off the
	/// strengthen plane leaves the value at 0, which hides the label and all box markers.
	/// </summary>
	private void OnRefreshByIndex(int index)
	{
		if (!canUpdate) {
			return;
		}
		int str_index = index;
		// 一定要注意 property的index，不要随便更改
		int strenBoxes = 0;
		
		if(!m_dicLabelNums.ContainsKey(str_index)) {
			LogSystem.Log("StrenLvNumControl::OnRefreshByIndex no such label index:", index);
			return;
		}
		
		var tmpLabel = m_dicLabelNums[str_index];
		if(Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(str_index) == null) {
			tmpLabel.gameObject.SetActive(false);
			return;
		}
		
		if (mIsStrenPlane) {
			strenBoxes = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(str_index);
			if (strenOrSoul) { // 灵兽阶数
				strenBoxes = Instance.Get<RoleEquipmentInfo>().GetSoulLevelByIndex(str_index);
			}
		} else {
			PackItemInfo packItem = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(str_index);
			if (packItem != null) {
				var limitInfo = ItemManager.GetEquipItemInfo(packItem.itemId);
				if (limitInfo != null) {
					strenBoxes = limitInfo.iLimitLevel;
				}
			}
		}
		
		// The branch choice mirrors Show. A value of 0 hides everything, strengthen mode writes
		// "+N" to this label, and other modes redraw all boxes while leaving this label as it is.
		if (strenBoxes == 0) {
		    tmpLabel.gameObject.SetActive(false);
			foreach(var boxitem in m_EquipBoxesDic.Keys)
			{
				Transform star = boxitem.FindChild("Star");
				if(star!=null)
				{
					star.gameObject.SetActive(false);
				}
				Transform jieshu = boxitem.FindChild("script");
				if(jieshu!=null)
				{
					jieshu.gameObject.SetActive(false);
				}
				
			}
		} else if (mIsStrenPlane && !strenOrSoul) {
			tmpLabel.gameObject.SetActive(true);
			tmpLabel.text = UtilTools.StringBuilder("+", strenBoxes.ToString());
			foreach(var boxitem in m_EquipBoxesDic.Keys)
			{
				Transform star = boxitem.FindChild("Star");
				if(star!=null)
				{
					star.gameObject.SetActive(false);
				}
				Transform jieshu = boxitem.FindChild("script");
				if(jieshu!=null)
				{
					jieshu.gameObject.SetActive(false);
				}
			}
		} else {
			// Every box is redrawn, not only the one whose slot fired the event, since box indexes
			// are never compared with the changed index.
			foreach (var box in m_EquipBoxesDic) {
				//根据装备栏id拿到装备信息，赋予相应值
				var packItem1 = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(box.Value);
				if (packItem1 != null) {
					if (!strenOrSoul) {
						if (packItem1.quality == 6) {
							Transform star = box.Key.FindChild ("Star");
							if (star!= null) {
								star.gameObject.SetActive (true);
							}
							Transform jieshu = box.Key.FindChild("script");

							if (jieshu != null) {
                                if (packItem1.redStageLevel > 0)
                                {
                                    jieshu.gameObject.SetActive(true);
                                    UISprite stageSprite = jieshu.FindChild("jieshu").GetComponent<UISprite>();
                                    if (stageSprite != null) {
                                        stageSprite.spriteName = packItem1.redStageLevel.ToString();
                                    }
                                }
                                else
                                    jieshu.gameObject.SetActive(false);
							}
							
							UILabel strLabel = box.Key.FindChild ("StrLv/Label").GetComponent<UILabel> ();
							if (strLabel != null) {
								strLabel.gameObject.SetActive (false);
							}
						} else {
							Transform star = box.Key.FindChild("Star");
							if(star!=null)
							{
								star.gameObject.SetActive(false);
							}
							Transform jieshu = box.Key.FindChild("script");
							if(jieshu!=null)
							{
								jieshu.gameObject.SetActive(false);
							}
							
							UILabel strLabel = box.Key.FindChild ("StrLv/Label").GetComponent<UILabel> ();
							if (strLabel != null) {
								int strenTime1 = 0;
								if(mIsStrenPlane){
									strenTime1 = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(box.Value);
									if (strenOrSoul) {
										strenTime1 = Instance.Get<RoleEquipmentInfo>().GetSoulLevelByIndex(box.Value);
									}
								}else{
									var equipInfo=ItemManager.GetEquipItemInfo(packItem1.itemId);
									if(equipInfo!=null)
										strenTime1=equipInfo.iLimitLevel;
								}
								strLabel.gameObject.SetActive (true);
								strLabel.text = UtilTools.StringBuilder("Lv.", strenTime1.ToString());
								
							}
						}
					}

					else {
						Transform star = box.Key.FindChild("Star");
						if(star!=null)
						{
							star.gameObject.SetActive(false);
						}
						Transform jieshu = box.Key.FindChild("script");
						if(jieshu!=null)
						{
							jieshu.gameObject.SetActive(false);
						}
						UILabel strLabel = box.Key.FindChild ("StrLv/Label").GetComponent<UILabel> ();
						if (strLabel != null) {
							int strenTime1 = 0;
							if(mIsStrenPlane){
								strenTime1 = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(box.Value);
								if (strenOrSoul) {
									strenTime1 = Instance.Get<RoleEquipmentInfo>().GetSoulLevelByIndex(box.Value);
								}
							}else{
								var equipInfo=ItemManager.GetEquipItemInfo(packItem1.itemId);
								if(equipInfo!=null)
									strenTime1=equipInfo.iLimitLevel;
							}
							strLabel.gameObject.SetActive (true);
							strLabel.text = UtilTools.StringBuilder("Lv.", strenTime1.ToString());
						}
					}
				}
			}// end of m_EquipBoxesDic
		}
	}
	
	/// <summary>
	/// Removes the three handlers added by the constructor. Delegate removal matches on target and
	/// method, so these new delegates remove the stored ones. Nothing happens if init was never
	/// set.
	/// </summary>
	public void Dispose()
	{
		if (init) {
			Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment -= new RoleEquipmentInfo.OnChangeEquipment(this.OnRefreshByIndex);
			Instance.Get<RoleEquipmentInfo>().m_OnAddEquipment -= new RoleEquipmentInfo.OnAddEquipment(this.OnRefreshByIndex);
			Instance.Get<RoleEquipmentInfo>().m_OnRemoveEquipment -= new RoleEquipmentInfo.OnRemoveEquipment(this.OnRefreshByIndex);
		}
	}
}
