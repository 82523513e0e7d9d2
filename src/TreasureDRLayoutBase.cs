/// <summary>
/// Template for a drop-reward category layout: the public getters forward to abstract hooks, so
/// each subclass supplies only its category, marker icon and name sprite.
/// </summary>
public abstract class TreasureDRLayoutBase {

	protected abstract TreasureDropRewardType OnGetCategory();
	protected abstract string OnGetCategoryIconName();
	protected abstract string OnGetCategoryNameSpriteName();

	public TreasureDropRewardType GetCategory() {
		return OnGetCategory();
	}

	public string GetCategoryIconName() {
		return OnGetCategoryIconName();
	}

	public string GetCategeryNameSpriteName() {
		return OnGetCategoryNameSpriteName();
	}
}
