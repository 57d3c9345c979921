/*
 * Shows or hides a banquet icon on the main view while any of the three NationalActivityMessage
 * game phases is active and the player stands within 10 units of a configured table. It also
 * routes clicks on that icon to the action for the current phase. Init reads the table coordinates
 * from config, then starts a one-second repeating timer and hooks the buff add, remove and change
 * events; Clear stops only that timer. All state is static and shared: isShowIcon records what was
 * last shown so the timer reports only changes, and isDrunk, set from the "buff_drunk" buff, picks
 * the drink or drunk icon and action. Every path ends in ShowCallNationalActivityBtn, whose status
 * code means no change, show or hide.
 */
using System;
using UnityEngine;


public class CallNationalActivity
{
    public CallNationalActivity()
    {

    }

    private const string NATIONAL_CHECK_TIMER = "OnTimerNationalCheck"; // 国宴相关定时器
    /// <summary>
    /// True while the icon is taken to be on screen. JudgeIcon compares against it so that it only
    /// asks for a show or hide when the state changes, and ShowCallNationalActivityBtn resets it
    /// when the main view is not running.
    /// </summary>
    public static bool isShowIcon = false;
    /// <summary>
    /// Set by the buff handlers when the "buff_drunk" buff is added, changed or removed. During
    /// Gaming4 it selects the drunk icon and the drunk click action.
    /// </summary>
    static private bool isDrunk = false;
    /// <summary>
    /// Expected number of tables from config "TableNum", or 0 if that value does not parse. Init
    /// uses it only to check that strList holds exactly two values per table.
    /// </summary>
    static private int tableNum = 0;
    static private string tmpStr = GameConfigManager.GetConfigDataById("TableLocation"); // 每个桌子位置
    /// <summary>
    /// Flat list of coordinates read as x, z pairs: entries 0 and 1 are the first table, 2 and 3
    /// the second, and so on. Both this field and tmpStr are read once by the static initializer
    /// and read again by Init.
    /// </summary>
    static private string[] strList = tmpStr.Split(new char[] { ',' });

    /// <summary>
    /// Resets isShowIcon and reloads the table config. Only when the coordinate count matches does
    /// it register the timer and the buff callbacks.
    /// </summary>
    public static void Init()
    {
        isShowIcon = false;
        tableNum = UtilTools.IntParse(GameConfigManager.GetConfigDataById("TableNum"), 0);
        tmpStr = GameConfigManager.GetConfigDataById("TableLocation");
        strList = tmpStr.Split(new char[] { ',' });

        // With "TableNum" 3 the list must hold 6 values. Any other count returns before the timer
        // and buff callbacks are registered, so the icon never appears.
        if (strList == null || strList.Length != tableNum * 2)
        {
            return;
        }

        // The existence check keeps repeated Init calls from creating a second one-second timer
        // under the same name.
        if (!TimerManager.IsHaveTimer(NATIONAL_CHECK_TIMER))
        {
            TimerManager.AddTimerRepeat(NATIONAL_CHECK_TIMER, 1.000f, OnTimerNational);
        }
        // The handlers below expect the buff as the only argument and ignore any call with a
        // different argument count.
        Instance.Get<BufferManager>().mBuffAdd.AppendCalls(OnCallBuffAdd);
        Instance.Get<BufferManager>().mBuffRemove.AppendCalls(OnCallBuffRemove);
        Instance.Get<BufferManager>().mBuffChange.AppendCalls(OnCallBuffChange);
    }
    /// <summary>
    /// Stops the proximity timer only; the buff callbacks added by Init stay attached.
    /// </summary>
    public static void Clear()
    {
        if (TimerManager.IsHaveTimer(NATIONAL_CHECK_TIMER))
        {
            TimerManager.DestroyTimer(NATIONAL_CHECK_TIMER);
        }
    }
    /// <summary>
    /// When the "buff_drunk" buff appears, marks the player drunk. In scene 2 or 52 during a game
    /// phase, it also shows the icon at once if a table is within range, instead of waiting for the
    /// next timer tick. Other buffs are ignored.
    /// </summary>
    private static void OnCallBuffAdd(params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }

