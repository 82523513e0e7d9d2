using System;
using System.Collections.Generic;

/// <summary>
/// レスポンス共通クラス.
/// </summary>
public class ResBase
{
	/// <summary>実行結果.</summary>
	public int		res;
}

/// <summary>
/// 名前変更チェックレスポンス.
/// </summary>
public class ResNameCheck : ResBase
{
	public string	name;
}

/// <summary>
/// スタートアップ.
/// </summary>
public class ResStartUp : ResBase
{
	/// <summary>規約.</summary>
	public string			rules;
	/// <summary>バナー.</summary>
	public string			banner;
	/// <summary>結線URL.</summary>
	public string			url;
	/// <summary>ログイン情報.</summary>
	public ResLoginBaseInfo	info;

	/// <summary>プライバシーポリシー.</summary>
	public string policy;
}

/// <summary>
/// 端末内ユーザデータ複製レスポンス(preukide).
/// </summary>
public class ResPreUserData : ResBase
{
}

/// <summary>
/// アカウントコード取得レスポンス(preaccode).
/// </summary>
public class ResPreAccount : ResBase
{
}

/// <summary>
/// 認証前処理レスポンス(preauth).
/// </summary>
public class ResPreAuth : ResBase
{
	/// <summary>SIM情報.</summary>
	public int	sim;
}

/// <summary>
/// 網羅的認証処理レスポンス(auth).
/// </summary>
public class ResAuth : ResBase
{
	/// <summary>クライアントキー.</summary>
	public string	ckey;
	/// <summary>トークン.</summary>
	public string	token;
	/// <summary>ユーザＩＤ.</summary>
	public int		uid;
	/// <summary>アカウントキー.</summary>
	public string	akey;
}

/// <summary>
/// ユーザデータ復旧(usrrecv)
/// </summary>
public class ResUserBackUpData : ResBase
{
	/// <summary>情報.</summary>
	public string	info;
}

/// <summary>
/// 新規ユーザ作成(signup).
/// </summary>
public class ResSignup : ResBase
{
}

/// <summary>
/// ログイン時のキャンペーン情報のレスポンス.
/// </summary>
public class ResLoginCampaigns : ResBase
{
	/// <summary>開催スケジュール(複数).</summary>
	public ResCampaignMix[]	mix;
	/// <summary>ガチャイベント.</summary>
	public ResCampaignGachaBanner gachas;
	/// <summary>クエストキャンペーン情報(複数).</summary>
	public ResCampaignMission[] mission;
	/// <summary>バトルキャンペーン情報(複数).</summary>
	public ResCampaignBattle[] battle;
	/// <summary>セールキャンペーン情報(複数).</summary>
	public ResCampaignSale[] sale;
	/// <summary>光の種種蒔きキャンペーン.</summary>
	public ResCampaignGachaFree[] campaign;
	/// <summary>光の種ボーナスキャンペーン.</summary>
	public ResCampaignGachaOmake[] bonus;
	/// <summary>Informationキャンペーン情報.</summary>
	public Info[] info;
	/// <summary>SNS友達アカウントｔｗｅｅｔキャンペーン情報.</summary>
	public Info[] sns;
	/// <summary>ハンターミッションキャンペーン（クエスト）情報.</summary>
	public ResCampaignHxM[] huntermission;
	/// <summary>カムバックキャンペーン情報.</summary>
	public ResCampaignComeback comeback;
	///	<summary>ショップキャンペーン情報.</summary>
	public ResCampaignShop[] shop;
	///	<summary>アウラ復刻キャンペーン情報.</summary>
	public ResCampaignLimitedAura limitedaura;
}

/// <summary>
/// カムバックキャンペーン情報.
/// </summary>
public class ResCampaignComeback
{
	///	<summary>種別(0, 1, 2).</summary>
	public int type;
	///	<summary>該当ダンジョンID（0の場合はすべてので条件クリア）.</summary>
	public int dungeon;
	///	<summary>該当ステージID（0の場合はすべてので条件クリア）.</summary>
	public int stage;
}

/// <summary>
/// 光の種種蒔きキャンペーン情報.
/// </summary>
public class ResCampaignGachaFree
{
	/// キャンペーンID
	public int campaign_id;
	public int extrasId;
	public int open;
	public int close;
	public int mean;
	public int count;
}

/// <summary>
/// 光の種ボーナスキャンペーン情報.
/// </summary>
public class ResCampaignGachaOmake
{
	/// <summary>
	/// -1 stands for no value when the reply leaves the field out.
	/// </summary>
	public int id = -1;
	public int extrasId;
	public int open;
	public int close;
	/// <summary>
	/// -1 stands for no value when the reply leaves the field out.
	/// </summary>
	public int amount = -1;
}

/// <summary>
/// 開催スケジュールキャンペーン情報.
/// </summary>
public class ResCampaignMix
{
	///	<summary>ガチャID.</summary>
	public int	extras_id;
	///	<summary>開始時刻（クライアントに判定は任せる）.</summary>
	public int	open_date;
	///	<summary>終了時刻.</summary>
	public int	end_date;
}
/// <summary>
/// 開催スケジュールキャンペーン情報リスト.
/// </summary>
public class ResCampaignMixs
{
	public ResCampaignMix[] mix;
}

/// <summary>
/// セールイベント情報.
/// </summary>
public class ResCampaignSale
{
	/// ガチャID
	public int	extras_id;
	/// 開始時刻（クライアントに判定は任せる）
	public int	open_date;
	/// 終了時刻
	public int	end_date;
}

/// <summary>
/// ミッションキャンペーン情報.
/// </summary>
public class ResCampaignMission
{
	///	<summary>ガチャID.</summary>
	public int	extras_id;
	///	<summary>普通のクエストＩＤの配列.</summary>
	public int[] normal_dungeon;
	///	<summary>スペシャルクエストＩＤの配列.</summary>
	public int[] special_dungeon;
	///	<summary>イージークエストＩＤの配列.</summary>
	public int[] hard_dungeon;
	///	<summary>開始時刻（クライアントに判定は任せる）.</summary>
	public int	open_date;
	///	<summary>終了時刻.</summary>
	public int	end_date;
}
/// <summary>
/// ミッションキャンペーン情報リスト.
/// </summary>
public class ResCampaignMissions : ResBase
{
	public ResCampaignMission[] mission;
}

/// <summary>
/// ガチャキャンペーン情報.
/// </summary>
public class ResCampaignGacha
{
	///	<summary>ガチャID.</summary>
	public int		extras_id;
	///	<summary>ガチャIDの配列.</summary>
	public int[]	gachas_id;
	///	<summary>開始時刻（クライアントに判定は任せる）.</summary>
	public int		open_date;
	///	<summary>終了時刻.</summary>
	public int		end_date;
}

/// <summary>
/// ハンターミッションキャンペーン情報.
/// </summary>
public class ResCampaignHxM
{
	/// ガチャID
	public int extras_id;
	/// [抑止]IDの配列.
	public int[] subdue;
	/// [限定]IDの配列.
	public int[] limited;
	/// [防衛]IDの配列.
	public int[] defense;
	/// [護衛]IDの配列.
	public int[] bodyguard;
	/// 開始時刻（クライアントに判定は任せる）
	public int open_date;
	/// 終了時刻
	public int end_date;
}

/// <summary>
/// ガチャキャンペーン情報リスト.
/// </summary>
public class ResCampaignGachas : ResBase
{
	/// ガチャリスト.
	public ResCampaignGacha[]	gachas;
}

/// <summary>
/// バトルキャンペーン情報.
/// </summary>
public class ResCampaignBattle
{
	/// ガチャID
	public int	extras_id;
	/// 開始時刻（クライアントに判定は任せる）
	public int	open_date;
	/// 終了時刻
	public int	end_date;
}

