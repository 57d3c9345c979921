/*
 * Drives the guild donation window. While it is shown, it subscribes to three GuildDataManager
 * callbacks, asks the server for guild info and the donation log, and fills a custom grid with one
 * row per donation option from the shared guild data. Server replies arrive as a VarList plus a
 * start index and are parsed field by field into m_guildInfo or logList, then rendered into the
 * labels and the experience slider. Clicking a row sends a donation, after an ingot balance check
 * for type 1 options. A success reply refreshes the guild figures, re-queries the log and disables
 * every row's button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildDonatePanel : IView
{
	/// <summary>
	/// Sprite names chosen in OnUpdateDataRow: the first for type 0 rows, the second for any other
	/// type.
	/// </summary>
	private const string TONGQIAN = "tongqian";
	private const string YUANBAO = "yuanbao";

	private UIButton closedBtn;
	private UILabel donateDesc;
	private UILabel guildLv;
	private UILabel guildExp;
	private UISlider expSlider;
	private UIGrid grid;

	/// <summary>
	/// Filled by OnGuildInfo and partly overwritten by OnGuildDonate; DisplayGuildInfo does nothing
	/// while it is null.
	/// </summary>
	private GuildData.GuildInfo m_guildInfo;
	/// <summary>
	/// Rebuilt on every donation log reply and rendered by DisplayGuildDonateLog.
	/// </summary>
	private List<GuildData.GuildLogUnit> logList = new List<GuildData.GuildLogUnit>();

	public GuildDonatePanel()
		: base("GuildDonatePanel")
	{
		bBlur = true;
		isHideMainView = true;
		isEffect = true;
		bEarlyZ = true;
        maskSize = new Vector3(850, 450, 0);
	}

	public override void OnStart()
	{
		closedBtn = GetChild<UIButton>("back/closeBtn");
		donateDesc = GetChild<UILabel>("up/donateDesc");
		guildLv = GetChild<UILabel>("center/level");
		guildExp = GetChild<UILabel>("center/exp");
		expSlider = GetChild<UISlider>("center/expBar");
		grid = GetChild<UIGrid>("down/ScrollView/Grid");
	}

	public override void OnShow()
	{
		base.OnShow();

		// Callbacks are appended before the queries go out so the replies to these requests reach
		// the handlers; OnHide removes these same three.
		GuildDataManager.guildInfoCallBack.AppendCalls(OnGuildInfo);
		GuildDataManager.guildDonateLogCallBack.AppendCalls(OnGuildDonateLog);
		GuildDataManager.guildDonateSuccessCallBack.AppendCalls(OnGuildDonate);
		GuildDataManager.QueryGuildInfo();
		GuildDataManager.QueryGuildDonateLog();
		if (grid != null)
		{
			grid.BindCustomCallBack(OnUpdateDataRow);
            grid.fnonClickSubItem = OnClickSubItem;
            // The first rows come from whatever the shared donate list holds right now, each row's
            // donated flag taken from the shared guild-wide flag.
            grid.StartCustom();
			grid.AddCustomDataList(ToArray());
		}
	}

	public override void OnClick(GameObject sender, object param)
	{
		if (sender == closedBtn.gameObject)
		{
			GUIManager.ShowView<GuildInfoPanel>();
		}
	}

	public override void OnHide()
	{
		base.OnHide();

		GuildDataManager.guildInfoCallBack.RemoveCalls(OnGuildInfo);
		GuildDataManager.guildDonateLogCallBack.RemoveCalls(OnGuildDonateLog);
		GuildDataManager.guildDonateSuccessCallBack.RemoveCalls(OnGuildDonate);
	}

	private void OnUpdateDataRow(UIGridItem item)
	{
		// Rows must carry exactly four scripts, used by position: icon sprite, cost label, reward
		// label and donate button. Any other layout leaves the row untouched.
		if (item == null || item.oData == null || item.mScripts == null || item.mScripts.Length != 4)
		{
			return;
		}

		GuildData.GuildDonateUnit data = item.oData as GuildData.GuildDonateUnit;
		if (data == null)
		{
			return;
		}

		UISprite icon = item.mScripts[0] as UISprite;
		if (icon != null)
		{
			if (data.type == 0)
			{
				icon.spriteName = TONGQIAN;
			}
			else
			{
				icon.spriteName = YUANBAO;
			}
		}
		UILabel costLabel = item.mScripts[1] as UILabel;
		if (costLabel != null)
		{
			if (data.type == 0)
			{
				costLabel.text = TextManager.GetString("UI400001", data.cost);
			}
			else
			{
				costLabel.text = TextManager.GetString("UI400002", data.cost);
			}
		}
		UILabel rewardLabel = item.mScripts[2] as UILabel;
		if (rewardLabel != null)
		{
			rewardLabel.text = TextManager.GetString("UI400003", data.contrib, data.exp, data.personalMaterial);
		}
		UIButton btn = item.mScripts[3] as UIButton;
		if (btn != null)
		{
            // A donated option keeps its row but has its button disabled, so it can be clicked
            // only until the flag is set.
            btn.isEnabled = !data.bDonate;
		}
	}

    private void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
	{
        GuildData.GuildDonateUnit data = oItem.oData as GuildData.GuildDonateUnit;
        long yuanbao = Instance.Get<MoneyData>().MIngot;
        // Only type 1 options are checked against the ingot balance from MoneyData. For example,
        // cost 100 with 80 ingots opens the prompt and sends nothing, while exactly 100 ingots
        // passes because the test is strictly less than.
        if (data.type == 1)
        {
            if (yuanbao < data.cost)
            {
                string strContent = string.Empty;
                strContent = TextManager.GetUIString("UIpay000022");
                PromptType tips = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                tips.layer = 3;
                tips.title = TextManager.GetUIString("UI50022");
                tips.content = strContent;
                tips.style = PromptType.Style.CANCEL;
                tips.callback_ok = ConfirmQuit;
                // Any existing SystemPrompt is destroyed first so the prompt shown is the one
                // carrying this content and callback.
                if (GUIManager.HasView<SystemPrompt>())
                {
                    GUIManager.DestroyView<SystemPrompt>();
                }
                GUIManager.ShowView<SystemPrompt>(tips);
                return;
            }
            else
            {
                if (oItem == null || oItem.oData == null)
                {
                    return;
                }

                GuildData.GuildDonateUnit donateUnit = oItem.oData as GuildData.GuildDonateUnit;
                if (donateUnit == null)
                {
                    return;
                }
                // Sends the donation by option id; the panel changes only when the success
                // callback later arrives.
                GuildDataManager.GuildDonation(donateUnit.id);
            }
        }
        else
        {

            // Options of any type other than 1 are donated without a balance check.
            if (oItem == null || oItem.oData == null)
            {
                return;
            }
            GuildData.GuildDonateUnit data1 = oItem.oData as GuildData.GuildDonateUnit;
            if (data1 == null)
            {
                return;
            }
            GuildDataManager.GuildDonation(data1.id);
        }
	}

	private void ConfirmQuit(PromptType data)
	{
		// OK callback of the low ingot prompt: shows this panel and then the shop panel.
		GUIManager.ShowView<GuildDonatePanel>();
		GUIManager.ShowView<ShopUIPanel>();
	}

	private void DisplayGuildInfo()
	{
		if (m_guildInfo == null)
		{
			return;
		}

		if (guildLv != null)
		{
			guildLv.text = m_guildInfo.level.ToString();
		}

		if (guildExp != null)
		{
			guildExp.text = UtilTools.StringBuilder(m_guildInfo.exp, "/", m_guildInfo.maxExp);
		}

		if (expSlider != null)
		{
			// The cast to float keeps the division from truncating: exp 50 of maxExp 200 gives
			// 0.25 instead of 0.
			float expRatio = m_guildInfo.exp / (float)m_guildInfo.maxExp;
			// The bar's foreground is fully hidden when exp is zero or below and fully shown
			// otherwise.
			if (m_guildInfo.exp > 0)
			{
				expSlider.foregroundWidget.alpha = 1;
			}
			else
			{
				expSlider.foregroundWidget.alpha = 0;
			}
			expSlider.value = expRatio;
		}
	}

	private void DisplayGuildDonateLog()
	{
		// An empty log returns early, leaving the label's previous text in place.
		if (logList == null || logList.Count <= 0)
		{
			return;
		}

		int count = logList.Count;
		string logText = string.Empty;
		for (int i = 0; i < count; ++i)
		{
			// Each parsed entry is appended followed by a newline, so entries keep the received
			// order and the text ends with a trailing newline.
			logText = UtilTools.StringBuilder(logText, GuildDataManager.guildDate.ParseSimpleDonateLog(logList[i]), "\n");
		}
		if (donateDesc != null)
		{
			donateDesc.text = logText;
		}
	}

	/// <summary>
	/// Builds grid rows from the shared donate dictionary's values and writes bDonate on those
	/// shared unit objects: true for all when success is set, otherwise the guild-wide flag. A null
	/// or empty dictionary gives an empty list.
	/// </summary>
	private List<object> ToArray(bool success = false)
	{
		List<object> units = new List<object>();
		if (GuildDataManager.guildDate.guildDonateList != null && GuildDataManager.guildDate.guildDonateList.Count > 0)
		{
			foreach (GuildData.GuildDonateUnit data in GuildDataManager.guildDate.guildDonateList.Values)
			{
                if (success)
                {
                    data.bDonate = true;
                }
                else
                {
                    data.bDonate = GuildDataManager.guildDate.bDonate;
                }

				units.Add(data);
			}
		}
		return units;
	}

	private void OnGuildInfo(params object[] args)
	{
		if (args == null || args.Length != 2)
		{
			return;
		}

		SysUtils.VarList var = args[0] as SysUtils.VarList;
		if (var == null)
		{
			return;
		}

		// args[1] is the index in the VarList where this reply's fields begin. Each read advances
		// index, so the reads must keep this exact order.
		int index = (int)args[1];
		m_guildInfo = new GuildData.GuildInfo();
		m_guildInfo.guildName = var.GetWideStr(index++);
		m_guildInfo.captainName = var.GetWideStr(index++);
		m_guildInfo.level = var.GetInt(index++);
		m_guildInfo.num = var.GetInt(index++);
		m_guildInfo.maxNum = var.GetInt(index++);
		m_guildInfo.exp = var.GetInt(index++);
		m_guildInfo.maxExp = var.GetInt(index++);
		m_guildInfo.Announcement = var.GetWideStr(index++);
		m_guildInfo.contribution = var.GetInt(index++);
		m_guildInfo.maxContribution = var.GetInt(index++);
		m_guildInfo.applyNum = var.GetInt(index++);
		m_guildInfo.selfGuildPosition = var.GetInt(index++);
		m_guildInfo.rank = var.GetInt(index++);
		DisplayGuildInfo();
	}

	private void OnGuildDonateLog(params object[] args)
	{
		if (args == null || args.Length != 2)
		{
			return;
		}

		SysUtils.VarList var = args[0] as SysUtils.VarList;
		if (var == null)
		{
			return;
		}

		int index = (int)args[1];
		// The reply holds a count followed by that many entries of type, 64-bit time and text. A
		// count of 0 just clears the list, and the label then keeps its old text.
		int logCount = var.GetInt(index++);

		logList.Clear();
		for (int i = 0; i < logCount; ++i)
		{
			GuildData.GuildLogUnit log = new GuildData.GuildLogUnit();
			log.type = (GuildData.GuildLogType)var.GetInt(index++);
			log.time = var.GetInt64(index++);
			log.content = var.GetWideStr(index++);
			logList.Add(log);
		}

		DisplayGuildDonateLog();
	}

	private void OnGuildDonate(params object[] args)
	{
		if (args == null || args.Length != 2)
		{
			return;
		}

		SysUtils.VarList var = args[0] as SysUtils.VarList;
		if (var == null)
		{
			return;
		}

		int index = (int)args[1];
		// Only 1 counts as success, and then the reply carries level, exp, maxExp, contribution
		// and maxContribution in that order; any other value changes nothing.
		int success = var.GetInt(index++);
		if (success == 1)
		{
			m_guildInfo.level = var.GetInt(index++);
			m_guildInfo.exp = var.GetInt(index++);
			m_guildInfo.maxExp = var.GetInt(index++);
			m_guildInfo.contribution = var.GetInt(index++);
			m_guildInfo.maxContribution = var.GetInt(index++);
			DisplayGuildInfo();

            GuildDataManager.QueryGuildDonateLog();
            SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_all_19);

            if (grid != null)
            {
                grid.StartCustom();
                // ToArray(true) marks every option donated, so all buttons become disabled after
                // one successful donation.
                grid.UpdateCustomDataList(ToArray(true));
            }
		}
	}

	public override void OnDestroy()
	{
		closedBtn = null;
		donateDesc = null;
		guildLv = null;
		guildExp = null;
		expSlider = null;
		grid = null;
        m_guildInfo = null;
		if (logList != null)
			logList.Clear();

		base.OnDestroy();
	}
}
