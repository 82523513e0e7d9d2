/*
 * Loads the battle settings asset from Resources at "Game/VALTEVIK". Its three properties hand out
 * the VIP, defence and battle parameter objects held in the serialized Contents.
 */
using System;
using UnityEngine;

[Serializable]
public class VALTEVIK : ScriptableObject
{
	private const string PATH_RESOURCE = "Game/VALTEVIK";

	[SerializeField]
	private Contents m_Contents;

	/// <summary>
	/// The as-cast gives null when the resource is missing or of another type.
	/// </summary>
	public static VALTEVIK Load()
	{
		return Resources.Load(PATH_RESOURCE, typeof(VALTEVIK)) as VALTEVIK;
	}

	public BattleVipParameter VIP
	{
		get { return m_Contents.m_VipParam; }
	}

	public BattleDefenceParameter DEF
	{
		get { return m_Contents.m_DefenceParam; }
	}

	public BattleParameter PARAM
	{
		get { return m_Contents.m_BattleParam; }
	}

	[Serializable]
	public class Contents
	{

		[SerializeField]
		public BattleParameter m_BattleParam;

		[SerializeField]
		public BattleDefenceParameter m_DefenceParam;

		[SerializeField]
		public BattleVipParameter m_VipParam;

		/// <summary>
		/// Makes a shallow copy, so the clone shares the three parameter objects with the original.
		/// </summary>
		public Contents Clone()
		{
			Contents result = (Contents)base.MemberwiseClone();
			return result;
		}
	}
}
