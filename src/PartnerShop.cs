/*
 * Runs a shop panel whose goods can be presented to one partner. Show stores the partner,
 * registers for the server's popular-message callback and money changes, and sends a shop query.
 * The server reply builds one ShopItem per good into dataList and hands that list to the grid. For
 * each row it draws, the grid calls OnUpdateDataRow, which binds the ShopItem to the row and gives
 * it GiftFunction. Panel clicks go to the items first, and a gift click sends a present request,
 * limited to one every miDelayTime seconds. Hide and Dispose drop both registrations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PartnerShop : IUiExecutor
    {
        /// <summary>
        /// Sent as the sub-message id after a cast, so the member order fixes the values: query is
        /// 0 and present gift is 1.
        /// </summary>
        private enum MSGTYPE
        {
            CS_POPULAR_QUERY_SHOP,
            CS_POPULAR_PRESENT_GIFT
        }

        /// <summary>
        /// One good from a server shop reply, already tied to the partner it would be given to.
        /// </summary>
        private class GoodsData
        {
            public int coinCost = 0;
            public int goldCost = 0;
            public bool isAvaliable;
            public string targetFriendUid = string.Empty;
            public string targetFriendName = string.Empty;
            public string itemId = string.Empty;
            public int amount = 1;
        }

        private class ShopItem : IUiExecutor
        {
            private Transform btnGift;
            private Transform itemSlot;
            private UILabel costLabel;
            private UISprite moneySprite;
            private GoodsData goodsData;

            /// <summary>
            /// Item description used for both the slot icon and the tip view, and null when the
            /// item id is unknown to ItemManager.
            /// </summary>
            private PackItemInfo m_pInfo;

            /// <summary>
            /// Receives the friend uid and item id; set on each Init call.
            /// </summary>
            private Action<string, string> eventGift;
            /// <summary>
            /// Until Init has run, OnClick claims no clicks, so the panel keeps looking at other
            /// items.
            /// </summary>
            private bool inited;

            public ShopItem(GoodsData data)
            {
                goodsData = data;
            }

            ~ShopItem()
            {
                btnGift = null;
                itemSlot = null;
                costLabel = null;
                moneySprite = null;
            }

            /// <summary>
            /// Expects children named BtnPurchase, itemSlot, costLabel and moneySprite under the
            /// row transform. The purchase button is enabled only for available goods.
            /// </summary>
            public void Init(Transform trans, Action<string, string> giftFunc = null)
            {
                btnGift = trans.FindChild("BtnPurchase");
                itemSlot = trans.FindChild("itemSlot");
                costLabel = trans.FindChild("costLabel").GetComponent<UILabel>();
                moneySprite = trans.FindChild("moneySprite").GetComponent<UISprite>();

                UIButton btn = btnGift.GetComponent<UIButton>();
                if (btn != null)
                {
                    btn.isEnabled = goodsData.isAvaliable;
                }

                // A coin cost takes precedence: coin 0 and gold 20 shows the gold sprite with
                // "20". Both costs at zero shows the coin sprite with "0".
                if (goodsData.coinCost > 0)
                {
                    moneySprite.spriteName = "tongqian";
                    costLabel.text = goodsData.coinCost.ToString();
                }
                else if (goodsData.goldCost > 0)
                {
                    moneySprite.spriteName = "yuanbao";
                    costLabel.text = goodsData.goldCost.ToString();
                }
                else
                {
                    moneySprite.spriteName = "tongqian";
                    costLabel.text = "0";
                }

                moneySprite.pivot = UIWidget.Pivot.Left;
                costLabel.pivot = UIWidget.Pivot.Left;

                // Centres the icon-plus-price pair with integer maths. For example, sprite width
                // 30 and label width 40 give a total of 75, so the sprite sits at -75/2 = -37 and
                // the label at -37 + 30 + 5 = -2.
                int centerInterval = 5;
                int totalWidth = moneySprite.width + costLabel.width + centerInterval;
                Vector3 pos = Vector3.zero;
                pos.x = -totalWidth / 2;
                pos.y = moneySprite.transform.localPosition.y;
                pos.z = 0;
                moneySprite.transform.localPosition = pos;

                pos.x = -totalWidth / 2 + moneySprite.width + centerInterval;
                pos.y = costLabel.transform.localPosition.y;
                pos.z = 0;
                costLabel.transform.localPosition = pos;


                ItemInfo itemInfo = ItemManager.GetItemInfo(goodsData.itemId);
                // Cleared first because rows are re-initialised, so an item that is no longer
                // known leaves no stale tip data.
                m_pInfo = null;
                if (itemInfo != null)
                {
                    m_pInfo = new PackItemInfo();
                    m_pInfo.itemId = goodsData.itemId;
                    m_pInfo.iconPath = ResourceDefine.IconItemPath + itemInfo.strPhoto;
                    m_pInfo.quality = itemInfo.iColorLevel; ;
                    m_pInfo.stackNumber = goodsData.amount;

                    ItemObjectShow.SingleItemShow(m_pInfo, itemSlot);
                }

                eventGift = giftFunc;

                inited = true;
            }

            public void Dispose()
            {
            }

            /// <summary>
            /// Returns true whenever the sender is this item's button or slot, even when nothing
            /// happens, so the panel's loop stops at the owning item. Clicks on other objects
            /// return false.
            /// </summary>
            public bool OnClick(GameObject sender, object param)
            {
                if (!inited)
                {
                    return false;
                }
                if (sender == btnGift.gameObject)
                {
                    if (goodsData.isAvaliable)
                    {
                        // Goods priced only in gold ask for confirmation before sending. Goods
                        // with any coin cost, or with no cost, go straight to the gift callback.
                        if (goodsData.coinCost == 0 && goodsData.goldCost > 0)
                        {
                            string costString = string.Empty;

                            costString = TextManager.GetString("UI50124", goodsData.goldCost);

                            PromptType promptData = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                            promptData.layer = 3;
                            promptData.title = TextManager.GetUIString("UI50022");
                            promptData.content = costString;
                            promptData.style = PromptType.Style.CANCEL;
                            promptData.callback_ok = ConfirmGive;
                            // The uid and item id travel in okParam, so ConfirmGive gets them back
                            // from the prompt rather than from this item's state.
                            string[] param1 = new string[] { goodsData.targetFriendUid, goodsData.itemId };
                            promptData.okParam = param1;
                            GUIManager.ShowView<SystemPrompt>(promptData);
                        }
                        else if (eventGift != null)
                        {
                            eventGift(goodsData.targetFriendUid, goodsData.itemId);
                        }
                    }
                    return true;
                }
                else if (sender == itemSlot.gameObject)
                {
                    if (m_pInfo != null)
                    {
                        GUIManager.ShowView<ItemTipPanel>(m_pInfo);
                    }
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Ignores anything other than a two-element string array, which is the shape built in
            /// OnClick.
            /// </summary>
            void ConfirmGive(PromptType data)
            {
                string[] param = data.okParam as string[];
                if (param == null || param.Length != 2)
                {
                    return;
                }

                eventGift(param[0], param[1]);
            }

            #region IUiExecutor 成员

            public int TYPEFLAG
            {
                get { return (int)PSDefine.UITYPE.SHOP; }
            }

            #endregion
        }

        private Transform mainTrans;
        private UIGrid m_gridView;
        private Transform btnClose;
        private UILabel labelMoney;
        private UILabel labelGold;
        private MoneyData m_moneyData;

        /// <summary>
        /// Holds ShopItem instances as plain objects so the grid can take them as row data. It is
        /// rebuilt on each successful shop reply.
        /// </summary>
        private List<object> dataList;
        private PartnerRecord.PartnerMemData memData;

        /// <summary>
        /// Time of the last gift request. Show and every matching server reply reset it to 0, which
        /// lifts the delay.
        /// </summary>
        private float mfClickTime = 0;
        /// <summary>
        /// Minimum gap in seconds between two gift requests.
        /// </summary>
        public int miDelayTime = 1;
        private bool inited;

        /// <summary>
        /// A null transform, or any missing child, leaves inited false. Show, Hide and Dispose then
        /// return at once.
        /// </summary>
        public PartnerShop(Transform mainTrans)
        {
            if (mainTrans == null)
            {
                return;
            }
            this.mainTrans = mainTrans;

            inited = InitComponent();
            if (inited)
            {
                OnStart();
            }
            else
            {
                LogSystem.LogWarning("init error");
            }
        }

        ~PartnerShop()
        {
            mainTrans = null;
            m_gridView = null;
            btnClose = null;
            labelMoney = null;
            labelGold = null;
            if (dataList != null)
            {
                dataList.Clear();
            }
        }

        /// <summary>
        /// A missing path makes GetComponent run on a null Transform, and the catch turns that
        /// exception into false. A found object without the component also gives false.
        /// </summary>
        bool InitComponent()
        {
            try
            {
                m_gridView = mainTrans.FindChild("ClipPanel/Grid").GetComponent<UIGrid>();
                if (m_gridView == null)
                {
                    return false;
                }
                btnClose = mainTrans.FindChild("Frame/CloseBtn");
                if (btnClose == null)
                {
                    return false;
                }

                labelMoney = mainTrans.FindChild("Money/moneyLabel").GetComponent<UILabel>();
                if (labelMoney == null)
                {
                    return false;
                }
                labelGold = mainTrans.FindChild("Money/goldLabel").GetComponent<UILabel>();
                if (labelGold == null)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                LogSystem.LogError(e.ToString());
                return false;
            }


            return true;
        }

        /// <summary>
        /// The row callback must be bound before StartCustom, so that rows created afterwards are
        /// initialised through OnUpdateDataRow.
        /// </summary>
        void OnStart()
        {
            m_gridView.enabled = true;
            m_gridView.BindCustomCallBack(OnUpdateDataRow);
            m_gridView.SelectItem = OnSelectGridItem;
            m_gridView.StartCustom();
        }

        /// <summary>
        /// Items get the click first. The close button hides the panel but still reports the click
        /// as unhandled.
        /// </summary>
        public bool OnClick(GameObject sender, object param)
        {
            if (DataListClick(sender, param))
            {
                return true;
            }
            if (sender == btnClose.gameObject)
            {
                Hide();
            }
            return false;
        }

        /// <summary>
        /// Stops at the first item that claims the click; each entry is assumed to implement
        /// IUiExecutor.
        /// </summary>
        private bool DataListClick(GameObject sender, object parm)
        {
            if (dataList == null || dataList.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < dataList.Count; ++i)
            {
                IUiExecutor executor = dataList[i] as IUiExecutor;
                if (executor.OnClick(sender, parm))
                {
                    return true;
                }
            }

            return false;
        }

        #region IUiExecutor 成员

        public int TYPEFLAG
        {
            get { return (int)PSDefine.UITYPE.TEAM; }
        }

        /// <summary>
        /// Fetched lazily on first use and cached for later calls.
        /// </summary>
        private MoneyData MoneyRecord
        {
            get
            {
                if (m_moneyData == null)
                {
                    m_moneyData = Instance.Get<MoneyData>();
                }
                return m_moneyData;
            }
        }

        #endregion

        #region 界面数据接口

        /// <summary>
        /// Sets memData before any query, because RefreshDisplayData and the server reply both read
        /// the partner's uid and name from it. With refresh set to false, the previous goods list
        /// stays.
        /// </summary>
        public void Show(PartnerRecord.PartnerMemData friendData, bool refresh = true)
        {
            if (!inited)
            {
                return;
            }
            memData = friendData;
            mainTrans.gameObject.SetActive(true);
            mfClickTime = 0;
            CustomSystem.RegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_POPULAR, ServerOperationCallBack);

            if (refresh)
            {
                RefreshDisplayData();
            }

            // Money labels are filled with current totals here and then kept current by
            // OnMoneyChanged until Hide.
            labelMoney.text = MoneyRecord.MGold.ToString();
            labelGold.text = MoneyRecord.MIngot.ToString();
            MoneyRecord.RegistCallback(OnMoneyChanged);
        }

        /// <summary>
        /// Ignores the change details and rereads both totals, so every kind of row change
        /// refreshes both labels.
        /// </summary>
        private void OnMoneyChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> record, MoneyData.MoneyDataUnit item, int row)
        {
            if (this == null)
            {
                return;
            }
            labelMoney.text = MoneyRecord.MGold.ToString();
            labelGold.text = MoneyRecord.MIngot.ToString();
        }

        /// <summary>
        /// Drops both callbacks so a hidden panel stops reacting to server and money updates.
        /// Dispose does the same without hiding.
        /// </summary>
        public void Hide()
        {
            if (!inited)
            {
                return;
            }
            mainTrans.gameObject.SetActive(false);
            CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_POPULAR, ServerOperationCallBack);

            MoneyRecord.UnRegistCallback(OnMoneyChanged);

        }

        public void Dispose()
        {
            if (!inited)
            {
                return;
            }
            CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_POPULAR, ServerOperationCallBack);

            MoneyRecord.UnRegistCallback(OnMoneyChanged);
        }

        void RefreshDisplayData()
        {
            // The grid stays hidden until a successful reply reaches DisplayItemList.
            m_gridView.gameObject.SetActive(false);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_POPULAR, (int)MSGTYPE.CS_POPULAR_QUERY_SHOP, memData.uid);
        }

        /// <summary>
        /// Reads args by position. Slot 0 is skipped, slot 1 is the sub-message id, slot 2 the
        /// result and slot 3 the count of goods. Five values follow per good: item id, amount, coin
        /// cost, gold cost and availability. With a count of 2, the first good uses slots 4 to 8
        /// and the second uses slots 9 to 13.
        /// </summary>
        void ServerOperationCallBack(SysUtils.VarList args)
        {
            int index = 1;
            int retSubMsgId = args.GetInt(index++);
            if (retSubMsgId == CallbackDefine.SERVER_CUSTOMMSG_POPULAR)
            {
                // Any reply with this id, including a gift reply, resets the click delay.
                mfClickTime = 0;
                int retResult = args.GetInt(index++);
                // A nonzero result leaves dataList and the grid as they were, so a grid hidden by
                // RefreshDisplayData stays hidden.
                if (retResult == 0)
                {
                    //这里说明查看友情商店成功
                    int count = args.GetInt(index++);
                    if (dataList == null)
                    {
                        dataList = new List<object>();
                    }
                    dataList.Clear();
                    for (int i = 0; i < count; i++)
                    {
                        string itemId = args.GetWideStr(index++);
                        int amount = args.GetInt(index++);
                        int tongqian = args.GetInt(index++);
                        int yuanbao = args.GetInt(index++);
                        int available = args.GetInt(index++);

                        GoodsData goodsData = new GoodsData();
                        // Any nonzero availability value counts as available.
                        goodsData.isAvaliable = available == 0 ? false : true;
                        goodsData.itemId = itemId;
                        goodsData.amount = amount;
                        goodsData.targetFriendUid = memData.uid;
                        goodsData.targetFriendName = memData.name;
                        goodsData.coinCost = tongqian;
                        goodsData.goldCost = yuanbao;
                        ShopItem item = new ShopItem(goodsData);
                        dataList.Add(item);
                    }
                    DisplayItemList();
                }
            }
        }

        void GiftFunction(string friendUid, string itemId)
        {
            // With miDelayTime at 1, a second click 0.4 seconds after a send is dropped. The
            // timestamp is updated only when a request is sent, so dropped clicks do not extend
            // the wait.
            if (Time.realtimeSinceStartup - mfClickTime < miDelayTime)
            {
                return;
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_POPULAR, (int)MSGTYPE.CS_POPULAR_PRESENT_GIFT, friendUid, itemId);
            mfClickTime = Time.realtimeSinceStartup;
        }


        #endregion

        #region 内部控件方法

        void DisplayItemList()
        {
            if (dataList == null)
            {
                return;
            }
            m_gridView.gameObject.SetActive(true);
            // Passes the whole list to the grid, which then calls OnUpdateDataRow for the rows it
            // shows.
            m_gridView.AddCustomDataList(dataList);
        }

        void OnSelectGridItem(int iSelectIndex, bool active, bool select)
        {
        }

        /// <summary>
        /// Called by the grid for each row it displays. It calls Init again on every call,
        /// rebinding the row's widgets and the gift callback. The row data is assumed to be a
        /// ShopItem.
        /// </summary>
        public void OnUpdateDataRow(UIGridItem item)
        {
            if (item == null || item.transform == null || item.oData == null)
            {
                return;
            }

            Transform trans = item.transform;
            IUiExecutor i = item.oData as IUiExecutor;
            ShopItem skillBoardItem = i as ShopItem;
            skillBoardItem.Init(trans, GiftFunction);
        }

        #endregion
    }
