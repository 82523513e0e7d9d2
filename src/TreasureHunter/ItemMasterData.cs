/*
 * One serialized item master row, exposed through IItemMasterData getters.
 */
namespace TreasureHunter
{

/// <summary>
/// アイテムマスターデータ
/// </summary>
[System.Serializable]
public class ItemMasterData : IItemMasterData
{
    public int m_SeqId;       // シーケンス

    public int m_BonusId;     // ボーナスID

    public int m_RandomMin;   // ランダム数の最小値

    public int m_RandomMax;   // ランダム数の最大値

    public int GetId()
    {
        return m_SeqId;
    }

    public int GetBonusId()
    {
        return m_BonusId;
    }

    public int GetNumRandomMin()
    {
        return m_RandomMin;
    }

    public int GetNumRandomMax()
    {
        return m_RandomMax;
    }
}

}
