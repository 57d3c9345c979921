/*
 * Drives a nation information panel. It builds up to five official slots from child objects, and
 * it sets role-based controls for king grants, nation transport and the two notices. It also shows
 * one side's strength share for changing camp. OnStart looks up the widgets once; OnShow registers
 * NationInfoManager handlers and a custom server callback, then sends queries whose replies arrive
 * in those handlers. The replies refresh the slots, the notice texts and the button states, while
 * two named TimerManager countdowns restore the grant and transport buttons when they reach zero.
 * OnHide destroys those timers and removes every handler OnShow added.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SysUtils;

/// <summary>
/// Each official slot receives this panel in OnShowOfficialObject, and OpenInputView is the public
/// entry that opens the shared name input for one slot's data.
/// </summary>
public class NationInfoInformation : NationInfoSubUI
{
    /// <summary>
    /// 国家标志
    /// </summary>
    public enum Nation
    {
        /// <summary>
        /// These values match the nation property compared in ShowChangeCampData, where 1 selects
        /// the qi widgets and 2 the chu widgets.
        /// </summary>
        Qi = 1,
        Chu = 2,
    }

    private UITexture back = null;
    private UIInput kingNotice = null;       //国王公告
    private UIButton kingNoticeSend = null;
    private UIInput officialNotice = null;   //官员公告
    private UIButton officialNoticeSend = null;
    private UIButton CarBtn = null;
    private UIButton grantBtn = null;        //国王赏赐
    private UILabel grantTime = null;
    private UIButton transportBtn = null;    // 国家运输
    private UILabel transportTime = null;
    private UISprite countryName = null;
    private GameObject inputViewObject = null;  // 输入框
    private UIInput nameInput = null;
    private UIButton sureBtn = null;
    private UIButton cancelBtn = null;
    private UIButton helpBtn = null;
    /// <summary>
    /// Slot data stored by OpenInputView. The sure button reads its officail value as the post to
    /// appoint. OnShow resets it to null, so a slot chosen before the panel was hidden is not
    /// reused after reopening.
    /// </summary>
    private NationOfficialObject.OfficialData data = null;

    /// <summary>
    /// Official slots keyed 1 to 4 for the levels and 5 for the king. mList holds the keys, and
    /// each loop here resolves a slot by indexing with them.
    /// </summary>
    private DictionaryEx<int, NationOfficialObject> officialList = new DictionaryEx<int, NationOfficialObject>();

    // 转魏变楚相关
    public NationInfoInformation(GameObject go) : base(go) { }
	UIButton changeCampBtn;
	UISlider chuProgress;
	UILabel chuMyLbl;
	UILabel chuOtherLbl;
	UISlider qiProgress;
	UILabel qiMyLbl;
	UILabel qiOtherLbl;
	/// <summary>
	/// Change-camp values from the last server condition message. They stay at -1 (itemID stays
	/// empty) until a message arrives, and they are passed to ChangeCampPanel as one array in the
	/// order they are read.
	/// </summary>
	int militaryPowerSelf = -1;
	int strengthDifferentValue = -1;
	int curPlayerNum = -1;
	int playerSum = -1;
	long countDownTime = -1;
	int kingCandidate = -1;
	string itemID = string.Empty;

	public override void OnStart()
    {
		// Both progress bars are looked up, but ShowChangeCampData shows only the one for the
		// player's nation.
		changeCampBtn = GetChild<UIButton>("ChangeCamp/ManorBtn");
		chuProgress = GetChild<UISlider>("ChangeCamp/chu");
		chuMyLbl = GetChild<UILabel>("ChangeCamp/chu/myLbl");
		chuOtherLbl = GetChild<UILabel>("ChangeCamp/chu/otherLbl");
		qiProgress = GetChild<UISlider>("ChangeCamp/qi");
		qiMyLbl = GetChild<UILabel>("ChangeCamp/qi/myLbl");
		qiOtherLbl = GetChild<UILabel>("ChangeCamp/qi/otherLbl");

        kingNotice = GetChild<UIInput>("KingNotice");
        if (kingNotice != null) 
        {
	        kingNotice.mEncoding = true;
        }


        kingNoticeSend = GetChild<UIButton>("KingBtn");
        officialNotice = GetChild<UIInput>("OfficialNotice");

	    if (officialNotice != null) 
        {
		    officialNotice.mEncoding = true;
	    }
        officialNoticeSend = GetChild<UIButton>("OfficialBtn");

        CarBtn = GetChild<UIButton>("CartBtn");
		grantBtn = GetChild<UIButton>("GrantBtn");
		grantTime = GetChild<UILabel>("GrantTime");
		transportBtn = GetChild<UIButton>("TransportBtn");
		transportTime = GetChild<UILabel>("TransportTime");
		helpBtn = GetChild<UIButton>("help");
		countryName = GetChild<UISprite>("nation");
		inputViewObject = GetChild("NameInputView");
		nameInput = GetChild<UIInput>("NameInputView/Input");
		sureBtn = GetChild<UIButton>("NameInputView/sure");
		cancelBtn = GetChild<UIButton>("NameInputView/cancel");
		back = GetChild<UITexture>("backMap");
        if (back != null)
        {
            // The background map texture is loaded once here; clicks on it later hide the notice
            // send buttons.
            UtilTools.SetMainTexture(back, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/guojiaditu"));
        }
		// 自己的官位
		bool managerPermission = false;
		// Only a king gets manager permission, and all slots share it. Without a role, every slot
		// is built without permission and the nation sprite keeps its scene name.
		if (ObjectManager.mRole != null)
        {
			managerPermission = ObjectManager.mRole.mOfficial == NationData.ENationOfficialType.NATION_OFFICIAL_king;

            if (countryName != null)
            {
                // The sprite name is built from the role's nation value.
                countryName.spriteName = UtilTools.StringBuilder("nation", ObjectManager.mRole.Nation);
            }
        }

        // A slot is created only when its child exists, so officialList may hold fewer than five
        // entries. The fixed keys are what RefOfficialDisPlay matches against each record's
        // officail value.
        GameObject level1 = GetChild("Level1");
		if (level1 != null) 
        { 
			officialList[1] = new NationOfficialObject(level1, 1, managerPermission, false);
		}
        GameObject level2 = GetChild("Level2");
		if (level2 != null)
        { 
			officialList[2] = new NationOfficialObject(level2, 2, managerPermission, false);
		}
        GameObject level3 = GetChild("Level3");
		if (level3 != null) 
        { 
			officialList[3] = new NationOfficialObject(level3, 3, managerPermission, false);
		}
        GameObject level4 = GetChild("Level4");
		if (level4 != null)
        { 
			officialList[4] = new NationOfficialObject(level4, 4, managerPermission, false);
		}
        GameObject king = GetChild("king");
		if (king != null) 
        { 
			// Only the king slot passes true as the last argument.
			officialList[5] = new NationOfficialObject(king, 5, managerPermission, true);
		}
		
	}

    public override void OnDestroy()
    {
        base.OnDestroy();
        
		CarBtn = null;
        transportBtn = null;
        grantBtn = null;
		countryName = null;
		inputViewObject = null;
		nameInput = null;
		sureBtn = null;
		cancelBtn = null;
		helpBtn = null;
        back = null;
        // Each slot gets its own OnDestroy before the dictionary is cleared and released.
        if (officialList != null)
        {
            int count = officialList.Count;
            for (int i = 0; i < count; ++i)
            {
                officialList[officialList.mList[i]].OnDestroy();
            }

            officialList.Clear();
            officialList = null;
        }

        if (kingNotice != null)
        {
            kingNotice = null;
        }

        if (officialNotice != null)
        {
            officialNotice = null;
        }
        officialNotice = null;

        officialNoticeSend = null;

		changeCampBtn = null;
		chuMyLbl = null;
		chuOtherLbl = null;
		chuProgress = null;
		qiMyLbl  = null;
		qiOtherLbl = null;
		qiProgress = null;

    }

    public override void OnShow(params object[] args)
    {
        base.OnShow(args);

		// The custom callback is registered before the request is sent, so the change-camp reply
		// reaches OnRegistCallBack. OnHide unregisters the same id.
		CustomSystem.RegistCustomCallback(1107, OnRegistCallBack);
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_CHANGE_NATION, new object[]{0} );

        // The appoint input starts closed, and any slot data chosen earlier is discarded.
        if (inputViewObject != null)
        {
            inputViewObject.SetActive(false);
        }
        data = null;

        // 对官员信息回调
        NationInfoManager.NationOfficialInfoCallBack.AppendCalls(OnNationOfficialInfoCallBack);
        NationInfoManager.NationGrantStateCallback.AppendCalls(OnKingGrantStateCallBack);
        NationInfoManager.NationTransportStateCallback.AppendCalls(OnNationTransportStateCallBack);
        // 关于王公告
        NationInfoManager.NationOfficailNoticeInfoCallBack.AppendCalls(OnNationOfficialNoticeCallBack);

        NationInfoManager.QueryNationOfficialInfo();
        NationInfoManager.QueryNationGrantStata();
        NationInfoManager.QueryNatioTransportStata();
        NationInfoManager.QueryOfficialNotice();

        // Slots are shown with this panel as owner before the query replies refresh their
        // contents.
        OnShowOfficialObject();
        
        // The grant countdown label and both notice send buttons start hidden. The grant reply
        // shows the label while a cooldown remains, and selecting a notice input shows its send
        // button.
        if(grantTime != null)
        {
            grantTime.gameObject.SetActive(false);
        }

        if (officialNoticeSend != null)
        {
            officialNoticeSend.gameObject.SetActive(false);
        }

        if (kingNoticeSend != null)
        {
            kingNoticeSend.gameObject.SetActive(false);
        }

        // Controls depend on rank. A king gets the grant button and can edit only the king notice.
        // Any other official has no grant button and can edit only the official notice. Every
        // official sees transport. A player with no post gets neither button, and both notice
        // inputs lose their colliders so they take no clicks. Without a role nothing here changes.
        if (ObjectManager.mRole != null)
        {
            if ((int)ObjectManager.mRole.mOfficial > 0)
            {
                if (ObjectManager.mRole.mOfficial == NationData.ENationOfficialType.NATION_OFFICIAL_king)
                {
                    if (grantBtn != null)
                    {
                        grantBtn.gameObject.SetActive(true);
                    }

                    if (kingNotice != null)
                    {
                        kingNotice.GetComponent<UnityEngine.Collider>().enabled = true;
                    }

                    if (officialNotice != null)
                    {
                        officialNotice.GetComponent<UnityEngine.Collider>().enabled = false;
                    }
                }
                else
                {
                    if (grantBtn != null)
                    {
                        grantBtn.gameObject.SetActive(false);
                    }

                    if (kingNotice != null)
                    {
                        kingNotice.GetComponent<UnityEngine.Collider>().enabled = false;
                    }

                    if (officialNotice != null)
                    {
                        officialNotice.GetComponent<UnityEngine.Collider>().enabled = true;
                    }
                }
                if (transportBtn != null)
                {
                    transportBtn.gameObject.SetActive(true);
                }
            }
            else
            {
                if (grantBtn != null)
                {
                    grantBtn.gameObject.SetActive(false);
                }
                if (transportBtn != null)
                {
                    transportBtn.gameObject.SetActive(false);
                }

                if (kingNotice != null)
                {
                    kingNotice.GetComponent<UnityEngine.Collider>().enabled = false;
                }

                if (officialNotice != null)
                {
                    officialNotice.GetComponent<UnityEngine.Collider>().enabled = false;
                }
            }
        }

        if (kingNotice != null)
        {
            // Selecting a notice input calls back to show its send button; OnHide clears these
            // hooks.
            kingNotice.CustomOnSelectEvent = OnClickKingNotice;
        }

        if (officialNotice != null)
        {
            officialNotice.CustomOnSelectEvent = OnClickOfficialNotice;
        }

        //注册分发马车的按钮
        RegisterDistributeCar();
    }

    public override void OnHide()
    {
        // Slots are hidden first. Both countdown timers are then destroyed by name so their ticks
        // stop touching this panel's labels, and finally every handler added in OnShow is removed.
        CloesdAllOfficialObject();

        //销毁计时
        if (TimerManager.IsHaveTimer("NationInfoInformation_OnGrantTimeCutCount"))
        {
            TimerManager.DestroyTimer("NationInfoInformation_OnGrantTimeCutCount");
        }

        //销毁计时
        if (TimerManager.IsHaveTimer("NationInfoInformation_OnTransportTimeCutCount"))
        {
            TimerManager.DestroyTimer("NationInfoInformation_OnTransportTimeCutCount");
        }

        NationInfoManager.NationOfficialInfoCallBack.RemoveCalls(OnNationOfficialInfoCallBack);
        NationInfoManager.NationGrantStateCallback.RemoveCalls(OnKingGrantStateCallBack);
        NationInfoManager.NationTransportStateCallback.RemoveCalls(OnNationTransportStateCallBack);
        NationInfoManager.NationOfficailNoticeInfoCallBack.RemoveCalls(OnNationOfficialNoticeCallBack);
		CustomSystem.UnRegistCustomCallback(1107, OnRegistCallBack);//魏楚争霸的服务器通知

        if(kingNotice != null)
        {
            kingNotice.CustomOnSelectEvent = null;
        }
            
        if(officialNotice != null )
        {
            officialNotice.CustomOnSelectEvent = null;
        }
        base.OnHide();
    }

    /// <summary>
    /// Branches are tried in order and the first match handles the click. Official slots are asked
    /// last, so they only see clicks no panel button matched. Most handled branches return true,
    /// and several hide the notice send buttons because the click landed away from the notice
    /// inputs.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        if (go == null)
        {
            return false;
        }

        if (go == grantBtn.gameObject)
        {
            // The grant itself is requested only from the confirmation box callback,
            // OpenKingGrant.
            SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("ui_form_nation_official_module_20"), PromptType.Style.CANCEL, OpenKingGrant);
            HideInputSendButton();
            return true;
        }
        else if (go == CarBtn.gameObject)
        {
            if (!GUIManager.HasView<DistributeCarPanel>())
                GUIManager.ShowView<DistributeCarPanel>();
            return true;
        }
        else if (go == transportBtn.gameObject)
        {
            // Transport likewise goes through a confirmation box whose callback is
            // OpenNationTransport.
            SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetUIString("UI70025"), PromptType.Style.CANCEL, OpenNationTransport);
            HideInputSendButton();
            return true;
        }
        else if (go == sureBtn.gameObject)
        {
            // An appointment needs both a non-empty name and slot data from OpenInputView. The
            // post sent is that data's officail value cast to the official type. The input closes
            // whether or not a request was sent.
            if (nameInput != null)
            {
                if (!string.IsNullOrEmpty(nameInput.value) && data != null)
                {
                    NationInfoManager.AppointNationOfficialByName(nameInput.value, (NationData.ENationOfficialType)data.officail);
                }
            }
            if (inputViewObject != null)
            {
                inputViewObject.SetActive(false);
            }
            
            return true;

        }
        else if (go == cancelBtn.gameObject)
        {
            if (inputViewObject != null)
            {
                inputViewObject.SetActive(false);
            }
            return true;
        }
		else if(go.Equals(changeCampBtn.gameObject))
		{
			// Array order matches the order GetChangeCampData reads the server values. Before any
			// message arrives, it carries the -1 and empty defaults. The panel opens only if it is
			// not already shown.
			object[] refData = new object[]{ militaryPowerSelf,strengthDifferentValue,curPlayerNum,playerSum,countDownTime,kingCandidate,itemID};
			if(!GUIManager.HasView<ChangeCampPanel>())
			{
				GUIManager.ShowView<ChangeCampPanel>(refData);
			}
		}
		else if (go == helpBtn.gameObject)
        {
            GUIManager.ShowView<HelpPanel>("NationHelpPanel");
            HideInputSendButton();
            return true;
        }
        else if (kingNoticeSend != null && go == kingNoticeSend.gameObject)
        {
            if (kingNotice != null)
            {
                // King and official notices use the same send call after word filtering. The send
                // button hides again after the click.
                string notice = kingNotice.value;
                notice = FilterManager.FilterWords(notice);
                NationInfoManager.SendOfficialNotice(notice);
            }
			kingNoticeSend.gameObject.SetActive(false);
            return true;
        }
        else if (officialNoticeSend != null && go == officialNoticeSend.gameObject)
        {
            if (officialNotice != null)
            {
                string notice = officialNotice.value;
                notice = FilterManager.FilterWords(notice);
                NationInfoManager.SendOfficialNotice(notice);
            }
			officialNoticeSend.gameObject.SetActive(false);
            return true;
        }
        else if (back != null && go == back.gameObject)
        {
            HideInputSendButton();
            return true;
        }
        else if (OnClickOfficialObject(go))
        {
            HideInputSendButton();
            return true;
        }
        return false;
    }

	#region 本地化转魏变楚相关
	void OnRegistCallBack(VarList args)
	{
		// Position 2 holds the operation code, so change-camp data starts at position 3. Other
		// operation codes are ignored.
		int index = 2;//操作码站2
		ChangeCampMsgDefine.ChangeCampServerMsgToClient operationCode = (ChangeCampMsgDefine.ChangeCampServerMsgToClient)args.GetInt(index++);
		switch(operationCode)
		{
			case ChangeCampMsgDefine.ChangeCampServerMsgToClient.SC_CHANGE_NATION_CONDITION_STATE:
			GetChangeCampData(args,index);
			break;
		}
	}

	void GetChangeCampData(VarList args,int index)
	{
		if(args == null)
			return;

		// Reads seven values in a fixed order: four ints, a 64-bit countdown, one more int, then a
		// string. Each read advances index by one.
		militaryPowerSelf = args.GetInt(index++);
		strengthDifferentValue = args.GetInt(index++);
		curPlayerNum = args.GetInt(index++);
		playerSum = args.GetInt(index++);
		countDownTime = args.GetInt64(index++);
		kingCandidate = args.GetInt(index++);
		itemID = args.GetString(index++);

		// Only the player's own strength share is displayed; the other values are kept for
		// ChangeCampPanel.
		ShowChangeCampData(militaryPowerSelf);
	}

	/// <summary>
	/// Shows one bar. myLbl gets the own share with a percent sign, otherLbl gets the rest of 100,
	/// and the slider is set to share / 100.
	/// </summary>
	void ShowChangeCampData(int _militaryPowerSelf)
	{
		if(ObjectManager.mRole != null)
		{
			if(ObjectManager.mRole.mDataObject != null)
			{
				int nation = 0;
				ObjectManager.mRole.mDataObject.QueryPropInt("Nation",ref nation);
				// A nation of 0 returns before the change-camp button is shown. A missing role or
				// data object skips the bars but still shows the button, and so does any nation
				// value other than 1 or 2.
				if(nation == 0)
					return;

				if(nation == 1)
				{
					if(qiProgress !=null && chuProgress!= null)
					{
						qiProgress.gameObject.SetActive(true);
						chuProgress.gameObject.SetActive(false);
						if(qiMyLbl != null && qiOtherLbl !=null)
						{
							// For example, a share of 65 gives 35 for the other side and a slider
							// value of 0.65.
							int other = 100 - _militaryPowerSelf;
							qiMyLbl.text = UtilTools.StringBuilder(_militaryPowerSelf,"%");
							qiOtherLbl.text = UtilTools.StringBuilder(other,"%");
							qiProgress.value = _militaryPowerSelf / 100.0f;
						}
					}
				}else if(nation == 2)
				{
					if(qiProgress !=null && chuProgress!= null)
					{
						qiProgress.gameObject.SetActive(false);
						chuProgress.gameObject.SetActive(true);
						if(chuMyLbl != null && chuOtherLbl !=null)
						{
							int other = 100 - _militaryPowerSelf;
							chuMyLbl.text = UtilTools.StringBuilder(_militaryPowerSelf,"%");
							chuOtherLbl.text = UtilTools.StringBuilder(other,"%");
							chuProgress.value = _militaryPowerSelf / 100.0f;
						}
					}
				}
			}
		}
		SetChangeCampState(true);
	}

	void SetChangeCampState(bool bShow)
	{
		if(changeCampBtn != null)
		{
			changeCampBtn.gameObject.SetActive(bShow);
		}
	}
	
	#endregion

	#region 官员相关
	/// <summary>
	/// 官员信息回调
	/// </summary>
	
    void OnNationOfficialInfoCallBack(params object[] args)
    {
        // args must be exactly a VarList and a start index. From that index, the list holds
        // records of four values (name, sex, job, officail) read until the end. Records are keyed
        // by officail, so a later record for the same post replaces an earlier one. For example,
        // start 2 with count 10 gives two records, at 2–5 and 6–9.
        if (args == null || args.Length != 2) 
        {
            return;
        }

        VarList varList = args[0] as VarList;
        if (varList == null) 
        {
            return;
        }
        int index = (int)args[1];
        int info_count = varList.GetCount();
        Dictionary<int, NationOfficialObject.OfficialData> tempDict = new Dictionary<int,NationOfficialObject.OfficialData>();
        while (index < info_count)
        {
            NationOfficialObject.OfficialData data = new NationOfficialObject.OfficialData();
            data.name = varList.GetWideStr(index++);
            data.sex = varList.GetInt(index++);
            data.job = varList.GetInt(index++);
            data.officail = varList.GetInt(index++);

			tempDict[data.officail] = data;
        }
		RefOfficialDisPlay(tempDict);
    }

	/// <summary>
	/// 刷新官员显示
	/// </summary>
	/// <param name="datas">Datas.</param>
	void RefOfficialDisPlay(Dictionary<int, NationOfficialObject.OfficialData> datas)
	{
		// An empty reply returns early and leaves every slot as it was. Otherwise, a slot with no
		// matching post is updated with null.
		if (datas == null || datas.Count <= 0) 
		{
			return;
		}
		
		int count = officialList.Count;
		for (int i = 0; i < count; ++i) 
		{
			if (datas.ContainsKey(officialList.mList[i])) 
			{
				officialList[officialList.mList[i]].OnUpdate(new object[] { datas[officialList.mList[i]] });
			}else 
			{
				officialList[officialList.mList[i]].OnUpdate(null);
			}
		}
	}

    /// <summary>
    /// 点击国王公告输入框
    /// </summary>
    void OnClickKingNotice()
    {
        if (kingNoticeSend != null)
        {
            kingNoticeSend.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 点击官员公告输入框
    /// </summary>
    void OnClickOfficialNotice()
    {
        if (officialNoticeSend != null)
        {
            officialNoticeSend.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 隐藏公告的发送按钮
    /// </summary>
    void HideInputSendButton()
    {
        if (kingNoticeSend != null)
        {
            kingNoticeSend.gameObject.SetActive(false);
        }
        if (officialNoticeSend != null)
        {
            officialNoticeSend.gameObject.SetActive(false);
        }
    }
	/// <summary>
    /// 显示所有官员面板
    /// </summary>
    void OnShowOfficialObject()
    {
        int count = officialList.Count;
        for (int i = 0; i < count; ++i)
        {
            officialList[officialList.mList[i]].OnShow(this);
        }
    }
    /// <summary>
    /// 点击到某个官员面板
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    bool OnClickOfficialObject(GameObject go)
    {
        int count = officialList.Count;
        for (int i = 0; i < count; ++i)
        {
            // Null slots are skipped, and the first slot that handles the click stops the loop.
            if (officialList[officialList.mList[i]] != null && officialList[officialList.mList[i]].OnClick(go))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 关闭所有官员面板
    /// </summary>
    void CloesdAllOfficialObject()
    {
        if (officialList != null)
        {
            int count = officialList.Count;
            for (int i = 0; i < count; ++i)
            {
                // officialList is null after OnDestroy, and the outer check keeps this loop from
                // running then.
                if (officialList[officialList.mList[i]] != null)
                {
                    officialList[officialList.mList[i]].OnHide();
                }
            }
        }
    }

    /// <summary>
    /// 打开输入框
    /// </summary>
    public void OpenInputView(NationOfficialObject.OfficialData data)
    {
        // The slot data is kept for the sure button. The name field is emptied and given hint
        // text, so a previous name is not resubmitted.
        this.data = data;
        if (inputViewObject != null)
        {
            inputViewObject.SetActive(true);
        }
        if (nameInput != null)
        {
            nameInput.value = string.Empty;
            nameInput.defaultText = TextManager.GetUIString("UI10173");
        }
    }
    #endregion

    /// <summary>
    /// 国王赏赐按钮弹框确认
    /// </summary>
    /// <param name="data"></param>
    void OpenKingGrant(PromptType data)
    {
        NationInfoManager.OpenKingGrant();
    }

    /// <summary>
    /// 打开国家运输按钮回调
    /// </summary>
    /// <param name="data"></param>
    void OpenNationTransport(PromptType data)
    {
        NationInfoManager.OpenNationTransport();
    }
    
    /// <summary>
    /// 国王赏赐按钮状态回调
    /// </summary>
    /// <param name="args"></param>
    void OnKingGrantStateCallBack(params object[] args)
    {
		// Expects a VarList and a start index. The two values after the start are skipped, then
		// the server's current time and the cooldown follow.
		if(args == null || args.Length != 2)
        {
           return;
        }
		VarList temp = args[0] as VarList;
        if(temp == null)
        {
            return;        
        }
        int index = (int)args[1];
            
		index ++;
		index ++;

        long serverCurrentTime = temp.GetInt64(index++);
        int coldTime = temp.GetInt(index++);

        long getTime =  GameDefine.GetUTCTime();

        // The remaining cooldown is the cooldown minus the time elapsed since the server stamp,
        // measured against GameDefine.GetUTCTime. For example, server time 1000, cooldown 300 and
        // local time 1100 give 300 - 100 = 200 left. A result of 0 or less means the grant is
        // ready.
        long timeDiff =  coldTime - (getTime - serverCurrentTime);

        if(timeDiff > 0)
        {
            if(grantTime!= null)
            {
                grantTime.gameObject.SetActive(true);
            }

            // Any running grant countdown is destroyed first, so only one timer with this name
            // counts.
            if(TimerManager.IsHaveTimer("NationInfoInformation_OnGrantTimeCutCount"))
            {
                TimerManager.DestroyTimer("NationInfoInformation_OnGrantTimeCutCount");
            }

            TimerManager.AddTimerCount("NationInfoInformation_OnGrantTimeCutCount",timeDiff,OnGrantTimeCutCount);
            // During cooldown the button stays visible but disabled, whatever the player's rank.
            if(grantBtn != null)
            {
                grantBtn.gameObject.SetActive(true);
                grantBtn.isEnabled = false;
            }
        }
        else
        {
            if(grantTime != null)
            {
                grantTime.gameObject.SetActive(false);

            }

            // In the ready state only a king gets an enabled grant button; other roles have it
            // hidden. Without a role it is left as it was.
            if (ObjectManager.mRole != null)
            {
                if (ObjectManager.mRole.mOfficial == NationData.ENationOfficialType.NATION_OFFICIAL_king)
                {
                    if (grantBtn != null)
                    {
                        grantBtn.gameObject.SetActive(true);
                        grantBtn.isEnabled = true;
                    }
                }
                else
                {
                    if (grantBtn != null)
                    {
                        grantBtn.gameObject.SetActive(false);
                    }

                }
            }
        }

    }

    /// <summary>
    /// Called by the countdown with the remaining count. Each tick writes the count as hours text,
    /// and at 0 or below it restores the same role-based grant state as the ready branch of
    /// OnKingGrantStateCallBack.
    /// </summary>
    void OnGrantTimeCutCount(int count, params object[] args)
    {
        if(grantTime != null)
        {
            grantTime.text = GameDefine.ConvertSecsToHours(count);
        }

        if(count <= 0)
        {
              if(grantTime != null)
              {
                grantTime.gameObject.SetActive(false);
              }

              if (ObjectManager.mRole != null)
              {
                if (ObjectManager.mRole.mOfficial == NationData.ENationOfficialType.NATION_OFFICIAL_king)
                {
                    if (grantBtn != null)
                    {
                        grantBtn.gameObject.SetActive(true);
                        grantBtn.isEnabled = true;
                    }
                }
                else
                {
                    if (grantBtn != null)
                    {
                        grantBtn.gameObject.SetActive(false);
                    }
                }
             }
        }
    }
    
    /// <summary>
    /// 国家运输按钮状态回调
    /// </summary>
    /// <param name="args"></param>
    void OnNationTransportStateCallBack(params object[] args)
    {
       // The callback's args are not read; the remaining time comes from NationData instead. Once
       // it is zero or less, any official rank above zero gets an enabled button.
       int timeDiff =  NationData.GetTransportRemainTime();
       if(timeDiff > 0)
       {
            if(transportTime!= null)
            {
                transportTime.gameObject.SetActive(true);
            }

            // The old transport timer is destroyed before a new one starts, so only one countdown
            // runs.
            if(TimerManager.IsHaveTimer("NationInfoInformation_OnTransportTimeCutCount"))
            {
                TimerManager.DestroyTimer("NationInfoInformation_OnTransportTimeCutCount");
            }

            TimerManager.AddTimerCount("NationInfoInformation_OnTransportTimeCutCount",timeDiff, OnTransportTimeCutCount);
            if(transportBtn != null)
            {
                transportBtn.gameObject.SetActive(true);
                transportBtn.isEnabled = false;
            }
       }
       else
       {    
            if(transportTime != null)
            {
                transportTime.gameObject.SetActive(false);

            }

            if (ObjectManager.mRole != null)
            {
            	if ((int)ObjectManager.mRole.mOfficial > 0)
            	{
		            if (transportBtn != null)
		            {
		                transportBtn.gameObject.SetActive(true);
		                transportBtn.isEnabled = true;
		            }
		        }
            	else
            	{
		            if (transportBtn != null)
		            {
		                transportBtn.gameObject.SetActive(false);
		            }
		        }
			}
			
       }
    }

    #region 关于王公告
    /// <summary>
    /// 关于王公告的数据回调
    /// </summary>
    /// <param name="args"></param>
    void OnNationOfficialNoticeCallBack(params object[] args)
    {
        // Starts from the two default texts, then reads pairs of a notice id and its text from the
        // start index: id 0 sets the king notice and id 1 the official notice.
        if (args == null)
        {
            return;
        }

        VarList varList = args[0] as VarList;
        if (varList == null)
        {
            return;
        }
        string officialNoticeStr = TextManager.GetUIString("UI15210");
        string kingNoticeStr = TextManager.GetUIString("UI15209");

        int index = (int)args[1];
        int info_count = varList.GetCount();
        while (index < info_count)
        {
            int noticeID = varList.GetInt(index++);
            if( noticeID == 0 )    //国王公告
            {
                kingNoticeStr = varList.GetWideStr(index++);
            }
            else if( noticeID == 1 )   //官员公告
            {
                officialNoticeStr = varList.GetWideStr(index++);
            }


        }

        // Empty or null received text falls back to the default before both inputs are filled.
        if (string.IsNullOrEmpty(officialNoticeStr))
        {
            officialNoticeStr = TextManager.GetUIString("UI15210");
        }

        if (string.IsNullOrEmpty(kingNoticeStr))
        {
            kingNoticeStr = TextManager.GetUIString("UI15209");
        }

        

        if (officialNotice != null)
        {
            officialNotice.value = officialNoticeStr;
        }
        
        if (kingNotice != null)
        {
            kingNotice.value = kingNoticeStr;
        }
        
    }
    #endregion
    
    /// <summary>
    /// Mirrors OnGrantTimeCutCount for the transport button, re-enabling it for any official rank
    /// when the count reaches zero.
    /// </summary>
    void OnTransportTimeCutCount(int count, params object[] args)
    {
        if(transportTime != null)
        {
            transportTime.text = GameDefine.ConvertSecsToHours(count);
        }

        if(count <= 0)
        {
              if(transportTime != null)
              {
                transportTime.gameObject.SetActive(false);
              }

              if (ObjectManager.mRole != null)
              {
                	if ((int)ObjectManager.mRole.mOfficial > 0)
                	{
			            if (transportBtn != null)
			            {
			                transportBtn.gameObject.SetActive(true);
			                transportBtn.isEnabled = true;
			            }
	            	}
	            	else
	            	{
			            if (transportBtn != null)
			            {
			                transportBtn.gameObject.SetActive(false);
			            }
	            	}
             }
        }
    }
    #region 分发马车

	void RegisterDistributeCar()
    {
        // Only a king's cart button is changed: it is hidden while NationData reports the nation
        // war has started and shown otherwise. For other roles it keeps its scene state.
        if (ObjectManager.mRole != null && ObjectManager.mRole.mOfficial == NationData.ENationOfficialType.NATION_OFFICIAL_king)
        {
            if (NationData.NationWarStart())
            {
                CarBtn.gameObject.SetActive(false);
            }
            else
            {
                CarBtn.gameObject.SetActive(true);
            }
        }
    }
    #endregion
}
