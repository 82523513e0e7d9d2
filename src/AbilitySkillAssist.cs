/*
 * Turns ability skill scripts into single effect records and renders them as sprite names and
 * Japanese explanation text. CreateAssists splits a script on '/' and builds one instance per
 * non-empty element through MakeAbilitySkillAssist. That method reads an optional type/attribute
 * mask before an apostrophe, a key looked up in paramKeys, and a number after '*', '+' or '-';
 * only instances left enabled are kept. The Param order is shared by paramKeys and paramNames, and
 * the Condition order by the condition tables, so these must change together. Display helpers
 * combine value, condition and target into a sentence, and Import/Export carry the raw script and
 * condition fields so an instance can be rebuilt by parsing again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// One instance holds one parsed effect; when the script element cannot be parsed, its fields keep
/// their defaults and enabled stays false.
/// </summary>
public class AbilitySkillAssist
{
    /// <summary>
    /// Each value's number is its index in paramKeys and paramNames. MakeAbilitySkillAssist casts
    /// the matching paramKeys index straight to Param, so inserting a value here without inserting
    /// a key and a name at the same position shifts every lookup.
    /// </summary>
    public enum Param
    {
        Atk,          // x倍に
        Def,          // x増減する
        Asp,
        Rsp,
        Range,
        Speed,
        Hp,
        Msp,
        LAtk,
        LDef,
        DisablePoison,
        DisableParalysis,
        DisableKnockback,
        DoubleSkillPoint,
        CostCut,      // xコストカット
        StunHp,
        StunAtk,
        BoostSp,      // xM＋スタート
        BoostItem,    // xアップ（回復）
        Drop,         // xアップ（ドロップ）
        AddHp,
        AddAtk,
        ResistPoison, // xで計算
        ResistParalysis, // xで計算
        StunTime,     // x秒増減する
        DisableCurse,
        DisableAspDown,
        DisableDefDown,
        DisableRangeDown,
        DisableAllParamDown,
        DisableAllDisease,
        SuperCompensation,
        AllAttack,
        GemDrop,     // xアップ（ジュエル）
        Critical,    // xM（クリティカル）
        DisableHate,
        DisableSeal,
        AllHeal,
        LimitPointUp,
        ResistAllParam, // xで計算
        DisableStun,
        DisableSpdDown,
        ResistStun,     // xで計算
        ResistStunAdd,  // x秒増減する
        EnableSupport,
    }

    /// <summary>
    /// Cast from the integer condition of an AbilitySkill without a range check; the number is also
    /// the index into conditionNameTable and conditionSpriteNames.
    /// </summary>
    public enum Condition
    {
        None,
        SelfHpOver,
        SelfHpUnder,
        PartnerHpOver,
        PartnerHpUnder,
        AttackerCount,
        DefenderCount,
        MapTime,
        Partner,
        PartnerAlive,
        PartnerDead,
    }

    /// <summary>
    /// Stored and exported with each assist; none of the methods here branch on it.
    /// </summary>
    public enum Limited
    {
        None,
        ToBoss,
        MapHeal,
    }

    /// <summary>
    /// Becomes true only at the end of a successful parse or for an empty script; CreateAssists
    /// drops instances left false, and the explanation methods return an error string for them.
    /// </summary>
    public bool enabled = false;
    /// <summary>
    /// Letter n of the alphabet in the mask sets bit n ('A' sets bit 1, 'Z' sets bit 26), so
    /// parsing never sets bit 0; -1 sets every bit and is used when the script gives no mask.
    /// </summary>
    public int typeMask;
    /// <summary>
    /// Digits '1' to '9' set bits 1 to 9; like typeMask, it becomes -1 when the mask names neither
    /// letters nor digits.
    /// </summary>
    public int attrMask;
    public Param param;
    /// <summary>
    /// The number after the operator, negated when the element contains '-' anywhere; it is zero
    /// for params that take no value.
    /// </summary>
    public float value;
    /// <summary>
    /// Full element text this instance was parsed from; Export writes it back so Import can parse
    /// it again.
    /// </summary>
    public string script;
    public Condition condition;
    /// <summary>
    /// Its meaning depends on condition, as GetConditionText shows: a percentage, a count, a number
    /// of seconds or a key into the units dictionary.
    /// </summary>
    public int conditionParam;
    /// <summary>
    /// Upper bound of a count range for the two count conditions; zero means a single exact count.
    /// </summary>
    public int conditionParam2;
    public Limited limited;

    /// <summary>
    /// Reads the script and condition fields from an ability record; the casts do not check that
    /// the integers are valid enum values.
    /// </summary>
    public AbilitySkillAssist( AbilitySkill ability )
    {
        MakeAbilitySkillAssist( ability.script, (Condition)ability.condition, ability.conditionParam, ability.conditionParam2, (Limited)ability.limited );
    }

    public AbilitySkillAssist( string script, Condition condition, int param1, int param2, Limited limited )
    {
        MakeAbilitySkillAssist( script, condition, param1, param2, limited );
    }

    /// <summary>
    /// Matched exactly and case-sensitively against the text between the apostrophe and the
    /// operator; the matching index becomes the Param value.
    /// </summary>
    public static string[] paramKeys = new string[] {
        "ATK",
        "DEF",
        "ASP",
        "RSP",
        "RNG",
        "SPD",
        "HP",
        "MSP",
        "LATK",
        "LDEF",
        "DPOISON",
        "DPARALYZE",
        "DKNOCKBACK",
        "DOUBLESP",
        "COSTCUT",
        "STUNHP",
        "STUNATK",
        "BOOSTSP",
        "BOOSTITEM",
        "DROP",
        "ADDHP",
        "ADDATK",
        "RPOISON",
        "RPARALYZE",
        "STUNTIME",
        "DCURSE",
        "DASPDOWN",
        "DDEFDOWN",
        "DRNGDOWN",
        "DPARAMDOWN",
        "DDISEASE",
        "SUPERCOMP",
        "ALLATTACK",
        "GEMDROP",
        "CRITICAL",
        "DHATE",
        "DSEAL",
        "ALLHEAL",
        "LPUP",
        "RPARAMDOWN",
        "DSTUN",
        "DSPDDOWN",
        "RSTUN",
        "RSTUNADD",
        "ESUPPORT",
    };

    /// <summary>
    /// Display name for each Param, read by (int)param in GetAbilitySkillExplanationJP.
    /// </summary>
    public static string[] paramNames = new string[] {
        "攻撃力",
        "防御力",
        "攻撃速度",
        "回復速度",
        "射程",
        "移動速度",
        "HP",
        "MSP",
        "攻撃",
        "防御",
        "毒を無効化",
        "麻痺を無効化",
        "吹っ飛びを無効化",
        "獲得SPを2倍に",
        "デッキコスト",
        "スタンHP",
        "スタン攻撃力",
        "開始時SP",
        "回復アイテム効果",
        "ドロップ率",
        "HP",
        "攻撃力",
        "毒のダメージ",
        "麻痺",
        "スタン時間",
        "呪いを無効化",
        "攻撃速度ダウンを無効化",
        "防御力ダウンを無効化",
        "射程ダウンを無効化",
        "パラメータダウンを無効化",
        "状態異常を無効化",
        "マップクリア時にHP",
        "通常攻撃を全体化",
        "宝石ドロップ率",
        "クリティカル率",
        "挑発を無効化",
        "封印を無効化",
        "回復を全体化",
        "チームの獲得リミットポイント",
        "パラメータダウン",
        "スタンを無効化",
        "移動速度ダウンを無効化",
        "スタン時間",
        "スタン時間",
        "サポートスキルを常時有効化",
    };

    /// <summary>
    /// Each value indexes spriteNames; Count gives the number of icons and has no sprite of its
    /// own.
    /// </summary>
    public enum IconType
    {
        HpUp,
        AtkUp,
        SpeedUp,
        RangeUp,
        RecoverUp,
        FighterKiller,
        SniperKiller,
        TankerKiller,
        WizardKiller,
        HealerKiller,
        LoadKiller,
        FighterDef,
        SniperDef,
        TankerDef,
        WizardDef,
        HealerDef,
        LoadDef,
        PoisonDef,
        ParalyzeDef,
        KnockbackDef,
        StunHpUp,
        StunAtkUp,
        CostCut,
        BoostSp,
        DoubleSp,
        BoostItem,
        BoostDrop,
        RPoison,
        RParalyze,
        StunTime,
        CurseDef,
        DefenceUp,
        MoveSpeedUp,
        SuperComp,
        GemDrop,
        AttackAll,
        Critical,
        AbnormalStateDef,
        HealAll,
        ParamDownDef,
        SealDef,
        LpUp,
        HpDownDef,
        AtkDownDef,
        AspDownDef,
        RangeDownDef,
        RspDownDef,
        DefDef,
        SpdDownDef,
        StunDef,
        EnableSupport,
        Count
    }

    /// <summary>
    /// One sprite name for each IconType before Count, in enum order.
    /// </summary>
    private static string[] spriteNames = new string[]{
        "Ability01_HpUp",
        "Ability02_AttackUp",
        "Ability03_SpeedUp",
        "Ability04_RangeUp",
        "Ability05_HeartUp",
        "Ability06_FighterKiller",
        "Ability07_SniperKiller",
        "Ability08_TankerKiller",
        "Ability09_WizardKiller",
        "Ability10_HealerKiller",
        "Ability11_LordKiller",
        "Ability12_FighterTaisei",
        "Ability13_SniperTaisei",
        "Ability14_TankerTaisei",
        "Ability15_WizardTaisei",
        "Ability16_HealerTaisei",
        "Ability17_LordTaisei",
        "Ability18_PoisonNo",
        "Ability19_PalsyNo",
        "Ability20_FlyNo",
        "Ability21_StanTaisei",
        "Ability22_StanUp",
        "Ability23_CostCut",
        "Ability24_SpBoost",
        "Ability25_SpIncrease",
        "Ability26_HealIncrease",
        "Ability27_ItemDrop",
        "Ability28_PoisonDown",
        "Ability29_PalsyShort",
        "Ability30_FlyLong",
        "Ability31_CurseNo",
        "Ability32_DefendUp",
        "Ability33_MoveSpeedUp",
        "Ability34_HpUltraUp",
        "Ability35_JewelDrop",
        "Ability36_AttackAll",
        "Ability37_Criticall",
        "Ability38_AllNo",
        "Ability39_HeartAll",
        "Ability40_ParaDown",
        "Ability41_SealedNo",
        "Ability42_LimitPointUp",
        "Ability43_HpDownNo",
        "Ability44_AttackDownNo",
        "Ability45_SpeedDownNo",
        "Ability46_RangeDownNo",
        "Ability47_HeartDownNo",
        "Ability48_DefendDownNo",
        "Ability49_MoveSpeedDownNo",
        "Ability50_StanNo",
        "Ability58_Sskill_anytime",
    };

    /// <summary>
    /// One label for each IconType before Count, in the same order as spriteNames.
    /// </summary>
    public static string[] iconNameTable = new string[] {
        "ＨＰアップ",
        "攻撃アップ",
        "速さアップ",
        "射程アップ",
        "回復アップ",

        "ファイターキラー",
        "スナイパーキラー",
        "タンカーキラー",
        "ウィザードキラー",
        "ヒーラーキラー",
        "ロードキラー",

        "ファイター耐性",
        "スナイパー耐性",
        "タンカー耐性",
        "ウィザード耐性",
        "ヒーラー耐性",
        "ロード耐性",

        "毒無効",
        "麻痺無効",
        "吹っ飛び耐性",
        "スタン耐性",
        "スタンアップ",

        "コストカット",
        "ＳＰブースト",
        "ＳＰたまりやすい",
        "回復アイテム倍加",
        "アイテムドロップ",
        "毒ダメージ軽減",
        "麻痺時間減少",
        "スタン時間延長",
        "呪い無効",

        "防御アップ",
        "移動速度UP",
        "超回復",
        "宝石ドロップアップ",
        "全体攻撃",
        "クリティカル",
        "状態異常無効",
        "全体回復",
        "パラメータダウン無効",
        "封印無効",
        "リミットポイントアップ",

        "HPダウン無効",
        "攻撃力ダウン無効",
        "攻撃速度ダウン無効",
        "射程ダウン無効",
        "回復ダウン無効",
        "防御力ダウン無効",
        "移動速度ダウン無効",
        "スタン無効",

        "サポートスキル有効",
    };

    /// <summary>
    /// One label for each Condition value in enum order, so it can be indexed by (int)condition.
    /// </summary>
    public static string[] conditionNameTable = new string[] {
        "条件なし",
        "後衛HPがｘ％以上（未使用）",
        "後衛HPがｘ％以下（未使用）",
        "前衛HPがｘ％以上（未使用）",
        "前衛HPがｘ％以下（未使用）",
        "敵がｘ体（未使用）",
        "味方がｘ体（未使用）",
        "マップ開始ｘ秒（未使用）",
        "前衛がｘ（未使用）",
        "相方が戦闘可能",
        "相方が戦闘不可能",
    };

    /// <summary>
    /// One label for each Limited value in enum order.
    /// </summary>
    public static string[] limitedNameTable = new string[] {
        "限定なし",
        "ボスに対して",
        "ﾏｯﾌﾟHP回復無効",
    };

    /// <summary>
    /// Read only through the clamped GetConditionSpriteName overloads; the empty first entry means
    /// Condition.None shows no sprite.
    /// </summary>
    private static string[] conditionSpriteNames = new string[]
    {
        "",
        "caution",
        "caution",
        "caution",
        "caution",
        "caution",
        "caution",
        "caution",
        "caution",
        "AbilityRule2_PartnerAlive",
        "AbilityRule1_PartnerDeath",
    };

    /// <summary>
    /// Parallel to frameTypeColors: frame types 0 and 1 use the same index in both tables.
    /// </summary>
    public static string[] frameTypeNameTable = new string[] {
        "ノーマル",
        "ダブル",
    };

    /// <summary>
    /// White for frame type 0 and yellow for 1; GetFrameColor clamps, so any type above 1 also gets
    /// yellow and any negative type gets white.
    /// </summary>
    public static Color[] frameTypeColors = new Color[] {
        new Color( 1,1,1 ),
        new Color( 1,1,0 ),
    };

    /// <summary>
    /// The index is not clamped, so IconType.Count or an out-of-range cast throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static string GetIconSpriteMainName( IconType iconType )
    {
        int index = (int)iconType;
        return spriteNames[index];
    }

    /// <summary>
    /// With check set, levels below 1 give an empty name and higher levels are clamped to 9, giving
    /// names that end in 01 to 09. Without check, the level is appended as it is, so 12 gives a
    /// name ending in 012.
    /// </summary>
    public static string GetIconSpriteRareName( int iconLevel, bool check )
    {
        if ( check ) {
            if ( iconLevel < 1 ) {
                return string.Empty;
            }

            iconLevel = Mathf.Clamp( iconLevel, 1, 9 );
        }

        return "Ability_rare0" + iconLevel.ToString();
    }

    public static string GetConditionSpriteName( Condition condition )
    {
        // Clamping maps negative values to the None entry and values past the table to the last
        // entry, so a bad cast never throws.
        int index = Mathf.Clamp( (int)condition, 0, conditionSpriteNames.Length - 1 );
        return conditionSpriteNames[index];
    }

    public static string GetConditionSpriteName( int condition )
    {
        // Same lookup for a raw integer; for example, 20 clamps to index 10, the last entry.
        int index = Mathf.Clamp( condition, 0, conditionSpriteNames.Length - 1 );
        return conditionSpriteNames[index];
    }

    /// <summary>
    /// True for every condition except None, including out-of-range values above it.
    /// </summary>
    public bool HasCondition{ get{ return (int)condition > 0; } }

    public static Color GetFrameColor( int frameType )
    {
        int colorIndex = Mathf.Clamp( frameType, 0, frameTypeColors.Length - 1 );
        return frameTypeColors[colorIndex];
    }

    public static string GetFrameSpriteName( int frameType )
    {
        // Every frame type gets the same sprite; only GetFrameColor varies by type.
        return "ability_Outframe";
    }

    /// <summary>
    /// Chooses a format by param: a signed addition, a percentage, a multiplier, or nothing for
    /// switch-like params. For example, Def with -5 gives "-5", Def with 3 gives "+3", and Atk with
    /// 1.5 falls to the default multiplier wording "1.5倍に".
    /// </summary>
    public string GetParamValueText()
    {
        string valueText;
        switch ( param )
        {
          // 符号付き加算
          case Param.Def:
          case Param.Asp:
          case Param.Rsp:
          case Param.Range:
          case Param.Speed:
          case Param.LDef:
          case Param.StunHp:
          case Param.StunAtk:
          case Param.AddHp:
          case Param.AddAtk:
          case Param.ResistParalysis:
          case Param.StunTime:
          case Param.ResistAllParam:
          case Param.ResistStunAdd:
            // A negative value prints its magnitude after an explicit '-', so the sign appears
            // once; zero takes the '+' branch.
            if ( value >= 0.0f ) {
                valueText = string.Format( "+{0}", value );
            }
            else {
                valueText = string.Format( "-{0}", -value );
            }
            break;

          // マイナス乗算
          case Param.CostCut:
            // Always shown as a reduction, whatever the sign: both 10 and -10 give "-10".
            valueText = string.Format( "-{0}", Mathf.Abs( value ) );
            break;

          // 数値
          case Param.LimitPointUp:
            // Uses the absolute value with a percent sign, so 5 and -5 both give "+5％".
            valueText = string.Format( "+{0}％", Mathf.Abs( value ) );
            break;

          // 文字列なし
          case Param.DisablePoison:
          case Param.DisableParalysis:
          case Param.DisableKnockback:
          case Param.DoubleSkillPoint:
          case Param.DisableCurse:
          case Param.DisableAspDown:
          case Param.DisableDefDown:
          case Param.DisableRangeDown:
          case Param.DisableAllParamDown:
          case Param.DisableAllDisease:
          case Param.AllAttack:
          case Param.DisableHate:
          case Param.DisableSeal:
          case Param.AllHeal:
          case Param.DisableStun:
          case Param.DisableSpdDown:
          case Param.EnableSupport:
            // These params carry no number.
            valueText = string.Empty;
            break;

          // 通常倍率（符号つき）
          case Param.BoostSp:
          case Param.SuperCompensation:
          case Param.Critical:
            if ( value >= 0.0f ) {
                // Signed percentage; for example, -20 gives "-20％".
                valueText = string.Format( "+{0}％", value );
            }
            else {
                valueText = string.Format( "-{0}％", -value );
            }
            break;

          // 倍率（符号無し）
          case Param.ResistStun:
            // Unsigned multiplier wording, so 0.5 gives "0.5倍に".
            valueText = string.Format( "{0}倍に", value );
            break;

          // 通常倍率
          default:
            valueText = string.Format( "{0}倍に", value );
            break;
        }
        return valueText;
    }

    /// <summary>
    /// Shorter form for deck icons. The additive group, which here also includes SuperCompensation,
    /// shows a signed number; every other param shows an 'x' prefix, so Atk with 1.5 gives "x1.5".
    /// </summary>
    public string GetParamValueTextAtDeckIcon()
    {
        string valueText;
        switch ( param )
        {
          // 符号付き加算
          case Param.Def:
          case Param.Asp:
          case Param.Rsp:
          case Param.Range:
          case Param.Speed:
          case Param.LDef:
          case Param.StunHp:
          case Param.StunAtk:
          case Param.AddHp:
          case Param.AddAtk:
          case Param.ResistParalysis:
          case Param.StunTime:
          case Param.ResistAllParam:
          case Param.ResistStunAdd:
          case Param.SuperCompensation:
            if ( value >= 0.0f ) {
                valueText = string.Format( "+{0}", value );
            }
            else {
                valueText = string.Format( "-{0}", -value );
            }
            break;

          // 通常倍率 + "x"
          default:
            valueText = string.Format( "x{0}", value );
            break;
        }
        return valueText;
    }

    public static List<AbilitySkillAssist> CreateAssists( Attacker attacker )
    {
        // Collects assists from the attacker unit's ability IDs, one ability for each level up to
        // abilityLevel.
        return CreateAssists( attacker.unit.abilityID, attacker.abilityLevel );
    }

    public static List<AbilitySkillAssist> CreateAssists( Defender defender )
    {
        // A sub character of a double pair takes its ability IDs from the unit that GlobalObject
        // returns for its own unit id through GetUnitFromPairId, but keeps its own abilityLevel.
        if ( defender.isDoubleCharacterSub ) {
            return CreateAssists( GlobalObject.instance.GetUnitFromPairId( defender.unit.id ).abilityID, defender.abilityLevel );
        }
        else {
            return CreateAssists( defender.unit.abilityID, defender.abilityLevel );
        }
    }

    public static List<AbilitySkillAssist> CreateAssists( MemberInfo memberInfo )
    {
        // The unit comes from GlobalObject.GetDoubleCharacterUnit rather than from memberInfo
        // itself; the level still comes from memberInfo.
        Unit unit = GlobalObject.instance.GetDoubleCharacterUnit( memberInfo );
        return CreateAssists( unit.abilityID, memberInfo.abilityLevel );
    }

    /// <summary>
    /// Splits the ability script on '/' and parses each piece with the ability's shared condition
    /// and limit. For example, "ATK*1.5/DPOISON" gives two assists with the same condition, and
    /// "ATK*1.5/" gives one, because empty pieces are skipped.
    /// </summary>
    public static List<AbilitySkillAssist> CreateAssists( AbilitySkill ability )
    {
        List<AbilitySkillAssist> assists = new List<AbilitySkillAssist>();

        string script = ability.script;
        Condition condition = (Condition)ability.condition;
        int conditionParam = ability.conditionParam;
        int conditionParam2 = ability.conditionParam2;
        Limited limited = (Limited)ability.limited;

        while ( true ) {
            string element;
            // Each pass cuts off the text up to the next '/' and keeps the rest for the next pass;
            // when no '/' remains, the whole remainder is the final element.
            var index = script.IndexOf( '/' );
            if ( index < 0 ) {
                element = script;
            }
            else {
                element = script.Substring( 0, index );
                script = script.Substring( index + 1 );
            }

            if ( element != string.Empty ) {
                var assist = new AbilitySkillAssist( element, condition, conditionParam, conditionParam2, limited );
                // Elements with an unknown key or a missing required value stay disabled and are
                // dropped without error.
                if ( assist.enabled ) {
                    assists.Add( assist );
                }
            }
            
            // The loop breaks only after handling the element, so the last piece, which has no '/'
            // after it, is still parsed.
            if ( index < 0 ) {
                break;
            }
        }

        return assists;
    }

    /// <summary>
    /// Reads the first abilityLevel entries of abilityID in order, so abilityLevel must not exceed
    /// the array length; 0 gives an empty list. IDs that GetAbilitySkill resolves to null are
    /// skipped, and assists from earlier slots come first.
    /// </summary>
    public static List<AbilitySkillAssist> CreateAssists( int[] abilityID, int abilityLevel )
    {
        var assists = new List<AbilitySkillAssist>();
        for ( int i = 0; i < abilityLevel; i++ ) {
            AbilitySkill ability = GlobalObject.instance.GetAbilitySkill( abilityID[ i ] );
            if ( ability == null ) {
                continue;
            }

            List<AbilitySkillAssist> ability_assists = AbilitySkillAssist.CreateAssists( ability );
            foreach ( AbilitySkillAssist assist in ability_assists ) {
                assists.Add( assist );
            }
        }

        return assists;
    }


    /// <summary>
    /// Same splitting as the AbilitySkill overload, for callers that already hold the script and
    /// condition values separately.
    /// </summary>
    public static List<AbilitySkillAssist> CreateAssists( string script, Condition condition, int param1, int param2, Limited limited )
    {
        List<AbilitySkillAssist> assists = new List<AbilitySkillAssist>();

        while ( true ) {
            string element;
            var index = script.IndexOf( '/' );
            if ( index < 0 ) {
                element = script;
            }
            else {
                element = script.Substring( 0, index );
                script = script.Substring( index + 1 );
            }

            if ( element != string.Empty ) {
                var assist = new AbilitySkillAssist( element, condition, param1, param2, limited );
                if ( assist.enabled ) {
                    assists.Add( assist );
                }
            }

            if ( index < 0 ) {
                break;
            }
        }

        return assists;
    }

    /// <summary>
    /// Element grammar is [mask']KEY[op number], where op is '*', '+' or '-'. For example,
    /// "A1'ATK*1.5" sets typeMask bit 1, attrMask bit 1, param Atk and value 1.5. Every early
    /// return below leaves enabled false.
    /// </summary>
    public void MakeAbilitySkillAssist( string script, Condition condition, int param1, int param2, Limited limited )
    {
        // An empty script gives an enabled assist with zero masks and the default param;
        // GetAbilitySkillExplanationJP returns empty text for it because of those zero masks.
        // Condition and limit are not stored in this case.
        if ( script == string.Empty ) {
            enabled = true;
            return;
        }

        int mul_index = script.IndexOf( '*' );
        int add_index = script.IndexOf( '+' );
        int sub_index = script.IndexOf( '-' );
        // The operator is whichever of the first '*', '+' and '-' comes last. With none found,
        // index stays -1, the whole text is the key and the value text is "0".
        int index = Mathf.Max( mul_index, add_index, sub_index );

        string mask_param = script;
        string val_param = "0";

        // スクリプト分解
        if ( index >= 0 ) {
            mask_param = script.Substring( 0, index );
            val_param = script.Substring( index + 1 );
        }

        string mask, param;
        // Text before the apostrophe is the mask; without an apostrophe the mask is empty and the
        // whole text is the key.
        int param_index = mask_param.IndexOf( '\'' );
        if ( param_index < 0 ) {
            mask = string.Empty;
            param = mask_param;
        }
        else {
            mask = mask_param.Substring( 0, param_index );
            param = mask_param.Substring( param_index + 1 );
        }

        // マスクビット作成
        int mask_index = 0;
        // Characters other than 'A'–'Z' and '1'–'9' are skipped, and a repeated character sets the
        // same bit again.
        while ( mask_index < mask.Length ) {
            char c = mask[mask_index++];

            // タイプ
            if ( 'A' <= c && c <= 'Z' ) {
                // The & 0x1f keeps the shift within 0–31; for 'A' to 'Z' it is 1 to 26.
                typeMask |= 1 << ( ( c - 'A' + 1 ) & 0x1f );
            }
            // 属性
            if ( '1' <= c && c <= '9' ) {
                attrMask |= 1 << ( ( c - '1' + 1 ) & 0x1f );
            }
        }

        // マスクが指定されていない場合全てを対象にする
        if ( typeMask == 0 && attrMask == 0 ) {
            // A new instance starts with both masks at zero, so zero here means the mask named
            // nothing; -1 sets every bit, which makes the effect apply to all types and
            // attributes.
            typeMask = -1;
            attrMask = -1;
        }

        // 技能種別検出
        this.param = (Param)( -1 );
        // The param was set to -1, which lies outside Param, just before this loop; the loop
        // replaces it with the index of the exact key match, so the order of the key table decides
        // the enum value.
        for ( int i = 0; i < paramKeys.Length; i++ ) {
            if ( paramKeys[i] == param ) {
                this.param = (Param)i;
                break;
            }
        }
        // 不明な技能種別は無効
        if ( (int)this.param < 0 ) {
            // Unknown key: the method returns before anything else is stored, so enabled stays
            // false.
            return;
        }

        // 値を持たない技能種別以外は値の指定が必須
        switch ( this.param ) {
          // These switch-like params may omit the operator; any other param without one is
          // rejected below.
          case Param.DisablePoison:
          case Param.DisableParalysis:
          case Param.DisableKnockback:
          case Param.DoubleSkillPoint:
          case Param.DisableCurse:
          case Param.DisableAspDown:
          case Param.DisableDefDown:
          case Param.DisableRangeDown:
          case Param.DisableAllParamDown:
          case Param.DisableAllDisease:
          case Param.AllAttack:
          case Param.DisableHate:
          case Param.DisableSeal:
          case Param.AllHeal:
          case Param.DisableStun:
          case Param.DisableSpdDown:
          case Param.EnableSupport:
            break;

          default:
            // index < 0 means no '*', '+' or '-' was found, so there is no value to read.
            if ( index < 0 ) {
                return;
            }
            break;
        }

        // パラメータ解析
        float sign = 0.0f;
        // sign accumulates the number, and minus is the weight of the next fractional digit, which
        // stays 0 until a '.' is seen. For "1.25": 1, then '.', then 1 + 0.1*2 = 1.2, then 1.2 +
        // 0.01*5 = 1.25. Other characters are ignored, so "1a5" reads as 15.
        float minus = 0.0f;
        for ( int i = 0; i < val_param.Length; i++ ) {
            if ( '0' <= val_param[i] && val_param[i] <= '9' ) {
                int val = val_param[i] - '0';
                if ( minus == 0.0f ) {
                    sign = sign * 10.0f + val;
                }
                else {
                    sign = sign + minus * val;
                    minus *= 0.1f;
                }
            }
            else if ( val_param[i] == '.' ) {
                minus = 0.1f;
            }
        }
        // '-' はマイナス符号扱い
        if ( sub_index >= 0 ) {
            // Negation depends on '-' appearing anywhere in the element, not on its position; for
            // example, "SPD-2" gives -2.
            sign = -sign;
        }
        value = sign;
        // Stores the whole element, not just the value text, so Export can reproduce the input.
        this.script = string.Copy( script );

        // 発動条件
        this.condition = condition;
        this.conditionParam = param1;
        this.conditionParam2 = param2;

        // 使用場所の限定
        this.limited = limited;

        // Reached only after the key and any required value are found; apart from the empty-script
        // branch, this is the only place that enables the assist.
        enabled = true;
    }


    public static string GetConditionText( int conditionType, int param1, int param2, Dictionary<int, Unit> units )
    {
        // The cast is not checked; an integer outside Condition matches no case and gives empty
        // text.
        return GetConditionText( (Condition)conditionType, param1, param2, units );
    }


    /// <summary>
    /// Builds the condition clause from the two params; None and unmatched values give empty text,
    /// which the explanation then leaves out.
    /// </summary>
    public static string GetConditionText( Condition conditionType, int param1, int param2, Dictionary<int, Unit> units )
    {
        string condition = string.Empty;
        switch ( conditionType ) {
          case Condition.None:
            break;

          case Condition.SelfHpOver:
            condition = string.Format( "後衛HPが{0}%以上の時", param1 );
            break;

          case Condition.SelfHpUnder:
            condition = string.Format( "後衛HPが{0}%以下の時", param1 );
            break;

          case Condition.PartnerHpOver:
            condition = string.Format( "前衛HPが{0}%以上の時", param1 );
            break;

          case Condition.PartnerHpUnder:
            condition = string.Format( "前衛HPが{0}%以下の時", param1 );
            break;

          case Condition.AttackerCount:
            // A param2 of zero means an exact count; otherwise param1 and param2 are shown as a
            // range, so 2 and 4 give "2～4".
            if ( param2 == 0 ) {
                condition = string.Format( "敵が{0}体の時", param1 );
            }
            else {
                condition = string.Format( "敵が{0}～{1}体の時", param1, param2 );
            }
            break;

          case Condition.DefenderCount:
            if ( param2 == 0 ) {
                condition = string.Format( "味方が{0}体の時", param1 );
            }
            else {
                condition = string.Format( "味方が{0}～{1}体の時", param1, param2 );
            }
            break;

          case Condition.MapTime:
            condition = string.Format( "マップ開始{0}秒まで", param1 );
            break;

          case Condition.Partner:
            // units is read only in this case, so it can be null for every other condition. A
            // missing key leaves the text empty, and a key that maps to null shows "???" in place
            // of the name.
            if ( units.ContainsKey( param1 ) ) {
                Unit partner = units[param1];
                if ( partner != null ) {
                    condition = string.Format( "前衛が{0}の時", partner.nameJP );
                }
                else {
                    condition = string.Format( "前衛が{0}の時", "???" );
                }
            }
            break;

          case Condition.PartnerAlive:
            condition = "相方が戦闘可能の時";
            break;

          case Condition.PartnerDead:
            condition = "相方が戦闘不可能の時";
            break;
        }

        return condition;
    }

    /// <summary>
    /// Joins an optional condition clause ending in '、', an optional target clause from
    /// MakeFilterText ending in 'への', and a sentence chosen by param. For example, an Atk assist
    /// with value 1.5 and no condition ends in the Atk name, 'を', '1.5倍に' and 'する'.
    /// </summary>
    public string GetAbilitySkillExplanationJP( PlayerParamInfo playerParamInfo, Dictionary<int,Unit> units )
    {
        if ( !enabled ) {
            return "スクリプトエラー";
        }

        // Parsing leaves both masks at zero only for an empty script, and such an assist has
        // nothing to describe.
        if ( typeMask == 0 && attrMask == 0 ) {
            return string.Empty;
        }

        // 文字列構築
        string explanation = string.Empty;

        // 条件
        string conditionText = AbilitySkillAssist.GetConditionText( condition, conditionParam, conditionParam2, units );

        // 適用対象
        string target = playerParamInfo.MakeFilterText( typeMask, attrMask );

        // 能力名
        string abilityName = paramNames[(int)param];

        // パラメータ変化
        string valueText = GetParamValueText();

        // Each clause is added only when it is non-empty, so a None condition with an empty filter
        // gives just the sentence.
        if ( conditionText != string.Empty ) {
            explanation = conditionText + "、";
        }
        if ( target != string.Empty ) {
            explanation = explanation + target + "への";
        }

        string text;

        switch ( param ) {
          // 特殊文字列の場合
          case Param.DisablePoison:
          case Param.DisableParalysis:
          case Param.DisableKnockback:
          case Param.DoubleSkillPoint:
          case Param.DisableCurse:
          case Param.DisableAspDown:
          case Param.DisableDefDown:
          case Param.DisableRangeDown:
          case Param.DisableAllParamDown:
          case Param.DisableAllDisease:
          case Param.AllAttack:
          case Param.DisableHate:
          case Param.DisableSeal:
          case Param.AllHeal:
          case Param.DisableStun:
          case Param.DisableSpdDown:
          case Param.EnableSupport:
            text = string.Format( "{1}する", explanation, abilityName, valueText );
            break;

          case Param.ResistParalysis:
          case Param.StunTime:
          case Param.ResistAllParam:
          case Param.ResistStunAdd:
            int value;
            // The signed text from GetParamValueText is read back as an integer. Zero or less
            // picks the shortening wording and a positive value the lengthening wording, and the
            // magnitude is shown. For example, StunTime 2 gives "+2", which parses as 2, so the
            // time is lengthened by 2 seconds.
            int.TryParse( valueText, out value );
            if ( value <= 0 ) {
                text = string.Format( "{1}を{2}秒間短くする", explanation, abilityName, Mathf.Abs( value ) );
            }
            else {
                text = string.Format( "{1}を{2}秒間長くする", explanation, abilityName, Mathf.Abs( value ) );
            }
            break;

          case Param.SuperCompensation:
            // Recovery wording with the signed percentage text; for example, 30 gives "+30％".
            text = string.Format( "{0}{1}を{2}回復する", explanation, abilityName, valueText );
            break;

          default:
            // Every other param: the clauses, the name, 'を', the value text and 'する'.
            text = string.Format( "{0}{1}を{2}する", explanation, abilityName, valueText );
            break;
        }
        return text;
    }

    public string GetAbilitySkillExplanationUS( PlayerParamInfo playerParamInfo )
    {
        if ( !enabled ) {
            return "Script Error";
        }

        return "Not implemented";
    }

    public static bool IsAssistable( AbilitySkillAssist assist, Unit unit )
    {
        return true;
    }

    public static AbilitySkillAssist Import( AbilitySkillParam assist )
    {
        // Rebuilds an assist by parsing the stored script again, so masks, param and value are
        // worked out anew rather than copied.
        return new AbilitySkillAssist( assist.script, assist.condition, assist.conditionParam, assist.conditionParam2, assist.limited );
    }

    public AbilitySkillParam Export()
    {
        var param = new AbilitySkillParam();
        // Assists that returned before the end of parsing, including the empty-script one, have a
        // null script. It is written as empty, and importing empty text gives an enabled assist
        // with zero masks.
        param.script = script != null ? string.Copy( script ) : string.Empty;
        param.condition = condition;
        param.conditionParam = conditionParam;
        param.conditionParam2 = conditionParam2;
        param.limited = limited;
        return param;
    }
}
