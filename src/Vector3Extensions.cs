using UnityEngine;

/// <summary>
/// Vector3 helpers that return a changed copy. FlipY negates y, like Vector2Extensions.FlipY;
/// SetX, SetY and SetZ replace one component.
/// </summary>
public static class Vector3Extensions
{
	public static Vector3 FlipY(this Vector3 v)
	{
		return new Vector3(v.x, -v.y, v.z);
	}

	public static Vector3 SetX(this Vector3 v, float x)
	{
		return new Vector3(x, v.y, v.z);
	}

	public static Vector3 SetY(this Vector3 v, float y)
	{
		return new Vector3(v.x, y, v.z);
	}

	public static Vector3 SetZ(this Vector3 v, float z)
	{
		return new Vector3(v.x, v.y, z);
	}
}
