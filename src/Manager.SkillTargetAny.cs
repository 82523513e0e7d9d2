/*
 * The two Any overloads report whether at least one living, non-null member of an attacker or
 * defender list passes IsSkillTarget with the given masks. A null list yields false.
 */
using System.Collections.Generic;

/* 戦闘中の管理を行うクラス : スキル対象の存在確認 */
public partial class Manager
{
	public partial class SkillTarget
	{
		/// <summary>
		/// 生きている攻撃者のうち、タイプ・属性の条件に合うものが一人でもいるか。
		/// </summary>
		public static bool Any(List<Attacker> attackerList, int typeMask, int attrMask)
		{
			if (attackerList == null) return false;
			// Returns on the first match. An empty list, or one holding only dead or null entries,
			// gives false.
			foreach (Attacker attacker in attackerList)
			{
				if (attacker == null || !attacker.isAlive) continue;
				if (IsSkillTarget(attacker, typeMask, attrMask)) return true;
			}
			return false;
		}

		/// <summary>
		/// 生きている味方のうち、タイプ・属性の条件に合うものが一人でもいるか。
		/// </summary>
		public static bool Any(List<Defender> defenderList, int typeMask, int attrMask)
		{
			if (defenderList == null) return false;
			foreach (Defender defender in defenderList)
			{
				if (defender == null || !defender.isAlive) continue;
				if (IsSkillTarget(defender, typeMask, attrMask)) return true;
			}
			return false;
		}
	}
}
