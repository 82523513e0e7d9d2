/// <summary>
/// キャンペーンで取っておくエキストラの一覧
/// </summary>
public enum CampaignExtrasId
{
	/// <summary>なにもない状態</summary>
	None = -1,

	/// <summary>魔鬼融合絆1</summary>
	MixBonusUp = 101,
	/// <summary>魔鬼融合剛力</summary>
	MixSkillLevelUp = 102,
	/// <summary>魔鬼融合才覚</summary>
	MixAbilityUp = 103,
	/// <summary>魔鬼融合精霊力</summary>
	MixSpBonusUp = 104,

	/// <summary>通常ガチャ獲得アップ</summary>
	GachaNormalEvent = 201,
	/// <summary>レアガチャ紋章獲得アップ</summary>
	GachaRareEvent = 202,
	/// <summary>スペシャルガチャ獲得アップ</summary>
	GachaSpecialEvent = 203,
	/// <summary>プレミアム無料</summary>
	GachaPremiumFree = 212,
	/// <summary>イベント無料</summary>
	GachaEventFree = 213,
	/// <summary>スカウトでおまけ</summary>
	GachaScountOmake = 221,
	/// <summary>プレミアムガチャでおまけ</summary>
	GachaPremiumOmake = 222,
	/// <summary>イベントガチャでおまけ</summary>
	GachaEventOmake = 223,

	/// <summary>通常ミッションオーラ消費ダウン</summary>
	NormalMissionAuraDown = 301,
	/// <summary>通常ミッション経験値アップ</summary>
	NormalMissionExpUp = 302,
	/// <summary>通常ミッション～ジェニーアップ</summary>
	NormalMissionMoneyUp = 303,
	/// <summary>通常ミッションドロップ率アップ</summary>
	NormalMissionDropUp = 304,
	/// <summary>通常ミッションジェムドロップ1/2アップ</summary>
	NormalMissionGemDropHalfUp = 305,
	/// <summary>通常ミッションジェムドロップ率アップ</summary>
	NormalMissionGemDropUp= 306,

	/// <summary>特殊ミッションオーラ消費ダウン</summary>
	SpecialMissionAuraDown = 401,
	/// <summary>特殊ミッション経験値アップ</summary>
	SpecialMissionExpUp = 402,
	/// <summary>特殊ミッション～ジェニーアップ</summary>
	SpecialMissionMoneyUp = 403,
	/// <summary>特殊ミッションドロップ率アップ</summary>
	SpecialMissionDropUp = 404,
	/// <summary>特殊ミッションジェムドロップ1/2アップ</summary>
	SpecialMissionGemDropHalfUp = 405,
	/// <summary>特殊ミッションジェムドロップ率アップ</summary>
	SpecialMissionGemDropUp = 406,

	/// <summary>大物ミッションオーラ消費ダウン</summary>
	HardMissionAuraDown = 601,
	/// <summary>大物ミッション経験値アップ</summary>
	HardMissionExpUp = 602,
	/// <summary>大物ミッション～ジェニーアップ</summary>
	HardMissionMoneyUp = 603,
	/// <summary>大物ミッションドロップ率アップ</summary>
	HardMissionDropUp = 604,
	/// <summary>大物ミッションジェムドロップ1/2アップ</summary>
	HardMissionGemDropHalfUp = 605,
	/// <summary>大物ミッションジェムドロップ率アップ</summary>
	HardMissionGemDropUp = 606,

	/// <summary>ビスケットショップ限定販売</summary>
	BiscuitShopLimited = 701,
	/// <summary>ビスケットショップセール中</summary>
	BiscuitShopSale = 702,

	/// <summary>「クエスト難易度：用心棒」オーラ消費ダウン</summary>
	HxMBodyGuardAuraDown = 1001,
	/// <summary>「クエスト難易度：用心棒」コストダウン</summary>
	HxMBodyGuardCostDown = 1002,
	/// <summary>「クエスト難易度：用心棒」経験値アップ</summary>
	HxMBodyGuardExpUp = 1003,
	/// <summary>「クエスト難易度：用心棒」～ジェニー(魔物の魔石)アップ</summary>
	HxMBodyGuardMoneyUp = 1004,

	/// <summary>「クエスト難易度：防衛」オーラ消費ダウン</summary>
	HxMDefenseAuraDown = 1101,
	/// <summary>「クエスト難易度：防衛」コストダウン</summary>
	HxMDefenseCostDown = 1102,
	/// <summary>「クエスト難易度：防衛」経験値アップ</summary>
	HxMDefenseExpUp = 1103,
	/// <summary>「クエスト難易度：防衛」～ジェニー(魔物の魔石)アップ</summary>
	HxMDefenseMoneyUp = 1104,

