/*
 * Shows a one-on-one help popup. Creating the view requests the help config, and loading it parses
 * the text into the shared HelpData. On show, the string argument selects an entry, whose
 * description fills the scrolling label. Grid cells switch the background, clip region and text
 * position depending on whether that entry has an awards string, and clicking a cell shows an item
 * tip. Hiding clears HelpData, and the close button destroys the view.
 */
using System.Collections.Generic;
using UnityEngine;
public class OneOnOneHelpPanel : IView
{
    private UIButton mbtnClose;
    private UIPanel mTextPanel;
    private UILabel mText;
    private UIGrid mUIGridAward;

    private GameObject bottomParent;
    private UISprite back_short;//背景
    private UISprite back_height;//背景
    private UIPanel panel;
    private List<string> mListAwardData = null;
    private string text = string.Empty;

    public OneOnOneHelpPanel()
        : base("OneOnOneHelpPanel")
    {
        isPop = true;
        isHideMainView = true;
        // Combines the AutoHide and DontShowAutoHideBtn flags into one int.
        uiFlag = (int)(IVUIFlag.AutoHide | IVUIFlag.DontShowAutoHideBtn);
        isShowBlackBg = true;
    }

    public override void OnCreate(object arge)
    {
        SetConfig(ResourceDefine.XMLPath + "GuideHelp");
    }

    public override void OnConfigLoaded(VarStore store)
    {
        // Slot 1 of the store holds the help text asset. The local reference is kept before
        // store.Collect() is called, and parsing uses it afterwards.
        TextAsset helpData = store[1] as TextAsset;
        store.Collect();

        if (helpData != null)
			HelpData.ParseHelp(helpData.bytes);
    }

    public override void OnStart()
    {
        mbtnClose = this.GetChild<UIButton>("closeBtn");
        mTextPanel = this.GetChild<UIPanel>("panel");
        mText = this.GetChild<UILabel>("panel/content");
        bottomParent = this.GetChild("BottomParent");
        back_short = this.GetChild<UISprite>("back3_short");
        back_height = this.GetChild<UISprite>("back3_height");
        panel = this.GetChild<UIPanel>("panel");
    }

    /// <summary>
    /// Rebuilds the award list from the entry's comma-separated awards string; for example, "A,B"
    /// gives two entries. A null string leaves the list empty. The key is read by indexer, so it
    /// must exist in mHelpDesc.
    /// </summary>
    private void GetAwardData(string text)
    {
        if (mListAwardData == null)
        {
            mListAwardData = new List<string>();
        }
        mListAwardData.Clear();
        string awardData = HelpData.mHelpDesc[text].awards;
        if (awardData == null)
        {
            return;
        }
        string[] _datas = UtilTools.Split(awardData, ',');
        if (_datas == null || _datas.Length == 0)
        {
            return;
        }
        int nLength = _datas.Length;
        for (int i = 0; i < nLength; i++)
        {
            mListAwardData.Add(_datas[i]);
        }
    }

    private void OnGridChanged(UIGridItem item)
    {
        // Each drawn cell sets the layout again. With awards it uses the short background, a
        // 560x200 clip and the text at y 77. Without awards it uses the tall background, a 560x300
        // clip and the text at y 128, and it hides the bottom area.
        if (!string.IsNullOrEmpty(HelpData.mHelpDesc[text].awards))
        {
            item.gameObject.SetActive(true);
            bottomParent.SetActive(true);
            back_short.gameObject.SetActive(true);
            back_height.gameObject.SetActive(false);
            panel.baseClipRegion = new Vector4(0,0,560,200);
            panel.transform.localPosition = new Vector3(0,34,0);
            mText.transform.localPosition = new Vector3(0,77,0);
            // The layout is switched before this check, so a cell without data still turns on the
            // awards layout.
            if (item == null || item.mScripts == null || item.oData == null)
            {
                return;
            }
            string awardStr = item.oData as string;
            if (string.IsNullOrEmpty(awardStr))
            {
                return;
            }
            ItemInfo cell = UtilsProp.GetItemInfo(awardStr);
            if (cell != null)
            {
                PackItemInfo item_Info = new PackItemInfo();
                item_Info.itemId = cell.strID;
                // The icon path depends on the award string's prefix: "Equip" uses the equipment
                // photo path and "Item" the item icon folder. Any other prefix leaves iconPath
                // unset.
                if (awardStr.StartsWith("Equip"))
                {
                    EquipItemInfo equipevo = cell as EquipItemInfo;
                    if (equipevo != null)
                    {
                        item_Info.iconPath = ItemManager.GetEquipPhotoPath(equipevo);
                    }
                }
                else if (awardStr.StartsWith("Item"))
                    item_Info.iconPath = ResourceDefine.IconItemPath + cell.strPhoto;
                item_Info.quality = cell.iColorLevel;
                item_Info.stackNumber = 1;
                AwardPanel.ShowItems(item_Info, item);
            }
            UIEventListener.Get(item.gameObject).onClick = OnClickAwardItemShowInfo;
        }
        else
        {
            item.gameObject.SetActive(false);
            back_short.gameObject.SetActive(false);
            back_height.gameObject.SetActive(true);
            var wakepaper_clipRegion = Vector4.zero;
            wakepaper_clipRegion.x = 0;
            wakepaper_clipRegion.y = 0;
            wakepaper_clipRegion.z = 560;
            wakepaper_clipRegion.w = 300;
            panel.baseClipRegion = wakepaper_clipRegion;
            panel.transform.localPosition = new Vector3(0,-14,0);
            mText.transform.localPosition = new Vector3(0, 128, 0);
            bottomParent.SetActive(false);
        }
    }

    private void SetItemIcon(UITexture texture, string strIconPath)
    {
        UtilTools.SetMainTexture(texture, strIconPath);
    }

    private void OnClickAwardItemShowInfo(GameObject go)
    {
        // The clicked object may be a child, so the owning grid item is found by walking up its
        // parents. Its data string is then shown as a tip with count 1.
        UIGridItem currenItem = NGUITools.FindInParents<UIGridItem>(go);
        if (currenItem == null)
            return;
        string awardStr = currenItem.oData as string;
        if (awardStr == null)
            return;
        int count = 1;
        Instance.Get<ShowTip>().ShowItemTip(awardStr, count);
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        text = arge as string;
        // An unknown key leaves the label unchanged. For a known key, the clip offset is reset to
        // zero so the text starts at its top.
        if (HelpData.mHelpDesc.ContainsKey(text))
        {
            mText.text = UILabel.ForceBR(HelpData.mHelpDesc[text].desc);
            mTextPanel.clipOffset = Vector2.zero;
            Collider collider = mText.GetComponent<Collider>();
            if(collider != null)
                collider.enabled = true;
        }
    }

    public override void OnHide()
    {
        // Clears the shared HelpData every time this view hides.
        HelpData.ClearHelp();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnClose.gameObject)
        {
            GUIManager.DestroyView<OneOnOneHelpPanel>();
        }
    }

    public override void OnDestroy()
    {
        mbtnClose = null;
        mTextPanel = null;
        mText = null;
        mUIGridAward = null;
        bottomParent = null;
        base.OnDestroy();
    }
}
