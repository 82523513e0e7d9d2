/*
 * Groups one AI pattern entry (action, type, effect, selection weight, enable flag), and a
 * sequence of such entries with its repeat range and transition rules.
 */
namespace AIPattern
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	[Serializable]
	public class AIPatternData
	{
		public bool m_IsEnable = true;
		public bool IsEnable()
		{
			return m_IsEnable;
		}
		public AISelectType m_SelectType = new AISelectType();
		public AIData m_Data = new AIData();

		public AIData GetData()
		{
			return m_Data;
		}
		public AIType m_Type = new AIType();
		public AIEffect	m_Effect = new AIEffect();
		public List<AIParameter> m_ParamList = new List<AIParameter>();
	}
	
	[Serializable]
	public class AIPatternDataList
	{
		public int m_SeqId;

		public int m_StateType;
		public List<AIPatternData> m_AIPattenData = new List<AIPatternData>();
		public AIRepeat m_Repeat = new AIRepeat();
		public AIPatternTransit m_Transit = new AIPatternTransit();

		public int GetSeqId()
		{
			return m_SeqId;
		}

		/// <summary>
		/// Delegates to AIRepeat, so when start and end differ each call may return a different
		/// random count.
		/// </summary>
		public int GetRepeatCount()
		{
			return m_Repeat.GetRepeatCount();
		}
		public AIPatternTransit GetTransit()
		{
			return m_Transit;
		}
		public StateType.Type GetStateType()
		{
			// The stored int is cast straight to the enum, so the data holds the enum's numeric
			// value.
			return (StateType.Type)m_StateType;
		}
		public bool IsStateType(StateType.Type stateType)
		{
			return GetStateType() == stateType;
		}
	}
}
