/*
 * Drives the pet-secret selection screen, where the player picks one of three maps and requests
 * entry. OnShow fills the static text and textures and selects map 2 by default. It subscribes to
 * fatigue updates from CrossSecretPropManager. It sets the entry button from the entry cooldown in
 * PetSecretData and shows the level bracket. Two TimerManager timers run: one counts down the
 * cooldown on the button, and one keeps corner marks visible during a time-of-day window. OnClick
 * dispatches by sender. Map clicks change curSelectedNum, the entry click sends it to the server,
 * and the award sprites open a preview with ids 1 to 3. OnDestroy undoes the subscription and both
 * timers.
 */
using UnityEngine;

public class PetSecretMainUI : IView
{
    public static readonly string NAME = "PetSecretMainUI";
    /// <summary>
    /// Minimum interval between accepted entry button clicks, enforced by
    /// ButtonCoolTimerManager.Click.
    /// </summary>
    private readonly static float btnClickInterval = 1f;
    /// <summary>
    /// Expected length of a valid level range from GetMapLvRange, which is {low, high}.
    /// </summary>
    private readonly static int TopBottomNum = 2;

    /// <summary>
    /// Seconds since midnight from the last IsSpecialTime call. HandleConerMarkState reads it right
    /// after that call to size the corner mark timer.
    /// </summary>
    private int curServerTime;
    /// <summary>
    /// Map number sent on entry: 1 to 3 after a map is picked, set to 2 by InitShowSelectedFrame,
    /// and -1 only before that runs.
    /// </summary>
    private int curSelectedNum = -1;

    private UIButton closeBtn;
    private UISprite lordSiegeSpr;
    private UISprite lordEndSpr;
    private UISprite guardSiegeSpr;

    private UINumLabel tiredValueLbl;
    private UILabel descLbl;
    private UIButton buyBtn;

    private UITexture firstMapTex;
    private UITexture secondMapTex;
    private UITexture thirdMapTex;
    private UISprite selectedFrame;
    private UILabel mapLvInfoLbl;

    private UIButton entryBtn;
    private UISprite entrySpr;
    private UILabel countDownTimeLbl;
    private static readonly string key = "PetSecretEntryTime";

    private static readonly string keyForConerMark = "PetSecretCornerMark";
    /// <summary>
    /// startTime and endTime are seconds since midnight. IsSpecialTime treats the window as
    /// starting at startTime and ending just before endTime, a span of 1800 seconds.
    /// </summary>
    private static readonly int startTime = 77400;
    private static readonly int endTime = 79200;

    private GameObject firstCornerMarkParent;
    private GameObject secondCornerMarkParent;

    public PetSecretMainUI()
        : base(NAME)
    {
        isPop = true;
        isSound = false;
        isShowBlackBg = false;
        isHideMainView = true;
    }

    public override void OnStart()
    {
        closeBtn = this.GetChild<UIButton>("UIFrame/CloseBtn");

        firstMapTex = this.GetChild<UITexture>("Containers/MidPart/Map1/Tex");
        secondMapTex = this.GetChild<UITexture>("Containers/MidPart/Map2/Tex");
        thirdMapTex = this.GetChild<UITexture>("Containers/MidPart/Map3/Tex");
        lordSiegeSpr = this.GetChild<UISprite>("Containers/LeftPart/award1");
        lordEndSpr = this.GetChild<UISprite>("Containers/LeftPart/award2");
        guardSiegeSpr = this.GetChild<UISprite>("Containers/LeftPart/award3");
        selectedFrame = this.GetChild<UISprite>("Containers/MidPart/SelectedFrame");
        mapLvInfoLbl = this.GetChild<UILabel>("Containers/MidPart/MapLevelDesc");

        tiredValueLbl = this.GetChild<UINumLabel>("Containers/RightPart/tiredValueSpr/value");
        descLbl = this.GetChild<UILabel>("Containers/RightPart/Panel/DiscLabel");
        buyBtn = this.GetChild<UIButton>("Containers/RightPart/BuyBtn");

        entryBtn = this.GetChild<UIButton>("Containers/RightPart/EntryBtn");
        entrySpr = this.GetChild<UISprite>("Containers/RightPart/EntryBtn/entryLbl");
        countDownTimeLbl = this.GetChild<UILabel>("Containers/RightPart/EntryBtn/timeLbl");

        firstCornerMarkParent = this.GetChild("Containers/MidPart/Map2/CornerMarkParent");
        secondCornerMarkParent = this.GetChild("Containers/MidPart/Map3/CornerMarkParent2");
    }

