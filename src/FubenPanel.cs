/*
 * Drives the dungeon section of a larger screen through a root object passed in by its owner,
 * which calls OnStart, OnShow, OnHide and OnDestroy itself. OnShow subscribes to two cross-team
 * boss callbacks and sends a query. The overview reply fills five boss-name labels and the current
 * boss's award grid and greys killed bosses; progress updates redo only the greying and the grid.
 * Both paths match a comma-separated list of killed boss IDs against the boss table. The
 * difficulty from the last overview reply is kept for later progress updates.
 */
using System.Collections.Generic;
using ZenvaLor.Interface;
using System;

/// <summary>
/// 副本面板
/// </summary>
public class FubenPanel
{
    private UnityEngine.GameObject Root;                    //界面的根节点
    UILabel mlblBoss1;                                      //Boss1
    UILabel mlblBoss2;                                      //Boss2
    UILabel mlblBoss3;                                      //Boss3
    UILabel mlblBoss4;                                      //Boss4
    UILabel mlblBoss5;                                      //Boss5
    UIGrid mgridAward;                                      //当前击杀奖励
    UIScrollView mscrollView;
    /// <summary>
    /// Stays 1 until the first overview reply. ShowBossProgress uses whatever value was stored
    /// last.
    /// </summary>
    int nDifficulty = 1;                                    //副本难度 客户端默认选择普通难度
                                                            /// <summary>
                                                            /// 构造函数
                                                            /// </summary>
                                                            /// <param name="go"></param>
    public FubenPanel(UnityEngine.GameObject go)
    {
        Root = go;
    }

    /// <summary>
    /// 初始化资源
    /// </summary>
    public void OnStart()
    {
        mlblBoss1 = IView.GetChild<UILabel>("BossList/lblBoss1", Root);
        mlblBoss2 = IView.GetChild<UILabel>("BossList/lblBoss2", Root);
        mlblBoss3 = IView.GetChild<UILabel>("BossList/lblBoss3", Root);
        mlblBoss4 = IView.GetChild<UILabel>("BossList/lblBoss4", Root);
        mlblBoss5 = IView.GetChild<UILabel>("BossList/lblBoss5", Root);
        mscrollView = IView.GetChild<UIScrollView>("EquipPanel", Root);
        mgridAward = IView.GetChild<UIGrid>("EquipPanel/grid", Root);
        // Each award cell is drawn by UpdateEquipGridChangeItem.
        mgridAward.BindCustomCallBack(UpdateEquipGridChangeItem);
        mgridAward.StartCustom();

    }

    /// <summary>
    /// 界面显示的时候调用
    /// </summary>
    public void OnShow()
    {
        // Handlers are attached before the query goes out, and they are detached in OnHide and
        // OnDestroy.
        CrossTeamBossData.crossTeamBattleLookCallBack.AppendCalls(ShowInfo);
        CrossTeamBossData.crossTeamBattleProgressCallBack.AppendCalls(ShowBossProgress);
        CrossTeamBossData.QueryGuildBattleLook();
    }

