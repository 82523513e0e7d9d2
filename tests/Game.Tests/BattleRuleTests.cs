/*
 * Builds bare Chara objects with a Unit set through reflection, then checks AttackHit damage, its
 * reflection and heal amounts, and the parsing of skill attack words, ability scripts and skill
 * cost. Ranges rather than exact values are asserted wherever the damage may vary, here within
 * about five percent.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// Battle rules: AttackHit damage (element factor, curses, defence and damage cut, minimum), skill hits,
// reflection, and the skill and ability scripts that feed them.
public class BattleRuleTests
{
	/// <summary>
	/// Sets the private _unit field, since the Chara has no other source for its type, atk and def
	/// here; level 1 with maxLevel 1.
	/// </summary>
	static Chara Fighter(int type, int atk = 0, int def = 0)
	{
		var c = new GameObject().AddComponent<Chara>();
		var u = new Unit { type = type, maxLevel = 1, atk = new ExponentParam(atk, atk, 0), def = new ExponentParam(def, def, 0) };
		typeof(Chara).GetField("_unit", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, u);
		c.level = 1;
		return c;
	}

	/// <summary>
	/// The attack is passed as a lambda, so the result depends on the given value and not on the
	/// attacker's own atk.
	/// </summary>
	static int Hit(Chara src, Chara dst, float atk) => new AttackHit(dst, dst, new SkillAttack(new[] { "attack", "1" }), 0).CalcAttackDamage(src, dst, () => atk);

	[Fact]
	public void DamageIsAttackTimesTheElementFactorForTheTargetTypeMinusDefence()
	{
		// Against type 2 the factor 2 gives about 1000×2−100 = 1900; type 3 has no factor set, so
		// about 1000−100 = 900.
		var src = Fighter(1);
		src.assistParam.assistLimitAtk[2] = 2f;
		Assert.InRange(Hit(src, Fighter(2, def: 100), 1000), 1800, 2000);
		Assert.InRange(Hit(src, Fighter(3, def: 100), 1000), 850, 950);
	}

	[Fact]
	public void EachCurseHalvesTheAttack()
	{
		var src = Fighter(1);
		// Two curses halve twice: 1000/2/2 = 250, asserted within 237 to 263.
		src.assistParam.cursedCount = 2;
		Assert.InRange(Hit(src, Fighter(1), 1000), 237, 263);
	}

	[Fact]
	public void TargetCutsDamageFromTheAttackerTypeAndDamageIsAtLeastOne()
	{
		// The cut for type 4 attackers lowers their hit below the type 3 one; an attack of 100
		// against defence 100 comes out at the floor of 1.
		var dst = Fighter(2, def: 100);
		dst.assistParam.assistLimitDef[4] = 50;
		typeof(Chara).GetField("typeBoostDamageCut", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dst, 1f);
		Assert.InRange(Hit(Fighter(4), dst, 1000), 800, 900);
		Assert.InRange(Hit(Fighter(3), dst, 1000), 850, 950);
		Assert.Equal(1, Hit(Fighter(4), dst, 100));
	}

	[Fact]
	public void NormalAttackIsAnElementHitAndIsReflectedButFixedHitsAreNot()
	{
		var src = Fighter(1, atk: 500);
		var hit = new AttackHit(src, Fighter(1));
		Assert.Equal(AttackHit.DamageType.Attr, hit.DmgType);
		Assert.Equal(AttackHit.HitEffect.Normal, hit.HitType);
		Assert.InRange(hit.Damage, 475, 525);
		// FlipBack recomputes the hit from the new attacker's atk of 10, while a fixed 300 hit
		// keeps its value.
		hit.FlipBack(Fighter(1, atk: 10), Fighter(1));
		Assert.InRange(hit.Damage, 9, 11);
		var fixedHit = new AttackHit(300);
		fixedHit.FlipBack(src, Fighter(1));
		Assert.Equal(300, fixedHit.Damage);
		// A zero hit rises to 1 unless the second argument is true.
		Assert.Equal(1, new AttackHit(0).Damage);
		Assert.Equal(0, new AttackHit(0, true).Damage);
	}

	[Fact]
	public void HealSkillIsAnAmountOrAPercentOfTheTargetHpAtLeastOne()
	{
		var dst = Fighter(1);
		dst.hp = 250;
		Assert.Equal(30, new AttackHit(dst, dst, new SkillDamage(new[] { "heal", "30" }), 30.7f).Damage);
		// The percent form is taken of the target's hp: 250×10% = 25, and 250×0.1% = 0.25 rises to
		// 1.
		Assert.Equal(25, new AttackHit(dst, dst, new SkillDamage(new[] { "heal", "10%" }), 10f).Damage);
		Assert.Equal(1, new AttackHit(dst, dst, new SkillDamage(new[] { "heal", "10%" }), 0.1f).Damage);
	}

	[Fact]
	public void SkillAttackWordsGiveRateFixedOrDrain()
	{
		var rate = new SkillAttack(new[] { "attack", "x2.5" });
		Assert.Equal(SkillAttack.AttackType.RateHP, rate.attackType);
		Assert.Equal(2.5f, rate.rate);
		// Only the rate form becomes Drain; a fixed number followed by "drain" stays Damage, and
		// the word matches in any case.
		var fixedOne = new SkillAttack(new[] { "attack", "300", "drain" });
		Assert.Equal(SkillAttack.AttackType.Damage, fixedOne.attackType);
		Assert.Equal(300, fixedOne.damage);
		Assert.Equal(SkillAttack.AttackType.Drain, new SkillAttack(new[] { "attack", "x1", "DRAIN" }).attackType);
		var pct = new SkillDamage(new[] { "damage", "20%" });
		Assert.Equal(SkillAttack.AttackType.RateHP, pct.attackType);
		Assert.Equal(20f, pct.rate);
	}

	[Fact]
	public void AbilityScriptReadsMaskKeyOperatorAndValue()
	{
		// Letters before the apostrophe set type bits (A→1, B→2), the digit sets attr bit 3; with
		// no prefix both masks are -1.
		var a = new AbilitySkillAssist("AB3'DEF-2.5", AbilitySkillAssist.Condition.None, 0, 0, AbilitySkillAssist.Limited.None);
		Assert.True(a.enabled);
		Assert.Equal(AbilitySkillAssist.Param.Def, a.param);
		Assert.Equal(-2.5f, a.value, 3);
		Assert.Equal((1 << 1) | (1 << 2), a.typeMask);
		Assert.Equal(1 << 3, a.attrMask);
		var all = new AbilitySkillAssist("ATK*1.5", AbilitySkillAssist.Condition.None, 0, 0, AbilitySkillAssist.Limited.None);
		Assert.Equal(-1, all.typeMask);
		Assert.Equal(-1, all.attrMask);
	}

	[Fact]
	public void AbilityScriptRejectsUnknownKeysAndValuedKeysWithoutAValue()
	{
		Assert.False(new AbilitySkillAssist("ATK", AbilitySkillAssist.Condition.None, 0, 0, AbilitySkillAssist.Limited.None).enabled);
		Assert.False(new AbilitySkillAssist("FOO+3", AbilitySkillAssist.Condition.None, 0, 0, AbilitySkillAssist.Limited.None).enabled);
		Assert.True(new AbilitySkillAssist("DPOISON", AbilitySkillAssist.Condition.None, 0, 0, AbilitySkillAssist.Limited.None).enabled);
		// Empty and invalid entries between slashes are dropped, keeping only the valid ones in
		// order.
		var list = AbilitySkillAssist.CreateAssists(new AbilitySkill { script = "ATK*2//FOO+1/COSTCUT+3/" });
		Assert.Equal(new[] { AbilitySkillAssist.Param.Atk, AbilitySkillAssist.Param.CostCut }, list.ConvertAll(x => x.param).ToArray());
	}

	[Fact]
	public void SkillCostDropsByHitsPerLevelDownToOne()
	{
		// A cost of 20 drops to 8; from 10 the same drop would pass below one, so the result is 1.
		var s = new Skill { execPoint = 20 };
		Assert.Equal(8, s.GetExecPoint(5, 3));
		s.execPoint = 10;
		Assert.Equal(1, s.GetExecPoint(5, 3));
	}
}
