using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ホーム文字列リスト
/// </summary>
[System.Serializable]
public class HomeStringList : ScriptableObject
{
	/// <summary>
	/// 最大個数
	/// </summary>
	public const int MAX_CONTENTS = (int)(HomeStringList.ContentsType.Max);

	/// <summary>
	/// データパスを定義する
	/// </summary>
	public const string PATH_DATA = "TextData/HomeString";

	/// <summary>
	/// アイテム単体情報.
	/// </summary>
	[System.Serializable]
	public class Contents
	{
		/// <summary>
		/// リスト本体.
		/// </summary>
		[SerializeField]
		private List<string> m_TextList = new List<string>();

		/// <summary>
		/// IDリスト.
		/// </summary>
		[SerializeField]
		private List<int> m_IdLinqerList = new List<int>();

		/// <summary>
		/// テキストを取得.
		/// </summary>
		/// <param name="enumValue">enum表記のid</param>
		public string Find(int enumValue)
		{
			// 番号からリスト番号を取得
			int listNum = this.m_IdLinqerList.BinarySearch(enumValue);

			// BinarySearch needs m_IdLinqerList sorted ascending, with m_TextList in the same
			// order so each id's text sits at that id's index. An id not in the list gives a
			// negative result, and indexing with it throws ArgumentOutOfRangeException. With
			// duplicate ids, any one of the matching entries may be returned.
			return this.m_TextList[listNum];
		}
	}

	/// <summary>
	/// Home文字群セットリストのタイプ.
	/// </summary>
	public enum ContentsType
	{
		/// <summary>
		/// Each member's value is the index of its string set in m_ContentsList. Inserting,
		/// removing or reordering members shifts every later set unless the asset's list is
		/// reordered to match.
		/// </summary>
		UnitMenu = 0,				// ユニットメニューの文字列集
		EditDeck,					// デッキ編成画面の文字列集
		UnitView,					// ユニット一覧画面の文字列集
		UnitDetail,					// ユニット詳細画面の文字列集
		UnitConfirm,				// ユニット確認画面の文字列集
		ConfirmSell,				// ユニット売り払い確認画面の文字列集
		Error,						// エラー時の文字列集
		Warning,					// 規約関係の文字列集
		Shop,						// ストア画面の文字列集
		ShopDialog,					// ショップダイアログ
		GemShop,					// 購入回数の文字列集（宝石）
		StaminaShop,				// 購入回数の文字列集（スタミナ）
		UnitSlotShop,				// ユニット上限の文字列集
		FriendSlotShop,				// フレンド上限の文字列集
		Friend,						// フレンド申請結果の文字列集
		MailViewer,					// メールビューアで使用する文字列集
		FriendList,					// フレンド一覧の文字列集
		FriendDetail,				// フレンド詳細の文字列集
		FriendSearchId,				// フレンド(IDで探す)の文字列集
		FriendDialog,				// フレンドダイアログ
		FriendConfirm,				// フレンドビューア確認画面の文字列集
		GenericDialog,				// 汎用ダイアログ
		UnitOver,					// ユニット数オーバー
		Book,						// ブック
		DailyUpdate,				// 本日のアップデート
		ShopConfirmAge,				// 年齢確認
		Boot,						// 起動時
		VersionCheck,				// バージョン確認
		Arena,						// アリーナチケットショップ
		Gacha,						// ガチャ
		StrMix,						// 合成
		EvoMix,						// 進化合成
		Serial,						// シリアルコード
		Mission,					// ミッション
		Menu,						// メニュー
		BiscuitGemShop,				// ビスケット交換所
		HomeArena,					// アリーナ
		LoginBonus,					// ログインボーナス
		HunterMission,				// ハンターミッション
		AuraBookSlotShop,			// アーラーブック操作
		EditAuraBook,				// アーラーブック編集
		AuraBookView,				// アーラーブック一覧
		AuraBookDetail,				// アーラーブック詳細
		AuraBookOver,				// アーラーブックオーバー
		LimitedAura,				// ∞アーラ
		TreasureHunter,				// トレジャーハンター
		Battle,						// バトル
		HunterReport,               // ハンターレポート
		PurchaseHistory,			// 購入履歴
		HeaderPanel,				// ゲーム内上部パネル
		HomeSortAlg,				// ソートアルゴリズム
		HomeFilterAlg,				// フィルターアルゴリズム
		JewelBonusDialog,           // 宝石ボーナスのダイアログ

		/// <summary>
		/// Max must stay last, because MAX_CONTENTS takes the count of sets from it.
		/// </summary>
		Max
	}

	/// <summary>
	/// アイテムリスト本体.
	/// </summary>
	[SerializeField]
	private List<Contents> m_ContentsList = new List<Contents>();

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public HomeStringList()
	{
	}

