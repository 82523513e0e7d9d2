/*
 * Marks a tab button as selected by swapping its background sprite between the red and plain
 * names, and passes the dialog's highlight object to a utility together with m_SRT.
 */
using CYSAREX;
using UnityEngine;

public class OptionTabButton : MonoBehaviour
{
	private const string SELECT_SPRITE = "button1_red";
	private const string UNSELECT_SPRITE = "button1";
	
	[SerializeField]
	Transform m_SRT;

	[SerializeField]
	UISprite m_BgSprite;

	[SerializeField]
	UILabel m_TextLabel;


	public void Select(bool isSelect)
	{
		if(isSelect)
		{
			m_BgSprite.spriteName = SELECT_SPRITE;
		}
		else
		{
			m_BgSprite.spriteName = UNSELECT_SPRITE;
		}
	}
	public void SetHilight(GameObject hilight)
	{
		CYSAREX.Utility.SetParentIdentity(m_SRT.gameObject, hilight);
	}
}
