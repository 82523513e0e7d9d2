/*
 * Shared base for reward pages. It holds the HomeManager, a ScrollView and a list of panels, and
 * it runs show and hide tweens on every panel. The end callback is called once, after the last
 * panel finishes. Subclasses must set _ScrollPanel before OnShow, OnHide or OnHideImmediate run.
 */
using System.Collections.Generic;

public abstract class ArenaRewardBase
{
    protected ArenaRewardBase() { }
    /// <summary>
    /// ArenaRewardFloor calls this constructor and then assigns a second scroll view of its own
    /// over the one created here.
    /// </summary>
    public ArenaRewardBase(HomeManager hm)
    {
        Hm = hm;

        _ScrollView = hm.arenaRewardScrollPanel.CreateScrollView();
        _ScrollView.barOffset = -REWARD_ITEM_HEIGHT;
        _ScrollView.barHeightOffset = -80;
        _ScrollView.isLoop = true;
        _ScrollView.loopHeight = REWARD_ITEM_HEIGHT;
        _ScrollView.loopTop = REWARD_ITEM_HEIGHT;
    }

    public HomeManager Hm { get; protected set; }
    public ScrollView _ScrollView { get; protected set; }
    public List<ScrollPanel> _ScrollPanel { get; protected set; }

    protected GlobalObject Go { get { return Hm.go; } }

    public void OnShow(System.Action onEnd)
    {
        // The counter is shared by all the tween callbacks, and onEnd runs when it reaches zero,
        // after each panel has finished tweening in once. With an empty panel list, onEnd is never
        // called.
        int cnt = _ScrollPanel.Count;
        Hm.telop.SetMessage(GetMessage);

        foreach (ScrollPanel scrollPanel in _ScrollPanel)
        {
            scrollPanel.tween.SetStartIn(Tween.Type.Right);
            scrollPanel.UpdateEnable();
            scrollPanel.tween.callWhenTweenIn = delegate() {
                if (--cnt == 0)
                {
                    onEnd();
                }
            };
        }
    }

    public void OnHide(System.Action onEnd)
    {
        int cnt = _ScrollPanel.Count;

        foreach (ScrollPanel scrollPanel in _ScrollPanel)
        {
            scrollPanel.tween.isOn = false;
            scrollPanel.tween.callWhenTweenOut = delegate ()
            {
                // Unlike OnShow, the enable state is updated only after the tween-out completes.
                scrollPanel.UpdateEnable();
                if (--cnt == 0)
                {
                    onEnd();
                }
            };
        }
    }

    public void OnHideImmediate()
    {
        foreach (ScrollPanel scrollPanel in _ScrollPanel)
        {
            // Turns each tween off without animating, then updates enable state.
            scrollPanel.tween.SetOnImmediate(false);
            scrollPanel.UpdateEnable();
        }
    }

    public abstract void Initialize();

    public abstract string GetMessage { get; }

    public abstract void SetViewableScrollItems();

    protected abstract int REWARD_ITEM_HEIGHT { get; }    // 項目1つ辺りの高さ
    protected abstract int MAX_REWARD_ITEM { get; }       // アイテム数の最大値
    protected abstract int MIN_REWARD_ITEM { get; }       // アイテム数の最小値
    protected abstract int START_SCROLL_ITEM { get; }     // スクロール領域の開始項目位置
}
