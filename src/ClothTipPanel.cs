using UnityEngine;

public class ClothTipPanel : IView
{
}
