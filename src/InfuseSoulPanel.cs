/*
 * Shows a mount's soul-infusion progress in a popup. It reads an item ID and a required count from
 * the "MountInfuseSoul" config entry, then draws the item icon, the bag count of that item, a
 * progress slider and a usage text. OnShow accepts either a LocalRideVo or a
 * MountsPanel.RemoteRideVo, paints a zero state, registers a handler for custom message 421 and
 * sends query 11. Each SC_RIDE_INJECTION reply then repaints the count, progress, text and confirm
 * button. The confirm button checks a click cooldown and the bag count before it sends request 10,
 * and OnHide removes the 421 handler. TrainHorseData and CSUpQualityData are plain data holders
 * that nothing in this panel touches.
 */
using UnityEngine;

public class TrainHorseData
{
    public int QualityLevel;
    // 当前已有星数
    public int CurrentStarNum;
    // 当前进阶最大星数
    public int MaxStarNum;
    // 是否是进阶状态
    public bool bInQuality;

    /// <summary>
    /// Maps attribute names to integer values; each instance creates its own empty dictionary, so
    /// objects never share attribute entries.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, int> mAttributeDic =
        new System.Collections.Generic.Dictionary<string, int>();
  
}

/// <summary>
/// 坐骑进阶上传数据
/// </summary>
public class CSUpQualityData
{
    // 上传物品的ID
    public string ItemID;
    // 上传物品个数
    public int ItemCount;

    // 初始化
    public void Rest()
    {
        // Puts the object back into the exact state that IsNull reports as empty.
        ItemID = string.Empty;
        ItemCount = 0;
    }

    // 判断是否为空
    public bool IsNull()
    {
        // Both conditions must hold, so an ID with count 0, or a blank ID with a non-zero count,
        // does not count as empty.
        return string.IsNullOrEmpty(ItemID) && ItemCount == 0;
    }
}

/// <summary>
/// Owns its widget references from OnStart until OnDestroy, and its server callback from OnShow
/// until OnHide.
/// </summary>
public class InfuseSoulPanel : IView
{
    // 标识
    private static readonly string NAME = "InfuseSoulPanel";
    // 坐骑融灵标识
    private static readonly string configId = "MountInfuseSoul";
    // 数据长度
    private static readonly int dataLength = 2;
    // 需要满的颗数
    private float needMaxNum;

    //获取坐骑Vo
    private LocalRideVo curRideVo;
    /// <summary>
    /// Read only when curRideVo is null; both send methods then take its rideId.
    /// </summary>
    private MountsPanel.RemoteRideVo mCurRemoteRideVo;


    private UISprite helpBtn;
    private UIButton closeBtn;
    private Transform slot;
    private UISlider sliderNode;
    private UILabel useIllustrationLbl;
    private UIButton sureBtn;

    /// <summary>
    /// Passed as the interval to ButtonCoolTimerManager.Click, so confirm clicks closer together
    /// than this are dropped.
    /// </summary>
    private float btnClickInterval = 0.5f;

    public InfuseSoulPanel()
        : base(NAME)
    {
        bBlur = true;
        isHideMainView = true;
        bEarlyZ = true;
        isPop = true;
        bAdaptUIZ = true;
    }

    public override void OnStart()
    {
        // Widget paths are relative to the panel prefab; later methods null-check these fields
        // before using them.
        helpBtn = GetChild<UISprite>("Bg/HelpBtn");
        closeBtn = GetChild<UIButton>("Bg/CloseBtn");
        slot = GetChild("Controller/Slot").transform;
        sliderNode = GetChild<UISlider>("Controller/Progress");
        useIllustrationLbl = GetChild<UILabel>("Controller/LabelDesc");
        sureBtn = GetChild<UIButton>("Controller/OKBtn");
    }
	
