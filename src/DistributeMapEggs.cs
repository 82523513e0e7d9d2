using System.Collections.Generic;

/// <summary>
/// One attacker that drops an egg: the index-th attacker created in wave waveIndex.
/// </summary>
public class DistributeEggs
{
	public int waveIndex;
	public int index;
}

/// <summary>
/// The attackers of a map that drop eggs.
/// </summary>
public class DistributeMapEggs
{
	public List<DistributeEggs> eggs = new List<DistributeEggs>();

	/// <summary>
	/// The egg of the index-th attacker of wave waveIndex, or null when it drops none.
	/// </summary>
	public DistributeEggs Search(int waveIndex, int index)
	{
		return eggs.Find(egg => egg.waveIndex == waveIndex && egg.index == index);
	}
}
