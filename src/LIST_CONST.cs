using UnityEngine;

public class LIST_CONST
{
}
