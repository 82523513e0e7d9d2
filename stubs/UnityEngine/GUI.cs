// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUILayoutUtility, GUIUtility, GUILayoutOption, GUIStyle): state is held, nothing is drawn and no control is ever clicked.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public class GUIStyle
	{
		public string name { get; set; } = string.Empty;
	}

	public class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		/// <summary>
		/// This stub always gives false because no click ever happens, while Unity gives true on
		/// the frame the button is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) => false;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public class GUILayout
	{
		static readonly Stack<Vector2> scrollViews = new Stack<Vector2>();

		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) => false;

		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			scrollViews.Push(scrollPosition);
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			if (scrollViews.Count > 0) scrollViews.Pop();
		}
	}

	public class GUILayoutUtility
	{
		/// <summary>
		/// This stub always gives a fixed 1 by 1 rect, while Unity gives the rect of the last
		/// layout control.
		/// </summary>
		public static Rect GetLastRect() => new Rect(0f, 0f, 1f, 1f);
	}

	public class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Matrix4x4 m = Matrix4x4.TRS(pivotPoint, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-pivotPoint, Quaternion.identity, Vector3.one);
			GUI.matrix = m * GUI.matrix;
		}
	}
}
