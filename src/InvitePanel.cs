/*
 * Invite-code popup built on IView. Three buttons open sub-panels for entering someone's code,
 * showing the player's own code and listing invited players, each gated by role level. Requests go
 * out as custom messages. The static InviteListen splits server replies by subtype onto two static
 * delegate lists, and the panel subscribes to the invitee list only between OnShow and OnHide,
 * rebuilding its grid from each reply. Clicking a listed player's chat sprite opens a whisper to
 * that player.
 */
using System;
using System.Collections.Generic;
using ZenvaLor;
using ZenvaLor.Interface;
using SysUtils;
using UnityEngine;

public class InvitePanel : IView
{
    /// <summary>
    /// Minimum role levels: 50 for the invitee list and for showing one's own code, 25 for entering
    /// a code. Example: a level-30 role can open the input panel but gets the Uiyaoqing_010 tip
    /// from the other two buttons.
    /// </summary>
    const int mInviteLevel = 50;
    const int mInvitedLevel = 25;

    /// <summary>
    /// Loads the prefab named InvitePanel and shows it as a blurred popup that hides the main view.
    /// </summary>
    public InvitePanel()
        : base("InvitePanel")
    {
        bBlur = true;
        isPop = true;
        isHideMainView = true;        
   }

    UIGrid mGrid;
    UIButton mInputBtn;                     // 输入邀请码按钮
    UIButton mInviteNumBtn;                 // 我的邀请码按钮
    UIButton mInvitedBtn;                   // 已有好友按钮
    UISprite mCloseBtn;                     // 关闭按钮
    UISprite mInputCloseBtn;                // 输入界面的关闭按钮
    UISprite mInvitedCloseBtn;              // 好友界面的关闭按钮
    UISprite mInviteNumCloseBtn;            // 邀请码界面的关闭按钮
    UIButton mCopyBtn;                      // 复制按钮
    UIButton mConfirmBtn;                   // 确定按钮
    UIButton mCancelBtn;                    // 取消按钮
    UILabel mlblInviteNum;                  // 显示自己邀请码的标签
    UILabel mlblInput;                      // 输入邀请码的标签
    GameObject mInputPanel;                 // 输入邀请码的界面 
    GameObject mInviteNumPanel;             // 显示邀请码的界面
    GameObject mInvitedPanel;               // 已有好友的界面

    /// <summary>
    /// Executed by InviteListen with the status int from an action-state reply.
    /// </summary>
    public static UserDelegate InviteActivityCallBack = new UserDelegate();
    /// <summary>
    /// Executed with the whole reply VarList of an invitee query. OnInviteDataCallBack is
    /// subscribed to it while the panel is shown.
    /// </summary>
    static UserDelegate InviteDataCallBack = new UserDelegate();

    /// <summary>
    /// Subtype sent as the first value after the CLIENT_CUSTOMMSG_INVITE_CODE header.
    /// </summary>
    enum InviteType : int
    {
        CS_SUB_INPUT_INVITE_CODE = 1,	// 输入邀请码
        CS_SUB_QUERY_INVITEE = 2,		// 查询受邀码玩家们
    }

    /// <summary>
    /// Reply subtype, read from index 2 of the server list in InviteListen.
    /// </summary>
    enum IniteMsgType : int
    {
        SC_SUB_ACTION_STATE = 1,		// 返回邀请码活动状态
        SC_SUB_QUERY_INVITEE = 2,		// 返回查询的受邀码玩家们数据
    }

    /// <summary>
    /// Binds the grid to UpdateInvitedItem for filling rows and to InvitedItemOnClick for clicks
    /// inside a row, then caches controls by hierarchy path; these paths must match the prefab. The
    /// three sub-panels start hidden, so only the main buttons show.
    /// </summary>
    public override void OnStart()
    {
        mGrid = GetChild<UIGrid>("InvitedPanel/Scroll View/Grid");
        mGrid.BindCustomCallBack(UpdateInvitedItem);
        mGrid.fnonClickSubItem = InvitedItemOnClick;
        mGrid.StartCustom();
        mInputBtn = GetChild<UIButton>("BG/back/Input");
        mInvitedBtn = GetChild<UIButton>("BG/back/Invited");
        mInviteNumBtn = GetChild<UIButton>("BG/back/InviteNum");
        mCloseBtn = GetChild<UISprite>("BG/Close");
        mInputCloseBtn = GetChild<UISprite>("InputPanel/Close");
        mInviteNumCloseBtn = GetChild<UISprite>("InviteNumPanel/Close");
        mInvitedCloseBtn = GetChild<UISprite>("InvitedPanel/Close");
        mCopyBtn = GetChild<UIButton>("InviteNumPanel/back/Copy");
        mConfirmBtn = GetChild<UIButton>("InputPanel/Confirm");
        mCancelBtn = GetChild<UIButton>("InputPanel/Cencel");
        mlblInviteNum = GetChild<UILabel>("InviteNumPanel/back/Num");
        mlblInput = GetChild<UILabel>("InputPanel/back/Input/Label");

        mInputPanel = GetChild("InputPanel");
        mInputPanel.SetActive(false);
        mInviteNumPanel = GetChild("InviteNumPanel");
        mInviteNumPanel.SetActive(false);
        mInvitedPanel = GetChild("InvitedPanel");
        mInvitedPanel.SetActive(false);
    }

