/*
 * Sign-up panel for bounty instances, built on SecretEnterPanel. QueryServerData asks for the list
 * of the current mParam.type. OnResolveQueryServer reads the open counts, the available scenes,
 * the first-enter data and the scenes allowed for raids, then rebuilds the item grid. Selecting an
 * item enables the raids button only for the three AWARD types, and only when the scene is in the
 * raids list. The enter and raids handlers both refuse scenes missing from secretDatas and show a
 * failure text instead. Raid results come back through OnResolveSweepServer, which passes them to
 * SecretRaidsPanel.
 */
using System.Collections.Generic;
using SysUtils;
using UnityEngine;

/// <summary>
/// 悬赏副本报名界面
/// </summary>
public class SecretAwardEnterPanel : SecretEnterPanel
{
    public const string NAME = "SecretAwardEnterPanel";

    protected int maxCount_open;//开个了个最大次数
    protected int surplusCount_open;//开个了个剩余次数

    private UIButton mRaids;

    /// <summary>
    /// Scene ids, held as strings, for which raids are allowed. OnResolveQueryServer sets this and
    /// CheckIsContain searches it.
    /// </summary>
    private string[] raidsDatas;

    public SecretAwardEnterPanel()
    {
        m_PrefabId = NAME;
        isHideMainView = true;
        uiFlag = UIFlag.OnlyExcludeBackGround;
    }

    public override void OnStart()
    {
        base.OnStart();

        mRaids = GetChild<UIButton>("Controll/raids");
        // The raids button starts disabled, and only OnSelectedItem enables it.
        mRaids.isEnabled = false;
    }

	/// <summary>
	/// Clicks on the raids button are handled here. Every other click goes to the base panel.
	/// </summary>
	public override void OnClick(GameObject sender, object param)
	{
        if (mRaids.gameObject == sender)
        {
            OnClickRaidsHandler();
        }
        else
        {
            base.OnClick(sender, param);
        }
	}

