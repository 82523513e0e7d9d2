/*
 * Favourite toggle icon. SetEnable shows or hides the whole object, and SetFavorite swaps the
 * sprite by favourite state.
 */
using UnityEngine;

/// <summary>
/// ユニットのお気に入りアイコン
/// </summary>
public class HomeFavoriteIcon : UIButtonMessage
{
	#region SerializeField
	[SerializeField]
	UISprite m_BgSprite;
	[SerializeField]
	UISprite m_IconSprite;
	#endregion SerializeField
	#region MonoBehaviour
	public void Awake()
	{
	}
	#endregion MonoBehaviour
	#region public
	public void SetEnable( bool isEnable )
	{
		gameObject.SetActive( isEnable);
	}
	public void SetFavorite( bool isFavorite )
	{
		m_IconSprite.spriteName = (isFavorite == false) ? HomeCRL.FAVORITE_SPRITE_ON : HomeCRL.FAVORITE_SPRITE_OFF;
		m_IconSprite.MakePixelPerfect();
		// MakePixelPerfect sizes the sprite first, and the scale is then cut to 85% of that.
		Vector3 scale = m_IconSprite.transform.localScale;
		scale.x *= 0.85f; scale.y *= 0.85f;
		m_IconSprite.transform.localScale = scale;
	}
	#endregion public
}
