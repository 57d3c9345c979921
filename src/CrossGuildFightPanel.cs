using UnityEngine;

/// <summary>
/// The fight view of the cross-server guild battle scene, shown on entering it (not while watching):
/// its minimap (CrossMapContainers on "MapFrame"), whose map opens the big map.
/// </summary>
public class CrossGuildFightPanel : IView
{
    private CrossMapContainers crossMap;

    public CrossGuildFightPanel()
        : base("CrossGuildFightPanel")
    {
        isDefault = true;
    }

    public override void OnStart()
    {
        GameObject mapFrame = GetChild("MapFrame");
        if (mapFrame != null)
        {
            crossMap = new CrossMapContainers(mapFrame);
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        if (crossMap != null)
        {
            crossMap.OnShow();
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        if (crossMap != null)
        {
            crossMap.OnHide();
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (crossMap != null)
        {
            crossMap.OnClick(sender);
        }
    }

    public override void OnDestroy()
    {
        if (crossMap != null)
        {
            crossMap.OnDestroy();
            crossMap = null;
        }
        base.OnDestroy();
    }
}