	/// <summary>「クエスト難易度：限界」オーラ消費ダウン</summary>
	HxMLimitedAuraDown = 1201,
	/// <summary>「クエスト難易度：限界」コストダウン</summary>
	HxMLimitedCostDown = 1202,
	/// <summary>「クエスト難易度：限界」経験値アップ</summary>
	HxMLimitedExpUp = 1203,
	/// <summary>「クエスト難易度：限界」～ジェニー(魔物の魔石)アップ</summary>
	HxMLimitedMoneyUp = 1204,

	/// <summary>「クエスト難易度：討伐」オーラ消費ダウン</summary>
	HxMSubdueAuraDown = 1301,
	/// <summary>「クエスト難易度：討伐」コストダウン</summary>
	HxMSubdueCostDown = 1302,
	/// <summary>「クエスト難易度：討伐」経験値アップ</summary>
	HxMSubdueExpUp = 1303,
	/// <summary>「クエスト難易度：討伐」～ジェニー(魔物の魔石)アップ</summary>
	HxMSubdueMoneyUp = 1304,

	/// <summary>ジュエル合計ボーナス（初回・Android）</summary>
	JewelBonusFirst_Android = 1501,
	/// <summary>ジュエル合計ボーナス（再開・Android）</summary>
	JewelBonusRegular_Android = 1502,
	/// <summary>ジュエル合計ボーナス（初回・iOS）</summary>
	JewelBonusFirst_iOS = 1601,
	/// <summary>ジュエル合計ボーナス（再開・iOS）</summary>
	JewelBonusRegular_iOS = 1602,

	/// <summary>通常ミッション上限所持アップ</summary>
	NMissionLimitPointUp = 1800,
	/// <summary>通常ミッション上限所持アップ(50%)</summary>
	NMissionLimitPoint_HalfUp = 1805,
	/// <summary>通常ミッション上限所持アップ(200%)</summary>
	NMissionLimitPoint_Twice = 1810,

	/// <summary>特殊ミッション上限所持アップ</summary>
	SpMissionLimitPointUp = 1900,
	/// <summary>特殊ミッション上限所持アップ(50%)</summary>
	SpMissionLimitPoint_HalfUp = 1905,
	/// <summary>特殊ミッション上限所持アップ(200%)</summary>
	SpMissionLimitPoint_Twice = 1910,

	/// <summary>大物見付け上限所持アップ</summary>
	HMissionLimitPointUp = 2000,
	/// <summary>大物見付け上限所持アップ(50%)</summary>
	HMissionLimitPoint_HalfUp = 2005,
	/// <summary>大物見付け上限所持アップ(200%)</summary>
	HMissionLimitPoint_Twice = 2010,

	/// <summary>用心棒上限所持アップ</summary>
	HxMBodyGuardLimitPointUp = 2100,
	/// <summary>用心棒上限所持アップ(50%)</summary>
	HxMBodyGuardLimitPoint_HalfUp = 2105,
	/// <summary>用心棒上限所持アップ(200%)</summary>
	HxMBodyGuardLimitPoint_Twice = 2110,

	/// <summary>防衛上限所持アップ</summary>
	HxMDefenseLimitPointUp = 2200,
	/// <summary>防衛上限所持アップ(50%)</summary>
	HxMDefenseLimitPoint_HalfUp = 2205,
	/// <summary>防衛上限所持アップ(200%)</summary>
	HxMDefenseLimitPoint_Twice = 2210,

	/// <summary>限界上限所持アップ</summary>
	HxMLimitedLimitPointUp = 2300,
	/// <summary>限界上限所持アップ(50%)</summary>
	HxMLimitedLimitPoint_HalfUp = 2305,
	/// <summary>限界上限所持アップ(200%)</summary>
	HxMLimitedLimitPoint_Twice = 2310,

	/// <summary>討伐上限所持アップ</summary>
	HxMSubdueLimitPointUp = 2400,
	/// <summary>討伐上限所持アップ(50%)</summary>
	HxMSubdueLimitPoint_HalfUp = 2405,
	/// <summary>討伐上限所持アップ(200%)</summary>
	HxMSubdueLimitPoint_Twice = 2410,
	
	/// <summary>合魔術上限所持アップ</summary>
	MixLimitPointUp = 2500,
	/// <summary>合魔術上限所持アップ(50%)</summary>
	MixLimitPoint_HalfUp = 2505,
	/// <summary>合魔術上限所持アップ(200%)</summary>
	MixLimitPoint_Twice = 2510,

	/// <summary>深淵収穫機ゲージ上昇</summary>
	TreasureUnlockTimeDown = 2600,
}
