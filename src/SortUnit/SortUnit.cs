/*
 * Builds parameter snapshots for units, friends, rewards and aura books so they can be filtered
 * and sorted. ParamBase.SetParam derives the stats from a Unit and its MemberInfo through UnitBase
 * helpers, clamps the boosted totals into fixed ranges and records double-character data. UnitInfo
 * and FriendItem call SetParam from their constructors, while RewardInfo copies only id, type and
 * rarity. AuraBookItem stands apart and copies its fields from aura book data.
 */
using UnityEngine;

using SortUnit;

namespace SortUnit
{
	/// <summary>
	/// パラメータを保持するだけのベースクラス
	/// </summary>
	public class ParamBase
	{
		//属性
		public int attr;
		
		//補正込みのステータス
		public int hp;
		public int atk;
		public int speed;
		public int recovery;
		public int range;

		//コスト
		public int cost;

		//レア度
		public int rare;

		//キャラタイプ
		public int type1;

		//ヒット数
		public int hit;

		public int abilityLevel;
		/// <summary>
		/// 武器補正を足さない攻撃力
		/// </summary>
		public int attackWithoutMultiple;
		/// <summary>
		/// 補正込みのHP
		/// </summary>
		public int allHp;
		/// <summary>
		/// 補正込みの攻撃力
		/// </summary>
		public int allAttack;
		/// <summary>
		/// 補正込みの攻撃速度
		/// </summary>
		public int allAttackSpeed;
		/// <summary>
		/// 補正込みの回復速度
		/// </summary>
		public int allRecoverSpeed;
		/// <summary>
		/// 補正込みの攻撃範囲
		/// </summary>
		public int allAttackRange;
		/// <summary>
		/// 補正込みのノックバック
		/// </summary>
		public int allStunHp;
		/// <summary>
		/// 補正込みの防御
		/// </summary>
		public int allDefense;
		/// <summary>
		/// 補正込みの移動速度
		/// </summary>
		public int allMoveSpeed;
		/// <summary>
		/// 補正込みのノックバック後追い打ち
		/// </summary>
		public int allStunAttack;
		public int allCritical;

		/// <summary>
		/// ダブルキャラタイプ 0:ソロ,1:N属性(ダブル使い),2:ダブルキャラ本体
		/// </summary>
		public int doubleType = 0;

		/// <summary>
		/// These hold the paired unit's attribute and type. They are set only for a
		/// double-character main and otherwise stay 0.
		/// </summary>
		public int subAttr = 0;
		public int subType1 = 0;

		/// <summary>
		/// ダブルユニットかどうかフラグ
		/// </summary>
		public bool isDouble = false;

		/// <summary>
		/// Both unit and mi are dereferenced without checks, so callers pass non-null values. Stats
		/// come from mi's level, ability level and assist parameters.
		/// </summary>
		protected void SetParam(Unit unit, MemberInfo mi)
		{
			var AssistParam = UnitBase.GetAssistParam(mi);
			var level       = mi.level;
			this.abilityLevel = mi.abilityLevel;
			attr     = unit.attr;

			hp       = UnitBase.GetHpWithAbility(unit, level, AssistParam);
			atk      = UnitBase.GetAtkWithAbility(unit, level, AssistParam);
			speed    = UnitBase.GetAspWithAbility(unit, level, AssistParam);
			recovery = UnitBase.GetRspWithAbility(unit, level, AssistParam);
			range    = UnitBase.GetAtkRangeWithAbility(unit, AssistParam);

			if (mi.IsDoubleCharacterMain())
			{
				// A double-character main counts both halves, so its cost is computed with the
				// extra flag and then doubled.
				cost     = unit.CostWithAbility(mi.abilityLevel, true) * 2;
			}
			else
			{
				cost     = unit.CostWithAbility(mi.abilityLevel);
			}

			rare     = unit.rare;
			type1    = unit.type;

			hit      = unit.hit;
			// Adds the attack boost without clamping: atk 1200 with a boost of 300 gives 1500.
			this.attackWithoutMultiple = this.atk + mi.boost.Atk;
			// Boosted totals are clamped to per-stat ranges. For example, attack speed 18 with a
			// boost of 3 gives 21 and is stored as 19; attack speed's floor is 1, while the other
			// stats floor at 0.
			this.allHp = Mathf.Clamp(UnitBase.GetHpWithAbilityAndBoost(unit, mi.level, AssistParam, mi.boost.Hp), 0, 99999);
			this.allAttack = Mathf.Clamp(UnitBase.GetAtkWithAbilityAndBoost(unit, mi.level, AssistParam, mi.boost.Atk), 0, 99999);
			this.allAttackSpeed = Mathf.Clamp(UnitBase.GetAspWithAbility(unit, mi.level, AssistParam) + mi.boost.Asp, 1, 19);
			this.allRecoverSpeed = Mathf.Clamp(UnitBase.GetRspWithAbility(unit, mi.level, AssistParam) + mi.boost.Rsp, 0, 9999);
			this.allAttackRange = Mathf.Clamp(UnitBase.GetAtkRangeWithAbility(unit, AssistParam) + mi.boost.Rng, 0, 9);
			this.allStunHp = Mathf.Clamp(UnitBase.GetStunHpWithAbility(unit, mi.level, AssistParam) + mi.boost.StunHp, 0, 9999);
			this.allDefense = Mathf.Clamp(UnitBase.GetDefWithAbility(unit, mi.level, AssistParam) + mi.boost.Def, 0, 9999);
			this.allMoveSpeed = Mathf.Clamp(UnitBase.GetMoveSpeedWithAbility(unit, mi.level, AssistParam) + mi.boost.Spd, 0, 9);
			this.allStunAttack = Mathf.Clamp(UnitBase.GetStunAtkWithAbility(unit, mi.level, AssistParam) + mi.boost.StunAtk, 0, 9999);
			this.allCritical = Mathf.Clamp(UnitBase.GetCriticalWithAbility(unit, mi.level, AssistParam) + mi.boost.Critical, 0, 100);

			// Every object that goes through SetParam gets doubleType 1 or 2. The value 0 remains
			// only on objects built without it, such as RewardInfo.
			this.doubleType = unit.IsDoubleCharacterMain ? 2 : 1;
			this.isDouble = unit.IsDoubleCharacterMain;

			if (unit.IsDoubleCharacterMain)
			{
				var subunit = GlobalObject.instance.GetPairUnit(unit.pairUnitId);
				this.subAttr = subunit.attr;
				this.subType1 = subunit.type;
			}
		}
	}

