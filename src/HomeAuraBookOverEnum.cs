/// <summary>
/// Message keys 0 to 2, then Msg_Over_ variants at 100 to 102.
/// </summary>
public enum HomeAuraBookOverEnum
{
	Msg_Body,
	Msg_Just,
	Msg_Over,
	Msg_Over_Shop = 100,
	Msg_Over_Mission,
	Msg_Over_HxM,
}
