/*
 * Shows a pop-up list of buff icons and names, either for the player's own role or for a third
 * player read from the main view's ThirdRoleUnit container. OnShow stores the source and builds
 * the list, and a repeating timer started in OnStart rebuilds it with the same method so it
 * follows changes while open; OnHide removes that timer. Each build resizes the background to the
 * row count and hands the buffs to a custom grid, which calls OnUpdateBuffRow for each row to fill
 * its icon and label. With no buffs, the panel destroys itself if it is registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffIntroductionPanel : IView {
    /// <summary>
    /// buff图标Grid
    /// </summary>
    private UIGrid mBuffGrid;

    /// <summary>
    /// 底图
    /// </summary>
    private UISprite mBack;
    private UIAnchor anchor;
    /// <summary>
    /// Holds an IntroductionSource value as an int, set from OnShow's argument; any other value
    /// leaves the buff list null in ShowIntroduction.
    /// </summary>
    private int introductionSource;
    public enum IntroductionSource
    {
        Role = 1,
        ThirdPlayer = 2,
    }
    public BuffIntroductionPanel()
        : base("BuffIntroductionPanel")
    {
        uiFlag = 2;
        isPop = true;
        bEarlyZ = true;
        isHideMainView = false;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void OnStart()
    {
        mBack = GetChild<UISprite>("offset/ScrollBg");
        mBuffGrid = GetChild<UIGrid>("offset/AssistScroll/Grid");
        // Binding OnUpdateBuffRow before StartCustom lets rows added later by ShowIntroduction be
        // filled through that callback.
        mBuffGrid.enabled = true;
        mBuffGrid.BindCustomCallBack(OnUpdateBuffRow);
        mBuffGrid.StartCustom();

        // Reruns ShowIntroduction so the list follows buffs gained or lost while the panel is
        // open; OnHide destroys it by the same name.
        TimerManager.AddTimerRepeat("RefreshBuff",1, OnTimerRefreshBuff);
        anchor = GetChild<UIAnchor>("offset");

        base.OnStart();
    }

    /// <summary>
    /// 刷新定时器
    /// </summary>
    private void OnTimerRefreshBuff()
    {
        ShowIntroduction();
    }

    /// <summary>
    /// 对界面赋值
    /// </summary>
    /// <param name="args"></param>
    public override void OnShow(object args)
    {
        // The argument is unboxed to int, so passing anything other than a boxed int throws.
        introductionSource = (int)args;

        ShowIntroduction();
        base.OnShow();
    }

    private void ShowIntroduction()
    {
        List<BufferVo> list = null;
        if (introductionSource == (int)IntroductionSource.Role)
        {
            list = Instance.Get<BufferManager>().roleBufferList;
        }
        else if (introductionSource == (int)IntroductionSource.ThirdPlayer)
        {
            // If the main view panel, its ThirdRoleUnit container or the ThirdPlayerContainer type
            // is missing, the refresh stops and the grid keeps its current rows.
            PlayerMainViewPanel panel = GUIManager.GetView<PlayerMainViewPanel>("PlayerMainViewPanel");
            if (panel == null)
            {
                return;
            }

            MainViewContainer container = panel.GetViewContainer("ThirdRoleUnit");
            if (container == null)
            {
                return;
            }
            ThirdPlayerContainer thirdContainer = container as ThirdPlayerContainer;
            if (thirdContainer == null)
            {
                return;
            }
            list = thirdContainer.objBufferList;
            // Anchors the panel to the top side with horizontal relative offset -0.18; this
            // happens on every refresh, only for a third player.
            Vector2 vec = Vector2.zero;
            vec.x = -0.18f;
            anchor.relativeOffset = vec;
            anchor.side = UIAnchor.Side.Top;
            anchor.enabled = true;
        }
        
        // A null list stops here; an empty one goes on to set the background to 30 and hand the
        // grid an empty list.
        if (list == null || list.Count == 0)
        {
            if (GUIManager.HasView<BuffIntroductionPanel>())
            {
                GUIManager.DestroyView<BuffIntroductionPanel>();
                return;
            }
            if (list == null)
            {
                return;
            }
        }

        // Background height is 30 plus 55 per row, so 3 buffs give 30 + 3 * 55 = 195.
        mBack.height = 30 + list.Count * 55;

        // Copies the buffs into a List<object> for the grid; each becomes a row's oData, read back
        // in OnUpdateBuffRow.
        List<object> datas = new List<object>();

        for (int i = 0, max = list.Count; i < max; ++i)
        {
            datas.Add(list[i]);
        }

        mBuffGrid.AddCustomDataList(datas);      
    }

    /// <summary>
    /// 更新buff图标
    /// </summary>
    /// <param name="item"></param>
    public void OnUpdateBuffRow(UIGridItem item)
    {
        // Rows without scripts, data, a BufferVo or its BufferData are left unchanged.
        if(item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        BufferVo vo = item.oData as BufferVo;
        if (vo == null || vo.BufferData == null)
        {
            return;
        }

        // Slot 0 of mScripts is taken as the icon sprite and slot 1 as the name label.
        UISprite icon = item.mScripts[0] as UISprite;
        if (vo.BufferData != null)
        {
            icon.spriteName = vo.BufferData.mstrIcon;
        }

        UILabel label = item.mScripts[1] as UILabel;
        
        // The shown name is looked up from the buff's mstrConfig rather than stored on the row.
        label.text = TextManager.GetNameString(vo.BufferData.mstrConfig);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public override void OnHide()
    {
        // Stopping the timer on hide ends the repeated rebuilds.
        if (TimerManager.IsHaveTimer("RefreshBuff"))
        {
            TimerManager.DestroyTimer("RefreshBuff");
        }
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public override void OnDestroy()
    {
        mBuffGrid = null;
        mBack = null;
    }
}
