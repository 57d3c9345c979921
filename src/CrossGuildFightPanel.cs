using UnityEngine;

public class CrossGuildFightPanel : IView
{
}
