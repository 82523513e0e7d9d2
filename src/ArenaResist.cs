/*
 * Stores per-category damping percentages in DampingEffect wrappers of five ints.
 * ArenaResistSkillAttack and ArenaResistParalyze each declare their own wrapper type, the eight
 * parameter-up types share ArenaResistBase, and ArenaResistParamDown gathers those eight. Every
 * ratio getter clamps the category to slots 0..4 and multiplies the stored percent by 0.01. Each
 * Clone rebuilds the wrapped array, so a clone can be edited apart from its source.
 */
using UnityEngine;

[System.Serializable]
public class ArenaResistSkillAttack
{
	[System.Serializable]
	public class DampingEffect
	{
		/// <summary>
		/// Five percent values, one per clamped category slot.
		/// </summary>
		public	int[] m_Array = new int[5];
		
		/// <summary>
		/// MemberwiseClone alone would keep the same array reference, so the array is rebuilt at
		/// the source's length and copied item by item.
		/// </summary>
		public DampingEffect Clone()
		{
			DampingEffect	clone	= (DampingEffect)MemberwiseClone();
			int				length	= m_Array.Length;
			
			clone.m_Array			= new int[length];
			
			for(int i = 0; i < length; i++)
			{
				clone.m_Array[i]	= m_Array[i];
			}
			
			return	clone;
		}
		
		/// <summary>
		/// Reports the stored array's length rather than a fixed five.
		/// </summary>
		public	int	Length	{ get { return m_Array.Length; } }
		
		/// <summary>
		/// Reads and writes the live array, so setting an index changes this resist object
		/// directly. Indexes outside the array throw.
		/// </summary>
		public	int	this[int indexer]
		{
			get
			{
				return	m_Array[indexer];
			}
			
			set
			{
				m_Array[indexer]	= value;
			}
		}
	}
	
	public	DampingEffect	m_DampingEffect	= new DampingEffect();
	
	public ArenaResistSkillAttack Clone()
	{
		ArenaResistSkillAttack	clone	= (ArenaResistSkillAttack)MemberwiseClone();
								clone.m_DampingEffect	= clone.m_DampingEffect.Clone();
		
		return	clone;
	}
	
	/// <summary>
	/// Casts the category to int and clamps it to 0..4, so any category past 4 reads slot 4 and any
	/// negative one reads slot 0. A stored 40 yields 0.4.
	/// </summary>
	public float GetDampingEffectRatio(Skill.TargetCategory type)
	{
		int	index	= Mathf.Clamp((int)type, 0, 4);
		
		return	(float)m_DampingEffect[index] * 0.01f;
	}
	
	/// <summary>
	/// Returns the same wrapper instance, not a copy, so edits through it change this object.
	/// </summary>
	public DampingEffect _DampingEffect { get { return m_DampingEffect; } }
}

/// <summary>
/// Shared body of the eight parameter-up resist classes; each subclass only adds a typed Clone.
/// </summary>
[System.Serializable]
public class ArenaResistBase
{
	[System.Serializable]
	public class DampingEffect
	{
		public	int[] m_array = new int[5];
		
		public DampingEffect Clone()
		{
			DampingEffect	clone	= (DampingEffect)MemberwiseClone();
			int				length	= m_array.Length;
			
			clone.m_array			= new int[length];
			
			for(int i = 0; i < length; i++)
			{
				clone.m_array[i]	= m_array[i];
			}
			
			return	clone;
		}
		
		public	int	Length	{ get { return m_array.Length; } }
		
		public	int	this[int indexer]
		{
			get
			{
				return	m_array[indexer];
			}
			
			set
			{
				m_array[indexer]	= value;
			}
		}
	}
	
	public	DampingEffect	m_dampingEffect	= new DampingEffect();
	
	/// <summary>
	/// MemberwiseClone keeps the runtime subclass type, which lets each subclass cast the result
	/// back to itself. The damping array is then replaced with a fresh copy.
	/// </summary>
	protected ArenaResistBase BaseClone()
	{
		ArenaResistBase	clone	= (ArenaResistBase)MemberwiseClone();
						clone.m_dampingEffect	= clone.m_dampingEffect.Clone();
		
		return	clone;
	}
	
	/// <summary>
	/// Same clamping and percent scaling as the skill-attack version, here on m_dampingEffect. A
	/// stored 25 in slot 2 gives 0.25.
	/// </summary>
	public float GetDampingEffectRatio(Skill.TargetCategory type)
	{
		int	index	= Mathf.Clamp((int)type, 0, 4);
		
		return	(float)m_dampingEffect[index] * 0.01f;
	}
	
