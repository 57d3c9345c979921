/*
 * Reparents a game object under the transform at a chosen index of mParentTransList, gives it this
 * object's layer, and resets its local position, rotation and scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class MulitAttachmentPoint : MonoBehaviour {
	public List<Transform> mParentTransList = new List<Transform>();

	public bool Attach(int fIndex, GameObject go)
	{
		if(go == null)
		{
			LogSystem.LogWarning("[Attach]::go is null");
			return false;
		}

		// fIndex must be a valid index into mParentTransList.
		go.transform.parent = mParentTransList[fIndex];
		NGUITools.SetLayer(go, this.gameObject.layer);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return true;
	}
}
