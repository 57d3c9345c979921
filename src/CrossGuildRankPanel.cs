/*
 * Popup view with two tabs. Tab 0 shows the guild award container and the guild ranking, tab 1
 * shows the personal award container and the personal ranking. OpenGuildRank creates the view if
 * needed, then calls Open through the GUI manager. Open binds the tab handler, shows tab 0 and
 * asks the server for two activity flags, which OnGuildRedPoint turns into red dots on the tabs.
 * OnHide undoes the callback and the tab binding, and forwards hide to every container.
 */
using UnityEngine;

public class CrossGuildRankPanel : IView
{
    SingleSelectionButton single;

    /// <summary>
    /// Open resets this to -1, so its first call to OnTouchSingleBtn is never dropped as a repeat
    /// of the current tab.
    /// </summary>
    int curIndex = -1;

    UISprite closed;

    CrossGuildAwardContainers guildAward;
    CrossGuildAwardContainers personAward;
    CrossPersonRankContainers personRank;
    CrossGuildRankContainers guildRank;

    /// <summary>
    /// Tier index passed to the guild ranking container whenever tab 0 is shown.
    /// </summary>
    int curRank;
    UISprite activeRedPoint;
    UISprite pointedPoint;

    public CrossGuildRankPanel() : base("CrossGuildRankPanel")
    {
        isPop = true;
        uiFlag = (int)FormManager.UIZeroFlag.FlagSkipProtect;
    }

    /// <summary>
    /// Any rank of 0 or below becomes 1. The view is shown first if missing, so the later call to
    /// OnCallRank has a view to act on.
    /// </summary>
    public static void OpenGuildRank(int rank)
    {
        if(rank <= 0)
        {
            rank = 1;
        }
        if (!GUIManager.HasView<CrossGuildRankPanel>())
        {
            GUIManager.ShowView<CrossGuildRankPanel>();
        }
        GUIManager.CallViewFunc<CrossGuildRankPanel>(OnCallRank, rank);
    }
    /// <summary>
    /// Only acts on exactly one argument, the tier index, and then opens the panel at that tier.
    /// </summary>
    static void OnCallRank(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }

