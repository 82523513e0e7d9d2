[System.Serializable]
public class OneChanceBonus {
	public string title;
	public string body;
}

[System.Serializable]
public class MissionBonusInfo
{
	public int cnt;
	public int as_friend;
	public int max_fp;
}

public class ResLoginInfo : ResBase
{
	public LoginBonusInfo tbonus;	// ログインボーナス
	public int tlogincount;			// 通算ログイン数
}

public class ResGachaNews : ResBase {

	public Info[] info;
}

public class ResSNSMessage : ResBase
{
	public Info[] info;
}
public class Info 
{
	public int id;
	/// <summary>
	/// The allowed values for kind are listed here; the code does not check them.
	/// </summary>
	public int kind;			//通知タイプ 0:カード強化通知(パワーアップ), 1：ガチャ通知、2:その他 3:10連ガチャ通知 4:宝箱デイリー通知 5:禁断のガチャ通知
	public int category;
	public string title;
	public string body;
	public int open_date;		//開始日
	public int end_date;		//終了日

	/// <summary>
	/// Valid from open_date up to but not including end_date; an empty or reversed range is never
	/// valid.
	/// </summary>
	public bool IsValid(int nowTime) {
		return open_date < end_date
			&& (nowTime >= open_date && nowTime < end_date);
	}
}

public class EulaText
{
	public int update;   // 保存するVERSION番号
	public string title; // タイトル
	public string body;  // 本文	
}

public class ResTutorialMain : ResBase
{
	public class Tutorial
	{
		public int prog; //tutorial progress 0 開始 サーバーからみてチュートリアルが始まっているか
		public bool tflag; //10連挑戦中(チュートリアル) 1ならtrue
		public int jewel;  //ジェルの保持数
		public ResDungeonClear clear; //チュートリアルダンジョンクリア数
		public ResGacha gacha; //10連ガチャチュートリアルガチャの結果
		public ResPowerUp mix;		//チュートリアル強化
	}
	/// <summary>
	/// Created with a default instance so a reply without a tutorial field still leaves a non-null
	/// object.
	/// </summary>
	public Tutorial tutorial = new Tutorial();
}

public class ResTutorialMainProgress : ResBase
{
	public ResTutorialMain.Tutorial tutorial = new ResTutorialMain.Tutorial();
}

public class ResBanner : ResBase
{
	public string banner;
	public string url;
}

public class ResLoginUpdateParam : ResBase
{
}

public class ResResetSelectData : ResBase
{
	public class User
	{
		public int uid;			//UID
		public string name;		//ユーザー名
		public int rank;		//ランク
		public string model;	//表示艦載機
		public int unit;		//表示艦船
		public int ulv;			//表示艦艇のレベル
		public int uslv;		//表示艦艇の改装レベル
	}

	public User local;		//現在ローカルへ引き継がれているユーザーの情報
	public User server;		//サーバーへ引き渡すユーザーの情報
}

public class ResInherit : ResBase
{
	public string code;		//引き継ぎ用コード引継ぎ用コード(General)
	/// <summary>
	/// An int holds at most 2147483647, so a 14-digit YYYYMMDDHHMMSS timestamp cannot fit in this
	/// field.
	/// </summary>
	public int date;		//期限 日時 YYYYMMDDHHMMSS
}

public class ResLoginInherit : ResBase
{
	public string token;	//18桁のトークン
	public int uid;         //テスト用：引継ぎで使用した絶拳のuid
	public string akey;     //テスト用
	public string info;   //ログイン応答nameと同じ
}

public class ResCheckInherit : ResBase
{
	public int inherit;		//非常用コードが入力されたか 0: 未入力1:　入力済み
}

public class ResCampaignMakeInvite : ResBase
{
	public int code;	//招待コード 引継コード生成  6桁のコードを作成
	public int cnt;	//人数 友人招待ユーザー変更、報酬持ち帰りできた人数　消えます※PCはビルド別物ですので、今回は関係なし。
	public string bonus;	//招待に応じてもらおうボーナス情報
}

public class ResCampaignCheckInvite : ResBase
{
	public string token;   //トークン18桁
}

public class ResCampaignInviteEntry : ResBase
{
}

