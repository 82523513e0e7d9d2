/*
 * Drives the overlay markers of one unit icon in the deck editor: badges for in use, new, second
 * evolution, ability up and limit points, a selector number and sort, stat and boost labels. Eject
 * and Hide reset these to off or empty. Unknown also blanks the icon's type, background, frame and
 * rarity sprites.
 */
using System;
using UnityEngine;

public class EditDeckIcon : CUnit
{
	private const string SPRITE_LIMITED = "kyokugenFont_3"; //極限進化
	private const string SPRITE_DEG = "zetsu_font3"; //絶進化


	public UISprite isUsingSprite;
	public UISprite isNewSprite;

	public UnitSelector unitSelector;
	public UILabel sortLabel;
	public UILabel statLabel;
	
	public UISprite evo2Sprite;
	public UISprite abilityUpSprite;
	public UISprite limitPointSprite;
	public UILabel boostLabel;

	public void Eject(int index) {
		this.index = index;
		ClearCharaType();
		SetSortLabel(string.Empty);
		
		EjectIcon();
	}
	
	/// <summary>
	/// Shows the background and clears every overlay; Eject runs this after also resetting index,
	/// character type and sort label.
	/// </summary>
	public void EjectIcon() {
		ShowBg();
		
		SetUsing(false);
		SetNew(false);
		SetEvo2(false);
		MaskEvo2(false);
		SetSelector(false);
		SetFavorite(false);
		SetAbiUp(false);
		SetLPUp(false);
		SetStatLabel(string.Empty);
		SetBoostLabel(string.Empty);
	}
	
	/// <summary>
	/// Each toggle writes the sprite and calls its Update only when the state actually changes, so
	/// repeating the same value does nothing.
	/// </summary>
	public void SetUsing(bool isUsing) {
		if(isUsingSprite.enabled != isUsing) {
			isUsingSprite.enabled = isUsing;
			isUsingSprite.Update();
		}
	}

	/// <summary>
	/// Types other than the two mixed evolutions keep the current sprite name; MakePixelPerfect
	/// resizes only when the name changed.
	/// </summary>
	public void SetEvo2Type(HomeManager.PageViewUnit.Type type) {
		string spriteName = this.evo2Sprite.spriteName;
		switch(type) {
		case HomeManager.PageViewUnit.Type.DegMix:
			spriteName = SPRITE_DEG;
			break;
		case HomeManager.PageViewUnit.Type.EvoLimitedMix:
			spriteName = SPRITE_LIMITED;
			break;
		}

		if(spriteName != evo2Sprite.spriteName) {
			evo2Sprite.spriteName = spriteName;
			evo2Sprite.MakePixelPerfect();
		}
	}
	
	public void SetEvo2(bool isEvo2) {
		if(evo2Sprite.enabled != isEvo2) {
			evo2Sprite.enabled = isEvo2;
			evo2Sprite.Update();
		}
	}
	
	public void MaskEvo2(bool isEnabled) {
		// Masking tints the badge 60% grey; unmasked it returns to white.
		Color color = isEnabled ? new Color( 0.6f, 0.6f, 0.6f ) : Color.white;
		if(evo2Sprite.color != color) {
			evo2Sprite.color = color;
		}
	}

	public void SetAbiUp(bool isAbi) {
		if(abilityUpSprite.enabled != isAbi) {
			abilityUpSprite.enabled = isAbi;
			abilityUpSprite.Update();
		}
	}
	
	public void SetNew(bool isNew) {
		if(isNewSprite.enabled != isNew) {
			isNewSprite.enabled = isNew;
			isNewSprite.Update();
		}
	}

	public void SetLPUp(bool isLim) {
		if(limitPointSprite.enabled != isLim) {
			limitPointSprite.enabled = isLim;
			limitPointSprite.Update();
		}
	}
	
	public void Unknown() {
		SetCharaType(false, 0);
		// The index is left at -3 here, whereas Hide leaves it at -1 through Eject.
		index = -3;
		EjectIcon();
		isEnabled = false;
		isDark = false;
		iconTypeSprite1.alpha = iconTypeSprite2.alpha = iconSubTypeSprite.alpha = 0f;
		iconBgSprite.spriteName = this.GetIconBGSpriteName( 0 );
		iconFrameSprite.spriteName = this.GetIconFrameSpriteName( 0 );
		iconRareSprite.spriteName = "IconRare0";
	}
	
	public void Hide() {
		Eject(- 1);
		HideBg();
	}
	
	public void SetSelectNo(string no) {
		unitSelector.SetText(no);
	}
	
	public bool IsSelect() {
		return unitSelector.IsEnable();
	}
	
	public void SetSelector(bool isEnable) {
		unitSelector.SetEnable(isEnable);
	}
	
	public void SetSortLabel(string text) {
		sortLabel.text = text;
	}
	
	public void SetStatLabel(string text) {
		statLabel.text = text;
	}
	
	public void SetBoostLabel(string text) {
		boostLabel.text = text;
	}
}
