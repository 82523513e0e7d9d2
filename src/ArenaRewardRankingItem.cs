/*
 * Renders one ranking band row: its rank range, a highlight when the player's rank falls inside
 * it, and up to m_RewardIconList.Count reward icons. Set is the entry point and must follow
 * Initialize. It hides every icon before refilling them, so a pooled row never keeps icons from
 * the band it showed before.
 */
using System.Collections.Generic;
using UnityEngine;
using CYSAREX;

public class ArenaRewardRankingItem : MonoBehaviour
{
	private const int INVALID_INDEX = -1;
	private const float PADDING_RANK = 12f;

	[SerializeField]
	private UILabel m_RankingMinLabel;
	[SerializeField]
	private UILabel m_RankingMaxLabel;
	[SerializeField]
	private UISprite m_YourRankSprite;
	[SerializeField]
	private UISprite m_YourRankHilight;
	[SerializeField]
	private UILabel m_RightRankLabel;
	[SerializeField]
	private List<ArenaRewardIcon> m_RewardIconList = new List<ArenaRewardIcon>();

	// プロパティ
	private int Index { get; set; }

	// パブリックメソッド
	public void Initialize(GameObject eventTarget)
	{
		Index = INVALID_INDEX;
		foreach (var icon in m_RewardIconList)
		{
			icon.Initialize(eventTarget);
		}
	}

	// プライベートメソッド
	private void ResetRewards()
	{
		foreach (var icon in m_RewardIconList)
		{
			icon.Hide();
		}
	}

	private void SetRank(ArenaRankingReward arenaReward, bool isEnd)
	{
		m_RankingMinLabel.text = string.Format("{0}", arenaReward.rankingStart);

		// 報酬が余っているとき
		if (isEnd)
		{
			// The last band shows only its start rank and hides the right-hand label.
			m_RankingMaxLabel.text = string.Empty;
			m_RightRankLabel.alpha = 0f;
		}
		else
		{
			m_RankingMaxLabel.text = string.Format("{0}", arenaReward.rankingEnd);
			m_RightRankLabel.alpha = 1f;
			Vector3 localPosition = m_RightRankLabel.transform.localPosition;
			// The right-hand label sits 12 units past the max label's x plus its scaled width: x
			// 100, width 30 and scale 1 give 142.
			localPosition = localPosition.SetX(m_RankingMaxLabel.transform.localPosition.x + PADDING_RANK + m_RankingMaxLabel.relativeSize.x * m_RankingMaxLabel.transform.localScale.x);
			m_RightRankLabel.transform.localPosition = localPosition;
		}
	}

	public static bool CheckYourRank(int yourRank, ArenaRankingReward arenaReward, bool isEnd)
	{
		// Bounds are inclusive: for a band from 11 to 100, ranks 11 and 100 both match.
		if (arenaReward.rankingStart <= yourRank && arenaReward.rankingEnd >= yourRank)
		{
			return true;
		}
		// Only the final band also takes ranks beyond its end, so rank 150 matches a last band
		// from 11 to 100. A rank of 0 or -1 matches no band whose start is 1 or more.
		if (isEnd && arenaReward.rankingEnd < yourRank)
		{
			return true;
		}
		return false;
	}

	private void SetYourRank(ArenaRankingReward arenaReward, int yourRank, bool isEnd)
	{
		if (CheckYourRank(yourRank, arenaReward, isEnd))
		{
			SetEnableYourRank();
		}
		else
		{
			ResetEnableYourRank();
		}
	}

	private void SetEnableYourRank()
	{
		m_YourRankSprite.alpha = 1f;
		// The highlight is toggled and refreshed only when its state changes, so repeated calls
		// with the same result skip the Update.
		if (!m_YourRankHilight.enabled)
		{
			m_YourRankHilight.enabled = true;
			m_YourRankHilight.Update();
		}
	}

	private void ResetEnableYourRank()
	{
		m_YourRankSprite.alpha = 0f;
		if (m_YourRankHilight.enabled)
		{
			m_YourRankHilight.enabled = false;
			m_YourRankHilight.Update();
		}
	}

	// スクロールリスト過多による無効化時に呼ばれる
	public void OnHide()
	{
		foreach (var icon in m_RewardIconList)
		{
			icon.Hide();
		}

	}

	public void SetIndex(int index)
	{
		Index = index;
	}

	// 順位範囲、自分の順位の強調、報酬アイコン(ユニット、ジュエル、ジェニー、友情ポイント、ジェムの順)を設定する
	public void Set(int yourRank, List<ArenaRankingReward> rankingRewards, int index)
	{
		ArenaRankingReward arenaReward = rankingRewards[index];
		// SetRank and CheckYourRank treat the last band in the list as open-ended.
		bool isEnd = (index == rankingRewards.Count - 1);
		SetIndex(index);
		SetRank(arenaReward, isEnd);
		SetYourRank(arenaReward, yourRank, isEnd);

		ResetRewards();
		int iconIndex = 0;
		foreach (ArenaRewardUnit unit in arenaReward.units)
		{
			// Icons fill in a fixed order: units, then jewel, Jenny (ring), friend points, and
			// normal, rare and special gems. Each currency needs an amount above 0 and a free
			// slot. With 3 icons, two units and a jewel leave no room, so ring and every later
			// reward are dropped.
			if (iconIndex < m_RewardIconList.Count) this[iconIndex++].SetCardIcon(unit);
		}
		if (arenaReward.jewel > 0 && iconIndex < m_RewardIconList.Count) this[iconIndex++].SetJewelIcon(arenaReward.jewel);
		if (arenaReward.ring > 0 && iconIndex < m_RewardIconList.Count) this[iconIndex++].SetJennyIcon(arenaReward.ring);
		if (arenaReward.fp > 0 && iconIndex < m_RewardIconList.Count) this[iconIndex++].SetFpIcon(arenaReward.fp);
		if (arenaReward.gemNormal > 0 && iconIndex < m_RewardIconList.Count) this[iconIndex++].SetNormalGemIcon(arenaReward.gemNormal);
		if (arenaReward.gemRare > 0 && iconIndex < m_RewardIconList.Count) this[iconIndex++].SetRareGemIcon(arenaReward.gemRare);
		if (arenaReward.gemSpecial > 0 && iconIndex < m_RewardIconList.Count) this[iconIndex++].SetSpecialGemIcon(arenaReward.gemSpecial);
	}

	private bool IsChange(int index)
	{
		return Index != index;
	}

	private void ResetIndex()
	{
		Index = INVALID_INDEX;
	}

	// アクセサ
	private ArenaRewardIcon this[int indexer]
	{
		get { return m_RewardIconList[indexer]; }
	}
}
