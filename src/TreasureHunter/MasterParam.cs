/*
 * Holds treasure-hunter constants, the item id to type mapping, icon sprite lookup and the master
 * parameter set. Item ids carry their type in the ten-thousands, which GetTreasureIconSpriteName
 * uses to pick an icon; unit items instead use the unit's own type. MasterParam is the serialized
 * root of rule, drop item and helper-summon parameters. ParamInfo holds a loaded MasterParam and
 * builds the field item list by evaluating each drop rate curve at the layer's progress.
 */
using System.Collections.Generic;

namespace TreasureHunter
{

public static class Config
{
	// アイテムの基準となるＩＤ。ボーナスのシーケンスと重複しないようにしている。
	public const int SEPARATE_ID = 10000;

	// ドロップ確率の分母を1000固定で使用する。
	public const int FIXED_DROPED_PERCENT = 1000;

	// 全体のレイヤー数
	public const int NUM_LAYER = 20;

	// １つのレイヤー内のマップ数
	public const int NUM_LAYER_MAP = 5;

	// アイテムの種類
	public enum ItemType
	{
		Unit = 0,			// ユニット		
		Jewel,				// ジュエル
		Jenny,				// ジェニー
		Fp,					// スタミナ
		NorGem,				// ノーマルジェム
		RareGem,			// レアジェム
		SpGem,				// 激レアジェム
        AuraBook,           // オーラブック

		/// <summary>
		/// Max is 8, one past AuraBook, and equals the entry count of SPRITE_TREASURE_ICON.
		/// </summary>
		Max,
	}

    /// <summary>
    /// Indexed by ItemType value, with eight entries.
    /// </summary>
    private static readonly string[] SPRITE_TREASURE_ICON =
    {
        string.Empty,                       // ユニット
        string.Empty,                       // ジュエル
        "Treasure_Jenny",                   // ジェニー
        "MissionMarker_friend",             // フレンドP
        "MissionMarker_Normaljewel",        // 通常ジュエル
        "Treasure_Rarejewel",               // レアジェム
        "MissionMarker_specialjewel",       // スペシャルジュエル
        "Treasure_CommonSense",             // オーラブック
    };

    /// <summary>
    /// Indexed by the unit's type, thirteen entries, with index 0 empty.
    /// </summary>
    private static readonly string[] SPRITE_TREASURE_UNIT_ICON =
    {
        string.Empty,                    // 空
        "Treasure_Chara",                // ★１
        "Treasure_Chara",                // ★２
        "Treasure_Chara",                // ★３
        "Treasure_Chara",                // ★４
        "Treasure_Chara",                // ★５
        "Treasure_Chara",                // ★６
        "Treasure_Chocorobo",            // チョコ
        "Treasure_kakusei",              // アルカ
        "Treasure_kakusei",              // イルミ
        "MissionMarker_ren",            // キルア
        "MissionMarker_hatsu",            // ゴン
        "MissionMarker_ten",             // クラピカ
    };

    // IDからアイテムの種類に変換
    public static ItemType ConvFromIdToItemType(int id)
    {
        // Integer division by 10000: id 20005 gives 2, Jenny. The cast is unchecked, so ids of
        // 80000 and above give values past AuraBook.
        int type = id / SEPARATE_ID;
        return (ItemType)type;
    }

    // 宝箱アイコンのスプライト名を取得
    public static string GetTreasureIconSpriteName(int itemId, int bonusId)
    {
        ItemType itemType = ConvFromIdToItemType(itemId);
        if (itemType == ItemType.Unit)
        {
            GlobalObject globalObject = GlobalObject.instance;
            // Without the global object no unit can be looked up, so an empty name is returned.
            if (globalObject == null)
            {
                return string.Empty;
            }
            var unit = globalObject.GetUnit(bonusId);
            // Unit types outside 0 to 12 are clamped to the nearest end, so type 20 uses the last
            // entry.
            int unitIndex = UnityEngine.Mathf.Clamp(unit.type, 0, SPRITE_TREASURE_UNIT_ICON.Length - 1);
            return SPRITE_TREASURE_UNIT_ICON[unitIndex];
        }
        // Type values past AuraBook are clamped to 7 and share its icon.
        int index = UnityEngine.Mathf.Clamp((int)itemType, 0, SPRITE_TREASURE_ICON.Length - 1);
        return SPRITE_TREASURE_ICON[index];
    }

