/*
 * Holds one skill's definition and turns its numeric target type and space-separated script into
 * Japanese explanation text for display. The type field is cast to TargetType and also indexes
 * targetTypeNames, and the classification properties built on it steer MakeExplanation, which
 * writes a filter prefix, then a target phrase, then an effect phrase chosen by the script's first
 * word. Many effect texts stay templates with {0} and {1} placeholders, and the Replace helpers
 * later swap phase, rate or token values into finished text. SkillList fills skill lists from a
 * packed binary stream or from tab-separated text with a header row, and Clone gives copies whose
 * rate arrays are separate from the source's.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Skill {
	public enum Command {
		None,
		ChangeRate,
	}
	public enum Series {
		ForEnemy,
		Attack,
		ParamUp,
		ParamDown,
		Recover,
		Special,
	}
	// 状態異常のビット（cure のマスクと同じ並び）
	[System.Flags]
	public enum Mask {
		Poison		= 1,
		Paralyze	= 2,
		Curse		= 4,
		Seal		= 8,
	}
	/// <summary>
	/// The id is read as a short in the binary import and as a parsed int in the text import.
	/// </summary>
	public int id;
	public int maxLevel = 10;
	public int series;
	public string nameJP = string.Empty;
	/// <summary>
	/// Base cost fed to GetExecPoint, which lowers it per skill level but never below 1.
	/// </summary>
	public int execPoint;
	/// <summary>
	/// Raw target-type number; it is cast to TargetType and, clamped, indexes targetTypeNames, so
	/// the enum order and the name table must stay in step.
	/// </summary>
	public int type;
	public bool isSupporterEnabled = true;
	/// <summary>
	/// For Self it becomes "周囲N" in the explanation; for single or located targets it adds "から周囲N";
	/// zero adds nothing.
	/// </summary>
	public int range = 0;
	/// <summary>
	/// Duration in seconds shown in explanations; at zero or below, no "N秒間" text is produced. The
	/// binary import reads it as a signed byte.
	/// </summary>
	public int phase;
	public string filter;
	/// <summary>
	/// Space-separated command line; MakeExplanation lowercases the first word to choose the
	/// effect, and the effect classes receive the whole split array.
	/// </summary>
	public string script = string.Empty;
	public string secondScript = string.Empty;
	public string explanationJP = string.Empty;
	public string effectExplanationJP = string.Empty;
	public string secondEffectExplanationJP = string.Empty;
	/// <summary>
	/// Twenty labels, one per TargetType value from DontCare through AllDeadDefender, in the same
	/// order.
	/// </summary>
	public static string[] targetTypeNames = new string[] {
		"指定無", "全員", "全味方", "全敵", "自身", "指定キャラ", "指定場所", "指定床", "-", "指定壁", "指定味方", "指定敵", "射程全員", "射程全味方", "射程全敵", "射程指定味方", "射程指定敵", "前列味方", "周囲味方(敵専用)(準備中)", "死者味方全体"
	};
	public string targetTypeName {
		get {
			// Clamping keeps bad data readable: type 25 or Count (20) shows the last label, and a
			// negative type shows the first.
			return targetTypeNames [Mathf.Clamp (type, 0, targetTypeNames.Length - 1)];
		}
	}
	public TargetType targetType {
		get { return (TargetType)type; }
	}
	/// <summary>
	/// Types not listed here (DontCare, Free, Floor, Reserved, Wall and anything outside the enum)
	/// fall to Max.
	/// </summary>
	public TargetCategory targetGroup {
		get {
			switch (targetType) {
			case TargetType.AllUnit:
			case TargetType.AllDefender:
			case TargetType.AllAttacker:
			case TargetType.AllDeadDefender:
				return TargetCategory.All;
			case TargetType.RangeAllUnit:
			case TargetType.RangeAllDefender:
			case TargetType.RangeAllAttacker:
				return TargetCategory.InRangeAll;
			case TargetType.Self:
			case TargetType.Chara:
			case TargetType.Defender:
			case TargetType.Attacker:
			case TargetType.RangeDefender:
			case TargetType.RangeAttacker:
				return TargetCategory.One;
			case TargetType.RowFront:
				return TargetCategory.Row;
			case TargetType.RoundAllDefender:
				return TargetCategory.Round;
			default:
				return TargetCategory.Max;
			}
		}
	}
	/// <summary>
	/// True for the types left to the player to pick (Chara, Free, Floor, Reserved, Wall, Defender,
	/// Attacker, RangeDefender, RangeAttacker) and for any value outside the enum, since only the
	/// listed cases return false.
	/// </summary>
	public bool isSelectType {
		get {
			switch (targetType) {
			case TargetType.DontCare:
				return false;
			case TargetType.AllUnit:
				return false;
			case TargetType.AllDefender:
				return false;
			case TargetType.AllAttacker:
				return false;
			case TargetType.Self:
				return false;
			case TargetType.RangeAllUnit:
				return false;
			case TargetType.RangeAllDefender:
				return false;
			case TargetType.RangeAllAttacker:
				return false;
			case TargetType.RowFront:
				return false;
			case TargetType.RoundAllDefender:
				return false;
			case TargetType.AllDeadDefender:
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Covers the whole-side types and the in-range whole-side types; MakeExplanation uses it to
	/// skip the "から周囲N" suffix for these.
	/// </summary>
	public bool isAllType {
		get {
			switch (targetType) {
			case TargetType.AllUnit:
			case TargetType.AllDefender:
			case TargetType.AllAttacker:
			case TargetType.RangeAllUnit:
			case TargetType.RangeAllDefender:
			case TargetType.RangeAllAttacker:
			case TargetType.AllDeadDefender:
				return true;
			}
			return false;
		}
	}
	public bool isRangeType {
		get {
			switch (targetType) {
			case TargetType.RangeAllUnit:
			case TargetType.RangeAllDefender:
			case TargetType.RangeAllAttacker:
			case TargetType.RangeDefender:
			case TargetType.RangeAttacker:
				return true;
			}
			return false;
		}
	}
	public bool isRowType {
		get {
			switch (targetType) {
			case TargetType.RowFront:
				return true;
			}
			return false;
		}
	}
	public bool isMapSkillType {
		get {
			switch (targetType) {
			case TargetType.Defender:
			case TargetType.Attacker:
			case TargetType.Chara:
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// False only for the five range types and Self; every other type, including unknown values,
	/// gives true.
	/// </summary>
	public bool isNoActuate {
		get {
			if (isRangeType) {
				return false;
			}
			if (targetType == TargetType.Self) {
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Only these types make MakeExplanation read the filter string and prefix its text; Self,
	/// location types and the row and round types ignore the filter.
	/// </summary>
	public bool isEnableFilter {
		get {
			switch (targetType) {
			case TargetType.AllUnit:
			case TargetType.AllDefender:
			case TargetType.AllAttacker:
			case TargetType.Chara:
			case TargetType.Defender:
			case TargetType.Attacker:
			case TargetType.RangeAllUnit:
			case TargetType.RangeAllDefender:
			case TargetType.RangeAllAttacker:
			case TargetType.RangeDefender:
			case TargetType.RangeAttacker:
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Cast from the type field, so the numeric order is data; Count (20) equals the length of
	/// targetTypeNames.
	/// </summary>
	public enum TargetType {
		DontCare,  // 指定なし
		AllUnit,  // 全員
		AllDefender,  // 全ての味方
		AllAttacker,  // 全ての敵
		Self,  // 自分
		Chara,  // 指定したキャラ
		Free,  // 指定した場所
		Floor,  // 指定した床
		Reserved,
		Wall, // 指定した壁
		Defender,  // 指定した味方
		Attacker,  // 指定した敵
		RangeAllUnit,  // 射程内にいる全て
		RangeAllDefender,  // 射程内にいる全ての味方
		RangeAllAttacker,  // 射程内にいる全ての敵
		RangeDefender,  // 射程内にいる指定した味方
		RangeAttacker,	// 射程内にいる指定した敵
		RowFront,	// 前衛にいる味方
		RoundAllDefender,  // 周囲の味方
		AllDeadDefender,//倒れた全ての味方
		Count
	}
	public enum TargetCategory {
		One,
		InRangeAll,
		All,
		Row,
		Round,
		Max,
	}

	/// <summary>
	/// Restores the same defaults as the field initializers; the loop rebuilds the rates as 200,
	/// 300, 400, 500, 600 for j from 0 to 4.
	/// </summary>
	public void Reset() {
		id = 0;
		maxLevel = 10;
		series = 0;
		nameJP = string.Empty;
		execPoint = 0;
		type = 0;
		isSupporterEnabled = true;
		range = 0;
		filter =  string.Empty;
		script = string.Empty;
		secondScript = string.Empty;
		explanationJP = string.Empty;
		effectExplanationJP = string.Empty;
		secondEffectExplanationJP = string.Empty;
		maxCoop = 5;
		for (int j = 0; j < coopRate.Length; j++) {
			coopRate[j] = 200 + j * 100;
			secondCoopRate[j] = 200 + j * 100;
		}
	}
	/// <summary>
	/// Returns a format template, not finished text: for "射程" it gives "{0}秒間 射程{1}！", leaving
	/// duration and value for the caller to fill.
	/// </summary>
	string MakeExplanationStringFromDelta(string paramToken, int delta) {
		var rateExplanation = string.Empty;
		string fmtString = "{0}秒間"
							+ string.Format(" {0}{1}", paramToken, rateExplanation)
							+ "{1}！";
		return fmtString;
	}
	/// <summary>
	/// Swaps in a different phase for one MakeExplanation call and puts the stored phase back, so
	/// the skill keeps its own value; only the target-and-effect text is returned.
	/// </summary>
	public string MakeExplanationStringFromPhase(
		PlayerParamInfo playerParamInfo,
		int _phase,
		bool isSecond = false
	) {
		string explanation;
		string effectExplanation;
		int phaseBack = phase;
		phase = _phase;
		MakeExplanation(playerParamInfo, out explanation, out effectExplanation, isSecond);
		phase = phaseBack;
		return explanation;
	}
	/// <summary>
	/// Each level above 1 takes hit points off the cost, with a floor of 1: execPoint 10, level 3,
	/// hit 2 gives 10 − 2×2 = 6; level 8 gives −4, clamped to 1.
	/// </summary>
	public int GetExecPoint(int skillLevel, int hit) {
		return Mathf.Max(1, execPoint - (skillLevel - 1) * hit);
	}
	/// <summary>
	/// Fills explanation as running prose (filter, target, effect) and effectExplanation as a short
	/// template; a script whose first word matches no case leaves effectExplanation empty and
	/// explanation holding only the target phrase.
	/// </summary>
	public void MakeExplanation(
		PlayerParamInfo playerParamInfo,
		out string explanation,
		out string effectExplanation,
		bool isSecond = false
	) {
		explanation = string.Empty;
		effectExplanation = string.Empty;
		// Built once and inserted in front of durations; phase 5 gives "5秒間", phase 0 gives
		// nothing.
		string phaseString = phase > 0 ? string.Format("{0}秒間", phase) : string.Empty;
		if (isEnableFilter) {
			int maskDef, maskAtk;
			PlayerParamInfo.MakeFilterMask(filter, out maskDef, out maskAtk);
			var filterString = playerParamInfo.MakeFilterText(maskDef, maskAtk);
			// MakeFilterText returning empty means the filter names no group, so no "…の" prefix is
			// added.
			if (filterString != string.Empty) {
				explanation += filterString + "の";
			}
		}
		if (targetType == TargetType.Self) {
			if (range > 0) {
				explanation += string.Format("周囲{0}", range);
			}
			else {
				explanation += string.Format("自分");
			}
		}
		else {
			switch (targetType) {
			case TargetType.DontCare:
				break;
			case TargetType.AllUnit:
				explanation += "全員";
				break;
			case TargetType.AllDefender:
			case TargetType.AllDeadDefender:
				explanation += "全ての味方";
				break;
			case TargetType.AllAttacker:
				explanation += "全ての敵";
				break;
			case TargetType.Chara:
				explanation += "指定したキャラ";
				break;
			case TargetType.Free:
				explanation += "指定した場所";
				break;
			case TargetType.Floor:
				explanation += "指定した床";
				break;
			case TargetType.Wall:
				explanation += "指定した壁";
				break;
			case TargetType.Defender:
				explanation += "指定した味方";
				break;
			case TargetType.Attacker:
				explanation += "指定した敵";
				break;
			case TargetType.RangeAllUnit:
				explanation += "射程内にいる全て";
				break;
			case TargetType.RangeAllDefender:
				explanation += "射程内にいる全ての味方";
				break;
			case TargetType.RangeAllAttacker:
				explanation += "射程内にいる全ての敵";
				break;
			case TargetType.RangeDefender:
				explanation += "射程内にいる指定した味方";
				break;
			case TargetType.RangeAttacker:
				explanation += "射程内にいる指定した敵";
				break;
			case TargetType.RowFront:
				explanation += "前衛にいる味方";
				break;
			case TargetType.RoundAllDefender:
				explanation += "周囲にいる全ての味方";
				break;
			}
			// Whole-side types are excluded because the range is centered on a picked target, not
			// on every unit.
			if (!isAllType && range > 0) {
				explanation += string.Format("から周囲{0}", range);
			}
		}
		// Split always yields at least one element, so args[0] exists even when the script is
		// empty; the empty word then matches no case.
		var args = script.Split(new char[] { ' ' });
		// The second script replaces the first entirely for this call; the two are never combined.
		if (isSecond) {
			args = secondScript.Split(new char[] { ' ' });
		}
		switch (args[0].ToLower()) {
		case "spheal":
			{
				var s = new SkillSPHeal(args);
				if (s.healType == SkillSPHeal.HealType.Direct) {
					explanation += string.Format("の発動Pを{0}{1}", phaseString, GetUpDownText(s.heal));
					var upDownString = string.Empty;
					if (s.heal > 0) {
						upDownString = "回復";
					}
					else {
						upDownString = "減少";
					}
					// The template keeps {1} for the caller to fill with the amount; the word
					// after it follows the sign of heal.
					effectExplanation = "発動P {1}" + upDownString;
				}
				else {
					explanation += string.Format("の発動Pを{0}%回復する", s.percent);
					effectExplanation = "発動P {1}％回復！";
				}
			}
			break;
		case "heal":
			{
				var s = new SkillHeal(args);
				explanation += string.Format("のHPを{0}%回復する", s.percent);
				effectExplanation = "HP {1}％回復！";
			}
			break;
		case "cure":
			{
				var s = new SkillCure(args);
				// A 100 percent chance adds no wording; 30 gives "30%の確率で".
				var percentString = (s.percent != 100) ? string.Format("{0}%の確率で", s.percent) : string.Empty;
				explanation += string.Format("の{0}を{1}回復する", SkillDisease.GetTypeMaskName(s.mask), percentString);
				// Checks that the low three bits, Poison, Paralyze and Curse in the Mask layout,
				// are all set; then a generic text replaces the list of names.
				if ((s.mask & 0x7) == 0x7) {
					effectExplanation = "状態異常を回復！";
				}
				else {
					effectExplanation = string.Format("「{0}」状態を回復！", SkillDisease.GetTypeMaskName(s.mask));
				}
			}
			break;
		case "dispel":
			{
				var s = new SkillDispel(args);
				explanation += string.Format("の{0}を解除する", SkillDispel.GetTypeMaskName(s.mask));
				if ((s.mask & 0x7) == 0x7) {
					effectExplanation = "状態解除！";
				}
				else {
					effectExplanation = string.Format("「{0}」状態を解除！", SkillDispel.GetTypeMaskName(s.mask));
				}
			}
			break;
		case "revive":
			{
				var s = new SkillRevive(args);
				explanation += string.Format("を復帰し、HPを{0}%回復する", s.percent);
				effectExplanation = "復帰＆HP {1}％回復！";
			}
			break;
		case "armorpierce":
			{
				var s = new SkillAttack(args);
				if (s.attackType == SkillAttack.AttackType.RateHP) {
					explanation += string.Format("へ攻撃力×{0}倍の防御無視ダメージ", s.rate);
				}
				else {
					explanation += string.Format("に大ダメージ");
				}
				effectExplanation = "攻撃力×{1}倍防御無視ダメージ！";
			}
			break;
		case "attack":
			{
				var s = new SkillAttack(args);
				if (s.attackType == SkillAttack.AttackType.RateHP) {
					explanation += string.Format("へ攻撃力×{0}倍のダメージ", s.rate);
				}
				else {
					explanation += string.Format("に大ダメージ");
				}
				effectExplanation = "攻撃力×{1}倍ダメージ！";
			}
			break;
		case "damage":
			{
				var s = new SkillDamage(args);
				if (s.attackType == SkillDamage.AttackType.RateHP) {
					explanation += string.Format("のHP{0}%のダメージ", s.rate);
					effectExplanation = "HP{1}%ダメージ！";
				}
				else {
					explanation += string.Format("に{0}のダメージ", s.damage);
					effectExplanation = "{1}ダメージ！";
				}
			}
			break;
		case "poison":
			{
				var s = new SkillDisease(args, false);
				var percentString = (s.percent != 100) ? string.Format("{0}%の確率で", s.percent) : string.Empty;
				explanation += string.Format("に{0}{1}効果を付与する", percentString, s.TypeName);
				effectExplanation = "{0}秒間 「毒」状態継続！";
			}
			break;
		case "paralyze":
			{
				var s = new SkillDisease(args, false);
				var percentString = (s.percent != 100) ? string.Format("{0}%の確率で", s.percent) : string.Empty;
				// The seconds here come from the phase field directly, so phase 0 prints "0秒間".
				explanation += string.Format("の動きを{0}{1}秒間封じる", percentString, phase);
				effectExplanation = "{0}秒間 「麻痺」状態継続！";
			}
			break;
		case "curse":
			{
				var s = new SkillDisease(args, false);
				var percentString = (s.percent != 100) ? string.Format("{0}%の確率で", s.percent) : string.Empty;
				explanation += string.Format("に{0}{1}効果を付与する", percentString, s.TypeName);
				effectExplanation = "{0}秒間 「呪い」状態継続！";
			}
			break;
		case "seal":
			{
				var s = new SkillDisease(args, false);
				var percentString = (s.percent != 100) ? string.Format("{0}%の確率で", s.percent) : string.Empty;
				explanation += string.Format("のスキルを{0}{1}秒間封じる", percentString, phase);
				effectExplanation = "{0}秒間 「封印」状態継続！";
			}
			break;
		case "stun":
			{
				var s = new SkillDisease(args, false);
				var percentString = (s.percent != 100) ? string.Format("{0}%の確率で", s.percent) : string.Empty;
				explanation += string.Format("を{0}スタン状態にする", percentString);
				effectExplanation = "{0}秒間 スタン付与！";
			}
			break;
		case "hpup":
			{
				var s = new SkillHPUp(args);
				explanation += string.Format("のHPを{0}{1}倍にする", phaseString, s.rate);
				effectExplanation = "{0}秒間" + string.Format(" HP×{0}倍！", s.rate);
			}
			break;
		case "mspup":
			{
				var s = new SkillMSPUp(args);
				explanation += string.Format("の発動Pを{0}{1}", phaseString, GetUpDownText(s.delta));
				// The delta is passed, but the template still needs its {0} and {1} filled by the
				// caller.
				effectExplanation = MakeExplanationStringFromDelta("発動P", s.delta);
			}
			break;
		case "atkup":
			{
				var s = new SkillAtkUp(args);
				explanation += string.Format("の攻撃力を{0}{1}倍にする", phaseString, s.rate);
				effectExplanation = "{0}秒間 攻撃力×{1}倍！";
			}
			break;
		case "defup":
			{
				var s = new SkillDefUp(args);
				explanation += string.Format("の防御力を{0}{1}", phaseString, GetUpDownText(s.delta));
				// Offset-type defense changes use the delta template; any other DefUpType shows a
				// multiplier template instead.
				if (s.defUpType == SkillDefUp.DefUpType.Offset) {
					effectExplanation = MakeExplanationStringFromDelta("防御力", s.delta);
				}
				else {
					effectExplanation = "{0}秒間 防御力×{1}倍！";
				}
			}
			break;
		case "aspup":
			{
				var s = new SkillAspUp(args);
				explanation += string.Format("の攻撃速度を{0}{1}", phaseString, GetUpDownText(s.delta));
				effectExplanation = MakeExplanationStringFromDelta("攻撃速度", s.delta);
			}
			break;
		case "rspup":
			{
				var s = new SkillRspUp(args);
				explanation += string.Format("の回復速度を{0}{1}", phaseString, GetUpDownText(s.delta));
				effectExplanation = MakeExplanationStringFromDelta("回復", s.delta);
			}
			break;
		case "rngup":
			{
				var s = new SkillRngUp(args);
				explanation += string.Format("の射程を{0}{1}", phaseString, GetUpDownText(s.delta));
				effectExplanation = MakeExplanationStringFromDelta("射程", s.delta);
			}
			break;
		case "spdup":
			{
				var s = new SkillSpdUp(args);
				explanation += string.Format("の移動速度を{0}{1}", phaseString, GetUpDownText(s.delta));
				effectExplanation = MakeExplanationStringFromDelta("移動速度", s.delta);
			}
			break;
		case "makewall":
			{
				explanation += string.Format("に{0}壊れない壁を作る", phaseString);
				effectExplanation = "{0}秒間 念の壁継続！";
			}
			break;
		case "maketrap":
			{
				var s = new SkillMakeTrap(args);
				var rangeString = (s.range != 0) ? string.Format("範囲{0}", s.range) : string.Empty;
				// The arguments are out of order on purpose: {1} is the optional "範囲N" text placed
				// before "ダメージ", {0} the trap damage.
				explanation += string.Format("に{1}ダメージ{0}の罠をセットする", s.damage, rangeString);
				effectExplanation = "{0}秒間 トラップ継続！";
			}
			break;
		case "nodamage":
			{
				explanation += string.Format("は{0}ダメージを受けない", phaseString);
				effectExplanation = "{0}秒間 ノーダメージ！";
			}
			break;
		case "reflect":
			{
				// SkillEffectReflect appends to both strings; the combined explanation is then
				// used as a format string with phaseString as {0}, so any braces it contains are
				// read as placeholders.
				SkillEffectReflect.MakeExplanation(args, ref explanation, ref effectExplanation);
				explanation = string.Format(explanation, phaseString);
			}
			break;
		case "reflectnormal":
			{
				var attackRate = string.Empty;
				var reflectRate = string.Empty;
				// Missing arguments leave the percentages blank rather than throwing.
				if (args.Length > 1) {
					attackRate = args[1];
				}
				if (args.Length > 2) {
					reflectRate = args[2];
				}
				explanation += string.Format("は通常攻撃の{0}%を受けて{1}%反射する"
											, attackRate, reflectRate);
				effectExplanation = "{0}秒間 通常攻撃反射！";
			}
			break;
		case "damagereturn":
			{
				// The duration goes in front of the whole sentence here, not inside it.
				explanation = phaseString + explanation + "の受けたダメージは攻撃者に返る";
				effectExplanation = "{0}秒間 ダメージリターン！";
			}
			break;
		case "poisonattack":
		case "paralyzeattack":
		case "curseattack":
		case "sealattack":
			{
				var s = new SkillDisease(args, false);
				var percentString = (s.percent != 100) ? string.Format("{0}%の確率で", s.percent) : string.Empty;
				explanation += string.Format("攻撃時に{0}{1}効果を付与する（敵用）", percentString, s.TypeName);
				// Only the disease name is given, with no duration placeholder.
				effectExplanation = string.Format("{0}", s.TypeName);
			}
			break;
		case "stunattack":
			{
				explanation += string.Format("攻撃時にスタン効果を付与する");
			}
			break;
		case "teleportationa":
			{
				explanation += string.Format("に瞬時に移動する");
			}
			break;
		case "teleportationb":
			{
				explanation += string.Format("と位置を入れ替える");
			}
			break;
		case "copy":
			{
				explanation += "のスキルをコピーする";
			}
			break;
		case "hate":
			{
				explanation += "に敵の攻撃を集める";
				effectExplanation = "{0}秒間 敵の攻撃を集める";
			}
			break;
		case "regenerate":
			{
				explanation += "はHPが回復し続ける";
				effectExplanation = "{0}秒間 HPが徐々に回復！";
			}
			break;
		case "rangeattack":
			{
				explanation += "は通常攻撃が範囲攻撃化される";
				effectExplanation = "{0}秒間 範囲攻撃化！";
			}
			break;
		case "absorb":
			{
				explanation += "はHP回復効果を得る";
				var timing = string.Empty;
				// The fourth word picks the timing text: 0 gives "攻撃", any other number "与ダメージ",
				// and a missing or non-numeric word leaves it blank.
				if (args.Length > 3) {
					int t = 0;
					if (int.TryParse(args[3], out t)) {
						timing = t == 0 ? "攻撃" : "与ダメージ";
					}
				}
				// "{0}" is passed as an argument so the duration placeholder survives this Format
				// call for the caller to fill.
				effectExplanation = string.Format("{0}秒間 {1}時回復！", "{0}", timing);
			}
			break;
		}
	}
	/// <summary>
	/// Positive values get an explicit plus sign; zero and negatives print as they are, so 3 gives
	/// "+3" and −2 gives "-2".
	/// </summary>
	static string GetSignedNumber(int v) {
		if(v > 0) {
			return "+" + v.ToString();
		}
		else {
			return v.ToString();
		}
	}
	/// <summary>
	/// The sign picks the verb and the magnitude is printed: 3 gives "3上げる", −3 gives "3下げる", and 0
	/// falls to "0下げる".
	/// </summary>
	static string GetUpDownText(int v) {
		if(v > 0) {
			return v.ToString() + "上げる";
		}
		else {
			return (-v).ToString() + "下げる";
		}
	}
	/// <summary>
	/// Same sign split as GetUpDownText with recover and reduce wording; 0 gives "0減少".
	/// </summary>
	public static string GetHealDownText(int v) {
		if(v > 0) {
			return v.ToString() + "回復";
		}
		else {
			return (-v).ToString() + "減少";
		}
	}
	/// <summary>
	/// Finds the text for this skill's stored phase and swaps in the new one: with phase 5, "5秒間…"
	/// becomes "8秒間…" for phase 8. The first match is used, or the last when isSecond is set, and
	/// text without a match comes back unchanged.
	/// </summary>
	public string ReplaceExplanationPhase(string explanation, int phase, bool isSecond = false) {
		var search = this.phase.ToString() + "秒";
		int index = 0;
		if (isSecond) {
			index = explanation.LastIndexOf(search);
		}
		else {
			index = explanation.IndexOf(search);
		}
		if (index < 0) {
			return explanation;
		}
		var f = explanation.Remove(index, search.Length);
		return f.Insert(index, phase.ToString() + "秒");
	}
	/// <summary>
	/// Same search-and-swap for multipliers; the float prints in its default form, so preRate 1.5
	/// looks for "1.5倍" and the text must have been written the same way.
	/// </summary>
	public string ReplaceExplanationRate(string explanation, float preRate, float afterRate, bool isSecond = false) {
		var search = preRate.ToString() + "倍";
		int index = 0;
		if (isSecond) {
			index = explanation.LastIndexOf(search);
		}
		else {
			index = explanation.IndexOf(search);
		}
		if (index < 0) {
			return explanation;
		}
		var f = explanation.Remove(index, search.Length);
		return f.Insert(index, afterRate.ToString() + "倍");
	}
	/// <summary>
	/// Fills the {p} and {r} tokens of hand-written explanation text with the phase and range.
	/// </summary>
	public string ReplaceExplanation(string explanation) {
		explanation = explanation.Replace("{p}", phase.ToString());
		explanation = explanation.Replace("{r}", range.ToString());
		return explanation;
	}
	/// <summary>
	/// Gives a copy that acts as the second effect by taking over the second script, rates and
	/// effect text; in the copy, coopRate and secondCoopRate refer to one array.
	/// </summary>
	public Skill SecondSkill() {
		var skill = Clone();
		skill.script = skill.secondScript;
		skill.coopRate = skill.secondCoopRate;
		skill.effectExplanationJP = skill.secondEffectExplanationJP;
		return skill;
	}
	/// <summary>
	/// Read from data but not applied to the length of the rate arrays, which stay at five entries.
	/// </summary>
	public int maxCoop = 5;
	public int[] coopRate = new int[] { 200, 300, 400, 500, 600 };
	public int[] secondCoopRate = new int[] { 200, 300, 400, 500, 600 };
	/// <summary>
	/// MemberwiseClone shares the arrays, so both are cloned at once to keep edits on the copy from
	/// reaching this skill.
	/// </summary>
	public Skill Clone() {
		var c = (Skill)MemberwiseClone();
		c.coopRate = (int[])coopRate.Clone();
		c.secondCoopRate = (int[])secondCoopRate.Clone();
		// If the copied array is not exactly 5 long, the clone gets a fresh five-element default
		// array instead. The copy loop below still runs over this skill's own length, so a source
		// array longer than 5 would index past the end.
		if (c.coopRate.Length != 5) {
			var go = new Skill();
			c.coopRate = go.coopRate;
		}
		// When the length is 5, c.coopRate is already a separate copy of coopRate, so this
		// loop writes the same values again. The clone does not share the array with the original.
		for (int i = 0; i < coopRate.Length; i++) {
			c.coopRate[i] = coopRate[i];
		}
		if (c.secondCoopRate.Length != 5) {
			var go = new Skill();
			c.secondCoopRate = go.secondCoopRate;
		}
		for (int i = 0; i < secondCoopRate.Length; i++) {
			c.secondCoopRate[i] = secondCoopRate[i];
		}
		return c;
	}
}

[System.Serializable]
public class SkillList : MonoBehaviour {
	public List<Skill> skills;
	/// <summary>
	/// Reads records back to back until the stream ends; each read must follow the writer's order
	/// and widths exactly, or every later field shifts. Exactly five rates per set are read.
	/// </summary>
	public static List<Skill> Import(byte[] b) {
		var list = new List<Skill>();
		BinDataImport bin = new BinDataImport(b);
		while (!bin.isEnd()) {
			var s = new Skill();
			s.id = bin.GetShort();
			s.maxLevel = bin.GetByte();
			s.series = bin.GetByte();
			s.nameJP = bin.GetString();
			s.execPoint = bin.GetByte();
			s.type = bin.GetByte();
			// Any nonzero byte counts as enabled.
			s.isSupporterEnabled = bin.GetByte() != 0;
			s.range = bin.GetByte();
			// Read signed so a phase can be stored below zero.
			s.phase = bin.GetSByte();
			s.filter = bin.GetString();
			s.script = bin.GetString();
			s.secondScript = bin.GetString();
			s.explanationJP = bin.GetString();
			s.effectExplanationJP = bin.GetString();
			s.secondEffectExplanationJP = bin.GetString();
			s.maxCoop = bin.GetByte();
			s.coopRate[0] = bin.GetShort();
			s.coopRate[1] = bin.GetShort();
			s.coopRate[2] = bin.GetShort();
			s.coopRate[3] = bin.GetShort();
			s.coopRate[4] = bin.GetShort();
			s.secondCoopRate[0] = bin.GetShort();
			s.secondCoopRate[1] = bin.GetShort();
			s.secondCoopRate[2] = bin.GetShort();
			s.secondCoopRate[3] = bin.GetShort();
			s.secondCoopRate[4] = bin.GetShort();
			list.Add(s);
		}
		return list;
	}
	/// <summary>
	/// Treats the first line as column names and each later non-empty line as one skill, so columns
	/// may come in any order and unknown headings are ignored. No column sets isSupporterEnabled,
	/// so it stays true.
	/// </summary>
	public static List<Skill> Import(string serial) {
		var list = new List<Skill>();
		// Removing carriage returns lets files with either line ending split the same way.
		string[] rows = serial.Replace("\r",string.Empty).Split(new char[] { '\n' });
		if (rows.Length > 0) {
			string[] titles = rows[0].Split(new char[] { '\t' });
			for (int i = 1; i < rows.Length; i++) {
				if (rows[i] == string.Empty) {
					continue;
				}
				string[] cells = rows[i].Split(new char[] { '\t' });
				Skill s = new Skill();
				for (int j = 0; j < cells.Length; j++) {
					// Cells past the last heading have no name and are dropped.
					if (j >= titles.Length) {
						break;
					}
					string dataString = cells[j];
					int dataInt = 0;
					// Text that is not a number leaves dataInt at 0; text fields use dataString
					// instead, so a name is unaffected.
					try {
						dataInt = int.Parse(dataString);
					}
					catch {
					}
					switch (titles[j]) {
					case "id":
						s.id = dataInt;
						break;
					case "maxLevel":
						s.maxLevel = dataInt;
						break;
					case "series":
						s.series = dataInt;
						break;
					case "nameJP":
						s.nameJP = dataString;
						break;
					case "execPoint":
						s.execPoint = dataInt;
						break;
					case "type":
						s.type = dataInt;
						break;
					case "range":
						s.range = dataInt;
						break;
					case "phase":
						s.phase = dataInt;
						break;
					case "filter":
						s.filter = dataString;
						break;
					case "script":
						s.script = dataString;
						break;
					case "secondScript":
						s.secondScript = dataString;
						break;
					case "explanationJP":
						s.explanationJP = dataString;
						break;
					case "effectExplanationJP":
						s.effectExplanationJP = dataString;
						break;
					case "secondEffectExplanationJP":
						s.secondEffectExplanationJP = dataString;
						break;
					case "maxCoop":
						s.maxCoop = dataInt;
						break;
					case "coopRate0":
						s.coopRate[0] = dataInt;
						break;
					case "coopRate1":
						s.coopRate[1] = dataInt;
						break;
					case "coopRate2":
						s.coopRate[2] = dataInt;
						break;
					case "coopRate3":
						s.coopRate[3] = dataInt;
						break;
					case "coopRate4":
						s.coopRate[4] = dataInt;
						break;
					case "secondCoopRate0":
						s.secondCoopRate[0] = dataInt;
						break;
					case "secondCoopRate1":
						s.secondCoopRate[1] = dataInt;
						break;
					case "secondCoopRate2":
						s.secondCoopRate[2] = dataInt;
						break;
					case "secondCoopRate3":
						s.secondCoopRate[3] = dataInt;
						break;
					case "secondCoopRate4":
						s.secondCoopRate[4] = dataInt;
						break;
					}
				}
				list.Add(s);
			}
		}
		return list;
	}
	/// <summary>
	/// Editor asset path of the prefab that holds the list.
	/// </summary>
	public static string GetAssetPath(){
		return "Assets/SourceResources/UnitData/SkillList.prefab";
	}
	public static string GetBinName(){
		return "&UnitDataBin/SkillList";
	}
}
