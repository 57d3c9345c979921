/*
 * Watches the player role's "FatigueValue" property and passes each new value to the listeners
 * registered on delegateObj, wrapped in a CrossSecretData. UnBindTiredValueProp removes the same
 * callback that BindTiredValueProp adds.
 */
using UnityEngine;
using SysUtils;

/// <summary>
/// 大乱斗属性管理器
/// </summary>
public class CrossSecretPropManager
{

    #region 属性
    public class CrossSecretData
    {
        public int tiredValue;  //疲劳度
        public int pkSwitchState;
    }

    /// <summary>
    /// 委托类
    /// </summary>
    public UserDelegate delegateObj;
    #endregion

    public CrossSecretPropManager()
    {
        delegateObj = new UserDelegate();
    }

    public void CleanDelegateObj()
    {
        delegateObj = null;
    }

    /// <summary>
    /// 绑定疲劳度属性
    /// </summary>
    public void BindTiredValueProp()
    {
        BindPropManager.BindProp(ObjectManager.mRole, "FatigueValue", TiredValueChangedCallBack, true);
    }

    private void TiredValueChangedCallBack(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        int tiredValue = 0;
        // The value is read from the current player object rather than from the sceneObj passed
        // in, and only tiredValue is filled.
        ZenvaLor.Interface.IGameSceneObj obj = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (obj != null)
        {
            obj.QueryPropInt("FatigueValue", ref tiredValue);
            CrossSecretData messageData = new CrossSecretData();
            messageData.tiredValue = tiredValue;

            delegateObj.ExecuteCalls(new object[] { messageData });
        }
    }

    public void UnBindTiredValueProp()
    {
        BindPropManager.UnBindProp(ObjectManager.mRole, "FatigueValue", TiredValueChangedCallBack);
    }
}
