/*
 * Runs the fixed-step update for every defender on the battle map, and at the end switches the
 * manager between the Game and EnterExit phases. Each frame it tints the aura, counts down enter
 * and exit timers, applies heals and tile damage, and picks targets. It then either moves the
 * defender or steps it through the Idle, Attack, Attack2 and Swing cycle. The Idle branch builds a
 * move vector and an aim vector that MoveDefender turns into a clamped, collision-resolved step,
 * and IsCharaOnMap decides whether a stored target is still valid. The heal helpers turn
 * percentages into absolute amounts and show a rise label; all of them change the manager's or
 * defenders' state in place.
 */
using System;
using System.Linq;
using System.Security;
using System.Collections.Generic;
using UnityEngine;

public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// Per-frame driver, and the order of its steps matters. Dead defenders are skipped early.
	/// Off-map defenders only heal, animate and explode. Only on-map defenders in an unpaused Game
	/// phase get targeting, attacks and movement.
	/// </summary>
	private void FixedUpdateDefenders()
	{
		// Runs once on the whole list before any single defender is processed this frame.
		FixedUpdatePreDefenders(defenders);

		foreach (Defender defender in defenders)
		{
			if (defender.auraEffect != null)
			{
				Color auraColor = defender.attrColor;
				if (phase == Phase.CutIn || phase == Phase.Effect)
				{
					//合体攻撃時に全角色を光らせる
					if (skillCoopCharas.Contains(defender))
					{
						//光の色を変化させる
						var hsv = new Utility.Hsv(Rnd.value, 1f, 1f);
						// A fresh random hue each frame, at full saturation and value, makes co-op
						// participants cycle through colors during the cut-in and effect phases.
						auraColor = hsv.ToColor();
					}
				}
				// The aura is hidden until the skill gauge is full. For example, skillPoint 9 with
				// skillLimit 10 gives alpha 0; at 10 it becomes 1.
				auraColor.a = (defender.skillPoint < defender.skillLimit) ? 0f : 1f;
				defender.auraEffect.baseColor = auraColor;
			}

			// RestoreAuto fires only on the frame the countdown goes from 1 to 0, and never in the
			// arena.
			if (defender.enterFrame > 0)
			{
				defender.enterFrame--;
				if (!isArena && (defender.enterFrame == 0)) defender.RestoreAuto();
			}
			if (defender.exitFrame > 0)
			{
				defender.exitFrame--;
				// When the exit countdown ends, the defender is hidden. Outside VIP defenders and
				// the treasure box phase, map skills are then reapplied for this defender if
				// alive, and for the living defender on the deck icon three slots lower.
				if (defender.exitFrame == 0)
				{
					defender.isVisible = false;
					if (!defender.isVip && phase != Phase.TreasureBox)
					{
						if (defender.isAlive)
						{
							ApplyMapSkill(defender, true);
						}

						// For example, a defender in slot 4 looks up slot 1. GetDeckIcon may yield
						// nothing, which the Unity bool checks below handle.
						DeckIcon backDeckIcon = GetDeckIcon(defender.deckIcon.slotIndex - 3);
						if ((backDeckIcon) && (backDeckIcon.defender) && (backDeckIcon.defender.isAlive))
						{
							ApplyMapSkill(backDeckIcon.defender, true);
						}
					}
				}
			}

			// Dead defenders stay hidden and skip everything below, including the hp clamp at the
			// end of the loop.
			if (!defender.isAlive)
			{
				defender.isVisible = false;
				continue;
			}

			// Off the map, only Game-phase self-heal and no-move timers, effect-phase attack
			// animation and explosions are processed.
			if (!defender.isOnMap)
			{
				if (phase == Phase.Game)
				{
					defender.UpdateSelfHeal(100);
					defender.UpdateNoMoveFrame();
				}
				if (defender.effectAttackFrame >= 0) defender.SetAction("attack", defender.effectAttackFrame);
				UpdateExplosion(defender);
				continue;
			}

			{
				var hpHealAtFront = 0;
				// A limited aura can grant a per-frame front heal amount; it is applied only
				// during Game.
				if (LimitedAuraExecute.CommandHpHealAtFront(defender.limitedAuraAssists, out hpHealAtFront))
				{
					if (phase == Phase.Game)
					{
						defender.UpdateSelfHeal(hpHealAtFront);
					}
				}
			}
			if (phase == Phase.Game)
			{
				defender.UpdateNoMoveFrame();
				LimitedAuraParamUpInNoMove(defender);
			}
			UpdateExplosion(defender);

			defender.frame++;
			defender.UpdateColor(map);
			defender.UpdateShake();

			// The tile attribute under the defender is a bitmask. Bits 8 and 64 give poison
			// damage, 32 gives SP damage, and 16 halves movement speed further below.
			int attr = map.GetAttr(defender.mapCharaPosition);
			if ((phase == Phase.Game) && (!isPause))
			{
				HitCheckMapItem(defender);
				// Return damage collected since the last frame is dealt back only for
				// damage-return defenders. Both fields are reset every frame so nothing carries
				// over.
				if( defender.isDamageReturn && 0 < defender.returnDamage ) {
					ReturnAttackChara(defender, defender.returnDamage);
				}
				defender.returnDamage = 0;
				defender.hasReturnDamage = false;

				// Tile damage ticks only on frames that are a multiple of EffectCutInFrame, not
				// every frame.
				if (defender.frame % EffectCutInFrame == 0)
				{
					if ((attr & 8) != 0 && !defender.IsAttribute(Chara.AssistParam.Attribute.DisablePoison))
					{
						// マップアイテム毒ダメージ
						DamageDefender(defender, defender.ApplyResistPoison(map.poisonDamage), DamageCause.MapAttrPoison, SkillEffect.AutoType.None);
					}
					if ((attr & 32) != 0)
					{
						SpDamageDefender(defender, map.spDamage);
					}
					if ((attr & 64) != 0 && !defender.IsAttribute(Chara.AssistParam.Attribute.DisablePoison))
					{
						DamageDefender(defender, defender.ApplyResistPoison(map.poisonDamage2), DamageCause.MapAttrPoison, SkillEffect.AutoType.None);
					}
				}

				FixedUpdateDiseaseEffect(defender);

				// phaseFrame counts frames spent in the current chara phase. Hit timing below
				// compares phaseFrame - 1 against the animation's hit frame.
				defender.phaseFrame++;

				defender.AddAttackFrame(1);

				Vector2 moveVector = Vector2.zero;
				Vector2 aimVector = Vector2.zero;

				if (defender.phase == Chara.Phase.Idle )
				{
					// A VIP defender only targets and attacks when the map allows VIP attacks.
					if (!defender.isVip || (defender.isVip && map.isPossibleAttackVip))
					{
						// Target choice depends on actionStat. Aim keeps its counter target if it
						// is still listed and in range. AimChara keeps aimChara if it is on the
						// map and in range. Charge asks the navigation AI for the nearest target.
						// Otherwise the nearest attacker in range is taken.
						if (defender.IsAttackFrame)
						{
							if( defender.actionStat == Defender.ActionStat.Aim )
							{
								if ((defender.counterTarget) && attackers.Contains(defender.counterTarget))
								{
									var distance = (defender.counterTarget.mapPosition - defender.mapPosition).magnitude;
									if (distance < defender.RangeDistance)
									{
										defender.targetAttacker = defender.counterTarget;
									}
								}
							}
							else if (defender.actionStat == Defender.ActionStat.AimChara)
							{
								if (IsCharaOnMap(defender.aimChara))
								{
									var distance = (defender.aimChara.mapPosition - defender.mapPosition).magnitude;
									if (distance < defender.RangeDistance)
									{
										defender.targetChara = defender.aimChara;
									}
								}
							}
							else if (defender.actionStat == Defender.ActionStat.Charge)
							{
								var near = GetNearestTargetNavigationAI(defender, defender.RangeDistance);
								if (near != null)
								{
									if (near.isAttacker) defender.targetAttacker = near as Attacker;
									else defender.targetChara = near;
								}
							}
							else
							{
								defender.targetAttacker = GetNearestAttacker(defender.mapPosition, defender.RangeDistance, -1, -1);
							}
						}
						// A disabled defender loses its chara target even if one was just picked.
						if (defender.isDisableState) defender.targetChara = null;
					}

					bool isAttackerAim = false;
					bool isHealAim = false;
					bool isTarget = false;
					if (!defender.isVip || (defender.isVip && map.isPossibleAttackVip))
					{
						if (defender.targetChara != null)
						{
							// The battle tutorial can forbid firing at attackers or healing
							// defenders. A target counts only if its kind is not forbidden.
							isAttackerAim = defender.targetChara.isAttacker && isDisableCharaStat(BattleTutorial.DisableCharaStat.FireAttack);
							isHealAim = defender.targetChara.isDefender && isDisableCharaStat(BattleTutorial.DisableCharaStat.FireHeal);
							isTarget = !isHealAim && !isAttackerAim;
						}
						else isTarget = false;
					}

					if (isTarget)
					{
						// Entering Attack resets the hit counter and timing. A double-attack aura
						// sets isAddAttackCount to 1, which repeats every hit once more.
						defender.ChangePhase(Chara.Phase.Attack);
						defender.hitCount = 0;
						defender.AttackFrame = 0;
						defender.isMoving = false;
						defender.isAddAttackCount = 0;
						if (LimitedAuraExecute.CommandDoubleAttack(defender.limitedAuraAssists))
						{
							defender.isAddAttackCount = 1;
							CreateLimitedAuraEffect(defender);
						}
					}
					else
					{
						// Movement uses half the Speed stat, halved again on a speed-down tile
						// unless the defender is immune. For example, Speed 4 becomes 2, then 1.
						float speed = defender.Speed * 0.5f;
						if ((attr & 16) != 0 && !defender.IsAttribute(Chara.AssistParam.Attribute.DisableSpeedDown)) speed *= 0.5f;
						// flag marks that the destination is within one step. The exact remaining
						// vector is then used instead of a full normalized step, so the defender
						// does not overshoot.
						bool flag = false;
						if (defender.actionStat == Defender.ActionStat.AimNavi)
						{
							aimVector = DefenderNavigationAI(defender, speed);
							if (defender.actionStat == Defender.ActionStat.Stop)
							{
								flag = true;
							}
						}
						else if (defender.actionStat == Defender.ActionStat.Aim)
						{
							// A route is searched only when none is stored and the straight line
							// is blocked. Routes of two nodes or fewer are ignored, and walking
							// starts at the second-to-last node.
							if ((defender.currentAstarPath == null) && (!inctance.map.navi.IsMovableNavigationDirect(defender.mapPosition, defender.aimPosition)))
							{
								var result = inctance.map.navi.FindNavigationRoute(defender.mapPosition, defender.aimPosition);
								if (result)
								{
									if (inctance.map.navi.path.Count > 2)
									{
										defender.currentAstarPath = inctance.map.navi.path;
										defender.currentAStarIndex = defender.currentAstarPath.Count - 2;
										defender.currentAStarNode = defender.currentAstarPath[defender.currentAStarIndex];
									}
								}
							}
							if (defender.currentAstarPath == null)
							{
								// On the straight-line path, the defender stops once the target
								// point is closer than one step.
								aimVector = defender.aimPosition - defender.mapPosition;
								if (aimVector.magnitude < speed)
								{
									defender.actionStat = Defender.ActionStat.Stop;
									flag = true;
								}
							}
							else
							{
								// UpdateNavigation may advance or clear the current node, so the
								// node is checked again before it is used.
								if (defender.currentAStarNode != null)
								{
									var ivector = Map.ToIntPosition(defender.mapPosition);
									defender.UpdateNavigation(ivector.x, ivector.y);
								}
								if (defender.currentAStarNode != null)
								{
									var pVector = Map.ToPosition(new IVector2(defender.currentAStarNode.x, defender.currentAStarNode.y));
									aimVector = pVector - defender.mapPosition;
									if (aimVector.magnitude < speed)
									{
										defender.actionStat = Defender.ActionStat.Stop;
										flag = true;
									}
								}
							}
						}
						else if (defender.actionStat == Defender.ActionStat.AimChara)
						{
							// If the aimed character has left the map, an auto defender returns to
							// auto mode; any other defender stops and drops its aim.
							if (!IsCharaOnMap(defender.aimChara))
							{
								defender.actionFrame = 0;
								if( defender.autoStat ) {
									defender.RestoreAuto();
									defender.isCreateLimitedAuraEffectInField = false;
								}
								else {
									defender.actionStat = Defender.ActionStat.Stop;
									defender.aimChara = null;
								}
							}
							else
							{
								var distance = (defender.aimChara.mapPosition - defender.mapPosition).magnitude;
								// The defender only closes in while out of range. Inside range
								// aimVector stays zero and it holds position.
								if (distance >= defender.RangeDistance)
								{
									aimVector = defender.aimChara.mapPosition - defender.mapPosition;
								}
							}
						}
						else if (defender.actionStat == Defender.ActionStat.Charge)
						{
							aimVector = DefenderNavigationAI(defender, speed);
							if (defender.actionStat == Defender.ActionStat.Stop)
							{
								flag = true;
							}
						}
						else if (defender.actionStat == Defender.ActionStat.Retreat)
						{
							var target = GetNearestAttacker(defender.mapPosition, 2000f, -1, -1);
							if (target != null)
							{
								// This reduces to the vector pointing away from the nearest
								// attacker. For example, self at (100,100) and target at (150,100)
								// give (-50,0).
								aimVector = (defender.mapPosition - (target.mapPosition - defender.mapPosition)) - defender.mapPosition;
							}
						}
						else if (defender.actionStat == Defender.ActionStat.Stop)
						{
							defender.isMoving = false;
						}
						if (flag)
						{
							moveVector += aimVector;
						}
						else
						{
							moveVector += aimVector.normalized * speed;
						}
					}
					// The idle animation and trap check run every Idle frame, whether or not the
					// defender moved.
					defender.SetIdleAnim(defender.frame);
					DefenderCheckTrap(defender);
				}
				else if (defender.phase == Chara.Phase.Attack)
				{
					// In Attack, a vanished target is dropped. If it was a defender (a heal
					// target), the aim state is also stopped.
					if (!IsCharaOnMap(defender.targetChara))
					{
						if ((defender.targetChara != null) && defender.targetChara.isDefender)
						{
							defender.actionStat = Defender.ActionStat.Stop;
							defender.actionFrame = 0;
							defender.aimChara = null;
						}
						defender.targetChara = null;
					}
					else if (defender.targetChara.isAttacker)
					{
						var to_vec = defender.targetChara.mapPosition - defender.mapPosition;
						var vec_mag = to_vec.magnitude;
						// Attackers get 10% slack before being dropped. With a range of 100, the
						// target is lost beyond 110.
						var range = defender.RangeDistance * 1.1f;
						if (vec_mag > range)
						{
							defender.targetChara = null;
						}
					}
					if (defender.targetChara == null)
					{
						bool isFind = false;
						int distance = int.MaxValue;
						var attackFrame = defender.GetHitFrame();
						// Retargeting is allowed at any time for all-attack units, otherwise only
						// before the hit frame. It picks the nearest living attacker using
						// truncated integer distance. If none is found, the attack becomes a
						// Swing.
						if (defender.isAllAttack || (!defender.isAllAttack && defender.phaseFrame - 1 < attackFrame))
						{
							foreach (Attacker attacker in attackers)
							{
								if (attacker == null)
								{
									continue;
								}

								if (!attacker.isAlive) continue;

								var to_vec = attacker.mapPosition - defender.mapPosition;
								var distance_int = (int)to_vec.magnitude;
								if ((distance_int <= defender.RangeDistance) && (distance_int < distance))
								{
									distance = distance_int;
									defender.targetChara = attacker;
									isFind = true;
								}
							}
						}
						if (!isFind)
						{
							defender.ConnectPhase(Chara.Phase.Swing);
						}
					}
					else
					{
						defender.dir = Dirf.GetLookAtDir16(defender.mapPosition, defender.targetChara.mapPosition);
						defender.SetAction("attack", defender.phaseFrame - 1);

						var attackFrame = defender.GetHitFrame();
						// Hit k (starting at 0) lands once phaseFrame - 1 reaches hitFrame + k ×
						// hitInterval. For example, with hitFrame 10 and interval 5, hits land at
						// 10, 15 and 20.
						if (defender.phaseFrame - 1 >= attackFrame + (defender.hitCount * hitInterval))
						{
							if (defender.targetChara.isAttacker)
							{
								if (defender.targetAttacker.hp > 0)
								{
									List<Attacker> attackList = new List<Attacker>();
									// All-attack hits every attacker strictly inside range.
									if (defender.isAllAttack)
									{
										foreach (Attacker attacker in attackers)
										{
											var to_vec = attacker.mapPosition - defender.mapPosition;
											var distance = to_vec.magnitude;
											if (distance < defender.RangeDistance)
											{
												attackList.Add(attacker);
											}
										}
									}
									else if (defender.unit.isLaserAttack > 0)
									{
										// A laser hits the target plus, while hitCount <
										// isLaserAttack, every attacker along the segment. Each
										// one must project between 0 and the target distance and
										// lie within 1.25 radii of the line. For example, target
										// (100,0) and other (50,10) with radius 10 give projection
										// 50 and offset 10 < 12.5, so it is hit.
										attackList.Add(defender.targetAttacker);
										var to_vec = (defender.targetAttacker.mapPosition - defender.mapPosition);
										if (defender.hitCount < defender.unit.isLaserAttack)
										{
											var distance = to_vec.magnitude;
											// Targets closer than 1 unit skip the line test, so a
											// near-zero vector is never normalized.
											if (distance >= 1.0f)
											{
												to_vec.Normalize();
												foreach (Attacker attacker in attackers)
												{
													if (attacker == defender.targetAttacker) continue;
													var atk_vec = attacker.mapPosition - defender.mapPosition;
													var length = Vector2.Dot(to_vec, atk_vec);
													if ((0.0f <= length) && (length <= distance))
													{
														var length_vec_mag = atk_vec.magnitude;
														var distance_mag = Mathf.Sqrt(length_vec_mag * length_vec_mag - length * length);
														if (distance_mag < attacker.radius * 1.25f)
														{
															attackList.Add(attacker);
														}
													}
												}
											}
										}
									}
									else
									{
										attackList.Add(defender.targetAttacker);
									}

									foreach (var attacker in attackList)
									{
										var damage = CalculateDamage(defender,attacker);
										// Range 2 and above spawns an attack effect whose type is
										// the defender's type cast to AttackEffect.Type; shorter
										// range applies the hit directly.
										if (defender.Range >= 2)
										{
											AttackEffect.Type effectType = (AttackEffect.Type)defender.type;
											CreateAttackEffect(effectType, defender.mapCharaPosition, attacker.mapCharaPosition, defender, attacker, 0);
										}
										else
										{
											AttackChara(defender, attacker, damage, hitIndex: defender.hitCount);
										}
									}
									// Extra attacks repeat the whole list with effect index 1 and
									// hitIndex one higher.
									for (int k = 0; k < defender.isAddAttackCount; k++)
									{
										foreach (var attacker in attackList)
										{
											var damage = CalculateDamage(defender, attacker);
											if (defender.Range >= 2)
											{
												AttackEffect.Type effectType = (AttackEffect.Type)defender.type;
												CreateAttackEffect(effectType, defender.mapCharaPosition, attacker.mapCharaPosition, defender, attacker, 1);
											}
											else
											{
												AttackChara(defender, attacker, damage, hitIndex: defender.hitCount + 1);
											}
										}
									}
								}
								// The hit still counts when the target is already at 0 hp. After
								// unit.hit hits, the defender moves to Attack2.
								defender.hitCount++;
								if (defender.hitCount >= defender.unit.hit)
								{
									defender.ConnectPhase(Chara.Phase.Attack2);
								}
							}
							else
							{
								// A heal resolves in a single shot and goes straight to Attack2.
								// The amount uses integer math: Heal 50 at rate 120 gives 60, and
								// a 150 aura ratio then gives 90.
								defender.ConnectPhase(Chara.Phase.Attack2);
								var total_hp = 0;
								List<Chara> heal_list = new List<Chara>();
								if (defender.isAllHeal)
								{
									foreach (Defender item in aliveDefenders)
									{
										if (!defender.CheckHeal(item, map.isPossibleAttackVip)) continue;
										// Squared distance is compared with SqrRangeDistance,
										// which avoids a square root per candidate.
										float num3 = (item.mapPosition - defender.mapPosition).SqrMagnitude();
										if (num3 < defender.SqrRangeDistance)
										{
											heal_list.Add(item);
										}
									}
									//回復効果アップの割合計算
									total_hp = defender.Heal * go.playerParamInfo.healerAllRate / 100;
								}
								else
								{
									heal_list.Add(defender.targetChara);
									//回復効果アップの割合計算
									total_hp = defender.Heal * go.playerParamInfo.healerRate / 100;
								}
								var ratio = 0;
								if (LimitedAuraExecute.CommandAddHpHeal(defender.limitedAuraAssists, out ratio))
								{
									//回復量変更の割合計算
									total_hp = total_hp * ratio / 100;
									CreateLimitedAuraEffect(defender);
								}

								bool isCoop = false;
								// Each healed target gives the healer one skill point. If any
								// UpdateHealAddEffect returns true, one aura effect is shown
								// afterwards.
								foreach (Defender target in heal_list)
								{
									//即時回復出力
									target.AddHp(total_hp, false);
									CreateSkillEffectRiseLabel(target, "HP+" + total_hp, Chara.ParamType.Hp, false);
									//回復アニメ出力
									CreateCharaAnimEffect(target.mapPosition + skillParamEffectPosition, 5036);
									//スキルポイント増加
									defender.AddSkillPoint(1);
									var updateRetCoop = UpdateHealAddEffect(defender, target);
									if (updateRetCoop) isCoop = true;
								}
								if (isCoop) CreateLimitedAuraEffect(defender);
							}
						}
					}
				}
				else if (defender.phase == Chara.Phase.Attack2)
				{
					// Attack2 plays the rest of the attack animation. On its last frame the action
					// is counted, the defender returns to Idle, and both targets are cleared.
					defender.SetAction("attack", defender.phaseFrame - 1);
					var totalFrame = defender.GetTotalFrame();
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
					// A Swing plays until the hit frame without dealing damage, then finishes as
					// Attack2.
					defender.SetAction("attack", defender.phaseFrame - 1);

					var attackFrame = defender.GetHitFrame();
					if (defender.phaseFrame - 1 >= attackFrame)
					{
						defender.ConnectPhase(Chara.Phase.Attack2);
					}
				}
				// Movement runs in every chara phase during Game, so velocity still moves
				// defenders while they attack.
				MoveDefender(defender, moveVector, aimVector);
			}
			else if (isPhaseClear)
			{
				// On clear, every living defender faces down and idles.
				defender.dir = Dir16.Down;
				defender.isMoving = false;
				defender.SetIdleAnim(defender.frame);
			}
			else if ((phase == Phase.Wipe) || (phase == Phase.ArenaWipe))
			{
				// Each wipe frame closes 10% of the remaining gap to charaOrigin, which eases the
				// sprite back.
				defender.chara.transform.localPosition = Vector3.Lerp(defender.chara.transform.localPosition, defender.charaOrigin, 0.1f);
				defender.isMoving = false;
				defender.SetIdleAnim(defender.frame);
			}
			else if (phase == Phase.Deploy)
			{
				defender.SetIdleAnim(defender.frame);
			}
			else if ((phase == Phase.Effect) && (defender.effectAttackFrame >= 0))
			{
				defender.SetAction("attack", defender.effectAttackFrame);
			}

			// Runs for every living defender in every phase, so overheal from any source is cut
			// back each frame.
			if (defender.hp > defender.maxHp) defender.hp = defender.maxHp;
		}

		// Game switches to EnterExit as soon as any defender has a pending enter or exit; the
		// sound plays once because of the break.
		if (phase == Phase.Game)
		{
			foreach (var defender in defenders)
			{
				//入退場の待ち受けを実施するか調べる。
				if ((defender.enterFrame > 0) || (defender.exitFrame > 0))
				{
					phase = Phase.EnterExit;
					go.PlaySe("character_change");
					break;
				}
			}
		}
		else if (phase == Phase.EnterExit)
		{
			//入退場の待ち受けかどうか調べる。
			var findEnterExit = false;
			foreach (var defender in defenders)
			{
				if ((defender.enterFrame > 0) || (defender.exitFrame > 0))
				{
					findEnterExit = true;
					break;
				}
			}
			// Game resumes only after every enter and exit countdown above has reached zero.
			if (!findEnterExit)
			{
				phase = Phase.Game;
			}
		}
	}

	/// <summary>
	/// A character counts as on the map if it is an attacker still in the attackers list, or a
	/// defender whose isOnMap is set. Null counts as off the map.
	/// </summary>
	bool IsCharaOnMap(Chara chara)
	{
		if (chara == null) return false;

		if (chara.isAttacker)
		{
			var attacker = chara as Attacker;
			if (!attackers.Contains((Attacker)attacker)) return false;
		}
		else
		{
			var defender = chara as Defender;
			if (!defender.isOnMap) return false;
		}
		return true;
	}

	void HealDefender(Defender defender, int percent)
	{
		// The percentage is taken of the defender's own maxHp with integer truncation. For
		// example, 1200 at 25 gives 300.
		int amount = defender.maxHp * percent / 100;
		HealDefenderAbs(defender, amount);
	}

	void HealDefenderAbs(Defender defender, int amount)
	{
		defender.AddHp(amount, false);

		// The label and effect appear only for defenders on a front deck icon; the hp is added
		// either way.
		if (defender.deckIcon && defender.deckIcon.isFront)
		{
			string s = string.Format("HP+{0}", amount);
			var hsv = new Utility.Hsv(0f, 0.5f, 1f);
			Color color = hsv.ToColor();
			CreateRiseLabel((defender.mapCharaPosition + new Vector3(0f, -80f)).FlipY(), s, color, 1f);
			CreateCharaAnimEffect(defender.mapPosition + skillParamEffectPosition, 5036);
		}
	}

	void HealMap(Defender defender, int percent)
	{
		// This heals the manager's own hp pool, not the defender's. The defender only places the
		// label.
		int amount = maxHp * percent / 100;
		HealMapAbs(defender, amount);
	}

	void HealMapAbs(Defender defender, int amount)
	{
		// Manager hp is capped at maxHp, but the label still shows the full requested amount.
		hp = Mathf.Min(hp + amount, maxHp);

		string s = string.Format("DHP+{0}", amount);
		var hsv = new Utility.Hsv(0f, 0.5f, 1f);
		Color color = hsv.ToColor();
		CreateRiseLabel((defender.mapCharaPosition + new Vector3(0f, -80f)).FlipY(), s, color, 1f);
		go.PlaySe1Shot("recover");
	}

	void HealDefenderSP(Defender defender, int percent)
	{
		// The percentage is taken of the skill gauge size. For example, limit 20 at 50 gives 10
		// points.
		int amount = defender.skillLimit * percent / 100;
		HealDefenderAbsSP(defender, amount);
	}

	void HealDefenderAbsSP(Defender defender, int amount)
	{
		defender.AddSkillPoint(amount);

		if (defender.deckIcon && defender.deckIcon.isFront)
		{
			string s = string.Format("SP+{0}", amount);
			var hsv = new Utility.Hsv(0f, 0.5f, 1f);
			Color color = hsv.ToColor();
			CreateRiseLabel((defender.mapCharaPosition + new Vector3(0f, -80f)).FlipY(), s, color, 1f);
			CreateCharaAnimEffect(defender.mapPosition + skillParamEffectPosition, 5036);
			go.PlaySe1Shot("recover");
		}
	}

	/// <summary>
	/// Combines velocity with the defender's own step (ignored when disabled) and keeps it inside
	/// the field. It pushes it out of overlaps with other living characters, then lets
	/// map.MoveCircle resolve walls. Returns whether any overlap occurred.
	/// </summary>
	bool MoveDefender(Defender defender, Vector2 selfMoveVector, Vector2 aimVector)
	{
		Vector2 moveVector = defender.velocity;
		if (!defender.isDisableState)
		{
			moveVector += selfMoveVector;
		}

		bool isHit = false;
		Vector2 aheadPosition = defender.mapPosition + moveVector;
		// The field spans x 96–608, and y from upperWallCount × 64 + 32 to downWallCount × 64 +
		// 32. For example, 2 upper walls put the top edge at 160.
		if (aheadPosition.x < 96f)
		{
			moveVector.x += 96f - aheadPosition.x;
		}
		if (aheadPosition.y < ((map.upperWallCount * 64) + 32))
		{
			moveVector.y += (map.upperWallCount * 64) + 32 - aheadPosition.y;
		}
		if (aheadPosition.x > 608f)
		{
			moveVector.x += 608f - aheadPosition.x;
		}
		if (aheadPosition.y > ((map.downWallCount * 64) + 32))
		{
			moveVector.y += (map.downWallCount * 64) + 32 - aheadPosition.y;
		}

        List<Chara> allChara = new List<Chara>();
        foreach (var checkDefender in this.aliveDefenders) {
			if ( defender == checkDefender ) continue;
            allChara.Add(checkDefender);
        }
		foreach (var checkAttacker in this.attackers) {
			if (checkAttacker.hp <= 0) continue;
            allChara.Add(checkAttacker);
        }

		foreach (var chara in allChara) {
			if (chara.hp <= 0) continue;
			
			Vector2 pos = chara.mapPosition - (defender.mapPosition + moveVector);
            // An exact overlap has no direction, so a small random jitter creates one.
            if (pos == Vector2.zero) {
                moveVector += new Vector2(Rnd.value - 0.5f, Rnd.value - 0.5f);
                pos = chara.mapPosition - (defender.mapPosition + moveVector);
            }
			float distance = pos.magnitude;
			float min = defender.radius + chara.radius;
			// The move is split along and across the direction to the other character, and the
			// along part is reduced by the overlap depth. For example, min 40 at distance 30 pulls
			// it back 10.
			if (distance < min)
			{
				isHit = true;
				Vector2 dir1 = pos.normalized;
				Vector2 dir2 = new Vector2(dir1.y, -dir1.x);
				float len1 = Vector2.Dot(dir1, moveVector);
				float len2 = Vector2.Dot(dir2, moveVector);
				len1 -= min - distance;
				moveVector = len1 * dir1 + len2 * dir2;
			}
		}
		moveVector = map.MoveCircle(defender.mapPosition, moveVector, defender.radius);

		// Facing follows the aim vector only when the defender stepped on its own. isMoving is
		// only ever set true here.
		if( selfMoveVector != Vector2.zero ) {
			if( aimVector != Vector2.zero ) {
				defender.dir = Dirf.GetDir16(aimVector);
			}
			defender.isMoving = true;
		}
		if(moveVector != Vector2.zero )
		{
			defender.mapPosition += moveVector;
			// The position is clamped again because MoveCircle and push-outs can still leave the
			// field.
			defender.mapPosition = new Vector2(
				Mathf.Clamp(defender.mapPosition.x, 96f, 608f),
				Mathf.Clamp(defender.mapPosition.y, ((map.upperWallCount * 64) + 32), ((map.downWallCount * 64) + 32)));

			//マップ上移動時エフェクト
			var fcount = defender.frame & 0x7fffffff;
			// Masking keeps the frame count non-negative for the modulo. A move effect appears
			// every 12 frames for steps of about one unit or more; a slow effect appears at offset
			// 6 whenever the defender moved.
			if( 0.999f < moveVector.magnitude && (fcount % 12 == 0) ) {
				CreateMoveEffect(defender.mapCharaPosition);
			}
			if( fcount % 12 == 6 ) {
				CreateSlowMoveEffect(defender.mapCharaPosition);
			}
		}
		return isHit;
	}

	/// <summary>
	/// 状態異常エフェクトの処理
	/// </summary>
	/// <param name="chara"></param>
	private void FixedUpdateDiseaseEffect(Chara chara)
	{
		//麻痺状態のエフェクト消化
		if (chara.isParalyzed && 15 == (chara.frame % 60))
		{
			// Each status has its own cadence. Paralysis at offset 15 and curse at offset 45 of 60
			// never fire on the same frame; stun fires every 16 frames and seal every 43.
			CreateCharaAnimEffect(chara.mapEffectPosition, 5042, "Progress");
		}
		//気絶状態のエフェクト消化
		if (chara.isStunned && 0 == (chara.frame % 16))
		{
			CreateCharaAnimEffect(chara.mapEffectPosition, 5056, "Progress");
		}
		//呪い状態のエフェクト消化
		if ((0 < chara.cursedCount) && 45 == (chara.frame % 60))
		{
			// The spawned effect is stored on the character for curse and seal, replacing the
			// previous handle.
			chara.curseEffect = CreateCharaAnimEffect(chara.mapEffectPosition, 5041, "Progress");
		}
		//シール状態エフェクト消化
		if (chara.isSeal && 0 == (chara.frame % 43))
		{
			chara.sealEffect = CreateCharaAnimEffect(chara.mapEffectPosition, 5058, "idle");

		}
	}
}
