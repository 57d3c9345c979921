/*
 * Screen-size helpers: screen height over 640, screen width over 960, and a conversion from screen
 * fractions to pixel positions.
 */
using UnityEngine;

public class SelfAdaptive
{
	public static float Scale
	{
		get
		{
			float height = Screen.height;
			return height / 640;
		}
	}

	public static float Hscale
	{
		get
		{
			return Scale;
		}
	}

	public static float Wscale
	{
		get
		{
			float width = Screen.width;
			return width / 960f;
		}
	}

	public static Vector3 Position(float w, float h)
	{
		Vector3 vec3 = Vector3.zero;
		// w and h are fractions of the screen, e.g. (0.5, 0.5) on a 960×640 screen gives (480,
		// 320, 0).
		vec3.x = w * Screen.width;
		vec3.y = h * Screen.height;
		vec3.z = 0;
		return vec3;
	}
}
