/*
 * Handles the arena battle on the Manager. It works out the defender side's share of the remaining
 * strength in two ways: by HP scaled to each side's max HP, or by HP set against the enemy's
 * estimated damage. It ends and leaves the arena, and runs charge and guard tactics for the
 * player's buttons and for an AI on the opponent side. The tactics rely on frame counters on the
 * Manager: arenaTacticsDisableFrames for the player and the arenaAI* fields for the AI, which
 * count down once per update call. It also applies no-move parameter bonuses, resolves explosions
 * and explosion counter damage, runs per-frame skill effects and picks skill targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Manager
{
    #region ArenaUnitGauge 更新処理
    /// <summary>
    /// 被撃破数比率から、HPの合計値にて、残存戦力比率計算
    /// </summary>
    /// <returns>味方の残存戦力比率</returns>
    private float GetTotalHpPercentageOnDefenderSide()
    {
        // 撃破数比に基づいて HP を合計する
        int defenderHp = 0;
        // GetTotalHpMaxHp adds into its ref arguments rather than resetting them, so both totals
        // must start at zero.
        int defenderMaxhp = 0;
        GetTotalHpMaxHp(defenders, ref defenderHp, ref defenderMaxhp);

        int opponentHp = 0;
        int opponentMaxHp = 0;
        GetTotalHpMaxHp(opponents, ref opponentHp, ref opponentMaxHp);

        // When no non-VIP unit on either side is alive and on the map, the gauge is shown as fully
        // on the defender side.
        if (defenderHp + opponentHp <= 0)
        {
            return 1f;
        }

        // Rescales defender HP onto the opponent's max-HP scale so that sides of different size
        // compare fairly. Example: defender 500 of 1000 and opponent 400 of 2000 give 500 * 2 =
        // 1000, and 1000 / (1000 + 400) ≈ 0.714.
        float defenderFixHp = defenderHp * (opponentMaxHp / (float)defenderMaxhp);
        // Float guard against dividing by a near-zero sum once the defender HP has been rescaled.
        if (Mathf.Approximately(defenderFixHp + opponentHp, 0f))
        {
            return 1f;
        }

        return Mathf.Clamp01(defenderFixHp / (defenderFixHp + opponentHp));
    }

    private float GetTotalDpsPercentageOnDefenderSide()
    {
        // 全体の HP 合計
        int defenderHp = GetTotalHpOnDifenderSide();
        int opponentHp = GetTotalHpOnOpponentSide();

        // 残存DPSの比に基づいて HP を合計する
        int defenderDps = GetTotalDpsOnDifenderSide();
        int opponentDps = GetTotalDpsOnOpponentSide();

        // Returns 1 only when both sides have no HP. If one side still has HP, the sum of the
        // weighted values below stays positive.
        if (defenderHp + opponentHp <= 0)
        {
            return 1f;
        }

        // Each side's HP is divided by the other side's damage rate, which gives roughly how long
        // it lasts. Max(...,1) prevents division by zero when a side deals nothing. Example: 1000
        // / 50 = 20 against 600 / 60 = 10 gives 20 / 30 ≈ 0.667.
        float defenderFixHp = (defenderHp / (float)Mathf.Max(opponentDps, 1));
        float opponentFixHp = (opponentHp / (float)Mathf.Max(defenderDps, 1));
        return Mathf.Clamp01(defenderFixHp / (defenderFixHp + opponentFixHp));
    }

    /// <summary>
    /// Max HP counts every non-VIP unit, including dead or off-map ones, while current HP counts
    /// only those alive and on the map. The ratio therefore falls as units are lost.
    /// </summary>
    private void GetTotalHpMaxHp(List<Defender> _def
        , ref int totalHp
        , ref int totalMaxHp)
    {
        foreach (var def in _def)
        {
            if (def.isVip)
            {
                continue;
            }
            totalMaxHp += def.maxHp;
            if (!def.isOnMap || !def.isAlive)
            {
                // 配置されているかつ、生存している場合のみ、
                // 配置されている生存者の情報をもとに算出する
                continue;
            }
            totalHp += def.hp;
        }
    }

    private int GetTotalHpOnDifenderSide()
    {
        int sumHp = 0;
        foreach (var def in defenders)
        {
            if (!def.isOnMap || !def.isAlive || def.isVip)
            {
                continue;
            }
            sumHp += def.hp;
        }
        return sumHp;
    }

    private int GetTotalHpOnOpponentSide()
    {
        int sumHp = 0;
        foreach (var def in opponents)
        {
            if (!def.isOnMap || !def.isAlive || def.isVip)
            {
                // 配置されているかつ、生存している場合のみ、
                // 配置されている生存者の情報をもとに算出する
                continue;
            }
            sumHp += def.hp;
        }
        return sumHp;
    }

    private int GetTotalDpsOnDifenderSide()
    {
        int sumDps = 0;
        foreach (var def in defenders)
        {
            if (!def.isOnMap || !def.isAlive || def.isVip)
            {
                continue;
            }

            // The product is truncated to int, and the attack-frame ratio is clamped to 0..1.
            // Example: Atk 50, hit 0.9, ratio 1 gives 4500, and with Asp 30 integer division adds
            // 150.
            int estimatedAtk = (int)(def.Atk * def.unit.hit * 100 * Mathf.Clamp01(def.AttackFrameRatio));
            // Asp is floored at 1 to avoid dividing by zero. Integer division drops any remainder
            // for each unit.
            sumDps += estimatedAtk / Mathf.Max(def.Asp, 1);
        }
        return sumDps;
    }

    private int GetTotalDpsOnOpponentSide()
    {
        int sumDps = 0;
        foreach (var def in opponents)
        {
            if (!def.isOnMap || !def.isAlive || def.isVip)
            {
                // 配置されているかつ、生存している場合のみ、
                // 配置されている生存者の情報をもとに算出する
                continue;
            }

            int estimatedAtk = (int)(def.Atk * def.unit.hit * 100 * Mathf.Clamp01(def.AttackFrameRatio));
            sumDps += estimatedAtk / Mathf.Max(def.Asp, 1);
        }
        return sumDps;
    }
    #endregion

    /// <summary>
    /// Refreshes the influence UI, clears milestones, records the outcome in go.arenaIsWin, then
    /// switches to the ArenaClear phase and removes map items.
    /// </summary>
    void ResultArena(bool isWin)
    {
        UpdateArenaInfluenceUI();
        ClearBattleMilestone();
        go.arenaIsWin = isWin;
        ChangePhase(Phase.ArenaClear);
        DisappearMapItems();
    }

    /// <summary>
    /// An exhibition match returns to the arena top screen and any other match goes to the result
    /// screen. Both then fade out through the arena loading transit.
    /// </summary>
    void ClearArena()
    {
        if (go.IsArenaExhibition())
        {
            SceneManagerArena.SetArenaType(SceneManagerArena.ArenaType.Top);
        }
        else
        {
            SceneManagerArena.SetArenaType(SceneManagerArena.ArenaType.Result);
        }
        go.transitMode = TransitMode.ArenaLoading;
        ChangePhase(Phase.FadeOut);
    }


    #region 突撃と援護 新規実装
    /// <summary>
    /// すべてのキャラクターに行動パターンを指令する。
    /// </summary>
    /// <param name="isDefenderType">防衛陣営の場合はtrue</param>
    /// <param name="tacticsType">行動パターンの種類</param>
    void OrderToTactics(bool isDefenderType, Chara.TacticsType tacticsType)
    {
        // Only units in the alive lists receive the order, so dead units keep their tactics state.
        List<Defender> src = isDefenderType ? aliveDefenders : aliveOpponents;
        foreach (Defender def in src)
        {
            StartTactics(def, tacticsType);
        }

    }

    void UpdateOrderToTactics()
    {
        // Does nothing outside the Game phase or while paused, so none of the tactics countdowns
        // advance then.
        if (phase == Phase.Game && !isPause)
        {
            UpdateAIOrderToTactics();
            if (arenaTacticsDisableFrames > 0)
            {
                // When the player's lockout runs out, both button colliders are re-enabled and the
                // grey tint set by OnClickTactics* is reverted to white.
                if (--arenaTacticsDisableFrames <= 0)
                {
                    ao.chargeCollider.enabled = true;
                    ao.guardCollider.enabled = true;
                    ao.chargeButton.color = Color.white;
                    ao.guardButton.color = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// AIが指令する
    /// </summary>
    void UpdateAIOrderToTactics()
    {
        // アクセス禁止時間を進める。
        // 禁止時間が過ぎたら、指令決定する。
        if (arenaAITacticsDelayFrames > 0)
        {
            // The queued AI order fires on the call where the delay reaches exactly zero, and it
            // also starts the AI cooldown. The return below skips all other AI logic while a delay
            // is pending, including on the call where the order fires.
            if (--arenaAITacticsDelayFrames == 0)
            {
                if (arenaAITacticsType != Chara.TacticsType.None)
                {
                    arenaAITacticsDisableFrames = go.arenaParamData.arenaParam_DisableTacticsFrame;
                    OrderToTactics(false, arenaAITacticsType);
                }
            }
            return;
        }

        // 禁止時間が過ぎているか、禁止時間になる決定がなければ、
        // 攻勢防勢をするかどうかの判断をする。
        if (arenaAITacticsDisableFrames > 0)
        {
            // During the AI cooldown, no new decision is evaluated.
            --arenaAITacticsDisableFrames;
        }
        else
        {
            // A negative update counter turns off the AI's periodic decisions entirely.
            if (arenaAIUpdateFrames < 0)
            {
                return;
            }

            // Decisions are made only on the call where the interval counter reaches zero; after
            // that it is reloaded from arenaParam_AIUpdateFrame.
            if (--arenaAIUpdateFrames > 0)
            {
                return;
            }

            arenaAIUpdateFrames = go.arenaParamData.arenaParam_AIUpdateFrame;

            int atkNum = 0;
            int defNum = 0;
            // The AI charges when the count returned for the opponent side is above 1 and above
            // the number of living defenders.
            atkNum = GetFirstAttackingDefenders(Chara.DefenderType.ArenaOpponent);
            if (atkNum > 1 && atkNum > aliveDefenders.Count)
            {
                RequestAITactics(Chara.TacticsType.Charge);
            }
            // The guard check runs after the charge check. If the charge request was accepted, its
            // delay is now at least 1 and RequestAITactics ignores this guard request, so charge
            // wins when both conditions hold.
            defNum = GetFirstAttackingDefenders(Chara.DefenderType.ArenaDefender);
            if (defNum > 1 && defNum > aliveOpponents.Count)
            {
                RequestAITactics(Chara.TacticsType.Guard);
            }
        }
    }

    /// <summary>
    /// AIが攻勢防勢リクエスト
    /// </summary>
    /// <param name="tacticsType">行動パターンの種類</param>
    void RequestAITactics(Chara.TacticsType tacticsType)
    {
        // A request is accepted only when there is no cooldown and no order pending, so the first
        // request in a window wins and later ones are dropped.
        if (arenaAITacticsDisableFrames <= 0 && arenaAITacticsDelayFrames <= 0)
        {
            arenaAITacticsType = tacticsType;
            // Random.Range with int arguments excludes the max. The delay is kept at one frame or
            // more so the countdown in UpdateAIOrderToTactics always fires the order.
            arenaAITacticsDelayFrames = Mathf.Max(UnityEngine.Random.Range(0, go.arenaParamData.arenaParam_AIMaxDelayTacticsFrame), 1);
        }
    }

    /// <summary>
    /// Any type other than Charge shows "GUARD!". The label is blue for arena defenders and red for
    /// every other side.
    /// </summary>
    void StartTactics(Defender defender, Chara.TacticsType tacticsType)
    {
        defender.tacticsType = tacticsType;
        defender.tacticsFrames = go.arenaParamData.arenaParam_MaxTacticsFrame;
        // Every call resets the duration to arenaParam_MaxTacticsFrame, so re-ordering a unit
        // already in tactics starts its timer again.
        CreateRiseLabel(defender.mapEffectPosition.FlipY(), tacticsType == Chara.TacticsType.Charge ? "CHARGE!" : "GUARD!", defender.defenderType == Chara.DefenderType.ArenaDefender ? Color.blue : Color.red, 2.0f, RiseLabel.ScaleType.Normal);
    }
    void UpdateTactics(Defender defender)
    {
        if (defender.tacticsType != Chara.TacticsType.None)
        {
            // Counts the tactics duration down once per call. On expiry the unit returns to None
            // and its lock-on target is cleared.
            if (--defender.tacticsFrames <= 0)
            {
                defender.tacticsType = Chara.TacticsType.None;

                // Effectとしては未実装だが、継続ターゲットはクリアしておく必要がある。突撃終了で継続も終了らしいので。
                ResetLockonOpponent(defender);
            }
        }
    }
    #endregion

    #region ボタンを押した場合の挙動
    /// <summary>
    /// 攻撃ボタンを押した場合の挙動
    /// </summary>
    /// <param name="obj">https://docs.unity3d.com/ja/current/ScriptReference/GameObject.html </param>
    public void OnClickTacticsCharge(GameObject obj)
    {
        // Locks both buttons for arenaParam_DisableTacticsFrame and greys them. It orders all
        // living defenders to charge, then with probability arenaParam_AITacticsCounterGuardRatio
        // asks the AI to counter with guard, subject to RequestAITactics' gate.
        if (phase == Phase.Game && !isPause)
        {
            arenaTacticsDisableFrames = go.arenaParamData.arenaParam_DisableTacticsFrame;
            ao.chargeCollider.enabled = false;
            ao.guardCollider.enabled = false;
            ao.chargeButton.color = Color.gray;
            ao.guardButton.color = Color.gray;
            OrderToTactics(true, Chara.TacticsType.Charge);

            if (Rnd.value < (double)go.arenaParamData.arenaParam_AITacticsCounterGuardRatio)
            {
                RequestAITactics(Chara.TacticsType.Guard);
            }
        }
    }
    /// <summary>
    /// 防御のボタンを押した場合の挙動
    /// </summary>
    /// <param name="obj">https://docs.unity3d.com/ja/current/ScriptReference/GameObject.html </param>
    public void OnClickTacticsGuard(GameObject obj)
    {
        // Mirror of the charge handler: it orders guard and may prompt an AI counter-charge using
        // arenaParam_AITacticsCounterChargeRatio.
        if (phase == Phase.Game && !isPause) {
            arenaTacticsDisableFrames = go.arenaParamData.arenaParam_DisableTacticsFrame;
            ao.chargeCollider.enabled = false;
            ao.guardCollider.enabled = false;
            ao.chargeButton.color = Color.gray;
            ao.guardButton.color = Color.gray;
            OrderToTactics(true, Chara.TacticsType.Guard);

            if (Rnd.value < (double)go.arenaParamData.arenaParam_AITacticsCounterChargeRatio) {
                RequestAITactics(Chara.TacticsType.Charge);
            }
        }
    }
    #endregion ボタンを押した場合の挙動

    #region 特技の's'効果値をられる場合の挙動

    /// <summary>
    /// Adds arenaParamValue from every ParamUpInNoMove command into the matching assist field. The
    /// values are added to what is already there, so each call accumulates further. Parameters not
    /// listed in the switch are ignored.
    /// </summary>
    private void LimitedAuraParamUpInNoMoveInArena(Defender defender)
    {
        foreach (var lac in defender.limitedAuraCommands)
        {
            if (lac.command == LimitedAuraBase.Command.ParamUpInNoMove)
            {
                // The cast through object throws if an element tagged ParamUpInNoMove is not
                // actually this command type.
                LimitedAuraCommandParamUpInNoMove command = (LimitedAuraCommandParamUpInNoMove)(object)lac;
                int val = command.arenaParamValue;
                switch (command.param)
                {
                    case LimitedAuraBase.Param.Atk:
                        defender.limitedAuraAssistParam.assistAtk += val;
                        break;
                    case LimitedAuraBase.Param.Def:
                        defender.limitedAuraAssistParam.assistDef += val;
                        break;
                    case LimitedAuraBase.Param.Asp:
                        defender.limitedAuraAssistParam.assistAsp += val;
                        break;
                    case LimitedAuraBase.Param.Rsp:
                        defender.limitedAuraAssistParam.assistRsp += val;
                        break;
                    case LimitedAuraBase.Param.Range:
                        defender.limitedAuraAssistParam.assistRange += val;
                        break;
                    case LimitedAuraBase.Param.Speed:
                        defender.limitedAuraAssistParam.assistSpeed += val;
                        break;
                    case LimitedAuraBase.Param.Hp:
                        defender.limitedAuraAssistParam.assistHp += val;
                        break;
                    case LimitedAuraBase.Param.Msp:
                        defender.limitedAuraAssistParam.assistMsp += val;
                        break;
                }
            }
        }
    }

    #endregion 特技の's'効果値をられる場合の挙動

    #region 爆発

    /// <summary>
    /// Advances every explosion of this unit. A finished explosion damages its target only if that
    /// target is still alive and on the map, and is then queued for removal.
    /// </summary>
    void UpdateExplosionOnArena(Defender defender)
    {
        foreach (var explosion in defender.explosionList)
        {
            explosion.Update();
            if (explosion.IsFinish)
            {
                if (explosion.damageChara != null && explosion.damageChara.isAlive && explosion.damageChara.isOnMap)
                {
                    // Damage is dealt with a null attacker and the Explosion hit effect, with
                    // popup shown and reflection off.
                    AttackOpponent(null, (Defender)(object)explosion.damageChara, new AttackHit(explosion.damage, AttackHit.HitEffect.Explosion), null, explosion.hitIndex, true, false, SkillEffect.AutoType.None);
                }
                defender.deleteExplosionList.Add(explosion);
            }
        }

        // Removal happens after the loop because changing explosionList while enumerating it with
        // foreach would throw.
        foreach (var explosion in defender.deleteExplosionList)
        {
            defender.explosionList.Remove(explosion);
        }
    }

    #endregion

    /// <summary>
    /// 爆発カウンター
    /// </summary>
    /// <param name="attackChara">爆発の判定をとるキャラクター</param>
    /// <param name="damageValue">ダメージ予定値（クリティカルなどの計算前）</param>
    public void ReturnAttackOpponents(Defender attackChara, int damageValue)
    {
        // No skill and hit index 0 are passed for every counter hit.
        SkillAttack skillAttack = null;
        int hitIndex = 0;

        // Hits every other living unit on both sides whose distance from attackChara is strictly
        // less than its RangeDistance. Zero damage is allowed.
        foreach( var def in defenders)
        {
            if(def == attackChara)
            {
                continue;
            }

            // 生きてないと爆発起きない。
            if (!def.isAlive)
            {
                continue;
            }

            // vipなら、そもそも、既に攻撃可能でないので除外
            if (def.isVip) { continue; }

            // デッキ上で背面にいたら、配置可能判定をされないので、ダメージ判定対象から除外。
            if(def.deckIcon != null && !def.deckIcon.isFront) { continue; }

            Vector2 dist = def.mapPosition - attackChara.mapPosition;
            float length = dist.magnitude;
            // Strict comparison: a unit exactly at RangeDistance is not hit.
            if(length < attackChara.RangeDistance)
            {
                ReturnAttackOpponent(null, def, damageValue, skillAttack, hitIndex
                    , true, false, SkillEffect.AutoType.None, true);
            }
        }

        // The opponent loop skips only attackChara itself and dead units. VIP and deck-position
        // checks apply only on the defender side.
        foreach (var opp in opponents)
        {
            if (opp == attackChara)
            {
                continue;
            }

            // 生きてないと爆発起きない。
            if (!opp.isAlive)
            {
                continue;
            }

            Vector2 dist = opp.mapPosition - attackChara.mapPosition;
            float length = dist.magnitude;
            if (length < attackChara.RangeDistance)
            {
                ReturnAttackOpponent(null, opp, damageValue, skillAttack, hitIndex
                    , true, false, SkillEffect.AutoType.None, true);
            }
        }

    }

    private AttackResult ReturnAttackOpponent(Defender attackChara, Defender damageChara, int damage,
        SkillAttack skillAttack = null, int hitIndex = 0, bool showPopup = true, bool isReflect = false,
        SkillEffect.AutoType isAuto = SkillEffect.AutoType.None, bool allowZeroDamage = false)
    {
        // Thin wrapper that packs the damage and the zero-damage flag into an AttackHit for
        // AttackOpponent.
        return AttackOpponent(attackChara, damageChara, new AttackHit(damage, allowZeroDamage), skillAttack,
            hitIndex, showPopup, isReflect, isAuto);
    }

    /// <summary>
    /// 全単位効果処理を行う。
    /// 毎フレームコールされる。
    /// </summary>
    private void FixedUpdateArenaSkillEffects()
    {
        // Only in the Game phase and unpaused. Defenders are processed before opponents, and for
        // each unit the main update runs before the after-update.
        if (phase == Phase.Game && !isPause)
        {
            foreach (Defender d in defenders)
            {
                FixedUpdateSkillEffectsChara(d);
                FixedAfterUpdateSkillEffects(d);
            }

            foreach (Defender o in opponents)
            {
                FixedUpdateSkillEffectsChara(o);
                FixedAfterUpdateSkillEffects(o);
            }

        }
    }

    /// <summary>
    /// スキル対象取得
    /// </summary>
    private List<SkillTarget> GetArenaSkillTargets(Defender skillDefender, Skill skill)
    {
        // "Attacker" target types mean the caster's enemy side and "Defender" types its own side,
        // judged by IsDefenderType. Range checks use the true distance (the vector's magnitude),
        // strictly below the caster's RangeDistance.
        var result = new List<SkillTarget>();
        Vector2 skillDefenderPos = skillDefender.mapPosition;
        Vector2 distSqr;

        switch (skill.targetType)
        {
            case Skill.TargetType.AllUnit:
                foreach (Chara c in aliveDefenders) result.Add(new SkillTarget(c));
                foreach (Chara c in aliveOpponents) result.Add(new SkillTarget(c));
                break;
            case Skill.TargetType.AllAttacker:
                if (skillDefender.IsDefenderType())
                {
                    foreach (Defender a in aliveOpponents)
                        result.Add(new SkillTarget(a));
                }
                else
                {
                    foreach (Defender a in aliveDefenders)
                        result.Add(new SkillTarget(a));
                }
                break;
            case Skill.TargetType.AllDefender:
            // RowFront is handled exactly like AllDefender: every living unit on the caster's
            // side.
            case Skill.TargetType.RowFront:
                if (skillDefender.IsDefenderType())
                {
                    foreach (Defender d in aliveDefenders)
                        result.Add(new SkillTarget(d));
                }
                else
                {
                    foreach (Defender d in aliveOpponents)
                        result.Add(new SkillTarget(d));
                }
                break;
            // Picks from the dead lists of the caster's own side.
            case Skill.TargetType.AllDeadDefender:
                if (skillDefender.IsDefenderType())
                {
                    foreach (Defender d in deadDefenders)
                        result.Add(new SkillTarget(d));
                }
                else
                {
                    foreach (Defender d in deadOpponents)
                        result.Add(new SkillTarget(d));
                }
                break;
            case Skill.TargetType.RangeAllUnit:
                foreach (Defender d in aliveDefenders)
                {
                    distSqr = d.mapPosition - skillDefenderPos;
                    if (distSqr.magnitude < skillDefender.RangeDistance)
                        result.Add(new SkillTarget(d));
                }
                foreach (Defender o in aliveOpponents)
                {
                    distSqr = o.mapPosition - skillDefenderPos;
                    if (distSqr.magnitude < skillDefender.RangeDistance)
                        result.Add(new SkillTarget(o));
                }
                break;
            case Skill.TargetType.RangeAllAttacker:
                if (skillDefender.IsDefenderType())
                {
                    foreach (Defender o in aliveOpponents)
                    {
                        distSqr = o.mapPosition - skillDefenderPos;
                        if (distSqr.magnitude < skillDefender.RangeDistance)
                            result.Add(new SkillTarget(o));
                    }
                }
                else
                {
                    foreach (Defender d in aliveDefenders)
                    {
                        distSqr = d.mapPosition - skillDefenderPos;
                        if (distSqr.magnitude < skillDefender.RangeDistance)
                            result.Add(new SkillTarget(d));
                    }
                }
                break;
            case Skill.TargetType.RangeAllDefender:
                if (skillDefender.IsDefenderType())
                {
                    foreach (Defender d in aliveDefenders)
                    {
                        distSqr = d.mapPosition - skillDefenderPos;
                        if (distSqr.magnitude < skillDefender.RangeDistance)
                            result.Add(new SkillTarget(d));
                    }
                }
                else
                {
                    foreach (Defender o in aliveOpponents)
                    {
                        distSqr = o.mapPosition - skillDefenderPos;
                        if (distSqr.magnitude < skillDefender.RangeDistance)
                            result.Add(new SkillTarget(o));
                    }
                }
                break;
            case Skill.TargetType.Self:
                result.Add(new SkillTarget(skillDefender));
                break;
            case Skill.TargetType.Free:
            case Skill.TargetType.Floor:
                // Position targets use the manager's current skillTarget rather than any unit.
                result.Add(new SkillTarget(skillTarget.position));
                break;
            default:
                // Every other target type keeps the manually chosen target, but only if it refers
                // to a character. Otherwise the list is returned empty.
                if (skillTarget != null)
                {
                    if (skillTarget.chara != null)
                    {
                        // 手動で選択した場合は、スキルターゲットが存在するので、
                        // そちらから取得する。
                        result.Add(new SkillTarget(skillTarget));
                    }
                }
                break;
        }
        return result;
    }

}
