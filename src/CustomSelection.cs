/*
 * Keeps one global target selection for the third-person view. SetSelection turns an object id
 * into a candidate and filters out objects that may not be picked. It then passes the result to
 * PlayerMainViewPanel through GUIManager view callbacks, and to ChanageSelect, which swaps the
 * selection highlight effect and notifies mSelectChange listeners. The static fields are shared
 * state: findobj holds the last resolved candidate and mSelectObj the committed selection. Clear
 * resets both and drops every listener.
 */
using System;
using UnityEngine;

public class CustomSelection
{
    /// <summary>
    /// Committed selection. It changes only through ChanageSelect, DeadRemoveSelection or Clear.
    /// </summary>
    static public CGameObject mSelectObj = null;

    /// <summary>
    /// Candidate from the last SetSelection, or null when the id was rejected.
    /// OnCallPlayerMainViewPanel reads it, so it must be set before that callback is queued.
    /// </summary>
    static public CGameObject findobj = null;


    /// <summary>
    /// Listeners are called as (newSelection, previousSelection) on each real change of mSelectObj.
    /// </summary>
    static public UserDelegate mSelectChange = new UserDelegate();

    /// <summary>
    /// Effect id currently played on mSelectObj. It is kept so ChanageSelect can remove that same
    /// effect from the old target.
    /// </summary>
    private static string curSelectEffect = string.Empty;

    /// <summary>
    /// Effect id that GetEffectStr returns for any target that is not a battle enemy.
    /// </summary>
    private static string mFriendEff = "E3000001";

    /// <summary>
    /// Effect id that GetEffectStr returns for battle enemies.
    /// </summary>
    private static string mEnemyEff = "E3000002";

    /// 退出/死亡时候调用 
    static public void Clear()
    {
        findobj = null;
        mSelectObj = null;
        // ClearCalls removes every subscriber, so listeners must register again after Clear.
        mSelectChange.ClearCalls();
        curSelectEffect = null;
    }

    /// <summary>
    /// View callback for a found candidate. It hands the panel the candidate and mSelectObj as they
    /// stand when the callback runs.
    /// </summary>
    private static void OnCallPlayerMainViewPanel(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        PlayerMainViewPanel mainPanel = view as PlayerMainViewPanel;
        if (null != mainPanel)
        {
            mainPanel.OnSelectionThirdPlayer(findobj, mSelectObj);
        }

    }

    static public void SetSelection(SysUtils.ObjectID strIdent)
    {
        // Nothing happens unless the selection may change: nothing is selected yet, the id differs
        // from the panel's third-player id, or the panel is not shown. Repeating the same id while
        // the panel is open is a no-op.
        if ((mSelectObj == null) || (getSelectionIdent() != strIdent) || (!GUIManager.HasView<PlayerMainViewPanel>()))
        {
            // The local player's own id is ignored, and the current selection and panel stay as
            // they are.
            if (Instance.Get<Game>().mGameClient.IsPlayer(strIdent))
            {
                return;
            }

            if (!strIdent.IsNull())
            {
                findobj = ObjectManager.FindObject(strIdent);
                if (findobj != null)
                {
                    //	绝对隐身
                    if (!findobj.CantBeAttack || findobj.Dead)
                    {
                        // A candidate survives only when its CantBeAttack flag is true and it is
                        // not dead. Otherwise it is rejected the same way as a missing object.
                        findobj = null;
                    }
                    else
                    {
                        // NPCs face an extra filter: a non-battle NPC stays only with iNpcType 2
                        // or 3. Objects that are not NPCs skip this check.
                        CNpcObject npc = CNpcObject.CObjAsCNpc(findobj);
                        if (npc != null)
                        {
                            //任务怪和战斗怪能点，bBattleNpc == true;
                            if (!CNpcObject.bBattleNpc(npc))
                            {
                                //资源采集NPC能点；
                                if ((npc.mNpcInfo.iNpcType != 2) && (npc.mNpcInfo.iNpcType != 3))
                                {
                                    findobj = null;
                                }
                            }
                        }
                    }

                }
            }
            else
            {
                findobj = null;
            }

            // The panel call is issued before ChanageSelect updates mSelectObj. The panel is
            // opened first if needed so that the callback has a view to reach.
            if (findobj != null)
            {
                if (!GUIManager.HasView<PlayerMainViewPanel>())
                {
                    GUIManager.ShowView<PlayerMainViewPanel>();
                }
                GUIManager.CallViewFunc<PlayerMainViewPanel>(OnCallPlayerMainViewPanel);
                ChanageSelect(findobj);

            }
            else
            {
                // On rejection the selection is cleared first. The third-player part is then
                // hidden only if the panel already exists; the panel is never opened just to hide
                // it.
                ChanageSelect(null);
                if (GUIManager.HasView<PlayerMainViewPanel>())
                {
                    GUIManager.CallViewFunc<PlayerMainViewPanel>(OnCallPlayerMainViewPanel_no_findobj);
                }
            }
        }
    }

