using UnityEngine;

public class GuildVirTable
{
}
