using UnityEngine;

public class TaskTrack
{
}
