/*
 * Reflection status effect: the filter decides which incoming skills bounce back, and two scales
 * split damage and push-away power between the holder and the caster. Settings come either from
 * saved text "Filter/targetScale/casterScale" with fractional scales, or from a script "reflect
 * <filter> [targetPercent] [casterPercent]". Callers first ask one of the CanReflect methods, then
 * use the GetDamage and GetPushAwayPower methods for the split amounts. Static helpers classify
 * any skill script by its lowercased first word, choosing icons and building explanation text.
 */
using System;

using UnityEngine;

public class SkillEffectReflect : SkillEffect
{
    // 反射対象
    public Filter filter;

    /// <summary>
    /// The first three members cover whole categories and the rest cover single effects. Names
    /// ending in Up match stat-lowering changes, because CanReflectParamChange accepts only loss
    /// changes.
    /// </summary>
    public enum Filter
    {
        TypeAttack,
        TypeDisease,
        TypeParamDown,
        Paralyze,
        Poison,
        Curse,
        Seal,
        HpUp,
        MspUp,
        AtkUp,
        DefUp,
        AspUp,
        RngUp,
        SpdUp,
    }

    /// <summary>
    /// 自身が受けるダメージのスケール
    /// </summary>
    float damageToTargetScale = 0.0f;

    /// <summary>
    /// 攻撃者に与えるダメージのスケール
    /// </summary>
    float damageToCasterScale = 1.0f;

    /// <summary>
    /// Builds a bare instance holding the field defaults, target 0 and caster 1, which
    /// MakeExplanation fills through TryMakeParams without needing a skill.
    /// </summary>
    SkillEffectReflect()
    {
        
    }

    /// <summary>
    /// SkillEffectParamから生成するコンストラクタ。
    /// 
    /// パラメータ文字列は、 {Filter}/{damageToTargetScale}/{damageToCasterScale} 。
    /// </summary>
    /// <param name="sep"></param>
    public SkillEffectReflect(SkillEffectParam sep) : base(sep)
    {
        // Empty entries are dropped, so "TypeAttack//0/1" still yields three words. Fewer than
        // three words, an unknown filter name or a non-float scale throws.
        string[] words = sep.paramText.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

        this.filter = (Filter)Enum.Parse(typeof(Filter), words[0]);

        damageToTargetScale = float.Parse(words[1]);
        damageToCasterScale = float.Parse(words[2]);
    }

    /// <summary>
    /// The script is split on single spaces: word 0 is the command, word 1 the filter name, and
    /// optional words 2 and 3 are whole percents.
    /// </summary>
    public SkillEffectReflect(Skill skill, int frame) : base(skill, frame)
    {
        var words = skill.script.Split(' ');
        MakeParams(this, words);
    }


