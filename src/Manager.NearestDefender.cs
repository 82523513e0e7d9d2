/*
 * Chooses skill targets for computer-controlled opponents and starts their skills, and provides
 * the unit queries that this choice relies on. UpdateAIExecSkill runs only in the Game phase. It
 * counts how long each opponent has held full skill points, draws a random start delay, and when
 * that delay runs out for an idle opponent it decides between the solo and the coop skill. It then
 * asks CheckAISkillPosition for a target, aiming at map cell (5,5), and on success fills the
 * manager's skill fields, starts the cut-in and switches to the Effect phase. CheckAISkillPosition
 * branches on skill.targetType and on the first word of skill.script, and it calls the nearest,
 * in-range and most-damaged query helpers. Most of those helpers compare squared distances through
 * a shared cache keyed by truncated coordinates, which ClearArenaCache empties.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class Manager : MonoBehaviour
{
	/// <summary>
	/// Returns the target for the skill, or null to skip casting. Non-select skills only check
	/// whether casting would reach anyone and then target the caster itself. Select skills pick a
	/// unit, a floor or wall cell, or a free point near the clamped mapPosition.
	/// </summary>
	private Manager.SkillTarget CheckAISkillPosition(Vector2 mapPosition, Defender skillDefender, Skill skill)
	{
		Manager.SkillTarget skillTarget = null;
		if (!skill.isSelectType)
		{
			bool isCancelled = false;
			// RangeAllAttacker is cancelled when no unit of the caster's opposing side is closer
			// than RangeDistance. A defender-type caster checks aliveOpponents, and any other
			// caster checks aliveDefenders. The test is strict, so with RangeDistance 3 a unit
			// exactly 3.0 away does not count.
			if (skill.targetType == Skill.TargetType.RangeAllAttacker)
			{
				bool anyInRange = false;
				if (skillDefender.IsDefenderType())
				{
					using (List<Defender>.Enumerator enumerator = this.aliveOpponents.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							Defender opponent = enumerator.Current;
							// Uses the exact magnitude rather than the squared-distance cache.
							Vector2 toOpponent = opponent.mapPosition - skillDefender.mapPosition;
							float distance = toOpponent.magnitude;
							if (distance < (float)skillDefender.RangeDistance)
							{
								anyInRange = true;
								break;
							}
						}
					}
				}
				else
				{
					using (List<Defender>.Enumerator enumerator = this.aliveDefenders.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							Defender defender = enumerator.Current;
							Vector2 toDefender = defender.mapPosition - skillDefender.mapPosition;
							float distance = toDefender.magnitude;
							if (distance < (float)skillDefender.RangeDistance)
							{
								anyInRange = true;
								break;
							}
						}
					}
				}
				isCancelled = !anyInRange;
			}
			else
			{
				// RangeAllDefender checks the caster's own side. For an opponent caster that list
				// is aliveOpponents, which holds the caster itself at distance 0 whenever it is on
				// the map and alive (and is not an arena VIP).
				if (skill.targetType == Skill.TargetType.RangeAllDefender)
				{
					bool anyInRange = false;
					if (skillDefender.IsDefenderType())
					{
						using (List<Defender>.Enumerator enumerator = this.aliveDefenders.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								Defender defender = enumerator.Current;
								Vector2 toDefender = defender.mapPosition - skillDefender.mapPosition;
								float distance = toDefender.magnitude;
								if (distance < (float)skillDefender.RangeDistance)
								{
									anyInRange = true;
									break;
								}
							}
						}
					}
					else
					{
						using (List<Defender>.Enumerator enumerator = this.aliveOpponents.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								Defender opponent = enumerator.Current;
								Vector2 toOpponent = opponent.mapPosition - skillDefender.mapPosition;
								float distance = toOpponent.magnitude;
								if (distance < (float)skillDefender.RangeDistance)
								{
									anyInRange = true;
									break;
								}
							}
						}
					}
					isCancelled = !anyInRange;
				}
			}
			// Any other targetType on a non-select skill is never cancelled at this point.
			if (isCancelled)
			{
				skillTarget = null;
			}
			else
			{
				Vector2 aimPosition = mapPosition;
				// Clamps the aim point to the screen limits on both axes before any query uses it.
				aimPosition.x = Mathf.Clamp(aimPosition.x, this.screenLimitLeft, this.screenLimitRight);
				aimPosition.y = Mathf.Clamp(aimPosition.y, this.screenLimitTop, this.screenLimitBottom);
				// Splits the script on single spaces, and the first word, compared in lower case,
				// chooses the behaviour. An empty script still yields one empty word, so words[0]
				// always exists.
				string[] words = skill.script.Split(new char[]
				{
					' '
				});
				// A non-select cure needs an ally within RangeDistance of the caster that carries
				// at least one status in the cure mask. The 1000 limit only bounds the distance
				// from the aim point. The target is still the caster.
				if (words[0].ToLower() == "cure")
				{
					SkillCure skillCure = new SkillCure(words);
					Defender nearestDefenderInRange = this.GetNearestDefenderInRange(this.GetAliveDefenders(skillDefender), aimPosition, 1000f, skillDefender.mapPosition, (float)skillDefender.RangeDistance, skillCure.mask);
					if (nearestDefenderInRange == null)
					{
						skillTarget = null;
					}
					else
					{
						skillTarget = new Manager.SkillTarget(skillDefender);
					}
				}
				else
				{
					skillTarget = new Manager.SkillTarget(skillDefender);
				}
			}
		}
		else
		{
			// Select-type skills start with no target, and each branch fills one in only if its
			// query finds something.
			skillTarget = null;
			Vector2 aimPosition = mapPosition;
			aimPosition.x = Mathf.Clamp(aimPosition.x, this.screenLimitLeft, this.screenLimitRight);
			aimPosition.y = Mathf.Clamp(aimPosition.y, this.screenLimitTop, this.screenLimitBottom);
			if (skill.targetType == Skill.TargetType.Defender)
			{
				string[] words = skill.script.Split(new char[]
				{
					' '
				});
				// copy and spheal pick the nearest living, on-map member of the caster's own side
				// other than the caster, less than 1000 from the aim point.
				if (words[0].ToLower() == "copy" || words[0].ToLower() == "spheal")
				{
					Defender nearestDefenderWithoutChara = this.GetNearestDefenderWithoutChara(this.GetDefenders(skillDefender), aimPosition, 1000f, skillDefender);
					if (nearestDefenderWithoutChara != null)
					{
						skillTarget = new Manager.SkillTarget(nearestDefenderWithoutChara);
					}
				}
				else
				{
					if (words[0].ToLower() == "heal")
					{
						// heal picks the ally missing the largest share of HP, which must be more
						// than half of maxHp, within 1000 of the caster.
						Defender highestDamageDefenderInRange = this.GetHighestDamageDefenderInRange(this.GetAliveDefenders(skillDefender), aimPosition, 0.5f, skillDefender.mapPosition, 1000f);
						if (highestDamageDefenderInRange != null)
						{
							skillTarget = new Manager.SkillTarget(highestDamageDefenderInRange);
						}
					}
					else
					{
						Defender nearestDefender = this.GetNearestDefender(this.GetDefenders(skillDefender), aimPosition, 1000f);
						if (nearestDefender != null)
						{
							skillTarget = new Manager.SkillTarget(nearestDefender);
						}
					}
				}
			}
			else
			{
				if (skill.targetType == Skill.TargetType.RangeDefender)
				{
					string[] words = skill.script.Split(new char[]
					{
						' '
					});
					if (words[0].ToLower() == "heal")
					{
						// The ranged heal uses the same 0.5 threshold but limits the radius to the
						// caster's RangeDistance.
						Defender highestDamageDefenderInRange = this.GetHighestDamageDefenderInRange(this.GetAliveDefenders(skillDefender), aimPosition, 0.5f, skillDefender.mapPosition, (float)skillDefender.RangeDistance);
						if (highestDamageDefenderInRange != null)
						{
							skillTarget = new Manager.SkillTarget(highestDamageDefenderInRange);
						}
					}
					else
					{
						// Nearest ally to the aim point among those closer than RangeDistance to
						// the caster.
						Defender nearestDefenderInRange = this.GetNearestDefenderInRange(this.GetAliveDefenders(skillDefender), aimPosition, 1000f, skillDefender.mapPosition, (float)skillDefender.RangeDistance);
						if (nearestDefenderInRange != null)
						{
							skillTarget = new Manager.SkillTarget(nearestDefenderInRange);
						}
					}
				}
				else
				{
					if (skill.targetType == Skill.TargetType.Attacker)
					{
						// Nearest living unit of the opposing side, less than 1000 from the aim
						// point.
						Defender nearestOpponent = this.GetNearestOpponent(this.GetAliveOpponents(skillDefender), aimPosition, 1000f);
						if (nearestOpponent != null)
						{
							skillTarget = new Manager.SkillTarget(nearestOpponent);
						}
					}
					else
					{
						if (skill.targetType == Skill.TargetType.RangeAttacker)
						{
							// RangeDistance is passed here without the float cast used elsewhere;
							// the parameter type converts it implicitly.
							Defender nearestOpponentInRange = this.GetNearestOpponentInRange(this.GetAliveOpponents(skillDefender), aimPosition, 1000f, skillDefender.mapPosition, skillDefender.RangeDistance);
							if (nearestOpponentInRange != null)
							{
								skillTarget = new Manager.SkillTarget(nearestOpponentInRange);
							}
						}
						else
						{
							// Chara may target either side and takes whichever nearest unit is
							// closer to the aim point. Because the comparison is strict, a tie
							// goes to the opponent: with both at 2.0 the opponent is chosen.
							if (skill.targetType == Skill.TargetType.Chara)
							{
								Defender nearestDefender = this.GetNearestDefender(this.GetAliveDefenders(skillDefender), aimPosition, 1000f);
								Defender nearestOpponent = this.GetNearestOpponent(this.GetAliveOpponents(skillDefender), aimPosition, 1000f);
								if (nearestOpponent != null && nearestDefender != null)
								{
									Vector2 toDefender = nearestDefender.mapPosition - aimPosition;
									float defenderDistance = toDefender.magnitude;
									float opponentDistance = (nearestOpponent.mapPosition - aimPosition).magnitude;
									if (defenderDistance < opponentDistance)
									{
										skillTarget = new Manager.SkillTarget(nearestDefender);
									}
									else
									{
										skillTarget = new Manager.SkillTarget(nearestOpponent);
									}
								}
								else
								{
									if (nearestOpponent != null)
									{
										skillTarget = new Manager.SkillTarget(nearestOpponent);
									}
									else
									{
										if (nearestDefender != null)
										{
											skillTarget = new Manager.SkillTarget(nearestDefender);
										}
									}
								}
							}
							else
							{
								if (skill.targetType == Skill.TargetType.Free)
								{
									// Free targets the clamped aim point itself.
									skillTarget = new Manager.SkillTarget(aimPosition);
								}
								else
								{
									if (skill.targetType == Skill.TargetType.Floor)
									{
										string[] words = skill.script.Split(new char[]
										{
											' '
										});
										// The aim point is snapped to a map cell and back, so
										// floor targets always sit on a cell position. makewall
										// asks for the nearest floor cell without a character on
										// it, and other scripts accept any floor cell.
										if (words[0].ToLower() == "makewall")
										{
											skillTarget = new Manager.SkillTarget(Map.ToPosition(this.GetNearestMapFloorWithoutChara(Map.ToIntPosition(aimPosition))));
										}
										else
										{
											skillTarget = new Manager.SkillTarget(Map.ToPosition(this.GetNearestMapFloor(Map.ToIntPosition(aimPosition))));
										}
									}
									else
									{
										if (skill.targetType == Skill.TargetType.Wall)
										{
											IVector2 nearestMapWall = this.GetNearestMapWall(Map.ToIntPosition(aimPosition));
											// A negative x coordinate from GetNearestMapWall is
											// treated as "no wall", which leaves the target null.
											if (nearestMapWall.x >= 0)
											{
												skillTarget = new Manager.SkillTarget(Map.ToPosition(nearestMapWall));
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// A select-type cure is dropped when its chosen unit has no status the cure covers.
			// Poison, paralyze, curse and seal map to bits 1, 2, 4 and 8. For example, poison plus
			// seal gives 9, and with a mask of 2 the AND is 0, so the target becomes null.
			if (skillTarget != null && skillTarget.chara != null)
			{
				string[] words = skill.script.Split(new char[]
				{
					' '
				});
				if (words[0].ToLower() == "cure")
				{
					int statusBits = 0;
					using (List<SkillEffect>.Enumerator enumerator = skillTarget.chara.skillEffects.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							SkillEffect effect = enumerator.Current;
							if (effect is SkillEffectPoison)
							{
								statusBits |= 1;
							}
							if (effect is SkillEffectParalyze)
							{
								statusBits |= 2;
							}
							if (effect is SkillEffectCurse)
							{
								statusBits |= 4;
							}
							if (effect is SkillEffectSeal)
							{
								statusBits |= 8;
							}
						}
					}
					SkillCure skillCure = new SkillCure(words);
					if ((skillCure.mask & statusBits) == 0)
					{
						skillTarget = null;
					}
				}
			}
		}
		return skillTarget;
	}
	/// <summary>
	/// Runs once per update and does nothing outside the Game phase. The first loop updates every
	/// opponent's full-skill counters. The second loop lets at most one ready opponent start a
	/// skill.
	/// </summary>
	private void UpdateAIExecSkill()
	{
		if (this.phase != Manager.Phase.Game)
		{
			return;
		}
		using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender opponent = enumerator.Current;
				// skillPointMaxKeepFrame counts the frames spent at or above skillLimit. On the
				// first such frame (old value 0) a delay is drawn with Rnd.Range between 1 and the
				// configured AI delay, capped at arenaTime. Dropping below the limit resets the
				// count, so the next time the limit is reached a new delay is drawn.
				if (opponent.skillPoint >= opponent.skillLimit)
				{
					int keepFrame = opponent.skillPointMaxKeepFrame;
					opponent.skillPointMaxKeepFrame = keepFrame + 1;
					if (keepFrame == 0)
					{
						opponent.skillExecDelayFrame = Mathf.Min(this.arenaTime, global::Rnd.Range(1, this.go.arenaParamData.arenaParam_AISkillExecDelayFrame));
					}
				}
				else
				{
					opponent.skillPointMaxKeepFrame = 0;
				}
			}
		}
		using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender opponent = enumerator.Current;
				if (opponent.isOnMap && opponent.isAlive && opponent.isExecSkill)
				{
					// An already expired delay skips the decrement. Otherwise the delay is reduced
					// and fires once it reaches 0: a delay of 2 waits one frame and fires on the
					// second. Only opponents that are on the map, alive and isExecSkill count
					// down.
					if (opponent.skillExecDelayFrame <= 0 || ((opponent.skillExecDelayFrame -= 1) <= 0))
					{
						if (opponent.phase == Chara.Phase.Idle)
						{
							Defender partnerDefenderInArena = this.GetPartnerDefenderInArena(opponent);
							bool canCoop = false;
							bool useCoopSkill = false;
							// A coop cast needs a live partner in the arena that is isExecSkill,
							// and one of the pair must be a double-character sub.
							if (partnerDefenderInArena != null && partnerDefenderInArena.isAlive && (opponent.isDoubleCharacterSub || partnerDefenderInArena.isDoubleCharacterSub) && partnerDefenderInArena.isExecSkill)
							{
								canCoop = true;
							}
							else
							{
								canCoop = false;
							}
							if (canCoop)
							{
								// If the partner is at its limit, the coop skill is used.
								// Otherwise the partner's charge in whole percent is compared with
								// the wait rate. For example, 45 of 60 gives 75: with a rate of 80
								// the opponent casts solo now, and with a rate of 70 it skips this
								// frame and waits for the partner.
								if (partnerDefenderInArena.isSkillLimit)
								{
									useCoopSkill = true;
								}
								else
								{
									if (partnerDefenderInArena.skillPoint * 100 / partnerDefenderInArena.skillLimit < this.go.arenaParamData.arenaParam_AICoopSkillWaitRate)
									{
										useCoopSkill = false;
									}
									else
									{
										continue;
									}
								}
							}
							Skill skill = null;
							if (useCoopSkill)
							{
								skill = opponent.coopSkill;
							}
							else
							{
								skill = opponent.skill;
							}
							// The AI always aims at map cell (5,5) converted to a map position.
							Manager.SkillTarget skillTarget = this.CheckAISkillPosition(Map.ToPosition(new IVector2(5, 5)), opponent, skill);
							// skillTarget is passed by ref and is tested again only after this
							// call returns.
							this.CheckSkillButtonRegister(useCoopSkill, opponent, ref skillTarget);
							if (skillTarget != null)
							{
								opponent.isCreateLimitedAuraEffect = false;
								global::LimitedAuraExecute.SetCommandSkillParam();
								this._skillChara = opponent;
								this.skillCoopCharas.Clear();
								this.skillCoopCharas.Add(opponent);
								// _skill starts as the solo skill and is replaced below when the
								// coop skill was chosen, in which case the partner joins
								// skillCoopCharas after the caster.
								this._skill = opponent.skill;
								this._skillCoop = 1;
								this._isDoubleSkill = useCoopSkill;
								if (useCoopSkill)
								{
									this._skill = this._skillChara.coopSkill;
									this.skillCoopCharas.Add(partnerDefenderInArena);
								}
								this.confirmSkillCharaNameLabel.text = opponent.nameJP;
								this.SetSkillPosition(Map.ToPosition(new IVector2(5, 5)), opponent, this._skill);
								this.cutIn2.SetChara(this._skill.nameJP, this._skillChara, this._isDoubleSkill);
								this.cutIn2.isShortCut = true;
								this.cutIn2.isDispAllWords = false;
								this.cutIn2.isOn = true;
								this.cutIn2.frame = -1;
								this.cutInFrame = 0;
								this.cutInSkillCombo = null;
								this.go.PlaySe("special_cutin");
								// Scroll target, speed and frame count are fixed values here. The
								// phase change that follows hands control to the Effect phase.
								this.mapScrollManager.StartScroll(new Vector2(320f, 320f), 1f, 5, true);
								this.StartPhaseEffect();
								this.ChangePhase(Manager.Phase.Effect);
								// Stops after the first opponent that starts a skill, because the
								// phase has just left Game.
								break;
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns false only when the script's first word is "copy", in any letter case.
	/// </summary>
	private bool CheckOneShotSkill(Skill skill)
	{
		string[] words = skill.script.Split(new char[]
		{
			' '
		});
		return words[0].ToLower() != "copy";
	}
	private void UpdateAICooperateSkill()
	{
	}
	/// <summary>
	/// The key combines both packed points in sorted order, so (a,b) and (b,a) share one cache entry.
	/// Coordinates are truncated to int first: positions inside the same integer cell map to the
	/// same key and reuse its cached distance.
	/// </summary>
	private static long CreateArenaCacheKey(Vector2 a, Vector2 b)
	{
		// Each point packs as x times keyShift plus y after truncation toward zero. With a
		// keyShift of 1000, for example, (12.7, 3.2) packs to 12003. The smaller packed value goes
		// into the high part of the key.
		int packedA = (int)a.x * Manager.keyShift + (int)a.y;
		int packedB = (int)b.x * Manager.keyShift + (int)b.y;
		if (packedA > packedB)
		{
			return (long)packedB * Manager.keyShift * Manager.keyShift + packedA;
		}
		return (long)packedA * Manager.keyShift * Manager.keyShift + packedB;
	}
	private void ClearArenaCache()
	{
		// Dropping every stored distance makes later lookups compute fresh values, and the hit
		// counter starts again from zero.
		this.cacheSqrDistance.Clear();
		this.arenaCacheHitCount = 0;
	}
	private float GetSqrDistance(Vector2 a, Vector2 b)
	{
		// Because keys come from truncated coordinates, a hit returns the distance stored for the
		// first pair seen in those cells, not the exact distance of the current pair.
		long key = Manager.CreateArenaCacheKey(a, b);
		float sqrDistance;
		if (this.cacheSqrDistance.ContainsKey(key))
		{
			sqrDistance = this.cacheSqrDistance[key];
			this.arenaCacheHitCount++;
		}
		else
		{
			sqrDistance = (b - a).sqrMagnitude;
			this.cacheSqrDistance[key] = sqrDistance;
		}
		return sqrDistance;
	}
	/// <summary>
	/// Builds a new list on each access: opponents that are on the map and alive, with VIPs left
	/// out only in an arena.
	/// </summary>
	private List<Defender> aliveOpponents
	{
		get
		{
			List<Defender> result = new List<Defender>();
			using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Defender opponent = enumerator.Current;
					if (!this.isArena || !opponent.isVip)
					{
						if (opponent.isOnMap && opponent.isAlive)
						{
							result.Add(opponent);
						}
					}
				}
			}
			return result;
		}
	}
	/// <summary>
	/// Unlike aliveOpponents, leaves out VIPs even outside an arena and does not check isOnMap.
	/// </summary>
	private List<Defender> deadOpponents
	{
		get
		{
			List<Defender> result = new List<Defender>();
			using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Defender opponent = enumerator.Current;
					if (!opponent.isVip)
					{
						if (!opponent.isAlive)
						{
							result.Add(opponent);
						}
					}
				}
			}
			return result;
		}
	}
	/// <summary>
	/// Returns a new filtered list of the given unit's own side, using the same on-map, alive and
	/// arena-VIP rule as aliveOpponents.
	/// </summary>
	private List<Defender> GetDefenders(Defender defender)
	{
		List<Defender> result = new List<Defender>();
		List<Defender> team;
		if (defender.IsDefenderType())
		{
			team = this.defenders;
		}
		else
		{
			team = this.opponents;
		}
		using (List<Defender>.Enumerator enumerator = team.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender member = enumerator.Current;
				if (!this.isArena || !member.isVip)
				{
					if (member.isOnMap && member.isAlive)
					{
						result.Add(member);
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Returns the shared property list for the unit's own side rather than building one here.
	/// </summary>
	private List<Defender> GetAliveDefenders(Defender defender)
	{
		if (defender.IsDefenderType())
		{
			return this.aliveDefenders;
		}
		return this.aliveOpponents;
	}
	/// <summary>
	/// Same filter as GetDefenders, applied to the side opposing the given unit.
	/// </summary>
	private List<Defender> GetOpponents(Defender defender)
	{
		List<Defender> result = new List<Defender>();
		List<Defender> opposingTeam;
		if (defender.IsDefenderType())
		{
			opposingTeam = this.opponents;
		}
		else
		{
			opposingTeam = this.defenders;
		}
		using (List<Defender>.Enumerator enumerator = opposingTeam.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender opponent = enumerator.Current;
				if (!this.isArena || !opponent.isVip)
				{
					if (opponent.isOnMap && opponent.isAlive)
					{
						result.Add(opponent);
					}
				}
			}
		}
		return result;
	}
	private List<Defender> GetAliveOpponents(Defender defender)
	{
		if (defender.IsDefenderType())
		{
			return this.aliveOpponents;
		}
		return this.aliveDefenders;
	}
	/// <summary>
	/// Collects on-map, alive, non-VIP units from both sides and sorts them by frames left before
	/// the next attack: GetAspFrame minus AttackFrame clamped into 0..GetAspFrame. With an asp
	/// frame of 60, an AttackFrame of 45 leaves 15, and an AttackFrame of 80 leaves 0, so that unit
	/// sorts first.
	/// </summary>
	private List<Defender> sortedDefendersToAttack
	{
		get
		{
			List<Defender> result = new List<Defender>();
			using (List<Defender>.Enumerator enumerator = this.defenders.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Defender defender = enumerator.Current;
					if (defender.isOnMap && defender.isAlive && !defender.isVip)
					{
						result.Add(defender);
					}
				}
			}
			using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Defender opponent = enumerator.Current;
					if (opponent.isOnMap && opponent.isAlive && !opponent.isVip)
					{
						result.Add(opponent);
					}
				}
			}
			result.Sort((Defender a, Defender b) => (a.GetAspFrame(a.Asp) - Mathf.Clamp(a.AttackFrame, 0, a.GetAspFrame(a.Asp))) - (b.GetAspFrame(b.Asp) - Mathf.Clamp(b.AttackFrame, 0, b.GetAspFrame(b.Asp))));
			return result;
		}
	}
	private List<Defender> GetSortedDefendersToRange(List<Defender> defenders)
	{
		List<Defender> result = new List<Defender>();
		using (List<Defender>.Enumerator enumerator = defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender defender = enumerator.Current;
				if (defender.isOnMap && defender.isAlive && !defender.isVip)
				{
					result.Add(defender);
				}
			}
		}
		// Sorts ascending by Range, so index 0 holds the smallest range.
		result.Sort((Defender a, Defender b) => a.Range - b.Range);
		return result;
	}
	/// <summary>
	/// Picks at random, with UnityEngine.Random, among the units tied for the smallest Range, and
	/// returns null on an empty list. With ranges 2, 2 and 3, tiedCount is 2 and index 0 or 1 is
	/// chosen.
	/// </summary>
	private Defender GetShortestRangeDefender(List<Defender> defenders)
	{
		Defender result = null;
		List<Defender> sortedDefendersToRange = this.GetSortedDefendersToRange(defenders);
		int tiedCount = 0;
		for (int i = 0; i < sortedDefendersToRange.Count; i++)
		{
			Defender defender = sortedDefendersToRange[i];
			if (defender.Range == sortedDefendersToRange[0].Range)
			{
				tiedCount++;
			}
		}
		if (tiedCount > 0)
		{
			int index = UnityEngine.Random.Range(0, tiedCount);
			result = sortedDefendersToRange[index];
		}
		return result;
	}
	/// <summary>
	/// minDist is an exclusive upper bound on the distance from position. Squared values are
	/// compared through the cache, and because of the strict test the earlier unit in the list wins
	/// a tie.
	/// </summary>
	private Defender GetNearestDefender(List<Defender> defenders, Vector2 position, float minDist)
	{
		Defender result = null;
		float bestSqrDistance = minDist * minDist;
		using (List<Defender>.Enumerator enumerator = defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender defender = enumerator.Current;
				if (defender.isOnMap && defender.isAlive && !defender.isVip)
				{
					float sqrDistance = this.GetSqrDistance(position, defender.mapPosition);
					if (sqrDistance < bestSqrDistance)
					{
						bestSqrDistance = sqrDistance;
						result = defender;
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Same as GetNearestDefender, except that the unit equal to without is never returned.
	/// </summary>
	private Defender GetNearestDefenderWithoutChara(List<Defender> defenders, Vector2 position, float minDist, Defender without)
	{
		Defender result = null;
		float bestSqrDistance = minDist * minDist;
		using (List<Defender>.Enumerator enumerator = defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender defender = enumerator.Current;
				if (!(defender == without))
				{
					if (defender.isOnMap && defender.isAlive && !defender.isVip)
					{
						float sqrDistance = this.GetSqrDistance(position, defender.mapPosition);
						if (sqrDistance < bestSqrDistance)
						{
							bestSqrDistance = sqrDistance;
							result = defender;
						}
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// A unit qualifies only if it is closer than radius to center. Among those, the one nearest to
	/// position and under minDist wins.
	/// </summary>
	private Defender GetNearestDefenderInRange(List<Defender> defenders, Vector2 position, float minDist, Vector2 center, float radius)
	{
		Defender result = null;
		float bestSqrDistance = minDist * minDist;
		float sqrRadius = radius * radius;
		using (List<Defender>.Enumerator enumerator = defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender defender = enumerator.Current;
				if (defender.isOnMap && defender.isAlive && !defender.isVip)
				{
					if (this.GetSqrDistance(center, defender.mapPosition) < sqrRadius)
					{
						float sqrDistance = this.GetSqrDistance(position, defender.mapPosition);
						if (sqrDistance < bestSqrDistance)
						{
							bestSqrDistance = sqrDistance;
							result = defender;
						}
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Also requires at least one status bit (poison 1, paralyze 2, curse 4, seal 8) shared with
	/// mask. The best distance moves only when a unit matches, so a closer unit without a matching
	/// status does not hide a farther one with it.
	/// </summary>
	private Defender GetNearestDefenderInRange(List<Defender> defenders, Vector2 position, float minDist, Vector2 center, float radius, int mask)
	{
		Defender result = null;
		float bestSqrDistance = minDist * minDist;
		float sqrRadius = radius * radius;
		using (List<Defender>.Enumerator enumerator = defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender defender = enumerator.Current;
				if (defender.isOnMap && defender.isAlive && !defender.isVip)
				{
					if (this.GetSqrDistance(center, defender.mapPosition) < sqrRadius)
					{
						float sqrDistance = this.GetSqrDistance(position, defender.mapPosition);
						if (sqrDistance < bestSqrDistance)
						{
							int statusBits = 0;
							using (List<SkillEffect>.Enumerator effectEnumerator = defender.skillEffects.GetEnumerator())
							{
								while (effectEnumerator.MoveNext())
								{
									SkillEffect effect = effectEnumerator.Current;
									if (effect is SkillEffectPoison)
									{
										statusBits |= 1;
									}
									if (effect is SkillEffectParalyze)
									{
										statusBits |= 2;
									}
									if (effect is SkillEffectCurse)
									{
										statusBits |= 4;
									}
									if (effect is SkillEffectSeal)
									{
										statusBits |= 8;
									}
								}
							}
							if ((mask & statusBits) != 0)
							{
								bestSqrDistance = sqrDistance;
								result = defender;
							}
						}
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// The damage rate is the missing share of maxHp, so 30 of 100 HP gives 0.7, which beats a
	/// threshold of 0.5. The best rate rises even for a unit outside radius, and result is then
	/// cleared. A more-damaged unit out of range therefore clears earlier picks and raises the bar
	/// for later ones.
	/// </summary>
	private Defender GetHighestDamageDefenderInRange(List<Defender> defenders, Vector2 position, float maxDamageRate, Vector2 center, float radius)
	{
		Defender result = null;
		float bestDamageRate = maxDamageRate;
		float sqrRadius = radius * radius;
		using (List<Defender>.Enumerator enumerator = defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender defender = enumerator.Current;
				if (defender.isOnMap && defender.isAlive && !defender.isVip)
				{
					float damageRate = (float)(defender.maxHp - defender.hp) / (float)defender.maxHp;
					if (damageRate > bestDamageRate)
					{
						bestDamageRate = damageRate;
						if (this.GetSqrDistance(center, defender.mapPosition) < sqrRadius)
						{
							result = defender;
						}
						else
						{
							result = null;
						}
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Same search as GetNearestDefender, over the list that is passed in.
	/// </summary>
	private Defender GetNearestOpponent(List<Defender> opponents, Vector2 position, float minDist)
	{
		Defender result = null;
		float bestSqrDistance = minDist * minDist;
		using (List<Defender>.Enumerator enumerator = opponents.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender opponent = enumerator.Current;
				if (opponent.isOnMap && opponent.isAlive && !opponent.isVip)
				{
					float sqrDistance = this.GetSqrDistance(position, opponent.mapPosition);
					if (sqrDistance < bestSqrDistance)
					{
						bestSqrDistance = sqrDistance;
						result = opponent;
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Same as GetNearestDefenderInRange without a mask: the unit must be inside radius of center
	/// and nearest to position under minDist.
	/// </summary>
	private Defender GetNearestOpponentInRange(List<Defender> opponents, Vector2 position, float minDist, Vector2 center, float radius)
	{
		Defender result = null;
		float bestSqrDistance = minDist * minDist;
		float sqrRadius = radius * radius;
		using (List<Defender>.Enumerator enumerator = opponents.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender opponent = enumerator.Current;
				if (opponent.isOnMap && opponent.isAlive && !opponent.isVip)
				{
					if (this.GetSqrDistance(center, opponent.mapPosition) < sqrRadius)
					{
						float sqrDistance = this.GetSqrDistance(position, opponent.mapPosition);
						if (sqrDistance < bestSqrDistance)
						{
							bestSqrDistance = sqrDistance;
							result = opponent;
						}
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Returns the unit farthest from position among those inside radius of center. It must be
	/// strictly farther than maxDist, otherwise the result is null.
	/// </summary>
	private Defender GetFarestOpponentInRange(List<Defender> opponents, Vector2 position, float maxDist, Vector2 center, float radius)
	{
		Defender result = null;
		float bestSqrDistance = maxDist * maxDist;
		float sqrRadius = radius * radius;
		using (List<Defender>.Enumerator enumerator = opponents.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender opponent = enumerator.Current;
				if (opponent.isOnMap && opponent.isAlive && !opponent.isVip)
				{
					if (this.GetSqrDistance(center, opponent.mapPosition) < sqrRadius)
					{
						float sqrDistance = this.GetSqrDistance(position, opponent.mapPosition);
						if (sqrDistance > bestSqrDistance)
						{
							bestSqrDistance = sqrDistance;
							result = opponent;
						}
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Uses exact distances to touchCollisionPosition, with minDist 80 by default. Opponents are
	/// checked unless LockEnemy is disabled, with no alive, on-map or VIP filter. Allies other than
	/// self that are non-VIP and on the map are checked only when self is given and LockFriend is
	/// not disabled. Both loops share one best distance, so an ally must beat the nearest opponent.
	/// </summary>
	private Defender GetNearestDefenderTouchCollision(Vector2 position, Defender self, float minDist = 80f)
	{
		Defender result = null;
		float bestDistance = minDist;
		if (!this.isDisableCharaStat(BattleTutorial.DisableCharaStat.LockEnemy))
		{
			using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Defender opponent = enumerator.Current;
					Vector2 toOpponent = opponent.touchCollisionPosition - position;
					float distance = toOpponent.magnitude;
					if (distance < bestDistance)
					{
						bestDistance = distance;
						result = opponent;
					}
				}
			}
		}
		if (self != null && !this.isDisableCharaStat(BattleTutorial.DisableCharaStat.LockFriend))
		{
			using (List<Defender>.Enumerator enumerator = this.defenders.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Defender defender = enumerator.Current;
					if (!(defender == self))
					{
						if (!defender.isVip)
						{
							if (defender.isOnMap)
							{
								float distance = (defender.touchCollisionPosition - position).magnitude;
								if (distance < bestDistance)
								{
									bestDistance = distance;
									result = defender;
								}
							}
						}
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Searches both sides for the nearest on-map, alive, non-VIP unit under minDist. When self is
	/// given, it skips self and self.aimChara.
	/// </summary>
	private Defender GetNearestChara(Defender self, Vector2 position, float minDist)
	{
		Defender result = null;
		float bestSqrDistance = minDist * minDist;
		using (List<Defender>.Enumerator enumerator = this.defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender defender = enumerator.Current;
				if (!(self != null) || (!(self == defender) && !(self.aimChara == defender)))
				{
					if (defender.isOnMap && defender.isAlive && !defender.isVip)
					{
						float sqrDistance = this.GetSqrDistance(position, defender.mapPosition);
						if (sqrDistance < bestSqrDistance)
						{
							bestSqrDistance = sqrDistance;
							result = defender;
						}
					}
				}
			}
		}
		using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender opponent = enumerator.Current;
				if (!(self != null) || (!(self == opponent) && !(self.aimChara == opponent)))
				{
					if (opponent.isOnMap && opponent.isAlive && !opponent.isVip)
					{
						float sqrDistance = this.GetSqrDistance(position, opponent.mapPosition);
						if (sqrDistance < bestSqrDistance)
						{
							bestSqrDistance = sqrDistance;
							result = opponent;
						}
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Returns the opponent with the smallest distance to any qualifying defender. It checks every
	/// opponent against every defender, so the cost grows with the product of the two list sizes.
	/// </summary>
	private Defender GetNearestOpponentToDefenders(List<Defender> defenders, List<Defender> opponents, float minDist)
	{
		Defender result = null;
		float bestSqrDistance = minDist * minDist;
		using (List<Defender>.Enumerator enumerator = opponents.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender opponent = enumerator.Current;
				if (opponent.isOnMap && opponent.isAlive && !opponent.isVip)
				{
					using (List<Defender>.Enumerator defenderEnumerator = defenders.GetEnumerator())
					{
						while (defenderEnumerator.MoveNext())
						{
							Defender defender = defenderEnumerator.Current;
							if (defender.isOnMap && defender.isAlive && !defender.isVip)
							{
								float sqrDistance = this.GetSqrDistance(defender.mapPosition, opponent.mapPosition);
								if (sqrDistance < bestSqrDistance)
								{
									bestSqrDistance = sqrDistance;
									result = opponent;
								}
							}
						}
					}
				}
			}
		}
		return result;
	}
}
