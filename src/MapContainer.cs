/*
 * Hosts two map views in one main-view panel, a minimap and a nation-war map, and shows one or
 * neither depending on the current scene mode. OnStart builds both views. OnShow goes through
 * OnRoleEnter, which starts a repeating timer that drives MapUpdate, subscribes OnChangeScene to
 * nation-war state changes, and applies the current mode at once. OnSceneExit, which OnHide also
 * runs, undoes that subscription and the timer and deactivates both maps. Clicks go to the minimap
 * first and then to the war map.
 */
using UnityEngine;

public class MapContainer : MainViewContainer
{
    public const int ProtoSceneID = 1024;

    private MinimapController m_minimapController = null;
    GameObject minimapObj;

    NationWarMap nWarMap = null;
    GameObject nwarMapObj;

    public MapContainer(GameObject go)
        : base(go, true, true, true)
    {
    }

    public override void OnStart()
    {
        base.OnStart();

        // The war-map object starts inactive; among the shown calls, NationWarMap.OnShow runs only
        // from OnChangeScene for the fight modes.
        nwarMapObj = GetChild("NationMap");
        nwarMapObj.SetActive(false);
        nWarMap = new NationWarMap(nwarMapObj);
        nWarMap.Init();

        minimapObj = GetChild("MapControl/MiniMap");
        SceneIDComparisionData sceneIDData = MapConfigManager.GetSceneIDComparisionData();

        // The controller is created even when the MiniMap child is missing, so OnClick, MapUpdate
        // and OnSceneExit still find an object; it is initialised only when the child exists.
        m_minimapController = new MinimapController();
        if (minimapObj != null)
        {
            m_minimapController.InitController(minimapObj.transform, sceneIDData);
        }
    }

    public override void OnShow(params object[] args)
    {
        OnRoleEnter();
    }

    public override void OnRoleEnter()
    {
        // The same timer key is used by OnSceneExit and OnDestroy to stop this repeat timer, so
        // the three strings must stay identical.
        TimerManager.AddTimerRepeat("PlayerMapControlPanel_map", 0, MapUpdate);
        NWMessageHandle.NwStateChange.AppendCalls(OnChangeScene);

        // Runs once now so the maps match the scene the role is already in, without waiting for
        // the next NwStateChange event.
        OnChangeScene();
    }

    public override void OnSceneExit()
    {
        base.OnSceneExit();

        // Paired with the AppendCalls in OnRoleEnter; OnShow runs OnRoleEnter on every show, so
        // this removal is what balances each subscription.
        NWMessageHandle.NwStateChange.RemoveCalls(OnChangeScene);

        TimerManager.DestroyTimer("PlayerMapControlPanel_map");
        if (nWarMap != null)
        {
            nWarMap.OnHide();
        }

        if (m_minimapController != null)
        {
            m_minimapController.Active = false;
        }
    }

    public override bool OnClick(GameObject go)
    {
        // The minimap gets the first chance at a click; a true result stops the war map from
        // seeing the same click.
        if (m_minimapController != null && m_minimapController.OnClick(go, null))
            return true;

        if (nWarMap != null)
        {
            if (nWarMap.OnClick(go, null))
                return true;
        }
        return false;
    }

    public override void OnHide()
    {
        base.OnHide();

        // Hiding reuses the scene-exit teardown, so a hidden panel stops the timer, drops the
        // event handler and deactivates both maps.
        OnSceneExit();
    }

    public override void OnDestroy()
    {
        // Stops the map timer even when the panel is destroyed without OnHide or OnSceneExit
        // having run first.
        TimerManager.DestroyTimer("PlayerMapControlPanel_map");

        minimapObj = null;
        nwarMapObj = null;

        base.OnDestroy();
    }

    public void OnChangeScene(params object[] args)
    {
        // Three branches: fight modes show the war map, the listed special modes show no map, and
        // every other mode rebuilds and shows the minimap.
        SceneMode mode = NationData.GetSceneMode();
        if (mode == SceneMode.NationWarFight
            || mode == SceneMode.GuideFight
            || mode == SceneMode.DailyFight)
        {
            if (nWarMap != null)
            {
                nWarMap.OnShow();
            }

            if (m_minimapController != null)
            {
                m_minimapController.Active = false;
            }

            // Only nation-war fight also repositions the running PlayerMainViewPanel, and only if
            // one is found.
            if (mode == SceneMode.NationWarFight)
            {
                PlayerMainViewPanel PlayermainView = GUIManager.GetViewRuning<PlayerMainViewPanel>("PlayerMainViewPanel");
                if (PlayermainView != null)
                {
                    PlayermainView.SetPanelPos(4);
                }
            }
        }
        else if (mode == SceneMode.Athletics
                || mode == SceneMode.SpeGuide
                || mode == SceneMode.WorldTower
                || mode == SceneMode.CrossGuild
                || mode == SceneMode.LimitScene
                || mode == SceneMode.MonsterChallenge
                || mode == SceneMode.OneOnOne)
        {
            if (nWarMap != null)
            {
                nWarMap.OnHide();
            }

            if (m_minimapController != null)
            {
                m_minimapController.Active = false;
            }
        }
        else
        {
            if (nWarMap != null)
            {
                nWarMap.OnHide();
            }

            // The minimap is rebuilt from scratch with freshly read scene-ID data, and the old
            // controller is disposed first. When the MiniMap child is missing, the previous
            // controller is left in place and is not activated.
            if (minimapObj != null)
            {
                SceneIDComparisionData sceneIDData = MapConfigManager.GetSceneIDComparisionData();

                if (m_minimapController != null)
                {
                    m_minimapController.OnDispose();
                }

                m_minimapController = new MinimapController();
                m_minimapController.InitController(minimapObj.transform, sceneIDData);

                m_minimapController.Active = true;
            }
        }
    }

    /// <summary>
    /// Called by the repeat timer; each view is ticked only when it is non-null.
    /// </summary>
    void MapUpdate()
    {
        if (m_minimapController != null)
        {
            m_minimapController.Update();
        }

        if (nWarMap != null)
        {
            nWarMap.OnUpdate();
        }
    }
}
