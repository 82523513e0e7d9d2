/*
 * Adds List and array extension methods for swapping, bounds checks, predicate searches and
 * picking a best element. Every FindBest variant goes through FindBestInfo, which scores each
 * element once with a caller-supplied delegate and returns the element, its index and its score
 * together. The wrappers each pick one of those values and fall back to default, default or -1 on
 * an empty list.
 */
using UnityEngine;
using System.Collections.Generic;				

public static class ListExtension {
	/// <summary>
	/// 指定したインデックスの値を入れ替える
	/// </summary>
	/// <param name="self">List</param>
	/// <param name="index1">入れ替え対象のインデックス１</param>
	/// <param name="index2">入れ替え対象のインデックス２</param>
	/// <usage>list.SwapIndex(Index1, Index2);</usage>
	static public void SwapIndex<T>( this List<T> self, int index1, int index2 ) { T temp = self[ index1 ]; self[ index1 ] = self[ index2 ]; self[ index2 ] = temp; }
	
	/// <summary>
	/// 指定したインデックスがリスト範囲内にあるかの確認
	/// </summary>
	/// <usage>bool result = list.IsValidIndex(Index1);</usage>
	static public bool IsValidIndex<T>( this List<T> self, int index ) { return ( 0 <= index && index < self.Count ); }
	
	/// <summary>
	/// Stops at the first element that matches; an empty list gives false.
	/// </summary>
	public static bool TrueForAny<T>( this List<T> self, System.Predicate<T> match ) { foreach ( T t in self ) { if ( match( t ) )return true; } return false; }
	/// <summary>
	/// Returns indices in ascending order; with no match the array is empty, not null.
	/// </summary>
	public static int[] FindAllIndex<T>( this List<T> self, System.Predicate<T> match ) { List<int> list = new List<int>(); for ( int ii = 0, iMax = self.Count; ii < iMax; ii++ ) { if ( match( self[ii] ) )list.Add( ii ); } return list.ToArray(); }
	
	/// <summary>
	/// Result of FindBestInfo: the chosen element, its position in the list and the score the
	/// delegate gave it.
	/// </summary>
	public class BestInfo<TPriority, TSource>
	{
		public TSource element;
		public int index;
		public TPriority priority;

		public BestInfo( TSource element, int index, TPriority priority )
		{
			this.element = element;
			this.index = index;
			this.priority = priority;
		}
	}

	public delegate TPriority PriorityCaicuator<TPriority, TSource>( TSource source ) where TPriority : System.IComparable;
	public static TSource FindBest<TPriority, TSource>( this List<TSource> self, PriorityCaicuator<TPriority, TSource> priorityCalcuator, bool biggerIsBetter )
		where TPriority : System.IComparable
	{
		BestInfo<TPriority, TSource> info = self.FindBestInfo( priorityCalcuator, biggerIsBetter );
		// An empty list yields default(TSource), which for reference types cannot be told apart
		// from a null element that won.
		return ( info == null ) ? default( TSource ) : info.element;
	}
	public static TPriority FindBestPriority<TPriority, TSource>( this List<TSource> self, PriorityCaicuator<TPriority, TSource> priorityCalcuator, bool biggerIsBetter )
		where TPriority : System.IComparable
	{
		BestInfo<TPriority, TSource> info = self.FindBestInfo( priorityCalcuator, biggerIsBetter );
		return ( info == null ) ? default( TPriority ) : info.priority;
	}
	public static int FindBestIndex<TPriority, TSource>( this List<TSource> self, PriorityCaicuator<TPriority, TSource> priorityCalcuator, bool biggerIsBetter )
		where TPriority : System.IComparable
	{
		BestInfo<TPriority, TSource> info = self.FindBestInfo( priorityCalcuator, biggerIsBetter );
		return ( info == null ) ? -1 : info.index;
	}
	/// <summary>
	/// Calls the delegate once per element and keeps a running best; the first element seeds it, so
	/// a one-element list returns that element without any comparison.
	/// </summary>
	public static BestInfo<TPriority, TSource> FindBestInfo<TPriority, TSource>( this List<TSource> self, PriorityCaicuator<TPriority, TSource> priorityCalcuator, bool biggerIsBetter )
		where TPriority : System.IComparable
	{
		// Null here is what the three wrappers test for to choose their fallback values.
		if ( self.Count <= 0 )return null;
		int i_ = 0;
		TPriority priority_ = priorityCalcuator( self[0] );
		for( int ii = 1; ii < self.Count; ++ii )
		{
			TPriority rating = priorityCalcuator( self[ii] );
			if ( biggerIsBetter )
			{
				// Comparison is strict, so on ties the earliest index is kept. Example: scores 3,
				// 7, 7, 2 with biggerIsBetter give index 1, priority 7; with it false they give
				// index 3, priority 2.
				if ( 0 < rating.CompareTo( priority_ ) )
				{
					priority_ = rating;
					i_ = ii;
				}
			}
			else
			{
				if ( rating.CompareTo( priority_ ) < 0 )
				{
					priority_ = rating;
					i_ = ii;
				}
			}
		}
		return new BestInfo<TPriority, TSource>( self[i_], i_, priority_ );
	}
}

/// <summary>
/// Array counterparts of the List helpers, plus small searches written as plain loops.
/// </summary>
public static class ArrayExtension {

	/// <summary>
	/// 指定したインデックスの値を入れ替える
	/// </summary>
	/// <param name="self">Array</param>
	/// <param name="index1">入れ替え対象のインデックス１</param>
	/// <param name="index2">入れ替え対象のインデックス２</param>
	/// <usage>array.SwapIndex(Index1, Index2);</usage>
	static public void SwapIndex<T>( this T[] self, int index1, int index2 ) { T temp = self[ index1 ]; self[ index1 ] = self[ index2 ]; self[ index2 ] = temp; }
	public static bool TrueForAll<T>( this T[] self, System.Predicate<T> predicate ) { foreach ( T t in self ) { if ( !predicate( t ) )return false; } return true; }

	public static List<T> ToList<T>( this T[] self ) { List<T> list = new List<T>(); foreach( T t in self )list.Add( t ); return list; }

	/// <summary>
	/// 指定したインデックスが配列範囲内にあるかの確認
	/// </summary>
	/// <usage>bool result = array.IsValidIndex(Index1);</usage>
	static public bool IsValidIndex<T>( this T[] self, int index ) { return ( 0 <= index && index < self.Length ); }

	/// <summary>
	/// Returns default(T) when nothing matches, so a matching default value and no match look the
	/// same.
	/// </summary>
	static public T Find<T>( this T[] self, System.Predicate<T> predicate ) { foreach ( T t in self ) { if ( predicate( t ) )return t; } return default( T ); }

	static public T[] FindAll<T>( this T[] self, System.Predicate<T> predicate ) { List<T> list = new List<T>(); foreach ( T t in self ) { if ( predicate( t ) )list.Add( t ); } return list.ToArray(); }

	public static bool Containts<T>( this T[] self, T value ) { foreach ( T t in self ) { if ( t.Equals( value ) )return true; } return false; }

	/// <summary>
	/// Uses the element's Equals, so the first element equal to value wins; -1 means not found.
	/// </summary>
	public static int IndexOf<T>( this T[] self, T value ) { for ( int ii = 0, iMax = self.Length; ii < iMax; ii++ ) { if ( self[ii].Equals( value ) )return ii; } return -1; }
}
