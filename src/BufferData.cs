using UnityEngine;

public class BufferData
{
}
