/// <summary>
/// Warning entries grouped in hundreds from 0 to 600, each block counting up from its start; e.g.
/// Mes_RenConfirm is 304.
/// </summary>
public enum HomeWarningEnum
{
	Telop_Sell,
	Mes_Sell,
	Button_Sell,
	Title_SellConfirm,
	Mes_SellConfirm,
	Telop_StrMix = 100, // 0x00000064
	Mes_StrMix,
	Button_StrMix,
	Title_StrMixConfirm,
	Mes_StrMixConfirm,
	Telop_EvoMix = 200, // 0x000000C8
	Mes_EvoMix,
	Button_EvoMix,
	/// <summary>
	/// The Deg confirm pair sits at 220 and 221 inside the 200 block, after Button_EvoMix at 202.
	/// </summary>
	Title_DegConfirm = 220, // 0x000000DC
	Mes_DegConfirm,
	Telop_RenMix = 300, // 0x0000012C
	Mes_RenMix,
	Button_RenMix,
	Title_RenConfirm,
	Mes_RenConfirm,
	Telop_HatsuMix = 400, // 0x00000190
	Mes_HatsuMix,
	Button_HatsuMix,
	Title_HatsuConfirm,
	Mes_HatsuConfirm,
	/// <summary>
	/// Telop_OverAuraBook is alone in the 500 block.
	/// </summary>
	Telop_OverAuraBook = 500, // 0x000001F4
	Telop_TenMix = 600, // 0x00000258
	Mes_TenMix,
	Button_TenMix,
	Title_TenConfirm,
	Mes_TenConfirm
}
