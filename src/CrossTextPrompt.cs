using UnityEngine;

public class CrossTextPrompt
{
}
