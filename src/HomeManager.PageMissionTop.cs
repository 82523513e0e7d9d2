/*
 * Implements pieces of the home screen around missions: a page that shows an evolution-mix result
 * behind a full-screen tap button and a fade, two network connect steps that request mission info
 * or a dungeon start and then apply the server response, a loading page that waits a few frames
 * before starting the mission scene, and the mission top page. The mission top page rebuilds a
 * jagged array of MissionDungeonData, one slot per dungeon type, from the progress in
 * go.missionInfo and the master lists in go.dungeonInfo. It then checks or clamps the
 * dungeonTypeIndex, dungeonIndex and stageIndex held on go against that array. Start therefore
 * refreshes currentTime and rebuilds the array before it checks the selection. Its phase decides
 * which uiManager calls run on start and in a one-shot pop-up handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

//-------------------------------------
// ホームクラス.
//-------------------------------------
public partial class HomeManager : CYSAREX.Singleton<HomeManager>
{
	//----------------------------------------------------
	// ページ.進化合成結果表示::クラス.
	//----------------------------------------------------
	private class PageResultEvoMix : Home.PageBase
	{
		/// <summary>
		/// Set once PressNext succeeds, so later presses are refused and TransitTo is not issued
		/// twice.
		/// </summary>
		private bool		m_isNext;		// 次へ移行したかどうか
		/// <summary>
		/// Signed fade level: a negative value is drawn as black with alpha equal to -fade, and
		/// zero or a positive value as white with alpha equal to fade.
		/// </summary>
		private float		fade;			// 現在のフェード値.
		/// <summary>
		/// Stays 0 while the page is shown and becomes -1 when the page turns off, so the screen
		/// eases toward opaque black.
		/// </summary>
		private float		targetFade;		// 目標のフェード値.
		/// <summary>
		/// Taken from hm in Start and set to null by the tween-out callback, which stops the fade
		/// step in Update.
		/// </summary>
		private UISprite	fadeSprite;		// フェード用スプライト.

		//----------------
		// コンストラクタ.
		//----------------
		public PageResultEvoMix( HomeManager hm, Transform root ) : base ( hm, root ) {}

		//----------------
		// モード確認.
		//----------------
		public override bool isOnTransitMode( TransitMode mode )
		{
			// Only the ResultEvoMix transit mode brings this page up.
			return ( mode == TransitMode.ResultEvoMix );
		}

		//----------------
		// テロップメッセージ取得.
		//----------------
		public override string GetMessage()
		{
			// An empty string means no telop text is shown for this page.
			return string.Empty;
		}

		//----------------
		// 開始処理オーバーライド.
		//----------------
		public override void Start()
		{
			// The base start runs first, then the tap button is created and the fade state is
			// reset, so every visit begins transparent and unpressed.
			base.Start();

			// 全面ボタンの生成.
			CreateFullButton();

			// フェード関連.
			fadeSprite			= hm.resultEvoMixFadeSprite;
			// Alpha 0, with fade and targetFade both 0, keeps the sprite invisible until the page
			// turns off.
			fadeSprite.color	= new Color( 0.0f, 0.0f, 0.0f, 0.0f );
			targetFade			= 0.0f;
			fade				= 0.0f;

			// 変数初期化.
			m_isNext			= false;
		}

		//----------------
		// 更新処理オーバーライド.
		//----------------
		public override void Update()
		{
			// 更新.
			base.Update();

			// オンオフ切り替わり時の処理.
			if ( isOnChanged ){
				// Turning on needs no extra work; turning off starts the fade to black and hooks
				// the first tween's tween-out event.
				if ( isOn ){
				}else{
					targetFade			= -1.0f;
					// The callback re-enables hm's UI, drops the sprite reference and unhooks
					// itself, so it fires once per turn-off.
					tweens[ 0 ].callWhenTweenOut = new System.Action( () => {
						hm.UIEnable			= true;
						fadeSprite			= null;
						tweens[ 0 ].callWhenTweenOut = null;
					});
				}
			}
			// Once the callback has cleared the sprite, the rest of Update is skipped.
			if ( fadeSprite == null ){
				return;
			}

			// フェード処理.
			fade		= Mathf.Lerp( fade, targetFade, 0.25f );
			// Each frame fade moves a quarter of the way to the target: from 0 toward -1 it goes
			// -0.25, -0.4375, -0.578, and so nears -1 without reaching it exactly. A fade of
			// -0.4375 gives black at alpha 0.4375.
			if ( fade < 0.0f ){
				fadeSprite.color	= new Color( 0.0f, 0.0f, 0.0f, -fade );
			}else
			if ( fade >= 0.0f ){
				// Reached while fade is still exactly 0, which gives fully transparent white.
				fadeSprite.color	= new Color( 1.0f, 1.0f, 1.0f,  fade );
			}
		}

		//----------------
		// 次へ押せるか確認.
		//----------------
		public bool IsPressNext()
		{
			// Next is allowed only before the first successful press and while no tween of the
			// page is running.
			return( m_isNext == false && isTweenActive() == false );
		}

		//----------------
		// 次へボタン処理.
		//----------------
		public bool PressNext()
		{
			// 押せるかチェック.
			if ( IsPressNext() == false ){
				// Returning false tells the caller the press was ignored and nothing changed.
				return false;
			}

			// ボタンを一時消す.
			DestroyButton();

			// 画面遷移処理.
			hm.TransitTo( TransitMode.ViewUnit );

			// 移行した.
			m_isNext = true;

			// Order matters: the tap button is removed before the transit, so further taps on the
			// full-screen collider no longer send the end message.
			return true;
		}

		//----------------
		// 進化合成結果表示用のデータをセットする.
		//----------------
		public void SetMember( MemberInfo info )
		{
			if ( CYSAREX.Singleton<HomeManager>.Instance.resultEvoMixDetail != null ){
				// Forwards the member to the detail view held on the HomeManager singleton; when
				// that view is null the call does nothing.
				CYSAREX.Singleton<HomeManager>.Instance.resultEvoMixDetail.SetMember( info, -1, false );
			}
		}

		//----------------
		// 全面ボタンの生成.
		//----------------
		private void CreateFullButton()
		{
			// インスタンス化.
			GameObject go = ConversionNGUITools.AddChild( hm.resultEvoMixFullButtonRoot );

			// コライダーを追加.
			BoxCollider col	= go.AddComponent< BoxCollider >();
			col.center		= new Vector3(    0.0f,    0.0f, -3000.0f );
			// A 640 by 1136 box with zero depth, centred on the parent in x and y and offset to z
			// -3000, so one collider spans that area.
			col.size		= new Vector3( 640.0f, 1136.0f,     0.0f );

			// ボタンイベントコンポーネントを追加.
			UIButtonMessage msg	= go.AddComponent< UIButtonMessage >();
			msg.target			= hm.gameObject;
			// UIButtonMessage sends the message by this name to the HomeManager object, so the
			// string must match the handler's name there.
			msg.functionName	= "OnPressEvoMixEnd";
		}

		//----------------
		// 全面ボタンの破棄.
		//----------------
		private void DestroyButton()
		{
			// Every child of the button root is destroyed, not only the one made by
			// CreateFullButton.
			Transform root = hm.resultEvoMixFullButtonRoot.transform;
			if ( root.childCount == 0 ){
				return;
			}
			// Children are walked from the last index down to 0.
			for ( int i = root.childCount - 1; i >= 0; i-- ){
				Destroy( root.GetChild( i ).gameObject );
			}
		}
	}

	//----------------------------------------------------
	// コネクト::視聴の盟約Ｍ情報取得クラス.
	//----------------------------------------------------
	public class ConnectTypeHunterMissionInfo : ConnectTypeBase
	{
		//----------------
		// 定数定義.
		//----------------
		private const int	minMissionInfoUpdateTime = 86400;	// 最低のミッション情報更新時間. (とりあえず１日)

		//----------------
		// 変数宣言.
		//----------------
		private bool	isConnect;		// コネクトフラグ.
		//----------------
		// コンストラクタ.
		//----------------
		public ConnectTypeHunterMissionInfo()
		{
			// [NWM]２２ 視聴の盟約Ｍ情報取得コネクト.
			int nowTime				= TimeUtil.GetNowTime();
			// Time since the stored update time of the hunter mission list, compared against one
			// day; for example now 1,000,000 and stored 950,000 give 50,000, which is below
			// 86,400, so the request is skipped.
			int diffTime			= nowTime - go.newHunterMissionListUpdateTime;
			// The test is strict, so a gap of exactly 86,400 still skips the request.
			isConnect				= ( diffTime > minMissionInfoUpdateTime );
			if ( isConnect ){
				// The request is started or skipped inside the constructor, so creating this
				// object already acts on the network layer; isConnect records which path Finished
				// must follow.
				go.net.StartHxMInfo();
			}else{
				go.net.SkipHxMInfo();
			}
		}

		//----------------
		// ネットワーク処理終了.
		//----------------
		public override void Finished( HomeManager hm )
		{
			// [NWM]２２ 視聴の盟約Ｍ情報取得コネクト.
			if ( isConnect ){
				// The response is read only when a request was made; after a skip the data already
				// held is left as it is.
				ResHxMInfo resData	= go.net.resHxMInfo;
				go.ApplyHxMInfo( resData );
			}

			// Both paths end on the hunter mission top page.
			hm.TransitTo( TransitMode.HunterMissionTop );
		}
	}
	//----------------------------------------------------
	// コネクト::HXRダンジョン挑戦クラス.
	//----------------------------------------------------
	public class ConnectTypeHxMDungeonSneak : ConnectTypeBase
	{
		//----------------
		// コンストラクタ.
		//----------------
		public ConnectTypeHxMDungeonSneak()
		{
			// [NWM]３１ HXR ダンジョン挑戦.
			int targetFriendUserId	= go.playerInfo.friendInfo.userId;	// フレンドのユーザーID.
			// The request sends the current dungeon type, dungeon and stage indices plus the
			// chosen friend's user id; friendInfo is dereferenced here, so a friend must be set
			// before this object is created.
			go.net.StartHxMDungeonSneak( go.dungeonTypeIndex, go.dungeonIndex, go.stageIndex, targetFriendUserId );
		}

		//----------------
		// ネットワーク処理終了.
		//----------------
		public override void Finished( HomeManager hm )
		{
			ResHxMDungeonSneak resData	= go.net.resHxMDungeonSneak;		// レスポンスを取得.

			// The four error codes each reset the dungeon list update timers and open a yellow
			// dialog that returns to Home; the retry-token code restarts token creation; every
			// other code takes the default path and is handled as a started dungeon.
			switch( (AppNet.ReturnCode)resData.res ){
			case AppNet.ReturnCode.FailedSneakDungeon:
				go.ResetDungeonListUpdateTimers();

				// HXRダンジョン開始失敗エラーダイアログを開く.
				hm.pageGenericDialog.Open(
					TransitMode.Home,
					go.homeStringList.GetString( HomeGenericDialogEnum.Title_Dungeon_Failed ),
					go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Dungeon_Failed    ),
					Color.yellow
					);
				break;
			case AppNet.ReturnCode.StaminaError:
				go.ResetDungeonListUpdateTimers();

				// HXRスタミナ不足エラーダイアログを開く.
				hm.pageGenericDialog.Open(
					TransitMode.Home,
					go.homeStringList.GetString( HomeGenericDialogEnum.Title_Dungeon_StaminaError ),
					go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Dungeon_StaminaError    ),
					Color.yellow
					);
				break;
			case AppNet.ReturnCode.LimitedDungeonError:
				go.ResetDungeonListUpdateTimers();

				// HXRチャレンジエラーダイアログを開く.
				hm.pageGenericDialog.Open(
					TransitMode.Home,
					go.homeStringList.GetString( HomeGenericDialogEnum.Title_Dungeon_LimitedError ),
					go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Dungeon_LimitedError    ),
					Color.yellow
					);
				break;
			case AppNet.ReturnCode.JennyError:
				go.ResetDungeonListUpdateTimers();

				// HXRコイン不足エラーダイアログを開く.
				hm.pageGenericDialog.Open(
					TransitMode.Home,
					go.homeStringList.GetString( HomeGenericDialogEnum.Title_Dungeon_JennyError ),
					go.homeStringList.GetString( HomeGenericDialogEnum.Mes_Dungeon_JennyError    ),
					Color.yellow
					);
				break;

			// The retry token is cleared before the new token connection starts, so the new flow
			// begins with no token left over from this attempt.
			case AppNet.ReturnCode.RetryDungeonToken:
				// 【再接続】リトライ情報削除.
				go.ClearRetryToken();

				// 【再接続】再接続を最初からやり直す.
				hm.StartConnecting( new ConnectTypeHxMCreateToken( 0 ), Home.DialogFlowData.ReadToBackPage );
				break;

			// Stops the BGM and plays the notice sound, then copies the server's stamina, friend
			// points, coin and clear count into the player info.
			default:
				go.StopBgm();
				go.PlaySe( "notice_hxm" );

				// スタミナの更新.
				go.playerInfo.stamina				= resData.sta;
				// Stamina and its timestamp are written together so later stamina recovery starts
				// from the server's values.
				go.playerInfo.lastStaminaTime		= resData.sta_time;

				// ★現在所持している支援ポイントを更新.
				go.playerInfo.friendPoint			= resData.fp;

				// 所持金を更新.
				go.playerInfo.money					= resData.coin;

				// クリア数の記録を更新.
				go.playerInfo.numHxRClearSubjects	= resData.hxr_clear_subj;

				// ドロップ品情報をクリア.
				go.dungeonDrops.Clear();
				go.dungeonGemDrops.Clear();
				// Drops and treasure from any earlier run are cleared before the new run starts.
				go.dungeonTreasure				= null;

				// 敵セット情報保持.
				go.enemySetIds.Clear();
				foreach( int enemySetId in resData.sets ){
					// The enemy set list is replaced in the order the server sent it.
					go.enemySetIds.Add( enemySetId );
				}

				// ★★自分の別のホーム画面からは消すが、フレンドの選択画面からは消さないように仕様変更.
				if ( go.playerInfo.friendInfo != null ) {
					// 一度選んだフレンドが新規にならない様に仕様変更.
					if (go.IsInFriends(go.playerInfo.friendInfo.userId)) {
						// A chosen player who is already a friend gets a new join time; otherwise,
						// if they are in the new-user list they are removed from it, and anyone in
						// neither gets no change.
						go.playerInfo.friendInfo.UpdateJoinTime();
					// 選んだ人が新規ユーザーならフレンドリストから除外.
					} else if (go.newUserList.Contains(go.playerInfo.friendInfo)) {
						go.newUserList.Remove(go.playerInfo.friendInfo);
					}
				}

				// Save runs after the stamina, points, money, clear count and friend changes; the
				// try info set below comes after this call.
				go.playerInfo.Save();

				// ステージ情報取得.
				int stageId	= go.GetStageId( 2, go.dungeonTypeIndex, go.dungeonIndex, go.stageIndex );
				// The stage id is derived from the same three indices that were sent in the
				// request, so the prologue matches the stage the server started.
				StageInfo info				= go.LoadStageInfo( stageId );

				// ★開始したステージIDを設定.
				go.playerInfo.SetHxMTryInfo( stageId );

				// 【再接続】リトライ情報削除.
				go.ClearRetryToken();

				// プロローグ再生.
				hm.PlayMissionPrologue( info );
				// The retry token is cleared before the prologue starts, which is the last step of
				// a successful start.
				break;
			}
		}
		//----------------
		// デバッグ用HXMマップ情報取得.
		//----------------
		private IEnumerator DebugLoadEnemySetList( HomeManager hm, List<int> mapList, System.Action< List<int> > callback )
		{
			// 指定されたマップIDからエネミーセットIDに変換.
			List<int> enemySetList	= new List<int>();
			// Maps are loaded one at a time: each starts a LoadMapInfo coroutine on hm and then
			// waits frame by frame for its callback.
			foreach ( int mapId in mapList ){
				MapInfo mInfo		= null;
				hm.StartCoroutine( 
					go.LoadMapInfo(
						mapId,
						( MapInfo info ) => {
							mInfo	= info;
						}
					)
				);
				// The wait ends only when the callback supplies a non-null MapInfo.
				while ( mInfo == null ){
					yield return null;
				}
				// Random.Range on ints excludes the upper bound, so with 3 enemy sets the pick is
				// 0, 1 or 2.
				int select			= Random.Range( 0, mInfo.enemySetList.Count );
				enemySetList.Add( mInfo.enemySetList[ select ].enemySetId );
			}

			// The callback is called once, after all maps, with ids in the same order as mapList.
			callback( enemySetList );
		}
	}

	//----------------------------------------------------
	// 視聴の盟約Ｍロードページクラス.
	//----------------------------------------------------
	public class PageHunterMissionLoading : Home.PageBase
	{
		//----------------
		// 定数定義.
		//----------------
		private const int	WAIT_FRAME	= 18;	// 表示を開始してからローディング開始までの待機時間.

		//----------------
		// フェーズ状態.
		//----------------
		private enum Phase
		{
			Wait,	// フェードが終わるまで待機.
			Start,	// 少し時間をかけてからシーン開始.
			Idle,	// シーン待機中.
		}

		//----------------
		// スタッツ定義.
		//----------------
		private Phase	phase;					// フェーズ状態.
		/// <summary>
		/// Counts Update calls made while the page is on and in the Wait phase; Start resets it to
		/// 0.
		/// </summary>
		private int		transitFrame;			// フェード開始からのフレーム数.

		//----------------
		// コンストラクタ.
		//----------------
		public PageHunterMissionLoading( HomeManager hm, Transform root ) : base ( hm, root ) {}

		//----------------
		// モード確認.
		//----------------
		public override bool isOnTransitMode( TransitMode transitMode )
		{
			// Only the HunterMissionLoading transit mode brings this page up.
			return ( transitMode == TransitMode.HunterMissionLoading );
		}

		//----------------
		// テロップメッセージ取得.
		//----------------
		public override string GetMessage()
		{
			return string.Empty;
		}

		//----------------
		// 開始処理オーバーライド.
		//----------------
		public override void Start()
		{
			// Resetting the counter before the phase matters, because entering Wait starts
			// counting from it.
			base.Start();

			// 待ち時間初期化.
			ResetTransitFrame();

			// フェーズ初期化.
			ResetPhase();
		}

		//----------------
		// 待ち時間初期化.
		//----------------
		private void ResetTransitFrame()
		{
			transitFrame	= 0;
		}

		//----------------
		// フェーズ初期化.
		//----------------
		private void ResetPhase()
		{
			// When the scene loader has already started, the wait is skipped and the next Update
			// calls StartHunterMission at once; in that case SetOn is not run here.
			if ( HunterMissionSceneLoader.IsStarted() ){
				SetPhase( Phase.Start );
			}else{
				SetPhase( Phase.Wait );
			}
		}

		//----------------
		// フェーズ設定.
		//----------------
		private void SetPhase( Phase _phase )
		{
			phase		= _phase;

			// Only entering Wait has an entry action; Start and Idle are acted on in Update.
			switch ( phase ){
			case Phase.Wait:
				SetOn();
				break;
			}
		}

		//----------------
		// オンにする.
		//----------------
		private void SetOn()
		{
			// ローディングダイアログを開く.
			hm.sceneLoadingDialog.Enabled();

			// 画面をタッチできないようにする.
			hm.dialogCollider.enabled	= true;
			// The dialog collider blocks touches and the tab bar is disabled while loading is
			// shown.
			hm.isTabEnabled				= false;

			// 戻るボタン表示.
			hm.UpdateBackButtonEnable();
		}

		//----------------
		// 更新処理オーバーライド.
		//----------------
		public override void Update()
		{
			// 更新.
			base.Update();

			// オンオフ切り替わり時の処理.
			if ( isOnChanged ){
				if ( isOn ){
				}else{
					// Turning the page off closes the loading dialog.
					hm.sceneLoadingDialog.Disabled();
				}
			}

			// 非表示なら処理しない.
			if ( isOn == false ){
				// Phases advance only while the page is on, so the frame count pauses while it is
				// hidden.
				return;
			}

			// フェーズ更新.
			switch ( phase ){
			// フェードが終わるまで待つ.
			case Phase.Wait:
				transitFrame++;
				// With WAIT_FRAME 18, the eighteenth Update in Wait raises transitFrame to 18 and
				// switches to Start; the next Update starts the mission.
				if ( transitFrame >= WAIT_FRAME ){
					SetPhase( Phase.Start );
				}
				break;
			case Phase.Start:
				// リソースロードを開始してシーン移行を開始させる.
				SceneHunterMission.StartHunterMission( hm );
				// Start moves straight to Idle, so StartHunterMission is called once per pass
				// through Start.
				SetPhase( Phase.Idle );
				break;
			case Phase.Idle:
				// ローディングダイアログ表示中に通信が始まった場合はダイアログを閉じる.
				if ( hm.sceneLoadingDialog.IsOn == true &&
					 hm.isConnecting            == true ){
					hm.sceneLoadingDialog.Disabled();
				}
				break;
			}
		}
	}

	//----------------
	// ダンジョン情報構造体.
	//----------------
	private class MissionDungeonData
	{
		public int			openDate;			// 出現日時. 
		public int			closeDate;			// 終了日時. 
		public int			dungeonIndex;		// リスト上のダンジョン番号. 
		public int[]		stageIds;			// リスト上のステージ番号. 
		public int[]		clears;				// 練度. 
		public DungeonData	dungeonData;		// ダンジョンマスタデータ. 

		/// <summary>
		/// The empty constructor leaves both arrays and the master data null.
		/// </summary>
		public MissionDungeonData() {}
		public MissionDungeonData( int openDate, int closeDate, int dungeonIndex, int[] stageIds, int[] clears, DungeonData dungeonData )
		{
			this.openDate		= openDate;			
			this.closeDate		= closeDate;			
			this.dungeonIndex	= dungeonIndex;		
			this.stageIds		= stageIds;			
			this.clears			= clears;			
			this.dungeonData	= dungeonData;
		}

		public bool IsValid( int nowTime )
		{
			// Open and close both 0 marks an entry with no period, valid at any time; the story
			// and hard lists are built that way. Otherwise open must be before close and now must
			// lie within both ends: with open 100 and close 200, times 100 and 200 are valid and
			// 201 is not, and open equal to close is never valid.
			return ( ( openDate == 0 && closeDate == 0 )
				  || ( openDate <  closeDate && nowTime >= openDate && nowTime <= closeDate ) );
		}
	}

	//----------------------------------------------------
	// ページ.ミッショントップクラス.
	//----------------------------------------------------
	public partial class PageMissionTop : Home.PageBase
	{
		// 定数定義.

		// ワールドマップのグリッドサイズ. 
		private const float WORLD_GRID_SIZE_X	= 72.0f;
		private const float WORLD_GRID_SIZE_Y	= 80.0f;

		// ワールドマップサイズをアサインの座標に寄せるためのオフセット値 .
		private const float WORLD_SIZE_X_OFFSET		= -64.0f;
		private const float WORLD_SIZE_Y_OFFSET		= -96.0f;

		// ワールドマップポジションを調整するためのオフセット値 .
		private const float WORLD_POSITION_X_OFFSET	=   0.0f;
		private const float WORLD_POSITION_Y_OFFSET	= -10.0f;

		// 1ページ当たりの表示マーカー数. 
		private const int MAX_MISSIONS_IN_PAGE	= 5;
		/// <summary>
		/// MAX_MISSIONS_IN_PAGE sets when Update starts laying markers out on a loop: only with
		/// more than five markers.
		/// </summary>
		private const int MAX_STAGE				= 5;

		// フリックとして認識する最小横幅.
		private const float WIDTH_VALID_FLICK	= 200.0f;

		// グリッドの状態.
		private const int GRID_STATUS_FIND		= 1;
		private const int GRID_STATUS_SEARCH	= 2;

		// 1ページで一望できるダンジョン情報. 
		private int	worldMapGridX;
		private int	worldMapGridY;

		// フリックビュー.
		private FlickView	flickView;

		// 現在のページ番号.
		private int			pageNumCurrent;

		// 現在時刻.
		private int			currentTime;

		// ダンジョン情報用のアトラス名. 
		private string[]	dungeonTypeSpriteNames	= { "MissionButton_2", "MissionButton_2", "MissionButton_1", "MissionButton_2" }; 

		// ダンジョンジャンル別のダンジョンデータ（DungeonTypeと同数). 
		private MissionDungeonData[][] missionDungeonData 
								= new MissionDungeonData[][]
								  {
								  	new MissionDungeonData[ 0 ],	// ストーリー.
								  	new MissionDungeonData[ 0 ],	// 未使用.
								  	new MissionDungeonData[ 0 ],	// イベント.
								  	new MissionDungeonData[ 0 ],	// ハードストーリー.
								  };

		// 隣接方向の探索順. 
		private int[,] nestPriority	= new int[ , ]
									  {
									  	{  0, -1 },	// 下.
									  	{  0,  1 },	// 上.
									  	{ -1,  0 },	// 左.
									  	{  1,  0 },	// 右.
									  	{ -1, -1 },	// 下左.
									  	{  1, -1 },	// 下右.
									  	{ -1,  1 },	// 上左.
									  	{  1,  1 },	// 上右.
									  };

		//----------------
		// フェーズ状態.
		//----------------
		public enum Phase
		{
			Mission,	// ミッションセレクト. 全体表示などでミッションをタップできない場合
			Stage,		// ステージセレクト. ミッションをタップできる場合
			/// <summary>
			/// Resume is set by InitPhase and by Start when the selected dungeon is not found;
			/// ResetCurrentDungeon and the pop-up handler act on it.
			/// </summary>
			Resume,
			None,
		}
		//----------------
		// サブページ.
		//----------------
		public enum View
		{
			Top,		// トップビュー.
			Transit,	// 特別なダンジョンへ移行中.
			Tokkou,		// 特攻画面.
			Limited,	// 限定ダンジョン画面.
		}

		// スタッツ管理.
		public Phase			phase				{ get; private set; }	// フェーズ状態.
		/// <summary>
		/// Start sets this back to Top; OnBack and IsBack decide what the back key does from it.
		/// </summary>
		public View				view				{ get; 		  set; }	// サブページ.
		public bool				isBack				{ get; 		  set; }	// １ページ戻る.

		// ページ情報用プロパティ.

		public string[]	DungeonTypeSpriteNames	{ get { return dungeonTypeSpriteNames; } }	// ダンジョン情報用のアトラス名.

		//----------------
		// コンストラクタ.
		//----------------
		public PageMissionTop( HomeManager hm, Transform root ) : base ( hm, root ) 
		{
			// フロントコライダーのオン/オフ(コライダーが無いフレームにもイベント取れる為UpdateStateで調査だと遅い).
			OnChangePageEvent	+= new System.Action< bool, bool >( uiManager.OnChangeFrontCollider );

			// フリックビューの生成.
			Rect bg				= uiManager.MarkerBgRect;
			// The flick view takes its minimum horizontal flick width and its vertical range from
			// the marker background rectangle.
			flickView			= new FlickView( WIDTH_VALID_FLICK, bg.yMin, bg.yMax );

			// 各ダンジョンのステージクリア情報を反映.
			go.ApplyNormalStageClearInfos();
			go.ApplySpecialStageClearInfos();
			// Stage clear info for the normal, special and hard dungeons is applied once, when the
			// page is constructed.
			go.ApplyHardStageClearInfos();
			
		}

		//----------------
		// モード確認.
		//----------------
		public override bool isOnTransitMode( TransitMode transitMode )
		{
			// This page is brought up by the Dungeon transit mode.
			return ( transitMode == TransitMode.Dungeon );
		}

		//----------------
		// テロップメッセージ取得.
		//----------------
		public override string GetMessage()
		{
			// ミッションで固定.
			return go.homeStringList.GetString( HomeMissionEnum.Telop );
		}

		//----------------
		// プロパティ.
		//----------------
		private MissionUIManager uiManager { get { return CYSAREX.Singleton< MissionUIManager >.Instance; } }

		//----------------
		// ダンジョンジャンル用ページを開く.
		//----------------
		public void OpenPage( int dungeonTypeIndex )
		{
			// ★ダンジョンタイプが違う場合は番号を0番目に初期化.
			if ( go.dungeonTypeIndex != dungeonTypeIndex ){
				// Switching to another dungeon type resets the dungeon and stage indices to 0;
				// reopening the same type keeps the last selection.
				go.dungeonIndex	= 0;
				go.stageIndex	= 0;
			}
			go.dungeonTypeIndex = dungeonTypeIndex;

			// ボタン画像を変更.
			hm.mo.spriteChangeDungeonType.spriteName = DungeonTypeSpriteNames[ dungeonTypeIndex ];

			// 周囲をぼかす.
			SetWorldMapGradation();

			// ネットワークでDungeonListを受信して更新する.
			hm.StartConnecting( new ConnectTypeDungeonList( AppNet.DungeonType.All ), Home.DialogFlowData.ReadToBackPage );

			// チュートリアル中のアサインのコンフィグに従う.
			if ( TutorialController.instance != null ) {
				// The tutorial config is applied after the list connection has started, and only
				// while a tutorial controller exists.
				Apply( TutorialController.instance.homeConfig.dungeon );
			}
		}
		public void Apply( TutorialController.HomeConfig.Dungeon config )
		{
			if ( hm.mo != null ) {
				// With disableTypeChange set, the type-change button is greyed and its
				// UIButtonMessage disabled so taps send nothing; with it cleared, both are
				// restored. When hm.mo is null nothing changes.
				hm.mo.spriteChangeDungeonType.color		 = config.disableTypeChange ? Color.gray : Color.white;
				hm.mo.spriteChangeDungeonType.GetComponent< UIButtonMessage >().enabled
														 = !config.disableTypeChange;
			}
		}
		
		//----------------
		// Pageが開かれた際に、ページに来た目的となるフェーズに切り替える(ダンジョンジャンル用ページを開くタイミングが「ホーム画面からタッチ」「ステージ結果画面で次を選択」の２つあるので)
		//----------------
		public void InitPhase()
		{
			// Start reads this value, so InitPhase is meant to run before Start on each open.
			phase = Phase.Resume;
		}

		//----------------
		// ナビゲーター遷移が起きるタイミングか.
		//----------------
		public bool IsSkipNavigator()
		{
			// Returns true in the Stage phase, and in Resume when the type is story or hard story;
			// Resume with any other type and every other phase return false.
			switch ( phase ) {
			// ステージセレクト状態ならスキップ.
			case Phase.Stage:
				return true;

			// ステージ結果画面で次を選択状態.
			case Phase.Resume:
				switch ( (DungeonType)go.dungeonTypeIndex ) {
				// ストーリーステージの場合はスキップする.
				case DungeonType.Quest:
				// ハードステージの場合はスキップする.
				case DungeonType.HardQuest:
					return true;
				}
				break;
			}

			return false;
		}
		//----------------
		// 開始処理オーバーライド.
		//----------------
		public override void Start()
		{
			base.Start();

			// この判定はInitPhaseを通っていない直接の呼び方対策。ありえないが一応入れておく.
			if ( phase == Phase.Mission ) {
				// Phase is an enum auto-property, so until something sets it, it holds Mission,
				// the first value; Start then returns here, skipping the time refresh, list
				// rebuild, BGM and the pop-up handler.
				return;
			}


			// ミッションに入る前は闘技場バトルフラグをオフにする.
			go.playerInfo.isArenaBattle	= false;

			// 現在時刻取得.
			UpdateCurrentTime();

			// 現在のダンジョンリストを、各ダンジョンタイプにおける許可数に合わせて調整させる.
			CorrectMissionsInDungeonList();

			// 現在のダンジョン情報(フィールド変数)がページ情報に含まれてるかチェック.
			bool isExistCurrentDungeon	= ExistCurrentDungeon();

			// 含まれていなかった時は、レジュームフェーズにする.
			if ( isExistCurrentDungeon == false ) {
				// The existence check runs against the list and time refreshed just above, and a
				// missing selection forces Resume even when the phase was Stage.
				phase = Phase.Resume;
			}

			// DungeonPlate生成.
			uiManager.SetDungeonPlate( go.dungeonTypeIndex );

			// フェーズ別の開始処理.
			switch ( phase ) {
			case Phase.Mission:
				// フリックビューの設定.
				ResetFlickViewCounts();

				// ミッション選択用ステートを開始させる.
				uiManager.StartMissionPage();
				scrollView	= null;
				break;
			case Phase.Stage:
				// ステージスクロールビューをターゲットの枠に合わせて作り直す.
				ReCreateStageScrollView();
				break;
			// Resume clamps the selection into the rebuilt list before the flick view is sized and
			// the UI resumes.
			case Phase.Resume:	// 遷移ダンジョン情報保持ダンジョンを選択状態.
				// インデックスが範囲内にない場合は、最終バトルしたダンジョンを指すように補正.
				ResetCurrentDungeon();

				// フリックビューの設定.
				ResetFlickViewCounts();

				// 直前の状態に戻る.
				uiManager.ResumeMissionPage();
				scrollView	= null;
				break;
			}

			// Every start returns the sub-view to Top, so a Tokkou or Limited window state does
			// not carry over.
			view												= View.Top;

			// ダンジョンのBgmを再生.
			PlayBgm();

			// ポップアップ後の処理を登録(一度呼ばれたら解除).
			OnChangePageEvent	+= new System.Action< bool, bool >( OnPopUpSelectableMission );
		}

		//----------------
		// 更新処理オーバーライド.
		//----------------
		public override void Update()
		{
			// 更新.
			base.Update();
			// パネルUIを持っていないなら何もしない.
			if ( isAlivePanel == false ){
				// Without a live panel the page does no on/off handling, button update or marker
				// layout.
				return;
			}
			// オンオフ切り替わり時の処理.

			if ( isOnChanged ){
				// Turning on gives hm this page's flick view; turning off clears it only if hm
				// still holds this page's view, so another page's view is not wiped.
				if ( isOn ){
					// フリックビューの設定.
					hm.flickView= flickView;

					// ページ移譲.
					OnEnter();
				}else{
					// フリックビューの設定.
					if ( hm.flickView == flickView ){
						hm.flickView = null;
					}

					// ページ離脱.
					OnExit();
				}

				// The UI manager is told of the change in both directions.
				uiManager.OnChangePage( isOn );
			}

			// 決定ボタンの更新.
			UpdateDecideButton();

			if ( flickView != null && uiManager.MarkerList.Count > MAX_MISSIONS_IN_PAGE ) {
				for ( int i = 0; i < uiManager.MarkerList.Count; ++i ) {
					// Each marker gets a slot relative to the flick position, wrapped into the
					// range from minus half to plus half the count. With count 8 and dispIndex 0:
					// marker 0 gives 6, which is over 4, so -2; marker 2 gives 0; marker 7 gives
					// 5, so -3. The marker two past dispIndex sits at offset 0.
					float index = Mathf.Repeat( i - flickView.dispIndex - 2f, flickView.count );
					if ( index > flickView.count * 0.5f ) {
						index -= flickView.count;
					}
					// The slot times MarkerOffsetSize gives the marker's position.
					uiManager.MarkerList[ i ].SetPosition( index * uiManager.MarkerOffsetSize );
				}
			}
		}

		//----------------
		// キャンセルキー処理.
		//----------------
		public void OnBack()
		{
			// キャンセルキー処理が可能ならキャンセル.
			if ( IsBack() == false ) {
				return;
			}

			// Tokkou and Limited close their windows, Top returns to Home, and any other view does
			// nothing.
			switch ( view ) {
				// 特攻画面.
			case View.Tokkou:
				hm.OnHideTokkouWindow();
				break;

				// 限定ダンジョン画面.
			case View.Limited:
				hm.OnHideLimitedWindow();
				break;

			case View.Top:
				hm.BackTo( TransitMode.Home );
				break;

			default:
				return;
			}
		}

		//----------------
		// キャンセルキー選択可能.
		//----------------
		public bool IsBack()
		{
			// Back is refused only while moving into a special dungeon.
			if ( view == View.Transit ) {
				return false;
			}

			return true;
		}

		//----------------
		// 現在時刻を更新.
		//----------------
		public void UpdateCurrentTime()
		{
			currentTime = TimeUtil.GetNowTime();
		}

		//----------------
		// 各ダンジョンの中身表示を最大制限数に合わせる＋ミッションマーカーの情報を現在保持しているダンジョン枠に含ませる
		//----------------
		private void CorrectMissionsInDungeonList()
		{
			// 各ダンジョンの情報からMissionDungeonData（ミッション枠に割り当てる用）を生成.

			// 通常ダンジョン(Story)
			int progressDungeonIndex	= go.missionInfo.normalDungeonCurrent.dungeonId;	// マップ情報の進行1のダンジョンID.
			// Builds the story, event and hard story entry lists and replaces the whole
			// missionDungeonData array at the end, with slot 1 always empty. Story and hard lists
			// run from the first master dungeon up to the progress point, while event entries are
			// grouped by dungeon and period.
			int currentStageId			= go.missionInfo.normalDungeonCurrent.stageId;		// マップ情報の進行1のステップID.
			int currentStageClear		= go.missionInfo.normalDungeonCurrent.clear;		// マップ情報の進行1の練度.
			int limitDungeonIndex		= go.missionInfo.normalDungeonNext.dungeonId;		// マップ情報の進行2のダンジョンID.
			int limitStageId			= go.missionInfo.normalDungeonNext.stageId;			// マップ情報の進行2のステップID.
			// When the current and next progress point at the same dungeon and stage, the limit
			// stage is not a stopping point, so the current stage is still added.
			bool isOnlyCurrentData		= ( ( progressDungeonIndex == limitDungeonIndex ) && ( currentStageId == limitStageId ) );	// 同一のダンジョン情報.

			List< MissionDungeonData > normalList = new List< MissionDungeonData >();

			// ステージ情報の取得.
			int di		= 0;
			// Dungeons are walked in master order, and di is both the position in dungeonList and
			// the stored dungeon index.
			foreach ( DungeonData dungeon in go.dungeonInfo[ 0 ].dungeonList ){
				bool isLimitedDungeon	= false;
				bool isProgressDungeon	= false;

				List< int > stageIds	= new List<int>();
				List< int >	clears		= new List<int>();

				// Stages are checked against the progress only inside the dungeon whose index
				// matches the current progress; in earlier dungeons every stage is added with
				// clear 1.
				foreach ( int stageId in dungeon.stageList ){
					// 限度ステージIDを見つけたら終了.
					if ( di == progressDungeonIndex ){
						if ( stageId == limitStageId ){
							isLimitedDungeon	= true;
							if ( isOnlyCurrentData == false ){
								// Reaching the next-progress stage ends this dungeon's stages
								// without adding it, and isLimitedDungeon then ends the whole walk
								// after this dungeon.
								break;
							}
						}

						// 最新クリアステージの見つかったダンジョンを記録.
						if ( stageId == currentStageId ){
							isProgressDungeon	= true;
						}
					}
					stageIds.Add( stageId );
					// Stages before the current one get clear 1 and the current stage gets the
					// server's clear; for example, stages 201 to 206 with current 205 add 201 to
					// 204 at 1, then 205 with the current clear.
					clears.Add( ( isProgressDungeon == false ) ? ( 1 ) : ( currentStageClear ) );

					// 最新クリアステージの見つかったら終了.
					if ( isProgressDungeon == true ){
						break;
					}
				}

				// Story entries carry open and close 0, so IsValid accepts them at any time.
				normalList.Add( new MissionDungeonData( 0, 0, di, stageIds.ToArray(), clears.ToArray(), dungeon ) );

				// ★1つ前までのダンジョンの限界数制限.
				if ( isLimitedDungeon || isProgressDungeon ){
					break;
				}

				// 限度ダンジョンの限度ステージが１ステージ目だったら終了（そこで止める）
				if ( di == limitDungeonIndex &&
					 dungeon.stageList.FindIndex( (int obj) => { return obj == limitStageId; } ) == 0 ){
					// When the next-progress stage is the first stage of the next-progress
					// dungeon, the walk stops after adding that dungeon.
					break;
				}

				di++;
			}

			// 通常ダンジョン(HardStory)
			int progressDungeonIndex_Hard	= go.missionInfo.hardDungeonCurrent.dungeonId;	// マップ情報の進行1のダンジョンID.
			int currentStageId_Hard			= go.missionInfo.hardDungeonCurrent.stageId;	// マップ情報の進行1のステップID.
			int currentStageClear_Hard		= go.missionInfo.hardDungeonCurrent.clear;		// マップ情報の進行1の練度.
			int limitDungeonIndex_Hard		= go.missionInfo.hardDungeonNext.dungeonId;		// マップ情報の進行2のダンジョンID.
			int limitStageId_Hard			= go.missionInfo.hardDungeonNext.stageId;		// マップ情報の進行2のステップID.
			bool isOnlyCurrentData_Hard		= ( ( progressDungeonIndex_Hard == limitDungeonIndex_Hard ) && ( currentStageId_Hard == limitStageId_Hard ) );	// 同一のダンジョン情報.

			List< MissionDungeonData > hardList = new List< MissionDungeonData >();

			// ステージ情報の取得.
			if ( go.dungeonInfo.IsOpen( DungeonInfo.Type.Hard ) && go.missionInfo.IsOpen( DungeonInfo.Type.Hard ) ){
				di		= 0;
				foreach ( DungeonData dungeon in go.dungeonInfo[ 3 ].dungeonList ){
					bool isLimitedDungeon	= false;
					bool isProgressDungeon	= false;

					List< int > stageIds	= new List<int>();
					List< int >	clears		= new List<int>();

					foreach ( int stageId in dungeon.stageList ){
						// 限度ステージIDを見つけたら終了.
						if ( di == progressDungeonIndex_Hard ){
							if ( stageId == limitStageId_Hard ){
								isLimitedDungeon	= true;
								if ( isOnlyCurrentData_Hard == false ){
									break;
								}
							}

							// 最新クリアステージの見つかったダンジョンを記録.
							if ( stageId == currentStageId_Hard ){
								isProgressDungeon	= true;
							}
						}
						stageIds.Add( stageId );
						clears.Add( ( isProgressDungeon == false ) ? ( 1 ) : ( currentStageClear_Hard ) );

						// 最新クリアステージの見つかったら終了.
						if ( isProgressDungeon == true ){
							break;
						}
					}

					hardList.Add( new MissionDungeonData( 0, 0, di, stageIds.ToArray(), clears.ToArray(), dungeon ) );

					// ★1つ前までのダンジョンの限界数制限.
					if ( isLimitedDungeon || isProgressDungeon ){
						break;
					}

					// 限度ダンジョンの限度ステージが１ステージ目だったら終了（そこで止める）
					if ( di == limitDungeonIndex_Hard &&
						 dungeon.stageList.FindIndex( (int obj) => { return obj == limitStageId_Hard; } ) == 0 ){
						break;
					}

					di++;
				}
			}

			// イベントダンジョン(Event)
			// ダンジョンID・開催期間ごとにステージをまとめる.
			List<MissionDungeonData> specialNormalList = new List<MissionDungeonData>();

			// Event stages from the server are grouped by dungeon id before the groups are split
			// by period.
			Dictionary<int, List<MissionInfo.DungeonStage>> bufEvent = new Dictionary<int, List<MissionInfo.DungeonStage>>();
			foreach( MissionInfo.DungeonStage ds in go.missionInfo.specialDungeon ) {
				if ( bufEvent.ContainsKey( ds.dungeonId ) ) {
					bufEvent[ ds.dungeonId ].Add( ds );
				} else {
					List<MissionInfo.DungeonStage> inst = new List<MissionInfo.DungeonStage>();
					inst.Add( ds );
					bufEvent.Add( ds.dungeonId, inst );
				}
			}
			foreach( int key in bufEvent.Keys ) {		// マスターデータに存在しないEventDungeonIdのKeyがくる時があり、一応対策として個数チェック.
				// Group keys are used as indices into the event master list, so keys at or beyond
				// its count are skipped.
				if ( key >= go.dungeonInfo[2].dungeonList.Count ) {
					continue;
				}

				List<MissionInfo.DungeonStage> eventList = bufEvent[ key ];
				DungeonData dng = go.dungeonInfo[2].dungeonList[ key ];
				// Each pass takes the first remaining stage and gathers every stage with the same
				// dungeon and open and close dates into one entry, so one dungeon with two periods
				// yields two entries.
				while( eventList.Count > 0 ) {
					MissionInfo.DungeonStage ddb = eventList[0];
					int od = ddb.openDate;
					int cd = ddb.closeDate;
					List<int> stageIds = new List<int>();
					List<int> clears = new List<int>();
					stageIds.Add( ddb.stageId );
					clears.Add( ddb.clear );
					int i = 1;
					for( ; i < eventList.Count; ++i ) {
						MissionInfo.DungeonStage df = eventList[i];
						if ( df.dungeonId == ddb.dungeonId && df.openDate == ddb.openDate && df.closeDate == ddb.closeDate ) {
							stageIds.Add( df.stageId );
							clears.Add( df.clear );
						}
					}
					// The counter is not reset: padding continues from where the first loop
					// stopped, at the remaining stage count, and runs up to the master stage
					// count, adding stage id -1 with clear 0.
					for( ; i < dng.stageList.Count; ++i ) {
						stageIds.Add( -1 );
						clears.Add( 0 );
					}
					// The removal includes the first stage itself, so the loop shrinks the list on
					// every pass and ends.
					eventList.RemoveAll( ( obj ) => { return obj.dungeonId == ddb.dungeonId && obj.openDate == ddb.openDate && obj.closeDate == ddb.closeDate; } );
					// Event entries keep their period, so IsValid filters them by the current
					// time.
					specialNormalList.Add( new MissionDungeonData( od, cd, key, stageIds.ToArray(), clears.ToArray(), dng ) );
				}
			}

			// missionDungeonData生成.
			this.missionDungeonData = new MissionDungeonData[][]
									  {
										normalList.ToArray(),		// ストーリー.
									  	new MissionDungeonData[ 0 ],// 未使用.
									  	specialNormalList.ToArray(),	// イベント.
									  	hardList.ToArray(),		// ハードストーリー.
									  };
		}

		//----------------
		// 現在選択されているダンジョンが存在するかを確認.
		//----------------
		private bool ExistCurrentDungeon()
		{
			// Only story, event and hard story are searched; any other type returns false.
			switch( (DungeonType)go.dungeonTypeIndex ){
			case DungeonType.Quest:			// ストーリー.
			case DungeonType.Event:			// イベント.
			case DungeonType.HardQuest:		// ハードストーリー.

				// フィールドのDungeonIndex（選択中のインデックス）が各ダンジョンの枠のDungeonIndexと合ってるかチェック.
				foreach ( MissionDungeonData dungeon in missionDungeonData[ go.dungeonTypeIndex ] ){
					// 生存中のダンジョンか.
					if ( dungeon.IsValid( currentTime ) == false ){
						// Event entries outside their period are skipped; story and hard entries
						// always pass.
						continue;
					}

					// DungeonIndexの指定ダンジョンを発見.
					if ( dungeon.dungeonIndex == go.dungeonIndex ){
						go.dungeonIndex		= dungeon.dungeonIndex;

						// ステージ番号を、ステージの最大数以上にならないように補正.
						go.stageIndex		= Mathf.Min( go.stageIndex, dungeon.stageIds.Length - 1 );
						// The stage index is clamped into 0 to length minus 1: 7 with four stages
						// becomes 3, and with no stages the minimum gives -1 and the maximum lifts
						// it back to 0.
						go.stageIndex		= Mathf.Max( go.stageIndex, 0 );

						// ステージIDリストとページ番号を設定.
						go.stageIds			= dungeon.stageIds;
						// The page number is computed after the stage index is clamped.
						pageNumCurrent		= GetCurrentPageNum();

						// 選択中ミッションの開催期間を保持.
						go.selectedMissionOpenDate	= dungeon.openDate;
						go.selectedMissionCloseDate	= dungeon.closeDate;

						// The first valid entry with a matching index wins, which for events is
						// the earliest matching period in the list.
						return true;
					}
				}
				break;
			}

			return false;
		}
		//----------------
		// 最終バトルしたダンジョンを指すように(進行に従って)補正.
		//----------------
		private void ResetCurrentDungeon()
		{
			// Only story, event and hard story change the selection; any other type leaves it as
			// is.
			switch( (DungeonType)go.dungeonTypeIndex ){
			// フィールドのDungeonIndex（選択中のインデックス）を範囲内に補正.
			case DungeonType.Quest:			// ストーリー.
				int oldDI		= go.dungeonIndex;
				// The dungeon index is clamped into the existing entries: 9 with six entries
				// becomes 5, and the stage index is then reset to 0.
				go.dungeonIndex	= Mathf.Min( go.dungeonIndex, GetExistingDungeonDataSize( go.dungeonTypeIndex ) - 1 );
				go.dungeonIndex	= Mathf.Max( go.dungeonIndex, 0 );

				// ★強制移動した場合はステージ番号を０に固定.
				if ( go.dungeonIndex != oldDI ){
					go.stageIndex = 0;
				}

				MissionDungeonData normal		= missionDungeonData[ (int)DungeonType.Quest ][ go.dungeonIndex ];

				// ステージ番号を、ステージの最大数以上にならないように補正.
				go.stageIndex	= Mathf.Min( go.stageIndex, normal.stageIds.Length - 1 );
				go.stageIndex	= Mathf.Max( go.stageIndex, 0 );

				// ステージIDリストとページ番号を設定.
				go.stageIds		= normal.stageIds;
				// As in ExistCurrentDungeon, the stage index is clamped against the chosen entry
				// before the page number is computed.
				pageNumCurrent	= GetCurrentPageNum();

				// 選択中ミッションの開催期間を保持.
				go.selectedMissionOpenDate	= normal.openDate;
				go.selectedMissionCloseDate	= normal.closeDate;
				break;

			// イベントは先頭に初期化.
			case DungeonType.Event:
				// Events do not keep a selection here: every index, the stage list, the page and
				// the period are cleared.
				go.dungeonIndex				= 0;
				go.stageIndex				= 0;
				go.stageIds					= new int[0];
				pageNumCurrent				= 0;
				go.selectedMissionOpenDate	= 0;
				go.selectedMissionCloseDate	= 0;
				break;

			// フィールドのDungeonIndex（選択中のインデックス）を範囲内に補正.
			case DungeonType.HardQuest:			// ハードストーリー.
				int oldDI_Hard		= go.dungeonIndex;
				// Hard story is clamped exactly as story, against the hard slot.
				go.dungeonIndex		= Mathf.Min( go.dungeonIndex, GetExistingDungeonDataSize( go.dungeonTypeIndex ) - 1 );
				go.dungeonIndex		= Mathf.Max( go.dungeonIndex, 0 );

				// ★強制移動した場合はステージ番号を０に固定.
				if ( go.dungeonIndex != oldDI_Hard ){
					go.stageIndex	= 0;
				}

				MissionDungeonData hard	= missionDungeonData[ (int)DungeonType.HardQuest ][ go.dungeonIndex ];

				// ステージ番号を、ステージの最大数以上にならないように補正.
				go.stageIndex			= Mathf.Min( go.stageIndex, hard.stageIds.Length - 1 );
				go.stageIndex			= Mathf.Max( go.stageIndex, 0 );

				// ステージIDリストとページ番号を設定.
				go.stageIds				= hard.stageIds;
				pageNumCurrent			= GetCurrentPageNum();

				// 選択中ミッションの開催期間を保持.
				go.selectedMissionOpenDate	= hard.openDate;
				go.selectedMissionCloseDate	= hard.closeDate;
				break;
			}
		}
		//----------------
		// 各ダンジョンのダンジョン情報の数を取得.
		//----------------
		private int GetExistingDungeonDataSize( int dungeonTypeIndex )
		{
			switch ( (DungeonType)dungeonTypeIndex ){
			case DungeonType.Quest:		// ストーリー.
			{
				// Story and hard story count every entry, since they have no period.
				return missionDungeonData[ dungeonTypeIndex ].Length;
			}
			case DungeonType.Event:		// イベント.
			{
				// 開催期間内のダンジョンだけを数える.
				int exist = 0;
				foreach ( MissionDungeonData dungeon in missionDungeonData[ dungeonTypeIndex ] ){
					// Events count only entries valid at currentTime, so the result changes when
					// UpdateCurrentTime runs.
					if ( dungeon.IsValid( currentTime ) == true ){
						exist++;
					}
				}
				return exist;
			}
			case DungeonType.HardQuest:		// ハードストーリー.
			{
				return missionDungeonData[ dungeonTypeIndex ].Length;
			}
			}
			// Any other type reports no entries.
			return 0;
		}
		//----------------
		// フリックビューの設定.
		//----------------
		private void ResetFlickViewCounts()
		{
			// The flick view is renewed with the world page count each time it is reset.
			flickView.Renew( GetWorldPageNum() );
		}

		//----------------
		// ポップアップ後.
		//----------------
		void OnPopUpSelectableMission( bool isOn, bool isCollider )
		{
			// Acts only when the page turns on with no collider; any other event leaves the
			// handler registered for the next one.
			if ( isOn && isCollider == false ) {
				switch ( phase ) {
				case Phase.Mission:
					// ワールドマップガイドを初期化.
					InitWorld();
					break;
				case Phase.Stage:
					// マーカーを再設定.
					uiManager.OnResetMarker( GetWorldPageNum() );

					// 現在のページに切り替え.
					OnChangeMissionPage( pageNumCurrent );


					// The selected mission is passed with its close date, which is 0 for story and
					// hard entries.
					uiManager.OnSelectMission( hm.go.dungeonIndex, hm.go.selectedMissionCloseDate );
					// 選択したミッションからステージの情報をセットして、その表示開始のためのステートを開始させる.
					ShowStageBoard();

					uiManager.StartStagePage();
					break;
				case Phase.Resume:
					// ステージ選択状態以降に開きたいとき.

					// 状態DungeonTypeに従って、次のダンジョンを表示.
					switch ( (DungeonType)go.dungeonTypeIndex ) {
					// In Resume, story and hard story move on to a new stage, while every other
					// type goes back to the top page.
					case DungeonType.Quest:			// ストーリー.
					case DungeonType.HardQuest:		// ハードストーリー.
						// 次のダンジョンを表示、そのダンジョンのステージ1に移行.
						SelectNewStage();
						break;

					case DungeonType.Arena:			// 闘技場(あんまりないかも).
					case DungeonType.Event:			// イベント(あんまりないかも).
					default:						// デフォルト(あんまりないかも).
						// トップページに戻る.
						SelectTopPage();
						break;
					}
					break;
				}

				// Delegate equality compares target and method, so removing a new delegate for the
				// same method unhooks the one added in Start, making the handler run once per
				// start.
				OnChangePageEvent	-= new System.Action< bool, bool >( OnPopUpSelectableMission );
			}
		}

		//----------------
		// ワールドマップガイドを初期化.
		//----------------
		private void InitWorld()
		{
			// フリックビューの設定.
			ResetFlickViewCounts();

			{
				// ダンジョンの名前PLATE差し換え.
				uiManager.SetDungeonPlate( go.dungeonTypeIndex );
			}

			// ワールドを更新.
			uiManager.OnChangeWorld( GetWorldPageNum() );
			// ページを更新.
			OnChangeMissionPage( 0 );

			// ダンジョンのBgmを再生.
			PlayBgm();
		}

		//----------------
		// ダンジョンのBgmを再生.
		//----------------
		private void PlayBgm()
		{
			// ダンジョン種類別Bgmを再生.
			go.PlayBgm( HomeManager.BgmList[ go.dungeonTypeIndex ], 0.0f );
		}
	}
}
