/*
 * Holds one ranking page per ScrollViewType, Ranking and Record, and tracks which is current along
 * with the player info panel. Initialize prepares both pages with the same type and filter, then
 * selects the type. ChangeType hides the current page at once, switches type, updates the info
 * panel and filter, and tweens the new page in.
 */
using System;
using System.Collections.Generic;

public class ArenaRankingController
{
    public HomeManagerArena.PageArenaRanking.ScrollViewType CurrentType { get; private set; }
    private ArenaRankingYourInfoPanel YourInfoPanel { get; set; }
    /// <summary>
    /// The keys are fixed in the constructor, so indexing with any other type throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<HomeManagerArena.PageArenaRanking.ScrollViewType, ArenaRankingBase> ArenaRankings;

    private ArenaRankingController()
    {
    }

    public ArenaRankingController(HomeManager hm, ArenaRankingYourInfoPanel panel)
    {
        YourInfoPanel = panel;
        CurrentType = HomeManagerArena.PageArenaRanking.ScrollViewType.Ranking;

        ArenaRankings = new Dictionary<HomeManagerArena.PageArenaRanking.ScrollViewType, ArenaRankingBase>();
        ArenaRankings.Add(HomeManagerArena.PageArenaRanking.ScrollViewType.Ranking, new ArenaRankingGeneral(hm));
        ArenaRankings.Add(HomeManagerArena.PageArenaRanking.ScrollViewType.Record, new ArenaRankingRecord(hm));
    }

    public void Initialize(HomeManagerArena.PageArenaRanking.ScrollViewType type, HomeManagerArena.PageArenaRanking.RankingFilter filter)
    {
        foreach (ArenaRankingBase arenaRanking in ArenaRankings.Values)
        {
            arenaRanking.Initialize(type, filter);
        }
        SetType(type);
    }

    private void SetType(HomeManagerArena.PageArenaRanking.ScrollViewType type)
    {
        CurrentType = type;
        YourInfoPanel.Set(CurrentType);
    }

    /// <summary>
    /// The panel is shown for CurrentType, so Initialize or ChangeType must have set it first.
    /// </summary>
    public void OnChange(bool isOn)
    {
        if (isOn)
        {
            YourInfoPanel.Show(CurrentType);
        }
        else
        {
            YourInfoPanel.Hide();
        }
    }

    public void ChangeType(HomeManagerArena.PageArenaRanking.ScrollViewType type, HomeManagerArena.PageArenaRanking.RankingFilter filter, Action onEnd)
    {
        // Must run before SetType, because CurrentRanking still points at the old page here.
        CurrentRanking.OnHideImmediate();
        SetType(type);
        YourInfoPanel.Show(type);
        CurrentRanking.UpdateFilter(filter);
        // onEnd fires only after every panel of the new page has tweened in.
        CurrentRanking.OnShow(() =>
        {
            onEnd();
        });
    }

    public ArenaRankingBase CurrentRanking { get { return ArenaRankings[CurrentType]; } }
    public ArenaRankingBase this[HomeManagerArena.PageArenaRanking.ScrollViewType indexer] { get { return ArenaRankings[indexer]; } }
}
