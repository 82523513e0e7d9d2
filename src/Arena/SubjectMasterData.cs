using UnityEngine;

namespace Arena
{
	/// <summary>
	/// 戦わずして勝つ一行分のマスターデータ
	/// </summary>
	[System.Serializable]
	public class SubjectMasterData
	{
		/// <summary>通しID
		/// </summary>
		public int m_SeqId;

		/// <summary>
		/// 戦わずして勝つ名称
		/// </summary>
		public string m_Name = string.Empty;

		/// <summary>戦わずして勝つの条件説明文
		/// </summary>
		public string m_Explanation = string.Empty;

		/// <summary>デッキ条件
		/// </summary>
		public int m_Condition;

		/// <summary>条件パラメータ
		/// </summary>
		public int m_ConditionParam;

		/// <summary>条件符号
		/// </summary>
		public int m_ConditionSign;

		/// <summary>対戦するのに必要な人数
		/// </summary>
		public int m_NeedNumber;
	}
}
