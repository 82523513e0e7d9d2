// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUILayoutUtility, GUIUtility and their option/style/content types): state is held, nothing is drawn and no control is ever clicked.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { name = other.name; }

		public string name { get; set; } = string.Empty;
		public static GUIStyle none => new GUIStyle();
	}

	public class GUIContent
	{
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }

		public string text { get; set; } = string.Empty;
		public Texture image { get; set; }
		public string tooltip { get; set; } = string.Empty;
	}

	public class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static bool changed { get; set; }

		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text) => false;
		public static bool Button(Rect position, GUIContent content) => false;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public class GUILayout
	{
		static readonly Stack<Vector2> scrollViews = new Stack<Vector2>();

		public static GUILayoutOption Width(float width) => new GUILayoutOption();
		public static GUILayoutOption Height(float height) => new GUILayoutOption();
		public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
		public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();

		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) => false;
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => false;
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }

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
		public static Rect GetLastRect() => new Rect(0f, 0f, 1f, 1f);
	}

	public class GUIUtility
	{
		public static int hotControl { get; set; }
		public static int keyboardControl { get; set; }

		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Matrix4x4 m = Matrix4x4.TRS(pivotPoint, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-pivotPoint, Quaternion.identity, Vector3.one);
			GUI.matrix = m * GUI.matrix;
		}

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Matrix4x4 m = Matrix4x4.TRS(pivotPoint, Quaternion.identity, new Vector3(scale.x, scale.y, 1f)) * Matrix4x4.TRS(-pivotPoint, Quaternion.identity, Vector3.one);
			GUI.matrix = m * GUI.matrix;
		}
	}
}
