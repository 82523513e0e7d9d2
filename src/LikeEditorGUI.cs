/*
 * Draws filled rectangles and lines in immediate-mode GUI by stretching one cached 1x1 white
 * texture and tinting it with GUI.color.
 */
using UnityEngine;

public sealed class LikeEditorGUI
{
	private static Texture2D whiteTexture;

	public static void DrawRect(Rect rect, Color color)
	{
		GenerateWhiteTexture();
		// Multiplying by the current GUI.color keeps any enclosing tint, so red drawn under a
		// half-alpha GUI.color comes out half transparent.
		color *= GUI.color;
		Color oldColor = GUI.color;
		GUI.color = color;
		GUI.DrawTexture(rect, whiteTexture);
		GUI.color = oldColor;
	}

	public static void DrawLine(Vector2 pointA, Vector2 pointB)
	{
		DrawLine(pointA, pointB, GUI.contentColor, 1f);
	}

	public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color)
	{
		DrawLine(pointA, pointB, color, 1f);
	}

	public static void DrawLine(Vector2 pointA, Vector2 pointB, float width)
	{
		DrawLine(pointA, pointB, GUI.color, width);
	}

	public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color, float width)
	{
		GenerateWhiteTexture();
		Matrix4x4 matrix = GUI.matrix;
		Color oldColor = GUI.color;
		float angle = (Mathf.Atan2(pointB.y - pointA.y, pointB.x - pointA.x) * 180f / Mathf.PI);
		if (float.IsNaN(angle))
			return;
		var length = (pointB - pointA).magnitude;
		// Very short segments are still drawn one pixel long.
		if (length < 1f)
			length = 1f;

		GUIUtility.RotateAroundPivot(angle, pointA + new Vector2(0f, width * 0.5f));
		// Rotating around a point half a width below pointA and then shifting up by half a width
		// centres the strip on the segment. Both the matrix and the color are restored afterwards.
		GUI.matrix = Matrix4x4.TRS(new Vector2(0f, width * -0.5f), Quaternion.identity, Vector3.one) * GUI.matrix;
		GUI.color = color;
		GUI.DrawTexture(new Rect(pointA.x, pointA.y, length, width), whiteTexture);
		GUI.matrix = matrix;
		GUI.color = oldColor;
	}

	private static void GenerateWhiteTexture()
	{
		if (whiteTexture != null)
			return;

		whiteTexture = new Texture2D(1, 1);
		whiteTexture.SetPixel(0, 0, Color.white);
		whiteTexture.Apply(true, true);
	}
}