    /// <summary>
    /// This subscription pairs with the removal in OnHide, so invitee replies reach the grid only
    /// while the panel is shown.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        InviteDataCallBack.AppendCalls(OnInviteDataCallBack);
    }

    /// <summary>
    /// Does nothing when there is no role. The sender is compared in turn with each cached
    /// control's gameObject, so all of those controls must have been found in OnStart.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }

        int roleLevel = ObjectManager.mRole.mLevel;

        if (sender == mInputBtn.gameObject)
        {
            if (roleLevel < mInvitedLevel)
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("Uiyaoqing_010"), PromptType.Style.OK);
                return;
            }
            mInputPanel.SetActive(true);
        }
        else if (sender == mInvitedBtn.gameObject)
        {
            if (roleLevel < mInviteLevel)
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("Uiyaoqing_010"), PromptType.Style.OK);
                return;
            }
            mInvitedPanel.SetActive(true);
            // The panel is shown before any data arrives. The reply reaches the grid through
            // InviteListen and OnInviteDataCallBack.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INVITE_CODE, (int)InviteType.CS_SUB_QUERY_INVITEE);
        }
        else if (sender == mInviteNumBtn.gameObject)
        {
            if (roleLevel < mInviteLevel)
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("Uiyaoqing_010"), PromptType.Style.OK);
                return;
            }
            Game game = Instance.Get<Game>();
            if (game == null || game.mGameClient == null)
            {
                return;
            }
            IGameSceneObj obj = game.mGameClient.GetCurrentPlayer();
            if (obj == null)
            {
                return;
            }
            string str = string.Empty;
            // The player's Uid property is what the panel shows as the invite code.
            obj.QueryPropString("Uid", ref str);
            mlblInviteNum.text = str;
            mInviteNumPanel.SetActive(true);
        }
        else if (sender == mCopyBtn.gameObject)
        {
            // Passes the displayed code to the plugin's copy call, then shows the Uiyaoqing_011
            // tip.
            SnailPluginsUtils.getInstance.U3DSetCopy(mlblInviteNum.text);
            SystemText.ShowMsgTips(TextManager.GetUIString("Uiyaoqing_011"), PromptType.Style.OK);
        }
        else if (sender == mConfirmBtn.gameObject)
        {
            // Empty input sends nothing; otherwise the typed text goes to the server as the code.
            if (!string.IsNullOrEmpty(mlblInput.text))
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INVITE_CODE, (int)InviteType.CS_SUB_INPUT_INVITE_CODE, mlblInput.text);
            }
        }
        else if (sender == mCancelBtn.gameObject || sender == mInputCloseBtn.gameObject)
        {
            // Cancel and the input panel's close button share this branch; the typed text is
            // cleared before the panel is hidden.
            mlblInput.text = string.Empty;
            mInputPanel.SetActive(false);
        }
        else if (sender == mInvitedCloseBtn.gameObject)
        {
            mInvitedPanel.SetActive(false);
        }
        else if (sender == mInviteNumCloseBtn.gameObject)
        {
            mInviteNumPanel.SetActive(false);
        }
        else if (sender == mCloseBtn.gameObject)
        {
            // Destroys the whole view through GUIManager instead of calling Hiding.
            GUIManager.DestroyView<InvitePanel>();
        }
    }

    public override void OnHide()
    {
        InviteDataCallBack.RemoveCalls(OnInviteDataCallBack);
        base.OnHide();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        mGrid = null;
        mInputBtn = null;
        mInvitedBtn = null;
        mInviteNumBtn = null;
        mCloseBtn = null;
        mInputCloseBtn = null;
        mInviteNumCloseBtn = null;
        mInvitedCloseBtn = null;
        mCopyBtn = null;
        mConfirmBtn = null;
        mCancelBtn = null;
        mlblInviteNum = null;
        mlblInput = null;
        mInputPanel = null;
        mInviteNumPanel = null;
        mInvitedPanel = null;
    }

    // 点击邀请好友成员项
    void InvitedItemOnClick(UIGridItem item, GameObject subItem)
    {
        // Acts only when the clicked sub-item is the sprite at mScripts[5] of a row that carries
        // an InvitedPlayer with a name. ChatPanel is opened on its Whisper tab if it is not
        // already open. CallOnButtonClickChat then sets the whisper target to that name.
        if (item == null)
        {
            return;
        }
        InvitedPlayer player = item.oData as InvitedPlayer;
        if (player == null)
        {
            return;
        }
        UISprite spData = item.mScripts[5] as UISprite;
        if (spData != null && subItem == spData.gameObject)
        {
            if (!string.IsNullOrEmpty(player.Name))
            {
                if (!GUIManager.HasView<ChatPanel>())
                {
                    GUIManager.ShowView<ChatPanel>(ChatPanel.TabType.Whisper);
                }
                GUIManager.CallViewFunc<ChatPanel>(CallOnButtonClickChat, player.Name);
            }
        }
    }

    void CallOnButtonClickChat(IView view, params object[] args)
    {
        if (args != null)
        {
            // args[0] is the player name passed in by InvitedItemOnClick.
            string name = args[0] as String;
            ChatPanel chat = view as ChatPanel;
            if (chat != null)
            {
                chat.SetWhisperName(name);
            }
        }
    }

    /// <summary>
    /// Fills a row from its InvitedPlayer; mScripts 0 to 4 are the head sprite, name, level, job
    /// name and charge number. Sex 1 picks the odd sprite number Job*2-1, and any other sex the
    /// even Job*2. For Job 3 that gives touxiang_job5 or touxiang_job6. An empty name leaves the
    /// label unchanged.
    /// </summary>
    void UpdateInvitedItem(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }
        InvitedPlayer player = item.oData as InvitedPlayer;
        if (player == null)
        {
            return;
        }
        UISprite jobData = item.mScripts[0] as UISprite;
        UILabel nameData = item.mScripts[1] as UILabel;
        UILabel lvData = item.mScripts[2] as UILabel;
        UILabel proData = item.mScripts[3] as UILabel;
        UILabel chaData = item.mScripts[4] as UILabel;
        if (jobData != null)
        {
            if (player.Sex == 1)
            {
                jobData.spriteName = UtilTools.StringBuilder("touxiang_job", player.Job * 2 - 1);
            }
            else
            {
                jobData.spriteName = UtilTools.StringBuilder("touxiang_job", player.Job * 2);
            }
        }
        if (nameData != null && !string.IsNullOrEmpty(player.Name))
        {
            nameData.text = player.Name;
        }
        if (lvData != null)
        {
            lvData.text = UtilTools.StringBuilder("LV.", player.Level);
        }
        if (proData != null)
        {
            proData.text = TextManager.GetSysString(UtilTools.StringBuilder("Job", player.Job));
        }
        if (chaData != null)
        {
            chaData.text = player.ChargeNum.ToString();
        }
    }

    /// <summary>
    /// Server entry point. The first two list values are skipped and index 2 holds the subtype.
    /// Subtype 1 passes the int at index 3 to InviteActivityCallBack; subtype 2 passes the whole
    /// list to InviteDataCallBack.
    /// </summary>
    public static void InviteListen(VarList args)
    {
        int i = 2;
        int type = args.GetInt(i++);
        if (type == (int)IniteMsgType.SC_SUB_ACTION_STATE)
        {
            int status = args.GetInt(i++);
            InviteActivityCallBack.ExecuteCalls(status);
        }
        if (type == (int)IniteMsgType.SC_SUB_QUERY_INVITEE)
        {
            InviteDataCallBack.ExecuteCalls(args);
        }
    }

    /// <summary>
    /// Reads the reply layout: the count at index 3, then five values per player (wide-string name,
    /// sex, job, level, charge). With a count of 2, the players occupy indices 4 to 8 and 9 to 13.
    /// The grid's data is replaced, not appended to.
    /// </summary>
    void OnInviteDataCallBack(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        VarList param = args[0] as VarList;
        if (param == null)
        {
            return;
        }

        int i = 3;
        int count = param.GetInt(i++);
        List<object> datas = new List<object>();
        for (int j = 0; j < count; j++)
        {
            InvitedPlayer player = new InvitedPlayer();
            player.Name = param.GetWideStr(i++).ToString();
            player.Sex = param.GetInt(i++);
            player.Job = param.GetInt(i++);
            player.Level = param.GetInt(i++);
            player.ChargeNum = param.GetInt(i++);
            datas.Add(player);
        }
        mGrid.ClearCustomData();
        mGrid.AddCustomDataList(datas);
    }

    /// <summary>
    /// Row data for one invited player, as read from the query reply.
    /// </summary>
    class InvitedPlayer
    {
        public string Name;
        public int Job;
        public int Sex;
        public int Level;
        public int ChargeNum;
    }
}
