/*
 * Drives two hunter-mission visuals: a progress bar that changes colour when the rate is exactly
 * 1, and a background that fades in or out as the global transition mode changes. The background
 * manager polls GlobalObject.transitMode every frame and, on a change, ChangeBgPanel chooses show
 * or hide. fadeState turns repeated requests into no-ops, so only a real switch replays the in
 * tweens (group 1) or the out tweens (group -1). Particles start when an in-tween finishes and
 * stop as soon as the background hides.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ハンター任務用進捗率バー管理クラス
/// </summary>
public class HMRateBar : HBar
{
	private static readonly Color NonFinishedColor = Color.green;	// 未クリア用カラー
	private static readonly Color FinishedColor = Color.yellow;		// クリア用カラー
	private bool isFinished = false;

	/// <summary>
	/// 進捗率を指定する
	/// </summary>
	/// <param name="rate">進捗率</param>
	public void SetRate(float rate)
	{
		// 進捗率（０～１）
		this.value = rate;
		// Only an exact 1.0 counts as finished; for example, 0.999 stays green.
		isFinished = (this.value == 1.0f);
		// Assigning color also overwrites alpha, so the current alpha is saved first.
		var alpha = bar.alpha;
		bar.color = isFinished ? FinishedColor : NonFinishedColor;
		bar.alpha = alpha;  // バーの色を設定してから、再度アルファ値をバーに適用します
	}
}

/// <summary>
/// ハンター任務背景イメージ管理クラス
/// </summary>
public class HunterMissionBGManager : MonoBehaviour
{
	private enum FadeState
	{
		None = 0,
		On,
		Off,
	}

	[SerializeField]
	private ParticleSystem particle;

	private List<UITweener> tweens = new List<UITweener>();
	/// <summary>
	/// Starts Off, so a hide request before any show does nothing and the first show always plays.
	/// </summary>
	private FadeState fadeState = FadeState.Off;
	private TransitMode previousTransitMode;
	private static readonly int ID_TWEEN_IN = 1;
	private static readonly int ID_TWEEN_OUT = -1;
	private GlobalObject _go = null;
	private GlobalObject go {
		get {
			if (_go == null) {
				_go = GlobalObject.instance;
			}
			return _go;
		}
	}

	void Awake()
	{
		tweens.AddRange(GetComponents<UITweener>());
	}

	void Start()
	{
		if (go != null) {
			ChangeBgPanel(go.transitMode);
		}
	}

	void Update()
	{
		if (go != null) {
			TransitMode transitMode = go.transitMode;
			// previousTransitMode begins at the enum default, so the first frame may call
			// ChangeBgPanel again with the mode Start used; the fadeState guard makes that repeat
			// harmless.
			if (previousTransitMode != transitMode) {
				previousTransitMode = transitMode;
				ChangeBgPanel(go.transitMode);
			}
		}
	}

	public void ChangeBgPanel( TransitMode transitMode )
	{
		switch (transitMode) {
		case TransitMode.HunterMissionTop:
			{
				OnShow();
				break;
			}

		case TransitMode.HunterMissionSelect:
			{
				OnShow();
				break;
			}

		case TransitMode.HunterMissionShowReward:
			{
				OnShow();
				break;
			}

		case TransitMode.Confirm:
			{
				if (go.playerInfo.isHunterMission) {
					OnShow();
				} else {
					OnHide();
				}
				break;
			}

		case TransitMode.ToGame:	// ブリーフィング
			{
				if (go.playerInfo.isHunterMission) {
					OnShow();
				} else {
					OnHide();
				}
				break;
			}

		// Shown only when the dialog was opened from the friend list, whatever isHunterMission is.
		case TransitMode.GenericConfirmDialog:	// ヘルプ
			{
				HomeManager hm = CYSAREX.Singleton<HomeManager>.Instance;
				if (hm.previousTransitMode == TransitMode.FriendList) {
					OnShow();
				} else {
					OnHide();
				}
				break;
			}

		case TransitMode.FriendList:
			{
				// The friend list keeps this background only in Select mode during a hunter
				// mission.
				if (CYSAREX.Singleton<HomeManager>.Instance.pageFriendList.type == Home.PageFriendList.Type.Select) {
					if (go.playerInfo.isHunterMission) {
						OnShow();
					} else {
						OnHide();
					}
				} else {
					OnHide();
				}
				break;
			}

		default:
			{
				OnHide();
				break;
			}
		}
	}

	private void OnShow()
	{
		if (fadeState != FadeState.On) {
			fadeState = FadeState.On;
			foreach (var tween in tweens) {
				if (tween.tweenGroup == ID_TWEEN_IN) {
					tween.ResetStart();
					tween.Reset();
					tween.Play(true);
					tween.eventReceiver = gameObject;
					// Set on every show, so particles begin when this in-tween finishes rather
					// than immediately.
					tween.callWhenFinished = "ParticleStart";
				}
			}
		}
	}

	private void ParticleStart()
	{
		particle.Play();
	}

	private void OnHide()
	{
		if (fadeState != FadeState.Off) {
			fadeState = FadeState.Off;
			foreach (var tween in tweens) {
				if (tween.tweenGroup == ID_TWEEN_OUT) {
					tween.ResetStart();
					tween.Reset();
					tween.Play(true);
				}
			}
			// Particles are stopped and cleared at once, without waiting for the out-tween.
			ParticleEnd();
		}
	}

	private void ParticleEnd()
	{
		particle.Stop();
		particle.Clear();
	}
}
