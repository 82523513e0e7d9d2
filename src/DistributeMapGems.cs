using System.Collections.Generic;

/// <summary>
/// One attacker that drops a gem of the given DropGem.Rarity: the index-th attacker created in
/// wave waveIndex.
/// </summary>
public class DistributeGems
{
	public int waveIndex;
	public int index;
	public int rarity;
}

/// <summary>
/// The attackers of a map that drop gems.
/// </summary>
public class DistributeMapGems
{
	public List<DistributeGems> gems = new List<DistributeGems>();

	/// <summary>
	/// The gem of the index-th attacker of wave waveIndex, or null when it drops none.
	/// </summary>
	public DistributeGems Search(int waveIndex, int index)
	{
		return gems.Find(gem => gem.waveIndex == waveIndex && gem.index == index);
	}
}
