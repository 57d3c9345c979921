using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls into the game's pool, interface, resource, audio and network code through delegates
/// that GameEntry.SetDelegate points at them, so code below the game reaches it without naming it.
/// A call made before its delegate is set does nothing (and answers null or false).
/// </summary>
public class DelegateProxy
{
    public delegate void PopCacheDelegateProxy(Object o);
    public delegate bool PushCacheDelegateProxy(string strName, Object o);
    public delegate string StringBuilderDelegateProxy(params object[] args);
    public delegate void GameDestoryDelegateProxy(Object o);
    public delegate void GameDestroyImmediate(Object o);
    public delegate Object DelegateInstantiate(Object o, Vector3 position, Quaternion rotation);
    public delegate Object DelegateInstantiateNoParam(Object o);
    public delegate void ShowViewDelegateProxy(string strName, object arg);
    public delegate void DestroyViewDelegateProxy(string strName);
    public delegate bool HasViewDelegateProxy(string strName);
    public delegate void HideViewDelegateProxy(string strName);
    public delegate void LoadAssetDelegateProxy(string path, AssetCallBack callback, VarStore store);
    public delegate void UnloadAssetDelegateProxy(VarStore store);
    public delegate void DestroyEffectDelegateProxy(GameObject go);
    public delegate void PlayUIAudioDelegateProxy(int index);
    public delegate void GetGuiCompentDelegateProxy(Dictionary<int, GameObject> lastgameObject, ref List<Component> newPanels, ref List<Component> tempPanels);
    public delegate void OnShareCallbackDelegateProxy(string result);
    public delegate bool OnSendMessageCallbackDelegateProxy(CustomHeader header, params object[] args);

    public static PopCacheDelegateProxy PopCacheProxy;
    public static PushCacheDelegateProxy PushCacheProxy;
    public static StringBuilderDelegateProxy StringBuilderPorxy;
    public static GameDestoryDelegateProxy GameDestoryProxy;
    public static GameDestroyImmediate mGameDestroyImme;
    public static DelegateInstantiate mDelegateInstantiate;
    public static DelegateInstantiateNoParam mDelegateInstantiateNoParam;
    public static ShowViewDelegateProxy ShowViewProxy;
    public static DestroyViewDelegateProxy DestroyViewProxy;
    public static HasViewDelegateProxy HasViewProxy;
    public static HideViewDelegateProxy HideViewProxy;
    public static LoadAssetDelegateProxy LoadAssetProxy;
    public static UnloadAssetDelegateProxy UnloadAssetProxy;
    public static DestroyEffectDelegateProxy DestroyEffectProxy;
    public static PlayUIAudioDelegateProxy PlayUIAudioProxy;
    public static GetGuiCompentDelegateProxy GetGuiCompentProxy;
    public static OnShareCallbackDelegateProxy OnShareCallbackProxy;
    public static OnSendMessageCallbackDelegateProxy onSendMessageCallbackDelegateProxy;

    public static void PopCache(Object o)
    {
        if (PopCacheProxy != null) PopCacheProxy(o);
    }

    public static string StringBuilder(params object[] args)
    {
        return StringBuilderPorxy != null ? StringBuilderPorxy(args) : string.Concat(args);
    }

    public static void GameDestory(Object o)
    {
        if (GameDestoryProxy != null) GameDestoryProxy(o);
    }

    public static void DestroyObjectImmediate(Object o)
    {
        if (mGameDestroyImme != null) mGameDestroyImme(o);
    }

    public static Object Instantiate(Object o, Vector3 position, Quaternion rotation)
    {
        return mDelegateInstantiate != null ? mDelegateInstantiate(o, position, rotation) : null;
    }

    /// <summary>
    /// bAsync: the caller does not need the asset within this call (the loader decides).
    /// </summary>
    public static void LoadAsset(string path, AssetCallBack callback, bool bAsync = false)
    {
        if (LoadAssetProxy != null) LoadAssetProxy(path, callback, null);
    }

    public static void UnloadAsset(VarStore store)
    {
        if (UnloadAssetProxy != null) UnloadAssetProxy(store);
    }

    public static void OnShareCallback(string result)
    {
        if (OnShareCallbackProxy != null) OnShareCallbackProxy(result);
    }

    /// <summary>
    /// The store's product list (prices in the player's currency) for the shop's payment table.
    /// </summary>
    public static void OnSetPayCallback(List<IAPProductInfo> list)
    {
        ShopDataManager.ChangePaymentConfigList(list);
    }

    /// <summary>
    /// A purchase the store reports as made, for the server to verify.
    /// </summary>
    public static void OnVerifyTransCallback(string pid, int amount, string transactionData, string transactionIdentifier,
        string account, string roleName, string serverId, string accountId)
    {
        ShopDataManager.OnVerifyTransCallback(pid, amount, transactionData, transactionIdentifier, account, roleName, serverId, accountId);
    }
}
