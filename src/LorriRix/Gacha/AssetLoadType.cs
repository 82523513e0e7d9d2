/*
 * Serializable gacha asset load choices: three kinds, plus All at 3.
 */
namespace LorriRix.Gacha
{
	[System.Serializable]
	public enum AssetLoadType
	{
		Gacha_Scout,
		Gacha_Rare,
		Gacha_Event,
		All
	}
}
