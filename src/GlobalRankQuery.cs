/*
 * Posts a text-encoded VarList to a URL through a WebStreamLoader and hands the decoded reply to
 * the caller's callback. Only one callback is stored, so a second PostRequest before the first
 * reply arrives sends both replies to the newer callback.
 */
using SysUtils;
using UnityEngine;

public class GlobalRankQuery
{
    public delegate void OnWebReqCallBack(SysUtils.VarList args,WebLoadStatus eLoadStatus);
    private static OnWebReqCallBack mOnWenRequestCallBack;

    public static bool PostRequest(string strUrl, SysUtils.VarList postData,OnWebReqCallBack onResposne)
    {
        string stmp = string.Empty;
        // Stored before encoding, so a failed encode, which returns false and sends nothing, still
        // replaces the earlier callback.
        mOnWenRequestCallBack = onResposne;
        if (TextProtocal.EncodeMessage(postData, ref stmp))
        {           
            // Each message ends with CRLF and a NUL character before UTF-8 encoding.
            stmp += "\r\n\0" ;       
            byte[] arrValue = System.Text.Encoding.UTF8.GetBytes(stmp);
            // Reuses a registered loader; otherwise adds one to the "GameLoader" object, creating
            // that object if absent.
            var ptr = Instance.Get<WebStreamLoader>();
            if (ptr == null)
            {
                GameObject go =  GameObject.Find("GameLoader");
                if (go != null)
                {
                    ptr = go.AddComponent<WebStreamLoader>();
                }
                else
                {
                    GameObject Go_ = new GameObject("GameLoader");
                    ptr =  Go_.AddComponent<WebStreamLoader>();
                }

            }
            ptr.ReadStream(strUrl, arrValue, new WebStreamLoader.OnResponseCallBack(DeocdeMessage));
            return true;
        }
        return false;
    }

    public static void DeocdeMessage(string info, WebLoadStatus eLoadStatus)
    {
        if (mOnWenRequestCallBack != null)
        {
            VarList vlst = VarList.GetVarList();
            // An empty reply still reaches the callback, with an empty list and the load status.
            if (!string.IsNullOrEmpty(info))
            {
                TextProtocal.DeocdeMessage(info, ref vlst);
            }
            mOnWenRequestCallBack(vlst, eLoadStatus);
        }
    }
}
