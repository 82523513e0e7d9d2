/*
 * Parses a size string such as "64x48" into chipSize. Malformed input throws.
 */
using UnityEngine;

public class CharaInfo
{
    public IVector2 chipSize;

	public CharaInfo(string sizeString)
	{
		string[] size = sizeString.Split('x');
		this.chipSize = new IVector2(int.Parse(size[0]), int.Parse(size[1]));
	}
}
