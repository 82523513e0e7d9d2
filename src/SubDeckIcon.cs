/*
 * Deck icon used in sub-deck lists and friend frames. OnSetInfo picks background, frame, rarity
 * and type sprites. A unit that is a double main with the W mark on gets the W-mark layout; every
 * other unit gets the type-plus-attribute layout. SetEnable tints every part white or grey, and
 * SetHilight moves the positioned child under a highlight root. The three-argument SetCharaType
 * records the W flag before delegating to the two-argument version.
 */
using UnityEngine;

public class SubDeckIcon : DeckIconBase
{

	/// <summary>
	/// 位置のみを調整したObject
	/// SetHilight関数で調整される
	/// </summary>
	public GameObject	iconSRT;
	public UIButtonMessage message;

	public int Index
	{
		get;
		set;
	}

	public bool IsWMark
	{ 
		get{ return _isWMark; }
		private set{ _isWMark = value; }
	}
	private bool _isWMark = false; // W を表示するかどうか
	public UILabel  m_Text; // 表示するテキスト

	protected override void OnStart ()
	{
	}

	protected override void OnSetInfo ( Unit unit )
	{
        iconBgSprite.spriteName = GetIconBGSpriteName(unit.type);
        iconFrameSprite.spriteName = GetIconFrameSpriteName(unit.type);
		
		Unit pairUnit;
		if( _isDoubleCharacterSub )
		{
			// A double-character sub shows its pair unit's rarity instead of its own.
			pairUnit = go.GetUnitFromPairId( unit.id );
			// Rarity is floored at 1, so a unit with rare 0 still gets "IconRare1".
			iconRareSprite.spriteName = "IconRare" + Mathf.Max( 1, pairUnit.rare );
		}
		else
		{
			iconRareSprite.spriteName = "IconRare" + Mathf.Max( 1, unit.rare );
		}

		if( unit.IsDoubleCharacterMain
		&& IsWMark == true )
		{
			// W
			iconTypeSprite1.spriteName = HomeCRL.GetTypeSpriteName( unit.type );
			iconTypeSprite1.enabled = true;
			iconTypeSprite1.alpha = 1.0f;
			// 右下W 左上属性
			iconTypeSprite2.spriteName = HomeCRL.GetDoubleCharacterSpriteName();
			iconTypeSprite2.enabled = true;
			iconTypeSprite2.alpha = 1.0f;
			{
				if( iconSubTypeSprite )
				{
					int unitPairType = go.GetPairUnit( unit.pairUnitId ).type;
					iconSubTypeSprite.enabled = true;
					iconSubTypeSprite.alpha = 1.0f;
					iconSubTypeSprite.spriteName = HomeCRL.GetTypeSpriteName( unitPairType ); 
				}
			}
		}
		else
		{
			iconTypeSprite1.spriteName = HomeCRL.GetTypeSpriteName( unit.type );
			iconTypeSprite1.alpha = 1.0f;
			iconTypeSprite2.enabled = true;
			// Normal layout: the second sprite shows the attribute, and the sub-type sprite is
			// hidden.
			iconTypeSprite2.spriteName = HomeCRL.GetNenSpriteName( unit.attr );
			iconTypeSprite2.alpha = 1.0f;
			
			if( iconSubTypeSprite )
			{
				iconSubTypeSprite.enabled = false;
				iconSubTypeSprite.alpha = 0;
			}
		}
	}

	public void SetActive( bool enable )
	{
		gameObject.SetActive( enable );
	}

	public void SetHilight( Transform hilightRoot )
	{
		CYSAREX.Utility.SetParentIdentity( iconSRT, hilightRoot.gameObject );
	}

	public void SetEnable( bool enable )
	{
		if(enable)
		{
			iconTexture.color = Color.white;
			iconFrameSprite.color = Color.white;
			iconRareSprite.color = Color.white;
			iconTypeSprite1.color = Color.white;
			iconBgSprite.color = Color.white;
			iconTypeSprite2.color = Color.white;
			if( iconSubTypeSprite )			
				iconSubTypeSprite.color = Color.white;
		}
		else
		{
			iconTexture.color = Color.grey;
			iconFrameSprite.color = Color.grey;
			iconRareSprite.color = Color.grey;
			iconTypeSprite1.color = Color.grey;
			iconBgSprite.color = Color.grey;
			iconTypeSprite2.color = Color.grey;
			if( iconSubTypeSprite )			
				iconSubTypeSprite.color = Color.grey;
		}

		// The optional text is shown only while the icon is disabled.
		if( m_Text)
			m_Text.gameObject.SetActive(!enable);
	}

    /// <summary>
    /// W進化対応のやつ
    /// </summary>
    /// <param name="isWMark">W を表示するかどうか</param>
    public void SetCharaType( bool isSub, int charaType, bool isWMark )
    {
        // Stored before the two-argument call so that later drawing reads the new flag.
        IsWMark = isWMark;
		SetCharaType( isSub, charaType );
    }

}