    /// <summary>
    /// Fills a pooled prompt with the FAILED style and the UI30108 and UI16009 texts, then adds it
    /// to the SystemText view. If the pool returns null, nothing is shown.
    /// </summary>
    void OnCallSystemText(IView view, params object[] args)
    {
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            PromptType msg = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
            if (msg != null)
            {
                msg.top = false;
                msg.title = TextManager.GetUIString("UI30108");
                msg.content = TextManager.GetString("UI16009");
                msg.style = PromptType.Style.FAILED;
                systemText.AddText(msg);
            }
        }
    }

    /// <summary>
    /// Has three outcomes. With no selection, an OK prompt shows UI16010. If the selected scene is
    /// not in secretDatas, the failure text is shown, opening SystemText first if needed. Otherwise
    /// a QUERY_SCENE request is sent with sub-command 6 and the scene id.
    /// </summary>
    protected void OnClickRaidsHandler()
    {
        SecretItem _item = SecretItem.GetSelectedItem();
        if (_item != null && _item.data != null)
        {
            if (!this.secretDatas.ContainsKey(_item.data.sceneId))
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                return;
            }
            GameCommand.SendCustom((uint)CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, 6, _item.data.sceneId);
        }
        else
        {
            PromptType msg = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
            if (msg != null)
            {
                msg.layer = 3;
                msg.title = string.Empty;
                msg.content = TextManager.GetUIString("UI16010");
                msg.style = PromptType.Style.OK;
                GUIManager.ShowView<SystemPrompt>(msg);
            }
        }
    }

    protected override List<SecretItemVo> GetSecretItems()
    {
        return SecretManager.GetSecretList(mParam.type);
    }

    /// <summary>
    /// Applies the same scene check as the raids handler, and also refuses while the scene mode is
    /// NationWarFight. The request carries sub-command 3, the panel type and the scene id. With no
    /// selection, nothing happens.
    /// </summary>
    protected override void OnClickEnterHandler(GameObject go = null)
    {
        SecretItem _item = SecretItem.GetSelectedItem();
        if (_item != null && _item.data != null)
        {
            if (!this.secretDatas.ContainsKey(_item.data.sceneId))
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                return;
            }

            if (NationData.GetSceneMode() == SceneMode.NationWarFight)
            {
                SystemText.ShowNoneSystemText(TextManager.GetString("sys_secret_scene_17"));
                return;
            }
            GameCommand.SendCustom((uint)CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, 3, (int)mParam.type, _item.data.sceneId);
        }
    }

    protected override void QueryServerData()
    {
        GameCommand.SendCustom((uint)CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE,1,(int)mParam.type);
    }

    /// <summary>
    /// Passes the remaining count first and the maximum second to UI16007; remaining 2 of maximum 5
    /// gives (2, 5).
    /// </summary>
    protected override void SetLabelInfo()
    {
        if (mLabNum != null)
        {
            mLabNum.text = TextManager.GetString("UI16007", surplusCount_open, maxCount_open);
        }
    }

    /// <summary>
    /// Requests more openings for the current type with sub-command 2. The reply is read by
    /// OnReciveAddData.
    /// </summary>
    protected override void OnClickAddHandler()
    {
        GameCommand.SendCustom((uint)CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, 2, (int)mParam.type);
    }

    /// <summary>
    /// The first int is a kind id. Only kind 2 carries a new remaining count, but the label is
    /// refreshed for every kind.
    /// </summary>
    protected override void OnReciveAddData(VarList args, int index)
    {
        int id = args.GetInt(index++);
        if (id == 2)
        {
            surplusCount_open = args.GetInt(index++);
        }
        SetLabelInfo();
    }

    /// <summary>
    /// Only the three AWARD types, with a role object present, show the raids button; other types
    /// hide it. When mRole is null for an AWARD type, the button keeps its previous visibility and
    /// enabled state.
    /// </summary>
    protected override void OnSelectedItem(SecretItem item)
    {
        base.OnSelectedItem(item);
        if (mParam.type == SecretManager.SecretType.AWARD_CANGBIN || mParam.type == SecretManager.SecretType.AWARD_NAJIN || mParam.type == SecretManager.SecretType.AWARD_NIBAO)
        {
            if (ObjectManager.mRole != null)
            {
                mRaids.gameObject.SetActive(true);
                // raidsDatas comes from OnResolveQueryServer, which sets it before it builds the
                // items, so it is set whenever an item can be selected.
                mRaids.isEnabled = CheckIsContain(item.data.sceneId);
            }
        }
        else
        {
            mRaids.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Compares by string, so scene id 12 matches the entry "12" but not "012" or " 12".
    /// </summary>
    private bool CheckIsContain(int sceneId)
    {
        for (int i = 0; i < raidsDatas.Length; i++)
        {
            if (raidsDatas[i] == sceneId.ToString())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reply order is remaining count, maximum count, scenes string, first-enter string, then raids
    /// string. Reset runs before InitItemGrid so the grid is rebuilt from the new secretDatas after
    /// it passes through ResloveActive.
    /// </summary>
    protected override void OnResolveQueryServer(VarList args, int index)
    {
        surplusCount_open = args.GetInt(index++);
        maxCount_open = args.GetInt(index++);
        string scenes = args.GetString(index++);
        secretFirstEnter = args.GetString(index++);
        secretDatas = UtilTools.FormatSceneKey(scenes);
        string raids = args.GetString(index++);
        raidsDatas = UtilTools.FormatStringDot(raids);
        Reset();
        InitItemGrid(ResloveActive(secretDatas));
        SetLabelInfo();
    }

    /// <summary>
    /// The help id is the panel name, an underscore and the type, so each type gets its own help
    /// id.
    /// </summary>
    protected override void OnShowHelpView()
    {
        string contentID = UtilTools.StringBuilder(NAME, "_", mParam.type);
        GUIManager.ShowView<HelpPanel>(contentID);
    }

    /// <summary>
    /// Leaves index on the first reward value so SecretRaidsPanel can read the id/grade pairs
    /// itself from the same list.
    /// </summary>
    protected override void OnResolveSweepServer(VarList args, int index)
    {
        int sceneId = args.GetInt(index++);
        long exp = args.GetInt64(index++);
        long copper = args.GetInt64(index++);
        surplusCount_open = args.GetInt(index++);
        maxCount_open = args.GetInt(index++);
        // The server sends a flat count of values. Each reward is an id/grade pair, so 6 values
        // give rewardCount = 3 items.
        int rewardCount = args.GetInt(index++) / 2;
        if (!GUIManager.HasView<SecretRaidsPanel>()) {
            GUIManager.ShowView<SecretRaidsPanel>();
        }
        // The eight arguments are passed in this order because OnCallSecretRaidsPanel unpacks them
        // by position.
        GUIManager.CallViewFunc<SecretRaidsPanel>(OnCallSecretRaidsPanel, sceneId, exp, copper, surplusCount_open, maxCount_open, rewardCount, index, args);
    }

    /// <summary>
    /// Returns early unless exactly 8 arguments arrive. The casts unbox exactly, so exp and copper
    /// must arrive as long and the rest as int, as OnResolveSweepServer sends them. After filling
    /// the raids panel, this panel's own count label is refreshed.
    /// </summary>
    void OnCallSecretRaidsPanel(IView view, params object[] arge)
    {
        if (arge == null || arge.Length != 8)
        {
            return;
        }
        int sceneId = (int)arge[0];
        long exp = (long)arge[1];
        long copper = (long)arge[2];
        surplusCount_open = (int)arge[3];
        maxCount_open = (int)arge[4];
        int rewardCount = (int)arge[5];
        int index = (int)arge[6];
        VarList args = (VarList)arge[7];
        SecretRaidsPanel panel = view as SecretRaidsPanel;
        if (panel != null)
        {
            panel.SetInfo(sceneId, exp, copper, surplusCount_open, maxCount_open, rewardCount, index, args);
            SetLabelInfo();
        }
    }

    public override void OnDestroy()
    {
        mRaids = null;
        base.OnDestroy();
    }
}
