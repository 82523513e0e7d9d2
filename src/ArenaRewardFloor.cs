/*
 * Reward page listing floor rewards for the arena selected for ranking display, using five pooled
 * rows. InitScrollList reloads rewards and points only when the arena id changes, rechecks the
 * cleared floor each time, and on either change scrolls toward the cleared floor's line. For
 * history arenas the cleared floor is 0; otherwise it comes from arenaApi.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public partial class ArenaRewardFloor : ArenaRewardBase
{
    /// <summary>
    /// Differs from any non-negative arena id, so the first UpdateRewardList loads data.
    /// </summary>
    private const int INVALID_FLOOR_ID = -1;

    public ArenaRewardFloor(HomeManager hm)
        : base(hm)
    {
        ClearedFloor = INVALID_FLOOR_ID;
        ArenaId = INVALID_FLOOR_ID;

        RewardItems = new ArenaRewardItem[MAX_REWARD_ITEM];
        Vector3 basePosition;
        for (int i = 0; i < MAX_REWARD_ITEM; ++i)
        {
            // Row i ends at y = 100 - 200*i - 200 = -100 - 200*i.
            basePosition = new Vector3(320, 100 - i * REWARD_ITEM_HEIGHT, 0);
            this[i] = hm.hma.ao.rewardItemPrefab.Instantiate<ArenaRewardItem>(hm.arenaRewardScrollPanel.objectRoot, basePosition + new Vector3(0, -REWARD_ITEM_HEIGHT, 0));
            this[i].target = hm.hma.gameObject;
        }

        _ScrollView = hm.arenaRewardScrollPanel.CreateScrollView();
        _ScrollView.barOffset = -120;
        _ScrollView.barHeightOffset = -70;
        _ScrollView.isLoop = true;
        _ScrollView.loopHeight = REWARD_ITEM_HEIGHT;
        _ScrollView.loopTop = 20;

        _ScrollPanel = new List<ScrollPanel> { hm.arenaRewardScrollPanel };
        OnHideImmediate();
    }

    public ArenaRewardItem[] RewardItems { get; private set; }
    public List<ArenaReward> Rewards { get; private set; }
    public List<ArenaPoint> Points { get; private set; }
    public int ClearedFloor { get; private set; }
    private int ArenaId { get; set; }

    public override void Initialize()
    {
        Hm.hma.ao.rewardObjectRoot = Hm.rewardObjectRoot;

        foreach (ArenaRewardItem item in RewardItems)
            item.Initialize();

        InitScrollList();
    }

    private void InitScrollList()
    {
        // This must come first: Rewards is null until the first load.
        bool isArenaIdChanged = UpdateRewardList();

        Hm.hma.ao.rewardObjectRoot.localPosition = Vector3.zero;
        int count = Mathf.Max(START_SCROLL_ITEM, Rewards.Count);
        _ScrollView.height = Mathf.Max(0, REWARD_ITEM_HEIGHT * count + 60 - _ScrollView.viewHeight);
        // If the scroll view is not enabled, the clip range is reset and no repositioning happens,
        // even after a change.
        if (!_ScrollView.isEnable)
            Hm.arenaRewardScrollPanel.ResetClipRange();
        else if (isArenaIdChanged)
        {
            // clearedLineNo becomes the index of the first reward whose floor equals ClearedFloor,
            // or Rewards.Count if none matches.
            int clearedLineNo = 0;
            foreach (ArenaReward r in Rewards)
            {
                if (r.floor == ClearedFloor)
                    break;
                ++clearedLineNo;
            }

            int cnt = Rewards.Count;
            // With 10 rewards and the cleared floor at index 3, idx is 7, ratio is 0.7 and y is
            // 0.7 times the height. A match at index 9 gives idx 1, which is below
            // MIN_REWARD_ITEM, so the view goes to the top. No match gives idx 0, which also goes
            // to the top.
            int idx = Mathf.Clamp(cnt - clearedLineNo, 0, cnt);
            if (idx >= MIN_REWARD_ITEM)
            {
                float ratio = (float)idx / (float)cnt;
                float y = ratio * _ScrollView.height;
                _ScrollView.y = Mathf.Clamp(y, 0, _ScrollView.height);
            }
            else
            {
                _ScrollView.y = 0;
            }
        }

        _ScrollView.Update();
    }

    private bool UpdateRewardList()
    {
        if (ArenaId != Go.arenaIdRankingCurrent)
        {
            ArenaId = Go.arenaIdRankingCurrent;
            Rewards = Go.FindArenaRewards(ArenaId);
            Points = Go.FindArenaPoint(ArenaId);
            // Its result is ignored, because a changed arena already returns true.
            UpdateClearFloor();  // ArenaIdが変更したらClearedFloor内容を強制更新.

            return true;
        }

        return UpdateClearFloor();
    }

    private bool UpdateClearFloor()
    {
        // History arenas count as 0 floors cleared.
        int cf = Go.IsArenaRankingHistory() ? 0 : Hm.arenaApi.GetClearedArenaFloor();
        if (ClearedFloor != cf)
        {
            ClearedFloor = cf;
            return true;
        }

        return false;
    }

    public override string GetMessage
    {
        get { return Go.homeStringList.GetString(HomeArenaEnum.Telop_FloorClearAnnouncement); }
    }

    public ArenaRewardItem this[int indexer]
    {
        get { return RewardItems[indexer]; }
        set { RewardItems[indexer] = value; }
    }

    #region 表示設定値

    /// <summary>
    /// START_SCROLL_ITEM of 4 gives a minimum content height of 4*200+60 = 860 before viewHeight is
    /// subtracted.
    /// </summary>
    protected override int REWARD_ITEM_HEIGHT { get { return 200; } } // 項目1つ辺りの高さ
    protected override int MAX_REWARD_ITEM { get { return 5; } }      // アイテム数の最大値
    protected override int MIN_REWARD_ITEM { get { return 2; } }       // アイテム数の最小値
    protected override int START_SCROLL_ITEM { get { return 4; } }     // スクロール領域の開始項目位置
    #endregion 表示設定値
}
