using UnityEngine;

public class PlanPanel
{
}
