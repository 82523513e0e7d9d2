/// <summary>
/// Eight directions laid out as on a numeric keypad, with the centre (5) standing for "from the
/// character" in WaveInfo.way.
/// </summary>
public enum Dir8
{
	DownLeft = 1,
	Down,
	DownRight,
	Left,
	Chara,
	Right,
	UpLeft,
	Up,
	UpRight,
}
