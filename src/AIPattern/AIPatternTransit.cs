/*
 * Describes where a pattern sequence goes next: a type code, target and search codes, and a list
 * of next entries that each carry an id, a target flag and a count.
 */
namespace AIPattern
{
	using System.Xml.Serialization;
	using System;
	using System.Collections.Generic;

	[Serializable]
	public class AIPatternTransit
	{
		[Serializable]
		public class Transit
		{
			public int m_Id;
			public bool m_IsTarget; // 対象パターン.
			public int m_Num = 1;
		}

		public int m_Type;
		public List<Transit> GetList()
		{
			return m_Next;
		}
		public TransitType.Type GetTransitType()
		{
			return (TransitType.Type)m_Type;
		}
		public int m_TargetType;
		public int m_SearchType;

		public List<Transit> m_Next = new List<Transit>();

		/// <summary>
		/// 遷移先が一つでもあるか
		/// </summary>
		public bool IsNext()
		{
			return m_Next.Count > 0;
		}
		Transit this[int indexer]
		{
			get { return m_Next[indexer]; }
		}
		
		public bool IsTargetType { 
			get {
				// True only when the raw m_Type equals 3; GetTransitType gives the enum form of
				// the same value.
				return (m_Type == 3);
			}
		}
	}
}
