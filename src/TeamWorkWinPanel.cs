/*
 * Shows the team battle win screen and plays its reveal sequence. OnShow fills the result labels
 * and calls SetGameWin, which plays a sound and a title effect, then lights the stars one by one
 * through sprite-animation callbacks. After the last star, a 0.5 s timer starts the reward reveal,
 * which feeds entries from the static m_TeamWorkWinRewardList into the grid; the grid renders each
 * one through OnUpdateDataRow. That list must be filled before the panel is shown. The close
 * button's message depends on CrossServerMatchManager.bIsTeamCrossServer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TeamWorkWinPanel : IView
{
    /// <summary>
    /// Filled elsewhere before showing; read by the reward reveal and emptied in OnDestroy, so it
    /// must be refilled for each new panel.
    /// </summary>
    public static List<TeamWorkRewardInfo> m_TeamWorkWinRewardList = null;

    private UIButton m_closeBtn;
    private UILabel m_timeUse;
    private UILabel m_bossKill;
    private UILabel m_nolmalNum;

    private UILabel m_mainNum;

    private UIGrid m_TeamWorkWin_Grid;
    private UITexture m_winPic;

    private UISpriteAnimation equipEffect;

    /// <summary>
    /// Three slots each, matching the three star positions in the prefab; both sets start hidden.
    /// </summary>
    private GameObject[] stareffects = new GameObject[3];
    private GameObject[] mstars = new GameObject[3];

    public TeamWorkWinPanel() : base("TeamWorkWinPanel") {
        uiFlag = GUIManager.UI_FLAG.UI_VISIBLE_UNIT;
        isPop = true;
        isHideMainView = true;
        isDefault = true;
    }

    public override void OnStart() {
        m_closeBtn = GetChild<UIButton>("CloseBtn");
        m_timeUse = GetChild<UILabel>("Background/Time");
        m_bossKill = GetChild<UILabel>("Background/BossKill");
        m_nolmalNum = GetChild<UILabel>("Background/NormalNum");
        m_mainNum = GetChild<UILabel>("Background/MainNum");

        stareffects[0] = GetChild("WinBg/general/stareffect0");
        stareffects[0].SetActive(false);
        stareffects[1] = GetChild("WinBg/general/stareffect1");
        stareffects[1].SetActive(false);
        stareffects[2] = GetChild("WinBg/general/stareffect2");
        stareffects[2].SetActive(false);

        mstars[0] = GetChild("WinBg/general/star0");
        mstars[0].SetActive(false);
        mstars[1] = GetChild("WinBg/general/star1");
        mstars[1].SetActive(false);
        mstars[2] = GetChild("WinBg/general/star2");
        mstars[2].SetActive(false);

        m_winPic = GetChild<UITexture>("WinBg/title");
        equipEffect = GetChild<UISpriteAnimation>("RewardScroll/Grid/effect");

        m_TeamWorkWin_Grid = GetChild<UIGrid>("RewardScroll/Grid");
        m_TeamWorkWin_Grid.enabled = true;

        // The grid draws rows through OnUpdateDataRow; data is only added later, entry by entry,
        // in SetEquipOverAni.
        m_TeamWorkWin_Grid.BindCustomCallBack(OnUpdateDataRow);
        m_TeamWorkWin_Grid.StartCustom();


    }

   public void OnUpdateDataRow(UIGridItem item)
    {      
        if (item == null || item.mScripts == null || item.oData == null){
            return;
        }

        TeamWorkRewardInfo info = (TeamWorkRewardInfo)item.oData;
	    ItemInfo itemInfo = UtilsProp.GetItemInfo(info.type);

        if (itemInfo == null) return;

         // For equipment, num is used as the quality and the stack is 1; for other items the
         // quality comes from the item's colour level and num is the stack size.
         if (UtilsProp.GetTypeByItemId(info.type) == ItemInfo.Type.Equip){ 
             EquipItemInfo equipInfo = (EquipItemInfo)itemInfo;
             string iconPath = ItemManager.GetEquipPhotoPath(equipInfo); ; 
            PackItemInfo sPackInfo = new PackItemInfo();
            sPackInfo.itemId = info.type;
            sPackInfo.quality = info.num;
            sPackInfo.iconPath = iconPath;
            sPackInfo.stackNumber = 1;
            ItemObjectShow.SingleItemShow(sPackInfo, item.transform, 0, null, false);
        }
        else  {
             PackItemInfo sPackInfo = new PackItemInfo();
             sPackInfo.itemId = info.type;
             sPackInfo.quality = itemInfo.iColorLevel;
             sPackInfo.iconPath = ResourceDefine.IconItemPath + itemInfo.strPhoto;
             sPackInfo.stackNumber = info.num;
            ItemObjectShow.SingleItemShow(sPackInfo, item.transform, 0);
        }
   }


    /// <summary>
    /// A score of 1 to 3 picks one of three sounds; other scores play none but still run the effect
    /// and the star sequence.
    /// </summary>
    private void SetGameWin(int score) {

        switch (score) {
            case 1:
                SoundControl.PlayUIAudio(46);
                break;
            case 2:
                SoundControl.PlayUIAudio(47);
                break;
            case 3:
                SoundControl.PlayUIAudio(48);
                break;
        }
        UtilTools.InstantiateUIEffectLayer(m_winPic.transform, "UI_shengli_whx", Vector3.one * 350, new Vector3(0f, -125f, 0f), null, LayerMask.NameToLayer("Dialogue"), 1);        
        SetStarOverAni(0, score); 

    }

    /// <summary>
    /// Recurses through the animation's finish callback: score 3 runs star 0, then 1, then 2, and
    /// index 3 falls through to the timer. Score 0 goes straight to the timer.
    /// </summary>
    private void SetStarOverAni(int index, int score)
    {
        UISpriteAnimation anim;

        if (index < score && index < stareffects.Length)
        {
            anim = stareffects[index].GetComponent<UISpriteAnimation>();
            stareffects[index].SetActive(true);

            anim.m_callBack = delegate ()
            {
                stareffects[index].SetActive(false);
                mstars[index].SetActive(true);

                SetStarOverAni(++index, score);
            };
        }
        else
        {
            // Stopped by OnHide and OnDestroy, so the reward reveal does not start once the panel
            // is gone.
            TimerManager.AddTimer("SecretOver_EquipSound", 0.5f, OnSecretOverEquipSoundTimer);
        }
    }

    void OnSecretOverEquipSoundTimer()
    {
         SetEquipOverAni(0, m_TeamWorkWinRewardList);
    }

    /// <summary>
    /// The first six entries are added one per effect playback, each waiting for the effect's
    /// callback; any later entries are added at once through synchronous recursion.
    /// </summary>
    private void SetEquipOverAni(int index, List<TeamWorkRewardInfo> list)
    {
        Vector3 t;
        if (index < list.Count)
        {
            if (index < 6)
            {
                SoundControl.PlayUIAudio(49);

                equipEffect.gameObject.SetActive(true);
                t = Vector3.zero;
                // Moves the effect over the cell being filled: index 2 with cellWidth 100 gives x
                // = 200.
                t.x = index * m_TeamWorkWin_Grid.cellWidth;
                equipEffect.transform.localPosition = t;

                TeamWorkRewardInfo info = list[index];
                m_TeamWorkWin_Grid.AddCustomData(info);
                m_TeamWorkWin_Grid.UpdateCustomView();

                equipEffect.Replay();
                equipEffect.m_callBack = delegate ()
                {
                    equipEffect.gameObject.SetActive(false);
                    SetEquipOverAni(++index, list);
                };
            }
            else
            {
                TeamWorkRewardInfo info = list[index];
                m_TeamWorkWin_Grid.AddCustomData(info);
                m_TeamWorkWin_Grid.UpdateCustomView();
                SetEquipOverAni(++index, list);
            }
        }
    }

    public override void OnShow(object args)
    {
        base.OnShow();

        // The scene CG is turned on even when args is not a TeamWorkWinResult; OnHide turns it
        // off.
        GUIManager.ShowSceneCG(true);

        TeamWorkWinResult info = args as TeamWorkWinResult;
        if (info == null) return;

        // Both timecost and bossKill are seconds, formatted as time text.
        m_timeUse.text = GameDefine.ConvertSecsToTime(info.timecost);
        m_bossKill.text = GameDefine.ConvertSecsToTime(info.bossKill);
        m_nolmalNum.text = info.normalKill.ToString();        
        m_mainNum.text = info.mainKill.ToString() + "/" + info.mainAll.ToString();

        // Always three stars, whatever the result.
        SetGameWin(3);

    }

    public override void OnHide() {
        base.OnHide();

        TimerManager.DestroyTimer("SecretOver_EquipSound");
        GUIManager.ShowSceneCG(false);

    }

    public override void OnDestroy() {

        // The list is static; it is emptied rather than nulled, so a later panel can refill it.
        if (m_TeamWorkWinRewardList != null) m_TeamWorkWinRewardList.Clear();

        TimerManager.DestroyTimer("SecretOver_EquipSound");

        m_closeBtn = null;
        m_timeUse = null;
        m_bossKill = null;
        m_nolmalNum = null;
        m_closeBtn = null;
        m_mainNum = null;
        m_TeamWorkWin_Grid = null;        
        for (int i = 0; i < stareffects.Length; i++)
        {
            stareffects[i] = null;
        }
        equipEffect = null;
        for (int i = 0; i < mstars.Length; i++)
        {
            mstars[i] = null;
        }

        // Reset so the next close click takes the non-cross-server path unless the flag is set
        // again.
        CrossServerMatchManager.bIsTeamCrossServer = false;

        base.OnDestroy();
    }

    public override void OnClick(GameObject sender, object param) {

       // Outside a team cross-server match this sends an item-scene message; inside one it sends a
       // team-member message and clears the flag.
       if (sender == m_closeBtn.gameObject){
            if (!CrossServerMatchManager.bIsTeamCrossServer) {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ITEM_SCENE, 2);
            }
            else {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_TEAM_MEMBER, 1);
                CrossServerMatchManager.bIsTeamCrossServer = false;
            }

        }
    }

    private void OnClickCloseBtnHandler() {
        GUIManager.DestroyView<TeamWorkWinPanel>();
    }



}
