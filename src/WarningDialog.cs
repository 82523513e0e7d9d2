/*
 * Caution dialog with title, body, OK and back buttons, and a grid of rare character icons.
 * SetData must come first: it stores the text and material list and sets the flag Open requires.
 * The first call also resets state and caches base layout positions. Open builds a pool of
 * CACHE_ICON_COUNT icons over several frames if needed, then Setting keeps materials above rarity
 * 2, lays them out five per row, shifts the body and buttons down, grows the background and shows
 * the window. The buttons are enabled only once the window tween finishes coming in, and Close
 * disables them again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class WarningDialog : MonoBehaviour
{

	[SerializeField]
	Tween m_windowTween;
	[SerializeField]
	UISprite m_backGround;
	[SerializeField]
	UILabel m_titleLabel;
	[SerializeField]
	UILabel m_bodyLabel;
	[SerializeField]
	GameObject m_charaIconRoot;
	[SerializeField]
	GameObject m_cacheIconRoot;
	[SerializeField]
	MUnit m_icon;
	[SerializeField]
	DialogButton m_okButton;
	[SerializeField]
	DialogButton m_backButton;
	[SerializeField]
	float m_IconTextSpace = 40;
	[SerializeField]
	Vector2 m_iconSpace = new Vector2( 100, 100 );

	[System.Serializable]
	public class DialogButton
	{
		[SerializeField]
		GameObject m_object;
		[SerializeField]
		BoxCollider m_collider;
		[SerializeField]
		UISprite m_backGround;
		[SerializeField]
		UILabel m_buttonLabel;
		[SerializeField]
		Color m_buttonMaskColor = Color.white;

		public void Enable()
		{
			Active( true );
		}

		public void Disable()
		{
			Active( false );
		}

		private void Active( bool isEnable )
		{
			m_collider.enabled = isEnable;
			// Enabled shows m_buttonMaskColor and disabled shows white, so with the default white
			// mask the two states look the same.
			m_backGround.color = isEnable ? m_buttonMaskColor : Color.white;
		}

		/// <summary>
		/// True when any of the four references is unassigned.
		/// </summary>
		public bool DataCheckIsInNullData()
		{
			if( m_object == null )
			{
				return true;
			}
			if( m_collider == null )
			{
				return true;
			}
			if( m_backGround == null )
			{
				return true;
			}
			if( m_buttonLabel == null )
			{
				return true;
			}
			return false;
		}

		public void SetText( string text )
		{
			m_buttonLabel.text = text;
		}

		public Vector3 Pos
		{
			set{ m_object.transform.localPosition = value; }
			get{ return m_object.transform.localPosition; }
		}

		public GameObject Object
		{
			get{ return m_object; }
		}

		public BoxCollider Collider
		{
			get{ return m_collider; }
		}

		public UISprite BackGround
		{
			get{ return m_backGround; }
		}

		public UILabel Label
		{
			get{ return m_buttonLabel; }
		}
	}

	/// <summary>
	/// Rows hold 5 icons and the pool holds 20, so at most 4 rows show, and rare materials past the
	/// twentieth are not drawn.
	/// </summary>
	public const int MAX_WIDTH_COUNT = 5;
	public const int CACHE_ICON_COUNT = 20;

	// ウィンドウの基準位置
	float m_cachePos_windowPos_Y;
	/// <summary>
	/// Base positions and scale read once, so each layout starts from them and shifts do not add up
	/// over repeated opens.
	/// </summary>
	float m_cachePos_windowPos_Z;
	Vector3 m_cachePos_bodyLabel;
	Vector3 m_cachePos_okButton;
	Vector3 m_cachePos_backButton;
	Vector3 m_cacheScale_BackGround;

	List< MemberInfo > m_rareCharacters;

	// 生成番号
	int m_createIndex;

	/// <summary>
	/// 初期化完了時のあれ
	/// </summary>
	System.Action m_actionCallback;

	/// <summary>
	/// キャラアイコンのキャッシュ用配列
	/// </summary>
	List<MUnit> m_iconList;
	/// <summary>
	/// 素材キャッシュ
	/// </summary>
	List<MemberInfo> m_cacheMaterials;

	bool m_isSet;

	bool m_isInit;

	void Start()
	{
	}

	public void Update()
	{
	}

	void OnInit( System.Action callback )
	{
		// 初期化エリア
		if( m_isInit )
		{
			// Already set up: run the callback at once.
			if( callback != null ) callback();

			return;
		}

		// Reset must come before the callback, because the callback uses m_cacheMaterials, which
		// Reset creates.
		Reset();
		CacheData();

		if( callback != null ) callback();

		// Set after the callback, so a callback that re-enters OnInit would reset again.
		m_isInit = true;
	}

	void Reset()
	{
		m_rareCharacters = new List<MemberInfo>();

		m_windowTween.SetOn( false );
		m_okButton.Disable();
		m_backButton.Disable();

		m_cacheMaterials = new List<MemberInfo>();

		// Cleared here, and SetData's callback sets it again.
		m_isSet = false;
	}

	void CacheData()
	{
		// 位置データをCache
		m_cachePos_windowPos_Y = m_windowTween.transform.localPosition.y;
		m_cachePos_windowPos_Z = m_windowTween.transform.localPosition.z;
		m_cachePos_bodyLabel = m_bodyLabel.transform.localPosition;
		m_cachePos_okButton = m_okButton.Pos;
		m_cachePos_backButton = m_backButton.Pos;
		m_cacheScale_BackGround = m_backGround.transform.localScale;
	}

	/// <summary>
	/// Open the 1 dialog with the specified title, bodyText, okText, materials.
	/// タイトルの指定は個人的に最後に付けます
	/// </summary>
	/// <param name="body">Body.</param>
	/// <param name="okText">Ok text.</param>
	/// <param name="materials">Materials.</param>
	public void Open( string body, string okText, MemberInfo[] materials )
	{
		GlobalObject go = GlobalObject.instance;
		string title = go.homeStringList.GetString( HomeGenericDialogEnum.System_Caution ) + "！";
		Open( title, body, okText, materials );
	}

	public void Open( string title, string body, string okText, MemberInfo[] materials )
	{
	}

	public void Open()
	{
		// 超えてはいけない
		if( !m_isSet )
			return;

		// 座標を初期化しておく
		m_windowTween.isOn = false;

		// アイコンのキャッシュができてなかったら作る
		if( m_iconList == null || m_iconList.Count < CACHE_ICON_COUNT )
		{
			// Setting runs after the pool coroutine finishes, not in this frame.
			StartCoroutine( CreateCacheIcons( Setting ) );
			return;
		}
		Setting();
	}

	// クラスを介して入力さす
	public void SetData( string body, string okText, MemberInfo[] materials )
	{
		GlobalObject go = GlobalObject.instance;
		string title = go.homeStringList.GetString( HomeGenericDialogEnum.System_Caution );
		SetData( title, body, okText, materials );
	}

	public void SetData( string title, string body, string okText, MemberInfo[] materials )
	{
		OnInit( delegate()
				{
					SettingText( title, body );
					m_okButton.SetText( okText );
					m_cacheMaterials.Clear();
					// The array is copied, so later changes to it do not affect the dialog. A null
					// array throws here.
					foreach( var material in materials )
					{
						m_cacheMaterials.Add( material );
					}
					m_isSet = true;
				});
	}

	private IEnumerator CreateCacheIcons( System.Action callback )
	{
		// The cache root is inactive, so pooled icons parented under it stay hidden.
		m_cacheIconRoot.SetActive( false );
		m_iconList = new List<MUnit>();

		while( m_iconList.Count < CACHE_ICON_COUNT )
		{
			// 素材一覧作成
			var retIcon = CYSAREX.Singleton<HomeManager>.Instance.InstantiateObject<MUnit>(
				m_icon.gameObject,
				m_cacheIconRoot.transform,
				Vector3.zero );

			m_iconList.Add( retIcon );
			// One icon is instantiated per frame, so a full pool takes 20 frames.
			yield return null;
		}
		
		// ここでコールバック
		if( callback != null && m_iconList.Count == CACHE_ICON_COUNT )
		{
			// Runs only when the pool is exactly full.
			callback();
		}


	}

	/// <summary>
	/// 各種設定行います
	/// </summary>
	private void Setting()
	{
		OnInit( delegate()
				{
					GlobalObject go = GlobalObject.instance;

					m_rareCharacters.Clear();

					for( int i = 0; i < m_cacheMaterials.Count; i++ )
					{
						Unit unit = go.GetUnit( m_cacheMaterials[i].unitId );
						// Only rarity 3 and up is listed, for example rare 2 is skipped and rare 3
						// is kept.
						if( unit.rare <= 2 )
						{
							continue;
						}
						
						m_rareCharacters.Add( m_cacheMaterials[i] );
					}

					// アイコン表示
					SetIcon( m_rareCharacters.ToArray() );

					// Rounds up to rows of 5, for example 7 icons give 2 rows and 0 icons give 0.
					int rowCount = ( m_rareCharacters.Count + 4 )/ 5;
					SettingLayout( rowCount );

					// 表示フラグを立てる
					m_windowTween.isOn = true;

					// Only arms the tween-in callback, because the buttons stay disabled until the
					// window has arrived.
					OpenDialog();
				});
	}

	/// <summary>
	/// 市役Tweenが終了したときのコールバックを受けて
	/// ボタンの有効化を行います
	/// </summary>
	private void OpenDialog()
	{
		// Tweenの終了コールバック
		m_windowTween.callWhenTweenIn = delegate()
			{
				// ボタンも有効状態に
				m_okButton.Enable();
				// The callback clears itself, so it fires once per Open.
				m_backButton.Enable();
				// そして無効化
				m_windowTween.callWhenTweenIn = null;
			};
	}

	public void Close( System.Action callback = null )
	{
		m_okButton.Disable();
		m_backButton.Disable();
	}

	/// <summary>
	/// テキストの割り当て
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="body">Body.</param>
	private void SettingText( string title, string body )
	{
		m_titleLabel.text = title;
		m_bodyLabel.text = body;
	}

	/// <summary>
	/// アイコンのセット
	/// </summary>
	public void SetIcon( MemberInfo[] materials )
	{
		// Rows are centered on the column count of the first row. For example, 3 icons with x
		// spacing 100 sit at -100, 0 and 100. With 7 icons, both rows start at -200, so the second
		// row's 2 icons are left-aligned.
		int ColumnCount = Mathf.Min( materials.Length, MAX_WIDTH_COUNT );
		for( int i = 0;i< CACHE_ICON_COUNT; i++)
		{
			if( materials.Length > i )
			{
				m_iconList[i].transform.parent = m_charaIconRoot.transform;
			}
			else
			{
				// Unused pool icons go back under the inactive cache root, hidden from an earlier,
				// larger list.
				m_iconList[i].transform.parent = m_cacheIconRoot.transform;
				continue;
			}

			m_iconList[ i ].SetCharaType( false, materials[ i ].unitId );
			m_iconList[i].level = -1;

			Vector3 ret = new Vector3( -( m_iconSpace.x * ( ColumnCount - 1 ) / 2.0f ) +
									   ( i % MAX_WIDTH_COUNT * m_iconSpace.x ),
									   -( i / MAX_WIDTH_COUNT * m_iconSpace.y ),
									   -1 ); 

			m_iconList[ i ].transform.localPosition = ret;
		}
	}


	/// <summary>
	/// 各種パーツの配置をやります
	/// Windowデフォルトの高さが-50なので
	/// 行数と比較して移動量を計算します
	/// </summary>
	/// <param name="iconRow">Icon row.</param>
	private void SettingLayout( int iconRow )
	{
		// 移動量を計算
		int moveValue = ( iconRow <= 0 ) ? 0 : iconRow * (int)m_iconSpace.y + (int)m_IconTextSpace;

		Vector3 adjastPos = new Vector3( 0f, moveValue, 0f );

		// 基準となるy座標を自分自身のものに修正
		// 他との兼ね合いで交差したりしない用に
		Vector3 winPos = m_windowTween.transform.localPosition;
		// Starts from the cached Y and Z, so repeated layouts do not drift.
		winPos.y = m_cachePos_windowPos_Y;
		winPos.z = m_cachePos_windowPos_Z;
		// 本体Label
		m_bodyLabel.transform.localPosition = m_cachePos_bodyLabel - adjastPos;
		m_okButton.Pos = m_cachePos_okButton - adjastPos;
		m_backButton.Pos = m_cachePos_backButton - adjastPos;
		// The background grows in y by the same amount the body and buttons move down.
		m_backGround.transform.localScale = m_cacheScale_BackGround + adjastPos;

		// 行数が3行以上の場合は
		// 行数に応じてウィンドウ位置を決める
		Vector3 changeWindowPos;
		if( iconRow > 2 )
		{
			// More than 2 rows uses a fixed formula, for example 4 rows at spacing 100 give y -100
			// with z -1000.
			float tempY = -300f + m_iconSpace.y * ( iconRow - 2 );
			changeWindowPos = new Vector3( m_windowTween.transform.localPosition.x,
										   tempY,
										   -1000 );

			}
		else
		{
			// Up to 2 rows lifts the window by a quarter of the shift, for example 240 gives +60.
			changeWindowPos = winPos + ( adjastPos / 4 );
		}

		m_windowTween.transform.localPosition = changeWindowPos;
		// Keeps the tween's stored rest position in line with the new layout.
		m_windowTween.WriteOrgPositionY( changeWindowPos.y );
		m_windowTween.WriteOrgPositionZ( changeWindowPos.z );
	}
}
