using UnityEngine;

public class PlanVauleRecord
{
}
