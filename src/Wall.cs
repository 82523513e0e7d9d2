/*
 * Holds a wall's effect, grid position and remaining frame count.
 */
using UnityEngine;

public class Wall
{
	public CharaAnimEffect	effect = null;
	public IVector2			position = new IVector2();
	public int				restFrame = 0;	// 残りフレーム数
}
