/// <summary>
/// Single Telop key, which takes the implicit value zero.
/// </summary>
public enum HomeDailyUpdateEnum
{
	Telop,
}