/// <summary>
/// ショップキャンペーン情報.
/// </summary>
public class ResCampaignShop
{
	/// ガチャID
	public int	extras_id;
	/// 開始時刻（クライアントに判定は任せる）
	public int	open_date;
	/// 終了時刻
	public int	end_date;
}

/// <summary>
/// アウラ復刻キャンペーン情報.
/// </summary>
public class ResCampaignLimitedAura
{
	/// ミッション
	public ResCampaignMission[] mission;
	/// 開催スケジュール
	public ResCampaignMix[] mix;
	/// ハンターミッション
	public ResCampaignHxM[] huntermission;
}

/// <summary>
/// 指定IDのプレイヤーを検索したときのレスポンス.
/// </summary>
public class ResSearchId : ResBase
{
	public int	uid;
	public string		name;
	public int	rank;
	public int	elm;
	public int	unit;
	public int	ulv;
	public int	uslv;
	public int	ablv;
	public int	fnum;
	public int	fmax;
	public int	acctime;
	public int	lpt;
	public int[] bst;
}

/// <summary>
/// プレイヤーデータの取得.
/// </summary>
public class ResGetPlayerData : ResBase
{
	/// 名前
	public string name;
	/// 属性(enum PARAMETER.PARAM_ELM)
	public int elm;
	/// 現在テランク.
	public int rank;
	/// 現在所持経験値.
	public int exp;
	/// 現在のスタミナ.
	public int sta;
	/// スタミナ回復時刻（UNIXタイム）.0は現在回復中のスタミナがないため、回復しないことを示す
	public int sta_time;
	/// 現在のBT.
	public int bt;
	/// BT時刻（UNIXタイム）.0は現在回復中のBTがないため、回復しないことを示す
	public int bt_time;
	/// リングネ.
	public int ring;
	/// ユニット所持上限数.
	public int umax;
	/// ダンジョン同時進行上限数.
	public int dmax;
	/// フレンド表示上限数.
	public int fmax;
	/// 優先フォロー（フレンド）ＩＤ.
	public int fp;
	/// 自分へのメッセージ.
	public ResMsg[] msg;
	/// グループメッセージ.
	public ResMsg[]	gmsg;
	/// ログインボーナス一覧.
	public class Bonus
	{
		/// bNUS種別ID.
		public int bonusId;
		/// 内容物の数量.
		public int amount;
	}
	/// <summary>
	/// Login bonus entries, each a bonusId with its amount.
	/// </summary>
	public Bonus[]	bonus;
	/// 未読メール（大元クエスト）.
	public int mails;
	/// メールの新着数がゼロだった時から増減したか.
	public int new_mail;
	/// ユニット所持リスト.
	public ResUnit[] units;
	/// フレンドリスト.
	public ResFriend[] friends;
	/// 編成情報.
	public class Deck
	{
		public int[] set_00;
		public int[] set_01;
		public int[] set_02;
		/// <summary>
		/// Always 3, matching the three set fields the indexer can return.
		/// </summary>
		public int Length { get { return 3; } }
		/// <summary>
		/// Indices outside 0 to 2 give null instead of throwing, so callers must check for null.
		/// </summary>
		public int[] this[int index]
		{
			get
			{
				switch(index)
				{
				case 0:		return set_00;
				case 1:		return set_01;
				case 2:		return set_02;
				default:	return null;
				}
			}
		}
	}
	/// 編成
	public Deck	decks;
	/// 現在セット中の編成番号.
	public int curDeck;
	/// アリーナ以外の媒体（クエスト／バトル等）の編成ユニットを出力する.
	public ResDeck nor_decks;
	/// アリーナの編成情報.
	public ResDeck arena_decks;
	/// フレンドポイント所持数.
	public int fnum;
	/// 購入ジュエル数.
	public int jewel;
	/// ノーマル大元ガチャ所持数.
	public int nor_gem;
	/// レア大元ガチャ所持数.
	public int rare_gem;
	/// スペシャル大元ガチャ所持数.
	public int sp_gem;
	/// アウラブック所持数上限数.
	public int amax;
	/// アウラブックのBang値.
	public int bid;
	/// アウラの書所有情報リスト.
	public ResAuraBook[] books;
	/// [ハンター]ミッション用クリアカウンター.
	public int hxr_clear_subj;
}

/// <summary>
/// アウラブック情報.
/// </summary>
public class ResAuraBook
{
	/// バンプ変数.
	public int bid;
	/// アウラブックの所持数.
	public int amount;
}

/// <summary>
/// ユニット情報.
/// </summary>
public class ResUnit
{
	/// 編成 ID.
	public int no;
	/// ユニット固有ID.
	public int uid;
	/// ユニットレベル.
	public int ulv;
	/// 経験値.
	public int uexp;
	/// スキルレベル.
	public int uslv;
	///	スロットの個数.
	public int mcnt;
	///	お気に入りの状態.
	public int fav;
	/// アビリティスキルレベル.
	public int ablv;
	/// 伐刀絶技の習得状況.
	public int lpt;
	/// 基本パラメータ(8要素).
	public int[] bst;

	///	コンストラクタ.
	public ResUnit()
	{
	}

	/// <summary>コンストラクタ.</summary>
	/// <param name="id">unit ID.</param>
	public ResUnit( int id )
	{
		// -1 marks a unit with no deck slot yet; level and skill level start at 1, exp and ability
		// level at 0.
		no = -1;
		uid = id;
		ulv = 1;
		uexp = 0;
		uslv = 1;
		ablv = 0;
		lpt = 0;
	}
}

/// <summary>
/// フレンド情報.
/// </summary>
public class ResFriend
{
	/// フレンドステータス
	public enum Stat
	{
		/// フレンドリクエストの送信パケットを投げた後
		Proposing = 1,		// フレンド申請中
		/// フレンドリクエストの申請を受け入れた
		Friend = 2,			// フレンド
	}

	/// フレンドステータス
	public int		stat;
	///	お気に入り対象のプレイヤーのユーザID.
	public int		uid;
	///	属性(enum PARAMETER_PARAM_ELM)
	public int		elm;
	///	プレイヤー名.
	public string	name;
	///	プレイヤーの現在の Rank.
	public int		rank;
	///	所持ユニット数.
	public int		fnum;
	///	所持できる最大ユニット数.
	public int		fmax;
	///	協力編成に登録されているユニットのＩＤ.
	public int		unit;
	///	応援キャラのレベル.
	public int		ulv;
	///	応援キャラのスキルレベル.
	public int		uslv;
	///	最終ログイン時刻（UNIXタイム）.
	public int		acctime;
	///	フォローした時刻.
	public int		join;
	///	アビリティレベル.
	public int		ablv;
	///	伐刀絶技の習得状況.
	public int lpt;
	///	基本パラメータ(8要素).
	public int[] bst;
}

/// <summary>
/// メッセージ.
/// </summary>
public class ResMsg
{
	/// ユーザデータ作成から有効期限（単位：日）
	public int	expire;
	/// メッセージのタイトル
	public string	title;
	/// メッセージの本文
	public string	body;
}

/// <summary>
/// メール（yなし）.
/// </summary>
public class ResMailsList : ResBase
{
	/// メールリスト.
	public ResMails[] mails;

	/// <summary>複製.</summary>
	/// <returns></returns>
	public ResMails[] Clone()
	{
		// A null mail list gives null rather than an empty array.
		if (mails == null) return null;
		ResMails[] temp = new ResMails[mails.Length];
		for (int i = 0; i < mails.Length; ++i)
		{
			// A null element in mails throws here.
			temp[i] = mails[i].Clone();
		}
		return temp;
	}
}

/// <summary>
/// メール.
/// </summary>
public class ResMails
{
	/// メールＩＤ
	public int		id;
	/// ボーナスＩＤ（bNUS種別ID）
	public int		bonusId;
	/// 本文箇所開封ステータス（1以上：開封）
	public int offered;
	/// ユーザID（送信者ユーザのID）
	public int from;
	/// UNIXタイム（送信日時）
	public int date;
	/// メールタイトル
	public string	sub = string.Empty;

