/*
 * Declares the empty class UIMan, which has no members or state.
 */
using UnityEngine;

public class UIMan
{
}
