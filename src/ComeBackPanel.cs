/*
 * Shows the friend list so the player can ask a friend to come back. OnShow creates a FriendRecord
 * with UpdateGrid as its callback. Each update copies the record's entries into m_list, sorts
 * online friends first, and refreshes the grid and the count label. Clicking a row, subject to
 * ButtonCoolTimerManager.Click with a 0.5 interval, sends a friend custom message with sub-id 17
 * and the friend's name. AgreeSucceedCallBack closes the view, and AgreeFaildCallBack shows a
 * system prompt.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
public class ComeBackPanel : IView
{
    public const string NAME = "ComeBackPanel";

    public enum SubMsgId
    {
        Error = 0,
        NoticeComeBack = 1, //通知回归 主手机游戏发的是玩家名称
        AwarrdSucceed = 2, //领奖成功
        AwarrdFaild = 3, //领奖失败
    }
    
	private List<object> m_list = new List<object>();
	private UILabel FriendOnlineLable;
	private UIGrid FriendGrid;
	private GameObject m_CloseBtn;

	private FriendRecord friendRecord;

	public ComeBackPanel() : base(NAME)
	{
	}

	public override void OnStart()
	{
		FriendOnlineLable = GetChild<UILabel>("DownPanel/FriendOnlineCount");
		FriendGrid = GetChild<UIGrid>("TopPanel/UIScrollView/UIGrid");
        m_CloseBtn = GetChild("back/closeBtn");

		// The label shows a count of zero until the first record update arrives.
		SetFirendCount(0);

		FriendGrid.BindCustomCallBack(OnGridChange);
		FriendGrid.fnonClickSubItem = OnClickSubItem;
		FriendGrid.StartCustom();
	}

	public override void OnShow()
	{
		base.OnShow();
		// A new FriendRecord is made on each show; OnDestroy destroys whichever one is current.
		friendRecord = new FriendRecord(UpdateGrid,1);
	}

	private void UpdateGrid(BasicRec record)
	{
		if (record.type != 1 && record.List.Count < 0)
		{
			return;
		}

		m_list.Clear();
		m_list.AddRange(record.List);
		// Sorts descending on online, so with values 1, 0, 1 the two online friends come first;
		// List.Sort is not stable, so order inside each group may change.
		m_list.Sort(delegate(object f1, object f2)
		{
			return ((FriendItemData) f2).online.CompareTo(((FriendItemData) f1).online);
		});
		FriendGrid.UpdateCustomDataListAll(m_list);
		// The label shows the total number of entries, online or not.
		SetFirendCount(record.List.Count);
	}

	private void SetFirendCount(int count)
	{
		if (FriendOnlineLable != null)
		{
			FriendOnlineLable.text = string.Format(TextManager.GetUIString("UI50028"), count);
		}
	}

	private void OnGridChange(UIGridItem item)
	{
		if (item == null || item.mScripts == null || item.oData == null)
		{
			return;
		}
		
		FriendItemData data = item.oData as FriendItemData;
		if (data == null)
		{
			return;
		}
		
		var index = 0;
		// Offline friends are drawn at half alpha with a greyed head icon; the icon check compares
		// against exactly 0.5, the only other value alpha can take here.
		float alpha = data.online == 1 ? 1.0f : 0.5f;


		//头顶图标
		var sprite = item.mScripts[index++] as UISprite;
		if (sprite != null)
		{
			sprite.color = alpha == 0.5f ? Color.gray : Color.white;
			// The head sprite index is job*2-1 when sex is 1 and job*2 otherwise, so job 3 gives
			// touxiang_job5 or touxiang_job6.
			sprite.spriteName = UtilTools.StringBuilder("touxiang_job", data.sex == 1 ? data.job * 2 - 1 : data.job * 2);
		}

		//Name
		var label = item.mScripts[index++] as UILabel;
		if (label != null)
		{
			label.text = data.name;
			label.alpha = alpha;
		}

		//Level
		label = item.mScripts[index++] as UILabel;
		if (label != null)
		{
            label.text = UtilTools.StringBuilder("[DEBC55]","Lv.", data.level, "[-]");
			label.alpha = alpha;
		}

		//Country
		label = item.mScripts[index++] as UILabel;
		if (label != null)
		{
			label.text = NationData.GetNationName(data.country);
			label.alpha = alpha;
		}

		//Job
		label = item.mScripts[index++] as UILabel;
		if (label != null)
		{
			label.text = TextManager.GetString(UtilTools.StringBuilder("Job", data.job));
			label.alpha = alpha;
		}

		//Power
		label = item.mScripts[index++] as UILabel;
		if (label != null)
		{
			label.text = UtilTools.StringBuilder(TextManager.GetUIString("UI50009"), " : ", data.power);
			label.alpha = alpha;
		}

		//离线图标
		sprite = item.mScripts[index++] as UISprite;
		// The last slot is hidden for every row, online or not.
		if (sprite != null)
		{
			sprite.gameObject.SetActive(false);
		}
	}

	public void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
	{
		if (oItem == null)
		{
			return;
		}

		int index = oItem.GetIndex();
		if (index < 0)
		{
			return;
		}

        if (Instance.Get<ButtonCoolTimerManager>().Click(oItem.gameObject, 0.5f))
        {
            FriendItemData data = oItem.oData as FriendItemData;
            if (data == null)
            {
                return;
            }
            //请求回归
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 17, WideString.ToWideString(data.name));
        }
	}

    #region 服务端返回
    public void AgreeSucceedCallBack() 
    {
        GUIManager.DestroyView<ComeBackPanel>();
    }

    /// <summary>
    /// Opens SystemText if it is not shown, then CallViewFunc passes it to OnCallSystemText1, which
    /// queues a pooled prompt with fixed text.
    /// </summary>
    public void AgreeFaildCallBack(string playername) 
    {
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
    }

    public void OnCallSystemText1(IView view, params object[] args)
    {
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            PromptType p = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            p.top = false;
            p.content = TextManager.GetUIString("UIhuigui03");
            p.style = PromptType.Style.NONE;
            systemText.AddText(p);
        }
    }
    #endregion

    public override void OnHide()
    {
        base.OnHide();
    }

	public override void OnDestroy()
	{
        m_CloseBtn = null;
		// friendRecord is created in OnShow, so this expects the view to have been shown before it
		// is destroyed.
		friendRecord.Destroy();
		friendRecord = null;
		base.OnDestroy();
	}

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_CloseBtn)
        {
            GUIManager.DestroyView<ComeBackPanel>();
        }
    }

}
