/*
 * Entry panel for pet secret realms, built on SecretEnterPanel. OnStart binds the controls, the
 * background textures and the angle scroll view, and QueryServerData asks for the realm list. The
 * reply in OnResolveQueryServer stores the remaining time and the open scenes, then rebuilds the
 * item grid from the pet realms of the player's nation. Entering checks that the selected scene is
 * open and that the game is not in nation-war mode.
 */
using UnityEngine;
using System.Collections.Generic;
using SysUtils;

public class SecretPetEnterPanel : SecretEnterPanel
{
    public const string NAME = "SecretPetEnterPanel";

    /// <summary>
    /// Remaining time in seconds, shown through UtilTools.TimeFormat in the count label.
    /// </summary>
    protected int time;

    #region //MonoBehaviour

    public SecretPetEnterPanel()
    {
        m_PrefabId = NAME;
        isHideMainView = true;
        uiFlag = 2;
    }
    #endregion

    public override void OnStart()
    {
        mListSecretItems = new List<SecretItem>();
        mEnter = this.GetChild<UIButton>("Controll/enter");
        mClose = this.GetChild<UIButton>("Controll/close");
        mAddBtn = this.GetChild<UIButton>("Controll/addNum");
        mLabNum = this.GetChild<UILabel>("Controll/labNum");
        mHelpBtn = this.GetChild<UIButton>("Controll/helpBtn");
        mlabInfo = this.GetChild<UILabel>("Controll/labInfo");
        background = GetChild<UITexture>("Background");
        UtilTools.SetMainTexture(background, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/mijingbeijing"));

        UpFlower = GetChild<UITexture>("Background/UpFlower");
        UtilTools.SetMainTexture(UpFlower, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/shuimobianshang"));
        BottomFlower = GetChild<UITexture>("Background/BottomFlower");
        UtilTools.SetMainTexture(BottomFlower, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/shuimobianxia"));

        UIPanel panel = GetChild<UIPanel>("ScrollView");
        // The scroll view panel starts fully transparent.
        panel.alpha = 0;
        angleScrollView = this.GetChild<AngleScrollView>("ScrollView");
        angleScrollView.onDragFinished = SecretItem.OnDragFinished;
        // SecretItem keeps the scroll view in a static field, so the most recently started entry
        // panel owns it.
        SecretItem.angleScrollView = angleScrollView;
        mGrid = this.GetChild<NGUIGrid>("ScrollView/UIGrid");
        mItem = mGrid.transform.FindChild("Item").gameObject;
        // The Item child serves as a template and stays hidden.
        mItem.SetActive(false);
    }

    protected override void QueryServerData()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, (int)SceneCommitType.SSCT_QUERY_LIST_SCENE_ALL, (int)CountStyle.COUNT_SECRET);
    }

    protected override  void SetLabelInfo ()
    {
        if (mLabNum != null)
        {
            mLabNum.text = TextManager.GetString("UI16015", UtilTools.TimeFormat(time));
        }
    }

    protected override void OnReciveAddData(VarList args, int index)
    {
        int key = args.GetInt(index++);
        // The time is updated only for COUNT_SECRET replies, but the label is refreshed for every
        // reply.
        if (key == (int)CountStyle.COUNT_SECRET)
        {
            time = args.GetInt(index++);
        }

        SetLabelInfo();
    }

    protected override void OnResolveQueryServer(VarList args, int index)
    {
        time = args.GetInt(index++);
        // Layout after the header: time, a skipped count flag, then a string that FormatSceneKey
        // turns into the open-scene map. Reset runs before the grid is rebuilt from the active
        // scenes.
        index++;//是否开启计数
        string parm = args.GetString(index++);
        secretDatas = UtilTools.FormatSceneKey(parm);
        Reset();
        InitItemGrid(ResloveActive(secretDatas));
        SetLabelInfo();
    }

    protected override List<SecretItemVo> GetSecretItems()
    {
        List<SecretItemVo> lstSecretItemVo = SecretManager.GetSecretList(SecretManager.SecretType.PET);
        List<SecretItemVo> result = new List<SecretItemVo>();
        for (int i = 0; i < lstSecretItemVo.Count; i++)
        {
            // Without a role, no realm passes the nation filter and the list comes back empty.
            if (ObjectManager.mRole != null)
            {
                SecretItemVo item = lstSecretItemVo[i];
                if (item.nation == ObjectManager.mRole.Nation)
                {//区分阵营显示
                    result.Add(item);
                }
            }
        }
        return result;
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mClose.gameObject == sender)
        {
            GUIBackManager.ShowBack();
            Hiding();
        }
        else if (mEnter.gameObject == sender)
        {
            OnClickEnterHandler();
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

    protected override void OnShowHelpView()
    {
        GUIManager.ShowView<HelpPanel>(NAME);
    }

    protected override void OnSelectedItem(SecretItem item)
    {
        if (mlabInfo != null)
        {
            mlabInfo.text = TextManager.GetString(UtilTools.StringBuilder("Award_Secret_", item.data.sceneId));
        }
    }

    private void OnCallSystemText(IView view, params object[] args)
    {
        SystemText winow = view as SystemText;
        if (winow != null)
        {
            PromptType data = PoolManager.PopObject<PromptType>(MemoryType.PromptType);
            data.top = false;
            data.title = TextManager.GetUIString("UI30108");
            data.content = TextManager.GetString("UI16009");
            data.style = PromptType.Style.FAILED;
            winow.AddText(data);
        }
    }

    protected override void OnClickEnterHandler(GameObject go = null)
    {
        if (SecretItem.GetSelectedItem() != null && SecretItem.GetSelectedItem().data != null)
        {
            // A selected scene missing from the server's open-scene map shows a failure prompt in
            // SystemText, creating that view first if needed, and nothing is sent.
            if (!secretDatas.ContainsKey(SecretItem.GetSelectedItem().data.sceneId))
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                return;
            }
            // In nation-war fight mode only a system message is shown. Otherwise the enter request
            // is sent with the selected scene id.
            if (NationData.GetSceneMode () == SceneMode.NationWarFight)
            {
				SystemText.ShowNoneSystemText(TextManager.GetString("sys_secret_scene_17"));
            }
            else
            {
                OnEnterSecret(null);
            }
        }
    }

    private void OnEnterSecret(PromptType type)
    {
        SecretItem item = SecretItem.GetSelectedItem();
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, (int)SceneCommitType.SSCT_QUERY_SCENE_IN, (int)CountStyle.COUNT_SECRET, item.data.sceneId);
    }

    protected override void OnClickAddHandler()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, (int)SceneCommitType.SSCT_QUERY_INFOR_ADD_EXTENDINFO, (int)ExtendType.SET_MONSTER);
    }
}
