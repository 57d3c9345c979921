/*
 * Runs a GM chat panel with three pages that are switched on and off with SetActive. The start
 * page holds category buttons, the conversation page holds chat bubbles, and the evaluation page
 * holds three ratings; mUIPage records them as 0, 1 and 2. Every outgoing message goes through
 * GameCommand.SendCustom as a wide string: requests and votes carry #EXTE# tags, while chat lines
 * are sent as typed. Incoming text enters at dataFromGmcc. It sends "#EXTE#regard" strings to
 * CallGmccPanelShow, which fills the labels through OnShow. Other messages wait in the static
 * oldStrList while no panel exists and are replayed once one is up.
 */
using UnityEngine;

public class GMCCPanel : IView
{
	#region UI_MEMBER
	private UIButton mbtnCloseMain;
	public GameObject StartUI;
	private UIButton mbtnGame;
	private UIButton mbtnCharge;
	private UIButton mbtnBug;
	private UIButton mbtnComplain;
	private UILabel mlbGame;
	private UILabel mlbCharge;
	private UILabel mlbBug;
	private UILabel mlbComplain;

	private UIButton mbtnClose;

	public GameObject ConversationUI;
	private UIButton mbtnSendC;
	public UIInput mContextInput;
	public UILabel mlblSpeak;
	public UIPanel mPanel;
	public UITable mTable;
	public UIGridItem mGMItem;
	public UIGridItem mPlayerItem;

	public GameObject EvaluationUI;
	public UILabel mlblTip;
	public UILabel mlblPlayerEva;
	private UIButton mbtnSendE;
	private UISprite mspGood;
	private UISprite mspMid;
	private UISprite mspBad;
	private UILabel mlbGood;
	private UILabel mlbMid;
	private UILabel mlbBad;
	private UISprite mspChoose;
	//通用成员
	public int mUIPage;
	public string mGMName;
	/// <summary>
	/// Y position, in table-local units, where the next chat bubble goes. It starts at 0 and each
	/// bubble subtracts its own height, so bubbles stack downward.
	/// </summary>
	public int offset = 0;

	#endregion


	public GMCCPanel() : base("GMCCPanel")
	{
		isPop = true;
		isHideMainView = true;
	}

	
	#region LIFECIRCLE_FUN

	/// <summary>
	/// Selected rating: 0 good, 1 mid, 2 bad, or -1 for none. SendEvaluation toggles it, and the
	/// evaluation send button acts only on 0 to 2.
	/// </summary>
	private int eva = -1;
	/// <summary>
	/// Static flag shared with dataFromGmcc. 0 means the next message that arrives with no panel
	/// should open one; 1 means an open has already been started.
	/// </summary>
	static int firstDo = 0;
	/// <summary>
	/// Static queue mapping incoming message text to GM name. It fills while no panel exists, and
	/// PlayFuseEffect replays and clears it. Being static, it outlives DestroyView.
	/// </summary>
	static DictionaryEx<string, string> oldStrList = new DictionaryEx<string, string>();

