/*
 * Runs a popup where the player compares three appearance variants of one pet and confirms a
 * switch to another one. OnShow takes a PetInfoVo, maps its current model type to a highlighted
 * slot, and builds one PetModelShowClass per slot node. Each helper fills its labels, works out
 * the model name, position, scale and rotation from pet configuration, and then loads the model
 * asynchronously. The three click areas only change mSelectPos and re-parent the slot nodes. The
 * confirm button either opens a rebirth prompt, opens a paid-change prompt, or sends the player to
 * the shop. A listener on PetDataManager closes the panel when the pet's ChangeSurfaceIndex
 * property changes to a value that differs from the type the panel was opened with.
 */
using System;
using UnityEngine;
using ZenvaLor;
using ZenvaLor.Interface;


public class PetChangeModelPanel : IView
{
    /// <summary>
    /// Close button; a click on it destroys the panel straight away, like the cancel button.
    /// </summary>
    private GameObject mbtnClose;

    /// <summary>
    /// Slot container for the Left variant; it is handed to a PetModelShowClass, which moves it
    /// between ModelNode and backNode.
    /// </summary>
    private GameObject mLeftNode;

    private GameObject mMidNode;

    private GameObject mRightNode;
    private GameObject mModeNode;
    private GameObject mBackNode;

    /// <summary>
    /// Invisible hit areas over the three slots; OnClick tells them apart by reference equality
    /// with the sender.
    /// </summary>
    private GameObject mLeftClickObj;
    private GameObject mMidClickObj;
    private GameObject mRightClickObj;

    private GameObject mbtnSure;
    private GameObject mbtnCancal;

    private PetModelShowClass mLeftShow;
    private PetModelShowClass mMidShow;
    private PetModelShowClass mRightShow;

    /// <summary>
    /// The slot the player has highlighted. It starts as Right, and OnShow overwrites it from the
    /// pet's current model type. It keeps Right only when SelectType matches none of its cases.
    /// </summary>
    private PetPosType mSelectPos = PetPosType.Right;
    /// <summary>
    /// The model type the pet had when the panel opened. The confirm button compares against it,
    /// and the property-change listener uses it to tell when the server has applied a change.
    /// </summary>
    private PetInfoVo.ModeChageType mPetModelType;

    /// <summary>
    /// Unique id sent with the rebirth command; it is filled by GetPetInfo during OnShow, so it is
    /// empty until then.
    /// </summary>
    private string mPetUid = string.Empty;
    private string mPetId = string.Empty;

    /// <summary>
    /// Cool time passed to ButtonCoolTimerManager.Click for every slot and confirm click; when
    /// Click returns false, the click is ignored.
    /// </summary>
    float btnCoolTime = 0.3f;

    /// <summary>
    /// Slot positions. The values 0 to 2 are only used through the switch statements below and
    /// never as array indexes.
    /// </summary>
    public enum PetPosType
    {
        Left  =0,
        Mid=1,
        Right=2,
    }
    public PetChangeModelPanel()
        : base("PetChangeModelPanel")
    {
        isPop = true;
        bHideModel = false;
        bAdaptUIZ = true;
        isHideMainView = true;
    }

    public override void OnStart()
    {
        // Caches every child lookup once; all later handlers compare the sender against these
        // references.
        mbtnClose = GetChild("backNode/CloseButton");

        mLeftNode = GetChild("ModelNode/LeftNode");

        mMidNode = GetChild("ModelNode/MidNode");

        mRightNode = GetChild("ModelNode/RightNode");

        mModeNode = GetChild("ModelNode");

        mBackNode = GetChild("backNode");

        mLeftClickObj = GetChild("backNode/BlackSprite/leftClick");
        mMidClickObj = GetChild("backNode/BlackSprite/MidClick");
        mRightClickObj = GetChild("backNode/BlackSprite/rightClick");
        mbtnSure = GetChild("backNode/ActivateBtn");
        mbtnCancal = GetChild("backNode/CancalBtn");


      
    }

