/*
 * Runs the battle screen's frame-driven phase machine and decides which assist and skill bonuses
 * apply to characters. FixedUpdatePhase first advances phaseFrame and then acts according to the
 * current phase. Most phases wait for fixed frame counts and then call ChangePhase, giving chains
 * such as Wipe to Boss or Deploy, Clear to Resurrecting or Resurrected, and ArenaFadeIn to
 * ArenaWipe to Deploy. Fields such as phaseFrame, fade, mapIndex, hp, isApplyMapHP and the cut-in
 * counters carry state from one frame to the next. The two CheckAssistCondition overloads gate
 * assists; ApplyDefenderSupportSkill uses the leader-skill overload on the back-row supporter
 * before applying its assists to the front defender.
 */
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using UnityEngine;
using TreasureHunter;
public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// Returns true for any condition other than PartnerAlive and PartnerDead. Each of those two
	/// requires a partner to be found, and also requires the defender itself to be alive; the
	/// partner is looked up differently in arena battles.
	/// </summary>
	bool CheckAssistCondition(Defender defender, AbilitySkillAssist assist)
	{
		bool ret = true;

		switch (assist.condition)
		{
		case AbilitySkillAssist.Condition.PartnerAlive:
		{
			Defender partner = null;
			if (isArena)
				partner = GetPartnerDefenderInArena(defender);
			else
				partner = GetPartnerDefender(defender);

			if (partner == null)
				ret = false;
			else if (!partner.isAlive)
				ret = false;

			// This self-alive check runs after the partner check, so a dead defender fails even
			// when its partner qualifies.
			if (!defender.isAlive)
				ret = false;

			break;
		}
		case AbilitySkillAssist.Condition.PartnerDead:
		{
			Defender partner = null;
			if (isArena)
				partner = GetPartnerDefenderInArena(defender);
			else
				partner = GetPartnerDefender(defender);

			if (partner == null)
				ret = false;
			else if (partner.isAlive)
				ret = false;

			if (!defender.isAlive)
				ret = false;

			break;
		}
		}

		return ret;
	}

	/// <summary>
	/// HP is scaled to 0..10000 and conditionParam is a percentage. For example, hp 450 and maxHp
	/// 1000 give 4500; with conditionParam 50 the threshold is 5000, so SelfHpOver fails and
	/// SelfHpUnder passes. Conditions not handled in the switch pass.
	/// </summary>
	bool CheckAssistCondition(Defender defender, LeaderSkillAssist assist)
	{
		int hpMax = 10000;

		switch (assist.condition)
		{
		case LeaderSkillAssist.Condition.SelfHpOver:
		{
			int hp = (int)defender.hp * hpMax / (int)defender.maxHp;
			if (hp < assist.conditionParam * hpMax / 100)
				return false;
			break;
		}
		case LeaderSkillAssist.Condition.SelfHpUnder:
		{
			int hp = (int)defender.hp * hpMax / (int)defender.maxHp;
			if (hp > assist.conditionParam * hpMax / 100)
				return false;
			break;
		}
		case LeaderSkillAssist.Condition.PartnerHpOver:
		{
			int partnerIndex = -1;
			if (defender.deckIcon != null)
				partnerIndex =  (defender.deckIcon.slotIndex + 3) % 6;

			if (partnerIndex >= 0)
			{
				DeckIcon partnerIcon = this.GetDeckIcon(partnerIndex);
				// If there is no deck icon or no partner icon, no check runs and the condition
				// passes.
				if (partnerIcon != null)
				{
					var partner = partnerIcon.defender;
					int partnerHp = (int)partner.hp * hpMax / (int)partner.maxHp;
					if (partnerHp < assist.conditionParam * hpMax / 100)
						return false;
				}
			}
			break;
		}
		case LeaderSkillAssist.Condition.PartnerHpUnder:
		{
			int partnerIndex = -1;
			if (defender.deckIcon != null)
				partnerIndex =  (defender.deckIcon.slotIndex + 3) % 6;

			if (partnerIndex >= 0)
			{
				DeckIcon partnerIcon = this.GetDeckIcon(partnerIndex);
				if (partnerIcon != null)
				{
					var partner = partnerIcon.defender;
					int partnerHp = (int)partner.hp * hpMax / (int)partner.maxHp;
					if (partnerHp > assist.conditionParam * hpMax / 100)
						return false;
				}
			}
			break;
		}
		// Counts living attackers. When conditionParam2 is 0 the count must equal conditionParam
		// exactly; otherwise it must lie in the inclusive range. For example, param 2 and param2 4
		// pass a count of 3 and fail a count of 5.
		case LeaderSkillAssist.Condition.AttackerCount:
		{
			int count = 0;
			foreach (var attacker in this.attackers)
			{
				if (attacker.isAlive)
					count++;
			}
			if (assist.conditionParam2 == 0)
			{
				if (count != assist.conditionParam)
					return false;
			}
			else
			{
				if (count < assist.conditionParam)
					return false;
				if (count > assist.conditionParam2)
					return false;
			}
			break;
		}
		case LeaderSkillAssist.Condition.DefenderCount:
		{
			int count = 0;
			foreach (var defender2 in this.defenders)
			{
				// VIP characters are skipped, so they never add to the defender count.
				if (defender2.isVip)
					continue;
				if (defender2.isAlive)
					count++;
			}
			if (assist.conditionParam2 == 0)
			{
				if (count != assist.conditionParam)
					return false;
			}
			else
			{
				if (count < assist.conditionParam)
					return false;
				if (count > assist.conditionParam2)
					return false;
			}
			break;
		}
		case LeaderSkillAssist.Condition.MapTime:
		{
			// conditionParam is multiplied by 60 before it is compared with playFrame. A value of
			// 30 gives a limit of 1800 frames, and the assist passes only while playFrame is at or
			// below it.
			if (this.playFrame > assist.conditionParam * 60)
				return false;
			break;
		}
		}

		return true;
	}

	/// <summary>
	/// Feeds every skill effect the defender holds into its assistParam, in list order.
	/// </summary>
	void ApplyDefenderNormalSkill(Defender defender)
	{
		foreach (var skillEffect in defender.skillEffects)
			defender.assistParam.ApplyNormalSkillParams(skillEffect);
	}

	/// <summary>
	/// Only a front-row defender can receive support, and only from the deck icon three slots
	/// behind it. defender.deckIcon is read without a null check, so it must be set before this
	/// method is called.
	/// </summary>
	void ApplyDefenderSupportSkill(Defender defender)
	{
		Defender supporterDefender = null;
		if (defender.deckIcon.isFront)
		{
			var supporterDeckIcon = GetDeckIcon(defender.deckIcon.slotIndex + 3);
			if (supporterDeckIcon != null)
			{
				// A supporter with EnableSupport counts even if it is dead or disabled; any other
				// supporter must be alive and not disabled.
				if (supporterDeckIcon.defender.IsAttribute(Chara.AssistParam.Attribute.EnableSupport))
					supporterDefender = supporterDeckIcon.defender;
				else if (supporterDeckIcon.defender.isAlive && !supporterDeckIcon.defender.isDisableState)
					supporterDefender = supporterDeckIcon.defender;
			}
		}
		if (supporterDefender != null && defender.isAlive)
		{
			foreach (var assist in supporterDefender.assists) {
				if (!assist.enabled)
					continue;
				// The condition is checked against the supporter, not against the receiving
				// defender, and the assist is then filtered by the receiver's unit.
				if (!CheckAssistCondition(supporterDefender, assist))
					continue;
				if (LeaderSkillAssist.IsAssistable(assist, defender.unit))
					defender.assistParam.ApplySupportSkill(assist);
			}
		}
	}

	void ApplyAttackerAssist(Attacker attacker)
	{
		// Applies every ability assist to the attacker's assistParam, with no condition check.
		foreach (var assist in attacker.abilityAssists)
			attacker.assistParam.ApplyAbilitySkill(assist);
	}

	void FixedUpdatePhase()
	{
		// The counter is incremented before the switch, so a check for phaseFrame == 1 marks the
		// first tick after the counter was zero.
		++phaseFrame;

		switch (phase)
		{
		case Phase.Loading:
		{
			// Shows 0 to 3 dots, changing every 16 frames; phaseFrame 40 gives 40 >> 4 = 2, so two
			// dots.
			loadingLabel.text = "Now Loading" + new string('.', (phaseFrame >> 4) & 3);
			// The bar is 396 units wide at 100 percent, so 50 percent gives 198; the 0.01 lower
			// bound keeps the scale from reaching zero.
			loadingPercentSprite.transform.localScale = new Vector3(
				Mathf.Clamp(396.0f * this.loadingPercent / 100.0f, 0.01f, 396.0f),
				10.0f,
				1.0f);
			break;
		}
		case Phase.FadeIn:
		{
			FixedUpdateProgressMap();
			const int frames = 10;
			// fade rises from -0.9 on frame 1 to 0 on frame 10.
			fade = -1.0f + (float)phaseFrame / frames;
			if (phaseFrame == 1)
				wipeWind.SetOn(true);
			if (phaseFrame >= frames)
			{
				ChangePhase(Phase.Wipe);
				// Setting the counter here makes Wipe count on from EffectCutInFrame.
				phaseFrame = EffectCutInFrame;
				progressMapX = progressMapVX = targetProgressMapX = 0;
			}
			break;
		}
		case Phase.Start:
		{
			if (phaseFrame == 1)
			{
				this.isDisableNextMap = false;
				if (isArena)
				{
					this.gameStartTweenPanel = CreateTweenPanel(arenaGameStartPrefab);
					mapScrollManager.SetZoom(new Vector2(320, 320), new Vector2(1, 1), true);
				}
				else
				{
					this.gameStartTweenPanel = CreateTweenPanel(gameStartPrefab);
				}

				// Switch defender forward when no defender deploy at front.
				for (int i = 0; i < 3; ++i)
				{
					// Fills each empty front slot from the back-row slot behind it, so slot 0 is
					// filled from slot 3.
					if (GetDeckIcon(i) == null)
					{
						if (GetDeckIcon(i + 3) != null)
							SwitchDefenderForward(i + 3);
					}
				}
			}
			else if (phaseFrame == (!isArena ? 120 : 140))
			{
				// isApplyAutoSkill makes the Tokkou auto skills run only once while the flag stays
				// set.
				if (!this.isApplyAutoSkill)
				{
					foreach (Defender defender in this.defenders)
					{
						if (!defender.isAlive)
							continue;
						this.ApplyTokkouSkill(defender);
					}
					if (this.isArena)
					{
						foreach (Defender defender in this.opponents)
						{
							if (!defender.isAlive)
								continue;
							var autoSkill = defender.autoSkill;
							if (autoSkill == null)
								continue;
							// phaseSkillStateTime is raised only around the ApplySkill and
							// ExecSkill pair and is put back to 0 afterwards.
							this.phaseSkillStateTime = Manager.FirstSkillStateTime;
							this.ApplySkill(defender, autoSkill, 1, SkillEffect.AutoType.Tokkou);
							this.ExecSkill(defender, autoSkill, SkillEffect.AutoType.Tokkou);
							this.phaseSkillStateTime = 0;
							// Back-row opponents that used their auto skill are flagged with
							// needRiseSkill.
							if (defender.deckIcon != null && !defender.deckIcon.isFront)
								defender.needRiseSkill = true;
						}
					}
					this.isApplyAutoSkill = true;
				}
				foreach (Defender defender in this.defenders)
				{
					if (!defender.isAlive)
						continue;
					// Map skills are applied to every living defender each time Start reaches this
					// frame, even though the auto-skill block above is skipped.
					this.ApplyMapSkill(defender, false);
				}

				Destroy(this.gameStartTweenPanel);
				ChangePhase(Phase.Game);
				this.gameFrame = 0;
				// gameFrame is reset before the deck event is sent, so Game counts from zero.
				this.SendEventDeckCheck();
			}
			break;
		}
		case Phase.Boss:
		{
			// The alert appears at frame 50, and the panel is removed and BGM started at frame
			// 215.
			const int alertFrame = 50;
			const int panelFrame = alertFrame + 80;
			const int textFrame = panelFrame + 85;
			if (phaseFrame == alertFrame)
			{
				this.bossStartTweenPanel = CreateTweenPanel(bossStartPrefab);
				this.isAlert = true;
				// this.alertFrame is the field, not the local constant of the same name.
				this.alertFrame = alertPhase * 3;
				go.PlaySe("boss_alert");
			}
			else if (phaseFrame == textFrame)
			{
				Destroy(this.bossStartTweenPanel);

				if (isHxM)
					go.PlayBgm("hxm_battle2");
				else if (isTreasureHunter)
					go.PlayBgm("txh_battle2");
				else
					go.PlayBgm("boss");

				ChangePhase(Phase.Deploy);
			}
			break;
		}
		case Phase.Deploy:
		{
			if (phaseFrame == 1)
			{
				// On the first Deploy frame the continue data and milestone are saved and
				// attackers are created ahead of time.
				MakeContinueTemporary();
				SaveBattleMilestone(false);
				if (!isArena)
					RestoreActionStatAuto();
				PreCreateAttacker();
			}

			if (this.isArena && phaseFrame <= Manager.EffectCutInFrame)
			{
				// The zoom eases from 3 at frame 0 to 1 at frame 30. At frame 15, sin(pi/4) is
				// about 0.707, which gives about 1.59.
				float s = 1.0f + (1.0f - Mathf.Sin(phaseFrame / 30.0f * (float)Math.PI * 0.5f)) * 2.0f;
				this.mapScrollManager.SetZoom(new Vector2(320, 320), new Vector2(s, s), true);
			}
			if (phaseFrame == Manager.EffectCutInFrame)
			{
				// Switch defender forward when no defender deploy at front.
				for (int i = 0; i < 3; ++i)
				{
					if (GetDeckIcon(i) == null)
					{
						if (this.GetDeckIcon(i + 3) != null)
							this.SwitchDefenderForward(i + 3);
					}
				}
			}
			// Auto battle presses start by itself only after 60 frames, and only once every unit
			// is deployed.
			if (this.isAutoBattle && go.playerInfo.isEnableAutoMap && phaseFrame > 60 && this.isPhaseDeploy && this.CheckAllDeployed())
			{
				OnPressStartButton(null);
			}
			break;
		}
		case Phase.ChangeDeck:
		{
			this.PlayChangeSubMember();
			break;
		}
		case Phase.TreasureBox:
		{
			this.PlayTreasureBox();
			break;
		}
		case Phase.Game:
		{
			this.gameFrame++;
			break;
		}
		case Phase.ConfirmSkill:
		{
			if (isArena && phaseFrame == 1)
				this.mapScrollManager.StartScroll((Vector2)_skillChara.mapCharaPosition, 4.0f / 3.0f, 10, true);
			break;
		}
		case Phase.CutIn:
		{
			++this.cutInFrame;

			// The enemy skill banner is created once, on cut-in frame 60, and only outside the
			// arena when the skill user is an attacker.
			if (!isArena && this.cutInFrame == 60 && _skillChara != null && _skillChara.isAttacker)
			{
				CreateEnemySkillTween();
			}

			if (!this.cutIn2.isOn)
			{
				// After cutIn2 is turned off, the phase waits until its frame is 17 short of
				// TotalFrame and then moves to Effect.
				if (this.cutIn2.frame >= this.cutIn2.TotalFrame - 17)
				{
					if (!isArena)
						DestroyEnemySkillTween();
					StartPhaseEffect();
					ChangePhase(Phase.Effect);
				}
			}
			else
			{
				if (this.cutInSkillCombo == null)
				{
					if (this._skillCoop == 1 && this.cutInFrame == 1)
						go.PlaySe("special_cutin");

					// A combo lookup takes place unless the tutorial disables StayCoop for a
					// single-character skill.
					bool isAttackBonus = !this.isDisableStat(BattleTutorial.DisableStat.StayCoop) || this._skillCoop > 1;
					if (isAttackBonus && this.cutInFrame > this.cutIn2.InFrame + 20) {
						// The array holds six unit ids, with -1 for empty places, so
						// skillCoopCharas must not hold more than six entries.
						int[] characters = new int[] {
							-1, -1, -1, -1, -1, -1
						};
						for (int i = 0; i < this.skillCoopCharas.Count; ++i) {
							var chara = this.skillCoopCharas[i];
							var unit = chara.unit;
							characters [i] = unit.id;
						}

						this.cutInSkillCombo = go.GetSkillCombo(characters);
						// When a combo is found, ComboSkill runs and cutInFrame restarts at 0;
						// when none is found, cutIn2 is switched off, which leads into Effect.
						if (this.cutInSkillCombo != null) {
							this.ComboSkill ();
							this.cutInFrame = 0;

						}
						else
							this.cutIn2.isOn = false;



					}
					if (!isAttackBonus && this.cutInFrame == this.cutIn2.InFrame + 2)
						this.cutIn2.isOn = false;

						// The coop cut-ins are closed at InFrame + 8 when all six characters take
						// part, and at InFrame + 14 otherwise.
						if (this._skillCoop == 6) {
							if (this.cutInFrame == this.cutIn2.InFrame + 8) {
								foreach (CutInCoop cutInCoop in this.cutInCoops)
									cutInCoop.isOn = false;
							}
						} else {
							if (this.cutInFrame == this.cutIn2.InFrame + 2 + 12) {
								foreach (CutInCoop cutInCoop in this.cutInCoops)
									cutInCoop.isOn = false;
							}

						}
				}
			}
			break;
		}
		case Phase.Effect:
		{
			// A short-cut request with all words shown jumps cutIn2 to its in-frame and switches
			// it off, so the cut-in ends early.
			if (cutIn2.isShortCut && cutIn2.isDispAllWords)
			{
				if (cutIn2.isOn)
					cutIn2.frame = cutIn2.InFrame;

				cutIn2.isOn = false;
			}

			this.FixedUpdatePhaseEffect ();

			break;
		}
		case Phase.SummonFriends:
			this.PlaySummonFriends();
			break;
		case Phase.Wipe:
		{
			if (phaseFrame == 1)
				wipeInDelay = Manager.EffectCutInFrame;
			// The old map is cleared and LoadMap starts at frame 80. The code below waits until
			// phaseFrame passes wipeFrame and loading has finished.
			if (phaseFrame == 80)
			{
				this.ClearEffects();
				this.ClearRiseLabels();

				this.bossGauge.Destroy();

				if (this.mapLoader != null)
					this.mapLoader.Flash();
				StartCoroutine(LoadMap());
			}
			FixedUpdateProgressMap();
			if (phaseFrame > wipeFrame && isFinishedLoadMap)
			{
				// The label is 1-based, so mapIndex 0 of 3 shows MAP 1/3.
				this.stageLabel.text = string.Format("MAP {0}/{1}", this.mapIndex + 1, this.stageInfo.mapCount);

				CreateMapReward();

				SetExitMarkers();
				CreateWaveList();

				vip.hp = 0;
				vip.isVisible = false;
				if (map.marutai == MapInfo.Marutai.Vip)
				{
					vip.isVisible = true;
					vip.charaType = map.vipUnitId;
					vip.level = map.lv;
					vip.attackBar.gameObject.SetActive(map.isPossibleAttackVip);
					// With keepHP the VIP gets its initial HP only on the first map; on later maps
					// it takes the manager's hp field.
					if (stageInfo.keepHP)
					{
						if (!isApplyMapHP)
						{
							vip.maxHp = vip.InitialHp;
							vip.hp = vip.maxHp;
							isApplyMapHP = true;
						}
						else
						{
							vip.hp = hp;
						}
					}
					else
					{
						vip.maxHp = vip.InitialHp;
						vip.hp = vip.maxHp;
					}
					vip.stunHp = vip.maxStunHp;

					vip.mapPosition = Map.ToPosition(map.GetVipPosition());
					vip.dir = Dirf.WayToDir16(map.vipWay);
					vip.SetIdleAnim();
				}

				foreach (Defender defender in this.defenders)
				{
					defender.noMoveFrame = 1;
					defender.ClearExplosion();
					if (defender.isVip)
						continue;
					// The slot index is clamped to 0..5 before it indexes deployFloors and
					// deployWays.
					defender.mapPosition = Map.ToPosition(map.deployFloors[Mathf.Clamp(defender.deckIcon.slotIndex, 0, 5)]);
					defender.deployFloorIndex = Mathf.Clamp(defender.deckIcon.slotIndex, 0, 5);
					defender.isMoving = false;
					defender.dir = Dirf.WayToDir16(map.deployWays[defender.deployFloorIndex]);
					if (defender.isAlive)
					{
						defender.ChangePhase(Chara.Phase.Idle);
						defender.AttackFrame = defender.GetAspFrame(defender.Asp);
						defender.SetIdleAnim();
					}
				}

				this.defenderHpBar.type =
					map.marutai == MapInfo.Marutai.Vip ? DefenderHpBar.Type.Vip :
					map.marutai == MapInfo.Marutai.Goal ? DefenderHpBar.Type.DefenseLine :
					DefenderHpBar.Type.None;
				this.defenderHpBar.gameObject.SetActive(map.marutai != MapInfo.Marutai.None);
				this.defenderHpBar.hpLabel.gameObject.SetActive(map.marutai != MapInfo.Marutai.None);
				if (map.marutai == MapInfo.Marutai.Goal)
				{
					// Goal HP is reset from the map unless keepHP is set and HP has already been
					// applied.
					if (!stageInfo.keepHP || !isApplyMapHP)
					{
						maxHp = hp = map.hp;
						isApplyMapHP = true;
					}
				}
				this.nameTabSprite.enabled = map.marutai != MapInfo.Marutai.None;
				this.nameTabSprite.spriteName = ((map.marutai != MapInfo.Marutai.Goal) ? "BtVIP" : "BtDefenseLine");

				SetActionStatAllDefenders(Defender.ActionStat.Stop);

				CreateMapItems();
				CreateMapSkill();
				SetPurposeText();
				SetRewardUI();
				RestoreTalkEvent();

				RestoreDefenderPositionFromContinueTemporary();

				// Integer share of stage experience: exp 300, mapIndex 2 and mapCount 3 give 200.
				this.getExp = this.stageInfo.exp * mapIndex / this.stageInfo.mapCount;

				this.wipeOutDelay = 10;
				// Only the last map goes through Boss; every other map goes straight to Deploy.
				if (mapIndex + 1 == stageInfo.mapCount)
					ChangePhase(Phase.Boss);
				else
					ChangePhase(Phase.Deploy);
			}
			break;
		}
		case Phase.Over:
		{
			if (phaseFrame == 1)
			{
				// The failure bookkeeping runs once, on the first Over frame.
				FailedMapReward();
				RemoveMapTimer();
				go.PlaySe("mission_failed");
				this.OpenLoseTips();
			}
			const int tipsFrame = 180;
			if (phaseFrame == tipsFrame)
			{
				if (isDispTips)
				{
					// One help entry is picked at random, so helpDataList must not be empty when
					// isDispTips is set.
					var helpData = go.helpDataList[Rnd.Range(0, go.helpDataList.Count)];
					this.tipsTextLabel.text = helpData.text;
					this.tipsDialog.isOn = true;
				}
				else
				{
					missionFailedFullscreenTap.enabled = true;
					spriteTouchScrreen.enabled = true;
				}
			}
			break;
		}
		case Phase.Clear:
		{
			// Each frame shrinks every trap effect to 95 percent of its size.
			foreach (Trap trap in this.traps)
				trap.effect.transform.localScale *= 0.95f;

			if (phaseFrame == 50)
			{
				// When mapIndex equals mapCount the stage-clear panel is shown; otherwise the
				// map-clear panel is shown.
				if (mapIndex == stageInfo.mapCount)
				{
					GameObject prefab = stageClearPrefab;

					if (this.isTreasureHunter)
					{
						if (!CheckNextTreasureHunterFloor())
							prefab = missionCompletePrefab;
						else
							prefab = nextFloorPrefab;
					}

					stageClearTweenPanel = CreateTweenPanel(prefab);
					go.StopBgm(0.5f);

					go.PlaySe("mission_completed");
				}
				else
				{
					mapClearTweenPanel = CreateTweenPanel(mapClearPrefab);
				}
			}
			if (phaseFrame == 60)
			{
				RemoveMapTimer();
				foreach (Trap trap in this.traps)
					trap.effect.isRemove = true;
				this.traps.Clear();
				// When the map is finished, Resurrecting is skipped.
				if (CheckEndMap())
					ChangePhase(Phase.Resurrected);
				else
					ChangePhase(Phase.Resurrecting);
			}
			break;
		}
		case Phase.Resurrecting:
		{
			const int frame = 30;
			// phaseOffset grows from 0 to 1 over 30 frames. At frame 15 it is 0.5, so HP sits
			// halfway between hpBeforeResurrect and hpAfterResurrect.
			float phaseOffset = Mathf.Clamp01((float)phaseFrame / frame);

			// The phase stays here until every defender has isResurrected set.
			bool resurrectAll = true;
			foreach (Defender defender in this.defenders)
			{
				if (!defender.isResurrected)
				{
					if (phaseFrame == 1)
					{
						if (defender.deckIcon != null)
							defender.deckIcon.gaugeEffect = true;
						// On the first frame, defenders that are not alive fire their Tokkou auto
						// skill, bracketed by phaseSkillStateTime like Start.
						if (!defender.isAlive)
						{
							var autoSkill = defender.autoSkill;
							if (autoSkill != null)
							{
								this.phaseSkillStateTime = Manager.FirstSkillStateTime;
								this.ApplySkill(defender, autoSkill, 1, SkillEffect.AutoType.Tokkou);
								this.ExecSkill(defender, autoSkill, SkillEffect.AutoType.Tokkou);
								this.phaseSkillStateTime = 0;
							}
						}
					}
					defender.hp = (int)Mathf.Lerp(defender.hpBeforeResurrect, defender.hpAfterResurrect, phaseOffset);
					if (defender.deckIcon && defender.deckIcon.isFront)
					{
						defender.isOnMap = true;
						defender.isVisible = true;
						defender.ChangePhase(Chara.Phase.Idle);
					}
					resurrectAll = false;
				}
			}

			if (resurrectAll)
				ChangePhase(Phase.Resurrected);

			break;
		}
		case Phase.Resurrected:
		{
			if (phaseFrame == 1)
			{
				ApplyMapReward();
				// The milestone is saved only while maps remain.
				if (mapIndex < stageInfo.mapCount)
					SaveBattleMilestone(true);
			}

			if (mapIndex == stageInfo.mapCount)
			{
				// Wait until ResultManager.
				if (phaseFrame == 50)
					go.PlayBgm("results", 0.5f);

				// After all maps, taps are enabled from frame 90 on and the code waits for the
				// result screen.
				const int allowInoutFrame = 50 + 40;
				if (phaseFrame >= allowInoutFrame)
				{
					spriteTouchScrreen.enabled = true;
					pressFullscreenTap.enabled = true;
				}
			}
			else
			{
				if (phaseFrame == EffectCutInFrame)
					pressFullscreenTap.enabled = true;

				// Between maps the game moves on by itself after 180 frames if the player has not
				// tapped.
				if (phaseFrame > 180)
					OnPressNextButton();
			}
			break;
		}
		case Phase.FadeOut:
		{
			const int frame = 30;
			// fade falls from 0 toward -1 over 30 frames and keeps falling after that.
			fade = 0.0f - (float)phaseFrame / frame;
			if (phaseFrame == EffectCutInFrame)
			{
				switch (go.transitMode)
				{
				case TransitMode.MissionClear:
					if (stageInfo.epilogueEventId >= 0)
					{
						// If the story controller is not ready, no scene change starts.
						if (go.storyEventControler.isReadyToStart)
							go.storyEventControler.StartEvent(stageInfo.epilogueEventId, StoryEvent.ResourceType.Mission, "Home", StoryEventController.Scene.MainMissionEpilogue, false);
					}
					else
						go.RunSceneConnector("Home");
					break;
				case TransitMode.Home:
				case TransitMode.ArenaLoading:
					go.RunSceneConnector("Home");
					break;
				}
			}
			break;
		}
		case Phase.ArenaFadeIn:
		{
			// The first frame tears down the current map and starts loading the arena map.
			if (phaseFrame == 1) {
				ClearEffects();
				ClearRiseLabels();
				UnloadAttackerImages();
				DeleteMap();
				StartCoroutine(this.LoadArenaMap());
			}
			if (isFinishedLoadMap)
			{
				SetPurposeText();

				// This local list shadows the aliveDefenders field and collects both sides for
				// turn ordering.
				List<Defender> aliveDefenders = new List<Defender>();
				foreach (Defender defender in this.aliveDefenders)
				{
					if (defender.isVip)
						continue;
					defender.ChangePhase(Chara.Phase.Idle);
					defender.mapPosition = Map.ToPosition(map.deployFloors[Mathf.Clamp(defender.deckIcon.slotIndex, 0, 5)]);
					defender.deployFloorIndex = Mathf.Clamp(defender.deckIcon.slotIndex, 0, 5);
					defender.isMoving = false;
					defender.dir = Dirf.WayToDir16(map.deployWays[defender.deployFloorIndex]);
					defender.AttackFrame = 0;
					aliveDefenders.Add(defender);
					defender.SetIdleAnim();
				}
				foreach (Defender defender in this.aliveOpponents)
				{
					if (defender.isVip)
						continue;
					// Opponents start at the first enter position for their slot plus one and face
					// direction 0.
					var enterPositions = this.map.GetEnterPositions(defender.deckIcon.slotIndex + 1);
					defender.ChangePhase(Chara.Phase.Idle);
					defender.mapPosition = Map.ToPosition(enterPositions[0]);
					defender.deployFloorIndex = Mathf.Clamp(defender.deckIcon.slotIndex, 0, 5);
					defender.isMoving = false;
					defender.dir = Dirf.WayToDir16(0);
					defender.AttackFrame = 0;
					aliveDefenders.Add(defender);
					defender.SetIdleAnim();
				}

				// Each pass swaps a random element with index 0. Because List.Sort is unstable,
				// the shuffle breaks ties in the sort below at random.
				System.Random _random = new System.Random();
				for (int i = 0; i < aliveDefenders.Count; ++i)
				{
					int n = _random.Next(aliveDefenders.Count);
					Defender swap = aliveDefenders[n];
					aliveDefenders[n] = aliveDefenders[0];
					aliveDefenders[0] = swap;
				}
				// Faster attack frames come first; equal frames put the higher level first.
				aliveDefenders.Sort((a, b) =>
				{
					int af = a.GetAspFrame(a.Asp);
					int bf = b.GetAspFrame(b.Asp);
					if (af < bf)
						return -1;
					else if (af == bf)
						return b.level - a.level;
					else
						return 1;
				});
				// Start offsets fall by 0.1 in sort order. With an attack frame of 100, the first
				// character starts at 90 and the second at 80, and the offset stays at 0 after the
				// tenth.
				float offset = 0.9f;
				foreach (Defender defender in aliveDefenders)
				{
					defender.AttackFrame = (int)(defender.GetAspFrame(defender.Asp) * offset);
					offset = Mathf.Clamp01(offset - 0.1f);
				}

				SetActionStatAllDefenders(Defender.ActionStat.Stop);

				StationDeckIcons();

				mapScrollManager.SetZoom(new Vector2(320, 320), new Vector2(3, 3), true);
				ChangePhase(Phase.ArenaWipe);
			}
			break;
		}
		case Phase.ArenaClear:
		{
			foreach (Trap trap in this.traps)
				trap.effect.transform.localScale *= 0.95f;

			if (phaseFrame == 50)
			{
				go.StopBgm(0.5f);
				if (go.arenaIsWin)
				{
					go.PlaySe("mission_completed");
					stageClearTweenPanel = CreateTweenPanel(arenaWinPrefab);
				}
				else
				{
					go.PlaySe("mission_failed");
					stageClearTweenPanel = CreateTweenPanel(arenaLosePrefab);
				}
			}
			if (phaseFrame == 60)
			{
				foreach (Trap trap in this.traps)
					trap.effect.isRemove = true;
				this.traps.Clear();
				ChangePhase(Phase.ArenaResult);
			}
			break;
		}
		case Phase.ArenaResult:
		{
			// On a win, the win panel is replaced at frame 140 by its looping version.
			if (phaseFrame == 140 && go.arenaIsWin) {
				if (stageClearTweenPanel != null)
					Destroy(stageClearTweenPanel.gameObject);
				stageClearTweenPanel = CreateTweenPanel(arenaWinLoopPrefab);

			}

			if (phaseFrame == 50)
				go.PlayBgm("results", 0.5f);
			// Taps are enabled from frame 90 on to leave the result screen.
			if (phaseFrame >= 50 + 40)
			{
				this.spriteTouchScrreen.enabled = true;
				this.pressFullscreenTap.enabled = true;
			}
			break;
		}
		case Phase.ArenaWipe:
		{
			// Same fade-in as FadeIn; after 10 frames Deploy starts and the loading root is
			// hidden.
			const int frames = 10;
			fade = -1.0f + (float)phaseFrame / frames;
			if (phaseFrame >= frames)
			{
				ChangePhase(Phase.Deploy);
				this.loadingRoot.gameObject.SetActive(false);
			}
			break;
		}
		}

		// The tutorial update runs after every phase, whichever branch ran.
		this.FixedUpdateTutorial();
	}

	void CreateEnemySkillTween()
	{
		// The banner is parented under tweenPanelsRoot and placed above center with a -500 depth
		// offset.
		this._enemySkillPrefab = UnityEngine.Object.Instantiate(this.enemySkillPrefab) as GameObject;
		this._enemySkillPrefab.transform.parent = tweenPanelsRoot;
		this._enemySkillPrefab.transform.localScale = Vector3.one;
		this._enemySkillPrefab.transform.localRotation = Quaternion.identity;
		this._enemySkillPrefab.transform.localPosition = new Vector3(0, 280, -500.0f);
	}

	void DestroyEnemySkillTween()
	{
		// The reference is cleared so that a second call does nothing.
		if (this._enemySkillPrefab != null) {
			UnityEngine.Object.Destroy (this._enemySkillPrefab);
			this._enemySkillPrefab = null;
		}
	}

	// Next TreasureHunter floor.
	bool CheckNextTreasureHunterFloor()
	{
		// stageIndex is the current layer. With 5 layers, stageIndex 3 gives next layer 4 and
		// returns true, while stageIndex 4 returns false.
		var data = go.txhDungeonInfo.GetDungeonData(go.dungeonIndex);
		int nextLayer = go.stageIndex + 1;
		int layerCount = data.GetNumLayer();

		return nextLayer < layerCount;
	}

	/// <summary>
	/// Returns false and changes nothing on the last layer. Otherwise it moves to the next layer's
	/// first map, resets the aura book and usage counts, draws a new enemy seed and saves the
	/// milestone.
	/// </summary>
	bool NextTreasureHunterFloor()
	{
		bool ret = false;

		ret = CheckNextTreasureHunterFloor();

		if (ret)
		{
			mapIndex = 0;

			{
				go.stageIndex += 1;
				useAuraBookCount = 0;
				enemySeed = BattleMilestone.CreateEnemySeed();
				go.battleMilestone.usageCount = 0;
				SaveBattleMilestone(true);

			}
		}

		return ret;
	}
}
