using UnityEngine;

public class TweenValueAdapter
{
}
