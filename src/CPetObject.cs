/*
 * Pet object that, once added, stops its dynamic unit from computing collisions and sends the
 * unit's move callbacks to MoveState; the other lifecycle overrides only call the base.
 */
using UnityEngine;

public class CPetObject : CGameObject
{
	public CPetObject()
	{
	}

	public override void on_add_object()
	{
		base.on_add_object();

		// Objects without a dynamic unit skip this setup and keep base behaviour.
		if (mDynamicUnit != null)
		{
			mDynamicUnit.dontComputeCollision = true;
			mDynamicUnit.moveListener = new DynamicUnit.MoveListener(this.MoveState);
		}
	}

	public override void OnObjectProperty()
	{
		base.OnObjectProperty();
	}

	public override void OnRemoveObjectBefore(bool bImmediatelyDelete = false)
	{
		base.OnRemoveObjectBefore(bImmediatelyDelete);
	}

	public override void OnRemoveObject()
	{
		base.OnRemoveObject();
	}

	public override void OnMoving()
	{
        base.OnMoving();
	}

	public override void OnLocation()
	{
        base.OnLocation();
	}
}
