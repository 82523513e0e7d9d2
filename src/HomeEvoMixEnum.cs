/// <summary>
/// EvoMix text keys in blocks: notices 0–3, tabs 9–16, messages 20–26, Telop_Effect at 50, button
/// labels 100–102 and errors 110–111.
/// </summary>
public enum HomeEvoMixEnum
{
	// 通知関連
	Telop_EvoMix = 0,
	Tab_UnitHaveInfo,
	Telop_UltEvoMix,			// 深化メインユニット確認時
	Telop_DegEvoMix,			// 再誕メインユニット確認時
	
	Tab_EvoSuccuces = 9,
	Tab_NotBaseUnitLvMax = 10,
	Tab_NoMoney,
	Tab_ShortageMaterial,
	Tab_UseMaterialInDeck,
	Tab_UseMaterialFavorite,
	Tab_NotMaterialLvMax,
	Tab_InDeckBaseUnitEvolFromUnitToMaterial,
	
	/// <summary>
	/// These Msg_ keys cover the Tab_ conditions in a different order, so most can't be found by
	/// adding 10 to a Tab_ value.
	/// </summary>
	Msg_UseMaterialInDeck = 20,
	Msg_UseMaterialFavorite,
	Msg_NoMoney,
	Msg_NotBaseUnitLvMax,
	Msg_ShortageMaterial,
	Msg_NotMaterialLvMax,
	Msg_InDeckBaseUnitEvolFromUnitToMaterial,
	
	Telop_Effect = 50,
	
	Msg_EvoButton_EvoLabel = 100,
	Msg_EvoButton_UltEvoLabel,
	Mes_EvoButton_DegEvoLabel,
	UnknownError = 110,
	Msg_UnexpectedError,
}
