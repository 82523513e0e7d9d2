/// <summary>
/// Telop and four messages take 0 to 4; the format entries run 100 to 102.
/// </summary>
public enum HomeUnitOverEnum
{
	Telop,
	Msg_Gacha,
	Msg_Mission,
	Msg_BiscuitTrade,
	Msg_HxM,
	Format_Body = 100, // 0x00000064
	Format_Just,
	Format_Over
}
