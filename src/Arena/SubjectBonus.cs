/*
 * Holds the bonus tables for the win-without-fighting subjects: point additions, per-subject
 * rewards, and rewards tied to total clear counts. The lookup methods filter these lists by
 * subject ID or by a range of clear counts.
 */
using System.Collections.Generic;

namespace Arena
{
	/// <summary>
	/// 戦わずして勝つボーナスデータクラス群
	/// </summary>
	[System.Serializable]
	public partial class SubjectBonus
	{
		/// <summary>ポイント加算情報テーブル
		/// </summary>
		public List<SubjectPoint> m_Point = new List<SubjectPoint>();

		///< 「戦わずして勝つ」達成時に得られる報酬データテーブル
		public List<SubjectReward> m_Reward = new List<SubjectReward>();

		///< 戦わずして勝つ達成報酬データテーブル（合計の達成数と報酬）
		public List<SubjectAchieve> m_Achieve = new List<SubjectAchieve>();


		/// <summary>指定した戦わずして勝つ報酬種別データ取得
		/// </summary>
		/// <returns>null 入ってなかったら</returns>
		public SubjectReward FindSubjectReward(int subjectId)
		{
			// Returns the first entry with the ID, or null when none matches. Later duplicates are
			// ignored.
			return m_Reward.Find((reward) => { return reward.m_SubjectId == subjectId; });
		}

		/// <summary>指定した戦わずして勝つ達成報酬種別データ取得
		/// </summary>
		public List<SubjectAchieve> FindSubjectAchieve(int currentAchieve , int newAchieve)
		{
			// The range excludes the lower bound and includes the upper one. With currentAchieve 3
			// and newAchieve 5, entries with m_NumClear 4 and 5 are returned but 3 is not. Equal
			// arguments give an empty list.
			return m_Achieve.FindAll((reward) => { return reward.m_NumClear > currentAchieve && reward.m_NumClear <= newAchieve; });
		}

		/// <summary>任意の戦わずして勝つボーナス情報が付与されたかどうか
		/// </summary>
		public bool ValidAny()
		{
			// The second check is skipped once the first returns true.
			return CheckValidPoint() || CheckValidReward();
		}
	}
}
