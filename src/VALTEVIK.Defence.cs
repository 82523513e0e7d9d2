/*
 * Holds the search interval, view angle and view range set in the inspector for defence targeting,
 * exposed read-only together with values derived from them.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleDefenceParameter
{
	[SerializeField]
	private int m_SearchInterval = 60;

	[SerializeField]
	private int m_ViewAngle = 21845;

	[SerializeField]
	private int m_ViewRange = 200;

// Properties
	public int SEARCH_INTERVAL
	{
		get { return m_SearchInterval; }
	}

	public int DEG_MIN_TARGET
	{
		get { return m_ViewAngle; }
	}

	/// <summary>
	/// Gives the angle's complement in 16-bit units, masked so that an angle of 0 gives 0 instead
	/// of 0x10000. DEG_TARGET doubles the angle, so an angle of 1000 gives 64536 here and 2000
	/// there.
	/// </summary>
	public int DEG_MAX_TARGET
	{
		get { return (0x10000 - m_ViewAngle) & 0xFFFF; }
	}

	public int DEG_TARGET
	{
		get { return (m_ViewAngle << 1) & 0xFFFF; }
	}

	public int VIEW_RANGE
	{
		get { return m_ViewRange; }
	}

	public int SQR_VIEW_RANGE
	{
		get { return VIEW_RANGE * VIEW_RANGE; }
	}
}
