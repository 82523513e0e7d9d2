/*
 * Defines serialized tutorial scripts for the home screens: a HomeTutorialData asset holds one
 * HomeTutorialInfo, whose checkpoints are HomeTutorialBlock entries, each carrying a list of
 * HomeTutorial events. Each event stores its kind in eventType and keeps two generic integer
 * slots, targetType and targetType2, whose meaning depends on the event. The many Get accessors
 * only cast those slots to the enum that applies, so a caller must pick the accessor that fits the
 * event. Screen transitions use a tutorial-specific numbering that
 * TutorialTransitModeToTransitMode turns into the game's TransitMode. The Clone methods copy the
 * whole tree from info down to each event, so an edited copy leaves the source unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

///////////////////////////////////////////////
// ホーム上でのチュートリアルイベントシーケンス
///////////////////////////////////////////////
[Serializable]
public class HomeTutorial
{
	/// <summary>
	/// eventType is a serialized field, so changing these explicit numbers changes how events
	/// already stored in tutorial assets are read.
	/// </summary>
	public enum EventType
	{
		WaitCheckPoint				= 0,		// Tutorialマネージャーチェックポイント到着待ち
		WaitChangePage				= 1,		// 指定ページへの遷移開始待ち
		WaitStoryEvent				= 2,		// ストーリー再生待ち
		WaitChangeScene				= 3,		// 指定シーンへの遷移待ち
		PlayText					= 4,		// テキストを表示
		PlayCheckPoint				= 5,		// Tutorialマネージャーチェックポイント通過
		PlayChangeFilter			= 6,		// フィルタON
		PlayStoryEvent				= 7,		// ストーリー再生
		PlayCommand					= 8,		// 特殊コマンド実行
		WaitSpecial					= 9,		// 各画面での特殊条件満足待ち
		PlayTextNoButton			= 10,		// テキストを表示。ボタンを押せない
		ControlTag					= 11,		// タグ操作
		ControlDownloadCheckpoint	= 12,       // ダウンロードチェックポイント操作
	}

	/// <summary>
	/// Read from targetType through GetTargetType; the same slot is cast to other enums by the
	/// neighbouring accessors, so one number means different things for different events.
	/// </summary>
	public enum TargetType
	{
		Direct		= 0,	// 指定の場所に矢印が向いた状態で表示され、指定UIは直イベントが発生する
		NoTarget	= 1,	// 矢印等は表示されず、タッチイベント発生直後にセリフが表示される. 直やマトリョーシカイベントを起こす以外の場合は、ここを指定しておくと, 割り込み時の制御が若干らくだったりする
		Continue	= 2,	// 指定なし
	}

	/// <summary>
	/// Each accessor here is a plain cast of targetType or targetType2 with no range check, so a
	/// number with no matching member comes back as an unnamed enum value rather than an error.
	/// </summary>
	public TutorialTransitMode GetTutorialTransitMode()		{ return (TutorialTransitMode)targetType; }
	public TargetType GetTargetType() { return (TargetType)targetType; }
	public TutorialController.Type GetCheckPointType() { return (TutorialController.Type)targetType; }
	public TutorialController.PhaseMain GetCheckPointPhaseMain() { return (TutorialController.PhaseMain)targetType2; }
	/// <summary>
	/// The tag name lives in the text field, which otherwise holds the display text.
	/// </summary>
	public string GetTag() { return this.text; }
	public DisableType GetDisableType() { return (DisableType)targetType; }
	public ErrorAction GetErrorAction() { return errorAction; }
	public MasterDisableFlags GetMasterDisableFlags() { return (MasterDisableFlags)targetType2; }
	public MainDisableFlags GetMainDisableFlags() { return (MainDisableFlags)targetType2; }
	public HomeDisableFlags GetHomeDisableFlags() { return (HomeDisableFlags)targetType2; }
	public DungeonDisableFlags GetDungeonDisableFlags() { return (DungeonDisableFlags)targetType2; }
	public GachaDisableFlags GetGachaDisableFlags() { return (GachaDisableFlags)targetType2; }
	public TeamDisableFlags GetTeamDisableFlags() { return (TeamDisableFlags)targetType2; }
	public EditDeckDisableFlags GetEditDeckDisableFlags() { return (EditDeckDisableFlags)targetType2; }
	public EditDeckUnitListDisableFlags GetEditDeckUnitListDisableFlags() { return (EditDeckUnitListDisableFlags)targetType2; }
	public UnitListMainDisableFlags GetUnitListMainDisableFlags() { return (UnitListMainDisableFlags)targetType2; }
	public ConfirmUnitDisableFlags GetConfirmUnitDisableFlags() { return (ConfirmUnitDisableFlags)targetType2; }
	public EditStrMixDisableFlags GetEditStrMixDisableFlags() { return (EditStrMixDisableFlags)targetType2; }
	public ShopDisableFlags GetShopDisableFlags() { return (ShopDisableFlags)targetType2; }
	public WaitSpecialType GetWaitSpecialType() { return (WaitSpecialType)targetType; }
	public HomeTutorialPanel.NaviCharacter GetNaviCharacter() { return (HomeTutorialPanel.NaviCharacter)targetType2; }
	public Command GetCommand() { return (Command)targetType; }

	/// <summary>
	/// Two steps: targetType is cast to TutorialTransitMode, then mapped; e.g. targetType 18 is
	/// TeamPowerupResourceList, which becomes TransitMode.ViewUnit.
	/// </summary>
	public TransitMode GetTransitMode() { return TutorialTransitModeToTransitMode(GetTutorialTransitMode()); }
	public static TransitMode TutorialTransitModeToTransitMode(TutorialTransitMode mode)
	{
		// Several tutorial modes share one game mode (TeamEditDeckUnitList, TeamPowerupTop and
		// TeamPowerupResourceList all give ViewUnit), so the mapping cannot be reversed.
		// TeamPowerupResult and any number outside the enum reach the default and yield DebugMenu.
		switch(mode)
		{
		case TutorialTransitMode.Home:						return TransitMode.Home;
		case TutorialTransitMode.DungeonTop:				return TransitMode.Dungeon;
		case TutorialTransitMode.DungeonFriendList:			return TransitMode.FriendList;
		case TutorialTransitMode.DungeonConfirm:			return TransitMode.Confirm;
		case TutorialTransitMode.DungeonToGame:				return TransitMode.ToGame;
		case TutorialTransitMode.DungeonResult:				return TransitMode.Reward;
		case TutorialTransitMode.DungeonResultFriendRequest:return TransitMode.FriendConfirm;
		case TutorialTransitMode.GachaTop:					return TransitMode.Gacha;
		case TutorialTransitMode.GachaFPConfirm:			return TransitMode.PointGacha;
		case TutorialTransitMode.GachaRareConfirm:			return TransitMode.RareGacha;
		case TutorialTransitMode.GachaEvent:				return TransitMode.EventGacha;
		case TutorialTransitMode.GachaResult:				return TransitMode.ResultGacha;
		case TutorialTransitMode.TeamTop:					return TransitMode.Unit;
		case TutorialTransitMode.TeamEditDeckTop:			return TransitMode.EditDeck;
		case TutorialTransitMode.TeamEditDeckUnitList:		return TransitMode.ViewUnit;
		case TutorialTransitMode.TeamEditDeckUnitConfirm:	return TransitMode.ConfirmUnit;
		case TutorialTransitMode.TeamPowerupTop:			return TransitMode.ViewUnit;
		case TutorialTransitMode.TeamPowerupCenter:			return TransitMode.EditStrMix;
		case TutorialTransitMode.TeamPowerupResourceList:	return TransitMode.ViewUnit;
		case TutorialTransitMode.TeamPowerupResourceConfirm:return TransitMode.ConfirmUnit;
		case TutorialTransitMode.TeamPowerupRarityWarning:	return TransitMode.Warning;
		case TutorialTransitMode.Shop:						return TransitMode.Shop;
		case TutorialTransitMode.TeamPowerupEvent:			return TransitMode.EventMix;
		case TutorialTransitMode.DungeonResultUnitLevelUp:	return TransitMode.GainExpInDeck;
		default:											return TransitMode.DebugMenu;
		}
	}

	/// <summary>
	/// Shape of the JSON held in errorParam; LitJson fills these public fields by matching their
	/// names.
	/// </summary>
	public class ErrorGenericDialogInfo
	{
		public TransitMode	nextTransitMode;
		public string		title;
		public string		info;
	}
	/// <summary>
	/// Parses errorParam again on every call and returns a new object each time; nothing is cached.
	/// </summary>
	public ErrorGenericDialogInfo GetErrorGenericDialogInfo()
	{
		return JsonMapper.ToObject<ErrorGenericDialogInfo>(errorParam);
	}

	/// <summary>
	/// Shallow copy; every field is a value type, an enum or a string, so the copy shares nothing
	/// that can be changed in place.
	/// </summary>
	public HomeTutorial Clone()
	{
		return (HomeTutorial)MemberwiseClone();
	}

	//////////////////////////////////////////////////////////////////

    // 挑戦画面
    [Flags]
	public enum DungeonDisableFlags
	{
		/// <summary>
		/// Each member is a single bit, so members combine with OR; the set is read from
		/// targetType2 by GetDungeonDisableFlags, e.g. 0x12 names MapSelect and DeckSelect.
		/// </summary>
		TypeChange		= 0x01,	// タブによる初期ディスティニーと特別ディスティニーの切り替え
		MapSelect		= 0x02,	// マップ選択
		NotUsed			= 0x04,	// 未使用
		OK				= 0x08,	// 挑戦画面
		DeckSelect		= 0x10	// 挑戦画面
	}

	// ガチャ画面
	[Flags]
	public enum GachaDisableFlags
	{
		/// <summary>
		/// Read from targetType2 by GetGachaDisableFlags; e.g. 0x30 covers both StartOne and
		/// StartMulti.
		/// </summary>
		FlickView		= 0x01,	// ガチャ３属性向きの切り替え
		Scout			= 0x02,	// スカウト
		Event			= 0x04,	// イベント
		Rare			= 0x08,	// レア
		StartOne		= 0x10,	// 1回引くボタン
		StartMulti		= 0x20,	// 50回引くボタン
		ChangePage		= 0x40	// 遷移
	}

	// パーティ編成画面
	[Flags]
	public enum TeamDisableFlags
	{
		EditDeck		= 0x01,	// パーティ編成
		StrMix			= 0x02,	// 強化合成
		EvoMix			= 0x04,	// 進化合成
		SellUnit		= 0x08,	// 売却
		ViewUnit		= 0x10,	// ユニット一覧
		NenMix			= 0x20,	// 念装合成
		AuraBook		= 0x40,	// オーラブック
	}

	// パーティ編成画面
	[Flags]
	public enum EditDeckDisableFlags
	{
		Reset			= 0x01,	// パーティリセット
		Sort			= 0x02,	// ソートフィルター
		SelectAll		= 0x04,	// 一括解除
		Paging			= 0x08,	// ページ切り替え
		CharaInfo		= 0x10,	// キャラ詳細
	}
	// パーティ編成ユニット一覧画面
	[Flags]
	public enum EditDeckUnitListDisableFlags
	{
		Unit1			= 0x01,	// ユニット1スロット
		Unit2			= 0x02,	// ユニット2スロット
		Unit3			= 0x04,	// ユニット3スロット
		Unit4			= 0x08,	// ユニット4スロット
		Unit5			= 0x10,	// ユニット5スロット
	}
	// ユニット一覧画面（ソート、フィルター設定画面）
	[Flags]
	public enum UnitListMainDisableFlags
	{
		OK				= 0x01,	// OK
		Cancel			= 0x02,	// 戻るボタン
		SelectFilter	= 0x04,	// フィルター変更ボタン
		Scroll			= 0x08,	// スクロール
		Sort			= 0x10,	// ソートタグ
	}

    // ユニット詳細画面
    [Flags]
	public enum ConfirmUnitDisableFlags
	{
		Select			= 0x01,	// 決定ボタン
		Back			= 0x02,	// 戻るボタン
	}

	// 強化合成画面
	[Flags]
	public enum EditStrMixDisableFlags
	{
		BaseUnitDetail		= 0x01,	// ベースユニット詳細
		MaterialUnitDetail	= 0x02,	// 素材ユニット詳細
		MaterialUnitSelect	= 0x04,	// 素材ユニット選択
		MixStart			= 0x08,	// 合成開始
		MaterialUnitClear	= 0x10,	// 素材クリア
	}

	// ショップ画面
	[Flags]
	public enum ShopDisableFlags
	{
		Jewel			= 0x01,	// ジュエル
		Aula			= 0x02,	// アウラ
		UnitSlot		= 0x04,	// ユニット枠
		FriendSlot		= 0x08,	// フレンド枠
	}
	//////////////////////////////////////////////////////////////////

	// チュートリアル上での画面遷移リストを作っておきます.
	// この並びに応じて番号も変動します. 添付するときはよく見て
	public enum TutorialTransitMode
	{
		/// <summary>
		/// These numbers are what targetType holds for transit events, and
		/// TutorialTransitModeToTransitMode maps them case by case, so a new member also needs a
		/// case there or it maps to DebugMenu.
		/// </summary>
		Home					= 0,

		DungeonTop				= 1,		// 挑戦トップ
		DungeonFriendList		= 2,		// 挑戦フレンド選択
		DungeonConfirm			= 3,		// 挑戦ディテール確認
		DungeonToGame			= 4,		// 挑戦ゲーム
		DungeonResult			= 5,		// 挑戦リザルト画面
		DungeonResultFriendRequest=6,		// 挑戦リザルトのフレンド申請画面

		GachaTop				= 7,		// ガチャトップ
		GachaFPConfirm			= 8,		// FPガチャ回転前確認
		GachaRareConfirm		= 9,		// レアガチャ回転前確認
		GachaEvent				= 10,		// イベントガチャ回転前確認
		GachaResult				= 11,		// ガチャ結果

		TeamTop					= 12,		// チームトップ
		TeamEditDeckTop			= 13,		// デッキ編成トップ
		TeamEditDeckUnitList	= 14,		// デッキ編成ユニットリスト
		TeamEditDeckUnitConfirm	= 15,		// デッキ編成ユニットコンファーム
		TeamPowerupTop			= 16,		// 強化合成トップ
		TeamPowerupCenter		= 17,		// 強化合成センター
		TeamPowerupResourceList	= 18,		// 合成素材選択
		TeamPowerupResourceConfirm=19,		// 合成素材の確認
		TeamPowerupRarityWarning= 20,		// 確認ユニットのレアリティ注意
		TeamPowerupResult		= 21,		// 強化合成結果

		Shop					= 22,		// ショップ
		TeamPowerupEvent		= 23,		// イベント合成

		DungeonResultUnitLevelUp= 24,		// 挑戦リザルトのレベルアップ画面
	}

	// 画面に特殊条件内容を定義
	public enum WaitSpecialType
	{
		/// <summary>
		/// Read from targetType through GetWaitSpecialType.
		/// </summary>
		SelectMission					= 0,	// 挑戦のディスティニータブの選択
		PageGachaFocusScout				= 1,	// ガチャのスカウトフォーカス
		PageGachaFocusRare				= 2,	// ガチャのレアフォーカス
		PageGachaTutorialMainScoutSuccess=3,	// スカウトガチャ、人当たり。フレッテチケットの人何組み合わせてください系
		PageMissionRewordPhaseRankup	= 4,	// 挑戦リザルトのフェイズ昇格演出
		WaitNetIsDone					= 5,	// ネットの通信が終わるまで待ちます
		PageGachaDialogOpen				= 6,	// ガチャ回して召喚開始演出
		PageGachaDialogClose			= 7,	// ガチャ結果演出終了
		PageGachaTutorialMainRareSuccess= 8,	// レアガチャ当たり。召喚士枠が余っていますこのままで系
	}

	//////////////////////////////////////////////////////////////////

	public EventType		eventType;		// 表示イベント
	public int				delayFrame;		// イベント開始前に待つ時間. 60fpsだったら0.0166667秒待ったら開始するという計算です. 気を付けて

	public string			text;				// 表示文字、タグ名 
	/// <summary>
	/// onErrorTag and errorParam start as empty strings rather than null, so an event with no error
	/// settings still carries non-null strings.
	/// </summary>
	public string			onErrorTag = string.Empty;			// 失敗時のタグ名.

	public enum ErrorAction
	{
		Default			= 0,	// なにも変数を使用せず、デフォルトで行う
		Ignore			= 1,	// なにも行わず、指定タグに飛ぶ
		CustomDialog	= 2,	// カスタムダイアログを行う。
	}
	public string			errorParam = string.Empty;		//	失敗時のタグへのパラメータ. 何を指定できるかの詳細はCheckPointを添付してください

	public bool				isDispFrame = true;	// タッチ可能範囲なので初期でtrueで問題なし
	public bool				isDispArrow = true;	// タッチ可能範囲なので初期でtrueで問題なし

	public int				windowPositionX;// ダイアログウィンドウの表示位置
	public int				windowPositionY;// ダイアログウィンドウの表示位置

	/// <summary>
	/// The first generic slot: depending on the event it is read as TargetType,
	/// TutorialTransitMode, TutorialController.Type, DisableType, WaitSpecialType or Command.
	/// </summary>
	public int				targetType;		// TargetTypeを添付. id ではない
	/// <summary>
	/// The second generic slot: read as the checkpoint PhaseMain, the navigator character, or one
	/// of the DisableFlags sets, next to GetDisableType, which reads targetType.
	/// </summary>
	public int				targetType2;	// 内部引数. 指定してない画面とかだったら何を指定しても動きません.
	public ErrorAction		errorAction;

	public int				frameCenterX;	// 強調するボタンのレイアウト位置
	public int				frameCenterY;	// 強調するボタンのレイアウト位置
	public int				frameSizeX;		// 強調するボタンのサイズ
	public int				frameSizeY;		// 強調するボタンのサイズ

	public int				arrowPositionX;	//	矢印位置
	public int				arrowPositionY;	//	矢印位置
	public int				arrowAngle;		// 内外の表示で矢印に角度がついた状態で表示される. 矢印とボタンの中心線が 0 になるように計算されます. 矢印の先端方向が0 右方向がプラス方向, 左下がマイナス方向

	public bool				isSpotLight;	// スポットライトを使用しない場合は false
	public int				spotLightX;		// 内外の表示先数値. spotlight の表示円の中心位置座標(左下が 0,0)
	public int				spotLightY;		// 内外 ^  上が 720 だから 120 とか書くと下側が表示するみたいな計算式
	public int				spotLightRadius;// 内外 ^  表示半径 . なるべく文字が見えるように500くらいにしといてください

	/// <summary>
	/// Read from targetType through GetCommand.
	/// </summary>
	public enum Command
	{
		CheckMission1Complete	= 0,	// ダミー：ミッション1が完了しているかどうか判定
		CheckMission2Complete	= 1,	// ダミー：ミッション2が完了しているかどうか判定
		ChangeHomeManagerPage	= 2,	// ダミー：ホームマネージャーページ変更
		UIHackFP				= 3,	// ダミー：スタートガチャ画面用ダミーFP調整
		UIHackJewel				= 4,	// ダミー：アウラ＋レンマ購入機能使わないからダミーに設定。
		DebugEndTutorial		= 5,	// Debug.オンラインチュートリアルを全部lastに更新
		TutorialCleanup			= 6,	// 通常のチュートリアル終了を呼び出します。
		UploadPhaseMain			= 7,	// 引数で与えられた値をチェックポイントにあげます。チュートリアルが終了します
		DebugAddUnit			= 8,	// Debug。ローカルで保持するユニットを追加します
		RestartMission			= 9,	// ミッションからやりなおす
		NotUsed2				= 10,	// 未使用
	}

	/// <summary>
	/// Read from targetType through GetDisableType; every member except UnitListNo has a flags enum
	/// of the matching name in this class.
	/// </summary>
	public enum DisableType
	{
		Master			= 0,	// 画面ごとにフラグが定義される
		Main			= 1,
		Home			= 2,
		Dungeon			= 3,
		Gacha			= 4,
		Team			= 5,
		EditDeck		= 6,
		EditDeckUnitList= 7,
		UnitListMain	= 8,
		UnitListNo		= 9,	// ここに来ることはない
		ConfirmUnit		= 10,
		Shop			= 11,
		EditStrMix		= 12,
	}

	// フッタボタン
	[Flags]
	public enum MasterDisableFlags
	{
		/// <summary>
		/// A single bit, so a targetType2 of 0x01 covers the whole footer.
		/// </summary>
		All = 0x01,				// フッターすべて
	}

	// フッタボタン
	[Flags]
	public enum MainDisableFlags
	{
		Return	= 0x01,	// 戻るボタン
		Team	= 0x02,	// チームボタン
		Gacha	= 0x04,	// ガチャボタン
		Home	= 0x08,	// ホームボタン
		Shop	= 0x10,	// ショップボタン
		Friend	= 0x20,	// フレンドボタン
	}

	// ホーム画面
	[Flags]
	public enum HomeDisableFlags
	{
		Flick	= 0x01,
		Mission	= 0x02,
		Events	= 0x04,
		Menu	= 0x08,
		Plate	= 0x10,
		Present	= 0x20,
	}
}
[Serializable]
public class HomeTutorialBlock
{
	public int						phase;
	/// <summary>
	/// The block's events, kept in list order.
	/// </summary>
	public List<HomeTutorial>		events = new List<HomeTutorial>();
	/// <summary>
	/// Copies the block, then replaces events with a new list of cloned entries, so adding,
	/// removing or editing events on the copy leaves the original block alone.
	/// </summary>
	public HomeTutorialBlock Clone()
	{
		HomeTutorialBlock dungeon	= (HomeTutorialBlock)MemberwiseClone();
		dungeon.events = new List<HomeTutorial>();
		foreach( var e in events )
		{
			dungeon.events.Add( e.Clone() );
		}
		return dungeon;
	}
}
[Serializable]
public class HomeTutorialInfo
{
	public TutorialController.Type		type;
	public List<HomeTutorialBlock>		checkpoints = new List<HomeTutorialBlock>();
	/// <summary>
	/// Same pattern one level up: each checkpoint block is cloned through HomeTutorialBlock.Clone,
	/// which in turn clones each of its events.
	/// </summary>
	public HomeTutorialInfo Clone()
	{
		HomeTutorialInfo info  = (HomeTutorialInfo)MemberwiseClone();
		info.checkpoints = new List<HomeTutorialBlock>();
		foreach( var c in checkpoints )
		{
			info.checkpoints.Add( c.Clone() );
		}
		return info;
	}
}

public class HomeTutorialData : ScriptableObject
{
	public HomeTutorialInfo info;
	/// <summary>
	/// Builds a relative path by prefixing the type name, e.g. "Intro" gives
	/// "Tutorial/Event/Intro"; no extension is added.
	/// </summary>
	public static string GetResourcesPath( string typeName ) { return "Tutorial/Event/" + typeName; }
}
