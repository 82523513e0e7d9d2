/*
 * Holds one turn's subject-bonus state, filled either from a server response or from a plain list
 * of achieved IDs. Both Set overloads call Clear first, so earlier values never mix with new ones,
 * and the query methods then read that snapshot.
 */
using System.Collections.Generic;

namespace Arena
{
	/// <summary>
	/// 戦わずして勝つクリアデータ
	/// </summary>
	public class SubjectClearData
	{
		/// <summary>獲得済みの「戦わずして勝つ」報酬ID
		/// </summary>
		private List<int> m_AchievedBonus = new List<int>();

		/// <summary>このターンで加算されたボーナスポイント
		/// </summary>
		public int Point { get; set; }

		/// <summary>このターンで達成している「戦わずして勝つ」IDリスト
		/// </summary>
		public int[] NowBonus { get; set; }

		/// <summary>今回のターンで新しく獲得した「戦わずして勝つ」IDリスト
		/// </summary>
		public int[] NewBonus	{ get; set; }

		/// <summary>レスポンスデータからセットアップ
		/// </summary>
		public void Set(ResArenaSubjectBonus bonus)
		{
			Clear();

			// A null response leaves the cleared state: zero points, null ID arrays and no
			// achieved IDs.
			if (bonus == null)
			{
				return;
			}

			Point = bonus.point;
			// These are reference assignments, so the properties share the response's arrays.
			NowBonus = bonus.nowbonus;
			NewBonus = bonus.newbonus;

			// 獲得済みID
			if (bonus.achievedbonus != null)
			{
				m_AchievedBonus.AddRange(bonus.achievedbonus);
			}
		}

		/// <summary>「戦わずして勝つ」達成回数リストからセットアップ
		/// </summary>
		public void Set(int[] achieve)
		{
			Clear();

			// 獲得済みID
			if (achieve != null)
			{
				m_AchievedBonus.AddRange(achieve);
			}
		}

		private void Clear()
		{
			Point = 0;
			NowBonus = null;
			NewBonus = null;
			m_AchievedBonus.Clear();
		}

		public bool IsAnyBonusPoint()
		{
			return Point > 0;
		}

		public bool IsAnyNewReward()
		{
			return NewBonus != null && NewBonus.Length > 0;
		}

		public int[] GetAchieved()
		{
			// ToArray returns a new array, so callers cannot change the internal list through it.
			return m_AchievedBonus.ToArray();
		}

		public bool IsClear(int id)
		{
			if (m_AchievedBonus == null) return false;

			return m_AchievedBonus.Contains(id);
		}
	}
}
