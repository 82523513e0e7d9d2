/*
 * Rotates 2D vectors counterclockwise by radians, optionally about a center by shifting it to the
 * origin and back.
 */
using UnityEngine;

public static class VectorExtention {
	public static Vector2 Rotate(this Vector2 self, float angle) {
		float sin=Mathf.Sin(angle), cos = Mathf.Cos(angle);
		return RotateInternal(self, sin, cos);
	}
	static Vector2 RotateInternal(Vector2 v, float sin, float cos) {
		return new Vector2( cos * v.x - sin * v.y, cos * v.y + sin * v.x );
	}
	public static Vector2 Rotate( this Vector2 self, float angle, Vector2 center ) {
		Vector2 t = self - center;
		t = Rotate( t, angle );
		return t + center;
	}
}
