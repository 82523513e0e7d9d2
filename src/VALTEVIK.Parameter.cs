/*
 * Holds serializable battle tuning values grouped into navigation, auto and AI sections, each read
 * through a get-only property. A field's initializer is only the default for a new instance, and
 * values serialized into the asset replace it.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleParameter
{
	[Serializable]
	public class _Navi
	{
		[SerializeField]
		private int m_FrameChangeNavi = 90;

		[SerializeField]
		private int m_CountChangeTarget = 3;

		public int FRAME_CHANGE_NAVI
		{
			get { return m_FrameChangeNavi; }
		}

		public int COUNT_CHANGE_TARGET
		{
			get { return m_CountChangeTarget; }
		}
	}

	[Serializable]
	public class _Auto
	{
		[SerializeField]
		private int m_AllyStartHeal = 80;

		public int ALLY_START_HEAL
		{
			get { return m_AllyStartHeal; }
		}
	}

	[Serializable]
	public class _AI
	{
		[SerializeField]
		private int m_EnemyStartHeal = 60;

		[SerializeField]
		private int m_ViewRange = 110;

		public int ENEMY_START_HEAL
		{
			get { return m_EnemyStartHeal; }
		}

		public int VIEW_RANGE
		{
			get { return m_ViewRange; }
		}
	}

	/// <summary>
	/// A const, so the asset cannot override it as it can the serialized fields below.
	/// </summary>
	public const float NAVI_FRAME_REMEASURE = 90f;

	[SerializeField]
	private _Navi m_Navi;

	[SerializeField]
	private _Auto m_Auto;

	[SerializeField]
	private _AI m_AI;

	[SerializeField]
	private float m_CriticalDamage = 1.5f;

	public float CRITICAL_DAMAGE
	{
		get { return m_CriticalDamage; }
	}

	public _Navi Navi
	{
		get { return m_Navi; }
	}

	public _Auto Auto
	{
		get { return m_Auto; }
	}

	public _AI AI
	{
		get { return m_AI; }
	}
}
