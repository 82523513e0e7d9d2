/*
 * Sort definitions for the unit, friend, reward and aura book lists. They cover the SortType enum,
 * the order in which unit and friend sort buttons appear, comparison delegates, the text shown for
 * the active sort key, and helpers that map a sort type to one a list supports. The UnitComparison
 * and FriendComparison arrays line up one-to-one with SortType values, so each entry sits at its
 * type's integer value. Stat comparisons compute b minus a, which puts larger values first.
 */
using System;
using CYSAREX;
using System.Linq;
using UnityEngine;
using SortUnit;

namespace SortUnit
{
	public static class SortArg
	{
		public enum TabType
		{
			Sort,
			Filter,
			Max,
		}

		[Flags]
		public enum SortType
		{
			Type,
			Id,
			Attr,
			Hp,
			AtkPow,
			AtkSpeed,
			AtkRange,
			Recovery,
			Level,
			Cost,
			Rare,
			Favorite,
			MixCount,
			GetDate,
			HRank,
			AccTime,
			RegistOrder,
			/// <summary>
			/// Max equals the number of real sort types, 17, which is the length of both comparison
			/// arrays.
			/// </summary>
			Max,
		}

		/// <summary>
		/// ソートボタンの並び順
		/// </summary>
		public static readonly SortType[] SortUnitOrder = new[] {
			SortType.Type,
			SortType.Attr,
			SortType.Level,
			SortType.Hp,
			SortType.AtkPow,
			SortType.Recovery,
			SortType.AtkSpeed,
			SortType.AtkRange,
			SortType.Rare,
			SortType.Cost,
			SortType.Favorite,
			SortType.MixCount,
			SortType.GetDate,
		};

		/// <summary>
		/// Compared with the unit buttons, the friend list drops Cost, MixCount and GetDate and
		/// adds HRank, AccTime and RegistOrder.
		/// </summary>
		public static readonly SortType[] SortFriendOrder = new[] {
			SortType.Type,
			SortType.Attr,
			SortType.Hp,
			SortType.AtkPow,
			SortType.AtkSpeed,
			SortType.AtkRange,
			SortType.Recovery,
			SortType.Level,
			SortType.Rare,
			SortType.Favorite,
			SortType.HRank,
			SortType.AccTime,
			SortType.RegistOrder,
		};

		/// <summary>
		/// 全部ソートの最大数
		/// </summary>
		public static readonly int MAX_SORT_BUTTON = Mathf.Max(SortUnitOrder.Length, SortFriendOrder.Length);

		/// <summary>
		/// 報酬ソート配列
		/// </summary>
		public static readonly Comparison<RewardInfo> RewardComparison = (a, b) =>
		{
			// Rewards are ordered by type1 ascending, then rare ascending, then no ascending.
			return a.type1 == b.type1 ?
				a.rare == b.rare ? a.no - b.no : a.rare - b.rare :
				a.type1 - b.type1;
		};

		/// <summary>
		/// ソート配列
		/// </summary>
		public static readonly Comparison<UnitInfo>[] UnitComparison = new Comparison<UnitInfo>[]
		{
			(a, b) => a.type1 != b.type1 ? a.type1 - b.type1 : CompareSortUnitLv(a, b),
			(a, b) => a.mi.unitId - b.mi.unitId,
			(a, b) => a.attr != b.attr ? a.attr - b.attr : CompareSortUnitLv(a, b),
			(a, b) => a.allHp != b.allHp ? b.allHp - a.allHp : CompareSortUnitLv(a, b),
			(a, b) => a.allAttack * a.hit != b.allAttack * b.hit ? b.allAttack * b.hit - a.allAttack * a.hit : CompareSortUnitLv(a, b),
			(a, b) => a.allAttackSpeed != b.allAttackSpeed ? b.allAttackSpeed - a.allAttackSpeed : CompareSortUnitLv(a, b),
			(a, b) => a.allAttackRange != b.allAttackRange ? b.allAttackRange - a.allAttackRange : CompareSortUnitLv(a, b),
			(a, b) => a.allRecoverSpeed != b.allRecoverSpeed ? b.allRecoverSpeed - a.allRecoverSpeed : CompareSortUnitLv(a, b),
			(a, b) => a.mi.level != b.mi.level ? b.mi.level - a.mi.level : a.mi.unitId - b.mi.unitId,
			(a, b) => a.cost != b.cost ? b.cost - a.cost : CompareSortUnitLv(a, b),
			(a, b) => a.rare != b.rare ? b.rare - a.rare : CompareSortUnitLv(a, b),
			(a, b) => a.isFavorite != b.isFavorite ? b.isFavorite - a.isFavorite : CompareSortUnitLv(a, b),
			(a, b) => a.mi.mixCount != b.mi.mixCount ? b.mi.mixCount - a.mi.mixCount : CompareSortUnitLv(a, b),
			(a, b) => a.mi.no - b.mi.no,
			(a, b) => -1,
			(a, b) => -1,
			(a, b) => -1,
		};

