using UnityEngine;

public class GuildMineCfgManager
{
}
