/*
 * Shows or hides the arena background by playing this object's tweens, driven by the global
 * transit mode. Awake collects the tweeners, Start applies the current mode, and Update reapplies
 * it only when the mode changes. fadeStat makes show and hide repeat-safe, so calling either twice
 * does not restart the tweens.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaBgManager : MonoBehaviour
{
	private const int ID_TWEEN_IN = 1;
	private const int ID_TWEEN_OUT = -1;

	enum FadeStat
	{
		None,
		On,
		Off,
	}

	/// <summary>
	/// Starts as Off, so the first OnHide does nothing and the first OnShow plays.
	/// </summary>
	private FadeStat fadeStat = FadeStat.Off;

	/// <summary>
	/// Start does not store the mode here, so Update may call ChangeBgPanel once more for the same
	/// mode. fadeStat keeps that call from replaying a tween.
	/// </summary>
	private TransitMode transitMode;
	private List<UITweener> tweens = new List<UITweener>();

    private void Awake()
    {
        tweens.AddRange(GetComponents<UITweener>());
    }

    private void Start()
	{
		GlobalObject go = GlobalObject.instance;
		if (go != null)
		{
			ChangeBgPanel(go.transitMode);
		}
	}

	private void Update()
	{
		GlobalObject go = GlobalObject.instance;
		if (go != null)
		{
			TransitMode nowTransitMode = go.transitMode;
			if (transitMode != nowTransitMode)
			{
				transitMode = nowTransitMode;
				ChangeBgPanel(nowTransitMode);
			}
		}
	}

	public void ChangeBgPanel(TransitMode transitMode)
	{
		switch (transitMode)
		{
			case TransitMode.ArenaTop:
			case TransitMode.ArenaReward:
			case TransitMode.ArenaRanking:
			case TransitMode.ArenaConfirm:
			case TransitMode.ArenaResult:
			case TransitMode.ArenaExhibition:
			case TransitMode.ArenaSubject:
				{
					OnShow();
				}
				break;
			case TransitMode.ToGame:
				{
					//バトルシーンではアリーナバトルの場合のみ表示
					if (GlobalObject.instance.playerInfo.isArenaBattle)
					{
						OnShow();
					}
					else
					{
						OnHide();
					}
				}
				break;
			// Every other mode hides, and so does ToGame outside an arena battle.
			default:
				{
					OnHide();
				}
				break;
		}

	}

	private void OnShow()
	{
		if (fadeStat != FadeStat.On)
		{
			fadeStat = FadeStat.On;

			foreach (UITweener tween in tweens)
			{
				// Only group 1 tweens play when showing and only group -1 when hiding. Tweens in
				// any other group are left alone.
				if (tween.tweenGroup == ID_TWEEN_IN)
				{
					// Resetting before Play restarts the tween from its beginning, even if it was
					// mid-play.
					tween.ResetStart();
					tween.Reset();
					tween.Play(true);
				}
			}
		}
	}

	private void OnHide()
	{
		if (fadeStat != FadeStat.Off)
		{
			fadeStat = FadeStat.Off;

			foreach (UITweener tween in tweens)
			{
				if (tween.tweenGroup == ID_TWEEN_OUT)
				{
					tween.ResetStart();
					tween.Reset();
					tween.Play(true);
				}
			}
		}
	    
	}
}
