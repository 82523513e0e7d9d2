/*
 * Shows a battle defender's limited plate by building a MemberInfo from its unit, level and aura
 * points.
 */
using UnityEngine;

public class LimitPlateBattleDetail : LimitPlateBase {
	public void SetMember(Defender defender) {
		MemberInfo member = new MemberInfo(defender.unit.id, defender.level);
		member.lpt = defender.limitedAuraPoint;
		this.SetMember(member, Attr.All);
	}
	
	override protected void OnSetInfo(LimitedAura la, int level, int lpt, int before) {

	}

}
