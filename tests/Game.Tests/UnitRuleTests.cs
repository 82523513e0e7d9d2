/*
 * Checks unit rules built on Exponent curves. MakeUnit gives an attack curve from 100 to 1090,
 * maxLevel 100, mixExp 100 and price 50. The deck, slot and rank tests install a GlobalObject
 * through World.Global.
 */
using System.Collections.Generic;
using Xunit;

// Unit rules: the level curves (Exponent), stats with abilities and boosts, mix exp, price, deck cost,
// attacker slots and the rank tables.
public class UnitRuleTests
{
	static Unit MakeUnit(int id = 1, int cost = 10, int type = 1, int attr = 1) =>
		new Unit { id = id, cost = cost, type = type, attr = attr, maxLevel = 100, atk = new ExponentParam(100, 1090, 0), mixExp = 100, price = 50 };

	[Fact]
	public void StatCurveRunsFromStartToEndAndClampsTheLevel()
	{
		var u = MakeUnit();
		// Level 1 gives the start value 100 and level 100 the end value 1090; levels 0 and 150
		// clamp to those ends.
		Assert.Equal(100, u.GetAtk(1));
		Assert.Equal(589, u.GetAtk(50));
		Assert.Equal(1090, u.GetAtk(100));
		Assert.Equal(1090, u.GetAtk(150));
		Assert.Equal(100, u.GetAtk(0));
	}

	[Fact]
	public void CurvePowerBendsItAndNegativePowerMirrorsIt()
	{
		// Power 128 puts the midpoint at 250, below a straight line's 500. Power −128 gives 750,
		// the mirror image (250 + 750 = 1000).
		Assert.Equal(250, new Exponent(0, 1000, 99, 128, 1, 1, false).GetValue(50));
		Assert.Equal(750, new Exponent(0, 1000, 99, -128, 1, 1, false).GetValue(50));
	}

	[Fact]
	public void CurveStepsRoundsAndFalls()
	{
		var stepped = new Exponent(0, 990, 100, 0, 5, 1, false);
		// With a step of 5, levels 5 and 7 share one value.
		Assert.Equal(stepped.GetValue(5), stepped.GetValue(7));
		// With 100 as the sixth argument, the level-51 value is 400 (490 − 90), a multiple of 100.
		Assert.Equal(490, new Exponent(0, 990, 100, 0, 1, 100, false).GetValue(51) + 90);
		var falling = new Exponent(1000, 0, 99, 0, 1, 1, false);
		// On the falling curve, level 50 gives 500 and level 120 clamps to the end value 0.
		Assert.Equal(500, falling.GetValue(50));
		Assert.Equal(0, falling.GetValue(120));
		// With 1 as the third argument, the value stays at the start value 7 even at level 40.
		Assert.Equal(7, new Exponent(7, 500, 1, 0, 1, 1, false).GetValue(40));
	}

	[Fact]
	public void AbilityScriptAndBoostAreAppliedToAttack()
	{
		var assist = new Chara.AssistParam();
		foreach (var a in AbilitySkillAssist.CreateAssists(new AbilitySkill { script = "ATK*1.5/ADDATK+10" }))
			assist.ApplyAbilitySkill(a);
		// Level-1 attack 100 with boost 20 gives 195 = (100 + 10 + 20) × 1.5, so the multiplier
		// also applies to the added 10 and the boost.
		Assert.Equal(195, UnitBase.GetAtkWithAbilityAndBoost(MakeUnit(), 1, assist, 20));
	}

	[Fact]
	public void ConditionalAbilitiesAreLeftOutOfStats()
	{
		var cond = new AbilitySkillAssist("ATK*2", AbilitySkillAssist.Condition.SelfHpOver, 50, 0, AbilitySkillAssist.Limited.None);
		Assert.False(UnitBase.IsApplyAssistParam(cond));
		Assert.True(UnitBase.IsApplyAssistParam(new AbilitySkillAssist("ATK*2", AbilitySkillAssist.Condition.None, 0, 0, AbilitySkillAssist.Limited.None)));
	}

