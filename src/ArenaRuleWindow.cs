/*
 * Shows a window explaining the arena rules. The window slides in and out through a Tween, and the
 * window decides whether its text needs scrolling. On its first showing, Init records the panel's
 * original position and clip range. SetInfo then fills the labels, restores that position and
 * clip, and turns scrolling on only when the text is taller than the clip area. The button
 * collider stays off while the window is sliding in and while it is sliding out, so it can only be
 * pressed when the window is fully shown.
 */
using UnityEngine;
using System;

public class ArenaRuleWindow : MonoBehaviour {

	[SerializeField]
	private Tween m_Tween;
	[SerializeField]
	private UILabel m_WndTitleLabel;
	[SerializeField]
	private UILabel m_WndInfoLabel;

	[SerializeField]
	private BoxCollider m_WndScrollCollider;
	[SerializeField]
	private UIPanel m_WndPanel;
	[SerializeField]
	private UIDraggablePanel m_WndDraggablePanel;

	[SerializeField]
	private BoxCollider m_ButtonCollider;
	[SerializeField]
	private UIScrollBar m_ScrollBar;
	
	/// <summary>
	/// The panel's position and clip range as they were when first captured. SetInfo restores them
	/// so that any scroll offset left from the previous showing is undone.
	/// </summary>
	private Vector3 m_CachePos;
	private Vector4 m_CacheClip;

	//初期化したかすでに終わっているか
	private bool IsInit{get;set;}
	
	private void Init() {
		if (IsInit) {
			return;
		}
		// The values are captured only once, so later calls can't record a position that has
		// already been scrolled.
		IsInit = true;
		m_CachePos = m_WndPanel.transform.localPosition;
		m_CacheClip = m_WndPanel.clipRange;
	}

	/// <summary>
	///  ルール解説を表示する
	/// </summary>
	/// <param name="matchType"></param>
	/// <param name="onEnd"></param>
	public void OnShow(ArenaMatchingType matchType, Action onEnd ) {
		Init();
		SetInfo(matchType);
		m_Tween.SetStartIn(m_Tween.type);
		// The button can't be pressed until the tween-in finishes. The callback turns it back on
		// before handing control to the caller.
		m_ButtonCollider.enabled = false;
		m_Tween.callWhenTweenIn = () => {
			m_ButtonCollider.enabled = true;
			onEnd();
		};
	}

	private void SetInfo(ArenaMatchingType arenaMatch) {
		m_WndTitleLabel.text = Go.homeStringList.GetString(HomeArenaEnum.Title_RuleExhibition );
		m_WndInfoLabel.text = Go.homeStringList.GetString(HomeArenaEnum.Mes_RuleExhibition);
		m_WndPanel.clipRange = m_CacheClip;
		m_WndPanel.transform.localPosition = m_CachePos;
		// The label's height in panel units, compared against the clip height. For example, a
		// label 300 units tall in a soft-clipped panel with softness 4 gives 308, because softness
		// is lost at both the top and the bottom.
		float height = m_WndInfoLabel.relativeSize.y * m_WndInfoLabel.transform.localScale.y;
		if (m_WndPanel.clipping == UIDrawCall.Clipping.SoftClip) {
			height += m_WndPanel.clipSoftness.y * 2;
		}
		if (height > m_WndPanel.clipRange.w) {
			//スクロールが必要
			m_WndScrollCollider.enabled = true;
			m_WndDraggablePanel.verticalScrollBar.alpha = 1;
		} else {
			m_WndScrollCollider.enabled = false;
			m_WndDraggablePanel.verticalScrollBar.alpha = 0;
		}
	}

	/// <summary>
	/// ルール解説を閉じる
	/// </summary>
	/// <param name="onEnd"></param>
	public void OnHide(Action onEnd) {
		// The button is disabled at once, and onEnd runs only after the tween-out completes.
		m_ButtonCollider.enabled = false;
		m_Tween.isOn = false;
		m_Tween.callWhenTweenOut = () => {
			onEnd();
		};
	}

	private static GlobalObject Go {
		get { return GlobalObject.instance; }
	}
}