		/// <summary>
		/// フレンド配列
		/// </summary>
		public static readonly Comparison<FriendItem>[] FriendComparison = new Comparison<FriendItem>[]
		{
			(a, b) => a.type1 != b.type1 ? a.type1 - b.type1 : CompareSortUnitLv(a, b),
			(a, b) => -1,
			(a, b) => a.attr != b.attr ? a.attr - b.attr : CompareSortUnitLv(a, b),
			(a, b) => a.allHp != b.allHp ? b.allHp - a.allHp : CompareSortUnitLv(a, b),
			(a, b) => a.allAttack * a.hit != b.allAttack * b.hit ? b.allAttack * b.hit - a.allAttack * a.hit : CompareSortUnitLv(a, b),
			(a, b) => a.allAttackSpeed != b.allAttackSpeed ? b.allAttackSpeed - a.allAttackSpeed : CompareSortUnitLv(a, b),
			(a, b) => a.allAttackRange != b.allAttackRange ? b.allAttackRange - a.allAttackRange : CompareSortUnitLv(a, b),
			(a, b) => a.allRecoverSpeed != b.allRecoverSpeed ? b.allRecoverSpeed - a.allRecoverSpeed : CompareSortUnitLv(a, b),
			(a, b) => a.fm.level != b.fm.level ? b.fm.level - a.fm.level : a.type1 - b.type1,
			(a, b) => a.cost != b.cost ? b.cost - a.cost : CompareSortUnitLv(a, b),
			(a, b) => a.rare != b.rare ? b.rare - a.rare : CompareSortUnitLv(a, b),
			(a, b) => a.isFavorite != b.isFavorite ? b.isFavorite - a.isFavorite : CompareSortUnitLv(a, b),
			(a, b) => -1,
			(a, b) => -1,
			(a, b) => a.fm.rank != b.fm.rank ? b.fm.rank - a.fm.rank : CompareSortUnitLv(a, b),
			(a, b) => a.fm.lastPlayTime != b.fm.lastPlayTime ? a.fm.lastPlayTime - b.fm.lastPlayTime : CompareSortUnitLv(a, b),
			(a, b) => a.index - b.index
		};

		/// <summary>
		/// 解読済みオーラ配列
		/// </summary>
		public static readonly Comparison<AuraBookItem> AuraBookComparison = (a, b) =>
		{
			// Aura book entries are ordered by category, subCategory and attr ascending, then
			// isAll and rare descending, then no ascending, and last by possess descending.
			return a.category == b.category ?
				a.subCategory == b.subCategory ?
				a.attr == b.attr ?
				a.isAll == b.isAll ?
				a.rare == b.rare ?
				a.no == b.no ? b.possess - a.possess : a.no - b.no : b.rare - a.rare : b.isAll - a.isAll : a.attr - b.attr : a.subCategory - b.subCategory : a.category - b.category;
		};

		/// <summary>
		/// Tie-breaker used by most UnitComparison entries once their own key is equal. Units group
		/// by unitId ascending, and copies of the same unit put the higher level first, then the
		/// higher abilityLevel. For example, copies at levels 30 (a) and 45 (b) return 45-30=15, so
		/// the level 45 copy comes first.
		/// </summary>
		private static int CompareSortUnitLv(UnitInfo a, UnitInfo b)
		{
			if (a.mi.unitId == b.mi.unitId)
			{
				return a.mi.level != b.mi.level ? b.mi.level - a.mi.level : b.mi.abilityLevel - a.mi.abilityLevel;
			}
			return a.mi.unitId - b.mi.unitId;
		}

		/// <summary>
		/// Friend tie-breaker: type1 ascending, then unitId ascending, then the higher fm.level
		/// first. Unlike the unit version, it never looks at abilityLevel.
		/// </summary>
		private static int CompareSortUnitLv(FriendItem a, FriendItem b)
		{
			if (a.type1 == b.type1)
			{
				return a.fm.unitId != b.fm.unitId ? a.fm.unitId - b.fm.unitId : b.fm.level - a.fm.level;
			}
			return a.type1 - b.type1; 
		}

