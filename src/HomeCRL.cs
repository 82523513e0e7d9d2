/// <summary>
/// Static home-screen lookups: sprite-name constants and limits, arrays that map numeric unit and
/// reward codes to sprite names, and enums used by the arena, deck and biscuit-gem screens. Most
/// getters clamp the incoming code into the array's range, so an unknown code falls back to the
/// first or last entry instead of throwing. The two enum-keyed biscuit getters index directly
/// without clamping. The attribute getters take 1-based codes and subtract one first. The type
/// getters index the raw code, which is why their tables carry a padding entry at index 0.
/// </summary>
public static class HomeCRL
{
    public const string MARKER_SPRITE = "Marker";
    public const string MARKER_SPRITE_EMPTY = "MarkerEmpty";

    public const string FAVORITE_SPRITE_ON = "CharaFont_1";
    public const string FAVORITE_SPRITE_OFF = "CharaFont_2";

    public const int StartBonusItemId = 10000;
    public const int MaxTradeGemShop = 99;

    public const int MaxUnits = 4;		// 編成できるユニットの最大の数。
    public const int InvalidUnitId =  -1;
    public const int InvalidUnitLv = -1;

    // ユニット
    private static string[] attrLSpriteNames = new string[]
    {
        "Nen1_Ky",
        "Nen2_He",
        "Nen3_Ho",
        "Nen4_Gu",
        "Nen5_So",
        "Nen6_To",
        "Nen7_Mu"
    };
    
    private static string[] attrLIconSpriteNames = new string[]
    {
        "IconNen1Ky",
        "IconNen2He",
        "IconNen3Ho",
        "IconNen4Gu",
        "IconNen5So",
        "IconNen6To",
        "IconNen7Mu"
    };

    private static string[] typeSpriteNames = new string[]
    {
        "Type1_Fighter",  // typeは1始まりなので、ダミーデータを0番目に持つ
        "Type1_Fighter",
        "Type2_Sniper",
        "Type3_Tanker",
        "Type4_Healer",
        "Type5_Wizard",
        "Type6_Lord",
        "Type8_KG",
        "Type9_UP",
        "Type10_kyokugen",
        "Type12_SkillUp",
        "Type13_AbilityUp",
        "Type14_Boost",
    };
    
    private static string[] doubleTypeSpriteNames = new string[]
    {
        "Type1_Fighter",  // typeは1始まりなので、ダミーデータを0番目に持つ
        "Type1_Fighter",
        "Type15_double"
    };

    /// <summary>
    /// Indexed by BiscuitGemType; the three entries match Normal, Rare and Special in order.
    /// </summary>
    private static string[] biscuitGemSpriteName = new string[]
    {
        "bisuke_jewel01",
        "bisuke_jewel02",
        "bisuke_jewel03",
    };

    /// <summary>
    /// Positions follow BiscuitGemCategory: Card, Fp, Jenny, Jewel, AuraBook.
    /// </summary>
    private static string[] biscuitCategorySpriteName = new string[]
    {
        string.Empty,
        "FPIcon",
        "JennyIcon",
        "JewelIcon_1",
        string.Empty,
    };

    /// <summary>
    /// Indexed by BisuictGemAttent order: None, Limited, Sale.
    /// </summary>
    private static string[] biscuitGemAttentSpriteName = new string[]
    {
        string.Empty,
        "bisuke_01gentei",
        "bisuke_02sale",
    };

    private static string[] bonusIdSpriteName = new string[]
    {
        "JewelIcon_1",
        "JennyIcon",
        "FPIcon",
        "bisuke_jewelhi01",
        "bisuke_jewelhi02",
        "bisuke_jewelhi03",
        "CommIcon",
        "CommonsenseIcon",
        "BoxIcon",
        "CommIcon",
    };

    public static string GetNenSpriteName(int type)
    {
        // Example: type 1 becomes index 0 (Nen1_Ky). Zero or negatives clamp to 0, and 9 becomes
        // 8, which clamps to 6 (Nen7_Mu).
        type = UnityEngine.Mathf.Clamp(--type, 0, attrLSpriteNames.Length - 1);
        return attrLSpriteNames[type];
    }

    public static string GetNenName(int type)
    {
        type = UnityEngine.Mathf.Clamp(--type, 0, attrLSpriteNames.Length - 1);
        // Relies on the TEXT_ID entries from Nen1_Ky onward being consecutive and in the same order
        // as attrLSpriteNames.
        return HomeStringWrapper.GetString((HomeStringWrapper.TEXT_ID)((int)HomeStringWrapper.TEXT_ID.Nen1_Ky + type));
    }

    public static string GetNenIconSpriteName(int type)
    {
        type = UnityEngine.Mathf.Clamp(--type, 0, attrLIconSpriteNames.Length - 1);
        return attrLIconSpriteNames[type];
    }

