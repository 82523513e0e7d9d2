/*
 * Serialized list of every dungeon, with the asset paths it is saved to and loaded from, and a
 * lookup by id.
 */
using System.Collections.Generic;

namespace TreasureHunter
{

// ダンジョン一覧データ
[System.Serializable]
public class DungeonList
{
    // ダンジョンリスト
    public List<DungeonData> m_DungeonList = new List<DungeonData>();

    public static string GetAssetBinDir()
    {
        return "Assets/ImportAssets/TreasureHunterDataBin/";
    }
    public static string GetBinSaveName()
    {
        return GetAssetBinDir() + "Dungeons.bytes";
    }
    public static string GetBinName()
    {
        return "TreasureHunterDataBin/Dungeons";
    }

    // ダンジョンを取得
    public DungeonData FindDungeon (int dungeonId)
    {
        // Returns the first dungeon with a matching id, or null when none matches.
        return m_DungeonList.Find(data => {
            return (data.id == dungeonId);});
    }

    // ダンジョンリストを取得
    public IList<DungeonData> GetDungeonList()
    {
        return m_DungeonList;
    }

}

}
