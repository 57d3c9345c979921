/*
 * Shows a claim dialog for compensation rewards, where the static m_getType, read when the panel
 * shows, selects source and mode. Codes 0–3 read OfflineRecoupPanel.m_recoupList and codes 4–7
 * read PlanPanel.mRecoupList. In each pair, the even code hides the cost widgets and the odd code
 * shows a cost in m_costMoney. Codes 0, 1, 4 and 5 use the entry at m_index, while 2, 3, 6 and 7
 * total every entry (plan entries only when state is 3). LoadData turns the totals into RecoupInfo
 * grid rows drawn by OnUpdateDataRow, and the claim button checks MIngot against the shown cost
 * for odd codes before sending a custom message or opening a prompt that leads to the shop.
 */
using ZenvaLor.Interface;
using System.Collections.Generic;

public class GetRecoupPanel : IView {
    /// <summary>
    /// Entry index for the single-entry codes 0, 1, 4 and 5; not set in this class, only read by
    /// LoadData and OnClick.
    /// </summary>
    public static int m_index = 0;
    /// <summary>
    /// Codes 2..7 are handled too: 2..3 total the offline list, 4..5 use one plan entry, and 6..7
    /// total plan entries in state 3.
    /// </summary>
    public static int m_getType = 0;//0:玩家补偿领取；1:玩家补偿元宝领取

    private UIButton m_closeBtn;
    private UIButton m_getBtn;
    private UIButton m_cancleBtn;
    private UILabel m_costMoney;
    private UILabel m_title;
    private UILabel m_costtxt;
    private UISprite m_gold;

    private UIGrid m_Recoup_Grid;

    //领取补偿
    private const int MAX_COMPENSATE = 0;

    public GetRecoupPanel() : base("GetRecoupPanel") {
        bEarlyZ = true;
        maskSize = new UnityEngine.Vector3(335, 460, 0);
        isPop = true;
        isShowBlackBg = true;
    }

    public override void OnStart() {
        m_closeBtn = GetChild<UIButton>("CloseBtn");
        m_cancleBtn = GetChild<UIButton>("CancleBtn");
        m_getBtn = GetChild<UIButton>("GetBtn");
        m_costMoney = GetChild<UILabel>("Bg/Cost/Costmoney");
        m_title = GetChild<UILabel>("Title");
        m_costtxt = GetChild<UILabel>("Bg/Cost/Label1");
        m_gold = GetChild<UISprite>("Bg/Cost/Sprite");

        m_Recoup_Grid = GetChild<UIGrid>("GetRecScroll/Grid");
        // OnUpdateDataRow is bound as the grid's row callback before StartCustom; rows are
        // supplied later by LoadData.
        m_Recoup_Grid.enabled = true;
        m_Recoup_Grid.BindCustomCallBack(OnUpdateDataRow);
        m_Recoup_Grid.StartCustom();
    }

    //更新ScrollView中的数据
    public void OnUpdateDataRow(UIGridItem item) {
        // Items without scripts or data are skipped. mScripts[0] and [1] are the type icon and
        // amount label, and [2] and [3] are sprites hidden on weapon rows.
        if (item == null || item.mScripts == null || item.oData == null) {
            return;
        }
        RecoupInfo info = item.oData as RecoupInfo;

        UISprite spRecoupType = item.mScripts[0] as UISprite;
        UILabel lbRecoupType = item.mScripts[1] as UILabel;
        // Type codes 1..5 follow the order in which LoadData creates rows (exp, money, exploit,
        // donate, weapons); any other code leaves the sprite unchanged.
        switch (info.type) {
            case 1:
                spRecoupType.spriteName = "exp";
                break;
            case 2:
                spRecoupType.spriteName = "tongqian";
                break;
            case 3:
                spRecoupType.spriteName = "shengwang";
                break;
            case 4:
                spRecoupType.spriteName = "gongxian";
                break;
            case 5:
                spRecoupType.spriteName = "recoupWeapon";
                break;
            default:
                break;
        }
        // Even codes display half of info.num, e.g. num 1001 shows 500 by integer division; odd
        // codes show the full amount.
        if (m_getType == 0 || m_getType == 2 || m_getType == 4 || m_getType == 6) {
            long exp = info.num / 2;
            string strType = string.Empty;
            strType = UtilTools.ConvertNumber(exp);
            lbRecoupType.text = TextManager.GetUIString("UI600046") + strType;
            //补偿武器，不显示50%
            if (info.type == 5) {
                spRecoupType.gameObject.SetActive(false);
                lbRecoupType.gameObject.SetActive(false);
                UISprite red = item.mScripts[2] as UISprite;
                UISprite green = item.mScripts[3] as UISprite;
                red.gameObject.SetActive(false);
                green.gameObject.SetActive(false);
            }
        } else {
            long amount = info.num;
            string strType = string.Empty;
            strType = UtilTools.ConvertNumber(amount);
            lbRecoupType.text = TextManager.GetUIString("UI600046") + strType;
        }
    }

