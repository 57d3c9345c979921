using UnityEngine;

public class DesignationDataInfo
{
}
