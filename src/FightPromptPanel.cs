/*
 * Shows the order in which bosses must be killed as a row of four sprites, greys each one as its
 * monster dies, and destroys itself 15 seconds after showing. OnStart loads the configured monster
 * id list, and OnShow collects the four sprites and starts the timer. Only after that can
 * ShowBossKillOrder map the given ids to sprites. A monster's position in the config picks its
 * sprite name, and its position in the shown list picks the sprite slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FightPromptPanel : IView
{
    private UISprite monster1Sprite;
    private UISprite monster2Sprite;
    private UISprite monster3Sprite;
    private UISprite monster4Sprite;

    private List<UISprite> monsterSpriteList = new List<UISprite>();
    /// <summary>
    /// Indexed by a monster's position in configMonsterIDs, so the first four configured ids map to
    /// these names in order.
    /// </summary>
    private string[] monsterSpriteNames = { "feng", "huo", "lei", "yu" };
    private List<string> monsterIDList;
    private string[] configMonsterIDs;   

    public FightPromptPanel() : base("FightPromptPanel")
    {
        isEffect = false;
        isSound = false;
        isGuideDefault = true;
        isDefault = true;
        uiFlag = (int)(EUIFlag.UI_None);
    }

    public override void OnStart()
    {      
        string bossKillOrderMonsterIDs = GameConfigManager.GetConfigDataById("KillBossOrderMonsters");
        configMonsterIDs = UtilTools.Split(bossKillOrderMonsterIDs, ',');
    }

    public override void OnShow()
    {
        monster1Sprite = this.GetChild<UISprite>("KillBossOrder/Sprite_0");
        monsterSpriteList.Add(monster1Sprite);
        monster2Sprite = this.GetChild<UISprite>("KillBossOrder/Sprite_1");
        monsterSpriteList.Add(monster2Sprite);
        monster3Sprite = this.GetChild<UISprite>("KillBossOrder/Sprite_2");
        monsterSpriteList.Add(monster3Sprite);
        monster4Sprite = this.GetChild<UISprite>("KillBossOrder/Sprite_3");
        monsterSpriteList.Add(monster4Sprite);

        // The timer name must match the one cancelled in OnDestroy.
        TimerManager.AddDelayTimer("AutoDestroyPanel", 15f, AutoDestroyPanel);
    }

    public override void OnHide()
    {
    }

    public override void OnDestroy()
    {
        for (int i = 0; i < monsterSpriteList.Count; i++)
        {
            monsterSpriteList[i] = null;
        }
        monsterSpriteList.Clear();
        if (monsterIDList != null)
        {
            monsterIDList.Clear();
        }

        TimerManager.DestroyTimer("AutoDestroyPanel");
    }

    private void AutoDestroyPanel()
    {
        GUIManager.DestroyView<FightPromptPanel>();
    }

    /// <summary>
    /// Copies the list, so later changes to the caller's list don't affect the panel, and ids
    /// beyond the four sprites are ignored. E.g. with config "a,b,c,d", ["c","a"] sets slot 0 to
    /// "lei" and slot 1 to "feng".
    /// </summary>
    public void ShowBossKillOrder(List<string> monsterList)
    {
        if (monsterIDList != null)
        {
            monsterIDList.Clear();
        }
        monsterIDList = new List<string>(monsterList);

        int spriteCount = monsterSpriteList.Count;
        for (int i = 0; i < monsterIDList.Count; i++)
        {
            if (i < spriteCount)
                monsterSpriteList[i].spriteName = GetMonsterSprite(monsterIDList[i]);
            else
                break;
        }
    }

    private string GetMonsterSprite(string monsterID)
    {
        int spriteIndex = GetMonsterIndex(monsterID);
        // Ids not in the config, or placed past the fourth entry, get an empty sprite name.
        if (spriteIndex > -1 && spriteIndex < monsterSpriteNames.Length)
            return monsterSpriteNames[spriteIndex];
        else
            return string.Empty;
    }

    private int GetMonsterIndex(string monsterID)
    {
        int index = -1;
        for (int i = 0; i < configMonsterIDs.Length; i++)
        {
            if (monsterID == configMonsterIDs[i])
            {
                index = i;
                break;
            }
        }
        return index;
    }

    private int GetMonsterListIndex(string monsterID)
    {
        int index = -1;
        for (int i = 0; i < monsterIDList.Count; i++)
        {
            if (monsterID == monsterIDList[i])
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Needs ShowBossKillOrder to have run first, since it creates the id list this lookup reads;
    /// an id not in that list changes nothing.
    /// </summary>
    public void MonsterDeadAction(string monsterID)
    {
        int index = GetMonsterListIndex(monsterID);
        if (index > -1 && index < monsterSpriteList.Count)
        {
            monsterSpriteList[index].color = Color.grey;
        }
    }
}