    //加载数据
    public void LoadData() {
        // getInfo collects totals from whichever source m_getType selects; any early return adds
        // no rows to the grid.
        List<object> recoupItemList = new List<object>();
        GetInfo getInfo = new GetInfo();
        if (m_getType < 2) {
            //玩家补偿
            if (OfflineRecoupPanel.m_recoupList == null || 
                OfflineRecoupPanel.m_recoupList.Count == 0) {
                return;
            }
            // Single-entry codes need m_index to fall inside the list.
            if (OfflineRecoupPanel.m_recoupList.Count < m_index + 1) {
                return;
            }
            if (m_getType == 0) {
                m_title.text = TextManager.GetUIString("UI280001");
                m_costtxt.gameObject.SetActive(false);
                m_costMoney.gameObject.SetActive(false);
                m_gold.gameObject.SetActive(false);
            } else {
                m_title.text = TextManager.GetUIString("UI280002");
                m_costMoney.text = OfflineRecoupPanel.m_recoupList[m_index].costMoney.ToString();
            }
            getInfo.exp = OfflineRecoupPanel.m_recoupList[m_index].exp;
            getInfo.money = OfflineRecoupPanel.m_recoupList[m_index].money;
            getInfo.exploit = OfflineRecoupPanel.m_recoupList[m_index].exploit;
            getInfo.donate = OfflineRecoupPanel.m_recoupList[m_index].donate;
            getInfo.weapons = OfflineRecoupPanel.m_recoupList[m_index].weapons;
        } else if (m_getType > 1 && m_getType < 4) {
            //玩家补偿
            if (OfflineRecoupPanel.m_recoupList == null ||
                OfflineRecoupPanel.m_recoupList.Count == 0) {
                return;
            }
            if (m_getType == 2) {
                m_title.text = TextManager.GetUIString("UI280003");
                m_costtxt.gameObject.SetActive(false);
                m_costMoney.gameObject.SetActive(false);
                m_gold.gameObject.SetActive(false);
            } else {
                // Code 3 shows the sum of every entry's costMoney, e.g. entries costing 20 and 30
                // show 50.
                int money = 0;
                for (int i = 0; i < OfflineRecoupPanel.m_recoupList.Count; i++) {
                    money += OfflineRecoupPanel.m_recoupList[i].costMoney;
                }
                m_title.text = TextManager.GetUIString("UI280004");
                m_costMoney.text = money.ToString();
            }
            // Adds up the rewards of every offline entry for both codes 2 and 3.
            for (int i = 0; i < OfflineRecoupPanel.m_recoupList.Count; i++) {
                getInfo.exp += OfflineRecoupPanel.m_recoupList[i].exp;
                getInfo.money += OfflineRecoupPanel.m_recoupList[i].money;
                getInfo.exploit += OfflineRecoupPanel.m_recoupList[i].exploit;
                getInfo.donate += OfflineRecoupPanel.m_recoupList[i].donate;
                getInfo.weapons += OfflineRecoupPanel.m_recoupList[i].weapons;
            }
        } else if (m_getType > 3 && m_getType < 6) {
            //开服计划补偿
            if (PlanPanel.mRecoupList == null || PlanPanel.mRecoupList.Count == 0) {
                return;
            }
            // Uses the entry at m_index, which must be an OpenRecoupData.
            OpenRecoupData openRecoupData = PlanPanel.mRecoupList[m_index] as OpenRecoupData;
            if (openRecoupData == null) {
                return;
            }
            if (m_getType == 4) {
                m_title.text = TextManager.GetUIString("UI_redemption_7");
                m_costtxt.gameObject.SetActive(false);
                m_costMoney.gameObject.SetActive(false);
                m_gold.gameObject.SetActive(false);
            } else {
                m_title.text = TextManager.GetUIString("UI_redemption_8");
                m_costMoney.text = string.Empty + openRecoupData.costMoney;
            }
            getInfo.exp = openRecoupData.exp;
            getInfo.money = openRecoupData.money;
            getInfo.exploit = openRecoupData.exploit;
            getInfo.donate = openRecoupData.donate;
            getInfo.weapons = openRecoupData.weapons;
        } else if (m_getType > 5 && m_getType < 8) {
            //开服计划补偿
            if (PlanPanel.mRecoupList == null || PlanPanel.mRecoupList.Count == 0) {
                return;
            }
            if (m_getType == 6) {
                m_title.text = TextManager.GetUIString("UI_redemption_5");
                m_costtxt.gameObject.SetActive(false);
                m_costMoney.gameObject.SetActive(false);
                m_gold.gameObject.SetActive(false);
            } else {
                // Code 7 sums costMoney only for OpenRecoupData entries whose state is 3; the same
                // filter decides which entries add rewards below.
                int money = 0;
                for (int i = 0; i < PlanPanel.mRecoupList.Count; i++) {
                    OpenRecoupData openRecoupData = PlanPanel.mRecoupList[i] as OpenRecoupData;
                    if (openRecoupData == null) {
                        continue;
                    }
                    if (openRecoupData.state == 3) {
                        money += openRecoupData.costMoney;
                    }
                }
                m_title.text = TextManager.GetUIString("UI_redemption_6");
                m_costMoney.text = string.Empty + money;
            }
            for (int i = 0; i < PlanPanel.mRecoupList.Count; i++) {
                OpenRecoupData openRecoupData = PlanPanel.mRecoupList[i] as OpenRecoupData;
                if (openRecoupData == null) {
                    continue;
                }
                if (openRecoupData.state == 3) {
                    getInfo.exp += openRecoupData.exp;
                    getInfo.money += openRecoupData.money;
                    getInfo.exploit += openRecoupData.exploit;
                    getInfo.donate += openRecoupData.donate;
                    getInfo.weapons += openRecoupData.weapons;
                }
            }
        }
        //经验
        if (getInfo.exp > 0) {
            RecoupInfo info = new RecoupInfo();
            info.type = 1;
            info.num = getInfo.exp;
            recoupItemList.Add(info);
        }
        //金币
        if (getInfo.money > 0) {
            RecoupInfo info = new RecoupInfo();
            info.type = 2;
            info.num = getInfo.money;
            recoupItemList.Add(info);
        }
        //声望
        if (getInfo.exploit > 0) {
            RecoupInfo info = new RecoupInfo();
            info.type = 3;
            info.num = getInfo.exploit;
            recoupItemList.Add(info);
        }
        //贡献
        if (getInfo.donate > 0) {
            RecoupInfo info = new RecoupInfo();
            info.type = 4;
            info.num = getInfo.donate;
            recoupItemList.Add(info);
        }
        //武器
        if (getInfo.weapons > 0) {
            RecoupInfo info = new RecoupInfo();
            info.type = 5;
            info.num = getInfo.weapons;
            recoupItemList.Add(info);
        }
        m_Recoup_Grid.AddCustomDataList(recoupItemList);
    }

