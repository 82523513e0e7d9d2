/*
 * Steers arena characters each frame and runs the arena match clock, skill point gain, damage and
 * the win or lose check. LockonOpponentAI is the per-character entry: it picks a movement routine
 * from the character's state, tactics and AI type, and scales the combined direction by speed.
 * Those routines build an aim direction and a move direction from approach, retreat, circling and
 * spacing helpers. Screen-edge bit flags from IsDefenderInScreenEnd feed both the circling logic
 * and AdjustMoveVector. MoveArenaDefender then applies the velocity, clamps it to the
 * side-specific screen limits and resolves overlaps between characters.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Manager : MonoBehaviour {

	/// <summary>
	/// Returns a vector pair whose moveVector is the normalized sum of aim and move directions
	/// times speed, while aimVector is left as the chosen routine produced it. Only the AimChara
	/// state computes a direction; Stop and any other state leave both vectors zero.
	/// </summary>
	private Manager.DefenderVector LockonOpponentAI(Defender defender, List<Defender> defenders, List<Defender> opponents) {
		Manager.DefenderVector defenderVector	= new Manager.DefenderVector();
		int attr								= (int) map.GetAttr(defender.mapCharaPosition);
		Defender.AIType aiType					= defender.aiType;

		// Base speed is half of Speed, and the map attribute bit halves it again, so Speed 4 gives
		// 2, or 1 on such a tile.
		float   speed	= defender.Speed * 0.5f;
		if ((attr & 16) != 0 && !defender.IsAttribute(Chara.AssistParam.Attribute.DisableSpeedDown)) {
			// マップ効果
			speed *= 0.5f;
		}

		if (defender.actionStat == Defender.ActionStat.AimChara) {
			// When the aim character is off the map, no routine runs, so the result is a zero
			// vector for this frame.
			if (!this.IsCharaOnMap(defender.aimChara)) {
				this.ResetLockonOpponent (defender);
			} else if (defender.isHate) {
				defenderVector = this.MoveDefenderVectorHate (defender);
			} else if (defender.tacticsType == Chara.TacticsType.Charge) {
				// Charge keeps its lock only while the aim character is the farthest opponent
				// inside the side's screen-limit circle. Otherwise the lock is reset before the
				// movement for this same frame is computed.
				Defender farestOpponentInScreenLimit = this.GetFarestOpponentInScreenLimit (defender, opponents);
				if (defender.aimChara != farestOpponentInScreenLimit) {
					this.ResetLockonOpponent (defender);
				}
				defenderVector = this.MoveDefenderVectorTacticsCharge (defender, defenders, opponents);
				defender.IsMovingDelay ((defenderVector.aimVector + defenderVector.moveVector).sqrMagnitude > 0f);
			} else if (defender.tacticsType == Chara.TacticsType.Guard) {
				// A Heal guard follows GetHighestDamageOpponent over the allies when it finds one,
				// and otherwise falls back to the opponent nearest the allies, like the other
				// guards.
				if (aiType == Defender.AIType.Heal) {
					Defender highestDamageOpponent = this.GetHighestDamageOpponent (defenders, defender, 0);
					if (highestDamageOpponent != null) {
						if (defender.aimChara != highestDamageOpponent) {
							this.ResetLockonOpponent (defender);
						}
					}
					else {
						Defender nearestOpponentToDefenders = this.GetNearestOpponentToDefenders (defenders, opponents, 2.14748365E+09f);
						if (defender.aimChara != nearestOpponentToDefenders)
						{
							this.ResetLockonOpponent (defender);
						}
					}
				} else {
					Defender nearestOpponentToDefenders2 = this.GetNearestOpponentToDefenders (defenders, opponents, 2.14748365E+09f);
					if (defender.aimChara != nearestOpponentToDefenders2)
					{
						this.ResetLockonOpponent (defender);
					}
				}
				defenderVector = this.MoveDefenderVectorTacticsGuard (defender, defenders, opponents);
				defender.IsMovingDelay ((defenderVector.aimVector + defenderVector.moveVector).sqrMagnitude > 0f);
			} else {
				Defender.AIType aIType = aiType;
				if (aIType != Defender.AIType.Heal) {

				} else {
					// Example: an arena-defender aim with maxHp 1000 and hp 950 has taken 50
					// damage. If the healer limit is 100, the lock is reset because the target
					// needs too little healing.
					if (this.IsAimCharaArenaDefender (defender)) {
						int damageAmount = defender.aimChara.maxHp - defender.aimChara.hp;
						if (damageAmount < go.arenaParamData.arenaParamHealer_LimitDamage) {
							this.ResetLockonOpponent (defender);
						}
					} else {
						// When aiming at something other than an arena defender, the healer resets
						// if any ally has taken at least the limit in damage, so it can switch to
						// that ally.
						Defender highestDamageOpponent2 = this.GetHighestDamageOpponent (defenders, defender, go.arenaParamData.arenaParamHealer_LimitDamage);
						if (highestDamageOpponent2 != null) {
							this.ResetLockonOpponent (defender);
						}
					}
				}
				defenderVector = this.MoveDefenderVectorCommon (defender, defenders, opponents);
				// Once the attack-speed counter has been kept past the configured frame limit, the
				// aim is moved to the nearest opponent after the movement is already computed. The
				// new target therefore steers only from the next frame on.
				if (defender.aspMaxKeepFrame > go.arenaParamData.arenaParamCommon_AspMaxKeepFrame) {
					Defender nearestOpponent = this.GetNearestOpponent (opponents, defender.mapPosition, 2.14748365E+09f);
					if (nearestOpponent != null) {
						this.SetOpponentAsAimChara (defender, nearestOpponent);
					}
				}
				defender.IsMovingDelay ((defenderVector.aimVector + defenderVector.moveVector).sqrMagnitude > 0f);
			}
		} else if (defender.actionStat == Defender.ActionStat.Stop) {
			defender.isMoving = false;
		}

		// Normalizing before scaling gives every direction the same length, and a zero sum stays
		// zero.
		defenderVector.moveVector = (defenderVector.aimVector+defenderVector.moveVector).normalized * (float)speed;
		return defenderVector;
	}

	/// <summary>
	/// The search circle is centred on the screen's centre line at the character's own height. Its
	/// radius reaches the far limit of the character's side plus its attack range. Example: center
	/// 0, defenderScreenLimitRight 300, range 50 gives 350.
	/// </summary>
	private Defender GetFarestOpponentInScreenLimit(Defender defender, List<Defender> opponents) {
		Vector2 center = new Vector2 (Manager.screenLimitCenter, defender.mapPosition.y);
		float num;
		if (defender.IsDefenderType ()) {
			num = this.defenderScreenLimitRight - Manager.screenLimitCenter + (float)defender.RangeDistance;
		} else {
			num = Manager.screenLimitCenter - this.opponentScreenLimitLeft + (float)defender.RangeDistance;
		}
		return this.GetFarestOpponentInRange(opponents, defender.mapPosition, 0f, center, num);
	}

	/// <summary>
	/// Order matters here. Circling runs first. Only when it yields nothing does the character
	/// approach or keep its distance, and spacing from the nearest character is always blended in
	/// last.
	/// </summary>
	private Manager.DefenderVector MoveDefenderVectorCommon(Defender defender, List<Defender> defenders, List<Defender> opponents) {
		Manager.DefenderVector defenderVector = new Manager.DefenderVector();

		// Circling is forced when this character's attack ratio is low, when a threatening
		// opponent's ratio is high, or when the aim lies more than about 45 degrees off the
		// character's forward side.
		bool isForceMoveAround = this.IsMoveAroundDefenderByType (defender) || this.IsMoveAroundOpponentByType (defender, opponents) || this.IsMoveAroundDefenderBySide (defender);

		defenderVector.moveVector = this.MoveAroundTargetInScreenEnd (defender, defenderVector.moveVector, isForceMoveAround);
		if (defenderVector.moveVector == Vector2.zero) {
			if (!this.IsKeepDinstanceDefenderByType (defender)) {
				// This replaces the whole pair, which is harmless because the move vector was zero
				// on this path.
				defenderVector = this.ApproachOpponentToRange (defender);
			} else {
				if (this.IsKeepDinstanceOpponentByType (defender, opponents)) {
					defenderVector = this.KeepDistanceBetweenOpponentByType (defender);
				}
			}
		}

		defenderVector.moveVector = this.KeepDistanceBetweenNearest (defender, defenderVector.moveVector, go.arenaParamData.arenaParam_NearestDistance, go.arenaParamData.arenaParam_NearestMinDistance);

		return defenderVector;
	}

	/// <summary>
	/// Charge approaches unless both keep-distance tests hold, then adds spacing. Circling comes
	/// last and is not forced, so it applies only at a screen edge.
	/// </summary>
	private Manager.DefenderVector MoveDefenderVectorTacticsCharge(Defender defender, List<Defender> defenders, List<Defender> opponents) {
		Manager.DefenderVector defenderVector = new Manager.DefenderVector ();
		// Approach is skipped only when this character's ratio is low and an opponent targeting it
		// also has a high ratio.
		if (!this.IsKeepDinstanceDefenderByType (defender) || !this.IsKeepDinstanceOpponentByType (defender, opponents)) {
			defenderVector = this.ApproachOpponentToRange (defender);
		}
		defenderVector.moveVector = this.KeepDistanceBetweenNearest (defender, defenderVector.moveVector, go.arenaParamData.arenaParam_NearestDistance, go.arenaParamData.arenaParam_NearestMinDistance);
		defenderVector.moveVector = this.MoveAroundTargetInScreenEnd (defender, defenderVector.moveVector, false);
		return defenderVector;
	}

	/// <summary>
	/// A guard moves toward the ally that GetFarestDefenderToOpponents returns, when that is
	/// another character, and circles it. Otherwise it backs away from its aim and circles that
	/// instead.
	/// </summary>
	private Manager.DefenderVector MoveDefenderVectorTacticsGuard(Defender defender, List<Defender> defenders, List<Defender> opponents) {
		Manager.DefenderVector defenderVector	= new Manager.DefenderVector ();
		Defender aimCharaInfluence				= null;
		bool isCheckApproachRadius				= false;

		Defender farestDefenderToOpponent = this.GetFarestDefenderToOpponents (defenders, opponents, 0f);
		if (farestDefenderToOpponent != null && farestDefenderToOpponent != defender) {
			defenderVector = this.ApproachDefenderToRadius (defender, farestDefenderToOpponent, 0f);
			aimCharaInfluence = farestDefenderToOpponent;
			isCheckApproachRadius = true;
		}

		if (!isCheckApproachRadius) {
			defenderVector = this.DepartOpponentToRange (defender);
			aimCharaInfluence = (Defender)defender.aimChara;
		}

		defenderVector.moveVector = this.KeepDistanceBetweenNearest (defender, defenderVector.moveVector, go.arenaParamData.arenaParam_NearestDistance, go.arenaParamData.arenaParam_NearestMinDistance);
		bool isForceMoveAround = this.IsMoveAroundDefenderByType (defender) || this.IsOpponentAspFrameHighLevel(defender, opponents, 0f );
		// Following an ally always forces circling, so the guard orbits that ally rather than
		// stopping beside it.
		defenderVector.moveVector = this.MoveAroundTargetInScreenEnd (defender, aimCharaInfluence, defenderVector.moveVector, isForceMoveAround || isCheckApproachRadius);

		return defenderVector;
	}

	/// <summary>
	/// A hate-locked character only closes in on its aim, ignoring tactics and spacing.
	/// </summary>
	private Manager.DefenderVector MoveDefenderVectorHate(Defender defender) {
		Manager.DefenderVector defenderVector = new Manager.DefenderVector ();
		defenderVector = this.ApproachOpponentToRange (defender);
		return defenderVector;
	}

	private bool IsKeepDinstanceDefenderByType(Defender defender) {
		// The parameter tables are indexed by type minus one, so type must be at least 1 and
		// within the table rows.
		return this.IsDefenderAspFrameLowLevel (defender, this.arenaParam_KeepDistanceAspFrameLevel [defender.type - 1]);
	}

	private bool IsKeepDinstanceOpponentByType(Defender defender, List<Defender> opponents) {
		return this.IsOpponentAspFrameHighLevel (defender, opponents, this.arenaParam_KeepDistanceAspFrameLevel [defender.type - 1]);
	}

	private bool IsMoveAroundDefenderByType(Defender defender) {
		return this.IsDefenderAspFrameLowLevel (defender, this.arenaParam_MoveAroundAspFrameLevel [defender.type - 1, 0]);
	}

	private bool IsMoveAroundOpponentByType(Defender defender, List<Defender> opponents) {
		return this.IsOpponentAspFrameHighLevel (defender, opponents, this.arenaParam_MoveAroundAspFrameLevel [defender.type - 1, 1]);
	}

	private Manager.DefenderVector KeepDistanceBetweenOpponentByType(Defender defender) {
		return this.KeepDistanceBetweenOpponent (defender , this.arenaParam_KeepDistance[defender.type - 1, 0] , this.arenaParam_KeepDistance[defender.type - 1, 1]);
	}

	/// <summary>
	/// Returns true when the aim is on the other side and lies more than 45 degrees (0.785 rad)
	/// from the side's forward x direction. If both positions coincide, the division gives NaN, the
	/// comparison is false and the method returns false.
	/// </summary>
	private bool IsMoveAroundDefenderBySide(Defender defender) {
		if (defender.aimChara != null) {
			if (defender.defenderType != defender.aimChara.defenderType) {
				Vector2 mapPosition = defender.aimChara.mapPosition - defender.mapPosition;
				Vector2 vector;
				if (defender.IsDefenderType ()) {
					vector = new Vector2 (1f, 0f);
				} else {
					vector = new Vector2 (-1f, 0f);
				}
				float dot = vector.x * mapPosition.x + vector.y * mapPosition.y;
				float angle = Mathf.Acos (dot / mapPosition.magnitude);
				return Mathf.Abs (angle) > 0.7853982f;
			}
		}
		return false;
	}

	/// <summary>
	/// The stop distance counts the extra gap twice plus both radii. With distance 0 and radii 20
	/// and 20, the character approaches while its squared distance is at least 1600.
	/// </summary>
	private Manager.DefenderVector ApproachDefenderToRadius(Defender defender, Defender opponent, float distance) {
		Manager.DefenderVector defenderVector = new Manager.DefenderVector ();
		if (opponent != null) {
			float sqrDistance = this.GetSqrDistance (defender.mapPosition, opponent.mapPosition);
			float stopDistance = distance + defender.radius + opponent.radius + distance;
			if (sqrDistance >= stopDistance * stopDistance) {
				defenderVector.aimVector = (opponent.mapPosition - defender.mapPosition).normalized;
			}
		}
		return defenderVector;
	}

	/// <summary>
	/// Approach stops inside 90% of attack range times the charge coefficient. Range 100 with
	/// coefficient 1 stops at 90, i.e. squared distance 8100.
	/// </summary>
	private Manager.DefenderVector ApproachOpponentToRange(Defender defender) {
		Manager.DefenderVector defenderVector = new Manager.DefenderVector ();
		if (defender.aimChara != null) {
			float sqrDistance = this.GetSqrDistance (defender.mapPosition, defender.aimChara.mapPosition);
			float stopDistance = (float)defender.RangeDistance * 0.9f * this.GetTacticsChargeCoeff (defender);
			if (sqrDistance >= stopDistance * stopDistance) {
				defenderVector.aimVector = (defender.aimChara.mapPosition - defender.mapPosition).normalized;
			}
		}
		return defenderVector;
	}

	/// <summary>
	/// Retreat is measured against the aim's own range, widened by 10%. With an aim range of 100,
	/// the character backs off while within 110.
	/// </summary>
	private Manager.DefenderVector DepartOpponentToRange(Defender defender) {
		Manager.DefenderVector defenderVector = new Manager.DefenderVector ();
		if (defender.aimChara != null) {
			float sqrDistance = this.GetSqrDistance (defender.aimChara.mapPosition, defender.mapPosition);
			float stopDistance = (float)defender.aimChara.RangeDistance * 1.1f;
			if (sqrDistance <= stopDistance * stopDistance) {
				defenderVector.aimVector = (defender.mapPosition - defender.aimChara.mapPosition).normalized;
			}
		}
		return defenderVector;
	}

	/// <summary>
	/// The character approaches like ApproachOpponentToRange when far away. Inside that band it
	/// retreats only if closer than the smaller of range²·t and min. Example: range 100, t 0.01
	/// gives 100; with min 60 it retreats when closer than 60.
	/// </summary>
	private Manager.DefenderVector KeepDistanceBetweenOpponent(Defender defender, float t, float min) {
		Manager.DefenderVector defenderVector = new Manager.DefenderVector ();
		if (defender.aimChara != null) {
			float sqrDistance = this.GetSqrDistance (defender.mapPosition, defender.aimChara.mapPosition);
			float stopDistance = (float)defender.RangeDistance * 0.9f * this.GetTacticsChargeCoeff (defender);
			if (sqrDistance >= stopDistance * stopDistance) {
				defenderVector.aimVector = (defender.aimChara.mapPosition - defender.mapPosition).normalized;
			} else {
				float backOffDistance = Mathf.Min ((float)defender.RangeDistance * (float)defender.RangeDistance * t, min);
				if (sqrDistance <= backOffDistance * backOffDistance) {
					Vector2 srcVector = (defender.mapPosition - defender.aimChara.mapPosition).normalized * backOffDistance;
					// AdjustMoveVector normalizes, so the backOffDistance scaling on the push is
					// lost here.
					defenderVector.moveVector = this.AdjustMoveVector (defender, srcVector);
				}
			}
		}
		return defenderVector;
	}

	// ---------------------------------------------------------
	// アイコン同士なので半径を考慮するのが望ましい
	// ---------------------------------------------------------
	private Vector2 KeepDistanceBetweenNearest(Defender defender, Vector2 srcVector, float distance, float min) {
		// Only the nearest character within min is checked, and the aim itself is exempt so
		// spacing never pushes away from the target.
		Vector2 vector				= Vector2.zero;
		Defender opponent			= this.GetNearestChara (defender, defender.mapPosition, min);
		if (opponent != null && opponent != defender.aimChara) {
			float sqrDistance				= this.GetSqrDistance (opponent.mapPosition, defender.mapPosition);
			// Example: distance 10 and radii 20 and 20 give 50. With range 40 this is capped to
			// 40, so the push never holds the character beyond its own attack range.
			float separation				= distance + defender.radius + opponent.radius;
			if (separation > (float)defender.RangeDistance) {
				separation				= (float)defender.RangeDistance;
			}
			if (sqrDistance < separation * separation) {
				vector				= defender.mapPosition - opponent.mapPosition;
				vector				= this.AdjustMoveVector (defender, vector);
			}
		}
		// The push is added to the incoming direction before normalizing, so spacing bends the
		// path rather than replacing it.
		return (srcVector + vector).normalized;
	}

	/// <summary>
	/// Circles the aim character by moving perpendicular to the line toward it. At a screen edge
	/// the nearest character within the spacing distance is circled instead, if one exists, and the
	/// incoming direction is dropped.
	/// </summary>
	private Vector2 MoveAroundTargetInScreenEnd(Defender defender, Vector2 srcVector, bool isForce) {
		Vector2 vector			= Vector2.zero;
		if (defender.aimChara != null) {
			int screenEnd		= this.IsDefenderInScreenEnd (defender);
			if (screenEnd != 0 || isForce) {
				Defender opponent	= this.GetNearestChara (defender, defender.mapPosition, go.arenaParamData.arenaParam_NearestMinDistance);
				if (screenEnd != 0 && opponent != null) {
					vector			= opponent.mapPosition - defender.mapPosition;
				} else {
					vector			= defender.aimChara.mapPosition - defender.mapPosition;
				}
				// aroundDelay counts down once per call, keeping the chosen side for 60 to 299
				// calls; Random.Range excludes the integer max. The side is re-picked from the
				// edge flag and the sign of the vector only after the delay expires. When not at
				// an edge, the delay is cleared and the previous side is kept.
				if (defender.aroundDelay > 0) {
					defender.aroundDelay--;
				} else if ((screenEnd & 1) != 0) {
					defender.aroundRight = vector.y < 0f;
					defender.aroundDelay = Random.Range (60, 300);
				} else if ((screenEnd & 2) != 0) {
					defender.aroundRight = vector.y > 0f;
					defender.aroundDelay = Random.Range (60, 300);
				} else if ((screenEnd & 4) != 0) {
					defender.aroundRight = vector.x > 0f;
					defender.aroundDelay = Random.Range (60, 300);
				} else if ((screenEnd & 8) != 0) {
					defender.aroundRight = vector.x < 0f;
					defender.aroundDelay = Random.Range (60, 300);
				} else {
					defender.aroundDelay = 0;
				}

				if (screenEnd != 0) {
					srcVector				= Vector2.zero;
				}
				// Both branches give the vector rotated a quarter turn, in opposite directions.
				if (defender.aroundRight) {
					vector					= new Vector2 (-vector.y,  vector.x);
				} else {
					vector					= new Vector2 ( vector.y, -vector.x);
				}
				vector						= this.AdjustMoveVector (defender, vector);
			}
		}
		return (srcVector + vector).normalized;
	}

	/// <summary>
	/// Same as the overload above, but circles the given character instead of the aim. A null
	/// target yields just the normalized incoming direction.
	/// </summary>
	private Vector2 MoveAroundTargetInScreenEnd(Defender defender, Defender opponent, Vector2 srcVector, bool isForce) {
		Vector2 vector			= Vector2.zero;
		if (opponent != null) {
			int screenEnd		= this.IsDefenderInScreenEnd (defender);
			if (screenEnd != 0 || isForce) {
				Defender opponent2	= this.GetNearestChara (defender, defender.mapPosition, go.arenaParamData.arenaParam_NearestMinDistance);
				if (screenEnd != 0 && opponent2 != null) {
					vector			= opponent2.mapPosition - defender.mapPosition;
				} else {
					vector			= opponent.mapPosition - defender.mapPosition;
				}
				if (defender.aroundDelay > 0) {
					defender.aroundDelay--;
				} else if ((screenEnd & 1) != 0) {
					defender.aroundRight = vector.y < 0f;
					defender.aroundDelay = Random.Range (60, 300);
				} else if ((screenEnd & 2) != 0) {
					defender.aroundRight = vector.y > 0f;
					defender.aroundDelay = Random.Range (60, 300);
				} else if ((screenEnd & 4) != 0) {
					defender.aroundRight = vector.x > 0f;
					defender.aroundDelay = Random.Range (60, 300);
				} else if ((screenEnd & 8) != 0) {
					defender.aroundRight = vector.x < 0f;
					defender.aroundDelay = Random.Range (60, 300);
				} else {
					defender.aroundDelay = 0;
				}

				if (screenEnd != 0) {
					srcVector				= Vector2.zero;
				}
				if (defender.aroundRight) {
					vector					= new Vector2 (-vector.y,  vector.x);
				} else {
					vector					= new Vector2 ( vector.y, -vector.x);
				}
				vector						= this.AdjustMoveVector (defender, vector);
			}
		}
		return (srcVector + vector).normalized;
	}

	/// <summary>
	/// Stops motion into a screen edge by zeroing that component and adding one unit along the
	/// edge, then normalizes. Example: (-1, 0.2) at the left edge becomes (0, 1.2), then (0, 1).
	/// The x checks are exclusive of each other, as are the y checks, so at a corner one x and one
	/// y adjustment can both apply.
	/// </summary>
	private Vector2 AdjustMoveVector(Defender defender, Vector2 moveVector) {
		int screenEnd = this.IsDefenderInScreenEnd (defender);
		if (screenEnd != 0) {
			if (moveVector.x < 0f && (screenEnd & 1) != 0) {
				moveVector.x = 0f;
				moveVector.y += (-moveVector.y <= 0f) ? 1 : -1;
			} else if (moveVector.x > 0f && (screenEnd & 2) != 0) {
				moveVector.x = 0f;
				moveVector.y += (moveVector.y <= 0f) ? -1 : 1;
			}
			if (moveVector.y < 0f && (screenEnd & 4) != 0) {
				moveVector.y = 0f;
				moveVector.x += (moveVector.x <= 0f) ? -1 : 1;
			} else if (moveVector.y > 0f && (screenEnd & 8) != 0) {
				moveVector.y = 0;
				moveVector.x += (-moveVector.x <= 0f) ? 1 : -1;
			}
		}
		return moveVector.normalized;
	}

	/// <summary>
	/// Arena defenders use the full left limit. Other sides use a clamped opponent limit.
	/// </summary>
	private float GetScreenLimitLeft(Defender defender) {
		if (defender.defenderType == Chara.DefenderType.ArenaDefender) {
			return this.screenLimitLeft;
		}
		// opponentScreenLimitLeft が最小値は screenLimitLeft より大きくなるので Clamp で抑える
		return Mathf.Clamp (this.opponentScreenLimitLeft, this.screenLimitLeft, Manager.screenLimitCenter);
	}

	/// <summary>
	/// Only arena defenders use the clamped defender limit on the right; others use the full right
	/// limit.
	/// </summary>
	private float GetScreenLimitRight(Defender defender) {
		if (defender.defenderType == Chara.DefenderType.ArenaDefender) {
			// defenderScreenLimitRight が最大値は screenLimitRight より小さくなるので Clamp で抑える
			return Mathf.Clamp (this.defenderScreenLimitRight, Manager.screenLimitCenter, this.screenLimitRight);
		}
		return this.screenLimitRight;
	}

	private float GetScreenLimitTop(Defender defender) {
		return this.screenLimitTop;
	}

	private float GetScreenLimitBottom(Defender defender) {
		return this.screenLimitBottom;
	}

	/// <summary>
	/// Corners set two bits, so top-left returns 1 | 4 = 5. Top is the smaller y bound.
	/// </summary>
	private int IsDefenderInScreenEnd(Defender defender) {
		int num = 0;
		if (defender.mapPosition.x <= this.GetScreenLimitLeft (defender)) {
			//ビットフラグ 1
			num |= 1;
		}
		if (defender.mapPosition.x >= this.GetScreenLimitRight (defender)) {
			//ビットフラグ 2
			num |= 2;
		}
		if (defender.mapPosition.y <= this.GetScreenLimitTop (defender)) {
			//ビットフラグ 4
			num |= 4;
		}
		if (defender.mapPosition.y >= this.GetScreenLimitBottom (defender)) {
			//ビットフラグ 8
			num |= 8;
		}
		return num;
	}

	/// <summary>
	/// True if any opponent is on the map, aims at this character, has it within the opponent's own
	/// range, and has a clamped attack ratio of at least t. With t 0, any targeting opponent in
	/// range counts; an empty list gives false.
	/// </summary>
	private bool IsOpponentAspFrameHighLevel(Defender defender, List<Defender> opponents, float t) {
		foreach (Defender current in opponents) {
			if (current.isOnMap && current.aimChara == defender && this.IsOpponentInRange (current, defender) && Mathf.Clamp01 (current.AttackFrameRatio) >= t) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The ratio is clamped to 0..1, so any t of 1 or more always returns true.
	/// </summary>
	private bool IsDefenderAspFrameLowLevel(Defender defender, float t) {
		return Mathf.Clamp01 (defender.AttackFrameRatio) <= t;
	}

	/// <summary>
	/// Uses the first argument's range, with a strict comparison, so a character exactly at range
	/// is outside.
	/// </summary>
	private bool IsOpponentInRange(Chara defender, Chara opponent) {
		float sqrDistance = this.GetSqrDistance (defender.mapPosition, opponent.mapPosition);
		return sqrDistance < (float)defender.RangeDistance * (float)defender.RangeDistance;
	}

	/// <summary>
	/// Returns true when an overlap with another character was resolved this frame.
	/// </summary>
	private bool MoveArenaDefender(Defender defender, Vector2 selfMoveVector, Vector2 aimVector) {
		bool result					= false;
		Vector2 velocity			= defender.velocity;
		if (defender.isDisableState) {

		} else {
			velocity				+= selfMoveVector; //プレイヤーの行動ベクトル(移動)X、Yの値を足して速度ベクトル(ランs後にマップ座標更新)にセットしています
		}

		// The position is predicted first so that edge corrections can shrink the velocity to end
		// exactly on the limit. Hitting any edge while in Aim switches to Stop.
		Vector2 position			= defender.mapPosition + velocity;

		if (position.x < this.GetScreenLimitLeft (defender)) {
			velocity.x				+= this.GetScreenLimitLeft (defender) - position.x;
			if (defender.actionStat == Defender.ActionStat.Aim) {
				defender.actionStat = Defender.ActionStat.Stop;
			}
		}
		if (position.y < this.GetScreenLimitTop (defender)) {
			velocity.y				+= this.GetScreenLimitTop (defender) - position.y;
			if (defender.actionStat == Defender.ActionStat.Aim) {
				defender.actionStat = Defender.ActionStat.Stop;
			}
		}
		if (position.x > this.GetScreenLimitRight (defender)) {
			velocity.x				+= this.GetScreenLimitRight (defender) - position.x;
			if (defender.actionStat == Defender.ActionStat.Aim) {
				defender.actionStat = Defender.ActionStat.Stop;
			}
		}
		if (position.y > this.GetScreenLimitBottom (defender)) {
			velocity.y				+= this.GetScreenLimitBottom (defender) - position.y;
			if (defender.actionStat == Defender.ActionStat.Aim) {
				defender.actionStat = Defender.ActionStat.Stop;
			}
		}

		// ---------------------------------------------------------
		// キャラクター同士の重なり防止
		// ---------------------------------------------------------
		if (defender.deckIndex == this.gameFrame % this.deckIcons.Count) {
			List<Chara> list = new List<Chara> ();
			foreach (Defender current in this.aliveDefenders) {
				if (defender != current) {
					if (defender.defenderType != default(Chara.DefenderType)) {
						if (current.hp <= 0) {
							continue;
						}
					}
					list.Add (current);
				}
			}
			foreach (Defender current2 in this.aliveOpponents) {
				if (defender != current2) {
					if (defender.defenderType != default(Chara.DefenderType)) {
						if (current2.hp <= 0) {
							continue;
						}
					}
					list.Add (current2);
				}
			}
			foreach (Chara current3 in list) {
				if (current3.hp > 0) {
					Vector2 b		= defender.mapPosition + velocity;
					// An exact overlap has no direction to push along, so a random jitter from
					// Rnd.value separates the positions first.
					if (current3.mapPosition - b == Vector2.zero) {
						velocity	+= new Vector2 (Rnd.value - 0.5f, Rnd.value - 0.5f);
						b			= defender.mapPosition + velocity;
					}
					Vector2 vector	= current3.mapPosition - b;

					// 衝突ベクトルとの交点を求める
					float sqrDistance = this.GetSqrDistance (b, current3.mapPosition);
					float radiusSum		= defender.radius + current3.radius;
					if (sqrDistance < radiusSum * radiusSum) {
						result		= true;

						Vector2 normalized		= vector.normalized;
						Vector2 acrossVector 		= new Vector2 (normalized.y, -normalized.x);
						// The velocity is split into a part toward the other character and a part
						// across it. Only the toward part is cut by the penetration depth.
						// Example: radii sum 40 at distance 30 reduces it by 10, so the next
						// position backs out while sliding sideways.
						float along 				= Vector2.Dot (normalized, velocity);
						float across 				= Vector2.Dot (acrossVector, velocity);
						along 					-= radiusSum - Mathf.Sqrt (sqrDistance);
						velocity 				= along * normalized + across * acrossVector;
					}
				}
			}
		}

		if (velocity != Vector2.zero || selfMoveVector != Vector2.zero) {
			if (defender.aimChara != null) {
				// Facing follows the aim, not the travel direction.
				defender.dir				= Dirf.GetDir16 (defender.aimChara.mapPosition - defender.mapPosition);
			}
			defender.isMoving				= true;
		}

		if (velocity != Vector2.zero) {
			defender.mapPosition			+= velocity;
			// A final clamp keeps the position inside the limits even after collision changes to
			// the velocity.
			defender.mapPosition			= new Vector2 (
				Mathf.Clamp (defender.mapPosition.x, this.GetScreenLimitLeft (defender), this.GetScreenLimitRight (defender)),
				Mathf.Clamp (defender.mapPosition.y, this.GetScreenLimitTop (defender), this.GetScreenLimitBottom (defender))
			);
			// Masking clears the sign bit so the modulo is never negative. The fast effect appears
			// every 24th frame when speed exceeds 2 per frame, and the slow effect appears at
			// offset 12 whenever the character moves.
			if (velocity.sqrMagnitude > 4f && (defender.frame & 2147483647) % 24 == 0) {
				this.CreateMoveEffect (defender.mapCharaPosition);
			}
			if ((defender.frame & 2147483647) % 24 == 12) {
				this.CreateSlowMoveEffect (defender.mapCharaPosition);
			}
		}
		return result;
	}

	/// <summary>
	/// The timer counts in frames, one per call. Skill points accrue only on ticks where time was
	/// still left, and the timer holds at zero.
	/// </summary>
	private void UpdateArenaTime() {
		if (this.phase == Manager.Phase.Game && !isPause) {
			if (this.arenaTime > 0) {
				this.arenaTime--;
				this.UpdateArenaSkillPoint ();
			} else {
				this.arenaTime = 0;
			}
			this.UpdateArenaTimeUI ();
		}
	}

	private void UpdateArenaTimeUI() {
		// Example at 60 frames per second: 6000 frames is 100 seconds, so the tens digit 10 is
		// capped to 9 and the display shows 90.
		int num					= this.arenaTime / go.arenaParamData.arenaFramesPerSecond / 10;
		this.ao.time10Sprite.spriteName = "ArenaNumber_" + ((num <= 9) ? num : 9);

		num						= this.arenaTime / go.arenaParamData.arenaFramesPerSecond % 10;
		this.ao.time1Sprite.spriteName = "ArenaNumber_" + num;
	}

	private void UpdateArenaInfluence() {
		if (this.phase == Manager.Phase.Game && !isPause) {
			this.UpdateArenaInfluenceUI ();
		}
	}

	private void UpdateArenaInfluenceUI() {
		float totalHpPercentageOnDefenderSide = this.GetTotalHpPercentageOnDefenderSide ();
		// The bar is 194 units wide at full share, so 0.5 gives 97. The small floor avoids a zero
		// scale.
		float num = Mathf.Max (194f * totalHpPercentageOnDefenderSide, 0.001f);
		this.ao.influenceBarSprite.transform.localScale = new Vector3 (num, 6f, 1f);
	}

	/// <summary>
	/// Each alive non-VIP character on both sides gains one point every fps × seconds(Rsp) /
	/// skillLimit frames, at least 1, until its execution count reaches the maximum. Example: 60 ×
	/// 10 / 4 gives every 150 frames. skillLimit must be nonzero.
	/// </summary>
	private void UpdateArenaSkillPoint() {
		if (!go.arenaSkillPoint) {
			return;
		}
		List<Defender> list = new List<Defender> ();
		foreach (Defender current in this.defenders) {
			if (current.isAlive) {
				if (!current.isVip) {
					list.Add (current);
				}
			}
		}
		foreach (Defender opponent in this.opponents) {
			if (opponent.isAlive) {
				if (!opponent.isVip) {
					list.Add (opponent);
				}
			}
		}
		foreach (Defender current2 in list) {
			int num				= go.arenaParamData.arenaFramesPerSecond;
			int second			= go.arenaParamData.arenaParam_SpPointArrange.GetSecond (current2.Rsp);
			num					*= second;

			int num2 			= num / current2.skillLimit;
			if (num2 <= 0) {
				num2 			= 1;
			}
			// The interval is tested against the remaining time, so the point schedule follows the
			// countdown.
			if (this.arenaTime % num2 == 0 && current2.skillExecCount < go.arenaParamData.arenaMaxSkillExecCount) {
				current2.AddSkillPoint (1);
			}
		}
	}

	/// <summary>
	/// The loops stop at the first alive non-VIP, so each count is 0 or 1. No opponent left means a
	/// win, even if the defenders are gone too. At time zero, a defender HP share of at least 0.5
	/// wins, so exactly 0.5 counts as a win.
	/// </summary>
	private void CheckGameStatusArena() {
		if (this.phase == Manager.Phase.Game && !isPause) {
			Manager.ResultType resultType 	= Manager.ResultType.None;

			int aliveDefenders = 0;
			foreach (Defender current in this.defenders) {
				if (current.isAlive) {
					if (!current.isVip) {
						aliveDefenders++;
						break;
					}
				}
			}

			int aliveOpponents = 0;
			foreach (Defender opponent in this.opponents) {
				if (opponent.isAlive) {
					if (!opponent.isVip) {
						aliveOpponents++;
						break;
					}
				}
			}
			bool hasDefender = aliveDefenders > 0;
			bool hasOpponent = aliveOpponents > 0;
			if (!hasOpponent) {
				resultType	= Manager.ResultType.Win;
			} else if (!hasDefender && hasOpponent) {
				resultType	= Manager.ResultType.Lose;
			} else {
				if (this.arenaTime == 0) {
					float totalHpPercentageOnDefenderSide	= this.GetTotalHpPercentageOnDefenderSide ();
					resultType			= ((totalHpPercentageOnDefenderSide >= 0.5f) ? Manager.ResultType.Win : Manager.ResultType.Lose);
				}
			}
			if (resultType != Manager.ResultType.None) {
				this.ResultArena(resultType == Manager.ResultType.Win);
			}
		}
	}

	/// <summary>
	/// Sends reflected damage back through the main attack path with isReflect set and zero damage
	/// not allowed, and returns the damage actually dealt.
	/// </summary>
	private int AttackOpponentReflect(Defender attackChara, Defender damageChara, int damage, SkillAttack redlectedSkill, int hitIndex, bool showPopup) {
		AttackHit attackHit = new AttackHit (damage, false);
		Manager.AttackResult attackResult = this.AttackOpponent (attackChara, damageChara, attackHit, redlectedSkill, hitIndex, showPopup, true, SkillEffect.AutoType.None);
		return attackResult.damage;
	}

	private Manager.AttackResult AttackOpponent(Defender attackChara, Defender damageChara, int damage, SkillAttack skillAttack = null, int hitIndex = 0, bool showPopup = true, bool isReflect = false, SkillEffect.AutoType isAuto = SkillEffect.AutoType.None, bool allowZeroDamage = false) {
		AttackHit attackHit = new AttackHit (damage, allowZeroDamage);
		return this.AttackOpponent (attackChara, damageChara, attackHit, skillAttack, hitIndex, showPopup, isReflect, isAuto);
	}

	/// <summary>
	/// The HP from before the hit is saved so that revival can require that the character was alive
	/// before this damage.
	/// </summary>
	private void DamageOpponent(Defender defender, int damage, Manager.DamageCause cause, SkillEffect.AutoType isAuto = SkillEffect.AutoType.None) {
		int hp = defender.hp;
		if (defender.isNoDamage) {
			damage = 0;
		}
		damage = defender.ApplyReduceDamage (damage, cause);
		defender.hp = Mathf.Max (defender.hp - damage, 0);
		if (defender.deckIcon != null) {
			defender.deckIcon.shakeVelocity.x += 70f;
		}
		this.go.PlaySe ("damage_physical");
		bool flag = defender.deckIcon && defender.deckIcon.isFront;
		if (flag) {
			this.CreateBoundLabel (defender.transform.localPosition, damage.ToString (), this.poisonColor, Dir16.Up, this.GetDamageScale (damage), RiseLabel.ScaleType.Normal);
			if (cause == Manager.DamageCause.SkillPoison) {
				this.CreateCharaAnimEffect (defender.mapEffectPosition, 5040, "Progress", 50f);
			} else if (cause == Manager.DamageCause.MapAttrPoison) {
				this.CreateCharaAnimEffect (defender.mapEffectPosition, 5049, 50f);
			}
			// This counts displayed hits by one each, not by the damage amount, and only while the
			// icon is in front.
			defender.damageAmount++;
			defender.SetShakeVelocity (new Vector2 ((float)this.go.playerParamInfo.shakePower, 0f));
		}
		if (!defender.isAlive) {
			int minimumRequiredHp;
			int invincibleFrame;
			// Short-circuiting means CommandRessurect is only consulted while escapeFromDeathCount
			// is 0. Each character can therefore escape death once, after which it dies.
			if (hp > 0 && defender.escapeFromDeathCount < 1 && LimitedAuraExecute.CommandRessurect (defender.limitedAuraAssists, out minimumRequiredHp, out invincibleFrame)) {
				defender.escapeFromDeathCount++;
				this.LimitedAuraRessurect (defender, minimumRequiredHp, invincibleFrame, isAuto);
			} else {
				this.DieOpponent (defender);
			}
		}
	}

	/// <summary>
	/// Removes the character through ExitDefender, then resets its enter and exit frames and drops
	/// its active skill effects, so no status carries past death.
	/// </summary>
	private void DieOpponent(Defender defender) {
		this.quakePower += 1f;
		this.CreateCharaAnimEffect (defender.mapCharaPosition, 5013, 50f);
		this.AddGion (defender, 5019, Color.white, 1f);
		this.go.PlaySe ("character_down");
		this.ExitDefender (defender);
		defender.enterFrame = 0;
		defender.exitFrame = EffectCutInFrame;
		defender.skillEffects.Clear ();
	}
}
