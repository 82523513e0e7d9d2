/// <summary>
/// Drop-reward layout for the other category, pairing that type with its marker icon and name
/// sprite.
/// </summary>
public class TreasureDRLayoutOther : TreasureDRLayoutBase {
	protected override TreasureDropRewardType OnGetCategory() {
		return TreasureDropRewardType.Other;
	}

	protected override string OnGetCategoryIconName() {
		return "MissionMarker_etc";
	}

	protected override string OnGetCategoryNameSpriteName() {
		return "Itemtex_etc";
	}
}
