/*
 * Runs the in-game mail window: it pages the mail list in from the server, shows the selected
 * mail's details and attachments, and sends read, delete and collect requests. Each request goes
 * out through GameCommand.SendCustom on the system-mail channel, with a command number as its
 * first argument. Each reply comes back through OnMailMessageCallback, which reads the same number
 * at offset 2 and dispatches to an On... handler. Those handlers update mMailData, the shared list
 * of MailData records, and push the changes into mMailsListGrid. Rendering is driven by the grid
 * callbacks: UpdateMialsListItem draws each row, opens the detail pane for the selected row and
 * asks for the next page when the list nears its end.
 */
using UnityEngine;
using SysUtils;
using System.Collections.Generic;
using System;
using System.Text;

public class MailPanel : IView
{
    /// <summary>
    /// A sprite rather than a button; OnClick compares the clicked object with its gameObject, so
    /// any clickable object works.
    /// </summary>
    UISprite mbtnClose;
    UIButton mbtnDeleteAll;
    UIButton mbtnReceiveAll;

    UIGrid mMailsListGrid;

    GameObject mMailInfo;
    UILabel mMailTitle;
    UILabel mMailDate;
    UILabel mMailText;
    UIButton mbtnDelete;
    GameObject mAttachments;
    UIButton mbtnReceive;
    UISprite mReceivedMark;
    UISprite mLeftArrow;
    UISprite mRightArrow;
    UIPanel mAttachmentsPanel;
    UIGrid mAttachmentsGrid;
    GameObject mEmpty;

    GameObject mAllMailsDisplay;
    UIPanel mAllMailsPanel;
    UIGrid mAllMailsGrid;

    /// <summary>
    /// Number of mails asked for in each list request (command 2). It also sets the refill limit
    /// after deletions.
    /// </summary>
    int pageMailCount = 10;
    /// <summary>
    /// Count of records in mMailData after the last list, collect-all or delete reply.
    /// UpdateMialsListItem compares row indices with it to decide when to fetch the next page.
    /// </summary>
    int curMaxIndex;
    /// <summary>
    /// Grid index of the selected row, or -1 before any selection. OnGetMailList selects row 0
    /// while it is still -1, and the delete and receive buttons use it to index mMailData.
    /// </summary>
    int mSelected = -1;
    /// <summary>
    /// All loaded mails as MailData, in arrival order, including placeholder records whose index is
    /// "ErrorFlag". Those placeholders are never added to the grid.
    /// </summary>
    List<object> mMailData = new List<object>();
    /// <summary>
    /// Row whose highlight was last turned on; ClickMailsListGrid clears it before highlighting the
    /// new row.
    /// </summary>
    UIGridItem lastSelectedItem;

    /// <summary>
    /// Total mails on the server. It is set from the command-1 reply and decremented on each
    /// confirmed deletion, and it decides whether the empty state is shown and whether more pages
    /// are fetched.
    /// </summary>
    int totalMailCount;
    /// <summary>
    /// Blocks a second list request while one is pending. The list reply clears it, and so does the
    /// timer started with the request, so a lost reply cannot block paging for good.
    /// </summary>
    bool isRequestingListData;
    /// <summary>
    /// Makes sure OnGetMailList calls StartCustom on the list grid only for the first non-empty
    /// page.
    /// </summary>
    bool inited = false;

    public MailPanel()
        : base("MailPanel")
    {
        // Sets display options inherited from IView; maskSize below is built component by
        // component from an all-zero vector.
        bBlur = true;
        isPop = true;
        isHideMainView = true;
        isEffect = true;
        bEarlyZ = true;

        Vector3 temp = Vector3.zero;
        temp.x = 800;
        temp.y = 430;
        maskSize = temp;
    }

    /// <summary>
    /// Linear search of mMailData by server mail id; returns null when no record matches. Every
    /// entry is cast to MailData, so the list must hold only that type.
    /// </summary>
    MailData GetMainDataByID(string mailIndex)
    {
        for (int i = 0, length = mMailData.Count; i < length; i++)
        {
            MailData mailData = mMailData[i] as MailData;
            if (mailIndex.Equals(mailData.index))
            {
                return mailData;
            }
        }
        return null;
    }

    public override void OnShow()
    {
        
        base.OnShow();
        // Sends command 1 with no further arguments; its reply (commandID 1) supplies
        // totalMailCount at offset 4.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SYSTEM_MAIL, new object[] { 1 });
    }
    /// <summary>
    /// Switches to the empty state: hides the detail pane and both bulk buttons, and shows the
    /// empty placeholder.
    /// </summary>
    public void SetMailInfoNull()
    {
        mMailInfo.SetActive(false);
        mEmpty.SetActive(true);
        mbtnDeleteAll.gameObject.SetActive(false);
        mbtnReceiveAll.gameObject.SetActive(false);
    }
    public override void OnHide()
    {
        base.OnHide();
       
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        // Unregisters the same id-448 callback that OnStart registered, so replies arriving after
        // the panel is destroyed no longer reach it.
        CustomSystem.UnRegistCustomCallback(448, OnMailMessageCallback);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SYSTEM_MAIL, new object[] { 1 });
        mbtnClose = null;
        mbtnDeleteAll = null;
        mbtnReceiveAll = null;
        mMailsListGrid = null;

