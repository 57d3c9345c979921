/*
 * Shows the rank red dot when a rank upgrade is possible or a daily salary can be claimed. The two
 * conditions live in the static flags isShengJi and isFengLu, which all instances share, and
 * SetRed_bl_value ORs them into ShowRed. Changes to the role's office level and daily-award
 * properties, money-record changes of the ArmyContruct type, and package view events on container
 * 10 for the rank item each refresh one flag. The switch updates the main-view dot and the
 * character panel only once the JunjieYindao function is unlocked.
 */
using System;
using ZenvaLor.Interface;


public class RankPointTipper : RedPointTipper
{


    public RankPointTipper()
    {
    }

    /// <summary>
    /// Recomputed from RankConfigData.UpgradePrompt on level changes, army-contribution money
    /// changes and rank item view events.
    /// </summary>
    public static bool isShengJi = false;

    /// <summary>
    /// True only when the role has a nonzero army rank and its daily-award property reads 0.
    /// </summary>
    public static bool isFengLu = false;

    public static UserDelegate OnCallRankRedPoint = new UserDelegate();

    public void Initialize()
    {
        // Dictionary.Add throws if key 10 is already present, so Initialize must run only once per
        // instance.
        dataViewActors.Add(10, new EquipView(this, this));

        // Set before Init, so the first SetRed_bl_value call already reaches the dot.
        mRedPointSwitch = ShowRedPointHandle;

        Init();
    }

    void Init()
    {
        CGameObject obj = ObjectManager.mRole;
        if (obj != null)
        {
            BindPropManager.BindProp(obj, "PublicOfficeCurrentLevel",
                RankNameChange, true);
        }
        if (null != ObjectManager.mRole)
        {
            BindPropManager.BindProp(
                ObjectManager.mRole,
                "PublicOfficeEveryDayAward",
                SetSalary, true);
        }

        Instance.Get<MoneyData>().RegistCallback(OnUpdateArmyContrib);
        
        // Only the upgrade flag is computed here; isFengLu changes only inside SetSalary.
        isShengJi = RankConfigData.UpgradePrompt();

        SetRed_bl_value();
       
    }

