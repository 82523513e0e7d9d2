/*
 * Narrows lists with bitmask tests. Unit-parameter lists can be filtered by type, attribute,
 * rarity or double kind, and shop items by category or attent value. Each list-taking overload
 * folds its integers into a mask and forwards to the int overload. The int overload runs
 * List.FindAll, so the input list is not modified. FilterGemShop maps one shop filter button to a
 * category test, which some cases follow with a per-unit flag lookup through
 * GlobalObject.instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SortUnit;

namespace Filter
{
	public static class FilterArg
	{
		//ビスケット屋に存在するフィルタ項目
		public static readonly BiscuitGemFilter[] FilterBiscuitGemOrder = new BiscuitGemFilter[]
		{
			BiscuitGemFilter.All,
			BiscuitGemFilter.Card,
			BiscuitGemFilter.Mix,
			BiscuitGemFilter.Evo,
			BiscuitGemFilter.SkillUp,
			BiscuitGemFilter.AbiUp,
			BiscuitGemFilter.Book,
			BiscuitGemFilter.Jenny,
			BiscuitGemFilter.Fp,
			BiscuitGemFilter.Jewel,
			BiscuitGemFilter.Limited,
			BiscuitGemFilter.Sale,
			BiscuitGemFilter.ParamBoost,
		};

		/// <summary>
		/// Static initializers run in textual order, so the order array above must stay declared
		/// first. With its 13 entries, this evaluates to 13.
		/// </summary>
		public static readonly int MAX_FILTER_BUTTON = FilterBiscuitGemOrder.Length;

		/// <summary>
		/// キャラタイプフィルタリング
		/// </summary>
		public static List<T> FilterType<T>(List<T> paramBase, List<int> types)
			where T : ParamBase
		{
			// Each value sets one bit, and masking with 31 keeps the shift inside an int: types
			// [0, 2] give 0b101 = 5. An empty list leaves 0, which lets only double units through.
			int bitType = 0;

			foreach (int type in types)
			{
				bitType |= (1 << (type & 31));
			}

			return FilterType(paramBase, bitType);
		}

		/// <summary>
		/// キャラタイプフィルタリング
		/// </summary>
		public static List<T> FilterType<T>(List<T> paramBase, int bitType)
			where T : ParamBase
		{
			return paramBase.FindAll
			(
				delegate(T pb)
				{
					// Double units always pass, and a solo unit passes only when the bit for its
					// type1 is set. With bitType 5, a unit with type1 = 1 tests 5 & 2 = 0 and is
					// dropped.
					return !pb.isDouble && (bitType & (1 << pb.type1)) > 0 || pb.isDouble;
				}
			);
		}

		/// <summary>
		/// 属性フィルタリング
		/// </summary>
		public static List<T> FilterAttr<T>(List<T> paramBase, List<int> attrs)
			where T : ParamBase
		{
			int bitAttr = 0;

			foreach (int attr in attrs)
			{
				bitAttr |= (1 << (attr & 31));
			}

			return FilterAttr(paramBase, bitAttr);
		}

		/// <summary>
		/// 属性フィルタリング
		/// </summary>
		public static List<T> FilterAttr<T>(List<T> paramBase, int bitAttr)
			where T : ParamBase
		{
			return paramBase.FindAll
			(
				delegate(T pb)
				{
					// This uses the same rule as the type filter, keyed on attr: solo units need
					// their attribute bit, and double units are kept regardless.
					return !pb.isDouble && (bitAttr & (1 << pb.attr)) > 0 || pb.isDouble;
				}
			);
		}

		/// <summary>
		/// レアリティフィルタリング
		/// </summary>
		public static List<T> FilterRare<T>(List<T> paramBase, List<int> rares)
			where T : ParamBase
		{
			int bitRare = 0;

			foreach (int rare in rares)
			{
				bitRare |= (1 << (rare & 31));
			}

			return FilterRare(paramBase, bitRare);
		}

		/// <summary>
		/// レアリティフィルタリング
		/// </summary>
		public static List<T> FilterRare<T>(List<T> paramBase, int bitRare)
			where T : ParamBase
		{
			return paramBase.FindAll
			(
				delegate(T pb)
				{
					// Solo units are kept only if their rarity bit is in bitRare, and double units
					// skip the rarity check.
					return !pb.isDouble && (bitRare & (1 << pb.rare)) > 0 || pb.isDouble;
				}
			);
		}

		/// <summary>
		/// ダブルキャラフィルタリング
		/// </summary>
		public static List<T> FilterDouble<T>(List<T> paramBase, int bitDouble)
			where T : ParamBase
		{
			return paramBase.FindAll
			(
				delegate(T pb)
				{
					// This reverses the other filters: solo units always pass, and a double unit
					// passes only when its doubleType bit (1 or 2, as set in SetParam) is in
					// bitDouble.
					return !pb.isDouble || (bitDouble & (1 << pb.doubleType)) > 0;
				}
			);
		}

		//ファイルター判別
		public static List<DataBiscuitGemItem> FilterGemShop(List<DataBiscuitGemItem> lst, BiscuitGemFilter filter)
		{
			// Card-based cases first narrow to the Card category, then fetch each item's Unit by
			// DataItem.id and test one flag. Limited and Sale test attent instead of category.
			switch(filter)
			{
				case BiscuitGemFilter.Card:
				{
					var go = GlobalObject.instance;
					var itemlst = FilterCategory(lst, HomeCRL.BiscuitGemCategory.Card);
					return itemlst.FindAll(data => { Unit unit = go.GetUnit(data.DataItem.id); return unit.CanBattle; });
				}
				case BiscuitGemFilter.Mix:
				{
					var go = GlobalObject.instance;
					var itemlst = FilterCategory(lst, HomeCRL.BiscuitGemCategory.Card);
					return itemlst.FindAll(data => { Unit unit = go.GetUnit(data.DataItem.id); return unit.IsStrMaterial; });
				}
				case BiscuitGemFilter.Evo:
				{
					var go = GlobalObject.instance;
					var itemlst = FilterCategory(lst, HomeCRL.BiscuitGemCategory.Card);
					return itemlst.FindAll(data => { Unit unit = go.GetUnit(data.DataItem.id); return unit.IsEvoMaterial  || unit.IsEvo2Material; });
				}
				case BiscuitGemFilter.SkillUp:
				{
					var go = GlobalObject.instance;
					var itemlst = FilterCategory(lst, HomeCRL.BiscuitGemCategory.Card);
					return itemlst.FindAll(data => { Unit unit = go.GetUnit(data.DataItem.id); return unit.IsSkillUpMaterial; });
				}
				case BiscuitGemFilter.AbiUp:
				{
					var go = GlobalObject.instance;
					var itemlst = FilterCategory(lst, HomeCRL.BiscuitGemCategory.Card);
					return itemlst.FindAll(data => { Unit unit = go.GetUnit(data.DataItem.id); return unit.IsAbilityUpMaterial; });
				}
				case BiscuitGemFilter.Book:
				{
					return FilterCategory(lst, HomeCRL.BiscuitGemCategory.AuraBook);
				}
				case BiscuitGemFilter.Fp:
				{
					return FilterCategory(lst, HomeCRL.BiscuitGemCategory.Fp);
				}
				case BiscuitGemFilter.Jenny:
				{
					return FilterCategory(lst, HomeCRL.BiscuitGemCategory.Jenny);
				}
				case BiscuitGemFilter.Jewel:
				{
					return FilterCategory(lst, HomeCRL.BiscuitGemCategory.Jewel);
				}
				case BiscuitGemFilter.Limited:
				{
					// A bitAttent of 2 is bit 1, so this keeps items whose attent equals 1. The
					// Sale case's 4 keeps attent 2.
					return FilterAttent(lst, 2);
				}
				case BiscuitGemFilter.Sale:
				{
					return FilterAttent(lst, 4);
				}
				case BiscuitGemFilter.ParamBoost:
				{
					var go = GlobalObject.instance;
					var itemlst = FilterCategory(lst, HomeCRL.BiscuitGemCategory.Card);
					return itemlst.FindAll(data => { Unit unit = go.GetUnit(data.DataItem.id); return unit.IsParamUpMaterial; });
				}
			}

			// All, and any value without a case, returns the same list instance rather than a
			// filtered copy.
			return lst;
		}

		//カテゴリーの割り出し
		public static List<DataBiscuitGemItem> FilterCategory(List<DataBiscuitGemItem> lst, HomeCRL.BiscuitGemCategory category)
		{
			// Turns one category into a single-bit mask so it can share the mask-based overload.
			return FilterCategory(lst, 1 << (int)category);
		}

		public static List<DataBiscuitGemItem> FilterCategory(List<DataBiscuitGemItem> lst, int bitCategory)
		{
			return lst.FindAll(data => { return (bitCategory & (1 << data.DataItem.category)) > 0; });
		}

		private static List<DataBiscuitGemItem> FilterNo(List<DataBiscuitGemItem> lst, IEnumerable<int> no)
		{
			// Keeps items whose DataItem.no occurs anywhere in no.
			return lst.FindAll(data => { return no.Contains(data.DataItem.no); });
		}

		//attentのフィルタリング
		public static List<DataBiscuitGemItem> FilterAttent(List<DataBiscuitGemItem> lst, int bitAttent)
		{
			// Items with no DataAttent are dropped before the bit test, so a null attent never
			// matches a mask.
			return lst.FindAll(data => { return data.DataAttent != null && (bitAttent & (1 << data.DataAttent.attent)) > 0; });
		}
	}
}
