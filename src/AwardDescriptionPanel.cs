/*
 * Shows a reward description dialog with a title, a body text and a scrolling grid of rewards that
 * the caller supplies when opening it. OnStart looks up the widgets and hooks OnGridChange into
 * the grid. OnShow passes its argument to Init, which fills the labels and rebuilds the grid
 * through InitRewardGrid. Each grid cell is drawn by OnGridChange, and clicking a cell opens an
 * item tip for that cell's reward. Either button destroys the view, and OnDestroy then drops the
 * widget references.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 奖励说明界面
/// </summary>
public class AwardDescriptionPanel : IView
{
    private UIButton m_BtnOk;    
    private UIButton m_BtnClose;
    private UILabel m_LblTitle;
    private UILabel m_LblContent;
    private UIGrid m_GridReward;

    public AwardDescriptionPanel()
        : base("AwardDescriptionPanel")
    {
        isDefault = true;
        isHideMainView = true;
    }

    private void Clear()
    {
        m_BtnOk = null;
        m_BtnClose = null;
        m_LblTitle = null;
        m_LblContent = null;
        m_GridReward = null;
    }

    public override void OnStart()
    {
        // Later code checks the labels and the grid for null before it uses them.
        m_BtnOk = GetChild<UIButton>("BtnOk");
        m_BtnClose = GetChild<UIButton>("BtnClose");
        m_LblTitle = GetChild<UILabel>("LblTitle");
        m_LblContent = GetChild<UILabel>("LblContent");
        m_GridReward = GetChild<UIGrid>("RewardScrollView/UIGrid");

        if (m_LblContent != null)
        {
            // The body label stays hidden until Init has text for it.
            m_LblContent.gameObject.SetActive(false);
        }
        if (m_GridReward != null)
        {
            m_GridReward.enabled = true;
            // The callback is bound before StartCustom so that OnGridChange fills every cell the
            // grid builds afterwards.
            m_GridReward.BindCustomCallBack(OnGridChange);
            m_GridReward.StartCustom();
        }

        base.OnStart();
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        Init(arge);
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Both buttons close the dialog the same way, and base.OnClick still runs after either
        // one.
        if (sender == m_BtnOk.gameObject)
        {
            GUIManager.DestroyView<AwardDescriptionPanel>();
        }
        else if (sender == m_BtnClose.gameObject)
        {
            GUIManager.DestroyView<AwardDescriptionPanel>();
        }

        base.OnClick(sender, param);
    }

    public override void OnDestroy()
    {
        Clear();
        base.OnDestroy();
    }

    private void Init(object args)
    {
        // The argument must be null or an object[], because any other type makes this cast throw.
        // The expected layout is {title, content, reward list}. With fewer than three elements,
        // nothing is filled or rebuilt.
        object[] argArray = (object[])args;
        if (argArray != null && argArray.Length >= 3)
        {
            string title = (string)argArray[0];
            string content = (string)argArray[1];
            if (m_LblTitle != null)
            {
                m_LblTitle.text = title;
                m_LblTitle.gameObject.SetActive(true);
            }
            if (m_LblContent != null)
            {
                m_LblContent.text = content;
                m_LblContent.gameObject.SetActive(true);
            }
            InitRewardGrid(argArray[2]);
        }
    }

    private void InitRewardGrid(object args)
    {        
        if (m_GridReward == null)
        {
            return;
        }
        // The grid is cleared first so that a second Init replaces the earlier rewards instead of
        // adding to them.
        m_GridReward.ClearCustomGrid();

        // An argument that is not a List<stRewardItemInfo> leaves the grid empty, but the grid is
        // still updated and shown below.
        List<stRewardItemInfo> dataList = args as List<stRewardItemInfo>;
        if (dataList != null)
        {
            for (int i = 0, length = dataList.Count; i < length; i++)
            {
                m_GridReward.AddCustomData(dataList[i]);
            }
        }
        m_GridReward.UpdateCustomView();
        m_GridReward.gameObject.SetActive(true);
    }

    private void OnGridChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }
        item.gameObject.SetActive(true);
        stRewardItemInfo data = (stRewardItemInfo)item.oData;
        if (string.IsNullOrEmpty(data.strItemId))
        {
            return;
        }
        // A cell without attached scripts stays visible but gets neither an icon nor a click
        // handler.
        if (item.mScripts == null || item.mScripts.Length == 0)
        {
            return;
        }
        //填充图标信息
        PackItemInfo packItemInfo = Instance.Get<ShowTip>().GetItemInfo(data.strItemId, data.nCount);
        // The tip service turns the id and count into a PackItemInfo, which SingleItemShow draws
        // onto the cell.
        ItemObjectShow.SingleItemShow(packItemInfo, item.transform);
        //注册物品点击回调
        UIEventListener.Get(item.gameObject).onClick = OnClickRewardItem;
    }

    private void OnClickRewardItem(GameObject go)
    {
        // A click can land on a child of the cell, so the search for the owning UIGridItem starts
        // at the clicked object and goes upward.
        UIGridItem item = NGUITools.FindInParents<UIGridItem>(go);
        if (item == null)
        {
            return;
        }
        stRewardItemInfo data = (stRewardItemInfo)item.oData;
        Instance.Get<ShowTip>().ShowItemTip(data.strItemId, data.nCount);
    }
}
