/*
 * Result popup shown when a tower stage ends. OnShow reads a VarList: entry 2 picks the outcome
 * and entry 3 the number of rewards, and each reward follows as a string id and then an int count.
 * Outcome 2 shows the "shibai" texture and hides both buttons. Outcome 3 plays a UI effect, and at
 * MAXLEVEL it hides the continue button and changes the return button's label. setStageReward then
 * fills up to three reward slots. Each button sends a tower message to the server and destroys the
 * view; the scene CG is turned on in OnShow and off in OnHide.
 */
using System.Collections.Generic;
using UnityEngine;
using SysUtils;

public class WorldTowerOverPanel : IView
{
    /// <summary>
    /// One reward read from the result message: an item id and its count.
    /// </summary>
    public class WorldTowerRewardInfo
    {
        public string item;
        public int num;
    }

    private UIButton m_continueBtn;
    private UIButton m_returnBtn;
    /// <summary>
    /// Three fixed reward slots, found in OnStart under the names reward1 to reward3.
    /// </summary>
    private GameObject[] m_reward = new GameObject[3];
    private UITexture mFailTexture;
    private UISprite mgetReward;

    public WorldTowerOverPanel()
        : base("WorldTowerOverPanel")
    {
        isDefault = true;
        uiFlag = (int)(EUIFlag.EUIF_DelayDestroy);
        isPop = true;
        maskSize = new Vector3(570, 360, 0);
        isShowBlackBg = true;
    }

    public override void OnStart()
    {
        m_continueBtn = GetChild<UIButton>("Bg/ScrollBg/continueBtn");
        m_returnBtn = GetChild<UIButton>("Bg/ScrollBg/returnBtn");
        mFailTexture = GetChild<UITexture>("Bg/ScrollBg/effect");
        mgetReward = GetChild<UISprite>("Bg/ScrollBg/sprite");
        for (int i = 0; i < 3; i++)
        {
            m_reward[i] = GetChild("Bg/ScrollBg/reward" + (i + 1).ToString());
        }
    }
    public override void OnShow(object _args)
    {
        base.OnShow();
        GUIManager.ShowSceneCG(true);
        // The argument must be a VarList; any other value leaves args null and the next line
        // throws.
        VarList args = _args as VarList;
        // Only outcomes 2 and 3 set up the panel; for any other value only the base show and the
        // scene CG run.
        if (args.GetInt(2) == 2)
        {
            UtilTools.SetMainTexture(mFailTexture, UtilTools.StringBuilder(ResourceDefine.SecretTextures,"shibai"));
            m_continueBtn.gameObject.SetActive(false);
            m_returnBtn.gameObject.SetActive(false);
            List<WorldTowerRewardInfo> rewardList = new List<WorldTowerRewardInfo>();
            int itemcount = args.GetInt(3);//奖励物品个数
            int index = 3;
            for (int i = 0; i < itemcount; i++)
            {
                WorldTowerRewardInfo rewardinfo = new WorldTowerRewardInfo();
                // Pre-increment reads from index 4 on, e.g. with two rewards: id at 4, count at 5,
                // id at 6, count at 7.
                rewardinfo.item = args.GetString(++index);
                rewardinfo.num = args.GetInt(++index);
                rewardList.Add(rewardinfo);
            }
            setStageReward(rewardList);
        }
        else if (args.GetInt(2) == 3)
        {
            // Reached when the level in WorldTowerTimePanel equals MAXLEVEL: continue is hidden
            // and return is moved 100 units right and relabelled. A missing label or label
            // component ends OnShow here, so no effect or rewards are shown.
            if (WorldTowerTimePanel.slevel == WorldTowerPanel.MAXLEVEL)
            {
                m_continueBtn.gameObject.SetActive(false);
                m_returnBtn.transform.localPosition += new Vector3(100, 0, 0);
                var label = m_returnBtn.transform.FindChild("Label");
                if (label == null)
                    return;
                var labelLabel = label.GetComponent<UILabel>();
                if (labelLabel == null)
                    return;
                labelLabel.text = TextManager.GetString("UI30115");
            }
            ItemPickUp.DestroyAll();
            UtilTools.InstantiateUIEffectLayer((mFailTexture.transform), "UI_shengli_whx", Vector3.one * 390f, new Vector3(0f, -150f, 0f), null, LayerMask.NameToLayer("Dialogue"));
            List<WorldTowerRewardInfo> rewardList = new List<WorldTowerRewardInfo>();
            int itemcount = args.GetInt(3);//奖励物品个数
            int index = 3;
            for (int i = 0; i < itemcount; i++)
            {
                WorldTowerRewardInfo rewardinfo = new WorldTowerRewardInfo();
                rewardinfo.item = args.GetString(++index);
                rewardinfo.num = args.GetInt(++index);
                rewardList.Add(rewardinfo);
            }
            setStageReward(rewardList);
          
        }
    }

    private void setStageReward(List<WorldTowerRewardInfo> _rewardlist)
    {
        // Caps the count at the three slots. The "get reward" sprite is shown only when there is
        // at least one reward.
        int rewardCount = _rewardlist.Count > 3 ? 3 : _rewardlist.Count;
        if (rewardCount == 0)
        {
            mgetReward.gameObject.SetActive(false);
        }
        else
        {
            mgetReward.gameObject.SetActive(true);
        }
        for (int i = 0; i < rewardCount; i++)
        {
            m_reward[i].gameObject.SetActive(true);
            var itemInfo = UtilsProp.GetItemInfo(_rewardlist[i].item);
            // An unknown item ends the method, so later slots keep their previous visibility.
            if (itemInfo == null)
                return;
            if (UtilsProp.GetTypeByItemId(_rewardlist[i].item) == ItemInfo.Type.Equip)
            {
                var equipInfo = itemInfo as EquipItemInfo;

                // Equipment uses the reward's count as its quality and a stack of 1; other items
                // use their colour level and show the count as the stack.
                var pakInfo = new PackItemInfo()
                {
                    itemId = _rewardlist[i].item,
                    quality = _rewardlist[i].num,
                    iconPath = ItemManager.GetEquipPhotoPath(equipInfo),
                    stackNumber = 1
                };
                ItemObjectShow.SingleItemShow(pakInfo, m_reward[i].transform, 0, null);
            }
            else
            {
                ItemObjectShow.SingleItemShow(new PackItemInfo() { itemId = _rewardlist[i].item, quality = itemInfo.iColorLevel, iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, itemInfo.strPhoto), stackNumber = _rewardlist[i].num }, m_reward[i].transform, 0, null);
            }
        }
        for (int i = rewardCount; i < 3; i++)
        {
            m_reward[i].gameObject.SetActive(false);
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_continueBtn.gameObject)
        {
            // Continue sends command 2 with 0 and return sends command 5 to the server; the view
            // is destroyed either way.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WORLD_TOWER, new object[] { 2, 0 });
            GUIManager.DestroyView<WorldTowerOverPanel>();
        }
        else if (sender == m_returnBtn.gameObject)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WORLD_TOWER, new object[] { 5 });
            GUIManager.DestroyView<WorldTowerOverPanel>();
        }
    }

    /// <summary>
    /// Turns off the scene CG that OnShow turned on.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        GUIManager.ShowSceneCG(false);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        m_continueBtn = null;
        m_returnBtn = null;
        mgetReward = null;
        mFailTexture = null;
    }
}