    // ダンジョンの種類
    public enum DungeonType
    {
		Normal = 0,						// 通常ダンジョン

		Max,
	}

	// アイテム出現場所のパターン
	public enum AppearPattern
	{
		RandomAll = 0,					// 出したドロップデータ内の全てのアイテムが出現するパターン
		RandomOne,						// 出したドロップデータ内の１つのアイテムが出現するパターン
		ProbOne,						// 出したドロップデータ内の確率を使用してアイテムが１つ出現するパターン
		Max
	}
}

// トレジャーハンターマスターパラメータ
[System.Serializable]
public class MasterParam
{
    public ParamRule m_Rule;
    public ParamDropItem m_DropItem;
    public ParamSummonFriend m_SummonFriend;

    public static string GetAssetBinDir()
    {
        return "Assets/ImportAssets/TreasureHunterDataBin/";
    }
    public static string GetBinSaveName()
    {
        // Directory plus file name; GetBinName instead has no directory prefix or extension.
        return GetAssetBinDir() + "Param.bytes";
    }
    public static string GetBinName()
    {
        return "TreasureHunterDataBin/Param";
    }
}

	public class ParamInfo
	{
	    private MasterParam m_ParamData;

		public void Unload()
		{
                        m_ParamData = null;
                }
		
        public void SetParamData(MasterParam paramData)
		{
            m_ParamData = paramData;
                }
                
        public string GetRuleString()
        {
            // Returns a new string instance and throws if no parameters have been set.
            return string.Copy(m_ParamData.m_Rule.m_RuleString);
        }

        /// <summary>
        /// アイテムの一覧を生成(フィールド用)
        /// </summary>
        public List<MapItemData> CreateMapItemData(int layer, int maxLayer)
        {
            // Progress is the layer's share of maxLayer on the 0-100 scale passed to Exponent, for
            // example 19/20 gives 95 and 20/20 gives 100. A maxLayer of 0 divides by zero in float.
            int progress = UnityEngine.Mathf.FloorToInt((float)layer * 100f / (float)maxLayer);
            var list = new List<MapItemData>();
            // Items keep their content order, and each one is evaluated independently against the
            // same progress.
            foreach (var item in m_ParamData.m_DropItem.m_Contents)
            {
                int exponent = GetDropRate(item.m_DropRate, progress);
                // An item whose rate is zero or less at this progress gets no map entry.
                if (exponent <= 0) continue;
                // The three int fields are cast directly to MapItem enums with no range check.
                list.Add(new MapItemData(
                    exponent,
                    (MapItem.MainType)item.m_DropMainType,
                    (MapItem.Type)item.m_DropSubType,
                    (MapItem.Item)item.m_DropItem,
                    item.m_DropValue));
            }
            return list;
        }

        // 指数を計算
        private static int GetDropRate ( ExponentParam ep, int progress )
        {
            // Builds a new curve on every call from the item's s, e and p values; the result
            // decides whether and how strongly the item appears.
            Exponent exp = new Exponent
                (
                    ep.s,
                    ep.e,
                    100,
                    ep.p,
                    1,
                    1,                      // layer は１で固定
                    true
                );

            var value = exp.GetValue(progress);     // 1000基準％の値を取得

            return value;
        }

                // 助っ人ポイントパラメータ
        public IParamSummonFriend GetParamSummonFriend()
                {
            // Exposed only through its interface.
            return m_ParamData.m_SummonFriend;
                }
    }
}