        mMailInfo = null;
        mMailTitle = null;
        mMailDate = null;
        mMailText = null;
        mbtnDelete = null;
        mAttachments = null;
        mbtnReceive = null;
        mReceivedMark = null;
        mLeftArrow = null;
        mRightArrow = null;
        mAttachmentsPanel = null;
        mAttachmentsGrid = null;
        mEmpty = null;

        mAllMailsPanel = null;
        mAllMailsGrid = null;
    }
    public override void OnStart()
    {
        // Finds every widget by its path under the view. The list grid gets its row renderer and
        // click handler before StartCustom, so the first rows are drawn with them.
        mbtnClose = GetChild<UISprite>("UIFrame/CloseButton");
        mbtnDeleteAll = GetChild<UIButton>("UIFrame/DeleteAllButton");
        mbtnReceiveAll = GetChild<UIButton>("UIFrame/ReceiveAllButton");

        mMailsListGrid = GetChild<UIGrid>("MailsList/Panel/Grid");
        mMailsListGrid.BindCustomCallBack(UpdateMialsListItem);
        mMailsListGrid.SelectItem = ClickMailsListGrid;
        mMailsListGrid.StartCustom();

        mMailInfo = GetChild("MailInfo");
        mMailTitle = GetChild<UILabel>("MailInfo/Title");
        mMailDate = GetChild<UILabel>("MailInfo/Date");
        mMailText = GetChild<UILabel>("MailInfo/Text");
        mbtnDelete = GetChild<UIButton>("MailInfo/DeleteButton");
        mAttachments = GetChild("MailInfo/Attachments");
        mbtnReceive = GetChild<UIButton>("MailInfo/Attachments/ReceiveButton");
        mReceivedMark = GetChild<UISprite>("MailInfo/Attachments/ReceivedSprite");
        mLeftArrow = GetChild<UISprite>("MailInfo/Attachments/ItemPanel/Arrows/LeftArrow");
        mRightArrow = GetChild<UISprite>("MailInfo/Attachments/ItemPanel/Arrows/RightArrow");
        mAttachmentsPanel = GetChild<UIPanel>("MailInfo/Attachments/ItemPanel/Container");
        mAttachmentsGrid = GetChild<UIGrid>("MailInfo/Attachments/ItemPanel/Container/Grid");
        mAttachmentsGrid.BindCustomCallBack(UpdateAttachmentsItem);
        mAttachmentsGrid.SelectItem = ClickAttachmentsItem;

        mEmpty = GetChild("Empty");

        mAllMailsDisplay = GetChild("AllMailsInfo");
        mAllMailsPanel = GetChild<UIPanel>("AllMailsInfo/Panel");
        mAllMailsGrid = GetChild<UIGrid>("AllMailsInfo/Panel/Grid");
        mAllMailsGrid.BindCustomCallBack(UpdateAllMailsItem);
        // Registers for mail replies before asking for the first page, so the page reply is not
        // missed.
        CustomSystem.RegistCustomCallback(448, OnMailMessageCallback);
        // Asks for the list from index 1; this passes the Count < FromIndex check only because
        // mMailData is still empty.
        GetMailListFromServer(1);
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Handles every button in the panel by comparing the sender with each widget in turn; a
        // sender that matches nothing is ignored.
        if (sender == mbtnClose.gameObject)
        {
            GUIManager.DestroyView<MailPanel>();
        }
        else if (sender == mbtnDelete.gameObject)
        {
            RequestDeleteSingleMail(mSelected);
        }
        else if (sender == mbtnReceive.gameObject)
        {
            RequestReceiveSingleMail(mSelected);
        }
        else if (sender == mbtnDeleteAll.gameObject)
        {
            // Delete-all is not sent right away: a pooled PromptType shows a cancelable system
            // prompt, and only its OK callback, ConfirmDeleteAll, sends command 4.
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.layer = 3;
            data.title = string.Empty;
            data.content = TextManager.GetUIString("UI19003");
            data.style = PromptType.Style.CANCEL;
            data.callback_ok = ConfirmDeleteAll;
            GUIManager.ShowView<SystemPrompt>(data);
        }
        else if (sender == mbtnReceiveAll.gameObject)
        {
            ExtractAllMails();
        }
        else if (sender == mLeftArrow.gameObject)
        {
            // Left arrow moves the panel 80 left and its clip offset 80 right, so the visible
            // window slides over the attachments. Stepping from 0 gives 80 and then 160, and the
            // >= 150 check blocks any further step, so at most two steps are possible.
            if (mAttachmentsPanel.clipOffset.x >= 150) return;
            Vector3 temp = Vector3.zero;
            temp.x = 80;
            temp.y = 0;
            temp.z = 0;
            mAttachmentsPanel.transform.localPosition -= temp;
            Vector2 clipTemp = Vector2.zero;
            clipTemp.x = 80;
            clipTemp.y = 0;
            mAttachmentsPanel.clipOffset += clipTemp;
        }
        else if (sender == mRightArrow.gameObject)
        {
            // Right arrow undoes one left step and stops once the clip offset is back at 0.
            if (mAttachmentsPanel.clipOffset.x <= 0) return;
            Vector3 temp = Vector3.zero;
            temp.x = 80;
            temp.y = 0;
            temp.z = 0;
            mAttachmentsPanel.transform.localPosition += temp;
            Vector2 clipTemp = Vector2.zero;
            clipTemp.x = 80;
            clipTemp.y = 0;
            mAttachmentsPanel.clipOffset -= clipTemp;
        }
    }

    /// <summary>
    /// Row renderer for the mail list. Slot 0 is the background, 1 the unclaimed-attachment box, 2
    /// the date, 3 the sender, 4 the title and 5 the highlight.
    /// </summary>
    void UpdateMialsListItem(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;
        MailData data = item.oData as MailData;
        // Placeholder records are never added to the grid, so this only guards against one
        // reaching the renderer.
        if (data.index == "ErrorFlag")
            return;
        int itemIndex = item.GetIndex();
        UISprite bgSprite = item.mScripts[0] as UISprite;

        UISprite hightSprite = item.mScripts[5] as UISprite;
        if (hightSprite != null)
        {
            // The highlight comes from the record's isSelect flag, not from the grid's own
            // selection state.
            if (data.isSelect == 1)
            {
                hightSprite.gameObject.SetActive(true);
            }
            else
            {
                hightSprite.gameObject.SetActive(false);
            }
        }
        if (bgSprite != null)
        {
            // isRead 0 chooses the background sprite for unread mail; any other value chooses
            // "di2".
            if (data.isRead == 0)
            {
                bgSprite.spriteName = "weiduyoujian";
            }
            else
            {
                bgSprite.spriteName = "di2";
            }
        }
        UISprite boxSprite = item.mScripts[1] as UISprite;
        if (boxSprite != null)
        {

            // The box shows only while the mail has an attachment that has not been collected.
            if (data.hasAttachment == 1 && data.isReceived == 0)
            {
                boxSprite.gameObject.SetActive(true);
            }
            else
            {
                boxSprite.gameObject.SetActive(false);
            }
        }
        UILabel date = item.mScripts[2] as UILabel;
        if (date != null)
            date.text = GameDefine.ConvertSecsToDateTime(data.sendTime).ToString("yyyy/MM/dd");
        UILabel mailSender = item.mScripts[3] as UILabel;
        if (mailSender != null)
            mailSender.text = data.sender;
        UILabel mailTitle = item.mScripts[4] as UILabel;
        if (mailTitle != null)
            mailTitle.text = data.title;
        // The detail pane is filled from here whenever the selected row is redrawn, so updated
        // data for that mail also refreshes the pane.
        if (item.GetIndex() == mSelected)
        {
            ShowMailDetailInfo(data);
        }
        // Prefetch: when the row three from the end is drawn, the next page is requested. Example:
        // with 10 loaded, curMaxIndex is 10, and drawing row 7 calls GetMailListFromServer(11),
        // which sends because 10 < 11.
        if (itemIndex == curMaxIndex - 3)
        {
            GetMailListFromServer(curMaxIndex + 1);
        }
    }
    /// <summary>
    /// Runs only for an active, selected click. It first redraws the previous row as unselected,
    /// then highlights the new row and sends a read request for it.
    /// </summary>
    void ClickMailsListGrid(int index, bool active, bool selected)
    {
        if (!(active && selected))
            return;
        if (lastSelectedItem != null)
        {
            MailData lastData = lastSelectedItem.oData as MailData;
            // isSelect is set to 0 just above, so the highlight branch below always turns the old
            // row's highlight off.
            lastData.isSelect = 0;
            UISprite bgSpriteLast = lastSelectedItem.mScripts[0] as UISprite;

            UISprite hightSpriteLast = lastSelectedItem.mScripts[5] as UISprite;
            if (hightSpriteLast != null)
            {
                if (lastData.isSelect == 1)
                {
                    hightSpriteLast.gameObject.SetActive(true);
                }
                else
                {
                    hightSpriteLast.gameObject.SetActive(false);
                }
            }
            if (bgSpriteLast != null)
            {
                if (lastData.isRead == 0)
                {
                    bgSpriteLast.spriteName = "weiduyoujian";
                }
                else
                {
                    bgSpriteLast.spriteName = "di2";
                }
            }
        }

        // Reads the selection back from the grid instead of using the index argument, so the
        // manual call with 0 from the delete handlers selects whatever the grid reports.
        lastSelectedItem = mMailsListGrid.GetSelectedGridItem();
        if (lastSelectedItem != false)
        {
            mSelected = lastSelectedItem.GetIndex();
            MailData data = lastSelectedItem.oData as MailData;
            if (data == null) return;
            // Clears isSelect on every record and sets it on this index before the flag is set
            // again below; the method returns early if the row was already flagged.
            UpdateMailsListItemState(data, mSelected);
            data.isSelect = 1;
            UISprite bgSprite = lastSelectedItem.mScripts[0] as UISprite;

            UISprite hightSprite = lastSelectedItem.mScripts[5] as UISprite;
            if (hightSprite != null)
            {
                if (data.isSelect == 1)
                {
                    hightSprite.gameObject.SetActive(true);
                }
                else
                {
                    hightSprite.gameObject.SetActive(false);
                }
            }
            if (bgSprite != null)
            {
                if (data.isRead == 0)
                {
                    bgSprite.spriteName = "weiduyoujian";
                }
                else
                {
                    bgSprite.spriteName = "di2";
                }
            }
            // Sends command 7. Its reply, OnReadMail, fills in the text, attachments and expiry
            // that the list page does not carry.
            ReadDesignatedMail(data.index);
        }
    }

    /// <summary>
    /// Fills the detail pane and hides the empty and all-mails views. Without attachments it stops
    /// after hiding the attachment area.
    /// </summary>
    void ShowMailDetailInfo(MailData data)
    {
        mMailInfo.SetActive(true);
        mEmpty.SetActive(false);
        mAllMailsDisplay.SetActive(false);
        mbtnDeleteAll.gameObject.SetActive(true);
        mbtnReceiveAll.gameObject.SetActive(true);
        mMailTitle.text = data.title;
        mMailDate.text = GameDefine.ConvertSecsToDateTime(data.sendTime).ToString("yyyy/MM/dd HH:mm");
        mMailText.text = data.text;

        // Attachments are rebuilt from the capital and items strings on every call; no parsed list
        // is kept.
        List<object> attachments = GetAttachmentsInfo(data.capital, data.items);
        if (attachments == null || attachments.Count == 0)
        {
            mAttachments.SetActive(false);
            return;
        }

        ShowReceivedInfo(data);
        mAttachments.SetActive(true);
        // Scroll arrows appear only when there are 5 or more attachments; with 4 or fewer they
        // stay hidden.
        mLeftArrow.gameObject.SetActive(attachments.Count < 5 ? false : true);
        mRightArrow.gameObject.SetActive(attachments.Count < 5 ? false : true);
        Vector3 temp = Vector3.zero;
        temp.x = -30;
        temp.y = 0;
        temp.z = 0;
        // Resets the attachment scroll to its starting place (panel x -30, clip offset zero),
        // matching the clipOffset checks the arrows rely on.
        mAttachmentsPanel.transform.localPosition = temp;
        mAttachmentsPanel.clipOffset = Vector2.zero;
        mAttachmentsGrid.StartCustom();
        mAttachmentsGrid.ClearCustomGrid();
        mAttachmentsGrid.AddCustomDataList(attachments);
    }

    /// <summary>
    /// Keeps at most one record flagged as selected. index is a grid row index, used here directly
    /// as a position in mMailData.
    /// </summary>
    void UpdateMailsListItemState(MailData data, int index)
    {
        if (data.isSelect == 1)
            return;
        for (int i = 0; i < mMailData.Count; i++)
        {
            (mMailData[i] as MailData).isSelect = 0;
        }
        (mMailData[index] as MailData).isSelect = 1;
    }

    /// <summary>
    /// Exactly one of the two is visible: the receive button when isReceived is 0, the received
    /// mark when it is 1.
    /// </summary>
    void ShowReceivedInfo(MailData data)
    {
        mbtnReceive.gameObject.SetActive(data.isReceived == 0 ? true : false);
        mReceivedMark.gameObject.SetActive(data.isReceived == 1 ? true : false);
    }

    /// <summary>
    /// Turns two comma-separated lists of type:id entries into PackItemInfo objects via ShowTip,
    /// adding capital entries before item entries. Example: "A:5,,B:x" looks up A/5 and skips the
    /// empty entry. B is skipped if its id comes back as -1, the fallback given to IntParse.
    /// Entries whose lookup has no iconPath are also dropped.
    /// </summary>
    public static List<object> GetAttachmentsInfo(string capital, string items)
    {
        List<object> attachments = new List<object>();
        ShowTip showTip = Instance.Get<ShowTip>();
        if (!string.IsNullOrEmpty(capital))
        {
            string[] captialInfo = capital.Split(',');
            for (int i = 0; i < captialInfo.Length; i++)
            {
                if (string.IsNullOrEmpty(captialInfo[i]))
                    continue;
                // Each non-empty entry must contain a colon, because temp[1] is read without a
                // length check.
                string[] temp = captialInfo[i].Split(':');
                string itemType = temp[0];
                int itemID = UtilTools.IntParse(temp[1], -1);
                if (itemID == -1)
                    continue;
                PackItemInfo itemInfo = showTip.GetItemInfo(itemType, itemID);
                if (!string.IsNullOrEmpty(itemInfo.iconPath))
                {
                    attachments.Add(itemInfo);
                }
            }
        }
        if (!string.IsNullOrEmpty(items))
        {
            string[] itemsInfo = items.Split(',');
            for (int i = 0; i < itemsInfo.Length; i++)
            {
                if (string.IsNullOrEmpty(itemsInfo[i]))
                    continue;
                string[] temp = itemsInfo[i].Split(':');
                string itemType = temp[0];
                int itemID = UtilTools.IntParse(temp[1], -1);
                if (itemID == -1)
                    continue;
                PackItemInfo itemInfo = showTip.GetItemInfo(itemType, itemID);

                if (!string.IsNullOrEmpty(itemInfo.iconPath))
                {
                    attachments.Add(itemInfo);
                }
            }
        }
        return attachments;
    }

    void UpdateAttachmentsItem(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;
        Item data = item.oData as Item;
        ShowIcon(item, data);
    }
    /// <summary>
    /// Shows the tooltip for a clicked attachment. Ids starting with "Equip" pass their quality,
    /// all others their stack count.
    /// </summary>
    void ClickAttachmentsItem(int index, bool active, bool select)
    {
        if (active && select)
        {
            Item attach = mAttachmentsGrid.GetSelected() as Item;
            if (attach == null)
                return;
            if (attach.itemId.StartsWith("Equip"))
            {
                Instance.Get<ShowTip>().ShowItemTip(attach.itemId, attach.quality);
            }
            else
            {
                Instance.Get<ShowTip>().ShowItemTip(attach.itemId, attach.stackNumber);
            }
        }
    }

    /// <summary>
    /// Draws an item into the row's child named "Icon"; rows without that child are left unchanged.
    /// </summary>
    void ShowIcon(UIGridItem item, Item mItem)
    {
        Transform container = item.transform.FindChild("Icon");
        if (container != null)
        {
            ItemObjectShow.SingleItemShow(mItem, container);
        }
    }

    /// <summary>
    /// Refuses to delete a mail that still has an uncollected attachment and shows alert UI19001
    /// instead; otherwise sends command 3 with the mail id.
    /// </summary>
    void RequestDeleteSingleMail(int i)
    {
        MailData mailData = mMailData[i] as MailData;
        if (mailData.hasAttachment == 1 && mailData.isReceived == 0)
        {
            PromptAlert(TextManager.GetString("UI19001"));
            return;
        }
        DeleteDesignatedMail(mailData.index);
    }

    void ConfirmDeleteAll(PromptType data)
    {
        DeleteAllMails();
    }

    /// <summary>
    /// Sends command 5 only when the mail is not yet collected and at least one attachment parses
    /// with an icon; otherwise it does nothing and shows no message.
    /// </summary>
    void RequestReceiveSingleMail(int i)
    {
        MailData mailData = (MailData)mMailData[i];
        if (mailData.isReceived != 0)
        {
            return;
        }
        List<object> attachments = GetAttachmentsInfo(((MailData)mMailData[i]).capital, ((MailData)mMailData[i]).items);
        if (attachments == null || attachments.Count == 0)
        {
            return;
        }
        ExtractDesignatedMail(mailData.index);
    }

    void AutoRequestReceiveSingle(params object[] args)
    {
    }

    /// <summary>
    /// Switches to the all-mails view, listing every loaded mail whose isReceived is not 1, and
    /// resets that panel's scroll to zero.
    /// </summary>
    void ShowALLMailsInfo()
    {
        mMailInfo.SetActive(false);
        mEmpty.SetActive(false);
        mAllMailsDisplay.SetActive(true);
        mbtnDeleteAll.gameObject.SetActive(true);
        mbtnReceiveAll.gameObject.SetActive(true);
        mAllMailsPanel.transform.localPosition = Vector3.zero;
        mAllMailsPanel.clipOffset = Vector2.zero;
        mAllMailsGrid.StartCustom();
        mAllMailsGrid.ClearCustomGrid();
        List<object> allAttachments = new List<object>();
        for (int i = 0; i < mMailData.Count; i++)
        {
            if ((mMailData[i] as MailData).isReceived == 1)
                continue;
            allAttachments.Add(mMailData[i]);
        }
        mAllMailsGrid.AddCustomDataList(allAttachments);
    }

    void UpdateAllMailsItem(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;
        MailData data = item.oData as MailData;
        UILabel mailTitle = item.mScripts[0] as UILabel;
        if (mailTitle != null)
            mailTitle.text = data.title;
        UILabel mailSender = item.mScripts[1] as UILabel;
        if (mailSender != null)
            mailSender.text = data.sender;
        // Each attachment gets its own clone of the row's "IconObj" template, parented to the row,
        // 85 apart starting at x -185. Example: the third attachment (i = 2) sits at x -15, y -20.
        Transform icons = item.transform.FindChild("IconObj");
        if (icons == null)
            return;
        List<object> attachments = GetAttachmentsInfo(data.capital, data.items);
        if (attachments == null || attachments.Count < 0)
            return;
        for (int i = 0; i < attachments.Count; i++)
        {
            GameObject icon = UnityEngine.Object.Instantiate(icons.gameObject) as GameObject;
            if (icon == null)
                continue;
            icon.transform.parent = item.transform;
            Vector3 iconPos = Vector3.zero;
            iconPos.x = -185 + 85 * i;
            iconPos.y = -20;
            iconPos.z = 0;
            icon.transform.localPosition = iconPos;
            icon.transform.localScale = Vector3.one;
            UIGridItem iconItem = icon.GetComponent<UIGridItem>();
            if (iconItem == null)
                continue;
            ShowIcon(iconItem, attachments[i] as Item);
            icon.SetActive(true);
        }
    }

    /// <summary>
    /// FromIndex counts from 1, so Count &lt; FromIndex means that position is not loaded yet. The
    /// request asks for pageMailCount mails from there. The named timer, with 10 passed as its
    /// interval, clears the pending flag if no reply arrives first.
    /// </summary>
    void GetMailListFromServer(int FromIndex)
    {
        if (mMailData.Count < FromIndex && !isRequestingListData)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SYSTEM_MAIL, new object[] { 2, FromIndex, pageMailCount });
            isRequestingListData = true;
            TimerManager.AddTimer("GetMainListCheck", 10, MailListReturnTimeCheck);
        }
    }
    /// <summary>
    /// Commands 3 to 7 send no page arguments; 3, 5 and 7 also send the mail id, while 4 and 6 act
    /// on all mails.
    /// </summary>
    void DeleteDesignatedMail(string mailIndex)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SYSTEM_MAIL, new object[] { 3, mailIndex });
    }

    void DeleteAllMails()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SYSTEM_MAIL, new object[] { 4 });
    }
    void ExtractDesignatedMail(string mailIndex)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SYSTEM_MAIL, new object[] { 5, mailIndex });
    }
    void ExtractAllMails()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SYSTEM_MAIL, new object[] { 6 });
    }

    void ReadDesignatedMail(string mailIndex)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SYSTEM_MAIL, new object[] { 7, mailIndex });
    }
    /// <summary>
    /// Timer callback: removes its own timer so it fires once, then allows list requests again.
    /// </summary>
    void MailListReturnTimeCheck()
    {
        TimerManager.DestroyTimer("GetMainListCheck");
        isRequestingListData = false;
    }

    /// <summary>
    /// Every reply keeps its command number at offset 2. startIndex stays 0, and the handlers add
    /// fixed offsets to it. Numbers other than 1 to 7 are ignored.
    /// </summary>
    void OnMailMessageCallback(VarList args)
    {
        int startIndex = 0;
        int commandID = args.GetInt(startIndex + 2);
        if (commandID == 2)
        {
            // The pending flag is cleared before parsing, so a request started while the rows are
            // processed is not blocked.
            isRequestingListData = false;
            OnGetMailList(startIndex, args);
        }
        else if (commandID == 3)
        {
            OnDeleteMail(startIndex, args);
        }
        else if (commandID == 4)
        {
            OnDeleteAllMails(startIndex, args);
        }
        else if (commandID == 5)
        {
            OnGetAttachments(startIndex, args);
        }
        else if (commandID == 6)
        {
            OnGetAllAttachments(startIndex, args);
        }

        else if (commandID == 7)
        {
            OnReadMail(startIndex, args);
        }
        else if (commandID == 1)
        {
            totalMailCount = args.GetInt(startIndex + 4);
        }
    }

    /// <summary>
    /// Offset 3 holds the record count and offset 4 the number of fields per record (the stride).
    /// Record i starts at 5 + i * stride. Example: with stride 7, record 1's id is at 12 and its
    /// isReceived at 18.
    /// </summary>
    void OnGetMailList(int startIndex, VarList args)
    {
        int totalCount = args.GetInt(startIndex + 3);
        int dataCount = args.GetInt(startIndex + 4);
        for (int i = 0; i < totalCount; i++)
        {
            MailData data = new MailData();
            data.index = args.GetString(startIndex + 5 + i * dataCount);
            if (string.IsNullOrEmpty(data.index))
            {
                // A record with an empty id is kept in mMailData under the marker "ErrorFlag" but
                // is not added to the grid.
                data.index = "ErrorFlag";
            }
            data.sender = TextManager.GetString(args.GetString(startIndex + 6 + i * dataCount));
            data.sendTime = args.GetInt64(startIndex + 7 + i * dataCount);
            string temp = args.GetString(startIndex + 8 + i * dataCount);
            // The localized-variant result is used when it is non-empty; otherwise the plain text
            // lookup of the title key is used.
            if (UtilTools.ResolveMoreLanguage(Language.LanguageVersion, TextManager.GetString(temp)).Length > 0)
            {
                data.title = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, TextManager.GetString(temp));
            }
            else
            {
                data.title = TextManager.GetString(temp);
            }
            data.isRead = args.GetInt(startIndex + 9 + i * dataCount);
            data.hasAttachment = args.GetInt(startIndex + 10 + i * dataCount);
            data.isReceived = args.GetInt(startIndex + 11 + i * dataCount);
            data.isSelect = 0;
            mMailData.Add(data);
            if (data.index != "ErrorFlag")
            {
                mMailsListGrid.AddCustomData(data);
            }
        }
        // Only an empty mMailData switches to the empty state; a page with no records is ignored
        // when mails are already loaded.
        if (mMailData.Count > 0)
        {
            if (!inited)
            {
                mMailsListGrid.StartCustom();
                inited = true;
            }
            mMailsListGrid.UpdateCustomView();
        }
        else
        {
            SetMailInfoNull();
        }

        // Selects row 0 the first time a page arrives, which triggers ClickMailsListGrid and the
        // read request for that mail.
        if (mSelected == -1)
        {
            mMailsListGrid.SetSelect(0);
        }
        curMaxIndex = mMailData.Count;
    }

    /// <summary>
    /// The read reply fills the detail fields the list page lacks: text, attachments and expiry. It
    /// arrives only with result 1, and fields run from offset 4 to 14.
    /// </summary>
    void OnReadMail(int startIndex, VarList args)
    {
        // Replies with any result other than 1, or for an id not in mMailData, change nothing.
        int result = args.GetInt(startIndex + 3);
        if (result == 1)
        {
            string id = args.GetString(startIndex + 4);
            MailData newData = GetMainDataByID(id);
            if (newData != null)
            {
                newData.sender =  TextManager.GetString(args.GetString(startIndex + 5));
                newData.existTime = args.GetInt64(startIndex + 6);
                newData.sendTime = args.GetInt64(startIndex + 7);
                newData.type = args.GetInt(startIndex + 8);
                string temp = String.Empty;
                if (UtilTools.ResolveMoreLanguage(Language.LanguageVersion, TextManager.GetString(args.GetString(startIndex + 9))).Length > 0)
                {
                    temp = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, TextManager.GetString(args.GetString(startIndex + 9)));
                }
                else
                {
                    temp = TextManager.GetString(args.GetString(startIndex + 9));
                }
                newData.title = temp;
                newData.text = ProcessMailContent(args.GetString(startIndex + 10));
                newData.capital = args.GetString(startIndex + 11);
                newData.items = args.GetString(startIndex + 12);
                newData.isRead = args.GetInt(startIndex + 13);
                newData.isReceived = args.GetInt(startIndex + 14);
                // Pushing the updated record into the grid lets the redrawn row refresh its
                // background and box. If it is the selected row, UpdateMialsListItem also fills in
                // the detail pane.
                mMailsListGrid.UpdateCustomData(newData);
                ShowReceivedInfo(newData);
            }
        }
    }

    /// <summary>
    /// Localizes a body of the form key#arg1,arg2. Example: "K#a,b" gives
    /// TextManager.GetString("K", ["a","b"]). With nothing after '#', an empty string is passed
    /// instead. Without '#', the whole string is the key. Parts after a second '#' are ignored.
    /// </summary>
    string ProcessMailContent(string strContent)
    {
        if (UtilTools.ResolveMoreLanguage(Language.LanguageVersion, strContent).Length > 0)
        {
            strContent = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, strContent);
        }
        string tstr = string.Empty;
        string[] strArray = UtilTools.Split(strContent, '#');
        if (strArray.Length > 1)
        {
            if (!string.IsNullOrEmpty(strArray[1]))
            {
                string[] t = UtilTools.Split(strArray[1], ',');
                tstr = TextManager.GetString(strArray[0], t);
            }
            else
            {
                tstr = TextManager.GetString(strArray[0], string.Empty);
            }
        }
        else
        {
            tstr = TextManager.GetString(strArray[0]);
        }
        return tstr;
    }
    /// <summary>
    /// Reply to a single collect: offset 3 is the mail id and offset 4 the result. Result 1 marks
    /// the mail collected and alerts, while 0 and 2 show different error alerts. Other values show
    /// nothing.
    /// </summary>
    void OnGetAttachments(int startIndex, VarList args)
    {
        string mailID = args.GetString(startIndex + 3);
        int result = args.GetInt(startIndex + 4);
        if (result == 1)
        {
            MailData mailData = GetMainDataByID(mailID);
            if (mailData != null)
            {
                mailData.isReceived = 1;
                mMailsListGrid.UpdateCustomData(mailData);
                ShowReceivedInfo(mailData);
                PromptAlert(TextManager.GetUIString("UIMail0005"));
            }
        }
        else if (result == 0)
        {
            PromptAlert(TextManager.GetUIString("UIMail0003"));
        }
        else if (result == 2)
        {
            PromptAlert(TextManager.GetUIString("UIMail0002"));
        }
    }

    /// <summary>
    /// Reply to collect-all: offset 3 holds the count, followed by that many mail ids. Each known
    /// id is marked both collected and read, and the alert is shown once, whatever the count.
    /// </summary>
    void OnGetAllAttachments(int startIndex, VarList args)
    {
        int length = args.GetInt(startIndex + 3);
        for (int i = 0; i < length; i++)
        {
            string mailID = args.GetString(startIndex + 4 + i);
            MailData mailData = GetMainDataByID(mailID);
            if (mailData != null)
            {
                mailData.isReceived = 1;
                mailData.isRead = 1;
                mMailsListGrid.UpdateCustomData(mailData);
                ShowReceivedInfo(mailData);
            }
        }

        PromptAlert(TextManager.GetUIString("UIMail0004"));
        curMaxIndex = mMailData.Count;
    }
    /// <summary>
    /// Reply to a single delete: offset 3 is the id and offset 4 the result. On result 1 the record
    /// leaves both the grid and mMailData, and totalMailCount drops by one.
    /// </summary>
    void OnDeleteMail(int startIndex, VarList args)
    {
        string mailID = args.GetString(startIndex + 3);
        int result = args.GetInt(startIndex + 4);
        if (result == 1)
        {
            MailData deleteData = GetMainDataByID(mailID);
            if (deleteData != null)
            {
                mMailsListGrid.DeleteCustomData(deleteData);
                totalMailCount--;
                mMailData.Remove(deleteData);
                // Both counts must be zero before the empty state is shown; if mails remain on the
                // server but none are loaded, the else branch runs.
                if (mMailData.Count == 0 && totalMailCount == 0)
                {
                    mMailsListGrid.ClearCustomGrid();
                    mMailInfo.SetActive(false);
                    mEmpty.SetActive(true);
                    mbtnDeleteAll.gameObject.SetActive(false);
                    mbtnReceiveAll.gameObject.SetActive(false);
                }
                else 
                {
                    // Selects and opens row 0 again. ClickMailsListGrid is called directly as well
                    // as through SetSelect, so the detail pane and the read request follow the new
                    // first row.
                    mMailsListGrid.SetSelect(0);

                    ClickMailsListGrid(0, true, true);

                    mMailsListGrid.UpdateCustomDataList(mMailData);
                }
                
                PromptAlert(TextManager.GetString("UI19002"));
            }
        }
        else if (result == 0)
        {
            PromptAlert(TextManager.GetUIString("UIMail0001"));
        }
        else if (result == 2)
        {
            PromptAlert(TextManager.GetUIString("UI19001"));
        }
        else if (result == 3)
        {
            PromptAlert(TextManager.GetUIString("UIMail0002"));
        }
        curMaxIndex = mMailData.Count;
        // Refills after any delete reply. Fewer than a page loaded while the server holds more
        // triggers a request from the next index. Example: 9 loaded of 25 asks from 10.
        if (curMaxIndex < pageMailCount && curMaxIndex < totalMailCount)
        {
            GetMailListFromServer(curMaxIndex + 1);
        }
    }
    /// <summary>
    /// Offset 3 holds the number of deleted ids, followed by the ids; ids not in mMailData are
    /// skipped without changing totalMailCount.
    /// </summary>
    void OnDeleteAllMails(int startIndex, VarList args)
    {
        int length = args.GetInt(startIndex + 3);
        for (int i = 0; i < length; i++)
        {
            string deleteID = args.GetString(startIndex + 4 + i);
            MailData deleteData = GetMainDataByID(deleteID);
            if (deleteData != null)
            {
                totalMailCount--;
                mMailsListGrid.DeleteCustomData(deleteData);
                mMailData.Remove(deleteData);
            }
        }
        if (mMailData.Count == 0 && totalMailCount == 0)
        {
            mMailsListGrid.ClearCustomGrid();
            mMailInfo.SetActive(false);
            mEmpty.SetActive(true);
            mbtnDeleteAll.gameObject.SetActive(false);
            mbtnReceiveAll.gameObject.SetActive(false);
        }
        else 
        {
            // The grid is rebuilt from the surviving records, and every isSelect flag is cleared
            // before row 0 is selected again.
            mMailsListGrid.ClearCustomGrid();
            mMailsListGrid.AddCustomDataList(mMailData);
            mbtnDeleteAll.gameObject.SetActive(true);
            mbtnReceiveAll.gameObject.SetActive(true);
            for (int i = 0; i < mMailData.Count; i++)
            {
                (mMailData[i] as MailData).isSelect = 0;
            }
            mMailsListGrid.SetSelect(0);

            ClickMailsListGrid(0, true, true);

            mMailsListGrid.UpdateCustomDataList(mMailData);
        }
        // The alert is formatted with the count the server reported, not with the number of
        // records actually removed here.
        PromptAlert(TextManager.GetString("UIMail0006", length));
        curMaxIndex = mMailData.Count;
        if (curMaxIndex < pageMailCount && curMaxIndex < totalMailCount)
        {
            GetMailListFromServer(curMaxIndex + 1);
        }
    }
    /// <summary>
    /// Shows the SystemText view if needed, then passes the message to it through OnCallText.
    /// </summary>
    void PromptAlert(string str)
    {
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(OnCallText, str);
    }
    void OnCallText(IView view, params object[] args)
    {
        // Expects exactly one argument, and it must be a string; anything else is ignored.
        if (args == null || args.Length != 1)
        {
            return;
        }
        string str = args[0] as string;
        if (str == null)
            return;
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.top = true;
            data.content = str;
            data.style = PromptType.Style.NONE;
            // A pooled PromptType is added only if the view's tip list does not already contain
            // it.
            if (!systemText.mSystemTipInfo.Contains(data))
            {
                systemText.AddText(data);
            }
        }
    }
}

/// <summary>
/// One mail as the client holds it. The list reply fills the id, sender, send time, title and
/// flags, and the read reply adds the existence time, type, text, capital and items. The int flags
/// are tested as 0 or 1.
/// </summary>
public class MailData
{
    /// <summary>
    /// Server mail id used for lookups and requests; "ErrorFlag" marks a record that arrived
    /// without an id.
    /// </summary>
    public string index = string.Empty;
    public string sender = string.Empty;
    /// <summary>
    /// Only set by the read reply; nothing else here reads it.
    /// </summary>
    public long existTime;
    public long sendTime;
    public int type;
    public string title = string.Empty;
    public string text = string.Empty;
    /// <summary>
    /// Comma-separated type:id entries, parsed by GetAttachmentsInfo together with items.
    /// </summary>
    public string capital = string.Empty;
    public string items = string.Empty;
    public int isRead;
    public int hasAttachment;
    public int isReceived;
    /// <summary>
    /// Set to 1 on the one record whose row should show the highlight.
    /// </summary>
    public int isSelect;
}
