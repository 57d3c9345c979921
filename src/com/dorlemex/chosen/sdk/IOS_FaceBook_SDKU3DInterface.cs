/*
 * Declares native friend-invite and sharing functions bound with DllImport("__Internal") to code
 * linked into the iOS player, and relays the invite result to the plugins singleton.
 */
using LitJson;
using System.Runtime.InteropServices;
using UnityEngine;

namespace com.dorlemex.chosen.sdk
{
    public class IOS_FaceBook_SDKU3DInterface : MonoBehaviour
    {
        [DllImport("__Internal")]
        public static extern void U3DFaceBookInviteFriends(string appLinkUrl,string previewImageUrl);

        [DllImport("__Internal")]
        public static extern void U3DSharePicLink(string title, string contentUrl, string imageUrl);

        [DllImport("__Internal")]
        public static extern void U3DVKShare(string title, string contentUrl, string imageUrl);

        //FaceBook邀请好功回调
        private void OnfacebookInviteFriendCallback(string result)
        {
            // The result string is passed on without parsing.
            SnailPluginsUtils.getInstance.CallInviteFriendCallBack(result);
        }        

    }
}
