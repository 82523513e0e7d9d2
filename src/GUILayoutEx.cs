/*
 * Provides GUILayout helpers: two scroll-view wrappers that also scroll when the mouse is dragged
 * inside a rectangle, and label, button and group calls that draw with a temporary GUI.color.
 * Because each wrapper's Begin and End call BeginScrollView and EndScrollView, they must be called
 * as a pair around the scrolled content within the same OnGUI pass.
 */
using UnityEngine;

public class GUILayoutEx
{
	private GUILayoutEx() { }

	[System.Serializable]
	public class ScrollViewSpace
	{
		/// <summary>
		/// On next Begin() processing, this value is forcibly assigned to ScrollPosition.
		/// </summary>
		Vector2? newScrollPositionOnNextBegin;
		public Vector2 scrollPosition;

		public bool overrideDragCollision;
		public int dragMouseButtonId;
		public Rect dragCollisionRect;

		Vector2 newScrollPosition;
		public Rect lastDrawnRect;

		public void Begin()
		{
			if (newScrollPositionOnNextBegin.HasValue)
			{
				scrollPosition = newScrollPositionOnNextBegin.Value;
				newScrollPositionOnNextBegin = null;
			}

			newScrollPosition = GUILayout.BeginScrollView(scrollPosition);

			// A position change reported during Repaint is not applied now; it is held as pending
			// and taken by the next Begin, so the rest of this Repaint draws with the position it
			// started with.
			if ((UnityEngine.Event.current.type == EventType.Repaint)
				 && (newScrollPosition != scrollPosition))
			{
				// Changes occur on the next OnGUI.
				newScrollPositionOnNextBegin = newScrollPosition;
				newScrollPosition = scrollPosition;
			}
			else if (UnityEngine.Event.current.type != EventType.ScrollWheel)
			{
				scrollPosition = newScrollPosition;
			}
		}

		public void End()
		{
			GUILayout.EndScrollView();

			//Repaint
			if (UnityEngine.Event.current.type == EventType.Repaint)
			{
				var rect = GUILayoutUtility.GetLastRect();
				// lastDrawnRect is the scroll view's own rectangle, read only during Repaint, when
				// layout rects are final.
				if (rect != lastDrawnRect)
				{
					lastDrawnRect = rect;
					Repaint();
				}
			}

			scrollPosition = newScrollPosition;

			// Unless the caller sets its own dragCollisionRect, a drag is accepted anywhere over
			// the last drawn view.
			if (!overrideDragCollision)
			{
				dragCollisionRect = lastDrawnRect;
			}

			// Drag movement is added after EndScrollView, so it shows up from the next
			// BeginScrollView call.
			if ((UnityEngine.Event.current.type == EventType.MouseDrag)
				 && (UnityEngine.Event.current.button == dragMouseButtonId)
				 && (dragCollisionRect.Contains(UnityEngine.Event.current.mousePosition)))
			{
				scrollPosition.x -= UnityEngine.Event.current.delta.x;
				scrollPosition.y += UnityEngine.Event.current.delta.y;
			}
		}

		void Repaint()
		{
		}
	}

	public class DraggableScrollViewSpace
	{
		public int dragMouseButtonId;
		public Rect rect;
		public Vector2 scollPosition;

		public void Begin()
		{
			scollPosition = GUILayout.BeginScrollView(scollPosition);
		}

		public void End()
		{
			GUILayout.EndScrollView();

			if ((UnityEngine.Event.current.type == EventType.MouseDrag)
				 && (UnityEngine.Event.current.button == dragMouseButtonId)
				 && (rect.Contains(UnityEngine.Event.current.mousePosition)))
			{
				scollPosition.x -= UnityEngine.Event.current.delta.x;
				scollPosition.y += UnityEngine.Event.current.delta.y;
			}
		}
	}

	public static void ColorLabel(string label, Color color, params GUILayoutOption[] options)
	{
		var oldC = GUI.color;
		GUI.color = color;
		GUILayout.Label(label, options);
		GUI.color = oldC;
	}

	public static bool ColorButton(string label, Color color, params GUILayoutOption[] options)
	{
		bool ret;
		var oldC = GUI.color;
		GUI.color = color;
		ret = GUILayout.Button(label, options);
		GUI.color = oldC;
		return ret;
	}

	public static void BeginColorVertical(Color color, GUIStyle style, params GUILayoutOption[] options)
	{
		// GUI.color is restored right after the group begins, so the group's contents draw with
		// the caller's color.
		var oldC = GUI.color;
		GUI.color = color;
		GUILayout.BeginVertical(style, options);
		GUI.color = oldC;
	}

	public static void EndColorVertical()
	{
		GUILayout.EndVertical();
	}

	public static void BeginColorHorizontal(Color color, GUIStyle style, params GUILayoutOption[] options)
	{
		var oldC = GUI.color;
		GUI.color = color;
		GUILayout.BeginHorizontal(style, options);
		GUI.color = oldC;
	}

	public static void EndColorHorizontal()
	{
		GUILayout.EndHorizontal();
	}
}
