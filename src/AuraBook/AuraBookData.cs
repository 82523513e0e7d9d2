/*
 * Holds one aura book's master data. The public fields store the values, and the getters expose
 * them through IAuraBookData. The initializers give a freshly constructed entry a rarity of 1, a
 * maximum of 9, a sell price of 100, and no category or attribute.
 */
using System;
using UnityEngine;

namespace AuraBook
{
	[Serializable]
	public class AuraBookData : IAuraBookData
	{
		public int GetSeqID() { return m_SeqId; }
		public int GetNo() { return m_No; }
		public string GetName() { return m_Name; }
		public int GetCategory() { return m_Category; }
		public int GetSubCategory() { return m_SubCategory; }
		public int GetAttr() { return m_Attr; }
		public int GetRare() { return m_Rare; }
		/// <summary>
		/// The value comes from m_Max.
		/// </summary>
		public int GetMaxPossess() { return m_Max; }
		public int GetSell() { return m_Sell; }
		public int GetIconID() { return m_IconId; }
		public int GetSkillID() { return m_SkillId; }

		/// <summary>
		/// AuraBookList.FindData matches on this value.
		/// </summary>
		public int m_SeqId = 0;
		public int m_No = 0;
		public string m_Name = string.Empty;
		public int m_Category = (int)Config.Category.None;
		public int m_SubCategory = 0;
		public int m_Attr = (int)Config.Attr.None;
		public int m_Rare = 1;
		public int m_Max = 9;
		public int m_Sell = 100;
		public int m_IconId = 0;
		public int m_SkillId = 0;
	}
}
