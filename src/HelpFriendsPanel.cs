/*
 * Shows a pop-up list of friends that the server reports in its tipsy list, and lets the player
 * accept or decline helping each one. Opening the panel sends sub-message 15 to ask for the list.
 * The reply reaches HelpFriends through NationalActivityMessage. HelpFriends refills the static
 * mHelpFriendsList and then feeds display copies to the grid. The Yes, No and Clear actions send
 * sub-message 10 for a friend's uid, each followed by another 15 request, so the list is rebuilt
 * from the next reply. The grid row index is used directly as an index into mHelpFriendsList.
 */
using System.Collections.Generic;
using UnityEngine;

public class HelpFriendsPanel : IView
{
    private UIButton mCloseBtn = null;
    private UIButton mClearBtn = null;
    private UIButton mLeaveBtn = null;
    private UIGrid mHelpFriendsGrid = null;
	public HelpFriendsPanel() : base("HelpFriendsPanel")
    {
		uiFlag = 2;
		isPop = true;
		bEarlyZ = true;
		isHideMainView = true;
    }

	/// <summary>
	/// Static, so one list is shared by every instance and survives between openings. HelpFriends
	/// clears it before each refill, and OnDestroy empties it.
	/// </summary>
	public static List<playerInfo> mHelpFriendsList = new List<playerInfo>();

	public override void OnStart()
	{
		mCloseBtn = GetChild<UIButton>("CloseBtn");
	    mLeaveBtn = GetChild<UIButton>("LeaveBtn");
		mClearBtn = GetChild<UIButton>("ClearBtn");
        mHelpFriendsGrid = GetChild<UIGrid>("AssistScroll/Grid");
        mHelpFriendsGrid.enabled = true;
       mHelpFriendsGrid.BindCustomCallBack(OnUpdateDataRow);
       mHelpFriendsGrid.fnonClickSubItem = ClickSubItem;
		mHelpFriendsGrid.StartCustom();
		base.OnStart ();
	}

    public override void OnShow()
    {
        // Requesting the list on every show means the grid is filled only once the server answers.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, 15);
        base.OnShow();
    }

	public override void OnClick(GameObject sender, object param)
	{
	    if (sender == mCloseBtn.gameObject || sender == mLeaveBtn.gameObject)
	    {
            if (GUIManager.HasView<HelpFriendsPanel>())
            {
                GUIManager.DestroyView<HelpFriendsPanel>();
            }	        
	    }
	    else if (sender == mClearBtn.gameObject)
	    {
	        // Sends a decline (last argument 0) for every listed uid, then requests the list once
	        // more to refresh the grid.
	        for (int i = 0; i < mHelpFriendsList.Count; i++)
	        {
	            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, 10, mHelpFriendsList[i].uid, 0);
	        }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, 15);
	    }
		base.OnClick (sender, param);
	}
	public void OnUpdateDataRow(UIGridItem item)
	{
		if(item == null || item.mScripts == null ||item.oData == null)
		{
			return;
		}
        playerInfo player = item.oData as playerInfo;
        UISprite itemSprite = (item.mScripts[0]) as UISprite;

       // The sprite number comes from type and gender: type 3 with gender 1 gives "touxiang_job"
       // plus 5 (3*2-1), and any other gender gives "touxiang_job" plus 6.
       if (player.gender == 1)
       {
           itemSprite.spriteName = UtilTools.StringBuilder("touxiang_job", player.type * 2 - 1);
       }
       else
       {
            itemSprite.spriteName = UtilTools.StringBuilder("touxiang_job", player.type * 2);
       }

        UILabel name = (item.mScripts[1]) as UILabel;
        name.text = player.name;
	}

    public void LoadPlayerData()
	{
        // Each row gets a new playerInfo that copies only type and name from the shared list
        // entry.
        var Data = mHelpFriendsList;
        if (Data == null)
		{
			return;
		}
        var tmpList = new List<object>();
        for (int i = 0, imax = Data.Count; i < imax; ++i)
		{
            playerInfo tmpData = new playerInfo();
            tmpData.type = Data[i].type;
            tmpData.name = Data[i].name;
			tmpList.Add(tmpData);
		}
        mHelpFriendsGrid.AddCustomDataList(tmpList);
	}

    public void ClickSubItem(UIGridItem item, GameObject subItem)
    {
        // The grid rows were added in list order, so the row index picks the matching entry in
        // mHelpFriendsList.
        int idex = item.GetIndex();       
        if (subItem.name == "YesBtn")
        {
            if (ObjectManager.mRole != null)
            {
                // Accepting is sent only from one scene per nation: scene 2 for nation 1 and scene
                // 52 for any other nation. In any other scene a prompt is shown instead. Nothing
                // happens if there is no role.
                if (ObjectManager.mRole.Nation == 1)
                {
                    if (GameSceneManager.sceneID != 2)
                    {
                        NationalActivityMessage.HelpDrinkNotStayMain();
                    }
                    else
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, 10, mHelpFriendsList[idex].uid, 1);
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, 15);
                    }
                }
                else
                {
                    if (GameSceneManager.sceneID != 52)
                    {
                        NationalActivityMessage.HelpDrinkNotStayMain();
                    }
                    else
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, 10, mHelpFriendsList[idex].uid, 1);
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, 15);
                    }
                }
            }         
        }
        else if (subItem.name == "NoBtn")
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, 10, mHelpFriendsList[idex].uid, 0);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, 15);
        }
    }

    public void HelpFriends(SysUtils.VarList args)
    {
        if (args == null)
        {
            return;
        }
        // Index 2 holds the sub-message id, so this code is read from index 3. The list is cleared
        // before the code is checked, which leaves it empty when the code is 0. After the code,
        // each friend takes four values in the order name, uid, type, gender. For example, 12
        // values after the code give three friends.
        int i = 3;
        int code = args.GetInt(i++);
        if (mHelpFriendsList != null)
        {
            mHelpFriendsList.Clear();
        }
        if (code == 0)
        {
            FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.HELPFRIENDS, -1);
            if (GUIManager.HasView<HelpFriendsPanel>())
            {
                GUIManager.DestroyView<HelpFriendsPanel>();
            }
            return;
        }
        while (i < args.GetCount())
        {
            playerInfo player = new playerInfo();
            player.name = args.GetString(i++);
            player.uid = args.GetString(i++);
            player.type = args.GetInt(i++);
            player.gender = args.GetInt(i++);
            mHelpFriendsList.Add(player);
        }
        LoadPlayerData();
    }

	public override void OnDestroy()
	{
	    mClearBtn = null;
	    mCloseBtn = null;
	    mLeaveBtn = null;
	    mHelpFriendsGrid = null;
	    if (mHelpFriendsList != null)
	    {
	        for (int i = 0; i < mHelpFriendsList.Count; i++)
	        {
	            mHelpFriendsList[i] = null;
	        }
	        mHelpFriendsList.Clear();
	    }
		base.OnDestroy ();
	}
    public class playerInfo
    {
        public string name;
        public string uid;
        public int type;
        public int gender;
    }
}
