/*
 * Applies a skill's script to its targets during battle. ApplySkill clears the caster's copy-skill
 * id, gathers targets through GetSkillTargets, and runs ApplySkillInternal once for the main
 * script. When a second script exists, it runs ApplySkillInternal again against the same targets.
 * ApplySkillInternal branches on the first word of the space-separated script: attack and
 * armorpierce advance one call at a time and can report unfinished, and every other kind returns
 * finished, most acting only when phaseSkillStateTime equals FirstSkillStateTime. ApplyAutoSkill
 * forces that first state around ApplySkill and ExecSkill and then resets it to 0. The remaining
 * helpers filter targets by bitmask, extend effect durations, place rising labels and tick skill
 * effects each fixed update.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/* 戦闘中の管理を行うクラス */
public partial class Manager : MonoBehaviour {
    /* スキル適用すよ */
    private bool ApplySkillInternal( Chara skillChara, List<SkillTarget> targets, Skill skill, int skillCoop, bool isSecond, SkillEffect.AutoType isAuto ) {
        // Starts true, so every script kind except attack and armorpierce reports completion
        // straight away; only that branch can leave it false.
        bool isFinish = true;
        // From here on `skill` is the second skill, so skillParam, script parsing and every effect
        // built below use the second skill's data.
        if( isSecond ) {
            skill = skill.SecondSkill();
        }

        // The attenuation functions stay null outside the arena, so SkillParam is built without
        // them; in the arena they point at the arena phase and rate attenuation methods.
        Func<Skill,string[],float> attenPhaseFunc = null;
        Func<Skill, string[], float> attenRateFunc = null;
        if( isArena == true ) {
            attenPhaseFunc = ApplyArenaAttenuationPhase;
            attenRateFunc = ApplyArenaAttenuationRate;
        }
        SkillParam skillParam = new SkillParam( skillChara, skill, skillCoop, attenPhaseFunc, attenRateFunc );
        // The script is split on single spaces. Its lowercased first word picks the case, and the
        // whole array goes to parsers such as SkillAttack, SkillDamage and SkillDisease. A first
        // word that matches no case does nothing, and the method returns true.
        string[] skillScript = skill.script.Split(' ');
        switch( skillScript[0].ToLower() ) {
        case "attack":
        case "armorpierce":
            // An attack stays unfinished by default, so the caller keeps calling it; it becomes
            // finished only when the hit sequence ends further down.
            isFinish = false; // フレーム進行を行わない
            // The frame counter is read before it is incremented, so hits land on calls where the
            // old value is a multiple of hitInterval. For example, if the counter starts at 0 and
            // hitInterval is 3, hits land on the 1st, 4th and 7th calls.
            int attackFrame = skillChara.AttackFrame;
            skillChara.AddAttackFrame(1);
            if( attackFrame % hitInterval == 0 ) {
                var skillAttack = new SkillAttack( skillScript );
                int attackCount = 0;
                foreach( SkillTarget target in targets ) {
                    // Dead targets take no damage and do not count toward attackCount.
                    if( target.chara.isAlive == false ) continue;
                    AttackHit hit = CalculateSkillDamage( skillChara, target.chara, skillAttack, skillParam.skillApplyRatio );
                    int damage = 0;
                    AttackResult result;
                    if (isArena == true) {
                        // In the arena both caster and target are cast to Defender. Both paths
                        // pass the caster's current skillHitCount as the hit index, but they pass
                        // different boolean flags.
                        result = AttackOpponent((Defender)skillChara, (Defender)target.chara, hit, skillAttack, skillChara.skillHitCount, true, false, isAuto);
                        damage = result.damage;
                    } else {
                        result = AttackChara(skillChara, target.chara, hit, skillAttack, skillChara.skillHitCount, false, true, isAuto: isAuto);
                        damage = result.damage;
                    }
                    // Damage is credited to the caster and the skill-attack event is sent only
                    // when the hit was not reflected.
                    if( result.IsFlag( AttackResult.Flags.Reflected ) == false ) {
                        skillChara.AddSkillDamage( target.chara, damage );
                        SendEventSkillAttack( skillChara );
                    }
                    // Only targets still alive after this hit are counted, so attackCount reaches
                    // 0 once every target has died.
                    if( target.chara.isAlive ) {
                        ++attackCount;
                    }
                }
                // The order of the || checks matters: ++skillHitCount runs only when the attack is
                // not the Damage type and some target survived. For example, if skillHitCount
                // starts at 0 and unit.hit is 3, the third qualifying hit raises it to 3 and ends
                // the sequence.
                if( skillAttack.attackType == SkillAttack.AttackType.Damage || attackCount == 0 || ++skillChara.skillHitCount == skillChara.unit.hit ) {
                    // ダメージスキルか、ヒット数を超えたなら終了
                    isFinish = true;
                    // When the sequence ends, a caster for which IsStartAttack is true is moved on
                    // to the Attack2 phase.
                    if( skillChara.IsStartAttack() ) {
                        skillChara.ConnectPhase( Chara.Phase.Attack2 );
                    }
                }
            }
            // The resist effect for targets with DisableKnockback is shown once, on the first
            // state time, whether or not a hit landed on that call.
            if (phaseSkillStateTime == FirstSkillStateTime) {
                foreach( SkillTarget target in targets ) {
                    if( target.chara.IsAttribute( Chara.AssistParam.Attribute.DisableKnockback ) == false ) continue;
                    CreateResistEffect( target.chara );
                }
            }
            break;
        case "damage": // ダメージ
            // Like most cases below, this acts only when phaseSkillStateTime equals
            // FirstSkillStateTime; on any other call it does nothing and the method returns true.
            if( phaseSkillStateTime == FirstSkillStateTime ) {
                var damage = new SkillDamage( skillScript );
                foreach( SkillTarget target in targets ) {
                    if( target.chara.isAlive == false ) continue;
                    AttackHit hit = CalculateSkillDamage( skillChara, target.chara, damage, skillParam.skillApplyRatio );
                    int fixedDamage = 0;
                    AttackResult result;
                    if (isArena == true) {
                        // A damage script is a single hit, so the hit index is always 1.
                        result = AttackOpponent((Defender)skillChara, (Defender)target.chara, hit, damage, 1, true, false, isAuto);
                        fixedDamage = result.damage;
                    } else {
                        result = AttackChara(skillChara, target.chara, hit, damage, 1, false, true, isAuto: isAuto);
                        fixedDamage = result.damage;
                    }
                    if( result.IsFlag( AttackResult.Flags.Reflected ) == false ) {
                        // Unlike the attack case, which passes the caster, this event carries the
                        // target and the damage dealt.
                        SendEventSkillAttack( target.chara, fixedDamage );
                    }
                }
                if( skillChara != null && skillChara.IsStartAttack() ) {
                    skillChara.ConnectPhase( Chara.Phase.Attack2 );
                }
            }
            break;
        case "poison":
        case "paralyze":
        case "curse":
        case "seal":
        case "stun":
            if( phaseSkillStateTime == FirstSkillStateTime ) {
                var effectTargets = new List<SkillTarget>();
                var disease = new SkillDisease( skillScript, false );
                var percent = 0.0f;
                if( skillChara != null ) {
                    // The script's last word and the caster's HP as a percentage go to
                    // CommandChangeRate, which outputs an extra chance. With no caster, the extra
                    // stays 0.
                    SkillCommandExecute.CommandChangeRate( skillScript[skillScript.Length - 1], skillChara.HpRatio * 100, out percent );
                }
                // Final chance = base + extra, rounded and clamped to 0..100. For example, base 30
                // plus 12.6 gives RoundToInt(42.6) = 43, and base 90 plus 20 gives 100.
                disease.percent = Mathf.Clamp( Mathf.RoundToInt( disease.percent + percent ), 0, 100);
                foreach( SkillTarget target in targets ) {
                    // Only destroyed objects are skipped here, so a target that is not alive but
                    // still exists can still be processed.
                    if( target.chara.isDestroyObject == true ) continue;
                    // The keep time from SkillParam is in seconds and is converted to an int with
                    // FloatToInt before it is passed on.
                    AddSkillResult bResult = AddSkillDisease( skillChara, target.chara, skill, true, disease, isAuto, skillParam.FloatToInt( skillParam.skillKeepSec ) );
                    // Only Success adds the target to the event list. Resist shows nothing here,
                    // and Reflect plays the reflect visual on the target.
                    switch( bResult ) {
                    case AddSkillResult.Success:
                        effectTargets.Add( target );
                        break;
                    case AddSkillResult.Resist:
                        break;
                    case AddSkillResult.Reflect:
                        CreateReflectEffect( target.chara );
                        break;
                    }
                }
                // Sent once for the whole skill with the targets that succeeded, even when the
                // list is empty.
                SendEventSkillBadStatus( skillChara, effectTargets, disease );
            }
            break;
        case "hpup":
        case "mspup":
        case "atkup":
        case "defup":
        case "aspup":
        case "rspup":
        case "rngup":
        case "spdup":
            if( phaseSkillStateTime == FirstSkillStateTime ) {
                foreach( SkillTarget target in targets ) {
                    if( target.chara.isDestroyObject == true ) continue;
                    // A Resist or Reflect result only triggers a visual here; on Success,
                    // AddSkillParamChange has already handled the effect.
                    AddSkillResult bResult = AddSkillParamChange( skillChara, target.chara, skill, true, isSecond:isSecond, isAuto:isAuto );
                    switch( bResult ) {
                        case AddSkillResult.Resist:
                            CreateResistEffect( target.chara );
                            break;
                        case AddSkillResult.Reflect:
                            CreateReflectEffect( target.chara );
                            break;
                        case AddSkillResult.Success:
                            break;
                    }
                }
            }
            break;
        case "nodamage":
            if( phaseSkillStateTime == FirstSkillStateTime ) {
                foreach( SkillTarget target in targets ) {
                    if( target.chara.isDestroyObject == true ) continue;
                    // NoDamage effects are appended without removing existing ones of the same
                    // kind, so several can sit in the list at once; damagereturn below works the
                    // same way.
                    var e = new SkillEffectNoDamage( skill, skillParam.skillKeepFrame );
                    e.labelText = skillParam.GetSkillParamText( skill );
                    e._isAutoSkill = isAuto;
                    target.chara.skillEffects.Add( e );
                    CreateSkillEffectRiseLabel( target.chara, e, Chara.ParamType.Def, isSecond );
                }
            }
            break;
        case "damagereturn": // ダメージリターン
            if( phaseSkillStateTime == FirstSkillStateTime ) {
                foreach( SkillTarget target in targets ) {
                    if( target.chara.isDestroyObject == true ) continue;
                    var e = new SkillEffectDamageReturn( skill, skillParam.skillKeepFrame );
                    e.labelText = skillParam.GetSkillParamText( skill );
                    e._isAutoSkill = isAuto;
                    target.chara.skillEffects.Add( e );
                    CreateSkillEffectRiseLabel( target.chara, e, Chara.ParamType.Def, isSecond );
                }
            }
            break;
        // Several cases (heal, revive, dispel, both teleportations, maketrap, makewall) do nothing
        // here and return finished.
        case "heal": // 回復
            break;
        case "revive": // 蘇生
            break;
        case "cure":
            if( phaseSkillStateTime == FirstSkillStateTime ) {
                // Mask bits: 1 removes poison, 2 paralysis, 4 curse and 8 seal. For example, mask
                // 5 removes poison and curse effects and keeps paralysis effects.
                var cureSkill = new SkillCure( skillScript );
                foreach( SkillTarget target in targets ) {
                    if( target.chara.isDestroyObject == true ) continue;
                    var newSetSkills = new List<SkillEffect>();
                    bool cure = false;
                    // A new list is built and swapped in, instead of removing entries while
                    // enumerating skillEffects.
                    foreach( SkillEffect effect in target.chara.skillEffects ) {
                        if( ( cureSkill.mask & 1 ) != 0 && effect is SkillEffectPoison ) {
                            cure = true;
                        } else if( ( cureSkill.mask & 2 ) != 0 && effect.IsParalyzed() ) {
                            cure = true;
                        } else if( ( cureSkill.mask & 4 ) != 0 && effect.IsCursed() ) {
                            cure = true;
                        } else if( ( cureSkill.mask & 8 ) != 0 && effect.IsSkillSeal() ) {
                            cure = true;
                        } else {
                            newSetSkills.Add( effect );
                        }
                    }
                    target.chara.skillEffects = newSetSkills;
                    // The cure label appears only when at least one effect was actually removed.
                    if( cure == true ) {
                        CreateSkillEffectRiseLabel(target.chara, skillParam.GetSkillParamText(skill), Chara.ParamType.Hp, isSecond);
                    }
                }
            }
            break;
        case "dispel": // ディスペル
            break;
        case "teleportationa": // テレポテーション完全
            break;
        case "teleportationb": // テレポテーション半端
            break;
        case "copy":
            if( phaseSkillStateTime == FirstSkillStateTime ) {
                // Only the first target is used, so the list must hold at least one entry.
                if( targets[0].chara.isDestroyObject == true ) break;
                // A VIP resists. For a defender target, its unit's skillId becomes the caster's
                // copySkillId. Any other target leaves the -1 that ApplySkill set.
                if( targets[0].chara.IsVip == true ) {
                    CreateResistEffect( targets[0].chara );
                } else if( targets[0].isDefender == true ) {
                    skillChara.copySkillId = targets[0].chara.unit.skillId;
                }
            }
            break;
        case "regenerate":
            if (phaseSkillStateTime == FirstSkillStateTime) {
                foreach (SkillTarget target in targets) {
                    if (target.chara.isDestroyObject == true) continue;
                    // The regeneration percent is parsed from the script once per target and
                    // passed to the new effect.
                    var e = new SkillRegenerate(skillScript);
                    var es = new SkillEffectRegenerate(skill, skillParam.skillKeepFrame, e.percent);
                    es.labelText = skillParam.GetSkillParamText(skill);
                    es._isAutoSkill = isAuto;
                    target.chara.skillEffects.Add(es);
                    CreateSkillEffectRiseLabel(target.chara, es, Chara.ParamType.Hp, isSecond);
                }
            }
            break;
        case "hate":
            if( phaseSkillStateTime == FirstSkillStateTime ) {
                foreach( SkillTarget target in targets ) {
                    if( target.chara.isDestroyObject == true ) continue;
                    // A target with DisableHate gets only the resist visual. Otherwise, any hate
                    // effects it already has are filtered out of a copy of its list.
                    if( target.chara.IsAttribute( Chara.AssistParam.Attribute.DisableHate ) == false ) {
                        var gs = new List<SkillEffect>();
                        foreach( SkillEffect g in target.chara.skillEffects ) {
                            if( g is SkillEffectHate ) continue;
                            gs.Add( g );
                        }
                        // Only a caster that is not an attacker applies hate. For an attacker
                        // caster the filtered copy is discarded, so the target's existing hate
                        // effects stay.
                        if( skillChara.isAttacker == false ) {
                            var d = ( Defender )skillChara;
                            // The deck index is -1 when the casting defender has no deck icon.
                            var deckIndex = d.deckIcon != null ? d.deckIndex : -1;
                            var e = new SkillEffectHate( skill,skillParam.skillKeepFrame, deckIndex );
                            e.labelText = skillParam.GetSkillParamText( skill );
                            target.chara.skillEffects = gs;
                            target.chara.skillEffects.Add( e );
                            CreateSkillEffectRiseLabel( target.chara, e, Chara.ParamType.Hate, isSecond );
                        }
                    } else {
                        CreateResistEffect( target.chara );
                    }
                }
            }
            break;
        case "rangeattack":
            if( phaseSkillStateTime == FirstSkillStateTime ) {
                foreach( SkillTarget target in targets ) {
                    if( target.chara.isDestroyObject == true ) continue;
                    var e = new SkillEffectRangeAttack( skill, skillParam.skillKeepFrame );
                    e.labelText = skillParam.GetSkillParamText( skill );
                    e._isAutoSkill = isAuto;
                    target.chara.skillEffects.Add( e );
                    CreateSkillEffectRiseLabel( target.chara, e, Chara.ParamType.Atk, isSecond );
                }
            }
            break;
        case "reflectnormal":
            if( phaseSkillStateTime == FirstSkillStateTime ) {
                foreach( SkillTarget target in targets ) {
                    if( target.chara.isDestroyObject == true ) continue;
                    // A new ReflectNormal effect replaces any ReflectNormal the target already
                    // has, rather than stacking with it.
                    var gs = new List<SkillEffect>();
                    foreach( SkillEffect g in target.chara.skillEffects ) {
                        if( g is SkillEffectReflectNormal ) continue;
                        gs.Add( g );
                    }
                    var e = new SkillEffectReflectNormal( skill, skillParam.skillKeepFrame );
                    e.labelText = skillParam.GetSkillParamText( skill );
                    e._isAutoSkill = isAuto;
                    gs.Add( e );
                    target.chara.skillEffects = gs;
                    CreateSkillEffectRiseLabel( target.chara, e, Chara.ParamType.Def, isSecond );
                }
            }
            break;
        case "reflect":
            if (phaseSkillStateTime == FirstSkillStateTime) {
                foreach( SkillTarget target in targets ) {
                    if( target.chara.isDestroyObject == true ) continue;
                    var e = new SkillEffectReflect(skill, skillParam.skillKeepFrame);
                    e.labelText = skillParam.GetSkillParamText(skill);
                    e._isAutoSkill = isAuto;
                    bool special = false;
                    var type = SkillEffectReflect.SkillEffectType.None;
                    var newSkillEffects = new List<SkillEffect>();
                    // Attack, Disease and ParamDown reflects replace an existing reflect of the
                    // same type. Any other type leaves special false, and the effect is simply
                    // appended.
                    switch( e.GetSkillEffectType() ) {
                        case SkillEffectReflect.SkillEffectType.Attack:
                            special = true;
                            type = SkillEffectReflect.SkillEffectType.Attack;
                            break;
                        case SkillEffectReflect.SkillEffectType.Disease:
                            special = true;
                            type = SkillEffectReflect.SkillEffectType.Disease;
                            break;
                        case SkillEffectReflect.SkillEffectType.ParamDown:
                            special = true;
                            type = SkillEffectReflect.SkillEffectType.ParamDown;
                            break;
                    }
                    if( special == true ) {
                        // Only reflect effects of the matching type are dropped, so reflect
                        // effects of different types can coexist.
                        foreach( SkillEffect s in target.chara.skillEffects ) {
                            if( s is SkillEffectReflect ) {
                                var r_s = s as SkillEffectReflect;
                                if( r_s.GetSkillEffectType() == type ) continue;
                            }
                            newSkillEffects.Add( s );
                        }
                        target.chara.skillEffects = newSkillEffects;
                    }
                    target.chara.skillEffects.Add( e );
                    // This uses the text overload, which lacks the Map auto-skill check that the
                    // effect overload performs.
                    CreateSkillEffectRiseLabel(target.chara, e.labelText, Chara.ParamType.Def, isSecond);
                }
            }
            break;
        case "maketrap": // トラップ設置
            break;
        case "makewall": // 致命傷肩代わり壁
            break;
        case "absorb":
            if( phaseSkillStateTime == FirstSkillStateTime ) {
                foreach( SkillTarget target in targets ) {
                    if( target.chara.isDestroyObject == true ) continue;
                    // An existing absorb effect with the same attackType as the new one is
                    // replaced; absorb effects with other attack types are kept.
                    var e = new SkillEffectAbsorb( skill, skillParam.skillKeepFrame, skillScript );
                    var newSkillEffects = new List<SkillEffect>();
                    foreach( SkillEffect s in target.chara.skillEffects ) {
                        if( s is SkillEffectAbsorb ) {
                            var ab = s as SkillEffectAbsorb;
                            if( e.attackType == ab.attackType ) continue;
                        }
                        newSkillEffects.Add( s );

                    }
                    e.labelText = skillParam.GetSkillParamText( skill );
                    e._isAutoSkill = isAuto;
                    newSkillEffects.Add( e );
                    target.chara.skillEffects = newSkillEffects;
                    CreateSkillEffectRiseLabel( target.chara, e, Chara.ParamType.Hp, isSecond );
                }
            }
            break;
        }
        return isFinish;
    }

