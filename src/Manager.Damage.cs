/*
 * Runs the battle frame step of the Manager and the damage, death and map-status rules that step
 * relies on. FixedUpdateSubBattle advances frame counters and rebuilds assists. It then fills a
 * short-lived map context with wall positions for the attacker and defender updates, and
 * afterwards handles drops from dead attackers, skill effects, CheckGameStatus, items, traps,
 * effects and the wipe transition. CheckGameStatus tests the map's clear condition and, on a
 * clear, kills the remaining attackers, works out defender HP for the next map or the clear bonus,
 * and enters the Clear phase; it then tests the loss rule for the map's marutai mode. The damage
 * helpers pass HP loss through each character's ApplyReduceDamage, show labels and effects, and
 * hand characters left with no HP to DieDefender or DieAttacker, which rearranges deck slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public partial class Manager : MonoBehaviour
{
	
	/// <summary>
	/// Both halves act only in the Game phase while unpaused. The loss half reads phase again, so
	/// if ChangePhase has moved it out of Game during a clear, no loss is tested in the same call.
	/// </summary>
	private void CheckGameStatus()
	{
		if (this.phase == Manager.Phase.Game)
		{
			if (!this.isPause)
			{
				bool isCleared = false;
				// Only DestroyAll and DestroyBoss are tested here; any other clear condition
				// leaves isCleared false, so such a map is never cleared by this method.
				if (this.map.clearCound == MapInfo.ClearCond.DestroyAll)
				{
					isCleared = this.CheckAllAttackerDestroy();
				}
				else if (this.map.clearCound == MapInfo.ClearCond.DestroyBoss)
				{
					isCleared = (this.bossCount == this.bossDeadCount);
				}
				if (isCleared)
				{
					// Remaining attackers are killed with no ring drop, and destroy-object
					// attackers also lose their egg drop, so clearing the map yields no extra
					// loot.
					foreach (Attacker attacker in this.attackers)
					{
						attacker.hp = 0;
						attacker.dropRing = 0;
						if (attacker.isDestroyObject)
						{
							attacker.isDropEgg = false;
						}
						this.DieAttacker(attacker, null, false);
					}
					// Waiting attackers are killed with the third DieAttacker argument set to
					// true. Their aura and charge effects are taken out of the effects list before
					// Destroy. The list itself is cleared after the loop, because a foreach cannot
					// remove items from the list it is walking.
					foreach (Attacker waitAttacker in this.waitAttackers)
					{
						waitAttacker.hp = 0;
						waitAttacker.dropRing = 0;
						this.DieAttacker(waitAttacker, null, true);
						if (waitAttacker.auraEffect)
						{
							this.effects.Remove(waitAttacker.auraEffect);
						}
						if (waitAttacker.chargeEffect)
						{
							this.effects.Remove(waitAttacker.chargeEffect);
						}
						waitAttacker.Destroy();
					}
					this.waitAttackers.Clear();
					// isDisableNextMap is set at the end of this block, so mapIndex, HP recovery
					// and getExp are handled at most once per clear.
					if (!this.isDisableNextMap)
					{
						// mapIndex is raised before CheckEndMap, which compares it with mapCount.
						// With mapCount 3, clearing the third map makes mapIndex 3, which counts
						// as the end.
						this.mapIndex++;
						if (this.CheckEndMap())
						{
							this.CheckClearBonus();
						}
						else
						{
							this.ClearMapSkill();
							if (!this.stageInfo.disableResurrect)
							{
								// Each non-VIP defender is held at hp 1 while SetDefenderAssist
								// runs, so assists are computed as if every defender had HP. The
								// saved values are put back in the same list order; k advances
								// only under the same non-VIP filter, which keeps savedHps and
								// defenders aligned.
								List<int> savedHps = new List<int>();
								for (int i = 0; i < this.defenders.Count; i++)
								{
									if (!this.defenders[i].isVip)
									{
										savedHps.Add(this.defenders[i].hp);
										this.defenders[i].hp = 1;
									}
								}
								this.SetDefenderAssist();
								int k = 0;
								for (int j = 0; j < this.defenders.Count; j++)
								{
									if (!this.defenders[j].isVip)
									{
										this.defenders[j].hp = savedHps[k++];
									}
								}
							}
							// For a defender with no HP left, hpAfterResurrect is dyingRecoverHp,
							// or 0 when resurrection is disabled, capped at maxHp. For a living
							// one it is hp plus the recovery amount, capped: hp 40, recoverHp 30
							// and maxHp 60 give min(70, 60) = 60. hpBeforeResurrect is floored at
							// 0.
							foreach (Defender defender in this.defenders)
							{
								defender.hpBeforeResurrect = Mathf.Max(defender.hp, 0);
								if (!defender.isAlive)
								{
									int recoverHp = (!this.stageInfo.disableResurrect) ? defender.dyingRecoverHp : 0;
									defender.hpAfterResurrect = Mathf.Min(recoverHp, defender.maxHp);
								}
								else
								{
									int recoverHp = (!this.stageInfo.disableHpRecover) ? defender.recoverHp : defender.recoverHpWithoutMap;
									int recoveredHp = defender.hp + recoverHp;
									defender.hpAfterResurrect = Mathf.Min(recoveredHp, defender.maxHp);
									int addValue;
									if (LimitedAuraExecute.CommandSpHealAtClearMap(defender.limitedAuraAssists, out addValue))
									{
										defender.AddSkillPoint(addValue);
										this.CreateLimitedAuraEffect(defender);
									}
								}
								// hp is briefly set to the post-recovery value so that
								// ClearSupportAbility sees it. The next loop puts back the
								// pre-recovery HP and caps hpAfterResurrect again in case maxHp
								// changed meanwhile.
								defender.hp = defender.hpAfterResurrect;
							}
							this.ClearSupportAbility();
							foreach (Defender defender in this.defenders)
							{
								defender.hp = defender.hpBeforeResurrect;
								defender.hpAfterResurrect = Mathf.Min(defender.maxHp, defender.hpAfterResurrect);
							}
						}
						this.DisappearMapItems();
						// Experience is scaled by the share of maps cleared, multiplying before
						// the integer division: exp 500, mapCount 3 and mapIndex 2 give 1000 / 3 =
						// 333. On the last map it equals the full exp.
						this.getExp = this.stageInfo.exp * this.mapIndex / this.stageInfo.mapCount;
						this.isDisableNextMap = true;
					}
					this.ChangePhase(Manager.Phase.Clear);
					this.pressFullscreenTap.enabled = false;
					this.destroyObjects.Clear();
					this.FinishWaves();
				}
			}
		}
		if (this.phase == Manager.Phase.Game)
		{
			if (!this.isPause)
			{
				// Loss rules by marutai mode: None loses when no defender is alive; Goal also
				// loses when this.hp is 0 or below; Leader loses only when the leader is down; Vip
				// loses when the VIP is down or when every non-VIP defender is down. Any other
				// mode never loses here.
				bool isLost = false;
				if (this.map.marutai == MapInfo.Marutai.None)
				{
					bool anyAlive = false;
					foreach (Defender defender in this.defenders)
					{
						if (defender.isAlive)
						{
							anyAlive = true;
							break;
						}
					}
					if (!anyAlive)
					{
						isLost = true;
					}
				}
				else if (this.map.marutai == MapInfo.Marutai.Goal)
				{
					bool anyAlive = false;
					foreach (Defender defender in this.defenders)
					{
						if (defender.isAlive)
						{
							anyAlive = true;
							break;
						}
					}
					if (!anyAlive)
					{
						isLost = true;
					}
					if (this.hp <= 0)
					{
						isLost = true;
					}
				}
				else if (this.map.marutai == MapInfo.Marutai.Leader)
				{
					if (!this.leader.isAlive)
					{
						isLost = true;
					}
				}
				else if (this.map.marutai == MapInfo.Marutai.Vip)
				{
					if (!this.vip.isAlive)
					{
						isLost = true;
					}
					if (!isLost)
					{
						bool anyAlive = false;
						using (List<Defender>.Enumerator enumerator = this.defenders.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								Defender defender = enumerator.Current;
								if (!defender.isVip)
								{
									if (defender.isAlive)
									{
										anyAlive = true;
										break;
									}
								}
							}
						}
						if (!anyAlive)
						{
							isLost = true;
						}
					}
				}
				if (isLost)
				{
					// A sub member is swapped in before the continue dialog is offered. While
					// EulaTween is on the method returns early, so the dialog waits for a later
					// frame on which the loss is found again.
					if (this.IsExistSubMember())
					{
						this.ChangeSubMember();
					}
					else
					{
						if (this.EulaTween.isOn)
						{
							return;
						}
						this.ClearBattleMilestone();
						this.OpenContinueDialog();
					}
				}
			}
		}
	}

	
	/// <summary>
	/// True only on the last map; for a treasure hunter run it also needs
	/// CheckNextTreasureHunterFloor to be false, so a further floor keeps the stage going.
	/// </summary>
	private bool CheckEndMap()
	{
		bool isLastMap = this.mapIndex == this.stageInfo.mapCount;
		return isLastMap && (!this.isTreasureHunter || !this.CheckNextTreasureHunterFloor());
	}

	
	/// <summary>
	/// Sets the three end-of-stage bonus flags on go. The perfect bonus needs every non-VIP
	/// defender alive, with the VIP ignored. The skill-finish bonus copies lastDieAttackerBySkill,
	/// which DamageAttacker sets to false when poison-type damage makes the kill.
	/// </summary>
	private void CheckClearBonus()
	{
		this.go.battleBonusTime = false;
		this.isAllDefenderAliveAtClear = true;
		using (List<Defender>.Enumerator enumerator = this.defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender defender = enumerator.Current;
				if (!defender.isVip)
				{
					if (!defender.isAlive)
					{
						this.isAllDefenderAliveAtClear = false;
					}
				}
			}
		}
		this.go.battleBonusPerfect = this.isAllDefenderAliveAtClear;
		this.go.battleBonusSkillFinish = this.lastDieAttackerBySkill;
	}

	
	private void FixedUpdateSub()
	{
		if (this.isArena)
		{
			this.FixedUpdateSubArena();
		}
		else
		{
			this.FixedUpdateSubBattle();
		}
	}

	
	/// <summary>
	/// Each batch of dead attackers gets one chance at drops. The list is cleared whether or not
	/// dropManager allowed a drop, and no items are made once the map's clear condition already
	/// holds. Null entries and loop attackers are skipped, and each remaining attacker rolls one
	/// GetRandomDrop at its map position.
	/// </summary>
	private void FixedUpdateDieAttackerItemDrop()
	{
		if (this.dieAttackerList.Count > 0)
		{
			if (this.dropManager.IsDrop())
			{
				bool isCleared = false;
				if (this.map.clearCound == MapInfo.ClearCond.DestroyAll)
				{
					isCleared = this.CheckAllAttackerDestroy();
				}
				else if (this.map.clearCound == MapInfo.ClearCond.DestroyBoss)
				{
					isCleared = (this.bossCount == this.bossDeadCount);
				}
				if (!isCleared)
				{
					foreach (Attacker attacker in this.dieAttackerList)
					{
						if (!(attacker == null))
						{
							if (!attacker.isLoop)
							{
								MapItemData itemData = this.dropManager.GetRandomDrop();
								if (itemData != null)
								{
									Vector2 pos = attacker.mapPosition;
									this.CreateAndAddMapItem(itemData, pos);
								}
							}
						}
					}
				}
			}
			this.dieAttackerList.Clear();
		}
	}

	
	/// <summary>
	/// The order matters. The StayGame tutorial state stops the step before any frame is counted,
	/// and playFrame advances only in the Game phase. Assists are set before characters move, and
	/// drops are handled before CheckGameStatus so that deaths from this frame are counted.
	/// </summary>
	private void FixedUpdateSubBattle()
	{
		this.FixedUpdateDeckIcons();
		if (this.isDisableStat(BattleTutorial.DisableStat.StayGame))
		{
			return;
		}
		this.totalFrame++;
		if (this.phase == Manager.Phase.Game)
		{
			this.playFrame++;
		}
		this.FixedUpdateWalls();
		this.SetDefenderAssist();
		this.SetAttackerAssist();
		// The map context lives only while attackers and defenders update. It is filled with wall
		// positions first, isEnter is switched on between the two groups, and it is set back to
		// null afterwards.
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
		this.map.mapContext.isEnter = true;
		this.FixedUpdateDefenders();
		this.map.mapContext = null;
		this.FixedUpdateDieAttackerItemDrop();
		this.FixedUpdateSkillEffects();
		this.CheckGameStatus();
		this.FixedUpdateMapItems();
		this.FixedUpdateTraps();
		this.FixedUpdateEffects();
		this.FixedUpdateMapEffects();
		this.FixedUpdateWipe();
	}

	
	private void FixedUpdateDeckIcons()
	{
		this.deckIconAnimFrame++;
		foreach (DeckIcon deckIcon in this.deckIcons)
		{
			deckIcon.MyFixedUpdate();
		}
	}

	
	/// <summary>
	/// Two countdowns drive the map wipe. When wipeOutDelay reaches 0 the wind stops and the target
	/// becomes -1, which starts the accelerating slide left. wipeInDelay turns the wind on to the
	/// right at 27 and at 0 places the map at x 1 with target 0.
	/// </summary>
	private void FixedUpdateWipe()
	{
		if (this.wipeOutDelay > 0)
		{
			this.wipeOutDelay--;
			if (this.wipeOutDelay == 0)
			{
				this.wipeWind.isRight = false;
				this.wipeWind.isOn = false;
				this.progressMapVX = 0f;
				this.targetProgressMapX = -1f;
			}
		}
		if (this.wipeInDelay > 0)
		{
			this.wipeInDelay--;
			if (this.wipeInDelay == 27)
			{
				this.wipeWind.isRight = true;
				this.wipeWind.isOn = true;
			}
			else if (this.wipeInDelay == 0)
			{
				this.progressMapX = 1f;
				this.progressMapVX = 0f;
				this.targetProgressMapX = 0f;
			}
		}
		this.wipeWind.MyFixedUpdate();
		float moveX;
		// A negative target means sliding out: velocity drops by 0.0023 each frame (after 10
		// frames it is -0.023), and the position is clamped so it stops at the target. Otherwise
		// the position eases in, covering 13% of the remaining gap per frame, so 1 becomes 0.87
		// after one frame.
		if (this.targetProgressMapX < 0f)
		{
			this.progressMapVX -= 0.0023f;
			this.progressMapVX = Mathf.Clamp(this.progressMapVX, -1f, 1f);
			moveX = this.progressMapVX;
			moveX = Mathf.Max(moveX, -1f);
			this.progressMapX += moveX;
			this.progressMapX = Mathf.Max(this.progressMapX, this.targetProgressMapX);
		}
		else
		{
			this.progressMapX = Mathf.Lerp(this.progressMapX, this.targetProgressMapX, 0.13f);
		}
	}

	
	/// <summary>
	/// Cleared only when no wave is pending, no counted target attacker is on the field or waiting,
	/// and, if the map loops, every loop has finished.
	/// </summary>
	private bool CheckAllAttackerDestroy()
	{
		return this.waveList.Count == 0 && this.GetTargetAttackerCountWithLoop() == 0 && (!this.HasLoop || this.IsLoopFinisedAll());
	}

	
	/// <summary>
	/// Counts attackers in both the waiting and the active lists that are targets and not infinity,
	/// so infinite enemies never block a DestroyAll clear.
	/// </summary>
	public int GetTargetAttackerCountWithLoop()
	{
		int count = 0;
		foreach (Attacker attacker in this.waitAttackers)
		{
			if (attacker.isTarget && !attacker.isInfinity)
			{
				count++;
			}
		}
		foreach (Attacker attacker in this.attackers)
		{
			if (attacker.isTarget && !attacker.isInfinity)
			{
				count++;
			}
		}
		return count;
	}

	
	/// <summary>
	/// The HP before the hit is kept so that the one-time resurrection only fires when this hit
	/// took a defender from positive HP to none. escapeFromDeathCount below 1 allows a single
	/// escape per defender. With isNoDamage the amount is zeroed before ApplyReduceDamage, and the
	/// label still shows it. Labels and effects appear only for front-row deck defenders or the
	/// VIP.
	/// </summary>
	private void DamageDefender(Defender defender, int damage, Manager.DamageCause cause, SkillEffect.AutoType isAuto = SkillEffect.AutoType.None)
	{
		int hpBeforeHit = defender.hp;
		if (defender.isNoDamage)
		{
			damage = 0;
		}
		damage = defender.ApplyReduceDamage(damage, cause);
		defender.hp = Mathf.Max(defender.hp - damage, 0);
		if (defender.deckIcon != null)
		{
			defender.deckIcon.shakeVelocity.x = defender.deckIcon.shakeVelocity.x + 70f;
		}
		this.go.PlaySe("damage_physical");
		if ((defender.deckIcon && defender.deckIcon.isFront) || defender.isVip)
		{
			this.CreateBoundLabel(defender.transform.localPosition, damage.ToString(), this.poisonColor, Dir16.Up, this.GetDamageScale(damage), RiseLabel.ScaleType.Normal);
			if (cause == Manager.DamageCause.SkillPoison)
			{
				this.CreateCharaAnimEffect(defender.mapEffectPosition, 5040, "Progress", 50f);
			}
			else if (cause == Manager.DamageCause.MapAttrPoison)
			{
				this.CreateCharaAnimEffect(defender.mapEffectPosition, (int)this.GetMapPoison(damage), 50f);
			}
			defender.damageAmount++;
			if (!defender.isVip)
			{
				defender.SetShakeVelocity(new Vector2((float)this.go.playerParamInfo.shakePower, 0f));
			}
		}
		if (!defender.isAlive)
		{
			int cmdHealHp;
			int skillPhase;
			if (hpBeforeHit > 0 && defender.escapeFromDeathCount < 1 && LimitedAuraExecute.CommandRessurect(defender.limitedAuraAssists, out cmdHealHp, out skillPhase))
			{
				defender.escapeFromDeathCount++;
				this.LimitedAuraRessurect(defender, cmdHealHp, skillPhase, isAuto);
			}
			else
			{
				this.DieDefender(defender);
			}
		}
	}

	
	/// <summary>
	/// Drains skill points rather than HP, floored at 0. The VIP is never affected, and the label
	/// and effect appear only for front-row deck defenders.
	/// </summary>
	private void SpDamageDefender(Defender defender, int damage)
	{
		if (defender.isVip)
		{
			return;
		}
		defender.skillPoint = Mathf.Max(0, defender.skillPoint - damage);
		if (defender.deckIcon != null)
		{
			defender.deckIcon.shakeVelocity.x = defender.deckIcon.shakeVelocity.x + 70f;
		}
		this.go.PlaySe("damage_physical");
		if (defender.deckIcon && defender.deckIcon.isFront)
		{
			this.CreateBoundLabel(defender.transform.localPosition, damage.ToString(), this.slipSpColor, Dir16.Up, this.GetDamageScale(damage), RiseLabel.ScaleType.Normal);
			this.CreateCharaAnimEffect(defender.mapEffectPosition, 5064, "idle", 50f);
			defender.damageAmount++;
			if (!defender.isVip)
			{
				defender.SetShakeVelocity(new Vector2((float)this.go.playerParamInfo.shakePower, 0f));
			}
		}
	}

	
	/// <summary>
	/// Damage under 100 picks the MapPoison animation; 100 or more picks DeadlyPoison.
	/// </summary>
	private CharaAnimEffect.ID GetMapPoison(int damage)
	{
		if (damage < 100)
		{
			return CharaAnimEffect.ID.MapPoison;
		}
		return CharaAnimEffect.ID.DeadlyPoison;
	}

	
	/// <summary>
	/// Unlike DamageDefender, this always shows the label and shake. A kill here marks the last
	/// attacker death as not by skill, which CheckClearBonus later copies into the skill-finish
	/// bonus.
	/// </summary>
	private void DamageAttacker(Attacker attacker, int damage, Manager.DamageCause cause)
	{
		if (attacker.isNoDamage)
		{
			damage = 0;
		}
		damage = attacker.ApplyReduceDamage(damage, cause);
		attacker.hp = Mathf.Max(attacker.hp - damage, 0);
		this.CreateBoundLabel(attacker.transform.localPosition, damage.ToString(), this.poisonColor, Dir16.Up, this.GetDamageScale(damage), RiseLabel.ScaleType.Normal);
		if (cause == Manager.DamageCause.SkillPoison)
		{
			this.CreateCharaAnimEffect(attacker.mapEffectPosition, 5040, "Progress", 50f);
		}
		else if (cause == Manager.DamageCause.MapAttrPoison)
		{
			this.CreateCharaAnimEffect(attacker.mapEffectPosition, (int)this.GetMapPoison(damage), 50f);
		}
		attacker.damageAmount++;
		attacker.SetShakeVelocity(new Vector2((float)this.go.playerParamInfo.shakePower, 0f));
		if (!attacker.isAlive)
		{
			this.DieAttacker(attacker, null, false);
			this.lastDieAttackerBySkill = false;
		}
	}

	
	/// <summary>
	/// Builds the hit from the two characters alone; the skill overloads below also pass the skill
	/// data and its apply ratio to AttackHit.
	/// </summary>
	public AttackHit CalculateDamage(Chara src, Chara dst)
	{
		AttackHit result = new AttackHit(src, dst);
		return result;
	}

	
	private AttackHit CalculateSkillDamage(Chara src, Chara dst, SkillAttack skillAttack, float skillApplyRatio)
	{
		return new AttackHit(src, dst, skillAttack, skillApplyRatio);
	}

	
	private AttackHit CalculateSkillDamage(Chara src, Chara dst, SkillDamage skillDamage, float skillApplyRatio)
	{
		return new AttackHit(src, dst, skillDamage, skillApplyRatio);
	}

	
	/// <summary>
	/// The attacker faces its target and plays the attack animation at phaseFrame - 1. Hit number n
	/// fires once that frame reaches GetHitFrame() + n * hitInterval; with a hit frame of 10 and an
	/// interval of 4, hits land at 10, 14, 18. After unit.hit hits the attacker moves on to
	/// Attack2. A target that is itself an attacker takes the heal branch.
	/// </summary>
	private void AttackDefender(Attacker attacker)
	{
		attacker.dir = Dirf.GetLookAtDir16(attacker.mapPosition, attacker.targetChara.mapPosition);
		attacker.SetAction("attack", attacker.phaseFrame - 1);
		if (attacker.phaseFrame - 1 >= attacker.GetHitFrame() + attacker.hitCount * Manager.hitInterval)
		{
			if (!attacker.targetChara.isAttacker)
			{
				List<Chara> targets = new List<Chara>();
				// Area attack: every living defender closer than RangeDistance is hit.
				if (attacker.isAllAttack)
				{
					foreach (Defender defender in this.aliveDefenders)
					{
						float distance = (defender.mapPosition - attacker.mapPosition).magnitude;
						if (distance < attacker.RangeDistance)
						{
							targets.Add(defender);
						}
					}
				}
				else if (attacker.unit.isLaserAttack > 0)
				{
					targets.Add(attacker.targetChara);
					Vector2 toTarget = attacker.targetChara.mapPosition - attacker.mapPosition;
					float targetDistance = toTarget.magnitude;
					// Laser attack: each other defender is projected onto the line to the target.
					// It is hit if the projection lies between 0 and the target distance and its
					// perpendicular distance, found by Pythagoras, is under 1.25 times its radius.
					// Target at 10, defender at 6 along and 0.5 off with radius 1: 0.5 < 1.25, so
					// it is hit. A target under 1 unit away skips this, as the direction would be
					// too short to normalize.
					if (targetDistance >= 1f)
					{
						toTarget.Normalize();
						using (List<Defender>.Enumerator enumerator = this.aliveDefenders.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								Defender defender = enumerator.Current;
								if (!(defender == attacker.targetChara))
								{
									Vector2 toDefender = defender.mapPosition - attacker.mapPosition;
									float projection = Vector2.Dot(toTarget, toDefender);
									if (0f <= projection && projection <= targetDistance)
									{
										float defenderDistance = toDefender.magnitude;
										float lineDistance = Mathf.Sqrt(defenderDistance * defenderDistance - projection * projection);
										if (lineDistance < defender.radius * 1.25f)
										{
											targets.Add(defender);
										}
									}
								}
							}
						}
					}
				}
				else
				{
					targets.Add(attacker.targetChara);
				}
				using (List<Chara>.Enumerator enumerator = targets.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Defender defender = (Defender)enumerator.Current;
						AttackHit hit = this.CalculateDamage(attacker, defender);
						// Attackers with Range 2 or more launch an attack effect from their
						// position to the defender. Closer attackers apply the hit at once through
						// AttackChara with the current hitCount.
						if (attacker.Range >= 2)
						{
							AttackEffect.Type type = (AttackEffect.Type)attacker.type;
							this.CreateAttackEffect(type, attacker.mapCharaPosition, defender.mapCharaPosition, attacker, defender, 0);
						}
						else
						{
							this.AttackChara(attacker, defender, hit, null, attacker.hitCount, false, true, false, SkillEffect.AutoType.None);
						}
					}
				}
				if (++attacker.hitCount >= attacker.unit.hit)
				{
					attacker.ConnectPhase(Chara.Phase.Attack2);
				}
			}
			else
			{
				// A heal finishes in one step. With isAllHeal, every other attacker that is not a
				// destroy object gets AddHeal HP and a label; otherwise only the target does.
				attacker.ConnectPhase(Chara.Phase.Attack2);
				int healAmount = attacker.AddHeal;
				List<Chara> healTargets = new List<Chara>();
				if (attacker.isAllHeal)
				{
					foreach (Attacker otherAttacker in this.attackers)
					{
						if (!(otherAttacker == attacker))
						{
							if (!otherAttacker.isDestroyObject)
							{
								healTargets.Add(otherAttacker);
							}
						}
					}
				}
				else
				{
					healTargets.Add(attacker.targetChara);
				}
				using (List<Chara>.Enumerator enumerator = healTargets.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Chara chara = enumerator.Current;
						chara.AddHp(healAmount, false);
						this.CreateSkillEffectRiseLabel(chara, "HP+" + healAmount.ToString(), Chara.ParamType.Hp, false, 1f);
						this.CreateCharaAnimEffect(chara.mapPosition + this.skillParamEffectPosition, 5036, 50f);
					}
				}
			}
		}
	}

	
	/// <summary>
	/// Only outside the arena and only for slots 0 to 5. A living defender's icon moves to
	/// slotIndex - 3, so slot 4 goes to 1, and the defender enters with a 30-frame enter count.
	/// </summary>
	private void SwitchDefenderForward(int slotIndex)
	{
		if (this.isArena)
		{
			return;
		}
		if (slotIndex < 0)
		{
			return;
		}
		if (slotIndex >= 6)
		{
			return;
		}
		DeckIcon deckIcon = this.GetDeckIcon(slotIndex);
		Defender defender = null;
		if (deckIcon != null)
		{
			defender = deckIcon.defender;
		}
		if (defender != null)
		{
			if (!defender.isAlive)
			{
				return;
			}
			int frontSlotIndex = slotIndex - 3;
			deckIcon.slotIndex = frontSlotIndex;
			deckIcon.targetPosition = DeckIcon.GetPosition(deckIcon.slotIndex).FlipY();
			if (defender != null)
			{
				this.EnterDefenderForward(defender);
			}
			defender.enterFrame = 30;
			defender.exitFrame = 0;
		}
	}

	
	/// <summary>
	/// The fallen defender loses its skill effects and every support assist except EnableSupport. A
	/// non-VIP swaps slots with the living defender three slots behind it, who enters in its place.
	/// An ongoing deck drag involving either one is cancelled, and with sub-deck change on, the
	/// icon is marked OK or NG by SubDeckCount.
	/// </summary>
	private void DieDefender(Defender defender)
	{
		this.quakePower += 1f;
		this.CreateCharaAnimEffect(defender.mapCharaPosition, 5013, 50f);
		this.AddGion(defender, 5019, Color.white, 1f);
		this.go.PlaySe("character_down");
		this.ExitDefender(defender);
		defender.enterFrame = 0;
		defender.exitFrame = 30;
		defender.skillEffects.Clear();
		defender.supportAbilityAssists.RemoveAll((AbilitySkillAssist assist) => assist.param != AbilitySkillAssist.Param.EnableSupport);
		if (!defender.isVip)
		{
			this.SetEventDeadCharacter(defender);
			DeckIcon deckIcon = this.GetDeckIcon(defender.deckIcon.slotIndex + 3);
			Defender backDefender = null;
			if (deckIcon != null)
			{
				backDefender = deckIcon.defender;
			}
			if (backDefender != null)
			{
				if (backDefender.isAlive)
				{
					int slotIndex = defender.deckIcon.slotIndex;
					defender.deckIcon.slotIndex = deckIcon.slotIndex;
					deckIcon.slotIndex = slotIndex;
					defender.deckIcon.targetPosition = DeckIcon.GetPosition(defender.deckIcon.slotIndex).FlipY();
					deckIcon.targetPosition = DeckIcon.GetPosition(deckIcon.slotIndex).FlipY();
					this.EnterDefender(backDefender, defender);
					backDefender.enterFrame = 30;
					backDefender.exitFrame = 0;
				}
			}
			if (this.touchMode == Manager.TouchMode.DragDeck)
			{
				if (this.selectDeckIcon.defender == defender || this.selectDeckIcon.defender == backDefender)
				{
					this.selectDeckIcon.targetPosition = DeckIcon.GetPosition(this.selectDeckIcon.slotIndex).FlipY();
					this.touchMode = Manager.TouchMode.None;
				}
			}
			if (this.isChangeSubDeck)
			{
				if (this.SubDeckCount > 0)
				{
					defender.deckIcon.SetChange(DeckIcon.ChangeStatus.OK);
				}
				else
				{
					defender.deckIcon.SetChange(DeckIcon.ChangeStatus.NG);
				}
			}
		}
		this.UpdateChangeSubMember();
	}

	
	/// <summary>
	/// Reflected damage goes through the full AttackChara path with isReflect set and zero damage
	/// not allowed, and only the final damage is returned.
	/// </summary>
	private int AttackCharaReflect(Chara attackChara, Chara damageChara, int damage, SkillAttack skillAttack, int hitIndex, bool disableReturn, bool showPopup)
	{
		return this.AttackChara(attackChara, damageChara, new AttackHit(damage, false), skillAttack, hitIndex, disableReturn, showPopup, true, SkillEffect.AutoType.None).damage;
	}

	
	public int AttackCharaFromEffect(Chara attackChara, Chara damageChara, AttackHit attackHit, int hitIndex = 0)
	{
		SkillAttack skillAttack = null;
		return this.AttackChara(attackChara, damageChara, attackHit, skillAttack, hitIndex, false, true, false, SkillEffect.AutoType.None).damage;
	}

	
	/// <summary>
	/// Deals damageValue to every other living attacker, and to every living non-VIP defender in
	/// the front row or without a deck icon, closer than attackChara's RangeDistance. disableReturn
	/// is set so that these hits do not trigger further returns, and zero damage is allowed.
	/// </summary>
	public void ReturnAttackChara(Chara attackChara, int damageValue)
	{
		SkillAttack skillAttack = null;
		int hitIndex = 0;
		foreach (Attacker attacker in this.attackers)
		{
			if (!(attacker == attackChara))
			{
				if (attacker.isAlive)
				{
					Vector2 toAttacker = attacker.mapPosition - attackChara.mapPosition;
					float distance = toAttacker.magnitude;
					if (distance < attackChara.RangeDistance)
					{
						this.AttackChara(attackChara, attacker, damageValue, skillAttack, hitIndex, true, true, false, SkillEffect.AutoType.None, true);
					}
				}
			}
		}
		foreach (Defender defender in this.defenders)
		{
			if (!(defender == attackChara))
			{
				if (defender.isAlive)
				{
					if (!defender.isVip)
					{
						if (defender.deckIcon == null || defender.deckIcon.isFront)
						{
							float distance = (defender.mapPosition - attackChara.mapPosition).magnitude;
							if (distance < attackChara.RangeDistance)
							{
								this.AttackChara(attackChara, defender, damageValue, skillAttack, hitIndex, true, true, false, SkillEffect.AutoType.None, true);
							}
						}
					}
				}
			}
		}
	}

	
	private Manager.AttackResult AttackChara(Chara attackChara, Chara damageChara, int damage, SkillAttack skillAttack = null, int hitIndex = 0, bool disableReturn = false, bool showPopup = true, bool isReflect = false, SkillEffect.AutoType isAuto = SkillEffect.AutoType.None, bool allowZeroDamage = false)
	{
		return this.AttackChara(attackChara, damageChara, new AttackHit(damage, allowZeroDamage), skillAttack, hitIndex, disableReturn, showPopup, isReflect, isAuto);
	}

	
	/// <summary>
	/// Gives skill points to the living, non-VIP partner of a living, non-VIP defender, found by
	/// the arena or battle lookup. Random.Range(0, 100) returns 0 to 99 and the gain happens when
	/// the roll is below percent, so percent 30 succeeds 30% of the time, 0 never and 100 always.
	/// spType 0 gives unit.hit points; any other type gives 1.
	/// </summary>
	private bool SpHealSuppoter(Chara attackChara, int percent, int spType)
	{
		if (attackChara == null)
		{
			return false;
		}
		if (!attackChara.isDefender)
		{
			return false;
		}
		Defender defender = (Defender)attackChara;
		if (defender.isVip)
		{
			return false;
		}
		if (!defender.isAlive)
		{
			return false;
		}
		Defender partner = null;
		if (this.isArena)
		{
			partner = this.GetPartnerDefenderInArena(defender);
		}
		else
		{
			partner = this.GetPartnerDefender(defender);
		}
		if (partner == null)
		{
			return false;
		}
		if (partner.isVip)
		{
			return false;
		}
		if (!partner.isAlive)
		{
			return false;
		}
		if (percent <= UnityEngine.Random.Range(0, 100))
		{
			return false;
		}
		int addPoint = 0;
		if (spType == 0)
		{
			addPoint = partner.unit.hit;
		}
		else
		{
			addPoint = 1;
		}
		partner.AddSkillPoint(addPoint);
		if (partner.deckIcon != null)
		{
			partner.deckIcon.spGaugeEffect = true;
		}
		return true;
	}

	
	/// <summary>
	/// Normal hits are tinted with the attacker's type color, or white when there is no attacker.
	/// Critical hits switch animation and stay white, and explosions use a fixed color.
	/// </summary>
	private void CreateHitEffect(Chara attackChara, Chara damageChara, AttackHit attackHit, Vector3 effectDeltaPosition)
	{
		Color color = Color.white;
		int anim = 5045;
		switch (attackHit.HitType)
		{
		case AttackHit.HitEffect.Normal:
			color = ((!(attackChara == null)) ? this.go.playerParamInfo.GetTypeColor(attackChara.type) : Color.white);
			break;
		case AttackHit.HitEffect.Critical:
			anim = 5055;
			break;
		case AttackHit.HitEffect.Explosion:
			color = new Color(1f, 0.3764706f, 0.03137255f);
			break;
		}
		this.CreateCharaAnimEffect(damageChara.mapCharaPosition + effectDeltaPosition, anim, color, 50f);
	}

	
	/// <summary>
	/// Uses the attacker's special effect when GetSpecialGion returns one; otherwise it picks one
	/// of five effect ids by Rnd.Range over the array length.
	/// </summary>
	private void CreateSpAtkGion(Chara attackChara, Chara damageChara, float gionMag)
	{
		int effectId = this.GetSpecialGion(attackChara);
		if (effectId < 0)
		{
			int[] effectIds = new int[]
			{
				5020,
				5021,
				5018,
				5033,
				5032
			};
			effectId = effectIds[Rnd.Range(0, effectIds.Length)];
		}
		this.AddGion(damageChara, effectId, damageChara.typeColor, gionMag);
	}

	
	/// <summary>
	/// Same as CreateSpAtkGion, but the fallback picks one of two ids by Rnd.value.
	/// </summary>
	private void CreateNorAtkGion(Chara attackChara, Chara damageChara, float gionMag)
	{
		int effectId = this.GetSpecialGion(attackChara);
		if (effectId < 0)
		{
			effectId = ((Rnd.value >= 0.5f) ? 5032 : 5021);
		}
		this.AddGion(damageChara, effectId, damageChara.typeColor, gionMag);
	}

	
	/// <summary>
	/// Returns one fixed effect id when the attacker's unit id is one of the two listed, and -1
	/// otherwise or for a null attacker; callers read -1 as a cue to choose at random.
	/// </summary>
	private int GetSpecialGion(Chara attackChara)
	{
		if (attackChara == null)
		{
			return -1;
		}
		List<int> specialUnitIds = new List<int>();
		specialUnitIds.Add(651);
		specialUnitIds.Add(652);
		foreach (int unitId in specialUnitIds)
		{
			if (attackChara.unit.id == unitId)
			{
				return 5057;
			}
		}
		return -1;
	}
}
