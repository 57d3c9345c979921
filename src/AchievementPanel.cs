/*
 * Shows the achievement list for the selected tab and exchanges its data with the server through
 * custom messages. Tab changes, row clicks and the get button each clear mResponseList and send
 * CLIENT_CUSTOMMSG_ACHIEVEMENT with sub-command 1, 2 or 3. Replies arrive on custom callback 440,
 * which is registered in OnShow and removed in OnHide. OnAchievementRecive branches on the reply's
 * sub-type. List pages accumulate in mResponseList until the last page rebuilds the grid, while
 * other sub-types update the score text, light the tab signs or open an AchievementPrompt.
 * OnGridChange then fills each row from an AchievementVo.
 */
using UnityEngine;
using com.dorlemex.chosen;
using com.dorlemex.chosen.structs;
using SysUtils;
using System.Collections.Generic;
using System;

public class AchievementPanel : IView {
    /// <summary>
    /// One achievement row parsed from a list reply; both comparers expect every element they
    /// compare to be an AchievementVo.
    /// </summary>
    private class AchievementVo : IComparable {
        public enum State {
            ACHIEVEMENT_STATE_AWD_RECIEVE = 0,  // 已领取
            ACHIEVEMENT_STATE_DOING = 1,        // 进行中
            ACHIEVEMENT_STATE_DONE = 2          // 完成
        }

        public int ID;
        public int type;
        public int curProgress;
        public int totalProgress;
        public State state;
        public string awardId;

