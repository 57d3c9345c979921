/*
 * Plain data holder with two string fields and one integer field.
 */
using UnityEngine;

public class TeamOrSignal
{
    public string item;
    public string itemU;
    public int type;
}
