using UnityEngine;

/// <summary>
/// Integer grid position, for example a map square; Map.ToPosition and Map.ToIntPosition convert
/// it to and from pixels.
/// </summary>
[System.Serializable]
public struct IVector2 : System.IEquatable<IVector2>
{
	public int x;
	public int y;

	public IVector2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static IVector2 zero
	{
		get { return new IVector2(0, 0); }
	}

	/// <summary>
	/// Steps along the axes: |x| + |y|. Example: (2, -3) gives 5.
	/// </summary>
	public int axisDistance
	{
		get { return System.Math.Abs(x) + System.Math.Abs(y); }
	}

	public static IVector2 operator +(IVector2 a, IVector2 b)
	{
		return new IVector2(a.x + b.x, a.y + b.y);
	}

	public static IVector2 operator -(IVector2 a, IVector2 b)
	{
		return new IVector2(a.x - b.x, a.y - b.y);
	}

	/// <summary>
	/// A pixel position moved by a whole offset, floored to whole pixels like Map.ToIntPosition.
	/// </summary>
	public static IVector2 operator +(Vector2 a, IVector2 b)
	{
		return new IVector2(Mathf.FloorToInt(a.x) + b.x, Mathf.FloorToInt(a.y) + b.y);
	}

	public static IVector2 operator *(IVector2 a, int d)
	{
		return new IVector2(a.x * d, a.y * d);
	}

	public static bool operator ==(IVector2 a, IVector2 b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(IVector2 a, IVector2 b)
	{
		return !(a == b);
	}

	public static implicit operator Vector2(IVector2 v)
	{
		return new Vector2(v.x, v.y);
	}

	public bool Equals(IVector2 other)
	{
		return this == other;
	}

	public override bool Equals(object other)
	{
		return other is IVector2 && this == (IVector2)other;
	}

	public override int GetHashCode()
	{
		return (x << 16) ^ y;
	}
}
