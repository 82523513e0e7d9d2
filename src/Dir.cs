/// <summary>
/// Four facing directions numbered 0 to 3; Dir16 scales each by 16384.
/// </summary>
public enum Dir
{
	Down = 0,
	Right,
	Up,
	Left
}
