/*
 * Per-frame combat logic for attackers and defenders. First it builds each unit's assist
 * parameters: reset, then normal skills and assists, then support skills (defenders only), then
 * the per-effect stat modifiers. FixedUpdateAttackers then runs every fixed step. During the Game
 * phase it spawns attackers and releases waiting ones. It then advances each attacker through
 * hate, damage, the Idle/Attack/Attack2 phases, movement and base arrival, and removes the dead
 * ones afterwards. Both sides share target selection (heal targets, AI-type filters, sticky follow
 * targets). Defenders and attackers also share straight-line or A* route steering toward the
 * chosen target through map.navi.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public partial class Manager : MonoBehaviour
{
    /// <summary>
    /// Applies both assist lists to the same assistParam, so their effects add together. An entry
    /// is used only if it is enabled, its condition holds for this defender, and IsAssistable
    /// accepts it for the defender's unit; one failed test skips just that entry.
    /// </summary>
    void ApplyDefenderAssist(Defender defender)
    {
        foreach (AbilitySkillAssist assist in defender.abilityAssists)
        {
            if (!assist.enabled)
            {
                continue;
            }
            if (!CheckAssistCondition(defender, assist))
            {
                continue;
            }
            if (!AbilitySkillAssist.IsAssistable(assist, defender.unit))
            {
                continue;
            }
            defender.assistParam.ApplyAbilitySkill(assist);
        }
        foreach (AbilitySkillAssist assist in defender.supportAbilityAssists)
        {
            if (!assist.enabled)
            {
                continue;
            }
            if (!CheckAssistCondition(defender, assist))
            {
                continue;
            }
            if (!AbilitySkillAssist.IsAssistable(assist, defender.unit))
            {
                continue;
            }
            defender.assistParam.ApplyAbilitySkill(assist);
        }
    }

    /// <summary>
    /// Works in two passes. Every defender is reset and gets its normal skills (and assists, unless
    /// VIP) before any defender's support skills or skill effects run in the second loop. Moving
    /// the support step into the first loop would let it run while later defenders still hold stale
    /// or reset values.
    /// </summary>
    void SetDefenderAssist()
    {
        foreach (Defender defender in defenders)
        {
            defender.ResetAssists();
            ApplyDefenderNormalSkill(defender);
            if (!defender.isVip)
            {
                ApplyDefenderAssist(defender);
            }
        }

        foreach (Defender defender in defenders)
        {
            if (!defender.isVip)
            {
                ApplyDefenderSupportSkill(defender);
            }
            // Each effect is offered every stat in turn. Each Modify call adjusts the matching
            // accumulator by ref, and effects that don't affect a stat are expected to leave it
            // alone.
            foreach (var se in defender.skillEffects)
            {
                se.ModifyHP(ref defender.assistParam.assistHP);
                if (se is SkillEffectHPUp)
                {
                    SkillEffectHPUp se2 = se as SkillEffectHPUp;
                    // One-off heal, only when frame equals recoverRate and the rate is positive.
                    // For example, maxHp 1000 and recoverRate 0.2 gives FloatToInt(200), added
                    // through AddHp.
                    if (se2.frame == se2.recoverRate && se2.recoverRate > 0.0f)
                    {
                        int hpUp = FloatToInt(defender.maxHp * se2.recoverRate);
                        defender.AddHp(hpUp, true);
                    }
                }
                se.ModifyMSP(ref defender.assistParam.assistMSP);
                if (se is SkillEffectMSPUp)
                {
                    SkillEffectMSPUp se2 = se as SkillEffectMSPUp;
                    // Same one-off pattern for skill points, scaled by skillLimit instead of
                    // maxHp. This test has no positive-rate check.
                    if (se2.frame == se2.recoverRate)
                    {
                        int spUp = FloatToInt(defender.skillLimit * se2.recoverRate);
                        defender.AddSkillPoint(spUp);
                    }
                }
                se.ModifyAtk(ref defender.assistParam.assistAtk);
                // Defense goes through a fresh local per effect, so each effect's contribution can
                // be split by sign. For example, +5 adds 5 to both assistDefPlus and assistDef,
                // while -3 lowers only assistDef.
                int assistDef = 0;
                se.ModifyDef(ref assistDef, ref defender.assistParam.assistDefMul);
                if (assistDef > 0)
                {
                    defender.assistParam.assistDefPlus += assistDef;
                }
                defender.assistParam.assistDef += assistDef;
                se.ModifyAsp(ref defender.assistParam.assistAsp);
                se.ModifyRsp(ref defender.assistParam.assistRsp);
                se.ModifyRng(ref defender.assistParam.assistRange);
                se.ModifySpd(ref defender.assistParam.assistSpeed);
            }
        }
    }

    /// <summary>
    /// Mirrors SetDefenderAssist for attackers, minus the VIP and support-skill steps and the MSP
    /// handling. The first loop resets every attacker and applies its normal skill params before
    /// any assist is applied in the second loop.
    /// </summary>
    void SetAttackerAssist()
    {
        foreach (Attacker attacker in attackers)
        {
            attacker.ResetAssists();
            foreach (var se in attacker.skillEffects)
            {
                attacker.assistParam.ApplyNormalSkillParams(se);
            }
        }

        foreach (Attacker attacker in attackers)
        {
            ApplyAttackerAssist(attacker);
            foreach (var se in attacker.skillEffects)
            {
                se.ModifyHP(ref attacker.assistParam.assistHP);
                if (se is SkillEffectHPUp)
                {
                    SkillEffectHPUp se2 = se as SkillEffectHPUp;
                    if (se2.frame == se2.recoverRate && se2.recoverRate > 0.0f)
                    {
                        int hpUp = FloatToInt(attacker.maxHp * se2.recoverRate);
                        attacker.AddHp(hpUp, true);
                    }
                }
                se.ModifyAtk(ref attacker.assistParam.assistAtk);
                int assistDef = 0;
                se.ModifyDef(ref assistDef, ref attacker.assistParam.assistDefMul);
                if (assistDef > 0)
                {
                    attacker.assistParam.assistDefPlus += assistDef;
                }
                attacker.assistParam.assistDef += assistDef;
                se.ModifyAsp(ref attacker.assistParam.assistAsp);
                se.ModifyRsp(ref attacker.assistParam.assistRsp);
                se.ModifyRng(ref attacker.assistParam.assistRange);
                se.ModifySpd(ref attacker.assistParam.assistSpeed);
            }
        }
    }

    /// <summary>
    /// Runs once per fixed step. Nothing happens while the phase is inactive or paused. Outside the
    /// Game phase, attackers only animate, and dead ones are still cleared.
    /// </summary>
    void FixedUpdateAttackers()
    {
        if (!isPhaseActive || isPause)
        {
            return;
        }
        if (phase == Phase.Game)
        {
            CreateAttacker();
            UpdateWaves();
            CreateAttackersFromWaveData();

            // Released attackers are collected and removed after the loop, because removing from
            // waitAttackers while enumerating it would throw.
            List<Attacker> removeWaitList = new List<Attacker>();

            foreach (Attacker attacker in waitAttackers)
            {
                attacker.waitFrame--;
                // waitFrame counts down once per step. An attacker becomes visible and joins
                // attackers on the step it reaches 0 or below.
                if (attacker.waitFrame <= 0)
                {
                    removeWaitList.Add(attacker);
                    attacker.isVisible = true;
                    attackers.Add(attacker);
                    ApplyMapSkill(attacker);
                    // The appear effect, the appearAmount reset and the sound only happen when
                    // both enter coordinates lie strictly between 0 and 10. For example, (5,5)
                    // qualifies, but (0,5) or (10,3) do not.
                    if (attacker.enterPosition.x > 0 && attacker.enterPosition.x < 10 &&
                            attacker.enterPosition.y > 0 && attacker.enterPosition.y < 10
                    )
                    {
                        CreateCharaAnimEffect(attacker.mapCharaPosition, 5012, 50.0f);
                        attacker.appearAmount = 1.0f;
                        AddGion(attacker, 5017, Color.white);
                    }
                    // Only a boss arriving while bossGauge has no miniBoss creates the gauge.
                    if (attacker.isBoss && bossGauge.miniBoss == null)
                    {
                        bossGauge.CreateBy(attacker, defenderPrefab);
                    }
                }
            }
            foreach (Attacker attacker in removeWaitList)
            {
                waitAttackers.Remove(attacker);
            }
        }

        // Dead and base-reaching attackers are queued and removed after the loop, for the same
        // enumeration reason as removeWaitList.
        List<Attacker> removeList = new List<Attacker>();
        foreach (Attacker attacker in attackers)
        {
            // An attacker at zero HP is counted, gets its death effects, and skips every other
            // update this step.
            if (attacker.hp <= 0)
            {
                ++attackerDeadCount;
                if (attacker.isBoss)
                {
                    ++bossDeadCount;
                    bossDeadEffects.Add(new BossDeadEffect(attacker.mapCharaPosition));
                }
                CreateCharaAnimEffect(attacker.mapCharaPosition, 5013, 50.0f);
                AddGion(attacker, 5019, Color.white);
                go.PlaySe("character_down");
                removeList.Add(attacker);
                continue;
            }
            ++attacker.frame;

            attacker.UpdateColor(map);
            attacker.UpdateShake();

            int attr = map.GetAttr(attacker.mapCharaPosition);

            attacker.hateTarget = null;
            bool isHate = false;
            // Takes the first hate effect whose deck defender exists, has a deck icon at the front
            // and is alive. hateTarget was cleared just above, so it stays null when no effect
            // qualifies.
            foreach (var se in attacker.skillEffects)
            {
                if (se is SkillEffectHate)
                {
                    SkillEffectHate seHate = se as SkillEffectHate;
                    Defender defender = GetDeckIndexDefender(seHate.hateDeckIndex);
                    if (defender != null && defender.deckIcon != null && defender.deckIcon.isFront && defender.isAlive)
                    {
                        isHate = true;
                        attacker.hateTarget = defender;
                        break;
                    }
                }
            }
            if (attacker.isHate != isHate)
            {
                attacker.isHate = isHate;
            }

            if (phase == Phase.Game)
            {
                attacker.SetAura(attacker.IsSkillState);

                attacker.PreUpdateAIPattern();

                // Damage stored for returning is paid out once and then cleared, so it never
                // carries over to the next step.
                if (attacker.isDamageReturn && attacker.returnDamage > 0)
                {
                    ReturnAttackChara(attacker, attacker.returnDamage);
                }
                attacker.returnDamage = 0;
                attacker.hasReturnDamage = false;

                UpdateExplosion(attacker);

                // Map poison only ticks on frames that are multiples of EffectCutInFrame. Each
                // attribute bit that is tested applies its own poison damage value, and both can
                // hit on the same tick.
                if (!attacker.isDestroyObject && (attacker.frame % EffectCutInFrame) == 0)
                {
                    if ((attr & 8) != 0 && !attacker.IsAttribute(Chara.AssistParam.Attribute.DisablePoison))
                    {
                        DamageAttacker(attacker, attacker.ApplyResistPoison(map.poisonDamage), DamageCause.MapAttrPoison);
                    }
                    if ((attr & 64) != 0 && !attacker.IsAttribute(Chara.AssistParam.Attribute.DisablePoison))
                    {
                        DamageAttacker(attacker, attacker.ApplyResistPoison(map.poisonDamage2), DamageCause.MapAttrPoison);
                    }
                }
                FixedUpdateDiseaseEffect(attacker);
                attacker.phaseFrame++;
                attacker.AddAttackFrame(1);
                // Velocity survives only while the attacker is Outside. Anywhere else it is zeroed
                // every step.
                if (attacker.area != Attacker.Area.Outside)
                {
                    attacker.velocity = Vector2.zero;
                }
                else
                {
                    float x = attacker.velocity.x * attacker.velocity.x;
                    float y = attacker.velocity.y * attacker.velocity.y;
                    // Only a velocity with some component of magnitude 1 or more is probed. For
                    // example, (0.5, 0.8) squares to 0.25 and 0.64 and is left as is. If the
                    // probed move via MoveCircle would land outside the Outside area, the velocity
                    // is dropped.
                    if (x >= 1.0f || y >= 1.0f)
                    {
                        Vector2 sa = map.MoveCircle(attacker.mapPosition, attacker.velocity, attacker.radius);
                        Vector2 next = (attacker.mapPosition + sa);
                        Attacker.Area area = Attacker.GetArea(next);
                        if (area != Attacker.Area.Outside)
                        {
                            attacker.velocity = Vector2.zero;
                        }
                    }
                }
                if (attacker.aiType == Attacker.AiType.Stay)
                {
                    attacker.velocity = Vector2.zero;
                }

                Vector2 moveVec = Vector2.zero;
                Vector2 insideVec = Vector2.zero;

                attacker.isMoveBack = false;

                if (attacker.phase == Chara.Phase.Idle)
                {
                    if (!attacker.isDestroyObject)
                    {
                        attacker.CheckInRangeTarget();

                        // Attacks when the attack timer allows and CheckInRangeTarget found a
                        // target. Escape-type attackers always start the attack flagged as not in
                        // range.
                        if (attacker.IsAttackFrame && attacker.targetChara != null)
                        {
                            bool isInRange = (attacker.aiType != Attacker.AiType.Escape);
                            AttackerStartAttack(attacker, isInRange);
                        }
                    }

                    attacker.SetIdleAnim(attacker.frame);
                    AttackerCheckTrap(attacker);
                    // An entering attacker is steered inward until it reaches the Inside area.
                    // Only then does normal AI and base handling begin.
                    if (attacker.isEnter)
                    {
                        if (attacker.area == Attacker.Area.Inside)
                        {
                            attacker.isEnter = false;
                        }
                        else
                        {
                            insideVec = Attacker.GetInsideVector(attacker.mapPosition);
                        }
                    }
                    else
                    {
                        // Reaching the base removes the attacker at once. Base HP only drops when
                        // map.marutai is not None and the attacker is not Escape-type. In those
                        // same marutai or Escape cases, its egg and ring drops are cancelled
                        // before DieAttacker.
                        if (attacker.area == Attacker.Area.Base)
                        {
                            if (map.marutai != MapInfo.Marutai.None && attacker.aiType != Attacker.AiType.Escape)
                            {
                                int damage = 1;
                                AttackBase(damage);
                            }
                            if (map.marutai != MapInfo.Marutai.None || attacker.aiType == Attacker.AiType.Escape)
                            {
                                attacker.isDropEgg = false;
                                attacker.dropRing = 0;
                            }
                            DieAttacker(attacker, null, false);
                            ++deadAttackerCount;
                            if (attacker.isBoss)
                            {
                                ++deadBossCount;
                            }
                            lastDieAttackerBySkill = false;
                            attacker.hp = 0;
                            attacker.Destroy();
                            removeList.Add(attacker);
                            // continue skips AfterUpdateAIPattern and movement for this attacker,
                            // which is already destroyed and queued for removal.
                            continue;
                        }
                        else if (attacker.area == Attacker.Area.Outside)
                        {
                            insideVec = Attacker.GetOutsideVector(attacker.mapPosition);
                        }
                    }
                    // AttackerAI replaces the entry or outside vector only for settled attackers
                    // in the Inside or Border area.
                    if (!attacker.isDestroyObject && !attacker.isEnter)
                    {
                        if (attacker.area == Attacker.Area.Inside || attacker.area == Attacker.Area.Border)
                        {
                            insideVec = AttackerAI(attacker);
                        }
                    }
                    // Moves only while there is no target, at half of Speed. A slowing map
                    // attribute halves it again unless the attacker is immune. For example, Speed
                    // 4 gives 2, or 1 on such a tile.
                    if (attacker.targetChara == null)
                    {
                        float spd = attacker.Speed * 0.5f;
                        if ((attr & 16) != 0 && !attacker.IsAttribute(Chara.AssistParam.Attribute.DisableSpeedDown))
                        {
                            spd *= 0.5f;
                        }
                        moveVec += insideVec.normalized * spd;
                    }
                }
                else if (attacker.phase == Chara.Phase.Attack)
                {
                    // A target that died is dropped, which sends the attacker back to Idle instead
                    // of attacking a dead unit.
                    if (attacker.targetChara != null)
                    {
                        if (!attacker.targetChara.isAlive)
                        {
                            attacker.targetChara = null;
                        }
                    }
                    if (attacker.targetChara == null)
                    {
                        attacker.ChangePhase(Chara.Phase.Idle);
                    }
                    else
                    {
                        AttackDefender(attacker);
                    }
                }
                else if (attacker.phase == Chara.Phase.Attack2)
                {
                    // Attack2 plays the attack animation by phaseFrame - 1 and returns to Idle on
                    // the last frame index. For example, with totalFrame 10, phaseFrame 10 gives
                    // index 9 and ends the phase. The target is kept only when isLockOn is set.
                    attacker.SetAction("attack", attacker.phaseFrame - 1);
                    int totalFrame = attacker.GetTotalFrame();
                    if ((attacker.phaseFrame - 1) >= (totalFrame - 1))
                    {
                        attacker.ChangePhase(Chara.Phase.Idle);
                        if (!attacker.isLockOn)
                        {
                            attacker.targetChara = null;
                        }
                    }
                }

                // The entering flag is copied to the shared map context just before MoveAttacker
                // runs for this attacker.
                map.mapContext.isEnter = attacker.isEnter;
                // When the move fails while idle and moving back, the attacker turns on the
                // nearest defender within 2000 and attacks it as out of range, if its attack timer
                // is ready.
                if (!MoveAttacker(attacker, moveVec, insideVec))
                {
                    if (attacker.phase == Chara.Phase.Idle && attacker.isMoveBack)
                    {
                        if (attacker.IsAttackFrame)
                        {
                            Defender target = GetNearestDefender(attacker.mapPosition, 2000.0f, true, false);
                            attacker.targetChara = target;
                            AttackerStartAttack(attacker, false);
                        }
                    }
                }
                attacker.area = Attacker.GetArea(attacker.mapPosition);
                
                // 丸太が壊れてない時の外にいる事があるので戻す
                if( map.marutai == MapInfo.Marutai.None && attacker.area == Attacker.Area.Outside && !attacker.isOutside ) {
                    // Looks for an exit within one tile on each axis (Chebyshev distance 1). For
                    // example, tile (5,7) matches exit (6,8) but not (7,7). Near an exit the
                    // attacker is marked isOutside so this check stops applying; otherwise it is
                    // pulled back to Border.
                    bool findExit   = false;
                    IVector2    pos = Map.ToIntPosition( attacker.mapPosition );
                    foreach( var exit in map.exits ) {
                        int dx  = Mathf.Abs( pos.x - exit.x );
                        int dy  = Mathf.Abs( pos.y - exit.y );
                        if( dx <= 1 && dy <= 1 ) {
                            findExit    = true;
                            break;
                        }
                    }
                    if( findExit ) {
                        attacker.isOutside = true;
                    } else {
                        attacker.area   = Attacker.Area.Border;
                    }
                }

                attacker.AfterUpdateAIPattern();
            }
            else if (isPhaseOver)
            {
                attacker.dir = Dir16.Down;
                // The hop repeats every 32 frames. (frame & 31)/32 maps to t from -1 up to 0.9375,
                // and the height (1 - t²)·30 peaks at 30 when frame & 31 is 16 and is 0 at 0.
                float t = Mathf.Repeat((attacker.frame & 31) / 32.0f, 1.0f) * 2.0f - 1.0f;
                attacker.chara.transform.localPosition = attacker.charaOrigin + new Vector3(0.0f, (1.0f - t * t) * 30.0f, 0.0f);
                attacker.SetIdleAnim(attacker.frame);
            }
            else if (phase == Phase.Deploy)
            {
                attacker.SetIdleAnim(attacker.frame);
            }
            else if (phase == Phase.Effect)
            {
                // A negative effectAttackFrame leaves the current pose untouched during the Effect
                // phase.
                if (attacker.effectAttackFrame >= 0)
                {
                    attacker.SetAction("attack", attacker.effectAttackFrame);
                }
            }
        }
        // Aura and charge effects are removed from effects only when present, before the attacker
        // leaves the list and is destroyed.
        foreach (Attacker attacker in removeList)
        {
            if (attacker.auraEffect)
            {
                effects.Remove(attacker.auraEffect);
            }
            if (attacker.chargeEffect)
            {
                effects.Remove(attacker.chargeEffect);
            }
            attackers.Remove(attacker); attacker.Destroy();
        }
    }

    /// <summary>
    /// A trap under this attacker, once IsHitAttacker agrees, damages every attacker strictly
    /// within rangeDistance of the trap, including the one that set it off. The trap is then
    /// removed and its effect flagged, so it fires at most once. A trap that does not hit stays in
    /// place.
    /// </summary>
    void AttackerCheckTrap(Attacker trapAttacker)
    {
        Trap trap = GetTrap(trapAttacker.mapPosition);
        if (trap != null)
        {
            if (trap.IsHitAttacker())
            {
                foreach (Attacker attacker in attackers)
                {
                    float distance = (attacker.mapPosition - trap.mapPosition).magnitude;
                    if (distance < trap.rangeDistance)
                    {
                        CreateSkillAttackEffect(attacker.mapPosition);
                        AttackChara(null, attacker, trap.damage, null, 0, false, true, false);
                    }
                }
                traps.Remove(trap);
                trap.effect.isRemove = true;
            }
        }
    }

    /// <summary>
    /// Defender counterpart of AttackerCheckTrap. It checks IsHitDefender and damages only
    /// aliveDefenders inside the range before removing the trap.
    /// </summary>
    void DefenderCheckTrap(Defender trapDefender)
    {
        Trap trap = GetTrap(trapDefender.mapPosition);
        if (trap != null)
        {
            if (trap.IsHitDefender())
            {
                foreach (Defender defender in aliveDefenders)
                {
                    float distance = (defender.mapPosition - trap.mapPosition).magnitude;
                    if (distance < trap.rangeDistance)
                    {
                        CreateSkillAttackEffect(defender.mapPosition);
                        AttackChara(null, defender, trap.damage, null, 0, false, true, false);
                    }
                }
                traps.Remove(trap);
                trap.effect.isRemove = true;
            }
        }
    }

    /// <summary>
    /// Base HP is clamped to 0..maxHp. The continue dialog opens only during the Game phase when HP
    /// is exactly 0 after the hit; for example, hp 1 with damage 1 opens it. Each call also counts
    /// toward attackerDeadCount.
    /// </summary>
    void AttackBase(int damage)
    {
        hp -= damage;
        hp = Mathf.Clamp(hp, 0, maxHp);
        if (phase == Phase.Game && hp == 0)
        {
            OpenContinueDialog();
        }
        quakePower += 1.0f;
        go.PlaySe("character_down");
        ++attackerDeadCount;
    }

    /// <summary>
    /// Sets aimChara only when the nearest attacker within 1000 is at or beyond the defender's
    /// RangeDistance, so targets already in range never become aim targets here.
    /// </summary>
    void SetDefenderAimCharaAI(Defender defender)
    {
        Attacker target = GetNearestAttacker(defender.mapPosition, 1000f);
        if (target != null)
        {
            float distance = (target.mapPosition - defender.mapPosition).magnitude;
            if (distance >= defender.RangeDistance)
            {
                defender.aimChara = target;
            }
        }
    }

    /// <summary>
    /// A healing attacker first looks for the other non-destroyed attacker with the lowest HP
    /// ratio. It is returned only when its floored percentage is under ENEMY_START_HEAL; for
    /// example, a ratio of 0.456 gives 45. Strict comparison with the starting 1.0 means full-HP
    /// allies are never chosen.
    /// </summary>
    Chara GetNearestTargetNavigationAI(Attacker attacker, int searchRange, Attacker.AiType aiType = Attacker.AiType.Target)
    {
        if (attacker.isHeal)
        {
            float minRatio = 1.0f;
            Attacker targetChara = null;
            foreach (Attacker attackerData in attackers)
            {
                if (attackerData == attacker)
                {
                    continue;
                }
                if (attackerData.isDestroyObject)
                {
                    continue;
                }
                float ratio = attackerData.HpRatio;
                if (ratio < minRatio)
                {
                    minRatio = ratio;
                    targetChara = attackerData;
                }
            }
            if (targetChara != null && Mathf.FloorToInt(minRatio * 100.0f) < go.Valtevik.PARAM.AI.ENEMY_START_HEAL)
            {
                return targetChara;
            }
        }

        // Each filtering AI type maps to one selector and type mask for GetNearestTargetCondition.
        // Types not listed fall through to a plain nearest-defender search.
        Chara defender = null;
        switch (aiType)
        {
            case Attacker.AiType.Weaken:
                defender = GetNearestTargetCondition(attacker, searchRange, -1, GetWeakenDefender);
                return defender;
            case Attacker.AiType.HighHp:
                defender = GetNearestTargetCondition(attacker, searchRange, -1, GetHighHpDefender);
                return defender;
            case Attacker.AiType.LowMaxHp:
                defender = GetNearestTargetCondition(attacker, searchRange, -1, GetLowMaxHpDefender);
                return defender;
            case Attacker.AiType.Random:
                defender = GetNearestTargetCondition(attacker, searchRange, -1, GetRandomDefender);
                return defender;
            case Attacker.AiType.KillingHealer:
                defender = GetNearestTargetCondition(attacker, searchRange, Unit.TypeHealer, GetNearestDefenderType);
                return defender;
            case Attacker.AiType.KillingFighter:
                defender = GetNearestTargetCondition(attacker, searchRange, Unit.TypeFighter, GetNearestDefenderType);
                return defender;
            case Attacker.AiType.KillingSniper:
                defender = GetNearestTargetCondition(attacker, searchRange, Unit.TypeSniper, GetNearestDefenderType);
                return defender;
            case Attacker.AiType.KillingTanker:
                defender = GetNearestTargetCondition(attacker, searchRange, Unit.TypeTanker, GetNearestDefenderType);
                return defender;
            case Attacker.AiType.KillingWizard:
                defender = GetNearestTargetCondition(attacker, searchRange, Unit.TypeWizard, GetNearestDefenderType);
                return defender;
            case Attacker.AiType.KillingLoad:
                defender = GetNearestTargetCondition(attacker, searchRange, Unit.TypeLoad, GetNearestDefenderType);
                return defender;

            case Attacker.AiType.DispelNoDamage:
                defender = GetNearestTargetCondition(attacker, searchRange, -1, GetNoDamageDefender);
                return defender;

            case Attacker.AiType.DispelParamDown:
                defender = GetNearestTargetCondition(attacker, searchRange, -1, GetParamDownAttacker);
                return defender;

            case Attacker.AiType.DispelParamUp:
                defender = GetNearestTargetCondition(attacker, searchRange, -1, GetParamUpDefender);
                return defender;
        }
        defender = GetNearestDefender(attacker.mapPosition, searchRange, true, true);
        return defender;
    }

    /// <summary>
    /// A healer considers only the single ally with the lowest HP ratio, skipping itself and VIPs
    /// unless the map allows it. If that ally is not under ALLY_START_HEAL percent or is farther
    /// than searchRange, the healer falls back to the nearest attacker, even if another hurt ally
    /// is closer.
    /// </summary>
    Chara GetNearestTargetNavigationAI(Defender defender, int searchRange)
    {
        if (defender.unit.IsTypeHealer)
        {
            float minRatio = 1.0f;
            Defender healTarget = null;
            foreach (Defender defenderData in aliveDefenders)
            {
                if (defenderData == defender)
                {
                    continue;
                }
                if (!map.isPossibleAttackVip && defenderData.isVip)
                {
                    continue;
                }
                float ratio = defenderData.HpRatio;
                if (ratio < minRatio)
                {
                    minRatio = ratio;
                    healTarget = defenderData;
                }
            }
            if (healTarget != null)
            {
                float distance = (healTarget.mapPosition - defender.mapPosition).magnitude;
                if (Mathf.FloorToInt(minRatio * 100.0f) < go.Valtevik.PARAM.Auto.ALLY_START_HEAL && distance <= searchRange)
                {
                    return healTarget;
                }
            }
        }
        return GetNearestAttacker(defender.mapPosition, searchRange);
    }

    /// <summary>
    /// Returns an unnormalized offset toward the next route node or the aimed unit, or zero when
    /// there is nothing to chase. The aim target is sticky: it is replaced only after it dies or
    /// when the nearest target comes within range.
    /// </summary>
    Vector2 DefenderNavigationAI(Defender defender, float speed)
    {
        Vector2 moveVector = Vector2.zero;

        Chara nearestAttacker = GetNearestTargetNavigationAI(defender, 2000);
        if (nearestAttacker != null)
        {
            float distance = (nearestAttacker.mapPosition - defender.mapPosition).magnitude;
            // A target already in range stops movement and clears the aim and route. The later
            // null check then leaves the vector at zero.
            if (distance < defender.RangeDistance)
            {
                defender.isMoving = false;
                defender.aimChara = null;
                defender.currentAstarPath = null;
                defender.currentAStarNode = null;
            }
            else
            {
                if (defender.aimChara == null || !defender.aimChara.isAlive)
                {
                    defender.aimChara = nearestAttacker;
                }
            }
        }
        if (defender.aimChara == null || !defender.aimChara.isAlive)
        {
            defender.isMoving = false;
            defender.aimChara = null;
            defender.currentAstarPath = null;
            defender.currentAStarNode = null;
        }
        else
        {
            if (defender.currentAstarPath == null)
            {
                // A route is only searched for in the AimNavi and Charge action states, and only
                // when the direct line is blocked. Other states, or an unobstructed line, steer
                // straight at the target.
                if (defender.actionStat == global::Defender.ActionStat.AimNavi ||
                        defender.actionStat == global::Defender.ActionStat.Charge
                )
                {
                    if (!inctance.map.navi.IsMovableNavigationDirect(defender.mapPosition, defender.aimChara.mapPosition))
                    {
                        bool find = inctance.map.navi.FindNavigationRoute(defender.mapPosition, defender.aimChara.mapPosition);
                        if (find)
                        {
                            if (inctance.map.navi.path.Count > 2)
                            {
                                defender.currentAstarPath = inctance.map.navi.path;
                                // Paths of two or fewer entries are ignored. Following starts at
                                // the second-to-last entry; for example, a path of 5 starts at
                                // index 3. The shared navi.path list itself is stored, not a copy.
                                defender.currentAStarIndex = defender.currentAstarPath.Count - 2;
                                defender.currentAStarNode = defender.currentAstarPath[defender.currentAStarIndex];
                            }
                        }
                    }
                }
            }
            if (defender.currentAstarPath == null)
            {
                moveVector = defender.aimChara.mapPosition - defender.mapPosition;
            }
            else
            {
                // UpdateNavigation may advance the node or clear it, so the node is tested again
                // before use. A cleared node leaves the vector at zero for this step.
                if (defender.currentAStarNode != null)
                {
                    IVector2 iPos = Map.ToIntPosition(defender.mapPosition);
                    defender.UpdateNavigation(iPos.x, iPos.y);
                }
                if (defender.currentAStarNode != null)
                {
                    Vector2 next = Map.ToPosition(new IVector2(defender.currentAStarNode.x, defender.currentAStarNode.y));
                    moveVector = next - defender.mapPosition;
                }
            }
        }
        return moveVector;
    }

    /// <summary>
    /// The heal branch of the target search can return another attacker. In that case it becomes
    /// the target directly, navigation is reset and no movement is returned.
    /// </summary>
    Vector2 AttackerNavigationAI(Attacker attacker, Attacker.AiType aiType)
    {
        Chara nearestDefender = GetNearestTargetNavigationAI(attacker, 2000, aiType);
        if (nearestDefender != null && nearestDefender.isAttacker)
        {
            // モードが オートターゲット からの誤爆に対応するため、Defender配列からAttackerが取れてしまわない様ガードしてます.
            attacker.targetChara = nearestDefender;
            attacker.ResetNavigation();
            return Vector2.zero;
        }
        return AttackerNavigationAI(attacker, nearestDefender);
    }

    /// <summary>
    /// A live hate target overrides the given one, and any change of target discards the old route.
    /// In range, the attacker targets it and attacks when ready. Otherwise it drops a stale target
    /// and steers straight, or along an A* route when the direct line is blocked.
    /// </summary>
    Vector2 AttackerNavigationAI(Attacker attacker, Chara nearestDefender)
    {
        Vector2 moveVector = Vector2.zero;
        if (attacker.isHate && attacker.hateTarget != null)
        {
            nearestDefender = attacker.hateTarget;
        }
        if (nearestDefender != attacker.CurrentNavigationTarget)
        {
            attacker.ResetNavigation();
        }
        if (nearestDefender != null)
        {
            moveVector = nearestDefender.mapPosition - attacker.mapPosition;
            if (moveVector.magnitude < attacker.RangeDistance)
            {
                attacker.targetChara = nearestDefender;
                if (attacker.IsAttackFrame)
                {
                    AttackerStartAttack(attacker, false);
                }
            }
            else
            {
                if (attacker.targetChara != null && attacker.targetChara != nearestDefender)
                {
                    attacker.targetChara = null;
                }
                if (attacker.CurrentNavigationPath == null)
                {
                    if (!inctance.map.navi.IsMovableNavigationDirect(attacker.mapPosition, nearestDefender.mapPosition))
                    {
                        bool find = inctance.map.navi.FindNavigationRoute(attacker.mapPosition, nearestDefender.mapPosition);
                        if (find)
                        {
                            // Routes with more than two entries are followed. Shorter ones count
                            // as no route, and the straight vector computed above is kept.
                            if (inctance.map.navi.path.Count > 2)
                            {
                                attacker.SetNavigation(inctance.map.navi.path, nearestDefender);
                            }
                            else
                            {
                                attacker.ResetNavigation();
                            }
                        }
                    }
                }
                if (attacker.CurrentNavigationPath == null)
                {
                    attacker.ResetNavigation();
                }
                else
                {
                    // The node is checked again after UpdateNavigation because advancing can clear
                    // it. With no node, the straight vector toward the target stays in effect.
                    if (attacker.CurrentNavigationNode != null)
                    {
                        IVector2 iPos = Map.ToIntPosition(attacker.mapPosition);
                        attacker.UpdateNavigation(iPos.x, iPos.y);
                    }
                    if (attacker.CurrentNavigationNode != null)
                    {
                        Vector2 next = Map.ToPosition(new IVector2(attacker.CurrentNavigationNode.x, attacker.CurrentNavigationNode.y));
                        moveVector = next - attacker.mapPosition;
                    }
                }
            }
        }
        else
        {
            attacker.ResetNavigation();
        }
        return moveVector;
    }

    /// <summary>
    /// A follow target, once set, is returned before anything else, as long as it survives
    /// ResearchAttackerFollowCondAI. Next comes the current target while attacking. Only then does
    /// func run, first within the view range and then within searchRange.
    /// </summary>
    Chara GetNearestTargetCondition(Attacker attacker, int searchRange, int typeMask, System.Func<Vector2, float, int, Chara> func)
    {
        ResearchAttackerFollowCondAI(attacker);
        if (attacker.followTarget != null)
        {
            return attacker.followTarget;
        }
        else if (attacker.phase == Chara.Phase.Attack && attacker.targetChara != null)
        {
            return attacker.targetChara;
        }
        else
        {
            // The view range is RangeDistance scaled by VIEW_RANGE as a percentage. For example,
            // RangeDistance 200 with VIEW_RANGE 150 searches within 300.
            Chara defender = func(attacker.mapPosition, attacker.RangeDistance * (go.Valtevik.PARAM.AI.VIEW_RANGE * 0.01f), typeMask);
            if (defender != null)
            {
                attacker.followTarget = defender;
                return attacker.followTarget;
            }
            else
            {
                // The wider search result is stored even when null, so a failed search clears
                // followTarget.
                attacker.followTarget = func(attacker.mapPosition, searchRange, typeMask);
            }
            return attacker.followTarget;
        }
    }
}
