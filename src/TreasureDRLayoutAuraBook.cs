/// <summary>
/// Drop-reward layout for the aura book category, pairing that type with its marker icon and name
/// sprite.
/// </summary>
public class TreasureDRLayoutAuraBook : TreasureDRLayoutBase {
	protected override TreasureDropRewardType OnGetCategory() {
		return TreasureDropRewardType.AuraBook;
	}

	protected override string OnGetCategoryIconName() {
		return "MissionMarker_commonSense";
	}

	protected override string OnGetCategoryNameSpriteName() {
		return "Itemtex_common";
	}
}
