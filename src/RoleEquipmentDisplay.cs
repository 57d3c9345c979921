/*
 * Keeps UI slots in step with the role's equipment. The constructor takes a map from slot
 * Transform to equipment index, draws every slot, and subscribes to RoleEquipmentInfo's add,
 * remove and view-data events, each of which redraws only the affected slot. Dispose removes those
 * subscriptions and must be called when the display is no longer used. EquipItemShow draws a slot
 * and adds stage and star markers for quality 6 items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 实现角色装备在用户界面的展示
/// </summary>
public class RoleEquipmentDisplay : IDisposable
{
    private const int maxRedStarLv = 10;                                // 获取当前红装星级上限

    private ModelInfo mInfo;
    /// <summary>
    /// Slot Transform to equipment index. A null map is replaced by an empty one, which means no
    /// slot is drawn.
    /// </summary>
    private Dictionary<Transform, int> m_dicEquipmentBoxes = new Dictionary<Transform, int>();

    /// <summary>
    /// Shared by all slots and refilled with one slot's five star sprites before ShowStars runs.
    /// </summary>
    private List<UISprite> stars = new List<UISprite>();
    public RoleEquipmentDisplay(Dictionary<Transform, int> equipmentSlots)
    {

        m_dicEquipmentBoxes = equipmentSlots;
        if (m_dicEquipmentBoxes == null)
        {
            m_dicEquipmentBoxes = new Dictionary<Transform,int>();
        }

        if (ObjectManager.mRole != null)
        {
            mInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
        }

        RefreshEquipmentDisplay();

        Instance.Get<RoleEquipmentInfo>().m_OnAddEquipment += UpdateEquipByIndex;
        Instance.Get<RoleEquipmentInfo>().m_OnRemoveEquipment += UpdateEquipByIndex;
        Instance.Get<RoleEquipmentInfo>().m_OnViewDataChange += OnUpdateRedEquipItem;
    }

    private void OnUpdateRedEquipItem(int view_id, int obj_index, string name)
    {
        // Only these three property names trigger a redraw; view_id is not used.
        if (name.Equals("RedPackage") || name.Equals("StageLevel") || name.Equals("StarLevel"))
        {
            UpdateEquipByIndex(obj_index);
        }
    }


    /// <summary>
    /// 角色属性发生改变时候调用刷新角色装备
    /// </summary>
    public void RefreshEquipmentDisplay()
    {
        foreach (var slot in m_dicEquipmentBoxes)
        {
            PackItemInfo info = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(slot.Value);
            EquipItemShow(info, slot.Key , slot.Value);
        }
        
    }

    /// <summary>
    /// 部分装备发生更改的时候的装备显示
    /// </summary>
    /// <param name="obj_index"></param>
    private void UpdateEquipByIndex(int obj_index)
    {
        int equip_index = obj_index;
        // Index 0 is logged and ignored. Otherwise only the first slot mapped to the index is
        // redrawn.
        if (equip_index == 0)
        {
            LogSystem.Log("equipment data update index:0");
            return;
        }

        foreach (var slot in m_dicEquipmentBoxes)
        {
            if (equip_index == slot.Value)
            {
                PackItemInfo info = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(slot.Value);
                EquipItemShow(info, slot.Key , slot.Value);
                break;
            }
        }
    }

    private void EquipItemShow(PackItemInfo info, Transform slot, int index)
    {
        // An empty slot is drawn from a blank PackItemInfo and keeps its slot index for the
        // default background sprite; an equipped item passes 0 instead.
        if (info == null)
        {
            info = new PackItemInfo();
        }
        else
        {
            index = 0;
        }
        ItemObjectShow.SingleItemShow(info, slot, 0);
        Transform mBackSprite = slot.FindChild("itemFrame/backPad");
        // mInfo is looked up again here if no role existed at construction.
        if (mInfo == null && ObjectManager.mRole != null)
        {
            mInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
        }
        if (mInfo != null)
        {
            ItemObjectShow.SetEquipDefaultSprite(mBackSprite, index, mInfo.iJob);
        }

        // 显示红装等级
        if (info.quality == 6)
        {
            // For quality 6 items, the StrLv label is cleared, and the "script" stage sprite shows
            // only when redStageLevel is above 0, named after that level. The stars then show
            // redStarLevel.
            Transform mStrLv = slot.FindChild("StrLv");
            if (mStrLv != null)
            {
                UILabel mText = mStrLv.FindChild("Label").GetComponent<UILabel>();
                if (mText != null)
                {
                    mText.text = string.Empty;
                }
            }

            // 设置阶级
            if (info.redStageLevel > 0)
            {
                Transform mScript = slot.FindChild("script");
                if (mScript != null)
                {
                    mScript.gameObject.SetActive(true);
                    UISprite js = mScript.FindChild("jieshu").GetComponent<UISprite>();
                    if (js != null)
                    {
                        js.spriteName = info.redStageLevel.ToString();
                        js.MakePixelPerfect();
                    }
                }
            }
            else
            {
                Transform mScript = slot.FindChild("script");
                if (mScript != null)
                {
                    mScript.gameObject.SetActive(false);
                }
            }

            //设置星级
            Transform mStarLv = slot.FindChild("Star");
            if (mStarLv != null)
            {
                mStarLv.gameObject.SetActive(true);
                stars.Clear();
                UISprite star = mStarLv.FindChild("star1").GetComponent<UISprite>();
                stars.Add(star);
                star = mStarLv.FindChild("star2").GetComponent<UISprite>();
                stars.Add(star);
                star = mStarLv.FindChild("star3").GetComponent<UISprite>();
                stars.Add(star);
                star = mStarLv.FindChild("star4").GetComponent<UISprite>();
                stars.Add(star);
                star = mStarLv.FindChild("star5").GetComponent<UISprite>();
                stars.Add(star);
            }

            if (stars.Count > 0)
            {
                ShowStars(info.redStarLevel, maxRedStarLv, stars);
            }
        }
    }

    /// <summary>
    /// 显示星星
    /// </summary>
    /// <param name="curStarLv"> 当前星级 </param>
    /// <param name="maxStarLv"> 红装星级上限 </param>
    /// <param name="starList"> 显示星星的图片列表 </param>
    private void ShowStars(int curStarLv, int maxStarLv, List<UISprite> starList)
    {
        // All stars are first reset to "xing1", so a lower level drawn after a higher one leaves
        // no stale lit stars. Then the first curStarLv are set to "xing3": level 3 lights stars 1
        // to 3 and leaves 4 and 5 unlit.
        for (int i = 0; i < starList.Count; i++)
        {
            starList[i].spriteName = "xing1";
        }

        // Levels beyond starList.Count (5) fill every available star.
        for (int i = 0; i < curStarLv && i < starList.Count; i++)
        {
            starList[i].spriteName = "xing3";
        }
    }

    public void Dispose()
    {
        // Removes the three handlers the constructor added; without this, RoleEquipmentInfo keeps
        // calling into this display.
        Instance.Get<RoleEquipmentInfo>().m_OnAddEquipment -= UpdateEquipByIndex;
        Instance.Get<RoleEquipmentInfo>().m_OnRemoveEquipment -= UpdateEquipByIndex;
        Instance.Get<RoleEquipmentInfo>().m_OnViewDataChange -= OnUpdateRedEquipItem;
    }
}
