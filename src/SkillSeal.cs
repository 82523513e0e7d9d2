/*
 * Plays a seal overlay animation using the tweeners attached to this GameObject. SetSeal acts only
 * when the seal state changes. Sealing plays every tween forward from its start with a 0.5 s
 * bounce, and unsealing plays them backward linearly over 0.25 s. The seal sprite stays enabled in
 * both directions.
 */
using System.Collections.Generic;
using CYSAREX;
using UnityEngine;

public class SkillSeal : MonoBehaviour
{
	[SerializeField]
	private UISprite m_SealSprite;

	private List<UITweener> m_TweenSpriteList = new List<UITweener>();

	private bool IsSeal { get; set; }

	/// <summary>
	/// Tweeners are collected only here, so a SetSeal call made before Start finds an empty list
	/// and animates nothing.
	/// </summary>
	private void Start()
	{
		this.m_TweenSpriteList.AddRange(base.GetComponents<UITweener>());
	}

	public void SetSeal(bool isSeal, bool isImmediate = false)
	{
		// IsSeal starts false, so a first call of SetSeal(false) returns here without playing the
		// reverse tween.
		if (this.IsSeal == isSeal)
		{
			return;
		}
		this.IsSeal = isSeal;
		if (isSeal)
		{
			this.BegineTween(isImmediate);
		}
		else
		{
			this.FinishTween(isImmediate);
		}
	}

	private void ResetTween()
	{
		foreach (UITweener t in this.m_TweenSpriteList)
		{
			NguiCompatible.ResetTweener(t);
		}
	}

	private void BegineTween(bool isImmediate)
	{
		this.DispSeal(true);
		this.OnPlayTween(isImmediate);
	}

	public void FinishTween(bool isImmediate)
	{
		this.DispSeal(true);
		this.OnPlayTweenReverse(isImmediate);
	}

	private void DispSeal(bool isDisp)
	{
		this.m_SealSprite.enabled = isDisp;
	}

	private void OnPlayTween(bool isImmediate)
	{
		foreach (UITweener uitweener in this.m_TweenSpriteList)
		{
			uitweener.method = UITweener.Method.BounceIn;
			uitweener.duration = 0.5f;
			this.OnPlayTween(uitweener, true);
		}
	}

	private void OnPlayTweenReverse(bool isImmediate)
	{
		foreach (UITweener uitweener in this.m_TweenSpriteList)
		{
			uitweener.method = UITweener.Method.Linear;
			uitweener.duration = 0.25f;
			uitweener.Play(false);
		}
	}

	/// <summary>
	/// Resetting before Play makes each seal animation start from the tween's beginning rather than
	/// from wherever a reverse stopped.
	/// </summary>
	private void OnPlayTween(UITweener tweener, bool isFoward)
	{
		tweener.ResetStart();
		tweener.Reset();
		tweener.Play(isFoward);
	}
}
