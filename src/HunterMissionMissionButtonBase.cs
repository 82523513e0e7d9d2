/*
 * Fills one mission entry from a HunterMissionData and the StageInfo of its first stage:
 * background colors, progress bar, clear logo, stamina and money costs, decide-button state,
 * difficulty and header. SetMissionData also builds m_campaignTaskList, the active campaigns with
 * their expiry times. When that list is non-empty, SetMissionData installs CampaignEffectUpdate as
 * the per-frame callback run from Update. That callback drives a state machine that fades each
 * campaign's icon and remaining-time label in, holds it for five seconds, fades it out and moves
 * to the next campaign. NGUI tween-finished callbacks move it through the fade phases. The banner
 * texture loads through a lazily created LoadingController and is unloaded in OnDisable.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public abstract class HunterMissionMissionButtonBase : MonoBehaviour
{
	#region Unity property
    #region Param
    //------------------------------------------------------------
    // ミッションの外観値
    //------------------------------------------------------------
    //--------------------
    // ミッションボタンのGUI
    //--------------------
	[SerializeField]
	protected UISprite m_backGround;	// ミッションボタンの背景
    [SerializeField]
    protected UISprite m_frameSprite;   // フレーム画像のScale値変更用
    [SerializeField]
    protected UISprite m_gradationSprite; // グラデーション画像
	[SerializeField]
	protected UILabel m_titleLabel;		// ミッションボタンのタイトル
	[SerializeField]
	protected HMRateBar m_rateBar;		// 進行度バー
	[SerializeField]
	protected UILabel m_rateValueLabel;	// 進行度の数値
	[SerializeField]
	protected UILabel m_useAulaValueLabel;	// 消費体力
	[SerializeField]
	protected UILabel m_useJennyValueLabel;	// 消費ジェニー
	[SerializeField]
	protected UISprite m_clearSprite;       // クリア画像
    [SerializeField]
    protected UISprite m_headerSprite;      // ヘッダ画像
	[SerializeField]
	protected UISprite m_headerBG;			// ヘッダ背景画像
	[SerializeField]
	protected UISprite m_lineSprite;		// 線
    [SerializeField]
    protected UILabel m_limitLabel;         // 期限
    [SerializeField]
    protected UISprite m_headerIconSprite;  // 期間限定のキャンペーン内容の画像
    [SerializeField]
    protected UILabel m_footerLimitLabel;   // フッターに表示する残り時間
    /// <summary>
    /// Null when the entry has no campaigns, in which case Update does nothing.
    /// </summary>
    private Action m_effectUpdate = null;   // キャンペーン演出Update
    /// <summary>
    /// Changes only through ChangeEffectPhase.
    /// </summary>
    private EffectPhase m_effectPhase = EffectPhase.Init; // キャンペーンの演出フェーズ
    /// <summary>
    /// Stays None until the first cycle picks a key from m_campaignTaskList; EffectUpdate treats
    /// None as the signal to set up the tweens.
    /// </summary>
    private CampaignType m_updateState = CampaignType.None; // キャンペーンの演出種類
    /// <summary>
    /// Filled in the Init phase from the tweens under the header icon and the footer label; later
    /// phases select from it by tweenGroup.
    /// </summary>
    private UITweener[] m_campIconEffectTweens = null; // キャンペーンアイコン効果用Tween類
    /// <summary>
    /// Accumulates the seconds spent in the Keep phase; it is reset to 0 on entering Keep and
    /// compared with ICON_KEEP_TIME.
    /// </summary>
    private float m_effectUpdateTime = 0;   // 演出開始時のタイム
    private static readonly Color enableColor  = Color.white; //消費体力・ジェニー有効色
    private static readonly Color disableColor = Color.red;   //消費体力・ジェニー無効色
    /// <summary>
    /// In SetAula and SetJenny a positive cost the player cannot pay shows red even during a
    /// campaign; yellow appears only when the cost is both affordable and discounted.
    /// </summary>
    private static readonly Color campaignColor = new Color(1,1,0,1);//消費体力・ジェニーキャンペーン有効色

    /// <summary>
    /// Disabling this collider is what blocks taps; SetDecideButtonEnabled also grays the sprites
    /// under it.
    /// </summary>
    [SerializeField]
    protected BoxCollider m_decideButton = null; // 決定ボタンコライダー
    [SerializeField]
    protected GameObject m_panelFieldSizeObject = null; // パネル量を取得する為の可動オブジェクト
    [SerializeField]
    protected UITexture m_bannerTexture = null; // ミッションに紐付くバナーテクスチャ参照
    [SerializeField]
    protected UISprite m_loadingSprite = null; // ローディング中に描画するスプライト
    protected HunterMissionData m_hmData = null; // ハンターミッションのデータ
    protected LoadingController m_loadingController = null; // ローディング制御クラス
    protected StageInfo m_stgInfo = null;
    protected GameObject m_functionTarget = null; // ボタンを押下した時に呼び出すクラスのゲームオブジェクト
    [SerializeField]
    protected UISprite m_difficultSprite = null; // 難易度表示スプライト

    [SerializeField]
    protected Tween m_tween = null;

    #endregion

    #region Resource
    //--------------------
    // 各GUI用設定値配列
    //--------------------
    // 背景色 ( 0:通常 1:緊急 )
    private Color[] bgSpriteColors = new Color[]{
        new Color(0f, 0.38039216f, 1f, 0.7058824f),
        new Color(1f, 0f, 0f, 0.7058824f)
    };
    // 背景枠色 ( 0:通常 1:緊急 )
    private Color[] bgFrameColors = new Color[]{
        new Color(0.0f, 0.7921569f, 1f, 1f),
        new Color(1.0f, 0.0f, 0.0f, 1f)
    };
    // グラデーション色 ( 0:通常 1:緊急 )
    private Color[] bgGradColors = new Color[]{
        new Color(0f, 0f, 0f, 0.6666667f),
        new Color(0f, 0f, 0f, 0.6666667f)
    };
    // ヘッダスプライト ( 0:New 1:緊急 )
    private string[] headerSpriteNames = new string[]{
        "MissionFont_3", // New
        "kinkyu"         // 緊急
    };
    // ミッションクリア or 全クリアスプライト ( 0:Clear 1:Complete )
    private string[] clearSpriteNames = new string[]{
        "ClearRogo",
        "CompleteRogo"
    };
    // ミッションキャンペーン画像スプライト ( 0:緊急 1:AULA減少 2:JENNY減少 3:経験値上昇 4:JENNY上昇 5:個人ポイント上昇 )
    private string[] headerIconSpriteNames = new string[]{
        "HM_text",
        "MissionFont_5",
        "MissionFont_12",
        "MissionFont_6",
        "MissionFont_7",
        "MissionFont_13"
    };
    // 細い線の色 ( 0:通常用 1:緊急用 )
    private string[] spacerSpriteNames = new string[]{
        "spacer_blue",
        "spacer_yellow"
    };
    // 難易度表示画像スプライト
    private string[] difficultSpriteNames = new string[]{
        "Missionlevel_1",
        "Missionlevel_2",
        "Missionlevel_3",
        "Missionlevel_4",
        "Missionlevel_5",
        "Missionlevel_6"
    };
    #endregion
    #region Enums
    /// <summary>
    /// The cycle runs Init, FadeIn, Keep, FadeOut, Reload, then back to FadeIn; None is never
    /// entered by this class.
    /// </summary>
    public enum EffectPhase{
        Init,
        FadeIn,
        Keep,
        FadeOut,
        Reload,
        None
    }
    /// <summary>
    /// Clear and Complete double as indices into clearSpriteNames; None hides the logo.
    /// </summary>
    public enum ClearType{
        None = -1,
        Clear,
        Complete
    }

    /// <summary>
    /// Values match data.eventType, which SetMissionData casts directly to this type.
    /// </summary>
    public enum HeaderSpriteType{
        None = -1, // 表示なし
        New = 0,   // NewService
        Emergency  // 緊急
    }
    /// <summary>
    /// Emergency through LimitPointUp double as indices 0 to 5 into headerIconSpriteNames; None
    /// means no campaign has been chosen yet.
    /// </summary>
    public enum CampaignType{
        Emergency = 0, //緊急
        AuraDown,      // ライフ減少
        MoneyDown,     // ジェニー減少
        ExpUp,         // 経験値上昇
        MoneyUp,       // ジェニー上昇
        LimitPointUp,  // 個人ポイント上昇
        None
    }
    /// <summary>
    /// Maps each active campaign to its expiry time, in the units of TimeUtil.GetNowTime; the key
    /// order is the rotation order of the icon effect.
    /// </summary>
    protected Dictionary<CampaignType, int> m_campaignTaskList = new Dictionary<CampaignType, int>();
    #endregion
    #endregion
    #region Property and member
    /// <summary>
    /// Seconds an icon stays fully shown in the Keep phase.
    /// </summary>
    private static readonly float ICON_KEEP_TIME = 5f;

    /// <summary>
    /// These are matched against UITweener.tweenGroup: group 1 tweens fade in, group -1 fade out,
    /// and group 2 runs only while an icon is held.
    /// </summary>
    private static readonly int TWEEN_FADE_IN       = 1;
    private static readonly int TWEEN_FADE_OUT      = -1;
    private static readonly int TWEEN_COLOR_EFFECT  = 2;

    public HunterMissionData Data{ get{ return m_hmData; } }
    public Tween MyTween{ get{ return m_tween; } }
    #endregion

	#region Unity events
    void OnDisable()
    {
        // Skipped before SetMissionData has run, since nothing was loaded; otherwise releases
        // whatever id the loader currently holds.
        if( m_hmData == null ) return;
        Loader.Unload( Loader.CurrentId );
    }
    void Update()
    {
        if( m_effectUpdate == null ) return;
        m_effectUpdate();
    }
    #endregion

	#region Public method
	public virtual void SetMissionData( HunterMissionData data, int nowMapCount )
	{
		GlobalObject go = GlobalObject.instance;

		m_hmData = data;
		// Costs, map count and stage name all come from the first entry of stageList, so that list
		// must be non-empty.
		m_stgInfo = go.LoadStageInfo( data.stageList[0] );
		
		//--------------------
		// 各タグの値を設定
		//--------------------
		SetBG( data.eventType );
		SetTitle( data.title );
		// Maps campaign extras ids to expiry times for the current category and this mission.
		Dictionary<int, int> campaigns = go.hxmCampaignManager.ExistMissionCampaigns( go.dungeonTypeIndex, data.id );
		// Rebuilt on every call, so a reused button does not carry campaigns over from a previous
		// mission.
		m_campaignTaskList.Clear();
		// The emergency entry uses the mission's own limit time and is added only when that limit
		// is positive.
		if( data.eventType == ( int )HeaderSpriteType.Emergency )
		{
			int HxMLimit = go.GetHxMMissionLimit( go.dungeonTypeIndex, data.id );
			if( HxMLimit > 0 )
			{
				m_campaignTaskList.Add( CampaignType.Emergency, HxMLimit );
			}
		}
		foreach( KeyValuePair<int, int> pair in campaigns )
		{
			// Expired campaigns are dropped: a value earlier than the current time never enters
			// the list.
			if( pair.Value < TimeUtil.GetNowTime() ) { continue; }
			// Add throws on a repeated key, so campaigns here must map to distinct CampaignType
			// values. None may map to Emergency if the emergency entry was already added, and
			// unlisted ids do map to Emergency.
			m_campaignTaskList.Add( ExportCampaignTypeToExtraIds( pair.Key ), pair.Value );
		}
		if( m_campaignTaskList.Count > 0 ) m_effectUpdate = CampaignEffectUpdate;
		else m_effectUpdate = null;
		// The header icon and footer label stay hidden unless at least one campaign is active.
		ActiveCampaign( m_campaignTaskList.Count > 0 );

		int maxMapCount = m_stgInfo.mapCount;
		// Clamping keeps the bar fraction within 0 to 1 and lets the completion test use equality;
		// for example, a reported 7 on a 5-map stage becomes 5/5.
		nowMapCount = Mathf.Clamp( nowMapCount, 0, maxMapCount );
		SetRate( nowMapCount, maxMapCount );
		
		//すべてのマップを攻略し、すべての報酬が取得済みの場合
		bool isAchieve = ( nowMapCount == maxMapCount );
		
		//すべての報酬が取得済みか
		bool isCheckReward = true;
		// Stops at the first reward not yet claimed; a mission with no rewards keeps isCheckReward
		// true.
		for( int index = 0 ; index < data.achieveReward.rewards.Count ; ++ index )
		{
			if(	!go.hxmManagerInfo.IsCheckRewardClear(
					go.dungeonTypeIndex,
					data.id,
					index ) )
			{
				isCheckReward = false;
				break;
			}
		}
		
		// With 5 of 5 maps, one unclaimed reward gives Clear and all rewards claimed gives
		// Complete; 4 of 5 maps gives None regardless of rewards.
		ClearType clearType = isAchieve ? ( isCheckReward ? ClearType.Complete : ClearType.Clear ) : ClearType.None;
		SetClear( clearType );

		// キャンペーンの体力消費値を検証
		var checkCampaignAuraDown = go.CheckValidCampaign( GetExtrasId( CampaignType.AuraDown, go.dungeonTypeIndex ), go.dungeonTypeIndex, data.id );
		// ここの計算はキャンペーンの有無で値の有効率が変化するので決定ボタンの有効化と合わせて計算しなければならない
		var useAula = checkCampaignAuraDown ? ( m_stgInfo.stamina / 2 ) : m_stgInfo.stamina;
		// 消費体力を満たしているか
		var canConsumeAula = ( useAula <= go.playerInfo.GetStamina() );

		// When the AuraDown campaign is valid, stamina is halved by integer division, rounding
		// down (15 becomes 7); UseStamina repeats this rule so the cost it reports matches the one
		// checked here.
		SetAula( useAula, canConsumeAula, checkCampaignAuraDown );

		// キャンペーンの所持金消費値を検証
		var checkCampaignMoneyDown = go.CheckValidCampaign( GetExtrasId( CampaignType.MoneyDown, go.dungeonTypeIndex ), go.dungeonTypeIndex, data.id );
		// ここの計算はキャンペーンの有無で値の有効率が変化するので決定ボタンの有効化と合わせて計算しなければならない
		var useJenny   = checkCampaignMoneyDown ? ( m_stgInfo.fee / 2 ) : m_stgInfo.fee;
		// 消費所持金を満たしているか
		var canConsumeJenny = ( useJenny <= go.playerInfo.money );

		// The money cost is halved the same way when MoneyDown is valid; for example, a fee of
		// 1001 becomes 500.
		SetJenny( useJenny, canConsumeJenny, checkCampaignMoneyDown );
		
		// The mission can be started only when both costs are affordable; either shortfall
		// disables the decide button.
		bool isDecide = ( canConsumeJenny && canConsumeAula );
		SetDecideButtonEnabled( isDecide );
		
		SetDifficultRank( data.difficultRank );
		HeaderSpriteType headerSpriteType = (HeaderSpriteType)data.eventType;
		if( headerSpriteType == HeaderSpriteType.New )
		{
			// A New mission with progress but no try record gets the record written now, so the
			// check below hides the New header immediately.
			if( !go.playerInfo.IsValidHxmTryInfo( data.stageList[0] ) &&
				nowMapCount > 0 )
			{
				go.playerInfo.SetHxMTryInfo( data.stageList[0] );
			}
			// HxM表示フラグ情報があり、一度でも開始している
			if(go.playerInfo.IsValidHxmTryInfo( data.stageList[0] ) )
			{
				// Once a try record exists, the New header is no longer shown.
				headerSpriteType = HeaderSpriteType.None;
			}
		}
		SetHeader( headerSpriteType );
		// The banner loads last, keyed by mission id; ReloadBanner repeats the same load.
		Loader.Load( m_hmData.id );
	}
    /// <summary>
    /// Collapses the four category-specific ids of each campaign kind into one CampaignType; any id
    /// not listed falls through to Emergency.
    /// </summary>
    private CampaignType ExportCampaignTypeToExtraIds( int extraId )
    {
        switch( ( CampaignExtrasId )extraId )
        {
        case CampaignExtrasId.HxMBodyGuardAuraDown: // ハンターVS――護衛 体力(HP)消費軽減
        case CampaignExtrasId.HxMDefenseAuraDown:   // ハンターVS――防衛 体力(HP)消費軽減
        case CampaignExtrasId.HxMLimitedAuraDown:   // ハンターVS――制限 体力(HP)消費軽減
        case CampaignExtrasId.HxMSubdueAuraDown:    // ハンターVS――討伐 体力(HP)消費軽減
            return CampaignType.AuraDown;

        case CampaignExtrasId.HxMBodyGuardCostDown: // ハンターVS――護衛 所持金消費軽減
        case CampaignExtrasId.HxMDefenseCostDown:   // ハンターVS――防衛 所持金消費軽減
        case CampaignExtrasId.HxMLimitedCostDown:   // ハンターVS――制限 所持金消費軽減
        case CampaignExtrasId.HxMSubdueCostDown:    // ハンターVS――討伐 所持金消費軽減
            return CampaignType.MoneyDown;

        case CampaignExtrasId.HxMBodyGuardExpUp:    // ハンターVS――護衛 取得経験値上昇
        case CampaignExtrasId.HxMDefenseExpUp:      // ハンターVS――防衛 取得経験値上昇
        case CampaignExtrasId.HxMLimitedExpUp:      // ハンターVS――制限 取得経験値上昇
        case CampaignExtrasId.HxMSubdueExpUp:       // ハンターVS――討伐 取得経験値上昇
            return CampaignType.ExpUp;

        case CampaignExtrasId.HxMBodyGuardMoneyUp:  // ハンターVS――護衛 取得所持金上昇
        case CampaignExtrasId.HxMDefenseMoneyUp:    // ハンターVS――防衛 取得所持金上昇
        case CampaignExtrasId.HxMLimitedMoneyUp:    // ハンターVS――制限 取得所持金上昇
        case CampaignExtrasId.HxMSubdueMoneyUp:     // ハンターVS――討伐 取得所持金上昇
            return CampaignType.MoneyUp;

        case CampaignExtrasId.HxMBodyGuardLimitPointUp: // ハンターVS――護衛 限定ミッションポイント上昇
        case CampaignExtrasId.HxMDefenseLimitPointUp:   // ハンターVS――防衛 限定ミッションポイント上昇
        case CampaignExtrasId.HxMLimitedLimitPointUp:   // ハンターVS――制限 限定ミッションポイント上昇
        case CampaignExtrasId.HxMSubdueLimitPointUp:    // ハンターVS――討伐 限定ミッションポイント上昇
            return CampaignType.LimitPointUp;

        default:
            return CampaignType.Emergency;
        }
    }
    public void ReloadBanner()
    {
        Loader.Load( m_hmData.id );
    }
	/// <summary>
	/// eventType indexes two-entry color and spacer arrays (0 normal, 1 emergency), so it must be 0
	/// or 1.
	/// </summary>
	protected void SetBG( int eventType )
	{
		m_backGround.color = bgSpriteColors[ eventType ];
		m_frameSprite.color = bgFrameColors[ eventType ];
		m_headerBG.color = bgFrameColors[ eventType ];
		m_gradationSprite.color = bgGradColors[ eventType ];
		m_lineSprite.spriteName = spacerSpriteNames[ eventType ];
	}
	protected void SetTitle( string title )
	{
		m_titleLabel.text = title;
	}
    protected void SetLimitTime( int limitTime, bool isOn )
    {
        GlobalObject go = GlobalObject.instance;
        m_limitLabel.enabled = isOn;
        // Shows only the largest non-zero unit, using TimeSpan components; for example, 1 day 5
        // hours shows the day text with 1.
        DateTime dtNow = TimeUtil.GetDateTimeUTC(TimeUtil.GetNowTime());
        DateTime dt = TimeUtil.GetDateTimeUTC(limitTime);
        TimeSpan timeSpan = dt - dtNow;

        // 表示用文字列を生成
        string timeText = string.Empty;
        if (timeSpan.Days > 0)
        {
            timeText = string.Format(go.homeStringList.GetString(HomeHunterMissionEnum.Button_RestDay), timeSpan.Days);
        }
        else if (timeSpan.Hours > 0)
        {
            timeText = string.Format(go.homeStringList.GetString(HomeHunterMissionEnum.Button_RestHour), timeSpan.Hours);
        }
        else if (timeSpan.Minutes > 0)
        {
            timeText = string.Format(go.homeStringList.GetString(HomeHunterMissionEnum.Button_RestMinute), timeSpan.Minutes);
        }
        else
        {
            // Reached for spans under a minute or already past; negative seconds are shown as 0.
            timeText = string.Format(go.homeStringList.GetString(HomeHunterMissionEnum.Button_RestSecond), Mathf.Max(timeSpan.Seconds, 0));
        }
        m_limitLabel.text = timeText;
    }

	//------------------------------------------------------------
	// 進行度を変更
	//------------------------------------------------------------
	protected void SetRate( int now, int end )
	{
		// The bar receives a fraction from 0 to 1; for example, 2 of 5 maps gives 0.4 and the
		// label "2/5 MAP".
		m_rateBar.SetRate( ( float )now / ( float )end );
		m_rateValueLabel.text = string.Format( "{0}/{1} MAP", now, end );
	}
	
	//------------------------------------------------------------
	// クリア画像を変更
	//------------------------------------------------------------
	protected void SetClear( ClearType type )
	{
		m_clearSprite.enabled = ( type != ClearType.None );
		if( type == ClearType.None ) { return; }
		// The enum value picks the logo: 0 for Clear, 1 for Complete.
		m_clearSprite.spriteName = clearSpriteNames[ ( int )type ];
		m_clearSprite.MakePixelPerfect();
	}
	
	//------------------------------------------------------------
	// AULA負担値を変更
	//------------------------------------------------------------
	protected void SetAula( int useAula, bool isEnabled,bool isCampOn )
	{
		// Colors are checked in order: a zero or negative cost shows the none text in white;
		// otherwise an unaffordable cost is red, a discounted one yellow, and any other white.
		GlobalObject go = GlobalObject.instance;
		//------------------------------
		// ０以上の場合は値を通知する (０以上でもキャンセルされる場合がある)
		// ０の場合は、なしの値
		// 残足りない場合はカラーを赤にする
		//------------------------------
        Color addColor = useAula <= 0 ? enableColor : !isEnabled ? disableColor : !isCampOn ? enableColor : campaignColor;
		m_useAulaValueLabel.text = string.Format( "{0}", useAula <= 0 ? go.homeStringList.GetString( HomeHunterMissionEnum.Button_None ) : useAula.ToString() );
		m_useAulaValueLabel.color = addColor;
	}
	
	//------------------------------------------------------------
	// JENNY負担値を変更
	//------------------------------------------------------------
	protected void SetJenny( int useJenny, bool isEnabled ,bool isCampOn)
	{
		GlobalObject go = GlobalObject.instance;
		//------------------------------
		// ０以上の場合は値を通知する (０以上でもキャンセルされる場合がある)
		// ０の場合は、なしの値
		// 残足りない場合はカラーを赤にする
		//------------------------------
        Color addColor = useJenny <= 0 ? enableColor : !isEnabled ? disableColor : !isCampOn ? enableColor : campaignColor;
		// The n0 format adds group separators with no decimals according to the current culture;
		// for example, 12345 shows as 12,345 in an English culture.
		if( useJenny > 0 ) { m_useJennyValueLabel.text = string.Format( "{0:n0}", useJenny ); }
		else { m_useJennyValueLabel.text = go.homeStringList.GetString( HomeHunterMissionEnum.Button_None ); }
		m_useJennyValueLabel.color = addColor;
	}
	
	//------------------------------------------------------------
	// ヘッダスプライトを変更
	//------------------------------------------------------------
	public void SetHeader( HeaderSpriteType type )
	{
		if( type == HeaderSpriteType.None )
		{
			m_headerSprite.enabled = false;
			return;
		}
		m_headerSprite.enabled = true;
		// New and Emergency map to header sprite entries 0 and 1.
		m_headerSprite.spriteName = headerSpriteNames[ ( int )type ];
		m_headerSprite.MakePixelPerfect();
	}
	
	//------------------------------------------------------------
	// ボタンを押下時のイベント先を変更
	//------------------------------------------------------------
	public void SetFunctionTarget( GameObject target )
	{
		m_functionTarget = target;
	}

    protected void SetDecideButtonEnabled( bool isEnabled )
    {
        m_decideButton.enabled = isEnabled;
        // Every UISprite under the collider, including nested ones, is tinted gray when disabled
        // and reset to white when enabled.
        foreach( UISprite sprite in m_decideButton.GetComponentsInChildren<UISprite>() )
        {
            sprite.color = !isEnabled ? new Color( 0.4f, 0.4f, 0.4f ) : Color.white;
        }
    }
    protected void SetDifficultRank( int rank )
    {
        // Button prefabs without a difficulty sprite skip this; otherwise rank indexes a six-entry
        // name array, so it must be 0 to 5.
        if( m_difficultSprite == null ) { return; }
        m_difficultSprite.spriteName = difficultSpriteNames[ rank ];
        m_difficultSprite.MakePixelPerfect();
    }
    public void OnPressEditButton()
    {
        // Forwarded by SendMessage with this button as the argument, so the receiver can read
        // Data; nothing happens when no target is set.
        if( m_functionTarget == null ) { return; }
        //编成
        m_functionTarget.SendMessage("OnPressEditButton",this);
    }
    public void OnPressRewardButton()
    {
        if( m_functionTarget == null ) { return; }
        //报酬
        m_functionTarget.SendMessage("OnPressRewardButton",this);
    }
	//------------------------------------------------------------
	// ミッションを決定するときのコールバックメソッド
	//------------------------------------------------------------
	public void OnPressMissionDecideButton()
	{
		m_functionTarget.SendMessage( "OnPressMissionDecide", this );
	}

    public string GetStageName()
    {
        return m_stgInfo.title;
    }
    public int UseStamina()
    {
        GlobalObject go = GlobalObject.instance;
        // ここの計算はキャンペーンの有無で値の有効率が変化するので決定ボタンの有効化と合わせて計算しなければならない
        var checkCampaignAuraDown = go.CheckValidCampaign( GetExtrasId( CampaignType.AuraDown, go.dungeonTypeIndex ), go.dungeonTypeIndex, m_hmData.id );
        return checkCampaignAuraDown ? ( m_stgInfo.stamina / 2 ) : m_stgInfo.stamina;
    }
    #endregion

    #region Unity abstract method

    //--- 編集不要 ---
    public float ButtonHeightSize() { return OnButtonHeightSize(); }
    /// <summary>ボタンの高さ判定用にボタンの縮尺済み大きさを取得する</summary>
    protected abstract float OnButtonHeightSize();
    //--- 編集不要 ---

    #endregion

    #region Private method and property

    private int GetExtrasId( CampaignType type, int category )
    {
        // The category is the current dungeonTypeIndex reinterpreted as a HunterMissionType.
        HunterMissionType missionType = ( HunterMissionType )category;

        switch( missionType )
        {
        //ハンターVS――護衛が対象のキャンペーン
        case HunterMissionType.BodyGuard:
            switch( type )
            {
            case CampaignType.AuraDown:      return ( int )CampaignExtrasId.HxMBodyGuardAuraDown;
            case CampaignType.ExpUp:         return ( int )CampaignExtrasId.HxMBodyGuardExpUp;
            case CampaignType.MoneyDown:     return ( int )CampaignExtrasId.HxMBodyGuardCostDown;
            case CampaignType.MoneyUp:       return ( int )CampaignExtrasId.HxMBodyGuardMoneyUp;
            case CampaignType.LimitPointUp:  return ( int )CampaignExtrasId.HxMBodyGuardLimitPointUp;
            default: break;
            }
            break;
        //ハンターVS――防衛が対象のキャンペーン
        case HunterMissionType.Defense:
            switch( type )
            {
            case CampaignType.AuraDown:      return ( int )CampaignExtrasId.HxMDefenseAuraDown;
            case CampaignType.ExpUp:         return ( int )CampaignExtrasId.HxMDefenseExpUp;
            case CampaignType.MoneyDown:     return ( int )CampaignExtrasId.HxMDefenseCostDown;
            case CampaignType.MoneyUp:       return ( int )CampaignExtrasId.HxMDefenseMoneyUp;
            case CampaignType.LimitPointUp:  return ( int )CampaignExtrasId.HxMDefenseLimitPointUp;
            default: break;
            }
            break;
        //ハンターVS――制限が対象のキャンペーン
        case HunterMissionType.Limited:
            switch( type )
            {
            case CampaignType.AuraDown:      return ( int )CampaignExtrasId.HxMLimitedAuraDown;
            case CampaignType.ExpUp:         return ( int )CampaignExtrasId.HxMLimitedExpUp;
            case CampaignType.MoneyDown:     return ( int )CampaignExtrasId.HxMLimitedCostDown;
            case CampaignType.MoneyUp:       return ( int )CampaignExtrasId.HxMLimitedMoneyUp;
            case CampaignType.LimitPointUp:  return ( int )CampaignExtrasId.HxMLimitedLimitPointUp;
            default: break;
            }
            break;
        //ハンターVS――討伐が対象のキャンペーン
        case HunterMissionType.Subdue:
            switch( type )
            {
            case CampaignType.AuraDown:      return ( int )CampaignExtrasId.HxMSubdueAuraDown;
            case CampaignType.ExpUp:         return ( int )CampaignExtrasId.HxMSubdueExpUp;
            case CampaignType.MoneyDown:     return ( int )CampaignExtrasId.HxMSubdueCostDown;
            case CampaignType.MoneyUp:       return ( int )CampaignExtrasId.HxMSubdueMoneyUp;
            case CampaignType.LimitPointUp:  return ( int )CampaignExtrasId.HxMSubdueLimitPointUp;
            }
            break;

        default: break;
        }

        // Returned for Emergency or None, and for a category outside the four mission types.
        return -1;
    }
    private LoadingController Loader
    {
        get
        {
            // The controller is created on first access with CurrentId set to -1, and is then
            // reused for every later load and unload.
            if( m_loadingController == null )
            {
                m_loadingController = LoadingController.Create<HunterMissionLoadingBannerController>(
                    gameObject,
                    m_loadingSprite,
                    m_bannerTexture );
                m_loadingController.AlphaRate = 0.25f;
                m_loadingController.CurrentId = -1;
            }
            return m_loadingController;
        }
    }

    private void CampaignEffectUpdate()
    {
        EffectUpdate( m_updateState );
    }
    // 最初は非表示状態にしておき、キャンペーンが発生している場合のみ表示する
    private void ActiveCampaign( bool enabled )
    {
        m_headerIconSprite.enabled = enabled;
        m_footerLimitLabel.enabled = enabled;
    }

    private void InitTask()
    {
        ChangeEffectPhase( EffectPhase.Init );
    }
    private void NextTask()
    {
        // Copies the keys into a list to find the current one; FindIndex gives -1 for None, so the
        // first pass lands on index 0.
        CampaignType[] keys = new CampaignType[ m_campaignTaskList.Keys.Count ];
        m_campaignTaskList.Keys.CopyTo( keys, 0 );
        List<CampaignType> taskArray = new List<CampaignType>( keys );
        int index   = taskArray.FindIndex( ( obj ) => { return obj == m_updateState; } );
        // Mathf.Repeat wraps past the end; for example, with 3 keys, index 2 steps to 0.
        index       = ( int )Mathf.Repeat( index + 1, taskArray.Count );
        m_updateState = taskArray[ index ];
    }
    /// <summary>
    /// Runs every frame. With no campaign chosen yet, it collects the tweens and shows the first
    /// campaign. After that it only starts fade-ins and counts hold time, while the ends of the
    /// fade-in and fade-out arrive through tween callbacks.
    /// </summary>
    private void EffectUpdate( CampaignType phase )
    {
        switch( phase )
        {
        case CampaignType.None: InitTask(); NextTask(); ReloadIconTexture( m_updateState ); ReloadLimitLabel( m_updateState ); break;
        default:
            switch( m_effectPhase )
            {
            case EffectPhase.Init:   ChangeEffectPhase( EffectPhase.FadeIn ); break;
            case EffectPhase.Keep:
                m_effectUpdateTime += Time.deltaTime;
                if( m_effectUpdateTime >= ICON_KEEP_TIME )
                {
                    ChangeEffectPhase( EffectPhase.FadeOut );
                }
                break;
            // Reload has already switched the icon and label to the next campaign, so this frame
            // fades the new one in.
            case EffectPhase.Reload: ChangeEffectPhase( EffectPhase.FadeIn ); break;
            }
            break;
        }
    }

    private void ChangeEffectPhase( EffectPhase phase )
    {
        m_effectPhase = phase;

        switch( phase )
        {
        case EffectPhase.Init:
            List<UITweener> rets = new List<UITweener>();
            // Collected once here and reused by every later phase; all tweens start disabled, with
            // the icon fully transparent.
            rets.AddRange( m_headerIconSprite.GetComponentsInChildren<UITweener>() );
            rets.AddRange( m_footerLimitLabel.GetComponentsInChildren<UITweener>() );

            m_campIconEffectTweens = rets.ToArray();
            foreach( UITweener tween in m_campIconEffectTweens )
            {
                tween.enabled = false;
            }
            m_headerIconSprite.alpha = 0f;
            break;

        case EffectPhase.FadeIn:
            foreach( UITweener tween in m_campIconEffectTweens )
            {
                if( tween.tweenGroup == TWEEN_FADE_IN )
                {
                    tween.ResetStart();
                    tween.Reset();
                    tween.Play( true );
                    // Every fade-in tween in the group reports finishing, which is why
                    // OnFinishedFadeIn ignores repeats.
                    tween.eventReceiver = gameObject;
                    tween.callWhenFinished = "OnFinishedFadeIn";
                }
            }
            break;
        case EffectPhase.Keep:
            m_effectUpdateTime = 0f;
            break;
        case EffectPhase.FadeOut:
            foreach( UITweener tween in m_campIconEffectTweens )
            {
                if( tween.tweenGroup == TWEEN_FADE_OUT )
                {
                    tween.ResetStart();
                    tween.Reset();
                    tween.Play( true );
                    tween.eventReceiver = gameObject;
                    tween.callWhenFinished = "OnFinishedFadeOut";
                }
                if( tween.tweenGroup == TWEEN_COLOR_EFFECT )
                {
                    // The hold-time color effect is stopped while the icon fades out.
                    tween.enabled = false;
                }
            }
            break;
        case EffectPhase.Reload:
            NextTask();
            ReloadIconTexture( m_updateState );
            ReloadLimitLabel( m_updateState );
            break;
        }
    }

    private void ReloadIconTexture( CampaignType type )
    {
        // The CampaignType value indexes the six icon sprite names, so only keys taken from
        // m_campaignTaskList reach here, never None.
        m_headerIconSprite.spriteName = headerIconSpriteNames[ ( int )type ];
        m_headerIconSprite.MakePixelPerfect();
    }
    private void ReloadLimitLabel( CampaignType type )
    {
        string label = string.Empty;
        DateTime dtNow = TimeUtil.GetDateTimeUTC( TimeUtil.GetNowTime() );
        // Falls back to the current time, giving a zero span and the seconds text with 0, when
        // Emergency is not in the list.
        DateTime dt = dtNow;

        switch( type )
        {
        case CampaignType.Emergency:
            if( m_campaignTaskList.ContainsKey( type ) )
            {
                dt = TimeUtil.GetDateTimeUTC( m_campaignTaskList[ type ] );
            }
            break;
        default:
            // The indexer throws for a missing key; the types passed here come from NextTask, so
            // they are present.
            int limitTime = m_campaignTaskList[ type ];
            dt = TimeUtil.GetDateTimeUTC( limitTime );
            break;
        }
        // Computed once per rotation, so the shown remaining time updates only when this campaign
        // comes round again.
        label = SetSpanTime( dt - dtNow );
        m_footerLimitLabel.text = label;
    }

    private string SetSpanTime( TimeSpan span )
    {
        GlobalObject go = GlobalObject.instance;
        string timeText = string.Empty;
        if( span.Days > 0 )
        {
            timeText = string.Format( go.homeStringList.GetString( HomeHunterMissionEnum.Button_RestDay ), span.Days );
        }
        else if( span.Hours > 0 )
        {
            timeText = string.Format( go.homeStringList.GetString( HomeHunterMissionEnum.Button_RestHour ), span.Hours );
        }
        else if( span.Minutes > 0 )
        {
            timeText = string.Format( go.homeStringList.GetString( HomeHunterMissionEnum.Button_RestMinute ), span.Minutes );
        }
        else
        {
            // Uses the same unit choice as SetLimitTime: only the largest non-zero component is
            // shown, and past spans show 0 seconds.
            timeText = string.Format( go.homeStringList.GetString( HomeHunterMissionEnum.Button_RestSecond ), Mathf.Max( span.Seconds, 0 ) );
        }
        return timeText;
    }

    private void OnFinishedFadeIn()
    {
        // Only the first finished fade-in tween changes the phase and enables the group 2 tweens.
        if( m_effectPhase == EffectPhase.Keep ) { return; }
        ChangeEffectPhase( EffectPhase.Keep );
        foreach( UITweener tween in m_campIconEffectTweens )
        {
            if( tween.tweenGroup != TWEEN_COLOR_EFFECT ) { continue; }
            tween.enabled = true;
        }
    }

    private void OnFinishedFadeOut()
    {
        // Only the first finished fade-out triggers Reload, so the rotation advances one campaign
        // per cycle.
        if( m_effectPhase == EffectPhase.Reload ) { return; }
        ChangeEffectPhase( EffectPhase.Reload );
    }
    #endregion
}
