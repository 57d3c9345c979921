/*
 * Pops up a list of action buttons with an optional player header. SetButtonList sizes the
 * background and lays out one button per SystemBtnItem in two columns. The buttons come from a
 * pool: BtnList holds those in use and BtnCache the hidden ones. Reset moves every used button to
 * the cache, and GetButton reuses a cached one or clones the hidden template. mDic links each
 * shown button to its item, so a click runs that item's callback and closes the view. ShowInfo
 * fills the name, guild and head sprite from an Information.
 */
using System.Collections.Generic;
using UnityEngine;

public class SystemBtnList : IView
{
    public const string Name = "SystemBtnList";
    /// <summary>
    /// Hidden template under Grid that GetButton clones.
    /// </summary>
    GameObject mbutton;

    private UISprite mainBackground;
    private UILabel mname;
    private UILabel mguild;
    private UISprite mhead;
    private Transform Grid;
    private GameObject mCloseBtn;

    /// <summary>
    /// Stores the caller's list by reference, so OnDestroy clearing it also empties the caller's
    /// list.
    /// </summary>
    List<SystemBtnItem> mList = new List<SystemBtnItem>();
    Dictionary<UIButton, SystemBtnItem> mDic = new Dictionary<UIButton, SystemBtnItem>();

    public SystemBtnList() :
        base("SystemBtnList")
    {
        isPop = true;
        isShowBlackBg = true;
        isBgReceiveEvent = true;
        uiFlag = 2;
    }


    public override void OnStart()
    {
        mainBackground = GetChild<UISprite>("Main");
        mbutton = mainBackground.transform.FindChild("Grid/Button").gameObject;
        Grid = mainBackground.transform.FindChild("Grid");
        mbutton.gameObject.SetActive(false);

        mname = GetChild<UILabel>("Main/Info/Country");
        mname.gameObject.SetActive(false);
        mguild = GetChild<UILabel>("Main/Info/guild");
        mguild.gameObject.SetActive(false);
        mhead = GetChild<UISprite>("Main/Info/head");
        mhead.gameObject.SetActive(false);

        mCloseBtn = GetChild("Main/CloseBtn");
    }