	/// <summary>複製.</summary>
	/// <returns>複製したResMails.</returns>
	public ResMails Clone()
	{
		// MemberwiseClone copies the int fields by value; sub is then reassigned from sub.Clone().
		ResMails mail = this.MemberwiseClone() as ResMails;
		// Throws if sub is null; the field starts as string.Empty, but a reply that sends null
		// would break Clone.
		mail.sub = sub.Clone() as string;
		return mail;
	}

	/// <summary>開封確認.</summary>
	/// <returns>開封:true/未開封:false.</returns>
	public bool IsOpen()
	{
		// Any nonzero value counts as opened, including negative ones.
		return offered != 0;
	}
}

/// <summary>
/// メールの内容.
/// </summary>
public class ResMailDetails : ResBase
{
	/// メール情報.
	public class Contents
	{
		/// メールの配送番号.
		public int id;
		/// 開封ステータス.
		public int offered;
		/// 送信者のユーザID.
		public int from;
		/// メール受信日時.
		public int date;
		/// メールの表題.
		public string sub;
		/// メール本文.
		public string body;
	}
	/// <summary>
	/// The mail whose contents were fetched.
	/// </summary>
	public Contents	mail;

	/// 伐刀者の所持ジュエル数
	public int jewel;
	/// 伐刀者の所持リングネ数
	public int ring;
	/// メール受信直後の絶技ポイントの現在数
	public int fp;
	/// プレゼントユニット一覧 (optional)
	public ResUnit[] units;
	/// アウラの書（変更値から加算した値を足した値） (optional)
	public ResAuraBook[] books;
	/// 伐刀者の所持ノーマルガチャの素数
	public int nor_gem;
	/// 伐刀者の所持レアガチャの素数
	public int rare_gem;
	/// 伐刀者の所持スペシャルガチャの素数
	public int sp_gem;
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
/// メール一括取得.
/// </summary>
public class ResMailGetAll : ResBase
{
	/// ジュエル
	public int jewel;
	/// リングネー
	public int ring;
	/// 絶技ポイント
	public int fp;
	/// ユニット.
	public ResUnit[] units;
	/// アウラの書
	public ResAuraBook[] books;
	/// 大元ガチャ所持数
	public int nor_gem;
	/// 大元ガチャ所持数
	public int rare_gem;
	/// 大元ガチャ所持数
	public int sp_gem;
	/// 受信件数
	public int num;

	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
/// 購入レスポンス.
/// </summary>
public class ResProduct
{
	/// プロダクトID 書
	public string	product;
	/// 商品名
	public string	name;
	/// 価格 書（円、税込み）
	public int	price;
	/// 表示用価格（￥の時はｘｘｘ形式で入ってくる、小数点ありの場合には　￥１２３、４５ 形式で入って来る）
	public string	strprice;
	///	 in-app購入数（ジュエル全てがin-app）
	public int	quantity;
	/// 0:購入不可、１：購入可能
	public int	buyable;
	/// 通貨コード書
	public string	currencycode;
}

/// <summary>
/// 購入レスポンス.
/// </summary>
public class ResProductReceipt : ResBase
{
	///	 増加している可能性のあるジュエル
	public int	jewel;
	///	 ジュエルの数量
	public int	num;
	///	 1 = 付与処理を行った
	public int	add;

	/// スキルポイント情報
	public AbilitySkill skill;
}

/// <summary>
/// メッセージテーブル.
/// </summary>
public class ResMessageTable
{
	///	固有ＩＤ
	public int		id;

	///	カテゴリ
	public int		category;

	///	タイトル
	public string	header;

	///	本文
	public string	body;

	///	紐付くレスポンスコード（reserrに入ってくる）
	public int		res_code;  
}

/// <summary>
/// 誕生日チェック.
/// </summary>
public class ResBirthDayCheck : ResBase
{
	public int		birth;			// 現在の誕生日
	/// <summary>
	/// Each inner array holds one age band's bounds, in the order given by the comment; the last
	/// band has no upper bound.
	/// </summary>
	public int[][]	agelimits;		// 年齢カテゴリ[[0-5],[6-15],[16-19],[20-]]
}

/// <summary>
/// 誕生日登録.
/// </summary>
public class ResSetBirth : ResBase
{
	public int	birth;
}

/// <summary>
/// 購入プロダクト.
/// </summary>
public class ResPurchaseProduct : ResBase
{
	/// リスト.
	public ResProduct[] items;
	/// メッセージテーブル.
	public ResMessageTable[] mtable;
	/// 購入後に加算された総ジュエル数.
	public int jewel;
	/// 購入ボーナス情報.
	public ResPurchaseBonusInfo blist;
}

/// <summary>
///	購入ボーナス情報.
/// </summary>
public class ResPurchaseBonusInfo
{
	///	通常ボーナス情報（各商品で１つだけ返す）.
	public ResPurchaseBonus[] bonus;
	///	リピートボーナス情報（すべての商品で返す）.
	public ResPurchaseBonus[] rbonus;
}

/// <summary>
///	購入ボーナス.
/// </summary>
public class ResPurchaseBonus
{
	///	ジュエル購入ボーナス時のジュエル購入インデックス（１が通常購入、２以上がリピーター増加）.
	public int			index;
	///	ジュエル購入ボーナス時のボーナス一覧(普通)).
	public ResPurchaseBonusItem[] list;
	///	ジュエル購入ボーナス時のボーナス一覧(ユニット).
	public ResPurchaseBonusUnit[] ulist;
	///	ジュエル購入ボーナス時のジュエル購入回数（何回購入したか）.
	public int			count;
}

/// <summary>
/// 購入ボーナスの項目情報(普通).
/// </summary>
public class ResPurchaseBonusItem
{
	/// bNUS種別ID.
	public int bonusId;
	/// 内容物の数量.
	public int amount;
}

/// <summary>
/// 購入ボーナスの項目情報(ユニット).
/// </summary>
public class ResPurchaseBonusUnit
{
	/// bNUS種別ID.
	public int bonusId;
	/// 「ulistボーナス」でのみ使用（放出ユニットをUnit.tsvで引く時に使用する）.
	public int ulv;
	/// 「ulistボーナス」でのみ使用（放出ユニットをUnit.tsvで引く時に使用する）.
	public int uslv;
	/// 「ulistボーナス」でのみ使用（放出ユニットをUnit.tsvで引く時に使用する）.
	public int ualv;
	/// 内容物の数量.
	public int amount;
}

/// <summary>
/// 課金履歴.
/// </summary>
public class ResPurchaseHistory : ResBase
{
	/// 有償ジュエル数
	public int	paid;
	/// 無償ジュエル数
	public int	free;
}

/// <summary>
/// ユニット売却.
/// </summary>
public class ResSell : ResBase
{
	/// リングネー
	public int ring;
	/// ユニット.
	public ResUnit[] units;
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
/// アウラ売却.
/// </summary>
public class ResSellAuraBook : ResBase
{
	/// リングネー
	public int ring;
	/// アウラの書
	public ResAuraBook[] books;
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
/// 育成.
/// </summary>
public class ResPowerUp : ResBase
{
	/// リングネー
	public int ring;
	/// 付与された経験値.
	public int gainexp;
	/// スキルレベルアップ値.
	public int	slvup;
	/// アビリティレベルアップ値.
	public int ablvup;
	/// 特別ボーナス.
	public int bonus;
	/// ユニット.
	public ResUnit[] units;
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
/// 進化.
/// </summary>
public class ResJobChange : ResBase
{
	/// リングネー
	public int ring;
	/// ユニット.
	public ResUnit[] units;
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
/// ガチャ.
/// </summary>
public class ResGacha : ResBase
{
	/// ジュエル
	public int jewel;
	/// 現在の絶技ポイントの数
	public int fp;
	/// 確変プロデュースフラグ
	public int prob;
	/// ユニット.
	public ResUnit[] units;
	/// 光の種ガチャ情報
	public ResBonusGachaFree campaign;
	/// 光の種ボーナス情報
	public ResBonusGachaOmake campaign_bonus;
	/// ボーナス情報
	public ResBonusGacha bonus;
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
/// 光の種ボーナス情報.
/// </summary>
public class ResBonusGachaOmake
{
	/// キャンペーンID
	public int campaign_id;
}

/// <summary>
/// 光の種ガチャ情報.
/// </summary>
public class ResBonusGachaFree
{
	/// キャンペーンID
	public int campaign_id;
	public int mean;
	public int counts;
}

/// <summary>
/// ボーナス情報.
/// </summary>
public class ResBonusGacha
{
	/// メッセージ
	public string msg;
	/// 受け取ったメール件数
	public int mails;
}

/// <summary>
/// ガチャバナー.
/// </summary>
public class ResGachaBanner
{
	/// ガチャカテゴリ(2:スカウトガチャ. 3:エンブリオ.)
	public int category;

