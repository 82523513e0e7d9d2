/*
 * Holds the reward granted once the total clear count reaches m_NumClear. Each new instance starts
 * with Subject.MAX_REWARD_DATA empty unit slots.
 */
namespace Arena
{
	/// <summary>
	/// 戦わずして勝つ達成報酬データ
	/// </summary>
	[System.Serializable]
	public class SubjectAchieve
	{
		/// <summary>「戦わずして勝つ」を達成したときに得られる報酬
		/// </summary>
		public SubjectRewardData m_Reward;

		///< 「戦わずして勝利」を何回達成したか
		public int m_NumClear = 1;

		public SubjectAchieve()
		{
			this.m_Reward = new SubjectRewardData(Subject.MAX_REWARD_DATA);
		}
	}
}
