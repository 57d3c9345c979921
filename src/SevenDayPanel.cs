using UnityEngine;

public class SevenDayPanel : IView
{
}
