/*
 * Shared constants and enums for aura books. It also maps category ids to localized names and
 * attribute values to icon sprite names, clamping each input into the valid range before the
 * lookup.
 */
using UnityEngine;

namespace AuraBook
{
	public static class Config
	{
		/// <summary>
		/// AuraBookIconBase treats ids at or above this as valid. The same value is the fallback
		/// for ids missing from the book table.
		/// </summary>
		public const int START_ID_AURABOOK = 20000;

		public enum Category
		{
			None,
			Attack,
			Assist,
			Heal,
			Unique,
			Max
		}

		public enum Attr
		{
			None,
			Atk,
			Def,
			AtkSpd,
			Range,
			Recover,
			Hp,
			Poison,
			Paralyze,
			Seal,
			Max
		}

		/// <summary>
		/// Indexed by Attr. Entry 0 is empty for Attr.None, which makes icons hide their attribute
		/// sprite.
		/// </summary>
		private static string[] ICON_NAME_ATTR =
		{
			string.Empty,
			"AuraIcon_kou",
			 "AuraIcon_bou",
			 "AuraIcon_soku",
			 "AuraIcon_sha",
			 "AuraIcon_kaihuku",
			 "AuraIcon_hp",
			 "AuraIcon_doku",
			 "AuraIcon_mahi",
			 "AuraIcon_fu",
		};

		private const int CATEGORY_NAME_START = 10;

		public static string GetNameCategory(int id)
		{
			// Out-of-range ids are clamped. For example, id 7 becomes 4 (Unique) and reads string
			// key 14, while -3 becomes 0 and reads key 10.
			int categoryID = Mathf.Clamp(id, (int)Category.None, (int)Category.Unique);
			GlobalObject globalObject = GlobalObject.instance;
			return globalObject.homeStringList.GetString((HomeAuraBookDetailEnum)(CATEGORY_NAME_START + categoryID));
		}

		public static string GetAttrIconSpriteName(Attr attr)
		{
			// Attr.Max, which is 10, clamps to 9, the last entry.
			int i = Mathf.Clamp((int)attr, (int)Attr.None, ICON_NAME_ATTR.Length - 1);
			return ICON_NAME_ATTR[i];
		}
	}
}
