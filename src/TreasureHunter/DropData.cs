/*
 * Holds the serialized drop and dungeon definitions that DungeonInfo queries. Each DropData is one
 * drop table entry listing item ids with percents, and DropTable keeps one such entry per layer
 * plus a separate topic item list. DungeonData holds a dungeon's layer counts, start layer, floor
 * table, drop table and tokkou list, and exposes them through IDungeonData. Floor and drop queries
 * pass straight through to FloorLayerTable and DropTable, which clamp the layer index.
 */
using System.Collections.Generic;
using System.Linq;

namespace TreasureHunter
{

/// <summary>
/// ドロップデータ
/// </summary>
[System.Serializable]
public class DropData
{
    // アイテムごと
    [System.Serializable]
    public class ItemData
    {
        public int m_ItemId;
        public int m_DropPercent;
    }
    public List<ItemData> m_DropList = new List<ItemData>();

    // ドロップするアイテムIDの一覧（テーブル順）
    public IEnumerable<int> GetItemIds()
    {
        // Deferred projection in table order that reflects m_DropList as it is when the result is
        // enumerated; percents are not included.
        return m_DropList.Select(x => x.m_ItemId);
    }
}

/// <summary>
/// ドロップテーブル
/// </summary>
[System.Serializable]
public class DropTable
{
    // 話題のアイテム一覧
    public List<int> m_TopicItemList = new List<int>();

    // ドロップテーブル
    public List<DropData> m_DropTable = new List<DropData>();

    public IEnumerable<int> FindAllTopicItemIds()
    {
        // Returns the stored list itself, not a copy.
        return m_TopicItemList;
    }

    public IEnumerable<int> FindItemIds(int layer)
    {
        // Out-of-range layers are pulled to the nearest end: with 3 entries, 7 reads entry 2 and
        // -1 reads entry 0. An empty table leaves no valid index, so the lookup throws.
        layer = UnityEngine.Mathf.Clamp(layer, 0, m_DropTable.Count - 1);
        return m_DropTable[layer].GetItemIds();
    }

    // 全体のアイテムリストを作る
    public List<int> FindAllItemIds()
    {
        // Keeps first-seen order and drops duplicates: layers [5, 7] and [7, 9] give [5, 7, 9].
        // Contains makes this quadratic in the id count.
        List<int> itemList = new List<int>();
        foreach (var data in m_DropTable)
        {
            var list = data.GetItemIds();
            foreach (var itemId in list)
            {
                if (itemList.Contains(itemId) == false)
                {
                    itemList.Add(itemId);
                }
            }
        }

        return itemList;
    }
}

/// <summary>
/// ダンジョンデータ
/// </summary>
[System.Serializable]
public class DungeonData : DungeonDataBase, IDungeonData
{
	/// <summary>
	/// The defaults 20 and 5 match Config.NUM_LAYER and Config.NUM_LAYER_MAP.
	/// </summary>
	public int m_NumLayer = 20;						// 全体のレイヤー数

	public int m_NumLayerMap = 5;					// １つのレイヤー内のマップ数

	public int m_StartLayer;						// 開始レイヤー

	public int m_LDeformId;

	public int m_RDeformId;

    // フロアリスト
    public FloorLayerTable  m_FloorList;

    // ドロップテーブル
    public DropTable        m_DropList;

    public List<TokkouInfo> m_tokkouList = new List<TokkouInfo>();


    // フロアリストを取得
    public FloorLayerTable GetFloor()
    {
        return m_FloorList;
    }

    // フロア情報取得
    public FloorLayer GetFloor(int layer)
    {
        // The layer is clamped by FloorLayerTable.GetFloorLayer.
        return m_FloorList.GetFloorLayer(layer);
    }

	// レイヤー数取得
	public int GetNumLayer()
    {
        return m_NumLayer;
    }

    // レイヤー内のマップ数取得
    public int GetNumLayerMap()
    {
        return m_NumLayerMap;
    }

    // レイヤー内のランダムマップの数取得
    public int GetNumRandomMap()
    {
        // One map per layer is counted out of the random ones: 5 maps give 4.
        return m_NumLayerMap - 1;
    }

    // 開始レイヤーを取得
    public int GetStartLayer()
    {
        return m_StartLayer;
    }


    // 話題のアイテム一覧取得
    public IEnumerable<int> FindAllTopicItemIds ()
    {
        return m_DropList.FindAllTopicItemIds();
    }

    // 全体アイテム一覧取得
    public List<int> FindAllItemIds()
    {
        return m_DropList.FindAllItemIds();
    }

    // アイテム一覧取得
    public IEnumerable<int> FindItemIds(int layer)
    {
        // The layer is clamped inside DropTable.FindItemIds.
        var list = m_DropList.FindItemIds(layer);

        return list;
    }

	public int GetLDeformId()
	{
		return m_LDeformId;
	}

	public int GetRDeformId()
	{
		return m_RDeformId;
	}

    // ランダムマップの敵のレヴェル取得
    public void GetRandomEnemyLevel(int layer, int map, ref int min, ref int max)
    {
        // GetFloorMap returns the boss floor when map equals the floor table's own m_NumLayerMap,
        // a field separate from this class's, so that index yields boss levels.
        var lData = m_FloorList.GetFloorMap(layer, map);
        min = lData.m_EnemyLvMin;
        max = lData.m_EnemyLvMax;
    }

    public List<TokkouInfo> GetTokkouList()
    {
        return m_tokkouList;
    }
}

}