	/// ガチャイベントリスト.
	public ResGachaEvents[] events;
}

/// <summary>
/// ガチャイベント.
/// </summary>
public class ResGachaEvents
{
	/// ガチャ配信ID
	public int id;
	/// ガチャオープン[yyyymmddhhmm]
	public int open_date;
	/// ガチャ終了[yyyymmddhhmm]
	public int end_date;
}

/// <summary>
/// ガチャバナーURLリスト
/// </summary>
public class ResGachaBannerURL
{
	/// ガチャ配信IDリスト
	public int[] ids;
	/// 日本語版バナー画像のURL
	public string url;
}

/// <summary>
/// ガチャキャンペーン情報.
/// </summary>
public class ResCampaignGachaBanner : ResBase
{
	/// スカウトガチャリスト.
	public ResGachaBanner[] campaigns;

	/// 日本語版バナーURLリスト.
	public ResGachaBannerURL[] banners;
}

/// <summary>
/// ショップ画面のレスポンス.
/// </summary>
public class ResShop : ResBase
{
	/// 現在のスタミナ.
	public int	sta;
	/// スタミナ回復時刻（UNIXタイム）.0は現在回復中のスタミナがないため、回復しないことを示す
	public int	sta_time;
	/// 総ユニット保持可能所数.
	public int	umax;
	/// フレンドＭＡＸ数.
	public int	fmax;
	/// アウラの書保持可能所数.
	public int	amax;
	/// 所持有償ジュエル.
	public int	jewel;
	/// 現在のＢＴ数.
	public int	bt;
	/// ＢＴ回復時刻.
	public int	bt_time;
}

/// <summary>
///	フレンド一覧（フレンド＋フレンド申請中＋フレンド申請来ている）の取得レスポンス.
/// </summary>
public class ResFriendAll : ResBase
{
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
///	フレンド受信リスト取得.
/// </summary>
public class ResFriendRequestGetList : ResBase
{
	/// リスト.
	public ResFriend[] friends;
}

/// <summary>
///	フレンド申請取消し.
/// </summary>
public class ResFriendRequestCancel : ResBase
{
	///	取り消して更に残っているフレンド申請数
	public int num;
}

/// <summary>
/// フレンド申請許認可拒否(一括).
/// </summary>
public class ResFriendRejectAll : ResBase
{
}

/// <summary>
/// フレンド協力編成一覧取得.
/// </summary>
public class ResHelpers : ResBase
{
	/// リスト.
	public ResFriend[] helpers;
}

/// <summary>
/// デバッグメニュー情報.
/// </summary>
public class ResDebug : ResBase
{
	/// リングネー
	public int ring;
	/// 伐刀者のランク
	public int rank;
	/// 伐刀者の経験値
	public int exp;
	/// ダンジョン同時進行数上限
	public int dmax;
	/// 大元フレンド上限数
	public int fmax;
	/// 優先フォロー大元フレンドのＩＤ
	public int fp;
	/// スタミナ.
	public int sta;
	/// スタミナ回復時刻（UNIXタイム）.0は回復しないことを示す
	public int sta_time;
	/// 持てるユニットの上限数.
	public int umax;
	/// ジュエル.
	public int	jewel;
	/// ユニット.
	public ResUnit[] units;
}

/// <summary>
/// デバッグ削除.
/// </summary>
public class ResDebugDelete : ResBase
{
}

/// <summary>
/// デバッグJSON.
/// </summary>
public class ResDebugJSON : ResBase
{
	public string	json;

	/// <summary>コンストラクタ.</summary>
	/// <param name="json">JSON</param>
	public ResDebugJSON( string json )
	{
		// Stored as given, null included.
		this.json = json;
	}
}

/// <summary>
/// 通常クエスト進行情報.
/// </summary>
public class ResDungeonNormal
{
	/// 現在進行中のクエスト(0というidはnull、タウン).
	public int[] cur;
	/// 踏破可能な通常クエストのリスト.
	public int[] next;
}

/// <summary>
/// ハードクエスト進行情報.
/// </summary>
public class ResDungeonHard
{
	/// 現在進行中のハードクエスト(0というidはnull、タウン).
	public int[] cur;
	/// 踏破可能なハードクエストのリスト.
	public int[] next;
}

/// <summary>
/// ダンジョン進行情報（一覧画面を開いてきた).
/// </summary>
public class ResDungeonListAll : ResBase
{
	/// 通常ダンジョン情報.
	public ResDungeonNormal	ndun;
	/// スペシャルダンジョン情報.
	public int[][] sdun;
	/// ハードダンジョン情報.
	public ResDungeonHard hdun;
}

/// <summary>
/// ダンジョン進行情報（一覧画面を開いてきた).
/// </summary>
public class ResDungeonListNormal : ResBase
{
	/// 通常ダンジョン情報.
	public ResDungeonNormal	ndun;
}

/// <summary>
/// ダンジョン進行情報（一覧画面を開いてきた).
/// </summary>
public class ResDungeonListSpecial : ResBase
{
	/// スペシャルダンジョン情報.
	public int[][] sdun;
}

/// <summary>
/// ダンジョン進行情報（一覧画面を開いてきた).
/// </summary>
public class ResDungeonToken : ResBase
{
	/// アークショットトークン (ff + #文字列を連結した16文字の文字列).
	public string token;
}

/// <summary>
/// ダンジョンごとのドロップ結果.
/// </summary>
public class ResDungeonDrop
{
	/// マップID.
	public int mapId;
	/// 雑魚のクエスト枠ドロップ.
	public int[] enemy;
	/// ボスのクエストのドロップ.
	public int[] boss;
}

/// <summary>
/// ダンジョンごとのドロップ結果.
/// </summary>
public class ResDungeonGemDrop
{
	/// マップID.
	public int mapId;
	/// レア度（配列）.
	public int[] enemy;
	/// 大元ガチャの素材のドロップ.
	public int[] rarity;
}

/// <summary>
/// ダンジョンスニークの結果.
/// </summary>
public class ResDungeonSneak : ResBase
{
	/// 現在のスタミナ.
	public int	sta;
	/// スタミナ回復時刻（UNIXタイム）.0は現在回復中のスタミナがないため、回復しないことを示す
	public int	sta_time;
	/// ハッシュ値.
	public string	hash;
	/// フレンドポイント.
	public int fp;
	/// ユニット.
	public int[] units;
	/// ボス.
	public int[] boss;
	/// 編成ユニットの経験値加算ユニットＩＤ.
	public int[] sets;
	/// マップごとのドロップ結果.
	public ResDungeonDrop[]	drops;
	/// 大元ガチャのドロップ結果.
	public ResDungeonGemDrop[] gems;
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
/// リトライ・訓練（中級）・スペシャルの出入場ログ.
/// </summary>
public class ResDungeonContinue : ResBase
{
	/// ジュエル
	public int	jewel;
}

/// <summary>
/// ダンジョンのギブアップ.
/// </summary>
public class ResDungeonGiveUp : ResBase
{
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
/// ダンジョン結果反映.
/// </summary>
public class ResDungeonClear : ResBase
{
	/// user_dataに入っている値（mysqlのrankを取得してくる）.
	public int rank;
	/// Rankが上がったかどうか.
	public int rankup;
	/// データベースに保存されている経験値（ファイルに保存されてる値を取得してるだけ）.
	public int exp;
	/// ＥＸＰが変わっていたら、返ってくる（＝今回クリアしてとれた経験値）.
	public int gainexp;
	/// リングネー
	public int ring;
	/// ジュエル【絶叫】.
	public int jewel;
	/// ジュエル配布数【絶叫】.
	public int gainjewel;
	/// ユニット「変更されたパラメータのみ返す」.
	public ResUnit[] units;
	/// 編成ユニット「ダンジョン終了時点の後編成パラメータを全て返す」.
	public ResUnit[] deckunits;
	/// クエストタイムボーナスが貰えたかどうか.
	public bool	timebonus;
	/// スタミナ.
	public int	sta;
	/// 最大スタミナ.
	public int	staMax;
	/// スタミナの回復時刻.
	public int	staTime;
	/// 通常大ガチャ所持数.
	public int	nor_gem;
	/// レア大元ガチャ所持数.
	public int	rare_gem;
	/// スペシャル大元ガチャ所持数.
	public int	sp_gem;
	/// 変更値から加算した値のみを変更された順で書記.
	public int[] books;
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
/// LVアップ演出に対応した、報酬のユニット.
/// </summary>
public class ResRewardUnit : ResUnit
{
	/// 図鑑登録ユニットフラグ.
	public bool isKnownUnit;