    /// <summary>
    /// 显示相关信息
    /// </summary>
    /// <param name="list"></param>
    void ShowInfo(params object[] list)
    {
        if (null == list) { return; }

        // In the reply, index 5 holds the difficulty and index 8 holds the killed boss IDs, for
        // example "1,3".
        SysUtils.VarList varList = list[0] as SysUtils.VarList;
        if (null == varList) { return; }
        nDifficulty = varList.GetInt(5);
        string sKilledBossID = varList.GetString(8);
        string[] sBossIDList;                                       //已经击杀的boss
        sBossIDList = sKilledBossID.Split(',');
        Guild_pve_boss_infoDataVo[] bossInfoList = CrossTeamBossData.GetBossInfoList();
        // Boss table entries 0 to 5 are shown on five labels. The fourth label joins entries 3 and
        // 4 with a comma, so the table is read up to index 5.
        mlblBoss1.text = UtilTools.StringBuilder("1.", TextManager.GetString(bossInfoList[0].BossID));
        mlblBoss2.text = UtilTools.StringBuilder("2.", TextManager.GetString(bossInfoList[1].BossID));
        mlblBoss3.text = UtilTools.StringBuilder("3.", TextManager.GetString(bossInfoList[2].BossID));
        mlblBoss4.text = UtilTools.StringBuilder("4.", TextManager.GetString(bossInfoList[3].BossID), ",", TextManager.GetString(bossInfoList[4].BossID));
        mlblBoss5.text = UtilTools.StringBuilder("5.", TextManager.GetString(bossInfoList[5].BossID));
        List<string> bossList = new List<string>(sBossIDList);
        if (null != bossInfoList)
        {
            // Picks the current boss from the killed list and shows its awards for the stored
            // difficulty. If no current boss is found, the grid keeps its earlier contents.
            Guild_pve_boss_infoDataVo currentBossinfo = CrossTeamBossData.GetBossProgress(bossList);
            if (mgridAward == null) { return; }
            if (currentBossinfo != null)
            {
                mgridAward.ClearCustomGrid();
                Guild_pve_boss_awardDataVo bossAward = CrossTeamBossData.GetBossAwardByIdAndDiff(currentBossinfo.BossID, nDifficulty);
                if (null == bossAward.mAwardItemlist) { return; }
                int itemCount = bossAward.mAwardItemlist.Count;

                // Scrolling is turned off for fewer than five awards. For example, four items stay
                // fixed, while five or more can scroll.
                if (itemCount < 5)
                {
                    mscrollView.enabled = false;
                }
                else
                {
                    mscrollView.enabled = true;
                }


                for (int j = 0; j < itemCount; j++)
                {
                    mgridAward.AddCustomData(bossAward.mAwardItemlist[j]);
                }
                mgridAward.UpdateCustomView();
            }
        }
        //boss变色
        if (null != sBossIDList)
        {
            // Split always returns at least one element, so a single reported ID is still
            // matched and greyed.
            if (sBossIDList.Length < 1) { return; }
            if (bossInfoList == null || bossInfoList.Length < 1) { return; }
            // Each killed ID is parsed and marks the first table entry with the same ID. The flags
            // are then read per label.
            for (int i = 0; i < sBossIDList.Length; i++)
            {
                for (int j = 0; j < bossInfoList.Length; j++)
                {
                    if (UtilTools.IntParse(sBossIDList[i]) == bossInfoList[j].ID)
                    {
                        bossInfoList[j].bFlag = true;
                        break;
                    }
                }

            }
            if (bossInfoList[0].bFlag == true)
            {
                mlblBoss1.color = ColorDefine.Grey;
            }
            if (bossInfoList[1].bFlag == true)
            {
                mlblBoss2.color = ColorDefine.Grey;
            }
            if (bossInfoList[2].bFlag == true)
            {
                mlblBoss3.color = ColorDefine.Grey;
            }
            // Label 4 follows entry 3's flag and label 5 follows entry 5's. Labels are only ever
            // set to grey here, never back.
            if (bossInfoList[3].bFlag == true)
            {
                mlblBoss4.color = ColorDefine.Grey;
            }
            if (bossInfoList[5].bFlag == true)
            {
                mlblBoss5.color = ColorDefine.Grey;
            }
        }
    }

