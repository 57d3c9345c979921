using UnityEngine;

public class FaBaoUpLevelInfoList : BaseVoList
{
}
