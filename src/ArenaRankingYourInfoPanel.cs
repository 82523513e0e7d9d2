/*
 * Shows the player's own rank for the arena selected for ranking display. Initialize must run once
 * first to register handlers. Set then reads the rank and fills the labels. Show tweens the panel
 * in for every view except Record and switches between two roots, depending on whether the viewed
 * arena is the one currently running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaRankingYourInfoPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_YourRankRoot;
    [SerializeField]
    private GameObject m_YourRankingRoot;
    [SerializeField]
    private ArenaSpriteNumber m_SpriteNo;
    [SerializeField]
    private Tween m_Tween;
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_UnitLabel;

    private Dictionary<HomeManagerArena.PageArenaRanking.ScrollViewType, Action> m_EventFunc = new Dictionary<HomeManagerArena.PageArenaRanking.ScrollViewType, Action>();

    private int YourRank { get; set; }

    private enum Type
    {
        None,
        Current,
        History,
    }

    private Type CurrentType { get; set; }


    public void Initialize()
    {
        // Both view types use SetRanking; Set ignores any unregistered type. A second Initialize
        // call would make Dictionary.Add throw.
        m_EventFunc.Add(HomeManagerArena.PageArenaRanking.ScrollViewType.Ranking, SetRanking);
        m_EventFunc.Add(HomeManagerArena.PageArenaRanking.ScrollViewType.Record, SetRanking);
    }

    public void Set(HomeManagerArena.PageArenaRanking.ScrollViewType type)
    {
        if (!m_EventFunc.ContainsKey(type))
            return;

        // The rank is fetched before the handler runs, because SetRanking reads YourRank.
        YourRank = Go.FindArenaYourRank(Go.arenaIdRankingCurrent);
        m_EventFunc[type].Invoke();
    }

    public bool IsNeedShow(HomeManagerArena.PageArenaRanking.ScrollViewType type)
    {
        return type != HomeManagerArena.PageArenaRanking.ScrollViewType.Record;
    }

    public void Show(HomeManagerArena.PageArenaRanking.ScrollViewType type)
    {
        bool isOn = IsNeedShow(type);
        m_Tween.isOn = isOn;
        if (isOn)
            UpdateType();
    }

    public void Hide()
    {
        m_Tween.isOn = false;
    }

    private void UpdateType()
    {
        // CurrentType starts as None, so the first call always applies a layout. Later calls
        // change nothing unless the arena moves between current and history.
        Type type = (Go.arenaId == Go.arenaIdRankingCurrent) ? Type.Current : Type.History;
        if (type == CurrentType)
            return;

        CurrentType = type;
        switch (CurrentType)
        {
            case Type.Current:
                m_YourRankRoot.SetActive(true);
                m_YourRankingRoot.SetActive(false);
                break;

            case Type.History:
                m_YourRankRoot.SetActive(false);
                m_YourRankingRoot.SetActive(true);
                break;
        }
    }

    private void SetRanking()
    {
        m_TitleLabel.text = Go.homeStringList.GetString(HomeArenaEnum.Title_Rank);

        // A rank of 0 or below shows the -1 number and the Title_NoJoin string.
        if (YourRank > 0)
        {
            m_SpriteNo.number = YourRank;
            m_UnitLabel.text = Go.homeStringList.GetString(HomeArenaEnum.Mes_Rank_Unit);
        }
        else
        {
            m_SpriteNo.number = -1;
            m_UnitLabel.text = Go.homeStringList.GetString(HomeArenaEnum.Title_NoJoin);
        }
    }

    public GlobalObject Go { get { return GlobalObject.instance; } }
}