    public override void OnShow()
    {
        base.OnShow();
        InitShowData();

        CrossSecretPropManager CrossSecretPropManager = Instance.Get<CrossSecretPropManager>();
        if (CrossSecretPropManager != null)
        {
            // The handler is appended before binding, and OnDestroy removes it in the same
            // pairing.
            CrossSecretPropManager.delegateObj.AppendCalls(HandleTiredValueData);
            CrossSecretPropManager.BindTiredValueProp();
        }

        PetSecretData petSecretData = Instance.Get<PetSecretData>();
        if (petSecretData != null)
        {
            ShowEntryBtnState(petSecretData);

            int[] mapLvRangeArray = petSecretData.GetMapLvRange();
            // Levels below 30 produce an empty array, so the level label keeps its prefab text.
            if (mapLvRangeArray.Length.Equals(TopBottomNum))
            {
                ShowMapInfoLvRange(mapLvRangeArray);
            }
        }
    }

    private void HandleTiredValueData(params object[] args)
    {
        // Only the first argument is read; a payload that is not CrossSecretData is ignored.
        CrossSecretPropManager.CrossSecretData crossSecretData = args[0] as CrossSecretPropManager.CrossSecretData;
        if (crossSecretData != null)
        {
            ShowTiredValueLbl(crossSecretData.tiredValue);
        }
    }

    /// <summary>
    /// Moves the selection frame under the map's parent, at the map's local position but with x
    /// fixed to 30. Example: a map at (250,-10,0) puts the frame at (30,-10,0).
    /// </summary>
    private void SetParentNode(Transform trans)
    {
        if (selectedFrame != null)
        {
            Vector3 pos = trans.localPosition;
            pos.x = 30;

            selectedFrame.transform.parent = trans.parent;
            selectedFrame.transform.localPosition = pos;
        }
    }

    private void SetAndShowAwardPreviewUI(int id)
    {
        // An open preview is destroyed first so ShowView opens it again with the new id.
        if (GUIManager.HasView<PetSecretAwardPreviewUI>())
        {
            GUIManager.DestroyView<PetSecretAwardPreviewUI>();
        }
        GUIManager.ShowView<PetSecretAwardPreviewUI>(id);
    }

    private void HandleConerMarkState()
    {
        if (IsSpecialTime())
        {
            // Runs the mark timer for the seconds left in the window. Example: at 78000 seconds
            // into the day it gets 79200 - 78000 = 1200.
            TimerManager.AddTimerCount(keyForConerMark, endTime - curServerTime, CornerMarkCountDown);
        }
        else
        {
            ShowCornerMarkParent(false);
            if (TimerManager.IsHaveTimer(keyForConerMark))
            {
                TimerManager.DestroyTimer(keyForConerMark);
            }
        }
    }

    /// <summary>
    /// Each tick with count above 0 keeps the marks visible. At 0 it hides them and removes its own
    /// timer.
    /// </summary>
    private void CornerMarkCountDown(int count, params object[] args)
    {
        if (count > 0)
        {
            ShowCornerMarkParent(true);
        }
        else
        {
            ShowCornerMarkParent(false);
            TimerManager.DestroyTimer(keyForConerMark);
        }
    }

    private bool IsSpecialTime()
    {
        System.DateTime localDateTime = GameDefine.GetLocalDataTime();
        int hour = localDateTime.Hour;
        int minute = localDateTime.Minute;
        int second = localDateTime.Second;
        // Example: 21:40:00 gives 21*3600 + 40*60 = 78000.
        curServerTime = hour * 3600 + minute * 60 + second;
        if (curServerTime >= startTime && curServerTime < endTime)
        {
            return true;
        }
        return false;
    }

