/*
 * Windows builds reuse the iOS loader's file-based reading unchanged.
 */
using UnityEngine;

public class StreamWindowsLoader : StreamIOSLoader
{
	/// <summary>
	/// Initializes a new instance of the <see cref="StreamWindowsLoader"/> class.
	/// </summary>
	public StreamWindowsLoader()
		: base()
	{
	}
}
