using UnityEngine;

public class CrossGuildAwardContainers
{
}