    /// <summary>
    /// Data is reloaded on every show, after the base show runs.
    /// </summary>
    public override void OnShow() {
        base.OnShow();
        LoadData();
    }

    public override void OnClick(UnityEngine.GameObject sender, object param) {
        if (sender == m_closeBtn.gameObject) {
            OnClickCloseBtnHandler();
        } else if (sender == m_cancleBtn.gameObject) {
            OnClickCloseBtnHandler();
        } else if (sender == m_getBtn.gameObject) {
            // costmoney is parsed back from the label text LoadData set, with 0 as fallback; for
            // even codes it is not used in any check.
            MoneyData moneyData = Instance.Get<MoneyData>();
            long maxemoney = moneyData.MIngot;
            int costmoney = UtilTools.IntParse(m_costMoney.text, 0);
            // Codes 0–1 claim one offline entry by sending its type and the code; code 1 first
            // requires MIngot to be at least the cost.
            if (m_getType < 2) {
                if (m_getType == 1) {
                    // When short, any SystemPrompt is replaced by a cancel-style prompt whose OK
                    // runs ConfirmQuit.
                    if (maxemoney < costmoney) {
                        string content = string.Empty;
                        content = TextManager.GetUIString("UIpay000022");
                        PromptType data = PoolManager.PopObject<PromptType>((int)PoolObjType.PromptType);
                        data.layer = 3;
                        data.title = TextManager.GetUIString("UI50022");
                        data.content = content;
                        data.style = PromptType.Style.CANCEL;
                        data.callback_ok = ConfirmQuit;
                        if (GUIManager.HasView<SystemPrompt>()) {
                            GUIManager.DestroyView<SystemPrompt>();
                        }
                        GUIManager.ShowView<SystemPrompt>(data);
                    } else {
                        if (OfflineRecoupPanel.m_recoupList != null &&
                            OfflineRecoupPanel.m_recoupList.Count > m_index) {
                            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_COMPENSATE_REWARD,
                                                    OfflineRecoupPanel.m_recoupList[m_index].type, m_getType);
                        }
                    }
                } else {
                    if (OfflineRecoupPanel.m_recoupList != null &&
                        OfflineRecoupPanel.m_recoupList.Count > m_index) {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_COMPENSATE_REWARD,
                                                OfflineRecoupPanel.m_recoupList[m_index].type, m_getType);
                    }
                }
            } else if (m_getType < 4 && m_getType > 1) {
                if (m_getType == 3) {
                    if (maxemoney < costmoney) {
                        string content = string.Empty;
                        content = TextManager.GetUIString("UIpay000022");
                        PromptType data = PoolManager.PopObject<PromptType>((int)PoolObjType.PromptType);
                        data.layer = 3;
                        data.title = TextManager.GetUIString("UI50022");
                        data.content = content;
                        data.style = PromptType.Style.CANCEL;
                        data.callback_ok = ConfirmQuit;
                        if (GUIManager.HasView<SystemPrompt>()) {
                            GUIManager.DestroyView<SystemPrompt>();
                        }
                        GUIManager.ShowView<SystemPrompt>(data);
                    } else {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_COMPENSATE_REWARD,
                                                (int)CompensateType.CompensateType_Max, m_getType - 2);
                    }
                } else {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_COMPENSATE_REWARD,
                                            (int)CompensateType.CompensateType_Max, m_getType - 2);
                }
            } else if (m_getType < 6 && m_getType > 3) {
                if (m_getType == 5) {
                    if (maxemoney < costmoney) {
                        string content = string.Empty;
                        // In this branch the panel is destroyed before the prompt opens.
                        if (GUIManager.HasView<GetRecoupPanel>()) {
                            GUIManager.DestroyView<GetRecoupPanel>();
                        }
                        content = TextManager.GetUIString("UIpay000022");
                        PromptType data = PoolManager.PopObject<PromptType>((int)PoolObjType.PromptType);
                        data.layer = 3;
                        data.title = TextManager.GetUIString("UI50022");
                        data.content = content;
                        data.style = PromptType.Style.CANCEL;
                        data.callback_ok = ConfirmQuit;
                        if (GUIManager.HasView<SystemPrompt>()) {
                            GUIManager.DestroyView<SystemPrompt>();
                        }
                        GUIManager.ShowView<SystemPrompt>(data);
                    } else {
                        if (PlanPanel.mRecoupList != null &&
                            PlanPanel.mRecoupList.Count > m_index) {
                            OpenRecoupData openRecoupData = PlanPanel.mRecoupList[m_index] as OpenRecoupData;
                            if (openRecoupData != null) {
                                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_OPEN_SERVER_DETAIL,
                                                        (int)PlanPanel.Detail.GvgRecoup, openRecoupData.daynum, m_getType - 4);
                            }
                        }
                    }
                } else {
                    if (PlanPanel.mRecoupList != null &&
                        PlanPanel.mRecoupList.Count > m_index) {
                        OpenRecoupData openRecoupData = PlanPanel.mRecoupList[m_index] as OpenRecoupData;
                        if (openRecoupData != null) {
                            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_OPEN_SERVER_DETAIL,
                                                    (int)PlanPanel.Detail.GvgRecoup, openRecoupData.daynum, m_getType - 4);
                        }
                    }
                }
            } else if (m_getType < 8 && m_getType > 5) {
                if (m_getType == 7) {
                    if (maxemoney < costmoney) {
                        string content = string.Empty;
                        if (GUIManager.HasView<GetRecoupPanel>()) {
                            GUIManager.DestroyView<GetRecoupPanel>();
                        }
                        content = TextManager.GetUIString("UIpay000022");
                        PromptType data = PoolManager.PopObject<PromptType>((int)PoolObjType.PromptType);
                        data.layer = 3;
                        data.title = TextManager.GetUIString("UI50022");
                        data.content = content;
                        data.style = PromptType.Style.CANCEL;
                        data.callback_ok = ConfirmQuit;
                        if (GUIManager.HasView<SystemPrompt>()) {
                            GUIManager.DestroyView<SystemPrompt>();
                        }
                        GUIManager.ShowView<SystemPrompt>(data);
                    } else {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_OPEN_SERVER_DETAIL,
                                                (int)PlanPanel.Detail.GvgRecoup, 0, m_getType - 6);
                    }
                } else {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_OPEN_SERVER_DETAIL,
                                            (int)PlanPanel.Detail.GvgRecoup, 0, m_getType - 6);
                }
            }
        }
    }

    /// <summary>
    /// The prompt's OK reopens this panel and then opens the shop.
    /// </summary>
    private void ConfirmQuit(PromptType data) {
        GUIManager.ShowView<GetRecoupPanel>();
        GUIManager.ShowView<ShopUIPanel>();
    }

    void OnClickCloseBtnHandler() {
        // 关闭界面
        GUIManager.DestroyView<GetRecoupPanel>();
        // Returns to OfflineRecoupPanel only for codes 0..3, and only when it is not already open.
        if (!GUIManager.HasView<OfflineRecoupPanel>() && m_getType > -1 && m_getType < 4) {
            GUIManager.ShowView<OfflineRecoupPanel>();
        }
    }

    public override void OnDestroy() {
        m_closeBtn = null;
        m_getBtn = null;
        m_cancleBtn = null;
        m_costMoney = null;
        m_title = null;
        m_costtxt = null;
        m_gold = null;

        m_Recoup_Grid = null;
        base.OnDestroy();
    }

    /// <summary>
    /// One grid row, holding a type from 1 to 5 as created in LoadData and the amount to show.
    /// </summary>
    public class RecoupInfo {
        public int type = 0;
        public long num = 0;
    }

    /// <summary>
    /// Totals gathered by LoadData; exp and money are long, and the other three are int.
    /// </summary>
    public class GetInfo {
        public long exp = 0;
        public long money = 0;
        public int exploit = 0;
        public int donate = 0;
        public int weapons = 0;
    }
}
