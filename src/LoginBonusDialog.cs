/*
 * Shows the login bonus dialog. It takes a server login-bonus response, keeps the continuation,
 * total, event, beginner and one-chance bonuses it holds, and plays one table for each flow bit
 * that is set. SetBonusData records the kinds it accepts as LoginFlowType bits. Play then starts
 * the PlayAllFlow coroutine, which removes those bits one at a time through SetDataWithFlow, fills
 * the ten icons and the navigator text, and tweens the window in or swaps tables. It then plays
 * the check animation on today's icon and waits for the player. The wait works through shared
 * state: SelectBalloon enables one input collider, and OnPressDialog sets m_isAnimation back to
 * true, which the coroutine polls before it continues.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-response state lives in the private fields below and is replaced on each SetBonusData call.
/// The display fields are filled by SetBonus or SetBonusList for the table currently shown.
/// </summary>
public class LoginBonusDialog : MonoBehaviour
{
    [SerializeField]
    private UISprite m_title;
    [SerializeField]
    private Tween m_window;
    [SerializeField]
    private HomeNavigator m_navigator;
    [SerializeField]
    private HomeNavigatorBalloon m_naviBalloon;
    [SerializeField]
    private UISprite m_naviSprite;
    /// <summary>
    /// These three colliders gate the player's input. SelectBalloon and the OnPress handlers enable
    /// at most one of them at a time while a table waits for the player.
    /// </summary>
    [SerializeField]
    private BoxCollider m_okButtonCollider;
    [SerializeField]
    private BoxCollider m_nextBalloonCollider;
    [SerializeField]
    private BoxCollider m_beginnersGuideCollider;

    /// <summary>
    /// ボーナスの縦の数.
    /// </summary>
    public const int MAX_ARRAY_COUNT = 10;

    /// <summary>
    /// 常時レイアウト移行.
    /// </summary>
	[SerializeField]
	private List< BonusIcon > m_iconList = new List< BonusIcon >();

	/// <summary>
	/// Indexed by the LoginType value in GetTitleSpriteName, so its four entries must stay in the
	/// order Continuation, Total, Event, Beginner.
	/// </summary>
	private string[] m_titleSpriteNameList =
	{
		"LoginBonus_02",
		"LoginBonus_01",
		"LoginBonus_01",
		"LoginBonus_03",
	};
    /// <summary>
    /// SelectNavigatorCharactor picks one entry at random each time Play starts a flow.
    /// </summary>
    private string[] m_naviCharaNameList =
	{
		"navi_mito",
		"navi_senchou",
		"navi_baa",
		"navi_annaizyo"
	};

	/// <summary>
	/// False only while a table waits for the player. PlayAllFlow clears it after the check
	/// animation and polls until OnPressDialog sets it true; OnPressDialog ignores presses while it
	/// is true.
	/// </summary>
	private bool m_isAnimation = false;

	/// <summary>
	/// Bit set of the tables to play for the current response, built by AddFlow. PlayAllFlow copies
	/// it into a local counter, so this field is not used up by playing.
	/// </summary>
	private LoginFlowType m_flowType;

	/// <summary>
	/// Single-bit values so several kinds can be combined. The named combinations are plain unions,
	/// and All leaves out Beginner.
	/// </summary>
	public enum LoginFlowType
	{
		// なくなる.
		None = 0,

		// ただ増えるイベントでも、かならずフラグ付するように.
		Event = 1 << 0,

		// 累計
		Total = 1 << 1,

		// 連続
		Continuation = 1 << 2,
		
		// 初心者
        Beginner = 1 << 3,

		EventToTotal = Event | Total,
		EventToCont = Event | Continuation,
		TotalToCont = Total | Continuation,

		All = Event | Total | Continuation,
    }

    /// <summary>
    /// Sequential values, used as indices into m_titleSpriteNameList. Count is not a table kind and
    /// falls to the default branches of the switches below.
    /// </summary>
    public enum LoginType
    {
        Continuation = 0,
        Total,
        Event,
        Beginner,
        Count
    }

	/// <summary>
	/// SetBonusData replaces each bonus field with an empty LoginBonusInfo at its start. It
	/// overwrites a field with the response object only when that kind passes its checks.
	/// </summary>
	private LoginBonusInfo m_continuationBonus;
	private LoginBonusInfo m_totalBonus;
    private LoginBonusInfo m_eventBonus;
    private LoginBonusInfo m_beginnerBonus;
    private OneChanceBonus[] m_oneChanceBonusList;
	/// <summary>
	/// Day rows of the table shown by SetBonusList. The event table reads lbonus.bonus instead and
	/// leaves this list as the previous table set it.
	/// </summary>
	private List<LoginBonusInfo.BonusList> m_bonusList;
    private LoginType m_currentLoginType;
    /// <summary>
    /// Index of today's bonus within the shown table. Icons below it are drawn checked, and
    /// PlayCheckIcon animates the icon at it. Stays -1 until a table is set.
    /// </summary>
    private int m_checkBonusIndex = -1;

    /// <summary>
    /// True when the next-day text is too long to append and is held back for a second balloon
    /// page.
    /// </summary>
    private bool m_isNextBalloonOpen = false;

    /// <summary>
    /// Balloon pages of a beginner table, stepped through by SelectBalloon.
    /// </summary>
    private enum BalloonPhaseOf
    {
        Standard,
        NextItem,
        BeginnersGuide
    }

    private BalloonPhaseOf m_balloonPhase;

    /// <summary>
    /// With isSet the window goes through the tween's SetOn; otherwise only isOn is assigned.
    /// StartFlow, ChangeTable and EndFlow take the second path and then hook callWhenTweenIn or
    /// callWhenTweenOut for their next step.
    /// </summary>
    public void TweenSet( bool isOn, bool isSet )
	{
		if( isSet == true )
		{
			m_window.SetOn( isOn );
		}
		else
		{
			m_window.isOn = isOn;
		}
	}

    private void Update()
    {
    }

	/// <summary>
	/// Loads the response and then hides the window and navigator at once, leaving the dialog ready
	/// for a later Play.
	/// </summary>
	public void SetLoginBonusData( ResLoginBonusInfo res )
	{
		SetBonusData( res );

		InitMotion();
	}

	/// <summary>
	/// Hides the window and the navigator.
	/// </summary>
	public void InitMotion()
	{
		TweenSet( false, true );
        m_navigator.OnChangeDisplay( false );
    }

	/// <summary>
	/// Returns true when any kind was accepted, one-chance bonuses included. One-chance bonuses add
	/// no flow bit, so they never get a table. Continuation, total and beginner are accepted only
	/// when their index is not -1 and GetBonusList reports a count below the list length; event
	/// needs only an index other than -1.
	/// </summary>
	public bool SetBonusData( ResLoginBonusInfo res )
	{
		bool _isBonusGain = false;
		
		// Cleared before the null check, so a call that returns early leaves Play with nothing to
		// run.
		m_flowType = LoginFlowType.None;


		// On this early return nothing else is reset, and the bonus fields keep the values from
		// the previous response.
		if ( GlobalObjectInstance == null )
		{
			return false;
		}

        GlobalObjectInstance.ApplyTotalLoginCount( res.tlogincount );
		
		m_continuationBonus = new LoginBonusInfo();
		m_totalBonus = new LoginBonusInfo();
		m_eventBonus = new LoginBonusInfo();
		// An empty array rather than null, so GetOneChanceBonusText and IsOneChanceBonusAny work
		// when the response has no one-chance bonuses.
		m_oneChanceBonusList = new OneChanceBonus[ 0 ];
		m_beginnerBonus = new LoginBonusInfo();

		if( res.cbonus != null )
		{
			if( res.cbonus.index != -1 )
			{
				int count = 0;

				// BonusListの中身がなければ表示しない.
				List<LoginBonusInfo.BonusList> bonusList = res.cbonus.GetBonusList( ref count );

				// Example: a seven-row list with count 3 is accepted, and today is row 3. A count
				// of 7 would point past the last row, so the kind is dropped.
				if ( count < bonusList.Count )
				{
					m_continuationBonus = res.cbonus;

					_isBonusGain = true;
					AddFlow( LoginFlowType.Continuation );
				}
			}
		}

		if( res.tbonus != null )
		{
			if( res.tbonus.index != -1 )
			{
				int count = 0;

				// BonusListの中身がなければ表示しない.
				List<LoginBonusInfo.BonusList> bonusList = res.tbonus.GetBonusList( ref count );

				if ( count < bonusList.Count )
				{
					m_totalBonus = res.tbonus;

					_isBonusGain = true;
					AddFlow( LoginFlowType.Total );
				}
			}
		}

		if( res.ebonus != null )
		{
			if( res.ebonus.index != -1 )
			{
				m_eventBonus = res.ebonus;

				_isBonusGain = true;
				AddFlow( LoginFlowType.Event );
			}
		}

		if( res.ocbonus != null )
		{
			// A non-null but empty array still sets the gain flag, while IsOneChanceBonusAny stays
			// false.
			m_oneChanceBonusList = res.ocbonus;

			_isBonusGain = true;
		}

        if (res.bbonus != null)
        {
            if (res.bbonus.index != -1)
            {
                int count = 0;

                // BonusListの中身がなければ表示しない.
                List<LoginBonusInfo.BonusList> bonusList = res.bbonus.GetBonusList(ref count);

                if (count < bonusList.Count)
                {
                    m_beginnerBonus = res.bbonus;

                    _isBonusGain = true;
                    // Checked last here but played first, because SetDataWithFlow tests the
                    // Beginner bit before the others.
                    AddFlow(LoginFlowType.Beginner);
                }
            }
        }

        return _isBonusGain;
	}

	private void ResetFlow()
	{
		m_flowType = LoginFlowType.None;
	}

	/// <summary>
	/// Bits only accumulate here; SetBonusData clears the whole set at its start.
	/// </summary>
	private void AddFlow( LoginFlowType type )
	{
		m_flowType |= type;
	}
    /// <summary>
    /// Shows the event table. SetDataWithFlow calls this when the Event bit is the next one to
    /// play.
    /// </summary>
    public void SetEventBonus()
    {
        SetBonus(m_eventBonus, LoginType.Event);
    }

    /// <summary>
    /// Title and body are joined with no separator, and each bonus ends with a newline, so a
    /// non-empty list gives text that ends in a newline.
    /// </summary>
    public string GetOneChanceBonusText()
    {
        string text = string.Empty;

        foreach (OneChanceBonus oneChanceBonus in m_oneChanceBonusList)
        {
            text += oneChanceBonus.title;
            text += oneChanceBonus.body;
            text += "\n";
        }

        return text;
    }

    /// <summary>
    /// ボーナスをセットする.
    /// </summary>
    /// <param name="lbonus">ログインボーナスすべての情報が入っている.</param>
    private void SetBonus(LoginBonusInfo lbonus, LoginType type)
	{   
        // Fills the icon table from the flat bonus array used for the event kind. There is one
        // icon per entry, up to MAX_ARRAY_COUNT, and icons past the array length are hidden.
        m_currentLoginType = type;
        // The event table never uses the next-item balloon, so SelectBalloon enables the OK
        // collider for it.
        IsNextBalloonOpen = false;

        LoginBonusInfo.Bonus[] _bonus = lbonus.bonus;
        m_checkBonusIndex = lbonus.index;

		// タイトル.
        m_title.spriteName = GetTitleSpriteName(type);

		Color effectColor = GetLabelEffectColor(type);

		for (int i = 0; i < MAX_ARRAY_COUNT; i++) 
		{
			if( _bonus.Length <= i )
			{
				m_iconList[ i ].gameObject.SetActive( false );
				continue;
			}

			m_iconList[ i ].gameObject.SetActive( true );
			
			// ボーナスの種類.
			HomeCRL.BonusId _bonusId = GetBonusType( _bonus[ i ].bonusId );
            m_iconList[ i ].IconName = GetIconName (_bonusId, type);
			m_iconList[ i ].Value = GetLabelText( _bonusId, _bonus[ i ].amount );
            m_iconList[i].DayLabelShadowColor = effectColor;
            m_iconList[ i ].Day = string.Format( GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_DayValueFormat), _bonus[i].day );
			
			// Example: with index 3, icons 0 to 2 show the check, and icon 3 is left for
			// PlayCheckIcon to animate.
			if( m_checkBonusIndex > i )
			{	
				m_iconList[ i ].SetCheckIcon( true );
			}
			else
			{
				m_iconList[ i ].SetCheckIcon( false );
			}
		}

		// The next index wraps at MAX_ARRAY_COUNT, so index 9 gives Mathf.Repeat(10, 10) = 0. This
		// GetNavigatorText overload has no case for the event type, so it sets empty navigator
		// text for the event table.
		m_navigator.SetText(GetNavigatorText( type, _bonus, m_checkBonusIndex, (int)Mathf.Repeat( m_checkBonusIndex + 1, MAX_ARRAY_COUNT) ));
    }

	/// <summary>
	/// ボーナスをセットする.
	/// </summary>
	/// <param name="loginBonusInfo">ログインボーナスすべての情報が入っている.</param>
	private void SetBonusList( LoginBonusInfo loginBonusInfo, LoginType type )
	{
        m_currentLoginType = type;
        // List-based counterpart of SetBonus, used for the continuation, total and beginner kinds.
        // Resetting the phase lets SelectBalloon start each beginner table from its first page.
        m_balloonPhase = BalloonPhaseOf.Standard;

		// ボーナスのリスト.
		int _index = 0;
		// GetBonusList returns the day rows and writes today's row into _index. SetBonusData
		// accepted this kind only when that index is below the row count, so
		// m_bonusList[m_checkBonusIndex] is a valid row.
		m_bonusList = loginBonusInfo.GetBonusList( ref _index );
		// 現在のINDEX
		m_checkBonusIndex = _index;

		// タイトル.
        m_title.spriteName = GetTitleSpriteName(type);

        Color effectColor = GetLabelEffectColor(type);

        for (int i = 0; i < MAX_ARRAY_COUNT; i++) 
		{
			if( m_bonusList.Count <= i )
			{
				m_iconList[ i ].gameObject.SetActive( false );
				continue;
			}

			m_iconList[ i ].gameObject.SetActive( true );
            m_iconList[i].DayLabelShadowColor = effectColor;
            // SetMultipleItems writes the icon name, value and day; the check state is set after
            // it.
            SetMultipleItems( m_bonusList, i, type );
			
			if( m_checkBonusIndex > i )
			{	
				m_iconList[ i ].SetCheckIcon( true );
			}
			else
			{
				m_iconList[ i ].SetCheckIcon( false );
			}
		}
		
		// This overload also decides IsNextBalloonOpen, which SelectBalloon reads right after the
		// check animation.
		string navigatorText = GetNavigatorText( m_checkBonusIndex, (int)Mathf.Repeat(m_checkBonusIndex + 1, MAX_ARRAY_COUNT) );
        m_navigator.SetText( navigatorText );

        // Called after SetText, here and in both OnPress handlers that change the balloon text.
        AdjustBalloon();
	}

    /// <summary>
    /// Only balloons whose sprite is taller than 270 are moved. Example: a Y scale of 350 gives max
    /// 370, and min is also 370, so the clamp places the balloon at y 370.
    /// </summary>
    private void AdjustBalloon()
    {
        if (null != m_naviBalloon)
        {
            float max = 720.0f -m_naviBalloon.BalloonSpriteLocalScaleY;
            float min = -140.0f > max ? -140.0f : max;
            if (270.0f < m_naviBalloon.BalloonSpriteLocalScaleY)
            {
                m_naviBalloon.LocalPosisionY = Mathf.Clamp(m_naviBalloon.LocalPosisionY + (m_naviBalloon.BalloonSpriteLocalScaleY - 270.0f), min, max);
            }
        }
    }

    /// <summary>
	///  ボーナスが2種類以上付加されたものかどうかの確認..
	/// </summary>
	/// <param name="bonus">ボーナスの情報.</param>
	/// <param name="iconIndex">アイコンのインデックス.</param>
	private void SetMultipleItems( List< LoginBonusInfo.BonusList > bonus, int iconIndex, LoginType type )
	{
		// ボーナスが2種類以上になっているかどうか.
		for( int i = 0; i < bonus[ iconIndex ].item.Count; i++ )
		{
			// ボーナスの種類.
			HomeCRL.BonusId _bonusId = GetBonusTypeAtTheTimeOfMultipleItem( bonus[ iconIndex ].item [ i ].bonusId, bonus[ iconIndex ].item.Count );
			
			// ボーナスの種類が違っていたら返す
			if( _bonusId == HomeCRL.BonusId.MultipleItems && 0 < i)
			{
				// With more than one item, every id maps to MultipleItems. The first pass sets the
				// multiple-items icon with an empty value, and the second pass stops here. A
				// single item gets its concrete type. An empty item list writes nothing, and the
				// icon keeps its previous name, value and day.
				break;;
			}

            m_iconList[iconIndex].IconName = GetIconName(_bonusId, type);
			m_iconList[ iconIndex ].Value = GetLabelTextForMultipleItems( _bonusId, bonus[ iconIndex ].item[ i ].amount, bonus[ iconIndex ].item.Count );
            m_iconList[ iconIndex ].Day = string.Format( GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_DayValueFormat), bonus[ iconIndex ].day );
		}
	}
    private string GetTitleSpriteName(LoginType type)
    {
        switch (type)
        {
            case LoginType.Continuation:
            case LoginType.Total:
            case LoginType.Event:
            case LoginType.Beginner:
                return m_titleSpriteNameList[(int)type];

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Shadow colour for the day labels. The event kind and any other value fall back to black. The
    /// beginner colour is the 0–255 triple (0, 200, 40) scaled to Unity's 0–1 range.
    /// </summary>
    private Color GetLabelEffectColor(LoginType type)
    {
        switch(type)
        {
            case LoginType.Continuation:
                return Color.red;

            case LoginType.Total:
                return Color.blue;

            case LoginType.Beginner:
                float green = 200f / 255f;
                float blue = 40f / 255f;
                return new Color(0f, green, blue);

            default:
                return Color.black;
        }
    }

    private Color GetIconColor(LoginType type, BonusIcon iconSprite, int index)
    {
        switch(type)
        {
            case LoginType.Beginner:
                iconSprite.IconColor = GetChosenColor((ColorType)index); ;
                break;
            
            case LoginType.Continuation:
            case LoginType.Total:
                iconSprite.IconColor = new Color(1f, 1f, 1f);;
                break;

            case LoginType.Event:
            default:
                iconSprite.IconColor = new Color(1f, 1f, 1f);
                break;
        }

        return iconSprite.IconColor;
    }

    private enum ColorType
    {
        Black,
        Blue,
        Cyan,
        Gray,
        Green,
        Magenta,
        Red,
        Yellow,
        White
    }

    /// <summary>
    /// Values outside the enum keep the white default set before the switch.
    /// </summary>
    private Color GetChosenColor(ColorType colorType)
    {
        Color iconColor = new Color(1f, 1f, 1f);

        switch (colorType)
        {
            case ColorType.Black:
                iconColor = Color.black;
                break;

            case ColorType.Blue:
                iconColor = Color.blue;
                break;

            case ColorType.Cyan:
                iconColor = Color.cyan;
                break;

            case ColorType.Gray:
                iconColor = Color.gray;
                break;

            case ColorType.Green:
                iconColor = Color.green;
                break;

            case ColorType.Magenta:
                iconColor = Color.magenta;
                break;

            case ColorType.Red:
                iconColor = Color.red;
                break;

            case ColorType.White:
                iconColor = Color.white;
                break;

            case ColorType.Yellow:
                iconColor = Color.yellow;
                break;
        }

        return iconColor;
    }

	/// <summary>
	/// ナビゲーターに表示する文（入力値でタイトル、プレゼント内容等変化）.
	/// </summary>
	/// <returns>ナビゲーターの文章.</returns>
	/// <param name="bonus">ボーナスの情報.</param>
	/// <param name="nowIndex">プレゼントのチェック.</param>
	/// <param name="nextIndex">次のプレゼント.</param>
	private string GetNavigatorText( LoginType type, LoginBonusInfo.Bonus[] bonus, int nowIndex, int nextIndex )
	{
		// nowIndex is read without a bound check, so the caller must pass an index inside bonus.
		int _nowGetDate = bonus[ nowIndex ].day;
		int _nowBonusId = bonus[ nowIndex ].bonusId;
		int _nowAmount = bonus[ nowIndex ].amount;

		// -1 marks a missing next entry. Passed to GetPresentText, a negative id gives the
		// unknown-item wording.
		int _nextGetDate = -1;
		int _nextBonusId = -1;
		int _nextAmount	 = -1;

		int _distanceDay = -1;

		if( nextIndex < bonus.Length )
		{
			_nextGetDate	= bonus[ nextIndex ].day;
			_nextBonusId	= bonus[ nextIndex ].bonusId;
			_nextAmount		= bonus[ nextIndex ].amount;

			// Example: days 5 and 8 give 3. A wrap to index 0 with days 10 and 1 gives -9, and the
			// total and beginner cases then leave out the next-reward lines.
			_distanceDay = _nextGetDate - _nowGetDate;
		}

		string text = string.Empty;

        switch (type)
        {
            // The continuation text always adds a next-reward line, even when nextIndex is past
            // the array and the -1 values are passed on.
            case LoginType.Continuation:
                text += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorGetPresentFormat), 
					GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorTitleFormat_Continuation), 
					_nowGetDate, 
					GetPresentText( _nowBonusId, _nowAmount ));

                text += "\n\n";

                text += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorNextPresentFormat), 
					GetPresentText( _nextBonusId, _nextAmount));
                break;

            case LoginType.Total:
                text = string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorGetPresentFormat), 
					GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorTitleFormat_Total), 
					_nowGetDate, 
					GetPresentText( _nowBonusId, _nowAmount ));

                if (0 < _distanceDay)
                {
                    text += "\n\n";

                    text += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorNextPresentAfterDayFormat), 
						_distanceDay);

                    text += "\n\n";

                    text += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorNextPresentFormat), 
						GetPresentText( _nextBonusId, _nextAmount));
                }
                break;

            case LoginType.Beginner:
                text = string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorGetPresentFormat), 
					GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorTitleFormat_Beginner), 
					_nowGetDate, 
					GetPresentText( _nowBonusId, _nowAmount ));

                if (0 < _distanceDay)
                {
                    text += "\n\n";

                    text += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorNextPresentAfterDayFormat),
						_distanceDay);

                    text += "\n\n";

                    text += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorNextPresentFormat),
						GetPresentText( _nextBonusId, _nextAmount));
                }
                break;

            default:
                text = string.Empty;
                break;
        }

        return text;
	}

    /// <summary>
    /// Only the list-based tables use this overload. It reads m_currentLoginType instead of taking
    /// a type.
    /// </summary>
    private string GetNavigatorText(int nowIndex, int nextIndex)
    {
        int day = m_bonusList[nowIndex].day;

        // Example: with 7 rows and today at row 6, nextIndex is Mathf.Repeat(7, 10) = 7. That is
        // not below the count, so no next balloon is planned.
        if (nextIndex < m_bonusList.Count)
        {
            // Four item lines is the limit. Today's 2 items plus tomorrow's 3 make 5 > 4, so the
            // next reward moves to its own balloon page instead of being appended.
            IsNextBalloonOpen = CanBeObtainedItems && (4 < m_bonusList[nowIndex].item.Count ||
                                                       4 < m_bonusList[nextIndex].item.Count ||
                                                       4 < m_bonusList[nowIndex].item.Count + m_bonusList[nextIndex].item.Count);
        }
        else
        {
            IsNextBalloonOpen = false;
        }

        string text = string.Empty;

        switch (m_currentLoginType)
        {
            case LoginType.Continuation:
                text = string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorGetPresentFormat), 
					GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorTitleFormat_Continuation), 
					day, 
					GetPresentTextList(m_bonusList, nowIndex));
                break;

            case LoginType.Total:
                text = string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorGetPresentFormat), 
					GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorTitleFormat_Total), 
					day, 
					GetPresentTextList(m_bonusList, nowIndex));
                break;

            case LoginType.Beginner:
                text = string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorGetPresentFormat), 
					GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorTitleFormat_Beginner), 
					day,
					GetPresentTextList(m_bonusList, nowIndex));
                break;

            default:
                text = string.Empty;
                break;
        }

        // When the next reward fits, it is appended now; otherwise OnPressNextBalloon shows it on
        // a later page.
        if (!IsNextBalloonOpen)
        {
            text += GetNextNavigatorText();
        }

        return text;
    }

    /// <summary>
    /// Unlike GetNavigatorText(int, int), the next index here wraps at the row count, so 7 rows
    /// with today at row 6 give row 0. Returns empty when CanBeObtainedItems is false.
    /// </summary>
    private string GetNextNavigatorText()
    {
        if (!CanBeObtainedItems)
        {
            return string.Empty;
        }

        int nextIndex = (int)Mathf.Repeat(m_checkBonusIndex + 1, m_bonusList.Count);
        int day = m_bonusList[nextIndex].day;
        // distanceDay is shown only by the total and beginner cases.
        int distanceDay = day - m_bonusList[m_checkBonusIndex].day;

        string text = string.Empty;

        // Always true here, so the last item line of the next reward has no trailing newline.
        bool callFromTheNextBalloon = true;

        switch (m_currentLoginType)
        {
            case LoginType.Continuation:
                // A leading break separates the appended text from today's list, whose lines each
                // already end in a newline. Continuation adds two newlines, and total and beginner
                // add one. On its own balloon page, where IsNextBalloonOpen is true, no break is
                // added.
                if (!IsNextBalloonOpen)
                {
                    text += "\n\n";
                }

                text += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorNextPresentFormat), 
					GetPresentTextList(m_bonusList, nextIndex, callFromTheNextBalloon));
                break;
            
            case LoginType.Total:
                if (!IsNextBalloonOpen)
                {
                    text += "\n";
                }

                text += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorNextPresentAfterDayFormat), 
					distanceDay);

                text += "\n\n";

                text += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorNextPresentFormat), 
					GetPresentTextList(m_bonusList, nextIndex, callFromTheNextBalloon));
                break;

            case LoginType.Beginner:
                if (!IsNextBalloonOpen)
                {
                    text += "\n";
                }

                text += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorNextPresentAfterDayFormat), 
					distanceDay);

                text += "\n\n";

                text += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NavigatorNextPresentFormat), 
					GetPresentTextList(m_bonusList, nextIndex, callFromTheNextBalloon));
                break;

            default:
                text = string.Empty;
                break;
        }

        return text;
    }
	
	/// <summary>
	/// Builds one line per item of the row. Mes_PresentFormat receives the item name as {0} and a
	/// value string as {1}. The value starts with a space followed by the formatted amount;
	/// MultipleItems and None leave only the space. Each line ends in a newline except the last one
	/// when called for the next balloon.
	/// </summary>
	private string GetPresentTextList( List< LoginBonusInfo.BonusList > bonusList, int currentIndex, bool callFromTheNextBalloon = false )
	{
		string _retText = GlobalObjectInstance.homeStringList.GetString (HomeLoginBonusEnum.Mes_PresentFormat);
		string _bonusText = string.Empty;
		
		for( int j = 0; j < bonusList[ currentIndex ].item.Count; j++ )
		{
			// ボーナスの種類.
			string _bonusName = string.Empty;
			string _bonusValue = " ";
			// Uses GetBonusType rather than the multiple-item variant, so each item in a
			// multi-item row keeps its own type here.
			HomeCRL.BonusId _bonusId = GetBonusType( bonusList[ currentIndex ].item[ j ].bonusId );
			int _amount = bonusList[ currentIndex ].item[ j ].amount;
			
			switch( _bonusId )
			{
			case HomeCRL.BonusId.Jewel:			_bonusValue += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_JewelValueFormat), _amount); break;
	        case HomeCRL.BonusId.Jenny:			_bonusValue += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_JennyName), _amount); break;
			case HomeCRL.BonusId.Fp:			_bonusValue += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_FPValueFormat), _amount); break;
				
			case HomeCRL.BonusId.NorGem:		_bonusValue += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NorGemValueFormat), _amount); break;
			case HomeCRL.BonusId.RareGem:		_bonusValue += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_RareGemValueFormat), _amount); break;
			case HomeCRL.BonusId.SpGem:			_bonusValue += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_SpGemValueFormat), _amount); break;

			case HomeCRL.BonusId.Unit:			_bonusValue += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_UnitValueFormat), _amount); break;
			case HomeCRL.BonusId.AuraBook:		_bonusValue += string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_JewelValueFormat), _amount); break;
			case HomeCRL.BonusId.MultipleItems: break;
			case HomeCRL.BonusId.None: break;
			}
			
			_bonusName = bonusList[ currentIndex ].item[ j ].name;
			_bonusText += string.Format( _retText, _bonusName, _bonusValue );

			if( callFromTheNextBalloon == false || j < bonusList[ currentIndex ].item.Count - 1)
			{
				_bonusText += '\n';
			}
		}

		return _bonusText;
	}
	
	/// <summary>
	/// ナビゲーターに表示する文 プレゼント情報.
	/// </summary>
	/// <returns>プレゼントの文章.</returns>
	/// <param name="bonusId">ボーナスのID.</param>
	/// <param name="amount">増加量.</param>
	private string GetPresentText( int bonusId, int amount )
	{
		// Builds the present line for the event table. For a negative id, both name and value come
		// from the unknown-item strings formatted with amount. Otherwise the name stays empty and
		// only the value is formatted. Ids that map to None, such as 15000, leave both arguments
		// empty.
		string _retText = string.Empty;
		string _mesRetText = GlobalObjectInstance.homeStringList.GetString (HomeLoginBonusEnum.Mes_PresentFormat);
		
		string _bonusName = string.Empty;
		string _bonusValue = string.Empty;

        if (bonusId < 0)
        {
            _bonusName = string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_UnknownName), amount);
            _bonusValue = string.Format(GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_UnknownValueFormat), amount);
        }
        else
        {
            switch (GetBonusType(bonusId))
            {
                case HomeCRL.BonusId.Jewel: _bonusValue = string.Format( GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_JewelValueFormat), amount); break;
                case HomeCRL.BonusId.Jenny: _bonusValue = string.Format( GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_JennyName), amount); break;
                case HomeCRL.BonusId.Fp: _bonusValue = string.Format( GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_FPValueFormat), amount); break;

                case HomeCRL.BonusId.NorGem: _bonusValue = string.Format( GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_NorGemValueFormat), amount); break;
                case HomeCRL.BonusId.RareGem: _bonusValue = string.Format( GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_RareGemValueFormat), amount); break;
                case HomeCRL.BonusId.SpGem: _bonusValue = string.Format( GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_SpGemValueFormat), amount); break;

                case HomeCRL.BonusId.Unit: _bonusValue = string.Format( GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_UnitValueFormat), amount); break;
                case HomeCRL.BonusId.AuraBook: _bonusValue = string.Format( GlobalObjectInstance.homeStringList.GetString(HomeLoginBonusEnum.Mes_JewelValueFormat), amount); break;
                case HomeCRL.BonusId.MultipleItems: break;
                case HomeCRL.BonusId.None: break;
            }
        }

		_retText = string.Format( _mesRetText, _bonusName, _bonusValue );
		
		return _retText;
	}

    /// <summary>
    /// The sound handler is added after any callback passed in, so when the icon invokes the
    /// delegate the caller's callback runs first and then the sound plays. With a null callback,
    /// the sound handler is passed alone. m_checkBonusIndex must be a valid index into m_iconList.
    /// </summary>
    public void PlayCheckIcon(Action callback = null)
	{
        callback += () =>
        {
            GlobalObjectInstance.PlaySe1Shot(SeName.get_character);
        };

		m_iconList[ m_checkBonusIndex ].PlayCheckIcon ( callback );
	}

	/// <summary>
	///  ボーナスの文字をボーナスタイプに変換.
	/// </summary>
	/// <returns>ボーナスの種類.</returns>
	/// <param name="bonusId">ボーナスID</param>
	private HomeCRL.BonusId GetBonusType( int bonusId )
	{
		HomeCRL.BonusId retBonusId = HomeCRL.BonusId.None;
		
		// Ids below 10000 are units, and 20000 to 20059 are aura books. Ids 10000 to 10006 are
		// cast as an offset from 10000, and any other id is None.
		if( bonusId < 0 )
		{
			retBonusId = HomeCRL.BonusId.None;
        }
		else if( bonusId < 10000 )
		{
			retBonusId = HomeCRL.BonusId.Unit;
        }
		else if( bonusId >= 20000 && bonusId < 20060 )
		{
			retBonusId = HomeCRL.BonusId.AuraBook;
		}
		else if( bonusId >= 10000 && bonusId < 10007)
		{
			// Example: 10003 is cast to the BonusId whose value is 3.
			retBonusId = ( HomeCRL.BonusId )( bonusId - 10000 );
		}
		else
		{
			retBonusId = HomeCRL.BonusId.None;
        }

		return retBonusId;
	}
	/// <summary>
	/// ボーナスの文字をボーナスタイプに変換. ボーナスのリストの数まで確認する（リストの数が１この時、ボーナスタイプを指定）.
	/// </summary>
	/// <returns>ボーナスの種類.</returns>
	/// <param name="bonusId">ボーナスID.</param>
	/// <param name="bonusItemCount">ボーナスリストの数</param>
	public static HomeCRL.BonusId GetBonusTypeAtTheTimeOfMultipleItem( int bonusId, int bonusItemCount )
	{
		// Any item count above 1 returns MultipleItems before the id is examined. Ids 20000 to
		// 20999 map to AuraBook here.
		HomeCRL.BonusId retBonusId = HomeCRL.BonusId.None;
		
		// ボーナスのリストが複数ある時ボーナスのタイプをつけておく.
		if( 1 < bonusItemCount )
		{
			retBonusId = HomeCRL.BonusId.MultipleItems;
        }
		else if( bonusId < 0 )
		{
			retBonusId = HomeCRL.BonusId.None;
        }
		else if( bonusId < 10000 )
		{
			retBonusId = HomeCRL.BonusId.Unit;
        }
		else if( bonusId >= 20000 && bonusId < 21000 )
		{
			retBonusId = HomeCRL.BonusId.AuraBook;
		}
		else if( bonusId >= 10000 && bonusId < 10007 )
		{
			retBonusId = ( HomeCRL.BonusId )( bonusId - 10000 );
		}
		else
		{
			retBonusId = HomeCRL.BonusId.None;
        }

		return retBonusId;
	}

    /// <summary>
    /// Beginner tables use one box icon for every row, whatever the bonus. Other kinds ask HomeCRL
    /// for the sprite of the bonus type.
    /// </summary>
    private string GetIconName (HomeCRL.BonusId bonusId, LoginType type)
    {
        string result;

        if (type == LoginType.Beginner)
        {
            result = "BoxIcon";
        }
        else
        {
            result = HomeCRL.GetBonusSpriteName((int)bonusId);
        }

        return result;
    }

	/// <summary>
	/// アイコンの下に表示する文字を取得.
	/// </summary>
	/// <returns>ボーナスアイテムの文字.</returns>
	/// <param name="type">ボーナスのタイプ.</param>
	/// <param name="amount">増加分.</param>
	private string GetLabelText( HomeCRL.BonusId type, int amount )
	{
		// Jenny and Fp show the bare amount, and the item kinds show a × prefix. Fp 50 gives "50"
		// and Unit 2 gives "×2"; MultipleItems and None give an empty label.
		switch( type )
		{
		case HomeCRL.BonusId.Jenny:
		case HomeCRL.BonusId.Fp:
			return string.Format( "{0}", amount );

		case HomeCRL.BonusId.Jewel:
		case HomeCRL.BonusId.NorGem:
		case HomeCRL.BonusId.RareGem:
		case HomeCRL.BonusId.SpGem:
		case HomeCRL.BonusId.Unit:
		case HomeCRL.BonusId.AuraBook:
			return string.Format( "×{0}", amount );
			
		default:
			return string.Empty;
		}
	}
	/// <summary>
	/// アイコンの下に表示する文字を取得.
	/// </summary>
	/// <returns>ボーナスアイテムの文字.</returns>
	/// <param name="type">ボーナスのタイプ.</param>
	/// <param name="amount">増加分.</param>
	/// <param name="itemListCount">ボーナスリストの数</param>
	private string GetLabelTextForMultipleItems( HomeCRL.BonusId type, int amount, int itemListCount = 1 )
	{
        // Beginner tables and multi-item rows show no amount under the icon.
        bool isBeginner = m_currentLoginType == LoginType.Beginner;
		bool isMultipleItems = (1 < itemListCount);
		
		if( isBeginner == true || isMultipleItems == true )
		{
			return string.Empty;
		}
		
		switch( type )
		{
		case HomeCRL.BonusId.Jenny:
		case HomeCRL.BonusId.Fp:
			return string.Format( "{0}", amount );
			
		case HomeCRL.BonusId.Jewel:
		case HomeCRL.BonusId.NorGem:
		case HomeCRL.BonusId.RareGem:
		case HomeCRL.BonusId.SpGem:
		case HomeCRL.BonusId.Unit:
		case HomeCRL.BonusId.AuraBook:
			return string.Format( "×{0}", amount );
			
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// TableがTween Inで登場する.
	/// </summary>
	/// <param name="callback">終わった後のコールバック.</param>
    public void StartFlow(Action callback, bool isSet)
	{
		// If the navigator tween is already running, the callback runs at once and nothing is
		// tweened.
		if( IsNaviTweenActive == true ){

			if( callback != null )
			{
				callback();
			}
			
			return;
		}

        // With isSet, the window and navigator are switched on directly and the callback runs
        // immediately. Otherwise the callback waits for the window's tween-in and then clears
        // itself, so it fires only once.
        if (isSet == true)
        {
            TweenSet(true, true);
            m_navigator.OnChangeDisplay(true);
            m_navigator.tween.SetOn(true);
            
            if( callback != null )
			{
				callback();
			}
        }
        else
        {
            TweenSet( true, false );
            m_navigator.OnChangeDisplay( true );

            m_window.callWhenTweenIn = () =>
            {
                if( callback != null )
                {
                    callback();
                }
                
                m_window.callWhenTweenIn = null;
            };
        }
	}

	private void StartBalloonFlow(Action callback, bool isSet)
	{
        if (IsNaviTweenActive == true)
        {
            if (callback != null)
            {
                callback();
            }

            return;
        }

		if( isSet == true )
		{
			m_navigator.OnChangeDisplay( true );
			m_navigator.tween.SetOn( true );
		}
		else
		{
			m_navigator.OnChangeDisplay( true );
		}
	}

	public void SetActiveBalloon( bool isActive )
	{
		if( isActive == true )
		{
			m_navigator.TweenInBalloon();
		}
		else
		{
			m_navigator.TweenOutBalloon();
		}
	}

	/// <summary>
	/// TableがTween Outで消え、次のコールバックが呼ばれる瞬間等倍速で登場.
	/// </summary>
	/// <param name="outCallback">アースことタンがイン・アウトしたときのアニメーション.</param>
	/// <param name="callback">テーブルの表示.</param>
	public void ChangeTable( Action outCallback, Action callback )
	{
		// イス・アウト.
		TweenSet( false, false );
		SetActiveBalloon( false );
		
		// Chained through the window's one-shot callbacks: the tween out finishes, outCallback
		// swaps the data, and the window tweens in. Then callback runs and the balloon returns.
		// Each handler clears itself, so a later tween does not run it again.
		m_window.callWhenTweenOut = () =>
		{
			// テーブル変更のタイミングで渡される瞬間移動コール.
			if( outCallback != null )
			{
				outCallback();
			}
			
			// テーブルをInのコールバック時等倍速でONアウト.
			TweenSet(  true, false  );
			
			m_window.callWhenTweenIn = () =>
			{
				if( callback != null )
				{
					callback();
				}

				m_window.callWhenTweenIn = null;

				// すべて処理を返してからバルーンのイン.
				SetActiveBalloon( true );
			};

			m_window.callWhenTweenOut = null;
		};
	}
	
	public void EndFlow( Action callback = null )
	{
		// Returns without calling the callback while either tween is active. PlayAllFlow waits
		// for both tweens to stop before calling it.
		if( IsNaviTweenActive || IsMainTweenActive )
			return;

		TweenSet( false, false );

		m_navigator.OnChangeDisplay( false );

		m_window.callWhenTweenOut = () =>
		{
			if( callback != null )
			{
				callback();
			}
			
			m_window.callWhenTweenOut = null;
		};
	}
	
	// ログインボーナスダイアログを開く
	public void SetAndPlay( ResLoginBonusInfo res, Action callback )
	{
		// The return value is ignored; Play decides from m_flowType whether anything runs.
		SetBonusData( res );
	
		Play( callback );
	}

	public void Play( Action callback )
	{
		// A response with only one-chance bonuses, or with nothing, leaves the flow empty. The
		// callback then runs at once without opening the dialog.
		if( m_flowType == LoginFlowType.None )
		{
			if( callback != null )
			{
				callback();
			}

			return;
		}

		SelectNavigatorCharactor ();

        // Set to true before the coroutine starts, so OnPressDialog ignores presses until a table
        // is waiting.
        m_isAnimation = true;
		
		StartCoroutine( PlayAllFlow( callback ) );
	}

	private void SelectNavigatorCharactor()
	{
		int listCnt = m_naviCharaNameList.Length;
		// Random.Range with integers excludes the upper bound, so any of the four names can be
		// chosen.
		int rand = UnityEngine.Random.Range (0, listCnt);
		m_naviSprite.spriteName = m_naviCharaNameList [rand];
	}

	/// <summary>
	/// Each wait polls once per frame on a flag that a callback clears. The first table tweens in
	/// through StartFlow, and each later one swaps in through ChangeTable. Both are followed by the
	/// check animation and a wait for the player. _flow is a local copy of m_flowType that
	/// SetDataWithFlow empties bit by bit, so the loop runs once for each remaining table.
	/// </summary>
	public IEnumerator PlayAllFlow( Action callback )
	{
		bool isFlowStop = false;

		{
			// ステータス初期化
			int _flow = ( int )m_flowType;
			
			// データセット
			SetDataWithFlow( ref _flow );

			isFlowStop = true;
			// TableがTween Inで登場する.
			StartFlow( () =>
			{
				isFlowStop = false;
			}, false);
			
			while( isFlowStop == true )
			{
				yield return null;
			}
			
			isFlowStop = true;
			
			// チェックだけのアニメ.
			PlayCheckIcon( () =>
			{
				isFlowStop = false;
			} );
			
			while( isFlowStop == true )
			{
				yield return null;
			}
		
			// テーブルが止まるまで
			m_isAnimation = false;

			// ボタンオンオフ.
			SelectBalloon();
			
			// SelectBalloon has enabled a collider. OnPressDialog sets m_isAnimation to true when
			// the player confirms, which ends this wait.
			while( m_isAnimation == false )
			{
				yield return null;
			}
			
			// Example: Total plus Continuation (6) shows the total table first and leaves 4, so
			// this loop then runs once, for the continuation table.
			while( _flow != 0 )
			{
				isFlowStop = true;

				// 次のテーブル.
				ChangeTable( () =>
				{
					// テーブル変更のタイミングでデータを送る.
					SetDataWithFlow( ref _flow );

				}, () =>
				{
					isFlowStop = false;
				} );

				while( isFlowStop == true )
				{
					yield return null;
				}

				isFlowStop = true;

				// チェックだけのアニメ.
				PlayCheckIcon( () =>
				{
					isFlowStop = false;
				} );

				while( isFlowStop == true )
				{
					yield return null;
				}

				// テーブルが止まるまで
				m_isAnimation = false;

				// ボタンオンオフ.
				SelectBalloon();

				while( m_isAnimation == false )
				{
					yield return null;
				}
			}
			
			// テーブルが終わったら消す.
			while( IsNaviTweenActive || IsMainTweenActive )
			{
				yield return null;
			}

			isFlowStop = true;
			EndFlow( () =>
			{
				isFlowStop = false;
			} );
			
			while( isFlowStop == true )
			{
				yield return null;
			}
		}

		if( callback != null )
		{
			callback();
		}
	}

    /// <summary>
    /// Called once per table after the check animation. For a beginner table the phase is Standard
    /// at that point, because SetBonusList resets it, so it opens the next-item page if one was
    /// planned and the guide page otherwise. Every branch enables one collider and disables the
    /// other two. Later pages are driven by the OnPress handlers, which do not change
    /// m_balloonPhase.
    /// </summary>
    private void SelectBalloon()
    {
        if (m_currentLoginType == LoginType.Beginner)
        {
            switch (m_balloonPhase)
            {
                case BalloonPhaseOf.Standard:
                    if (IsNextBalloonOpen)
                    {
                        m_balloonPhase = BalloonPhaseOf.NextItem;
                        OnEnabeledNextBalloon(true);
                        OnEnabledButton(false);
                        OnEnabeledBeginnersGuide(false);
                    }
                    else
                    {
                        m_balloonPhase = BalloonPhaseOf.BeginnersGuide;
                        OnEnabeledBeginnersGuide(true);
                        OnEnabeledNextBalloon(false);
                        OnEnabledButton(false);
                    }
                    break;
                case BalloonPhaseOf.NextItem:
                    m_balloonPhase = BalloonPhaseOf.BeginnersGuide;
                    OnEnabeledBeginnersGuide(true);
                    OnEnabeledNextBalloon(false);
                    OnEnabledButton(false);
                    break;
                case BalloonPhaseOf.BeginnersGuide:
                    m_balloonPhase = BalloonPhaseOf.Standard;
                    OnEnabledButton(true);
                    OnEnabeledBeginnersGuide(false);
                    OnEnabeledNextBalloon(false);
                    break;
            }
        }
        else
        {
            if (IsNextBalloonOpen)
            {
                OnEnabeledNextBalloon(true);
                OnEnabledButton(false);
                OnEnabeledBeginnersGuide(false);
            }
            else
            {
                OnEnabledButton(true);
                OnEnabeledBeginnersGuide(false);
                OnEnabeledNextBalloon(false);
            }
        }
    }

	/// <summary>
	/// Flowを使ってデータセット.
	/// </summary>
	/// <param name="_flow">Flow in 次のFlow.</param>
	private void SetDataWithFlow( ref int _flow )
	{
        int _flowBeginner = (int)LoginFlowType.Beginner;
        int _flowEvent = (int)LoginFlowType.Event;
		int _flowTotal = (int)LoginFlowType.Total;
		int _flowCont = (int)LoginFlowType.Continuation;
	
        // Beginner, Event and Total are tested in that order. The final branch serves Continuation
        // and subtracts its bit without testing it. This works because PlayAllFlow calls this only
        // while _flow is non-zero, so Continuation is then the only bit left.
        if ((_flow & _flowBeginner) == _flowBeginner)
        {
            SetBonusList(m_beginnerBonus, LoginType.Beginner);
            _flow = _flow - _flowBeginner;
        }
        else if ((_flow & _flowEvent) == _flowEvent)
        {
            SetEventBonus();
            _flow = _flow - _flowEvent;
        }
        else if ((_flow & _flowTotal) == _flowTotal)
		{
			SetBonusList( m_totalBonus, LoginType.Total );
			_flow = _flow - _flowTotal;
		}
		else
		{
			SetBonusList( m_continuationBonus, LoginType.Continuation );
			_flow = _flow - _flowCont;
		}
	}
		
	public void OnPressDialog()
	{
		// Presses count only while a table waits for the player. The first one releases
		// PlayAllFlow and disables all three colliders, so repeated taps do nothing.
		if( m_isAnimation == false )
		{
            m_isAnimation = true;
            
            OnEnabledButton(false);
            OnEnabeledBeginnersGuide(false);
            OnEnabeledNextBalloon(false);
        }
	}

    /// <summary>
    /// IsNextBalloonOpen is still true here, so GetNextNavigatorText adds no leading break, and the
    /// next reward replaces the balloon text. A beginner table then offers the guide page, and
    /// other tables go straight to the OK collider.
    /// </summary>
    public void OnPressNextBalloon()
    {
        m_navigator.SetText(GetNextNavigatorText());

        AdjustBalloon();

        m_navigator.tween.SetOn( true );
        OnEnabeledNextBalloon(false);
        if (m_currentLoginType == LoginType.Beginner)
        {
            OnEnabeledBeginnersGuide(true);
            OnEnabledButton(false);
        }
        else
        {
            OnEnabledButton(true);
            OnEnabeledBeginnersGuide(false);
        }
    }

    /// <summary>
    /// Shows the beginner subject and body on two lines and hands input to the OK collider, which
    /// ends the beginner pages.
    /// </summary>
    public void OnPressBeginnersGuide()
    {
        m_navigator.SetText(string.Format("{0}\n{1}", m_beginnerBonus.text.subject, m_beginnerBonus.text.body));

        AdjustBalloon();

        m_navigator.tween.SetOn(true);
        OnEnabledButton(true);
        OnEnabeledNextBalloon(false);
        OnEnabeledBeginnersGuide(false);
    }

    private void OnEnabledButton(bool enabled)
    {
        m_okButtonCollider.enabled = enabled;
    }

    private void OnEnabeledNextBalloon(bool enabled)
    {
        m_nextBalloonCollider.enabled = enabled;
    }

    private void OnEnabeledBeginnersGuide(bool enabled)
    {
        m_beginnersGuideCollider.enabled = enabled;
    }

	public bool IsMainTweenActive
	{
		get
		{
			return m_window.IsActive;
		}
	}
    public bool IsNaviTweenActive
    {
        get 
        { 
            return m_navigator.tween.IsActive;
        }
    }
    public bool IsEnabled
    {
        get
        {
            return m_navigator.tween.isAlive;
        }
    }

    public bool IsContinuationBonusAny
    {
        get
        {
            return (m_continuationBonus != null);
        }
    }

    public bool IsTotalBonusAny
    {
        get
        {
            return (m_totalBonus != null);
        }
    }

    public bool IsOneChanceBonusAny
    {
        get
        {
            return m_oneChanceBonusList.Length > 0;
        }
    }

    public bool IsBeginnerBonusAny
    {
        get
        {
            return (m_beginnerBonus != null);
        }
    }

    /// <summary>
    /// Continuation and event tables always count as having a next reward. Total needs a later row
    /// with a larger day. Beginner needs today's row inside the list and its day below
    /// MAX_ARRAY_COUNT, so day 9 qualifies and day 10 does not.
    /// </summary>
    private bool CanBeObtainedItems
    {
        get
        {
            bool canBeObtained;
            switch (m_currentLoginType)
            {
                case LoginType.Continuation:
                    canBeObtained = true;
                    break;

                case LoginType.Total:
                    // nextIndex cannot wrap here, because this guard already requires index + 1
                    // below the count.
                    if (m_checkBonusIndex + 1 < m_bonusList.Count)
                    {
                        int nextIndex = (int)Mathf.Repeat(m_checkBonusIndex + 1, m_bonusList.Count);
                        int day = m_bonusList[nextIndex].day;
                        int distanceDay = day - m_bonusList[m_checkBonusIndex].day;
                        canBeObtained = 0 < distanceDay;
                    }
                    else
                    {
                        canBeObtained = false;
                    }
                    break;

                case LoginType.Beginner:
                    canBeObtained = IsCheckBonusIndexInsideTheBonusList ? MAX_ARRAY_COUNT > m_bonusList[m_checkBonusIndex].day : false;
                    break;

                default:
                    canBeObtained = true;
                    break;
            }

            return canBeObtained;
        }
    }

    private bool IsMultiItemOrBeginner
    {
        get
        {
            bool isBeginner = m_currentLoginType == LoginType.Beginner;
            return isBeginner;
        }
    }

    private bool IsNextBalloonOpen
    {
        get
        {
            return m_isNextBalloonOpen;
        }
        set
        {
            m_isNextBalloonOpen = value;
        }
    }

    private bool IsCheckBonusIndexInsideTheBonusList
    {
        get
        {
            return m_checkBonusIndex < m_bonusList.Count;
        }
    }

    private GlobalObject m_globalObject = null;

    /// <summary>
    /// Caches GlobalObject.instance on the first non-null read. While the instance is absent, it
    /// returns null and tries again on the next access.
    /// </summary>
    private GlobalObject GlobalObjectInstance
    {
        get
        {
            if (null == m_globalObject)
            {
                if (GlobalObject.instance == null)
                {
                    return null;
                }

                m_globalObject = GlobalObject.instance;
            }

            return m_globalObject;
        }
    }
}
