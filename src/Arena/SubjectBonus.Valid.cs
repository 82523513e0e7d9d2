/*
 * Reports whether the point, reward and achievement lists hold any entries, treating a null list
 * the same as an empty one, and counts the rewards through the same check.
 */
using System.Collections.Generic;

namespace Arena
{
	public partial class SubjectBonus
	{
		/// <summary>ポイント加算情報が入っているか
		/// </summary>
		public bool CheckValidPoint()
		{
			return m_Point != null && m_Point.Count > 0;
		}

		/// <summary>達成時の報酬情報が入っているか
		/// </summary>
		public bool CheckValidReward()
		{
			return m_Reward != null && m_Reward.Count > 0;
		}

		/// <summary>達成数の報酬情報が入っているか
		/// </summary>
		public bool CheckValidAchieve()
		{
			return m_Achieve != null && m_Achieve.Count > 0;
		}

		/// <summary>戦わずして勝つ報酬の数
		/// </summary>
		public int GetCountSubjectReward()
		{
			// A null reward list gives 0 instead of throwing.
			return CheckValidReward() ? m_Reward.Count : 0;
		}
	}
}