    /* スキル効果を重ね掛けして時間を伸ばすよ */
    void OverlapSkillEffect( SkillEffect skillEffect, int restFrame ) {
        // A negative restFrame is always written as-is. A non-negative one only ever extends the
        // duration: rest 100 with new 60 stays 100, new 150 becomes 150, and new -1 becomes -1.
        if( restFrame < 0 ) {
            skillEffect.restFrame = restFrame;
        } else {
            if( skillEffect.restFrame < restFrame ) {
                skillEffect.restFrame = restFrame;
            }
        }
    }
    
    /* 対象のタイプと属性に合っているか調べるよ */
    static bool IsSkillTarget( Defender defender, int typeMask, int attrMask = 0 ) {
        // Each bit of typeMask stands for one type. The primary type is checked first, then type2
        // unless it is 0. For example, type 2 and type2 5 with mask 32 fail on the primary type
        // but pass on type2 because bit 5 is set.
        if( ( typeMask & ( 1 << defender.type ) ) == 0 ) {
            if( defender.type2 == 0 || ( typeMask & ( 1 << defender.type2 ) ) == 0 ) {
                return false;
            }
        }
        // An attrMask of 0 applies no attribute filter; otherwise the defender's attr bit must be
        // set.
        if( attrMask != 0 ) {
            if( ( attrMask & ( 1 << defender.attr ) ) == 0 ) {
                return false;
            }
        }
        return true;
    }
    