    private void InitShowData()
    {
        ShowDescLbl();
        // Starts at 0 until HandleTiredValueData reports a value.
        ShowTiredValueLbl(0);
        ShowMapTex();
        InitShowSelectedFrame();
        // Marks start hidden; HandleConerMarkState shows them through the timer only inside the
        // window.
        ShowCornerMarkParent(false);

        HandleConerMarkState();
    }

    /// <summary>
    /// 展示描述
    /// </summary>
    private void ShowDescLbl()
    {
        if (descLbl != null)
        {
            descLbl.text = UILabel.ForceBR(TextManager.GetUIString("UISecretPet025"));
        }
    }

    /// <summary>
    /// 展示疲劳值
    /// </summary>
    private void ShowTiredValueLbl(int val)
    {
        if (tiredValueLbl != null)
        {
            tiredValueLbl.WriteConstomNumText(val.ToString(), "zdl", string.Empty);
        }
    }

    /// <summary>
    /// 展示等级范围
    /// </summary>
    private void ShowMapInfoLvRange(int[] range)
    {
        if (mapLvInfoLbl != null)
        {
            // Reads both ends, so the caller must pass exactly two values; OnShow checks the
            // length against TopBottomNum.
            mapLvInfoLbl.text = TextManager.GetString("UISecretPet015", range[0], range[1]);
        }
    }

    /// <summary>
    /// 展示图片
    /// </summary>
    private void ShowMapTex()
    {
        if (firstMapTex != null && secondMapTex != null && thirdMapTex != null)
        {
            UtilTools.SetMainTexture(firstMapTex, UtilTools.StringBuilder(ResourceDefine.SecretTextures, "1200028"));
            UtilTools.SetMainTexture(secondMapTex, UtilTools.StringBuilder(ResourceDefine.SecretTextures, "1100008"));
            UtilTools.SetMainTexture(thirdMapTex,UtilTools.StringBuilder( ResourceDefine.SecretTextures, "1100002"));
        }
    }

    /// <summary>
    /// 展示进入按钮状态
    /// </summary>
    private void ShowEntryBtnState(PetSecretData petSecretData)
    {
        if (petSecretData.IsContainEntryCD())
        {
            // The cast truncates, so 0.9 seconds left becomes 0 and the button is treated as
            // ready.
            int countDownTime = (int)petSecretData.GetCountDownTime();
            if (countDownTime > 0)
            {
                Vector3 v3 = Vector3.zero;
                // While the countdown label is visible, the entry sprite is raised by 8; the ready
                // state resets it to zero.
                v3.y = 8;
                ChangeEntryBtnState(v3, Color.gray, true);

                TimerManager.AddTimerCount(key, countDownTime, ShowCountDown);
            }
            else
            {
                Vector3 v3 = Vector3.zero;
                ChangeEntryBtnState(v3, Color.white, false);

                if (TimerManager.IsHaveTimer(key))
                {
                    TimerManager.DestroyTimer(key);
                }
            }
        }
        else
        {
            Vector3 v3 = Vector3.zero;
            ChangeEntryBtnState(v3, Color.white, false);

            if (TimerManager.IsHaveTimer(key))
            {
                TimerManager.DestroyTimer(key);
            }
        }
    }

    /// <summary>
    /// 改变按钮状态
    /// </summary>
    private void ChangeEntryBtnState(Vector3 v3, Color c, bool isShow)
    {
        if (entryBtn != null && entrySpr != null && countDownTimeLbl != null)
        {
            // isShow means cooling down: the button is disabled while the countdown label is
            // visible.
            entryBtn.isEnabled = !isShow;
            entrySpr.transform.localPosition = v3;
            entrySpr.color = c;
            countDownTimeLbl.gameObject.SetActive(isShow);
        }
    }