	/// <summary>
	/// データ読み込み.
	/// </summary>
	public static HomeStringList Load()
	{
		// The "as" cast gives null both when nothing exists at PATH_DATA under a Resources folder
		// and when the asset there is another type. Callers must check the result.
		return Resources.Load(PATH_DATA, typeof(HomeStringList)) as HomeStringList;
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeUnitMenuEnum enumValue)
	{
		// Every GetString overload below follows this pattern. Each id enum is tied to exactly one
		// ContentsType, so passing a value to the wrong overload looks it up in another screen's
		// set.
		return this.Find(ContentsType.UnitMenu, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeEditDeckEnum enumValue)
	{
		return this.Find(ContentsType.EditDeck, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeUnitViewEnum enumValue)
	{
		return this.Find(ContentsType.UnitView, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeUnitDetailEnum enumValue)
	{
		return this.Find(ContentsType.UnitDetail, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeUnitConfirmEnum enumValue)
	{
		return this.Find(ContentsType.UnitConfirm, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeConfirmSellEnum enumValue)
	{
		return this.Find(ContentsType.ConfirmSell, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeErrorEnum enumValue)
	{
		return this.Find(ContentsType.Error, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeWarningEnum enumValue)
	{
		return this.Find(ContentsType.Warning, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeShopEnum enumValue)
	{
		return this.Find(ContentsType.Shop, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeShopDialogEnum enumValue)
	{
		return this.Find(ContentsType.ShopDialog, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeGemShopEnum enumValue)
	{
		return this.Find(ContentsType.GemShop, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeStaminaShopEnum enumValue)
	{
		return this.Find(ContentsType.StaminaShop, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeUnitSlotShopEnum enumValue)
	{
		return this.Find(ContentsType.UnitSlotShop, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeFriendSlotShopEnum enumValue)
	{
		return this.Find(ContentsType.FriendSlotShop, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeFriendEnum enumValue)
	{
		return this.Find(ContentsType.Friend, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeMailViewerEnum enumValue)
	{
		return this.Find(ContentsType.MailViewer, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeFriendListEnum enumValue)
	{
		return this.Find(ContentsType.FriendList, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeFriendDetailEnum enumValue)
	{
		return this.Find(ContentsType.FriendDetail, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeFriendSearchIdEnum enumValue)
	{
		return this.Find(ContentsType.FriendSearchId, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeFriendDialogEnum enumValue)
	{
		return this.Find(ContentsType.FriendDialog, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeFriendConfirmEnum enumValue)
	{
		return this.Find(ContentsType.FriendConfirm, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeGenericDialogEnum enumValue)
	{
		return this.Find(ContentsType.GenericDialog, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeUnitOverEnum enumValue)
	{
		return this.Find(ContentsType.UnitOver, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeBookEnum enumValue)
	{
		return this.Find(ContentsType.Book, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeDailyUpdateEnum enumValue)
	{
		return this.Find(ContentsType.DailyUpdate, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeShopConfirmAgeEnum enumValue)
	{
		return this.Find(ContentsType.ShopConfirmAge, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(BootEnum enumValue)
	{
		return this.Find(ContentsType.Boot, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(VersionCheckEnum enumValue)
	{
		return this.Find(ContentsType.VersionCheck, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeArenaTicketShopEnum enumValue)
	{
		// The ticket shop ids use the Arena set, while HomeArenaEnum uses HomeArena. The two sets
		// are separate.
		return this.Find(ContentsType.Arena, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeGachaEnum enumValue)
	{
		return this.Find(ContentsType.Gacha, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeStrMixEnum enumValue)
	{
		return this.Find(ContentsType.StrMix, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeEvoMixEnum enumValue)
	{
		return this.Find(ContentsType.EvoMix, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeMenuSerialEnum enumValue)
	{
		return this.Find(ContentsType.Serial, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeMissionEnum enumValue)
	{
		return this.Find(ContentsType.Mission, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeMenuEnum enumValue)
	{
		return this.Find(ContentsType.Menu, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeBiscuitGemShopEnum enumValue)
	{
		return this.Find(ContentsType.BiscuitGemShop, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeArenaEnum enumValue)
	{
		return this.Find(ContentsType.HomeArena, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeLoginBonusEnum enumValue)
	{
		return this.Find(ContentsType.LoginBonus, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeHunterMissionEnum enumValue)
	{
		return this.Find(ContentsType.HunterMission, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeAuraBookSlotShopEnum enumValue)
	{
		return this.Find(ContentsType.AuraBookSlotShop, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeEditAuraBookEnum enumValue)
	{
		return this.Find(ContentsType.EditAuraBook, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeAuraBookViewEnum enumValue)
	{
		return this.Find(ContentsType.AuraBookView, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeAuraBookDetailEnum enumValue)
	{
		return this.Find(ContentsType.AuraBookDetail, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeAuraBookOverEnum enumValue)
	{
		return this.Find(ContentsType.AuraBookOver, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeLimitedAuraEnum enumValue)
	{
		return this.Find(ContentsType.LimitedAura, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeTreasureHunterEnum enumValue)
	{
		return this.Find(ContentsType.TreasureHunter, (int)enumValue);
	}

	/// <summary>
	/// バトルテキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(BattleStringEnum enumValue)
	{
		return this.Find(ContentsType.Battle, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeHunterReportEnum enumValue)
	{
		return this.Find(ContentsType.HunterReport, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomePurchaseHistoryDialogEnum enumValue)
	{
		return this.Find(ContentsType.PurchaseHistory, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HeaderPanelEnum enumValue)
	{
		return this.Find(ContentsType.HeaderPanel, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeSortAlgEnum enumValue)
	{
		return this.Find(ContentsType.HomeSortAlg, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(HomeFilterAlgEnum enumValue)
	{
		return this.Find(ContentsType.HomeFilterAlg, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="enumValue">enum表記のid</param>
	public string GetString(JewelBonusDialogEnum enumValue)
	{
		return this.Find(ContentsType.JewelBonusDialog, (int)enumValue);
	}

	/// <summary>
	/// テキストを取得.
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <param name="enumValue">enum表記のid</param>
	public string Find(ContentsType type, int enumValue)
	{
		// The type is cast straight to an index. If the asset holds fewer sets than the type's
		// value, this throws instead of returning null.
		return this.m_ContentsList[(int)type].Find(enumValue);
	}
}
