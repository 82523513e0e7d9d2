/// <summary>
/// Each direction times 16384, so Down 0, Right 16384, Up 32768, Left 49152.
/// </summary>
public enum Dir16
{
	Down	= (int)Dir.Down  * 16384,
	Right	= (int)Dir.Right * 16384,
	Up	= (int)Dir.Up    * 16384,
	Left	= (int)Dir.Left  * 16384,

	// 斜め方向 (one eighth turn = 8192)
	DownRight	= Down  + 8192,
	UpRight		= Right + 8192,
	UpLeft		= Up    + 8192,
	DownLeft	= Left  + 8192,

	// 角度指定 (degrees counted from Down, turning the same way as Down -> Right -> Up)
	_135	= UpRight,
	_315	= DownLeft,
}
