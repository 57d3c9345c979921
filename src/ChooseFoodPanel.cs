/*
 * Runs one round of a food-matching game as a full-screen panel. OnShow sends banquet message 5,
 * and ChooseFood fills the round from a VarList with the remaining time, the score, an answered
 * flag, the target food and the two plate foods. The first tap of a round that is not already
 * answered uncovers both plates and reports 1 for a match or 0 for a miss with banquet message 6;
 * a match also adds a point. A counting timer named "ResidualTime" updates the time label each
 * tick and closes the panel when it reaches zero. OnHide and OnDestroy remove that timer.
 */
using UnityEngine;

public class ChooseFoodPanel : IView
{
    private UISprite mFoodKind;
    private UISprite mCover1;
    private UISprite mCover2;
    private UISprite mFood1;
    private UISprite mFood2;
    private UILabel timeLabel;
    private UILabel scoreLabel;
    private UILabel mPrompt;
    private UIButton plate1;
    private UIButton plate2;
    private UIButton mCloseButton;
    private UITexture back;
    protected UITexture UpFlower;
    protected UITexture BottomFlower;

    /// <summary>
    /// Round state copied from ChooseFood. The food values are numeric ids that also serve as
    /// sprite names.
    /// </summary>
    public int time;
    public int score;
    public int isAnswer;
    public int foodKind;
    public int food1;
    public int food2;
    /// <summary>
    /// Taps scored in the current round. ChooseFood resets it to 0, and OnClick accepts a tap only
    /// while it is 0, so only the first tap in a round counts.
    /// </summary>
    public int countCorrect;

    public ChooseFoodPanel()
        : base("ChooseFoodPanel")
    {
        this.isPop = false;
        this.isHideMainView = true;
        this.bFullScreenView = true;
    }

