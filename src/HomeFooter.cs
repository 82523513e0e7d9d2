/*
 * Runs the five-tab home footer. Awake stores the serialized Button wrappers in the buttons array
 * through the enum indexer, and Start disables them all. OnSelectTab maps the current TransitMode
 * to a tab, marks it selected, and moves the mask sprite over it. SetEnableTab and UpdateEnable
 * turn the tabs on or off, let the tutorial config veto single tabs, and grey the mask when the
 * highlighted tab is disabled.
 */
using UnityEngine;
using System;

/// <summary>
/// ホーム画面のフッター
/// </summary>
public class HomeFooter : MonoBehaviour
{
	#region SerializeField
	[SerializeField]
	GameObject	m_TabRoot;

	/// <summary>
	/// Wraps one tab: the clickable UIButtonMessage, the HomeFooterButton that swaps icons, and the
	/// widgets tinted when disabled. The enabled property reads the UIButtonMessage component's own
	/// enabled flag.
	/// </summary>
	[Serializable]
	public class Button
	{
		[SerializeField]
		UIButtonMessage buttonMessage;
		[SerializeField]
		HomeFooterButton button;
		[SerializeField]
		System.Collections.Generic.List<UIWidget> widgets;
		
		public void Start()
		{
			// Forced because SetEnable would skip when the component already reports false,
			// leaving the collider and widget colours untouched.
			ForceSetEnable( false);
		}
		
		public bool enabled
		{
			get { return GetEnable();}
			set { SetEnable( value);}
		}
		
		// 自分が固有の表示をしている時に
		// 進行の制御によって呼び出すものなので、setアクセサを使わないようにする
		void SetEnable( bool enable)
		{
			if( GetEnable() == enable)
			{
				return;
			}
			ForceSetEnable( enable);
		}
		public void ForceSetEnable( bool enable)
		{
			buttonMessage.enabled = enable;
			buttonMessage.GetComponent<Collider>().enabled = enable;
			// Enabled widgets go back to plain white, not to any colour they were authored with.
			Color color = (enable) ? Color.white : DISABLE_COLOR;
			for( int i = 0; i < widgets.Count; i++ )
			{
				widgets[i].color = color;
			}
		}
		public bool IsSelect( GameObject selectObj)
		{
			return (buttonMessage.gameObject == selectObj);
		}
		public void SetSelect( bool isSelect )
		{
			button.IsSelect = isSelect;
		}
		public Vector3 GetPosition()
		{
			return buttonMessage.transform.position;
		}
		bool GetEnable()
		{
			return buttonMessage.enabled;
		}
	}
	[SerializeField]
	Button buttonTeam;
	[SerializeField]
	Button buttonGasha;
	[SerializeField]
	Button buttonHome;
	[SerializeField]
	Button buttonShop;
	[SerializeField]
	Button buttonFriend;
	[SerializeField]
	UISprite		m_MaskSprite;
	[SerializeField]
	TweenAlpha		m_MaskAlphaAnim;
	#endregion SerializeField
	
	#region 定数
	private enum ButtonType : int
	{
		Home,
		Gacha,
		Shop,
		Team,
		Friend,
		
