/*
 * Contracts for dungeon data (layer and map counts, enemy levels, item id lookups) and item master
 * data (ids and random count bounds).
 */
using System.Collections.Generic;

namespace TreasureHunter
{
	public interface IDungeonData
	{
		int GetNumLayer();

		int GetNumLayerMap();

		int GetNumRandomMap();

		int GetLDeformId();

		int GetRDeformId();

		/// <summary>
		/// Returns nothing; the min and max levels come back through the ref arguments.
		/// </summary>
		void GetRandomEnemyLevel(int layer, int map, ref int min, ref int max);

		List<TokkouInfo> GetTokkouList();

		IEnumerable<int> FindAllTopicItemIds();

		List<int> FindAllItemIds();

		IEnumerable<int> FindItemIds(int layer);
	}

	public interface IItemMasterData
	{
		int GetId();

		int GetBonusId();

		int GetNumRandomMin();

		int GetNumRandomMax();
	}
}
