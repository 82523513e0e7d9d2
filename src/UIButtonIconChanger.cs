using UnityEngine;

/// <summary>
/// ボタンアイコン変更
/// </summary>
public class UIButtonIconChanger : MonoBehaviour {

	/// <summary>
	/// 変化を付けるテクスチャ
	/// </summary>
	public UISprite targetSprite;

	/// <summary>
	/// 押されてる時のテクスチャ名
	/// </summary>
	public string pressSpriteName;

	/// <summary>
	/// 押されてない時のテクスチャ名
	/// </summary>
	public string unPressSpriteName;


	/// <summary>
	/// ボタンが押された時
	/// </summary>
	public void OnPress( bool isPressed )
	{
		if (isPressed)
		{
			targetSprite.spriteName = pressSpriteName;
		}
		else
		{
			targetSprite.spriteName = unPressSpriteName;
		}
		// Resizes the sprite to the new sprite's native size, so the pressed and unpressed images
		// can differ in size.
		targetSprite.MakePixelPerfect();
	}

	void OnEnable ()
	{
		// Resets to the unpressed image in case the object was disabled while pressed. It does not
		// resize, unlike OnPress.
		targetSprite.spriteName = unPressSpriteName;
	}

}
