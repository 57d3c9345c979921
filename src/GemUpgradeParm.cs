/*
 * Holds the arguments for one gem upgrade: pack or equip mode, the source location, the upgrade
 * info and a completion callback.
 */
using UnityEngine;
using System;

public class GemUpgradeParm
{
    public GemUpgradeParm()
    {
    }

    public enum UPGRADEMODE
    {
        PACK,
        EQUIP
    }
    public UPGRADEMODE mode;
    public int equipBoxIndex;
    public int equipGemIndex;
    public string packUid;
    public GemUpInfo upInfo;
    public Action CallBack;
}