    public override void OnShow(object arge)
    {
        // A null argument, or one that is not a PetInfoVo, closes the panel at once, so no slot
        // helpers are built.
        if (arge != null)
        {
            PetInfoVo fValue = arge as PetInfoVo;
            if (fValue != null)
            {
                // Order matters here: mSelectPos must be set before SetModelParent reads it, and
                // the helpers must exist before ShowThreeModel and SetModelParent use them.
                SelectType(fValue.mModelType, ref mSelectPos);
                CreateModelsInfo();
                ShowThreeModel(fValue.petID);
                SetModelParent();
                // Stores the ids and current type for the confirm flow and the change listener.
                GetPetInfo(fValue.uniqueID, fValue.petID, fValue.mModelType);
                //--listen
                PetDataManager mpetData = Instance.Get<PetDataManager>();
                if (mpetData != null && mpetData.onViewChangeDelegate != null)
                {
                    // Subscribes here and unsubscribes in OnDestroy, so the callback stays active
                    // only while the panel exists.
                    mpetData.onViewChangeDelegate.AppendCalls(new UserDelegate.OnCallBack(on_view_object_property_change));
                }
            }
            else
            {
                GUIManager.DestroyView<PetChangeModelPanel>();
            }
        }
        else
        {
            GUIManager.DestroyView<PetChangeModelPanel>();
        }
        
    }
    void CreateModelsInfo()
    {
        // Each helper takes ownership of one slot node; OnDestroy releases all three.
        mLeftShow = new PetModelShowClass(mLeftNode);
        mMidShow = new PetModelShowClass(mMidNode);
        mRightShow = new PetModelShowClass(mRightNode);
    }

    void GetPetInfo(string fUid, string fId, PetInfoVo.ModeChageType fType)
    {
        mPetId = fId;
        mPetUid = fUid;
        mPetModelType = fType;
    }

    void ShowThreeModel(string fPetId)
    {
        // The same pet id is shown in all three slots; only the slot type decides which
        // configuration entries and model each one uses.
        mLeftShow.ShowModelInfo(PetPosType.Left, fPetId);
        mMidShow.ShowModelInfo(PetPosType.Mid, fPetId);
        mRightShow.ShowModelInfo(PetPosType.Right, fPetId);
    }

    void SetModelParent()
    {
        // Exactly one slot, the selected one, is parented under backNode, which moves it visually
        // on top; the other two go back under ModelNode. Each call also runs RefreshModel, so all
        // three slots hide for one frame.
        switch (mSelectPos)
        {
            case PetPosType.Left:
                mLeftShow.SetModelNodeParent(true,mBackNode,mModeNode);
                mMidShow.SetModelNodeParent(false,mBackNode,mModeNode);
                mRightShow.SetModelNodeParent(false,mBackNode,mModeNode);
                break;
            case PetPosType.Mid:
                mLeftShow.SetModelNodeParent(false, mBackNode, mModeNode);
                mMidShow.SetModelNodeParent(true, mBackNode, mModeNode);
                mRightShow.SetModelNodeParent(false, mBackNode, mModeNode);
                break;
            case PetPosType.Right:
                mLeftShow.SetModelNodeParent(false, mBackNode, mModeNode);
                mMidShow.SetModelNodeParent(false, mBackNode, mModeNode);
                mRightShow.SetModelNodeParent(true, mBackNode, mModeNode);
                break;
            default: break;
        }
    }
    void SetSelectType(PetPosType fType)
    {
        mSelectPos = fType;
    }
    /// <summary>
    /// Maps the pet's model type to a slot: Normal to Left, Mid to Mid, High to Right. For any
    /// other value the ref argument keeps what the caller put in.
    /// </summary>
    void SelectType(PetInfoVo.ModeChageType fInfo, ref PetPosType fSelectPos)
    {
        switch (fInfo)
        {
            case PetInfoVo.ModeChageType.Normal:
                fSelectPos = PetPosType.Left;
                break;
            case PetInfoVo.ModeChageType.Mid:
                fSelectPos = PetPosType.Mid;
                break;
            case PetInfoVo.ModeChageType.High:
                fSelectPos = PetPosType.Right;
                break;
            default:break;
        }
    }

    /// <summary>
    /// Maps a slot to the index used for consumption and offset configuration: Left gives 1, Mid
    /// gives 2, Right gives 0. For any other value fIdx keeps its incoming value.
    /// </summary>
    void SelectIndex(PetPosType fInfo, ref int fIdx)
    {
        switch (fInfo)
        {
            case PetPosType.Left :
                fIdx = 1;
                break;
            case PetPosType.Mid:
                fIdx = 2;
                break;
            case PetPosType.Right:
                fIdx = 0;
                break;
            default: break;
        }
    }

