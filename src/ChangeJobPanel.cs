/*
 * A popup for choosing a new job with an item. OnCreate names the config XML, and OnConfigLoaded
 * parses it into changeJobDataManager. OnShow asks the server for the current change state, binds
 * the role's Resource and Level properties, and looks up the cost and day count for the passed
 * item. The server's state reply calls GetOriginalModelInfoList, which builds the job list and
 * fills the grid. A grid click stores mSelectedInfo, and the OK button checks ingots against the
 * cost before sending the begin-change request; OnHide removes the bindings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Change Job Panel
/// </summary>
public class ChangeJobPanel : IView
{
    private const string NAME = "ChangeJobPanel";

    private UIButton mCloseBtn;
    private UIButton mChangeJobBtn;
    private UIButton mCancelBtn;
    private UIButton mHelpBtn;

    private UILabel mChangeJobDiscLabel;
    private UIGrid mJobsUIGrid;
    private UISprite mSelectedFrame;

    private ChangeJobDataManager changeJobDataManager = new ChangeJobDataManager();
    private int moneyCost;
    private int changeJobDay;
    private ModelInfo mOriginalInfo;
    private ModelInfo mSelectedInfo;
    private PackItemInfo info;
    /// <summary>
    /// Copied from the config's mIsJob5 for the current item. When true, only job 5 is offered and
    /// the grid is shifted.
    /// </summary>
    private bool mIsLongXi = false;
    /// <summary>
    /// Holds the grid item currently showing its Selected frame, so the next selection can hide it.
    /// </summary>
    List<Transform> mTransList = new List<Transform>();
    /// <summary>
    /// Index 0 is the original job, which the grid grays out and selection ignores; the later
    /// entries are candidate jobs.
    /// </summary>
    List<ModelInfo> mChangeJobDataList = new List<ModelInfo>();
    /// <summary>
    /// Starts at 1 and is updated by OnLevelChanged. The cost lookup compares it against the config
    /// level thresholds.
    /// </summary>
    private int Level = 1;
    public ChangeJobPanel()
        : base(NAME)
    {
        bBlur = true;
        isHideMainView = true;
        bEarlyZ = true;
        isPop = true;
        bAdaptUIZ = true;
    }
    public override void OnStart()
    {
        mCloseBtn = this.GetChild<UIButton>("Bg/CloseBtn");
        mChangeJobBtn = this.GetChild<UIButton>("Controller/OKBtn");
        mCancelBtn = this.GetChild<UIButton>("Controller/CancelBtn");
        mHelpBtn = this.GetChild<UIButton>("Help");
        mChangeJobDiscLabel = this.GetChild<UILabel>("Controller/LabelText");
        mSelectedFrame = this.GetChild<UISprite>("Controller/RoleJobPanel/Grid/Item/Selected");


        if (mSelectedFrame != null)
        {
            mSelectedFrame.gameObject.SetActive(false);
        }

        mJobsUIGrid = this.GetChild<UIGrid>("Controller/RoleJobPanel/Grid");
        if (mJobsUIGrid != null)
        {
            mJobsUIGrid.enabled = true;
            // Each grid cell is drawn by OnUpdateChangeJobUIGridItemData, and clicks go to
            // OnSelectGridItem.
            mJobsUIGrid.BindCustomCallBack(OnUpdateChangeJobUIGridItemData);
            mJobsUIGrid.SelectItem = OnSelectGridItem;
            mJobsUIGrid.StartCustom();
        }
    }


    /// <summary>
    /// 绑定角色模型变化
    /// </summary>
    /// <param name="sceneObj">主角</param>
    private void ModelInfoChanged(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        String resource = String.Empty;
        // mOriginalInfo is updated only when the role reports a Resource value.
        // GetOriginalModelInfoList dereferences it, so this must have run before the server's
        // state reply arrives.
        if (sceneObj.QueryPropString("Resource", ref resource))
            mOriginalInfo = RoleConfigManager.GetModelInfo(resource);
    }


    /// <summary>
    /// Called from the state reply handler; it rebuilds the list from scratch on each reply.
    /// </summary>
    public void GetOriginalModelInfoList()
    {
        mChangeJobDataList.Clear();


        // If the role's current model already has the original job, that model is used. Otherwise
        // the original job's model is looked up with the same sex.
        if (mOriginalInfo.iJob == ChangeJobHandleServerMsg.originalJob)
        {
            mChangeJobDataList.Add(mOriginalInfo);
        }
        else
        {
            mChangeJobDataList.Add(RoleConfigManager.GetModelInfo(ChangeJobHandleServerMsg.originalJob, mOriginalInfo.iSex));
        }



        // With originalJob 0 only the first entry is listed. Candidates from RoleConfigManager are
        // filtered by mIsLongXi: normal mode drops job 5, and the job 5 mode keeps only job 5.
        if (mChangeJobDataList.Count != 0 && ChangeJobHandleServerMsg.originalJob != 0)
        {
            List<ModelInfo> optionalJobList = RoleConfigManager.GetNewModelInfoList(ChangeJobHandleServerMsg.originalJob, mOriginalInfo.iSex);
            if (optionalJobList.Count > 0)
            {
                for (int i = 0; i < optionalJobList.Count; i++)
                {
                    if (!mIsLongXi)
                    {
                        if (optionalJobList[i].iJob != 5)
                        {
                            mChangeJobDataList.Add(optionalJobList[i]);
                        }
                    }
                    else
                    {
                        if (optionalJobList[i].iJob == 5)
                        {
                            mChangeJobDataList.Add(optionalJobList[i]);
                        }
                    }
                }
            }
        }
        OnUpdateChangeJobData();
    }


    private void OnUpdateChangeJobData()
    {
        mJobsUIGrid.ClearCustomGrid();
        if (mChangeJobDataList.Count > 0)
        {
            for (int i = mChangeJobDataList.Count, ie = 0; ie < i; ++ie)
            {
                // In the job 5 mode the list is filtered again, so the original entry at index 0
                // appears only if it is also job 5.
                if (!mIsLongXi)
                {
                    mJobsUIGrid.AddCustomData(mChangeJobDataList[ie]);
                }
                else
                {
                    if (mChangeJobDataList[ie].iJob == 5)
                    {
                        mJobsUIGrid.AddCustomData(mChangeJobDataList[ie]);
                    }
                }
            }

            mJobsUIGrid.UpdateCustomView();
        }
    }


    /// <summary>
    /// 特殊处理UIGrid项
    /// </summary>
    private void OnUpdateChangeJobUIGridItemData(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null) return;

        ModelInfo modelinfo = item.oData as ModelInfo;
        if (modelinfo == null) return;

        UISprite mBgSprite = item.mScripts[0] as UISprite;
        UISprite mJobTextureSprite = item.mScripts[2] as UISprite;
        if (mBgSprite == null || mJobTextureSprite == null) return;

        // In the job 5 mode the grid is moved to a fixed x while keeping its current y.
        if (mIsLongXi)
        {
            Vector3 position = Vector3.zero;
            position.x = -4.19f;
            position.y = mJobsUIGrid.transform.localPosition.y;
            position.z = 0;
            mJobsUIGrid.transform.localPosition = position;
        }


        // Each job has one picture per sex: job 3 with sex 1 uses pic_5, and any other sex uses
        // pic_6.
        if (modelinfo.iSex == 1)
        {
            mJobTextureSprite.spriteName = UtilTools.StringBuilder("pic_", (modelinfo.iJob * 2 - 1).ToString());
            mJobTextureSprite.MakePixelPerfect();
        }
        else
        {
            mJobTextureSprite.spriteName = UtilTools.StringBuilder("pic_", (modelinfo.iJob * 2).ToString());
            mJobTextureSprite.MakePixelPerfect();
        }

        if (modelinfo != null)
        {
            // The original job and the job currently held are grayed out; OnSelectGridItem rejects
            // the same two.
            if (modelinfo.iJob == mChangeJobDataList[0].iJob || modelinfo.iJob == ChangeJobHandleServerMsg.mCurrentJobIndex)
            {
                mBgSprite.color = Color.gray;
                mJobTextureSprite.color = Color.gray;
            }
        }
    }


    /// <summary>
    /// 选择转职模型
    /// </summary>
    private void OnSelectGridItem(int iSelectIndex, bool active, bool select)
    {
        // Only events that both activate and select are handled; deselect callbacks return here.
        if (!active || !select)
        {
            return;
        }

        ModelInfo selectModelInfo = mJobsUIGrid.GetSelected() as ModelInfo;
        if (selectModelInfo != null)
        {
            // Clicking the original or the current job leaves the previous selection unchanged.
            if (selectModelInfo.iJob == mChangeJobDataList[0].iJob || selectModelInfo.iJob == ChangeJobHandleServerMsg.mCurrentJobIndex)
            {
                return;
            }

            // The previously marked item's Selected frame is hidden before the new one is marked,
            // so only one frame shows.
            if (mTransList.Count != 0)
            {
                for (int i = 0; i < mTransList.Count; i++)
                {
                    mTransList[i].Find("Selected").gameObject.SetActive(false);
                }
                mTransList.Clear();
            }
            Transform item = mJobsUIGrid.GetSelectedItem();
            if (item != null)
            {
                item.Find("Selected").gameObject.SetActive(true);
                mTransList.Add(item);
                mSelectedInfo = selectModelInfo;

            }
        }
    }


    public override void OnShow(object arge)
    {
        base.OnShow(arge);

        //1.切换面板时请求最新数据
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHANGE_RACE, (int)ChangeJobMsgDefine.ChangeJobClientMsgToServer.CS_CHANGE_RACE_STATE);

        //2.绑定角色模型信息变化
        if (ObjectManager.mRole != null)
        {

            // The reply to the state request calls GetOriginalModelInfoList, which needs the
            // mOriginalInfo that this Resource binding supplies.
            BindPropManager.BindProp(ObjectManager.mRole, "Resource", this.ModelInfoChanged, true);
            BindPropManager.BindProp(ObjectManager.mRole, "Level", OnLevelChanged, true);
        }
        // 3.传参
        info = arge as PackItemInfo;
        // The item is kept because SendMsgToServer sends its itemId. Without a PackItemInfo
        // argument, no cost or day count is loaded and the label is left unchanged.
        if (info != null)
        {
            GetChangeJobConfigDataInfo(info);
        }
    }

    public override void OnCreate(object arge)
    {
        this.SetConfig(UtilTools.StringBuilder(ResourceDefine.XMLPath, "chengejobclient"));
    }
    public override void OnConfigLoaded(VarStore store)
    {
        // The XML is the second entry of the loaded store.
        TextAsset xml = store[1] as TextAsset;
        store.Collect();
        if (xml != null)
        {
            changeJobDataManager.InitChangeJobData(xml.bytes);
        }
    }


    private void OnLevelChanged(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        sceneObj.QueryPropInt("Level", ref Level);
    }

    private void GetChangeJobConfigDataInfo(PackItemInfo packItemInfo)
    {
        ChangeJobDataManager.ChangeJobConfigInfo changeJobInfo = changeJobDataManager.GetChangeJobConfigInfoByID(packItemInfo.itemId);
        if (changeJobInfo != null)
        {
            changeJobDay = changeJobInfo.day;
            mIsLongXi = changeJobInfo.mIsJob5;
            int index = -1;
            // Picks the first threshold at or above the player's level, e.g. thresholds 30, 60,
            // 100 with level 60 give index 1. Above every threshold the index stays -1, and
            // moneyCost keeps its previous value, 0 on a first show.
            for (int i = changeJobInfo.level.Count, ie = 0; ie < i; ++ie)
            {
                if (Level <= changeJobInfo.level[ie])
                {
                    index = ie;
                    break;
                }
            }
            if (index != -1)
            {
                moneyCost = changeJobInfo.capitalSilver[index];
            }
            OnShowChangJobCostLabel();
        }
    }

    private void OnShowChangJobCostLabel()
    {
        if (mChangeJobDiscLabel != null)
        {
            // The UIchangerace002 format takes the cost as argument 0 and the day count as
            // argument 1.
            mChangeJobDiscLabel.text = string.Format(TextManager.GetUIString("UIchangerace002"), moneyCost, changeJobDay);
        }
    }
    public override void OnClick(GameObject sender, object param)
    {
        long count = 0;
        // The cost is compared against the MIngot balance from MoneyData.
        count = Instance.Get<MoneyData>().MIngot;
        if (sender.Equals(mChangeJobBtn.gameObject))
        {
            if (mSelectedInfo == null)
            {
                SystemText.ShowMsgTips(TextManager.GetString("UIchangerace013"), PromptType.Style.OK);
                return;
            }
            // A balance that is too low opens a prompt whose OK goes to the shop. Any existing
            // SystemPrompt is destroyed first, so only one prompt is shown.
            if (moneyCost > count)
            {
                //提示是否跳转到充值界面
                string text = string.Empty;
                text = TextManager.GetUIString("UIpay000022");
                PromptType mType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                mType.layer = 3;
                mType.title = TextManager.GetUIString("UI50022");
                mType.content = text;
                mType.style = PromptType.Style.CANCEL;
                mType.callback_ok = ConfirmGoToShop;
                if (GUIManager.HasView<SystemPrompt>())
                {
                    GUIManager.DestroyView<SystemPrompt>();
                }
                GUIManager.ShowView<SystemPrompt>(mType);
            }
            else
            {
                // A normal change is sent straight away. The job 5 change asks for confirmation
                // first and is sent from ConfirmToLongXi.
                if (!mIsLongXi)
                {
                    SendMsgToServer();
                }
                else
                {
                    //提示是否确定飞升
                    string text = string.Empty;
                    text = TextManager.GetUIString("ui_longxichangeJob_text");
                    PromptType mType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                    mType.layer = 3;
                    mType.title = TextManager.GetUIString("ui_longxichangeJob_title");
                    mType.content = text;
                    mType.style = PromptType.Style.CANCEL;
                    mType.callback_ok = ConfirmToLongXi;
                    if (GUIManager.HasView<SystemPrompt>())
                    {
                        GUIManager.DestroyView<SystemPrompt>();
                    }
                    GUIManager.ShowView<SystemPrompt>(mType);
                }
            }
        }
        else if (sender.Equals(mCancelBtn.gameObject)
            || sender.Equals(mCloseBtn.gameObject))
        {
            if (GUIManager.HasView<ChangeJobPanel>())
            {
                GUIManager.DestroyView<ChangeJobPanel>();
            }
        }
        else if (sender.Equals(mHelpBtn.gameObject))
        {
            // HelpPanel is given this panel's NAME.
            GUIManager.ShowView<HelpPanel>(NAME);
        }
    }


    /// <summary>
    /// 充值确认事件
    /// </summary>
    private void ConfirmGoToShop(PromptType data)
    {
        GUIManager.ShowView<global::ShopUIPanel>();
    }

    /// <summary>
    /// 飞升确认事件
    /// </summary>
    private void ConfirmToLongXi(PromptType data)
    {
        SendMsgToServer();
    }

    //向服务端发送消息
    private void SendMsgToServer()
    {
        // Sends the begin-change code with the selected job, the item id and the day count, then
        // closes the panel. OnClick makes sure mSelectedInfo is set before this runs.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHANGE_RACE, (int)ChangeJobMsgDefine.ChangeJobClientMsgToServer.CS_CHANGE_RACE_BEGIN_CHANGE, mSelectedInfo.iJob, info.itemId, changeJobDay);
        GUIManager.DestroyView<ChangeJobPanel>();
    }

    public override void OnHide()
    {
        base.OnHide();

        // Unbinding stops ModelInfoChanged and OnLevelChanged from running while the panel is
        // hidden.
        BindPropManager.UnBindProp(ObjectManager.mRole, "Resource", this.ModelInfoChanged);
        BindPropManager.UnBindProp(ObjectManager.mRole, "Level", OnLevelChanged);

    }
    public override void OnDestroy()
    {
        mCloseBtn = null;
        mChangeJobBtn = null;
        mCancelBtn = null;
        mHelpBtn = null;

        mChangeJobDiscLabel = null;
        mJobsUIGrid = null;
        mSelectedFrame = null;

        mOriginalInfo = null;
        mSelectedInfo = null;
        info = null;

        // The lists are emptied rather than set to null, because they are created together with
        // the panel.
        mTransList.Clear();
        mChangeJobDataList.Clear();
        base.OnDestroy();
    }
}