	public override void OnStart()
	{
		mbtnCloseMain = this.GetChild<UIButton>("UIFrame/CloseButton");
		StartUI = this.GetChild("UIRaid/StartUI");
		mbtnClose = this.GetChild<UIButton>("UIRaid/StartUI/CloseButton");
		mbtnGame = this.GetChild<UIButton>("UIRaid/StartUI/GameButton");
		mbtnCharge = this.GetChild<UIButton>("UIRaid/StartUI/RechargeButton");
		mbtnBug = this.GetChild<UIButton>("UIRaid/StartUI/BugButton");
		mbtnComplain = this.GetChild<UIButton>("UIRaid/StartUI/ComplainButton");
		mlbGame = this.GetChild<UILabel>("UIRaid/StartUI/GameButton/Label");
		mlbCharge = this.GetChild<UILabel>("UIRaid/StartUI/RechargeButton/Label");
		mlbBug = this.GetChild<UILabel>("UIRaid/StartUI/BugButton/Label");
		mlbComplain = this.GetChild<UILabel>("UIRaid/StartUI/ComplainButton/Label");
		ConversationUI = this.GetChild("UIRaid/ConversationUI");
		mbtnSendC = this.GetChild<UIButton>("UIRaid/ConversationUI/SendButton");
		// Starts disabled; CSendBtnCtrl turns it on from onChange once the speak label has text.
		mbtnSendC.isEnabled = false;
		mContextInput = this.GetChild<UIInput>("UIRaid/ConversationUI/PlayerSpeak");
		EventDelegate.Add(mContextInput.onChange, CSendBtnCtrl);
		mlblSpeak = this.GetChild<UILabel>("UIRaid/ConversationUI/PlayerSpeak/Label");
		mPanel = this.GetChild<UIPanel>("UIRaid/ConversationUI/SavedConversation");
		mTable = this.GetChild<UITable>("UIRaid/ConversationUI/SavedConversation/Table");
		mGMItem = this.GetChild<UIGridItem>("UIRaid/ConversationUI/SavedConversation/Table/GM");
		mPlayerItem = this.GetChild<UIGridItem>("UIRaid/ConversationUI/SavedConversation/Table/Player");
		EvaluationUI = this.GetChild("UIRaid/EvaluationUI");
		mlblTip = this.GetChild<UILabel>("UIRaid/EvaluationUI/Background1/Label");
		mlblPlayerEva = this.GetChild<UILabel>("UIRaid/EvaluationUI/PlayerEvaluation/Label");
		mspGood = this.GetChild<UISprite>("UIRaid/EvaluationUI/Good");
		mspMid = this.GetChild<UISprite>("UIRaid/EvaluationUI/Mid");
		mspBad = this.GetChild<UISprite>("UIRaid/EvaluationUI/Bad");
		mlbGood = this.GetChild<UILabel>("UIRaid/EvaluationUI/Good/Label");
		mlbMid = this.GetChild<UILabel>("UIRaid/EvaluationUI/Mid/Label");
		mlbBad = this.GetChild<UILabel>("UIRaid/EvaluationUI/Bad/Label");
		mspChoose = this.GetChild<UISprite>("UIRaid/EvaluationUI/Choose");
		mbtnSendE = this.GetChild<UIButton>("UIRaid/EvaluationUI/SendButton");
		// Stays disabled until SendEvaluation picks a rating.
		mbtnSendE.isEnabled = false;
		
		GUIManager.NormalAddLayer(this);
	}

	public override void OnShow(object data)
	{
		base.OnShow();
		string mg = data as string;
		// Null data, as when the view opens without a string, leaves the start page labels
		// unchanged.
		if (mg == null)
			return;
		string message = mg;
		string prefix = "#EXTE#regardRes#1#";
		// The prefix is cut by length only, so data must be at least that long. The rest must be a
		// ';' list of at least six fields, and fields[3] must join two texts with '#'. For example
		// "Game;Pay;Bug;Complain#Good;Mid;Bad" fills the four category labels and the good, mid
		// and bad labels.
		message = message.Substring(prefix.Length);

		string[] fields = UtilTools.Split(message, ';');
		mlbGame.text = fields[0];
		mlbCharge.text = fields[1];
		mlbBug.text = fields[2];
		string[] strComplain = UtilTools.Split(fields[3], '#');
		mlbComplain.text = strComplain[0];
		mlbGood.text = strComplain[1];
		mlbMid.text = fields[4];
		mlbBad.text = fields[5];
	}

