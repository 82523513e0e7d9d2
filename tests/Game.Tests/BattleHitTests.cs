/*
 * Tests Manager's hit handling with fixed damage numbers, calling its AttackChara and
 * AttackOpponent overloads through reflection. Each test calls Battle first, which installs a
 * fresh GlobalObject.instance and hands it to the Manager's go field. Fighter then builds each
 * Chara with its unit, level and hp already set. The tests read Manager state such as
 * waveAttackerCount, dieAttackerList, opponents and defenders by field name through Field.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// Battle hits (Manager.Attack.cs): hp floored at 0, no-damage, the damage-return store, drain, and the death
// or revival of the one hit, through the fixed-damage forms the traps, counters and returns use.
public class BattleHitTests
{
	/// <summary>
	/// Covers public and non-public instance members, so each lookup finds the field or method
	/// whichever access it is declared with.
	/// </summary>
	const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

	// The battle's GlobalObject is taken in its Start (a loading coroutine), so the test hands it over itself.
	static Manager Battle()
	{
		World.Global();
		GlobalObject.instance.seClips["character_down"] = null;
		var m = new GameObject("battle").AddComponent<Manager>();
		typeof(Manager).GetField("go", Members).SetValue(m, GlobalObject.instance);
		return m;
	}

	static T Fighter<T>(int hp) where T : Chara
	{
		var c = new GameObject().AddComponent<T>();
		// The unit is written straight into _unit before level and hp are assigned.
		typeof(Chara).GetField("_unit", Members).SetValue(c, new Unit { type = 1, maxLevel = 1 });
		c.level = 1;
		c.maxHp = hp;
		c.hp = hp;
		// The deck icon Manager.CreateDefender gives each defender.
		if (c is Defender d) d.deckIcon = new GameObject().AddComponent<DeckIcon>();
		return c;
	}

	// The battle string set, holding only the invincibility label a revival shows.
	static HomeStringList BattleStrings()
	{
		var f = BindingFlags.NonPublic | BindingFlags.Instance;
		var sets = new List<HomeStringList.Contents>();
		// One Contents is made for every ContentsType up to Battle, so the Battle set sits at the
		// list index equal to its enum value; every other set is left empty.
		for (int i = 0; i <= (int)HomeStringList.ContentsType.Battle; i++)
		{
			var c = new HomeStringList.Contents();
			bool battle = i == (int)HomeStringList.ContentsType.Battle;
			// The single id, Manager_NoDamage, is paired with a text that takes one format
			// argument.
			typeof(HomeStringList.Contents).GetField("m_IdLinqerList", f).SetValue(c, battle ? new List<int> { (int)BattleStringEnum.Manager_NoDamage } : new List<int>());
			typeof(HomeStringList.Contents).GetField("m_TextList", f).SetValue(c, battle ? new List<string> { "no damage {0}" } : new List<string>());
			sets.Add(c);
		}
		var t = ScriptableObject.CreateInstance<HomeStringList>();
		typeof(HomeStringList).GetField("m_ContentsList", f).SetValue(t, sets);
		return t;
	}

	static object Field(Manager m, string name) => typeof(Manager).GetField(name, Members).GetValue(m);

	// AttackChara(..., int damage, ...) of Manager.Damage.cs, with no popup.
	static int Hit(Manager m, Chara src, Chara dst, int damage, SkillAttack skill = null, bool disableReturn = false)
	{
		// The type array picks the overload whose third parameter is an int damage; if no overload
		// matches, GetMethod returns null and the Invoke on the next line throws.
		var method = typeof(Manager).GetMethod("AttackChara", Members, null, new[] { typeof(Chara), typeof(Chara), typeof(int), typeof(SkillAttack), typeof(int), typeof(bool), typeof(bool), typeof(bool), typeof(SkillEffect.AutoType), typeof(bool) }, null);
		// Arguments are positional, so disableReturn must stay sixth; only the damage field of the
		// returned AttackResult is kept.
		return ((Manager.AttackResult)method.Invoke(m, new object[] { src, dst, damage, skill, 0, disableReturn, false, false, SkillEffect.AutoType.None, false })).damage;
	}

	// AttackOpponent(..., int damage, ...) of Manager.ArenaMove.cs (the arena), with no popup.
	static int HitOpponent(Manager m, Defender src, Defender dst, int damage)
	{
		var method = typeof(Manager).GetMethod("AttackOpponent", Members, null, new[] { typeof(Defender), typeof(Defender), typeof(int), typeof(SkillAttack), typeof(int), typeof(bool), typeof(bool), typeof(SkillEffect.AutoType), typeof(bool) }, null);
		return ((Manager.AttackResult)method.Invoke(m, new object[] { src, dst, damage, null, 0, false, false, SkillEffect.AutoType.None, false })).damage;
	}

	[Fact]
	public void HpStopsAtZeroAndAKilledEnemyLeavesItsWaveOnlyOnce()
	{
		var m = Battle();
		// Wave 0 starts with 3 attackers left.
		typeof(Manager).GetField("waveAttackerCount", Members).SetValue(m, new[] { 3 });
		var enemy = Fighter<Attacker>(200);
		// 300 damage against 200 hp leaves hp at 0 rather than -100, and the wave count drops from
		// 3 to 2.
		Hit(m, Fighter<Defender>(1000), enemy, 300);
		Assert.Equal(0, enemy.hp);
		Assert.Equal(2, ((int[])Field(m, "waveAttackerCount"))[0]);
		Assert.Contains(enemy, (List<Attacker>)Field(m, "dieAttackerList"));
		// A second hit on the dead enemy reports 0 damage and leaves the count at 2, so the kill
		// is counted once.
		Assert.Equal(0, Hit(m, Fighter<Defender>(1000), enemy, 300));
		Assert.Equal(2, ((int[])Field(m, "waveAttackerCount"))[0]);
	}

	[Fact]
	public void DrainHealsTheCasterByTheDamageDealtAndNothingOffANoDamageTarget()
	{
		var m = Battle();
		var caster = Fighter<Defender>(1000);
		caster.hp = 500;
		var enemy = Fighter<Attacker>(1000);
		var drain = new SkillAttack(new[] { "attack", "x1", "drain" });
		Hit(m, caster, enemy, 300, drain);
		Assert.Equal(700, enemy.hp);
		// Caster 500 + 300 dealt = 800; enemy 1000 - 300 = 700.
		Assert.Equal(800, caster.hp);
		enemy.assistParam.isNoDamage = true;
		// Once the target takes no damage, the hit reports 0 and neither hp moves, so nothing is
		// drained.
		Assert.Equal(0, Hit(m, caster, enemy, 300, drain));
		Assert.Equal(700, enemy.hp);
		Assert.Equal(800, caster.hp);
	}

	[Fact]
	public void DamageReturnStoresEachHitTakenButNotHitsThatAreThemselvesReturns()
	{
		var m = Battle();
		var target = Fighter<Defender>(1000);
		target.assistParam.isDamageReturn = true;
		var enemy = Fighter<Attacker>(1000);
		Hit(m, enemy, target, 100);
		Hit(m, enemy, target, 50);
		Hit(m, enemy, target, 70, disableReturn: true);
		// 1000 - 100 - 50 - 70 = 780, but only 100 + 50 = 150 is stored; the disableReturn hit is
		// left out.
		Assert.Equal(780, target.hp);
		Assert.Equal(150, target.returnDamage);
		Assert.True(target.hasReturnDamage);
	}

	[Fact]
	public void KilledDefenderLeavesTheMapUnlessItsReviveAuraBringsItBackInvincible()
	{
		var m = Battle();
		var fallen = Fighter<Defender>(100);
		fallen.isOnMap = true;
		// A stun is added so the test can check that death clears the effect list.
		fallen.skillEffects.Add(new SkillEffectStun("stun", 60));
		Hit(m, Fighter<Attacker>(1000), fallen, 300);
		Assert.False(fallen.isOnMap);
		Assert.Empty(fallen.skillEffects);

		GlobalObject.instance.homeStringList = BattleStrings();
		var revived = Fighter<Defender>(1000);
		revived.isOnMap = true;
		revived.limitedAuraAssists = LimitedAuraAssist.CreateAssists("resurrect 100% 40% 3");
		// A 100% aura still fails on a roll of 0 (1 in 101); this seed's roll is not 0.
		Random.seed = 1;
		Hit(m, Fighter<Attacker>(1000), revived, 5000);
		// 400 is 40% of the 1000 maxHp, even though the hit was 5000.
		Assert.Equal(400, revived.hp);
		Assert.True(revived.isOnMap);
		Assert.True(revived.isNoDamage);
	}

	[Fact]
	public void ArenaDamageReturnHitsEveryoneInRangeAtOnce()
	{
		var m = Battle();
		var opponent = Fighter<Defender>(1000);
		opponent.assistParam.isDamageReturn = true;
		var mate = Fighter<Defender>(1000);
		var attacker = Fighter<Defender>(1000);
		// No deck icon: in range but off screen, so the returned hits show no popup.
		mate.deckIcon = null;
		attacker.deckIcon = null;
		((List<Defender>)Field(m, "opponents")).AddRange(new[] { opponent, mate });
		((List<Defender>)Field(m, "defenders")).Add(attacker);
		// The 120 is dealt to the opponent, its mate and the attacker alike, leaving each at 880,
		// and none of it is stored on the opponent.
		HitOpponent(m, attacker, opponent, 120);
		Assert.Equal(880, opponent.hp);
		Assert.Equal(880, mate.hp);
		Assert.Equal(880, attacker.hp);
		Assert.Equal(0, opponent.returnDamage);
	}
}