    public static string GetTypeSpriteName(int type)
    {
        // There is no decrement here. Index 0 is padding, so 0 and negatives give the same sprite
        // as 1, and codes past the end take the last entry.
        type = UnityEngine.Mathf.Clamp(type, 0, typeSpriteNames.Length - 1);
        return typeSpriteNames[type];
    }

    public static string GetDoubleTypeSpriteName(int doubleType)
    {
        doubleType = UnityEngine.Mathf.Clamp(doubleType, 0, doubleTypeSpriteNames.Length - 1);
        return doubleTypeSpriteNames[doubleType];
    }

    public static string GetDoubleCharacterSpriteName()
    {
        // Index 2 is the double marker, the only entry in doubleTypeSpriteNames that is not
        // padding.
        return doubleTypeSpriteNames[2];
    }

    // Spriteプロパティ付きのGemIconを取得
    public static string GetBiscuitGemSpriteName(HomeCRL.BiscuitGemType gemType)
    {
        // Not clamped: passing Max or any value outside 0 to 2 throws IndexOutOfRangeException.
        return biscuitGemSpriteName[(int)gemType];
    }

    // 宝玉の枚数表示と付加情報色
    public static string GetBiscuitGemNum(int num, string colorTag)
    {
        // The colour tag sits right before the number so it tints the count. Example: num 12000
        // with no GlobalObject gives × followed by colorTag and 9999.
        return string.Format("×{0}{1}", colorTag, UnityEngine.Mathf.Min(num, MaxBiscuitGem()));
    }

    // 最大宝玉数
    private static int MaxBiscuitGem()
    {
        // Cap used when GlobalObject.instance is null; otherwise the player's maxBiscuitGem
        // applies.
        int num = 9999;

        GlobalObject goj = GlobalObject.instance;
        if (goj != null) {
            num = goj.playerParamInfo.maxBiscuitGem;
        }

        return num;
    }

    // ビスケット宝玉の種別sprite名を取得
    public static string GetBiscuitCategorySpriteName(BiscuitGemCategory categoryType)
    {
        // Indexed by enum value without clamping. Card and AuraBook hold string.Empty, so those
        // categories yield no sprite name.
        return biscuitCategorySpriteName[(int)categoryType];
    }

    public static string GetBiscuitAttentSpriteName(int attentType)
    {
        return biscuitGemAttentSpriteName[UnityEngine.Mathf.Clamp(attentType, 0, biscuitGemAttentSpriteName.Length -1)];
    }

    // 報酬付与アイコン
    public static string GetBonusSpriteName(int bonusId)
    {
        // Entries follow BonusId order: Jewel, Jenny, Fp, the three gem grades, Unit, AuraBook,
        // MultipleItems, None. BonusId.Max (10) clamps to the last entry.
        return bonusIdSpriteName[UnityEngine.Mathf.Clamp(bonusId, 0, bonusIdSpriteName.Length -1)];
    }
    
    /// <summary>
    /// アリーナ報酬のタイプ。
    /// </summary>
    public enum ArenaRewardType : int
    {
        Floor,
        Ranking,

        /// <summary>
        /// Max equals the number of reward types (2), so it can serve as an array size or loop
        /// bound.
        /// </summary>
        Max,
    };
    
    /// <summary>
    /// アリーナのランキングで表示する情報
    /// </summary>
    public enum ArenaRankingView
    {
        General,
        Friend,
        Record,
        History,
    };
    
    /// <summary>
    /// アリーナのボーナス表示の選択タイプ。
    /// </summary>
    public enum ArenaSubjectType
    {
        Bonus,

        Max,
    };
    
    /// <summary>
    /// デッキタイプ
    /// 各デッキクラスで使用する
    /// </summary>
    public enum DeckType
    {
        Mission,
        Arena,
        
        Max
    };

    // ビスケット宝玉の種別
    public enum BiscuitGemType
    {
        Normal, // Spriteが返ってくる
        Rare,
        Special,
        Max
    };

    // ビスケット宝玉のカテゴリ
    public enum BiscuitGemCategory
    {
        Card, // このカテゴリは結果画面での表示用、Spriteは返ってこない。
        Fp,
        Jenny,
        Jewel,
        AuraBook, 
    };

    // ビスケット宝玉の備考。
    public enum BisuictGemAttent
    {
        None,
        Limited,
        Sale,
        Max
    };

    // ボーナスの種類
    public enum BonusId
    {
        Jewel,       // ジュエル
        Jenny,       // ジェニー
        Fp,          // FP
        NorGem,      // ビスケット宝玉(normal)
        RareGem,     // ビスケット宝玉(rare)
        SpGem,       // ビスケット宝玉(sp)
        Unit,        // ユニット
        AuraBook,    // オーラブック
        MultipleItems,  // ひとつのメッセージにまとめた複数取得アイテム
        None,        // Itemが含まれなくてメッセージだけのアイテム用
        Max
    };
}