    /* 対象のタイプと属性に合っているか調べるよ */
    static bool IsSkillTarget( Attacker attacker, int typeMask, int attrMask = 0 ) {
        // This attacker overload checks types only and ignores attrMask.
        if( ( typeMask & ( 1 << attacker.type ) ) == 0 ) {
            if( attacker.type2 == 0 || ( typeMask & ( 1 << attacker.type2 ) ) == 0 ) {
                return false;
            }
        }
        return true;
    }
    
    /* スキルの対象を調べるよ */
    List<SkillTarget> MakeSkillTarget( List<SkillTarget> targets, int typeMask, int attrMask ) {
        var filters = new List<SkillTarget>();
        foreach( SkillTarget target in targets ) {
            // A target that is neither a defender nor an attacker passes through unfiltered.
            if( target.isDefender == true && IsSkillTarget( target.defender, typeMask, attrMask ) == false ) continue;
            if( target.isAttacker == true && IsSkillTarget( target.attacker, typeMask, attrMask ) == false ) continue;
            filters.Add( target );
        }
        return filters;
    }
    
    /* スキルの情報初期設定するよ */
    void ApplyAutoSkill( Defender defender, Skill skill, SkillEffect.AutoType isAutoType ) {
        // Setting the first state time lets the one-shot cases in ApplySkillInternal run; it is
        // reset to 0 afterwards so later calls do not repeat them.
        phaseSkillStateTime = FirstSkillStateTime;
        // Auto skills always apply with skillCoop 1.
        ApplySkill( defender, skill, 1, isAutoType );
        ExecSkill( defender, skill, isAutoType );
        // For non-Map auto skills, a defender with a deck icon that is not at the front is flagged
        // with needRiseSkill.
        if( isAutoType != SkillEffect.AutoType.Map && defender.deckIcon != null ) {
            // 最初の一回目はアイコンやラベルは表示しない！
            if( defender.deckIcon.isFront == false ) {
                defender.needRiseSkill = true;
            }
        }
        phaseSkillStateTime = 0;
    }