    #region ++ OnStart(override methods) ++
    /// <summary>
    /// Looks up the widgets by child path. OnClick and ChooseFood dereference these fields, so they
    /// rely on OnStart having run.
    /// </summary>
    public override void OnStart()
    {
        UpFlower = this.GetChild<UITexture>("UpFlower");
        UtilTools.SetMainTexture(UpFlower, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/shuimobianshang"));

        BottomFlower = this.GetChild<UITexture>("BottomFlower");
        UtilTools.SetMainTexture(BottomFlower, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/shuimobianxia"));

        this.mPrompt = this.GetChild<UILabel>("prompt");
        mCover1 = this.GetChild<UISprite>("plate1/cover");
        mCover2 = this.GetChild<UISprite>("plate2/cover");
        mFoodKind = this.GetChild<UISprite>("Sprite/foodKind");
        mFood1 = this.GetChild<UISprite>("plate1/food1");
        mFood2 = this.GetChild<UISprite>("plate2/food2");
        back = this.GetChild<UITexture>("Mengban");
        timeLabel = this.GetChild<UILabel>("Time/Label");
        scoreLabel = this.GetChild<UILabel>("Score/Label");
        plate1 = this.GetChild<UIButton>("plate1");
        plate2 = this.GetChild<UIButton>("plate2");
        mCloseButton = this.GetChild<UIButton>("close");
    }
    #endregion
    #region ++ OnShow(override methods) ++
    public override void OnShow()
    {
        if (back != null)
        {
            UtilTools.SetMainTexture(back, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/beijing3"));
        }
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, new object[]{5});
    }
    #endregion
    #region ++ OnHide(override methods) ++
    /// <summary>
    /// Drops the two flower texture references and stops the countdown, so RefreshTime no longer
    /// fires for a hidden panel.
    /// </summary>
    public override void OnHide()
    {
        if (UpFlower != null)
        {

            UpFlower = null;
        }
        if (BottomFlower != null)
        {

            BottomFlower = null;
        }
        TimerManager.DestroyTimer("ResidualTime");
        base.OnHide();
    }
    #endregion

    /// <summary>
    /// Both plate branches share one rule: a tap counts only while countCorrect and isAnswer are
    /// both 0. A match adds a point and refreshes the score label; a miss leaves the score alone.
    /// Either way both covers lift. The prompt is shown on every plate tap, even one that is
    /// ignored.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == this.plate1.gameObject)
        {
            this.mPrompt.gameObject.SetActive(true);
            if (food1 == foodKind)
            {
                if (countCorrect == 0 && isAnswer == 0)
                {
                    countCorrect++;
                    score++;
                    this.mCover1.gameObject.SetActive(false);
                    this.mCover2.gameObject.SetActive(false);
                    // The second value reports the result: 1 for the correct plate, 0 for the
                    // wrong one.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, new object[] { 6, 1 });
                    this.scoreLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI232004"), this.score.ToString());
                }
            }
            else
            {
                if (countCorrect == 0 && isAnswer == 0)
                {
                    countCorrect++;
                    this.mCover1.gameObject.SetActive(false);
                    this.mCover2.gameObject.SetActive(false);
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, new object[] { 6, 0 });
                }
            }
        }
        else if (sender == this.plate2.gameObject)
        {
            this.mPrompt.gameObject.SetActive(true);
            if (food2 == foodKind)
            {
                if (countCorrect == 0 && isAnswer == 0)
                {
                    countCorrect++;
                    score++;
                    this.mCover1.gameObject.SetActive(false);
                    this.mCover2.gameObject.SetActive(false);
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, new object[] { 6, 1 });
                    this.scoreLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI232004"), this.score.ToString());
                }
            }
            else
            {
                if (countCorrect == 0 && isAnswer == 0)
                {
                    countCorrect++;
                    this.mCover1.gameObject.SetActive(false);
                    this.mCover2.gameObject.SetActive(false);
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, new object[] { 6, 0 });
                }
            }
        }
        else if (sender == this.mCloseButton.gameObject)
        {
            GUIManager.DestroyView<ChooseFoodPanel>();
            return;
        }
    }

    /// <summary>
    /// Reads the round from args starting at index 3, in this order: time, score, isAnswer,
    /// foodKind, food1, food2. It restores the covers and hides the prompt first, so each call
    /// starts a new round. A null list changes nothing.
    /// </summary>
    public void ChooseFood(SysUtils.VarList args)
    {
        if (args == null)
        {
            return; 
        }
        this.mPrompt.gameObject.SetActive(false);
        countCorrect = 0;
        this.mCover1.gameObject.SetActive(true);
        this.mCover2.gameObject.SetActive(true);
        int index = 3;
        time = args.GetInt(index);
        ++index;
        score = args.GetInt(index);
        ++index;
        scoreLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI232004"), score);
        isAnswer = args.GetInt(index);
        ++index;
        // An already-answered round opens both plates at once, and OnClick ignores taps because
        // isAnswer is not 0.
        if (isAnswer == 1)
        {
            this.mCover1.gameObject.SetActive(false);
            this.mCover2.gameObject.SetActive(false);
            this.mPrompt.gameObject.SetActive(true);
        }
        foodKind = args.GetInt(index);
        mFoodKind.spriteName = foodKind.ToString();
        ++index;
        food1 = args.GetInt(index);
        mFood1.spriteName = food1.ToString();
        ++index;
        food2 = args.GetInt(index);
        mFood2.spriteName = food2.ToString();
        // Counts down this.time ticks into RefreshTime.
        TimerManager.AddTimerCount("ResidualTime", this.time, RefreshTime);
    }

    /// <summary>
    /// Timer callback: a count of 0 closes the panel. Any other count is passed through
    /// GameDefine.ConvertSecsToTime and shown after the "UI232005" text.
    /// </summary>
    private void RefreshTime(int count, params object[] args)
    {
        if (count == 0)
        {
            TimerManager.DestroyTimer("ResidualTime");
            if (GUIManager.HasView<ChooseFoodPanel>())
            {
                GUIManager.DestroyView<ChooseFoodPanel>();
            }
        }
        else
        {
            string text = GameDefine.ConvertSecsToTime(count);
            timeLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI232005"), text);
        }
    }

    /// <summary>
    /// Clears every widget reference and removes the timer before the base cleanup.
    /// </summary>
    public override void OnDestroy()
    {
        UpFlower = null;
        BottomFlower = null;
        scoreLabel = null;
        mPrompt = null;
        mCover1 = null;
        mCover2 = null;
        mFoodKind = null;
        mFood1 = null;
        mFood2 = null;
        plate1 = null;
        plate2 = null;
        mCloseButton = null;
        back = null;
        timeLabel = null;
        TimerManager.DestroyTimer("ResidualTime");
        base.OnDestroy();
    }
}
