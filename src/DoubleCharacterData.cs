/// <summary>
/// Data of a double character, two units drawn from one image.
/// </summary>
public class DoubleCharacterData
{
	/// <summary>
	/// Index of each half in per-pair arrays.
	/// </summary>
	public enum Index
	{
		Main,
		Sub,
	}
}
