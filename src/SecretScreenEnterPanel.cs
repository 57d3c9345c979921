/*
 * Extends SecretEnterPanel for screen-type dungeons. It tracks the weekly remaining and maximum
 * counts, the scene ids open this week, the sweepable scene ids, and the item drops shown for the
 * selected scene. OnResolveQueryServer fills secretDatas and raidsDatas from the server reply and
 * rebuilds the item grid. Selecting a scene enables the raids button when the scene can be swept
 * and schedules RefreshEquips after 0.2 seconds. RefreshEquips lays out pooled item objects and
 * the award button, ResetEquip returns those objects to the pool, and sweep replies are passed on
 * to SecretRaidsPanel.
 */
using SysUtils;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class SecretScreenEnterPanel : SecretEnterPanel
{
    /// <summary>
    /// Hides the base class's NAME. It is used as the prefab id and as the key for the help view.
    /// </summary>
    public new const string NAME = "SecretScreenEnterPanel";

    #region 私有变量
    //扫荡
    private UIButton mRaids;
    private string[] raidsDatas;

    //本周次数
    protected int surplusCount_screen = 0;
    //最大次数
    protected int maxCount_screen = 0;

    protected GameObject btnAward = null;
    protected GameObject equips = null;
    protected GameObject award = null;

    private List<GameObject> equipList;

    private UILabel labThrough = null;
    private int equipWidth = 0;
    #endregion

    public SecretScreenEnterPanel()
        : base()
    {
        m_PrefabId = NAME;
        isHideMainView = true;
        uiFlag = (int)Flag.IgnoreHideOuterView;
    }

    public override void OnStart()
    {
        base.OnStart();

        equipList = new List<GameObject>();
        mRaids = GetChild<UIButton>("Controll/raids");
        award = GetChild("Controll/award");
        // The award block starts hidden; RefreshEquips turns it on once items are laid out.
        award.gameObject.SetActive(false);

        equips = GetChild("Controll/award/equips");
        btnAward = GetChild("Controll/award/equips/btnAward");
        labThrough = GetChild<UILabel>("Controll/labThrough");

        GameObject equip = GetChild("Controll/award/equips/equip");
        // Item spacing in RefreshEquips is derived from this sprite width.
        equipWidth = equip.GetComponent<UISprite>().width;

        // Stays disabled until a scene found in raidsDatas is selected.
        mRaids.isEnabled = false;

        // Registers the equip template as pool 1014. PopPrefab in RefreshEquips and PushPrefab in
        // ResetEquip rely on this registration.
        PoolManager.CreatePrefabPools(1014, equip.gameObject, true);
    }

    public override void Hiding()
    {
        // Cancels a pending delayed refresh so it cannot lay out items after the panel is hidden,
        // and returns any shown item objects to the pool.
        TimerManager.DestroyTimer("SecretRefreshEquipTimer");
        ResetEquip();
        base.Hiding();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mRaids.gameObject == sender)
        {
            OnClickNoticeHandler();
        }
        else if (btnAward == sender)
        {
            SecretItem temp = SecretItem.GetSelectedItem();
            // Sends sub-command 11 with the selected scene's id.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, 11, temp.data.sceneId);
        }
        else
        {
            base.OnClick(sender, param);
        }
    }

    #region 点击函数
    private void OnClickNoticeHandler()
    {
        //判断角色未非截取扫荡
        if (ObjectManager.mRole != null)
        {
            OnClickRaidsHandler();
        }
    }

    /// <summary>
    /// 显示奖励
    /// </summary>
    /// <param name="data"></param>
    protected override void OnShowAwardInfos(SecretItem data)
    {
        if (GUIManager.HasView<SecretDropAwardPanel>())
        {
            GUIManager.DestroyView<SecretDropAwardPanel>();
        }
        GUIManager.ShowView<SecretDropAwardPanel>(data.data.dropAwards);
    }

    /// <summary>
    /// 确定购买剩余副本
    /// </summary>
    /// <param name="data"></param>
    protected override void ConfirmBuy(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, 2, 1);
    }
    /// <summary>
    /// 设置label信息
    /// </summary>
    protected override void SetLabelInfo()
    {
        mLabNum.text = TextManager.GetString("UI16007", surplusCount_screen, maxCount_screen);
    }

    /// <summary>
    /// 选中副本
    /// </summary>
    /// <param name="item"></param>
    protected override void OnSelectedItem(SecretItem item)
    {
        base.OnSelectedItem(item);
        if (ObjectManager.mRole != null)
        {
            // CheckIsContain decides whether the selected scene can be swept.
            mRaids.isEnabled = CheckIsContain(item.data.sceneId);

            // The label shows only for a scene with star value 0 that is among this week's open
            // scenes.
            if (item.SecretSceneStar == 0 && secretDatas.ContainsKey(item.data.sceneId))
            {
                labThrough.text = TextManager.GetUIString("UI310247");
                labThrough.gameObject.SetActive(true);
            }
            else
            {
                labThrough.gameObject.SetActive(false);
            }
        }
        // Item layout is delayed by 0.2 seconds and receives the selected item as its only
        // argument.
        TimerManager.AddDelayTimer("SecretRefreshEquipTimer", 0.2f, RefreshEquips, item);
        
    }

    private void ResetEquip()
    {
        for(int i = 0; i < equipList.Count; i++)
        {
            PoolManager.PushPrefab(1014, equipList[i]);
        }
        equipList.Clear();
    }

    private void RefreshEquips(params object[] args)
    {
        // These guards matter because the call arrives after a delay, when the panel or role may
        // already be gone.
        if (!GUIManager.HasView<SecretScreenEnterPanel>())
        {
            return;
        }
        if (ObjectManager.mRole == null)
        {
            return;
        }
        if (args == null || args.Length < 1)
        {
            return;
        }
        SecretItem item = args[0] as SecretItem;
        if (item == null)
        {
            return;
        }

        //3星通关显示掉落
        if (item.SecretSceneStar == 4)
        {
            // A star value of 4 hides the whole award block and returns before the pool is
            // touched.
            award.gameObject.SetActive(false);
            return;
        }       

        ResetEquip();
        ModelInfo info = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
        if (info == null)
        {
            return;
        }
        int job = info.iJob;
        // Each key is looked up as an item id and its value is used as the item count.
        Dictionary<string, int> items = UtilTools.FormatKeyNumber(item.data.items);

        GameObject equipObj = null;
        var itemPos = Vector3.zero;
        int count = 0;
        foreach (KeyValuePair<string, int> data in items)
        {
            equipObj = PoolManager.PopPrefab(1014);
            if (equipList == null)
            {
                continue;
            }
            // Objects are added to equipList before any filtering. Skipped entries, such as
            // unknown items or equipment the role's job cannot use, are still returned by
            // ResetEquip but are never positioned or activated.
            equipList.Add(equipObj);

            ItemInfo itemInfo = UtilsProp.GetItemInfo(data.Key);
            if (itemInfo == null)
            {
                continue;
            }
            TipContent content = new TipContent(itemInfo.strID, data.Value);
            PackItemInfo packItemInfo = Instance.Get<ShowTip>().GetItemInfo(itemInfo.strID, data.Value);
            ItemInfo.Type type = UtilsProp.GetTypeByItemId(itemInfo.strID);

            EquipItemInfo equipInfo = itemInfo as EquipItemInfo;
            if (type == ItemInfo.Type.Equip && !UtilsProp.CheckSuitEquip(job, equipInfo.iClasslimit))
            {
                continue;
            }
            UIGridItem itemData = equipObj.GetComponent<UIGridItem>();
            itemData.oData = content;

            ItemObjectShow.SingleItemShow(packItemInfo, equipObj.transform);
            // count advances only for placed items, so skipped entries leave no gaps. With
            // equipWidth 80, the items sit at x 0, 100, 200.
            itemPos.x = count * (equipWidth + 20);
            equipObj.transform.parent = equips.transform;
            equipObj.transform.localPosition = itemPos;
            equipObj.transform.localScale = Vector3.one;
            equipObj.gameObject.SetActive(true);
            count++;

            UIEventListener.Get(equipObj).onClick = OnShowTip;
        }
        // After the loop, x is the last item's position plus one width. With three items at width
        // 80 the award button goes to 280; with none placed it goes to 80.
        itemPos.x += equipWidth;
        if (btnAward != null)
        {
            btnAward.transform.localPosition = itemPos;
            // The award button is visible only for a star value of 3.
            btnAward.gameObject.SetActive(item.SecretSceneStar == 3);
        }


        if (award != null)
        {
            award.gameObject.SetActive(true);
        }
    }

    private void OnShowTip(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        UIGridItem dataItem = go.GetComponent<UIGridItem>();
        TipContent controlData = dataItem.oData as TipContent;
        // The tip uses the TipContent stored on the object's UIGridItem in RefreshEquips.
        Instance.Get<ShowTip>().ShowItemTip(controlData.ItemId, controlData.value);
    }

    /// <summary>
    /// 添加剩余
    /// </summary>
    protected override void OnClickAddHandler()
    {
        //添加剩余次数
        /// 打开的时候发协议取最新的数据以后就可以直接发协议了
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, 2, (int)mParam.type);
    }

    /// <summary>
    /// 解析查询服务器返回协议（由子類重寫）
    /// </summary>
    protected override void OnResolveQueryServer(VarList args, int index)
    {
        // The reply is read in fixed order: remaining count, maximum count, scene string,
        // first-enter string, sweepable-scene string.
        surplusCount_screen = args.GetInt(index++);
        maxCount_screen = args.GetInt(index++);
        string scenes = args.GetString(index++);
        secretFirstEnter = args.GetString(index++);
        string raids = args.GetString(index++);
        // secretDatas must be set before InitItemGrid, because selection and entry checks consult
        // it. raidsDatas is what CheckIsContain searches.
        secretDatas = UtilTools.FormatSceneKey(scenes);
        raidsDatas = UtilTools.FormatStringDot(raids);
        Reset();
        InitItemGrid(ResloveActive(secretDatas));
        SetLabelInfo();
    }

    /// <summary>
    /// 显示帮助
    /// </summary>
    protected override void OnShowHelpView()
    {
        GUIManager.ShowView<HelpPanel>(NAME);
    }

    /// <summary>
    /// 查询服务器数据
    /// </summary>
    protected override void QueryServerData()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, 1, (int)mParam.type);
    }
    /// <summary>
    /// 获取副本列表
    /// </summary>
    /// <returns></returns>
    /// 
    protected override List<SecretItemVo> GetSecretItems()
    {
        // The level-filtered list is used only when both bounds are nonzero; for example, minLevel
        // 30 with maxLevel 0 falls back to the full list of the type.
        if (mParam != null && mParam.maxLevel != 0 && mParam.minLevel != 0)
        {
            return SecretManager.GetSecretListLevel(mParam.type, mParam.minLevel, mParam.maxLevel);
        }
        else
        {
            return SecretManager.GetSecretList(mParam.type);
        }
    }

    /// <summary>
    /// 处理增加副本返回数据
    /// </summary>
    /// <param name="args"></param>
    /// <param name="index"></param>
    protected override void OnReciveAddData(VarList args, int index)
    {
        // Skips one entry before reading the new remaining count.
        index++;
        surplusCount_screen = args.GetInt(index++);
        SetLabelInfo();
    }

    private void OnCallSystemText(IView view, params object[] args)
    {
        var systemText = view as SystemText;
        if (systemText == null)
        {
            return;
        }
        // Builds a failure-style prompt from the pool and adds it to the SystemText view passed in
        // by CallViewFunc.
        var type = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        type.top = false;
        type.title = TextManager.GetUIString("UI30108");
        type.content = TextManager.GetString("UI16009");
        type.style = PromptType.Style.FAILED;
        systemText.AddText(type);
    }
    /// <summary>
    /// 进入篇
    /// </summary>
    /// <param name="go"></param>
    protected override void OnClickEnterHandler(GameObject go = null)
    {

        SecretItem item = SecretItem.GetSelectedItem();
        if (item != null && item.data != null)
        {
            /*
             * 如果选中的副本不在这周可以开启的副本里面,则显示副本错误
             **/
            if (!secretDatas.ContainsKey(item.data.sceneId))
            {
                // A scene not open this week shows an error prompt, creating the SystemText view
                // first if needed.
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
            }
            else
            {
                // Entry is refused while the scene mode is NationWarFight; otherwise sub-command 3
                // is sent with the type and scene id.
                if (NationData.GetSceneMode() == SceneMode.NationWarFight)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("sys_secret_scene_17"));
                    return;
                }
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, 3, (int)mParam.type, item.data.sceneId);
            }

        }
    }


    private bool CheckIsContain(int sceneId)
    {
        for (int i = 0; i < raidsDatas.Length; i++)
        {
            // Compares as strings, so scene 1203 matches only the entry "1203".
            if (raidsDatas[i] == sceneId.ToString())
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 扫荡
    /// </summary>
    protected override void OnResolveSweepServer(VarList args, int index)
    {
        // The reply order is exp, gold, gem, remaining count and maximum count, followed by a
        // count that is halved.
        int exp = args.GetInt(index++);   //经验
        long gold = args.GetInt64(index++);  //金多
        long gem = args.GetInt64(index++);  //金币
        surplusCount_screen = args.GetInt(index++);
        maxCount_screen = args.GetInt(index++);

        /*
         * 特殊处理  
         * 需要读一个扫荡表里非扫荡次数
         **/
        int maxAutoNum = args.GetInt(index++) / 2;

        if (!GUIManager.HasView<SecretRaidsPanel>())
        {
            GUIManager.ShowView<SecretRaidsPanel>();
        }
        // Passes exactly eight values, with index already past the fields read here, so
        // SecretRaidsPanel can keep reading args from that point.
        GUIManager.CallViewFunc<SecretRaidsPanel>(OnCallSecretRaidsPanel,
            exp, gold, gem, surplusCount_screen, maxCount_screen, maxAutoNum, index, args);
    }

    private void OnCallSecretRaidsPanel(IView view, params object[] arge)
    {
        // The positions and boxed types must match the eight values sent by OnResolveSweepServer,
        // or the unboxing casts fail.
        if (arge == null || arge.Length != 8)
        {
            return;
        }
        int exp = (int)arge[0];
        long gold = (long)arge[1];
        long gem = (long)arge[2];
        surplusCount_screen = (int)arge[3];
        maxCount_screen = (int)arge[4];
        int maxAutoNum = (int)arge[5];
        int index = (int)arge[6];
        VarList args = arge[7] as VarList;

        var panel = view as SecretRaidsPanel;
        if (panel != null)
        {
            panel.SetInfo(exp, gold, gem, surplusCount_screen, maxCount_screen, maxAutoNum, index, args);
            // The label is refreshed with the counts just received from the sweep reply.
            SetLabelInfo();

        }

    }

    #endregion

    public override void OnDestroy()
    {
        mRaids = null;

        btnAward = null;
        equips = null;
        award = null;
        if(equipList != null)
        {
            equipList.Clear();
        }
        base.OnDestroy();
    }
}