	public DampingEffect _DampingEffect { get { return m_dampingEffect; } }
}

[System.Serializable]
public class ArenaResistHpUp : ArenaResistBase
{
	/// <summary>
	/// The cast holds because BaseClone's member-wise copy is an ArenaResistHpUp whenever this
	/// object is one; the seven sibling classes follow the same pattern.
	/// </summary>
	public ArenaResistHpUp Clone()
	{
		ArenaResistHpUp	clone	= (ArenaResistHpUp)BaseClone();
		
		return	clone;
	}
}

[System.Serializable]
public class ArenaResistAtkUp : ArenaResistBase
{
	public ArenaResistAtkUp Clone()
	{
		ArenaResistAtkUp	clone	= (ArenaResistAtkUp)BaseClone();
		
		return	clone;
	}
}

[System.Serializable]
public class ArenaResistAspUp : ArenaResistBase
{
	public ArenaResistAspUp Clone()
	{
		ArenaResistAspUp	clone	= (ArenaResistAspUp)BaseClone();
		
		return	clone;
	}
}

[System.Serializable]
public class ArenaResistRngUp : ArenaResistBase
{
	public ArenaResistRngUp Clone()
	{
		ArenaResistRngUp	clone	= (ArenaResistRngUp)BaseClone();
		
		return	clone;
	}
}

[System.Serializable]
public class ArenaResistRspUp : ArenaResistBase
{
	public ArenaResistRspUp Clone()
	{
		ArenaResistRspUp	clone	= (ArenaResistRspUp)BaseClone();
		
		return	clone;
	}
}

[System.Serializable]
public class ArenaResistSpdUp : ArenaResistBase
{
	public ArenaResistSpdUp Clone()
	{
		ArenaResistSpdUp	clone	= (ArenaResistSpdUp)BaseClone();
		
		return	clone;
	}
}

[System.Serializable]
public class ArenaResistDefUp : ArenaResistBase
{
	public ArenaResistDefUp Clone()
	{
		ArenaResistDefUp	clone	= (ArenaResistDefUp)BaseClone();
		
		return	clone;
	}
}

[System.Serializable]
public class ArenaResistMspUp : ArenaResistBase
{
	public ArenaResistMspUp Clone()
	{
		ArenaResistMspUp	clone	= (ArenaResistMspUp)BaseClone();
		
		return	clone;
	}
}

/// <summary>
/// Same layout as ArenaResistSkillAttack, but with its own nested DampingEffect type, so wrappers
/// cannot be passed between the two classes.
/// </summary>
[System.Serializable]
public class ArenaResistParalyze
{
	[System.Serializable]
	public class DampingEffect
	{
		public	int[] m_Array = new int[5];
		
		public DampingEffect Clone()
		{
			DampingEffect	clone	= (DampingEffect)MemberwiseClone();
			int				length	= m_Array.Length;
			
			clone.m_Array			= new int[length];
			
			for(int i = 0; i < length; i++)
			{
				clone.m_Array[i]	= m_Array[i];
			}
			
			return	clone;
		}
		
		public	int	Length	{ get { return m_Array.Length; } }
		
		public	int	this[int indexer]
		{
			get
			{
				return	m_Array[indexer];
			}
			
			set
			{
				m_Array[indexer]	= value;
			}
		}
	}
	
	public	DampingEffect	m_DampingEffect	= new DampingEffect();
	
	/// <summary>
	/// Member-wise copy first, then a fresh damping array, as in the skill-attack resist.
	/// </summary>
	public ArenaResistParalyze Clone()
	{
		ArenaResistParalyze	clone	= (ArenaResistParalyze)MemberwiseClone();
						clone.m_DampingEffect	= clone.m_DampingEffect.Clone();
		
		return	clone;
	}
	
	public float GetDampingEffectRatio(Skill.TargetCategory type)
	{
		int	index	= Mathf.Clamp((int)type, 0, 4);
		
		return	(float)m_DampingEffect[index] * 0.01f;
	}
	
	public DampingEffect _DampingEffect { get { return m_DampingEffect; } }
}

/// <summary>
/// Holds one resist per parameter-up type, eight in all, each with a property and a ratio getter.
/// </summary>
[System.Serializable]
public class ArenaResistParamDown
{
	public	ArenaResistHpUp		m_hpUpResist	= new ArenaResistHpUp();
	public	ArenaResistAtkUp	m_atkUpResist	= new ArenaResistAtkUp();
	public	ArenaResistAspUp	m_aspUpResist	= new ArenaResistAspUp();
	public	ArenaResistRngUp	m_rngUpResist	= new ArenaResistRngUp();
	public	ArenaResistRspUp	m_rspUpResist	= new ArenaResistRspUp();
	public	ArenaResistSpdUp	m_spdUpResist	= new ArenaResistSpdUp();
	public	ArenaResistDefUp	m_defUpResist	= new ArenaResistDefUp();
	public	ArenaResistMspUp	m_mspUpResist	= new ArenaResistMspUp();
	