	/// コンストラクタ.
	public ResRewardUnit()
	{
	}

	/// <summary>コンストラクタ.</summary>
	/// <param name="unit">ユニットの情報.</param>
	/// <param name="isKnowUnit">図鑑登録ユニットフラグ</param>
	public ResRewardUnit( ResUnit unit, bool isKnowUnit )
	{
		no		= unit.no;
		uid		= unit.uid;
		ulv		= unit.ulv;
		uexp	= unit.uexp;
		uslv	= unit.uslv;
		ablv	= unit.ablv;
		mcnt	= unit.mcnt;
		fav		= unit.fav;
		lpt		= unit.lpt;
		// bst is shared with the source unit, not copied.
		bst		= unit.bst;
		isKnownUnit		= isKnowUnit;
	}
}

/// <summary>
/// お宝ハンター.ワードのトークン.
/// </summary>
public class ResTreasureHunterToken : ResBase
{
	/// ニュースのトークン.
	public string token;
}

/// <summary>
/// ランダムに発見したお宝の内容.
/// </summary>
public class ResTreasureBox
{
	/// [種別ID].
	public int itemId;
	/// つまみ個数.
	public int num;
}

/// <summary>
/// お宝ハンターアプリ起動演出のスキップ.
/// </summary>
public class ResTreasureHunterSneak : ResBase
{
	/// スキップ完了の判定時刻.
	public int next_time;
	/// 報酬管理用ハッシュ変数.
	public string hash;
	/// 編成ユニットユニットＩＤ.
	public int[] sets;
	/// ランダムに発見したお宝の内容.
	public ResTreasureBox treasure;
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
/// リトライ・スペシャルの出入場ログ.
/// </summary>
public class ResTreasureHunterContinue : ResBase
{
	/// ジュエル
	public int jewel;
}

/// <summary>
/// お宝ハンターのギブアップ.
/// </summary>
public class ResTreasureHunterGiveUp : ResBase
{
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
/// お宝ハンククリア結果.
/// </summary>
public class ResTreasureHunterClear : ResBase
{
	/// 報酬管理用ハッシュ変数.
	public string hash;
	/// メールの新着数がゼロだった時から増減したか.
	public int new_mail;
	/// 変更値から加算した値のみを変更された順で書記.
	public int[] books;
	/// 編成ユニットのID.
	public int[] sets;
	/// ランダムに発見したお宝の内容.
	public ResTreasureBox treasure;
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
/// お宝ハンターの解放状態取得.
/// </summary>
public class ResTreasureHunterInfo : ResBase
{
	/// お宝ハンターの解放状態情報(ダンジョンべ).
	public ResTreasureDungeonInfo[] info;
	/// お宝ハンターの解放状態情報(キャンペーンべ).
	public ResTreasureCampaignInfo[] campaign;
	/// お宝ハンターの解放情報.
	public ResTreasureData[] data;
}

/// <summary>
/// お宝ハンターの解放情報.
/// </summary>
public class ResTreasureDungeonInfo
{
	/// ダンジョンID.
	public int dungeon;
	/// 解放時刻[YYYYMMDDhhmmss][0:制限なし].
	public int release;
	/// 期間限定時刻[YYYYMMDDhhmmss][0:制限なし].
	public int expire;
}

/// <summary>
/// お宝ハンターの解放情報.
/// </summary>
public class ResTreasureCampaignInfo
{
	/// お宝ハンターイベント配信ID.
	public int extras_id;
	/// 開始からユーザが解放する時間間隔（分）.
	public int interval;
	/// 開始時刻（yyyymmddhhmmss）[0:制限なし].
	public int open;
	/// 終了時刻（yyyymmddhhmmss）[0:制限なし].
	public int close;
}

/// <summary>
/// お宝ハンターのダンジョンごとの情報.
/// </summary>
public class ResTreasureData
{
	/// ダンジョンID.
	public int dungeon;
	/// 連続で挑戦できるようになる次の時刻.
	public int next_time;
	/// 実績番号.
	public int achieve;
}

/// <summary>
///	お宝ハンターの開始情報(解放状態取得と開始時刻算出).
/// </summary>
public class ResTreasureHunterUnLock : ResBase
{
	/// 保持ジュエル数.
	public int jewel;
	/// お宝ハンターの解放情報.
	public ResTreasureData[] data;
}

/// <summary>
/// アリーナ情報取得.
/// </summary>
public class ResArenaInfo : ResBase
{
	/// アリーナ参加固有ＩＤ.
	public int aid;
	/// アリーナ上の序列.
	public int arank;
	/// 現在の到達階層（１スタートの数字を入れて返す）.
	public int floor;
	/// アリーナポイント.
	public int apt;
	/// 勝利数.
	public int wnum;
	/// 敗北数.
	public int lnum;
	/// 現在のＢＴ数.
	public int bt;
	///	ＢＴ時間.
	public int bt_time;
	/// アリーナ用編成情報.
	public ResDeck	arena_decks;
	/// アリーナ順位ボーナス.
	public int[] achievedbonus;
}

/// <summary>
///	アリーナ全体ランキング取得.
/// </summary>
public class ResArenaRankingAll : ResBase
{
	/// アリーナ順位.
	public ArenaRank[] arank;
}

/// <summary>
///	アリーナ友達ランキング取得.
/// </summary>
public class ResArenaRankingFriend : ResBase
{
	/// アリーナ順位.
	public ArenaRank[] frank;
}

/// <summary>
///	アリーナ順位.
/// </summary>
public class ArenaRank
{
	///	表示アリーナ順位.
	public int arank;
	///	プレイヤー名.
	public string	name;
	///	プレイヤーの現在の Rank.
	public int rank;
	///	自分のプレイヤー固有ＩＤ.
	public int uid;
	///	対戦相手プレイヤー固有ＩＤ.
	public int oid;
	///	アリーナポイント.
	public int apt;
	///	勝利数.
	public int wnum;
	///	敗北数.
	public int lnum;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public ArenaRank()
	{}
	/// <summary>
	/// コンストラクタ（要約）.
	/// </summary>
	public ArenaRank( ArenaRank rank )
	{
		arank		= rank.arank;
		name		= rank.name;
		this.rank	= rank.rank;
		uid			= rank.uid;
		oid			= rank.oid;
		apt			= rank.apt;
		wnum		= rank.wnum;
		lnum		= rank.lnum;
	}
}

/// <summary>
///	アリーナ挑戦者またはアリーナ防衛記録取得.
/// </summary>
public class ResArenaRecord : ResBase
{
	/// アリーナ防衛記録.
	public ArenaRecord[] record;
}

/// <summary>
///	アリーナ防衛記録.
/// </summary>
public class ArenaRecord
{
	/// ステータス (0:集計用 1:結果.
	public enum Stat
	{
		/// 集計用.
		Aggregate = 0,
		/// 結果.
		Result = 1,
	}

