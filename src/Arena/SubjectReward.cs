using System.Collections.Generic;

namespace Arena
{
	/// <summary>
	/// 指定した戦わずして勝つ報酬情報
	/// </summary>
	[System.Serializable]
	public class SubjectReward
	{
		/// <summary>戦わずして勝つの指定
		/// </summary>
		public int m_SubjectId;

		/// <summary>戦わずして勝つ達成時に得られる報酬
		/// </summary>
		public SubjectRewardData m_Reward;

		/// <summary>
		/// Same fixed slot count as achievement rewards; all slots start empty.
		/// </summary>
		public SubjectReward()
		{
			this.m_Reward = new SubjectRewardData(Subject.MAX_REWARD_DATA);
		}
	}

	/// <summary>
	/// 戦わずして勝つ報酬のうち、アンロックされるユニットのデータ
	/// </summary>
	[System.Serializable]
	public class SubjectRewardUnit
	{
		///< ユニットID
		public int m_UnitId = -1;

		///< ユニットのLv
		public int m_Lv = 1;

		///< ユニットの所持数
		public int m_Num = 1;

		/// <summary>
		/// Defaults give an empty slot: unit ID -1, Lv 1, count 1.
		/// </summary>
		public SubjectRewardUnit() { }

		public SubjectRewardUnit(int unitId , int lv , int num)
		{
			this.m_UnitId = unitId;
			this.m_Lv = lv;
			this.m_Num = num;
		}
	}

	/// <summary>
	/// 戦わずして勝つ報酬情報
	/// </summary>
	[System.Serializable]
	public class SubjectRewardData
	{
		///< ジュエル
		public int m_Jewel;

		///< リング
		public int m_Ring;

		///< 金
		public int m_Fp;

		///< オーラ
		public int m_NormalGem;

		///< アメジスト
		public int m_RareGem;

		///< ダイヤ
		public int m_SpGem;

		/// <summary>アンロックされるユニット、最大枠 MAX_REWARD_DATA。
		/// </summary>
		public SubjectRewardUnit[] m_Units;

		public SubjectRewardData() { }

		/// <summary>
		/// 報酬ユニット要の領域を確保しながらコンストラクト
		/// </summary>
		/// <param name="maxUnits">アンロックされるユニットの最大数</param>
		public SubjectRewardData(int maxUnits)
		{
			//配列の領域をあらかじめ確保しておく一方で、
			//ユニットIDとして-1が入っていた場合は、
			//「そこに何も報酬は入っていないものとして扱う」仕様。
			//またこの時点では、ユーザーに最終的にどのようなユニットが
			//報酬として与えられるかは確定しないことにも注意

			m_Units = new SubjectRewardUnit[maxUnits];
			// Every slot is filled so units never meets a null element.
			for (int i = 0; i < maxUnits; i++)
			{
				m_Units[i] = new SubjectRewardUnit();
			}
		}

		/// <summary>
		/// 受け取れるユニットのみのリスト
		/// </summary>
		public SubjectRewardUnit[] units
		{
			// Keeps only slots with a unit ID of 0 or more; builds a new array on every read.
			get
			{
				List<SubjectRewardUnit> temp = new List<SubjectRewardUnit>();
				foreach (SubjectRewardUnit unitData in m_Units)
				{
					if (unitData.m_UnitId >= 0)
					{
						temp.Add(unitData);
					}
				}

				return temp.ToArray();
			}
		}
	}
}
