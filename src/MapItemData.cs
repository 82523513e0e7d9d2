/*
 * Holds one drop definition: its rate, main kind, rarity, effect kind and value, all set together
 * by the public constructor.
 */
using UnityEngine;

/// <summary>
/// プレイヤーが取得した場合のアイテムのデータ
/// </summary>
public class MapItemData
{
    public int                 dropRate    = 0;
    public MapItem.MainType    dropMainType= 0;
    public MapItem.Type        dropSubType = 0;
    public MapItem.Item        dropItem    = 0;
    public int                 dropValue   = 0;

    /// <summary>
    /// Because this constructor is private, code outside the class has to pass all five values.
    /// </summary>
    MapItemData() { }

    public MapItemData(
        int dropRate
     , MapItem.MainType dropMainType
     , MapItem.Type dropSubType
     , MapItem.Item dropItem
     , int dropValue
     )
    {
        this.dropRate = dropRate;
        this.dropMainType = dropMainType;
        this.dropSubType = dropSubType;
        this.dropItem = dropItem;
        this.dropValue = dropValue;
    }
}