	/// 挑戦してきた(防衛した)アリーナ参加固有ＩＤ.
	public int				aid;
	/// 挑戦者(守備側)の名前.
	public string			name;
	/// 試合結果or試合集計用ステータス (0:集計用 1:試合結果).
	public int				stat;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public ArenaRecord()
	{}
	/// <summary>
	/// コンストラクタ（要約）.
	/// </summary>
	public ArenaRecord( ArenaRecord record )
	{
		aid			= record.aid;
		// string.Copy throws on a null name, so a record without a name cannot be copied by this
		// constructor.
		name		= string.Copy( record.name );
		stat		= record.stat;
	}
}

/// <summary>
///	アリーナ展示部情報.
/// </summary>
public class ResArenaExbition : ResBase
{
	///	展示部ユニット配列.
	public ResUnit[] units;
}

/// <summary>
///	アリーナマッチングリスト.
/// </summary>
public class ResArenaMatching : ResBase
{
	/// <summary>
	/// Opponents offered for an arena match.
	/// </summary>
	public ResArenaOpponent[] opponents;
}

/// <summary>
///	アリーナ対戦相手リスト.
/// </summary>
public class ResArenaOpponent
{
	///	対戦相手ユーザＩＤ.
	public int ouid;
	///	アリーナ順位.
	public int arank;
	///	プレイヤー名.
	public string	name;
	///	プレイヤーの現在の Rank.
	public int rank;
	///	アリーナポイント.
	public int apt;
	///	勝利数.
	public int wnum;
	///	敗北数.
	public int lnum;
	///	展示部ユニット配列.
	public ResArenaUnit[] units;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public ResArenaOpponent()
	{}
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public ResArenaOpponent( ArenaRank arenaRank, ResUnit[] units )
	{
		ouid	= arenaRank.oid;
		arank	= arenaRank.arank;
		name	= arenaRank.name;
		rank	= arenaRank.rank;
		apt		= arenaRank.apt;
		wnum	= arenaRank.wnum;
		lnum	= arenaRank.lnum;

		// Null slots are skipped, so the result can be shorter than the input and positions do not
		// line up with the input slots. A null units array throws at Length.
		System.Collections.Generic.List< ResArenaUnit > arenaUnits = new System.Collections.Generic.List<ResArenaUnit>();
		for ( int i = 0; i < units.Length; i++ )
		{
			if ( units[ i ] == null )
				continue;

			ResArenaUnit arenaUnit = new ResArenaUnit();
			arenaUnit.uid	= units[ i ].uid;
			// The arena unit's ualv takes the source unit's ablv; the two fields hold the same
			// level under different names.
			arenaUnit.ualv	= units[ i ].ablv;
			arenaUnit.uslv	= units[ i ].uslv;
			arenaUnit.ulv	= units[ i ].ulv;
			arenaUnit.lpt	= units[ i ].lpt;
			// The bst array is shared, not copied, so changes through either object show in both.
			arenaUnit.bst	= units[ i ].bst;

			arenaUnits.Add( arenaUnit );
		}
		this.units = arenaUnits.ToArray();
	}
}

/// <summary>
///	対戦相手展示部ユニット.
/// </summary>
public class ResArenaUnit
{
	///	ユニットＩＤ.
	public int uid;
	///	現在のユニットのＬＶ.
	public int ulv;
	///	スキルレベル.
	public int uslv;
	///	アビリティスキルレベル.
	public int ualv;
	///	絶技ＬＶ.
	public int lpt;
	///	基本パラメータ(8要素).
	public int[] bst;
}

/// <summary>
///	アリーナ対戦開始情報.
/// </summary>
public class ResArenaStartBattle : ResBase
{
	///	ＢＴ数.
	public int bt;
	///	行動時刻.
	public int bt_time;
	///	ハッシュ変数.
	public string hash;
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
///	アリーナ勝敗情報.
/// </summary>
public class ResArenaEndBattle : ResBase
{
	///	現在の到達階層.
	public int floor;
	///	アリーナポイント.
	public int apt;
	///	勝利数.
	public int wnum;
	///	敗北数.
	public int lnum;
	///	ＢＴ数.
	public int bt;
	///	行動時刻.
	public int	bt_time;
	/// メールの新着数がゼロだった時から増減したか.
	public int	new_mail;
	/// 達成点・順位報酬情報.
	public ResArenaSubjectBonus	bonus;
	/// 編成ユニットのログ情報配列(enum 編成ユニット).
	public ResUnit[] deckunits;
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
///	アリーナ達成点・順位ボーナス.
/// </summary>
public class ResArenaSubjectBonus
{
	/// アリーナポイント.
	public int point;
	/// プレイヤーの所持している順位報酬.
	public int[] nowbonus;
	/// 目標達成順位付近の順位が未来し所持していなかったら順位報酬の配布.
	public int[] newbonus;
	/// アリーナランキングで到達しているアリーナ順位付近の順位報酬一覧.
	public int[] achievedbonus;
}

/// <summary>
/// ハンターミッションが配信中かチェック.
/// </summary>
public class ResHxMOpenInfo : ResBase
{
}

/// <summary>
/// ハンターミッションデータ取得.
/// </summary>
public class ResHxMInfo : ResBase
{
	/// 抑止力のカウンター.
	public int[][] bmission;
	/// 護衛のカウンター.
	public int[][] dmission;
	/// 限定のカウンター.
	public int[][] lmission;
	/// 防衛のカウンター.
	public int[][] smission;
}

/// <summary>
/// ハンターミッションのリトライ時差のため情報を取得.
/// </summary>
public class ResHxMMissionInfo : ResBase
{
}

/// <summary>
/// ハンターミッションの出立.
/// </summary>
public class ResHxMDungeonSneak : ResBase
{
	/// 現在のスタミナ.
	public int	sta;
	/// スタミナ回復時刻（UNIXタイム）.0は現在回復中のスタミナがないため、回復しないことを示す
	public int	sta_time;
	/// ハッシュ値.
	public string	hash;
	/// フレンドポイント.
	public int	fp;
	/// 獲得したコイン数.
	public int	coin;
	/// 編成ユニットの経験値加算ユニットＩＤ.
	public int[]	sets;
	/// ハンターミッションのクリア報酬獲得フラグ(0:未消化 1:消化済み).
	public int hxr_clear_subj;
}

/// <summary>
/// ハンターミッションの達成連絡.
/// </summary>
public class ResHxMDungeonClear : ResBase
{
	/// user_dataに入っている値（mysqlのrankを取得してくる）.
	public int rank;
	/// Rankが上がったかどうか.
	public int rankup;
	/// データベースに保存されている経験値（ファイルに保存されてる値を取得してるだけ）.
	public int exp;
	/// ＥＸＰが変わっていたら、返ってくる（＝今回クリアしてとれた経験値）.
	public int gainexp;
	/// リングネー
	public int ring;
	/// ジュエル.
	public int jewel;
	/// 編成ユニット「ダンジョン終了時点の後編成パラメータを全て返す」.
	public ResUnit[] deckunits;
	/// スタミナ.
	public int	sta;
	/// 最大スタミナ.
	public int	staMax;
	/// スタミナの回復時刻.
	public int	staTime;
	/// [獲得種類数/配布種類数]循環カウンタ.
	public int	prog;
	/// 該当場所で使用した実績番号.
	public int	achieve;
	/// 受け取った実績番号.
	public int	getAchieve;
	/// メールの新着数がゼロだった時から増減したか.
	public int	new_mail;
	/// 変更値から加算した値のみを変更された順で書記.
	public int[] books;
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
///	レイドボス一覧API.
/// </summary>
public class ResRaidBossList : ResBase
{
}

/// <summary>
///	ハンター達が集めた報告書の一覧と達成状況.
/// </summary>
public class ResHunterReportGetList : ResBase
{
	/// レポートRESULT_DATA.
	public ResHunterReportMissionData[] missions;
	/// これまでにクリアしたミッションの一覧（カンマ区切りで再向きに入る）.
	public int[] clearIds;
	/// メールの新着数がゼロだった時から増減したか.
	public int new_mail;
	/// ハンターミッションの達成カウンター加算のカウンタ値
	public int hxr_clear_subj;
}

/// <summary>
/// レポートRESULT_DATA.
/// </summary>
public class ResHunterReportMissionData
{
	/// ミッション開始時刻.
	public int open;
	/// ミッション終了時刻.
	public int close;
	/// カウンター.
	public int progress;
	/// ミッションデータ管理番号.
	public int id;
	/// ミッションのクリア状況[0:達成条件未払い/1:報酬受取未払い/2:報酬受取済み/3:該当パラメータがこなくて不完全]
	public int status;
}

/// <summary>
/// 名前変更.
/// </summary>
public class ResNameChange : ResBase
{
	///　任意の名前
	public string name;
}

/// <summary>
/// ログインで入ってくる外部テキスト情報.
/// </summary>
public class ResLoginBaseInfo : ResBase
{
	/// 中央のリソースサーバのＵＲＬ.
	public string @base;
	/// 接続先の最新のリソースバージョン.
	public string rver;
	/// データベースの更新開始時間.
	public int? mainteStart;
	/// データベースの更新終了時間.
	public int? mainteEnd;
	/// <summary>
	/// Nullable like mainteStart and mainteEnd' neighbours is not; this is a plain string and may
	/// be null.
	/// </summary>
	public string	mainteMsg;
	/// 外部サイトＵＲＬ
	public string	links;
	/// 最新アセット情報
	public string	dlist;
	/// 同じ中央サーバが選ばれたらアカウント牽引時刻
	public int inherit;
	/// 文字列出力.
	public override string ToString()
	{
		// inherit is left out of this text.
		return string.Format( "[ResLoginBaseInfo]\nbase={0}\nrver={1}\nmainteStart={2}\nmainteEnd={3}\nmainteMsg={4}\nlinks={5}\ndlist={6}", @base, rver, mainteStart, mainteEnd, mainteMsg, links, dlist );
	}
}

/// <summary>
/// リソース情報取得レスポンス.
/// </summary>
public class ResInfoAssets : ResBase
{
	/// ＵＲＬ
	public string site;
	/// 期間
	public int term;
	/// アセットリスト
	public List<Assets> assets = new List<Assets>();

