using UnityEngine;

public class SevenDayPanel : IView
{
    public SevenDayPanel()
        : base("SevenDayPanel")
    {
        isPop = true;
    }
}
