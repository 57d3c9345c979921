/*
 * Holds the client-side state of the war weapon icon and exchanges its requests with the server.
 * ReceiveMsg reads a sub-message code and then updates whether the icon shows, whether it means
 * repair or use, and when the cooldown ends. It then fires the matching UserDelegate so listeners
 * can redraw. OnWeaponClick reads that state to decide which request, if any, to send.
 */
using UnityEngine;
using SysUtils;

/// <summary>
/// 战争武器: the strategic weapon of the nation war. The server's weapon message (803) gives the
/// weapon icon (use or repair) and its cooldown; the task effect bar shows the icon and a click on
/// it uses or repairs the weapon. The cast notices of 803 are FightOrderData's.
/// </summary>
public class WarWeaponsData
{
    //803的子消息
    public enum E_SCWarWeaponsNpcMsg
    {
        SC_WAR_WEAPONS_item_skill = 1,      //可使用武器技能: 显示, 剩余冷却(秒), 总冷却(秒)
        SC_WAR_WEAPONS_item_repair = 2,     //可修理武器: 显示
        SC_WAR_WEAPONS_cd_reset = 3,        //冷却: 剩余冷却(秒), 总冷却(秒)
        SC_WAR_WEAPONS_use_skill_cast = 4,  //使用武器(聊天通知)
        SC_WAR_WEAPONS_repair_cast = 5,     //修理武器(聊天通知)
    }

    //CLIENT_CUSTOMMSG_WAR_WEAPONS的子消息
    public enum E_CSWarWeaponsMsg
    {
        CS_WAR_WEAPONS_request_info = 1,
        CS_WAR_WEAPONS_use_skill = 2,
        CS_WAR_WEAPONS_repair = 3,
    }

    /// <summary>
    /// Each delegate runs only after the state for its message has been updated, so listeners can
    /// read bCanDisplayIcon and the cooldown fields directly.
    /// </summary>
    public static UserDelegate WarWeaponItemSkillCallBack = new UserDelegate();
    public static UserDelegate WarWeaponItemRepairCallBack = new UserDelegate();
    public static UserDelegate WarWeaponCDResetCallBack = new UserDelegate();

    public static bool bCanDisplayIcon = false;
    public static float fEndCdTime = 0f;    //冷却结束时间(Time.realtimeSinceStartup)
    /// <summary>
    /// Starts at 1, and SetCD never sets it to zero or below, so dividing by it never divides by
    /// zero.
    /// </summary>
    public static float fTotalCD = 1f;

    //图标是修理(true)还是使用技能(false)
    static bool bRepair = false;

    public static void SendMsgRequestWarInfo()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WAR_WEAPONS, (int)E_CSWarWeaponsMsg.CS_WAR_WEAPONS_request_info);
    }

    public static void ReceiveMsg(VarList args)
    {
        // The sub-message code is read from slot 2, and each case reads its fields from the slots
        // after it, in order.
        int offset = 2;
        int msg = args.GetInt(offset++);
        switch ((E_SCWarWeaponsNpcMsg)msg)
        {
            case E_SCWarWeaponsNpcMsg.SC_WAR_WEAPONS_item_skill:
                bRepair = false;
                bCanDisplayIcon = args.GetInt(offset++) != 0;
                // C# evaluates arguments left to right, so the remaining seconds are read before
                // the total.
                SetCD(args.GetInt(offset++), args.GetInt(offset++));
                WarWeaponItemSkillCallBack.ExecuteCalls();
                break;
            case E_SCWarWeaponsNpcMsg.SC_WAR_WEAPONS_item_repair:
                bRepair = true;
                bCanDisplayIcon = args.GetInt(offset++) != 0;
                WarWeaponItemRepairCallBack.ExecuteCalls();
                break;
            // A cooldown reset changes only the timing and leaves the icon's mode and visibility
            // as they were. Sub-messages 4 and 5 match no case and change nothing here.
            case E_SCWarWeaponsNpcMsg.SC_WAR_WEAPONS_cd_reset:
                SetCD(args.GetInt(offset++), args.GetInt(offset++));
                WarWeaponCDResetCallBack.ExecuteCalls();
                break;
        }
    }

    static void SetCD(int leftSeconds, int totalSeconds)
    {
        fTotalCD = totalSeconds > 0 ? totalSeconds : 1f;
        // Stored as an absolute time on the realtime clock. For example, 30 seconds left at
        // realtime 100 gives an end time of 130, and use is allowed from then on.
        fEndCdTime = Time.realtimeSinceStartup + leftSeconds;
    }

    public static void OnWeaponClick()
    {
        if (!bCanDisplayIcon)
        {
            return;
        }

        if (bRepair)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WAR_WEAPONS, (int)E_CSWarWeaponsMsg.CS_WAR_WEAPONS_repair);
        }
        else if (fEndCdTime <= Time.realtimeSinceStartup)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WAR_WEAPONS, (int)E_CSWarWeaponsMsg.CS_WAR_WEAPONS_use_skill);
        }
    }
}