    public override void OnHide()
    {
        Reset();
        // Reset runs first so the buttons return to the cache before the view hides.
        TimerManager.DestroyTimer(SystemBtnList.Name);
        base.OnHide();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mCloseBtn)
        {
            Hiding();
        }
    }


    public override void OnShow()
    {
        base.OnShow();
    }

    public void ShowInfo(Information oData)
    {
        // A null Information closes the view instead of showing a blank header.
        if (oData == null)
        {
            Hiding();
            return;
        }

        if (oData.bSpe)
        {
            mguild.gameObject.SetActive(false);
        }
        else
        {
            if (string.IsNullOrEmpty(oData.guild))
            {
                mguild.text = UtilTools.StringBuilder(TextManager.GetString("UI10069"), ": ", TextManager.GetUIString("ui_guild_none"));
            }
            else
            {
                mguild.text = UtilTools.StringBuilder(TextManager.GetString("UI10069"), ": ", oData.guild);
            }
            mguild.gameObject.SetActive(true);
        }

        mname.text = oData.name;
        mname.gameObject.SetActive(true);

        // Sex 1 picks the odd sprite index job*2-1 and any other value picks the even job*2; job 3
        // gives 5 or 6.
        if (oData.sex == 1)
        {
            mhead.spriteName = UtilTools.StringBuilder("touxiang_job", (oData.job * 2 - 1));
        }
        else
        {
            mhead.spriteName = UtilTools.StringBuilder("touxiang_job", oData.job * 2);
        }
        mhead.gameObject.SetActive(true);
    }

    public void SetButtonList(List<SystemBtnItem> list)
    {
        // Reset returns the previous call's buttons to the cache before new ones are taken, and
        // mDic is emptied so old buttons no longer respond. A null or empty list leaves the view
        // with no buttons.
        Reset();

        mList = list;
        mDic.Clear();
        if (mList == null || mList.Count == 0)
        {
            return;
        }

        UIButton item;
        int len = list.Count;
        if (len <= 4)
        {
            mainBackground.height = 277;
        }
        else
        {
            // Past four buttons the height grows by 80 for each step of (len-3)/2 in integer
            // division: 5 or 6 buttons give 357, and 7 or 8 give 437.
            int space = (len - 3) / 2;
            mainBackground.height = 277 + (space * 80);
        }
        for (int j = 0; j < mList.Count; j++)
        {
            item = GetButton();
            item.gameObject.SetActive(true);
            item.GetComponentInChildren<UILabel>().text = mList[j].name;
            item.transform.parent = Grid.transform;

            Vector3 pos = Vector3.zero;
            // Two columns 154 apart, with rows 70 apart going down; j = 3 lands at (154, -70).
            pos.x = j % 2 * 154;
            pos.y = -j / 2 * 70;
            pos.z = 0;
            item.transform.localPosition = pos;
            item.transform.localScale = Vector3.one;
            // Add throws on a repeated key; each button is distinct because GetButton takes it out
            // of the cache or clones a new one.
            mDic.Add(item, mList[j]);
        }
    }

    void OnClickHandler(GameObject go)
    {
        UIButton btn = go.GetComponent<UIButton>();
        if (btn != null && mDic.ContainsKey(btn))
        {
            SystemBtnItem data = mDic[btn];
            if (data.fun != null)
            {
                data.fun(data.data);
            }
            // The callback runs before Hiding; an item with a null fun only closes the view.
            Hiding();
        }
    }

    public override void OnDestroy()
    {
        UIButton btn;
        // Destroys both the in-use and the cached instances; the template itself is not destroyed
        // here.
        while (BtnList.Count > 0)
        {
            btn = BtnList[0];
            BtnList.RemoveAt(0);
            DestroyUtils.GameDestory(btn);
        }
        while (BtnCache.Count > 0)
        {
            btn = BtnCache[0];
            BtnCache.RemoveAt(0);
            DestroyUtils.GameDestory(btn);
        }
        if (mList != null)
        {
            mList.Clear();
        }
        if (mDic != null)
        {
            mDic.Clear();
        }
        if (BtnCache != null)
        {
            BtnCache.Clear();
        }
        if (BtnList != null)
        {
            BtnList.Clear();
        }
        mbutton = null;
        mainBackground = null;
        mname = null;
        mguild = null;
        mhead = null;
        Grid = null;
        mCloseBtn = null;

        btn = null;
        base.OnDestroy();
    }

    private List<UIButton> BtnList = new List<UIButton>();//使用池管理大头按钮
    private List<UIButton> BtnCache = new List<UIButton>();
    void Reset()
    {
        UIButton btn;
        while (BtnList.Count > 0)
        {
            btn = BtnList[0];
            btn.gameObject.SetActive(false);
            // Buttons stay parented and keep their click handler, so reuse needs only new text and
            // a new position.
            BtnList.Remove(btn);
            BtnCache.Add(btn);
        }
    }

    UIButton GetButton()
    {
        UIButton btn;
        if (BtnCache.Count > 0)
        {
            btn = BtnCache[0];
            BtnCache.Remove(btn);
            BtnList.Add(btn);
            return btn;
        }

        // The handler is bound once per clone; cached buttons keep it when reused.
        btn = (GameObject.Instantiate(mbutton) as GameObject).GetComponent<UIButton>();
        UIEventListener.Get(btn.gameObject).onClick = OnClickHandler;
        BtnList.Add(btn);
        return btn;
    }
}

public class SystemBtnItem
{
    public delegate void CallFunction(object data = null);

    public string name;
    /// <summary>
    /// May be null; OnClickHandler then only closes the list.
    /// </summary>
    public CallFunction fun;
    public object data;

    public SystemBtnItem(string name, CallFunction fun, object data = null)
    {
        this.name = name;
        this.fun = fun;
        this.data = data;
    }
}

public class Information
{
    public string name = string.Empty;
    public string guild = string.Empty;
    public int country = 0;
    public int level = 0;
    public int sex = 0;
    public int job = 0;
    /// <summary>
    /// When true, ShowInfo hides the guild line entirely.
    /// </summary>
    public bool bSpe = false;
    public Information(string name, int country, int level, string guild, int sex, int job,bool spe = false)
    {
        this.name = name;
        this.country = country;
        this.level = level;
        this.guild = guild;
        this.sex = sex;
        this.job = job;
        this.bSpe = spe;
    }
}
