/*
 * Drives the ranking reward list as a looping scroll view over a pool of MAX_REWARD_ITEM (3) row
 * objects. The constructor builds the pool and sets up the scroll view. Initialize wires each row
 * and calls InitScrollList, which reloads the reward bands and the player's rank only when the
 * arena or the rank changed, sizes the scroll range and jumps to the player's band.
 * SetViewableScrollItems then maps each pooled row to a data index from the scroll's repeat count
 * and keeps the panel clip in sync.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArenaRewardRanking : ArenaRewardBase
{
	private const int INVALID_RANK_ID = -1;

	public ArenaRewardRanking(HomeManager hm) : base(hm)
	{
		YourRank = INVALID_RANK_ID;
		ArenaId = INVALID_RANK_ID;

		RewardItems = new ArenaRewardRankingItem[MAX_REWARD_ITEM];
		for (int i = 0; i < MAX_REWARD_ITEM; ++i)
		{
			// Rows are stacked 420 apart and then shifted down by one more row, so y is -300, -720
			// and -1140 for i = 0, 1 and 2.
			Vector3 vec = new Vector3(320f, 120 - i * REWARD_ITEM_HEIGHT, 0f);
			this[i] = GameObjectExtension.Instantiate<ArenaRewardRankingItem>(hm.hma.ao.rewardRankingItemPrefab, hm.arenaRewardRankingScrollPanel.objectRoot, vec + new Vector3(0f, -REWARD_ITEM_HEIGHT, 0f));
		}

		_ScrollView = hm.arenaRewardRankingScrollPanel.CreateScrollView();
		_ScrollView.barOffset = -135f;
		_ScrollView.barHeightOffset = -95f;
		_ScrollView.isLoop = true;
		_ScrollView.loopHeight = REWARD_ITEM_HEIGHT;
		_ScrollView.loopTop = 20;

		_ScrollPanel = new List<ScrollPanel>() {
			hm.arenaRewardRankingScrollPanel
		};

		OnHideImmediate();
	}

	public ArenaRewardRankingItem[] RewardItems { get; private set; }

	public List<ArenaRankingReward> RankingRewards { get; private set; }

	private int YourRank { get; set; }
	private int ArenaId { get; set; }

	public override void Initialize()
	{
		foreach (var item in RewardItems)
		{
			item.Initialize(Hm.hma.gameObject);
		}
		Hm.hma.ao.rewardObjectRoot = Hm.rewardObjectRoot;

		InitScrollList();
	}

	private void InitScrollList()
	{
		// データ更新
		bool isUpdateItem = UpdateRewardRankingList();
		Hm.hma.ao.rewardObjectRoot.localPosition = Vector3.zero;

		// Content height is 420 per band (counting at least one band) plus 60, minus the visible
		// height. For example, 5 bands and a view height of 800 give 2160 - 800 = 1360, and a
		// negative result clamps to 0.
		_ScrollView.height = Mathf.Max(0f, REWARD_ITEM_HEIGHT * (Mathf.Max(1, RankingRewards.Count)) + 60 - _ScrollView.viewHeight);

		// ビューの位置合わせ
		if (!_ScrollView.isEnable)
		{
			Hm.arenaRewardRankingScrollPanel.ResetClipRange();
		}
		else if (isUpdateItem)
		{
			// The loop does not break, so the last matching band sets the position; CheckYourRank
			// also matches the final band for ranks past its end.
			for (int i = 0, num = RankingRewards.Count; i < num; ++i)
			{
				if (ArenaRewardRankingItem.CheckYourRank(YourRank, RankingRewards[i], i == num - 1))
				{
					float value = REWARD_ITEM_HEIGHT * i;
					_ScrollView.y = Mathf.Clamp(value, 0f, _ScrollView.height);
				}
			}
		}
		_ScrollView.Update();
	}

	private bool UpdateRewardRankingList()
	{
		// データが更新されていないと更新しない
		if (ArenaId != Go.arenaIdRankingCurrent)
		{
			// ArenaId starts at INVALID_RANK_ID, so the first call reloads for any current id
			// other than -1; after that a reload happens only when the current arena id changes.
			ArenaId = Go.arenaIdRankingCurrent;
			RankingRewards = Go.FindArenaRankingReward(ArenaId);
			YourRank = Go.FindArenaYourRank(ArenaId);
			return true;
		}
		// ランクが更新された
		int currentRank = Go.FindArenaYourRank(ArenaId);
		if (YourRank != currentRank)
		{
			YourRank = currentRank;
			return true;
		}
		return false;
	}

	public override string GetMessage
	{
		get
		{
			return Go.homeStringList.GetString(HomeArenaEnum.Telop_TournamentCompletionAnnouncement);
		}
	}

	public override void SetViewableScrollItems()
	{
		// リスト外補正
		int fastIndex = _ScrollView.repeatCount;
		int lastIndex = RankingRewards.Count - 1;

		// 表示更新
		for (int i = 0; i < RewardItems.Length; ++i)
		{
			var reward = RewardItems[i];
			// Pooled row i shows data index repeatCount + i. With repeatCount 4 and 6 bands, rows
			// 0 and 1 show indices 4 and 5, and row 2 (index 6) is hidden.
			int index = i + fastIndex;
			if (index >= 0 && index <= lastIndex)
			{
				reward.Set(YourRank, RankingRewards, index);
				reward.transform.localScale = Vector3.one;
			}
			else
			{
				reward.OnHide();
				// Rows outside the data are hidden and shrunk to a tiny mirrored scale instead of
				// being deactivated.
				reward.transform.localScale = new Vector3(-0.01f, 0.01f, 0.01f);
			}
		}

		// サブ報酬リストとのパネル同期
		Vector3 localPosition = Hm.arenaRewardRankingScrollPanel.panel.transform.localPosition;
		foreach (var panel in _ScrollPanel)
		{
			// Each panel in _ScrollPanel is moved to the main panel's position and given the
			// view's clip range.
			panel.panel.transform.localPosition = localPosition;
			panel.SetClipRange(_ScrollView);
		}
	}

	// indexer
	public ArenaRewardRankingItem this[int indexer]
	{
		get { return RewardItems[indexer]; }
		set { RewardItems[indexer] = value; }
	}

	protected override int REWARD_ITEM_HEIGHT
	{
		get
		{
			// Row pitch used for row placement, for the loop height and for the scroll height and
			// jump math.
			return 420;
		}
	}

	protected override int MAX_REWARD_ITEM
	{
		get
		{
			return 3;
		}
	}

	protected override int MIN_REWARD_ITEM
	{
		get
		{
			return 2;
		}
	}

	protected override int START_SCROLL_ITEM
	{
		get
		{
			return 4;
		}
	}
}
