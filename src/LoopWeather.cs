using UnityEngine;

public class LoopWeather
{
}
