/*
 * Maps an RSP value to seconds through a piecewise-linear curve of three points, Bottom, Middle
 * and Top, each pairing an RSP with a Sec. Clamp makes RSP rise strictly from point to point,
 * which GetSecond needs for a nonzero divisor.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ArenaSpPointArrange
{
	[System.Serializable]
	public class Point
	{
		public	int	m_RSP;
		public	int m_Sec;
		
		public Point Clone()
		{
			Point	clone	= (Point)MemberwiseClone();
			
			return	clone;
		}
		
		public	int RSP { get { return m_RSP; } set { m_RSP = value; } }
		public	int Sec { get { return m_Sec; } set { m_Sec = value; } }
	}
	
	public	enum PointType
	{
		Bottom,
		Middle,
		Top,
		Max
	}
	
	public	List<Point> m_PointList	= new List<Point>();
	
	public	ArenaSpPointArrange()
	{
		Create();
	}
	
	private void Create()
	{
		for(int i = 0; i < (int)PointType.Max; i++)
		{
			m_PointList.Add(new Point());
		}
	}
	
	/// <summary>
	/// Replaces the list instead of filling it, because after MemberwiseClone the clone's list is
	/// still the source's list.
	/// </summary>
	private void Copy(ArenaSpPointArrange copy)
	{
		m_PointList	= new List<Point>();
		
		foreach(var data in copy.m_PointList)
		{
			m_PointList.Add(data.Clone());
		}
	}
	
	public int Count
	{
		get
		{
			return	m_PointList.Count;
		}
	}
	
	public Point	this[PointType indexer]
	{
		get
		{
			return	m_PointList[(int)indexer];
		}
		
		set
		{
			m_PointList[(int)indexer]	= value;
		}
	}
	
	public Point	this[int indexer]
	{
		get
		{
			return	m_PointList[(int)indexer];
		}
	}
	
	public ArenaSpPointArrange Clone()
	{
		ArenaSpPointArrange	clone	= (ArenaSpPointArrange)MemberwiseClone();
							clone.Copy(this);
		
		return	clone;
	}
	
	/// <summary>
	/// With RSP 0, 100, 200 and Sec 30, 20, 10, an rsp of 150 first matches at i = 2 and gives
	/// Lerp(20, 10, 0.5) = 15. Values outside 0..200 are clamped to an end point first.
	/// </summary>
	public int GetSecond(int rsp)
	{
		rsp	= Mathf.Clamp(rsp, this[0].RSP, this[m_PointList.Count - 1].RSP);
		
		for(int i = 1; i < m_PointList.Count; i++)
		{
			if(rsp <= this[i].RSP)
			{
				Point prevPoint	= this[i - 1];
				Point lasePoint	= this[i];
				
				return	(int)Mathf.Lerp((float)prevPoint.Sec, (float)lasePoint.Sec, (float)(rsp - prevPoint.RSP) / (float)(lasePoint.RSP - prevPoint.RSP));
			}
		}
		
		return	m_PointList[(int)PointType.Bottom].Sec;
	}
	
	/// <summary>
	/// Keeps Bottom RSP within 0..999 and the last Sec within 1..99. The forward pass lifts RSP 50,
	/// 50, 40 to 50, 51, 52, and the backward pass lifts Sec 3, 5, 5 to 7, 6, 5.
	/// </summary>
	public void Clamp()
	{
		this[PointType.Bottom].RSP	= Mathf.Clamp(this[PointType.Bottom].RSP, 0, 999);
		this[m_PointList.Count - 1].Sec		= Mathf.Clamp(this[m_PointList.Count - 1].Sec, 1, 99);
		
		for(int i = 0; i < m_PointList.Count - 1; i++)
		{
			Point prevPoint	= this[i + 0];
			Point	nextPoint	= this[i + 1];
			
			if(prevPoint.m_RSP >= nextPoint.m_RSP)
			{
				nextPoint.m_RSP	= prevPoint.m_RSP + 1;
			}
		}
		
		for(int i = m_PointList.Count - 2; i >= 0; i--)
		{
			Point prevPoint	= this[i + 0];
			Point	nextPoint	= this[i + 1];
			
			if(prevPoint.m_Sec <= nextPoint.m_Sec)
			{
				prevPoint.m_Sec	= nextPoint.m_Sec + 1;
			}
		}
	}
}
