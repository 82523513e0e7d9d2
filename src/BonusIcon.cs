/*
 * Drives one bonus icon cell: its properties pass straight through to the sprite and labels, and
 * the stamp animation drops the check icon in from a large scale before running a callback.
 */
using UnityEngine;
using System.Collections;

public class BonusIcon : MonoBehaviour
{

	[SerializeField] UISprite m_icon;

	/// <summary>
	/// Starting x/y scale of the stamp; z stays at 1.
	/// </summary>
	private const float ANIM_SCALE_START = 5f;

	/// <summary>
	/// スタンプ演出用のチェックアイコン.
	/// </summary>
	[SerializeField] GameObject m_checkIconParent;

	[SerializeField] UISprite m_check;

	[SerializeField] UILabel m_numLabel;

	[SerializeField] UILabel m_dayLabel;

	public string IconName
	{
		get { return m_icon.spriteName; }
		set { m_icon.spriteName = value; }
	}

	public string Value
	{
		get{ return m_numLabel.text; }
		set{ m_numLabel.text = value; }
	}

	public Color DayLabelShadowColor
	{
		set { m_dayLabel.effectColor = value; }
		get { return m_dayLabel.effectColor; }
	}

	public Color IconColor
	{
		set { m_icon.color = value; }
		get { return m_icon.color; }
	}

	public string Day
	{
		get{ return m_dayLabel.text; }
		set{ m_dayLabel.text = value; }
	}

	public enum AnimType
	{
		Stamp,
	}

	/// <summary>
	/// Lerp fraction per frame, so each frame closes a fifth of the remaining gap to scale 1.
	/// </summary>
	private const float ANIM_SPEED = 0.2f;

	public void SetCheckIcon(bool isEnabled)
	{
		m_checkIconParent.SetActive(isEnabled);
	}

	public void PlayCheckIcon(System.Action callback)
	{
		PlayAnimation(m_checkIconParent.transform, AnimType.Stamp, callback);
	}

	private void PlayAnimation(Transform root, AnimType type, System.Action callback)
	{
		switch(type)
		{
			case AnimType.Stamp:
			{
				// Scale is set before activation so the first visible frame is already enlarged.
				root.localScale = new Vector3(ANIM_SCALE_START, ANIM_SCALE_START, 1f);
				root.gameObject.SetActive(true);
				StartCoroutine(AnimationStamp(root, callback));
				break;
			}
		}
	}

	private IEnumerator AnimationStamp(Transform root, System.Action callback)
	{
		Vector3 nowScale = root.localScale;
		while(nowScale.x > 1f)
		{
			nowScale.x = Mathf.Lerp(nowScale.x, 1f, ANIM_SPEED);
			nowScale.y = Mathf.Lerp(nowScale.y, 1f, ANIM_SPEED);
			// Lerp only approaches 1, so once x is within 1.05 the scale snaps to exactly 1 and
			// the loop ends; e.g. 5 → 4.2 → 3.56 and so on.
			if(nowScale.x < 1.05f)
			{
				nowScale = Vector3.one;
			}
			root.localScale = nowScale;	
			yield return null;
		}
		if(callback != null)	callback();
	}
}
