/// <summary>
/// Each direction times 16384, so Down 0, Right 16384, Up 32768, Left 49152.
/// </summary>
public enum Dir16
{
	Down	= (int)Dir.Down  * 16384,
	Right	= (int)Dir.Right * 16384,
	Up	= (int)Dir.Up    * 16384,
	Left	= (int)Dir.Left  * 16384,
}