    void SetSalary(IGameSceneObj sceneObj)
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }
        // Starting at -1 means the flag is set only when the query yields exactly 0.
        int DaylyAward = -1;
        ObjectManager.mRole.mDataObject.QueryPropInt("PublicOfficeEveryDayAward", ref DaylyAward);

        // Rank 0 never has a salary, whatever the award property says. Rank 3 with award 0 gives
        // true; rank 3 with award 1 gives false.
        int level = ObjectManager.mRole.mArmyRank;
        if (level == 0)
        {
            isFengLu = false;
        }
        else
        {
            isFengLu = DaylyAward == 0 ? true : false;
        }
        SetRed_bl_value();
    }

    void SetRed_bl_value()
    {
        if (isShengJi || isFengLu)
        {
            ShowRed = true;
        }
        else
        {
            ShowRed = false;
        }
    }

    void RankNameChange(IGameSceneObj sceneObj)
    {
        isShengJi = RankConfigData.UpgradePrompt();

        int oldLevel = 0;
        sceneObj.QueryPropInt("PublicOfficeCurrentLevel", ref oldLevel);

        // Level 1 also refreshes the salary flag; any other level only recombines the current
        // flags.
        if (oldLevel == 1)
        {

            SetSalary(sceneObj);
        }
        else
        {

            SetRed_bl_value();
        }
    }

    void OnUpdateArmyContrib(RecordMode mode, Record<MoneyData.MoneyDataUnit> rec, MoneyData.MoneyDataUnit item, int row)
    {
        if (this == null)
        {
            return;
        }

        // Only add, update and remove changes are considered, and of those only the ArmyContruct
        // money type.
        if (mode == RecordMode.ADD || mode == RecordMode.UPDATE || mode == RecordMode.REMOVE)
        {
            RecordMoenyType type = (RecordMoenyType)(item.m_flag);

            switch (type)
            {
                case RecordMoenyType.ArmyContruct:
                    isShengJi = RankConfigData.UpgradePrompt();
                    SetRed_bl_value();
                    break;
            }
        }
    }

    void ShowRedPointHandle(bool active)
    {
        // While the function is locked nothing is pushed, so the dot keeps its previous state even
        // though ShowRed changes.
        if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.JunjieYindao))
        {
            MainViewRedPointManager.SetRedValue(MainViewRedPointType.Rank, active);

            if (GUIManager.GetViewRuning<CharacterPanel>("CharacterPanel") != null)
            {
                GUIManager.GetView<CharacterPanel>("CharacterPanel").RankRedPrompt(active);
            }
        }
    }

    public override void OnClean()
    {
        // Both properties are unbound only if the role still exists.
        CGameObject obj = ObjectManager.mRole;
        if (obj != null)
        {
            BindPropManager.UnBindProp(obj, "PublicOfficeCurrentLevel",
                RankNameChange);
            BindPropManager.UnBindProp(obj, "PublicOfficeEveryDayAward",
                SetSalary);
        }
        Instance.Get<MoneyData>().UnRegistCallback(OnUpdateArmyContrib);
    }

    /// <summary>
    /// Handles package view events that the base tipper routes under container key 10. Each handler
    /// looks up the view object from the map and view indices in args[0] and args[1]. When that
    /// object is a ToolItem whose Config equals RankConfigData.RankItemID, the handler recomputes
    /// the upgrade flag and the dot. When called through the base dispatch, args[0] equals 10.
    /// </summary>
    class EquipView : RedPointDataView
    {
        /// <summary>
        /// Held beside the base field because SetRed_bl_value is a RankPointTipper member;
        /// Initialize passes the same instance for both constructor parameters.
        /// </summary>
        RankPointTipper mRankPt;
        public EquipView(RedPointTipper rpt, RankPointTipper rankPt)
            : base(rpt)
        {
            mRankPt = rankPt;
        }
        public override void on_view_add(params object[] args)
        {
            // Needs both the container key and the view index.
            if (args == null || args.Length < 2)
            {
                LogSystem.LogWarning("on_view_add args error");
                return;
            }

            Int32 mapIndex = (Int32)args[0];
            Int32 viewIndex = (Int32)args[1];

            IGameViewObj obj = Instance.Get<Game>().mGameClient.GetViewObj(mapIndex, viewIndex);

            if (obj == null) return;

            String viewScript = String.Empty;
            obj.QueryPropString("Script", ref viewScript);
            if (viewScript == "ToolItem")
            {
                string temp = string.Empty;
                // Continues only if the Config property could be read.
                if (obj.QueryPropString("Config", ref temp))
                {
                    if (RankConfigData.RankItemID.Equals(temp))
                    {
                        RankPointTipper.isShengJi = RankConfigData.UpgradePrompt();
                        mRankPt.SetRed_bl_value();
                    }
                }
            }
        }

        public override void on_view_object_property_change(params object[] args)
        {
            if (args == null || args.Length < 2)
            {
                LogSystem.LogWarning("on_view_add args error");
                return;
            }

            Int32 mapIndex = (Int32)args[0];
            Int32 viewIndex = (Int32)args[1];

            IGameViewObj obj = Instance.Get<Game>().mGameClient.GetViewObj(mapIndex, viewIndex);

            if (obj == null) return;

            String viewScript = String.Empty;
            obj.QueryPropString("Script", ref viewScript);
            if (viewScript == "ToolItem")
            {
                string temp = string.Empty;
                if (obj.QueryPropString("Config", ref temp))
                {
                    if (RankConfigData.RankItemID.Equals(temp))
                    {
                        RankPointTipper.isShengJi = RankConfigData.UpgradePrompt();
                        mRankPt.SetRed_bl_value();
                    }
                }
            }
        }

        public override void on_view_remove(params object[] args)
        {
            if (args == null || args.Length < 2)
            {
                LogSystem.LogWarning("on_view_add args error");
                return;
            }

            Int32 mapIndex = (Int32)args[0];
            Int32 viewIndex = (Int32)args[1];

            IGameViewObj obj = Instance.Get<Game>().mGameClient.GetViewObj(mapIndex, viewIndex);
            if (obj == null) return;

            String viewScript = String.Empty;
            obj.QueryPropString("Script", ref viewScript);
            if (viewScript == "ToolItem")
            {
                string temp = string.Empty;
                if (obj.QueryPropString("Config", ref temp))
                {
                    if (RankConfigData.RankItemID.Equals(temp))
                    {
                        RankPointTipper.isShengJi = RankConfigData.UpgradePrompt();
                        mRankPt.SetRed_bl_value();
                    }
                }
            }
        }
    }
}
