/*
 * Picks the boost table for the current context and reads a type boost from it. m_BoostData is
 * indexed by BoostType, with entry 0 for Battle and entry 1 for Arena, and a missing table gives
 * 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BoostManager
{
	public enum BoostType
	{
		Battle,
		Arena,
	}
	
	public List<BoostData> m_BoostData = new List<BoostData>();
	
	//****************************
	// Public Methods
	//****************************
	public int GetTypeBoost(int type, BoostData.Param param)
	{
		return GetTypeBoost(GetBoostType(), type, param);
	}
	
	public int GetTypeBoost(BoostType boostType, int type, BoostData.Param param)
	{
		if (m_BoostData.Count <= (int)boostType)
		{
			return 0; // 未設定
		}
		return this[boostType].GetType(type, param);
	}
	
	/// <summary>
	/// Arena is chosen only when GlobalObject exists, no HomeManager singleton exists and
	/// playerInfo.isArenaBattle is set. Every other case uses Battle.
	/// </summary>
	private BoostType GetBoostType()
	{
		GlobalObject globalObject = GlobalObject.instance;
		if( globalObject == null )	return BoostType.Battle;
		
		if (CYSAREX.Singleton<HomeManager>.IsExist())
			return BoostType.Battle;
		
		if (globalObject.playerInfo.isArenaBattle)
			return BoostType.Arena;

		return BoostType.Battle;
	}
	
	//****************************
	// Public Static Methods
	//****************************
	
	public static string GetBinName()
	{
		return "&UnitDataBin/BoostList";
	}
	//****************************
	// Properties
	//****************************
	private BoostData this[BoostType boostType]
	{
		get
		{
			return m_BoostData[(int)boostType];
		}
	}
}
