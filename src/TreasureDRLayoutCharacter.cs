/// <summary>
/// Drop-reward layout for the character category, pairing that type with its marker icon and name
/// sprite.
/// </summary>
public class TreasureDRLayoutCharacter : TreasureDRLayoutBase {
	protected override TreasureDropRewardType OnGetCategory() {
		return TreasureDropRewardType.Character;
	}

	protected override string OnGetCategoryIconName() {
		return "MissionMarker_chara";
	}

	protected override string OnGetCategoryNameSpriteName() {
		return "Itemtex_chara";
	}
}
