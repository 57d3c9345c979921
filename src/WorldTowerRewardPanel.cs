/*
 * A pop-up view that lists one tower floor's reward in up to three slots. OnStart looks up the
 * close button, the level label and the slot objects once, so it must run before OnShow. OnShow
 * fills slots from the floor's reward string and hides any slots left over. A click on the close
 * button hides the view.
 */
using UnityEngine;

/// <summary>
/// 天界试炼奖励: shown when the tower server says a floor's reward is given (sub 4); OnShow gets
/// the floor, whose reward (WorldTowerCfg.GetStageRewardByID, "item:count" pairs joined by commas)
/// shows in the three reward slots, as the result screen shows its rewards.
/// </summary>
public class WorldTowerRewardPanel : IView
{
    private UIButton mclose = null;
    private UILabel mLevel = null;
    private GameObject[] m_reward = new GameObject[3];
    private int mStage = 0;

    public WorldTowerRewardPanel() : base("WorldTowerRewardPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mclose = GetChild<UIButton>("close");
        mLevel = GetChild<UILabel>("level");
        for (int i = 0; i < 3; i++)
        {
            m_reward[i] = GetChild("reward" + (i + 1).ToString());
        }
    }

    public override void OnShow(object args)
    {
        // An argument that is not an int falls back to floor 0.
        mStage = args is int ? (int)args : 0;
        mLevel.text = TextManager.GetString("UIWorldTower013", mStage);
        string[] rewards = UtilTools.Split(WorldTowerCfg.GetStageRewardByID(mStage), ',');
        int count = 0;
        // Entries that are not exactly one item and one count, or whose item is unknown, are
        // skipped without using a slot. For example, "a:1,bad,c:2" puts a in slot 1 and c in slot
        // 2 and hides slot 3. Entries after the third filled slot are ignored.
        for (int i = 0; i < rewards.Length && count < 3; i++)
        {
            string[] pair = UtilTools.Split(rewards[i], ':');
            ItemInfo item = pair.Length == 2 ? UtilsProp.GetItemInfo(pair[0]) : null;
            if (item == null)
            {
                continue;
            }
            m_reward[count].SetActive(true);
            // IntParse is given 0 as its fallback for the stack count.
            PackItemInfo info = new PackItemInfo() { itemId = pair[0], quality = item.iColorLevel, iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, item.strPhoto), stackNumber = UtilTools.IntParse(pair[1], 0) };
            // For equipment, the plain item icon path is replaced with the one ItemManager builds
            // from the equip entry.
            if (UtilsProp.GetTypeByItemId(pair[0]) == ItemInfo.Type.Equip)
            {
                info.iconPath = ItemManager.GetEquipPhotoPath(item as EquipItemInfo);
            }
            ItemObjectShow.SingleItemShow(info, m_reward[count].transform, 0, null);
            count++;
        }
        // Slots from count onward are hidden, so rewards from a previously shown floor do not stay
        // visible.
        for (int i = count; i < 3; i++)
        {
            m_reward[i].SetActive(false);
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mclose != null && sender == mclose.gameObject)
        {
            Hiding();
        }
    }
}
