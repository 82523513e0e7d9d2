/// <summary>
/// Two telops at 0 and 1, then buttons from 100; Button_Favorite_Off is 102.
/// </summary>
public enum HomeUnitConfirmEnum
{
	Telop_Edit,
	Telop_Other,
	Button_Default = 100, // 0x00000064
	Button_Favorite_On,
	Button_Favorite_Off
}
