/*
 * Classifies a point against a Rect into one of nine regions: inside, beside an edge, or
 * diagonally past a corner. The tests use GUI coordinates, where y grows downward, so "top" means
 * y below yMin.
 */
using UnityEngine;

namespace UnityUtility.RectInGUI
{
	public static class RectInGUIUtility
	{
		public enum Region
		{
			TopLeft, TopCenter, TopRight,
			MiddleLeft, MiddleCenter, MiddleRight,
			BottomLeft, BottomCenter, BottomRight,
		}

		public static Region RegionOf(this Rect rect, Vector2 point)
		{
			// Vertical position is checked first, then horizontal. For rect (0, 0, 100, 50), point
			// (120, -5) is TopRight and (50, 50) is MiddleCenter, because a point exactly on an
			// edge counts as inside.
			if (rect.IsOverTopEdge(point))
			{
				if (rect.IsOverLeftEdge(point))
				{
					return Region.TopLeft;
				}
				else if (rect.IsOverRightEdge(point))
				{
					return Region.TopRight;
				}
				else
				{
					return Region.TopCenter;
				}
			}
			else if (rect.IsOverBotomEdge(point))
			{
				if (rect.IsOverLeftEdge(point))
				{
					return Region.BottomLeft;
				}
				else if (rect.IsOverRightEdge(point))
				{
					return Region.BottomRight;
				}
				else
				{
					return Region.BottomCenter;
				}
			}
			else
			{
				if (rect.IsOverLeftEdge(point))
				{
					return Region.MiddleLeft;
				}
				else if (rect.IsOverRightEdge(point))
				{
					return Region.MiddleRight;
				}
				else
				{
					return Region.MiddleCenter;
				}
			}
		}

		public static bool IsOverTopEdge(this Rect rect, Vector2 point)
		{
			return point.y < rect.yMin;
		}

		public static bool IsOverBotomEdge(this Rect rect, Vector2 point)
		{
			return rect.yMax < point.y;
		}

		public static bool IsOverLeftEdge(this Rect rect, Vector2 point)
		{
			return point.x < rect.xMin;
		}

		public static bool IsOverRightEdge(this Rect rect, Vector2 point)
		{
			return rect.xMax < point.x;
		}

		/// <summary>
		/// Corner tests require both edge tests to pass, so a point past only one edge returns
		/// false here.
		/// </summary>
		public static bool IsOverUpperRightEdge(this Rect rect, Vector2 point)
		{
			return rect.IsOverTopEdge(point) && rect.IsOverRightEdge(point);
		}

		public static bool IsOverUpperLeftEdge(this Rect rect, Vector2 point)
		{
			return rect.IsOverTopEdge(point) && rect.IsOverLeftEdge(point);
		}

		public static bool IsOverBottomRightEdge(this Rect rect, Vector2 point)
		{
			return rect.IsOverBotomEdge(point) && rect.IsOverRightEdge(point);
		}

		public static bool IsOverBottomLeftEdge(this Rect rect, Vector2 point)
		{
			return rect.IsOverBotomEdge(point) && rect.IsOverLeftEdge(point);
		}
	}
}