	/// Assetsメンバ
	public class Assets
	{
		/// アセット名
		public string	name;
		/// マスタデータ更新時刻
		public int	mtime;
		/// クラスチェックサム
		public uint	crc;

		/// 文字列出力.
		/// <returns>変数の情報</returns>
		public override string ToString()
		{
			return string.Format( "name={0}, mtime={1}, crc={2}", name, mtime, crc );
		}

		/// Assetsリストの文字列出力.
		/// <param name="assets">アセットリスト</param>
		/// <returns>アセットリストの情報</returns>
		public static string ToStringList( List<Assets> assets )
		{
			// Builds by repeated concatenation, one line per asset with a four-space indent; a
			// null list throws.
			string str = string.Empty;
			foreach ( var asset in assets )
				str += "    " + asset.ToString() + "\n";
			return str;
		}
	}

	/// 文字列出力.
	/// <returns>変数情報</returns>
	public override string ToString()
	{
		// The assets list starts empty, so an unset reply prints no asset lines.
		return string.Format( "[ResInfoAssets]\nsite={0}\nterm={1}\nassets=\n{2}", site, term, Assets.ToStringList( assets ) );
	}
}

/// <summary>
/// 外部ＵＲＬ取得.
/// </summary>
public class ResInfoLinks : ResBase
{
	/// 利用規約ページ.
	public string rules;
	/// 特定商取引法ページ.
	public string settle;
	/// 資金決済法ページ.
	public string commerce;
	/// クレジットページ.
	public string credit;
	/// 権利表示ページ.
	public string copyright;
	/// ヘルプページ.
	public string info;
	/// 外部情報配信ページ.
	public string	ginfo;
	/// お問い合わせページ.
	public string support;
	/// アカウントコード発行先URL.
	public string store;
	/// 外部結線テキスト.
	public ExLinks[] external;
	/// プライバシーポリシー.
	public ExLinks[] privilege;
	/// ガチャバナー結線テキスト.
	public GachaLinks gtbllinks;
}

/// <summary>
/// 外部結線テキスト.
/// </summary>
public class ExLinks
{
	///　結線名.
	public string name;
	///　URL
	public string url;
}

/// <summary>
/// ガチャバナー結線テキスト.
/// </summary>
public class GachaLinks
{
	///　スカウトガチャの結線URL.
	public string scout;
	///　エンブリオガチャの結線URL.
	public string pre;
	///　イベント用の結線URL.
	public string evn;
}

/// <summary>
/// ページ表示情報.
/// </summary>
public class InfoLinks
{
	/// links for Keys.
	public Dictionary< string, string > links = new Dictionary<string, string>();
	/// external links.
	public List< ExLinks > external = new List<ExLinks>();
	/// privilage page.
	public List<ExLinks> privilege = new List<ExLinks>();
	/// gachalinks.
	public GachaLinks gtbllinks = new GachaLinks();

	/// コンストラクタ.
	public InfoLinks()
	{
	}

	/// <summary>
	/// 外部ＵＲＬ取得[ResInfoLinksからの変換処理].
	/// </summary>
	public void Conversion( ResInfoLinks iLinks )
	{
		// Each value goes through ToString(), so a null string field in the reply throws
		// NullReferenceException and leaves the entries after it unset. Key.serial is not filled
		// here and only comes from SetLinks.
		links[ Key.res.ToString()		] = iLinks.res.ToString();
		links[ Key.rules.ToString()		] = iLinks.rules.ToString();
		links[ Key.settle.ToString()	] = iLinks.settle.ToString();
		links[ Key.commerce.ToString()	] = iLinks.commerce.ToString();
		links[ Key.credit.ToString()	] = iLinks.credit.ToString();
		links[ Key.copyright.ToString()	] = iLinks.copyright.ToString();
		links[ Key.info.ToString()		] = iLinks.info.ToString();
		links[ Key.ginfo.ToString()		] = iLinks.ginfo.ToString();
		links[ Key.support.ToString()	] = iLinks.support.ToString();
		links[ Key.store.ToString()		] = iLinks.store.ToString();

		// 外部共通リンク.
		external = new List<ExLinks>(iLinks.external);

		// プライバシーポリシー.
		SetPrivilage( iLinks.privilege );

		// ガチャリンク.
		gtbllinks = iLinks.gtbllinks;
	}

