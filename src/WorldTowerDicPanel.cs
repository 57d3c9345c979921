/*
 * A paged popup that lists the rewards for five consecutive tower levels at a time. OnShow takes
 * the current level, moves it down to the first level of its group of five, stores that in
 * firstNum and calls loadData. loadData reads each stage's reward string from WorldTowerCfg into
 * m_rewardList and hands the same lists to the grid. For each row the grid calls OnGridChange,
 * which draws the level number and up to three reward icons; ClickSubItem uses the row index to
 * find the clicked reward in m_rewardList. OnStart must run before OnShow, because it binds the
 * grid that loadData fills.
 */
using System.Collections.Generic;
using SysUtils;
using UnityEngine;

public class WorldTowerDicPanel : IView
{
    private UIButton mclose;
    private GameObject left;
    private GameObject right;

    /// <summary>
    /// One inner list per grid row, in row order. ClickSubItem indexes this by the grid row, so it
    /// must hold the same lists, in the same order, as the data last given to the grid.
    /// </summary>
    List<List<WorldtInfo>> m_rewardList = new List<List<WorldtInfo>>();
    UIGrid grid = null;
    /// <summary>
    /// First level shown on the current page; it is 1 or larger by steps of 5 (1, 6, 11, ...).
    /// OnGridChange adds the row index to it to get each row's level.
    /// </summary>
    int firstNum = 0;
    /// <summary>
    /// One parsed reward entry: the item id string and the number that follows it in the stage
    /// config.
    /// </summary>
    public class WorldtInfo
    {
        public string item;
        public int num;
    }

    public WorldTowerDicPanel()
        : base("WorldTowerDicPanel")
    {
        isPop = true;
        isShowBlackBg = true;
        isBgReceiveEvent = true;
        isDefault = true;
    }

    /// <summary>
    /// Clears the grid before dropping the reference. loadData rebuilds m_rewardList if it is null,
    /// so a later load still works.
    /// </summary>
    public override void OnDestroy()
    {
        mclose = null;
        left = null;
        right = null;
        if (grid != null)
        {
            grid.ClearCustomGrid();
            grid = null;
        }
        if (m_rewardList != null)
        {
            m_rewardList.Clear();
            m_rewardList = null;
        }
    }

    public override void OnStart()
    {
        mclose = GetChild<UIButton>("close");
        left = GetChild("black/left");
        right = GetChild("black/right");
        grid = GetChild<UIGrid>("black/rewardScroll/Grid");
        grid.enabled = true;
        // OnGridChange draws each row and ClickSubItem handles clicks inside a row; both must be
        // bound before StartCustom and before any data is added.
        grid.BindCustomCallBack(OnGridChange);
        grid.fnonClickSubItem = ClickSubItem;
        grid.StartCustom();
    }

    public override void OnShow(object args)
    {
        base.OnShow();
        // args must be a boxed int level; any other type throws here.
        int curLeve = (int)args;
        // Rounds down to the first level of its group of five, e.g. 13: (13-1)%5 = 2, so 13-2 = 11
        // and the page shows 11 to 15; for 10: 9%5 = 4, so the page starts at 6.
        int firstLeve = curLeve - (curLeve - 1) % 5;
        firstNum = firstLeve;
        setLeftAndRight();
        loadData(firstLeve);
    }

