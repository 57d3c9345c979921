/*
 * A page that uses the NationInfoSubUI cooldown behaviour unchanged.
 */
using UnityEngine;

public class NationInfoShop : NationInfoSubUI
{
	public NationInfoShop(GameObject go) : base(go)
	{
	}
}
