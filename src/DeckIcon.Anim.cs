/*
 * Sets the frame and character image colours of a deck icon from a two-value state, leaving either
 * one alone when its reference is missing.
 */
using UnityEngine;

public partial class DeckIcon
{
	/// <summary>
	/// アイコンの表示状態。Play は通常（生きている）色、Stop は倒れたときの暗い色。
	/// </summary>
	public enum AnimState
	{
		/// <summary>
		/// Stop is 0, so a default AnimState darkens the icon.
		/// </summary>
		Stop,
		Play,
	}

	/// <summary>
	/// 枠とキャラ画像の色を切り替える。毎フレームの色更新（Manager）が来るまでの見た目を先に合わせる。
	/// </summary>
	public void ChangeColor(AnimState state)
	{
		// Any state but Play takes the dark colours; the frame goes darker than the image.
		bool isPlay = state == AnimState.Play;
		if (frameSprite != null)
		{
			frameSprite.color = isPlay ? Color.white : new Color(0.2f, 0.2f, 0.2f);
		}
		if (iconTexture != null)
		{
			iconTexture.color = isPlay ? Color.white : new Color(0.4f, 0.4f, 0.4f);
		}
	}
}
