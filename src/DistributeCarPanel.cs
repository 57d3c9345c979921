/*
 * Lists two groups of car slots and lets the player assign or remove who fills each one. OnShow
 * clears both lists, registers GetDistributeInfo for custom message 433 and requests the notice
 * data. The reply sorts the slot records into upList or downList by car type, updates the score
 * line and hands both lists to their grids, which draw each item through SetGridItem. Picking an
 * idle slot opens ChooseCarNamePanel and picking a filled one asks to remove its assignment, while
 * the two add buttons send a deploy request for their car type.
 */
using System.Collections.Generic;
using SysUtils;
using UnityEngine;

public class DistributeCarPanel : IView
{
    /// <summary>
    /// These numbers are sent to the server and read back from it. Records with car_none are not
    /// put into either list.
    /// </summary>
    public enum CarType
    {
        EDIT_NOTICE_car_none = 0,
        EDIT_NOTICE_car_sheng,
        EDIT_NOTICE_car_fu
    }
    /// <summary>
    /// Only the idl state is checked. Every other state is drawn as a filled slot.
    /// </summary>
    public enum CarState
    {
        EDIT_NOTICE_CarState_nor = 0,
        EDIT_NOTICE_CarState_dead,
        EDIT_NOTICE_CarState_pause,
        EDIT_NOTICE_CarState_idl,
        EDIT_NOTICE_CarState_ok
    }
    /// <summary>
    /// One slot record, built from six consecutive values of the server message.
    /// </summary>
    class IconItemInfo
    {
        public string uId = string.Empty;
        public string name = string.Empty;
        public int sex;
        public int job;
        public CarType carType;
        public CarState carState = CarState.EDIT_NOTICE_CarState_idl;
    }
    private UIButton btnCloseBtn;
    private UIButton btnUpAdd;
    private UIButton btnDownAdd;

    private UIGrid upGrid;
    private UIGrid downGrid;

    private UILabel lbTitleInfo;

    /// <summary>
    /// Hold IconItemInfo records as objects so they can be passed to UIGrid.AddCustomDataList.
    /// </summary>
    private List<object> upList = new List<object>();
    private List<object> downList = new List<object>();

    //积分信息
    private int totalScore;
    /// <summary>
    /// Read from message 433 and shown only through Show_Score_CanNums_Info.
    /// </summary>
    private int canBulidCarNums;
    private int alreadyBulidCarNums;
    public DistributeCarPanel()
        : base("DistributeCarPanel")
    {
        isDefault = true;
        isSound = false;
        isBgReceiveEvent = false;
        isGuideDefault = true;
        isShowBlackBg = true;

        uiFlag = 3;
    }

    public override void OnStart()
    {
        btnCloseBtn = GetChild<UIButton>("close");
        btnUpAdd = GetChild<UIButton>("UpNode/addbtn");
        btnDownAdd = GetChild<UIButton>("DownNode/addbtn");

        lbTitleInfo = GetChild<UILabel>("tipInfo/info");

        upGrid = GetChild<UIGrid>("UpNode/scrollViewUp/grid");
        // The grid calls OnUp_UpdateData to draw each item and OnUp_SelectGridItem when one is
        // selected. The down grid is wired the same way.
        upGrid.BindCustomCallBack(OnUp_UpdateData);
        upGrid.SelectItem = OnUp_SelectGridItem;
        upGrid.StartCustom(); 


        downGrid = GetChild<UIGrid>("DownNode/scrollViewDown/grid");
        downGrid.BindCustomCallBack(OnDown_UpdateData);
        downGrid.SelectItem = OnDown_SelectGridItem;
        downGrid.StartCustom(); 
    }

