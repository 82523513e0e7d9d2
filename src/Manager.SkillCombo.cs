/*
 * Handles the player's skill use in battle. It builds skill parameter text, confirms a selected
 * skill into the cut-in phase and adds cooperating defenders. It also loads combo cut-in textures
 * for combos the current defenders can form, and steps a skill through its Exec and Apply states
 * until play returns to the game or a reflect effect starts. In arena battles every SkillParam it
 * builds gets the arena attenuation delegates. The skill, the cooperation count and the
 * cooperating units live in shared fields (_skill, _skillCoop, skillCoopCharas), which are reset
 * once Apply finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public partial class Manager : MonoBehaviour
{
	public string GetSkillParamText(Skill skill, int coop)
	{
		// The attenuation delegates exist only in arena; outside it both are null and SkillParam
		// gets no phase or rate adjustment.
		Func<Skill, string[], float> phaseFunc = isArena ? new Func<Skill, string[], float>(ApplyArenaAttenuationPhase) : null;
		Func<Skill, string[], float> rateFunc = isArena ? new Func<Skill, string[], float>(ApplyArenaAttenuationRate) : null;

		SkillParam skillParam = new SkillParam (null, skill, coop, phaseFunc, rateFunc);

		return skillParam.GetSkillParamText (skill);
	}

	public SkillEffectReflect.IconType GetSkillReflectIconType(out bool isReflector)
	{
		return SkillEffectReflect.GetIconType (_skill, out isReflector);
	}
	public SkillEffectReflect.IconType GetSecondSkillReflectIconType(out bool isReflector)
	{
		return SkillEffectReflect.GetIconType (_skill.SecondSkill (), out isReflector);
	}


	public string GetSkillParamText(Chara skillChara, bool isSecond = false)
	{
		Func<Skill, string[], float> phaseFunc = isArena ? new Func<Skill, string[], float>(ApplyArenaAttenuationPhase) : null;
		Func<Skill, string[], float> rateFunc = isArena ? new Func<Skill, string[], float>(ApplyArenaAttenuationRate) : null;

		SkillParam skillParam = new SkillParam (skillChara, _skill, _skillCoop, phaseFunc, rateFunc);
		if(isSecond)
		{
			// An empty secondScript means the skill has no second part, so the caller gets null
			// instead of text.
			if (_skill.secondScript == string.Empty)
				return null;
			Skill secondSkill = _skill.SecondSkill ();
			SkillParam secondSkillParam = new SkillParam (skillChara, secondSkill, _skillCoop, phaseFunc, rateFunc);
			return secondSkillParam.GetSkillParamText(secondSkill);
		}
		return skillParam.GetSkillParamText(_skill);
	}

	void OnSelectConfirmSkill()
	{
		// Only defenders can confirm a skill here; an attacker returns at once, before the
		// tutorial panel is closed.
		if (_skillChara.isAttacker)
			return;

		var skillChara = _skillChara as Defender;

		if (skillTarget != null)
		{
			// For a double skill the partner defender joins skillCoopCharas before the cut-in
			// starts, so it counts as a cooperating unit.
			if(_isDoubleSkill)
			{
				if (isArena)
				{
					skillCoopCharas.Add(GetPartnerDefenderInArena(skillChara));
				}
				else
				{
					skillCoopCharas.Add(GetPartnerDefender(skillChara));
				}
			}

			cutIn2.SetCharaTexture(skillChara.cardTexture, _skill.nameJP, skillChara, _isDoubleSkill);
			ChangePhase(Phase.CutIn);
			cutIn2.isShortCut = false;
			cutIn2.isOn = true;
			// The cut-in restarts from frame -1 and the combo counter from 0, so a previous cut-in
			// leaves no state behind.
			cutIn2.frame = -1;
			cutInFrame = 0;
			cutInSkillCombo = null;
			cutIn2.Create6linkEffect();

			// The confirm and cancel colliders are turned off so neither button can be pressed
			// again while the cut-in plays.
			selectConfirmOkButton.GetComponent<BoxCollider>().enabled = false;
			selectConfirmCancelButton.GetComponent<BoxCollider>().enabled = false;

			go.PlaySe("button_ok");

			if(isArena)
			{
				mapScrollManager.StartScroll(new Vector2(320f, 320f), 1f, 5, true);
			}
		}
		// This runs even when skillTarget is null, so a confirm with no target still closes the
		// tutorial panels.
		tutorialPanel.Close(BattleTutorial.CloseType.CloseAll);
	}

	/// <summary>
	/// 選択された防衛ユニットを協力スキルに使う。
	/// </summary>
	private void CooperateSkill()
	{
		Defender skillChara = selectDeckIcon.defender;
		skillCoopCharas.Add(skillChara);
		cutInFrame = 0;
		string[] seNames = new[]{ "add_cutin01", "add_cutin02", "add_cutin03", "add_cutin04", "add_cutin05" };
		// _skillCoop is one-based here: at 1 the first sound and the first CutInCoop are used,
		// then the counter moves to 2. Only five sounds exist, so values from 1 to 5 are valid.
		go.PlaySe(seNames[_skillCoop-1]);
		CutInCoop cutInCoop = cutInCoops[_skillCoop-1];
		_skillCoop++;
		cutInCoop.isOn = true;
		cutInCoop.SetCharaTexture(skillChara.cardTexture);
		cutIn2.StartCoopWhiteOut();
		cutIn2.SetCharaTextureCoop(skillChara.cardTexture);
	}

	/// <summary>
	/// Coroutine that loads one texture at a time and waits for each. It skips ids already cached
	/// and combos that CheckSkillCombo rejects. The callback sets texture before Add runs, because
	/// the yield returns only after the inner coroutine ends.
	/// </summary>
	IEnumerator LoadSkillComboTextures()
	{
		foreach (var skillCombo in go.skillComboList)
		{
			if (cutInTextures.ContainsKey(skillCombo.cutInImageId))
				continue;
			if (!CheckSkillCombo(skillCombo))
				continue;

			Texture2D texture = null;
			yield return StartCoroutine(go.LoadCutInTextureCoroutine(skillCombo.cutInImageId, x => texture = x));
			cutInTextures.Add(skillCombo.cutInImageId, texture);
		}
	}

	void UnloadSkillComboTextures()
	{
		foreach (var texture in cutInTextures.Values)
		{
			Resources.UnloadAsset(texture);
		}
	}

	/// <summary>
	/// Returns true when every id in idList, up to six and stopping at the first negative id,
	/// matches a different non-VIP defender. usedFlags marks defender indexes already matched.
	/// Example: ids [10, 10, -1] need two separate defenders with unit id 10; a single one fails on
	/// the second lookup.
	/// </summary>
	bool CheckSkillCombo(SkillCombo skillCombo)
	{
		// ユニット（リーダー除く）を一度ずつしか使えない
		int usedFlags = 0;
		for (int i = 0; i < 6; ++i)
		{
			int id = skillCombo.idList[i];
			if (id < 0)
				break;
			bool found = false;
			for (int j = 0; j < defenders.Count; ++j)
			{
				Defender defender = defenders[j];
				if (defender.isVip)
					continue;
				if ((usedFlags & (1 << j)) != 0)
					continue;
				if (defender.unit.id == id)
				{
					found = true;
					usedFlags |= 1 << j;
					break;
				}
			}
			if (!found)
				return false;
		}
		return true;
	}

	void ComboSkill()
	{
	}

	void StartPhaseEffect()
	{
		// The cooperation label appears only when more than one unit takes part; the count is
		// formatted into the localized message.
		if (_skillCoop > 1)
		{
			var Mes_ManagerSkill_Cooperation = go.homeStringList.GetString(BattleStringEnum.Mes_ManagerSkill_Cooperation);
			var message = string.Format(Mes_ManagerSkill_Cooperation, _skillCoop);
			CreateRiseLabel(Map.ToPosition(new IVector2(5, 5)).FlipY(), message, new Color(1.0f, 0.5f, 0.0f), 4f, RiseLabel.ScaleType.ToBig);
		}

		// Every defender and attacker has its effectAttackFrame reset to -1 when the effect phase
		// starts.
		foreach (var mob in defenders)
		{
			mob.effectAttackFrame = -1;
		}

		foreach (var opponent in attackers)
		{
			opponent.effectAttackFrame = -1;
		}
	}

	void FixedUpdatePhaseEffect()
	{
		switch (phaseEffectState)
		{
		case PhaseEffectState.Skill:
			FixedUpdatePhaseEffectOfSkill();
			break;
		case PhaseEffectState.Reflect:
			FixedUpdatePhaseEffectOfReflect();
			break;
		default:
			// Any state other than Skill or Reflect throws.
			throw new NotSupportedException("phaseEffectState == " + phaseEffectState);
		}
	}

	void FixedUpdatePhaseSkillExec()
	{
		// ExecSkill returns true while either part of the skill is still playing. Assists are
		// recomputed only after it returns false, and then the state moves to Apply.
		bool excutePlaySe = ExecSkill (_skillChara, _skill, SkillEffect.AutoType.None);

		if (!excutePlaySe)
		{
			//スキル発動終了

			if (!isArena)
			{
				SetDefenderAssist();
				SetAttackerAssist();
			}
			else
			{
				SetArenaDefenderAssist ();
				SetArenaOpponentAssist ();
			}

			phaseSkillState = PhaseSkillState.Apply;
			phaseSkillStateTime = 0;
		}
	}
	void FixedUpdatePhaseSkillApply()
	{
		// ApplySkill returns true once it is done. The phase then goes to the reflect effect if
		// any reflect action is pending, and back to Game otherwise.
		bool applyFinish = ApplySkill (_skillChara, _skill, _skillCoop, SkillEffect.AutoType.None);
		
		if (applyFinish)
		{
			if(AnyHasReflectAction())
			{
				InitPhaseEffectOfReflect ();
			}
			else
			{
				ChangePhase (Phase.Game);
				_skillChara = null;
			}

			if (!CheckDeckIconIsFront (_skillChara))
			{
				_skillChara.exitFrame = EffectCutInFrame;
			}

			// The cooperating units and the count are cleared and the state goes back to Exec, so
			// the next skill starts from a clean state.
			skillCoopCharas.Clear ();
			_skillCoop = 0;

			phaseSkillState = PhaseSkillState.Exec;
			phaseSkillStateTime = 0;
		}
	}

	/// <summary>
	/// スキル名ラベルのエフェクトを作る。
	/// </summary>
	void RiseSkillLabelInternal(Chara skillChara, List<SkillTarget> targets, Skill skill, int skillCoop, bool isSecond = false)
	{
		// When isSecond is set, the second skill replaces the given one before anything else, so
		// both the parameters and the script come from it.
		if (isSecond)
		{
			skill = skill.SecondSkill();
		}
		Func<Skill, string[], float> phaseFunc = isArena ? new Func<Skill, string[], float>(ApplyArenaAttenuationPhase) : null;
		Func<Skill, string[], float> rateFunc = isArena ? new Func<Skill, string[], float>(ApplyArenaAttenuationRate) : null;

		SkillParam skillParam = new SkillParam(skillChara, skill, _skillCoop, phaseFunc, rateFunc);

		// The script is split on spaces. Its first token, in lower case, picks the effect, and
		// each Skill* constructor parses the full token array.
		string[] scriptParam = skill.script.Split (' ');
		switch (scriptParam [0].ToLower ())
		{
			case "attack":
			case "armorpierce":
			case "damage":
			case "poison":
			case "paralyze":
			case "curse":
			case "seal":
			case "stun":
				// Attack, heal, cure, revive, hate and reflect scripts produce no rising label
				// here.
				break;
			case "heal":
				break;
			case "spheal":
				break;
			case "cure":
			case "dispel":
				break;
			case "revive":
				break;
			case "hpup":
			{
				SkillHPUp skillHpUp = new SkillHPUp (scriptParam);
				foreach (var target in targets)
				{
					SkillEffectHPUp skillEffect = new SkillEffectHPUp (skill, skillParam.skillKeepFrame, skillHpUp.rate);
					// The recover rate is capped at 1: a recoverPercent of 40 gives 0.4 and 150
					// gives 1.0. The rise label is not affected by it.
					skillEffect.recoverRate = Mathf.Min (skillHpUp.recoverPercent / 100f, 1f);
					skillEffect.labelText = skillParam.GetSkillParamText (skill);
					// Each target gets its own label; the amount passed is the HP rate parsed from
					// the script.
					CreateSkillEffectRiseLabel (target.chara, skillEffect.labelText, Chara.ParamType.Hp, isSecond, skillHpUp.rate);
				}
			}
				break;
			case "mspup":
			{
				//スキルポイント増減
				SkillMSPUp skillMSpUp = new SkillMSPUp(scriptParam);
				foreach (var target in targets)
				{
					SkillEffectMSPUp skillEffect = new SkillEffectMSPUp (skill, skillParam.skillKeepFrame, skillMSpUp.delta);
					skillEffect.recoverRate = Mathf.Min (skillMSpUp.recoverPercent / 100f, 1f);
					skillEffect.labelText = skillParam.GetSkillParamText (skill);
					CreateSkillEffectRiseLabel (target.chara, skillEffect.labelText, Chara.ParamType.SkillPoint, isSecond, skillMSpUp.delta);
				}
			}
				break;
			case "atkup":
			{
				SkillAtkUp skillAtkUp = new SkillAtkUp (scriptParam);
				foreach (var target in targets)
				{
					SkillEffectAtkUp skillEffect = new SkillEffectAtkUp (skill, skillParam.skillKeepFrame, skillAtkUp.rate);
					skillEffect.labelText = skillParam.GetSkillParamText (skill);
					CreateSkillEffectRiseLabel (target.chara, skillEffect.labelText, Chara.ParamType.Atk, isSecond, skillAtkUp.rate);
				}
			}
				break;
			case "defup":
			{
				SkillDefUp skillDefUp = new SkillDefUp (scriptParam);
				foreach (var target in targets)
				{
					// defup carries both a delta and a rate, but only the delta is passed to the
					// label.
					SkillEffectDefUp skillEffect = new SkillEffectDefUp (skill, skillParam.skillKeepFrame, skillDefUp.delta, skillDefUp.rate);
					skillEffect.labelText = skillParam.GetSkillParamText (skill);
					CreateSkillEffectRiseLabel (target.chara, skillEffect.labelText, Chara.ParamType.Def, isSecond, skillDefUp.delta);
				}
			}
				break;
			case "aspup":
			{
				SkillAspUp skillAspUp = new SkillAspUp (scriptParam);
				foreach (var target in targets)
				{
					SkillEffectAspUp skillEffect = new SkillEffectAspUp (skill, skillParam.skillKeepFrame, skillAspUp.delta);
					skillEffect.labelText = skillParam.GetSkillParamText (skill);
					CreateSkillEffectRiseLabel (target.chara, skillEffect.labelText, Chara.ParamType.Asp, isSecond, skillAspUp.delta);
				}
			}
				break;
			case "rspup":
			{
				SkillRspUp skillRspUp = new SkillRspUp (scriptParam);
				foreach (var target in targets)
				{
					SkillEffectRspUp skillEffect = new SkillEffectRspUp (skill, skillParam.skillKeepFrame, skillRspUp.delta);
					skillEffect.labelText = skillParam.GetSkillParamText (skill);
					CreateSkillEffectRiseLabel (target.chara, skillEffect.labelText, Chara.ParamType.Rsp, isSecond, skillRspUp.delta);
				}
			}
				break;
			case "rngup":
			{
				SkillRngUp skillRngUp = new SkillRngUp (scriptParam);
				foreach (var target in targets)
				{
					SkillEffectRngUp skillEffect = new SkillEffectRngUp (skill, skillParam.skillKeepFrame, skillRngUp.delta);
					skillEffect.labelText = skillParam.GetSkillParamText (skill);
					CreateSkillEffectRiseLabel (target.chara, skillEffect.labelText, Chara.ParamType.Range, isSecond, skillRngUp.delta);
				}
			}
				break;
			case "spdup":
			{
				SkillSpdUp skillSpdUp = new SkillSpdUp (scriptParam);
				foreach (var target in targets)
				{
					SkillEffectSpdUp skillEffect = new SkillEffectSpdUp (skill, skillParam.skillKeepFrame, skillSpdUp.delta);
					skillEffect.labelText = skillParam.GetSkillParamText (skill);
					CreateSkillEffectRiseLabel (target.chara, skillEffect.labelText, Chara.ParamType.Speed, isSecond, skillSpdUp.delta);
				}
			}
				break;
			case "nodamage":
			{
				foreach (var target in targets)
				{
					SkillEffectNoDamage skillEffect = new SkillEffectNoDamage (skill, skillParam.skillKeepFrame);
					skillEffect.labelText = skillParam.GetSkillParamText (skill);
					// nodamage and damagereturn have no amount of their own, so they are shown as
					// a Def label with a fixed 1.0.
					CreateSkillEffectRiseLabel (target.chara, skillEffect.labelText, Chara.ParamType.Def, isSecond, 1.0f);
				}
			}
				break;
			case "damagereturn":
			{
				foreach (var target in targets)
				{
					SkillEffectDamageReturn skillEffect = new SkillEffectDamageReturn (skill, skillParam.skillKeepFrame);
					skillEffect.labelText = skillParam.GetSkillParamText (skill);
					CreateSkillEffectRiseLabel (target.chara, skillEffect.labelText, Chara.ParamType.Def, isSecond, 1.0f);
				}
			}
				break;
			case "hate":
				break;
			case "reflect":
				break;
		}
	}

	public void RiseSkillLabel(Defender skillDefender, Skill skill)
	{
		if (skill == null)
		{
			return;
		}

		//対象が複数でも1個しかないので検索1回呼ばれれば十分
		List<SkillTarget> targets = GetSkillTargets (skillDefender, skill);
		RiseSkillLabelInternal (skillDefender, targets, skill, _skillCoop, false);
		if (skill.secondScript != string.Empty)
			RiseSkillLabelInternal (skillDefender, targets, skill, _skillCoop, true);
	}
	
	void ReviveHp(SkillTarget target, SkillParam skillParam)
	{
		if (!target.isDefender)
			return;

		var defender = target.defender;

		// HP is set to 0 before reviving, so the amount restored does not depend on any HP left.
		// Example: maxHp 1200 with skillApplyRatio 25 restores 300.
		defender.hp = 0;

		float rate = skillParam.skillApplyRatio / 100f;
		int v = FloatToInt(defender.maxHp * rate);
		// Unlike Revive, this passes true and does no label, refresh or repositioning.
		// Non-defender targets are ignored in both.
		defender.ReviveHp(v, true);
	}

	void Revive(SkillTarget target, SkillParam skillParam, bool isSecond)
	{
		if (!target.isDefender)
			return;

		var defender = target.defender;

		defender.hp = 0;

		float rate = skillParam.skillApplyRatio / 100f;
		int v = FloatToInt(defender.maxHp * rate);
		defender.ReviveHp(v, false);

		// The HP label appears only for a defender that is on the map.
		if (defender.isOnMap)
			CreateSkillEffectRiseLabel(defender, "HP+" + v.ToString(), Chara.ParamType.Hp, isSecond, 1f);

		RefreshDefender(defender);
		ResetDefenderPositionToCurrent(defender);
	}
	
	void RefreshDefender(Defender defender)
	{
		//復活
		defender.damageAmount = 0;

		defender.ClearShake();
		defender.stunHp = defender.unit.stunHp;
		defender.subHp = 0;
		defender.ResetAuto();

		// Tokkou and map skills are applied again to the revived defender only while
		// passedPlayRestoreMember is false.
		if (!passedPlayRestoreMember)
		{
			ApplyTokkouSkill (defender);
			ApplyMapSkill (defender, false);
		}
	}

	/// <summary>
	/// 色を取得する。キャラがnullならば白色を返す。
	/// </summary>
	Color GetTypeColor(Chara chara)
	{
		return chara == null ? Color.white : chara.typeColor;
	}

	bool ExecSkill(Chara skillChara, Skill skill, SkillEffect.AutoType isAuto)
	{
		List<SkillTarget> targets = GetSkillTargets (skillChara, skill);

		bool isFrameStart;
		// Setup happens only on the first frame of the phase. It hides the cooperation cut-ins,
		// starts the first part and starts the second part only if a second script exists. The
		// skill-use event is sent only for a manual use when IsSkillNoActuate is false.
		isFrameStart = phaseFrame == 1;
		if (isFrameStart)
		{
			foreach (var cutInCoop in cutInCoops)
			{
				cutInCoop.isOn = false;
			}

			playFirstSkill = true;
			playSecondSkill = skill.secondScript != string.Empty;

			if(isAuto == SkillEffect.AutoType.None)
			{
				if(!IsSkillNoActuate)
				{
					SendEventSkillUse (skillChara, targets);
				}

			}
		}
		// Each part keeps running every frame until its ExecSkillInternal returns false; both
		// parts can advance in the same frame.
		if (playFirstSkill)
		{
			playFirstSkill = ExecSkillInternal (skillChara, targets, skill, _skillCoop, false, isAuto);
		}
		if (playSecondSkill)
		{
			playSecondSkill = ExecSkillInternal (skillChara, targets, skill, _skillCoop, true, isAuto);
		}

		return playFirstSkill || playSecondSkill;
	}

	bool IsDispSkillTarget(SkillTarget target)
	{
		// A target with a valid position is shown unless its object is being destroyed. Without
		// one, it is shown only if it is the defender using the skill.
		if (target.isPositionValid)
			return !target.chara.isDestroyObject;
		if (target.isDefender && target.defender == _skillChara)
			return true;
		return false;
	}

	void CreateSkillParamEffects(List<SkillTarget> targets, Skill skill)
	{
		foreach (var target in targets)
		{
			if (IsDispSkillTarget(target))
				CreateSkillParamEffect(target.validPosition + skillParamEffectPosition, skill);
        }
    }
	void CreateSkillParamEffects(List<SkillTarget> targets, int effectId, Vector2 deltaPosition)
	{
		foreach (var target in targets)
		{
			if (IsDispSkillTarget(target))
				CreateCharaAnimEffect(target.validPosition + deltaPosition, effectId, 50f);
		}
	}

	static int FloatToInt(float v)
	{
		// Rounds half up: 2.5 becomes 3 and 2.4 becomes 2, but -2.5 becomes -2.
		return Mathf.FloorToInt (v + 0.5f);
	}
}
