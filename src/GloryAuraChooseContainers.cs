/*
 * Shows up to two glory aura slots for a list of aura unit names passed to OnShow. OnStart wraps
 * each slot child found in a GloryAuraObject in choose mode. ShowBuffer shows each slot's unit and
 * lines up the shown slots. Clicks and presses are forwarded to the slots in order until one
 * handles them.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenvaLor.Interface;
using SysUtils;

public class GloryAuraChooseContainers:SubUIObject
{
    List<GloryAuraObject> gloryAuraList = new List<GloryAuraObject>();
    List<string> units = new List<string>();
    /// <summary>
    /// Shown slots are placed along x starting at -70, each 140 apart.
    /// </summary>
    readonly Vector3 start = new Vector3(-70f, -20f, 0f);
    readonly float w = 140.0f;
    public GloryAuraChooseContainers(GameObject go)
        :base(go)
    { }

    public override void OnStart()
    {
        GameObject go;
        go = GetChild("offest/GloryAuraObject1");
        if (go != null)
        {
            gloryAuraList.Add(new GloryAuraObject(go, GloryAuraObject.GloryAuraFunction.CHOOSE));
        }
        go = GetChild("offest/GloryAuraObject2");
        if (go != null)
        {
            gloryAuraList.Add(new GloryAuraObject(go, GloryAuraObject.GloryAuraFunction.CHOOSE));
        }
        // The container stays hidden until OnShow gets a valid list.
        Active = false;
    }

    public override void OnDestroy()
    {
        if (gloryAuraList != null)
        {
            var count = gloryAuraList.Count;
            for (var i = 0; i < count; ++i)
            {
                if (gloryAuraList[i] != null)
                {
                    gloryAuraList[i].OnDestroy();
                }
            }
            gloryAuraList.Clear();
            gloryAuraList = null;
        }
        if (units != null)
        {
            units.Clear();
            units = null;
        }
    }

    public override void OnShow(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        // The caller's list is copied, so OnHide clears only the copy and the caller's list stays
        // intact.
        var list = args[0] as List<string>;
        if (list == null)
        {
            return;
        }
        Active = true;
        units = new List<string>(list);
        ShowBuffer();
    }

    public override void OnHide()
    {
        Active = false;
        if (gloryAuraList != null)
        {
            var count = gloryAuraList.Count;
            for (var i = 0; i < count; ++i)
            {
                if (gloryAuraList[i] != null)
                {
                    gloryAuraList[i].OnHide();
                }
            }
        }
        if (units != null)
        {
            units.Clear();
        }
    }

    /// <summary>
    /// Only the first slot that handles the click sees it.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        int count = gloryAuraList.Count;
        for (int i = 0; i < count; ++i)
        {
            if (gloryAuraList[i] != null && gloryAuraList[i].OnClick(go))
            {
                return true;
            }
        }
        return false;
    }

    public bool OnPress(GameObject go, bool press)
    {
        int count = gloryAuraList.Count;
        for (int i = 0; i < count; ++i)
        {
            if (gloryAuraList[i] != null && gloryAuraList[i].OnPress(go, press))
            {
                return true;
            }
        }
        return false;
    }

    void ShowBuffer()
    {
        int len = units.Count;
        int count = gloryAuraList.Count;
        int a = 0;
        // a counts only the slots actually shown. Slot i uses unit i, and a unit that is not found
        // hides its slot. Two shown slots sit at x -70 and 70, and if only the second unit is
        // found, that slot moves to -70.
        for (int i = 0; i < count; ++i)
        {
            if (gloryAuraList[i] != null)
            {
                if (i < len)
                {
                    GloryAuraUnit ua = GuildCrossData.GetGloryAura(units[i]);
                    if (ua == null)
                    {
                        gloryAuraList[i].OnHide();
                        continue;
                    }
                    gloryAuraList[i].OnShow(ua.id);

                    gloryAuraList[i].transform.localPosition = new Vector3(start.x + w * a++, start.y, start.z);

                    continue;
                }
                // Slots beyond the length of the list are hidden.
                gloryAuraList[i].OnHide();
            }
        }
    }
}
