using UnityEngine;

public class TextProtocal
{
}
