/*
 * Reward icon that shows a rarity card sprite and plays a colour flash tween, with isFlashing as
 * the flag read from outside.
 */
using UnityEngine;

public class RewardSprite : MonoBehaviour
{

	public UISprite cardSprite;
	public TweenColor flashTween;
	
	private bool isFlashing = false;
	private bool isKnownUnit = false;
	
	public UISprite bgSprite;
	private Vector3 cardSize = new Vector3(50, 70, 1);
	public float cardSizeRate = 1.15f;
	
	public bool IsFlashing
	{
		get {return isFlashing;}
	}
	
	public bool IsKnownUnit
	{
		set {isKnownUnit = value;}
		get {return isKnownUnit;}
	}
	
	void Awake()
	{
		isFlashing = false;
		isKnownUnit = false;
	}
	
	
	public void EnableCard(bool enabled)
	{
		cardSprite.enabled = enabled;
	}
	
	/// <summary>
	/// isFlashing stays true until OnFinished or ResetFlash clears it.
	/// </summary>
	public void StartFlash()
	{
		isFlashing = true;
		flashTween.ResetStart();
		flashTween.Reset();
		flashTween.Play(true);
	}
	
	public void EndFlash()
	{
		isFlashing = true;
		flashTween.ResetStart();
		flashTween.Reset();
		flashTween.Play(false);
	}
	
	public void ResetFlash()
	{
		isFlashing = false;
		flashTween.ResetStart();
		flashTween.Reset();
	}
	
	public void OnFinished()
	{
		isFlashing = false;
	}
	
	public void SetRank(int _rare)
	{
		bgSprite.gameObject.SetActive(true);
		// Rarity counts from one, so rarity 1 picks index 0 of DropEgg.spriteNames.
		cardSprite.spriteName = GetSpriteName(_rare-1);
		// A base of 50 by 70 scaled by 1.15 gives 57.5 by 80.5.
		cardSprite.transform.localScale = cardSize * cardSizeRate;
	}
	
	/// <summary>
	/// Toggles the card and its background together.
	/// </summary>
	public void EnableIcon(bool enabled)
	{
		EnableCard(enabled);
		bgSprite.gameObject.SetActive(enabled);
	}
	
	private string GetSpriteName(int _rare)
	{
		return DropEgg.spriteNames[_rare];
	}
	
	
}
