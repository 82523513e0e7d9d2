/*
 * Extends the aura book icon with new, in-use and sort-label overlays. Eject and Hide clear the ID
 * and every overlay, and Hide also hides the background. SetNew and SetUsing touch a sprite only
 * when its state changes.
 */
using UnityEngine;

public class EditAuraBookIcon : AuraBookIcon
{
	public UISprite m_IsUsingSprite = null;
	public UISprite m_IsNewSprite = null;
	public UILabel m_SortLabel = null;
	
	public void Eject (int index)
	{
		Index = index;
		AuraBookId = -1;
		EjectIcon ();
	}
	
	public void EjectIcon ()
	{
		ShowBg();
		SetNew(false);
		SetUsing(false);
		SetSortLabel(string.Empty);
	}
	
	public void SetNew (bool isNew)
	{
		if (m_IsNewSprite.enabled != isNew) {
			m_IsNewSprite.enabled = isNew;
			m_IsNewSprite.Update ();
		}
	}
	
	public void SetUsing (bool isUsing)
	{
		if (m_IsUsingSprite.enabled != isUsing) {
			m_IsUsingSprite.enabled = isUsing;
			m_IsUsingSprite.Update ();
		}
	}
	
	public void Hide ()
	{
		Eject(-1);
		
		HideBg();
	}
	
	public void SetSortLabel (string text)
	{
		if (m_SortLabel != null) {
			m_SortLabel.text = text;
		}
	}
}
