using UnityEngine;

public class GuildTradeCfgManager
{
}
