// Stand-in for NGUI's BetterList: a growable list exposing its buffer and size.
using System.Collections.Generic;

public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			T[] newList = new T[buffer == null ? 32 : buffer.Length << 1];
			if (buffer != null) System.Array.Copy(buffer, newList, size);
			buffer = newList;
		}
		buffer[size++] = item;
	}

	public bool Remove(T item)
	{
		if (buffer == null) return false;
		EqualityComparer<T> comp = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i)
		{
			if (comp.Equals(buffer[i], item))
			{
				--size;
				System.Array.Copy(buffer, i + 1, buffer, i, size - i);
				buffer[size] = default(T);
				return true;
			}
		}
		return false;
	}

	public bool Contains(T item)
	{
		if (buffer == null) return false;
		EqualityComparer<T> comp = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i) if (comp.Equals(buffer[i], item)) return true;
		return false;
	}

	public void Clear() { size = 0; }

	/// <summary>
	/// Returns a new copy, empty when size is 0; NGUI's BetterList trims and returns its own
	/// buffer, null when empty.
	/// </summary>
	public T[] ToArray()
	{
		T[] list = new T[size];
		if (size > 0) System.Array.Copy(buffer, list, size);
		return list;
	}
}