    /* スキルの情報初期設定するよ */
    void ApplyAutoSkill( Attacker attacker, Skill skill, SkillEffect.AutoType isAutoType ) {
        phaseSkillStateTime = FirstSkillStateTime;
        ApplySkill( attacker, skill, 1, isAutoType );
        ExecSkill( attacker, skill, isAutoType );
        phaseSkillStateTime = 0;
    }
    
    /* スキルを適用するよ */
    bool ApplySkill( Chara skillChara, Skill skill, int skillCoop, SkillEffect.AutoType isAutoSkill ) {
        // 接続前の処理
        if( skillChara != null ) {
            // Cleared before targets are gathered, so only a copy script in this application can
            // set copySkillId again.
            skillChara.copySkillId = -1; // コピースキルの初期化を行う
        }
        var skillTargets = GetSkillTargets( skillChara, skill );
        bool isApplyFinish = true;
        bool isApplyFinish2 = true;
        isApplyFinish = ApplySkillInternal( skillChara, skillTargets, skill, skillCoop, false, isAutoSkill );
        // The second script runs against the same target list that the main script used.
        if( skill.secondScript != string.Empty ) {
            isApplyFinish2 = ApplySkillInternal( skillChara, skillTargets, skill, skillCoop, true, isAutoSkill );
        }
        // Finished only when both the main and second passes reported finished; a skill with no
        // second script counts as finished for the second pass.
        return isApplyFinish == true && isApplyFinish2 == true;
    }

