/*
 * Shows a review prompt whose progress is kept in PlayerPrefs under keys built from the app store
 * id and the role name. Dismissing it moves the stored state from 0 to 1 (also storing 9 under the
 * days key), then from 1 to 2. The comment button stores 3 and opens the store rating page. When
 * the state is 1, the panel shows an alternate set of texts.
 */
using UnityEngine;

public class AwardCommentPanel : IView
{
    /// <summary>
    /// 好评选择记录第二次间隔的天数
    /// </summary>
    const int mConstSecondCommentDay = 9;

    #region UI

    /// <summary>
    /// 关闭
    /// </summary>
    private UISprite mbtnClose;

    /// <summary>
    /// 去评论
    /// </summary>
    private UIButton mbtnComment;

    /// <summary>
    /// 稍后评论
    /// </summary>
    private UIButton mbtnWait;

    /// <summary>
    /// 签名描述
    /// </summary>
    private UILabel mlbSignDesc;

    /// <summary>
    /// 按钮升级文字
    /// </summary>
    private UILabel mlbWaitButton;

    /// <summary>
    /// 按钮评论文字
    /// </summary>
    private UILabel mlbCommentButton;

    #endregion

    #region filed
    /// <summary>
    /// key点击好评
    /// </summary>
    string mKeyCommentCom;

    /// <summary>
    /// 距离之前点击的天数
    /// </summary>
    string mKeyCommentDay;
    #endregion


    #region func
    public AwardCommentPanel()
        : base("AwardCommentPanel")
    {
        isPop = true;
        bEarlyZ = true;
        Vector3 msize = Vector3.zero;
        msize.x = 640f;
        msize.y = 400f;
        this.maskSize = msize;
        isShowBlackBg = true;
    }

    public override void OnStart()
    {
        mbtnClose = GetChild<UISprite>("CloseButton");
        mbtnWait = GetChild<UIButton>("WaitButton");
        mbtnComment = GetChild<UIButton>("CommentButton");
        mlbSignDesc = GetChild<UILabel>("ItemsDisplay/SignDesc");
        mlbWaitButton = GetChild<UILabel>("WaitButton/Label");
        mlbCommentButton = GetChild<UILabel>("CommentButton/Label");
        // Both keys include the app store id and role name, so each character keeps separate
        // prompt state.
        mKeyCommentCom = UtilTools.StringBuilder("AwardPanel", Config.strAppStoreID, ObjectManager.mRole.RoleName, "Com");
        mKeyCommentDay = UtilTools.StringBuilder("AwardPanel", Config.strAppStoreID, ObjectManager.mRole.RoleName, "Days");
    }

    public override void OnShow()
    {
        base.OnShow();


        // GetInt returns 0 for a missing key, so on first use the default texts stay.
        if (PlayerPrefs.GetInt(mKeyCommentCom) == 1)
        {
            mlbSignDesc.text = TextManager.GetUIString("UI110059");
            mlbWaitButton.text = TextManager.GetUIString("UI110060");
            mlbCommentButton.text = TextManager.GetUIString("UI110061");
        }
    }
    #endregion

    #region 响应控件事件
    public override void OnClick(GameObject sender, object param)
    {
        if ((sender == mbtnClose.gameObject) || (sender == mbtnWait.gameObject))
        {
            // The close and wait buttons share this path. A state of 2 or 3 is left unchanged, and
            // the panel is destroyed either way.
            if (PlayerPrefs.GetInt(mKeyCommentCom) == 0)
            {
                PlayerPrefs.SetInt(mKeyCommentCom, 1);
                // The days key receives the constant 9; this class never reads it back.
                PlayerPrefs.SetInt(mKeyCommentDay, mConstSecondCommentDay);
            }
            else if (PlayerPrefs.GetInt(mKeyCommentCom) == 1)
            {
                PlayerPrefs.SetInt(mKeyCommentCom, 2);
            }
            GUIManager.DestroyView<AwardCommentPanel>();
        }
        else if (sender == mbtnComment.gameObject)
        {
            // State 3 is stored and the panel destroyed before the rating page is opened through
            // the plugin.
            PlayerPrefs.SetInt(mKeyCommentCom, 3);
            GUIManager.DestroyView<AwardCommentPanel>();
            SnailPluginsUtils.getInstance.U3DGotoRater(Config.strAppStoreID);
        }
    }
    #endregion

    public override void OnDestroy()
    {
		mbtnClose = null;
		mbtnComment = null;
		mbtnWait = null;
		mlbSignDesc = null;
		mlbWaitButton = null;
		mlbCommentButton = null;
		base.OnDestroy();
    }
}
