/*
 * Adds a Vector2 extension that mirrors a vector across the x axis.
 */
using UnityEngine;

public static class Vector2Extensions
{
	public static Vector2 FlipY(this Vector2 v){
		return new Vector2 (v.x, -v.y);
	}
}
