/*
 * Builds the wave list for the current map from map.attackerSet, resets every wave and attacker
 * counter, and then assigns drops. Drops are keyed to a spawn order that lists each non-command
 * wave's enemies in sequence. Eggs use per-wave drop rates, gems use either server data or
 * enemy-set counts, and ring drops split the map's total across up to MaxRingDropPerMap spawn
 * numbers. A single System.Random is used across the three drop passes in a fixed order, so
 * reordering them changes every result.
 */
using UnityEngine;
using System.Collections.Generic;

/* 戦闘中の管理を行うクラス : マップごとのウェーブ一覧と、ドロップの割り振り */
public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// 一度に割り振るジェニードロップの最大数。
	/// </summary>
	private const int MaxRingDropPerMap = 5;

	/// <summary>
	/// このマップに無限ウェーブ（ループ）があるか。
	/// </summary>
	private bool HasLoop
	{
		// infinityList is keyed, and any entry at all counts as a loop.
		get { return infinityList.Count > 0; }
	}

	/// <summary>
	/// 無限ウェーブが全て終わったか。
	/// </summary>
	private bool IsLoopFinisedAll()
	{
		// An empty infinityList counts as all finished.
		foreach (Waves.WaveListData data in infinityList.Values)
		{
			if (!data.isFinished)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 今のマップの敵配置（map.attackerSet）からウェーブ一覧を作り、ウェーブの数え上げを初期化する。
	/// 無効なウェーブは入れない。wIndex は attackerSet 内の位置のままにして、ウェーブ別の配列と揃える。
	/// 続けてこのマップの卵・ジェム・ジェニーのドロップを割り振る。
	/// </summary>
	private void CreateWaveList()
	{
		List<WaveInfo> waveInfoList = map.attackerSet;
		int count = waveInfoList.Count;

		waveList.Clear();
		// These arrays are sized to every entry, including disabled and command entries, so wIndex
		// indexes them directly.
		waveCreateCount = new int[count];
		waveAttackerCount = new int[count];
		for (int i = 0; i < attackerCreateCounts.Length; i++)
		{
			attackerCreateCounts[i] = 0;
		}
		waveIndex = 0;
		isAfterWaitDestroyAll = true;
		totalAttackerCount = 0;
		// 全滅待ちコマンドごとにウェーブが区切られるので、最初のウェーブの分を 1 から数える
		waveCount = 1;
		bossCount = 0;
		bossDeadCount = 0;
		attackerCreateCount = 0;
		attackerDeadCount = 0;
		waveInfoFrame = 0;

		for (int i = 0; i < count; i++)
		{
			WaveInfo info = waveInfoList[i];
			if (!info.enabled)
			{
				continue;
			}
			Wave wave = new Wave();
			// For example, if entry 1 is disabled, the list holds entries 0 and 2 with wIndex 0
			// and 2.
			wave.wIndex = i;
			wave.waveInfo = info;
			if (info.isCommand())
			{
				if (info.GetCommand() == WaveInfo.Command.WaitDestroyAll)
				{
					// For example, two WaitDestroyAll commands give waveCount 3.
					waveCount++;
				}
			}
			else
			{
				int n = info.GetCount();
				// restCount is also the number of spawn slots that CreateAttackerOrderList later
				// lists for this wave.
				wave.restCount = n;
				totalAttackerCount += n;
				waveAttackerCount[i] = n;
				if (info.isBoss())
				{
					bossCount++;
				}
			}
			waveList.Add(wave);
		}

		DistributeMapDrops();
		DebugDumpMapDistributes();
	}

	/// <summary>
	/// 敵の出現順（ウェーブ順 × ウェーブ内の番号）の一覧。ドロップはこの通し番号で割り振る。
	/// </summary>
	private List<DistributeEggs> CreateAttackerOrderList()
	{
		List<DistributeEggs> order = new List<DistributeEggs>();
		foreach (Wave wave in waveList)
		{
			if (wave.waveInfo.isCommand())
			{
				continue;
			}
			// For example, waves of 3 and 2 enemies give order numbers 0 to 4: (w0,0), (w0,1),
			// (w0,2), (w2,0), (w2,1).
			for (int i = 0; i < wave.restCount; i++)
			{
				DistributeEggs e = new DistributeEggs();
				e.waveIndex = wave.wIndex;
				e.index = i;
				order.Add(e);
			}
		}
		return order;
	}

	/// <summary>
	/// 卵・ジェム・ジェニーのドロップをこのマップの敵に割り振る。
	/// 乱数は eggsSeed とマップ番号から作るので、中断から再開しても同じ割り振りになる。
	/// </summary>
	private void DistributeMapDrops()
	{
		// Every rnd call below draws from this one sequence: egg rolls first, then random gems,
		// then ring positions.
		System.Random rnd = new System.Random(eggsSeed + mapIndex * 7919);
		List<DistributeEggs> order = CreateAttackerOrderList();

		// 卵 : ウェーブごとのドロップ率で、ドロップ設定のあるユニットだけ
		mapEggs = new DistributeMapEggs();
		foreach (DistributeEggs e in order)
		{
			WaveInfo info = map.attackerSet[e.waveIndex];
			if (info.dropRate <= 0)
			{
				continue;
			}
			Unit unit = go.GetUnit(info.id);
			if (unit == null || unit.dropId < 0)
			{
				continue;
			}
			// Next(0, 100) returns 0 to 99, so dropRate 30 passes 30 of the 100 values, and 100 or
			// more always drops.
			if (rnd.Next(0, 100) < info.dropRate)
			{
				mapEggs.eggs.Add(e);
			}
		}

		// ジェム : サーバーの割り振り（通し番号とレア度）があればそれを使い、無ければ敵セットの個数を乱数で置く
		mapGems = new DistributeMapGems();
		ResDungeonGemDrop gemDrop = null;
		if (go.dungeonGemDrops != null)
		{
			gemDrop = go.dungeonGemDrops.Find(g => g != null && g.mapId == map.mapId);
		}
		if (gemDrop != null && gemDrop.enemy != null && gemDrop.rarity != null)
		{
			// Enemy numbers and rarities are paired only up to the shorter array.
			int n = Mathf.Min(gemDrop.enemy.Length, gemDrop.rarity.Length);
			for (int k = 0; k < n; k++)
			{
				AddMapGem(order, gemDrop.enemy[k], gemDrop.rarity[k]);
			}
		}
		else if (enemySets != null && mapIndex < enemySets.Length && enemySets[mapIndex] != null)
		{
			EnemySetData set = enemySets[mapIndex];
			// free holds the order numbers that have no gem yet, so no enemy gets two random gems
			// across rarities.
			List<int> free = new List<int>();
			for (int k = 0; k < order.Count; k++)
			{
				free.Add(k);
			}
			AddRandomMapGems(order, free, rnd, set.gemDropNormal, (int)DropGem.Rarity.Normal);
			AddRandomMapGems(order, free, rnd, set.gemDropRare, (int)DropGem.Rarity.Rare);
			AddRandomMapGems(order, free, rnd, set.gemDropSpecial, (int)DropGem.Rarity.Event);
		}

		// ジェニー : このマップの分を数か所に分けて、出現の通し番号（attackerCreateCount）で渡す
		dropRingList.Clear();
		dropRingIndexList.Clear();
		int ring = (mapRings != null && mapIndex < mapRings.Length) ? mapRings[mapIndex] : 0;
		// For example, 12 rings and 30 attackers give 5 drops, while 3 rings give 3 drops.
		int drops = Mathf.Min(MaxRingDropPerMap, totalAttackerCount, ring);
		if (drops > 0)
		{
			List<int> indices = new List<int>();
			// Duplicates are redrawn. Because drops never exceeds totalAttackerCount, enough
			// distinct values exist.
			while (indices.Count < drops)
			{
				int index = rnd.Next(0, totalAttackerCount);
				if (!indices.Contains(index))
				{
					indices.Add(index);
				}
			}
			// Sorted so that the spawn numbers ascend. The amounts are then paired in that sorted
			// order.
			indices.Sort();
			for (int k = 0; k < drops; k++)
			{
				// 余りは先頭から1ずつ : 10 を 3 か所なら 4, 3, 3
				dropRingList.Add(ring / drops + ((k < ring % drops) ? 1 : 0));
				dropRingIndexList.Add(indices[k]);
			}
		}
	}

	private void AddMapGem(List<DistributeEggs> order, int enemyNumber, int rarity)
	{
		// Out-of-range enemy numbers, and rarities not strictly between None and Count, are
		// ignored.
		if (enemyNumber < 0 || enemyNumber >= order.Count)
		{
			return;
		}
		if (rarity <= (int)DropGem.Rarity.None || rarity >= (int)DropGem.Rarity.Count)
		{
			return;
		}
		DistributeGems gem = new DistributeGems();
		gem.waveIndex = order[enemyNumber].waveIndex;
		gem.index = order[enemyNumber].index;
		gem.rarity = rarity;
		mapGems.gems.Add(gem);
	}

	private void AddRandomMapGems(List<DistributeEggs> order, List<int> free, System.Random rnd, int num, int rarity)
	{
		// Stops when free runs out. With 5 enemies, 4 normal and 3 rare gems become 4 normal and 1
		// rare.
		for (int k = 0; k < num && free.Count > 0; k++)
		{
			int pick = rnd.Next(0, free.Count);
			AddMapGem(order, free[pick], rarity);
			free.RemoveAt(pick);
		}
	}
}
