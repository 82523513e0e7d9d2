/*
 * Places the subject's rewards on the item's icon slots in a fixed kind order, stopping once the
 * slots run out, and sets the enabled look of each used icon from the checkmark flag.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class ArenaSubjectItem : MonoBehaviour
{
	/// <summary>
	/// 科目の報酬アイコンを、ユニット、ジュエル、リング、友情ポイント、ジェム(ノーマル、レア、SP)の順に並べる。
	/// visibleCheckmark が false (クリア済み) のときはアイコンを無効色にする。並べたアイコンの数を返す
	/// </summary>
	public int SetReward(ArenaSubjectItemData arenaSubject, bool visibleCheckmark)
	{
		// Clears icons from an earlier call, so slots past the returned count stay reset.
		ResetRewards();
		Arena.SubjectRewardData reward = arenaSubject.GetReward();
		if (reward == null)
		{
			return 0;
		}

		int count = 0;
		if (reward.m_Units != null)
		{
			foreach (Arena.SubjectRewardUnit unit in reward.units)
			{
				// Every placement checks the slot count; e.g. with three slots, two units and a
				// jewel fill them, and any ring or gem is dropped.
				if (count < m_RewardIconList.Count) this[count++].SetCardIcon(unit);
			}
		}
		if (reward.m_Jewel > 0 && count < m_RewardIconList.Count) this[count++].SetJewelIcon(reward.m_Jewel);
		if (reward.m_Ring > 0 && count < m_RewardIconList.Count) this[count++].SetJennyIcon(reward.m_Ring);
		if (reward.m_Fp > 0 && count < m_RewardIconList.Count) this[count++].SetFpIcon(reward.m_Fp);
		if (reward.m_NormalGem > 0 && count < m_RewardIconList.Count) this[count++].SetNormalGemIcon(reward.m_NormalGem);
		if (reward.m_RareGem > 0 && count < m_RewardIconList.Count) this[count++].SetRareGemIcon(reward.m_RareGem);
		if (reward.m_SpGem > 0 && count < m_RewardIconList.Count) this[count++].SetSpecialGemIcon(reward.m_SpGem);

		// Only the filled slots get the enabled state.
		for (int i = 0; i < count; i++)
		{
			this[i].SetEnableIcon(visibleCheckmark);
			this[i].SetEnableCard(visibleCheckmark);
		}
		return count;
	}
}
