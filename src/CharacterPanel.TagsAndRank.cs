/*
 * Drives the character panel's main tabs, its equipment slot table and the rank (official post)
 * view. ClickMainTag switches the sub-panels and the widgets that depend on each tab, runs setup
 * for the chosen tab, and rebuilds the role model when leaving a tab that destroyed or changed it.
 * ShowRankView reads rank data from RankConfigData and contribution from MoneyData. Server replies
 * arrive in OnRankCallBack, which stores the army-life values and uses up the openOldPic,
 * openNewPic and openJunLvShengYa flags set before the requests went out. Browsing ranks slides
 * two item widgets with tweens, and SetOnFinishedCall swaps them when the tween ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZenvaLor.Interface;
using SysUtils;
using TinyBinaryXml;
using Object = UnityEngine.Object;

public partial class CharacterPanel : IView, IDataView, IRecord
{
	/// <summary>
	/// The removed index is not used; any removal simply redraws the fabao model through
	/// SetFabaoEqu.
	/// </summary>
	private void OnRoleEquipInfoRemove(int index)
	{
		SetFabaoEqu(); //更换形象后，刷新法宝模型
	}

	/// <summary>
	/// Maps each slot Transform under RoleInfo/Equipments to its slot number 1 to 11. A slot that
	/// is not found is logged and still added, with a null key.
	/// </summary>
	private void InitEquipSlots()
	{
		// A fresh dictionary on each call, so running InitEquipSlots again replaces the table
		// instead of adding the same Transform keys twice, which Add would reject.
		m_dicEquipBoxes = new Dictionary<Transform, int>();
		Transform box = null;
		box = m_UIPrefab.transform.FindChild("RoleInfo/Equipments/Slot1");
		if (box == null) { LogSystem.Log("equip slot:Slot1 not found"); }
		m_dicEquipBoxes.Add(box, 1);

		box = m_UIPrefab.transform.FindChild("RoleInfo/Equipments/Slot2");
		if (box == null) { LogSystem.Log("equip slot:Slot2 not found"); }
		m_dicEquipBoxes.Add(box, 2);

		box = m_UIPrefab.transform.FindChild("RoleInfo/Equipments/Slot3");
		if (box == null) { LogSystem.Log("equip slot:Slot3 not found"); }
		m_dicEquipBoxes.Add(box, 3);

		box = m_UIPrefab.transform.FindChild("RoleInfo/Equipments/Slot4");
		if (box == null) { LogSystem.Log("equip slot:Slot4 not found"); }
		m_dicEquipBoxes.Add(box, 4);

		box = m_UIPrefab.transform.FindChild("RoleInfo/Equipments/Slot5");
		if (box == null) { LogSystem.Log("equip slot:Slot5 not found"); }
		m_dicEquipBoxes.Add(box, 5);

		box = m_UIPrefab.transform.FindChild("RoleInfo/Equipments/Slot6");
		if (box == null) { LogSystem.Log("equip slot:Slot6 not found"); }
		m_dicEquipBoxes.Add(box, 6);

		box = m_UIPrefab.transform.FindChild("RoleInfo/Equipments/Slot7");
		if (box == null) { LogSystem.Log("equip slot:Slot7 not found"); }
		m_dicEquipBoxes.Add(box, 7);

		box = m_UIPrefab.transform.FindChild("RoleInfo/Equipments/Slot8");
		if (box == null) { LogSystem.Log("equip slot:Slot8 not found"); }
		m_dicEquipBoxes.Add(box, 8);

		box = m_UIPrefab.transform.FindChild("RoleInfo/Equipments/Slot9");
		if (box == null) { LogSystem.Log("equip slot:Slot9 not found"); }
		m_dicEquipBoxes.Add(box, 9);

		box = m_UIPrefab.transform.FindChild("RoleInfo/Equipments/Slot10");
		if (box == null) { LogSystem.Log("equip slot:Slot10 not found"); }
		m_dicEquipBoxes.Add(box, 10);

		box = m_UIPrefab.transform.FindChild("RoleInfo/Equipments/Slot11");
		if (box == null) { LogSystem.Log("equip slot:Slot11 not found"); }
		m_dicEquipBoxes.Add(box, 11);
	}

	/// <summary>
	/// Every tab sprite is reset to the up state, then only the chosen index gets the down sprite
	/// and a white label. Labels of the other tabs keep their current colour. The tag must be a
	/// valid index into both arrays.
	/// </summary>
	private void ShowMainTag(int tag)
	{
		for (int i = 0; i < mMainTagSprites.Length; ++ i) {
			mMainTagSprites[i].spriteName = "yijiyeqianbtn-up";
		}
		mMainTagSprites[tag].spriteName = "yijiyeqianbtn-down";
		mMainTagLabels[tag].color = Color.white;
	}

	/// <summary>
	/// Does nothing when the tag is already current. Otherwise the order is: activate the sub UI,
	/// reset the pack sub-tab, restore default widget visibility, run the tab-specific setup, and
	/// finally rebuild the model if the previous tab needs it.
	/// </summary>
	public void ClickMainTag(CharacterTagType tag)
	{
		if (mCurrentMainTag == tag) return;

		mCurrentMainTag = tag;

		ShowMainTag((int) mCurrentMainTag);

		for (int i = 0; i < mSubUI.Length; ++i)
		{
			mSubUI[i].SetActive(false);
		}
		// The enum value is used as the index into mSubUI, so the enum order must match the sub UI
		// array. The Designation setup below also uses mSubUI[4] directly.
		mSubUI[(int) mCurrentMainTag].SetActive(true);

		mCurrentPackTag = 0;
		PackageDataManager.Instance.mCurrentPackTag = 0;

		// 切换显示的界面格式
		m_rightBgObj.SetActive(true);
		// Each widget is first put back to its default visibility, undoing whatever the previous
		// tab hid. The branches below then hide only what the new tab does not show.
		tex_roleBg.gameObject.SetActive(true);
		m_leftEquipObj.SetActive(true);
		equipObjs.SetActive(true);
		mSwitchBtns.gameObject.SetActive(true);
		m_BtnAppearanceProp.SetActive(false);
		m_soulSpriteBtn.gameObject.SetActive(true);
		if (mCurrentMainTag == CharacterTagType.FashionCloth)
		{
			equipObjs.SetActive(false);
			mSwitchBtns.gameObject.SetActive(false);
			m_BtnAppearanceProp.SetActive(true);
			m_soulSpriteBtn.gameObject.SetActive(false);
		}
		else if (mCurrentMainTag == CharacterTagType.Designation)
		{
			m_rightBgObj.SetActive(false);
			tex_roleBg.gameObject.SetActive(false);
			m_leftEquipObj.SetActive(false);
		}
        else if (mCurrentMainTag == CharacterTagType.FaBaoUp)
        {
            m_rightBgObj.SetActive(false);
            tex_roleBg.gameObject.SetActive(false);
            m_leftEquipObj.SetActive(false);
        }

		switch (mCurrentMainTag)
		{
			case CharacterTagType.Person:
				mbOpenRankView = false;
				//界面状态初始化
				FreshAttributionUI();
				break;
			case CharacterTagType.Pack:
				mbOpenRankView = false;
				// Moves the scroll container and its clip offset back to the origin so the pack
				// list starts at the top, then re-enables the grid and opens pack sub-tab 0.
				mPackContainer.transform.localPosition = Vector3.zero;
				mPackContainer.clipOffset = Vector2.zero;
				mPackGrid.enabled = true;
				mPackGrid.StartCustom();
				ClickPackTag(0);
				break;
			case CharacterTagType.Rank:
				mbOpenRankView = true;
				ShowRankView();
				break;
			case CharacterTagType.FashionCloth:
				mbOpenRankView = false;
				// Clears the W and C left equip slots by passing null before the fashion window is
				// filled.
				setLeftEquip(m_dicEquipW.transform, null, true);
				setLeftEquip(m_dicEquipC.transform, null, true);

				//获取时装属性 
				ShowFashionWnd(eFashionWndType.Fashion, true);
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, 6);
				//时装红点
				if (m_clothRed.activeSelf)
				{
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, 9);
					RedTipManager tipManager = Instance.Get<RedTipManager>();
					if (tipManager.list_Tippers == null || tipManager.list_Tippers.Count == 0)
						return;
					for (int i = 0; i < tipManager.list_Tippers.Count; i++)
					{
						RedPointTipper pointTipper = tipManager.list_Tippers[i];
						if (pointTipper is ClothPointTipper)
						{
							pointTipper.ShowRed = false;
							setClothRed(false);
							break;
						}
					}
				}
				break;
			case CharacterTagType.Designation:
				mbOpenRankView = false;
				// Destroys the role model and either creates the DesignationCtrl on first use or
				// initialises the existing one again on the same sub UI.
				if (null != moFBX)
				{
					AssemblerControl.DestoryAssembleModel(moFBX);
					moFBX = null;
				}
				if (m_designationCtrl == null)
				{
					m_designationCtrl = new DesignationCtrl(mSubUI[4].transform);
				}
				else
				m_designationCtrl.InitPanel(mSubUI[4].transform);
				break;
            case CharacterTagType.FaBaoUp:
                mbOpenRankView = false;
                // 先清理角色模型
                if (null != moFBX)
                {
                    AssemblerControl.DestoryAssembleModel(moFBX);
                    moFBX = null;
                }
                CreateFabaoPanel();         
                break;
			default:
				mbOpenRankView = false;
				break;
		}

		// These three tabs destroy or replace the role model, so leaving any of them assembles it
		// again. Leaving Designation also clears the controller. mPreMainTag then records this tab
		// for the next switch.
		if (mPreMainTag == CharacterTagType.FashionCloth
			|| mPreMainTag == CharacterTagType.Designation
            || mPreMainTag == CharacterTagType.FaBaoUp
			)
		{
			// 职业不一样，切换就需要重新装配资源
			AssembleModel();
			if (mPreMainTag == CharacterTagType.Designation && m_designationCtrl != null)
				m_designationCtrl.ClearAll();
		}
		mPreMainTag = tag;
	}

	/// <summary>
	/// Builds the icon name from selfRankIndex + 1; for example, index 2 gives "RankIcon3". After
	/// MakePixelPerfect the size is divided by 0.79, so a 79 px width becomes 100. If the rank view
	/// is open, the view and both army-life sections are redrawn, with rankIndex moved to the next
	/// rank.
	/// </summary>
	void RankNameChange(IGameSceneObj sceneObj)
	{
		if (!mRankSprite.gameObject.activeSelf)
		{
			mRankSprite.gameObject.SetActive(true);
		}
		mRankSprite.spriteName = UtilTools.StringBuilder("RankIcon", selfRankIndex + 1);
		mRankSprite.MakePixelPerfect();
		mRankSprite.width = (int) (mRankSprite.width / 0.79f);
		mRankSprite.height = (int) (mRankSprite.height / 0.79f);
		//如果官职界面打开就刷新界面
		if (mbOpenRankView)
		{
			ShowRankView();
			CS_old_ArmyLifeInfo();

			rankIndex = selfRankIndex + 1;
			CS_new_ArmyLifeInfo(rankIndex);
			SetFengLvBtn();
		}
	}

	/// <summary>
	/// Acts only while the rank view is open, and only when a money row with m_flag 3 is added or
	/// updated. Such a change redraws ShowRankView so the bar and the upgrade button stay current.
	/// </summary>
	void OnUpdateArmyContrib(RecordMode mode, Record<MoneyData.MoneyDataUnit> rec, MoneyData.MoneyDataUnit item, int row)
	{
		if (this == null)
		{
			return;
		}

		if (!mbOpenRankView)
		{
			return;
		}
		if ((mode == RecordMode.ADD) || (mode == RecordMode.UPDATE))
		{ 
			if(item.m_flag == 3)
			{
				ShowRankView();
			}
		}
	}

	/// <summary>
	/// Arguments are read from index 2 onward, with temp++ advancing after each read. The order of
	/// the GetInt calls must therefore match the order of the fields in the message. Index 2 holds
	/// the result code.
	/// </summary>
	void OnRankCallBack(SysUtils.VarList args)
	{
		var temp = 2;
		SCPublicOfficeMsg result = (SCPublicOfficeMsg) args.GetInt(temp++);
		switch (result)
		{
			case SCPublicOfficeMsg.SC_PUBLIC_OFFICE_UPGRADE_RES_STRING_1:
				SoundControl.PlayUIAudio(112);
				RankPrompt(1);
				break;
			case SCPublicOfficeMsg.SC_PUBLIC_OFFICE_UPGRADE_RES_STRING_2:
				RankPrompt(2);
				break;
			case SCPublicOfficeMsg.SC_PUBLIC_OFFICE_UPGRADE_RES_STRING_3:
				RankPrompt(3);
				break;
			case SCPublicOfficeMsg.SC_PUBLIC_OFFICE_MAX:
				// 没有按当天贡献度上限显示[贡献/贡献]
				int result2 = args.GetInt(temp++);
				if (result2 == 0)
				{
					Set_mSelfContrib_Text(0);
				}
				else
				{
					int oneDayCanDoData = args.GetInt(temp++);
					Set_mSelfContrib_Text(oneDayCanDoData);
				}

				break;
			case SCPublicOfficeMsg.SC_PUBLIC_OFFICE_GET_CUR_MEDAL_STATE:
				int juLv = args.GetInt(temp++);
				int ywTsNo = args.GetInt(temp++);
				int ywTsTimes = args.GetInt(temp++);
				int yzTsNo = args.GetInt(temp++);
				int yzTsTimes = args.GetInt(temp++);
				int lgTsNo = args.GetInt(temp++);
				int lgTsTimes = args.GetInt(temp++);

				// The seven values are stored in order, and the army-life button is updated from
				// them.
				nowArmyLifeLv = juLv;
				_ywTsNo = ywTsNo;
				_ywTsTimes = ywTsTimes;
				_yzTsNo = yzTsNo;
				_yzTsTimes = yzTsTimes;
				_lgTsNo = lgTsNo;
				_lgTsTimes = lgTsTimes;

				SetArmyLifeBtn();

				// CS_old_ArmyLifeInfo and CS_new_ArmyLifeInfo set these flags before sending
				// request 5. Each reply clears the flags it finds set, so pictures load only for
				// the sections that asked. One reply can serve both sections.
				if (openOldPic)
				{
					LoadArmyLifePic(ref oldRank_pic_1, ref oldRank_pic_2, ref oldRank_pic_3, selfRankIndex);
					openOldPic = false;
					Set_PicGrey(ref oldRank_pic_1, ref oldRank_pic_2, ref oldRank_pic_3, selfRankIndex, juLv, ref old_armyLife_pic_is_Gray);
				}
				if (openNewPic)
				{
					LoadArmyLifePic(ref newRank_pic_1, ref newRank_pic_2, ref newRank_pic_3, rankIndex);
					openNewPic = false;
					Set_PicGrey(ref newRank_pic_1, ref newRank_pic_2, ref newRank_pic_3, rankIndex, juLv, ref new_armyLife_pic_is_Gray);
				}

				if (openJunLvShengYa)
				{
					openJunLvShengYa = false;

					// The seven values are joined with commas, giving for example "3,1,2,0,0,0,0".
					// The panel opens only if it is not already shown, but the flag is cleared
					// either way.
					string lifeInfo = UtilTools.StringBuilder(juLv, ",", ywTsNo, ",", ywTsTimes, ",", yzTsNo, ",", yzTsTimes, ",", lgTsNo, ",",
						lgTsTimes);
					if (!GUIManager.HasView<ArmyLifePanel>())
					{
						GUIManager.ShowView<ArmyLifePanel>(lifeInfo);
					}
				}

				break;
		}
	}

	public override void OnTextureLoaded(VarStore store)
	{
		// The material is taken from slot 1 of the store before Collect is called on it. It is
		// applied only if both the material and the texture widget exist.
		Material mat = store[1] as Material;
		store.Collect();

		if (mat != null && tex_roleBg != null)
		{
			tex_roleBg.material = mat;
		}
	}

	public override void OnCreate(object arge)
	{
		SetTexture(UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "ShowRoleBg"));
	}

	/// <summary>
	/// Does nothing without a role. rankIndex becomes the next rank, capped at rankMaxCount. The
	/// bar shows contribution divided by the next rank's requirement: 50/400 gives 0.125 and is
	/// drawn, while 30/400 gives 0.075, which is at or below 0.1, so the foreground is hidden. With
	/// no next rank, the bar is full and upgrading is disabled.
	/// </summary>
	void ShowRankView()
	{
		if (ObjectManager.mRole == null)
		{
			return;
		}
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PUBLIC_OFFICE, 3);
		mRankItemID = RankConfigData.RankItemID;

		rankIndex = selfRankIndex + 1;
		if (rankIndex >= rankMaxCount)
		{
			rankIndex = rankMaxCount;
		}

		RankUnit rankUnit = RankConfigData.GetRankUnit(selfRankIndex);
		// 当前的衔级
		mSelfRankName.text = NationData.GetRankName(selfRankIndex);
		RankUnit nextRankUnit = RankConfigData.GetRankUnit(rankIndex);

		if (null != rankUnit)
		{
			if (nextRankUnit == null)
			{
				mBar.value = 1.0f;
				mUpRankBtn.isEnabled = false;
			}
			else
			{
				var p = Instance.Get<MoneyData>();

				float rate = p.MArmyContrib / (float)nextRankUnit.contrib;
				if (rate <= 0.1f)
				{
					mBar.foregroundWidget.enabled = false;
				}
				else
				{
					mBar.foregroundWidget.enabled = true;
					mBar.value = rate;
				}
				UpdateUpRankBtn(nextRankUnit);
			}

			// The player's own rank fills the left labels without an item count. The next rank
			// fills currentObj, with its item count and the right-hand labels.
			ShowCurrentRankContent(rankUnit, mSelfRankItem, false, true, true);
		}

		if (nextRankUnit != null)
		{
			ShowCurrentRankContent(nextRankUnit, currentObj, true, true, false);
		}
		ShowRankBtn();
	}

	/// <summary>
	/// Recomputes rankIndex the same way ShowRankView does, then writes the text as contribution,
	/// the daily value in green, and a target. For example, 120, 30 and 400 give "120(30)/400". At
	/// the top rank the target is the player's own contribution.
	/// </summary>
	void Set_mSelfContrib_Text(int oneDayCanDoData)
	{
		rankIndex = selfRankIndex + 1;
		if (rankIndex >= rankMaxCount)
		{
			rankIndex = rankMaxCount;
		}

		RankUnit rankUnit = RankConfigData.GetRankUnit(selfRankIndex);
		mSelfRankName.text = NationData.GetRankName(selfRankIndex);
		RankUnit nextRankUnit = RankConfigData.GetRankUnit(rankIndex);

		if (null != rankUnit)
		{
			var p = Instance.Get<MoneyData>();
			string canDoMoney = LabelTool.GreenString( UtilTools.StringBuilder("(",
				oneDayCanDoData, ")"));
			if (nextRankUnit == null)
			{
				mSelfContrib.text = UtilTools.StringBuilder(p.MArmyContrib, canDoMoney, "/", p.MArmyContrib);
			}
			else
			{
				mSelfContrib.text = UtilTools.StringBuilder(p.MArmyContrib, canDoMoney, "/",
					nextRankUnit.contrib);
			}
		}
	}

	void UpdateUpRankBtn(RankUnit unit)
	{
		var p = Instance.Get<MoneyData>();

		// The button is enabled only when contribution reaches the next rank's requirement and the
		// player's rank is below rankMaxCount.
		if (p.MArmyContrib >= unit.contrib && selfRankIndex < rankMaxCount)
		{
			mUpRankBtn.isEnabled = true;
		}
		else
		{
			mUpRankBtn.isEnabled = false;
		}
	}

	/// <summary>
	/// true browses one rank down and false one rank up. perviousObj is filled with that
	/// neighbouring rank and slides in to x 0, while currentObj slides out to ±230, both over 0.3
	/// s. rankIndex changes at once; itweening stays true until SetOnFinishedCall runs.
	/// </summary>
	void UpdateRankIconInfo(bool result)
	{
		if (result)
		{
			if (perviousObj != null)
			{
				RankUnit preUnit = RankConfigData.GetRankUnit(rankIndex - 1);
				if (preUnit != null)
				{
					ShowCurrentRankContent(preUnit, perviousObj, true, false, false);
				}
				Vector3 position = Vector3.zero;
				position.x = 0;
				position.y = yHeight;
				position.z = 0;
				// The tween is started toward 0, then its from and to are set explicitly, so
				// perviousObj moves from -230 to 0. No callback is set on this tween.
				CTweenPosition tween = TweenerManager.Instance.BeginPosition(perviousObj.gameObject, 0.3f, position);
				position.x = -230f;
				position.y = yHeight;
				position.z = 0;
				tween.from = position;
				position.x = 0f;
				position.y = yHeight;
				position.z = 0;
				tween.to = position;
				tween.callback = null;
			}

			if (currentObj != null)
			{
				Vector3 position = Vector3.zero;
				position.x = 230f;
				position.y = yHeight;
				position.z = 0;
				CTweenPosition tween = TweenerManager.Instance.BeginPosition(currentObj.gameObject, 0.3f, position);
				position.x = 0;
				position.y = yHeight;
				position.z = 0;
				tween.from = position;
				position.x = 230f;
				position.y = yHeight;
				position.z = 0;
				tween.to = position;
				// Only currentObj's tween calls back. This keeps SetOnFinishedCall to a single run
				// per slide.
				tween.callback = new EventDelegate.Callback(SetOnFinishedCall);
			}
			rankIndex--;
			itweening = true;
		}
		else
		{
			if (perviousObj != null)
			{
				RankUnit nextUnit = RankConfigData.GetRankUnit(rankIndex + 1);
				if (nextUnit != null)
				{
					ShowCurrentRankContent(nextUnit, perviousObj, true, false, false);
				}
				Vector3 position = Vector3.zero;
				position.x = 0;
				position.y = yHeight;
				position.z = 0;
				CTweenPosition tween = TweenerManager.Instance.BeginPosition(perviousObj.gameObject, 0.3f, position);
				position.x = 230f;
				position.y = yHeight;
				position.z = 0;
				tween.from = position;
				position.x = 0;
				position.y = yHeight;
				position.z = 0;
				tween.to = position;
				tween.callback = null;
			}

			if (currentObj != null)
			{
				Vector3 position = Vector3.zero;
				position.x = -230f;
				position.y = yHeight;
				position.z = 0;
				CTweenPosition tween = TweenerManager.Instance.BeginPosition(currentObj.gameObject, 0.3f, position);
				position.x = 0;
				position.y = yHeight;
				position.z = 0;
				tween.from = position;
				position.x = -230f;
				position.y = yHeight;
				position.z = 0;
				tween.to = position;
				tween.callback = new EventDelegate.Callback(SetOnFinishedCall);
			}
			rankIndex++;
			itweening = true;
		}
		CS_new_ArmyLifeInfo(rankIndex);
	}

	/// <summary>
	/// Swaps the two widgets through the temp field, so currentObj always refers to the widget now
	/// on screen. It then redraws that widget with the rank at the updated rankIndex, using the
	/// right-hand labels.
	/// </summary>
	void SetOnFinishedCall()
	{
		itweening = false;
		temp = currentObj;
		currentObj = perviousObj;
		perviousObj = temp;
		ShowRankBtn();

		RankUnit unit = RankConfigData.GetRankUnit(rankIndex);
		ShowCurrentRankContent(unit, currentObj, true, true, false);
	}

	/// <summary>
	/// mScripts must hold the name label at [0], the rank sprite at [1] and, when count is set, the
	/// count label at [2]. The count text is the UI16002 string followed by " *" and the item
	/// count.
	/// </summary>
	void ShowRankCount(RankUnit unit, UIGridItem item, bool count)
	{
		if (unit != null && item != null && item.mScripts != null)
		{
			UILabel temp = item.mScripts[0] as UILabel;
			if (temp != null)
			{
				temp.text = TextManager.GetString(unit.name);
			}

			UISprite sprite = item.mScripts[1] as UISprite;
			if (sprite != null)
			{
				RankConfigData.SetRankSprite(sprite, unit.lv);
			}

			if (count)
			{
				UILabel itemCount = item.mScripts[2] as UILabel;
				if (itemCount != null)
				{
					itemCount.text = UtilTools.StringBuilder(TextManager.GetUIString("UI16002"), " *", unit.itemCount);
				}
			}
		}
	}

	/// <summary>
	/// Each of hp, attack and defense is a "type,value" string that needs at least two parts. Type
	/// 1 shows "+value"; any other type shows "+value%". Shown labels stack downward from start in
	/// 30-unit steps, in the order hp, attack, defense. An empty field hides its label and leaves
	/// no gap: from y -145, hp goes at -145 and defense at -175 when attack is empty.
	/// </summary>
	void ShowRankLabelContent(RankUnit unit, UILabel hp, UILabel defense, UILabel attack, Vector3 start)
	{
		if (unit != null)
		{
			if (string.IsNullOrEmpty(unit.hp))
			{
				hp.enabled = false;
			}
			else
			{
				string[] increases = unit.hp.Split(',');
				if (increases == null)
				{
					hp.enabled = false;
				}
				else
				{
					int type = UtilTools.IntParse(increases[0]);
					hp.enabled = true;
					hp.transform.localPosition = start;
					Vector3 temp = Vector3.zero;
					temp.x = start.x;
					temp.y = start.y - 30;
					temp.z = start.z;
					start = temp;
					if (type == 1)
					{
						hp.text = UtilTools.StringBuilder(TextManager.GetUIString("UI16004"), "  +",increases[1]);
					}
					else
					{
						hp.text = UtilTools.StringBuilder(TextManager.GetUIString("UI16004"), "  +", increases[1],"%");
					}
				}
			}

			if (string.IsNullOrEmpty(unit.attack))
			{
				attack.enabled = false;
			}
			else
			{
				string[] increases = unit.attack.Split(',');
				if (increases == null)
				{
					attack.enabled = false;
				}
				else
				{
					int type = UtilTools.IntParse(increases[0]);
					attack.enabled = true;
					attack.transform.localPosition = start;
					Vector3 temp = Vector3.zero;
					temp.x = start.x;
					temp.y = start.y - 30;
					temp.z = start.z;
					start = temp;
					if (type == 1)
					{
						attack.text = UtilTools.StringBuilder(TextManager.GetUIString("UI16006"), "  +", increases[1]);
					}
					else
					{
						attack.text = UtilTools.StringBuilder(TextManager.GetUIString("UI16006"), "  +", increases[1], "%");
					}
				}
			}

			if (string.IsNullOrEmpty(unit.defense))
			{
				defense.enabled = false;
			}
			else
			{
				string[] increases = unit.defense.Split(',');
				if (increases == null)
				{
					defense.enabled = false;
				}
				else
				{
					int type = UtilTools.IntParse(increases[0]);
					defense.enabled = true;
					defense.transform.localPosition = start;
					Vector3 temp = Vector3.zero;
					temp.x = start.x;
					temp.y = start.y - 30;
					temp.z = start.z;
					start = temp;
					if (type == 1)
					{
						defense.text = UtilTools.StringBuilder(TextManager.GetUIString("UI16005"), "  +", increases[1]);
					}
					else
					{
						defense.text = UtilTools.StringBuilder(TextManager.GetUIString("UI16005"), "  +", increases[1], "%");
					}
				}
			}
		}
	}

	/// <summary>
	/// Labels drawn for the left side use the player's own label set starting at x -210. Labels for
	/// the right side use the other set starting at x 40. Both start at y -145.
	/// </summary>
	void ShowCurrentRankContent(RankUnit unit, UIGridItem item, bool count, bool label, bool left)
	{
		ShowRankCount(unit, item, count);
		if (label)
		{
			if (left)
			{
				Vector3 start = Vector3.zero;
				start.x = -210f;
				start.y = -145f;
				start.z = 0;
				ShowRankLabelContent(unit, mSelfRankHp, mSelfRankDefense, mSelfRankAttack, start);
			}
			else
			{
				Vector3 start = Vector3.zero;
				start.x = 40f;
				start.y = -145f;
				start.z = 0;
				ShowRankLabelContent(unit, mRankHp, mRankDefense, mRankAttack, start);
			}
		}
	}

	/// <summary>
	/// The left button is disabled at index 0 or below, and the right button at rankMaxCount or
	/// above. This keeps browsing within the configured ranks.
	/// </summary>
	void ShowRankBtn()
	{
		if (rankIndex <= 0)
		{
			mRankLeftBtn.isEnabled = false;
		}
		else
		{
			mRankLeftBtn.isEnabled = true;
		}
		if (rankIndex >= rankMaxCount)
		{
			mRankRightBtn.isEnabled = false;
		}
		else
		{ 
			mRankRightBtn.isEnabled = true;
		}
	}

	public void RankRedPrompt(bool result)
	{
		// The rank dot follows the argument. The fengLu dot always follows the static
		// RankPointTipper.isFengLu, whatever the argument is.
		rankRed.gameObject.SetActive(result);

		fengLuRed.gameObject.SetActive(RankPointTipper.isFengLu);
	}

	void OnCallSystemPromptData(IView view, params object[] args)
	{
		// The arguments arrive in the order RankPrompt passes them: the next RankUnit, then the
		// int result.
		RankUnit unit = (RankUnit)args[0];
		int result = (int)args[1];

		SystemPrompt prompt = view as SystemPrompt;
		PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);

		data.layer = 3;
		data.title = TextManager.GetString("rank_title");

		// The prompt text key is built from the result, for example "rank_server_callback_0". The
		// required item count is formatted into it.
		data.content = TextManager.GetString(UtilTools.StringBuilder("rank_server_callback_", result), unit.itemCount);
		data.style = PromptType.Style.CANCEL;
		data.callback_ok = delegate (PromptType value)
		{
			// The item count is checked again when OK is pressed. The upgrade request goes out
			// only if enough items are held; otherwise the player is shown the shortage message
			// (result 2).
			int count = PackageDataManager.Instance.GetCertainKindItemCount("ToolItem", mRankItemID);
			if (count >= unit.itemCount)
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PUBLIC_OFFICE, 2);
			}
			else
			{
				RankPrompt(2);
			}
		};

		prompt.UpdateContent(data);
	}

	/// <summary>
	/// Result 0 asks for confirmation before upgrading and is skipped at the top rank. Other results
	/// show a one-line result message.
	/// </summary>
	void RankPrompt(int result)
	{
		if (result == 0)
		{
			RankUnit nextRankUnit = RankConfigData.GetRankUnit(selfRankIndex + 1);
			if (nextRankUnit != null)
			{
				if (!GUIManager.HasView<SystemPrompt>())
				{
					GUIManager.ShowView<SystemPrompt>();
				}
				// Passes the next rank unit and the result in the order OnCallSystemPromptData
				// reads them.
				GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPromptData, nextRankUnit, result);
			}
		}
		else
		{
			if (!GUIManager.HasView<SystemText>())
			{
				GUIManager.ShowView<SystemText>();
			}
			GUIManager.CallViewFunc<SystemText>(OnCallSystemTextFlag, result);
		}
	}

	/// <summary>
	/// Expects exactly one argument, the result. Anything else is ignored.
	/// </summary>
	void OnCallSystemTextFlag(IView view, params object[] args)
	{
		if (args == null || args.Length != 1)
		{
			return;
		}

		int result = (int)args[0];

		SystemText prompt = view as SystemText;
		PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);

		data.top = false;
		data.title = TextManager.GetString("rank_title");
		data.content = TextManager.GetString(UtilTools.StringBuilder("rank_server_callback_", result));
		// Only result 1 is styled as success. This is also the only upgrade reply that plays a
		// sound in OnRankCallBack.
		data.style = result == 1 ? PromptType.Style.SUCCESS : PromptType.Style.FAILED;
		prompt.AddText(data);
	}

	/// <summary>
	/// Loads the tool_box XML and sets mUnlockCost from GoldToUnlockCell on each Object/Property
	/// node, so the last node wins. int.Parse throws on a non-numeric value. The store is unloaded
	/// whenever it is non-null, even if it holds no TextAsset.
	/// </summary>
	void ReadXML()
	{
		ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "tool_box"), false, delegate(VarStore store)
		{
			if (null != store)
			{
				TextAsset asset = store[0] as TextAsset;
				if (asset != null)
				{
					var node = TbXml.Load(asset.bytes).docNode;
					List<TbXmlNode> objects = node.GetNodes("Object/Property");
					if (null != objects)
					{
						foreach (var childNode in objects)
						{
							// 解锁格子花费
							mUnlockCost = int.Parse(childNode.GetStringValue("GoldToUnlockCell"));
						}
					}
				}

				ResourceManager.UnloadAsset(store);
			}
		});
	}

	/// <summary>
	/// The AmryLifeLv config must be exactly four comma-separated "start:end" pairs; any other
	/// shape returns -1. The result is the first pair whose inclusive range holds rankLv. For
	/// example, "1:5,6:10,11:15,16:20" with rankLv 6 returns 1. No match also returns -1.
	/// </summary>
	int GetArmyLifeIndex(int rankLv)
	{
		int[] tempStart = new int[4];
		int[] tempEnd = new int[4];

		string configValue = GameConfigManager.GetConfigDataById("AmryLifeLv");
		if (string.IsNullOrEmpty(configValue))
			return -1;

		string[] arr = UtilTools.Split(configValue, ',');
		if (arr.Length != 4)
			return -1;

		for (int i = 0; i < 4; i++)
		{
			string[] tempArr = UtilTools.Split(arr[i], ':');
			if (tempArr.Length != 2)
				return -1;

			tempStart[i] = UtilTools.IntParse(tempArr[0]);
			tempEnd[i] = UtilTools.IntParse(tempArr[1]);
		}

		for (int i = 0; i < 4; i++)
		{
			if (tempStart[i] <= rankLv && tempEnd[i] >= rankLv)
				return i;
		}

		return -1;
	}

	string GetTexturePathByLv(int lv)
	{
		// With no matching range the path is empty. Otherwise the index picks the "ui_AmryLife_"
		// UI string, which is appended to ArmyLiftTextures.
		int index = GetArmyLifeIndex(lv);
		if (index == -1)
			return string.Empty;


		string path = TextManager.GetUIString(UtilTools.StringBuilder("ui_AmryLife_", index));

		return UtilTools.StringBuilder(ResourceDefine.ArmyLiftTextures, path);
	}

	/// <summary>
	/// Uses the player's own rank with both bounds inclusive, parsed from strings on each call.
	/// Inside the range, the three pictures are shown, openOldPic is set and request 5 is sent; the
	/// medal-state case in OnRankCallBack then loads and greys them. Outside the range, the
	/// pictures are hidden.
	/// </summary>
	void CS_old_ArmyLifeInfo()
	{
		//刷新旧的军衔生涯
		if (selfRankIndex >= UtilTools.IntParse(armyLifeStartLv) && selfRankIndex <= UtilTools.IntParse(armyLifeEndLv))
		{
			oldRank_pic_1.gameObject.SetActive(true);
			oldRank_pic_2.gameObject.SetActive(true);
			oldRank_pic_3.gameObject.SetActive(true);

			openOldPic = true;

			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PUBLIC_OFFICE, 5);
		}
		else
		{
			oldRank_pic_1.gameObject.SetActive(false);
			oldRank_pic_2.gameObject.SetActive(false);
			oldRank_pic_3.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Uses the browsed rank. If the player has not yet reached the start level, the pictures are
	/// greyed locally and no request is sent. Otherwise openNewPic is set and request 5 fetches the
	/// state.
	/// </summary>
	void CS_new_ArmyLifeInfo(int rankLv)
	{
		//刷新新的军衔生涯
		if (rankLv >= UtilTools.IntParse(armyLifeStartLv) && rankLv <= UtilTools.IntParse(armyLifeEndLv))
		{
			newRank_pic_1.gameObject.SetActive(true);
			newRank_pic_2.gameObject.SetActive(true);
			newRank_pic_3.gameObject.SetActive(true);

			if (selfRankIndex < UtilTools.IntParse(armyLifeStartLv))
			{
				newRank_pic_1.color = ColorDefine.Grey;
				newRank_pic_2.color = ColorDefine.Grey;
				newRank_pic_3.color = ColorDefine.Grey;

				new_armyLife_pic_is_Gray = true;
			}
			else
			{
				openNewPic = true;
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PUBLIC_OFFICE, 5);
			}
		}
		else
		{
			newRank_pic_1.gameObject.SetActive(false);
			newRank_pic_2.gameObject.SetActive(false);
			newRank_pic_3.gameObject.SetActive(false);
		}
	}
}
