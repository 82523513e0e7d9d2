/*
 * Holds one trap's effect, map position, damage, range and remaining frames, with hit as a bit
 * mask of Target flags.
 */
using UnityEngine;

public class Trap
{
	public int				hit = 0;
	public CharaAnimEffect	effect = null;
	public Vector2			mapPosition = Vector2.zero;
	public int				damage = 0;	// ダメージ値
	public int				rangeDistance = 0;	// 射程距離
	public int				restFrame = 0;	// 残りフレーム数

	public enum Target
	{
		Attacker	= 0x01,	// 自分(attacker)にダメージ
		Defender	= 0x02,	// 相手(defender)にダメージ
		All			= 0x03,	// 両方にダメージ 
	}

	public void SetHit(Target type)
	{
		hit = (int)type;
	}
	public void SetHitAttacker()
	{
		// ORs the flag in, so SetHitAttacker then SetHitDefender leaves hit at 3, the same as
		// Target.All.
		hit |= (int)Target.Attacker;
	}
	public void SetHitDefender()
	{
		hit |= (int)Target.Defender;
	}
	public bool  IsHitAttacker()
	{
		return ((hit & (int)Target.Attacker) > 0);
	}
	public bool  IsHitDefender()
	{
		return ((hit & (int)Target.Defender) > 0);
	}
}
