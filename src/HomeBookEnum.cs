/// <summary>
/// Holds only Telop, which takes the implicit value zero.
/// </summary>
public enum HomeBookEnum
{
	Telop,
}
