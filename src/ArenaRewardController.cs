/*
 * Holds the floor and ranking reward pages, keyed by type, and switches between them together with
 * the info panel. ChangeType hides the info panel and the current page first. After the hide tween
 * ends, it switches CurrentType and shows the new page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaRewardController
{
    private ArenaRewardController() { }

    public ArenaRewardController(HomeManager hm, ArenaRewardYourInfoPanel panel)
    {
        YourInfoPanel = panel;

        CurrentType = HomeCRL.ArenaRewardType.Floor;
        ArenaRewards = new Dictionary<HomeCRL.ArenaRewardType, ArenaRewardBase>();
        ArenaRewards.Add(HomeCRL.ArenaRewardType.Floor, new ArenaRewardFloor(hm));
        ArenaRewards.Add(HomeCRL.ArenaRewardType.Ranking, new ArenaRewardRanking(hm));
    }


    public HomeCRL.ArenaRewardType CurrentType { get; private set; }

    private Dictionary<HomeCRL.ArenaRewardType, ArenaRewardBase> ArenaRewards;
    private ArenaRewardYourInfoPanel YourInfoPanel { get; set; }

    public void Initialize()
    {
        Initialize(CurrentType);
    }

    public void Initialize(HomeCRL.ArenaRewardType type)
    {
        // Every page is initialized, not only the selected one.
        foreach (ArenaRewardBase reward in ArenaRewards.Values)
        {
            reward.Initialize();
        }

        SetType(type);
    }

    private void SetType(HomeCRL.ArenaRewardType type)
    {
        CurrentType = type;
        YourInfoPanel.Set(CurrentType);
    }

    public void OnChange(bool isOn)
    {
        if (isOn)
            YourInfoPanel.Show(CurrentType);
        else
            YourInfoPanel.Hide();
    }

    public void ChangeType(HomeCRL.ArenaRewardType type, Action onEnd)
    {
        YourInfoPanel.Hide();
        // CurrentReward here is the old page; inside the callback, after SetType, it resolves to
        // the new one.
        CurrentReward.OnHide(delegate()
        {
            SetType(type);
            YourInfoPanel.Show(type);
            CurrentReward.OnShow(delegate() {
                onEnd();
            });
        });
    }

    /// <summary>
    /// Throws if CurrentType has no registered page.
    /// </summary>
    public ArenaRewardBase CurrentReward { get { return ArenaRewards[CurrentType]; } }
    public ArenaRewardBase this[HomeCRL.ArenaRewardType indexer]
    {
        get { return ArenaRewards[indexer]; }
    }
}