	public class RewardInfo : ParamBase
	{
		public int no;
		public int id;

		/// <summary>
		/// Fills only the fields FilterType and FilterRare read. Because isDouble stays false,
		/// those filters test this reward's own type and rarity bits.
		/// </summary>
		public RewardInfo(Unit unit)
		{
			no = unit.id;
			type1 = unit.type;
			rare = unit.rare;
		}
	}

	public class UnitInfo : ParamBase
	{
		public int id;
		public MemberInfo mi;
		public int maxLevel;
		public int isFavorite;
		public int getDate;
		public int skillId;

		public bool isUseNowDeck;
		public bool isUseAnyDeck;
		public bool isEvoEnabled = false;
		public bool isEvo2Enabled = false;

		//新スキル・能力・性能
		public int skillUp;
		public int abiUp;
		public int paramUp;

		public int secondNameId;

		public bool isSkillUp { get { return skillUp > 0; } }
		public bool isAbiUp { get { return abiUp > 0; } }
		public bool isParamUp { get { return paramUp > 0; } }

		/// <summary>
		/// In this id-only instance, every parameter stays at its default and mi is null.
		/// </summary>
		public UnitInfo(int id)
		{
			this.id = id;
		}

		public UnitInfo(MemberInfo mi)
		{
			this.mi = mi;

			// A null mi is still stored, but the stats stay at their defaults and the unit lookup
			// is skipped.
			if (mi == null) return;

			var go = GlobalObject.instance;
			var unit = go.GetUnit(mi.unitId);

			SetParam(unit, mi);

			skillId = unit.skillId;
			maxLevel = unit.maxLevel;
			// Stored as 1 or 0 rather than bool, matching FriendItem.isFavorite.
			isFavorite = go.playerInfo.isFavoriteUnit(mi.no) ? 1 : 0;
			// -1 means no second name is set; the id-only constructor leaves it at 0 instead.
			secondNameId = -1;
		}

		public int SecondNameId
		{
			get { return secondNameId; }
			set { this.secondNameId = value; }
		}
	}

	public class FriendItem : ParamBase
	{
		public int index;
		public UserInfo fm;
		public string blankTime;

		public bool isSneak = true;
		public bool isNew = false;
		public int isFavorite;
		public bool isNewUser = false;		//新規フレンドか否か
		public bool isJoin = false;

		public FriendItem(UserInfo userInfo)
		{
			fm = userInfo;

			// With no user info, fm stays null and no stats are computed.
			if (userInfo == null) return;

			var unit = GlobalObject.instance.GetUnit(userInfo.unitId);

			// Wraps the friend's data in a MemberInfo so SetParam computes stats the same way as
			// for owned units.
			SetParam(unit, new MemberInfo(fm));

			isFavorite = GlobalObject.instance.playerInfo.isFavoriteFriend(userInfo.userId) ? 1 : 0;
		}
	}

	public class AuraBookItem
	{
		public int id;
		public int no;
		public AuraBookInfo auraBook;

		public int category;
		public int subCategory;

		public int attr;
		public int rare;

		public bool isUsing;
		public int isAll;
		public int possess;

		public AuraBookItem(int id)
		{
			this.id = id;
		}

		/// <summary>
		/// Copies identity, category, attribute and rarity straight from the data, and auraBook
		/// stays null.
		/// </summary>
		public AuraBookItem(AuraBook.IAuraBookData auraBookData)
		{
			this.id = auraBookData.GetSeqID();
			this.no = auraBookData.GetNo();
			this.category = auraBookData.GetCategory();
			this.subCategory = auraBookData.GetSubCategory();
			this.attr = auraBookData.GetAttr();
			this.rare = auraBookData.GetRare();
		}

		public AuraBookItem(AuraBookInfo auraBook)
		{
			this.auraBook = auraBook;

			// A null book is stored as-is, and the lookup below is skipped.
			if (auraBook == null) return;

			var go = GlobalObject.instance;
			// Metadata comes from the global table, looked up by the owned book's id, rather than
			// from the book itself.
			var auraBookData = go.GetAuraBook(auraBook.id);

			this.no = auraBookData.GetNo();
			this.category = auraBookData.GetCategory();
			this.subCategory = auraBookData.GetSubCategory();
			this.attr = auraBookData.GetAttr();
			this.rare = auraBookData.GetRare();
		}
	}
}