        /// <summary>
        /// Orders by descending state value, so after sorting DONE rows come first, then DOING,
        /// then rows whose reward was already received.
        /// </summary>
        public int CompareTo(object other) {
            int otherValue = (int)(other as AchievementVo).state;
            if((int)state > otherValue) {
                return -1;
            } else if((int)state < otherValue) {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Orders by descending ID: for IDs 5 and 9, 9 sorts first.
        /// </summary>
        public static int CompareToById(object vo0, object vo1) {
            var target0 = vo0 as AchievementVo;
            var target1 = vo1 as AchievementVo;
            if(target0.ID < target1.ID) {
                return 1;
            } else if(target0.ID > target1.ID) {
                return -1;
            }
            return 0;
        }
    }

    private UIButton mgetBtn;
    private UIGrid mgrid;
    private RadioButtonGroup radioButtonGroup;
    private UIButton mcloseBtn;
    private UILabel mvalue;
    private UISprite growSign;
    private UISprite fightSign;
    private UISprite totalSign;
    private UISprite taskSign;
    private UISprite contactSign;
    private List<object> mResponseList; // 响应的数据列表
    public AchievementPanel() 
        : base("AchievementPanel") {
        bBlur = true;
        isEffect = true;
        isHideMainView = true; 
        bEarlyZ = true;
        Vector3 size = Vector3.zero;
        size.x = 1036;
        size.y = 560;
        size.z = 0;
        maskSize = size;
    }

    public override void OnStart() {
        mcloseBtn = this.GetChild<UIButton>("UIFrame/CloseButton");
        mgetBtn = this.GetChild<UIButton>("Controll/getBtn");
        mgetBtn.gameObject.SetActive(false);
        mvalue = this.GetChild<UILabel>("Controll/value");
        growSign = this.GetChild<UISprite>("Controll/buttongroup/growBtn/sign");
        growSign.gameObject.SetActive(false);
        totalSign = this.GetChild<UISprite>("Controll/buttongroup/totalBtn/sign");
        totalSign.gameObject.SetActive(false);
        fightSign = this.GetChild<UISprite>("Controll/buttongroup/fightBtn/sign");
        fightSign.gameObject.SetActive(false);
        taskSign = this.GetChild<UISprite>("Controll/buttongroup/taskBtn/sign");
        taskSign.gameObject.SetActive(false);
        contactSign = this.GetChild<UISprite>("Controll/buttongroup/contactBtn/sign");
        contactSign.gameObject.SetActive(false);
        radioButtonGroup = this.GetChild<RadioButtonGroup>("Controll/buttongroup");
        radioButtonGroup.GroupChangeEvent = OnChangeButtonGroup;
        radioButtonGroup.Init();
        mgrid = this.GetChild<UIGrid> ("Controll/scrollView/grid");
        mgrid.enabled = true;
        mgrid.BindCustomCallBack(OnGridChange);
        mgrid.fnonClickSubItem = OnSubClick;
        mgrid.StartCustom();
        mResponseList = new List<object>();
    }

    private void OnSubClick(UIGridItem oItem, GameObject OSubItem) {
        AchievementVo vo = oItem.oData as AchievementVo;
        if(vo != null) {
            // The list is cleared before every request because list replies append to it until a
            // complete set has arrived.
            mResponseList.Clear();
            // Sub-command 2 carries the row's ID as text; a row without data sends nothing.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ACHIEVEMENT, 2, vo.ID.ToString());
        }
    }
    
    private void OnChangeButtonGroup(UnityEngine.GameObject button) {
        mResponseList.Clear();
        // Sub-command 1 asks for the tab's type, the selected index plus one, so the first tab is
        // type 1.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ACHIEVEMENT, 1, GetCurType());
    }

    private void OnGridChange(UIGridItem item) {
        if (item == null) 
            return;
        // Script slots follow the row's fixed order. Slots 0, 6 and 8 are skipped, leaving name at
        // 1, description 2, progress text 3, bar 4, button 5, reward 7, icon 9 and received marker
        // 10.
        int idx = 0;
        idx++;
        UILabel name = item.mScripts[idx++] as UILabel;
        UILabel des = item.mScripts[idx++] as UILabel;
        UILabel progressValue = item.mScripts[idx++] as UILabel;
        UISprite progress = item.mScripts[idx++] as UISprite;
        UIButton getBtn = item.mScripts[idx++] as UIButton;
        idx++;
        UISprite reward = item.mScripts[idx++] as UISprite;
        idx++;
        UITexture icon = item.mScripts[idx++] as UITexture;
        UISprite hadAward = item.mScripts[idx++] as UISprite;
        AchievementVo vo = item.oData as AchievementVo;
        if (vo == null)
            return;
        name.text = TextManager.GetString("AchievementName_" + vo.ID);
        des.text = TextManager.GetString("AchievementInfo_" + vo.ID);
        string iconName = TextManager.GetNameString("AchievementIcon_" + vo.ID);
        UtilTools.SetMainTexture(icon, ResourceDefine.AchievementIconPath + iconName);
        progressValue.text = vo.curProgress + "/" + vo.totalProgress;
        // The bar's full width is 330 pixels, scaled by progress: 3 of 10 gives 99.
        progress.width = (int)(330 * ((float)vo.curProgress / vo.totalProgress));
        AwardVo awardVo = AwardManager.GetAchievementAwardById(vo.awardId);
        if(awardVo != null) {
            List<AwardItem> items = UtilTools.AwardVoToList(awardVo, true);
            // Only the first award entry is shown. Value awards look up by name and count,
            // equipment by quality and items by count, and any other type passes a null info.
            if(items.Count > 0) {
                AwardItem awardItem = items[0];
                reward.gameObject.SetActive(true);
                PackItemInfo info = null;
                if(awardItem.isValue) {
                    info = Instance.Get<ShowTip>().GetItemInfo(awardItem.name, awardItem.num);
                } else if(awardItem.type == AwardItem.AwardType.Equip) {
                    info = Instance.Get<ShowTip>().GetItemInfo(awardItem.itemId, awardItem.quality);
                } else if(awardItem.type == AwardItem.AwardType.Item) {
                    info = Instance.Get<ShowTip>().GetItemInfo(awardItem.itemId, awardItem.num);
                }
                if(reward.transform != null) {
                    ItemObjectShow.SingleItemShow(info, reward.transform);
                    UIGridItem awardItemObj = reward.GetComponent<UIGridItem>();
                    // The reward slot keeps its AwardItem so OnShowTip can read it back on click.
                    if(awardItemObj != null) {
                        awardItemObj.oData = awardItem;
                        UIEventListener.Get(reward.gameObject).onClick = OnShowTip;
                    }
                }
            }
        }
        // DONE shows the button enabled and DOING shows it disabled, while a received reward hides
        // the button and shows the marker.
        if(vo.state == AchievementVo.State.ACHIEVEMENT_STATE_DONE) {
            hadAward.gameObject.SetActive(false);
            getBtn.gameObject.SetActive(true);
            getBtn.isEnabled = true;
        } else if(vo.state == AchievementVo.State.ACHIEVEMENT_STATE_DOING) {
            hadAward.gameObject.SetActive(false);
            getBtn.gameObject.SetActive(true);
            getBtn.isEnabled = false;
        } else if(vo.state == AchievementVo.State.ACHIEVEMENT_STATE_AWD_RECIEVE) {
            getBtn.gameObject.SetActive(false);
            hadAward.gameObject.SetActive(true);
        }
    }

    private void OnShowTip(UnityEngine.GameObject go) {
        var item = go.GetComponent<UIGridItem>();
        if(item != null) {
            AwardItem data = item.oData as AwardItem;
            // Only itemId and quality reach the tip, whatever the award type.
            Instance.Get<ShowTip>().ShowItemTip(data.itemId, data.quality);
        }
    }

    public override void OnShow() {
        base.OnShow();
        // This registration is paired with the unregister in OnHide; the first tab is selected
        // only after it is in place.
        CustomSystem.RegistCustomCallback(440, OnAchievementRecive);
        radioButtonGroup.SelectedIndex = 0;
    }

    public override void OnHide() {
        base.OnHide();
        mgrid.ClearCustomGrid();
        mResponseList.Clear();
        CustomSystem.UnRegistCustomCallback(440, OnAchievementRecive);
    }

    private void OnAchievementRecive(SysUtils.VarList args) {
        // Index 2 holds the reply sub-type, and the fields read below start at index 3.
        int idx = 2;
        int subType = args.GetInt(idx++);
        if(subType == 1) {
            // Index 3 is skipped. Indexes 4 to 6 give the total page count, this page's number and
            // its record count. Each record then takes six fields from index 7: ID as text, type,
            // progress, target, state and award id.
            idx++;
            int totalPackCount = args.GetInt(idx++);
            int curPackCount = args.GetInt(idx++);
            int dataPackCount = args.GetInt(idx++);
            for(int i = 0;i < dataPackCount;i++) {
                var vo = new AchievementVo();
                vo.ID = UtilTools.IntParse(args.GetString(idx++));
                vo.type = args.GetInt(idx++);
                vo.curProgress = args.GetInt(idx++);
                vo.totalProgress = args.GetInt(idx++);
                vo.state = (AchievementVo.State)args.GetInt(idx++);
                vo.awardId = args.GetString(idx++);
                mResponseList.Add(vo);
            }
            // The later sort, by state, sets the final grouping; the earlier one orders by ID.
            mResponseList.Sort(AchievementVo.CompareToById);
            mResponseList.Sort();
            // Pages keep appending until the page number equals the total, and only then is the
            // grid rebuilt from everything collected.
            if(curPackCount == totalPackCount) {
                mgrid.ClearCustomGrid();
                mgrid.AddCustomDataList(mResponseList);
                mgrid.UpdateCustomView();
            }
        } else if(subType == 3) {
            int curValue = args.GetInt(idx++);
            int totalValue = args.GetInt(idx++);
            mvalue.text = TextManager.GetString("UI240013", curValue, totalValue);
        } else if(subType == 2) {
            // An open prompt is destroyed so the new reward replaces it. The reply is copied into
            // a pooled list, which the prompt reads from index 4.
            if(GUIManager.HasView<AchievementPrompt>()) {
                 GUIManager.DestroyView<AchievementPrompt>();
            }
            VarList prompt = VarList.GetVarList();
            prompt.Copy(args);
            GUIManager.ShowView<AchievementPrompt>(prompt);
        } else if(subType == 4) {
            // Five flags at indexes 3 to 7 light the total, grow, fight, task and contact signs
            // when equal to 1. The get button is enabled while any sign is lit.
            int hasCompleteInc = args.GetInt(idx++);
            totalSign.gameObject.SetActive(hasCompleteInc == 1);
            int hasGrowInc = args.GetInt(idx++);
            growSign.gameObject.SetActive(hasGrowInc == 1);
            int hasFightInc = args.GetInt(idx++);
            fightSign.gameObject.SetActive(hasFightInc == 1);
            int hasTaskInc = args.GetInt(idx++);
            taskSign.gameObject.SetActive(hasTaskInc == 1);
            int hasContactInc = args.GetInt(idx++);
            contactSign.gameObject.SetActive(hasContactInc == 1);
            mgetBtn.isEnabled = totalSign.gameObject.activeSelf || growSign.gameObject.activeSelf || fightSign.gameObject.activeSelf || taskSign.gameObject.activeSelf || contactSign.gameObject.activeSelf;
        }
    }

    private int GetCurType() {
        return radioButtonGroup.SelectedIndex + 1;
    }

    public override void OnClick(UnityEngine.GameObject sender, object param) {
        if(GameObject.ReferenceEquals(sender, mcloseBtn.gameObject)) {
            Hiding();
        } else if(GameObject.ReferenceEquals(sender, mgetBtn.gameObject)) {
            mResponseList.Clear();
            // Sub-command 3 is sent with the current tab's type.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ACHIEVEMENT, 3, GetCurType());
        }
    }

    public override void OnDestroy() {
        mgetBtn = null;
        mgrid = null;
        radioButtonGroup = null;
        mcloseBtn = null;
        mvalue = null;
        growSign = null;
        fightSign = null;
        totalSign = null;
        taskSign = null;
        contactSign = null;
        if(mResponseList != null) {
            mResponseList.Clear();
        }
        base.OnDestroy();
    }
}
