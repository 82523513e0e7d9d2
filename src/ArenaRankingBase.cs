/*
 * Base for the arena ranking pages, each owning a scroll view and its panels. Subclasses fill
 * _ScrollView and _ScrollPanel in Initialize and supply the telop message and layout sizes. The
 * shared OnShow and OnHide tween every panel and call onEnd once, after the last panel finishes.
 */
using System;
using System.Collections.Generic;

public abstract class ArenaRankingBase
{
    protected ArenaRankingBase()
    {
    }

    public ArenaRankingBase(HomeManager hm)
    {
        Hm = hm;
    }

    public HomeManager Hm { get; protected set; }

    public ScrollView _ScrollView { get; protected set; }
    public List<ScrollPanel> _ScrollPanel { get; protected set; }

    /// <summary>
    /// Needs Hm set; the protected parameterless constructor leaves it null until a subclass
    /// assigns it.
    /// </summary>
    protected GlobalObject Go { get { return Hm.go; } }

    public abstract void Initialize(HomeManagerArena.PageArenaRanking.ScrollViewType type, HomeManagerArena.PageArenaRanking.RankingFilter filter);

    public void OnShow(Action onEnd)
    {
        // The counter drops once per panel callback, and onEnd runs when it reaches zero. With no
        // panels, onEnd is never called.
        int cnt = _ScrollPanel.Count;
        Hm.telop.SetMessage(GetMessage);
        foreach (ScrollPanel scrollPanel in _ScrollPanel)
        {
            scrollPanel.tween.SetStartIn(Tween.Type.Right);
            scrollPanel.UpdateEnable();
            scrollPanel.tween.callWhenTweenIn = () =>
            {
                if (--cnt == 0) onEnd();
            };
        }
    }
    public void OnHide(Action onEnd)
    {
        int cnt = _ScrollPanel.Count;
        foreach (ScrollPanel scrollPanel in _ScrollPanel)
        {
            scrollPanel.tween.isOn = false;
            // UpdateEnable runs after the tween-out ends, so each panel stays active while it
            // moves out.
            scrollPanel.tween.callWhenTweenOut = () =>
            {
                scrollPanel.UpdateEnable();
                if (--cnt == 0) onEnd();
            };
        }
    }
    /// <summary>
    /// Hides every panel without animation and with no callback.
    /// </summary>
    public void OnHideImmediate()
    {
        foreach (ScrollPanel scrollPanel in _ScrollPanel)
        {
            scrollPanel.tween.SetOnImmediate(false);
            scrollPanel.UpdateEnable();
        }
    }

    public abstract string GetMessage { get; }


    public virtual void UpdateFilter(HomeManagerArena.PageArenaRanking.RankingFilter filter) { }
    public abstract void SetViewableScrollItems();


    protected abstract int REWARD_ITEM_HEIGHT { get; }
    protected abstract int MAX_REWARD_ITEM { get; }
    protected abstract int MIN_REWARD_ITEM { get; }
    protected abstract int START_SCROLL_ITEM { get; }
}
