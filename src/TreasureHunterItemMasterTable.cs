/*
 * Serialized item master rows, with a lookup by sequence id that DungeonInfo uses to turn item ids
 * into bonus ids.
 */
using System.Collections.Generic;

#region アイテムマスターテーブル
[System.Serializable]
public class TreasureHunterItemMasterTable
{
    public List<TreasureHunter.ItemMasterData> m_DB = new List<TreasureHunter.ItemMasterData>();

	public static string GetBinLoadPath()
	{
		return "TreasureHunterDataBin/TreasureHunterItem";
    }

    /// <summary>
    /// Reads straight by list position, not by sequence id; the setter is private.
    /// </summary>
    public TreasureHunter.ItemMasterData this[int indexer]
	{
	    get { return m_DB[indexer]; }
	    private set { m_DB[indexer] = value; }
	}

	public IList<TreasureHunter.ItemMasterData> GetDB()
	{
		return m_DB;
    }

    public TreasureHunter.ItemMasterData FindDB(int seqId)
    {
        // Linear search for the first row with the sequence id, or null when none matches.
        return m_DB.Find(db => {
            return (db.m_SeqId == seqId);});
    }

    public static string GetBinName()
    {
        return "TreasureHunterDataBin/ItemMasterTable";
    }

}
#endregion