public class ResInviteGetData : ResBase
{
	// 招待コード（未発行なら0）
	public int code;	
	// 招待人数（に対してプレゼントを送った人数）
	public int cnt;
	// 招待をする人へのボーナス
	public string bonus;
	// 招かれた人へのボーナス
	public string ibonus;
	// 招くと発生するボーナスといった表記を変更すること
	public string obonus;
	// ダウンロード先リンク情報を追加
	public ExLinks[] links; // ダウンロード先リンク情報
}

public class ResSerialPreEntry : ResBase
{
	// 20140625 Serial通帳引継ぎ用に変更
	//          prokeyに酷似しますが、PUSH基盤とは違います。ProKeyは当てないでください
	public string token;	//18桁のトークン
}

public class ResSerialEntry : ResBase
{
	// 20140625 Serial通帳引継ぎ用に変更
	//          prokeyに酷似しますが、PUSH基盤とは違います。ProKeyは当てないでください
}

public class DataGemShop
{
	public int no;			// 0 交換NO
	public int category;	// 1 商品区分 1:アイテム 2:カード 3:マスコット
	public int id;			// 2 アイテム、カード、マスコットの各ID
	public int amount;		// 3 アイテム、カード、マスコットの個数
	public int nor_gem;		// 4 交換に必要なノーマルジェル
	public int rare_gem;	// 5 交換に必要なレアジェル
	public int sp_gem;		// 6 交換に必要なSPジェル
	/// <summary>
	/// Defaults to 1 when the server leaves out max_trade.
	/// </summary>
	public int max_trade = 1;	// 7 交換上限
}

public class DataGemShopAttent
{
	public int no;			// 0 交換NO
	public int attent;		// 1 交換人数
	public int utc;			// 2 当該時間(UTC)
	public int nor_gem;		// 3 交換に必要なノーマルジェル
	public int rare_gem;	// 4 交換に必要なレアジェル
	public int sp_gem;		// 5 交換に必要なSPジェル
}

public class ResInfoBiscuitShop : ResBase
{
	public DataGemShop[] infos;
	public DataGemShopAttent[] trend;
	public string str;
}

public class ResTradeBiscuitShop : ResBase
{
	// ジェルの残り個数
	public int nor_gem;			// 1 ノーマルジェル
	public int rare_gem;		// 2 レアジェル
	public int sp_gem;			// 3 SPジェル
	public int new_mail;		// 4 お届けもの（未着信メール）あれば更新を行うフラグ ※3.5.2仕様
	public int hxr_clear_subj;	// 5 討伐「極ネ級」のクリアフラグ（0:未、1:クリア済）
}

public class ResHomeBanner
{
	public string url;      //  リンク先や外部アプリのURL
	public string page;     //  スキニング対象のページ（詳細はスキニング情報を参照
	public string text;     //  要素 1
	public string info;     //  要素 2
	public string summary;		// 要素 3
	public string store;		// 要素 4 AppStore
	/// <summary>
	/// A 12-digit YYYYMMDDHHMM timestamp is also larger than the int range.
	/// </summary>
	public int open;        //  開始日 (リリースは YYYYMMDDHHMM で設定)
	public int close;       //  終了日 (リリースは YYYYMMDDHHMM で設定)
}

public class ResDeckSet
{
	public int[] deck;
}

public class ResDeck
{
	public int curDeck;

	// デッキ情報
	/// <summary>
	/// ※page は     メイン (0) サブ (1) アシスト (2)
	// 設置位置はすべて mainモデルのcase値を０　として、０・１・２　を使用してください
	/// </summary>
	public ResDeckSet[] deck_set;
}

public class ResCampaignHomeBanner : ResBase
{
	public int update;              // 更新ID
	public ResHomeBanner[] banners; // ホーム情報
}

public class ResUpdaterInfo : ResBase
{
	// アップデート先のURL
	public string url;      
}

public class ResMaintenance : ResBase
{
	/// <summary>
	/// An empty message shows only the apology.
	/// </summary>
	public string message; // 表示するメッセージ（空白ならお詫びだけ）
}

public class ResVersionMismatch : ResBase
{
	public string store; // そのClientVersionの番号に変更が必要な場合に、そのClientVersionだけ追う
}
