/*
 * Acts as the rune property tab of the wing panel. It reports its tab and sub-tab keys and only
 * shows or hides the object it was given, ignoring clicks and the wing data.
 */
using UnityEngine;

//符文属性页执行类.
public class RunePropExecutor : IWingPanelTab
{
    private GameObject m_prefab = null;

    public RunePropExecutor(GameObject propTrans)
    {
        if (propTrans == null)
            LogSystem.LogWarning("RunePropExecutor transform is null,please check WingPanel prefab!");

        this.m_prefab = propTrans;
    }

    public WingTool.WingTabKey GetTabType
    {
        get
        {
            return WingTool.WingTabKey.Rune;
        }
    }

    public WingTool.SubTabKey GetSubTabType
    {
        get
        {
            return WingTool.SubTabKey.RuneProp;
        }
    }

    public void OnClick(GameObject sender, object param)
    {
    }

    public void Refresh(WingInfoVo wingInfoVo)
    {
        this.m_prefab.SetActive(true);
    }

    public void JustHide()
    {
        this.m_prefab.SetActive(false);
    }

    public void Dispose()
    {
        // Refresh and JustHide must not be called after this.
        this.m_prefab = null;
    }
}