    public static void OnCallPlayerMainViewPanel_no_findobj(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }

        PlayerMainViewPanel mainPanel = view as PlayerMainViewPanel;
        if (null != mainPanel)
        {
            mainPanel.HidingThirdPlayerView();
        }
    }

    /// <summary>
    /// The order of steps matters. The old effect is removed while mSelectObj and curSelectEffect
    /// still point at the old target. Listeners receive (new, old) before the assignment, and the
    /// new effect is chosen afterwards. Passing the current selection does nothing.
    /// </summary>
    static private void ChanageSelect(CGameObject selectObj)
    {
        if (mSelectObj != selectObj)
        {
            if (mSelectObj != null)
            {
                EffectControl ctr = Instance.Get<EffectControl>();
                if (ctr != null)
                {
                    GameObject effGo = ctr.RemoveEffectGo(mSelectObj, curSelectEffect);
                    EffectControl.DestroyEffect(effGo,true);
                }
            }

            // A throwing listener is logged, and the new selection is still committed and
            // highlighted.
            try
            {
                CustomSelection.mSelectChange.ExecuteCalls(selectObj, mSelectObj);
            }
            catch (Exception e)
            {
                LogSystem.LogError("[CostomSelection]",e);            
            }

            mSelectObj = selectObj;

            if (mSelectObj != null)
            {
                // GetEffectStr gives an empty string only for null, and a non-null target always
                // gets one of the two ids.
                curSelectEffect = GetEffectStr(mSelectObj);
                if (!string.IsNullOrEmpty(curSelectEffect))
                {
                    Instance.Get<EffectControl>().PlaySelectEffect(curSelectEffect,mSelectObj);
                }
            }
        }
    }

    /// <summary>
    /// A target whose relation is NATION_BATTLE_ENEMY gets mEnemyEff. Every other relation gets
    /// mFriendEff, and null gives an empty string.
    /// </summary>
    private static string GetEffectStr(CGameObject SelectObj)
    {
        if(SelectObj == null)
        {
            return string.Empty;
        }

        NationData.NationRela relate = SkillDetermination.CheckIsEnemy(SelectObj);
        if (relate == NationData.NationRela.NATION_BATTLE_ENEMY)
        {
            return mEnemyEff;
        }
        else
        {
            return mFriendEff;
        }
    }

    /// <summary>
    /// 这个近获取第三人称的选人的ID 没有则返回zero  请不要轻易调用
    /// </summary>
    /// <returns></returns>
    static public SysUtils.ObjectID getSelectionIdent()
    {
        // The id comes from the panel's third-player state, not from mSelectObj. It is
        // ObjectID.zero when the panel is not present.
        PlayerMainViewPanel pan = GUIManager.GetView<PlayerMainViewPanel>("PlayerMainViewPanel");
        if (pan != null)
        {
            return pan.GetThirdPlayerSelecteIdent();
        }
        return SysUtils.ObjectID.zero;
    }

    /// <summary>
    /// 当角色断开连接的时候调用
    /// </summary>
    static public void DeadRemoveSelection(CGameObject obj)
    {
        // mSelectObj is nulled only when obj is the current selection. No mSelectChange callback
        // fires from this method.
        if (mSelectObj != null)
        {
            if (obj == mSelectObj)
            {
                mSelectObj = null;
            }
        }
    }



}