        int rank = (int)args[0];
        CrossGuildRankPanel panel = view as CrossGuildRankPanel;
        panel.Open(rank);
    }

    public override void OnStart()
    {
        single = GetChild<SingleSelectionButton>("tab");
        if (single != null)
        {
            single.Init(false, null);
        }

        closed = GetChild<UISprite>("back/closed");


        GameObject guildAwardObj = GetChild("GuildAward");
        if (guildAwardObj != null)
        {
            guildAward = new CrossGuildAwardContainers(guildAwardObj);
        }

        GameObject personAwardObj = GetChild("PersonAward");
        if (personAwardObj != null)
        {
            personAward = new CrossGuildAwardContainers(personAwardObj);
        }


        GameObject guildRankObj = GetChild("GuildRank");
        if (guildRankObj != null)
        {
            guildRank = new CrossGuildRankContainers(guildRankObj);
        }

        GameObject personRankObj = GetChild("PersonRank");
        if(personRankObj != null)
        {
            personRank = new CrossPersonRankContainers(personRankObj);
        }

        // Both dots start hidden; only OnGuildRedPoint replies turn them on.
        activeRedPoint = GetChild<UISprite>("tab/tab1/point");
        pointedPoint = GetChild<UISprite>("tab/tab2/point");
        activeRedPoint.gameObject.SetActive(false);
        pointedPoint.gameObject.SetActive(false);
    }

    public override void OnDestroy()
    {
        if (single != null)
        {
            single.touchEvent = null;
            single = null;
        }

        closed = null;

        if (guildAward != null)
        {
            guildAward.OnDestroy();
            guildAward = null;
        }

        if (personAward != null)
        {
            personAward.OnDestroy();
            personAward = null;
        }

        if (guildRank != null)
        {
            guildRank.OnDestroy();
            guildRank = null;
        }

        if(personRank != null)
        {
            personRank.OnDestroy();
            personRank = null;
        }
    }

    /// <summary>
    /// Unregistering here matches the registration in Open, so red-point replies are ignored while
    /// the popup is hidden.
    /// </summary>
    public override void OnHide()
    {
        CustomSystem.UnRegistCustomCallback((int)CLIENT_CUSTOMMSG.CLIENT_CUSTOMMSG_ACTIVITYINFO_REQUEST_RESPOND, OnGuildRedPoint);
        if (single != null)
        {
            single.touchEvent = null;
        }

        if (guildAward != null)
        {
            guildAward.OnHide();
        }

        if (personAward != null)
        {
            personAward.OnHide();
        }

        if (guildRank != null)
        {
            guildRank.OnHide();
        }

        if(personRank != null)
        {
            personRank.OnHide();
        }
    }

    /// <summary>
    /// Swaps which containers are visible: each tab shows its own award and ranking pair and hides
    /// the other pair. A call with the tab that is already current is ignored.
    /// </summary>
    private void OnTouchSingleBtn(int index, GameObject go)
    {
        if (curIndex == index)
        {
            return;
        }

        if (index == 0)
        {
            if(guildAward != null)
            {
                guildAward.OnShow(GuildCrossData.GetGuildAwardRankName(), 2);
            }

            if(personAward != null)
            {
                personAward.OnHide();
            }

            if(guildRank != null)
            {
                guildRank.OnShow(curRank, GuildCrossData.GetGuildAwardRankName());
            }

            if(personRank != null)
            {
                personRank.OnHide();
            }
        }
        else if(index == 1)
        {
            if(guildAward != null)
            {
                guildAward.OnHide();
            }

            if(personAward != null)
            {
                personAward.OnShow(GuildCrossData.GetPersonAwardRankName(), 1);
            }

            if(guildRank != null)
            {
                guildRank.OnHide();
            }

            if(personRank != null)
            {
                personRank.OnShow(GuildCrossData.GetPersonAwardRankName());
            }
        }
    }

    /// <summary>
    /// The close sprite hides the view. Other clicks go to each container in turn, and the first
    /// one that reports the click handled stops the search.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if(sender == closed.gameObject)
        {
            Hiding();
            return;
        }

        if (guildAward != null && guildAward.OnClick(sender))
        {
            return;
        }

        if (personAward != null && personAward.OnClick(sender))
        {
            return;
        }

        if (personRank != null && personRank.OnClick(sender))
        {
            return;
        }

        if (guildRank != null && guildRank.OnClick(sender))
        {
            return;
        }
    }

    /// <summary>
    /// Reads the branch from slot 2, the activity type from slot 3 and the result from slot 4. A
    /// result of 1 shows a dot and any other value hides it. Activity type 1 controls the tab2 dot
    /// and type 2 the tab1 dot.
    /// </summary>
    void OnGuildRedPoint(SysUtils.VarList args)
    {
        int branchType = args.GetInt(2);

        if (branchType == (int)CLIENT_CUSTOMMSG.CLIENT_CUSTOM_ACTIVITY)
        {
            int activeType = args.GetInt(3);
            if (activeType == 1)
            {
                int result = args.GetInt(4);
                if (result == 1)
                {
                    pointedPoint.gameObject.SetActive(true);
                }
                else
                {
                    pointedPoint.gameObject.SetActive(false);
                }
            }
            else if (activeType == 2)
            {
                int result = args.GetInt(4);
                if (result == 1)
                {
                    activeRedPoint.gameObject.SetActive(true);
                }
                else
                {
                    activeRedPoint.gameObject.SetActive(false);
                }
            }
        }
    
    }

    /// <summary>
    /// Can be called again while the view is already open; it resets the tab state and shows tab 0
    /// at the new tier. It sends one request for each activity type, 1 and 2, whose replies arrive
    /// at OnGuildRedPoint.
    /// </summary>
    public void Open(int rank)
    {
        curIndex = -1;
        curRank = rank;
        if (single != null)
        {
            single.touchEvent = OnTouchSingleBtn;
            single.Active(0);
            // Called directly because activating the tab here is not relied on to run the handler.
            OnTouchSingleBtn(0, null);
        }
        CustomSystem.RegistCustomCallback((int)CLIENT_CUSTOMMSG.CLIENT_CUSTOMMSG_ACTIVITYINFO_REQUEST_RESPOND, OnGuildRedPoint);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_NEWNOTIFY, (int)CLIENT_CUSTOMMSG.CLIENT_CUSTOM_ACTIVITY, 1);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_NEWNOTIFY, (int)CLIENT_CUSTOMMSG.CLIENT_CUSTOM_ACTIVITY, 2);
    }
}
