/*
 * Pop-up that previews a sweep of one secret scene: SetInfo stores the scene id, fills the reward
 * grid from a VarList, and writes the money, experience and count labels. The start button sends a
 * sweep request for that scene. Each grid item, and any clicked child named "equipItem…", opens
 * the item tip.
 */
using UnityEngine;
using SysUtils;

public class SecretRaidsPanel : IView
{
    public const string NAME = "SecretRaidsPanel";
    UILabel mlabExp;
    UILabel mLabMoney;
    UILabel mlabNum;
    UIButton mBtnStart;
    UIButton closedBtn;
    UIGrid mGrid;

    int sceneId;

    /// <summary>
    /// Bundles a maximum count, a minimum count and a scene record.
    /// </summary>
    public class RaidsParam
    {
        public int maxNum;
        public int minNum;
        public SecretItemVo data;
        public RaidsParam(int maxNum, int minNum, SecretItemVo vo)
        {
            this.maxNum = maxNum;
            this.minNum = minNum;
            data = vo;
        }
    }

    public SecretRaidsPanel()
        : base(NAME)
    {
        isPop = true;
        isHideMainView = true;
        isShowBlackBg = true;
        uiFlag = 3;
    }

    public override void OnStart()
    {
        mlabExp = GetChild<UILabel>("Controll/labExp");
        mLabMoney = GetChild<UILabel>("Controll/LabMoney");
        mlabNum = GetChild<UILabel>("Controll/labNum");
        mBtnStart = GetChild<UIButton>("Controll/BtnStart");
        closedBtn = GetChild<UIButton>("Controll/closedBtn");
        mGrid = GetChild<UIGrid>("Controll/ScrollView/UIGrid");
        mGrid.enabled = true;
        // The callback is bound before StartCustom, so every grid item built afterwards goes
        // through OnGridChange.
        mGrid.BindCustomCallBack(OnGridChange);
        mGrid.StartCustom();
    }

    void OnGridChange(UIGridItem item)
    {
        if(item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        TipContent tip = item.oData as TipContent;
        PackItemInfo pack = Instance.Get<ShowTip>().GetItemInfo(tip.ItemId, tip.value);
        ItemObjectShow.SingleItemShow(pack, item.transform);
        UIEventListener.Get(item.gameObject).onClick = OnShowTip;
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    public void SetInfo(int sceneId, float money, float exp, int minNum, int maxNum, int count, int index, VarList args)
    {
        this.sceneId = sceneId;
        mGrid.ClearCustomGrid();
        // Reads count pairs of item id string and amount int starting at index. For example, count
        // 2 consumes four entries.
        for (int i = 0; i < count; i++)
        {
            string itemId = args.GetString(index++);
            int itemNum = args.GetInt(index++);
            TipContent tip = new TipContent(itemId, itemNum);
            mGrid.AddCustomData(tip);
        }
        mGrid.UpdateCustomView();
        // The "#" format rounds to a whole number, so 1250.6 shows as "1251", and a value of 0
        // shows as an empty string.
        mLabMoney.text = money.ToString("#");
        mlabExp.text = exp.ToString("#");
        mlabNum.text = TextManager.GetString("UI16007", minNum, maxNum);
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mBtnStart.gameObject == sender)
        {
            OnClickBtnStartHandler();
        }
        else if (closedBtn.gameObject == sender)
        {
            Hiding();
        }
        else if (sender.name.StartsWith("equipItem"))
        {
            OnShowTip(sender);
        }
    }

    void OnShowTip(GameObject go)
    {
        if(go == null)
        {
            return;
        }
        UIGridItem item = go.GetComponent<UIGridItem>();
        TipContent tip = item.oData as TipContent;
        Instance.Get<ShowTip>().ShowItemTip(tip.ItemId, tip.value);
    }

    void OnClickBtnStartHandler()
    {
        // The sweep is requested only when the stored scene id has configuration data.
        SecretItemVo item = SecretManager.GetDataBySceneId(sceneId);
        if (item != null)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, (int)SceneCommitType.SSCT_QUERY_START_SWEEP_SCENE, sceneId);
        }
    }

    public override void OnDestroy()
    {
        mlabExp = null;
        mLabMoney = null;
        mlabNum = null;
        mBtnStart = null;
        closedBtn = null;
        mGrid = null;
        base.OnDestroy();
    }
}
