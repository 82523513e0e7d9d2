/*
 * Plays the skill activation phase frame by frame. FixedUpdatePhaseEffectOfSkill advances
 * phaseSkillStateTime, empties the skill points of participating defenders on the first Exec
 * frame, and dispatches to the Exec or Apply handler. ExecSkillInternal does its work only on the
 * first frame: it builds a SkillParam, runs the instant script commands through ExecSkillCommand
 * and shows target effects. It then reports whether the SkillExecFrame-long display is still
 * running.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/* 戦闘中の管理を行うクラス : スキル発動演出（Exec）の再生 */
public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// スキル発動演出を見せるフレーム数。この間 Exec が続き、その後 Apply に移る。
	/// </summary>
	private const int SkillExecFrame = 30;

	/// <summary>
	/// スキル演出フェイズの毎フレーム処理。
	/// phaseSkillStateTime はステートに入ってからのフレーム数で、最初のフレームが FirstSkillStateTime になる。
	/// </summary>
	void FixedUpdatePhaseEffectOfSkill()
	{
		// The counter is raised before the check, so the first frame of a state sees
		// FirstSkillStateTime after this increment.
		phaseSkillStateTime++;
		// 発動したキャラはゲージを使い切る（カットインから SP 0 と表示される）。回数はアリーナの SP 回復の上限に使う。
		if (phaseSkillState == PhaseSkillState.Exec && phaseSkillStateTime == FirstSkillStateTime)
		{
			foreach (Chara chara in skillCoopCharas)
			{
				if (!chara.isDefender) continue;
				Defender defender = (Defender)chara;
				defender.skillPoint = 0;
				defender.skillExecCount++;
			}
		}
		switch (phaseSkillState)
		{
		case PhaseSkillState.Exec:
			FixedUpdatePhaseSkillExec();
			break;
		case PhaseSkillState.Apply:
			FixedUpdatePhaseSkillApply();
			break;
		}
	}

	/// <summary>
	/// スキルスクリプトの発動（Exec）部分を1フレーム分進める。まだ再生中なら true。
	/// 最初のフレームで、回復・蘇生・SP回復・ディスペル・移動・罠・壁の即時効果を適用し、
	/// 対象エフェクトを出す。ダメージや状態変化（とそのラベル）は続く Apply（ApplySkillInternal）で行う。
	/// 自動発動（特攻・マップスキル）は1回の呼び出しで終わる。
	/// </summary>
	private bool ExecSkillInternal(Chara skillChara, List<SkillTarget> targets, Skill skill, int skillCoop, bool isSecond, SkillEffect.AutoType isAuto)
	{
		Skill execSkill = isSecond ? skill.SecondSkill() : skill;
		bool isAutoSkill = isAuto != SkillEffect.AutoType.None;

		if (phaseSkillStateTime == FirstSkillStateTime)
		{
			// Attenuation functions are passed only in the arena. Elsewhere SkillParam gets null.
			Func<Skill, string[], float> phaseFunc = isArena ? new Func<Skill, string[], float>(ApplyArenaAttenuationPhase) : null;
			Func<Skill, string[], float> rateFunc = isArena ? new Func<Skill, string[], float>(ApplyArenaAttenuationRate) : null;
			SkillParam skillParam = new SkillParam(skillChara, execSkill, skillCoop, phaseFunc, rateFunc);
			// The script is split on single spaces. Its first word, compared in lower case, picks
			// the command.
			string[] skillScript = execSkill.script.Split(' ');

			ExecSkillCommand(skillChara, targets, execSkill, skillParam, skillScript, isSecond, isAuto);

			// 対象エフェクト（マップスキルでは出さない）
			if (isAuto != SkillEffect.AutoType.Map)
			{
				switch ((Skill.Series)execSkill.series)
				{
				case Skill.Series.Recover:
				case Skill.Series.ParamUp:
				case Skill.Series.ParamDown:
					CreateSkillParamEffects(targets, execSkill);
					break;
				}
			}
		}

		if (isAutoSkill)
		{
			// An automatic skill ends after its single call.
			return false;
		}
		// Exec stays active while the counter is below SkillExecFrame, 30 frames.
		return phaseSkillStateTime < SkillExecFrame;
	}

	/// <summary>
	/// Exec で即時に効くスクリプト。ここに無いものは ApplySkillInternal が扱う。
	/// </summary>
	private void ExecSkillCommand(Chara skillChara, List<SkillTarget> targets, Skill skill, SkillParam skillParam, string[] skillScript, bool isSecond, SkillEffect.AutoType isAuto)
	{
		switch (skillScript[0].ToLower())
		{
		case "heal": // 回復 : 最大HPの skillApplyRatio %
		{
			bool isAuraEffect = false;
			foreach (SkillTarget target in targets)
			{
				if (!target.isChara) continue;
				Chara chara = target.chara;
				if (chara.isDestroyObject || !chara.isAlive) continue;
				// For example, maxHp 800 with skillApplyRatio 25 heals 200.
				int v = FloatToInt(chara.maxHp * skillParam.skillApplyRatio / 100f);
				chara.AddHp(v, false);
				CreateSkillEffectRiseLabel(chara, "HP+" + v.ToString(), Chara.ParamType.Hp, isSecond);
				// 特殊オーラ「回復追加」: 回復と一緒に状態異常・能力低下を解除する
				if (skillChara != null && skillChara.isDefender && UpdateHealAddEffect((Defender)skillChara, chara))
				{
					isAuraEffect = true;
				}
			}
			if (isAuraEffect)
			{
				CreateLimitedAuraEffect(skillChara);
			}
			go.PlaySe1Shot("recover");
			break;
		}
		case "revive": // 蘇生 : 最大HPの skillApplyRatio % で復活
			foreach (SkillTarget target in targets)
			{
				if (!target.isDefender) continue;
				Defender defender = target.defender;
				// Living units and the VIP are skipped by revive.
				if (defender.isAlive || defender.isVip) continue;
				// 後列にいる味方は演出なしで HP だけ戻す
				if (defender.deckIcon != null && !defender.deckIcon.isFront)
				{
					ReviveHp(target, skillParam);
				}
				else
				{
					Revive(target, skillParam, isSecond);
				}
			}
			go.PlaySe1Shot("recover");
			break;
		case "spheal": // SP回復 : 固定値、または上限の skillApplyRatio %
		{
			bool isPercent = new SkillSPHeal(skillScript).healType == SkillSPHeal.HealType.Percent;
			foreach (SkillTarget target in targets)
			{
				if (!target.isDefender) continue;
				Defender defender = target.defender;
				if (!defender.isAlive) continue;
				// For example, with a percent heal, skillLimit 200 and ratio 30 give 60. The fixed
				// type uses the ratio itself as the amount.
				int v = isPercent ? FloatToInt(defender.skillLimit * skillParam.skillApplyRatio / 100f) : FloatToInt(skillParam.skillApplyRatio);
				defender.AddSkillPoint(v);
				if (defender.deckIcon != null)
				{
					defender.deckIcon.spGaugeEffect = true;
				}
				// マイナスは SP を減らす
				CreateSkillEffectRiseLabel(defender, (v >= 0 ? "SP+" : "SP") + v.ToString(), Chara.ParamType.SkillPoint, isSecond, v >= 0 ? 1f : -1f);
			}
			break;
		}
		case "dispel": // ディスペル : 1 ダメージ無効 / 2 能力上昇 / 4 能力低下 を解除（自動効果は除く）
		{
			SkillDispel dispel = new SkillDispel(skillScript);
			foreach (SkillTarget target in targets)
			{
				if (!target.isChara) continue;
				Chara chara = target.chara;
				if (chara.isDestroyObject) continue;
				int count = chara.skillEffects.RemoveAll(se =>
				{
					// Automatic effects are never dispelled, whatever the mask bits.
					if (se.isAutoSkill) return false;
					if ((dispel.mask & 1) != 0 && se.IsNoDamage()) return true;
					if ((dispel.mask & 2) != 0 && se.CheckParamUp()) return true;
					if ((dispel.mask & 4) != 0 && se.CheckParamDown()) return true;
					return false;
				});
				// The label appears only when at least one effect was removed.
				if (count > 0)
				{
					CreateSkillEffectRiseLabel(chara, skillParam.GetSkillParamText(skill), Chara.ParamType.Hp, isSecond);
				}
			}
			break;
		}
		case "teleportationa": // テレポテーション完全 : 指定位置へ移動
		case "teleportationb": // テレポテーション半端 : 指定位置との中間へ移動
		{
			if (skillChara == null) break;
			// A position-only target is preferred. Failing that, any target with a valid position
			// is used. With neither, the skill does nothing.
			SkillTarget destination = targets.Find(t => !t.isChara) ?? targets.Find(t => t.isPositionValid);
			if (destination == null) break;
			Vector2 to = destination.validPosition;
			if (skillScript[0].ToLower() == "teleportationb")
			{
				// The half teleport lands midway. For example, moving from (0,0) toward (10,4)
				// ends at (5,2).
				to = Vector2.Lerp(skillChara.mapPosition, to, 0.5f);
			}
			CreateCharaAnimEffect(skillChara.mapCharaPosition, (int)CharaAnimEffect.ID.Disappear, 50f);
			skillChara.mapPosition = to;
			skillChara.velocity = Vector2.zero;
			if (skillChara.isAttacker)
			{
				((Attacker)skillChara).ResetNavigation(null);
			}
			else
			{
				ResetDefenderPositionToCurrent((Defender)skillChara);
			}
			CreateCharaAnimEffect(skillChara.mapCharaPosition, (int)CharaAnimEffect.ID.Appear, 50f);
			break;
		}
		case "maketrap": // トラップ設置 : 指定位置に罠を置く。敵が使うと味方を狙う罠になる
		{
			SkillMakeTrap makeTrap = new SkillMakeTrap(skillScript);
			// A trap set by an enemy targets defenders. One with no user, or set by a defender,
			// targets attackers.
			Trap.Target trapTarget = (skillChara != null && skillChara.isAttacker) ? Trap.Target.Defender : Trap.Target.Attacker;
			foreach (SkillTarget target in targets)
			{
				if (!target.isPositionValid) continue;
				// 同じ場所の罠は置き直す
				Trap old = GetTrap(target.validPosition);
				if (old != null)
				{
					old.effect.isRemove = true;
					traps.Remove(old);
				}
				traps.Add(CreateTrap(target.validPosition, makeTrap.damage, makeTrap.range, skillParam.skillKeepFrame, trapTarget));
			}
			break;
		}
		case "makewall": // 致命傷肩代わり壁 : 指定した床に壁を置く
			foreach (SkillTarget target in targets)
			{
				if (!target.isPositionValid) continue;
				walls.Add(CreateWall(target.validPosition, skillParam.skillKeepFrame));
			}
			break;
		}
	}
}
