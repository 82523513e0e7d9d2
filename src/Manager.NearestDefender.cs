using UnityEngine;
using System;
using System.Collections.Generic;

public partial class Manager : MonoBehaviour
{
	private Manager.SkillTarget CheckAISkillPosition(Vector2 mapPosition, Defender skillDefender, Skill skill)
	{
		Manager.SkillTarget skillTarget = null;
		if (!skill.isSelectType)
		{
			bool isCancelled = false;
			// Area skills without target selection are cancelled when no character of the affected
			// side is strictly within RangeDistance. Which list counts as the affected side
			// depends on the caster's type.
			if (skill.targetType == Skill.TargetType.RangeAllAttacker)
			{
				bool anyInRange = false;
				if (skillDefender.IsDefenderType())
				{
					using (List<Defender>.Enumerator enumerator = this.aliveOpponents.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							Defender current = enumerator.Current;
							Vector2 vector = current.mapPosition - skillDefender.mapPosition;
							float magnitude = vector.magnitude;
							if (magnitude < (float)skillDefender.RangeDistance)
							{
								anyInRange = true;
								break;
							}
						}
					}
				}
				else
				{
					using (List<Defender>.Enumerator enumerator2 = this.aliveDefenders.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							Defender current2 = enumerator2.Current;
							Vector2 vector2 = current2.mapPosition - skillDefender.mapPosition;
							float magnitude2 = vector2.magnitude;
							if (magnitude2 < (float)skillDefender.RangeDistance)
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
				if (skill.targetType == Skill.TargetType.RangeAllDefender)
				{
					bool anyInRange = false;
					if (skillDefender.IsDefenderType())
					{
						using (List<Defender>.Enumerator enumerator3 = this.aliveDefenders.GetEnumerator())
						{
							while (enumerator3.MoveNext())
							{
								Defender current3 = enumerator3.Current;
								Vector2 vector3 = current3.mapPosition - skillDefender.mapPosition;
								float magnitude3 = vector3.magnitude;
								if (magnitude3 < (float)skillDefender.RangeDistance)
								{
									anyInRange = true;
									break;
								}
							}
						}
					}
					else
					{
						using (List<Defender>.Enumerator enumerator4 = this.aliveOpponents.GetEnumerator())
						{
							while (enumerator4.MoveNext())
							{
								Defender current4 = enumerator4.Current;
								Vector2 vector4 = current4.mapPosition - skillDefender.mapPosition;
								float magnitude4 = vector4.magnitude;
								if (magnitude4 < (float)skillDefender.RangeDistance)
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
			if (isCancelled)
			{
				skillTarget = null;
			}
			else
			{
				Vector2 v = mapPosition;
				v.x = Mathf.Clamp(v.x, this.screenLimitLeft, this.screenLimitRight);
				v.y = Mathf.Clamp(v.y, this.screenLimitTop, this.screenLimitBottom);
				// Only the first space-separated word of the script picks the behavior, compared
				// case-insensitively. An empty script yields one empty word and matches nothing.
				string[] array = skill.script.Split(new char[]
				{
					' '
				});
				// A non-select cure is only worthwhile if some ally in range has an ailment in its
				// mask. Any other non-select skill just targets the caster.
				if (array[0].ToLower() == "cure")
				{
					SkillCure skillCure = new SkillCure(array);
					// 1000 acts as the search cap around the aim point; characters farther away
					// are never picked.
					Defender nearestDefenderInRange = this.GetNearestDefenderInRange(this.GetAliveDefenders(skillDefender), v, 1000f, skillDefender.mapPosition, (float)skillDefender.RangeDistance, skillCure.mask);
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
			skillTarget = null;
			Vector2 vector5 = mapPosition;
			vector5.x = Mathf.Clamp(vector5.x, this.screenLimitLeft, this.screenLimitRight);
			vector5.y = Mathf.Clamp(vector5.y, this.screenLimitTop, this.screenLimitBottom);
			if (skill.targetType == Skill.TargetType.Defender)
			{
				string[] array2 = skill.script.Split(new char[]
				{
					' '
				});
				// For copy and spheal, the caster itself is excluded, but so is no one else on its
				// side.
				if (array2[0].ToLower() == "copy" || array2[0].ToLower() == "spheal")
				{
					Defender nearestDefenderWithoutChara = this.GetNearestDefenderWithoutChara(this.GetDefenders(skillDefender), vector5, 1000f, skillDefender);
					if (nearestDefenderWithoutChara != null)
					{
						skillTarget = new Manager.SkillTarget(nearestDefenderWithoutChara);
					}
				}
				else
				{
					if (array2[0].ToLower() == "heal")
					{
						// Picks the ally that has lost more than half its HP and is the most
						// wounded, with no real radius limit.
						Defender highestDamageDefenderInRange = this.GetHighestDamageDefenderInRange(this.GetAliveDefenders(skillDefender), vector5, 0.5f, skillDefender.mapPosition, 1000f);
						if (highestDamageDefenderInRange != null)
						{
							skillTarget = new Manager.SkillTarget(highestDamageDefenderInRange);
						}
					}
					else
					{
						Defender nearestDefender = this.GetNearestDefender(this.GetDefenders(skillDefender), vector5, 1000f);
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
					string[] array3 = skill.script.Split(new char[]
					{
						' '
					});
					if (array3[0].ToLower() == "heal")
					{
						Defender highestDamageDefenderInRange2 = this.GetHighestDamageDefenderInRange(this.GetAliveDefenders(skillDefender), vector5, 0.5f, skillDefender.mapPosition, (float)skillDefender.RangeDistance);
						if (highestDamageDefenderInRange2 != null)
						{
							skillTarget = new Manager.SkillTarget(highestDamageDefenderInRange2);
						}
					}
					else
					{
						Defender nearestDefenderInRange2 = this.GetNearestDefenderInRange(this.GetAliveDefenders(skillDefender), vector5, 1000f, skillDefender.mapPosition, (float)skillDefender.RangeDistance);
						if (nearestDefenderInRange2 != null)
						{
							skillTarget = new Manager.SkillTarget(nearestDefenderInRange2);
						}
					}
				}
				else
				{
					if (skill.targetType == Skill.TargetType.Attacker)
					{
						Defender nearestOpponent = this.GetNearestOpponent(this.GetAliveOpponents(skillDefender), vector5, 1000f);
						if (nearestOpponent != null)
						{
							skillTarget = new Manager.SkillTarget(nearestOpponent);
						}
					}
					else
					{
						if (skill.targetType == Skill.TargetType.RangeAttacker)
						{
							Defender nearestOpponentInRange = this.GetNearestOpponentInRange(this.GetAliveOpponents(skillDefender), vector5, 1000f, skillDefender.mapPosition, skillDefender.RangeDistance);
							if (nearestOpponentInRange != null)
							{
								skillTarget = new Manager.SkillTarget(nearestOpponentInRange);
							}
						}
						else
						{
							if (skill.targetType == Skill.TargetType.Chara)
							{
								Defender nearestDefender2 = this.GetNearestDefender(this.GetAliveDefenders(skillDefender), vector5, 1000f);
								Defender nearestOpponent2 = this.GetNearestOpponent(this.GetAliveOpponents(skillDefender), vector5, 1000f);
								if (nearestOpponent2 != null && nearestDefender2 != null)
								{
									Vector2 vector6 = nearestDefender2.mapPosition - vector5;
									float magnitude5 = vector6.magnitude;
									float magnitude6 = (nearestOpponent2.mapPosition - vector5).magnitude;
									// On equal distance the opponent wins.
									if (magnitude5 < magnitude6)
									{
										skillTarget = new Manager.SkillTarget(nearestDefender2);
									}
									else
									{
										skillTarget = new Manager.SkillTarget(nearestOpponent2);
									}
								}
								else
								{
									if (nearestOpponent2 != null)
									{
										skillTarget = new Manager.SkillTarget(nearestOpponent2);
									}
									else
									{
										if (nearestDefender2 != null)
										{
											skillTarget = new Manager.SkillTarget(nearestDefender2);
										}
									}
								}
							}
							else
							{
								if (skill.targetType == Skill.TargetType.Free)
								{
									skillTarget = new Manager.SkillTarget(vector5);
								}
								else
								{
									if (skill.targetType == Skill.TargetType.Floor)
									{
										string[] array4 = skill.script.Split(new char[]
										{
											' '
										});
										if (array4[0].ToLower() == "makewall")
										{
											// For makewall, the floor cell must be free of
											// characters.
											skillTarget = new Manager.SkillTarget(Map.ToPosition(this.GetNearestMapFloorWithoutChara(Map.ToIntPosition(vector5))));
										}
										else
										{
											skillTarget = new Manager.SkillTarget(Map.ToPosition(this.GetNearestMapFloor(Map.ToIntPosition(vector5))));
										}
									}
									else
									{
										if (skill.targetType == Skill.TargetType.Wall)
										{
											IVector2 nearestMapWall = this.GetNearestMapWall(Map.ToIntPosition(vector5));
											// A negative x marks that no wall was found.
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
			// Only selected skills with a character target get the cure ailment check.
			if (skillTarget != null && skillTarget.chara != null)
			{
				string[] array5 = skill.script.Split(new char[]
				{
					' '
				});
				if (array5[0].ToLower() == "cure")
				{
					// Status bits: poison 1, paralyze 2, curse 4, seal 8. For example, poison plus
					// seal gives 9, which matches a cure mask containing 1 or 8.
					int num = 0;
					using (List<SkillEffect>.Enumerator enumerator5 = skillTarget.chara.skillEffects.GetEnumerator())
					{
						while (enumerator5.MoveNext())
						{
							SkillEffect current5 = enumerator5.Current;
							if (current5 is SkillEffectPoison)
							{
								num |= 1;
							}
							if (current5 is SkillEffectParalyze)
							{
								num |= 2;
							}
							if (current5 is SkillEffectCurse)
							{
								num |= 4;
							}
							if (current5 is SkillEffectSeal)
							{
								num |= 8;
							}
						}
					}
					SkillCure skillCure2 = new SkillCure(array5);
					// A cure target must carry at least one ailment the cure removes; otherwise
					// the skill is not used.
					if ((skillCure2.mask & num) == 0)
					{
						skillTarget = null;
					}
				}
			}
		}
		return skillTarget;
	}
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
				Defender current = enumerator.Current;
				if (current.skillPoint >= current.skillLimit)
				{
					// Post-increment: the delay is rolled only on the first frame the skill gauge
					// is full. Later frames at full keep that delay instead of rerolling it.
					// Dropping below the limit resets the counter, so the next fill rolls again.
					int num = current.skillPointMaxKeepFrame;
					current.skillPointMaxKeepFrame = num + 1;
					if (num == 0)
					{
						// The random delay is capped by arenaTime. For example, a roll of 90 with
						// arenaTime 40 gives 40, so the AI never waits longer than the time left.
						current.skillExecDelayFrame = Mathf.Min(this.arenaTime, global::Rnd.Range(1, this.go.arenaParamData.arenaParam_AISkillExecDelayFrame));
					}
				}
				else
				{
					current.skillPointMaxKeepFrame = 0;
				}
			}
		}
		using (List<Defender>.Enumerator enumerator2 = this.opponents.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				Defender current2 = enumerator2.Current;
				if (current2.isOnMap && current2.isAlive && current2.isExecSkill)
				{
					// The decrement happens only while the delay is still positive. Once it
					// reaches zero it stays there, so the skill can fire on any later frame
					// without underflowing the counter.
					if (current2.skillExecDelayFrame <= 0 || ((current2.skillExecDelayFrame -= 1) <= 0))
					{
						if (current2.phase == Chara.Phase.Idle)
						{
							Defender partnerDefenderInArena = this.GetPartnerDefenderInArena(current2);
							bool flag = false;
							bool flag2 = false;
							if (partnerDefenderInArena != null && partnerDefenderInArena.isAlive && (current2.isDoubleCharacterSub || partnerDefenderInArena.isDoubleCharacterSub) && partnerDefenderInArena.isExecSkill)
							{
								flag = true;
							}
							else
							{
								flag = false;
							}
							if (flag)
							{
								if (partnerDefenderInArena.isSkillLimit)
								{
									flag2 = true;
								}
								else
								{
									// Integer percentage of the partner's gauge. For example, 60 *
									// 100 / 100 = 60; with a wait rate of 50 this opponent skips
									// this frame to wait for the partner to fill. Below the wait
									// rate it casts its solo skill instead. skillLimit must be
									// non-zero here.
									if (partnerDefenderInArena.skillPoint * 100 / partnerDefenderInArena.skillLimit < this.go.arenaParamData.arenaParam_AICoopSkillWaitRate)
									{
										flag2 = false;
									}
									else
									{
										// Waiting for the partner leaves the delay at zero, so the
										// check repeats every frame until the partner is full or
										// falls below the wait rate.
										continue;
									}
								}
							}
							Skill skill = null;
							if (flag2)
							{
								skill = current2.coopSkill;
							}
							else
							{
								skill = current2.skill;
							}
							// The AI always aims from map cell (5,5). The clamp in
							// CheckAISkillPosition keeps derived positions on screen.
							Manager.SkillTarget skillTarget = this.CheckAISkillPosition(Map.ToPosition(new IVector2(5, 5)), current2, skill);
							// This call may replace or null the target, so the null check has to
							// come after it.
							this.CheckSkillButtonRegister(flag2, current2, ref skillTarget);
							if (skillTarget != null)
							{
								current2.isCreateLimitedAuraEffect = false;
								global::LimitedAuraExecute.SetCommandSkillParam();
								this._skillChara = current2;
								this.skillCoopCharas.Clear();
								this.skillCoopCharas.Add(current2);
								this._skill = current2.skill;
								this._skillCoop = 1;
								this._isDoubleSkill = flag2;
								if (flag2)
								{
									this._skill = this._skillChara.coopSkill;
									this.skillCoopCharas.Add(partnerDefenderInArena);
								}
								this.confirmSkillCharaNameLabel.text = current2.nameJP;
								this.SetSkillPosition(Map.ToPosition(new IVector2(5, 5)), current2, this._skill);
								this.cutIn2.SetChara(this._skill.nameJP, this._skillChara, this._isDoubleSkill);
								this.cutIn2.isShortCut = true;
								this.cutIn2.isDispAllWords = false;
								this.cutIn2.isOn = true;
								this.cutIn2.frame = -1;
								this.cutInFrame = 0;
								this.cutInSkillCombo = null;
								this.go.PlaySe("special_cutin");
								this.mapScrollManager.StartScroll(new Vector2(320f, 320f), 1f, 5, true);
								this.StartPhaseEffect();
								this.ChangePhase(Manager.Phase.Effect);
								// Only one AI skill starts per frame, because the phase switches
								// to Effect right after.
								break;
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Every skill counts as one-shot except copy.
	/// </summary>
	private bool CheckOneShotSkill(Skill skill)
	{
		string[] array = skill.script.Split(new char[]
		{
			' '
		});
		return array[0].ToLower() != "copy";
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
		int num = (int)a.x * Manager.keyShift + (int)a.y;
		int num2 = (int)b.x * Manager.keyShift + (int)b.y;
		if (num > num2)
		{
			return (long)num2 * Manager.keyShift * Manager.keyShift + num;
		}
		return (long)num * Manager.keyShift * Manager.keyShift + num2;
	}
	private void ClearArenaCache()
	{
		this.cacheSqrDistance.Clear();
		this.arenaCacheHitCount = 0;
	}
	/// <summary>
	/// Returns the squared distance, memoized by CreateArenaCacheKey until ClearArenaCache runs.
	/// Callers compare it against squared thresholds.
	/// </summary>
	private float GetSqrDistance(Vector2 a, Vector2 b)
	{
		long key = Manager.CreateArenaCacheKey(a, b);
		float num;
		if (this.cacheSqrDistance.ContainsKey(key))
		{
			num = this.cacheSqrDistance[key];
			this.arenaCacheHitCount++;
		}
		else
		{
			num = (b - a).sqrMagnitude;
			this.cacheSqrDistance[key] = num;
		}
		return num;
	}
	private List<Defender> aliveOpponents
	{
		get
		{
			List<Defender> list = new List<Defender>();
			using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Defender current = enumerator.Current;
					// VIPs are left out only in arena mode. A new list is built on every access.
					if (!this.isArena || !current.isVip)
					{
						if (current.isOnMap && current.isAlive)
						{
							list.Add(current);
						}
					}
				}
			}
			return list;
		}
	}
	private List<Defender> deadOpponents
	{
		get
		{
			List<Defender> list = new List<Defender>();
			using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Defender current = enumerator.Current;
					// VIPs are always left out here, regardless of arena mode.
					if (!current.isVip)
					{
						if (!current.isAlive)
						{
							list.Add(current);
						}
					}
				}
			}
			return list;
		}
	}
	private List<Defender> GetDefenders(Defender defender)
	{
		List<Defender> list = new List<Defender>();
		List<Defender> list2;
		if (defender.IsDefenderType())
		{
			list2 = this.defenders;
		}
		else
		{
			list2 = this.opponents;
		}
		using (List<Defender>.Enumerator enumerator = list2.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender current = enumerator.Current;
				if (!this.isArena || !current.isVip)
				{
					if (current.isOnMap && current.isAlive)
					{
						list.Add(current);
					}
				}
			}
		}
		return list;
	}
	private List<Defender> GetAliveDefenders(Defender defender)
	{
		if (defender.IsDefenderType())
		{
			return this.aliveDefenders;
		}
		return this.aliveOpponents;
	}
	private List<Defender> GetOpponents(Defender defender)
	{
		List<Defender> list = new List<Defender>();
		List<Defender> list2;
		if (defender.IsDefenderType())
		{
			list2 = this.opponents;
		}
		else
		{
			list2 = this.defenders;
		}
		using (List<Defender>.Enumerator enumerator = list2.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender current = enumerator.Current;
				if (!this.isArena || !current.isVip)
				{
					if (current.isOnMap && current.isAlive)
					{
						list.Add(current);
					}
				}
			}
		}
		return list;
	}
	private List<Defender> GetAliveOpponents(Defender defender)
	{
		if (defender.IsDefenderType())
		{
			return this.aliveOpponents;
		}
		return this.aliveDefenders;
	}
	private List<Defender> sortedDefendersToAttack
	{
		get
		{
			List<Defender> list = new List<Defender>();
			using (List<Defender>.Enumerator enumerator = this.defenders.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Defender current = enumerator.Current;
					if (current.isOnMap && current.isAlive && !current.isVip)
					{
						list.Add(current);
					}
				}
			}
			using (List<Defender>.Enumerator enumerator2 = this.opponents.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					Defender current2 = enumerator2.Current;
					if (current2.isOnMap && current2.isAlive && !current2.isVip)
					{
						list.Add(current2);
					}
				}
			}
			// Sorts by frames left until each character's next attack, soonest first. For example,
			// AspFrame 60 with AttackFrame 45 leaves 15. Clamping AttackFrame keeps the value
			// between 0 and AspFrame.
			list.Sort((Defender a, Defender b) => (a.GetAspFrame(a.Asp) - Mathf.Clamp(a.AttackFrame, 0, a.GetAspFrame(a.Asp))) - (b.GetAspFrame(b.Asp) - Mathf.Clamp(b.AttackFrame, 0, b.GetAspFrame(b.Asp))));
			return list;
		}
	}
	private List<Defender> GetSortedDefendersToRange(List<Defender> defenders)
	{
		List<Defender> list = new List<Defender>();
		using (List<Defender>.Enumerator enumerator = defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender current = enumerator.Current;
				if (current.isOnMap && current.isAlive && !current.isVip)
				{
					list.Add(current);
				}
			}
		}
		list.Sort((Defender a, Defender b) => a.Range - b.Range);
		return list;
	}
	/// <summary>
	/// Picks uniformly at random among the characters tied for the smallest Range. Returns null
	/// when no alive, on-map, non-VIP character is given.
	/// </summary>
	private Defender GetShortestRangeDefender(List<Defender> defenders)
	{
		Defender result = null;
		List<Defender> sortedDefendersToRange = this.GetSortedDefendersToRange(defenders);
		int num = 0;
		for (int i = 0; i < sortedDefendersToRange.Count; i++)
		{
			Defender defender = sortedDefendersToRange[i];
			if (defender.Range == sortedDefendersToRange[0].Range)
			{
				num++;
			}
		}
		if (num > 0)
		{
			int index = UnityEngine.Random.Range(0, num);
			result = sortedDefendersToRange[index];
		}
		return result;
	}
	private Defender GetNearestDefender(List<Defender> defenders, Vector2 position, float minDist)
	{
		Defender result = null;
		float num = minDist * minDist;
		using (List<Defender>.Enumerator enumerator = defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender current = enumerator.Current;
				if (current.isOnMap && current.isAlive && !current.isVip)
				{
					float sqrDistance = this.GetSqrDistance(position, current.mapPosition);
					if (sqrDistance < num)
					{
						num = sqrDistance;
						result = current;
					}
				}
			}
		}
		return result;
	}
	private Defender GetNearestDefenderWithoutChara(List<Defender> defenders, Vector2 position, float minDist, Defender without)
	{
		Defender result = null;
		float num = minDist * minDist;
		using (List<Defender>.Enumerator enumerator = defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender current = enumerator.Current;
				if (!(current == without))
				{
					if (current.isOnMap && current.isAlive && !current.isVip)
					{
						float sqrDistance = this.GetSqrDistance(position, current.mapPosition);
						if (sqrDistance < num)
						{
							num = sqrDistance;
							result = current;
						}
					}
				}
			}
		}
		return result;
	}
	private Defender GetNearestDefenderInRange(List<Defender> defenders, Vector2 position, float minDist, Vector2 center, float radius)
	{
		Defender result = null;
		float num = minDist * minDist;
		float num2 = radius * radius;
		using (List<Defender>.Enumerator enumerator = defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender current = enumerator.Current;
				if (current.isOnMap && current.isAlive && !current.isVip)
				{
					if (this.GetSqrDistance(center, current.mapPosition) < num2)
					{
						float sqrDistance = this.GetSqrDistance(position, current.mapPosition);
						if (sqrDistance < num)
						{
							num = sqrDistance;
							result = current;
						}
					}
				}
			}
		}
		return result;
	}
	private Defender GetNearestDefenderInRange(List<Defender> defenders, Vector2 position, float minDist, Vector2 center, float radius, int mask)
	{
		Defender result = null;
		float num = minDist * minDist;
		float num2 = radius * radius;
		using (List<Defender>.Enumerator enumerator = defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender current = enumerator.Current;
				if (current.isOnMap && current.isAlive && !current.isVip)
				{
					if (this.GetSqrDistance(center, current.mapPosition) < num2)
					{
						float sqrDistance = this.GetSqrDistance(position, current.mapPosition);
						if (sqrDistance < num)
						{
							int num3 = 0;
							using (List<SkillEffect>.Enumerator enumerator2 = current.skillEffects.GetEnumerator())
							{
								while (enumerator2.MoveNext())
								{
									SkillEffect current2 = enumerator2.Current;
									if (current2 is SkillEffectPoison)
									{
										num3 |= 1;
									}
									if (current2 is SkillEffectParalyze)
									{
										num3 |= 2;
									}
									if (current2 is SkillEffectCurse)
									{
										num3 |= 4;
									}
									if (current2 is SkillEffectSeal)
									{
										num3 |= 8;
									}
								}
							}
							// Same status bit layout as in CheckAISkillPosition. A candidate only
							// replaces the current best when one of its ailments is in the mask.
							if ((mask & num3) != 0)
							{
								num = sqrDistance;
								result = current;
							}
						}
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// maxDamageRate is an exclusive lower bound. Only characters who have lost more than that
	/// share of HP are considered.
	/// </summary>
	private Defender GetHighestDamageDefenderInRange(List<Defender> defenders, Vector2 position, float maxDamageRate, Vector2 center, float radius)
	{
		Defender result = null;
		float num = maxDamageRate;
		float num2 = radius * radius;
		using (List<Defender>.Enumerator enumerator = defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender current = enumerator.Current;
				if (current.isOnMap && current.isAlive && !current.isVip)
				{
					// Fraction of HP lost. For example, maxHp 200 and hp 80 give 0.6, which passes
					// a 0.5 threshold. maxHp must be non-zero.
					float num3 = (float)(current.maxHp - current.hp) / (float)current.maxHp;
					// The best rate is tracked over all candidates, in range or not. When the most
					// wounded so far is outside the radius, the result becomes null, even if an
					// earlier in-range candidate was chosen.
					if (num3 > num)
					{
						num = num3;
						if (this.GetSqrDistance(center, current.mapPosition) < num2)
						{
							result = current;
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
	private Defender GetNearestOpponent(List<Defender> opponents, Vector2 position, float minDist)
	{
		Defender result = null;
		float num = minDist * minDist;
		using (List<Defender>.Enumerator enumerator = opponents.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender current = enumerator.Current;
				if (current.isOnMap && current.isAlive && !current.isVip)
				{
					float sqrDistance = this.GetSqrDistance(position, current.mapPosition);
					if (sqrDistance < num)
					{
						num = sqrDistance;
						result = current;
					}
				}
			}
		}
		return result;
	}
	private Defender GetNearestOpponentInRange(List<Defender> opponents, Vector2 position, float minDist, Vector2 center, float radius)
	{
		Defender result = null;
		float num = minDist * minDist;
		float num2 = radius * radius;
		using (List<Defender>.Enumerator enumerator = opponents.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender current = enumerator.Current;
				if (current.isOnMap && current.isAlive && !current.isVip)
				{
					if (this.GetSqrDistance(center, current.mapPosition) < num2)
					{
						float sqrDistance = this.GetSqrDistance(position, current.mapPosition);
						if (sqrDistance < num)
						{
							num = sqrDistance;
							result = current;
						}
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// maxDist is a floor, not a cap: only characters strictly farther than maxDist from position
	/// qualify, and the farthest of them wins.
	/// </summary>
	private Defender GetFarestOpponentInRange(List<Defender> opponents, Vector2 position, float maxDist, Vector2 center, float radius)
	{
		Defender result = null;
		float num = maxDist * maxDist;
		float num2 = radius * radius;
		using (List<Defender>.Enumerator enumerator = opponents.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender current = enumerator.Current;
				if (current.isOnMap && current.isAlive && !current.isVip)
				{
					if (this.GetSqrDistance(center, current.mapPosition) < num2)
					{
						float sqrDistance = this.GetSqrDistance(position, current.mapPosition);
						if (sqrDistance > num)
						{
							num = sqrDistance;
							result = current;
						}
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Unlike the other searches, minDist here is a plain distance, not squared. Opponents are
	/// checked without alive or on-map filters. Friends must be on the map, not VIP and not self,
	/// but may be dead. Tutorial locks skip either group entirely.
	/// </summary>
	private Defender GetNearestDefenderTouchCollision(Vector2 position, Defender self, float minDist = 80f)
	{
		Defender result = null;
		float num = minDist;
		if (!this.isDisableCharaStat(BattleTutorial.DisableCharaStat.LockEnemy))
		{
			using (List<Defender>.Enumerator enumerator = this.opponents.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Defender current = enumerator.Current;
					Vector2 vector = current.touchCollisionPosition - position;
					float magnitude = vector.magnitude;
					if (magnitude < num)
					{
						num = magnitude;
						result = current;
					}
				}
			}
		}
		if (self != null && !this.isDisableCharaStat(BattleTutorial.DisableCharaStat.LockFriend))
		{
			using (List<Defender>.Enumerator enumerator2 = this.defenders.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					Defender current2 = enumerator2.Current;
					if (!(current2 == self))
					{
						if (!current2.isVip)
						{
							if (current2.isOnMap)
							{
								float magnitude2 = (current2.touchCollisionPosition - position).magnitude;
								if (magnitude2 < num)
								{
									num = magnitude2;
									result = current2;
								}
							}
						}
					}
				}
			}
		}
		return result;
	}
	private Defender GetNearestChara(Defender self, Vector2 position, float minDist)
	{
		Defender result = null;
		float num = minDist * minDist;
		using (List<Defender>.Enumerator enumerator = this.defenders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender current = enumerator.Current;
				// With a null self, everyone qualifies. Otherwise self and the character it is
				// aiming at are skipped.
				if (!(self != null) || (!(self == current) && !(self.aimChara == current)))
				{
					if (current.isOnMap && current.isAlive && !current.isVip)
					{
						float sqrDistance = this.GetSqrDistance(position, current.mapPosition);
						if (sqrDistance < num)
						{
							num = sqrDistance;
							result = current;
						}
					}
				}
			}
		}
		using (List<Defender>.Enumerator enumerator2 = this.opponents.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				Defender current2 = enumerator2.Current;
				if (!(self != null) || (!(self == current2) && !(self.aimChara == current2)))
				{
					if (current2.isOnMap && current2.isAlive && !current2.isVip)
					{
						float sqrDistance2 = this.GetSqrDistance(position, current2.mapPosition);
						if (sqrDistance2 < num)
						{
							num = sqrDistance2;
							result = current2;
						}
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Returns the opponent that comes closest to any one defender, not the one closest to a point.
	/// </summary>
	private Defender GetNearestOpponentToDefenders(List<Defender> defenders, List<Defender> opponents, float minDist)
	{
		Defender result = null;
		float num = minDist * minDist;
		using (List<Defender>.Enumerator enumerator = opponents.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Defender current = enumerator.Current;
				if (current.isOnMap && current.isAlive && !current.isVip)
				{
					using (List<Defender>.Enumerator enumerator2 = defenders.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							Defender current2 = enumerator2.Current;
							if (current2.isOnMap && current2.isAlive && !current2.isVip)
							{
								float sqrDistance = this.GetSqrDistance(current2.mapPosition, current.mapPosition);
								if (sqrDistance < num)
								{
									num = sqrDistance;
									result = current;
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
