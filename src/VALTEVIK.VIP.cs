/*
 * Holds the VIP targeting view angle with the same 16-bit derived values as
 * BattleDefenceParameter. With the default 4096, DEG_MAX_TARGET is 61440 and DEG_TARGET is 8192.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleVipParameter
{
	[SerializeField]
	private int m_ViewAngle = 4096;

// Properties
	public int DEG_MIN_TARGET
	{
		get { return m_ViewAngle; }
	}

	public int DEG_MAX_TARGET
	{
		get { return (0x10000 - m_ViewAngle) & 0xFFFF; }
	}

	public int DEG_TARGET
	{
		get { return (m_ViewAngle << 1) & 0xFFFF; }
	}
}
