/*
 * Countdown panel variant with its own prefab id and a background toggle. Because m_PrefabId
 * differs from the base NAME, the base never sends the room message on every fifth count.
 * ServerDeadInfo additionally sets whether the back sprite shows.
 */
using System;
using UnityEngine;

public class CrossServerFightDeadCountPanel : CrossServerFightCountPanel
{
    private const String NAME = "CrossServerFightDeadCountPanel";

    protected GameObject mBackSprite;

    public CrossServerFightDeadCountPanel():base() 
    {
        m_PrefabId = NAME;
    }

    public override void OnStart()
    {
        base.OnStart();
        mBackSprite = GetChild("back");
    }

    public override void OnShow(System.Object args)
    {
        base.OnShow(args);
        ServerDeadInfo dInfo = args as ServerDeadInfo;

        if (dInfo != null)
        {
            mBackSprite.SetActive(dInfo.visible);
        }
    }

    public class ServerDeadInfo : ServerInfo {
        public bool visible;
    }

}
