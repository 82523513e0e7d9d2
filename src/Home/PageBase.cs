/*
 * Abstract base for home pages that derives each page's on/off state from the global transit mode
 * and drives its tweens, panel and scroll view from that state. The constructor gathers the page's
 * tweens and root UIPanel once. Each call to Update then asks isOnTransitMode, pushes any change
 * to every gathered tween and to the telop, updates panel visibility and raises OnChangePageEvent.
 * A panel is switched on as soon as the page turns on, but switched off only once the page is off
 * and no tween is still active, so out-animations can finish. The scroll view held by HomeManager
 * is handed over or cleared when the front collider toggles.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Home{
// ホームページ用ベースクラス
public abstract class PageBase {

	// インスタンス & 初期化
	protected HomeManager hm;			// ホーム総合マネージャー
	protected GlobalObject go;
	protected Tween[] tweens = null;		// ページ構成に必要なtween

	protected ScrollView scrollView = null;

	protected UIPanel panel;
	/// <summary>
	/// When root is null no tweens or panel are gathered, so UpdateState stops right after the
	/// scroll view step.
	/// </summary>
	public PageBase(HomeManager hm, Transform root) {
		this.hm = hm;
		go = hm.go;
		if (root != null) {
			ResetTween(root);
			ResetPanel(root);
		}
	}

	// ON/OFF状態の取得
	protected bool isOverrideScrollView = true;
	public bool isOn;
	/// <summary>
	/// True only during the Update call in which isOn flipped; subclasses read it after base.Update
	/// to react once per switch.
	/// </summary>
	public bool isOnChanged;
	protected bool IsFrontCollider;

	/// <summary>
	/// Subclasses decide here whether the page is shown for the given transit mode; the base
	/// answers false, so a page that does not override this stays off.
	/// </summary>
	public virtual bool isOnTransitMode(TransitMode transitMode) {
		return false;
	}

	/// <summary>
	/// Text sent to the telop when the page turns on; null sends nothing.
	/// </summary>
	public virtual string GetMessage() {
		return null;
	}

	// tween ON/OFF状態の取得
	private bool prevTween;
	public bool IsPrevTween {
		get {return prevTween;}
	}

	/// <summary>
	/// Activates root so that inactive children are found, keeps only enabled tweens with
	/// isAutoPanelEnable set, and calls SetOnImmediate(false) on each kept tween.
	/// </summary>
	private void ResetTween(Transform root) {
		tweens = null;
		root.gameObject.SetActive(true);
		List<Tween> l = new List<Tween>();
		var src = root.GetComponentsInChildren<Tween>();
        foreach (var tween in src) {
            if (tween.enabled == false) continue;
			if (tween.isAutoPanelEnable == false) continue;
			l.Add(tween);
			tween.SetOnImmediate(false);
		}
		tweens = l.ToArray();
	}

	
    private void ResetPanel(Transform root) {
		panel = root.GetComponent<UIPanel>();
	}

	/// <summary>
	/// True if any gathered tween reports isAlive; an empty set counts as off.
	/// </summary>
	protected bool isTweensOn() {
		if (tweens.Length == 0) return false;
		foreach (var tween in tweens) {
			if (tween.isAlive) return true;
		}
		return false;
	}

	
	/// <summary>
	/// Same scan as isTweensOn but on IsActive; UpdateState uses this test to keep a panel open
	/// while tweens run.
	/// </summary>
	protected bool isTweenActive() {
		if (tweens.Length == 0) return false;
		foreach (var tween in tweens) {
			if (tween.IsActive) return true;
		}
		return false;
	}
	
    /// <summary>
    /// Resetting prevTween here means the "tweens just stopped" branch of ChangePageEvent cannot
    /// fire in the same frame as a switch.
    /// </summary>
    private void OnChange(bool _isOn)
    {
        isOn = _isOn;
        prevTween = false;
        if (tweens != null)
        {
            foreach (Tween tween in tweens)
            {
                tween.isOn = isOn;
            }
        }
        if (isOn)
        {
            string msg = GetMessage();
            if (msg != null)
            {
                hm.telop.SetMessage(msg);
            }
        }

    }

    public event System.Action<bool, bool> OnChangePageEvent;
    private void _OnChangePageEvent(bool isOn, bool isFrontCollider)
    {
        if (OnChangePageEvent == null)
        {
            return;
        }
        OnChangePageEvent(isOn, isFrontCollider);
    }
    [System.FlagsAttribute]
    private enum _Stat
    {
        None = 1 << 0,
        OnStart = 1 << 1,
        OnEnd = 1 << 2,
        OffStart = 1 << 3,
        OffEnd = 1 << 4,
        ChangeActive = OnEnd | OffEnd,
        OnEvent = OnStart | OnEnd,
    }
    /// <summary>
    /// Reset to None at the start of each UpdateState and compared by equality, not as a bit mask.
    /// </summary>
    private _Stat stat;
	
	public virtual void Update() {
		// ON/OFF状態の取得
		bool isOn = isOnTransitMode(hm.go.transitMode);
		isOnChanged = (this.isOn != isOn);
		if (isOnChanged) OnChange(isOn);
		UpdateState();
	}

    private void UpdateState()
    {
        ChangeScrollView();
        if (panel == null) return;
        bool isEnableNow = panel.gameObject.activeSelf;
        // An inactive panel is processed only on the switch frame; on other frames nothing further
        // happens until the panel is active.
        isAlivePanel = (isOnChanged ? true : isEnableNow);
        if( !isAlivePanel ){
            return;
        }

        bool isTween = isTweenActive();
        stat = _Stat.None;
        ChangeActive(isEnableNow, isTween);
        if (OnChangePageEvent != null)
        {
            ChangePageEvent(isTween);
        }

        prevTween = isTween;
    }
    /// <summary>
    /// Turning on activates the panel on the switch frame. Turning off waits for a frame where the
    /// panel is still active and no tween is active, so an out-tween running for several frames
    /// keeps the panel visible until it ends.
    /// </summary>
    private void ChangeActive(bool isEnableNow, bool isTween)
    {
		// 描画設定
		if (isOn) {
            if (isOnChanged)
            {
                stat = _Stat.OnStart;
                SetActive(panel.gameObject, this.isOn);
            }
		}
		else {
            if (isEnableNow && !isTween)
            {
                stat = _Stat.OffEnd;
                SetActive(panel.gameObject, this.isOn);
            }
		}
    }
    /// <summary>
    /// Argument pairs: (true,true) on the on-switch frame, (true,false) on the first frame with no
    /// active tween after one was active, (false,true) on the off-switch frame; any stat set here
    /// is reset by the next UpdateState.
    /// </summary>
    private void ChangePageEvent( bool isTween )
    {
        if( stat == _Stat.OnStart )
        {
            _OnChangePageEvent(true, true);
        }
        else if (stat == _Stat.OnEnd)
        {
            _OnChangePageEvent(false, false);
        }
        else if (prevTween && (!isTween))
        {
            _OnChangePageEvent(true, false);
            stat = _Stat.OnEnd;
        }
        else if ((isOnChanged) && (!isOn))
        {
            _OnChangePageEvent(false, true);
            stat = _Stat.OffStart;
        }

    }

	
	// スクロールビューの設定
    private void ChangeScrollView()
    {
		// 最前面の挙動によってスクロールビューを変更する
        bool isFrontCollider = hm.frontCollider.enabled;
        if(isFrontCollider == IsFrontCollider) return;
		// These early returns leave IsFrontCollider unrecorded, so the same toggle is handled on a
		// later Update once no connection (other than the SaveDeck wait), overlap or touch is in
		// progress.
		if(hm.isConnecting && !hm.IsConnectWaitStatus(HomeManager.ConnectWaitStatus.SaveDeck)) return;
        if (hm.IsOverlapMode() == true) return;
        if (hm.IsTouching() == true) return;

        if (isOn && isOverrideScrollView)
        {
            // Front collider just went away: give this page's scroll view back to HomeManager.
            // Otherwise it just appeared: drop HomeManager's reference unless it is this page's
            // own, and update that own scroll view.
            if (isFrontCollider == false && IsFrontCollider == true)
            {
                hm.scrollView = scrollView;
            }
            else
            {

                if (hm.scrollView != scrollView)
                {
                    hm.scrollView = null;
                }
                if (scrollView != null) scrollView.Update();
            }
        }
        IsFrontCollider = isFrontCollider;
    }
	
	// ----------------------------------------
	// イベントインターフェース

	// ゲーム開始直後
	public virtual void Start() {
	}
	
	// フリック
	public virtual void Flick(Dir dir) {
	}

    protected bool isAlivePanel;
	/// <summary>
	/// Skips SetActive when the object is already in the requested state.
	/// </summary>
	public static void SetActive(GameObject go, bool active) {
		if (go.activeSelf != active) go.SetActive(active);
	}
}

}