    /// <summary>
    /// For example, "reflect TypeAttack 30" sets target 0.30 and, with no word 3, caster 1 - 0.30 =
    /// 0.70. "reflect Poison" leaves target unchanged (0 on a new instance), so caster becomes 1.
    /// "reflect TypeAttack 50 100" sets 0.50 and 1.00 independently. "30.5" throws in int.Parse,
    /// and so does a script with only a command word.
    /// </summary>
    static void MakeParams(SkillEffectReflect instance, string[] commands)
    {
        instance.filter = Enum<Filter>.SafeParse(commands[1], Filter.TypeAttack);
        if(commands.IsValidIndex(2))
        {
            instance.damageToTargetScale = int.Parse(commands[2]) * 0.01f;
        }
        if(commands.IsValidIndex(3))
        {
            instance.damageToCasterScale = int.Parse(commands[3]) * 0.01f;
        }
        else
        {
            instance.damageToCasterScale = 1 - instance.damageToTargetScale;
        }
    }
    /// <summary>
    /// Any exception gives false, but fields assigned before the failing step keep their new
    /// values. For example, the filter stays set when word 2 is not an integer.
    /// </summary>
    public static bool TryMakeParams(SkillEffectReflect instance, string[] commands)
    {
        try
        {
            MakeParams(instance, commands);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Writes fractional scales in the layout the SkillEffectParam constructor reads, not the whole
    /// percents used by the script form.
    /// </summary>
    public override string ExportParam()
    {
        return filter.ToString() + "/" + damageToTargetScale.ToString() + "/" + damageToCasterScale.ToString();
    }

    /// <summary>
    /// Every stat-lowering filter shares the TypeDisease icon name; a value outside the enum gives
    /// an empty string.
    /// </summary>
    public string GetStatusIconName()
    {
        switch (filter)
        {
            case Filter.TypeAttack:
                return "iconCounter1_Attack_s";
            case Filter.TypeDisease:
                return "iconCounter2_Change_s";
            case Filter.Paralyze:
                return "iconCounter4_Paralysis_s";
            case Filter.Poison:
                return "iconCounter3_Poison_s";
            case Filter.Curse:
                return "iconCounter5_Curse_s";
            case Filter.Seal:
                return "iconCounter6_Sealed_s";
            case Filter.TypeParamDown:
            case Filter.HpUp:
            case Filter.MspUp:
            case Filter.AtkUp:
            case Filter.DefUp:
            case Filter.AspUp:
            case Filter.RngUp:
            case Filter.SpdUp:
                return "iconCounter2_Change_s";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Supplies the Japanese category word used in both explanation strings. Up-named filters are
    /// worded as the matching decrease, and an undefined value gives question marks.
    /// </summary>
    static string FilterToExplanationText(Filter filter)
    {
        switch (filter)
        {
            case Filter.TypeAttack:
                return "攻撃系";
            case Filter.TypeDisease:
                return "状態異常系";
            case Filter.TypeParamDown:
                return "低下系";
            case Filter.Paralyze:
                return "麻痺";
            case Filter.Poison:
                return "毒";
            case Filter.Curse:
                return "呪い";
            case Filter.Seal:
                return "封印";
            case Filter.HpUp:
                return "HP低下";
            case Filter.MspUp:
                return "SP低下";
            case Filter.AtkUp:
                return "攻撃力低下";
            case Filter.DefUp:
                return "防御力低下";
            case Filter.AspUp:
                return "攻撃速度低下";
            case Filter.RngUp:
                return "射程低下";
            case Filter.SpdUp:
                return "移動速度低下";
            default:
                return "?????";
        }
    }
    /// <summary>
    /// On a parse error, the text is still built from whatever was set plus the defaults, and is
    /// then marked as an error. Passing "{0}" as an argument keeps a literal {0} placeholder in the
    /// sentence for a later string.Format. effectExplanation also starts with a {0} placeholder.
    /// </summary>
    public static void MakeExplanation(string[] words, ref string explanation, ref string effectExplanation)
    {
        var reflect = new SkillEffectReflect();
        var isError = TryMakeParams(reflect, words) == false;

        var filterString = FilterToExplanationText(reflect.filter);
        // Only attack reflection states percentages; other filters name the reflected skill type
        // without amounts.
        if (reflect.filter == Filter.TypeAttack)
        {
            // When the holder keeps no share, only the reflected percent is shown, so "reflect
            // TypeAttack" gives 100. "reflect TypeAttack 30" takes the other branch and shows 30
            // and 70.
            if (reflect.damageToTargetScale == 0.0f)
            {
                explanation += string.Format("は{0}受けた{1}スキルのダメージを{2}％反射する", "{0}", filterString, Mathf.RoundToInt(reflect.damageToCasterScale * 100));
            }
            else
            {
                explanation += string.Format("は{0}受けた{1}スキルのダメージを{2}％を受け{3}％を反射する", "{0}", filterString, 
                    Mathf.RoundToInt(reflect.damageToTargetScale * 100),
                    Mathf.RoundToInt(reflect.damageToCasterScale * 100));
            }
        }
        else
        {
            explanation += string.Format("は{0}受けた{1}スキルを反射する", "{0}", filterString);
        }

        // The error marker goes in front of the whole string, including any text the caller passed
        // in.
        if (isError)
        {
            explanation = "[文法エラー]" + explanation;
        }

        effectExplanation = "{0}秒間 " + filterString + "反射！";
    }

    /// <summary>
    /// Groups Paralyze, Poison, Curse and Seal under Disease, and every stat filter under
    /// ParamDown.
    /// </summary>
    public SkillEffectType GetSkillEffectType()
    {
        switch (filter)
        {
            case Filter.TypeAttack:
                return SkillEffectType.Attack;
            case Filter.TypeDisease:
            case Filter.Paralyze:
            case Filter.Poison:
            case Filter.Curse:
            case Filter.Seal:
                return SkillEffectType.Disease;
            case Filter.TypeParamDown:
            case Filter.HpUp:
            case Filter.MspUp:
            case Filter.AtkUp:
            case Filter.DefUp:
            case Filter.AspUp:
            case Filter.RngUp:
            case Filter.SpdUp:
                return SkillEffectType.ParamDown;
            default:
                return SkillEffectType.None;
        }
    }


    /// <summary>
    /// 状態異常スキルからの呪いなどを反射できるかどうか。
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    public bool CanReflectDisease(Skill skill)
    {
        var words = skill.script.Split(' ');
        var command = words[0].ToLower();
        switch (filter)
        {
            case Filter.TypeDisease:
                return IsTypeDisease(command);
            case Filter.Poison:
                return command == "poison";
            case Filter.Paralyze:
                return command == "paralyze";
            case Filter.Curse:
                return command == "curse";
            case Filter.Seal:
                return command == "seal";
            default:
                return false;
        }
    }

    /// <summary>
    /// 攻撃を反射できるかどうか。
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    public bool CanReflectAttack(SkillAttack skill)
    {
        if (filter == Filter.TypeAttack)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 能力下降スキルからのデバフを反射できるかどうか。
    /// </summary>
    /// <param name="skillParamChange"></param>
    /// <returns></returns>
    public bool CanReflectParamChange(ISkillParamChange skillParamChange)
    {
        if (skillParamChange.IsLoss() == false)
        {
            return false;
        }

        // TypeParamDown accepts any loss, and each single stat filter requires the matching
        // concrete class. Filters without a case, such as HpUp and MspUp, return false.
        switch (filter)
        {
            case Filter.TypeParamDown:
                return true;
            case Filter.AtkUp:
                return skillParamChange is SkillAtkUp;
            case Filter.DefUp:
                return skillParamChange is SkillDefUp;
            case Filter.AspUp:
                return skillParamChange is SkillAspUp;
            case Filter.RngUp:
                return skillParamChange is SkillRngUp;
            case Filter.SpdUp:
                return skillParamChange is SkillSpdUp;
        }
        return false;
    }


    static bool IsTypeAttack(string command)
    {
        return (command == "attack" || command == "armorpiace" || command == "damage");
    }
    static bool IsTypeDisease(string command)
    {
        return (command == "poison" || command == "paralyze" || command == "curse" || command == "seal");
    }
    /// <summary>
    /// A command counts as lowering when its value is negative. "spheal -20" and "spheal -20%" are
    /// down, and so is "atkup x0.5", whose multiplier is below 1. "spdup -15" is down because of
    /// the leading minus, and defup is checked in both forms. The multiplier and sign checks
    /// swallow exceptions and stay false, but a spheal without an integer value throws.
    /// </summary>
    static bool IsTypeParamDown(string command, Skill skill)
    {
        var isDown = false;
        if (command == "spheal")
        {
            var words = skill.script.Split(' ');
            if (skill.script.IndexOf("%") < 0)
            {
                int spValue = int.Parse(words[1]);
                if (spValue < 0)
                {
                    isDown = true;
                }
            }
            else
            {
                int spPercent = int.Parse(words[1].Substring(0, words[1].IndexOf('%')));
                if (spPercent < 0)
                {
                    isDown = true;
                }
            }
        }
        if (command == "atkup" || command == "hpup" || command == "defup")
        {
            var words = skill.script.Split(' ');
            try
            {
                // x4とかなら倍率指定。1未満なら減少。
                if (words[1][0] == 'x')
                {
                    var baseValue = float.Parse(words[1].Substring(1));
                    if (baseValue < 1.0f)
                    {
                        isDown = true;
                    }
                }
            }
            catch { }
        }
        if (command == "defup" || command == "aspup" || command == "rspup" || command == "rngup" || command == "spdup")
        {
            var words = skill.script.Split(' ');
            try
            {
                // -15とかなら減少。
                if (words[1][0] == '-')
                {
                    isDown = true;
                }
            }
            catch { }
        }

        return isDown;
    }

    /// <summary>
    /// Mirrors IsTypeParamDown: heal, regenerate, revive and cure are always up. spheal is up at
    /// zero or above, a multiplier of 1 or more is up, and so is a leading plus. An unsigned value
    /// such as "spdup 15" is neither up nor down.
    /// </summary>
    static bool IsTypeParamUp(string command, Skill skill)
    {
        var isUp = false;
        if (command == "heal" || command == "regenerate" || command == "revive" || command == "cure")
        {
            isUp = true;
        }
        else if (command == "spheal")
        {
            var words = skill.script.Split(' ');
            if (skill.script.IndexOf("%") < 0)
            {
                int spValue = int.Parse(words[1]);
                if (spValue >= 0)
                {
                    isUp = true;
                }
            }
            else
            {
                int spPercent = int.Parse(words[1].Substring(0, words[1].IndexOf('%')));
                if (spPercent >= 0)
                {
                    isUp = true;
                }
            }
        }
        if (command == "atkup" || command == "hpup" || command == "defup")
        {
            var words = skill.script.Split(' ');
            try
            {
                // x4とかなら倍率指定。1以上なら上昇。
                if (words[1][0] == 'x')
                {
                    var baseValue = float.Parse(words[1].Substring(1));
                    if (baseValue >= 1.0f)
                    {
                        isUp = true;
                    }
                }
            }
            catch { }
        }
        if (command == "defup" || command == "aspup" || command == "rspup" || command == "rngup" || command == "spdup")
        {
            var words = skill.script.Split(' ');
            try
            {
                // +15とかなら上昇。
                if (words[1][0] == '+')
                {
                    isUp = true;
                }
            }
            catch { }
        }

        return isUp;
    }

    
    static bool IsTypeRange(string command)
    {
        return command == "rangeattack";
    }


    /// <summary>
    /// ParamUp, ReflectNormal and Range come only from GetIconTypeInternal, that is, for
    /// non-reflect scripts.
    /// </summary>
    public enum IconType
    {
        None,
        Attack,
        ParamDown,
        Poison,
        Paralyze,
        Curse,
        Seal,
        ParamUp,
        ReflectNormal,
        Range,
    }
    /// <summary>
    /// アイコン種類判定。
    /// 
    /// reflectスキルの場合は、 reflect typeParamDown の感じで、種類を書くと吉。
    /// </summary>
    /// <param name="skill"></param>
    /// <param name="isReflector">アイコンに反射(緑色)を出す場合はtrueを返す</param>
    /// <returns></returns>
    public static IconType GetIconType(Skill skill, out bool isReflector)
    {
        // For reflect scripts, isReflector is true and the icon comes from word 1, the filter
        // name; a reflect script without that word throws.
        var words = skill.script.Split(' ');
        if (words.Length <= 0)
        {
            isReflector = false;
            return IconType.None;
        }
        var commandWord = words[0].ToLower();
        if (commandWord == "reflect")
        {
            var subType = words[1].ToLower();
            isReflector = true;
            return GetIconTypeInternalBySubType(subType, skill.series);
        }
        else
        {
            isReflector = false;
            return GetIconTypeInternal(commandWord, skill);
        }
    }
    /// <summary>
    /// Checks run in order and the first match wins. A stat command with an unsigned value matches
    /// none of them and ends as None.
    /// </summary>
    static IconType GetIconTypeInternal(string command, Skill skill)
    {
        command = command.ToLower();
        if (IsTypeAttack(command))
            return IconType.Attack;
        if (IsTypeParamDown(command, skill))
            return IconType.ParamDown;
        if (IsTypeParamUp(command, skill))
            return IconType.ParamUp;
        if (command == "poison")
            return IconType.Poison;
        if (command == "paralyze")
            return IconType.Paralyze;
        if (command == "curse")
            return IconType.Curse;
        if (command == "seal")
            return IconType.Seal;
        if (command == "reflectnormal")
            return IconType.ReflectNormal;
        if (IsTypeRange(command))
            return IconType.Range;
        return IconType.None;
    }
    /// <summary>
    /// Only six sub-type names are recognised; others, such as typedisease or the single stat
    /// filters, give None.
    /// </summary>
    static IconType GetIconTypeInternalBySubType(string command, int series)
    {
        command = command.ToLower();
        if (command == "typeattack")
            return IconType.Attack;
        if (command == "typeparamdown")
            return IconType.ParamDown;
        if (command == "poison")
            return IconType.Poison;
        if (command == "paralyze")
            return IconType.Paralyze;
        if (command == "curse")
            return IconType.Curse;
        if (command == "seal")
            return IconType.Seal;
        return IconType.None;
    }

    #region 反射/被反射の計算

    public enum SkillEffectType
    {
        None,
        Attack,
        Disease,
        ParamDown,
    }

    /// <summary>
    /// 元のダメージに対して、施術者に与えるダメージを取得する。必ず <see cref="CanReflectDisease(Skill)"/> or <see cref="CanReflectAttack(SkillAttack)"/> してから使うようにしてください。
    /// </summary>
    /// <param name="damageAmount"></param>
    /// <returns></returns>
    public int GetDamageToCaster(int damageAmount)
    {
        return (int)(damageAmount * this.damageToCasterScale);
    }
    /// <summary>
    /// 元のダメージに対して、被反射者に与えるダメージを取得する。必ず <see cref="CanReflectDisease(Skill)"/> or <see cref="CanReflectAttack(SkillAttack)"/> してから使うようにしてください。
    /// </summary>
    /// <param name="damageAmount"></param>
    /// <returns></returns>
    public int GetDamageToTarget(int damageAmount)
    {
        return (int)(damageAmount * this.damageToTargetScale);
    }
    /// <summary>
    /// Push-away power is split with the same two scales as damage and truncated the same way.
    /// </summary>
    public int GetPushAwayPowerToCaster(int pushAwayPower)
    {
        return (int)(pushAwayPower * this.damageToCasterScale);
    }
    public int GetPushAwayPowerToTarget(int pushAwayPower)
    {
        return (int)(pushAwayPower * this.damageToTargetScale);
    }

    #endregion
}