    public override void OnHide()
    {

    }

    public override void OnDestroy()
    {
        // Drops the cached node references; after this the panel must not receive clicks.
        mbtnSure = null;
        mbtnCancal = null;
        mBackNode = null;
        mModeNode = null;

        mLeftNode = null;
        mMidNode = null;
        mRightNode = null;
        mbtnClose = null;
        // Each helper destroys its own idle timer before its reference is cleared.
        if (mLeftShow != null)
        {
            mLeftShow.OnDestroy();
            mLeftShow = null;
        }
        if (mMidShow != null)
        {
            mMidShow.OnDestroy();
            mMidShow = null;
        }
        if (mRightShow != null)
        {
            mRightShow.OnDestroy();
            mRightShow = null;
        }
        PetDataManager mpetData = Instance.Get<PetDataManager>();
        if (mpetData != null && mpetData.onViewChangeDelegate != null)
        {
            mpetData.onViewChangeDelegate.RemoveCalls(new UserDelegate.OnCallBack(on_view_object_property_change));
        }
        base.OnDestroy();
        // After the base teardown, shows the main UI of the pet panel again if that panel is still
        // open.
        PetPanel mpetPanel = GUIManager.GetView("PetPanel") as PetPanel;
        if(mpetPanel!=null )
            mpetPanel.ShowMainUI();
    }
    public override void OnCreate(object arge)
    {
        // Sets the panel background texture from the UI texture folder.
        SetTexture(UtilTools.StringBuilder(ResourceDefine.UITexPath,"BackGrounds/jihuobeijingguang"));
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnClose)
        {
            GUIManager.DestroyView<PetChangeModelPanel>();
        }
        else if (sender == mLeftClickObj)
        {
            // The same guard appears on each slot and on confirm, so repeated clicks within
            // btnCoolTime do nothing.
            if (!Instance.Get<ButtonCoolTimerManager>().Click(sender, btnCoolTime))
                return;
            SetSelectType(PetPosType.Left);
            // Selecting a slot only changes the highlight; nothing is sent until confirm is
            // pressed.
            SetModelParent();
        }
        else if (sender == mMidClickObj)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(sender, btnCoolTime))
                return;
            SetSelectType(PetPosType.Mid);
            SetModelParent();
        }
        else if (sender == mRightClickObj)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(sender, btnCoolTime))
                return;
            SetSelectType(PetPosType.Right);
            SetModelParent();
        }
        else if (sender == mbtnSure)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(sender, btnCoolTime))
                return;
            // Recomputes the slot for the pet's current type. Example: the pet is Normal, so the
            // current slot is Left; if the player also selected Left, the "same model" text is
            // shown and nothing happens.
            PetPosType fSelectPos = PetPosType.Right;
            SelectType(mPetModelType, ref fSelectPos);
            if (mSelectPos == fSelectPos)
            {
                SystemText.ShowNoneSystemText(TextManager.GetString("ui_petChangeModel_sameModel"));
                return;
            }
            // Choosing the Right slot never checks ingots here; it goes through the rebirth prompt
            // instead.
            if (mSelectPos == PetPosType.Right)
            {
                TipChangeRelifeMode();
                return;
            }
            int fidx = 0;
            //新模式
            SelectIndex(mSelectPos, ref fidx);
            //消耗对应的元宝
            int fConsume = PetConfigManager.GetChangeModelConsume(mPetId, fidx);
            // The int cost is widened to long so it can be compared with the long ingot balance.
            long fV = fConsume;
            long fMyIngot = Instance.Get<MoneyData>().MIngot;
            if (fMyIngot >= fV)
            {
                TipConsumeYuanBao(fV);
                return;
            }
            else
            {
                ShowNeedBuy();
            }
            
        }
        else if (sender == mbtnCancal)
        {
            GUIManager.DestroyView<PetChangeModelPanel>();
        }
    }

    public void on_view_object_property_change(params object[] args)
    {
        // The arguments are read by position as an int key, an int id and a property name; a
        // shorter array or different types would throw here.
        int ickey = (int)args[0];
        int keyid = (int)args[1];
        string key = (args[2]).ToString();
        // Only events with key 12 are handled; the key and id are then used to look up the view
        // object on the game client.
        if (ickey.Equals(12))
        {
            IGameViewObj lViewObj = Instance.Get<Game>().mGameClient.GetViewObj(ickey, keyid);
            if (lViewObj != null)
            {
                string config = String.Empty;
                lViewObj.QueryPropString("Config", ref config);

                // Only changes to ChangeSurfaceIndex matter. If the new value differs from the
                // type captured in OnShow, the change has been applied and the panel closes.
                if (key.Equals("ChangeSurfaceIndex"))
                {
                    int fData = 0;
                    lViewObj.QueryPropInt("ChangeSurfaceIndex", ref fData);
                    if (!((int)mPetModelType).Equals(fData))
                    {
                        GUIManager.DestroyView<PetChangeModelPanel>();
                    }
                }
            }
        }
    }

    void TipChangeRelifeMode()
    {
        // The format string is used as is, with no arguments.
        string fDesString = string.Format(TextManager.GetUIString("ui_petChangeModel_relifeModel"));
        // Prompt data comes from the object pool and is filled in before SystemPrompt is shown;
        // confirming calls RelifeChangeConfirm.
        PromptType fPt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        fPt.style = PromptType.Style.CANCEL;
        fPt.layer = 3;
        fPt.title = string.Empty;
        fPt.callback_ok = RelifeChangeConfirm;
        fPt.content = fDesString;
        GUIManager.ShowView<SystemPrompt>(fPt);
    }
    void RelifeChangeConfirm(PromptType data)
    {
        // Sends the rebirth command with index 0, the same value SelectIndex gives for the Right
        // slot.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_REBIRTH, 5,mPetUid,0);
    }

    void TipConsumeYuanBao(long useYuanBao)
    {
        // The cost is inserted into the localized text as format argument {0}.
        string fDesString = string.Format(TextManager.GetUIString("ui_petChangeModel_useYuanBao"), useYuanBao);
        PromptType fPt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        fPt.style = PromptType.Style.CANCEL;
        fPt.layer = 3;
        fPt.title = string.Empty;
        fPt.callback_ok = BuyConfirm;
        fPt.content = fDesString;
        GUIManager.ShowView<SystemPrompt>(fPt);
    }

    /// <summary>
    /// Recomputes the index from mSelectPos when the player confirms, not when the prompt opened,
    /// so the slot highlighted at that moment is the one sent.
    /// </summary>
    void BuyConfirm(PromptType data)
    {
        int fIdex = 0;
        SelectIndex(mSelectPos, ref fIdex);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_REBIRTH, 5, mPetUid, fIdex);
    }

    private void ShowNeedBuy()
    {
        // Explains that ingots are short and offers the shop; confirming opens ShopUIPanel.
        string fpaystr = string.Empty;
        fpaystr = TextManager.GetUIString("UIpay000022");
        PromptType fpt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        fpt.layer = 3;
        fpt.title = TextManager.GetUIString("UI50022"); ;
        fpt.content = fpaystr;
        fpt.style = PromptType.Style.CANCEL;
        fpt.callback_ok = delegate(PromptType data)
        {
            GUIManager.ShowView<ShopUIPanel>();
        };
        // Closes any open SystemPrompt first, so the new prompt replaces it instead of stacking on
        // it.
        if (GUIManager.HasView<SystemPrompt>())
            GUIManager.DestroyView<SystemPrompt>();
        GUIManager.ShowView<SystemPrompt>(fpt);
    }

    /// <summary>
    /// Manages one slot: its labels, its configuration-driven transform, its async model load, drag
    /// arrows and a repeating idle animation.
    /// </summary>
    private class PetModelShowClass
    {
        #region Field
        /// <summary>
        /// Timer name used to find and destroy the idle timer; all three instances use the same
        /// string.
        /// </summary>
        private string PetIdleTimer = "PetIdleTimer";
        /// <summary>
        /// Interval passed to TimerManager.AddTimerRepeat between idle animations.
        /// </summary>
        private int idleInterval = 10;
        /// <summary>
        /// modelPos, modelScale and mRotateY are filled by SetModelPosInfo and read when the load
        /// finishes. They must therefore be set before LoadPetModel is called.
        /// </summary>
        private Vector3 modelPos = Vector3.zero;
        private float modelScale = 1f;
        /// <summary>
        /// Name of the asset to load. It also becomes the loaded object's name, which lets
        /// LoadPetModel skip reloading the same model.
        /// </summary>
        private string mModelName = string.Empty;

        /// <summary>
        /// The slot node itself; SetModelNodeParent moves it and RefreshModel toggles its active
        /// state.
        /// </summary>
        private GameObject go_father_node;
        public GameObject Model
        {
            get
            { return model; }
        }
        private GameObject model;
        /// <summary>
        /// Child "Model" node that the loaded model is attached under.
        /// </summary>
        private GameObject modelParent;
        private UISprite m_sp_LeftArrow;
        private UISprite m_sp_RightArrow;
        private UITexture mModelTexture;


        private UILabel mlbGetPet;
        private UILabel mlbNeedConsum;

        private float mRotateY;
        #endregion
        public delegate void OnModelLoaded();
        /// <summary>
        /// Optional hook invoked after a model has been set up; nothing in this panel assigns it.
        /// </summary>
        public OnModelLoaded onModelLoaded;
        #region Func
        public PetModelShowClass(GameObject go)
        {
            // With a null node, the constructor returns before OnStart, so every child reference
            // stays null.
            if (go == null)
                return;
            go_father_node = go;
            OnStart();
        }

        void OnStart()
        {
            m_sp_LeftArrow = IView.GetChild<UISprite>("CircleArrow/LeftArrow", go_father_node);
            m_sp_RightArrow = IView.GetChild<UISprite>("CircleArrow/RightArrow", go_father_node);
            // Looks up the model parent, the label and texture children, and the arrows under the
            // slot node, then sets the texture behind the model.
            modelParent = IView.GetChild("Model", go_father_node).gameObject;
            mModelTexture = IView.GetChild<UITexture>("Model/ModelTexture", go_father_node);
            mlbGetPet = IView.GetChild<UILabel>("Model/lb/getlb", go_father_node);
            mlbNeedConsum = IView.GetChild<UILabel>("Model/lb/consumelb", go_father_node);
            UtilTools.SetMainTexture(mModelTexture, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "xianlingwaiguanzhuanhuandi"));
        }
        public void SetModelNodeParent(bool iSelect, GameObject fBackNode,GameObject fModelNode)
        {
            if (iSelect)
            {
                // The selected slot moves under backNode and the others under ModelNode.
                // RefreshModel then runs for each slot, whichever branch was taken.
                go_father_node.transform.parent = fBackNode.transform;
            }
            else
            {
                go_father_node.transform.parent = fModelNode.transform;
            }
            RefreshModel();
           
        }

        public void ShowModelInfo(PetPosType fPosTpe, string fPetId)
        {
            // Labels and the model name come first, then the transform values, and the load comes
            // last because its completion reads all of them.
            ShowChooseInfo(fPosTpe, fPetId);
            SetModelName(fPosTpe, fPetId);
            SetModelPosInfo(fPosTpe, fPetId);
            LoadPetModel(fPetId);
        }

        /// <summary>
        /// 该方法的目的是为了解决模型渲染问题
        /// </summary>
        public void RefreshModel()
        {
            // Deactivates the slot now and reactivates it one frame later through
            // SetModelNode_Depth.
            go_father_node.SetActive(false);
            AsyncTrigger.CreateFrameTrigger(1, SetModelNode_Depth, null);
        }

        /// <summary>
        /// 处理UI深度
        /// </summary>
        void SetModelNode_Depth(VarStore args)
        {
            // Reactivates the slot and sets its local z to 0, keeping x and y, after it has been
            // moved to its new parent.
            go_father_node.SetActive(true);
            Vector3 posVec3 = Vector3.zero;
            posVec3.x = go_father_node.transform.localPosition.x ;
            posVec3.y = go_father_node.transform.localPosition.y ;
            posVec3.z = 0;
            go_father_node.transform.localPosition = posVec3;
        }


