/// <summary>
/// Kind of battle, kept as an int in PlayerInfo.battleType and MultiDeck.battleType.
/// BattleMilestone.Type.TxH and HxM name the Treasure and HxM values.
/// </summary>
public enum BattleType
{
	Mission,
	Arena,
	HxM,
	Treasure,
}
