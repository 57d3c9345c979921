/*
 * Official-info subpanel that only passes its root object to NationInfoSubUI.
 */
using UnityEngine;
using SysUtils;

public class NationInfoOfficial : NationInfoSubUI
{
    public NationInfoOfficial(GameObject go)
        : base(go)
    {
    }

}
