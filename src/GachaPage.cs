/*
 * Holds the Inspector references for one gacha page and exposes them as properties for other code
 * to fill in. Enable and Disable only switch the gacha button component, so the page's widgets
 * stay visible either way.
 */
using UnityEngine;

public class GachaPage : MonoBehaviour {

	[SerializeField]
	private UISprite        		m_backGround		   = null;
	public UISprite BackGround{
		get 	{ return m_backGround; } 
		set 	{ m_backGround = value; }
	}
	
	
	[SerializeField]
	private UILabel         		m_newsLabel 		   = null;
	public UILabel NewsLabel{
		get 	{ return m_newsLabel; } 
		set 	{ m_newsLabel = value; }
	}
	
	
	[SerializeField]
	private UILabel         		m_tutorialLabel		   = null;
	public UILabel TutorialLabel{
		get 	{ return m_tutorialLabel; } 
		set 	{ m_tutorialLabel = value; }
	}
	
	
	[SerializeField]
	private UIButtonMessage         m_gachaButton		   = null;
	public UIButtonMessage GachaButton{
		get 	{ return m_gachaButton; } 
		set 	{ m_gachaButton = value; }
	}


	[SerializeField]
	private string				   m_callFunctionName	   = string.Empty;
	public string FunctionName{
		get     { return m_callFunctionName; }
		set     { m_callFunctionName = value; }
	}
	
	
	[SerializeField]
	private NoticeIcon             m_icon                  = null;
	public NoticeIcon Icon{
		get     { return m_icon; }
		set     { m_icon = value; }
	}
	
	
	[SerializeField]
	private UISprite               m_campaignSprite        = null;
	public UISprite CampaignSprite{
		get     { return m_campaignSprite; }
		set     { m_campaignSprite = value; }
	}
	

	[SerializeField]
	private UILabel                m_limitLabel            = null;
	public UILabel LimitTimeLabel{
		get     { return m_limitLabel; }
		set     { m_limitLabel = value; }
	}


	[SerializeField]
	private Texture2D			   m_defaultTexture		   = null;
	/// <summary>
	/// Get-only, so this texture can only come from the serialized Inspector value.
	/// </summary>
	public Texture2D DefaultTexture{
		get		{ return m_defaultTexture; }
	}
	

	[SerializeField]
	private GachaPageTopTextureEffecter m_effecter = null;
	public GachaPageTopTextureEffecter Effecter{
		get 	{ return m_effecter; }
		set 	{ m_effecter = value; }
	}
	
	
	[SerializeField]
	private GachaFreeUI			   m_freeUI				   = null;
	public GachaFreeUI FreeUI{
		// Get-only, like DefaultTexture; the reference is set only through serialization.
		get		{ return m_freeUI; }
	}
	

	public void Enable(){
		// Disabling the component stops it from handling clicks, but the button stays on screen.
		m_gachaButton.enabled = true;
	}
	
	public void Disable(){
		m_gachaButton.enabled = false;
	}
}
