/*
 * Describes each layer's floors: a random floor with an appear pattern and a boss floor with
 * cut-in settings, both holding a map id and an enemy level range. FloorLayerTable clamps the
 * layer index and chooses the boss floor only for the map index equal to its m_NumLayerMap.
 */
using System.Collections.Generic;

[System.Serializable]
public abstract class TreasureHunterFloorDataBase
{
    /// <summary>
    /// -1 until assigned.
    /// </summary>
    public int m_MapId = -1;      // マップＩＤ

    public int m_EnemyLvMin = 1;  // 敵レヴェル最小値

    public int m_EnemyLvMax = 1;  // 敵レヴェル最大値
}

[System.Serializable]
public class TreasureHunterRandomFloorData : TreasureHunterFloorDataBase
{
    public int m_AppearPattern;     // 出現するアイテムパターン
}

[System.Serializable]
public class TreasureHunterBossFloorData : TreasureHunterFloorDataBase
{
    public int m_BossCutinId = -1;  // ボスのカットイン変更時にid

    public string m_BossCutinName = string.Empty;   // ボスのカットイン変更時name
}

namespace TreasureHunter
{

// レイヤー単位のフロア情報
[System.Serializable]
public class FloorLayer
{
    public int m_Layer;           // レイヤー番号

    public TreasureHunterRandomFloorData m_RandomFloor = new TreasureHunterRandomFloorData();// ランダムフロアのデータ
                                                                                             // Mapidなどを格納

    public TreasureHunterBossFloorData m_BossFloor = new TreasureHunterBossFloorData();     // ボスのフロアのデータ
                                                                                             // Mapidなどを格納

}

// フロアテーブル
[System.Serializable]
public class FloorLayerTable
{
    public int m_NumLayerMap;    // １レイヤー内のマップ数

    public List <FloorLayer> m_LayerTable = new List<FloorLayer>();  // フロアリスト

    public int GetNumLayer()
    {
        return m_LayerTable.Count;
    }

    public IList<FloorLayer> GetLayerTable()
    {
        return m_LayerTable;
    }

    public FloorLayer GetFloorLayer( int layer )
    {
        // Clamps into range: with 20 layers, 25 reads layer 19 and -2 reads layer 0. An empty
        // table throws.
        return m_LayerTable[ UnityEngine.Mathf.Clamp(layer, 0 ,GetNumLayer()-1) ];
    }

    public TreasureHunterFloorDataBase GetFloorMap( int layer, int map )
    {
        var floorLayer = GetFloorLayer(layer);

        // Only an exact match picks the boss floor: with m_NumLayerMap 5, map 5 is the boss and
        // maps 0 to 4, or any other value, get the random floor.
        bool isBoss = (map== m_NumLayerMap);

        if(isBoss)
        {
            return floorLayer.m_BossFloor;
        }
        else
        {
            return floorLayer.m_RandomFloor;
        }
    }

}

}
