/// <summary>
/// Where a home banner leads. Each name is a `page` string of campaign/banner/homebanner
/// (CampaignBannerData parses it with Enum.Parse), so the names must stay as they are.
/// </summary>
public enum BannerTransitMode
{
	None,				// 遷移なし
	NorDungeon,			// 通常ダンジョン
	SpeDungeon,			// スペシャルダンジョン
	Arena,				// アリーナ
	HunterMission,		// ハンターミッション
	TreasureHunter,		// トレジャーハンター
	BiscuitShop,		// ビスケット交換所
	Serial,				// シリアルコード
	Info,				// お知らせ
	Web,				// 外部リンク
}