	/// <summary>
	/// Each of the eight members is cloned and assigned, so the copy shares no damping array with
	/// this object.
	/// </summary>
	public ArenaResistParamDown Clone()
	{
		ArenaResistParamDown	clone		= (ArenaResistParamDown)MemberwiseClone();
								clone.m_hpUpResist	= m_hpUpResist.Clone();
								clone.m_atkUpResist	= m_atkUpResist.Clone();
								clone.m_aspUpResist	= m_aspUpResist.Clone();
								clone.m_rngUpResist	= m_rngUpResist.Clone();
								clone.m_rspUpResist	= m_rspUpResist.Clone();
								clone.m_spdUpResist	= m_spdUpResist.Clone();
								clone.m_defUpResist	= m_defUpResist.Clone();
								clone.m_mspUpResist	= m_mspUpResist.Clone();
		
		return	clone;
	}
	
	/// <summary>
	/// These return each member's live DampingEffect, so writes through the indexer alter this
	/// object.
	/// </summary>
	public ArenaResistBase.DampingEffect HpUpDampingEffect	{ get { return m_hpUpResist._DampingEffect; } }
	public ArenaResistBase.DampingEffect AtkUpDampingEffect	{ get { return m_atkUpResist._DampingEffect; } }
	public ArenaResistBase.DampingEffect AspUpDampingEffect	{ get { return m_aspUpResist._DampingEffect; } }
	public ArenaResistBase.DampingEffect RngUpDampingEffect	{ get { return m_rngUpResist._DampingEffect; } }
	public ArenaResistBase.DampingEffect RspUpDampingEffect	{ get { return m_rspUpResist._DampingEffect; } }
	public ArenaResistBase.DampingEffect SpdUpDampingEffect	{ get { return m_spdUpResist._DampingEffect; } }
	public ArenaResistBase.DampingEffect DefUpDampingEffect	{ get { return m_defUpResist._DampingEffect; } }
	public ArenaResistBase.DampingEffect MspUpDampingEffect	{ get { return m_mspUpResist._DampingEffect; } }
	
	/// <summary>
	/// All eight getters clamp to 0..4 and scale by 0.01. The first three read through the
	/// properties above and the rest through the member fields, which gives the same result.
	/// </summary>
	public float GetHpUpDampingEffectRatio(Skill.TargetCategory type)
	{
		int	index	= Mathf.Clamp((int)type, 0, 4);
		
		return	(float)HpUpDampingEffect[index] * 0.01f;
	}
	
	public float GetAtkUpDampingEffectRatio(Skill.TargetCategory type)
	{
		int	index	= Mathf.Clamp((int)type, 0, 4);
		
		return	(float)AtkUpDampingEffect[index] * 0.01f;
	}
	
	public float GetAspUpDampingEffectRatio(Skill.TargetCategory type)
	{
		int	index	= Mathf.Clamp((int)type, 0, 4);
		
		return	(float)AspUpDampingEffect[index] * 0.01f;
	}
	
	public float GetRngUpDampingEffectRatio(Skill.TargetCategory type)
	{
		int	index	= Mathf.Clamp((int)type, 0, 4);
		
		return	(float)m_rngUpResist._DampingEffect[index] * 0.01f;
	}
	
	public float GetRspUpDampingEffectRatio(Skill.TargetCategory type)
	{
		int	index	= Mathf.Clamp((int)type, 0, 4);
		
		return	(float)m_rspUpResist._DampingEffect[index] * 0.01f;
	}
	
	public float GetSpdUpDampingEffectRatio(Skill.TargetCategory type)
	{
		int	index	= Mathf.Clamp((int)type, 0, 4);
		
		return	(float)m_spdUpResist._DampingEffect[index] * 0.01f;
	}
	
	public float GetDefUpDampingEffectRatio(Skill.TargetCategory type)
	{
		int	index	= Mathf.Clamp((int)type, 0, 4);
		
		return	(float)m_defUpResist._DampingEffect[index] * 0.01f;
	}
	
	public float GetMspUpDampingEffectRatio(Skill.TargetCategory type)
	{
		int	index	= Mathf.Clamp((int)type, 0, 4);
		
		return	(float)m_mspUpResist._DampingEffect[index] * 0.01f;
	}
}