    void CreateSkillEffectRiseLabel( Chara chara, SkillEffect skillEffect, Chara.ParamType paramType, bool isSecond, float paramSign=1 ) {
        // 自動使用は表示しない
        if( skillEffect._isAutoSkill == SkillEffect.AutoType.Map ) return;
        CreateSkillEffectRiseLabel( chara, skillEffect.labelText, paramType, isSecond, paramSign );
    }

    void CreateSkillEffectRiseLabel( Chara chara, string text, Chara.ParamType paramType, bool isSecond, float paramSign = 1 ) {
        // A defender gets no label unless it is a VIP or its deck icon is at the front; attackers
        // always get one.
        if( chara.isDefender == true ) {
            var d = ( Defender )chara;
            if( d.isVip == false && d.deckIcon.isFront == false ) return;
        }
        var col = Color.white;
        switch( paramType ) {
        case Chara.ParamType.Hp:
        case Chara.ParamType.SkillPoint:
        case Chara.ParamType.Atk:
        case Chara.ParamType.Def:
            // Hp, SkillPoint, Atk and Def labels are light cyan when paramSign is zero or positive
            // and light red when it is negative; other types use Chara.GetParamColor.
            col = paramSign >= 0 ? new Color( 0.5f, 1.0f, 1.0f ) : new Color( 1.0f, 0.5f, 0.5f );
            break;
        default:
            col = Chara.GetParamColor( paramType );
            break;
        }
        // The label sits 80 units from the character's map position. The second skill's label is
        // raised by 40 to -40 so the two labels do not overlap, and the position is flipped with
        // FlipY afterwards.
        float add_y = -80.0f;
        if( isSecond == true ){
            add_y += 40.0f;
        }
        CreateRiseLabel( ( chara.mapCharaPosition + new Vector3( 0, add_y, 0 ) ).FlipY(), text, col, 1.5f, RiseLabel.ScaleType.Normal );
    }