    /// <summary>
    /// Hides the left arrow on the first page (firstNum 1) and the right arrow on the page that
    /// starts at MAXLEVEL-4, which ends at MAXLEVEL. Only exact matches hide an arrow; any other
    /// start shows both.
    /// </summary>
    void setLeftAndRight()
    {
        if (firstNum == 1)
        {
            left.gameObject.SetActive(false);
            right.gameObject.SetActive(true);
        }
        else if (firstNum == WorldTowerPanel.MAXLEVEL - 4)
        {
            left.gameObject.SetActive(true);
            right.gameObject.SetActive(false);
        }
        else
        {
            left.gameObject.SetActive(true);
            right.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Loads levels index to index+4. It stops at the first level with no stage config, so a page
    /// can have fewer than five rows.
    /// </summary>
    void loadData(int index)
    {
        List<object> dataList = new List<object>();
        if (m_rewardList == null)
            m_rewardList = new List<List<WorldtInfo>>();
        m_rewardList.Clear();
        for (int i = index; i < index + 5; ++i)
        {
            List<WorldtInfo> listData = new List<WorldtInfo>();
            // If the first level has no stage, the loop adds nothing and the grid is cleared to an
            // empty list.
            StageInfo info = WorldTowerCfg.GetStageDataByID(i);
            if (info == null)
            {
                break;
            }

            // Rewards are stored as "id:count" pairs separated by commas.
            string[] items = info.reward.Split(',');
            if (items == null)
                return;
            for (int j = 0; j < items.Length; j++)
            {
                WorldtInfo awardInfo = new WorldtInfo();
                var pair = items[j].Split(':');
                // A pair without exactly one colon ends the whole method before the grid is
                // updated.
                if (pair == null || pair.Length != 2)
                    return;
                awardInfo.item = pair[0];
                awardInfo.num = UtilTools.IntParse(pair[1], 0);
                listData.Add(awardInfo);
            }
            // The same list object goes into both collections, so grid row i and m_rewardList[i]
            // refer to the same rewards.
            dataList.Add(listData);
            m_rewardList.Add(listData);

        }
        grid.ClearCustomGrid();
        grid.AddCustomDataList(dataList);
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mclose.gameObject)
        {
            GUIManager.DestroyView<WorldTowerDicPanel>();
        }
        else if (sender == left)
        {
            // Steps back one page of five, but only while not on the first page; the page is
            // reloaded even when nothing changed.
            if (firstNum > 1)
                firstNum -= 5;
            setLeftAndRight();
            loadData(firstNum);
        }
        else if (sender == right)
        {
            // Steps forward only while the last page (MAXLEVEL-4) has not been reached.
            if (firstNum < WorldTowerPanel.MAXLEVEL - 4)
                firstNum += 5;
            setLeftAndRight();
            loadData(firstNum);
        }
    }


    /// <summary>
    /// Draws a level number with up to three digit sprites (num1, num2, num3) whose sprite names
    /// are the digits. Levels above MAXLEVEL hide the object. Levels of 0 or below change nothing
    /// except the position of "ceng".
    /// </summary>
    void setLevelPic(GameObject obj, int level)
    {
        if (!obj.activeSelf)
            obj.SetActive(true);
        var shadowSprite = obj.transform.FindChild("ceng").GetComponent<UISprite>();
        if (shadowSprite != null)
        {
            // Reset to 25 on each call so that an object drawn again here does not keep the 38
            // offset set for three-digit levels.
            shadowSprite.transform.localPosition = new Vector3(25, 0, 0);
        }

        // One digit: only num1 is used, centred, and num2 and num3 are hidden.
        if (level > 0 && level < 10)
        {
            var num1 = obj.transform.FindChild("num1");
            if ( num1 == null)
                return;
            if (!(num1.gameObject.activeSelf))
            {
                num1.gameObject.SetActive(true);
            }
            var num1Sprite = num1.GetComponent<UISprite>();
            if (num1Sprite == null)
                return;
            num1Sprite.spriteName = level.ToString();
            num1.transform.localPosition = new Vector3(0, 0, 0);

            var num2 = obj.transform.FindChild("num2");
            if (num2 == null)
                return;
            if (num2.gameObject.activeSelf)
            {
                num2.gameObject.SetActive(false);
            }
            var num3Sprite = obj.transform.FindChild("num3").GetComponent<UISprite>();
            if (num3Sprite != null)
            {
                num3Sprite.gameObject.SetActive(false);
            }

        }
        else if (level > 9 && level < 100)
        {
            var num1 = obj.transform.FindChild("num1");
            if (num1 == null)
                return;
            if (!(num1.gameObject.activeSelf))
            {
                num1.gameObject.SetActive(true);
            }
            var num1Sprite = num1.GetComponent<UISprite>();
            if (num1Sprite == null)
                return;
            num1Sprite.spriteName = (level/10).ToString();
            num1.transform.localPosition = new Vector3(-6, 0, 0);

            var num2 = obj.transform.FindChild("num2");
            if (num2 == null)
                return;
            if (!(num2.gameObject.activeSelf))
            {
                num2.gameObject.SetActive(true);
            }
            var num2Sprite = num2.GetComponent<UISprite>();
            if (num2Sprite == null)
                return;
            num2Sprite.spriteName = (level%10).ToString();
            num2.transform.localPosition = new Vector3(6, 0, 0);
            var num3Sprite = obj.transform.FindChild("num3").GetComponent<UISprite>();
            if (num3Sprite != null)
            {
                num3Sprite.gameObject.SetActive(false);
            }
        }
        else if (level > 99 && level <= WorldTowerPanel.MAXLEVEL)
        {
            if (shadowSprite != null)
            {
                shadowSprite.transform.localPosition = new Vector3(38, 0, 0);
            }

            var num1 = obj.transform.FindChild("num1");
            if (num1 != null)
            {
                if (!(num1.gameObject.activeSelf))
                {
                    num1.gameObject.SetActive(true);
                }
                var num1Sprite = num1.GetComponent<UISprite>();
                if (num1Sprite != null)
                {
                    num1Sprite.spriteName = (level/100).ToString();
                    num1.localPosition = new Vector3(-6, 0, 0);
                }
            }

            //十位
            var num2 = obj.transform.FindChild("num2");
            if (num2 != null)
            {
                if (!(num2.gameObject.activeSelf))
                {
                    num2.gameObject.SetActive(true);
                }
                var num2Sprite = num2.GetComponent<UISprite>();
                if (num2Sprite != null)
                {
                    num2Sprite.spriteName = (level/10%10).ToString();
                    num2.localPosition = new Vector3(6, 0, 0);
                }
            }
            //个位
            var num3 = obj.transform.FindChild("num3");
            if (num3 != null)
            {
                if (!(num3.gameObject.activeSelf))
                {
                    num3.gameObject.SetActive(true);
                }
                var num3Sprite = num3.GetComponent<UISprite>();
                if (num3Sprite != null)
                {
                    num3Sprite.spriteName = (level%10).ToString();
                    num3.localPosition = new Vector3(18, 0, 0);
                }
            }
        }
        else if (level > WorldTowerPanel.MAXLEVEL && obj.activeSelf)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Grid row callback. mScripts[3] holds the level-number object and mScripts[0] to [2] are the
    /// three reward slots.
    /// </summary>
    void OnGridChange(UIGridItem item)
    {
        if (item == null)
            return;
        GameObject levelPicObj = item.mScripts[3].gameObject;
        // The row's level is the page start plus its index, e.g. row 2 on page 6 shows level 8.
        setLevelPic(levelPicObj, firstNum + item.GetIndex());

        List<WorldtInfo> dataSour = item.oData as List<WorldtInfo>;
        if (dataSour != null)
        {
            // At most three rewards are drawn; any further entries are ignored.
            int itemCount = dataSour.Count > 3 ? 3 : dataSour.Count;
            for (int i = 0; i < itemCount; i++)
            {
                if (i > 2)
                    return;
                var info = UtilsProp.GetItemInfo(dataSour[i].item);
                // An unknown item id ends the method, so later slots, including ones that should
                // be hidden, keep their previous state.
                if (info == null)
                    return;
                var awardSprite = item.mScripts[i] as UISprite;
                if (awardSprite == null)
                    return;
                awardSprite.gameObject.SetActive(true);

                if (UtilsProp.GetTypeByItemId(dataSour[i].item) == ItemInfo.Type.Equip)
                {
                    var equipInfo = info as EquipItemInfo;

                    // For equipment the reward's number is used as the quality and the stack is
                    // shown as 1.
                    var pakInfo = new PackItemInfo()
                    {
                        itemId = dataSour[i].item,
                        quality = dataSour[i].num,
                        iconPath = ItemManager.GetEquipPhotoPath(equipInfo),
                        stackNumber = 1
                    };
                    ItemObjectShow.SingleItemShow(pakInfo, awardSprite.transform, 0, null);
                }
                else
                {
                    // For other items the quality comes from the item's colour level and the
                    // reward's number is shown as the stack count.
                    PackItemInfo packItem = new PackItemInfo();
                    packItem.itemId = dataSour[i].item;
                    packItem.quality = info.iColorLevel;
                    packItem.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, info.strPhoto);
                    packItem.stackNumber = dataSour[i].num;
                    ItemObjectShow.SingleItemShow(packItem, awardSprite.transform, 0, null);
                }

            }
            // Hides the slots after the last reward, e.g. with one reward slots 1 and 2 are
            // hidden.
            for (int i = itemCount; i < 3; i++)
            {
                var awardSprite = item.mScripts[i] as UISprite;
                if (awardSprite == null)
                    return;
                awardSprite.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Maps the clicked slot's name (reward1 to reward3) to entry 0 to 2 of this row's rewards.
    /// Rows beyond m_rewardList are ignored.
    /// </summary>
    public void ClickSubItem(UIGridItem item, GameObject subItem)
    {
        if (item.GetIndex() > m_rewardList.Count - 1)
            return;
        List<WorldtInfo> data = m_rewardList[item.GetIndex()];
        if (subItem.name == "reward1")
        {
            ClickSubItemShow(data[0]);
        }
        else if (subItem.name == "reward2")
        {
            ClickSubItemShow(data[1]);
        }
        else if (subItem.name == "reward3")
        {
            ClickSubItemShow(data[2]);
        }
    }

    /// <summary>
    /// Builds the item's id, quality and icon path the same way OnGridChange does, but without a
    /// stack count. It passes the result to AwardPanel.ClickItem only when an icon path was found.
    /// </summary>
    public void ClickSubItemShow(WorldtInfo info)
    {
        PackItemInfo data123 = new PackItemInfo();
        data123.itemId = info.item;

        if (string.IsNullOrEmpty(data123.itemId))
            return;

        var iteminfo = UtilsProp.GetItemInfo(data123.itemId);
        if (iteminfo == null)
            return;

        if (UtilsProp.GetTypeByItemId(data123.itemId) == ItemInfo.Type.Equip)
        {
            var equipinfo = iteminfo as EquipItemInfo;

            data123.quality = info.num;
            data123.iconPath = ItemManager.GetEquipPhotoPath(equipinfo);
        }
        else
        {
            data123.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, iteminfo.strPhoto);
            data123.quality = iteminfo.iColorLevel;
        }

        if (data123.iconPath != null)
        {
            AwardPanel.ClickItem(data123);
        }

    }
}
