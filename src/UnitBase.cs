/*
 * Static helpers for unit data that read shared game data through the GlobalObject singleton, plus
 * a few display helpers for subclasses. IsAttacker and DeckIndexId look a member number up in a
 * player deck and map its position to attacker or defender through DECK_ATTACKER. Each stat is
 * computed the same way: a base value from Unit, plus any boost added, then passed through the
 * Chara.AssistParam built by GetAssistParam from the member's unconditional abilities. The GetAll
 * overloads run that chain for one MemberInfo and can add the global mix boost. The string helpers
 * wrap values in bracketed color tags for UILabel text.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユニットの静的ユーティリティクラス.
/// </summary>
public abstract class UnitBase : MonoBehaviour
{
	/// <summary>
	/// 出撃リスト(攻撃側か守備側か)
	/// </summary>
	public static readonly int[,] DECK_ATTACKER = { { 1, 1, 0, 0, 0, 1 },
													{ 1, 1, 1, 1, 1, 1 } };
	/// <summary>
	/// Every accessor below reads GlobalObject.instance again on each call, so they follow whatever
	/// instance is current rather than one captured earlier.
	/// </summary>
	private static GlobalObject Go { get { return GlobalObject.instance; } }
	/// <summary>
	/// タイプパラメーター情報.
	/// </summary>
	public static PlayerParamInfo UnitParam { get { return Go.playerParamInfo; } }
	/// <summary>
	/// リーダースキル情報.
	/// </summary>
	public static LeaderSkill LeaderSkill(int skillId)
	{
		return Go.GetLeaderSkill(skillId);
	}
	/// <summary>
	/// アクティブスキル情報.
	/// </summary>
	public static Skill ActiveSkill(int skillId)
	{
		return Go.GetSkill(skillId);
	}
	/// <summary>
	/// ユニット基礎パラメーター情報.
	/// </summary>
	public static Unit UnitStat(int unitId)
	{
		return Go.GetUnit(unitId);
	}
	/// <summary>
	/// パラメーターランク情報.
	/// </summary>
	public static DataParamRankList ParamRank(ParamRankList.RankType type)
	{
		// Looks up the rank table for one parameter type in the global rank list.
		return Go.paramRankList.Find(type);
	}

	/// <summary>
	/// 出撃リストの配置位置に対して、攻撃側か防衛側か
	/// </summary>
    /// <param name="deckId">デッキID</param>
    /// <param name="no">キャラクターの管理番号</param>
	public static bool IsAttacker(int deckId, int no)
	{
		// deckId indexes the player's deck collection directly, so an unknown id fails in that
		// indexer rather than returning false.
		Deck deck = Go.playerInfo.deck[deckId];
		// Scans positions in order, so if a member number appears twice the first position
		// decides.
		for (int i = 0, count = deck.Length; i < count; i++)
		{
			if (deck[i] == no)
			{
				// Uses the overload's default deck type. For example, a match at position 2 reads
				// column 2 of that row, and a match at position 5 reads column 5.
				return IsAttacker(i);
			}
		}
		// A member that is not in the deck is treated as a defender.
		return false;
	}

	/// <summary>
	/// インデックスidに対して、攻撃側か防衛側か
	/// </summary>
    /// <param name="deckIndexId">デッキIndexId</param>
	/// <param name="deckType">デッキタイプ(ミッション or バトル)</param>
	/// <returns>true:攻撃　false:防衛</returns>
	public static bool IsAttacker(int deckIndexId, HomeCRL.DeckType deckType = HomeCRL.DeckType.Mission)
	{
		//deckType / deckIndexIdでアクセスする
		int dt = (int)deckType;
		// The row is the deck type's integer value and the column is the deck position. The table
		// is two rows of six, so any other row or a position outside 0 to 5 throws
		// IndexOutOfRangeException. Row 0 marks positions 0, 1 and 5 as attackers. Row 1 marks all
		// six.
		return DECK_ATTACKER[dt, deckIndexId] == 1;
	}

	/// <summary>
	/// 出撃リストの配置位置取得
	/// </summary>
    /// <param name="deckId">デッキID</param>
	/// <param name="no">キャラクターの管理番号</param>
	/// <returns>デッキIndexId( -1:なし)</returns>
	public static int DeckIndexId(int deckId, int no)
	{
		// Same lookup as IsAttacker(deckId, no), but it returns the position itself for callers
		// that need it.
		Deck deck = Go.playerInfo.deck[deckId];
		for (int i = 0, count = deck.Length; i < count; i++)
		{
			if (deck[i] == no)
			{
				return i;
			}
		}
		// -1 signals that the member is not in this deck. Callers must check for it before
		// indexing DECK_ATTACKER.
		return -1;
	}

	/// <summary>
	/// アビリティを反映させるかチェックします
	/// 条件つきアビリティはここでチェック
	/// </summary>
	/// <returns>true:反映, false:反映させない</returns>
	public static bool IsApplyAssistParam(AbilitySkillAssist assist)
	{
		// Only abilities without a condition count. Conditional abilities are excluded here
		// whatever their condition would be, so stats shown from these helpers never include them.
		return (assist.HasCondition == false);
	}

	/// <summary>
	/// ユニットのアビリティをパラメータに反映情報取得する為のデータ
	/// </summary>
	/// <returns>アビリティ反映後のパラメータデータ</returns>
	public static Chara.AssistParam GetAssistParam(
		MemberInfo memberInfo
		)
	{
		// A fresh AssistParam is built on every call and nothing is cached. Each GetAll method
		// therefore rebuilds the ability list for the member.
		Chara.AssistParam param = new Chara.AssistParam();

		// アビリティ一覧を取得する
		List<AbilitySkillAssist> skill = AbilitySkillAssist.CreateAssists(memberInfo);
		// Each qualifying ability is folded into the same param in list order. An empty list
		// returns the param as constructed.
		foreach (AbilitySkillAssist item in skill)
		{
			if (IsApplyAssistParam(item))
			{
				param.ApplyAbilitySkill(item);
			}
		}

		return param;
	}

	/// <summary>
	/// アビリティ反映前のHP
	/// </summary>
	public static int GetHp(Unit unit, int lv)
	{
		// Level-based base HP, before boosts and abilities. The HP, attack, attack speed, recovery
		// speed and defense getters all take the level. The other stats do not.
		return unit.GetHp(lv);
	}

	/// <summary>
	/// アビリティ反映済みのHP
	/// </summary>
	public static int GetHpWithAbility(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyHp(GetHp(unit, lv));
	}

	/// <summary>
	/// アビリティ＋ブーストパラメータ反映済みのHP
	/// </summary>
	public static int GetHpWithAbilityAndBoost(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam,
		int boostHp
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyHp(GetHp(unit, lv) + boostHp);
	}

	/// <summary>
	/// アビリティ反映前__の攻撃力
	/// </summary>
	public static int GetAtk(Unit unit, int lv)
	{
		// Level-based base attack. In the boost variants the boost is added to this value before
		// ApplyAtk, so abilities act on base plus boost.
		return unit.GetAtk(lv);
	}

	/// <summary>
	/// アビリティ反映済みの攻撃力
	/// </summary>
	public static int GetAtkWithAbility(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyAtk(GetAtk(unit, lv));
	}

	/// <summary>
	/// アビリティ＋ブーストパラメータ反映済みの攻撃力
	/// </summary>
	public static int GetAtkWithAbilityAndBoost(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam,
		int boostAttack
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyAtk(GetAtk(unit, lv) + boostAttack);
	}

	/// <summary>
	/// アビリティ反映前___の攻撃速度
	/// </summary>
	public static int GetAsp(Unit unit, int lv)
	{
		// Level-based base attack speed, taken straight from Unit.
		return unit.GetAsp(lv);
	}

	/// <summary>
	/// アビリティ反映済みの攻撃速度
	/// </summary>
	public static int GetAspWithAbility(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyAsp(GetAsp(unit, lv));
	}

	/// <summary>
	/// アビリティ＋ブーストパラメータ反映済みの攻撃速度
	/// </summary>
	public static int GetAspWithAbilityAndBoost(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam,
		int boostAsp
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyAsp(GetAsp(unit, lv) + boostAsp);
	}

	/// <summary>
    /// アビリティ反映前の回復速度
	/// </summary>
	/// <param name="unit">対象のユニット</param>
	/// <param name="lv">レベル</param>
	/// <returns>アビリティ反映前の回復速度</returns>
	public static int GetRsp(Unit unit, int lv)
	{
		// Level-based base recovery speed, taken straight from Unit.
		return unit.GetRsp(lv);
	}

	/// <summary>
	/// アビリティ反映済の回復速度
	/// </summary>
	public static int GetRspWithAbility(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyRsp(GetRsp(unit, lv));
	}

    /// <summary>
    /// アビリティ反映済み、かつブーストパラメータ反映済みの回復速度
    /// </summary>
    /// <param name="unit">対象のユニット</param>
    /// <param name="lv">レベル</param>
    /// <param name="assistParam">アビリティ反映情報</param>
    /// <param name="boostRsp">ブースト分の回復速度</param>
    /// <returns>アビリティ反映済み、かつブーストパラメータ反映済みの回復速度</returns>
	public static int GetRspWithAbilityAndBoost(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam,
		int boostRsp
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyRsp(GetRsp(unit, lv) + boostRsp);
	}

	/// <summary>
	/// アビリティ反映前____の攻撃射程距離
	/// </summary>
	public static int GetAtkRange(Unit unit)
	{
		// Range comes from the unit's maxRange field and does not depend on level, which is why
		// the range helpers take no lv.
		return unit.maxRange;
	}

    /// <summary>
    /// アビリティを反映した攻撃射程距離
    /// </summary>
    /// <param name="unit">アビリティを反映するユニット</param>
    /// <param name="assistParam">アビリティ反映情報</param>
    /// <returns>アビリティを反映した攻撃射程距離</returns>
	public static int GetAtkRangeWithAbility(
		Unit unit,
		Chara.AssistParam assistParam
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyRange(GetAtkRange(unit));
	}

	/// <summary>
	/// アビリティ＋ブーストパラメータ反映済みの攻撃射程距離
	/// </summary>
	public static int GetAtkRangeWithAbilityAndBoost(
		Unit unit,
		Chara.AssistParam assistParam,
		int boostRange
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyRange(GetAtkRange(unit) + boostRange);
	}

	/// <summary>
	/// アビリティ反映前___怒りメーター上限
	/// </summary>
	public static int GetStunHp(Unit unit)
	{
		// The stun meter cap is the unit's stunHp field. The lv argument of its ability and boost
		// variants plays no part in the value.
		return unit.stunHp;
	}

	/// <summary>
	/// アビリティ反映済み怒りメーター上限
	/// </summary>
	public static int GetStunHpWithAbility(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyStunHp(GetStunHp(unit));
	}

	/// <summary>
	/// アビリティ＋ブーストパラメータ反映済み怒りメーター上限
	/// </summary>
	public static int GetStunHpWithAbilityAndBoost(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam,
		int boostStunHp
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyStunHp(GetStunHp(unit) + boostStunHp);
	}

	/// <summary>
    /// アビリティ反映前__の防御力
	/// </summary>
	public static int GetDef(Unit unit, int lv)
	{
		// Level-based base defense. The boost is added before ApplyDef in the boost variant.
		return unit.GetDef(lv);
	}

	/// <summary>
	/// アビリティ反映済み防御力
	/// </summary>
	public static int GetDefWithAbility(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyDef(GetDef(unit, lv));
	}

	/// <summary>
	/// アビリティ＋ブーストパラメータ反映済み防御力
	/// </summary>
	public static int GetDefWithAbilityAndBoost(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam,
		int boostDef
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyDef(GetDef(unit, lv) + boostDef);
	}

	/// <summary>
    /// アビリティ反映前__の移動速度
	/// </summary>
	public static int GetMoveSpeed(Unit unit)
	{
		// Move speed is the unit's speed field and is the same at every level.
		return unit.speed;
	}

	/// <summary>
	/// アビリティ反映済み移動速度
	/// </summary>
	public static int GetMoveSpeedWithAbility(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyMoveSpeed(GetMoveSpeed(unit));
	}

	/// <summary>
	/// アビリティ＋ブーストパラメータ反映済み移動速度
	/// </summary>
	public static int GetMoveSpeedWithAbilityAndBoost(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam,
		int boostMoveSpeed
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyMoveSpeed(GetMoveSpeed(unit) + boostMoveSpeed);
	}

	/// <summary>
	/// アビリティ反映前___ノビリティ増加量
	/// </summary>
	public static int GetStunAtk(Unit unit)
	{
		// The stun gain is the unit's stunAtk field and is the same at every level.
		return unit.stunAtk;
	}

	/// <summary>
	/// アビリティ反映済みノビリティ増加量
	/// </summary>
	public static int GetStunAtkWithAbility(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyStunAtk(GetStunAtk(unit));
	}

	/// <summary>
	/// アビリティ＋ブーストパラメータ反映済みノビリティ増加量
	/// </summary>
	public static int GetStunAtkWithAbilityAndBoost(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam,
		int boostStunAtk
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyStunAtk(GetStunAtk(unit) + boostStunAtk);
	}

	/// <summary>
	/// クリティカル
	/// </summary>
	public static int GetCritical(Unit unit)
	{
		// Base critical is 0 for every unit. Critical values from the ability variants therefore
		// come only from the boost and the AssistParam.
		return 0;
	}

	/// <summary>
	/// アビリティ反映済みクリティカル
	/// </summary>
	public static int GetCriticalWithAbility(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyCritical(GetCritical(unit));
	}
	
	/// <summary>
	/// アビリティ＋ブーストパラメータ反映済みクリティカル
	/// </summary>
	public static int GetCriticalWithAbilityAndBoost(
		Unit unit,
		int lv,
		Chara.AssistParam assistParam,
		int boostCritical
		)
	{
		// アビリティ反映後を返す
		return assistParam.ApplyCritical(GetCritical(unit) +
			boostCritical);
	}

	/// <summary>
	/// HP―すべて反映
	/// </summary>
	public static int GetAllHp(MemberInfo mi, bool isAddMixBoost = false)
	{
		// Declared only to satisfy the out parameter; the base value is discarded.
		int hp;
		return GetAllHp(mi, out hp, isAddMixBoost);
	}

	/// <summary>
	/// HP―すべて反映
	/// </summary>
	public static int GetAllHp(MemberInfo mi, out int _hp, bool isAddMixBoost = false)
	{
		// Stats are read from the unit that GetDoubleCharacterUnit picks for this member, not from
		// a unit id passed in. This keeps every GetAll method consistent with
		// UnitDetail.OnSetMember.
		Unit u = Go.GetDoubleCharacterUnit(mi);
		// Built per call (see GetAssistParam), so calling several GetAll methods for one member
		// builds the assist list several times.
		Chara.AssistParam ap = GetAssistParam(mi);
		// The out value is the raw level-based HP, without boosts or abilities, so a caller can
		// compare it with the returned value.
		_hp = GetHp(u, mi.level);
		// The mix boost is the shared Go.resPowerUpGetBst result. It is added only when the caller
		// asks, and otherwise counts as 0.
		int mixBst = isAddMixBoost ? Go.resPowerUpGetBst.Hp : 0;
		// Worked example: base 1000, member boost 50 and mix boost 20 give ApplyHp(1070). The
		// boosts are summed before abilities apply.
		return GetHpWithAbilityAndBoost(u, mi.level, ap, mi.boost.Hp + mixBst);
	}

	/// <summary>
	/// 攻撃力―すべて反映
	/// </summary>
	public static int GetAllAttack(MemberInfo mi, bool isAddMixBoost = false)
	{
		int atk;
		return GetAllAttack(mi, out atk, isAddMixBoost);
	}

	/// <summary>
	/// 攻撃力―すべて反映
	/// </summary>
	public static int GetAllAttack(MemberInfo mi, out int _atk, bool isAddMixBoost = false)
	{
		// Same chain as GetAllHp, using the level-based attack.
		Unit u = Go.GetDoubleCharacterUnit(mi);
		Chara.AssistParam ap = GetAssistParam(mi);
		// Raw attack at the member's level, for comparison with the final value.
		_atk = GetAtk(u, mi.level);
		int mixBst = isAddMixBoost ? Go.resPowerUpGetBst.Atk : 0;
		// The member's own attack boost and the optional mix boost are summed before ApplyAtk.
		return GetAtkWithAbilityAndBoost(u, mi.level, ap, mi.boost.Atk + mixBst);
	}

	/// <summary>
	/// 攻撃速度―すべて反映
	/// </summary>
	public static int GetAllAttackSpeed(MemberInfo mi, bool isAddMixBoost = false)
	{
		int asp;
		return GetAllAttackSpeed(mi, out asp, isAddMixBoost);
	}

	/// <summary>
	/// 攻撃速度―すべて反映
	/// </summary>
	public static int GetAllAttackSpeed(MemberInfo mi, out int _asp, bool isAddMixBoost = false)
	{
		// Same chain as GetAllHp, using attack speed.
		Unit u = Go.GetDoubleCharacterUnit(mi);
		Chara.AssistParam ap = GetAssistParam(mi);
		_asp = GetAsp(u, mi.level);
		int mixBst = isAddMixBoost ? Go.resPowerUpGetBst.Asp : 0;
		// Attack speed boost plus the optional mix boost, then ApplyAsp.
		return GetAspWithAbilityAndBoost(u, mi.level, ap, mi.boost.Asp + mixBst);
	}

	/// <summary>
	/// 回復速度―すべて反映
	/// </summary>
	public static int GetAllRecoverSpeed(MemberInfo mi, bool isAddMixBoost = false)
	{
		int rsp;
		return GetAllRecoverSpeed(mi, out rsp, isAddMixBoost);
	}

	/// <summary>
	/// 回復速度―すべて反映
	/// </summary>
	public static int GetAllRecoverSpeed(MemberInfo mi, out int _rsp, bool isAddMixBoost = false)
	{
		// Same chain as GetAllHp, using recovery speed.
		Unit u = Go.GetDoubleCharacterUnit(mi);
		Chara.AssistParam ap = GetAssistParam(mi);
		_rsp = GetRsp(u, mi.level);
		int mixBst = isAddMixBoost ? Go.resPowerUpGetBst.Rsp : 0;
		// Recovery speed boost plus the optional mix boost, then ApplyRsp.
		return GetRspWithAbilityAndBoost(u, mi.level, ap, mi.boost.Rsp + mixBst);
	}

	/// <summary>
	/// 攻撃射程距離―すべて反映
	/// </summary>
	public static int GetAllAttackRange(MemberInfo mi, bool isAddMixBoost = false)
	{
		int rng;
		return GetAllAttackRange(mi, out rng, isAddMixBoost);
	}

	/// <summary>
	/// 攻撃射程距離―すべて反映
	/// </summary>
	public static int GetAllAttackRange(MemberInfo mi, out int _rng, bool isAddMixBoost = false)
	{
		// Same chain as the others, but the range base takes no level.
		Unit u = Go.GetDoubleCharacterUnit(mi);
		Chara.AssistParam ap = GetAssistParam(mi);
		// The raw range is maxRange alone, whatever the member's level.
		_rng = GetAtkRange(u);
		int mixBst = isAddMixBoost ? Go.resPowerUpGetBst.Rng : 0;
		// No level is passed, because neither the range base nor ApplyRange here takes one.
		return GetAtkRangeWithAbilityAndBoost(u, ap, mi.boost.Rng + mixBst);
	}

	/// <summary>
	/// 怒りメーター上限―すべて反映
	/// </summary>
	public static int GetAllStunHp(MemberInfo mi, bool isAddMixBoost = false)
	{
		int stunHp;
		return GetAllStunHp(mi, out stunHp, isAddMixBoost);
	}

	/// <summary>
	/// 怒りメーター上限―すべて反映
	/// </summary>
	public static int GetAllStunHp(MemberInfo mi, out int _stunHp, bool isAddMixBoost = false)
	{
		// Same chain as the others, using the stun meter cap.
		Unit u = Go.GetDoubleCharacterUnit(mi);
		Chara.AssistParam ap = GetAssistParam(mi);
		// The raw value is the unit's stunHp field, with no level scaling.
		_stunHp = GetStunHp(u);
		int mixBst = isAddMixBoost ? Go.resPowerUpGetBst.StunHp : 0;
		// mi.level is passed along, but the cap is computed from stunHp plus the boosts only.
		return GetStunHpWithAbilityAndBoost(u, mi.level, ap, mi.boost.StunHp + mixBst);
	}


	/// <summary>
	/// 防御力―すべて反映
	/// </summary>
	public static int GetAllDefense(MemberInfo mi, bool isAddMixBoost = false)
	{
		int def;
		return GetAllDefense(mi, out def, isAddMixBoost);
	}

	/// <summary>
	/// 防御力―すべて反映
	/// </summary>
	public static int GetAllDefense(MemberInfo mi, out int _def, bool isAddMixBoost = false)
	{
		// Same chain as the others, using level-based defense.
		Unit u = Go.GetDoubleCharacterUnit(mi);
		Chara.AssistParam ap = GetAssistParam(mi);
		_def = GetDef(u, mi.level);
		int mixBst = isAddMixBoost ? Go.resPowerUpGetBst.Def : 0;
		// Defense boost plus the optional mix boost, then ApplyDef.
		return GetDefWithAbilityAndBoost(u, mi.level, ap, mi.boost.Def + mixBst);
	}

	/// <summary>
	/// 移動速度―すべて反映
	/// </summary>
	public static int GetAllMoveSpeed(MemberInfo mi, bool isAddMixBoost = false)
	{
		int spd;
		return GetAllMoveSpeed(mi, out spd, isAddMixBoost);
	}

	/// <summary>
	/// 移動速度―すべて反映
	/// </summary>
	public static int GetAllMoveSpeed(MemberInfo mi, out int _spd, bool isAddMixBoost = false)
	{
		// Same chain as the others, using move speed.
		Unit u = Go.GetDoubleCharacterUnit(mi);
		Chara.AssistParam ap = GetAssistParam(mi);
		// Raw move speed is the unit's speed field.
		_spd = GetMoveSpeed(u);
		int mixBst = isAddMixBoost ? Go.resPowerUpGetBst.Spd : 0;
		// Spd boost plus the optional mix boost, then ApplyMoveSpeed.
		return GetMoveSpeedWithAbilityAndBoost(u, mi.level, ap, mi.boost.Spd + mixBst);
	}

	/// <summary>
	/// 怒りゲージ―すべて反映
	/// </summary>
	public static int GetAllStunAttack(MemberInfo mi, bool isAddMixBoost = false)
	{
		int stunAtk;
		return GetAllStunAttack(mi, out stunAtk, isAddMixBoost);
	}

	/// <summary>
	/// 怒りゲージ―すべて反映
	/// </summary>
	public static int GetAllStunAttack(MemberInfo mi, out int _stunAtk, bool isAddMixBoost = false)
	{
		// Same chain as the others, using the stun gain.
		Unit u = Go.GetDoubleCharacterUnit(mi);
		Chara.AssistParam ap = GetAssistParam(mi);
		_stunAtk = GetStunAtk(u);
		int mixBst = isAddMixBoost ? Go.resPowerUpGetBst.StunAtk : 0;
		// StunAtk boost plus the optional mix boost, then ApplyStunAtk.
		return GetStunAtkWithAbilityAndBoost(u, mi.level, ap, mi.boost.StunAtk + mixBst);
	}

	/// <summary>
	/// クリティカル―すべて反映
	/// </summary>
	public static int GetAllCritical(MemberInfo mi, bool isAddMixBoost = false)
	{
		int cri;
		return GetAllCritical(mi, out cri, isAddMixBoost);
	}

	/// <summary>
	/// クリティカル―すべて反映
	/// </summary>
	public static int GetAllCritical(MemberInfo mi, out int _cri, bool isAddMixBoost = false)
	{
		// Same chain as the others; the critical base is always 0.
		Unit u = Go.GetDoubleCharacterUnit(mi);
		Chara.AssistParam ap = GetAssistParam(mi);
		// The out value is always 0, because GetCritical returns 0.
		_cri = GetCritical(u);
		int mixBst = isAddMixBoost ? Go.resPowerUpGetBst.Critical : 0;
		// Worked example: member boost 5 and mix boost 0 give ApplyCritical(5).
		return GetCriticalWithAbilityAndBoost(u, mi.level, ap, mi.boost.Critical + mixBst);
	}

	/// <summary>
	/// パラメーターランク
	/// </summary>
	protected static void SetRankParameter(CommonParameterGraphBase paramGraph, ParamRankList.RankType type, UILabel label)
	{
		// The graph resolves the type to an index, and the same index selects both the text and
		// the color, so they always match.
		int paramIndex = paramGraph.GetParamRankIndex(type);
		label.text = paramGraph.GetParamRankString(paramIndex);
		label.color = paramGraph.GetParamRankColor(paramIndex);
	}

	/// <summary>
	/// ランクを空にして表示
	/// </summary>
	protected static void SetNullRankParameter(UILabel label)
	{
		// Clears the rank so no stale text or color from an earlier unit stays on a reused label.
		label.text = string.Empty;
		label.color = Color.white;
	}

	/// <summary>
	/// 攻撃回数の文字列
	/// </summary>
	public static string AttackNum(int hit)
	{
		// For hit 3 this gives "[00ff00]x3[ffffff]": a green "x3", with color switched back to
		// white after it.
		return string.Format("[00ff00]x{0}[ffffff]", hit);
	}

	/// <summary>
	/// 表示文字___ＨＰ
	/// </summary>
	public static string Hp(int hp)
	{
		return hp.ToString();
	}

	/// <summary>
	/// 表示文字列___ＨＰ
	/// </summary>
	public static string Hp(int hp, int sub)
	{
		// sub only picks the color, through AlterParameter. The number shown is still hp.
		return AlterParameter(Hp(hp), sub);
	}

	/// <summary>
	/// 表示文字列___攻撃力
	/// </summary>
	public static string AttackPower(int atk)
	{
		return atk.ToString();
	}

	/// <summary>
	/// 表示文字列___攻撃力
	/// </summary>
	public static string AttackPower(int atk, int sub)
	{
		return AlterParameter(AttackPower(atk), sub);
	}

	/// <summary>
	/// 表示文字___攻撃力×
	/// </summary>
	public static string AttackPowerSum(int atk, int hit)
	{
		// The format literal holds a backslash followed by n, not a newline character. For atk 120
		// and hit 3 the result is 120, then those two characters, then the colored x3.
		return string.Format("{0}\\n{1}", atk, AttackNum(hit));
	}

	/// <summary>
	/// 表示文字__攻撃力×
	/// </summary>
	public static string AttackPowerSum(int atk, int sub, int hit)
	{
		// Same layout, but the attack value is colored by sub first.
		return string.Format("{0}\\n{1}", AttackPower(atk, sub), AttackNum(hit));
	}

	/// <summary>
	/// 表示文字(スキルツールチップ用) 攻撃力×
	/// </summary>
	public static string AttackPowerSumOneLine(int atk, int hit)
	{
		// The one-line form has no separator, for example "120[00ff00]x3[ffffff]".
		return string.Format("{0}{1}", atk, AttackNum(hit));
	}

	/// <summary>
	/// 表示文字(アビリティ発生時^スキルツールチップ用) 攻撃力×
	/// </summary>
	public static string AttackPowerSumOneLine(int atk, int sub, int hit)
	{
		// Colored attack followed directly by the hit count, with no separator.
		return string.Format("{0}{1}", AttackPower(atk, sub), AttackNum(hit));
	}

	/// <summary>
	/// 表示文字列___攻撃速度
	/// </summary>
	public static string AttackSpeed(int atkSpeed)
	{
		return atkSpeed.ToString();
	}

	/// <summary>
	/// 表示文字列___攻撃速度
	/// </summary>
	public static string AttackSpeed(int atkSpeed, int sub)
	{
		return AlterParameter(AttackSpeed(atkSpeed), sub);
	}

	/// <summary>
	/// 表示文字列___攻撃射程距離
	/// </summary>
	public static string AttackRange(int atkRange)
	{
		return atkRange.ToString();
	}

	/// <summary>
	/// 表示文字列___攻撃射程距離
	/// </summary>
	public static string AttackRange(int atkRange, int sub)
	{
		return AlterParameter(AttackRange(atkRange), sub);
	}

	/// <summary>
	/// 表示文字列回復速度
	/// </summary>
	public static string RecoverSpeed(int recSpeed)
	{
		return recSpeed.ToString();
	}

	/// <summary>
	/// 表示文字列回復速度
	/// </summary>
	public static string RecoverSpeed(int recSpeed, int sub)
	{
		return AlterParameter(RecoverSpeed(recSpeed), sub);
	}
	
	/// <summary>
	/// 表示文字列___怒りメーター上限
	/// </summary>
	public static string StunHp(int stunHp)
	{
		return stunHp.ToString();
	}

	/// <summary>
	/// 表示文字列___怒りメーター上限
	/// </summary>
	public static string StunHp(int stunHp, int sub)
	{
		return AlterParameter(StunHp(stunHp), sub);
	}

	/// <summary>
	/// 表示文字列__防御力
	/// </summary>
	public static string Def(int def)
	{
		return def.ToString();
	}

	/// <summary>
	/// 表示文字列__防御力
	/// </summary>
	public static string Def(int def, int sub)
	{
		return AlterParameter(Def(def), sub);
	}

	/// <summary>
	/// 表示文字表示用__移動速度
	/// </summary>
	public static string MoveSpeed(int moveSpeed)
	{
		return moveSpeed.ToString();
	}

	/// <summary>
	/// 表示文字列移動速度
	/// </summary>
	public static string MoveSpeed(int moveSpeed, int sub)
	{
		return AlterParameter(MoveSpeed(moveSpeed), sub);
	}

	/// <summary>
	/// 表示文字列____クリティカル
	/// </summary>
	public static string Critical(int critical)
	{
		return critical.ToString();
	}

	/// <summary>
	/// 表示文字列____クリティカル
	/// </summary>
	public static string Critical(int critical, int sub)
	{
		return AlterParameter(Critical(critical), sub);
	}
	
	/// <summary>
	/// 表示文字列スタン値
	/// </summary>
	public static string Stun(int stun)
	{
		return stun.ToString();
	}

	/// <summary>
	/// 表示文字列スタン値
	/// </summary>
	public static string Stun(int stun, int sub)
	{
		return AlterParameter(Stun(stun), sub);
	}

	/// <summary>
	/// 表示文字列デッキコスト
	/// </summary>
	public static string DeckCost(int cost)
	{
		return cost.ToString();
	}

	/// <summary>
	/// ユニットの族表示専用
	/// </summary>
	public static string UnitType(int type)
	{
		// Only the type name is shown; the lookup is in the global parameter info.
		return Go.playerParamInfo.GetTypeName(type);
	}

	/// <summary>
	/// パラメーターの値（現在値）を比較してタグを付けて表示
	/// </summary>
	public static string AlterParameter(string _current,int sub)
	{
		// Zero counts as a decrease, so AlterParameter("500", 0) gives "[ff0000]500[ffffff]". Only
		// a positive sub gives the cyan tag.
		string sign = (sub <= 0) ? "[ff0000]" : "[72f6f6]";
		return string.Format("{0}{1}{2}", sign, _current, "[ffffff]");
	}

	/// <summary>
	/// 合成ボーナスの色選択
	/// </summary>
	protected string ColorSelectionOfLabel(int maxValue, int currentValue)
	{
		// Negative inputs are clamped to 0 before comparing, so they can never show a minus sign.
		maxValue = maxValue <= 0 ? 0 : maxValue;
		currentValue = currentValue <= 0 ? 0 : currentValue;

		// A value below the cap shows as green "+n". Reaching or exceeding the cap shows as
		// yellow. For example, max 10 and current 10 give "[ffff00]+10", and max 0 and current 0
		// give yellow "+0".
		return currentValue < maxValue ? string.Format("[00ff00]+{0}", currentValue) :
			string.Format("[ffff00]+{0}", currentValue);
	}

	/// <summary>
	/// 合成ボーナス
	/// </summary>
	protected void SetParameterBoostLabelList(MemberInfo member, Unit unit, List<UILabel> list, ParamRankList.RankType rankType)
	{
		int baseParam = 0;
		int memberParam = 0;

		// Label i maps to graph parameter index i plus the rank type's integer value. The list
		// must be ordered and no longer than the parameters available from that offset.
		for (int i = 0; i < list.Count; i++)
		{
			// The cap for this parameter is read from the unit and clamped at 0.
			baseParam = unit.GetLimitedGraphBoosrParam(i + (int)rankType);
			baseParam = baseParam <= 0 ? 0 : baseParam;

			// The member's current boost for the same index is also clamped at 0, matching the
			// cap.
			memberParam = member.boost.GetGraphParam(i + (int)rankType);
			memberParam = memberParam <= 0 ? 0 : memberParam;

			list[i].text = ColorSelectionOfLabel(baseParam, memberParam);
		}
	}
}
