/*
 * Shows a pop-up help window for one topic key, with its title, body text and optional award
 * icons. GuideHelp XML is parsed into the static HelpData table. The key passed to OnShow is kept
 * in text, and its comma-separated award string fills a custom UIGrid. That grid's per-item
 * callback, OnGridChanged, fills each award icon and also switches the window between a layout
 * with an award strip and one without.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyBinaryXml;

public class HelpPanel:IView
{
    UIButton mbtnClose = null;
    UIPanel mTextPanel = null;
    UILabel mText = null;
    UILabel mTitle = null;

    UIGrid mUIGridAward = null;
    GameObject bottomParent = null;
    UISprite back_short = null;
    UISprite back_height = null;
    UIPanel panel = null;

    /// <summary>
    /// Award strings of the current topic, one per comma-separated token, rebuilt on every
    /// GetAwardData call.
    /// </summary>
    List<string> mListAwardData = null;

    /// <summary>
    /// Current topic key set in OnShow; OnGridChanged looks it up in HelpData.mHelpDesc, so it must
    /// remain a key of that table while the grid refreshes.
    /// </summary>
    private string text = string.Empty;
    public HelpPanel():base("HelpPanel")
    {
        isPop = true;
        isHideMainView = true;
        uiFlag = (int)GUILevel.POP_WINDOW;
        isShowBlackBg = true;
    }
	
    public override void OnCreate(object arge)
    {
        SetConfig(UtilTools.StringBuilder(ResourceDefine.XMLPath, "GuideHelp"));
    }
    public override void OnConfigLoaded(VarStore store)
    {
        // The asset is taken from slot 1 before Collect releases the store; a missing asset leaves
        // the help table as it was.
        TextAsset ta = store[1] as TextAsset;
        store.Collect();
        if (ta != null)
        {
            HelpData.ParseHelp(ta.bytes);
        }
    }
    public override void OnStart()
    {
        mbtnClose = GetChild<UIButton>("closeBtn");
        mTextPanel = GetChild<UIPanel>("panel");
        mText = GetChild<UILabel>("panel/content");
        mTitle = GetChild<UILabel>("back4/title");
        bottomParent = GetChild("BottomParent");
        back_short = GetChild<UISprite>("back3_short");
        back_height = GetChild<UISprite>("back3_height");
        panel = GetChild<UIPanel>("panel");

        mUIGridAward = GetChild<UIGrid>("ScrollView/Grid");
        if (mUIGridAward != null)
        {
            mUIGridAward.enabled = true;
            // Each grid item is routed through OnGridChanged, so icon filling and layout switching
            // happen there, not in OnShow.
            mUIGridAward.BindCustomCallBack(OnGridChanged);
            mUIGridAward.StartCustom();
        }
    }

    void ChangedAwardUIGrid()
    {
        mUIGridAward.ClearCustomGrid();
        int count = mListAwardData.Count;
        for (int i = 0; i < count; i++)
        {
            mUIGridAward.AddCustomData(mListAwardData[i]);
        }
        mUIGridAward.UpdateCustomView();
    }

    /// <summary>
    /// The key must exist in HelpData.mHelpDesc, since the indexer is used without a check.
    /// Example: awards "Item_a,Equip_b" gives two list entries and a grid refresh; a null awards
    /// string returns with the list emptied and the grid untouched.
    /// </summary>
    void GetAwardData(string text)
    {
        if (mListAwardData == null)
        {
            mListAwardData = new List<string>();
        }
        mListAwardData.Clear();


        string mAwardString = HelpData.mHelpDesc[text].awards;
        if (mAwardString == null)
        {
            return;
        }

        string[] mAwardData = UtilTools.Split(mAwardString, ',');
        if (mAwardData == null || mAwardData.Length == 0)
            return;
        
        int count = mAwardData.Length;
        for (int i = 0; i < count; i++)
        {
            mListAwardData.Add(mAwardData[i]);
        }
        ChangedAwardUIGrid();
    }

    /// <summary>
    /// A non-empty awards string selects the short text layout: a 560x200 clip region at y 34, text
    /// at y 77 and the award strip shown. Otherwise the tall layout uses a 560x300 region at y -14
    /// with text at y 128 and the strip hidden.
    /// </summary>
    void OnGridChanged(UIGridItem item)
    {
        if (!string.IsNullOrEmpty(HelpData.mHelpDesc[text].awards))
        {
            item.gameObject.SetActive(true);
            bottomParent.SetActive(true);
            back_short.gameObject.SetActive(true);
            back_height.gameObject.SetActive(false);

            panel.baseClipRegion = new Vector4(0,0,560,200);
            panel.transform.localPosition = new Vector3(0, 34);
            mText.transform.localPosition = new Vector3(0, 77);
            if (item == null || item.mScripts == null || item.oData == null)
                return;
            string itemStringData = item.oData as string;
            if (String.IsNullOrEmpty(itemStringData))
            {
                return;
            }
		
            ItemInfo itemInfo = UtilsProp.GetItemInfo(itemStringData, 0);
            if (itemInfo != null)
            {
                PackItemInfo packItem = new PackItemInfo();
                packItem.itemId = itemInfo.strID;

                // Strings starting with "Equip" get an equipment photo path and those starting
                // with "Item" an item icon path; other prefixes leave the icon path unset. Every
                // award shows a stack of 1.
                if (itemStringData.StartsWith("Equip"))
                {
                    EquipItemInfo mInfo = itemInfo as EquipItemInfo;
                    if (mInfo != null)
                    {
                        packItem.iconPath = ItemManager.GetEquipPhotoPath (mInfo);
                    }

                }
                else if (itemStringData.StartsWith("Item"))
                {
                    packItem.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, itemInfo.strPhoto);
                }

                packItem.quality = itemInfo.iColorLevel;
                packItem.stackNumber = 1;

                AwardPanel.ShowItems(packItem, item);
            }

            UIEventListener.Get(item.gameObject).onClick = OnClickAwardItemShowInfo;
        }
        else
		{
            item.gameObject.SetActive(false);
            back_short.gameObject.SetActive(false);
            back_height.gameObject.SetActive(true);

            Vector4 clipRegion = Vector4.zero;
            clipRegion.x = 0;
            clipRegion.y = 0;
            clipRegion.z = 560;
            clipRegion.w = 300;
            panel.baseClipRegion = clipRegion;
            panel.transform.localPosition = new Vector3(0, -14);
            mText.transform.localPosition = new Vector3(0, 128);
            bottomParent.SetActive(false);

		}
    }

    void SetItemIcon(UITexture texture,string strIconPath)
    {
        UtilTools.SetMainTexture(texture, strIconPath);
    }

    void OnClickAwardItemShowInfo(GameObject go)
    {
        // The click may land on a child of the grid item, so the item is found among the parents.
        UIGridItem gridItem = NGUITools.FindInParents<UIGridItem>(go);
        if (gridItem == null)
        {
            return;
        }
        string itemId = gridItem.oData as string;
        if (itemId == null)
        {
            return;
        }

        Instance.Get<ShowTip>().ShowItemTip(itemId, 1);
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        // A null, empty or unknown key changes nothing, leaving the previous title, text and
        // awards on screen.
        text = arge as string;
        if (string.IsNullOrEmpty(text))
            return;
        if (HelpData.mHelpDesc.ContainsKey(text))
        {
            mTitle.text = HelpData.mHelpDesc[text].name_ch;
            mText.text = UILabel.ForceBR(HelpData.mHelpDesc[text].desc);
            // The scroll offset is reset so a new topic does not open at the previous topic's
            // scroll position.
            mTextPanel.clipOffset = Vector2.zero;

            Collider mCollider = mText.GetComponent<Collider>();
            if (mCollider != null)
            {
                mCollider.enabled = true;
            }

            GetAwardData(text);
        }
    }

    public override void OnHide()
    {
        // The table is static, so after this every lookup misses until ParseHelp runs again.
        HelpData.ClearHelp();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnClose.gameObject)
        {
            GUIManager.DestroyView<HelpPanel>();
        }
    }

    public override void OnDestroy()
    {
        mbtnClose = null;
        mTextPanel = null;
        mText = null;
        mTitle = null;
        mUIGridAward = null;
        bottomParent = null;
        base.OnDestroy();
    }
}

public class HelpData
{
    /// <summary>
    /// Maps the Name value of each config node to its localized title and description and its raw
    /// award string.
    /// </summary>
    public static Dictionary<string, mPanelDesc> mHelpDesc = new Dictionary<string, mPanelDesc>();

    public static void ClearHelp()
    {
        mHelpDesc.Clear();
    }
    /// <summary>
    /// HelpDesc and desc are localized through TextManager, while Awards is stored raw. Because a
    /// repeated Name overwrites the earlier entry, the last node wins.
    /// </summary>
    public static void ParseHelp(byte[] strContent)
    {
        mHelpDesc.Clear();
        TbXmlNode root = TbXml.Load(strContent).docNode;
		
        var itemInfoNodes = root.GetNodes("Object/Property");
        if (itemInfoNodes != null)
        {
            for (int i = 0; i < itemInfoNodes.Count; i++)
            {
                TbXmlNode node = itemInfoNodes[i];
                string id = node.GetStringValue("Name");
                mPanelDesc mDesc = new mPanelDesc();
                mDesc.desc = TextManager.GetString(node.GetStringValue("HelpDesc"));
                mDesc.name_ch = TextManager.GetString(node.GetStringValue("desc"));
                mDesc.awards = node.GetStringValue("Awards");
                if (!mHelpDesc.ContainsKey(id))
                {
                    mHelpDesc.Add(id, mDesc);
                }
                else
				{
                    mHelpDesc[id] = mDesc;
				}
            }
        }
    }
}
/// <summary>
/// mPanelDesc数据结构
/// </summary>
public class mPanelDesc
{
    public string name_ch = string.Empty;
    public string desc = string.Empty;
    public string awards = string.Empty;
}
