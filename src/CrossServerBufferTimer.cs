using UnityEngine;

public class CrossServerBufferTimer
{
}