        BufferVo vo = (BufferVo)args[0];
        if (vo == null || vo.BufferData == null)
        {
            return;
        }
        if (vo.BufferData.mstrConfig.Equals("buff_drunk"))
        {
            isDrunk = true;
            if (GameSceneManager.sceneID == 2 || GameSceneManager.sceneID == 52)     // 军营主城
            {
                CGameObject player = ObjectManager.mRole;
                if (player == null)
                {
                    return;
                }

                Vector3 pos = player.Position;
                int tableIcount = 0;
                if (NationalActivityMessage.Gaming2 || NationalActivityMessage.Gaming3 || NationalActivityMessage.Gaming4)
                {
                    // Each pass consumes two entries: strList[i++] reads x and advances i,
                    // strList[i] reads z, and the loop's own i++ moves on to the next pair.
                    // Example: with "10,20,30,40" and the player at x 12, z 21, the first pair
                    // gives dx 2 and dz 1, a squared distance of 5, which counts.
                    for (int i = 0; i < strList.Length; i++)
                    {

                        float fx = pos.x - UtilTools.FloatParse(strList[i++], 0);
                        float fz = pos.z - UtilTools.FloatParse(strList[i], 0);

                        // Compares the squared distance in the x-z plane against 10 squared, so
                        // height is ignored and no square root is needed. A table exactly 10 units
                        // away does not count.
                        if (fx * fx + fz * fz < 10 * 10)
                        {
                            tableIcount++;
                        }
                    }
                    if (tableIcount > 0)
                    {
                        ShowCallNationalActivityBtn(1);
                    }
                }
            }
        }
    }
    /// <summary>
    /// When the drunk buff ends, clears isDrunk and re-shows the icon if a table is in range during
    /// a game phase, so ShowCallNationalActivityBtn picks the non-drunk icon and click action.
    /// Scenes 2 and 52 run the same check.
    /// </summary>
    private static void OnCallBuffRemove(params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }

        BufferVo vo = (BufferVo)args[0];
        if (vo == null || vo.BufferData == null)
        {
            return;
        }
        if (vo.BufferData.mstrConfig.Equals("buff_drunk"))
        {
            isDrunk = false;
            if (GameSceneManager.sceneID == 2)     // 军营主城
            {
                CGameObject player = ObjectManager.mRole;
                if (player == null)
                {
                    return;
                }

                Vector3 pos = player.Position;
                int tableIcount = 0;
                if (NationalActivityMessage.Gaming2 || NationalActivityMessage.Gaming3 || NationalActivityMessage.Gaming4)
                {
                    for (int i = 0; i < strList.Length; i++)
                    {
                        float fx = pos.x - UtilTools.FloatParse(strList[i++], 0);
                        float fz = pos.z - UtilTools.FloatParse(strList[i], 0);

                        if (fx * fx + fz * fz < 10 * 10)
                        {
                            tableIcount++;
                        }
                    }
                    if (tableIcount > 0)
                    {
                        ShowCallNationalActivityBtn(1);
                    }
                }
            }
            else if (GameSceneManager.sceneID == 52)     // 军营副本
            {
                CGameObject player = ObjectManager.mRole;
                if (player == null)
                {
                    return;
                }

                Vector3 pos = player.Position;
                int tableIcount = 0;
                if (NationalActivityMessage.Gaming2 || NationalActivityMessage.Gaming3 || NationalActivityMessage.Gaming4)
                {
                    for (int i = 0; i < strList.Length; i++)
                    {
                        float fx = pos.x - UtilTools.FloatParse(strList[i++], 0);
                        float fz = pos.z - UtilTools.FloatParse(strList[i], 0);

                        if (fx * fx + fz * fz < 10 * 10)
                        {
                            tableIcount++;
                        }
                    }

                    if (tableIcount > 0)
                    {
                        ShowCallNationalActivityBtn(1);
                    }
                }
            }
        }

    }
    /// <summary>
    /// Treats a change to the drunk buff like an add: isDrunk becomes true and the icon is shown
    /// when a table is in range.
    /// </summary>
    private static void OnCallBuffChange(params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }

        BufferVo vo = (BufferVo)args[0];
        if (vo == null || vo.BufferData == null)
        {
            return;
        }
        if (vo.BufferData.mstrConfig.Equals("buff_drunk"))
        {
            isDrunk = true;
            if (GameSceneManager.sceneID == 2 || GameSceneManager.sceneID == 52)     // 军营主城
            {
                CGameObject player = ObjectManager.mRole;
                if (player == null)
                {
                    return;
                }

                Vector3 pos = player.Position;
                int tableIcount = 0;
                if (NationalActivityMessage.Gaming2 || NationalActivityMessage.Gaming3 || NationalActivityMessage.Gaming4)
                {
                    for (int i = 0; i < strList.Length; i++)
                    {

                        float fx = pos.x - UtilTools.FloatParse(strList[i++], 0);
                        float fz = pos.z - UtilTools.FloatParse(strList[i], 0);

                        if (fx * fx + fz * fz < 10 * 10)
                        {
                            tableIcount++;
                        }
                    }
                    if (tableIcount > 0)
                    {
                        ShowCallNationalActivityBtn(1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs once per second from Init's timer. Nation 1 is checked only in scene 2, and every other
    /// nation only in scene 52; in other scenes, or with no role, the icon state is left untouched.
    /// </summary>
    private static void OnTimerNational()
    {
        if (ObjectManager.mRole != null)
        {
            if (ObjectManager.mRole.Nation == 1)
            {
                if (GameSceneManager.sceneID == 2)
                {
                   JudgeIcon();
                }
            }
            else
            {
                if (GameSceneManager.sceneID == 52 )
                {
                    JudgeIcon();
                }
            }
        }
    }

    /// <summary>
    /// Works out whether the icon must change and passes 1 (show), 2 (hide) or 0 (no change) to
    /// ShowCallNationalActivityBtn, updating isShowIcon on each change. Example: the first tick
    /// near a table with isShowIcon false gives 1, the next tick still near gives 0, and walking
    /// away gives 2.
    /// </summary>
    static private void JudgeIcon()
    {
        int iStatus = 0;
        CGameObject player = ObjectManager.mRole;
        if (player == null)
        {
            return;
        }

        Vector3 pos = player.Position;
        int tableIcount = 0;
        if (NationalActivityMessage.Gaming2 || NationalActivityMessage.Gaming3 || NationalActivityMessage.Gaming4)
        {
            for (int i = 0; i < strList.Length; i++)
            {

                float fx = pos.x - UtilTools.FloatParse(strList[i++], 0);
                float fz = pos.z - UtilTools.FloatParse(strList[i], 0);

                if (fx * fx + fz * fz < 10 * 10)
                {
                    tableIcount++;
                }
            }

        }
        else
        {
            // Outside all game phases the icon is hidden if it was shown. tableIcount stays 0, and
            // because isShowIcon is already false, the check below leaves iStatus as it is.
            if (isShowIcon)
            {
                iStatus = 2;  // 隐藏
                isShowIcon = false;
            }
        }
        
        if (tableIcount > 0)
        {
            if (!isShowIcon)
            {
                iStatus = 1; // 显示
                isShowIcon = true;
            }
        }
        else
        {
            if (isShowIcon)
            {
                iStatus = 2;  // 隐藏
                isShowIcon = false;
            }
        }

        ShowCallNationalActivityBtn(iStatus);
    }
    /// <summary>
    /// The icon path is chosen by later checks overriding earlier ones: GameIcon for Gaming2 or
    /// Gaming3, then DrinkIcon for Gaming4 when sober, or ZuijiuIcon for Gaming4 when drunk. So if
    /// Gaming3 and Gaming4 are both set, the Gaming4 icon wins.
    /// </summary>
    public static void ShowCallNationalActivityBtn(int nChangeIconStatus/*0不用更新, 1:开启图标 2:关闭图标*/)
    {
        string strIcon = string.Empty;
        if (NationalActivityMessage.Gaming2)
        {
            strIcon = ResourceDefine.IconItemPath + GameConfigManager.GetConfigDataById("GameIcon");
        }

        if (NationalActivityMessage.Gaming3)  // 比赛中
        {
            strIcon = ResourceDefine.IconItemPath + GameConfigManager.GetConfigDataById("GameIcon");
        }

        if (NationalActivityMessage.Gaming4 && !isDrunk)  // 附件是否有玩家喝醉
        {
            strIcon = ResourceDefine.IconItemPath + GameConfigManager.GetConfigDataById("DrinkIcon");
        }

        if (isDrunk && NationalActivityMessage.Gaming4)  // 喝醉图标显示
        {
            strIcon = ResourceDefine.IconItemPath + GameConfigManager.GetConfigDataById("ZuijiuIcon");
        }

        // Status 0 stops here, after the path is built but before any view is touched.
        if (nChangeIconStatus == 0)
        {
            return;
        }

        // Acts only while PlayerMainViewPanel is running. A status of 1 outside every game phase
        // shows nothing, and the click handler is attached only when the icon is shown.
        PlayerMainViewPanel pageMainView =GUIManager.GetViewRuning<PlayerMainViewPanel>("PlayerMainViewPanel");
        if (pageMainView != null)
        {
            if (nChangeIconStatus == 1)
            {
                if (NationalActivityMessage.Gaming2 || NationalActivityMessage.Gaming3 || NationalActivityMessage.Gaming4)
                {  // 方桌有人请客  请客图标显示
                    pageMainView.DisplayItemIcon(true, strIcon, string.Empty, CallNationalActivityOut, null, true, false, true);
                }
            }
            else if (nChangeIconStatus == 2)
            {
                pageMainView.DisplayItemIcon(false, string.Empty, string.Empty, null, null, true, false, true);
            }    
        }
        else
        {
            // Without the main view nothing was shown, so the flag is cleared and JudgeIcon will
            // request a show again on a later tick while a table is in range.
            isShowIcon = false;
        }
    }

    /// <summary>
    /// Click handler for the icon. Each phase flag is checked on its own, so if several are set,
    /// more than one action runs. Gaming2 and Gaming3 open their food panels if not already open,
    /// and Gaming4 sends one of two banquet messages depending on isDrunk.
    /// </summary>
    private static void CallNationalActivityOut(params object[] args)
    {
        if (NationalActivityMessage.Gaming2 && !GUIManager.HasView<ReceiveFoodPanel>())
        {
            GUIManager.ShowView<ReceiveFoodPanel>();
        }

        if (NationalActivityMessage.Gaming3 && !GUIManager.HasView<ChooseFoodPanel>())
        {
            GUIManager.ShowView<ChooseFoodPanel>();
        }

        if (NationalActivityMessage.Gaming4 && !isDrunk)  // 没玩家喝醉，请求喝酒
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, new object[] { 8 });
        }

        if (isDrunk && NationalActivityMessage.Gaming4)
        {
            // When drunk, this banquet message is followed by a chat message built from text
            // "UI232012", filled with the role's name and its mstrUid twice. The chat message is
            // skipped when there is no role.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, new object[] { 9, 0 });

            if (ObjectManager.mRole != null)
            {
                string str = TextManager.GetString("UI232012", new object[] { ObjectManager.mRole.Name, ObjectManager.mRole.mstrUid, ObjectManager.mRole.mstrUid });

                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, new object[] { 4, 0, WideString.ToWideString(str) });
            }
        }
    }
}
