/*
 * Shows a paged cross-server team honour ranking, three teams per page, read from a global rank
 * record from its end toward its start. OnShow takes the total team count, requests a date value
 * that sets the title, and creates a HonourTeamRankData that requests one page. Each reply row is
 * parsed into a HonourTeamInfo and buffered in myList. After the batch's last row, the buffer is
 * reversed and pushed into the grid. Binding a grid row fills its labels and icons and records its
 * model anchor in bottomPairRoles; timers then spawn a character model under each anchor. The
 * arrows change iCurrentPage and re-query, and OnHide and OnDestroy destroy the spawned models and
 * clear the shared collections.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class CrossServerFightTeamHonour : IView
{
    //排名类
    #region RankClass
    public class RankData
    {
        /// <summary>
        /// Stores the page size, the record name to query and the callback that receives each
        /// parsed row.
        /// </summary>
        public RankData(string recordname, OnReciveRankInfo recivefunc, int pageCount = 10)
        {
            PAGE_COUNT = pageCount;
            RECORDNAME = recordname;
            m_onReciveRankInfo = recivefunc;
        }
        public string RECORDNAME { get; protected set; }
        protected OnReciveRankInfo m_onReciveRankInfo = null;
        /// <summary>
        /// The update flag is true only for the last row of a received batch, so a receiver can
        /// buffer rows and refresh once.
        /// </summary>
        public delegate void OnReciveRankInfo(object item, bool update);
        /// <summary>
        /// Sets the page to request and then queries it; the base QueryData does nothing, so only
        /// subclasses send requests.
        /// </summary>
        public void CheckRequest(int index)
        {
            nSearchPage = index;
            QueryData();
        }
        protected virtual void QueryData(){}
        /// <summary>
        /// Drops the callback so that replies arriving after this point no longer reach the view.
        /// </summary>
        public virtual void Destroy()
        {
            m_onReciveRankInfo = null;
        }
        protected int PAGE_COUNT = 0;
        protected int nSearchPage = 0;
    }
    public class HonourTeamRankData : RankData
    {


        /// <summary>
        /// Registers for rank replies under the same key that Destroy removes, and starts at page
        /// 1.
        /// </summary>
        public HonourTeamRankData(string strRankName, OnReciveRankInfo recivefunc, int nPageCount) : base(strRankName, recivefunc, nPageCount)
        {
            RankManager.SetGlobalRankCallBack(5, new UserDelegate.OnCallBack(OnRankReceive));
            nSearchPage = 1;
        }
        public override void Destroy()
        {
            base.Destroy();
            RankManager.RemoveGlobalRankCallBack(5, new UserDelegate.OnCallBack(OnRankReceive));
        }
        public int nTotal;
        /// <summary>
        /// Pages count back from nTotal; the third argument is a row count, not an end index. With
        /// nTotal 7 and PAGE_COUNT 3: page 1 gives start 4, so offset 4 and count 3; page 2 gives
        /// start 1, so offset 1 and count 3; page 3 gives start -2, so offset 0 and count 3 + (-2)
        /// = 1.
        /// </summary>
        protected override void QueryData()
        {
            //从后往前查
            int start = nTotal - nSearchPage * PAGE_COUNT;
            int offset = start < 0 ? 0 : start;
            int end = start < 0 ? PAGE_COUNT + start : PAGE_COUNT;
            RankManager.GetGlobalRank(RECORDNAME, offset, end);
        }
        /// <summary>
        /// Expects a VarList with at least seven entries: slots 3, 4 and 5 hold start, end and a
        /// finish flag, and the item count sits at slot 6. Replies whose finish flag is not 1 are
        /// ignored.
        /// </summary>
        protected void OnRankReceive(params object[] args)
        {
            if (null == args || 0 == args.Length)
            {
                return;
            }
            SysUtils.VarList var = args[0] as SysUtils.VarList;
            if (null == var)
            {
                return;
            }
            if (var.GetCount() < 7)
            {
                return;
            }
            int index = 3;
            int start = var.GetInt(index++);
            int end = var.GetInt(index++);
            int finish = var.GetInt(index++);
            if (finish != 1)
            {
                return;
            }

            // The post-increment passes 6, the slot of the item count.
            OnResolveRankData(var, start, end, index++);
        }
        /// <summary>
        /// Each item takes three slots, and only the middle string is read. iSession counts up from
        /// the reply's start value, so with start 4 and three items the sessions are 4, 5 and 6.
        /// </summary>
        private void OnResolveRankData(SysUtils.VarList data, int start, int end, int p)
        {
            int nItemCount = data.GetInt(p++);
            HonourTeamInfo team;
            List<HonourTeamInfo> teams = new List<HonourTeamInfo>();
            string strValue = string.Empty;
            for (int i = 0; i < nItemCount; i++)
            {
                team = new HonourTeamInfo();
                team.iSession = start++;
                p++;
                team.player_score = data.GetString(p++);
                p++;
                teams.Add(team);
            }
            // Callbacks run only after the whole batch is parsed, and the last one is flagged. A
            // batch with zero items makes no callback, so the grid is not refreshed for it.
            for (int i = 0; i < teams.Count; i++)
            {
                if (null != m_onReciveRankInfo)
                {
                    m_onReciveRankInfo(teams[i], teams.Count - 1 == i);
                }
            }
        }
    }
    #endregion
    
    /// <summary>
    /// Setting player_score parses a '|' string: field 1 is the guild name, field 2 the member
    /// list, field 3 the server id and field 4 the border. For example,
    /// "x|G|a,0;b,1,m,w,c,k|12|f1,f2" gives guild G, server 12, border "f1,f2", and member b with
    /// model m, weapon w, cloth c and wing k.
    /// </summary>
    public class HonourTeamInfo : MostGang
    {
        public string strBoder;
        public string player_score
        {
            set
            {
                string[] strSlipt = UtilTools.Split(value, '|');
                if (strSlipt.Length >= 2)
                {
                    strGuildName = strSlipt[1];
                }
                if (strSlipt.Length >= 4)
                {
                    iServerId = UtilTools.IntParse(strSlipt[3]);
                }
                if (strSlipt.Length >= 5)
                {
                    strBoder = strSlipt[4];
                }
                // Members are split on ';' and their fields on ','. The first member whose second
                // field parses to 1 is taken, and the loop stops there. If no member matches, the
                // name and model fields keep their prior values.
                if (strSlipt.Length >= 3)
                {
                    strSlipt = strSlipt[2].Split(';');
                    for (int index = 0; index < strSlipt.Length; ++index)
                    {
                        string[] strLevel = strSlipt[index].Split(',');
                        if (null != strLevel && strLevel.Length >= 2)
                        {
                            bool bFlag = UtilTools.IntParse(strLevel[1]) == 1;
                            if (bFlag)
                            {
                                if (null != strLevel && strLevel.Length >= 1)
                                {
                                    strName = strLevel[0]; 
                                }
                                if (null != strLevel && strLevel.Length >= 3)
                                {
                                    strModelId = strLevel[2];
                                }
                                if (null != strLevel && strLevel.Length >= 4)
                                {
                                    strPlayerWeapon = strLevel[3];
                                }
                                if (null != strLevel && strLevel.Length >= 5)
                                {
                                    strplayerCloth = strLevel[4];
                                }
                                if (null != strLevel && strLevel.Length >= 6)
                                {
                                    strPlayerWing = strLevel[5];
                                }
                                break;
                            }

                        }
                    }
                }
            }
        }
    }

    private const string strRandName = "global_champion_rank";

    HonourTeamRankData mHonourTeamRankData;

    /// <summary>
    /// The page size drives both the rank query and the arrow visibility in OnDragFinished.
    /// </summary>
    private const int SHOWMAXNUM = 3;

    private UILabel mlblCrossServerFightTitle;

    private UISprite rightSprite;

    private UISprite leftSprite;

    private UIGrid mGrid;


    /// <summary>
    /// Maps the transform of each bound row's sprite to the role whose model is spawned under it.
    /// OnGridChange fills it, DelayCreateModels reads it, and QueryData clears it when the page
    /// changes.
    /// </summary>
    private Dictionary<Transform, MostGang> bottomPairRoles;

    /// <summary>
    /// Holds every spawned model so that DestroyModels can remove them on hide or destroy.
    /// </summary>
    private List<GameObject> destoryobjects;

    List<MostGang> mostGangList;

    /// <summary>
    /// Buffers the rows of one reply batch until the flagged last row arrives.
    /// </summary>
    List<object> myList = new List<object>();

   
    GameObject closeBtn;
    /// <summary>
    /// Total number of teams passed to OnShow; it sets the rank query's start point and the arrow
    /// visibility.
    /// </summary>
    int nTeamCount;
    int iCurrentPage;
    /// <summary>
    /// Marks the view as blurred and early-Z, with a 1020 by 560 mask, and hides the main view
    /// while open.
    /// </summary>
    public CrossServerFightTeamHonour()
        : base("CrossServerFightTeamHonour")
    {
        bBlur = true;
        bEarlyZ = true;
        Vector3 v = Vector3.zero;
        v.x = 1020f;
        v.y = 560f;
        v.z = 0f;
        maskSize = v;

        isHideMainView = true;

    }


    /// <summary>
    /// Looks up the child widgets. The arrows start hidden until OnDragFinished sets them, and the
    /// grid binds each row through OnGridChange.
    /// </summary>
    public override void OnStart()
    {
        closeBtn = this.GetChild("UIFrame/CloseButton");

        mlblCrossServerFightTitle = GetChild<UILabel>("UIFrame/CrossServerFightTitle");

        rightSprite = GetChild<UISprite>("PointsInfoPart/Controll/Panel/right");
        leftSprite = GetChild<UISprite>("PointsInfoPart/Controll/Panel/left");
        leftSprite.gameObject.SetActive(false);
        rightSprite.gameObject.SetActive(false);

        mGrid = GetChild<UIGrid>("PointsInfoPart/Controll/ScrollView/UIGrid");
        mGrid.enabled = true;
        mGrid.BindCustomCallBack(OnGridChange);
        mGrid.StartCustom();

        bottomPairRoles = new Dictionary<Transform, MostGang>();

        destoryobjects = new List<GameObject>();

        mostGangList = new List<MostGang>();
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);

        // The show argument must be a boxed int; any other value makes this cast throw.
        nTeamCount = (int)arge;
        QueryTime();
        QueryDataByRank();
        
        OnDragFinished();
    }

    /// <summary>
    /// Registers the title handler and then requests the date key, so the reply has a receiver.
    /// </summary>
    void QueryTime()
    {
        RankManager.SetGlobalRankCallBack(9, OnRankReceive);
        RankManager.GetGlobalRankForKey("Unit_League_Date");
    }

    /// <summary>
    /// Reads the string at slot 4, parses its first '|' field as an int and passes it plus one to
    /// the title format. A value of "3|..." gives 4.
    /// </summary>
    protected void OnRankReceive(params object[] args)
    {
        if (null == args || 0 == args.Length)
        {
            return;
        }
        SysUtils.VarList var = args[0] as SysUtils.VarList;
        if (null != var)
        {
            string strValue = var.GetString(4);
            string[] arry = strValue.Split('|');
            if (mlblCrossServerFightTitle != null)
                mlblCrossServerFightTitle.text = TextManager.GetString("UIBattlefield001", UtilTools.IntParse(arry[0]) + 1);
        }
    }

    void QueryDataByRank()
    {
        // A new rank data object is made on each show. nTotal must be set before CheckRequest
        // because QueryData computes the offset from it.
        mHonourTeamRankData = new HonourTeamRankData((strRandName), OnReciveDataInfo, SHOWMAXNUM);
        mHonourTeamRankData.nTotal = nTeamCount;
        iCurrentPage = 1;
        mGrid.ClearCustomGrid();
        mHonourTeamRankData.CheckRequest(iCurrentPage);
    }

    /// <summary>
    /// Rows of a batch arrive in ascending position. Reversing them on the last row lists page 1 of
    /// seven teams as 6, 5, 4. The buffer is cleared by QueryData and OnHide, not here.
    /// </summary>
    private void OnReciveDataInfo(object item, bool update)
    {
        if (mGrid == null)
        {
            return;
        }

        myList.Add(item);

        if (update)
        {
            myList.Reverse();
            mGrid.AddCustomDataList(myList);
            mGrid.UpdateCustomView();
        }
    }
    /// <summary>
    /// Resets the page and destroys the spawned models before clearing the lists that track them.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        iCurrentPage = 0;
        DestroyModels();
        if (mostGangList != null)
        {
            mostGangList.Clear();
        }
        if (bottomPairRoles != null)
        {
            bottomPairRoles.Clear();
        }
        if (destoryobjects != null)
        {
            destoryobjects.Clear();
        }
        if (myList != null)
        {
            myList.Clear();
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender.Equals(closeBtn))
        {
            GUIBackManager.ShowBack();
            Hiding();
            return;
        }
        else if (sender.Equals(leftSprite.gameObject))
        {
            //向前
            if (iCurrentPage < 2)
            {//第一页了，不能再向前了
                // Page 1 is the first page, so left does nothing there.
                return;
            }
            iCurrentPage--;
            QueryData();
        }
        else if (sender.Equals(rightSprite.gameObject))
        {
            //向后
            iCurrentPage++;
            QueryData();
        }
    }
    /// <summary>
    /// The grid, buffer and anchors are cleared before the request, so the reply batch fills an
    /// empty view. Arrow visibility is updated at once from iCurrentPage, without waiting for the
    /// reply.
    /// </summary>
    void QueryData()
    {
        mGrid.ClearCustomGrid();
        myList.Clear();
        bottomPairRoles.Clear();
        mHonourTeamRankData.CheckRequest(iCurrentPage);


        OnDragFinished();
    }
    /// <summary>
    /// The right arrow shows while nTeamCount exceeds the teams up to this page, and the left arrow
    /// shows past page 1. With 7 teams: page 1 shows right only, page 2 (7 &gt; 6) shows both, and
    /// page 3 (7 &gt; 9 is false) shows left only.
    /// </summary>
    void OnDragFinished()
    {
        if (iCurrentPage == 1)
        {
            if (nTeamCount > SHOWMAXNUM)
            {
                rightSprite.gameObject.SetActive(true);
                leftSprite.gameObject.SetActive(false);
            }
            else
            {
                rightSprite.gameObject.SetActive(false);
                leftSprite.gameObject.SetActive(false);
            }
        }
        else
        {
            if (nTeamCount > (iCurrentPage * SHOWMAXNUM))
            {
                rightSprite.gameObject.SetActive(true);
                leftSprite.gameObject.SetActive(true);
            }
            else
            {
                rightSprite.gameObject.SetActive(false);
                leftSprite.gameObject.SetActive(true);
            }

        }

    }


    /// <summary>
    /// Slots 0 to 8 of mScripts must hold, in order: the title, guild and server labels, the
    /// session label, the frame texture, the model sprite, the plus label, and the left and right
    /// icons. The cast throws if oData is not a HonourTeamInfo.
    /// </summary>
    void OnGridChange(UIGridItem item)
    {
        if (item == null ||
            item.mScripts == null ||
            item.mScripts.Length == 0)
        {
            return;
        }

        HonourTeamInfo rankInfo = (HonourTeamInfo)item.oData;
        if (rankInfo == null)
        {
            return;
        }

        item.gameObject.SetActive(true);
       

        UILabel labTitleName = item.mScripts[0] as UILabel;
        UILabel labGuildName = item.mScripts[1] as UILabel;
        UILabel labServerName = item.mScripts[2] as UILabel;
        UILabel labSession = item.mScripts[3] as UILabel;
        UITexture texFram = item.mScripts[4] as UITexture;
        UISprite sprTrans = item.mScripts[5] as UISprite;
        UILabel labPlus = item.mScripts[6] as UILabel;
        UITexture texLeftIcon = item.mScripts[7] as UITexture;
        UITexture texRightIcon = item.mScripts[8] as UITexture;

        // When bFlag is set, only the frame and the plus label are shown, and no model anchor is
        // recorded.
        if (rankInfo.bFlag)
        {
            labPlus.gameObject.SetActive(true);
            UtilTools.SetMainTexture(texFram, ResourceDefine.AchieticsPath + "jingjichangbeijing");

            labSession.gameObject.SetActive(false);
            sprTrans.gameObject.SetActive(false);
            labGuildName.gameObject.SetActive(false);
            labServerName.gameObject.SetActive(false);
            labTitleName.gameObject.SetActive(false);
        }
        else
        {
            sprTrans.gameObject.SetActive(true);
            labSession.gameObject.SetActive(true);
            labPlus.gameObject.SetActive(false);
            labGuildName.gameObject.SetActive(true);
            labServerName.gameObject.SetActive(true);
            labTitleName.gameObject.SetActive(true);
            labGuildName.text = TextManager.GetString("UIBattlefield114", rankInfo.strName);
            labTitleName.text = rankInfo.strGuildName;
            labSession.text = TextManager.GetString("UILeagueWar02", rankInfo.iSession);
            labServerName.text = ServerStateManager.GetServerNameByID(rankInfo.iServerId.ToString());
            UtilTools.SetMainTexture(texFram, ResourceDefine.AchieticsPath + "jingjichangbeijing");
       
            if (sprTrans != null)
            {
                bottomPairRoles[sprTrans.transform] = rankInfo;
            }

            // The border must split on ',' into exactly two names; the first goes to the right
            // icon and the second to the left.
            string[] strBoder = (rankInfo.strBoder ?? string.Empty).Split(',');
            if(strBoder != null && strBoder.Length == 2)
            {
                UtilTools.SetMainTexture(texRightIcon, ResourceDefine.IconCrossServerFightTeamPath + strBoder[0]);
                UtilTools.SetMainTexture(texLeftIcon, ResourceDefine.IconCrossServerFightTeamPath + strBoder[1]);
            }

            // Model creation is deferred to a zero-delay timer, so it runs after row binding.
            TimerManager.AddTimer("DelayCreateModels", 0, DelayCreateModels);
        }

    }

    /// <summary>
    /// Starts one timer per anchor, 0.05 seconds apart: 0, 0.05 and 0.10 for three rows. The timer
    /// names include the delay so they differ.
    /// </summary>
    void DelayCreateModels()
    {
        if (null == bottomPairRoles)
        {
            return;
        }
        float Count = 0;
        foreach (KeyValuePair<Transform, MostGang> pair in bottomPairRoles)
        {
            TimerManager.AddTimer("DelayCreateModels_" + Count, Count, SpearateLoadModels, pair.Value, pair.Key);
            Count += .05f;
        }
    }
    /// <summary>
    /// Destroys any models already under the anchor before creating the new one, so rebinding a row
    /// does not stack models.
    /// </summary>
    void SpearateLoadModels(params object[] args)
    {
        if (null == args || 2 != args.Length)
        {
            return;
        }
        MostGang role = args[0] as MostGang;
        Transform t = args[1] as Transform;
        int nChildCount = t.childCount;
        for (int index = 0; index < nChildCount; ++index)
        {
            GameObject obj = t.GetChild(index).gameObject;
            AssemblerControl.DestoryAssembleModel(obj);
        }
        CreateModel(role, t);
    }

    /// <summary>
    /// Resolves the weapon path from the model and weapon ids, then assembles the role
    /// asynchronously, with OnAssemblerComplete receiving the result.
    /// </summary>
    void CreateModel(MostGang role, Transform parent)
    {
        if (null == role)
        {
            return;
        }

        //load model
        string strWeaponPath = AssemblerControl.GetWeaponModel(role.strModelId, role.strPlayerWeapon);
        AssemblerControl.AssembleRoleModel(new AssemblerControl.AssembleRole()
        {
            weaponId = strWeaponPath,
            clothId = role.strplayerCloth,
            strModel = role.strModelId,
            wingId = role.strPlayerWing,
            callFunc = OnAssemblerComplete,
            parent = parent,
            uid = role.strPlayerUid
        });

    }
    /// <summary>
    /// Only finished assemblies are placed. The model's original x scale is kept as fZoomRate,
    /// falling back to 1 below 0.01. The model is then parented to the anchor, scaled up 100 times,
    /// moved to z -180, turned 180 degrees about Y, moved to the UIEffect layer and tracked for
    /// destruction.
    /// </summary>
    void OnAssemblerComplete(AssemblerControl.AssembleRole assemb)
    {
        if (null == assemb || !assemb.isFinished)
        {
            return;
        }

        string uuid = assemb.uid;
        Transform parent = assemb.parent;
        Vector3 std = assemb.fbxObj.transform.localScale;
        float fZoomRate = std.x;
        if (fZoomRate < 0.01f)
        {
            fZoomRate = 1;
        }
        //change parent
        assemb.fbxObj.transform.parent = parent;
        assemb.fbxObj.name = "FBX-" + uuid;

        assemb.fbxObj.transform.localScale = std * 100; ;
        if (null != destoryobjects)
        {
            destoryobjects.Add(assemb.fbxObj);
        }
        //旋转
        Vector3 fbxPosition = Vector3.zero;
        fbxPosition.z = -180f;
        Vector3 fbxRotation = Vector3.zero;
        fbxRotation.y = 180f;
        assemb.fbxObj.transform.localRotation = Quaternion.Euler(fbxRotation);

        assemb.fbxObj.transform.localPosition = fbxPosition;
        
        UtilTools.SetLayer(assemb.fbxObj, LayerMask.NameToLayer("UIEffect"));
        UtilTools.SetModelEffectRenderQueneByUI(assemb.fbxObj, 1);

        // The particle scale is the model's world x scale divided by its original x scale, so
        // particles follow the 100 times enlargement under the UI parent.
        float scaleFactor = Mathf.Abs(assemb.fbxObj.transform.localToWorldMatrix.m00) / fZoomRate;
        NGUITools.AdjustParticlesToUI(assemb.fbxObj, scaleFactor);

        ModelLoadEffect[] modelLoadEffect = assemb.fbxObj.GetComponentsInChildren<ModelLoadEffect>(true);
        if (null != modelLoadEffect && modelLoadEffect.Length > 0)
        {
            for (int index = 0; index < modelLoadEffect.Length; index++)
            {
                // Effects that load later get the same scaleFactor and render queue through this
                // captured delegate.
                modelLoadEffect[index].LoadModelComplete = delegate(GameObject effect)
                {
                    if (effect)
                    {
                        NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                        UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                    }
                };
            }
        }
       
        assemb.fbxObj.SetActive(true);
        AnimationProxy apRole = assemb.fbxObj.gameObject.GetComponent<AnimationProxy>();
        assemb.fbxObj.AddComponent<ModelIdleLoop>();
        UtilTools.ChangeShader(assemb.fbxObj);
        Instance.Get<LightShaderConst>().SetLightConst(2);
        Instance.Get<ActionControl>().DoAction(apRole, ActionName.AC_STAND3);

    }

    /// <summary>
    /// Destroys the tracked models but leaves the list unchanged; OnHide and OnDestroy clear it
    /// afterwards.
    /// </summary>
    void DestroyModels()
    {
        for(int index=0;index<destoryobjects.Count;index++)
        {
            AssemblerControl.DestoryAssembleModel(destoryobjects[index]);
        }
    }

    /// <summary>
    /// Destroys the models, drops the widget references, sets the page to -1 and clears the tracked
    /// collections.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        DestroyModels();

        rightSprite = null;
        leftSprite = null;
        mGrid = null;

        iCurrentPage = -1;

        if (bottomPairRoles != null)
        {
            bottomPairRoles.Clear();
        }
        if (destoryobjects != null)
        {
            destoryobjects.Clear();
        }
        if (mostGangList != null)
        {
            mostGangList.Clear();
        }
    }
}
