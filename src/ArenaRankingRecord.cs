/*
 * Lists past arenas the player has records for, as a looping scroll of ten pooled buttons, each
 * labelled with the arena name and its open-close dates. RecordCurrent builds the list anew from
 * Go.arenaRecord on every read and drops ids that GetArenaList cannot resolve. InitScrollList
 * sizes the scroll from that count, and SetViewableScrollItems binds rows starting at the scroll
 * view's repeatCount. Each button reports clicks to hm.hma's GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ArenaRankingRecord : ArenaRankingBase {


    public ArenaRankingRecord(HomeManager hm)
        : base(hm)
    {
        RecordItems = new ArenaRecordItem[MAX_REWARD_ITEM];
        Vector3 basePosition;
        for (int i = 0; i < MAX_REWARD_ITEM; ++i)
        {
            // Row i ends at y = 100 - 80*i - 55 - 80 = 45 - 80*i, so row 0 is at 45 and row 9 at
            // -675.
            basePosition = new Vector3(320, 100 - i * REWARD_ITEM_HEIGHT, 0);
            this[i] = hm.hma.ao.recordItemPrefab.Instantiate<ArenaRecordItem>(hm.arenaRecordScrollPanel.objectRoot, basePosition + new Vector3(0, -55 - REWARD_ITEM_HEIGHT, 0));
            // Without a target, ArenaRecordItem drops its clicks.
            this[i].target = hm.hma.gameObject;
        }

        _ScrollView = hm.arenaRecordScrollPanel.CreateScrollView();
        _ScrollView.barOffset = -120;
        _ScrollView.barHeightOffset = -70;
        _ScrollView.isLoop = true;
        _ScrollView.loopHeight = REWARD_ITEM_HEIGHT;
        _ScrollView.loopTop = 20;

        _ScrollPanel = new List<ScrollPanel> { hm.arenaRecordScrollPanel };
        OnHideImmediate();
    }

    public ArenaRecordItem[] RecordItems { get; private set; }

    public override void Initialize(HomeManagerArena.PageArenaRanking.ScrollViewType type, HomeManagerArena.PageArenaRanking.RankingFilter filter)
    {
        Hm.hma.ao.rankingObjectRoot = Hm.rankingObjectRoot;
        InitScrollList();
    }

    private void InitScrollList()
    {
        Hm.hma.ao.rankingObjectRoot.localPosition = Vector3.zero;
        // With no records the count is raised to START_SCROLL_ITEM (1), giving a height of 80+60 =
        // 140 minus viewHeight, clamped at 0.
        int count = Mathf.Max(START_SCROLL_ITEM, RecordCurrent.Count);
        _ScrollView.height = Mathf.Max(0, REWARD_ITEM_HEIGHT * count + 60 - _ScrollView.viewHeight);
        if (!_ScrollView.isEnable)
            Hm.arenaRecordScrollPanel.ResetClipRange();

        _ScrollView.y = 0;
        _ScrollView.Update();
    }

    public override string GetMessage
    {
        get { return Go.homeStringList.GetString(HomeArenaEnum.Ranking_FloorClearAnnouncement); }
    }

    public override void SetViewableScrollItems()
    {
        int repeatCount = _ScrollView.repeatCount;
        List<ArenaList> arenas = RecordCurrent;
        // Reverse acts on the new list from RecordCurrent, so rows show records in the reverse of
        // Go.arenaRecord's order without reordering Go.arenaRecord itself.
        arenas.Reverse();

        for (int i = 0; i < RecordItems.Length; ++i)
        {
            ArenaRecordItem item = RecordItems[i];
            int index = i + repeatCount;

            if (index >= 0 && index < arenas.Count) {

                ArenaList a= arenas[index];

                item.arenaId = a.arenaData.arenaId;
                // Both dates come from the arena's local open and close times through
                // TimeUtil.GetDateTimeUTC.
                DateTime openTime = TimeUtil.GetDateTimeUTC(a.arenaData.localOpenTime);
                DateTime closeTime = TimeUtil.GetDateTimeUTC(a.arenaData.localCloseTime);

                // The year is written once when both dates fall in the same year and on both dates
                // otherwise. Months and days are formatted without zero padding.
                if (openTime.Year == closeTime.Year)
                {
                    item.buttonLabel.text = string.Format("{0} {1}/{2}/{3} - {4}/{5}", 
                        a.arenaData.name,
                        openTime.Year, openTime.Month, openTime.Day,
                        closeTime.Month, closeTime.Day);
                }
                else
                {
                    item.buttonLabel.text = string.Format("{0} {1}/{2}/{3} - {4}/{5}/{6}", 
                        a.arenaData.name, 
                        openTime.Year, openTime.Month, openTime.Day, 
                        closeTime.Year, closeTime.Month, closeTime.Day);
                }
                
                item.transform.localScale = Vector3.one;

            } else{
                // All ten rows stay active; rows past the list are only shrunk.
                item.transform.localScale = new Vector3(-0.01f, 0.01f, 0.01f);
            }
        }

        Vector3 rootPosition = Hm.arenaRecordScrollPanel.panel.transform.localPosition;
        foreach (var sp in _ScrollPanel)
        {
            sp.panel.transform.localPosition = rootPosition;
            sp.SetClipRange(_ScrollView);
        }

    }

    /// <summary>
    /// 開催済大会一覧.
    /// </summary>
    private List<ArenaList> RecordCurrent
    {
        // A new list is built on every access, so each call to InitScrollList and
        // SetViewableScrollItems reads the current records. The count can be lower than
        // Go.arenaRecord's.
        get
        {
            List<ArenaList> arenas = new List<ArenaList>();
            foreach (ArenaRecord ar in Go.arenaRecord)
            {
                ArenaList a = Go.GetArenaList(ar.aid);
                if (a != null)
                {
                    arenas.Add(a);
                }
            }
            return arenas;
        }
    }

    public ArenaRecordItem this[int indexer]
    {
        get { return RecordItems[indexer]; }
        set { RecordItems[indexer] = value; }
    }

    #region 表示設定値

    /// <summary>
    /// Sizing for the ten-row pool: each row is 80 units tall, and the scroll area always covers at
    /// least 1 row.
    /// </summary>
    protected override int REWARD_ITEM_HEIGHT { get { return 80; } } // 項目1つ辺りの高さ
    protected override int MAX_REWARD_ITEM { get { return 10; } }       // アイテム数の最大値
    protected override int MIN_REWARD_ITEM { get { return 2; } }       // アイテム数の最小値
    protected override int START_SCROLL_ITEM { get { return 1; } }     // スクロール領域の開始項目位置

    #endregion 表示設定値
}