#region Set Info

        /// <summary>
        /// 设置显示按钮的文字。显示相应的元宝
        /// </summary>
        void ShowChooseInfo(PetPosType fPosTpe, string fPetId)
        {
            // Left and Mid show the configured cost for index 1 or 2. Right shows fixed text and
            // does no cost lookup.
            int fIdex = 0;
            switch (fPosTpe)
            {
                case PetPosType.Left:
                    {
                        SelectType(PetPosType.Left, ref fIdex);
                        mlbGetPet.text = TextManager.GetUIString("ui_petChangeModel_left_Act");
                        mlbNeedConsum.text = TextManager.GetString("ui_petChangeModel_left_Consume", PetConfigManager.GetChangeModelConsume(fPetId,fIdex));
                        break;
                    }
                case PetPosType.Mid:
                    {
                        SelectType(PetPosType.Mid, ref fIdex);
                        mlbGetPet.text = TextManager.GetUIString("ui_petChangeModel_mid_Act");
                        mlbNeedConsum.text = TextManager.GetString("ui_petChangeModel_mid_Consume", PetConfigManager.GetChangeModelConsume(fPetId,fIdex));
                        break;
                    }
                case PetPosType.Right:
                    {
                        mlbGetPet.text = TextManager.GetUIString("ui_petChangeModel_right_Act");
                        mlbNeedConsum.text = TextManager.GetUIString("ui_petChangeModel_right_Consume");
                        break;
                    }
                default: break;
            }
        }
        /// <summary>
        /// Same mapping as the panel's SelectIndex: Left to 1, Mid to 2, Right to 0. This one is
        /// nested so the helper can use it without a panel reference.
        /// </summary>
        void SelectType(PetPosType fInfo, ref int fIdx)
        {
            switch (fInfo)
            {
                case PetPosType.Left:
                    fIdx = 1;
                    break;
                case PetPosType.Mid:
                    fIdx = 2;
                    break;
                case PetPosType.Right:
                    fIdx = 0;
                    break;
                default: break;
            }
        }
        /// <summary>
        /// 设置模型名称
        /// </summary>
        void SetModelName(PetPosType fPosType, string petId)
        {
            // Left uses the star-level-1 model, Mid the star-level-4 model, and Right the
            // star-level-1 redmodel. If no configuration is found, mModelName keeps its previous
            // value.
            switch (fPosType)
            {
                case PetPosType.Left:
                    {
                        PetStarUp fData = PetConfigManager.GetStarInfoByIDAndStarLevel(petId, 1);
                        if (fData != null)
                        {
                            mModelName = fData.model;
                        }
                        break;
                    }
                case PetPosType.Mid:
                    {
                        PetStarUp fData = PetConfigManager.GetStarInfoByIDAndStarLevel(petId, 4);//满星数据
                        if (fData != null)
                        {
                            mModelName = fData.model;
                        }
                        break;
                    }
                case PetPosType.Right:
                    {
                        PetStarUp fData = PetConfigManager.GetStarInfoByIDAndStarLevel(petId, 1);//初始数据
                        if (fData != null)
                        {
                            mModelName = fData.redmodel;
                        }
                        break;
                    }
                default: break;
            }
        }





        /// <summary>
        /// 设置模型坐标(有偏移)
        /// </summary>
        void SetModelPosWithOffset(PetPosType fPosType, string petId, float posX, float posY, float posZ)
        {
            //构建偏移数据
            int fIdx = -1;
            // fIdx starts at -1 and keeps that value only if fPosType matches none of the three
            // slots.
            SelectType(fPosType, ref fIdx);
            string fValue = PetConfigManager.GetChangeModelOffset(petId, fIdx);
            // The offset is a comma-separated string. Exactly three parts are added to the base
            // position; anything else falls back to the base. Example: "0.1,-0.2,0" with base
            // (1,2,3) gives (1.1,1.8,3).
            if (!string.IsNullOrEmpty(fValue))
            {
                string[] offsets = UtilTools.Split(fValue, ',');
                if (offsets.Length == 3)
                {
                    modelPos.x = UtilTools.FloatParse(offsets[0]) + posX;
                    modelPos.y = UtilTools.FloatParse(offsets[1]) + posY;
                    modelPos.z = UtilTools.FloatParse(offsets[2]) + posZ;
                }
                else
                {
                    modelPos.x = posX;
                    modelPos.y = posY;
                    modelPos.z = posZ;
                }
            }
            else
            {
                modelPos.x = posX;
                modelPos.y = posY;
                modelPos.z = posZ;
            }
        }

        void SetModeScale(PetPosType fPosType, string petId, float fStarScale)
        {
            int fIdx = -1;
            SelectType(fPosType, ref fIdx);
            float fScaleV = PetConfigManager.GetChangeModelScale(petId, fIdx);
            // A configured scale multiplies the star scale. Example: star scale 1.5 and configured
            // 2 give 3. A configured value of 0 leaves the plain star scale.
            if (!fScaleV.Equals(0f) && fIdx != -1)
            {
                modelScale = fStarScale * fScaleV;
               
            }
            else
            {
                modelScale = fStarScale;
            }
        }


        /// <summary>
        /// 设置模型显示的数据
        /// </summary>
        void SetModelPosInfo(PetPosType fPosType, string petId)
        {
            switch (fPosType)//设置模型属性
            {
                case PetPosType.Left:
                    {
                        // Each slot reads its star configuration for position, scale and rotation.
                        // The Right slot uses the red-variant fields of the level-1 entry.
                        PetStarUp fData = PetConfigManager.GetStarInfoByIDAndStarLevel(petId, 1);
                        if (fData != null)
                        {
                            SetModelPosWithOffset(PetPosType.Left, petId, fData.posX, fData.posY, fData.posZ);
                            SetModeScale(PetPosType.Left, petId, fData.scale);
                            mRotateY = fData.rotate;
                        }
                    }
                    break;
                case PetPosType.Mid:
                    {
                        PetStarUp fData = PetConfigManager.GetStarInfoByIDAndStarLevel(petId, 4);//满星数据
                        if (fData != null)
                        {
                            SetModelPosWithOffset(PetPosType.Mid, petId, fData.posX, fData.posY, fData.posZ);
                            SetModeScale(PetPosType.Mid, petId, fData.scale);
                            mRotateY = fData.rotate;
                        }
                    }
                    break;
                case PetPosType.Right:
                    {
                        PetStarUp fData = PetConfigManager.GetStarInfoByIDAndStarLevel(petId, 1);//初始数据
                        if (fData != null)
                        {
                            SetModelPosWithOffset(PetPosType.Right, petId, fData.redposX, fData.redposY, fData.redposZ);
                            SetModeScale(PetPosType.Right, petId, fData.redscale);
                            mRotateY = fData.redrotate;
                        }
                    }
                    break;
                default: break;
            }
        }
        #endregion

        public void OnDestroy()
        {
            // Stops the idle animation timer, if one exists under this name, before the references
            // are cleared.
            if (TimerManager.IsHaveTimer(PetIdleTimer))
            {
                TimerManager.DestroyTimer(PetIdleTimer);
            }
            go_father_node = null;
            model = null;
            modelParent = null;
            m_sp_LeftArrow = null;
            m_sp_RightArrow = null;
            mModelTexture = null;
        }


      

        void LoadPetModel(string petId)
        {
            // Returns only when both the pet id and the model name are empty.
            if (string.IsNullOrEmpty(petId) && string.IsNullOrEmpty(mModelName))
            {
                LogSystem.LogWarning("can not receve server petID !!!");
                return;
            }
            // Skips the load if the current model already carries this name, so reopening the same
            // variant does not reload it.
            if (model != null && model.name == mModelName)
            {
                return;
            }
            // mModelName is used both as the asset path suffix and as the trailing argument that
            // the completion callback reads back.
            ResourceManager.LoadModel(UtilTools.StringBuilder(ResourceDefine.PetModelPath, mModelName),
                                                        mModelName, OnLoadLimitPetModeComplete, true, mModelName);
        }

        void OnLoadLimitPetModeComplete(GameObject go, params object[] args)
        {
            // Expects args[0] to hold the name LoadPetModel passed as its last argument; without
            // it, or with a null object, the result is ignored.
            if (args != null && args.Length >= 1)
            {
                string poolName = args[0] as string;
                if (go != null && !string.IsNullOrEmpty(poolName))
                {
                    if (model != null)
                    {
                        // Any earlier model for this slot is destroyed before the new one replaces
                        // it.
                        DestroyUtils.GameDestory(model);
                    }
                    model = go;
                    model.name = poolName;
                    // The scale the asset had before rescaling; values below 0.01 are treated as 1
                    // so the later division stays bounded.
                    float old_scale = model.transform.localScale.x;
                    if (old_scale < 0.01f)
                    {
                        old_scale = 1;
                    }
                    model.transform.parent = modelParent.transform;
                    // Applies the position, scale and Y rotation prepared by SetModelPosInfo.
                    model.transform.localPosition = modelPos;
                    model.transform.localScale = Vector3.one * modelScale;
                    model.transform.localRotation = Quaternion.Euler(0, mRotateY, 0);
                    AnimationProxy lxAniProxy = model.GetComponent<AnimationProxy>();
                    Instance.Get<ActionControl>().DoAction(lxAniProxy, ActionName.AC_STAND, string.Empty);
                    UtilTools.ChangeShader(model);
                    Instance.Get<LightShaderConst>().SetLightConst(4);
                    // The ratio of the model's resulting world x-scale to its original local
                    // scale. It is used to resize particles so they match the UI-scaled model.
                    float scaleFactor = Mathf.Abs(model.transform.localToWorldMatrix.m00) / old_scale;
                    NGUITools.AdjustParticlesToUI(model, scaleFactor);

                    // Effects that finish loading later get the same particle scaling and
                    // render-queue setting through their completion callback, which captures
                    // scaleFactor.
                    ModelLoadEffect[] effectLoads = model.GetComponentsInChildren<ModelLoadEffect>(true);
                    if (effectLoads != null && effectLoads.Length > 0)
                    {
                        for (int i = 0; i < effectLoads.Length; i++)
                        {
                            effectLoads[i].LoadModelComplete = delegate(GameObject effect)
                            {
                                if (effect)
                                {
                                    NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                                    UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                                }
                            };
                        }
                    }

                    // Puts the model on the UIEffect layer and sets its render queue for the UI.
                    UtilTools.SetLayer(model, LayerMask.NameToLayer("UIEffect"));
                    UtilTools.SetModelEffectRenderQueneByUI(model, 1);

                    model.SetActive(true);
                    // Lets the player drag the model texture to rotate the model; drag and press
                    // events drive the arrow sprites.
                    SpinWithMouse mRotation = mModelTexture.GetComponent<SpinWithMouse>();
                    if (mRotation != null)
                    {
                        mRotation.target = model.transform;
                        mRotation.onDrag = new SpinWithMouse.OnDragHandle(OnModelDrag);
                        mRotation.onPress = new SpinWithMouse.OnPressHandle(OnModelPress);
                    }
                    // Removes any earlier idle timer before the action config callback starts a
                    // new one.
                    if (TimerManager.IsHaveTimer(PetIdleTimer))
                    {
                        TimerManager.DestroyTimer(PetIdleTimer);
                    }

                    //--load action config first
                    AnimationProxy mAniProxy = model.GetComponent<AnimationProxy>();
                    // The idle loop starts only once the animation config is ready.
                    mAniProxy.SetConfigLoadedDelegate(OnActionConfigReady);

                    if (onModelLoaded != null)
                    {
                        onModelLoaded();
                    }
                }
            }
        }

        void OnActionConfigReady(AnimationProxy ani)
        {
            Instance.Get<ActionControl>().PlayAnimationClip(ani, ActionName.AC_STAND1, string.Empty, -1f, -1f, OnActionReadyPlay);
        }

        void OnActionReadyPlay(string strAnimationName, AnimationProxy aProxy)
        {
            // Plays the second stand clip once. Animation is then turned off and on again, and the
            // idle action runs immediately and then every idleInterval.
            aProxy[ActionName.AC_STAND1].wrapMode = WrapMode.Once;
            aProxy.mAnimation.enabled = false;
            aProxy.mAnimation.enabled = true;
            aProxy.mAnimation.playAutomatically = true;
            IdleAction();
            TimerManager.AddTimerRepeat(PetIdleTimer, idleInterval, IdleAction);
        }

        void IdleAction()
        {
            if (model != null)
            {
                var proxy = model.GetComponent<AnimationProxy>();
                // Plays the second stand clip, followed by the normal stand.
                Instance.Get<ActionControl>().DoAction(proxy, ActionName.AC_STAND1, ActionName.AC_STAND);
            }
        }
       
        void OnModelDrag(Vector2 delta)
        {
            // Dragging left presses the left arrow and dragging right presses the right arrow; a
            // zero x delta leaves both sprites unchanged.
            if (delta.x < 0)
            {
                m_sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_DOWN_NAME;
                m_sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
            }
            else if( delta.x > 0)
            {
                m_sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
                m_sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_DOWN_NAME;
            }
            m_sp_LeftArrow.MakePixelPerfect();
            m_sp_RightArrow.MakePixelPerfect();
        }

        void OnModelPress(bool isDown)
        {
            // On release, both arrows go back to their up sprites; a press leaves them unchanged.
            if (!isDown)
            {
                m_sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
                m_sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
            }
            m_sp_LeftArrow.MakePixelPerfect();
            m_sp_RightArrow.MakePixelPerfect();
        }
        #endregion
    }
}
