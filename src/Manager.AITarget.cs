/*
 * Picks targets for enemy AI from the battle's unit lists. The three Get helpers scan the
 * candidates, filter them with IsSkillTarget under a type mask and a status flag, and compare
 * squared distances with the squared limit, so no square root is taken. GetRandomDefender draws
 * one unit at random from those inside the limit, while the other two keep the nearest match.
 * GetAIPatternTargetCharaList builds the candidate list for AI pattern transition checks, seen
 * from the enemy side.
 */
using UnityEngine;
using System.Collections.Generic;

/* 戦闘中の管理を行うクラス : 敵AIのターゲット抽出 */
public partial class Manager : MonoBehaviour
{
	// 指定座標から指定距離内の味方をランダムに抽出
	private Defender GetRandomDefender(Vector2 position, float minDist, int typeMask = -1)
	{
		// The limit is squared once so it can be compared with sqrMagnitude. For example, minDist
		// 3 becomes 9, so a defender at distance 2 (squared 4) is kept. The test is strict, so a
		// unit exactly on the limit is left out.
		minDist = Mathf.Pow( minDist ,2);
		List<Defender> list = new List<Defender>();
		foreach (Defender defender in aliveDefenders)
		{
			if(! IsSkillTarget(defender, typeMask)) continue;
			
			float sqrDist = (defender.mapPosition - position).sqrMagnitude;
			if(sqrDist >= minDist) continue;
			
			list.Add(defender);
		}
		// An empty candidate list returns null before any random index is drawn.
		if(list.Count == 0) return null;
		return list[Rnd.Range(0, list.Count)];
	}

	// 指定座標から見て一番近いダメージ無効中の味方を抽出
	private Defender GetNoDamageDefender(Vector2 position, float minDist, int typeMask = -1)
	{
		minDist = Mathf.Pow( minDist ,2);
		Defender ret 		= null;
		// Starting the best distance at the squared limit makes the limit the first bound: only
		// units strictly closer qualify, and null is returned when none do. On equal distances the
		// earlier unit in the list wins, because a later one fails the >= test.
		float minSqrDist 	= minDist;
		foreach (Defender defender in aliveDefenders)
		{
			if(! IsSkillTarget(defender, typeMask)) continue;
			if(! defender._IsNoDamage) continue;
			
			float sqrDist = (defender.mapPosition - position).sqrMagnitude;
			if(sqrDist >= minSqrDist) continue;
			
			minSqrDist	= sqrDist;
			ret			= defender;
		}
		return ret;
	}

	// 指定座標から見て一番近い能力低下中の攻撃者を抽出（仲間の低下を解除しに行く）
	private Attacker GetParamDownAttacker(Vector2 position, float minDist, int typeMask = -1)
	{
		minDist = Mathf.Pow( minDist ,2);
		Attacker ret 		= null;
		float minSqrDist 	= minDist;
		foreach (Attacker attacker in attackers)
		{
			// Unlike aliveDefenders, the attackers list can hold dead units, so they are skipped
			// here.
			if(! attacker.isAlive) continue;
			if(! IsSkillTarget(attacker, typeMask)) continue;
			if(! attacker._IsParamDown) continue;
			
			float sqrDist = (attacker.mapPosition - position).sqrMagnitude;
			if(sqrDist >= minSqrDist) continue;
			
			minSqrDist	= sqrDist;
			ret			= attacker;
		}
		return ret;
	}

	// 指定座標から見て一番近い能力上昇中の味方を抽出
	private Defender GetParamUpDefender(Vector2 position, float minDist, int typeMask = -1)
	{
		minDist = Mathf.Pow( minDist ,2);
		Defender ret 		= null;
		float minSqrDist 	= minDist;
		foreach (Defender defender in aliveDefenders)
		{
			if(! IsSkillTarget(defender, typeMask)) continue;
			if(! defender._IsParamUp) continue;
			
			float sqrDist = (defender.mapPosition - position).sqrMagnitude;
			if(sqrDist >= minSqrDist) continue;
			
			minSqrDist	= sqrDist;
			ret			= defender;
		}
		return ret;
	}

	/// <summary>
	/// AIパターンの遷移判定で調べるキャラ一覧（敵から見た向き : Attacker が仲間、Defender が相手）。
	/// Row 系は前列の味方（とVIP）だけ。
	/// </summary>
	public List<AIPattern.IAIPatternChara> GetAIPatternTargetCharaList(Attacker self, AIPattern.TransitType.SearchType searchType)
	{
		// A new list is built on every call. A search type with no matching case returns it empty.
		List<AIPattern.IAIPatternChara> list = new List<AIPattern.IAIPatternChara>();
		switch (searchType)
		{
		case AIPattern.TransitType.SearchType.Self:
			list.Add(self);
			break;
		case AIPattern.TransitType.SearchType.AnyAttacker:
		case AIPattern.TransitType.SearchType.AllAttacker:
			foreach (Attacker attacker in attackers)
			{
				if (attacker.isAlive) list.Add(attacker);
			}
			break;
		case AIPattern.TransitType.SearchType.AnyDefender:
		case AIPattern.TransitType.SearchType.AllDefender:
			foreach (Defender defender in aliveDefenders)
			{
				list.Add(defender);
			}
			break;
		case AIPattern.TransitType.SearchType.RowAnyDefender:
		case AIPattern.TransitType.SearchType.RowAllDefender:
			foreach (Defender defender in aliveDefenders)
			{
				// A defender with no deck icon counts only if it is the VIP.
				if (defender.isVip || (defender.deckIcon != null && defender.deckIcon.isFront)) list.Add(defender);
			}
			break;
		// AllUnit lists the living attackers first and then the defenders.
		case AIPattern.TransitType.SearchType.AllUnit:
			foreach (Attacker attacker in attackers)
			{
				if (attacker.isAlive) list.Add(attacker);
			}
			foreach (Defender defender in aliveDefenders)
			{
				list.Add(defender);
			}
			break;
		}
		return list;
	}
}
