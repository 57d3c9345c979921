using System.Collections.Generic;

/// <summary>
/// Stands in for the store plugin of the mobile builds (App Store purchases, Google Play
/// achievements). There is no store here: the calls are logged and go nowhere, so no purchase is
/// ever made and no receipt comes back.
/// </summary>
public class DalradorPluginsUtils
{
    private static DalradorPluginsUtils mInstance = null;

    public static DalradorPluginsUtils getInstance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new DalradorPluginsUtils();
            }
            return mInstance;
        }
    }

    //内购商品列表
    public void InitAppStorePay(List<PaymentConfigData> list)
    {
        LogSystem.Log("DalradorPluginsUtils.InitAppStorePay: ", list != null ? list.Count : 0, " products, no store");
    }

    //内购的账号信息(json)
    public void InitAppStoreUserInfo(string userInfo)
    {
        LogSystem.Log("DalradorPluginsUtils.InitAppStoreUserInfo: no store");
    }

    //移除验证过的证书
    public void RemoveVerifyReceipt(string receipt)
    {
        LogSystem.Log("DalradorPluginsUtils.RemoveVerifyReceipt: no store");
    }

    //解锁Google成就
    public void UnLockGoogleAward(string achievementId)
    {
        LogSystem.Log("DalradorPluginsUtils.UnLockGoogleAward: ", achievementId, ", no Google Play");
    }
}