		Max
	}
	private Button[]	buttons = new Button[(int)ButtonType.Max];
	/// <summary>
	/// Max means no tab is highlighted yet. UpdateEnable checks for it because this[Max] would
	/// index past the five-slot array.
	/// </summary>
	private ButtonType	m_Hilight = ButtonType.Max;
	private static readonly UnityEngine.Color DISABLE_COLOR  = new UnityEngine.Color(0.5f,0.5f,0.5f);
	private static readonly UnityEngine.Color DISABLE_COLOR_ALPHA  = new UnityEngine.Color(0.5f,0.5f,0.5f, 0.5f);
	#endregion 定数
	#region プロパティ
	private bool IsUse
	{
		get;
		set;
	}
	#endregion プロパティ
	#region MonoBehaviour
	public void Awake()
	{
		this[ButtonType.Home] = buttonHome;
		this[ButtonType.Team] = buttonTeam;
		this[ButtonType.Gacha] = buttonGasha;
		this[ButtonType.Friend] = buttonFriend;
		this[ButtonType.Shop] = buttonShop;
	}
	void Start()
	{
		for( int i = 0; i < buttons.Length; ++i )
		{
			buttons[i].Start();
		}
	}
	#endregion MonoBehaviour
	#region public
	public void OnSelectTab( TransitMode transitMode)
	{
		// Modes not listed here leave the current highlight unchanged.
		switch( transitMode)
		{
		// ダンジョンはHomeページ内表示
		case TransitMode.Home:
		case TransitMode.Dungeon:
			SetSelectTabPosition( ButtonType.Home, buttonHome );
			break;
		case TransitMode.Gacha:
		case TransitMode.PointGacha:
        case TransitMode.RareGacha:
        case TransitMode.EventGacha:
			SetSelectTabPosition( ButtonType.Gacha, buttonGasha );
			break;
		case TransitMode.Unit:
			SetSelectTabPosition( ButtonType.Team, buttonTeam );
			break;
        case TransitMode.Shop:
        case TransitMode.GemShop:
        case TransitMode.StaminaShop:
        case TransitMode.UnitSlotShop:
        case TransitMode.FriendSlotShop:
			SetSelectTabPosition( ButtonType.Shop, buttonShop );
			break;
		case TransitMode.Friend:
			SetSelectTabPosition( ButtonType.Friend, buttonFriend );
			break;
		case TransitMode.EditDeck:
        case TransitMode.ViewUnit:
			SetSelectTabPosition( ButtonType.Team, buttonTeam );
			break;
		}
	}
	void SetSelectTabPosition(  ButtonType buttonType, Button button )
	{
		// Reselecting the highlighted tab returns early, so the mask is not moved and its tween is
		// not reset.
		if( m_Hilight == buttonType)
		{
			return;
		}
		m_Hilight = buttonType;
		buttonHome.SetSelect( (buttonType == ButtonType.Home) );
		buttonGasha.SetSelect( (buttonType == ButtonType.Gacha) );
		buttonTeam.SetSelect( (buttonType == ButtonType.Team) );
		buttonShop.SetSelect( (buttonType == ButtonType.Shop) );
		buttonFriend.SetSelect( (buttonType == ButtonType.Friend) );
		// The button argument must be the one matching buttonType, because its position places the
		// mask.
		m_MaskSprite.transform.position = button.GetPosition();
		UpdateHilightColor();
		CYSAREX.Utility.SetPosZ( m_MaskSprite, -1f );
	}
	public void SetEnableTab( bool isEnable)
	{
		// IsUse starts false, so a first SetEnableTab(false) does nothing and the buttons keep the
		// disabled state set in Start.
		if( IsUse == isEnable)
		{
			return;
		}
		IsUse = isEnable;
		UpdateEnable();
	}
	public void UpdateEnable()
	{
		if( TutorialController.isReady )
		{
			// Once the tutorial is ready, each tab needs IsUse set and its own tutorial disable
			// flag clear. For example, IsUse true with disableShop set leaves only Shop disabled.
			this[ButtonType.Team].enabled = (IsUse && !TutorialController.instance.homeConfig.main.disableTeam);
			this[ButtonType.Gacha].enabled = (IsUse && !TutorialController.instance.homeConfig.main.disableGasha);
			this[ButtonType.Home].enabled = (IsUse && !TutorialController.instance.homeConfig.main.disableHome);
			this[ButtonType.Shop].enabled = (IsUse && !TutorialController.instance.homeConfig.main.disableShop);
			this[ButtonType.Friend].enabled = (IsUse && !TutorialController.instance.homeConfig.main.disableFriend);
		}
		else
		{
			for( int i = 0; i < buttons.Length; ++i )
			{
				buttons[i].enabled = IsUse;
			}
		}
        if (m_Hilight != ButtonType.Max)
        {
            m_MaskAlphaAnim.enabled = this[m_Hilight].enabled;
            UpdateHilightColor();
        }
	}
    void UpdateHilightColor()
    {
        m_MaskAlphaAnim.ResetStart();
        m_MaskAlphaAnim.Reset();
        // A disabled highlighted tab gets a half-transparent grey mask; an enabled one gets white.
        m_MaskSprite.color = (!this[m_Hilight].enabled) ? DISABLE_COLOR_ALPHA : Color.white;

    }
	Button this[ButtonType indexer]
	{
		get{ return buttons[(int)indexer];}
		set{ buttons[(int)indexer] = value;}
	}
	#endregion public
}
