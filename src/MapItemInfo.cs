/*
 * Makes a map item's item kind and its money, selfHeal and allHeal amounts agree with its mainType
 * and its type tier. Optimize and OnValidate walk the same two-level switch on mainType and then
 * item. When the item is accepted, the method writes fixed amounts taken from MapItem.Constants
 * tables indexed by type. When it is not, the method either replaces item with a default or swaps
 * mainType between the single and all variants, then calls itself again so the new pair gets its
 * amounts. Optimize accepts more items per mainType than OnValidate, which accepts exactly one.
 * Both build their result from OptimizeUtility.TrySet calls and set it to true after any redirect.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

using Constants = MapItem.Constants;

[Serializable]
public class MapItemInfo
{
	public MapItem.MainType mainType;
	public int x;
	public int y;

	public int type;

	public MapItem.Item item;

	/// <summary>
	/// These three amounts are derived fields: Optimize and OnValidate overwrite them from
	/// mainType, item and type. Values edited here by hand may be replaced on the next call.
	/// </summary>
	public int money;
	public int selfHeal;
	public int allHeal;
	/// <summary>
	/// Three display strings. GetTypeNames returns this same static array, not a copy, so a change
	/// made by a caller is seen by every later caller.
	/// </summary>
	private static string[] typeNames = new[] {"ノーマル","レア","Sレア"};

	public static string[] GetTypeNames() { return typeNames; }

	/// <summary>
	/// Every field is a value type or an enum, so the memberwise copy shares no state with the
	/// original.
	/// </summary>
	public MapItemInfo Clone()
	{
		var cln = (MapItemInfo)this.MemberwiseClone();
		return cln;
	}

	/// <summary>
	/// Returns ret. Each OptimizeUtility.TrySet result is OR-ed into it. Whenever an item is
	/// redirected, or Money or Count is met under a heal type, ret is set to true. The recursive
	/// call's own return value is discarded.
	/// </summary>
	public bool Optimize()
	{
		bool ret = false;
		// In each branch, type is used as the index into the Constants list; it must be in range
		// for that list, or the lookup throws.
		switch (mainType) {
		case MapItem.MainType.Beetle:
			// Beetle keeps Money as it is, with ret left as it was. The four heal items and Count
			// are left untouched but make the result true. Any other item becomes Money.
			switch (item) {
			case MapItem.Item.Money:
				break;
			case MapItem.Item.SelfHealRate:
			case MapItem.Item.AllHealRate:
			case MapItem.Item.SelfHealAdd:
			case MapItem.Item.AllHealAdd:
			case MapItem.Item.Count:
				ret = true;
				break;
			// The recursion stops after one level, because every default written here is a case
			// that each branch handles without calling itself again.
			default:
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.Money);
				Optimize ();
				ret = true;
				break;
			}

			break;
		// Heal covers single-target items. A single-target item sets money and allHeal to 0 and
		// puts the table amount in selfHeal.
		case MapItem.MainType.Heal:
			switch (item) {
			case MapItem.Item.SelfHealRate:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				// For example, with type 2, selfHeal becomes healRateList[2]; any other selfHeal
				// value is overwritten.
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, MapItem.Constants.healRateList[type]);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, 0);
				break;

			case MapItem.Item.SelfHealAdd:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, MapItem.Constants.healAddList[type]);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, 0);
				break;
			// An all-target item under Heal moves the record to HealAll and recurses. For example,
			// Heal with AllHealAdd becomes HealAll with AllHealAdd, and the recursion then writes
			// allHeal from healAddList[type] and zeroes money and selfHeal.
			case MapItem.Item.AllHealRate:
				mainType = MapItem.MainType.HealAll;
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.AllHealRate);
				Optimize ();
				ret = true;

				break;

			case MapItem.Item.AllHealAdd:
				mainType = MapItem.MainType.HealAll;
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.AllHealAdd);
				Optimize ();
				ret = true;

				break;
			// Money and Count are left unchanged under Heal, yet they make the result true, so
			// money is kept as it is.
			case MapItem.Item.Money:
			case MapItem.Item.Count:
				ret = true;
				break;
			default:
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.SelfHealRate);
				Optimize ();
				ret = true;
				break;
			}

			break;
		// HealAll mirrors Heal: the amount goes to allHeal, and a single-target item sends the
		// record back to Heal. For example, HealAll with SelfHealRate becomes Heal, and the
		// recursion fills selfHeal from healRateList[type].
		case MapItem.MainType.HealAll:
			switch (item) {
			case MapItem.Item.AllHealRate:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, 0);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, MapItem.Constants.healRateList[type]);
				break;

			case MapItem.Item.AllHealAdd:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, 0);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, MapItem.Constants.healAddList[type]);
				break;
			case MapItem.Item.SelfHealRate:
				mainType = MapItem.MainType.Heal;
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.SelfHealRate);
				Optimize ();
				ret = true;

				break;

			case MapItem.Item.SelfHealAdd:
				mainType = MapItem.MainType.Heal;
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.SelfHealAdd);
				Optimize ();
				ret = true;

				break;
			case MapItem.Item.Money:
			case MapItem.Item.Count:
				ret = true;
				break;
			// Any unlisted item under HealAll defaults to AllHealRate, which then takes its amount
			// from healRateList[type].
			default:
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.AllHealRate);
				Optimize ();
				ret = true;
				break;
			}

			break;
		// HealSP and HealAllSP repeat the Heal and HealAll logic, but they read healSPRateList and
		// healSPAddList and pair with each other instead of with Heal and HealAll.
		case MapItem.MainType.HealSP:
			switch (item) {
			case MapItem.Item.SelfHealRate:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, MapItem.Constants.healSPRateList[type]);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, 0);
				break;

			case MapItem.Item.SelfHealAdd:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, MapItem.Constants.healSPAddList[type]);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, 0);
				break;
			case MapItem.Item.AllHealRate:
				mainType = MapItem.MainType.HealAllSP;
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.AllHealRate);
				Optimize ();
				ret = true;

				break;

			case MapItem.Item.AllHealAdd:
				mainType = MapItem.MainType.HealAllSP;
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.AllHealAdd);
				Optimize ();
				ret = true;

				break;
			case MapItem.Item.Money:
			case MapItem.Item.Count:
				ret = true;
				break;
			default:
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.SelfHealRate);
				Optimize ();
				ret = true;
				break;
			}

			break;
		case MapItem.MainType.HealAllSP:
			switch (item) {
			case MapItem.Item.AllHealRate:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, 0);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, MapItem.Constants.healSPRateList[type]);
				break;

			case MapItem.Item.AllHealAdd:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, 0);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, MapItem.Constants.healSPAddList[type]);
				break;
			case MapItem.Item.SelfHealRate:
				mainType = MapItem.MainType.HealSP;
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.SelfHealRate);
				Optimize ();
				ret = true;

				break;

			case MapItem.Item.SelfHealAdd:
				mainType = MapItem.MainType.HealSP;
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.SelfHealAdd);
				Optimize ();
				ret = true;

				break;
			case MapItem.Item.Money:
			case MapItem.Item.Count:
				ret = true;
				break;
			default:
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.AllHealRate);
				Optimize ();
				ret = true;
				break;
			}

			break;
		// healDefense accepts all four heal items without changing mainType. Both Rate items read
		// healDefenseRateList and both Add items read healDefenseAddList. Money returns true with
		// no field written.
		case MapItem.MainType.healDefense:
			switch (item) {
			case MapItem.Item.Money:
				ret = true;
				break;
			case MapItem.Item.SelfHealRate:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, MapItem.Constants.healDefenseRateList[type]);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, 0);
				break;

			case MapItem.Item.AllHealRate:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, 0);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, MapItem.Constants.healDefenseRateList[type]);
				break;
			case MapItem.Item.SelfHealAdd:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, MapItem.Constants.healDefenseAddList[type]);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, 0);
				break;

			case MapItem.Item.AllHealAdd:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, 0);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, MapItem.Constants.healDefenseAddList[type]);
				break;
			// Count and any other item under healDefense become SelfHealAdd, which then reads
			// healDefenseAddList[type].
			default:
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.SelfHealAdd);
				Optimize ();
				ret = true;
				break;
			}

			break;
		// healSummonFriend accepts only SelfHealAdd. Every other item, Money included, is
		// rewritten to SelfHealAdd before its amount is filled.
		case MapItem.MainType.healSummonFriend:
			switch (item) {
			case MapItem.Item.SelfHealAdd:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, MapItem.Constants.healSummonFriendAddList[type]);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, 0);
				break;
			default:
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.SelfHealAdd);
				Optimize ();
				ret = true;
				break;
			}

			break;

		// Any other mainType is left untouched, and the method still reports true.
		default:
			ret = true;
			break;
		}
		return ret;
	}

	bool Convert()
	{
		bool ret = false;
		return ret;
	}

	/// <summary>
	/// A stricter version of Optimize. Each mainType accepts exactly one item. Any other item is
	/// replaced with that one, and the method recurses once to fill the amounts. Unlike Optimize,
	/// it never changes mainType.
	/// </summary>
	public bool OnValidate()
	{
		bool ret = false;
		switch (mainType) {
		case MapItem.MainType.Beetle:
			switch (item) {
			// For Beetle with Money, the money amount is kept, while both heal amounts are zeroed.
			case MapItem.Item.Money:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, this.money);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, 0);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, 0);
				break;
			default:
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.Money);
				OnValidate ();
				ret = true;
				break;
			}

			break;
		case MapItem.MainType.Heal:
			switch (item) {
			case MapItem.Item.SelfHealRate:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, MapItem.Constants.healRateList[type]);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, 0);
				break;
			// For example, Heal with AllHealAdd becomes Heal with SelfHealRate here, whereas
			// Optimize would move it to HealAll with AllHealAdd.
			default:
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.SelfHealRate);
				OnValidate ();
				ret = true;
				break;
			}

			break;
		case MapItem.MainType.HealAll:
			switch (item) {
			case MapItem.Item.AllHealRate:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, 0);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, MapItem.Constants.healRateList[type]);
				break;
			default:
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.AllHealRate);
				OnValidate ();
				ret = true;
				break;
			}

			break;
		case MapItem.MainType.HealSP:
			switch (item) {
			case MapItem.Item.SelfHealRate:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, MapItem.Constants.healSPRateList[type]);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, 0);
				break;
			default:
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.SelfHealRate);
				OnValidate ();
				ret = true;
				break;
			}

			break;
		case MapItem.MainType.HealAllSP:
			switch (item) {
			case MapItem.Item.AllHealRate:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, 0);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, MapItem.Constants.healSPRateList[type]);
				break;
			default:
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.AllHealRate);
				OnValidate ();
				ret = true;
				break;
			}

			break;
		// Only SelfHealAdd stays under healDefense here, even though Optimize also accepts Money
		// and the other three heal items.
		case MapItem.MainType.healDefense:
			switch (item) {
			case MapItem.Item.SelfHealAdd:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, MapItem.Constants.healDefenseAddList[type]);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, 0);
				break;
			default:
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.SelfHealAdd);
				OnValidate ();
				ret = true;
				break;
			}

			break;
		case MapItem.MainType.healSummonFriend:
			switch (item) {
			case MapItem.Item.SelfHealAdd:
				ret |= OptimizeUtility.TrySet ("money", ref this.money, 0);
				ret |= OptimizeUtility.TrySet ("selfHeal", ref this.selfHeal, MapItem.Constants.healSummonFriendAddList[type]);
				ret |= OptimizeUtility.TrySet ("allHeal", ref this.allHeal, 0);
				break;
			default:
				ret |= OptimizeUtility.TrySet ("item", ref this.item, MapItem.Item.SelfHealAdd);
				OnValidate ();
				ret = true;
				break;
			}

			break;

		default:
			ret = true;
			break;
		}
		return ret;
	}
}
