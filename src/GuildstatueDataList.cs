using UnityEngine;

public class GuildstatueDataList : BaseVoList
{
}