	/// <summary>
	/// プライバシーポリシーのＵＲＬ設定.
	/// </summary>
	public void SetPrivilage( ExLinks[] links )
	{
		// A new list replaces the old one, so privacy entries from an earlier call do not pile up.
		privilege = new List<ExLinks>();
		// A null links array throws here, as does a null url on any element.
		foreach(var v in links)
		{
			// Every "@UID" in each URL is replaced with the current user id. The ExLinks objects
			// are changed in place, so the passed array holds the replaced URLs too, and running
			// this twice on the same objects finds no "@UID" left.
			v.url = v.url.Replace( "@UID", GlobalObject.instance.playerInfo.userId.ToString() );
			privilege.Add(v);
		}
	}

	/// <summary>
	/// ＵＲＬ設定.
	/// </summary>
	public void SetLinks( Key key, string url )
	{
		string keyStr = key.ToString();
		// Key Check.
		if ( links.ContainsKey( keyStr ) )
		{
			links[ keyStr ] = url;
			return;
		}
		// Key Add.
		links.Add( keyStr, url );
	}

	/// <summary>
	/// ＵＲＬ取得.
	/// </summary>
	public string GetLinks( Key key )
	{
		// Keys are stored by enum name, so renaming an enum member changes the key and drops the
		// stored URL.
		string keyStr = key.ToString();
		// Key Check.
		if ( links.ContainsKey( keyStr ) )
			return links[ keyStr ];
		// 例外URLを返却.
		return "http://support.example/contact";
	}

	/// <summary>
	/// 外部リンクEnum
	/// </summary>
	public enum Key : int
	{
		/// 応答結果.
		res = 0,
		/// 利用規約ページ.
		rules,
		/// 特定商時法ページ.
		settle,
		/// 資金決済法ページ.
		commerce,
		/// クレジットページ.
		credit,
		/// 権利表示ページ.
		copyright,
		/// ヘルプページ.
		info,
		/// 外部情報配信.
		ginfo,
		/// お問い合わせページ.
		support,
		/// アカウントコード発行先URL.
		serial,
		/// ストアＵＲＬ.
		store,
	}
}

/// <summary>
/// 友達情報変更レスポンス.
/// </summary>
public class ResDebugFriendCreate : ResBase
{
	/// フレンド名.
	public string friend_name = string.Empty;
}

/// <summary>
/// デバッグ用フレンドランク変更レスポンス.
/// </summary>
public class ResDebugFriendModRank : ResBase
{
	/// コンストラクタ.
	public ResDebugFriendModRank()
	{
	}
}

/// <summary>
/// ログインボーナス.
/// </summary>
[Serializable]
public class ResLoginbonus : ResBase
{
	/// 通常ログインボーナス.
	public LoginBonus[] cbonus;
	/// 一時キャンペーンボーナス.
	public LoginBonus[] tbonus;
	/// 担当者ボーナス.
	public LoginBonus[] ebonus;
	/// ミッションボーナス.
	public MissionBonus mbonus;
}

/// <summary>
/// ログインボーナス情報.
/// </summary>
[Serializable]
public class LoginBonus
{
	/// bonus.
	[Serializable]
	public class Bonus
	{
		/// bNUS種別ID.
		public int bonusId;
		/// 内容物の数量.
		public int amount;
	}

	/// 連続ログイン日数.
	public int count;
	/// bonus.
	public Bonus[] bonus;
}

/// <summary>
/// ミッションボーナス情報.
/// </summary>
[Serializable]
public class MissionBonus
{
	/// 達成回数.
	public int cnt;

	///　追加立候補有無.
	public int as_friend;
}

/// <summary>
/// ログインボーナス情報取得レスポンス.
/// </summary>
[Serializable]
public class ResLoginBonusInfo : ResBase
{
	/// 初回ボーナス情報.
	public LoginBonusInfo bbonus;
	/// 通常ボーナス情報.
	public LoginBonusInfo cbonus;
	/// 一時ボーナス情報.
	public LoginBonusInfo tbonus;
	/// 紹介ボーナス情報.
	public LoginBonusInfo ebonus;
	/// ワンチャンボーナス情報.
	public OneChanceBonus[] ocbonus;
	/// ミッションボーナス情報.
	public MissionBonusInfo mbonus;
	/// 急速ログインミッション情報.
	///	int日目を表す.
	public int tlogincount;
}

/// <summary>
/// ログインボーナス取得情報.
/// </summary>
[Serializable]
public class LoginBonusInfo
{
	/// 受け取った回数.
	public int index;
	/// BonusList.
	[Serializable]
	public class Bonus
	{
		/// bNUS種別ID.
		public int		bonusId;
		/// 内容物の数量.
		public int		amount;
		/// 何回目か数値で表す.
		public int		day;
		/// レア度.
		public string	rare;
		/// ボーナス名.
		public string	name;
	}
	/// bonus.
	public Bonus[] bonus;
	/// 初回ボーナスの場合、表示するための文章.
	public BeginnersGuideText	text;

	/// 初回ボーナスの文章.
	public class BeginnersGuideText
	{
		/// ヘッダー.
		public string	subject;
		/// 本文.
		public string	body;
	}

	/// コンストラクタ.
	public LoginBonusInfo()
	{
		// -1 means nothing received yet; GetBonusList then never sets nowDay from an entry.
		index = -1;
		// An empty array, not null, so a default instance makes GetBonusList return null through
		// the length check.
		bonus = new Bonus[0];
		text = new BeginnersGuideText();
	}

	/// BonusList.
	public class BonusItem
	{
		/// bNUS種別ID.
		public int		bonusId;
		/// 内容物の数量.
		public int		amount;
		/// レア度.
		public string	rare;
		/// ボーナス名.
		public string	name;
	}

	/// 次は何を何個貰えるのかリストを生成.
	public class BonusList
	{
		/// 日数.
		public int day;
		/// 報酬.
		public List< BonusItem > item = new List<BonusItem>();
	}

	/// 次は何を何個貰えるのかリストを生成.
	/// <returns>生成したリスト.</returns>
	public List< BonusList > GetBonusList( ref int newIndex )
	{
		// Returns null, not an empty list, when there are no bonus entries, so callers must check
		// for null; newIndex is left unchanged in that case.
		if ( bonus == null ) return null;
		if ( bonus.Length == 0 ) return null;

		var list = new List< BonusList >();

		// 受け取り済みの日数
		int	nowDay = 0;

		// ボーナスの項目を日付ごとに仕分ける
		for ( int i = 0; i < bonus.Length; i++ )
		{
			var data = bonus[ i ];

			// 受け取り済みの日数を取得
			if ( i == index )
				nowDay = data.day;

			// 項目をボーナスリストに登録
			var item = new BonusItem();
			item.bonusId	= data.bonusId;
			item.amount		= data.amount;
			item.rare		= data.rare;
			item.name		= data.name;

			// 同じ日数を見つける
			var temp = list.Find( (LoginBonusInfo.BonusList	bonusList) =>
			{
				return bonusList.day == data.day;
			} );

			// 見つかったら同じ日数リストに登録
			if ( temp != null )
				temp.item.Add( item );
			// 見つからなかったら新規リストを作って登録
			else
			{
				var temp2	= new BonusList();
				temp2.day	= data.day;
				temp2.item.Add( item );
				list.Add( temp2 );
			}
		}

		// 並び替え
		list.Sort( (LoginBonusInfo.BonusList a, LoginBonusInfo.BonusList b) =>
		{
			// Subtraction works as a comparer only while days stay small; two days far apart in
			// sign could overflow int and invert the order.
			return a.day - b.day;
		} );

		// 次の日数から受け取るリストを取り出し表示
		for ( int i = 0; i < list.Count; i++ )
		{
			if ( nowDay == list[ i ].day )
			{
				newIndex = i;
				break;
			}
		}

		return list;
	}
}
