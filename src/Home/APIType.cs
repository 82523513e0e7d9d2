/*
 * Bit flags: each value is a distinct power of two, so several can be combined with |.
 */
namespace Home
{
	public enum APIType
	{
		Read = 1,
		Write = 2,
		NonLimitWrite = 4,
		BackPage = 8,
		BackHome = 0x10,
		Retry = 0x20,
		Tutorial = 0x400,
		NetSwitcher = 0x800
	}
}
