/*
 * Base screen for choosing a secret scene: it loads background textures, builds a scrollable row
 * of SecretItem cards, tracks the selected card and exchanges custom messages with the server.
 * OnShow calls QueryServerData, which is empty here, and registers OnReciveSecret for
 * CLIENT_CUSTOMMSG_QUERY_SCENE. OnHide unregisters it, so replies are handled only while the panel
 * is shown. OnReciveSecret reads a sub-type and dispatches to virtual handlers, most of which are
 * empty in this class. secretDatas, secretFirstEnter and GetSecretItems are read but never filled
 * here, so a derived class has to supply them before InitItemGrid or OnSelectedItem runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class SecretEnterPanel : IView
{
    protected UIButton mEnter;
	protected UIButton mClose;
	protected UIButton mAddBtn;
	protected UILabel mLabNum;
	protected UILabel mlabInfo;
	protected NGUIGrid mGrid;
	protected GameObject mItem;
	protected GameObject mLight;
	protected UIButton mHelpBtn;
	protected UILabel mfirstLabel;
	protected List<SecretItem> mListSecretItems;
	protected AngleScrollView angleScrollView;
	protected UITexture background;
    protected UITexture UpFlower;
    protected UITexture BottomFlower;
    protected int mMaxCheckPointIndex;
    protected int curShowSceneId = -1;
	/// <summary>
	/// The same dictionary is handed to each SecretItem; a scene missing from it is shown locked.
	/// </summary>
	protected Dictionary<int, int> secretDatas;//这里的每个秘境的星级，这个0级代表没有捡满
	protected string secretFirstEnter;
	public const string NAME = "SecretEnterPanel";

    protected SecretParam mParam;
    
    /// <summary>
    /// Sub-message codes read right after the header. SECRET_SCENE_QUERY is 1 and each later member
    /// counts up by one, so the member order fixes every numeric value.
    /// </summary>
    public enum SecretSecondMsg{
        SECRET_SCENE_QUERY = 1,
        SECRET_SCENE_ADD,
        SECRET_SCENE_IN,
        SECRET_SCENE_OUT, 
        SECRET_SCENE_NPC_QUANTITY,
        SECRET_SCENE_SWEEP,
        SECRET_SCENE_SCORE_INFO,
        SECRET_SCENE_ELITE_POS,
        SECRET_SCENE_ELITE_KILLED,
        SECRET_SCENE_PET_TIME,
        SECRET_SCENE_GET_AWARD,
        SECRET_SCENE_SHOW_RESULT,
        SECRET_SCENE_TREASURE_INFO, //宝物数量
        SECRET_SCENE_TREASURE_SHOW, //在选图版块 显示一个宝物位置
        SECRET_SCENE_COUNT_DOWN,
        SECRET_SCENE_END_NOW,
        SECRET_SCENE_SHOW_AWARD_RESULT, //奖励副本结算
    }

	/// <summary>
	/// Passes an empty view name and marks the view full-screen with a 1280 by 720 mask size.
	/// </summary>
	public SecretEnterPanel () : base(string.Empty)
	{
		this.bEarlyZ = true;
		Vector3 size = Vector3.zero;
		size.x = 1280;
		size.y = 720;
		maskSize = size;
        bFullScreenView = true;
	}

    public override void OnStart()
    {
		mListSecretItems = new List<SecretItem>();
		mEnter = GetChild<UIButton>("Controll/enter");
		mClose = GetChild<UIButton>("Controll/close");
		mAddBtn = GetChild<UIButton>("Controll/addNum");
		mLabNum = GetChild<UILabel>("Controll/labNum");
		mfirstLabel = GetChild<UILabel>("Controll/firstLabel");
		mfirstLabel.gameObject.SetActive(false);
		mlabInfo = GetChild<UILabel>("Controll/labInfo");
		mHelpBtn = GetChild<UIButton>("Controll/helpBtn");
		background = GetChild<UITexture>("Background");
        UtilTools.SetMainTexture(background, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/mijingbeijing"));
        UpFlower = GetChild<UITexture>("Background/UpFlower");
        UtilTools.SetMainTexture(UpFlower, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/shuimobianshang"));

        BottomFlower = GetChild<UITexture>("Background/BottomFlower"); 
        UtilTools.SetMainTexture(BottomFlower, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/shuimobianxia"));

		UIPanel panel = GetChild<UIPanel>("ScrollView");
		panel.alpha = 0f;
		angleScrollView = GetChild<AngleScrollView>("ScrollView");
		// The drag hook and angleScrollView are static on SecretItem, so they are shared by every
		// card; SecretItem.Destory clears them again in OnHide.
		angleScrollView.onDragFinished = SecretItem.OnDragFinished;
		SecretItem.angleScrollView = angleScrollView;
		mGrid = GetChild<NGUIGrid>("ScrollView/UIGrid");
		mItem = mGrid.transform.FindChild("Item").gameObject;
		// The template item stays inactive; each SecretItem clones it under the same parent and
		// activates the clone.
		mItem.SetActive(false);
		
    }

    public override void OnShow()
    {
        base.OnShow();
		// A derived class overrides QueryServerData to send its request; the reply arrives through
		// OnReciveSecret.
		QueryServerData();
		CustomSystem.RegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, OnReciveSecret);
    }

	public override void OnShow (object arge)
	{
        // mParam may be null when shown without arguments, so this class checks it before
        // reading mParam.type.
        mParam = arge as SecretParam;
		OnShow();
	}

	protected virtual void QueryServerData()
	{
		
	}

	protected void OnReciveSecret(SysUtils.VarList args)
	{
		// The sub-type sits at index 2. Index is advanced past it, so each handler starts reading
		// its own fields at 3.
		int index = 2;
		int type = args.GetInt(index++);
		SecretSecondMsg type2 = (SecretSecondMsg)type;
	
		switch(type2)
		{
		case SecretSecondMsg.SECRET_SCENE_QUERY:
			OnResolveQueryServer(args, index);
			break;
		case SecretSecondMsg.SECRET_SCENE_ADD:
			OnReciveAddData(args, index);
			break;
		case SecretSecondMsg.SECRET_SCENE_IN:
			OnReciveInSecretScene(args, index);
			break;
		case SecretSecondMsg.SECRET_SCENE_OUT:
			// SECRET_SCENE_OUT and any code not listed in this switch are ignored.
			break;
		case SecretSecondMsg.SECRET_SCENE_SWEEP:
			OnResolveSweepServer(args, index);
			break;
		case SecretSecondMsg.SECRET_SCENE_SCORE_INFO:

			// The message is copied into a VarList from GetVarList, and that copy is what
			// SecretOverPanel receives.
			SysUtils.VarList temp = SysUtils.VarList.GetVarList ();
			temp.Copy (args);
			GUIManager.ShowView<SecretOverPanel>(temp);	
			break;
		case SecretSecondMsg.SECRET_SCENE_GET_AWARD:
			OnGetFirstAwardSuccess(args, index);
			break;
		}
	}

	protected virtual void OnReciveInSecretScene(SysUtils.VarList args, int index)
    {
        // Entering a scene just closes this panel; derived classes can add more.
        Hiding();
    }
	
	protected virtual void OnReciveAddData(SysUtils.VarList args, int index)
	{
	}

    public override void OnHide()
    {
        base.OnHide();
        // The null checks cover hiding before OnStart has assigned the textures.
        if(background != null)
        {
            background.material = null;
        }
        if(UpFlower != null)
        {
            UpFlower.material = null;
        }
        if(BottomFlower != null)
        {
            BottomFlower.material = null;
        }
		// Reset destroys every card, so the next show needs InitItemGrid again to rebuild the row.
		Reset();
		SecretItem.Destory();
		CustomSystem.UnRegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, OnReciveSecret);
    }

	protected void Reset()
	{
		// The list is null before OnStart and after OnDestroy; null entries are skipped.
		if(mListSecretItems != null)
		{
            foreach(var item in mListSecretItems)
            {
				if (item != null)
				{
					item.Destroy();
				}
            }
            mListSecretItems.Clear();
		}
	}

	protected virtual void OnResolveSweepServer(SysUtils.VarList args, int index)
	{

	}

	protected virtual void OnResolveQueryServer(SysUtils.VarList args, int index)
	{

	}

	protected virtual void OnGetFirstAwardSuccess(SysUtils.VarList args, int index)
	{
		// A status of 0 means success, and the scene id follows. Example: fields [..., GET_AWARD,
		// 0, 2001] mark scene 2001.
		int success = args.GetInt(index++);
		if (success == 0)
		{
			int sceneId = args.GetInt(index++);
			SecretItem data = GetSecretItemById(sceneId);
			if (data == null)
				return;
			// A star value of 4 is above three, which SecretFirstStarPanel's OnShow maps to the
			// UI110004 label with its button disabled. OnSelectedItem then refreshes this panel's
			// labels for the card.
			data.SecretSceneStar = 4;
			OnSelectedItem(data);

			// SystemText is opened first if needed, so CallViewFunc has a view on which to run
			// OnCallSystemText.
			if (!GUIManager.HasView<SystemText>())
			{
				GUIManager.ShowView<SystemText>();
			}
			GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UI19027"));

		}
	}



	protected virtual List<SecretItemVo> GetSecretItems()
	{
		return null;
	}

	protected virtual SecretItem GetSecretItemById(int sceneId)
	{
		// Linear search: the first card with a matching scene id is returned, null entries are
		// skipped, and no match gives null.
		foreach (var item in mListSecretItems)
		{
			if (item == null)
				continue;
			if (item.data.sceneId == sceneId)
			{
				return item;
			}
		}
		return null;
	}

	//设置选中
	protected void InitItemGrid(SecretItemVo maxPoint)
	{
		// Selection rule: with no param, or a target scene of 0, the card for maxPoint is chosen;
		// otherwise the card matching mParam.targetSceneId is chosen. If nothing matches, the
		// first card is used, e.g. target 0 with maxPoint null selects card 0.
		SecretItem data; 
        SecretItem selected = null;
		// GetSecretItems returns null in this class, so a derived class has to override it before
		// this loop can run.
		var secretVo = GetSecretItems();
		foreach (var item in secretVo)
		{
			data = new SecretItem(item, mItem, secretDatas, OnSelectedItem, OnClickEnterHandler, OnShowAwardInfos);
            if(mParam == null || mParam.targetSceneId == 0)
            {
                if(maxPoint != null && maxPoint.sceneId == item.sceneId)
                {
                    selected = data;
                }
            }
            else
            {
                if(data.data.sceneId == mParam.targetSceneId)
                {
                    selected = data;
                }
            }
			mListSecretItems.Add(data);
		}
        if(selected == null)
        {
            if(mListSecretItems.Count > 0)
            {
                selected = mListSecretItems[0];
            }
        }
		SecretItem.SetSelectedItem(selected);
		// After the grid lays out its cards, OnDragFinished with float.MaxValue as strength
		// springs the panel to the selected card and runs the selection callback.
		mGrid.onReposition = () =>
		{
			SecretItem.OnDragFinished(float.MaxValue);
		};
		mGrid.Reposition();
	}

	protected virtual void OnShowAwardInfos(SecretItem data)
	{

	}

	protected virtual void OnSelectedItem(SecretItem item)
	{
        // The info text key is built from the scene id, e.g. scene 2001 gives "Award_Secret_2001".
        mlabInfo.text = TextManager.GetString(UtilTools.StringBuilder("Award_Secret_", item.data.sceneId));
		
		// open is true when the scene id's text appears anywhere in secretFirstEnter. It then
		// hides the count label, shows the first-entry label and, for the two types below, hides
		// the add button.
		var open = secretFirstEnter.IndexOf(item.data.sceneId.ToString()) > -1;
        // The add button is toggled only for ALONE and AWARD_CANGBIN; for other types it keeps its
        // current state.
        if (mParam != null && (mParam.type == SecretManager.SecretType.ALONE
            || mParam.type == SecretManager.SecretType.AWARD_CANGBIN))
        {
            mAddBtn.gameObject.SetActive(!open);
        }
		mLabNum.gameObject.SetActive(!open);
		mfirstLabel.gameObject.SetActive(open);
        
        
        // curShowSceneId holds the card last shown and stays -1 until a card is selected.
        curShowSceneId = item.data.sceneId;
	}

	protected virtual void SetLabelInfo()
	{

	}

	/// <summary>
	/// Returns the scene with the highest minLevel among those present in dic. When mParam gives
	/// both a min and a max level, only scenes from GetSecretListLevel for that type and range are
	/// considered; otherwise every key of dic is looked up. The comparison is strict, so ties keep
	/// the earlier item: minLevels 30, 50, 50 return the first 50. A null dic returns null.
	/// </summary>
	protected SecretItemVo ResloveActive(Dictionary<int, int> dic)
	{
        if (dic == null)
		{
			return null;
		}

        SecretItemVo maxItem = null;
		SecretItemVo tempVo = null;
        if (mParam != null && mParam.maxLevel != 0 && mParam.minLevel != 0)
		{
            var dataList = SecretManager.GetSecretListLevel(mParam.type, mParam.minLevel, mParam.maxLevel);
			for (int i = 0; i < dataList.Count; i++)
			{
                tempVo = dataList[i];
                if (dic.ContainsKey(tempVo.sceneId))
                {
                    if(maxItem == null)
					{
                        maxItem = tempVo;
					}
					else
					{
                        if(maxItem.minLevel < tempVo.minLevel)
						{
							maxItem = tempVo;
						}
					}
				}
			}
		}
		else
		{
			foreach (var item in dic.Keys)
			{
				tempVo = SecretManager.GetDataBySceneId(item);

                if(maxItem == null)
				{
                    maxItem = tempVo;
				}
				else
				{
                    if(maxItem.minLevel < tempVo.minLevel)
					{
						maxItem = tempVo;
					}
				}
			}
		}
		return maxItem;
	}

    public override void OnClick(GameObject sender, object param)
    {
        if (mClose.gameObject == sender)
        {
			// Closing also calls GUIBackManager.ShowBack before hiding.
			GUIBackManager.ShowBack();
            Hiding();
        }
        else if (mEnter.gameObject == sender)
        {
            // The enter button passes null, while cards pass their own GameObject through the same
            // handler.
            OnClickEnterHandler(null);
        }
        else if (mAddBtn.gameObject == sender)
        {
            OnClickAddHandler();
        }
        else if (mHelpBtn.gameObject == sender)
        {
            OnShowHelpView();
        }
    }

	protected virtual void OnShowHelpView()
	{

	}
	
    private void OnGetFirstAward(GameObject sender)
    {
        if (!GUIManager.HasView<SecretFirstStarPanel>())
        {
            GUIManager.ShowView<SecretFirstStarPanel>(SecretItem.GetSelectedItem());
        }
    }

	protected virtual void OnClickAddHandler()
	{
		
	}

	protected virtual void ConfirmBuy(PromptType data)
	{
	}

	protected virtual void OnClickEnterHandler(GameObject go = null)
	{
	}

    private void OnCallSystemText(IView view, params object[] args)
    {
        // Exactly one argument is expected: the message text.
        if (args == null || args.Length != 1)
        {
            return;
        }
        SystemText ui = view as SystemText;
        if (ui != null)
        {
            // The PromptType comes from PoolManager; if none is returned, no message is added.
            var prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            if (prompt != null)
            {
                prompt.top = false;
                prompt.title = TextManager.GetUIString("UI30108");
                prompt.content = (string)args[0];
                prompt.style = PromptType.Style.SUCCESS;
                ui.AddText(prompt);
            }
        }
    }

	protected void OnClickRaidsHandler()
	{
		SecretItem temp = SecretItem.GetSelectedItem();
		if (temp != null && temp.data != null)
		{
			// A scene that is not in secretDatas is not swept; the UI16009 text is shown instead
			// and no request is sent.
			if (!secretDatas.ContainsKey(temp.data.sceneId))
			{
				if (!GUIManager.HasView<SystemText>())
				{
					GUIManager.ShowView<SystemText>();
				}
				GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UI16009"));
				return ;
			}
            // The reply comes back through OnReciveSecret as SECRET_SCENE_SWEEP and goes on to
            // OnResolveSweepServer.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, (int)SecretSecondMsg.SECRET_SCENE_SWEEP, temp.data.sceneId);
        }
		else
		{
			// With no selected card, a SystemPrompt with the UI16010 text is shown instead.
			var prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			if (prompt != null)
			{
                prompt.layer = 3;
				prompt.title = string.Empty;
				prompt.content = TextManager.GetUIString("UI16010");
				prompt.style = PromptType.Style.OK;
				GUIManager.ShowView<SystemPrompt>(prompt);
			}
		}
	}
	
	public override void OnDestroy()
	{
		mEnter = null;
		mClose = null;
		mAddBtn = null;
		mLabNum = null;
		mlabInfo = null;
		mGrid = null;
		mItem = null;
		mLight = null;
		mHelpBtn = null;
		mfirstLabel = null;
		// Reset runs before the list is nulled, so each card's GameObject is destroyed first.
		Reset();
		mListSecretItems = null;
		angleScrollView = null;
		background = null;
        UpFlower = null;
        BottomFlower = null;
		// secretDatas is emptied but the reference is kept.
		if (secretDatas != null)
		{
			secretDatas.Clear();
		}

        mParam = null;

		base.OnDestroy();
	}
}
