/*
 * Drives the arena ranking list. A fixed pool of four rows is reused while a looping scroll view
 * moves, and each row is filled from the ranking list that the current filter selects: all players
 * or friends. The filter is held in CurrentView and mapped to an Accessor in m_ModeView. GetRank
 * and ItemCount both read through that accessor, using the arena id captured in InitScrollList.
 * Initialize or UpdateFilter must run before SetViewableScrollItems, because they set the filter,
 * arena id, scroll height and active rows that the fill pass relies on.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArenaRankingGeneral : ArenaRankingBase {

    public ArenaRankingGeneral(HomeManager hm)
        : base(hm)
    {
        // Only MAX_REWARD_ITEM (4) rows exist. Row i is placed at y = 10 - 210*i - 210, so row 0
        // sits at -200 and row 3 at -830.
        RankingItems = new ArenaRankingItem[MAX_REWARD_ITEM];
        Vector3 basePosition;
        for (int i = 0; i < MAX_REWARD_ITEM; ++i)
        {
            basePosition = new Vector3(320, 10 - i * REWARD_ITEM_HEIGHT, 0);
            this[i] = hm.hma.ao.rankingItemPrefab.Instantiate<ArenaRankingItem>(hm.arenaRankingScrollPanel.objectRoot, basePosition + new Vector3(0, -REWARD_ITEM_HEIGHT, 0));
        }

        _ScrollView = hm.arenaRankingScrollPanel.CreateScrollView();
        _ScrollView.barOffset = -140;
        _ScrollView.barHeightOffset = -80;
        // SetViewableScrollItems adds the scroll view's repeatCount to each row index, so the same
        // four rows are rebound to later records as the view loops by one row height.
        _ScrollView.isLoop = true;
        _ScrollView.loopHeight = REWARD_ITEM_HEIGHT;
        _ScrollView.loopTop = 20;

        _ScrollPanel = new List<ScrollPanel> { hm.arenaRankingScrollPanel };

        // Both filters must be registered here, because CurrentAccessor indexes this dictionary
        // and any other filter value would throw KeyNotFoundException.
        m_ModeView.Add(HomeManagerArena.PageArenaRanking.RankingFilter.All, new RankAll());
        m_ModeView.Add(HomeManagerArena.PageArenaRanking.RankingFilter.Friend, new RankFriend());
        OnHideImmediate();
    }

    public ArenaRankingItem[] RankingItems { get; private set; }

    private HomeManagerArena.PageArenaRanking.RankingFilter CurrentView { get; set; }
    private int CurrentArenaId { get; set; }

    public override void Initialize(HomeManagerArena.PageArenaRanking.ScrollViewType type, HomeManagerArena.PageArenaRanking.RankingFilter filter)
    {
        // InitScrollList resets the position of this root, so it has to be assigned first.
        Hm.hma.ao.rankingObjectRoot = Hm.rankingObjectRoot;
        CurrentView = filter;
        InitScrollList();
    }

    private void InitScrollList()
    {
        Hm.hma.ao.rankingObjectRoot.localPosition = Vector3.zero;
        // The arena id is captured once here. GetRank keeps reading the same arena's list until
        // the next InitScrollList, even if Go.arenaIdRankingCurrent changes in between.
        CurrentArenaId = Go.arenaIdRankingCurrent;
        int count = Mathf.Max(START_SCROLL_ITEM, ItemCount);
        // Scroll height is the content height beyond the visible area and is never negative. With
        // 10 records it is 210*10+60 = 2160 minus viewHeight; with fewer than 2 records the count
        // is raised to START_SCROLL_ITEM, giving 480 minus viewHeight.
        _ScrollView.height = Mathf.Max(0, REWARD_ITEM_HEIGHT * count + 60 - _ScrollView.viewHeight);
        if (!_ScrollView.isEnable)
            Hm.arenaRankingScrollPanel.ResetClipRange();

        // Only as many rows as there are records are activated. With 2 records rows 0-1 are on and
        // rows 2-3 are off; with 4 or more records all rows are on.
        int num = Mathf.Min(MAX_REWARD_ITEM, ItemCount);
        for (int i = 0; i < num; ++i)
            RankingItems[i].gameObject.SetActive(true);

        for (int i = num; i < RankingItems.Length; ++i)
            RankingItems[i].gameObject.SetActive(false);

        // The list returns to the top on every initialize or filter change.
        _ScrollView.y = 0;
        _ScrollView.Update();
    }

    public override void UpdateFilter(HomeManagerArena.PageArenaRanking.RankingFilter filter)
    {
        CurrentView = filter;
        InitScrollList();
    }

    public override string GetMessage
    {
        get { return Go.homeStringList.GetString(HomeArenaEnum.Ranking_FloorClearAnnouncement); }
    }

    public override void SetViewableScrollItems()
    {
        List<ArenaRank> rankList = GetRank();

        // ItemCount bounds the index rather than rankList.Count, so in the friend view the last
        // list entry is not shown.
        int recordCount = ItemCount;
        int repeatCount = _ScrollView.repeatCount;
        bool isOpenInstallation = IsOpenExhibition();

        for (int i = 0; i < RankingItems.Length; ++i)
        {
            ArenaRankingItem item = RankingItems[i];
            int index = i + repeatCount;

            if (index >= 0 && index < recordCount)
            {
                ArenaRank arenaRank = rankList[index];
                // The exhibition element appears only for other players with a positive oid, only
                // while viewing the arena that is currently running (Go.arenaId), and only when
                // the arenaParamData flag for this filter is open.
                bool IsMe = arenaRank.oid == Go.playerInfo.userId;
                bool isExhibition =
                    CurrentArenaId == Go.arenaId &&
                    arenaRank.oid > 0 &&
                    !IsMe &&
                    isOpenInstallation;

                // An arank of 0 means no placement: the number sprite gets -1 and the label shows
                // the Title_NoJoin string instead of the rank unit.
                if (arenaRank.arank == 0)
                {
                    item.rankNumber.number = -1;
                    item.arankLabel.text = Go.homeStringList.GetString(HomeArenaEnum.Title_NoJoin);
                }
                else
                {
                    item.rankNumber.number = arenaRank.arank;
                    item.arankLabel.text = Go.homeStringList.GetString(HomeArenaEnum.Mes_Rank_Unit);
                }
                item.nameLabel.text = arenaRank.name;
                item.arenaLabel.text = string.Format(Go.homeStringList.GetString(HomeArenaEnum.Mes_CompetitionPoint), arenaRank.apt);
                item.recordLabel.text = string.Format(Go.homeStringList.GetString(HomeArenaEnum.Mes_BattleResults), arenaRank.wnum, arenaRank.lnum);
                item.munit.SetMember(new MemberInfo(arenaRank.uid, 1));
                item.rankLabel.text = string.Format("HR:{0}", arenaRank.rank);
                // The separator under the player's own row appears only outside the friend view,
                // only when that row is the last record, and only when there are at least two
                // records; for example, 5 records with the player at index 4.
                item.SetSeparator(IsMe && !IsFriendView() && index + 1 == recordCount && recordCount > 1);
                item.SetArenaRank(arenaRank);
                item.SetColor(arenaRank.arank, IsMe);
                item.SetExhibition(isExhibition);
                item.transform.localScale = Vector3.one;
            }
            else
                item.transform.localScale = new Vector3(-0.01f, 0.01f, 0.01f);
        }

        // After the rows are filled, every panel in _ScrollPanel is moved to the main panel's
        // position and given the scroll view's clip range.
        Vector3 rootPosition = Hm.arenaRankingScrollPanel.panel.transform.localPosition;
        foreach (var sp in _ScrollPanel)
        {
            sp.panel.transform.localPosition = rootPosition;
            sp.SetClipRange(_ScrollView);
        }
    }

    private bool IsOpenExhibition()
    {

        // The All filter uses the ranking exhibition switch; any other filter uses the friend
        // switch.
        return CurrentView == HomeManagerArena.PageArenaRanking.RankingFilter.All
            ? Go.arenaParamBin.arenaParamData.isOpenRankingExhibition
            : Go.arenaParamBin.arenaParamData.isOpenFriendExhibition;
    }

    private List<ArenaRank> GetRank()
    {
        return CurrentAccessor.GetRank(CurrentArenaId);
    }

    private int ItemCount
    {
        get
        {
            // In the friend view the count is one less than the list length.
            int count = GetRank().Count;
            if (CurrentView == HomeManagerArena.PageArenaRanking.RankingFilter.Friend)
                --count;

            return count;
        }
    }


    private bool IsFriendView()
    {
        return CurrentView == HomeManagerArena.PageArenaRanking.RankingFilter.Friend;
    }

    public ArenaRankingItem this[int indexer]
    {
        get { return RankingItems[indexer]; }
        set { RankingItems[indexer] = value; }
    }

    public Accessor CurrentAccessor { get { return this[CurrentView]; } }

    public Accessor this[HomeManagerArena.PageArenaRanking.RankingFilter indexer]
    {
        get { return m_ModeView[indexer]; }
    }

    #region Accessor
    /// <summary>
    /// Maps an arena id to a ranking list held by GlobalObject. The parameterless GetRank uses
    /// Go.arenaIdRankingCurrent at call time, whereas this page calls the id overload with
    /// CurrentArenaId.
    /// </summary>
    public abstract class Accessor
    {
        public List<ArenaRank> GetRank()
        {
            return GetRank(Go.arenaIdRankingCurrent);
        }
        public abstract List<ArenaRank> GetRank(int id);
        protected GlobalObject Go { get { return GlobalObject.instance; } }
    }

    public class RankAll : Accessor
    {
        public override List<ArenaRank> GetRank(int id) { return Go.GetArenaRankingAll(id); }
    }

    public class RankFriend : Accessor
    {
        public override List<ArenaRank> GetRank(int id) { return Go.GetArenaRankingFriend(id); }
    }
    #endregion

    #region 表示設定値

    /// <summary>
    /// Sizing for the four-row pool: each row is 210 units tall, and the scroll area always covers
    /// at least 2 rows.
    /// </summary>
    protected override int REWARD_ITEM_HEIGHT { get { return 210; } } // 項目1つ辺りの高さ
    protected override int MAX_REWARD_ITEM { get { return 4; } }       // アイテム数の最大値
    protected override int MIN_REWARD_ITEM { get { return 2; } }       // アイテム数の最小値
    protected override int START_SCROLL_ITEM { get { return 2; } }     // スクロール領域の開始項目位置

    #endregion 表示設定値

    private Dictionary<HomeManagerArena.PageArenaRanking.RankingFilter, Accessor> m_ModeView = new Dictionary<HomeManagerArena.PageArenaRanking.RankingFilter, Accessor>();

}