    /// <summary>
    /// Same colour and placement rules as CreateSkillEffectRiseLabel, with offsetPosition added
    /// before FlipY.
    /// </summary>
    void CreateEffectRiseLabel( Chara chara, string text, Chara.ParamType paramType, bool isSecond, Vector3 offsetPosition, float paramSign = 1 ) {
        if( chara.isDefender == true ) {
            var d = ( Defender )chara;
            if( d.isVip == false && d.deckIcon.isFront == false ) return;
        }
        var col = Color.white;
        switch( paramType ) {
        case Chara.ParamType.Hp:
        case Chara.ParamType.SkillPoint:
        case Chara.ParamType.Atk:
        case Chara.ParamType.Def:
            col = paramSign >= 0 ? new Color( 0.5f, 1.0f, 1.0f ) : new Color( 1.0f, 0.5f, 0.5f );
            break;
        default:
            col = Chara.GetParamColor( paramType );
            break;
        }
        float add_y = -80.0f;
        if( isSecond == true ) {
            add_y += 40.0f;
        }
        CreateRiseLabel( ( chara.mapCharaPosition + new Vector3( 0, add_y, 0 ) + offsetPosition ).FlipY(), text, col, 1.5f, RiseLabel.ScaleType.Normal );
    }

    void FixedUpdateSkillEffects() {
        // While the game phase is running and not paused, defenders get both the update and the
        // after-update, while attackers get only the update. Otherwise only the defenders'
        // after-update runs.
        if( phase == Phase.Game && isPause == false ) {
            foreach( Defender defender in defenders ) {
                FixedUpdateSkillEffectsChara( defender );
                FixedAfterUpdateSkillEffects( defender );
            }
            foreach( Attacker attacker in attackers ) {
                FixedUpdateSkillEffectsChara( attacker );
            }
        } else {
            foreach( Defender defender in defenders ) {
                FixedAfterUpdateSkillEffects( defender );
            }
        }
    }
}
