/// <summary>
/// Age check entries in blocks: 0 to 2, then 50, then the error entries at 100 to 102.
/// </summary>
public enum HomeShopConfirmAgeEnum
{
	Telop,
	InputAgeChectFormat,
	InputAgeErrorFormat,
	CheckTitle = 50, // 0x00000032
	ErrorTitle = 100, // 0x00000064
	ErrorMessageNonInt = 101, // 0x00000065
	ErrorMessageErrorBirthDay = 102 // 0x00000066
}