    private void ShowCountDown(int count, params object[] args)
    {
        if (countDownTimeLbl == null) { return; }

        if (count > 0)
        {
            countDownTimeLbl.text = UtilTools.TimeShortFormat(count);
        }
        else
        {
            // When the count reaches 0, the button returns to the ready state and the countdown
            // timer is removed.
            Vector3 v3 = Vector3.zero;
            ChangeEntryBtnState(v3, Color.white, false);

            TimerManager.DestroyTimer(key);
        }
    }

    private void InitShowSelectedFrame()
    {
        if (secondMapTex != null)
        {
            // Map 2 is preselected, matching the default entry target.
            curSelectedNum = 2;
            SetParentNode(secondMapTex.transform);
        }
    }

    /// <summary>
    /// 展示是否两端格子标记状态
    /// </summary>
    public void ShowCornerMarkParent(bool isShow)
    {
        if (firstCornerMarkParent != null)
        {
            firstCornerMarkParent.SetActive(isShow);
        }

        if (secondCornerMarkParent != null)
        {
            secondCornerMarkParent.SetActive(isShow);
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender.Equals(closeBtn.gameObject))
        {
            if (GUIManager.HasView<PetSecretMainUI>())
            {
                GUIManager.DestroyView<PetSecretMainUI>();
            }

            GUIBackManager.ShowBack();
        }
        else if (sender.Equals(buyBtn.gameObject))
        {
            // Request sent with fixed arguments 2 and 4.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, 2, 4);
        }
        else if (sender.Equals(firstMapTex.gameObject))
        {
            curSelectedNum = 1;
            SetParentNode(firstMapTex.transform);
        }
        else if (sender.Equals(secondMapTex.gameObject))
        {
            curSelectedNum = 2;
            SetParentNode(secondMapTex.transform);
        }
        else if (sender.Equals(thirdMapTex.gameObject))
        {
            curSelectedNum = 3;
            SetParentNode(thirdMapTex.transform);
        }
        else if (sender.Equals(entryBtn.gameObject))
        {
            // Click returns false while the button is still cooling down, so repeat taps within
            // btnClickInterval send nothing.
            if (!Instance.Get<ButtonCoolTimerManager>().Click(entryBtn, btnClickInterval)) { return; }    //按钮不处于冷却状态才能点击

            // Sends the currently selected map number.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_SECRET_SCENE_MEMBER, 2, curSelectedNum);
        }
        else if (sender.Equals(lordSiegeSpr.gameObject))
        {
            // Each award sprite opens the preview with its own fixed id: 1, 2 or 3.
            SetAndShowAwardPreviewUI(1);
        }
        else if (sender.Equals(lordEndSpr.gameObject))
        {
            SetAndShowAwardPreviewUI(2);
        }
        else if (sender.Equals(guardSiegeSpr.gameObject))
        {
            SetAndShowAwardPreviewUI(3);
        }
    }

    public override void OnDestroy()
    {
        CrossSecretPropManager CrossSecretPropManager = Instance.Get<CrossSecretPropManager>();
        if(CrossSecretPropManager != null)
        {
            // Mirrors OnShow, removing the handler and then unbinding the fatigue property.
            CrossSecretPropManager.delegateObj.RemoveCalls(HandleTiredValueData);
            CrossSecretPropManager.UnBindTiredValueProp();
        }

        // Both timers are removed before the widgets are nulled, so no timer keeps calling back
        // into this view.
        if (TimerManager.IsHaveTimer(key))
        {
            TimerManager.DestroyTimer(key);
        }

        if (TimerManager.IsHaveTimer(keyForConerMark))
        {
            TimerManager.DestroyTimer(keyForConerMark);
        }

        closeBtn = null;
        tiredValueLbl = null;
        lordSiegeSpr = null;
        lordEndSpr = null;
        guardSiegeSpr = null;
        descLbl = null;
        buyBtn = null;

        firstMapTex = null;
        secondMapTex = null;
        thirdMapTex = null;
        selectedFrame = null;
        mapLvInfoLbl = null;

        entryBtn = null;
        entrySpr = null;
        countDownTimeLbl = null;

        firstCornerMarkParent = null;
        secondCornerMarkParent = null;

        base.OnDestroy();
    }
}