	public override void OnClick(GameObject sender, object param)
	{
		if (sender == mbtnCloseMain.gameObject)
		{
			// Close steps back one page. From the conversation it returns to the start page, from
			// the evaluation it destroys the panel, and from the start page it hides the panel.
			if (mUIPage == 1)
			{
				mContextInput.enabled = false;
				ConversationUI.SetActive(false);
				StartUI.SetActive(true);
				mUIPage = 0;
			}
			else if (mUIPage == 2)
				GUIManager.DestroyView<GMCCPanel>();
			else
				this.Hiding();
		}
		else if (sender == mbtnClose.gameObject)
			this.Hiding();
		else if (sender == mbtnGame.gameObject)
		{
			// Each category button sends its own label text, which OnShow set from the server
			// string.
			SendRequest(mlbGame.text);
		}
		else if (sender == mbtnCharge.gameObject)
		{
			SendRequest(mlbCharge.text);
		}
		else if (sender == mbtnBug.gameObject)
		{
			SendRequest(mlbBug.text);
		}
		else if (sender == mbtnComplain.gameObject)
		{
			SendRequest(mlbComplain.text);
		}
		else if (sender == mbtnSendC.gameObject)
		{
			// Echoes the typed line locally as a player bubble, cloned from the template and
			// placed at the current offset.
			GameObject go = Object.Instantiate(mPlayerItem.gameObject) as GameObject;
			go.transform.parent = mTable.transform;
			Vector3 tPos = Vector3.zero;
			tPos.x = 0;
			tPos.y = offset;
			tPos.z = 0;
			go.transform.localPosition = tPos;
			go.transform.localScale = Vector3.one;
			go.SetActive(true);
			UIGridItem uigi = go.GetComponent<UIGridItem>();
			UIWidget ui = go.GetComponent<UIWidget>();
			if (ObjectManager.mRole != null)
			{
				ModelInfo info = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
				if (info != null)
				{
					int sex = info.iSex;
					int job = info.iJob;
					UISprite face = uigi.mScripts[1] as UISprite;
					if (face != null)
					{
						// Portrait index from job and sex: sex 1 gives 2*job-1 and any other value
						// gives 2*job, so job 3 maps to 5 or 6.
						int job_face = sex == 1 ? 2 * job - 1 : 2 * job;
						face.spriteName = UtilTools.StringBuilder("touxiang_job", job_face);
					}
				}
			}
			UILabel label = uigi.mScripts[2] as UILabel;
			if (label != null)
			{
				label.text = mlblSpeak.text;
			}
			UISprite back = uigi.mScripts[3] as UISprite;
			if (back != null)
			{
				// The background takes the label height, which is read after the text has been
				// set.
				back.height = label.height;
			}
			if (ui != null)
			{
				// Row height is the label height plus 56 (70 - 24 + 10). A 30-high label gives 86,
				// and offset drops by 86 so the next bubble starts below it.
				ui.height = 70 + label.height - 24 + 10;
				offset -= ui.height;
			}
			Vector3 vup = Vector3.zero;
			vup.x = 0;
			vup.y = 75;
			vup.z = 0;
			// The scroll panel first resets to y 75 with zero clip offset, then shifts if the
			// content no longer fits.
			mPanel.transform.localPosition = vup;
			mPanel.clipOffset = Vector2.zero;
			// When the stacked height exceeds the panel height minus the newest row, the panel
			// moves up and its clip offset moves down by the same amount. Example: with panel
			// height 400, row height 86 and offset -450, offFL is 50, so the panel goes to y 125
			// and clipOffset to y -50.
			if (-offset > mPanel.height - ui.height)
			{
				float offFL = -offset - mPanel.height;
				Vector3 godown = Vector3.zero;
				godown.x = 0;
				godown.y = offFL;
				godown.z = 0;
				mPanel.transform.localPosition += godown;
				Vector2 clipShift = Vector2.zero;
				clipShift.x = 0;
				clipShift.y = offFL;
				mPanel.clipOffset -= clipShift;
			}
			//发送对话信息		
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GMCC_MSG, new object[] { 0, WideString.ToWideString(mlblSpeak.text) });
			mContextInput.value = string.Empty;
		}
		else if (sender == mspGood.gameObject)
		{
			// Each rating sprite toggles its choice; clicking the chosen one again clears it.
			SendEvaluation(0, mspGood.gameObject);
		}
		else if (sender == mspMid.gameObject)
		{
			SendEvaluation(1, mspMid.gameObject);
		}
		else if (sender == mspBad.gameObject)
		{
			SendEvaluation(2, mspBad.gameObject);
		}
		else if (sender == mbtnSendE.gameObject)
		{
			// Nothing is sent until a rating is chosen.
			if (eva != 0 && eva != 1 && eva != 2)
				return;
			string vChooseType = string.Empty;
			switch (eva)
			{
				case 0:
					vChooseType = mlbGood.text;
					break;
				case 1:
					vChooseType = mlbMid.text;
					break;
				case 2:
					vChooseType = mlbBad.text;
					break;
			}
			// The vote carries the chosen rating's label text and the player's comment, for
			// example #EXTE#voteRes#Good#thanks, after which the panel is destroyed.
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GMCC_MSG, new object[] { 0, WideString.ToWideString("#EXTE#voteRes#" + vChooseType + "#" + mlblPlayerEva.text) });
			GUIManager.DestroyView<GMCCPanel>();
		}
	}
	//发送申请信息
	private void SendRequest(string sendStr)
	{
		// Asks for a conversation in the chosen category, then shows the conversation page and
		// enables typing. Setting mUIPage to 1 makes the frame close button return to the start
		// page.
		WideString wsRequest = WideString.ToWideString("#EXTE#con#" + sendStr);
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GMCC_MSG, new object[] { 0, wsRequest });
		mUIPage = 1;
		StartUI.SetActive(false);
		ConversationUI.SetActive(true);
		mContextInput.enabled = true;
		EvaluationUI.SetActive(false);
		
	}

	private void SendEvaluation(int e, GameObject go)
	{
		// Toggle: picking the current rating again hides the marker, sets eva to -1 and disables
		// sending. A different rating moves the marker onto that sprite's local position and
		// enables sending.
		if (eva == e)
		{
			mspChoose.gameObject.SetActive(false);
			eva = -1;
			mbtnSendE.isEnabled = false;
		}
		else
		{
			mspChoose.transform.localPosition = go.transform.localPosition;
			mspChoose.gameObject.SetActive(true);
			eva = e;
			mbtnSendE.isEnabled = true;
		}
	}

	private void CSendBtnCtrl()
	{
		// Reads the input's label rather than the input value; any non-empty text enables sending.
		string speakText = mlblSpeak.text;
		if (speakText == string.Empty || speakText == null || speakText.Length == 0)
		{
			mbtnSendC.isEnabled = false;
		}
		else
			mbtnSendC.isEnabled = true;
	}

	#endregion

	public override void OnDestroy()
	{       				

		// Drops the widget references before the base teardown runs.
		StartUI = null;			
		mbtnGame = null;		
		mbtnCharge = null;	
		mbtnBug = null;			
		mbtnComplain = null;	
		mbtnClose = null;		
		ConversationUI = null;	
		mbtnSendC = null;		
		mContextInput = null;	
		mlblSpeak = null;		
		mPanel = null;			
		mTable = null;			
		mGMItem = null;			
		mPlayerItem = null;	
		EvaluationUI = null;	
		mlblTip = null;
		mlblPlayerEva = null;
		mbtnSendE = null;		
		mspGood = null;			
		mspMid = null;			
		mspBad = null;			
		mspChoose = null;		
			

		base.OnDestroy();
	}

	private static void showGmccInfo_old(IView iview, GMCCPanel gpanel,string strContent, string strGMName)
	{
		// Replay path for queued messages. It always shows the conversation page, even for gmVote
		// text, and drops gmRegard text without adding a bubble.
		gpanel.StartUI.SetActive(false);
		gpanel.ConversationUI.SetActive(true);
		gpanel.EvaluationUI.SetActive(false);
		if (strContent.Contains("gmRegard"))
		{
			
			return;
		}

		showDaligoInfo(gpanel, strContent, strGMName);
	}

	private static void showGmccInfo(IView iview, GMCCPanel gpanel, string strContent, string strGMName)
	{
		// A gmVote message opens the evaluation page and takes its tip from the fourth '#'
		// segment. A leading '#' yields an empty first element, so "#EXTE#gmVote#tip" gives "tip".
		// Setting mUIPage to 2 makes the frame close button destroy the panel.
		if (strContent.Contains("gmVote")) // 评价
		{
			gpanel.StartUI.SetActive(false);
			gpanel.ConversationUI.SetActive(false);
			gpanel.EvaluationUI.SetActive(true);

			string[] contentParts = strContent.Split('#');
			gpanel.mlblTip.text = contentParts[3];
			gpanel.mUIPage = 2;
			return;
		}
		// Any other message shows the conversation page; gmRegard text stops here without a
		// bubble.
		gpanel.StartUI.SetActive(false);
		gpanel.ConversationUI.SetActive(true);
		gpanel.EvaluationUI.SetActive(false);
		if (strContent.Contains("gmRegard"))
		{

			return;
		}

		showDaligoInfo(gpanel, strContent,strGMName);
	}

	private static void showDaligoInfo(GMCCPanel gpanel, string strContent, string strGMName)
	{
		if (strContent.Contains("gmRegard"))
		{
			return;
		}
		// Builds a GM bubble from the GM template, laid out like the player bubble in OnClick. It
		// is placed at offset, offset drops by the label height plus 56, and the panel scrolls
		// when needed.
		GameObject go = CacheObjects.Instantiate(gpanel.mGMItem.gameObject) as GameObject;

		go.transform.parent = gpanel.mTable.transform;
		Vector3 tPos = Vector3.zero;
		tPos.x = 0;
		tPos.y = gpanel.offset;
		tPos.z = 0;
		go.transform.localPosition = tPos;
		go.transform.localScale = Vector3.one;
		go.SetActive(true);
		UIGridItem uigi = go.GetComponent<UIGridItem>();
		UIWidget ui = go.GetComponent<UIWidget>();
		UILabel name = uigi.mScripts[0] as UILabel;
		if (name != null)
		{
			// A name equal to the UI10068 text is shown as it is. Any other name is stored in
			// mGMName, shown with a "[GM] " prefix, and enables the input so the player can reply.
			if (strGMName == TextManager.GetUIString("UI10068"))
			{
				name.text = strGMName;
			}
			else
			{
				gpanel.mGMName = strGMName;
				(uigi.mScripts[0] as UILabel).text = UtilTools.StringBuilder("[GM] ", strGMName);
				gpanel.mContextInput.enabled = true;
			}					
		}
		UILabel label = uigi.mScripts[2] as UILabel;
		if (label != null)
		{
			label.text = strContent;
		}
		UISprite back = uigi.mScripts[3] as UISprite;
		if (back != null)
		{
			back.height = label.height;
		}
		if (ui != null)
		{
			ui.height = 70 + label.height - 24 + 10;
			gpanel.offset -= ui.height;
		}
		tPos.x = 0;
		tPos.y = 75f;
		tPos.z = 0;
		gpanel.mPanel.transform.localPosition = tPos;
		gpanel.mPanel.clipOffset = Vector2.zero;
		if (-gpanel.offset > gpanel.mPanel.height - ui.height)
		{
			float offFL = -gpanel.offset - gpanel.mPanel.height;
			tPos.x = 0;
			tPos.y = offFL;
			tPos.z = 0;
			gpanel.mPanel.transform.localPosition += tPos;
			Vector2 clipShift = Vector2.zero;
			clipShift.x = 0;
			clipShift.y = offFL;
			gpanel.mPanel.clipOffset -= clipShift;
		}
		// Makes the prefab visible again if it was hidden, so the new bubble can be seen.
		if (gpanel.UIprefab.activeSelf == false)
		{
			gpanel.UIprefab.SetActive(true);
		}
	}

	private static void CallGmccPanelShow_old(IView iview, string strContent, string strGMName)
	{
		// Ignores views that are not a GMCCPanel.
		GMCCPanel pPnl = iview as GMCCPanel;
		if (pPnl == null)
			return;

		showGmccInfo_old(iview, pPnl, strContent, strGMName);
	}

	//处理接受信息
	private static void CallCallPushDrinkInvite(IView view, params object[] args)
	{
		if (args != null)
		{
			string strContent = args[0] as string;
			string strGMName = args[1] as string;
			GMCCPanel pPnl = view as GMCCPanel;
			if (pPnl == null)
				return;
			// Regard strings keep an open conversation as it is, otherwise return to the start
			// page, and then replay any queued messages. Other strings are shown directly.
			if (strContent.Contains("regardRes"))
			{
				if (pPnl.ConversationUI.activeSelf == false)
				{
					pPnl.StartUI.SetActive(true);
					pPnl.ConversationUI.SetActive(false);
					pPnl.EvaluationUI.SetActive(false);
					pPnl.mUIPage = 0;
				}
				PlayFuseEffect(pPnl);
			}
			else
			{
				showGmccInfo(view, pPnl, strContent, strGMName);
			}
		}
	}

	private static void CallGmccPanelShow(string strContent, string strGMName)
	{
		// A newly created view receives the string in OnShow, which fills the category and rating
		// labels. An existing view keeps its labels and only gets the callback.
		if (GUIManager.HasView<GMCCPanel>() == false)
		{
			GUIManager.ShowView<GMCCPanel>(strContent);
		}

		GUIManager.CallViewFunc<GMCCPanel>(CallCallPushDrinkInvite, strContent, strGMName);
	}

	private static void PlayFuseEffect(params object[] args)
	{
		// Replays each queued message into the conversation in index order through the old display
		// path, then empties the queue so nothing shows twice.
		GMCCPanel pPnl = args[0] as GMCCPanel;
		
		if (oldStrList.Count != 0)
		{
			for (int i = 0; i < oldStrList.Count; i++)
			{
				CallGmccPanelShow_old(pPnl, oldStrList.GetKey(i), oldStrList[oldStrList.GetKey(i)]);
			}
			oldStrList.Clear();
		}
	}

	public static void CalldataFromGmcc(IView view, params object[] args)
	{
		if (args != null)
		{
			string strContent = args[0] as string;
			string strGMName = args[1] as string;
			GMCCPanel pPnl = view as GMCCPanel;
			if (pPnl == null)
				return;

			// The message that opened the panel is already queued, so a non-vote message is
			// replayed along with the rest. A vote discards the queue and opens the evaluation
			// page.
			if (strContent.Contains("gmVote") == false)
			{
				PlayFuseEffect(pPnl);						
			}
			else
			{

				oldStrList.Clear();
				showGmccInfo(null, pPnl, strContent, strGMName);
			}
			firstDo = 1;
		}		
	}

	public static void dataFromGmcc(string strContent, string strGMName)
	{
		// Strings containing "#EXTE#regard" go to CallGmccPanelShow; all others are chat, vote or
		// gmRegard messages.
		if (strContent.Contains("#EXTE#regard") == false)
		{
			if (GUIManager.HasView<GMCCPanel>() == false)
			{
				// An empty queue means no open is pending, so this message triggers opening the
				// panel. Later messages that arrive while firstDo is 1 and no panel exists only
				// wait in the queue for PlayFuseEffect.
				if (oldStrList.Count == 0)
				{
					firstDo = 0;
				}
				oldStrList.Add(strContent, strGMName);
				if (firstDo == 0)
				{
					if (GUIManager.HasView<GMCCPanel>() == false)
					{
						GUIManager.ShowView<GMCCPanel>();
					}
					GUIManager.CallViewFunc<GMCCPanel>(CalldataFromGmcc, strContent, strGMName);
					firstDo = 1;
				}
			}
			else
			{
				// With a panel already present, any queued messages are discarded and the new one
				// is shown directly.
				oldStrList.Clear();
				GMCCPanel pPnl = GUIManager.GetView<GMCCPanel>("GMCCPanel");
				showGmccInfo(null, pPnl, strContent, strGMName);
			}
		}
		else
		{
			CallGmccPanelShow(strContent, strGMName);
		}
	}
}