		/// <summary>
		/// 各ソート別文字列取得
		/// </summary>
		public static string GetString(UnitInfo unitInfo, SortType sortType, HomeManager.PageViewUnit.Type type)
		{
			// Builds the text shown beside a unit for the active sort key. Keys without a case,
			// such as Favorite, GetDate and RegistOrder, give an empty string.
			switch (sortType)
			{
				case SortType.Id: return GetNoString(unitInfo.mi.no);
				case SortType.Hp: 			return string.Format("{0}", unitInfo.allHp);
				// Shows attackWithoutMultiple and hit separately, for example "120x3".
				case SortType.AtkPow: 		return string.Format("{0}x{1}", unitInfo.attackWithoutMultiple, unitInfo.hit);
				case SortType.AtkSpeed: 	return string.Format("{0}", unitInfo.allAttackSpeed);
				case SortType.AtkRange: 	return string.Format("{0}", unitInfo.allAttackRange);
				case SortType.Recovery: 	return string.Format("{0}", unitInfo.allRecoverSpeed);
				// Only the StrMix, EvoMix and StrMix2 views show the current and max level, such
				// as "30 / 50". Other views show the level alone.
				case SortType.Level: 		return IsStringMaxLevel(type) ? string.Format("{0} / {1}", unitInfo.mi.level, unitInfo.maxLevel) : string.Format("{0}", unitInfo.mi.level);
				case SortType.Cost: 		return string.Format("{0}", unitInfo.cost);
				// The star count is one less than rare, so rare 6 shows "★5", the same offset the
				// rarity filter icons use.
				case SortType.Rare: 		return string.Format("★{0}", unitInfo.rare - 1);
				case SortType.MixCount: 	return string.Format("{0}", unitInfo.mi.mixCount);
				case SortType.Attr: 		return string.Format("{0}", GlobalObject.instance.playerParamInfo.GetAttrNameJP(unitInfo.attr));
				case SortType.Type: 		return string.Format("{0}", GlobalObject.instance.playerParamInfo.GetTypeNameJP(unitInfo.type1));
			}
			return string.Empty;
		}

		private static bool IsStringMaxLevel(HomeManager.PageViewUnit.Type type)
		{
			switch (type)
			{
				case HomeManager.PageViewUnit.Type.StrMix:
				case HomeManager.PageViewUnit.Type.EvoMix:
				case HomeManager.PageViewUnit.Type.StrMix2: return true;
			}
			return false;
		}

		public static string GetString(FriendItem friendItem, SortType sortType)
		{
			// Friend text differs from unit text: attack is allAttack alone, rarity is the raw
			// rare value, and Id, Type and Attr have no text.
			switch (sortType)
			{
				case SortType.Hp: 			return string.Format("{0}", friendItem.allHp);
				case SortType.AtkPow: 		return string.Format("{0}", friendItem.allAttack);
				case SortType.AtkSpeed:		return string.Format("{0}", friendItem.allAttackSpeed);
				case SortType.AtkRange:		return string.Format("{0}", friendItem.allAttackRange);
				case SortType.Recovery: 	return string.Format("{0}", friendItem.allRecoverSpeed);
				case SortType.Level: 		return string.Format("{0}", friendItem.fm.level);
				case SortType.Cost: 		return string.Format("{0}", friendItem.cost);
				case SortType.Rare: 		return string.Format("{0}", friendItem.rare);
				case SortType.GetDate:		return string.Empty;
			}
			return string.Empty;
		}

		private static string GetNoString(int id)
		{
			// Pads to at least three digits, so 7 gives "No. 007" and 1234 gives "No. 1234".
			return string.Format("No. {0:D3}", id);
		}

		/// <summary>
		/// ソートユニットに対応したソートタイプチェック
		/// </summary>
		public static SortType CheckSortUnit(SortType sortType)
		{
			// Returns the sort type unchanged if the unit button list contains it, and otherwise
			// falls back to the first entry, Type. For example, Id has no unit button and becomes
			// Type.
			int length = SortUnitOrder.Length;
			for (int i = 0; i < length; i++)
			{
				if (SortUnitOrder[i] == sortType)
				{
					return sortType;
				}
			}
			return SortUnitOrder[0];
		}

		/// <summary>
		/// ソートフレンドに対応したソートタイプチェック
		/// </summary>
		public static SortType CheckSortFriend(SortType sortType)
		{
			// Checks the friend button list in the same way. A type it lacks, such as Cost, falls
			// back to SortUnitOrder[0], which is Type.
			int length = SortFriendOrder.Length;
			for (int i = 0; i < length; i++)
			{
				if (SortFriendOrder[i] == sortType)
				{
					return sortType;
				}
			}
			return SortUnitOrder[0];
		}
	}
}