    /// <summary>
    /// 显示boss推进情况
    /// </summary>
    /// <param name="list"></param>
    void ShowBossProgress(params object[] list)
    {
        // Handles progress pushes. Here the killed IDs sit at index 3, greying runs before the
        // grid update, and the grid is cleared before the current-boss check. As a result, when no
        // current boss is found the grid ends up empty, whereas ShowInfo keeps the old contents.
        if (null == list) { return; }

        SysUtils.VarList varList = list[0] as SysUtils.VarList;
        if (null == varList) { return; }

        string sKilledBossID = varList.GetString(3);
        string[] sBossIDList;                                       //已经击杀的boss
        sBossIDList = sKilledBossID.Split(',');
        Guild_pve_boss_infoDataVo[] bossInfoList = CrossTeamBossData.GetBossInfoList();
        //boss变色
        if (null != sBossIDList)
        {
            if (sBossIDList.Length < 1) { return; }
            if (bossInfoList == null || bossInfoList.Length < 1) { return; }
            for (int i = 0; i < sBossIDList.Length; i++)
            {
                for (int j = 0; j < bossInfoList.Length; j++)
                {
                    if (UtilTools.IntParse(sBossIDList[i]) == bossInfoList[j].ID)
                    {
                        bossInfoList[j].bFlag = true;
                        break;
                    }
                }

            }
            if (bossInfoList[0].bFlag == true)
            {
                mlblBoss1.color = ColorDefine.Grey;
            }
            if (bossInfoList[1].bFlag == true)
            {
                mlblBoss2.color = ColorDefine.Grey;
            }
            if (bossInfoList[2].bFlag == true)
            {
                mlblBoss3.color = ColorDefine.Grey;
            }
            if (bossInfoList[3].bFlag == true)
            {
                mlblBoss4.color = ColorDefine.Grey;
            }
            if (bossInfoList[5].bFlag == true)
            {
                mlblBoss5.color = ColorDefine.Grey;
            }
        }
        List<string> bossList = new List<string>(sBossIDList);
        if (null != bossInfoList)
        {
            Guild_pve_boss_infoDataVo currentBossinfo = CrossTeamBossData.GetBossProgress(bossList);
            if (mgridAward == null) { return; }
            mgridAward.ClearCustomGrid();
            if (currentBossinfo == null) { return; }
            Guild_pve_boss_awardDataVo bossAward = CrossTeamBossData.GetBossAwardByIdAndDiff(currentBossinfo.BossID, nDifficulty);
            if (null == bossAward.mAwardItemlist) { return; }
            int itemCount = bossAward.mAwardItemlist.Count;
            if (itemCount < 5)
            {
                mscrollView.enabled = false;
            }
            else
            {
                mscrollView.enabled = true;
            }
            for (int j = 0; j < itemCount; j++)
            {
                mgridAward.AddCustomData(bossAward.mAwardItemlist[j]);
            }
            mgridAward.UpdateCustomView();
        }
    }
    /// <summary>
    /// 重置奖励grid的回掉
    /// </summary>
    /// <param name="item"></param>
    private void UpdateEquipGridChangeItem(UIGridItem item)
    {
        // Renders one award as an item icon with its sprite sized 48 by 48, and wires a tap to
        // open the item tip.
        if (item == null)
            return;
        Guild_pve_boss_awardDataVo.XmlItem data = item.oData as Guild_pve_boss_awardDataVo.XmlItem;
        if (data != null)
        {
            PackItemInfo PackItemInfo = Instance.Get<ShowTip>().GetItemInfo(data.ItemID, data.ItemCount);
            ItemObjectShow.SingleItemShow(PackItemInfo, item.transform);
            UISprite spr = item.mScripts[2] as UISprite;
            spr.SetDimensions(48, 48);
            // Assigning onClick replaces any handler left from an earlier use of this cell. The
            // tip opens only when none is already showing, using the item captured for this cell.
            UIEventListener.Get(item.transform.gameObject).onClick = (UnityEngine.GameObject go) =>
            {
                if (!GUIManager.HasView<ItemTipPanel>())
                    GUIManager.ShowView<ItemTipPanel>(PackItemInfo);
            };
        }
    }

    /// <summary>
    /// 界面关闭时调用
    /// </summary>
    public void OnHide()
    {
        // Hiding deactivates the whole root and detaches both handlers, so later boss pushes no
        // longer touch the labels.
        Root.SetActive(false);
        CrossTeamBossData.crossTeamBattleLookCallBack.RemoveCalls(ShowInfo);
        CrossTeamBossData.crossTeamBattleProgressCallBack.RemoveCalls(ShowBossProgress);
    }

    /// <summary>
    /// 界面销毁的时候调用
    /// </summary>
    public void OnDestroy()
    {
        Root = null;
        mlblBoss1 = null;
        mlblBoss2 = null;
        mlblBoss3 = null;
        mlblBoss4 = null;
        mlblBoss5 = null;
        mgridAward = null;
        mscrollView = null;
        // Handlers are detached here too, which covers destruction without a prior hide.
        CrossTeamBossData.crossTeamBattleLookCallBack.RemoveCalls(ShowInfo);
        CrossTeamBossData.crossTeamBattleProgressCallBack.RemoveCalls(ShowBossProgress);
    }
}