	public override void OnShow(object arge)
    {
        base.OnShow(arge);
        // A LocalRideVo is tried first and a RemoteRideVo second; with neither, the panel stays
        // blank and no callback is registered.
        curRideVo = arge as LocalRideVo;

        if (curRideVo == null)
        {
            mCurRemoteRideVo = arge as MountsPanel.RemoteRideVo;
            if (mCurRemoteRideVo == null)
            {
                return;
            }
        }

        // The required count is the second half of the config entry, e.g. "A:10" gives 10. A zero
        // value stops setup here, which also keeps the later curNum / needMaxNum from dividing by
        // zero.
        needMaxNum = UtilTools.FloatParse(GetNeedMaxNum());

        if (Mathf.Abs(needMaxNum) < float.Epsilon)
        {
            return;
        }

        // The zero state is painted before the server is asked, so the panel shows 0 out of
        // needMaxNum until the first reply arrives.
        IntiShowData();

        // Registering before sending the query means the reply to it cannot be missed; OnHide
        // removes this same handler.
        CustomSystem.RegistCustomCallback(421, RegistCallBackAndSynData);

        SendMsgToServerQueryData();
    }

    //服务器推送回调
    private void RegistCallBackAndSynData(SysUtils.VarList args)
    {
        // The message ID is read at position 2, and the payload that GetCurrentNumAndTime reads
        // follows directly after it.
        int index = 2;

        MountsPanel.SCRideMsg customMid = (MountsPanel.SCRideMsg) args.GetInt(index++);

        switch (customMid)
        {
			//注灵更新数据
			case MountsPanel.SCRideMsg.SC_RIDE_INJECTION:
				// index now points just past the message ID, at the current count.
				GetCurrentNumAndTime(args, index);
                break;
        }
    }

    //获取当前数量和总时间
    private void GetCurrentNumAndTime(SysUtils.VarList args, int index)
    {
        if (args == null)
        {
            return;
        }

        // The payload order is current count, then time; reading them the other way round would
        // swap the progress and the time text.
        int curNum = args.GetInt(index++);
        int time = args.GetInt(index++);

        // The bag count is re-read on every reply as well, not just the server values.
        HandleAndShowItemNum();
        HandleAndShowState(curNum);
        JudgeAndShowUseIllustration(curNum, time);
        HandleSureBtn(curNum);
    }

    //分别处理当前数量并显示状态
    private void HandleAndShowState(int curNum)
    {
        UILabel infuseSoulLbl = GetInfuseSoulLabel();

        if (sliderNode != null && infuseSoulLbl != null)
        {
            string context = UtilTools.StringBuilder(curNum, "/", needMaxNum);

            // Float division gives the slider fraction, e.g. 3 of 10 gives 0.3, and a full count
            // gives 1.
            float quotient = curNum / needMaxNum;

            ShowInfuseSoulState(infuseSoulLbl, context, quotient);
        }
    }

    //分别处理总时间并显示使用说明
    private void JudgeAndShowUseIllustration(int curNum, int time)
    {
        string content = string.Empty;

        //满时隐藏确认按钮，并调整显示位置
        if (IsReachMaxNum(curNum))
        {
            // At the maximum, a fixed text replaces the time text and the label is moved to (-300,
            // -45).
            content = TextManager.GetUIString("UIMount0062");

            if (useIllustrationLbl != null)
            {
                Vector3 v = Vector3.zero;
                v.x = -300f;
                v.y = -45f;
                useIllustrationLbl.transform.localPosition = v;
            }
        }
        else
        {
            // The time is divided by 3600 and rounded up, so 5400 shows as 2, 1 shows as 1, and
            // the zero state shows 0.
            int timeHour = Mathf.CeilToInt(time / 3600f);
            content = string.Format(TextManager.GetString("UIMount0061"), timeHour);
        }

        if (!string.IsNullOrEmpty(content) && useIllustrationLbl != null)
        {
            ShowUseIllustration(content);
        }
    }

    //处理确认按钮
    private void HandleSureBtn(int curNum)
    {
        if (sureBtn != null)
        {
            // The button is hidden once the count reaches the maximum, and shown again whenever it
            // is below.
            if (IsReachMaxNum(curNum))
            {
                sureBtn.gameObject.SetActive(false);
            }
            else if (!sureBtn.gameObject.activeInHierarchy)
            {
                sureBtn.gameObject.SetActive(true);
            }
        }  
    }

