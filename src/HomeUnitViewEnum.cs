/// <summary>
/// Telop entries take 0 to 16; message blocks start at 100, 200 and 300, and two more telops start
/// the 400 block.
/// </summary>
public enum HomeUnitViewEnum
{
	Telop_View,
	Telop_Select,
	Telop_Sell,
	Telop_StrMix,
	Telop_Evo,
	Telop_StrMix2,
	Telop_Degeneracy,
	Telop_LimitedMix,
	Telop_NenRenMix,
	Telop_NenHatsuMix,
	Telop_NenRenMix2,
	Telop_NenHatsuMix2,
	Telop_TreasureHunterViewUnit,
	Telop_TreasureHunterRegularConfirm,
	Telop_TreasureHunterReserveConfirm,
	Telop_TreasureHunterDialogTitle,
	Telop_TreasureHunterDialogText,
	/// <summary>
	/// Mes_SumSell follows as 101, and in the next block Mes_SelectStrNotEnoughMoney is 202.
	/// </summary>
	Mes_SelecSell = 100, // 0x00000064
	Mes_SumSell,
	Mes_SelectStrMix = 200, // 0x000000C8
	Mes_SelectStrMoney,
	Mes_SelectStrNotEnoughMoney,
	/// <summary>
	/// The Mes_Stat_ values here run 300 to 308.
	/// </summary>
	Mes_Stat_CostOver = 300, // 0x0000012C
	Mes_Stat_StrOnly,
	Mes_Stat_EvoOnly,
	Mes_Stat_Evo2Only,
	Mes_Stat_AbilityUp,
	Mes_Stat_SkillMax,
	Mes_Stat_AbilityMax,
	Mes_Stat_Disable,
	Mes_Stat_NotEnoughRare,
	Telop_NenTenMix = 400, // 0x00000190
	Telop_NenTenMix2,
	/// <summary>
	/// Mes_Stat_BoostMax lands at 402, in the 400 block after the two telops, not after 308.
	/// </summary>
	Mes_Stat_BoostMax
}
