/*
 * Holds boost values per unit type as one Contents per type, each a list of ints indexed by Param.
 * Readers get 0 for any type or parameter the lists do not reach.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BoostData
{
	public enum Param
	{
		Hp,
		Atk,
		Def,
		AtkSpd,
		RecSpd,
		AtkRange,
		Stun,
		Mov,
		Heal,
		DefRatio,
		DamageCut,
		Poison,
		
		Max,
	}
	
	//****************************
	// Nested Types
	//****************************
	[Serializable]
	public class Contents
	{
		public List<int> m_BoostArray = new List<int>();

		/// <summary>
		/// Returns 0 when the list is shorter than the parameter's position: a two-entry list gives
		/// 0 for Def, which is index 2. The indexer itself does no such check.
		/// </summary>
		public int Get(Param param)
		{
			if (m_BoostArray.Count <= (int)param)
			{
				return 0; // 未設定
			}
			return this[param];
		}

		public int this[Param indexer]
		{
			get
			{
				return m_BoostArray[(int)indexer];
			}
			set
			{
				m_BoostArray[(int)indexer] = value;
			}
		}
	}
	
	//****************************
	// Fields
	//****************************
	public List<Contents> m_TypeBoost = new List<Contents>();
	
	/// <summary>
	/// type is 1-based and clamped to 0..GetMaxBoostType() after subtracting 1. Type 1 reads entry
	/// 0, type 0 also reads entry 0, and type 9 reads entry 6.
	/// </summary>
	public int GetType(int type, Param param)
	{
		type = Mathf.Clamp(type - 1, 0, GetMaxBoostType());
		if (m_TypeBoost.Count <= type)
		{
			return 0; // 未設定
		}
		return this[type].Get(param);
	}
	
	public static int GetMaxBoostType()
	{
		return 6;
	}
	//****************************
	// Properties
	//****************************
	public Contents this[int indexer]
	{
		get
		{
			return m_TypeBoost[indexer];
		}
	}
}
