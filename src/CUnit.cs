/*
 * Deck icon with enabled and dark flags; each setter recolors only when the value changes.
 */
using UnityEngine;
using CYSAREX;

public class CUnit : HomeDeckIcon
{
	public  int         index;

	private bool        _isEnabled  = true;
	public	bool		isEnabled
	{
			get { return _isEnabled; }
			set{
					if(_isEnabled != value){
							_isEnabled = value;
							SetColor();
					}
			}
	}
	private	bool		_isDark		= false;
	public	bool		isDark
	{
			get { return _isDark; }
			set{
					if(_isDark != value){
							_isDark = value;
							SetColor();
					}
			}
	}

	static readonly Color	COLOR_DARK = new Color(0.2f,0.2f,0.2f);
	static readonly Color	COLOR_INVALID = new Color(0.6f,0.6f,0.6f);
	private void SetColor(){
	
		// A negative character type hides the icon texture entirely; otherwise enabled wins, so
		// dark shading shows only on a disabled icon.
		if( _charaType < 0 ){
				iconTexture.color = new Color( 0.0f, 0.0f, 0.0f, 0.0f );
		}
		else{
				if(isEnabled){
						SetIconColor(Color.white);
				}
				else if(isDark){
						SetIconColor(COLOR_DARK);
				}
				else{
						SetIconColor(COLOR_INVALID);
				}
		}
	}
	private void SetIconColor(Color col){
		iconTexture.color = col;
		iconRareSprite.color = col;
		iconFrameSprite.color = col;
		iconTypeSprite1.color = col;
		iconTypeSprite2.color = col;

		if(iconSubTypeSprite != null){
				iconSubTypeSprite.color = col;
				// Alpha is set after color, since the color assignment carries alpha 1; the
				// sub-type sprite stays hidden unless the icon is a double character.
				if( IsDoubleCharacter == false ){
						iconSubTypeSprite.alpha = 0.0f;
				}
		}
	}
}
