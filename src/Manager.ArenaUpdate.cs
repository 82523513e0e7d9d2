/*
 * Runs one fixed simulation step of an arena battle between two Defender lists, `defenders` and
 * `opponents`, where each side treats the other as its enemies. FixedUpdateSubArena sets the order
 * of the step: clocks and walls first, then assist stats rebuilt from skill effects, then a map
 * context filled with wall positions that exists only while attackers and both sides are updated,
 * then skills, tactics, status, items and effects. Each unit's update moves it through Idle,
 * Attack, Attack2 and Swing. In Idle it locks on to an aim target and starts an attack once its
 * attack frame is ready and a target is in range; Attack lands hits on timed frames, and Swing
 * shows misses after the target is lost. The battle phase moves from Game to EnterExit while any
 * unit on either side is entering or exiting, and back again when none is.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Manager : MonoBehaviour
{
    /// <summary>
    /// Builds the icon for opponent slot i from the right-hand prefab under deckRoot, at 0.85 scale
    /// in X and Y.
    /// </summary>
    private DeckIcon CreateArenaOpponentDeckIcon(int i)
    {
        DeckIcon result = this.ao.deckIconRightPrefab.Instantiate<DeckIcon>(this.ao.deckRoot, Vector3.zero, new Vector3(0.85f, 0.85f, 1f));
        result.slotIndex = i;
        // Position and targetPosition get the same value, the slot's arena position passed through
        // FlipY, so the icon starts at its slot and has no distance to travel.
        result.position = (result.targetPosition = (Vector2)Vector3Extensions.FlipY(DeckIcon.GetArenaPositionRight(result.slotIndex)));
        result.target = base.gameObject;
        result.gaugeScale = 0.8934f;
        return result;
    }

    /// <summary>
    /// Calls CombineStaticPanel on every deck icon of both sides that carries an ArenaDeckIcon
    /// component. Units with no deck icon, or whose icon has no such component, are skipped.
    /// </summary>
    private void StationDeckIcons()
    {
        using (List<Defender>.Enumerator enumerator = this.defenders.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Defender defender = enumerator.Current;
                if (defender.deckIcon != null)
                {
                    ArenaDeckIcon arenaDeckIcon = defender.deckIcon.GetComponent<ArenaDeckIcon>();
                    if (arenaDeckIcon != null)
                    {
                        arenaDeckIcon.CombineStaticPanel();
                    }
                }
            }
        }
        using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Defender defender = enumerator.Current;
                if (defender.deckIcon != null)
                {
                    ArenaDeckIcon arenaDeckIcon = defender.deckIcon.GetComponent<ArenaDeckIcon>();
                    if (arenaDeckIcon != null)
                    {
                        arenaDeckIcon.CombineStaticPanel();
                    }
                }
            }
        }
    }

    private void FixedUpdateSubArena()
    {
        // Deck icons update before totalFrame is counted, so they still see the previous step's
        // frame number.
        this.FixedUpdateDeckIcons();
        this.totalFrame++;
        this.UpdateArenaTime();
        this.UpdateArenaInfluence();
        this.FixedUpdateWalls();
        // Assists are rebuilt for both sides before any unit is updated, so the unit updates
        // further down read assist values computed from this step's skill effects.
        this.SetArenaDefenderAssist();
        this.SetArenaOpponentAssist();
        // A new context is built every step and loaded with the current wall positions. It is set
        // to null at the end of the unit updates, so skills, effects and wipes after that point
        // see no context.
        this.map.mapContext = new Map.MapContext();
        using (List<Wall>.Enumerator enumerator = this.walls.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Wall wall = enumerator.Current;
                this.map.mapContext.walls.Add(wall.position);
            }
        }
        this.FixedUpdateAttackers();
        // Attackers are updated while isEnter still has its default value; both arena sides are
        // updated with isEnter set to true.
        this.map.mapContext.isEnter = true;
        this.FixedUpdateArenaDefenders();
        this.FixedUpdateArenaOpponents();
        this.map.mapContext = null;
        this.FixedUpdateArenaSkillEffects();
        this.UpdateAIExecSkill();
        this.UpdateAICooperateSkill();
        this.UpdateOrderToTactics();
        this.FixedUpdateArenaStatus();
        this.CheckGameStatusArena();
        this.FixedUpdateMapItems();
        this.FixedUpdateTraps();
        this.FixedUpdateEffects();
        this.FixedUpdateMapEffects();
        this.FixedUpdateWipe();
    }

    /// <summary>
    /// Works in two passes. The first resets every defender's assists and applies its normal skill,
    /// including VIPs, so each defender starts the step from a clean base. The second pass applies
    /// assists and folds every skill effect into assistParam for non-VIP defenders only. VIPs keep
    /// only the values from the first pass.
    /// </summary>
    private void SetArenaDefenderAssist()
    {
        using (List<Defender>.Enumerator enumerator = this.defenders.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Defender defender = enumerator.Current;
                defender.ResetAssists();
                this.ApplyDefenderNormalSkill(defender);
            }
        }
        using (List<Defender>.Enumerator enumerator = this.defenders.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Defender defender = enumerator.Current;
                if (!defender.isVip)
                {
                    this.ApplyDefenderAssist(defender);
                    using (List<SkillEffect>.Enumerator effectEnumerator = defender.skillEffects.GetEnumerator())
                    {
                        while (effectEnumerator.MoveNext())
                        {
                            SkillEffect skillEffect = effectEnumerator.Current;
                            // Each effect adds its change through a ref to the assist totals, so
                            // the totals build up across effects in list order.
                            skillEffect.ModifyHP(ref defender.assistParam.assistHP);
                            if (skillEffect is SkillEffectHPUp && ((SkillEffectHPUp)skillEffect).frame == ((SkillEffectHPUp)skillEffect).recoverRate && ((SkillEffectHPUp)skillEffect).recoverRate > 0f)
                            {
                                // Heals a share of max HP. For example, maxHp 1000 with
                                // recoverRate 0.05 gives FloatToInt(50f), and that value is added
                                // through AddHp.
                                int hpPointValue = Manager.FloatToInt(defender.maxHp * ((SkillEffectHPUp)skillEffect).recoverRate);
                                defender.AddHp(hpPointValue, true);
                            }
                            skillEffect.ModifyMSP(ref defender.assistParam.assistMSP);
                            if (skillEffect is SkillEffectMSPUp && ((SkillEffectMSPUp)skillEffect).frame == ((SkillEffectMSPUp)skillEffect).recoverRate)
                            {
                                // Same idea for skill points, scaled by skillLimit. For example,
                                // skillLimit 200 with recoverRate 0.1 gives FloatToInt(20f).
                                int pointValue = Manager.FloatToInt((float)defender.skillLimit * ((SkillEffectMSPUp)skillEffect).recoverRate);
                                defender.AddSkillPoint(pointValue);
                            }
                            skillEffect.ModifyAtk(ref defender.assistParam.assistAtk);
                            // defChange starts at zero for each effect. Positive changes also add
                            // to assistDefPlus, while assistDef takes both signs. For example,
                            // effects giving +10 then -4 leave assistDefPlus at +10 and assistDef
                            // at +6.
                            int defChange = 0;
                            skillEffect.ModifyDef(ref defChange, ref defender.assistParam.assistDefMul);
                            if (defChange > 0)
                            {
                                defender.assistParam.assistDefPlus += defChange;
                            }
                            defender.assistParam.assistDef += defChange;
                            skillEffect.ModifyAsp(ref defender.assistParam.assistAsp);
                            skillEffect.ModifyRsp(ref defender.assistParam.assistRsp);
                            skillEffect.ModifyRng(ref defender.assistParam.assistRange);
                            skillEffect.ModifySpd(ref defender.assistParam.assistSpeed);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same two passes as SetArenaDefenderAssist, except that no opponent is skipped for being a
    /// VIP; every opponent receives assists and skill-effect changes.
    /// </summary>
    private void SetArenaOpponentAssist()
    {
        using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Defender defender = enumerator.Current;
                defender.ResetAssists();
                this.ApplyDefenderNormalSkill(defender);
            }
        }
        using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Defender defender = enumerator.Current;
                this.ApplyDefenderAssist(defender);
                using (List<SkillEffect>.Enumerator effectEnumerator = defender.skillEffects.GetEnumerator())
                {
                    while (effectEnumerator.MoveNext())
                    {
                        SkillEffect skillEffect = effectEnumerator.Current;
                        skillEffect.ModifyHP(ref defender.assistParam.assistHP);
                        if (skillEffect is SkillEffectHPUp && ((SkillEffectHPUp)skillEffect).frame == ((SkillEffectHPUp)skillEffect).recoverRate && ((SkillEffectHPUp)skillEffect).recoverRate > 0f)
                        {
                            int hpPointValue = Manager.FloatToInt(defender.maxHp * ((SkillEffectHPUp)skillEffect).recoverRate);
                            defender.AddHp(hpPointValue, true);
                        }
                        skillEffect.ModifyMSP(ref defender.assistParam.assistMSP);
                        if (skillEffect is SkillEffectMSPUp && ((SkillEffectMSPUp)skillEffect).frame == ((SkillEffectMSPUp)skillEffect).recoverRate)
                        {
                            int pointValue = Manager.FloatToInt((float)defender.skillLimit * ((SkillEffectMSPUp)skillEffect).recoverRate);
                            defender.AddSkillPoint(pointValue);
                        }
                        skillEffect.ModifyAtk(ref defender.assistParam.assistAtk);
                        int defChange = 0;
                        skillEffect.ModifyDef(ref defChange, ref defender.assistParam.assistDefMul);
                        if (defChange > 0)
                        {
                            defender.assistParam.assistDefPlus += defChange;
                        }
                        defender.assistParam.assistDef += defChange;
                        skillEffect.ModifyAsp(ref defender.assistParam.assistAsp);
                        skillEffect.ModifyRsp(ref defender.assistParam.assistRsp);
                        skillEffect.ModifyRng(ref defender.assistParam.assistRange);
                        skillEffect.ModifySpd(ref defender.assistParam.assistSpeed);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Refreshes shared screen limits, pre-updates both lists, then updates each unit with its own
    /// list as allies and the other as enemies. Defenders go first, so opponents react to
    /// defenders' state from this step. After that the battle phase is switched between Game and
    /// EnterExit.
    /// </summary>
    private void FixedUpdateArenaDefenders()
    {
        this.FixedUpdateDefenderInfo();
        this.FixedUpdatePreDefenders(this.defenders);
        this.FixedUpdatePreDefenders(this.opponents);
        using (List<Defender>.Enumerator enumerator = this.defenders.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Defender defender = enumerator.Current;
                this.FixedUpdateArenaDefender(defender, this.defenders, this.opponents);
            }
        }
        using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Defender defender = enumerator.Current;
                this.FixedUpdateArenaDefender(defender, this.opponents, this.defenders);
            }
        }
        // In Game, the first unit found with an enter or exit counter above zero switches the
        // phase to EnterExit and plays the change sound. Opponents are checked only if defenders
        // did not already switch, so the sound plays at most once per step.
        if (this.phase == Manager.Phase.Game)
        {
            using (List<Defender>.Enumerator enumerator = this.defenders.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Defender defender = enumerator.Current;
                    if (defender.enterFrame > 0 || defender.exitFrame > 0)
                    {
                        this.phase = Manager.Phase.EnterExit;
                        this.go.PlaySe("character_change");
                        break;
                    }
                }
            }
            if (this.phase == Manager.Phase.Game)
            {
                using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Defender defender = enumerator.Current;
                        if (defender.enterFrame > 0 || defender.exitFrame > 0)
                        {
                            this.phase = Manager.Phase.EnterExit;
                            this.go.PlaySe("character_change");
                            break;
                        }
                    }
                }
            }
        }
        else if (this.phase == Manager.Phase.EnterExit)
        {
            // In EnterExit, the phase returns to Game only when no unit on either side has an
            // enter or exit counter left. The counters are decremented earlier in this same call,
            // so the switch happens on the step where the last counter reaches zero.
            bool hasEnterExit = false;
            using (List<Defender>.Enumerator enumerator = this.defenders.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Defender defender = enumerator.Current;
                    if (defender.enterFrame > 0 || defender.exitFrame > 0)
                    {
                        hasEnterExit = true;
                        break;
                    }
                }
            }
            if (!hasEnterExit)
            {
                using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Defender defender = enumerator.Current;
                        if (defender.enterFrame > 0 || defender.exitFrame > 0)
                        {
                            hasEnterExit = true;
                            break;
                        }
                    }
                }
            }
            if (!hasEnterExit)
            {
                this.phase = Manager.Phase.Game;
            }
        }
    }

    private void FixedUpdateArenaOpponents()
    {
    }

    /// <summary>
    /// Recomputes how far each side may spread across the screen. This needs a shortest-range unit
    /// on both sides; otherwise the stored limits are left unchanged.
    /// </summary>
    private void FixedUpdateDefenderInfo()
    {
        this.ClearArenaCache();
        Defender shortestRangeDefender = this.GetShortestRangeDefender(this.defenders);
        Defender shortestRangeOpponent = this.GetShortestRangeDefender(this.opponents);
        if (shortestRangeOpponent != null && shortestRangeDefender != null)
        {
            int defenderCount = this.aliveDefenders.Count;
            int opponentCount = this.aliveOpponents.Count;
            // Worked example: 5 alive defenders and 3 alive opponents give shares of 1 and 0.6.
            // With shortest ranges of 100 for defenders and 150 for opponents, defenderLimit = 352
            // + max(150 - 100, 64) = 416 and opponentLimit = 352 - max(100 - 90, 64) = 288.
            float defenderShare = (float)defenderCount / 5f;
            float opponentShare = (float)opponentCount / 5f;
            float defenderLimit = 352f + Mathf.Max(shortestRangeOpponent.RangeDistance - shortestRangeDefender.RangeDistance * defenderShare, 64f);
            float opponentLimit = 352f - Mathf.Max(shortestRangeDefender.RangeDistance - shortestRangeOpponent.RangeDistance * opponentShare, 64f);
            // When either side is down to one alive unit or fewer, both sides use the full screen
            // limits instead of the computed ones.
            bool isOpen = defenderCount <= 1 || opponentCount <= 1;
            float defenderRight = (!isOpen) ? Mathf.Min(defenderLimit, this.screenLimitRight) : this.screenLimitRight;
            float opponentLeft = (!isOpen) ? Mathf.Max(opponentLimit, this.screenLimitLeft) : this.screenLimitLeft;
            // The stored limits only widen over time: the defender's right limit can only grow and
            // the opponent's left limit can only shrink.
            this.defenderScreenLimitRight = Mathf.Max(this.defenderScreenLimitRight, defenderRight);
            this.opponentScreenLimitLeft = Mathf.Min(this.opponentScreenLimitLeft, opponentLeft);
        }
    }

    /// <summary>
    /// Runs one step for a single unit. defenders is the unit's own side and opponents is the enemy
    /// side, whichever real list each one is.
    /// </summary>
    private void FixedUpdateArenaDefender(Defender defender, List<Defender> defenders, List<Defender> opponents)
    {
        if (defender.auraEffect)
        {
            // The aura uses the unit's attribute color, or a random hue each step during CutIn or
            // Effect for units in skillCoopCharas. Its alpha is 0 until skillPoint reaches
            // skillLimit, and 1 after that.
            Color auraColor = defender.attrColor;
            if ((this.phase == Manager.Phase.CutIn || this.phase == Manager.Phase.Effect) && this.skillCoopCharas.Contains(defender))
            {
                Utility.Hsv hsv = new Utility.Hsv(Rnd.value, 1f, 1f);
                auraColor = hsv.ToColor();
            }
            auraColor.a = ((defender.skillPoint < defender.skillLimit) ? 0 : 1);
            defender.auraEffect.baseColor = auraColor;
        }
        // Enter and exit counters tick before the alive and on-map checks, so they run down even
        // for dead or off-map units. An exit that reaches zero hides the unit.
        if (defender.enterFrame > 0)
        {
            defender.enterFrame--;
        }
        if (defender.exitFrame > 0)
        {
            defender.exitFrame--;
            if (defender.exitFrame == 0)
            {
                defender.isVisible = false;
            }
        }
        // Dead units are hidden and skip everything else. Off-map units are hidden as well but
        // still get their explosion update.
        if (!defender.isAlive)
        {
            defender.isVisible = false;
            return;
        }
        if (!defender.isOnMap)
        {
            defender.isVisible = false;
            this.UpdateExplosionOnArena(defender);
            return;
        }
        int selfHealPercent;
        // The self-heal aura only works in the Game phase.
        if (LimitedAuraExecute.CommandHpHealAtFront(defender.limitedAuraAssists, out selfHealPercent) && this.phase == Manager.Phase.Game)
        {
            defender.UpdateSelfHeal(selfHealPercent);
        }
        if (this.phase == Manager.Phase.Game)
        {
            this.LimitedAuraParamUpInNoMoveInArena(defender);
        }
        this.UpdateExplosionOnArena(defender);
        defender.isVisible = true;
        defender.frame++;
        defender.UpdateColor(this.map);
        defender.UpdateShake();
        // The map attribute under the unit is read here and checked later for the poison bits 8
        // and 64.
        int attr = this.map.GetAttr(defender.mapCharaPosition);
        defender.hateTarget = null;
        bool isHate = false;
        // The first hate effect whose target is found by deck index in the enemy list, is alive,
        // and has a front-facing deck icon sets hateTarget. If there is no such effect, hateTarget
        // stays null and isHate is false.
        using (List<SkillEffect>.Enumerator enumerator = defender.skillEffects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                SkillEffect skillEffect = enumerator.Current;
                if (skillEffect is SkillEffectHate)
                {
                    SkillEffectHate skillEffectHate = skillEffect as SkillEffectHate;
                    Defender deckIndexDefender = this.GetDeckIndexDefender(skillEffectHate.hateDeckIndex, opponents);
                    if (deckIndexDefender != null && deckIndexDefender.deckIcon != null && deckIndexDefender.deckIcon.isFront && deckIndexDefender.isAlive)
                    {
                        isHate = true;
                        defender.hateTarget = deckIndexDefender;
                        break;
                    }
                }
            }
        }
        if (defender.isHate != isHate)
        {
            defender.isHate = isHate;
        }
        // Outside Game, or while paused, only the pose and animation are handled. Nothing attacks,
        // takes map damage or moves, because the method returns before the movement call at its
        // end.
        if (this.phase != Manager.Phase.Game || this.isPause)
        {
            if (this.isPhaseClear)
            {
                defender.dir = Dir16.Down;
                defender.isMoving = false;
                defender.SetIdleAnim(defender.frame);
            }
            else if (this.phase == Manager.Phase.Wipe || this.phase == Manager.Phase.ArenaWipe)
            {
                // Moves the sprite 10% of the remaining distance toward charaOrigin each step. For
                // example, an offset of 20 becomes 18, then 16.2.
                defender.chara.transform.localPosition = Vector3.Lerp(defender.chara.transform.localPosition, defender.charaOrigin, 0.1f);
                defender.isMoving = false;
                defender.SetIdleAnim(defender.frame);
            }
            else if (this.phase == Manager.Phase.Deploy)
            {
                defender.SetIdleAnim(defender.frame);
            }
            else if (this.phase == Manager.Phase.Effect && defender.effectAttackFrame >= 0)
            {
                defender.SetAction("attack", defender.effectAttackFrame);
            }
            return;
        }
        this.HitCheckMapItem(defender);
        // Poison is checked on the unit's own frame counter every EffectCutInFrame frames. Both
        // poison bits can apply on the same step, and DisablePoison blocks both.
        if (defender.frame % EffectCutInFrame == 0)
        {
            if ((attr & 8) != 0 && !defender.IsAttribute(Chara.AssistParam.Attribute.DisablePoison))
            {
                this.DamageDefender(defender, this.map.poisonDamage, Manager.DamageCause.MapAttrPoison, SkillEffect.AutoType.None);
            }
            if ((attr & 64) != 0 && !defender.IsAttribute(Chara.AssistParam.Attribute.DisablePoison))
            {
                this.DamageDefender(defender, this.map.poisonDamage2, Manager.DamageCause.MapAttrPoison, SkillEffect.AutoType.None);
            }
        }
        this.FixedUpdateDiseaseEffect(defender);
        defender.phaseFrame++;
        // A positive arenaAttackSpeed adds that many attack frames per step. A negative value -n
        // adds one frame every n game frames; for example, -3 adds one on gameFrame 0, 3, 6 and so
        // on. Zero adds one per step.
        if (this.go.arenaAttackSpeed > 0)
        {
            defender.AddAttackFrame(this.go.arenaAttackSpeed);
        }
        else if (this.go.arenaAttackSpeed < 0)
        {
            int frameInterval = Mathf.Abs(this.go.arenaAttackSpeed);
            if (this.gameFrame % frameInterval == 0)
            {
                defender.AddAttackFrame(1);
            }
        }
        else
        {
            defender.AddAttackFrame(1);
        }
        defender.targetFrame++;
        this.UpdateTactics(defender);
        // Stays as constructed unless the idle branch below finds no attack and asks the AI for
        // move and aim vectors.
        Manager.DefenderVector defenderVector = new Manager.DefenderVector();
        if (defender.phase == Chara.Phase.Idle)
        {
            // Lock-on runs on every idle step, but it keeps an existing aim unless a hate target
            // overrides it.
            this.LockonOpponent(defender, defenders, opponents);
            if (defender.IsAttackFrame)
            {
                if (defender.actionStat == Defender.ActionStat.AimChara)
                {
                    // If the aim target is on the map and within range, it becomes the attack
                    // target. Otherwise the nearest enemy within range is taken, as long as it is
                    // not the aim target.
                    if (this.IsCharaOnMap(defender.aimChara))
                    {
                        Vector2 toAim = defender.aimChara.mapPosition - defender.mapPosition;
                        if (toAim.magnitude < (float)defender.RangeDistance)
                        {
                            defender.targetChara = defender.aimChara;
                        }
                    }
                    if (defender.targetChara == null)
                    {
                        Defender nearestOpponent = this.GetNearestOpponent(opponents, defender.mapPosition, (float)defender.RangeDistance);
                        if (nearestOpponent != null && nearestOpponent != defender.aimChara)
                        {
                            defender.targetOpponent = nearestOpponent;
                        }
                    }
                }
                // aspMaxKeepFrame counts steps with a ready attack frame. It is reset when an
                // attack starts, unless isOnJinBug is set; with isOnJinBug set, it is instead
                // reset on idle steps where the attack frame is not ready.
                defender.aspMaxKeepFrame++;
            }
            else if (this.go.arenaParamData.isOnJinBug)
            {
                defender.aspMaxKeepFrame = 0;
            }
            if (defender.isDisableState)
            {
                defender.targetChara = null;
            }
            // With arenaSimultaneousAttack on, a roll from 0 to 100 below the percent for the
            // unit's attr holds the attack back. For example, a percent of 30 blocks on 30 of the
            // 101 possible rolls. attr is used minus one as the index, so it starts at 1.
            bool canAttack = defender.IsAttackFrame && (!this.go.arenaSimultaneousAttack || !(UnityEngine.Random.Range(0, 101) < this.arenaParam_AttackPercent[defender.attr - 1]));
            if (canAttack && !this.EnableAttackOpponent(defender))
            {
                canAttack = false;
            }
            if (defender.targetChara != null && canAttack)
            {
                // Starting an attack clears the hit counter and the attack frame, so the next
                // attack has to charge up again from zero.
                defender.ChangePhase(Chara.Phase.Attack);
                defender.hitCount = 0;
                defender.AttackFrame = 0;
                if (!this.go.arenaParamData.isOnJinBug)
                {
                    defender.aspMaxKeepFrame = 0;
                }
                defender.isMoving = false;
                defender.isAddAttackCount = 0;
                // The double-attack aura sets isAddAttackCount to 1, which adds one extra damage
                // pass over the same targets on each hit.
                if (LimitedAuraExecute.CommandDoubleAttack(defender.limitedAuraAssists))
                {
                    defender.isAddAttackCount = 1;
                    this.CreateLimitedAuraEffect(defender);
                }
                // Only units with a Range of 2 or more that attack an enemy spawn the attack
                // effect from their position toward the target.
                if (defender.IsTargetOpponent() && defender.Range >= 2)
                {
                    AttackEffect.Type type = (AttackEffect.Type)defender.type;
                    this.CreateAttackEffect(type, defender.mapCharaPosition, defender.targetChara.mapCharaPosition, null, null, 0);
                }
                // Estimates damage as hits × max(Atk - Def, 1). For example, 3 hits with Atk 50
                // against Def 45 gives 15. If that reaches the target's HP, the camera zooms on
                // the attacker for 30, with red used for units that are not defender type.
                int estimatedDamage = 0;
                for (int i = 0; i < defender.unit.hit; i++)
                {
                    estimatedDamage += Mathf.Max(defender.Atk - defender.targetChara.Def, 1);
                }
                if (estimatedDamage >= defender.targetChara.hp)
                {
                    if (defender.IsDefenderType())
                    {
                        this.mapScrollManager.StartZoom(new Vector2(defender.mapCharaPosition.x, defender.mapCharaPosition.y), 30);
                    }
                    else
                    {
                        this.mapScrollManager.StartZoom(new Vector2(defender.mapCharaPosition.x, defender.mapCharaPosition.y), 30, Color.red);
                    }
                }
            }
            else
            {
                defenderVector = this.LockonOpponentAI(defender, defenders, opponents);
            }
            defender.SetIdleAnim(defender.frame);
        }
        else if (defender.phase == Chara.Phase.Attack)
        {
            // In Attack, a target that has left the map drops the attack target. If it was an ally
            // target, the aim state is also reset the same way ResetLockonOpponent does it. An
            // enemy that moves out of range is dropped as well. Without a target, the unit moves
            // on to Swing.
            if (!this.IsCharaOnMap(defender.targetChara))
            {
                if (defender.IsTargetDefender())
                {
                    defender.actionStat = Defender.ActionStat.Stop;
                    defender.actionFrame = 0;
                    defender.aimChara = null;
                }
                defender.targetChara = null;
            }
            else if (defender.IsTargetOpponent())
            {
                Vector2 toTarget = defender.targetChara.mapPosition - defender.mapPosition;
                if (toTarget.magnitude > defender.RangeDistance)
                {
                    defender.targetChara = null;
                }
            }
            if (defender.targetChara == null)
            {
                defender.ConnectPhase(Chara.Phase.Swing);
            }
            else
            {
                defender.dir = Dirf.GetLookAtDir16(defender.mapPosition, defender.targetChara.mapPosition);
                defender.SetAction("attack", defender.phaseFrame - 1);
                int hitFrame = defender.GetHitFrame();
                // Hit n lands once phaseFrame - 1 reaches hitFrame + n × hitInterval, so hits are
                // spaced hitInterval frames apart starting at the animation's hit frame.
                if (defender.phaseFrame - 1 >= hitFrame + defender.hitCount * Manager.hitInterval)
                {
                    if (defender.IsTargetOpponent())
                    {
                        // If the main target's HP is already zero, no damage is dealt, but the hit
                        // is still counted below.
                        if (defender.targetOpponent.hp > 0)
                        {
                            List<Defender> targets = new List<Defender>();
                            // An all-attack unit strikes every alive enemy within range, not only
                            // its main target.
                            if (defender.isAllAttack)
                            {
                                using (List<Defender>.Enumerator enumerator = opponents.GetEnumerator())
                                {
                                    while (enumerator.MoveNext())
                                    {
                                        Defender opponent = enumerator.Current;
                                        if (opponent.isAlive)
                                        {
                                            Vector2 toOpponent = opponent.mapPosition - defender.mapPosition;
                                            float distance = toOpponent.magnitude;
                                            if (distance < (float)defender.RangeDistance)
                                            {
                                                targets.Add(opponent);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (defender.unit.isLaserAttack > 0)
                            {
                                targets.Add(defender.targetOpponent);
                                if (defender.hitCount == 0)
                                {
                                    Vector2 toTarget = defender.targetOpponent.mapPosition - defender.mapPosition;
                                    float targetDistance = toTarget.magnitude;
                                    if (targetDistance >= 1f)
                                    {
                                        toTarget.Normalize();
                                        using (List<Defender>.Enumerator enumerator = opponents.GetEnumerator())
                                        {
                                            while (enumerator.MoveNext())
                                            {
                                                Defender opponent = enumerator.Current;
                                                if (!(opponent == defender.targetOpponent) && opponent.isAlive)
                                                {
                                                    Vector2 toOpponent = opponent.mapPosition - defender.mapPosition;
                                                    float projection = Vector2.Dot(toTarget, toOpponent);
                                                    if (0f <= projection && projection <= targetDistance)
                                                    {
                                                        float opponentDistance = toOpponent.magnitude;
                                                        // Perpendicular distance from the beam line, by
                                                        // Pythagoras: a target 50 along and 30 off the line
                                                        // gives sqrt(50*50 + 50*0)… for toOpponent length 58.31
                                                        // and projection 50, sqrt(3400 - 2500) = 30.
                                                        float lineDistance = Mathf.Sqrt(opponentDistance * opponentDistance - projection * projection);
                                                        // The line counts as touching when it passes within
                                                        // 1.25 radii of the enemy; for example, a radius of
                                                        // 20 gives a band of 25.
                                                        if (lineDistance < opponent.radius * 1.25f)
                                                        {
                                                            targets.Add(opponent);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                targets.Add(defender.targetOpponent);
                            }
                            // Damage dealt to targets with isDamageReturn is summed over all
                            // passes and sent back to the attacker once, with no source unit.
                            int returnDamage = 0;
                            using (List<Defender>.Enumerator enumerator = targets.GetEnumerator())
                            {
                                while (enumerator.MoveNext())
                                {
                                    Defender opponent = enumerator.Current;
                                    AttackHit attackHit = this.CalculateDamage(defender, opponent);
                                    int damage = this.AttackOpponent(defender, opponent, attackHit, null, defender.hitCount, true, false, SkillEffect.AutoType.None).damage;
                                    if (opponent.isDamageReturn)
                                    {
                                        returnDamage += damage;
                                    }
                                }
                            }
                            // Each extra pass recalculates damage per target, so extra hits can
                            // differ from the first pass.
                            for (int j = 0; j < defender.isAddAttackCount; j++)
                            {
                                using (List<Defender>.Enumerator enumerator = targets.GetEnumerator())
                                {
                                    while (enumerator.MoveNext())
                                    {
                                        Defender opponent = enumerator.Current;
                                        AttackHit attackHit = this.CalculateDamage(defender, opponent);
                                        int damage = this.AttackOpponent(defender, opponent, attackHit, null, defender.hitCount, true, false, SkillEffect.AutoType.None).damage;
                                        if (opponent.isDamageReturn)
                                        {
                                            returnDamage += damage;
                                        }
                                    }
                                }
                            }
                            if (returnDamage > 0)
                            {
                                this.AttackOpponent(null, defender, returnDamage, null, 0, true, false, SkillEffect.AutoType.None, false);
                            }
                        }
                        // hitCount is counted whether or not damage was dealt. After unit.hit
                        // hits, the unit moves on to Attack2.
                        if (++defender.hitCount >= defender.unit.hit)
                        {
                            defender.ConnectPhase(Chara.Phase.Attack2);
                        }
                    }
                    else
                    {
                        // A unit whose target is not an enemy heals once at the first hit frame
                        // and goes straight to Attack2. For example, Heal 120 at healerRate 75
                        // gives 120 × 75 / 100 = 90, using integer division.
                        defender.ConnectPhase(Chara.Phase.Attack2);
                        int healAmount = defender.Heal * this.go.playerParamInfo.healerRate / 100;
                        List<Chara> healTargets = new List<Chara>();
                        // All-heal covers allies within range other than the healer itself, VIPs
                        // and dead units. It compares squared distances, so no square root is
                        // needed.
                        if (defender.isAllHeal)
                        {
                            using (List<Defender>.Enumerator enumerator = defenders.GetEnumerator())
                            {
                                while (enumerator.MoveNext())
                                {
                                    Defender ally = enumerator.Current;
                                    if (!(ally == defender))
                                    {
                                        if (!ally.isVip)
                                        {
                                            if (ally.isAlive)
                                            {
                                                float sqrDistance = (ally.mapPosition - defender.mapPosition).SqrMagnitude();
                                                if (sqrDistance < (float)defender.SqrRangeDistance)
                                                {
                                                    healTargets.Add(ally);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            healTargets.Add(defender.targetChara);
                        }
                        int healPercent = 0;
                        if (LimitedAuraExecute.CommandAddHpHeal(defender.limitedAuraAssists, out healPercent))
                        {
                            // The aura percent scales the amount after healerRate. For example, 90
                            // at 150% becomes 135.
                            healAmount = healAmount * healPercent / 100;
                            this.CreateLimitedAuraEffect(defender);
                        }
                        bool anyEffectRemoved = false;
                        using (List<Chara>.Enumerator enumerator = healTargets.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                Defender healTarget = (Defender)enumerator.Current;
                                healTarget.AddHp(healAmount, false);
                                this.CreateSkillEffectRiseLabel(healTarget, "HP+" + healAmount, Chara.ParamType.Hp, false, 1f);
                                this.CreateCharaAnimEffect((Vector3)(healTarget.mapPosition + this.skillParamEffectPosition), 5036, 50f);
                                // Each target may lose an effect through UpdateHealAddEffect. The
                                // aura effect is shown once afterwards if any target lost one.
                                bool effectRemoved = this.UpdateHealAddEffect(defender, healTarget);
                                if (effectRemoved)
                                {
                                    anyEffectRemoved = true;
                                }
                            }
                        }
                        if (anyEffectRemoved)
                        {
                            this.CreateLimitedAuraEffect(defender);
                        }
                    }
                }
            }
        }
        else if (defender.phase == Chara.Phase.Attack2)
        {
            // Attack2 plays the attack animation to its end. On the last frame, at totalFrame - 1,
            // it counts the action, returns to Idle and clears both the attack target and the
            // counter target.
            defender.SetAction("attack", defender.phaseFrame - 1);
            int totalFrame = defender.GetTotalFrame();
            if (defender.phaseFrame - 1 >= totalFrame - 1)
            {
                defender.IncrementActionCount();
                defender.ChangePhase(Chara.Phase.Idle);
                defender.targetChara = null;
                defender.counterTarget = null;
            }
        }
        else if (defender.phase == Chara.Phase.Swing)
        {
            // Swing follows the same hit timing as Attack but only shows "Miss" labels. Each one
            // is shifted up to 25 left or right at random and 25 higher per hit; for example,
            // hitCount 2 puts the label 50 up.
            defender.SetAction("attack", defender.phaseFrame - 1);
            int hitFrame = defender.GetHitFrame();
            if (defender.phaseFrame - 1 >= hitFrame + defender.hitCount * Manager.hitInterval)
            {
                Vector3 labelPosition = defender.mapEffectPosition + new Vector3((Rnd.value - 0.5f) * 50f, (float)(defender.hitCount * 25), 0f);
                this.CreateRiseLabel(Vector3Extensions.FlipY(labelPosition), "Miss", defender.typeColor, 2f, RiseLabel.ScaleType.Normal);
                if (++defender.hitCount >= defender.unit.hit)
                {
                    defender.ConnectPhase(Chara.Phase.Attack2);
                }
            }
        }
        // Movement is applied on every step that reaches this point. In every phase except an idle
        // step that started no attack, the vectors are the ones set at construction.
        this.MoveArenaDefender(defender, defenderVector.moveVector, defenderVector.aimVector);
    }

    private void FixedUpdateArenaStatus()
    {
    }

    /// <summary>
    /// Picks an aim target in priority order. A hate target replaces any other aim; an existing aim
    /// is kept; nothing is chosen until the phase has lasted the lock-on wait for the unit's AI
    /// type. After that, tactics and AI type decide the choice.
    /// </summary>
    private void LockonOpponent(Defender defender, List<Defender> defenders, List<Defender> opponents)
    {
        if (defender.isHate && defender.aimChara != defender.hateTarget)
        {
            this.SetOpponentAsAimChara(defender, defender.hateTarget);
            return;
        }
        if (defender.actionStat == Defender.ActionStat.AimChara)
        {
            return;
        }
        Defender.AIType aiType = defender.aiType;
        if (defender.phaseFrame < this.arenaParam_LockonWait[(int)aiType])
        {
            return;
        }
        if (defender.tacticsType == Chara.TacticsType.Charge)
        {
            // Charge tactics aim at the farthest enemy within the screen limit. If none is found,
            // the aim is left as it was.
            Defender farestOpponentInScreenLimit = this.GetFarestOpponentInScreenLimit(defender, opponents);
            if (farestOpponentInScreenLimit != null)
            {
                this.SetOpponentAsAimChara(defender, farestOpponentInScreenLimit);
            }
            return;
        }
        if (defender.tacticsType == Chara.TacticsType.Guard)
        {
            if (aiType == Defender.AIType.Heal)
            {
                // Under Guard, a healer aims at the pick GetHighestDamageOpponent makes from its
                // own side with a threshold of 0. Failing that, or for other AI types, it aims at
                // the enemy nearest the unit's side, using a very large distance cap.
                Defender highestDamageOpponent = this.GetHighestDamageOpponent(defenders, defender, 0);
                if (highestDamageOpponent != null)
                {
                    this.SetOpponentAsAimChara(defender, highestDamageOpponent);
                }
                else
                {
                    Defender nearestOpponentToDefenders = this.GetNearestOpponentToDefenders(defenders, opponents, 2.14748365E+09f);
                    if (nearestOpponentToDefenders != null)
                    {
                        this.SetOpponentAsAimChara(defender, nearestOpponentToDefenders);
                    }
                }
            }
            else
            {
                Defender nearestOpponentToDefenders = this.GetNearestOpponentToDefenders(defenders, opponents, 2.14748365E+09f);
                if (nearestOpponentToDefenders != null)
                {
                    this.SetOpponentAsAimChara(defender, nearestOpponentToDefenders);
                }
            }
        }
        else
        {
            if (aiType == Defender.AIType.Heal)
            {
                // Without Charge or Guard, a healer uses the configured damage threshold and
                // otherwise falls back to the enemy nearest itself. Other AI types aim at the
                // enemy with the shortest range.
                Defender highestDamageOpponent = this.GetHighestDamageOpponent(defenders, defender, this.go.arenaParamData.arenaParamHealer_LimitDamage);
                if (highestDamageOpponent != null)
                {
                    this.SetOpponentAsAimChara(defender, highestDamageOpponent);
                }
                else
                {
                    Defender nearestOpponent = this.GetNearestOpponent(opponents, defender.mapPosition, 2.14748365E+09f);
                    if (nearestOpponent != null)
                    {
                        this.SetOpponentAsAimChara(defender, nearestOpponent);
                    }
                }
            }
            else
            {
                Defender shortestRangeDefender = this.GetShortestRangeDefender(opponents);
                if (shortestRangeDefender != null)
                {
                    this.SetOpponentAsAimChara(defender, shortestRangeDefender);
                }
            }
        }
    }

    /// <summary>
    /// Puts the unit into AimChara with the given target and restarts targetFrame, which counts
    /// steps since the aim was set.
    /// </summary>
    private void SetOpponentAsAimChara(Defender defender, Defender opponent)
    {
        defender.actionStat = Defender.ActionStat.AimChara;
        defender.targetFrame = 0;
        defender.aimChara = opponent;
    }

    /// <summary>
    /// Clears the aim and returns the unit to Stop with its action frame at zero.
    /// </summary>
    private void ResetLockonOpponent(Defender defender)
    {
        defender.actionStat = Defender.ActionStat.Stop;
        defender.actionFrame = 0;
        defender.aimChara = null;
    }
}
