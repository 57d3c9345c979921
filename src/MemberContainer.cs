/*
 * Fills a guild-member list grid and turns a tap on a member row into a popup of actions: view,
 * whisper, copy name, befriend, send flowers, appoint, demote, hand over, kick out, leave or gift.
 * OnStart binds the grid callbacks once. OnShow reads the player's own name, asks GuildDataManager
 * for members when no list is held, and registers the flower callback that OnHide removes. The
 * member list arrives only through OnUpdate, which rebuilds or refreshes the grid, and
 * OnUpdateDataRow paints each row. Each action opens a shared view through GUIManager and fills it
 * in a callback, and role changes reach GuildDataManager only after the prompt is confirmed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MemberContainer : GuildContainer
{
    private UIGrid memberGrid = null;
    /// <summary>
    /// Holds the rows last passed to OnUpdate. It is null until then and is reset to null in
    /// OnClosed, so the next OnShow queries the members again instead of redrawing stale rows.
    /// </summary>
    private List<object> memberDatas = null;
	/// <summary>
	/// Filled in OnShow from the role's "Name" property. OnClickSubItem compares it with a row's
	/// name to choose between the own-row buttons and the buttons for other members.
	/// </summary>
	private string playerName;
	private static PromptType.CallFunction ta;
	/// <summary>
	/// Name of the member picked in OnClickSendFlower. OnWeekFlowerData sends it back in its
	/// follow-up request.
	/// </summary>
	private string m_flowerUse = string.Empty;
	/// <summary>
	/// Reused for every flower send. OnClickSendFlower resets it and sets the target, and
	/// OnWeekFlowerData adds the count before handing it to FlowerSendPanel.
	/// </summary>
	ChatPanel.FlowerData flowerInfo = new ChatPanel.FlowerData();

	#region IView
	public override void OnStart ()
    {
		// The grid must be found before BindGrid runs, because BindGrid silently does nothing when
		// the child path is missing.
		memberGrid = GetChild<UIGrid> ("ScrollView/Grid");
        BindGrid();
	}

	public override void OnShow ()
    {
		base.OnShow ();
		CRoleObject roleObj = ObjectManager.mRole;
		// Refreshed on every show so the own-row check in OnClickSubItem uses the current role's
		// name.
		roleObj.mDataObject.QueryPropStringW("Name", ref playerName);
		// An empty or cleared list triggers a server query; the grid is then drawn only when
		// OnUpdate delivers the list. A list kept from an earlier show is redrawn at once.
		if (memberDatas == null || memberDatas.Count <= 0)
        {
			GuildDataManager.QueryGuildMember();
        }
        else
        {
            ShowMemberInfo();
        }

		// Paired with UnRegisterFlower in OnHide, so callback 618 reaches this container only
		// while it is shown.
		RegisterFlower();
	}

    public override void OnUpdate (params object[] args)
    {
        if (args == null)
        {
            return;
        }
        // Expects args[0] to be the member list and args[1] a bool. A missing second entry or a
        // non-bool value throws here.
        memberDatas = (List<object>)args[0];
        bool isUpdateArgs = (bool)args[1];
        // True refreshes the existing grid items in place through UpdateCustomDataListAll; false
        // restarts the grid and adds the whole list as new items.
        if (isUpdateArgs)
        {
            UpdateMemberInfo();
        }
        else
        {
            ShowMemberInfo();
        }
    }

    public override void OnClick (GameObject go)
    {
    }

	public override void OnHide ()
    {
		base.OnHide ();
        if (memberGrid != null)
        {
            // Empties the grid but keeps memberDatas, so the next OnShow redraws from the held
            // list without querying.
            memberGrid.ClearCustomGrid();
        }
		UnRegisterFlower();
	}

    public override bool OnClosed()
    {
        // A false from the base class cancels the close, and this container's state is left
        // untouched.
        if (base.OnClosed() == false)
        {
            return false;
        }
        if (memberGrid != null)
        {
            memberGrid.ClearCustomGrid();
        }
        if (memberDatas != null)
        {
            memberDatas.Clear();
            memberDatas = null;
        }
        return true;
    }

    #endregion

    #region 展示列表
    /// <summary>
    /// 显示帮会成员信息
    /// </summary>
    void ShowMemberInfo()
    {
        if (memberGrid != null && memberDatas != null)
        {
            // StartCustom is called before adding, so a second ShowMemberInfo call rebuilds the
            // rows rather than appending them.
            memberGrid.StartCustom();
            memberGrid.AddCustomDataList(memberDatas);
        }
    }

    /// <summary>
    /// 更新帮会信息
    /// </summary>
    void UpdateMemberInfo()
    {
        if (memberGrid != null && memberDatas != null)
        {
            memberGrid.UpdateCustomDataListAll(memberDatas);
        }
    }

    /// <summary>
    /// 绑定UI回调
    /// </summary>
    void OnUpdateDataRow(UIGridItem item)
    {
        // Row callback bound in BindGrid. It runs for each grid item and writes into mScripts by
        // fixed index: 0 icon sprite, 1 position, 2 name, 3 level, 4 job, 5 contribution, 6 fight,
        // 7 online state, so it expects at least eight entries.
        if (item == null || item.oData == null || item.mScripts == null)
        {
            return;
        }
        GuildData.GuildMemberUnit guildMember = item.oData as GuildData.GuildMemberUnit;
        if (guildMember == null)
        {
            return;
        }
        //头像
        ModelInfo modelInfo = RoleConfigManager.GetModelInfo(guildMember.jobPosition, guildMember.sex);
        UISprite builderSprite = item.mScripts[0] as UISprite;
        if (builderSprite != null)
        {
            if (modelInfo != null)
            {
                builderSprite.spriteName = "touxiang_job" + modelInfo.strIcon;
            }
        }
        //职位
        UILabel builderOccupationLabel = item.mScripts[1] as UILabel;
        if (builderOccupationLabel != null)
        {
            string strGuildLevel = string.Empty; 
            // Position picks the colour: 0 orange, 1 purple, 2 blue, 3 green, any other value
            // white. The text key is "GuildLevel" plus the number, so position 2 reads key
            // GuildLevel2.
            if (guildMember.guildPosition == 0)
            {
                strGuildLevel = LabelTool.OrangeString(TextManager.GetString("GuildLevel" + guildMember.guildPosition));
            }
            else if (guildMember.guildPosition == 1)
            {
                strGuildLevel = LabelTool.PurpleString(TextManager.GetString("GuildLevel" + guildMember.guildPosition));
            }
            else if (guildMember.guildPosition == 2)
            {
                strGuildLevel = LabelTool.BlueString(TextManager.GetString("GuildLevel" + guildMember.guildPosition));
            }
            else if (guildMember.guildPosition == 3)
            {
                strGuildLevel = LabelTool.GreenString(TextManager.GetString("GuildLevel" + guildMember.guildPosition));
            }
            else
            {
                strGuildLevel = LabelTool.WhiteString(TextManager.GetString("GuildLevel" + guildMember.guildPosition));
            }
            builderOccupationLabel.text = strGuildLevel;
        }
        //名字
        UILabel builderNameLabel = item.mScripts[2] as UILabel;
        if (builderNameLabel != null)
        {
            // The name uses the same position-to-colour mapping as the position label above.
            // Changing one ladder without the other makes the two labels differ.
            if (guildMember.guildPosition == 0)
            {
                builderNameLabel.text = LabelTool.OrangeString(guildMember.name);
            }
            else if (guildMember.guildPosition == 1)
            {
                builderNameLabel.text = LabelTool.PurpleString(guildMember.name);
            }
            else if (guildMember.guildPosition == 2)
            {
                builderNameLabel.text = LabelTool.BlueString(guildMember.name);
            }
            else if (guildMember.guildPosition == 3)
            {
                builderNameLabel.text = LabelTool.GreenString(guildMember.name);
            }
            else
            {
                builderNameLabel.text =LabelTool.WhiteString( guildMember.name);
            }
        }

        //等级
        UILabel builderGradeLabel = item.mScripts[3] as UILabel;
        if (builderGradeLabel != null)
        {
            builderGradeLabel.text = "Lv " + guildMember.level;
        }
        //职业
        UILabel builderClassLabel = item.mScripts[4] as UILabel;
        if (builderClassLabel != null)
        {
            if (modelInfo != null)
            {
                builderClassLabel.text = TextManager.GetString("Job" + modelInfo.iJob);
            }
        }
        //贡献度
        UILabel builderGetAnnouncementLabel = item.mScripts[5] as UILabel;
        if (builderGetAnnouncementLabel != null)
        {
            // Shown as current over maximum, for example 120 and 500 give "120/500".
            builderGetAnnouncementLabel.text = guildMember.contribution + "/" + guildMember.maxContribution;
        }
        //战斗力
        UILabel builderDevelopmentPlanLabel = item.mScripts[6] as UILabel;
        if (builderDevelopmentPlanLabel != null)
        {
            builderDevelopmentPlanLabel.text = guildMember.fight + "";
        }
        //在线
        UILabel buildertActivityPointLabel = item.mScripts[7] as UILabel;
        if (buildertActivityPointLabel != null)
        {
            // Only online == 1 counts as online. Any other value falls through to the offline-time
            // text.
            if (guildMember.online == 1)
            {
                buildertActivityPointLabel.text = LabelTool.BlueString(TextManager.GetUIString("UI20355"));
            }
            else
            {
                // Integer division by 24. With offlinehours 50, iHour is 2, which is more than 1,
                // so the label shows a blue 2 followed by the UI20356 text. With 30, iHour is 1,
                // so the next branch shows 30 with UI20357. With 0, the UI20358 text is shown.
                int iHour = guildMember.offlinehours / 24;
                if (iHour > 1)
                {
                    buildertActivityPointLabel.text = LabelTool.BlueString(iHour.ToString()) + TextManager.GetUIString("UI20356");
                }
                else if (guildMember.offlinehours < 1)
                {
                    buildertActivityPointLabel.text = TextManager.GetUIString("UI20358");
                }
                else
                {
                    buildertActivityPointLabel.text = LabelTool.BlueString(guildMember.offlinehours.ToString()) + TextManager.GetUIString("UI20357");
                }
                
            }
        }
    }
    #endregion

    #region 点击
    /// <summary>
    /// INNER方法,点击时点的对象
    /// </summary>
    /// <param name="iSelect">选择的数据的索引</param>
    /// <param name="active">是否激活</param>
    /// <param name="select">是否选中 </param>
    void OnClickItem(int iSelect, bool active, bool select)
    {
    }

    /// <summary>
    /// Runs once SystemBtnList exists. It reads the button list from args[0] and the target info
    /// from args[1], in the order OnClickSubItem passes them.
    /// </summary>
    void CallOnClickSubItem(IView view, params object[] args)
    {
        if (args != null)
        {
            List<SystemBtnItem> lstBtnItems = args[0] as List<SystemBtnItem>;
            Information info = args[1] as Information;

            SystemBtnList systemBtnList = view as SystemBtnList;
            if (systemBtnList != null)
            {
                systemBtnList.SetButtonList(lstBtnItems);
                systemBtnList.ShowInfo(info);
            }
        }
    }


    /// <summary>
    /// INNER方法,类内使用
    /// </summary>
    void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
    {
        // Sub-item tap handler from BindGrid. It builds the action buttons for the tapped member,
        // then the Information shown beside them.
        if (oItem == null || OSubItem == null)
        {
            return;
        }
        GuildData.GuildMemberUnit guildMember = oItem.oData as GuildData.GuildMemberUnit;
        #region 列表按钮逻辑
        List<SystemBtnItem> lstSystemBtnItem = new List<SystemBtnItem>();
		// The own row offers only leave-guild and the gift panel. Every other row gets the social
		// buttons and, depending on the viewer's position, the management buttons.
		if (playerName == guildMember.name)
		{
			SystemBtnItem openItem = new SystemBtnItem(TextManager.GetUIString("UI20359"), OnButtonClick2LeaveGuild, oItem.oData);
			lstSystemBtnItem.Add(openItem);
            SystemBtnItem openItem2 = new SystemBtnItem(TextManager.GetUIString("UI460016"), OnButtonClickShowGiftPanel, oItem.oData);
            lstSystemBtnItem.Add(openItem2);
        }
        else
        {
            SystemBtnItem openItem0 = new SystemBtnItem(TextManager.GetUIString("UI20345"), OnButtonClick2Look, oItem.oData);
            lstSystemBtnItem.Add(openItem0);

            SystemBtnItem openItem1 = new SystemBtnItem(TextManager.GetUIString("UI20346"), OnButtonClick2Chat, oItem.oData);
            lstSystemBtnItem.Add(openItem1);

            SystemBtnItem openItem_Copy = new SystemBtnItem(TextManager.GetUIString("UI330001"), OnButtonClickCopyName, oItem.oData);
            lstSystemBtnItem.Add(openItem_Copy);

            SystemBtnItem openItem8 = new SystemBtnItem(TextManager.GetUIString("UI10050"), OnButtonClickAddFriend, oItem.oData);
            lstSystemBtnItem.Add(openItem8);

            // Flowers are offered in every other case, but when IS_Voerseas is set they are
            // offered only if Config.functionBtn_SendFlower is also set.
            if (Language.IS_Voerseas)
            {
                if (Config.functionBtn_SendFlower)
                {
                    SystemBtnItem btnSendFlower = new SystemBtnItem(TextManager.GetUIString("give_flower"), OnClickSendFlower, oItem.oData);
                    lstSystemBtnItem.Add(btnSendFlower);
                }
            }
            else
            {
                SystemBtnItem btnSendFlower = new SystemBtnItem(TextManager.GetUIString("give_flower"), OnClickSendFlower, oItem.oData);
                lstSystemBtnItem.Add(btnSendFlower);
            }


            // The viewer's position decides the management buttons. Position 0 gets appoint for
            // targets above 1, demote for targets below 4, plus hand-over and kick for anyone.
            // Position 1 gets buttons only for targets above 1: kick, appoint above 2, demote at 2
            // or 3. For example, a position-1 viewer tapping position 3 gets kick, appoint and
            // demote; tapping 4 gets kick and appoint; tapping 2 gets kick and demote.
            if (ObjectManager.mRole.miGuildPosition == 0)
            {
                //会长
                if (guildMember.guildPosition > 1)
                {//任命
                    SystemBtnItem openItem2 = new SystemBtnItem(TextManager.GetUIString("UI20347"), OnButtonClick2UpJob, oItem.oData);
                    lstSystemBtnItem.Add(openItem2);
                }
                if (guildMember.guildPosition < 4)
                {//卸职
                    SystemBtnItem openItem3 = new SystemBtnItem(TextManager.GetUIString("UI20348"), OnButtonClick2DownJob, oItem.oData);
                    lstSystemBtnItem.Add(openItem3);
                }
                SystemBtnItem openItem4 = new SystemBtnItem(TextManager.GetUIString("UI20349"), OnButtonClick2Handover, oItem.oData);
                lstSystemBtnItem.Add(openItem4);
                SystemBtnItem openItem5 = new SystemBtnItem(TextManager.GetUIString("UI20350"), OnButtonClick2KickedOut, oItem.oData);
                lstSystemBtnItem.Add(openItem5);
            }
            else if (ObjectManager.mRole.miGuildPosition == 1)
            {
                if (guildMember.guildPosition > ObjectManager.mRole.miGuildPosition)
                {
                    //长老
                    SystemBtnItem openItem5 = new SystemBtnItem(TextManager.GetUIString("UI20350"), OnButtonClick2KickedOut, oItem.oData);
                    lstSystemBtnItem.Add(openItem5);
                    if (guildMember.guildPosition > 2)
                    {//任命
                        SystemBtnItem openItem2 = new SystemBtnItem(TextManager.GetUIString("UI20347"), OnButtonClick2UpJob, oItem.oData);
                        lstSystemBtnItem.Add(openItem2);
                    }
                    if (guildMember.guildPosition < 4 && guildMember.guildPosition > 1)
                    {//卸职
                        SystemBtnItem openItem3 = new SystemBtnItem(TextManager.GetUIString("UI20348"), OnButtonClick2DownJob, oItem.oData);
                        lstSystemBtnItem.Add(openItem3);
                    }
                }
            }
        }
        #endregion
        Information roleInfo = null;
        string errorInfo = string.Empty;
        string guildName = string.Empty;
        // When IsJionGuild returns true, the string it wrote into errorInfo is used as the guild
        // name; otherwise the name stays empty.
        if (GuildDataManager.guildDate.IsJionGuild(ref errorInfo))
        {
            guildName = errorInfo;
        }
        if (ObjectManager.mRole != null)
        {
            // The nation passed is the viewing role's own Nation, not the member's, and it falls
            // back to 0 when there is no role.
            roleInfo = new Information(guildMember.name, ObjectManager.mRole.Nation, guildMember.level, guildName, guildMember.sex, guildMember.jobPosition, false);
        }
        else
        {
            roleInfo = new Information(guildMember.name, 0, guildMember.level, guildName, guildMember.sex, guildMember.jobPosition, false);
        }
        //展示按钮列表
        if (!GUIManager.HasView<SystemBtnList>())
        {
            GUIManager.ShowView<SystemBtnList>();
        }
        GUIManager.CallViewFunc<SystemBtnList>(CallOnClickSubItem, lstSystemBtnItem, roleInfo);
    }
    #endregion
    #region 数据绑定
    /// <summary>
    /// 绑定按钮
    /// </summary>
    void BindGrid()
    {
        if (memberGrid != null)
        {
            // Wires the row painter and both tap handlers before StartCustom, so the first rows
            // added are painted through OnUpdateDataRow.
            memberGrid.BindCustomCallBack(OnUpdateDataRow);
            memberGrid.SelectItem = OnClickItem;
            memberGrid.fnonClickSubItem = OnClickSubItem;
            memberGrid.StartCustom();
        }
    }
    #endregion

    #region 按钮响应逻辑
    /// <summary>
    /// 查看角色信息
    /// </summary>
    void OnButtonClick2Look(object data = null)
    {
        if (data == null)
        {
            return;
        }
        GuildData.GuildMemberUnit guildMember = data as GuildData.GuildMemberUnit;
        if (guildMember == null)
        {
            return;
        }
        ThirdRoleViewPanel.LookOthers(guildMember.name, guildMember.jobPosition);
    }

    void OnButtonClickAddFriend(object data = null)
    {
        if (data == null)
        {
            return;
        }
        GuildData.GuildMemberUnit guildMember = data as GuildData.GuildMemberUnit;
        if (guildMember == null)
        {
            return;
        }
        // Sends the friend custom message with the member's name converted to a wide string
        // between the fixed values 1 and 0.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, new object[] { 1, WideString.ToWideString(guildMember.name), 0 });
    }

	void OnClickSendFlower(object data = null)
	{
		// A null or non-member argument makes the as-cast yield null, and nothing is sent.
		GuildData.GuildMemberUnit guildMember = data as GuildData.GuildMemberUnit;
		if (guildMember != null)
		{
			UrlData urlData = new UrlData(UrlData.UrlType.Name, guildMember.name, guildMember.jobPosition, guildMember.sex);
			if (urlData != null)
			{
				// The target and m_flowerUse are stored before the request goes out, because
				// OnWeekFlowerData reads both when callback 618 fires.
				flowerInfo.ClearData();
				flowerInfo.item = urlData;
				m_flowerUse = guildMember.name;
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SEND_FLOWER, new object[] { 3 });
			}
		}
	}

	void RegisterFlower()
	{
		// Keyed by the same method as UnRegisterFlower, so the pair adds and removes the same
		// handler.
		CustomSystem.RegistCustomCallback(618, OnWeekFlowerData);
	}

	void UnRegisterFlower()
	{
		CustomSystem.UnRegistCustomCallback(618, OnWeekFlowerData);
	}

	void OnWeekFlowerData(SysUtils.VarList varlist)
	{
		if (varlist == null)
		{
			return;
		}
		if (varlist.GetCount() < 2)
		{
			return;
		}
		// The result code is read from index 2. Code 1 carries a count at index 3 and opens
		// FlowerSendPanel. Code 3 carries a type at index 3: 0 sends the follow-up flower request
		// for m_flowerUse, 1 shows the UI_flower_level text, and any other type does nothing.
		int iResult = varlist.GetInt (2); // 操作结果
		if(iResult == 1)
		{			
			int weekNum = varlist.GetInt(3);
			// A count of -1 opens nothing. The count is stored in flowerInfo only when the panel
			// is not already shown, and it is then passed to the new panel.
			if (-1 != weekNum)
			{
				if (!GUIManager.HasView<FlowerSendPanel>())
				{
					flowerInfo.flowerNums = weekNum;
					GUIManager.ShowView<FlowerSendPanel>(flowerInfo);
				}
			}
		}
		else if(iResult == 3)
		{
			int iResultType = varlist.GetInt(3);
			if (iResultType == 0)
			{
				// Sends the request with fixed values 2 and 1 and the name saved by the last
				// OnClickSendFlower. If no send was started since the container was created, the
				// name is the empty initial value.
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SEND_FLOWER, new object[] { 2, 1, WideString.ToWideString(m_flowerUse) });
			}
			else if (iResultType == 1)
			{
				SystemText.ShowNoneSystemText(TextManager.GetUIString("UI_flower_level"));
			}
		}
	}

    /// <summary>
    /// 复制角色姓名
    /// </summary>
    void OnButtonClickCopyName(object data = null)
    {
        if (data == null)
        {
            return;
        }
        GuildData.GuildMemberUnit guildMember = data as GuildData.GuildMemberUnit;
        if (guildMember == null)
        {
            return;
        }
        SnailPluginsUtils.getInstance.U3DSetCopy(guildMember.name);
    }

    /// <summary>
    /// Fills the whisper target once ChatPanel exists; args[0] is the member passed by
    /// OnButtonClick2Chat.
    /// </summary>
    void CallOnButtonClick2Chat(IView view, params object[] args)
    {
        if (args != null)
        {
            GuildData.GuildMemberUnit guildMember = args[0] as GuildData.GuildMemberUnit;
            ChatPanel chatPanel = view as ChatPanel;
            if (chatPanel != null)
            {
                chatPanel.SetWhisperName(guildMember.name);
            }
        }
    }
    /// <summary>
    /// 密聊
    /// </summary>
    void OnButtonClick2Chat(object data = null)
    {
        if (data == null)
        {
            return;
        }
        GuildData.GuildMemberUnit guildMember = data as GuildData.GuildMemberUnit;
        if (guildMember == null)
        {
            return;
        }
        // Whisper is opened only for members with online == 1. Otherwise a SystemText line with
        // UI20360 is shown through OnCallSystemText instead.
        if (guildMember.online == 1)
        {
            if (!GUIManager.HasView<ChatPanel>())
            {
                // The Whisper tab is selected only when the chat panel is newly opened. An open
                // panel just gets the new whisper name.
                GUIManager.ShowView<ChatPanel>(ChatPanel.TabType.Whisper);
            }
            GUIManager.CallViewFunc<ChatPanel>(CallOnButtonClick2Chat, guildMember);
        }
        else
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
        }
    }
    void OnCallSystemText(IView view, params object[] args)
    {
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            // The prompt object is taken from the shared pool, and each field used is set before
            // handing it to AddText.
            PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.content = TextManager.GetUIString("UI20360");
            pt.style = PromptType.Style.NONE;
            systemText.AddText(pt);
        }
    }

    void OnCallSystemText1(IView view, params object[] args)
    {
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.content = TextManager.GetUIString("Guild005");
            pt.style = PromptType.Style.NONE;
            systemText.AddText(pt);
        }
    }

    /// <summary>
    /// Builds a cancelable confirmation for the member in args[0]. The confirm lambda captures that
    /// member, so confirming appoints exactly the row that was tapped.
    /// </summary>
    void CallOnButtonClick2UpJob(IView view, params object[] args)
    {
        if (args != null)
        {
            GuildData.GuildMemberUnit guildMember = args[0] as GuildData.GuildMemberUnit;
            SystemPrompt systemPrompt = view as SystemPrompt;
            if (systemPrompt != null)
            {
                PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                pt.layer = 3;
                pt.title = TextManager.GetString("UI00031");
                pt.content = TextManager.GetString("ui_guild_013", guildMember.name);
                pt.style = PromptType.Style.CANCEL;

                // Nothing is sent on cancel. Only confirming converts the name to a wide string
                // and calls UpJobGuildMember.
                pt.callback_ok = (PromptType prompt) => 
                {
                    //任命
                    WideString wideName = WideString.ToWideString(guildMember.name);
                    GuildDataManager.UpJobGuildMember(wideName);
                };

                systemPrompt.UpdateContent(pt);
            }
        }
    }

    /// <summary>
    /// 任命
    /// </summary>
    void OnButtonClick2UpJob(object data = null)
    {
        if (data == null)
        {
            return;
        }
        GuildData.GuildMemberUnit guildMember = data as GuildData.GuildMemberUnit;
        if (guildMember == null)
        {
            return;
        }
        // Positions 0 and 1 cannot be appointed further. Tapping appoint for them shows the
        // Guild005 text instead of the confirmation.
        if (guildMember.guildPosition <= 1)
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
        }
        else
        {
            if (!GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.ShowView<SystemPrompt>();
            }
            GUIManager.CallViewFunc<SystemPrompt>(CallOnButtonClick2UpJob, guildMember);
        }
      
    }

    void OnCallSystemText2(IView view, params object[] args)
    {
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.content = TextManager.GetUIString("Guild006");
            pt.style = PromptType.Style.NONE;
            systemText.AddText(pt);
        }
    }

    /// <summary>
    /// Same prompt flow as appointing, with the ui_guild_014 text and DownJobGuildMember on
    /// confirm.
    /// </summary>
    void CallOnButtonClick2DownJob(IView view, params object[] args)
    {
        if (args != null)
        {
            GuildData.GuildMemberUnit guildMember = args[0] as GuildData.GuildMemberUnit;
            SystemPrompt systemPrompt = view as SystemPrompt;
            if (systemPrompt != null)
            {
                PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                pt.layer = 3;
                pt.title = TextManager.GetString("UI00031");
                pt.content = TextManager.GetString("ui_guild_014", guildMember.name);
                pt.style = PromptType.Style.CANCEL;

                pt.callback_ok = (PromptType prompt) =>
                {
                    //卸职
                    WideString wideName = WideString.ToWideString(guildMember.name);
                    GuildDataManager.DownJobGuildMember(wideName);
                };
                systemPrompt.UpdateContent(pt);
            }
        }
    }

    /// <summary>
    /// 卸职
    /// </summary>
    void OnButtonClick2DownJob(object data = null)
    {
        if (data == null)
        {
            return;
        }
        GuildData.GuildMemberUnit guildMember = data as GuildData.GuildMemberUnit;
        if (guildMember == null)
        {
            return;
        }
        // Position 4 or higher is refused with the Guild006 text, which matches the below-4 rule
        // used when the button list is built.
        if (guildMember.guildPosition >= 4)
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText2);
        }
        else
        {
            if (!GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.ShowView<SystemPrompt>();
            }
            GUIManager.CallViewFunc<SystemPrompt>(CallOnButtonClick2DownJob, guildMember);
        }
    }

    /// <summary>
    /// Confirmation for handing over. Only the confirm lambda calls HandOverLeader with the
    /// captured member's name.
    /// </summary>
    void CallOnButtonClick2Handover(IView view, params object[] args)
    {
        if (args != null)
        {
            GuildData.GuildMemberUnit guildMember = args[0] as GuildData.GuildMemberUnit;
            SystemPrompt systemPrompt = view as SystemPrompt;
            if (systemPrompt != null)
            {
                PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                pt.layer = 3;
                pt.title = TextManager.GetString("UI00031");
                pt.content = TextManager.GetString("ui_guild_016", guildMember.name);

                pt.style = PromptType.Style.CANCEL;
                pt.callback_ok = (PromptType prompt) =>
                {
                    //让位
                    WideString wideName = WideString.ToWideString(guildMember.name);
                    GuildDataManager.HandOverLeader(wideName);
                };
                systemPrompt.UpdateContent(pt);
            }
        }
    }
    /// <summary>
    /// 让位
    /// </summary>
    void OnButtonClick2Handover(object data = null)
    {
        if (data == null)
        {
            return;
        }
        GuildData.GuildMemberUnit guildMember = data as GuildData.GuildMemberUnit;
        if (guildMember == null)
        {
            return;
        }
        // No position check here; the button appears only for a viewer at position 0 (see
        // OnClickSubItem).
        if (!GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.ShowView<SystemPrompt>();
        }
        GUIManager.CallViewFunc<SystemPrompt>(CallOnButtonClick2Handover, guildMember);
    }

    /// <summary>
    /// Kick confirmation. It sets top to false rather than layer 3 as the appoint, demote and
    /// hand-over prompts do, and only confirming calls KickedOutGuildMember.
    /// </summary>
    void CallOnButtonClick2KickedOut(IView view, params object[] args)
    {
        if (args != null)
        {
            GuildData.GuildMemberUnit guildMember = args[0] as GuildData.GuildMemberUnit;
            SystemPrompt systemPrompt = view as SystemPrompt;
            if (systemPrompt != null)
            {
                PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                pt.top = false;
                pt.title = TextManager.GetString("UI00031");
                pt.content = TextManager.GetString("ui_guild_015", guildMember.name);
                pt.style = PromptType.Style.CANCEL;

                pt.callback_ok = (PromptType prompt) =>
                {
                    //踢出
                    WideString wideName = WideString.ToWideString(guildMember.name);
                    GuildDataManager.KickedOutGuildMember(wideName);
                };

                systemPrompt.UpdateContent(pt);
            }
        }
    }

    /// <summary>
    /// 踢出
    /// </summary>
    void OnButtonClick2KickedOut(object data = null)
    {
        if (data == null)
        {
            return;
        }
        GuildData.GuildMemberUnit guildMember = data as GuildData.GuildMemberUnit;
        if (guildMember == null)
        {
            return;
        }
        // No position check here; the list builder offers kick only to positions 0 and 1, and
        // position 1 only for lower-ranked targets.
        if (!GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.ShowView<SystemPrompt>();
        }
        GUIManager.CallViewFunc<SystemPrompt>(CallOnButtonClick2KickedOut, guildMember);
    }

    /// <summary>
    /// Leave confirmation with no member argument. Confirming calls LeaveGuild for the player.
    /// </summary>
    void OnCallSystemPrompt(IView view, params object[] args)
    {
        SystemPrompt systemPrompt = view as SystemPrompt;
        if (systemPrompt != null)
        {
            PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.title = TextManager.GetString("UI00031");
            pt.content = TextManager.GetString("ui_guild_012");
            pt.style = PromptType.Style.CANCEL;

            pt.callback_ok = (PromptType prompt) =>
            {
                GuildDataManager.LeaveGuild();
            };

            systemPrompt.UpdateContent(pt);
        }
    }

    /// <summary>
    /// 离开帮派
    /// </summary>
    void OnButtonClick2LeaveGuild(object data = null)
    {
        // Offered only on the player's own row. The data argument is ignored because leaving needs
        // no target.
        if (!GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.ShowView<SystemPrompt>();
        }
        GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt);
    }

    /// <summary>
    /// 显示赠礼界面
    /// </summary>
    /// <param name="data"></param>
    void OnButtonClickShowGiftPanel(object data = null)
    {
        // Opens the gift panel with argument 0 only when it is not already shown. The row data is
        // not used.
        if (!GUIManager.HasView<GiftPanel>())
        {
            GUIManager.ShowView<GiftPanel> (0);
        }
    }
    #endregion
}
