/*
 * Describes the rewards of one subject: currency amounts plus fixed arrays of five unit slots and
 * five aura book slots. The constructor fills every slot with an empty entry, and Clone gives deep
 * copies. A copy can therefore be changed without touching the source.
 */
using System;

[System.Serializable]
public class HunterReportRewardData {
	public static readonly int				MAX_UNIT_NUM = 5;
	public static readonly int				MAX_AURA_BOOK_NUM = 5;

	public int								jewel;
	public int								jenny;
	public int								fp;
	public HunterReportRewardUnitData[]		units;
	public HunterReportRewardAuraBookData[] auraBooks;
	public int								gemNormal;
	public int								gemRare;
	public int								gemSpecial;

	public HunterReportRewardData() {
		// Every slot starts with id 0, which GetRewardList treats as empty and skips.
		units = new HunterReportRewardUnitData[MAX_UNIT_NUM];
		for (int i = 0; i < MAX_UNIT_NUM; ++i) {
			units[i] = new HunterReportRewardUnitData();
		}
		auraBooks = new HunterReportRewardAuraBookData[MAX_AURA_BOOK_NUM];
		for (int i = 0; i < MAX_AURA_BOOK_NUM; ++i) {
			auraBooks[i] = new HunterReportRewardAuraBookData();
		}
	}

	public HunterReportRewardData Clone() {
		HunterReportRewardData n = (HunterReportRewardData)MemberwiseClone();
		// Clone copies exactly the first five slots of each array, so each source array needs at
		// least five entries.
		n.units = new HunterReportRewardUnitData[MAX_UNIT_NUM];
		for (int i = 0; i < MAX_UNIT_NUM; ++i) {
			n.units[i] = units[i].Clone();
		}
		n.auraBooks = new HunterReportRewardAuraBookData[MAX_AURA_BOOK_NUM];
		for (int i = 0; i < MAX_AURA_BOOK_NUM; ++i) {
			n.auraBooks[i] = auraBooks[i].Clone();
		}
		return n;
	}
}

[System.Serializable]
public class HunterReportRewardUnitData {
	public int								unitId;
	public int								unitLv;
	public int								unitSLv;
	public int								unitALv;

	public HunterReportRewardUnitData Clone() {
		return (HunterReportRewardUnitData)MemberwiseClone();
	}
}

[System.Serializable]
public class HunterReportRewardAuraBookData {
	public int								bookId;

	public HunterReportRewardAuraBookData Clone() {
		return (HunterReportRewardAuraBookData)MemberwiseClone();
	}
}
