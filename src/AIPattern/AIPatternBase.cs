/*
 * Serializable building blocks of an AI pattern: a selection weight, an AI type id, an action with
 * a packed parameter block, a looping effect, and a repeat range that yields a count.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace AIPattern
{
	public abstract class AIPatternBase
	{
	}
	
	public class AISelectType : AIPatternBase
	{
		public Byte m_Select = 1; // 抽選確率.
	}

	[Serializable]
	public class AIType : AIPatternBase
	{
		public int m_AIType = -1;
	}
	
	/// <summary>
	/// Explicit layout overlays the narrow fields on the two public ints: skillId and maxUse occupy
	/// bytes 0 to 2 of int0, skillFrame spans bytes 3 and 4 across both ints, and skillRange is
	/// byte 5 inside int1, so the getters read slices of int0 and int1.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Explicit)]
	public struct ActionData
	{
		[FieldOffset(0)]
		private short skillId;  // スキルID.
		[FieldOffset(0)]
		public int int0;
		
		[FieldOffset(2)]
		private sbyte maxUse; // 使用上限数.
		
		[FieldOffset(3)]
		private short skillFrame;
		
		[FieldOffset(4)]
		public int int1;

		[FieldOffset(5)]
		private sbyte skillRange;

		public int GetSkillId()
		{
			return skillId;
		}
		public int GetMaxUse()
		{
			return maxUse;
		}
		public int GetSkillFrame()
		{
			return skillFrame;
		}
		public int GetSkillRange()
		{
			return skillRange;
		}
	}
	
	[Serializable]
	public class AIData : AIPatternBase
	{
		public AIAction.Type m_Action;
		public AIAction.Type GetAction()
		{
			return m_Action;
		}
		public ActionData m_ComParam;
		public ActionData GetComParam()
		{
			return m_ComParam;
		}
	}
	[Serializable]
	public class AIEffect: AIPatternBase
	{
		public int m_LoopEffectId = -1;
		public string m_LoopEffectName = "idle";
	}
	public class AIParameter : AIPatternBase
	{
	}
	[Serializable]
	public class AIRepeat : AIPatternBase
	{
		public int m_RepeatStart = 1;
		public int m_RepeatEnd = 1;
		public int GetRepeatCount()
		{
			if(m_RepeatStart == m_RepeatEnd) {
				return m_RepeatStart;
			} else {
				// Integer Random.Range excludes its maximum, so the +1 makes m_RepeatEnd
				// reachable: start 2 and end 4 return 2, 3 or 4.
				return UnityEngine.Random.Range(m_RepeatStart, m_RepeatEnd+1);
			}
		}
	}
}
