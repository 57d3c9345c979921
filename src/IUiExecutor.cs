using UnityEngine;

/// <summary>
/// UI executors expose an integer type flag, and OnClick reports handling as a bool.
/// </summary>
internal interface IUiExecutor
{
	int TYPEFLAG
	{
		get;
	}
	bool OnClick(GameObject sender, object parm);
	void Dispose();
}
