/*
 * Asks every UIWidget under a game object, including inactive ones, to check and load its atlas. A
 * private callback raises a completion delegate with the object and the extra arguments, once no
 * widget in its list is still waiting for an atlas.
 */
using UnityEngine;

public class WidgetHelper
{
    private static void OnWidgetLoaded(UIWidget[] spList, OnUIWidgetAtlasAllLoaded onAllLoaded, GameObject oGo, params object[] args)
    {
        // A null list or object returns without raising onAllLoaded.
        if (spList == null || oGo == null)
        {
            return;
        }

        int i = 0;
        UIWidget sp = null;

        for (i = 0; i < spList.Length; i++)
        {
            sp = spList[i];

            if (sp == null)
                continue;
            
            // A single widget still waiting ends the check early, so onAllLoaded is not raised on
            // this call.
            if (sp.CheckWaitLoadingAtlas())
                return;
        }

        ClearSprite(spList);

        if (onAllLoaded != null)
        {
            onAllLoaded(oGo, args);
        }

    }

    private static void ClearSprite(UIWidget[] spList)
    {
        int i = 0;
        UIWidget sp = null;

        for (i = 0; i < spList.Length; i++)
        {
            sp = spList[i];

            if (sp == null)
                continue;
        }
    }

    public static void LoadPrefabUISprite(GameObject oGo)
    {
        int i = 0;
        UIWidget sp = null;
        int nLenght = 0;
        UIWidget[] spList = null;

        if (oGo == null)
        {
            return;
        }

        // Passing true includes inactive widgets, so their atlases are requested as well.
        spList = oGo.GetComponentsInChildren<UIWidget>(true);

        if (spList == null)
        {
            return;
        }

        nLenght = spList.Length;

        for (i = 0; i < nLenght; i++)
        {
            sp = spList[i];

            if (sp == null)
                continue;

            sp.CheckLoadAtlas();
        }
    }
}
