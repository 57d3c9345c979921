/*
 * Implements one tab of the blood panel around the GameObject passed in at construction. Refresh
 * only stores the latest blood info, clicks do nothing, and Dispose drops both references.
 */
using UnityEngine;

//浓练面板执行类.
public class BloodStrengthExecutor : IBloodPanelTab
{
    private GameObject m_prefab;

    //当前显示的血脉信息.
    private BloodInfoVo mBloodInfo;

    public BloodStrengthExecutor(GameObject propTrans)
    {
        // A null object is only logged and is still stored, so IsShow then reports false.
        if (propTrans == null)
        {
            LogSystem.Log("BloodStrengthExecutor transform is null,please check BloodPanel prefab!");
        }
        m_prefab = propTrans;
    }

    public void OnClick(GameObject sender, object param)
    {
    }

    public void Refresh(BloodInfoVo bloodInfoVo)
    {
        mBloodInfo = bloodInfoVo;
    }

    public BloodTool.TabKey GetTabType
    {
        get
        {
            return BloodTool.TabKey.StrengthTab;
        }
    }

    public bool IsShow
    {
        get
        {
            return m_prefab != null && m_prefab.activeInHierarchy;
        }
    }

    public void JustHide()
    {
        m_prefab.SetActive(false);
    }

    public void Dispose()
    {
        mBloodInfo = null;
        m_prefab = null;
    }
}
