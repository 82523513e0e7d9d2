/// <summary>
/// Blocks at 0, 50, 100 and 200; the Wrapper_ members run 200 to 208.
/// </summary>
public enum HomeUnitDetailEnum
{
	Telop,
	Mes_AbilityTitle = 50, // 0x00000032
	Mes_AbilityInfo = 100, // 0x00000064
	Wrapper_Cost = 200, // 0x000000C8
	Wrapper_NenKy,
	Wrapper_NenHe,
	Wrapper_NenHo,
	Wrapper_NenGu,
	Wrapper_NenSo,
	Wrapper_NenTo,
	Wrapper_NenMu,
	Wrapper_NenTest
}