	[Fact]
	public void MixExpGrowsAQuarterPerLevelForUnitsAndFullyForMaterials()
	{
		var u = MakeUnit(attr: 2);
		// With 5 and mixExp 100, a unit gives 100 + 25 × 4 = 200 and a type 7 unit the full 100 ×
		// 5 = 500. A first argument equal to the unit's attr 2 lifts 200 to 300; attr 7 does not
		// get this lift.
		Assert.Equal(200, u.GetMixExp(1, 5));
		Assert.Equal(300, u.GetMixExp(2, 5));
		Assert.Equal(500, MakeUnit(type: 7).GetMixExp(2, 5));
		var mu = MakeUnit(attr: 7);
		Assert.Equal(200, mu.GetMixExp(7, 5));
	}

	[Fact]
	public void MixExpOntoABaseUnitGetsOneBonusForAMatchingAttribute()
	{
		var material = MakeUnit(attr: 3);
		// A base unit with the same attr 3 gives 300 and one with another attr gives 200; attr 7
		// gets no bonus even on an attr 7 base.
		Assert.Equal(300, material.GetMixExp(MakeUnit(attr: 3), 5));
		Assert.Equal(200, material.GetMixExp(MakeUnit(attr: 4), 5));
		Assert.Equal(200, MakeUnit(attr: 7).GetMixExp(MakeUnit(attr: 7), 5));
	}

	[Fact]
	public void PriceBattleAndEvolutionRules()
	{
		var u = MakeUnit();
		// Price 50 × level 10 = 500.
		Assert.Equal(500, u.GetPrice(new MemberInfo { level = 10 }));
		Assert.True(Unit._CanBattle(6));
		Assert.False(Unit._CanBattle(7));
		Assert.False(Unit._CanBattle(-1));
		u.evoId = 5;
		// evoId alone does not enable evolution mixing; sozaiId0 must also be set.
		Assert.False(u.IsEvoMixEnabled);
		u.sozaiId0 = 9;
		Assert.True(u.IsEvoMixEnabled);
	}

	[Fact]
	public void DeckCostCountsDoubleCharactersTwiceTheirHalfAndSkipsEmptySlots()
	{
		var go = World.Global();
		var pair = MakeUnit(id: 2, cost: 11);
		pair.pairUnitId = 3;
		go.units = new Dictionary<int, Unit> { { 1, MakeUnit(id: 1, cost: 10) }, { 2, pair } };
		var deck = new[] { new MemberInfo(1, 1), null, new MemberInfo(2, 1) };
		// Cost 10, plus the pair unit's 11 counted as 2 × (11 / 2) = 10, with the null slot
		// skipped, gives 20.
		Assert.Equal(20, go.GetTotalDeckCost(deck));
		Assert.Equal(0, MakeUnit(cost: 1).CostWithAbility(0, true));
		Assert.Equal(1, MakeUnit(cost: 0).CostWithAbility(0, false));
	}

	[Fact]
	public void MissionSlotsZeroOneAndFiveAttackAndArenaSlotsAllDo()
	{
		var go = World.Global();
		go.playerInfo = new PlayerInfo();
		var d = new Deck();
		d.deck = new[] { 11, 12, 13, 14, 15 };
		go.playerInfo.deck = new List<Deck> { d };
		// Deck 0 holds 11 to 15: 12 sits at index 1 and passes, 13 at index 2 fails, and 99 is
		// absent, with index −1.
		Assert.True(UnitBase.IsAttacker(0, 12));
		Assert.False(UnitBase.IsAttacker(0, 13));
		Assert.False(UnitBase.IsAttacker(0, 99));
		Assert.Equal(-1, UnitBase.DeckIndexId(0, 99));
		// Index 5 passes by index alone, and Arena index 3 passes too.
		Assert.True(UnitBase.IsAttacker(5));
		Assert.True(UnitBase.IsAttacker(3, HomeCRL.DeckType.Arena));
	}

	[Fact]
	public void RankTablesUseTheRangeHoldingTheRankAndGiveZeroPastTheLast()
	{
		World.Global(stamina: 20, cost: 50);
		// In World's only rank range (1 to 10), cost runs from 50 at rank 1 to 140 at rank 10, and
		// stamina from 20 reaches 23 at rank 4. Rank 11 lies outside the range and gives 0.
		Assert.Equal(50, PlayerInfo.GetDeckCost(1));
		Assert.Equal(140, PlayerInfo.GetDeckCost(10));
		Assert.Equal(23, PlayerInfo.GetStamina(4));
		Assert.Equal(0, PlayerInfo.GetDeckCost(11));
	}
}
