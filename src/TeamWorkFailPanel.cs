/*
 * Failure screen for a team activity that reveals the static m_TeamWorkFailRewardList in a grid
 * one item at a time. OnShow plays a sound, sets the failure texture and turns on the scene CG.
 * SetEquipOverAni then adds items in order: the first six each wait for a sprite-animation effect
 * placed over their cell, and the rest are added straight away. The close button sends a leave
 * message chosen by CrossServerMatchManager.bIsTeamCrossServer, and the other buttons open the
 * forge, skill or strengthen views if they are not already open.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TeamWorkFailPanel : IView
{
    public TeamWorkFailPanel()
        : base("TeamWorkFailPanel")
    {
        // Hides the main view while this screen is up.
        uiFlag = UIFlag.Hide;
        isHideMainView = true;
        isDefault = true;
    }

    /// <summary>
    /// Filled outside this class and must be non-null when the panel shows, since the reveal reads
    /// its Count; OnDestroy clears it but keeps the list object.
    /// </summary>
    public static List<TeamWorkRewardInfo> m_TeamWorkFailRewardList = null;

    private UIButton m_closeBtn;
    private UIButton m_forgeBtn;
    private UIButton m_skillBtn;
    private UIButton m_strengthBtn;

    private UITexture mFailTexture;
    private UIGrid m_TeamWorkFail_Grid;
    private UISpriteAnimation equipEffect;

    public override void OnStart()
    {
        m_closeBtn = GetChild<UIButton>("CloseBtn");
        m_forgeBtn = GetChild<UIButton>("Sprite/Btn1");
        m_skillBtn = GetChild<UIButton>("Sprite/Btn2");
        m_strengthBtn = GetChild<UIButton>("Sprite/Btn3");

        equipEffect = GetChild<UISpriteAnimation>("RewardScroll/Grid/effect");
        mFailTexture = GetChild<UITexture>("FailPic");
        m_TeamWorkFail_Grid = GetChild<UIGrid>("RewardScroll/Grid");
        m_TeamWorkFail_Grid.enabled = true;


        m_TeamWorkFail_Grid.BindCustomCallBack(OnUpdateDataRow);
        m_TeamWorkFail_Grid.StartCustom();
    }

    public void OnUpdateDataRow(UIGridItem item)
    {
        if(item == null|| item.mScripts == null || item.oData == null)
        {
            return ;
        }

        TeamWorkRewardInfo m_bag = item.oData as TeamWorkRewardInfo;
        // The reward type is used as the item id; an id with no ItemInfo draws nothing.
        ItemInfo data = UtilsProp.GetItemInfo(m_bag.type);

        if(data == null)
        {
            return;
        }
        // For equipment, num is passed as the quality and the stack is fixed at 1; for other items
        // the quality comes from iColorLevel and num is the stack size.
        if(UtilsProp.GetTypeByItemId(m_bag.type) == ItemInfo.Type.Equip)
        {
            EquipItemInfo equipdata = data as EquipItemInfo;
            ItemObjectShow.SingleItemShow(new PackItemInfo {itemId = m_bag.type,quality = m_bag.num,iconPath = ItemManager.GetEquipPhotoPath(equipdata), stackNumber = 1 }, item.transform);
        }
        else
        {
            ItemObjectShow.SingleItemShow(new PackItemInfo {itemId = m_bag.type,quality = data.iColorLevel,iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, data.strPhoto),stackNumber = m_bag.num},item.transform);
        }
    }

    private void SetGameFail()
    {
        SoundControl.PlayUIAudio(51);
        UtilTools.SetMainTexture(mFailTexture, UtilTools.StringBuilder(ResourceDefine.SecretTextures, "shibai"));
        OnSecretOverEquipSoundTimer();
    }

    private void OnSecretOverEquipSoundTimer()
    {
        SetEquipOverAni(0, m_TeamWorkFailRewardList);
    }

    private void SetEquipOverAni(int index, List<TeamWorkRewardInfo> list)
    {
        // Recursion stops once index reaches the list length, so an empty list adds nothing.
        if (index < list.Count)
        {
            if (index < 6)
            {
                SoundControl.PlayUIAudio(49);

                equipEffect.gameObject.SetActive(true);
                Vector3 pos = Vector3.zero;
                // The effect sits over the new cell: index 2 with cellWidth 100 puts it at x 200.
                pos.x = index * m_TeamWorkFail_Grid.cellWidth;
                equipEffect.transform.localPosition = pos;

                var add = list[index];
                m_TeamWorkFail_Grid.AddCustomData(add);
                m_TeamWorkFail_Grid.UpdateCustomView();
                equipEffect.Replay();
                // The callback hides the effect and moves to the next index, so items 0 to 5
                // appear one per effect cycle.
                equipEffect.m_callBack = delegate ()
                {
                    equipEffect.gameObject.SetActive(false);
                    SetEquipOverAni(++index, list);
                };
            }
            else
            {
                // From index 6 on, items are added and the recursion continues at once, without
                // sound or effect.
                var add = list[index];
                m_TeamWorkFail_Grid.AddCustomData(add);
                m_TeamWorkFail_Grid.UpdateCustomView();
                SetEquipOverAni(++index, list);
            }
        }
    }
    public override void OnShow()
    {
        base.OnShow();
        SetGameFail();
        GUIManager.ShowSceneCG(true);
    }

    public override void OnHide()
    {
        base.OnHide();
        GUIManager.ShowSceneCG(false);
    }

    public override void OnDestroy()
    {
        if (m_TeamWorkFailRewardList != null)
        {
            m_TeamWorkFailRewardList.Clear();
        }
        // Reset so the next use starts outside team cross-server mode.
        CrossServerMatchManager.bIsTeamCrossServer = false;
        m_closeBtn = null;
        m_forgeBtn = null;
        m_skillBtn = null;
        m_strengthBtn = null;
        mFailTexture = null;
        m_TeamWorkFail_Grid = null;
        equipEffect = null;
        base.OnDestroy();
    }
    public override void OnClick(GameObject sender, object param)
    {
        if(sender == m_closeBtn.gameObject)
        {
            // When not in team cross-server mode this sends an item-scene message with 2;
            // otherwise it sends a team-member message with 1 and resets the flag.
            if(CrossServerMatchManager.bIsTeamCrossServer == false)
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ITEM_SCENE, new object[]{2});
            else
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_TEAM_MEMBER, new object[] { 1 });
                CrossServerMatchManager.bIsTeamCrossServer = false;
            }
        }
        else if (sender == m_forgeBtn.gameObject)
        {
            if (!GUIManager.HasView<EquipmenetMain>())
            {
                GUIManager.ShowView<EquipmenetMain>();
            }
        }
        else if (sender == m_skillBtn.gameObject)
        {
            if (!GUIManager.HasView<SkillPanel>())
            {
                GUIManager.ShowView<SkillPanel>();
            }
        }
        else if (sender == m_strengthBtn.gameObject)
        {
            if (!GUIManager.HasView<StrengthenPanel>())
            {
                StrengthenPanel.PanelOpenParam panelData = new StrengthenPanel.PanelOpenParam();
                panelData.tab = StrengthenPanel.TABNAME.STRENGTHEN;
                GUIManager.ShowView<StrengthenPanel>();
            }
        }
        
    }

    private void OnClickCloseBtnHandler()
    {
        GUIManager.DestroyView<TeamWorkFailPanel>();
    }
}