    //分别处理物品图片和显示道具图片
    private void HandleAndShowItemIcon()
    {
        UITexture itemTexture = GetItemTexture();
        string itemPath = GetItemPath();

        // No icon is set when the config has no item ID or when no icon path exists for that ID.
        if (itemTexture != null && itemPath != null)
        {
            ShowItemIcon(itemTexture, itemPath);
        }
    }

    //分别处理背包中的数量并显示数量
    private void HandleAndShowItemNum()
    {
        UILabel itemNumLbl = GetItemNumLabel();

        if (itemNumLbl != null)
        {
            // Shows -1 when the config has no item ID, because that is what GetPackageItemNum
            // returns in that case.
            int packageItemNum = GetPackageItemNum();
            ShowItemNum(itemNumLbl, packageItemNum);
        }
    }

    //注灵请求
    private void SendMsgToServerRequestData()
    {
        if (curRideVo != null)
        {
            // Request 10 starts an infusion for the ride, while 11 below only asks for its current
            // state.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, 10, curRideVo.id);
        }
        else
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, 10, mCurRemoteRideVo.rideId);
        }
    }

    //询问服务器数据
    private void SendMsgToServerQueryData()
    {
        if (curRideVo != null)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, 11, curRideVo.id);
        }
        else
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, 11, mCurRemoteRideVo.rideId);
        }
    }

    //解析并获取配置数据
    private System.Collections.Generic.List<string> ParseAndGetConfigData()
    {
        System.Collections.Generic.List<string> data = new System.Collections.Generic.List<string>();

        // The entry must split on ':' into exactly two parts, item ID then required count, e.g.
        // "A:10"; any other shape falls through to two empty strings.
        string tempStr = GameConfigManager.GetConfigDataById(configId);

        if (!string.IsNullOrEmpty(tempStr))
        {
            string[] arrStr = tempStr.Split(':');
            int length = arrStr.Length;

            if (length.Equals(dataLength))
            {
                data.Add(arrStr[0]);
                data.Add(arrStr[1]);

                return data;
            }
        }

        // Always returning two elements lets every caller index [0] and [1] without a length
        // check; each call re-reads and re-splits the config.
        System.Collections.Generic.List<string> tempList = new System.Collections.Generic.List<string>();
        tempList.Add(string.Empty);
        tempList.Add(string.Empty);

        return tempList;
    }

    //获取道具路径
    private string GetItemPath()
    {
        // An empty item ID means there is no icon to show.
        string itemID = ParseAndGetConfigData()[0];

        if (string.IsNullOrEmpty(itemID))
        {
            return null;
        }

        string path = UtilsProp.GetItemIconPath(itemID);

        if (!string.IsNullOrEmpty(path))
        {
            return path;
        }

        return null;
    }

    //获取需要的最大数量
    private string GetNeedMaxNum()
    {
        // Returns null rather than an empty string when the count part is blank.
        string maxNum = ParseAndGetConfigData()[1];

        if (!string.IsNullOrEmpty(maxNum))
        {
            return maxNum;
        }
        return null;
    }

    //获取灌灵文本控件
    private UILabel GetInfuseSoulLabel()
    {
        if (sliderNode != null)
        {
            // The progress text is the "Label" child of the slider node.
            UILabel label = sliderNode.transform.FindChild("Label").GetComponent<UILabel>();
            if (label != null)
            {
                return label;
            }
        }

        return null;
    }

    //获取道具图片控件
    private UITexture GetItemTexture()
    {
        if (slot != null)
        {
            // The slot holds both the item icon ("icon") and its count text ("Label").
            UITexture texture = slot.FindChild("icon").GetComponent<UITexture>();
            if (texture != null)
            {
                return texture;
            }
        }

        return null;
    }

    //获取道具数量文本控件
    private UILabel GetItemNumLabel()
    {
        if (slot != null)
        {
            UILabel label = slot.FindChild("Label").GetComponent<UILabel>();
            if (label != null)
            {
                return label;
            }
        }

        return null;
    }

    //判断是否达到最大数量
    private bool IsReachMaxNum(float curNum)
    {
        // This is an exact float comparison: curNum is converted to float, so 10 equals a
        // needMaxNum parsed from "10".
        if (curNum.Equals(needMaxNum))
        {
            return true;
        }
        return false;
    }

    //获取背包道具数量
    private int GetPackageItemNum()
    {
        string itemID = ParseAndGetConfigData()[0];

        if (!string.IsNullOrEmpty(itemID))
        {
            return PackageDataManager.Instance.GetItemCountByItemId(itemID);
        }

        // -1 marks a missing item ID; IsLackItem treats it, like 0, as lacking items.
        return -1;
    }

    //判断缺少道具
    private bool IsLackItem(int itemNum)
    {
        if (itemNum <= 0)
        {
            return true;
        }
        return false;
    }

    //检查按钮事件
    public override void OnClick(GameObject sender, object param)
    {
        //关闭按钮事件
        if (sender.Equals(closeBtn.gameObject))
        {
            if (GUIManager.HasView<InfuseSoulPanel>())
            {
                GUIManager.DestroyView<InfuseSoulPanel>();
            }
        }
        //帮助按钮事件
        else if (sender.Equals(helpBtn.gameObject))
        {
            // The help panel is opened with the same config ID that the data entry uses.
            GUIManager.ShowView<HelpPanel>(configId);
        }
        //确认按钮事件
        else if (sender.Equals(sureBtn.gameObject))
        {
            //点击间隔已到
            if (!Instance.Get<ButtonCoolTimerManager>().Click(sureBtn.gameObject,btnClickInterval))
            {
                // Click returns false while the button is still cooling down, so repeated taps
                // within btnClickInterval send nothing.
                return;
            }

            //获取背包道具数量
            int itemNum = GetPackageItemNum();

            //如果背包数量不足，提示玩家
            if (IsLackItem(itemNum))
            {
                // The request goes out only when the bag holds at least one of the configured
                // item; any SC_RIDE_INJECTION reply is handled by the 421 callback.
                SystemText.ShowMsgTips(TextManager.GetString("UIMount0063"));
                return;
            }

            SendMsgToServerRequestData();
        }
    }

    //初始化显示数据
    private void IntiShowData()
    {
        //分别处理物品图片和显示道具图片
        HandleAndShowItemIcon();

        //分别处理背包中的数量并显示数量
        HandleAndShowItemNum();

        //分别处理当前数量并显示状态
        HandleAndShowState(0);

        //分别处理总时间并显示使用说明
        JudgeAndShowUseIllustration(0, 0);

        //处理确认按钮
        HandleSureBtn(0);
    }

    //显示物品图片
    private void ShowItemIcon(UITexture tex, string path)
    {
        // Loading the texture is left to UtilTools.SetMainTexture, using the path from
        // UtilsProp.GetItemIconPath.
        UtilTools.SetMainTexture(tex, path);
    }

    //显示物品数量
    private void ShowItemNum(UILabel lbl, int itemNum)
    {
        lbl.text = itemNum.ToString();
    }

    //显示灌灵状态，内容，分响比
    private void ShowInfuseSoulState(UILabel lbl,string context, float quotient)
    {
        lbl.text = context;
        // The caller has already null-checked sliderNode; quotient is the fraction computed in
        // HandleAndShowState.
        sliderNode.value = quotient;
    }

    //显示使用说明
    private void ShowUseIllustration(string content)
    {
        useIllustrationLbl.text = content;
    }


    // 界面隐藏时
    public override void OnHide()
    {
        // Pairs with the registration in OnShow; without it, a hidden panel would still receive
        // injection updates.
        CustomSystem.UnRegistCustomCallback(421, RegistCallBackAndSynData);

        base.OnHide();
    }

    public override void OnDestroy()
    {
        // Only the widget references are dropped here; later methods null-check them.
        helpBtn = null;
        closeBtn = null;
        slot = null;
        sliderNode = null;
        useIllustrationLbl = null;
		sureBtn = null;
        base.OnDestroy();
    }
}
