/*
 * Shows the one-on-one rank-up popup. Each show spawns a UI effect and turns the score argument
 * into a level index with OneOnOneFightPanelManager.GetLevelIndex. That index sets the level name,
 * the tier sprite and which of three new and old star sprites stay visible. Any click on the view
 * sends the apply-alone request to the server.
 */
using System.Collections.Generic;
using UnityEngine;
public class oneonone_Upgrade : IView
{
    private UILabel lblLevelName;
    private UISprite sprLevel1;
    private UISprite sprLevel2;
    private List<UISprite> starCurList;
    private List<UISprite> starOldList;
    private GameObject objEffectParent;

    public oneonone_Upgrade()
        : base("oneonone_Upgrade")
    {
        isPop = true;
        bAdaptUIZ = true;
        isHideMainView = true;
    }

    public override void OnStart()
    {
        lblLevelName = this.GetChild<UILabel>("Stage");
        sprLevel1 = this.GetChild<UISprite>("Sprite");
        sprLevel2 = this.GetChild<UISprite>("Sprite_Light");
        objEffectParent = this.GetChild("UIEffect");

        starCurList = new List<UISprite>();
        starOldList = new List<UISprite>();
        // Children 1 to 3 under "Stars/light" and "Stars/init" fill the two lists, so each list
        // has three entries at indices 0 to 2.
        for (int i = 1; i < 4; i++)
        {
            UISprite star = this.GetChild<UISprite>("Stars/light/" + i);
            starCurList.Add(star);
            star = this.GetChild<UISprite>("Stars/init/" + i);
            starOldList.Add(star);
        }
    }

    public override void OnShow(object arge)
    {
        ShowEffect();
        int score = (int)arge;
        sprLevel2.color = sprLevel1.color = Color.white;
        int exp = OneOnOneFightPanelManager.GetLevelIndex(score);
        // Index 0 returns early, after the effect and the white colours have already been applied.
        if (exp == 0)
        {
            return;
        }

        if (lblLevelName != null)
        {
            lblLevelName.text = TextManager.GetString("oneononesvslevel" + exp);
        }

        // Every three indices share one tier. The tier is exp/3 rounded up, and the star is exp%3,
        // where 0 means the third star. For example, exp 7 gives tier 3, star 1, and exp 9 gives
        // tier 3 with the third star.
        int star = exp % 3;
        int level = exp / 3;
        if (star != 0)
        {
            level++;
            int index = star - 1;
            // Only the newly earned star stays lit. The old stars left visible are the ones below
            // it: none for star 1, the first for star 2, and the first two when the tier is full.
            for (int i = 0; i < starCurList.Count; i++)
            {
                if (i != index)
                {
                    starCurList[i].gameObject.SetActive(false);
                }
            }
            if (star == 1)
            {
                for (int i = 0; i < starCurList.Count; i++)
                {
                    starOldList[i].gameObject.SetActive(false);
                }
            }
            else if (star == 2)
            {
                starOldList[1].gameObject.SetActive(false);
                starOldList[2].gameObject.SetActive(false);
            }
        }
        else
        {
            starCurList[0].gameObject.SetActive(false);
            starCurList[1].gameObject.SetActive(false);
            starOldList[2].gameObject.SetActive(false);
        }

        if (sprLevel1 != null && sprLevel2 != null)
        {
            // The sprite name is the tier number followed by "ji"; for example, tier 3 gives
            // "3ji".
            sprLevel1.spriteName = sprLevel2.spriteName = level + "ji";
        }
    }

    void ShowEffect()
    {
        UtilTools.InstantiateUIEffectLayer(objEffectParent.transform, "UI_Eoneonone_Upgrade_1", Vector3.one, Vector3.zero, null, LayerMask.NameToLayer("UI"));
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnClick(GameObject sender, object param)
    {
        // A click anywhere on the view sends the apply-alone request on the war-room channel and
        // leaves this view open.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_WAR_ROOM, (int)OneOnOneFightPanelManager.C2S_OneOnOne_Msg.SVS_CLIENT_APPLY_ALONE);
    }

    public override void OnDestroy()
    {
        lblLevelName = null;
        sprLevel1 = null;
        sprLevel2 = null;
        base.OnDestroy();
    }
}
