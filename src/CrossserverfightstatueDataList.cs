using UnityEngine;

public class CrossserverfightstatueDataList : BaseVoList
{
}