    public override void OnShow()
    {
        base.OnShow();
        // Clears old entries before the fresh notice data arrives.
        ClearList();

        CustomSystem.RegistCustomCallback(433, GetDistributeInfo);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, (int)ClientCommand.CH_MINISTER_EDIT_NOTICE);
    }

    public override void OnClick(GameObject sender, object param)
    {
        if(sender==btnCloseBtn.gameObject)
        {
            GUIManager.DestroyView<DistributeCarPanel>();
        }
        else if (sender == btnUpAdd.gameObject) //1生国
        {
            // The up button deploys car type sheng (1) and the down button type fu (2).
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, (int)ClientCommand.CH_MINISTER_EDIT_DEPLOY, (int)CarType.EDIT_NOTICE_car_sheng);
        }
        else if (sender == btnDownAdd.gameObject)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, (int)ClientCommand.CH_MINISTER_EDIT_DEPLOY, (int)CarType.EDIT_NOTICE_car_fu);
        }
    }

    public override void OnHide()
    {
        CustomSystem.UnRegistCustomCallback(433, GetDistributeInfo);
        base.OnHide();
    }

    public override void OnDestroy()
    {
        btnCloseBtn = null;
        btnUpAdd = null;
        btnDownAdd = null;
        upGrid = null;
        downGrid = null;
        lbTitleInfo = null;
        base.OnDestroy();
    }

    private void ClearList()
    {
        upList.Clear();
        downList.Clear();
    }

    //- 更新数据
    private void OnUp_UpdateData(UIGridItem item)
    {
        SetGridItem(ref item);
    }

    private void OnDown_UpdateData(UIGridItem item)
    {
        SetGridItem(ref item);
    }

    /// <summary>
    /// Expects mScripts to hold the name label at 0, a background sprite at 1 and the head sprite
    /// at 2. If any of them is missing the item is left untouched.
    /// </summary>
    private void SetGridItem(ref UIGridItem item)
    {
        if (item == null)
            return;
        if (item.oData == null)
            return;

        UILabel flbName = item.mScripts[0] as UILabel;
        UISprite spBg = item.mScripts[1] as UISprite;
        UISprite spHead = item.mScripts[2] as UISprite;
        if (flbName == null || spBg == null || spHead == null) return;
        IconItemInfo iit = item.oData as IconItemInfo;
        if (iit == null)
            return;

        // An idle slot hides the name and shows the placeholder sprite. A filled one shows the
        // name and the portrait for its job and sex.
        if (iit.carState == CarState.EDIT_NOTICE_CarState_idl)
        {
            SetIconActive(ref flbName, ref spHead, false);
            SetHeadIcon(ref spHead, iit.job, iit.sex, false);
        }
        else
        {
            SetIconActive(ref flbName, ref spHead, true);
            flbName.text = iit.name;
            // 设置头像
            SetHeadIcon(ref spHead, iit.job, iit.sex, true);
        }
    }

    private void SetHeadIcon(ref UISprite fHead,int job,int sex,bool bl)
    {
        // The portrait sprite name is built from the ModelInfo icon and sized 128x128. If no
        // ModelInfo exists the sprite is left as it was.
        if (bl)
        {
            ModelInfo mInfo = RoleConfigManager.GetModelInfo(job, sex);
            if (null != mInfo)
            {
                fHead.spriteName = "touxiang_job" + mInfo.strIcon;
                fHead.SetDimensions(128, 128);
            }
        }
        else
        {
            // Placeholder for an unassigned slot, sized 83x32.
            fHead.spriteName = "daifenpei";
            fHead.SetDimensions(83, 32);
        }
        
    }

    private void SetIconActive(ref UILabel flbName, ref UISprite spHead, bool bl)
    {
        flbName.gameObject.SetActive(bl);
    }

    static PromptType.CallFunction vi = null;
    public void OnUp_SelectGridItem(int iSelectIndex, bool active, bool select)
    {
        // Acts only when the item is both active and selected.
        if (!active || !select)
            return;
        SelectGridItem(ref upGrid, iSelectIndex);
    }

    public void OnDown_SelectGridItem(int iSelectIndex, bool active, bool select)
    {
        if (!active || !select)
            return;
        SelectGridItem(ref downGrid, iSelectIndex);
    }

    void SelectGridItem(ref UIGrid fGrid, int fIndex)
    {
        UIGridItem gridItemData = fGrid.GetCustomGridItem(fIndex);

        if (gridItemData == null) return;
        IconItemInfo iit = gridItemData.oData as IconItemInfo;
        if (iit == null)
            return;

        // An idle slot opens name selection with its car type as an int, unless that panel is
        // already open.
        if (iit.carState == CarState.EDIT_NOTICE_CarState_idl)
        {
            if (!GUIManager.HasView<ChooseCarNamePanel>())
            {
                GUIManager.ShowView<ChooseCarNamePanel>((int)iit.carType);
            }
        }
        else
        {
            if (!GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.ShowView<SystemPrompt>();
            }
            // The uId and car type are passed on so the removal prompt can send them.
            GUIManager.CallViewFunc<SystemPrompt>(CallKickPrompt, iit.uId, (int)iit.carType);
        }
    }

    private void CallKickPrompt(IView view, params object[] args)
    {
        // args must be exactly [uId, carType]. Anything else shows no prompt.
        if (args == null) return;
        if (args.Length != 2) return;
        string uId = args[0] as string;
        int carType = (int)args[1];
        SystemPrompt promt = view as SystemPrompt;
        if (promt != null)
        {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.layer = 3;
            data.title = TextManager.GetUIString("UI30108"); ;
            var content = TextManager.GetUIString("distributeCar_delete");
            data.content = content;
            data.style = PromptType.Style.CANCEL;
            // The lambdas capture uId and carType. OK sends EDIT_DELETE and closes the prompt,
            // while cancel only closes it.
            data.callback_ok = (promptData) => 
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE, (int)ClientCommand.CH_MINISTER_EDIT_DELETE, uId, carType);
                GUIManager.DestroyView<SystemPrompt>();
            };
            data.callback_cancel = (promptData) =>
            {
                GUIManager.DestroyView<SystemPrompt>();
            };
            promt.UpdateContent(data);
        }
    }

    private void OnUp_ClickGridItem(UIGridItem gridItemData, GameObject subItem)
    {
    }

    private void OnDown_ClickGridItem(UIGridItem gridItemData, GameObject subItem)
    {
    }

    private void GetDistributeInfo(VarList args)
    {
        // Element 2 of message 433 is the command. Only the refresh notice command is handled.
        int command = args.GetInt(2);
        if (command == (int)ClientCommand.CH_MINISTER_EDIT_FRESH_NOTICE)
        {
            int count = args.GetCount();
            if (count < 5)
            {
                LogSystem.LogWarning("msg length error!");
            }
            // Cleared again so each refresh rebuilds both lists from this message alone.
            ClearList();
            // Elements 3, 4 and 5 are the total score, the number of cars that can be built and
            // the number already built.
            totalScore = args.GetInt(3);
            canBulidCarNums = args.GetInt(4);
            alreadyBulidCarNums = args.GetInt(5);

            // Records start at element 6 with six values each: uId, name, sex, job, car type and
            // state. Example: a count of 18 gives records at 6 and 12.
            for (int i = 6; i < count; i += 6)
            {
                IconItemInfo info = new IconItemInfo();
                info.uId = args.GetString(i);
                info.name = args.GetString(i + 1);
                info.sex = args.GetInt(i + 2);
                info.job = args.GetInt(i + 3);
                info.carType = (CarType)args.GetInt(i + 4);
                info.carState = (CarState)args.GetInt(i + 5);

                AddToRelatedList(ref info);
            }
            Show_Score_CanNums_Info();
            upGrid.AddCustomDataList(upList);
            downGrid.AddCustomDataList(downList);
        }
    }

    private void AddToRelatedList(ref IconItemInfo fInfo)
    {
        // Sheng records go to the up grid and fu records to the down grid. Any other type is
        // dropped.
        switch (fInfo.carType)
        {
            case CarType.EDIT_NOTICE_car_sheng:
                upList.Add(fInfo);
                break;
            case CarType.EDIT_NOTICE_car_fu:
                downList.Add(fInfo);
                break;
        }
    }
    private void Show_Score_CanNums_Info()
    {
        // distributeCar_info is formatted with total score, buildable count and built count, in
        // that order.
        lbTitleInfo.text = TextManager.GetString("distributeCar_info", totalScore, canBulidCarNums, alreadyBulidCarNums);
    }
}
