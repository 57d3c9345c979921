using UnityEngine;

public class SequenceManager
{
}
