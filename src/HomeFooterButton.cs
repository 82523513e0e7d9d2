/*
 * Footer tab visual. Setting IsSelect swaps the icon between the selected and unselected sprite
 * names and resizes it to the new sprite.
 */
using UnityEngine;

/// <summary>
/// フッターのボタン
/// </summary>
public class HomeFooterButton : MonoBehaviour 
{
	public UISprite backGround;
	public UISprite iconSprite;
	
	public string selectIconName;
	public string unSelectIconName;
	
	// テキスト表示じゃなくて、Sprite表示にした
	public UISprite textSprite;
	
	bool isSelect;
	public bool IsSelect
	{
		get{ return isSelect;}
		set{ SetSelect(value);}
	}
	void SetSelect( bool _isSelect)
	{
		// isSelect starts false, so setting false before any true leaves the icon as authored.
		if( isSelect == _isSelect)
		{
			return;
		}

		if( _isSelect)
		{
			iconSprite.spriteName = selectIconName;
		}
		else
		{
			iconSprite.spriteName = unSelectIconName;
		}
		iconSprite.MakePixelPerfect();

		isSelect = _isSelect;
	}
}
