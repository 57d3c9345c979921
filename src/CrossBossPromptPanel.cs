using UnityEngine;

public class CrossBossPromptPanel : IView
{
}
