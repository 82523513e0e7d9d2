/*
 * Holds one player unit or enemy record: identity and art ids, attribute and job type, growth
 * curves, skills, abilities, material recipes, group slots and pair links. The static GetBinSize
 * functions give the byte length of one record for each data version, separately for player units
 * and enemies, and UnitList's legacy importer uses the version-0 size. Instance methods turn the
 * stored curves into per-level stats, work out fusion experience and cost after ability cost cuts,
 * and answer type and material questions. Paired units look up their partner through GlobalObject
 * by pairUnitId, and UpdateSubParam copies shared fields from a main unit onto its partner.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Unit
{
	/// <summary>
	/// Values 0 to 7 follow the same order as attrSpriteNames, so an attr number indexes that array
	/// directly; Mu (7) is the value GetMixExp treats as giving no attribute bonus.
	/// </summary>
	public enum attrEnum
	{
		None,
		Ky, // Red
		He, // Blue
		Ho, // Yellow
		Gu, // Green
		So,	// Brown
		To, // Pink
		Mu, // Purple
	};
	/// <summary>
	/// Job codes stored in type and type2. _CanBattle accepts 0 through 6, so Fighter through Load
	/// can battle, while 7, 8 and 9 (tested directly by the Is*Material properties) and these 10 to
	/// 12 cannot.
	/// </summary>
	public static int TypeParamUp	{get{ return 12;} } // 能力Up
	public static int TypeSkillUp	{get{ return 11;} } // SkillUp
	public static int TypeAbilityUp	{get{ return 10;} } // AbilityUp
	public static int TypeLoad		{get{ return 6;} } // 荷物
	public static int TypeWizard	{get{ return 5;} }
	public static int TypeHealer	{get{ return 4;} }
	public static int TypeTanker	{get{ return 3;} }
	public static int TypeSniper	{get{ return 2;} }
	public static int TypeFighter	{get{ return 1;} }

	/// <summary>
	/// Names are read as fixed 36-byte fields, which is why two 36s appear in the size sums below.
	/// </summary>
	public const int MaxBytesNameJP = 36;
	public const int MaxBytesName2 = 36;
	
	
	/// <summary>
	/// Byte length of one version-0 player record, summed in read order: 8 bytes of ids and types,
	/// five 10-byte growth curves, 20 battle bytes, 82 bytes of images, names, rarity and cost, the
	/// 10-byte exp curve, then 34 bytes of price, fusion exp, leader skill and two recipes, for 204
	/// in all.
	/// </summary>
	const int binSizeUnit_v0 = 
		  2 + 2 + 1 + 1 + 1 + 1
		+ (4+4+2) + (4+4+2) + (4+4+2) + (4+4+2) + (4+4+2)
		+ 1 + 1 + 1 + 2 + 1 + 1 + 1 + 2 + 2 + 2 + 2 + 2 + 2
		+ 2 + 2 + 2 + 2 + 36 + 36 + 1 + 1
		+ (4+4+2)
		+ 4 + 4 + 2 + 2 + 2*5 + 2 + 2*5
	;
	
	/// <summary>
	/// Enemies store only the shared first 78 bytes of the player layout.
	/// </summary>
	const int binSizeEnemy_v0 = 
		  2 + 2 + 1 + 1 + 1 + 1
		+ (4+4+2) + (4+4+2) + (4+4+2) + (4+4+2) + (4+4+2)
		+ 1 + 1 + 1 + 2 + 1 + 1 + 1 + 2 + 2 + 2 + 2 + 2 + 2
	;
	
	const int binSizeUnit_v1 =
		  binSizeUnit_v0
	;
	
	const int binSizeEnemy_v1 =
		  binSizeEnemy_v0
	;
	
	/// <summary>
	/// Each later version adds its new fields to the previous total, and versions that add nothing
	/// just reuse the earlier size. Players reach 216 here, then 229, 239, 245, 260 and finally 268
	/// at version 9.
	/// </summary>
	const int binSizeUnit_v2 =
		  binSizeUnit_v1 // v1
		+ 1 // ライン攻撃
		+ 1 + 2*5 // abilityStartLevel + ability[5]
	;
	
	/// <summary>
	/// Enemy totals go 79 here, then 89, 93, 97, 99, and 105 from version 7 onward.
	/// </summary>
	const int binSizeEnemy_v2 = 
		  binSizeEnemy_v1 // v1
		// 敵はAbilityを追加していない
		+ 1			// ライン攻撃
	;

	const int binSizeUnit_v3 = 
		  binSizeUnit_v2
	;
	
	const int binSizeEnemy_v3 = 
		  binSizeEnemy_v2 					// v2
		+ 2*5								// ability[5]
	;

	const int binSizeUnit_v4 = 
		  binSizeUnit_v3 // v3
		+ 2 + 2*5 // 合成素材3
		+ 1 // isAllHeal
	;
	
	const int binSizeEnemy_v4 = 
		  binSizeEnemy_v3 // v3
		+ 1			// healRatio
		+ 1			// isAllHeal
		+ 2  // aiid
	;

	const int binSizeUnit_v5 = 
		  binSizeUnit_v4 // v4
	;
	
	// ドロップ報酬を追加
	const int binSizeEnemy_v5 = 
		  binSizeEnemy_v4 // v4
		+ 1 + 1 + 1 + 1 // ドロップ報酬
	;

	const int binSizeUnit_v6 =
		  binSizeUnit_v5 // v5
		+ 2			// ability[5]
		+ 4 + 4		// limitedAura
	;
	
	const int binSizeEnemy_v6 = 
		  binSizeEnemy_v5 // v5
		+ 2			// ability[5]
	;

	const int binSizeUnit_v7 =
		  binSizeUnit_v6 // v6
		+ 1 + 2		// 爆発範囲
		+ 3			// グループ情報
	;
	
	const int binSizeEnemy_v7 = 
		  binSizeEnemy_v6 // v6
		+ 1 + 2		// 爆発範囲
		+ 3			// グループ情報
	;

	/// <summary>
	/// 15 bytes: three shorts, four bytes, two shorts and one byte, matching the ten boost reads in
	/// UnitList.Import2.
	/// </summary>
	const int binSizeUnit_v8 =
		  binSizeUnit_v7 // v7
		+ 2 + 2 + 2 + 1 + 1 + 1 + 1 + 2 + 2 + 1 // 限界突破ステータス補正
	;
	
	const int binSizeEnemy_v8 = 
		  binSizeEnemy_v7 // v7
	;
	
	const int binSizeUnit_v9 =
		  binSizeUnit_v8 // v8
		+ 2 + 2 + 2 + 2 // pair情報
	;
	
	const int binSizeEnemy_v9 = 
		  binSizeEnemy_v8 // v8
	;
	
	/// <summary>
	/// Row size for the headerless transposed format that UnitList.Import reads; it does not vary
	/// by version.
	/// </summary>
	public static int GetBinSizeLegacy(bool isEnemy)
	{
		return isEnemy ? binSizeEnemy_v0 : binSizeUnit_v0;
	}
	
	public static int GetBinSize(bool isEnemy, int version = UnitList.MyVersion)
	{
		return isEnemy ? GetBinSizeEnemy(version) : GetBinSizeUnit(version);
	}

	/// <summary>
	/// Checks from the newest version down, so any version above 9 gets the version-9 size and
	/// anything below 1, negatives included, gets version 0. For example, version 5 returns
	/// binSizeUnit_v5, which is 229.
	/// </summary>
	public static int GetBinSizeUnit(int version)
	{
		if(version >= 9)
			return binSizeUnit_v9;
		if(version >= 8)
			return binSizeUnit_v8;
		if(version >= 7)
			return binSizeUnit_v7;
		if(version >= 6)
			return binSizeUnit_v6;
		if(version >= 5)
			return binSizeUnit_v5;
		if(version >= 4)
			return binSizeUnit_v4;
		if(version >= 3)
			return binSizeUnit_v3;
		if(version >= 2)
			return binSizeUnit_v2;
		if(version >= 1)
			return binSizeUnit_v1;
		return binSizeUnit_v0;
	}
	
	public static int GetBinSizeEnemy(int version)
	{
		if(version >= 9)
			return binSizeEnemy_v9;
		if(version >= 8)
			return binSizeEnemy_v8;
		if(version >= 7)
			return binSizeEnemy_v7;
		if(version >= 6)
			return binSizeEnemy_v6;
		if(version >= 5)
			return binSizeEnemy_v5;
		if(version >= 4)
			return binSizeEnemy_v4;
		if(version >= 3)
			return binSizeEnemy_v3;
		if(version >= 2)
			return binSizeEnemy_v2;
		if(version >= 1)
			return binSizeEnemy_v1;
		return binSizeEnemy_v0;
	}
	
	public int id;	// 図鑑ID
	public int imageId;
	
	public bool enabled = true;
		
	public int cardImageId;
	public int iconImageId;	// 予備
	public int cutInImageId;
	public int zukanId;		// 図鑑用ID
	public string nameJP = String.Empty;
	public string name2 = String.Empty;

	// ストライクエリアのスプライト名
	public static string[] attrSpriteNames = {
		"frame0",	// None
		"puzzle_ball1_ky",
		"puzzle_ball2_he",
		"puzzle_ball3_ho",
		"puzzle_ball4_gu",
		"puzzle_ball5_so",
		"puzzle_ball6_to",
		"puzzle_ball7_mu",
	};
	
	// 図鑑のタイプごとのアイコン
	public static string[] typeSpriteNames = {
		"frame0",	
		"elements_fire", // typeFighter,
		"elements_ice", // typeSniper,
		"elements_wind", // typeTanker,
		"elements_earth", // typeHealer,
		"elements_thunder", // typeWizard,
	};

	public static readonly int expRound = 1; // 多すぎるので誤差1
	public int attr;
	public int type; // 職種
	public int type2; // ダブル職種
	public int rare;
	public int cost;
	public bool isAllAttack; // 全体攻撃
	public bool isAllHeal; // 全体回復
	public int isLaserAttack; // ライン攻撃タイプ。1～5、0はなし
	public int isExplosionArea; // 爆発タイプ。0:なし 1:上下左右
	public int aiid; // enemy用。y_AIDataのID
	public int pushAwayRatio;
	public int pushAwayPower;

	public int price;
	public int mixExp;
	
	public int dropAbilityLevel;

	public int skillId;
	public int leaderSkillId;
	public int autoSkillId;
	public int stunHp;
	public int stunFrame;
	public int stunAtk;
	
	public int abilityStartLevel;
    /// <summary>
    /// Six slots, but version 2 data fills only the first five and index 5 is read from version 6
    /// on. A 0 ends the list for both abilityCount and CostWithAbility.
    /// </summary>
    public int[] abilityID = new int[6];

    public int abilityCount {
        get
        {
            // Counts leading non-zero ids: {3, 5, 0, 8, 0, 0} gives 2 because the scan stops at
            // the first 0, while an array with no 0 gives 6.
            int i = 0;
            for (; i < abilityID.Length; i++)
                if (abilityID[i] == 0) return i;
            return i;
        }
    }

	public int healRatio;
	public int limitedAuraIdBattle;
	public int limitedAuraIdArena;
	
	public bool IsLimitedAuraEnabled {
		get{
			// Either positive id turns it on; values of 0 or below in both mean no limited aura.
			return (limitedAuraIdArena > 0) || (limitedAuraIdBattle > 0);
		}
	}
	
	public int groupId0;
	public int groupId1;
	public int groupId2;
	// 0～2を設定
	public void SetGroupId(int no, int id){
		// Slot numbers outside 0 to 2 are ignored without error.
		switch(no){
		case 0:
			groupId0 = id;
			break;
		case 1:
			groupId1 = id;
			break;
		case 2:
			groupId2 = id;
			break;
		}
	}
	public int GetGroupID(int no)
	{
		// Returns -1 for any slot number outside 0 to 2, which differs from the 0 that an unset
		// slot holds.
		switch(no){
		case 0:
			return groupId0;
		case 1:
			return groupId1;
		case 2:
			return groupId2;
		}
		return -1;
	}
	// 指定したグループかどうか 0の場合はfalseを返す
	public bool IsExistGroup(int groupNo)
	{
		// Unset group slots hold 0, so without this check, asking for group 0 would match any unit
		// with an unused slot.
		if(groupNo == 0)
			return false;
		if(groupId0 == groupNo)
			return true;
		if(groupId1 == groupNo)
			return true;
		if(groupId2 == groupNo)
			return true;
		return false;
	}
	
	public bool IsMaxParamBoost(int type, int param){
		// True once param reaches the limit that this unit's boost data gives for the parameter
		// index type.
		return param >= boost.GetBoostParam(type);
	}

	public int GetLimitedBoostParam(int paramType)
	{
		return boost.GetBoostParam(paramType);
	}

	public int GetLimitedGraphBoosrParam(int paramType){
		return boost.GetGraphParam(paramType);
	}
	
	public bool IsParamBoostLimited(ParameterBoostData boost){
		// The boost parameter shadows the field: its ten values are the amounts checked, while
		// IsMaxParamBoost compares each one against this unit's own limits at indexes 0 to 9. The
		// result is true if any value is still below its limit, and false only when all ten have
		// reached theirs.
		return 
			!IsMaxParamBoost(0, boost.Hp)
			|| !IsMaxParamBoost(1, boost.Atk)
			|| !IsMaxParamBoost(2, boost.Def)
			|| !IsMaxParamBoost(3, boost.Rng)
			|| !IsMaxParamBoost(4, boost.Asp)
			|| !IsMaxParamBoost(5, boost.Rsp)
			|| !IsMaxParamBoost(6, boost.Spd)
			|| !IsMaxParamBoost(7, boost.StunHp)
			|| !IsMaxParamBoost(8, boost.StunAtk)
			|| !IsMaxParamBoost(9, boost.Critical)
			;
	}
	
	public int GetBoostType(){
		return boost.GetBoostType();
	}

	public static Color GetFavoriteColor(int frame){
		// The first Hsv component is (frame & 0x3f) / 64, so frame 32 gives 0.5 and frame 64 wraps
		// back to 0; the other two components stay at 0.5 and 1.
		Utility.Hsv hsv = new Utility.Hsv((float)(frame&0x3f) / ((float)0x3f+1.0f), 0.5f, 1.0f);
		return hsv.ToColor();
	}
	
	public static bool CanCopyParentParam(Unit master, Unit sub)
	{
		// Both a non-zero pair id on the master and a non-zero id on the sub are needed, so two
		// units with id 0 never count as a pair.
		if(master.pairUnitId == 0)
			return false;
		if(sub.id == 0)
			return false;
		return master.pairUnitId == sub.id;
	}
		// true : 更新済み false:要更新
	public static bool UpdateSubParam(Unit master, Unit sub)
	{
		// Starts true and drops to false on any difference, so the result is true only when every
		// compared field already matched; the copying below runs either way.
		bool needUpdating = true;
		if(sub.name2 != master.name2) needUpdating = false;
		if(sub.cardImageId != master.cardImageId) needUpdating = false;
		if(sub.cutInImageId != master.cutInImageId) needUpdating = false;
		if(sub.rare != master.rare) needUpdating = false;
		if(sub.maxLevel != master.maxLevel) needUpdating = false;
		if(sub.exp != master.exp) needUpdating = false;
		
		if(sub.coopSkillId != master.coopSkillId) needUpdating = false;
		
		if(sub.limitedAuraIdBattle != master.limitedAuraIdBattle) needUpdating = false;
		if(sub.limitedAuraIdArena != master.limitedAuraIdArena) needUpdating = false;
		
		if(sub.groupId0 != master.groupId0) needUpdating = false;
		if(sub.groupId1 != master.groupId1) needUpdating = false;
		if(sub.groupId2 != master.groupId2) needUpdating = false;
		
		if(!ParameterBoostData.isParamSame(sub.boost, master.boost)) needUpdating = false;
		
		// Indexes master's array with sub's length, so it relies on master having at least as many
		// slots as sub.
		for(int i=0;i<sub.abilityID.Length; ++i)
		{
			if(sub.abilityID[i] != master.abilityID[i]) needUpdating = false;
		}
		
		sub.name2 = master.name2;
		sub.cardImageId = master.cardImageId;
		sub.cutInImageId = master.cutInImageId;
		sub.rare = master.rare;
		// cost is overwritten but never compared, so a cost difference alone does not make the
		// result false.
		sub.cost = 0; // 協力は0
		sub.maxLevel = master.maxLevel;
		sub.exp = (ExponentParam)master.exp.Clone();

		sub.coopSkillId = master.coopSkillId;
		
		sub.limitedAuraIdBattle = master.limitedAuraIdBattle;
		sub.limitedAuraIdArena = master.limitedAuraIdArena;

		sub.groupId0 = master.groupId0;
		sub.groupId1 = master.groupId1;
		sub.groupId2 = master.groupId2;

		sub.boost = (ParameterBoostData)master.boost.Clone();

		for(int i=0;i<sub.abilityID.Length; ++i)
		{
			sub.abilityID[i] = master.abilityID[i];
		}
		return needUpdating;
	}
	
	public int CostWithAbility(int abilityLevel, bool isDoubleCharacter = false)
	{
		int cost = this.cost;
		// Only the first abilityLevel slots count, clamped to 0 through 6, and the loop below
		// stops at the first empty id.
		abilityLevel = Mathf.Clamp(abilityLevel, 0, abilityID.Length);
		// Halving happens before any cost cuts and uses integer division, so 15 becomes 7.
		if(isDoubleCharacter)
			cost /= 2;
		for(int i=0; i<abilityLevel; ++i){
			if(abilityID[i] == 0){
				break;
			}
			// Ids with no AbilitySkill are skipped, and only CostCut assists subtract, truncated
			// to int.
			AbilitySkill skill = GlobalObject.instance.GetAbilitySkill(abilityID[i]);
			if(skill == null)
				continue;
			AbilitySkillAssist assist = new AbilitySkillAssist(skill);
			if(assist.param == AbilitySkillAssist.Param.CostCut){
				cost -= (int)assist.value;
			}
		}
		// The floor is 1 for a normal unit and 0 for a double character. For example, cost 15 on a
		// double with one CostCut of 3 gives 7 - 3 = 4, and cost 2 with a cut of 5 gives -3, which
		// is raised to 1.
		cost = Mathf.Max(isDoubleCharacter ? 0 : 1, cost);
		return cost;
	}

	// 素材のユニットIDを取得
	public int GetSozaiId( int no){
		// Out-of-range slots give -1, the same value an empty slot holds, whereas GetSozaiUnitId
		// falls back to slot 0 instead.
		switch(no){
		case 0:
			return sozaiId0;
		case 1:
			return sozaiId1;
		case 2:
			return sozaiId2;
		case 3:
			return sozaiId3;
		case 4:
			return sozaiId4;
		default:
			return -1;
		}
	}

	public int GetSozai2Id( int no){
		switch(no){
		case 0:
			return sozai2Id0;
		case 1:
			return sozai2Id1;
		case 2:
			return sozai2Id2;
		case 3:
			return sozai2Id3;
		case 4:
			return sozai2Id4;
		default:
			return -1;
		}
	}

	public void SetSozai3Id( int no, int id){
		switch(no){
		case 0:
			sozai3Id0 = id;
			break;
		case 1:
			sozai3Id1 = id;
			break;
		case 2:
			sozai3Id2 = id;
			break;
		case 3:
			sozai3Id3 = id;
			break;
		case 4:
			sozai3Id4 = id;
			break;
		}
	}
	public int GetSozai3Id( int no){
		switch(no){
		case 0:
			return sozai3Id0;
		case 1:
			return sozai3Id1;
		case 2:
			return sozai3Id2;
		case 3:
			return sozai3Id3;
		case 4:
			return sozai3Id4;
		default:
			return -1;
		}
	}

	public static string doubleSkillIconName = "puzzle_ball8_w";

	// ExponentParam(s,e)を計算し、端数は切り上げて整数に
	public static int GetPowerValue(ExponentParam ep, int maxLevel, int level, int round = 1){
		// Builds an Exponent from the curve's s, e and p, with maxLevel as the top level and the
		// given rounding, then reads the value at level. GetExp passes expRound and the stat
		// getters pass 1.
		Exponent exponent = new Exponent(ep.s, ep.e, maxLevel, ep.p, 1, round, true);
		int ret = exponent.GetValue(level);
		return ret;
	}
	
	public string GetName()
	{
		return nameJP + name2;
	}

	// ダブルの場合は「ユグラリル＆カイル 大食漢」を返す
	public string GetDoubleName(){
		// Falls back to the plain name when GlobalObject has no instance or the unit has no
		// partner; otherwise the result is the main name, then "&", the partner's nameJP, then
		// name2.
		GlobalObject global = GlobalObject.instance;
		if(global != null && IsDoubleCharacterMain){
			Unit subUnit = global.GetPairUnit( this.pairUnitId );
			return string.Format("{0}&{1}{2}", nameJP, subUnit.nameJP, name2);
		}else{
			return GetName();
		}
	}

	public int GetExp(int level){
		return GetPowerValue(exp, maxLevel, level, expRound);
	}

	public int GetHp(int level){
		return GetPowerValue(hp, maxLevel, level, 1);
	}

	public int GetAtk(int level){
		return GetPowerValue(atk, maxLevel, level, 1);
	}

	public int GetDef(int level){
		return GetPowerValue(def, maxLevel, level, 1);
	}

	public int GetAsp(int level){
		return GetPowerValue(asp, maxLevel, level, 1);
	}

	public int GetRsp(int level){
		return GetPowerValue(rsp, maxLevel, level, 1);
	}

	public int GetMixExp(int _attr, int level){
		// The bonus grows linearly with level. For example, mixExp 100 at level 5 with the 0.25
		// ordinary rate adds 100, giving 200, and a matching attribute turns that into 300.
		// Materials of type 7, 8 or 9 use rate 1. _attr 7 is attrEnum.Mu, which never gets the 1.5
		// bonus.
		float rate;
		if( !this.IsStrMaterial 
			&& !this.IsEvoMaterial 
			&& !this.IsEvo2Material
		){
			rate = 0.25f; // 一般的な武器
		}else{
			rate = 1; // ブレイブなキャラ
		}
		float bonus = mixExp * (level-1) * rate;
		float exp = this.mixExp + bonus;
		if(_attr == 7){
			// 無属性はボーナスなし
			return Mathf.CeilToInt(exp);
		}else{
			// 属性ボーナス
			return this.attr == _attr ? Mathf.CeilToInt(exp * 1.5f) : Mathf.CeilToInt(exp);
		}
	}

	public int GetMixExp(Unit baseUnit, int level){
		// Same base exp as the other overload, but the 1.5 bonus is tested against both the base
		// unit's attribute and its partner's, and against this material's own partner attribute
		// too; any side without a partner counts as Mu.
		float rate;
		if( !this.IsStrMaterial 
			&& !this.IsEvoMaterial 
			&& !this.IsEvo2Material
		){
			rate = 0.25f; // 一般的な武器
		}else{
			rate = 1; // ブレイブなキャラ
		}
		float bonus = mixExp * (level-1) * rate;
		float exp = this.mixExp + bonus;
		int attrMain = baseUnit.attr;
		int attrSub = (int)Unit.attrEnum.Mu;
		if(baseUnit.IsDoubleCharacterMain){
			Unit subUnit = GlobalObject.instance.GetPairUnit(baseUnit.pairUnitId);
			attrSub = subUnit.attr;
		}
		// When both base attributes are Mu, there is never a bonus.
		if(attrMain == (int)Unit.attrEnum.Mu
			&& attrSub == (int)Unit.attrEnum.Mu
			){
			return Mathf.CeilToInt(exp);
		}else{
			// サブ属性をこちらから見てみる
			int attrMainMaterial = (int)Unit.attrEnum.Mu;
			if(IsDoubleCharacterMain){
				Unit partnerUnit = GlobalObject.instance.GetPairUnit(pairUnitId);
				attrMainMaterial = partnerUnit.attr;
			}

			// Example: a Ky base paired with He, fed a So material paired with He. The third test
			// matches because the material's partner equals the base's partner and is not Mu, so
			// exp is multiplied by 1.5.
			if(this.attr == attrMain
				|| (this.attr == attrSub && attrSub != (int)Unit.attrEnum.Mu) // 一緒にいるキャラ属性 or メインがムー属性でサブの属性が指定属性
				|| (attrMainMaterial == attrSub && attrSub != (int)Unit.attrEnum.Mu)// メイン属性 = サブ, ムー属性ではない場合
				|| (attrMainMaterial == attrMain && attrMainMaterial != (int)Unit.attrEnum.Mu)
				)
			{
				exp *= 1.5f;
			}
			return Mathf.CeilToInt(exp);
		}
	}

	public int GetPrice(MemberInfo memberInfo) {

		// Scales linearly with member level: price 50 at level 10 gives 500.
		return this.price * memberInfo.level;
	}
	
	public bool IsEvoEnabled
	{
		get{ return IsEvoMixEnabled || IsEvo2MixEnabled;	}
	}
	
	public bool IsEvoMixEnabled
	{
		// Both the target id and the first material slot must be 0 or more, so the -1 defaults
		// keep this off until data fills them in.
		get{ return evoId >= 0 && sozaiId0 >= 0;	}
	}

	public bool IsEvo2MixEnabled
	{
		get{ return evo2Id >= 0 && sozai2Id0 >= 0;	}
	}
	
	public bool IsDegMixEnabled
	{
		get{ return degId >= 0 && sozai3Id0 >= 0;	}
	}

	public bool CanBattle{
		get { return _CanBattle(type); }
	}
	public static bool _CanBattle(int type){
		// Inclusive range, so type 0 also counts as able to battle.
		return type >= 0 && type <= 6;
	}
	public bool CanStrMix{
		// Battle-capable units and type-9 materials qualify.
		get { return CanBattle || IsEvo2Material; }
	}

	public bool IsTypeHealer{
		get { return type == TypeHealer || type2 == TypeHealer; }
	}
	public bool IsTypeWizard{
		get { return type == TypeWizard || type2 == TypeWizard; }
	}
	public bool IsTypeTanker{
		get { return type == TypeTanker || type2 == TypeTanker; }
	}
	
	public bool IsStrMaterial{
		get { return type == 7; }
	}
	public bool IsEvoMaterial{
		get { return type == 8; }
	}
	public bool IsEvo2Material{
		get { return type == 9; }
	}

	public bool IsNenMaterial{
		get { return IsSkillUpMaterial || IsAbilityUpMaterial || IsParamUpMaterial; }
	}

	public bool IsAbilityUpMaterial{
		get { return type == TypeAbilityUp; }
	}
	public bool IsSkillUpMaterial{
		get { return type == TypeSkillUp; }
	}
	public bool IsParamUpMaterial{
		get { return type == TypeParamUp; }
	}

	public bool IsMaterial() {
		return IsStrMaterial || IsEvoMaterial || IsEvo2Material || IsNenMaterial;
	}
	
	public bool IsValidType(int type){
		// Compares the main type only; type2 is ignored here, unlike the IsType* properties.
		return this.type == type;
	}

	public int GetSozaiUnitId(int index){
		// Unlike GetSozaiId, an index outside 0 to 4 returns slot 0 rather than -1.
		switch(index){
		case 0:
			return sozaiId0;
		case 1:
			return sozaiId1;
		case 2:
			return sozaiId2;
		case 3:
			return sozaiId3;
		case 4:
			return sozaiId4;
		}
		return sozaiId0;
	}

	// -1を抜いた素材idのリストを返す
	public int[] GetRecipe(){
		// Keeps slot order and drops negative ids, so slots {12, -1, 30, -1, -1} give {12, 30},
		// and an all-empty recipe gives an empty array.
		var ret = new List<int>();
		for(int index=0; index<5; ++index){
			int mid = GetSozaiUnitId(index);
			if( mid >= 0 ){
				ret.Add(mid);
			}
		}
		return ret.ToArray();
	}

	public int GetSozai2UnitId(int index){
		switch(index){
		case 0:
			return sozai2Id0;
		case 1:
			return sozai2Id1;
		case 2:
			return sozai2Id2;
		case 3:
			return sozai2Id3;
		case 4:
			return sozai2Id4;
		}
		return sozai2Id0;
	}
	
	// -1を抜いた素材idのリストを返す
	public int[] GetRecipe2(){
		var ret = new List<int>();
		for(int index=0; index<5; ++index){
			int mid = GetSozai2UnitId(index);
			if( mid >= 0 ){
				ret.Add(mid);
			}
		}
		return ret.ToArray();
	}
	
	
	public int GetSozai3UnitId(int index){
		switch(index){
		case 0:
			return sozai3Id0;
		case 1:
			return sozai3Id1;
		case 2:
			return sozai3Id2;
		case 3:
			return sozai3Id3;
		case 4:
			return sozai3Id4;
		}
		return sozai3Id0;
	}
	
	public int[] GetRecipe3(){
		// Same filtering for the limit-break slots, which are filled by version-4 data or by
		// SetSozai3Id.
		var ret = new List<int>();
		for(int index=0; index<5; ++index){
			int mid = GetSozai3UnitId(index);
			if( mid >= 0 ){
				ret.Add(mid);
			}
		}
		return ret.ToArray();
	}

	// 2人で1キャラクタならこっち
	public bool IsDoubleCharacterMain{
		// Only a positive pairUnitId counts; the default 0 means no partner.
		get{ return pairUnitId > 0; }
	}
	
	
	/// <summary>
	/// Defaults to -1; both importers overwrite it from a short for every record.
	/// </summary>
	public int dropId = -1;
	public int dropUnitLevelMin = 1;
	public int dropUnitLevelMax = 1;
	public int dropSkillLevel = 1;

	public int evoId = -1; // 進化先ID
	public int doubleEvoTreeId;


	public int evo2Id = -1; // 育成進化先ID
	public int degId = -1; // ダメージボードレベルによる限界突破先ID
	
	
	/// <summary>
	/// -1 marks an empty slot; GetRecipe and IsEvoMixEnabled only accept values of 0 or more.
	/// </summary>
	public int sozaiId0 = -1; // 素材ID
	public int sozaiId1 = -1; // 素材ID
	public int sozaiId2 = -1; // 素材ID
	public int sozaiId3 = -1; // 素材ID
	public int sozaiId4 = -1; // 素材ID

	public int sozai2Id0 = -1; // 育成素材ID
	public int sozai2Id1 = -1; // 育成素材ID
	public int sozai2Id2 = -1; // 育成素材ID
	public int sozai2Id3 = -1; // 育成素材ID
	public int sozai2Id4 = -1; // 育成素材ID

	public int sozai3Id0 = -1; // 限界突破素材ID
	public int sozai3Id1 = -1; // 限界突破素材ID
	public int sozai3Id2 = -1; // 限界突破素材ID
	public int sozai3Id3 = -1; // 限界突破素材ID
	public int sozai3Id4 = -1; // 限界突破素材ID

	// 以下加工が必要なデータ
	public int maxLevel = 99;
	/// <summary>
	/// Growth curves: s, e and p come from the record, and GetPowerValue turns them into per-level
	/// values.
	/// </summary>
	public ExponentParam exp = new ExponentParam();
	public ExponentParam hp = new ExponentParam();
	public ExponentParam atk = new ExponentParam();
	public ExponentParam def = new ExponentParam();
	public ExponentParam asp = new ExponentParam();
	public ExponentParam rsp = new ExponentParam();
	
	public int hit = 1; // 命中回数
	public int isExplosionRate = 100; // 起爆率
	
	public int speed = 1;
	public int minRange = 1;
	public int maxRange = 1;

	/// <summary>
	/// This unit's boost limits, read from version-8 player data and used by IsMaxParamBoost and
	/// the limit getters.
	/// </summary>
	public ParameterBoostData boost = new ParameterBoostData();

	public int coopSkillId; 		// Pairで使用するスキル

	public int pairSpHealRate;

	public int pairUnitId;	
}
