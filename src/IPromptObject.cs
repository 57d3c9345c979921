using UnityEngine;

/// <summary>
/// Prompt objects are placed from two vectors; the optional flag defaults to 0.
/// </summary>
public interface IPromptObject
{
	bool Remove();
	void Set(object strObj, Vector3 v1, Vector3 v2, int flag = 0);
	void Dispose();
}
