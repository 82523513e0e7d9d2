/*
 * Drives each attacker's per-frame decisions and movement, and handles defender deployment and
 * aura bookkeeping, inside the partial Manager. AttackerAI picks a behaviour from the attacker's
 * aiType, which is forced to Target while hate is on, and returns an aim vector. The escape and
 * exit branches each follow the same pattern: a research step that updates followTarget, a create
 * step that builds a navigation path only when none exists, and a step that turns the current path
 * node into a vector. MoveAttacker separately turns velocity plus a self move vector into an
 * actual step, resolving overlaps with living characters before map collision. Attacks go through
 * AttackerStartAttack, which either plays a skill through PlayShortcutSkill or switches the
 * attacker to the Attack phase.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Manager : MonoBehaviour {

	///////////////////////////////////////////////////////////////////
	void ResearchAttackerFollowCondAI(Attacker attacker) {
		var defender = attacker.followTarget as Defender;
		if (defender == null) {
			return;
		}
		//リーダーが死んだらリセット
		if (defender.isAlive == false || attacker.isHate) {
			attacker.followTarget = null;
			attacker.ResetNavigation(null);
			return;
		}
		if (defender.isOnMap == false) {
			//未出撃の場合
			int slotIndex = (defender.deckIcon.slotIndex + 3) % 6;
			var deckIcon = GetDeckIcon(Mathf.Clamp(slotIndex, 0, 5));
			if (deckIcon != null) {
				// targetChara is moved along only when it was that same off-map defender, so an
				// unrelated attack target is kept.
				if (attacker.targetChara == defender) {
					attacker.targetChara = deckIcon.defender;
				}
				attacker.followTarget = deckIcon.defender;
			}
		}
	}
	/// <summary>
	/// Returns a flee vector. With no path yet, it asks CreateAttackerNaviEscapeAI for one. When
	/// that returns false, aimVector holds either the straight line to the escape zone or, if no
	/// route exists, the direction away from followTarget. With no followTarget, that fallback is
	/// zero.
	/// </summary>
	Vector2 AttackerNavigationEscapeAI(Attacker attacker, Chara nearestDefender) {
		// 移動ベクトルを算出する
		ResearchAttackerFollowNaviEscapeAI(attacker, nearestDefender);
		Vector2 moveVector = attacker.followTarget == null ? Vector2.zero : (attacker.followTarget.mapPosition - attacker.mapPosition);

		//現在位置から逃げる方向へナビゲーションを作って移動させる
		Vector2 aimVector = -moveVector;
		if (attacker.CurrentNavigationPath == null && CreateAttackerNaviEscapeAI(attacker, aliveDefenders, ref aimVector) == false) {
			//移動ベクトルが算出できないので逃げる
			return aimVector;
		}
		// Also reached when a route was found but was too short to store, which leaves the path
		// null; the away-from-target vector is used then.
		if (attacker.CurrentNavigationPath == null) {
			//移動ベクトルが算出できないので逃げる
			return aimVector;
		}
		aimVector = GetAttackerAimVectorNaviEscapeAI(attacker);
		return aimVector;
	}
	/// <summary>
	/// Chooses whom to flee from. The first call locks onto the nearest character, builds the
	/// internal wall and stamps escapeFrame. Later calls re-evaluate only when the frames since
	/// escapeFrame are a multiple of 180, such as 180 or 360, and they reset navigation only if the
	/// nearest character changed.
	/// </summary>
	void ResearchAttackerFollowNaviEscapeAI(Attacker attacker, Chara nearestChara) {

		// 目標とするリーダーが設定されていない場合は、
		if (attacker.followTarget == null) {
			if (nearestChara == null) {
				return;
			}
			// 内部ウォールを作る
			CreateInternalWall(attacker);
			attacker.escapeFrame = attacker.frame;
			attacker.followTarget = nearestChara;
			return;
		}

		if (attacker.followTarget.isAlive == false) {
			//リーダーが死んだらリセット
			attacker.followTarget = null;
			attacker.ResetNavigation(null);
			return;
		}
		//リーダー位置を更新する
		if ((attacker.frame - attacker.escapeFrame) % 180 != 0) {
			//３秒に一回更新する
			return;
		}
		//内部ウォールを作る
		CreateInternalWall(attacker);
		if (attacker.followTarget != nearestChara) {
			attacker.followTarget = nearestChara;
			attacker.ResetNavigation(null);
		}
	}
	/// <summary>
	/// Finds the nearest escape zone, honouring attacker.internalWall. Returns false when the
	/// caller should use aimVector directly: either the zone is reachable in a straight line
	/// (aimVector is overwritten to point at it) or no route exists (aimVector is left unchanged).
	/// Returns true when a route was found; only routes of more than two nodes are stored, and
	/// shorter ones clear the path.
	/// </summary>
	bool CreateAttackerNaviEscapeAI(Attacker attacker, List<Defender> targets, ref Vector2 aimVector) {
		IVector2 pos = GetNearestEscapeZone(attacker.mapPosition, attacker.internalWall);
		Vector2 vPos = Map.ToPosition(pos);
		if (inctance.map.navi.IsMovableNavigationDirect(attacker.mapPosition, vPos)) {
			aimVector = vPos - attacker.mapPosition;
			return false;
		}
		bool isExit = inctance.map.navi.FindNavigationRoute(attacker.mapPosition, vPos);
		if (isExit == false) {
			return false;
		}
		if (inctance.map.navi.path.Count > 2) {
			attacker.SetNavigation(inctance.map.navi.path, null);
		} else {
			attacker.ResetNavigation(null);
		}
		return true;
	}
	/// <summary>
	/// Advances the path from the attacker's integer tile, then aims at the current node. Zero
	/// means the path has no node left.
	/// </summary>
	Vector2 GetAttackerAimVectorNaviEscapeAI(Attacker attacker) {
		if (attacker.CurrentNavigationNode != null) {
			IVector2 mapPos = Map.ToIntPosition(attacker.mapPosition);
			attacker.UpdateNavigation(mapPos.x, mapPos.y);
		}
		if (attacker.CurrentNavigationNode != null) {
			var aimVector = Map.ToPosition(new IVector2(attacker.CurrentNavigationNode.x, attacker.CurrentNavigationNode.y)) - attacker.mapPosition;
			return aimVector;
		}
		return Vector2.zero;
	}
	/// <summary>
	/// Exit-seeking chase used when the map's marutai is Goal. The order matters: the create step
	/// builds a path only when research has left none, and the update step may switch to chasing a
	/// visible defender.
	/// </summary>
	Vector2 AttackerNavigationExitAI(Attacker attacker) {
		// ナビゲーションを検索する
		ResearchAttackerFollowNaviExitAI(attacker);

		// ナビゲーションをつくる
		CreateAttackerNaviExitAI(attacker);

		// ナビゲーションを更新する
		return UpdateAttackerNaviExitAI(attacker);
	}
	/// <summary>
	/// Drops followTarget when it has died or, checked only every SEARCH_INTERVAL frames, when its
	/// squared distance exceeds SQR_VIEW_RANGE. Both sides stay squared, so no square root is
	/// needed.
	/// </summary>
	void ResearchAttackerFollowNaviExitAI(Attacker attacker) {
		if (attacker.followTarget == null) {
			//攻撃する対象がいない
			return;
		}
		if (attacker.followTarget.isAlive == false) {
			//リーダーが死んだらリセット
			attacker.followTarget = null;
			attacker.ResetNavigation(null);
			return;
		}
		//リーダー位置を更新する
		if ((attacker.frame % go.Valtevik.DEF.SEARCH_INTERVAL) != 0) {
			return;
		}
		//攻撃する対象が視野の範囲かどうか調べる
		var lengthVector = attacker.followTarget.mapPosition - attacker.mapPosition;
		var sqrLength = lengthVector.SqrMagnitude();
		if (go.Valtevik.DEF.SQR_VIEW_RANGE < sqrLength) {
			attacker.followTarget = null;
			attacker.ResetNavigation(null);
		}
	}
	/// <summary>
	/// Builds a path to the nearest exit only when none exists. When the exit is reachable in a
	/// straight line, or no route exists, nothing is stored and GetAttackerAimVectorNaviExitAI
	/// walks straight instead.
	/// </summary>
	void CreateAttackerNaviExitAI(Attacker attacker) {
		if (attacker.CurrentNavigationPath != null) {
			return;
		}
		//近い出口を見つける
		IVector2 pos = GetNearestExitWithoutPushCorner(attacker.mapPosition, 2000);
		Vector2 vPos = Map.ToPosition(pos);
		if (inctance.map.navi.IsMovableNavigationDirect(attacker.mapPosition, vPos)) {
			//直線移動できる
			return;
		}
		bool isExit = inctance.map.navi.FindNavigationRoute(attacker.mapPosition, vPos);
		if (isExit == false) {
			return;
		}
		if (inctance.map.navi.path.Count > 2) {
			attacker.SetNavigation(inctance.map.navi.path, null);
		} else {
			attacker.ResetNavigation(null);
		}
	}
	Vector2 UpdateAttackerNaviExitAI(Attacker attacker) {
		//移動する方向を取得する
		var aimVector = GetAttackerAimVectorNaviExitAI(attacker);
		//移動先にDefenderがある（かつ見える）場合を探す
		return SearchAttackerNaviExitAI(attacker, aimVector);
	}
	/// <summary>
	/// Without a path, aims straight at followTarget if one is set, otherwise at the nearest exit.
	/// With a path, advances it from the current tile and aims at the current node, returning zero
	/// once the nodes run out.
	/// </summary>
	Vector2 GetAttackerAimVectorNaviExitAI(Attacker attacker) {
		if (attacker.CurrentNavigationPath == null) {
			Vector2 vPos = Vector2.zero;
			if (attacker.followTarget != null) {
				//リーダーがいる場合はリーダーの位置へまっすぐ歩いて行く
				vPos = attacker.followTarget.mapPosition;
			} else {
				//出口の位置へまっすぐ歩いて行く
				IVector2 pos = GetNearestExitWithoutCorner(attacker.mapPosition, 2000);
				vPos = Map.ToPosition(pos);
			}
			return vPos - attacker.mapPosition;
		}
		if (attacker.CurrentNavigationNode != null) {
			IVector2 mapPos = Map.ToIntPosition(attacker.mapPosition);
			attacker.UpdateNavigation(mapPos.x, mapPos.y);
		}
		if (attacker.CurrentNavigationNode != null) {
			var aimVector = Map.ToPosition(new IVector2(attacker.CurrentNavigationNode.x, attacker.CurrentNavigationNode.y)) - attacker.mapPosition;
			return aimVector;
		}
		return Vector2.zero;
	}
	/// <summary>
	/// Every SEARCH_INTERVAL frames, looks for the closest non-VIP defender inside SQR_VIEW_RANGE
	/// whose direction is off the current heading by a scaled angle outside the DEG_MIN_TARGET to
	/// DEG_MAX_TARGET window. A zero aim vector skips the search.
	/// </summary>
	Vector2 SearchAttackerNaviExitAI(Attacker attacker, Vector2 aimVector) {
		if (aimVector == Vector2.zero) {
			return aimVector;
		}
		if ((attacker.frame % go.Valtevik.DEF.SEARCH_INTERVAL) != 0) {
			return aimVector;
		}
		//SEARCH_INTERVALフレーム毎に視野範囲かどうか調べる
		Defender target = null;
		// Starting at the view range and shrinking to each accepted squared distance makes the
		// last accepted defender the closest one that passes the angle test.
		float sqrDist = go.Valtevik.DEF.SQR_VIEW_RANGE;
		foreach (var defender in this.aliveDefenders) {
			if (defender.isVip) {
				continue;
			}
			var lengthVector = defender.mapPosition - attacker.mapPosition;
			var sqrLength = lengthVector.SqrMagnitude();
			if (sqrLength < go.Valtevik.DEF.SQR_VIEW_RANGE) {
				if (sqrLength < sqrDist) {
					//目標とのベクトルを算出
					var vector = defender.mapPosition - attacker.mapPosition;
					// The angle between heading and target is 0 to 180 degrees, scaled so that 360
					// would be 65535. For example, 90 degrees gives 16383.
					float rad = Mathf.Acos(Vector2.Dot(aimVector, vector) / (aimVector.magnitude * vector.magnitude));
					float deg = rad * Mathf.Rad2Deg;
					int deg2 = (int)(deg / 360 * 65535) & 65535;
					if (deg2 < go.Valtevik.DEF.DEG_MIN_TARGET || go.Valtevik.DEF.DEG_MAX_TARGET < deg2) {
						sqrDist = sqrLength;
						target = defender;
					}
				}
			}
		}
		// A found defender becomes followTarget, and the navigation overload that takes a defender
		// is run for it. The aim is then recomputed from the updated state, so this frame already
		// uses it.
		if (target != null) {
			attacker.followTarget = target;
			AttackerNavigationAI(attacker, target);
			return GetAttackerAimVectorNaviExitAI(attacker);
		}

		return aimVector;
	}
	/// <summary>
	/// Returns this frame's aim vector; zero means no wish to move. nearestDefender comes from
	/// GetNearestDefender unless hate supplies hateTarget. Hate also forces the Target behaviour,
	/// with marutai ignored.
	/// </summary>
	Vector2 AttackerAI(Attacker attacker) {
		Vector2 vAim = Vector2.zero;

		Defender nearestDefender = GetNearestDefender(attacker.mapPosition, 2000, true, true);
		if (attacker.isHate && attacker.hateTarget != null) {
			nearestDefender = attacker.hateTarget;
		}
		var effectedAiType = attacker.aiType;
		if (attacker.isHate) {
			effectedAiType = Attacker.AiType.Target;
		}
		switch (effectedAiType) {
		case Attacker.AiType.Stay: //待機
			// Stay never moves. It clears any targetChara other than the nearest defender, and it
			// starts an attack only when the nearest defender is inside RangeDistance on an attack
			// frame.
			if (attacker.targetChara != null && attacker.targetChara != nearestDefender) {
				attacker.targetChara = null;
			}
			if (nearestDefender != null) {
				var toNearestDefender = nearestDefender.mapPosition - attacker.mapPosition;
				if (toNearestDefender.magnitude < attacker.RangeDistance) {
					//目標が攻撃範囲に入ったら
					if (attacker.IsAttackFrame) {
						attacker.targetChara = nearestDefender;
						AttackerStartAttack(attacker, false);
					}
				}
			}
			break;
		case Attacker.AiType.ForceTarget: //追撃
		case Attacker.AiType.Weaken:
		case Attacker.AiType.LowMaxHp:
		case Attacker.AiType.Random:
		case Attacker.AiType.KillingHealer:
		case Attacker.AiType.KillingWizard:
		case Attacker.AiType.KillingLoad:
		case Attacker.AiType.KillingTanker:
		case Attacker.AiType.KillingFighter:
		case Attacker.AiType.KillingSniper:
		case Attacker.AiType.HighHp:
		case Attacker.AiType.DispelNoDamage:
		case Attacker.AiType.DispelParamDown:
		case Attacker.AiType.DispelParamUp:
			vAim = AttackerNavigationAI(attacker, effectedAiType);
			break;
		case Attacker.AiType.Target:
			var marutai = map.marutai;
			if (attacker.isHate) {
				//haveかforce_targetにヘイト情報がついた場合は、まるたい情報を無視して攻撃する
				marutai = MapInfo.Marutai.None;
			}
			if (marutai == MapInfo.Marutai.None) {
				//通常追撃
				vAim = AttackerNavigationAI(attacker, effectedAiType);
			} else if (marutai == MapInfo.Marutai.Goal) {
				//出口追撃（出口へ向かう）
				//移動先にDefenderがある（かつ見える）場合を探す
				vAim = AttackerNavigationExitAI(attacker);
			} else if (marutai == MapInfo.Marutai.Vip) {
				//VIP追撃
				vAim = AttackerNavigationAI(attacker, GetNearestVipDefender(attacker));
			} else if (marutai == MapInfo.Marutai.Leader) {
				//リーダー追撃
				if (leader.isOnMap) {
					// Leader pursuit aims straight at the leader, with no navigation. If the
					// leader is off the map and no defender is near, vAim stays zero.
					vAim = leader.mapPosition - attacker.mapPosition;
				} else if (nearestDefender != null) {
					//リーダーが出撃していない場合は、距離的に近い相手へ向かう
					vAim = nearestDefender.mapPosition - attacker.mapPosition;
				}
			}
			break;
		// Keeps its distance. Once the target is inside RangeDistance, the attacker backs away,
		// flagged by isMoveBack so that MoveAttacker does not turn it. It attacks only on the
		// frame it enters range, which isDefenderInRange tracks. Outside range, it approaches
		// straight or along a path to the target.
		case Attacker.AiType.Distance: //ナビゲーション
			//目標と違う場合はキャンセル
			if (nearestDefender != attacker.CurrentNavigationTarget) {
				attacker.ResetNavigation(null);
			}
			if (nearestDefender != null) {
				vAim = nearestDefender.mapPosition - attacker.mapPosition;
				if (vAim.magnitude < attacker.RangeDistance) {
					//目標が攻撃範囲に入ったら
					attacker.isMoveBack = true;
					vAim = -vAim;
					// If IsAttackFrame is false on the entering frame, isDefenderInRange is still
					// set. No attack then happens until the defender leaves range and enters it
					// again.
					if (attacker.isDefenderInRange == false) {
						//対象がRangeDistanceの範囲内に入って一回だけ攻撃する
						if (attacker.IsAttackFrame) {
							attacker.targetChara = nearestDefender;
							AttackerStartAttack(attacker, false);
						}
					}
					attacker.isDefenderInRange = true;
				} else {
					//目標が攻撃範囲外の間（RangeDistanceに入るために近づいてくる期間）はナビゲーションで移動
					if (inctance.map.navi.IsMovableNavigationDirect(attacker.mapPosition, nearestDefender.mapPosition)) {
						//直接移動できる場合はそのまま進む
					} else {
						//目標地点までのナビゲーションを確立する
						bool isExit = inctance.map.navi.FindNavigationRoute(attacker.mapPosition, nearestDefender.mapPosition);
						if (isExit == true) {
							if (inctance.map.navi.path.Count > 2) {
								attacker.SetNavigation(inctance.map.navi.path, nearestDefender);
							} else {
								attacker.ResetNavigation(null);
							}
						}
					}
					// vAim keeps the straight-line vector unless a path exists and still has a
					// node.
					if (attacker.CurrentNavigationPath != null) {
						if (attacker.CurrentNavigationNode != null) {
							IVector2 mapPos = Map.ToIntPosition(attacker.mapPosition);
							attacker.UpdateNavigation(mapPos.x, mapPos.y);
						}
						if (attacker.CurrentNavigationNode != null) {
							var aimVector = Map.ToPosition(new IVector2(attacker.CurrentNavigationNode.x, attacker.CurrentNavigationNode.y)) - attacker.mapPosition;
							vAim = aimVector;
						}
					}
					attacker.isDefenderInRange = false;
				}
			} else {
				attacker.isDefenderInRange = false;
			}
			break;
		case Attacker.AiType.Escape:
			vAim = AttackerNavigationEscapeAI(attacker, nearestDefender);
			break;
		}
		return vAim;
	}
	/// <summary>
	/// Picks whom to hit during VIP pursuit. If the VIP is outside attack range, the VIP itself is
	/// returned. Otherwise the method prefers a living non-VIP defender that is in range, closer
	/// than the VIP, and outside the VIP angle window relative to the VIP direction; the closest
	/// such defender wins.
	/// </summary>
	Defender GetNearestVipDefender(Attacker attacker) {
		var aimVector = vip.mapPosition - attacker.mapPosition;
		var sqrDist = aimVector.SqrMagnitude();
		if (sqrDist >= attacker.SqrRangeDistance) {
			//そもそもVipが攻撃範囲に居ない
			return vip;
		}
		Defender target = vip;
		foreach (Defender defender in this.aliveDefenders) {
			if (defender.isVip) {
				continue;
			}
			if (defender.isAlive == false) {
				continue;
			}
			var lengthVector = defender.mapPosition - attacker.mapPosition;
			var sqrLength = lengthVector.SqrMagnitude();
			if (sqrLength >= attacker.SqrRangeDistance) {
				continue;
			}
			if (sqrLength < sqrDist) {
				//目標とのベクトルを算出
				var vector = defender.mapPosition - attacker.mapPosition;
				float rad = Mathf.Acos(Vector2.Dot(aimVector, vector) / (aimVector.magnitude * vector.magnitude));
				float deg = rad * Mathf.Rad2Deg;
				int deg2 = (int)(deg / 360 * 65535) & 65535;
				if (deg2 < go.Valtevik.VIP.DEG_MIN_TARGET || go.Valtevik.VIP.DEG_MAX_TARGET < deg2) {
					sqrDist = sqrLength;
					target = defender;
				}
			}
		}
		return target;
	}
	// Attackerが攻撃を開始する
	void AttackerStartAttack(Attacker attacker, bool isLockOn) {
		// A disabled attacker only loses targetChara and returns before the counters below are
		// reset, so its action count is not incremented.
		if (attacker.isDisableState) {
			//デバフがかかっている場合はスキルをキャンセルする
			attacker.targetChara = null;
			return;
		} else {
			// Skills are used only when the action type is Skill and skills are not sealed;
			// otherwise a plain Attack phase starts.
			if (attacker.actionType == AIPattern.AIAction.Type.Skill && attacker.isSkillSeal == false) {
				PlayShortcutSkill(attacker, attacker.actionSkill, GetSkillTargets);
				attacker.OnSkill();
			} else {
				attacker.ChangePhase(Chara.Phase.Attack);
			}
		}
		// Every started attack clears followTarget, resets the hit, additional-attack and
		// attack-frame counters, and stops movement.
		attacker.IncrementActionCount();
		attacker.followTarget = null;
		attacker.hitCount = 0;
		attacker.additionalAttackCount = 0;
		attacker.isLockOn = isLockOn;
		attacker.AttackFrame = 0;
		attacker.isMoving = false;
	}
	/// <summary>
	/// Sets up a one-character skill. When SetAISkillPosition yields null, it returns false with
	/// skillTarget left null. Otherwise it stores the skill and caster, resets coop and cut-in
	/// state, and plays the cut-in sound. It then moves the manager to CutIn for a boss with a
	/// cut-in texture, or straight to Effect otherwise.
	/// </summary>
	bool PlayShortcutSkill(Attacker chara, Skill skill, System.Func<Chara,Skill, List<SkillTarget>> targetFunc) {
		//移動の有無、移動先、技の範囲にいるキャラを確定する
		this.skillTarget = SetAISkillPosition(chara.mapPosition, chara, skill);
		if (this.skillTarget == null) {
			return false;
		}

		LimitedAuraExecute.SetCommandSkillParam();
		_skill = skill;
		_skillChara = chara;
		skillCoopCharas.Clear();
		skillCoopCharas.Add(chara);
		_skillCoop = 1;
		confirmSkillCharaNameLabel.text = chara.nameJP;
		cutIn2.isOn = true;
		cutIn2.frame = -1;
		cutInFrame = 0;
		cutInSkillCombo = null;
		go.PlaySe("special_cutin");
		if (chara.isBoss == true && bossCutinTexture != null) {
			//ボスキャラの場合はカットインを表示
			cutIn2.isShortCut = false;
			cutIn2.SetCharaTexture(bossCutinTexture as Texture2D, _skill.nameJP, _skillChara, _isDoubleSkill);
			ChangePhase(Phase.CutIn);
			return true;
		} else {
			//カットインを表示しない
			cutIn2.isShortCut = true;
			cutIn2.isDispAllWords = false;
			cutIn2.SetChara(_skill.nameJP, _skillChara, _isDoubleSkill);
			StartPhaseEffect();
			ChangePhase(Phase.Effect);
			return true;
		}
	}
	
	void ExitDefender(Defender defender) {
		defender.isOnMap = false;
	}
	// Defenderを出撃させる
	void EnterDefender(Defender enterDefender, Defender srcDefender) {
		enterDefender.isOnMap = true;
		enterDefender.isVisible = true;
		enterDefender.ChangePhase(Chara.Phase.Idle);
		// isOnMap was just set, so this is always true here.
		enterDefender.isCreateLimitedAuraEffectInField = enterDefender.isOnMap;
		if (srcDefender == null) {
			//デッキをタップしていない場合は、ランダムな位置から現れる
			enterDefender.mapPosition = Map.ToPosition(map.deployFloors[Rnd.Range(0, map.deployFloors.Length)]);
			enterDefender.dir = Dir16.Down;
			//AIの行動開始
			enterDefender.actionStat = Defender.ActionStat.Stop;
			enterDefender.actionFrame = 0;
			enterDefender.targetAttacker = null;
		} else {
			//デッキをタップした場合
			enterDefender.mapPosition = srcDefender.mapPosition;
			enterDefender.dir = srcDefender.dir;
			//AIの行動開始
			enterDefender.actionStat = Defender.ActionStat.Stop;//できれば"Move"から再開させたいが、突進状態だったりが古くなるため
			enterDefender.actionFrame = 0;
			enterDefender.aimChara = null;
			enterDefender.targetAttacker = null;
		}
	}
	// Defenderを出撃させる（配置方向向き出撃）
	void EnterDefenderForward(Defender enterDefender) {
		enterDefender.isOnMap = true;
		enterDefender.isVisible = true;
		enterDefender.ChangePhase(Chara.Phase.Idle);
		enterDefender.isCreateLimitedAuraEffectInField = enterDefender.isOnMap;
		int deployIndex = enterDefender.deckIcon.slotIndex;
		// Slots 3 to 5 share floors with slots 0 to 2; for example, slot 4 uses floor 1.
		if (deployIndex >= 3) {
			deployIndex -= 3;
		}
		enterDefender.mapPosition = Map.ToPosition(map.deployFloors[deployIndex]);
		enterDefender.dir = Dirf.WayToDir16(map.deployWays[deployIndex]);
		//AIの行動開始
		enterDefender.actionStat = Defender.ActionStat.Stop;
		enterDefender.actionFrame = 0;
		enterDefender.targetAttacker = null;
	}

	// モンスターを移動させる
	bool MoveAttacker(Attacker attacker, Vector2 selfMoveVector, Vector2 aimVector) {
		//移動ベクトル
		Vector2 velocity = attacker.velocity;
		if (attacker.isDisableState) {
			//行動不能の場合は移動方向に自分の移動速度を加味しない
		} else {
			//自身の移動速度
			velocity += selfMoveVector;
		}
		//相手チャラ単位の衝突判定
		List<Chara> charas = new List<Chara>();
		foreach (var defender in this.aliveDefenders) {
			charas.Add(defender);
		}
		foreach (var eachAttacker in attackers) {
			if (eachAttacker.hp <= 0) {
				continue;
			}
			if (attacker == eachAttacker) {
				continue;
			}
			charas.Add(eachAttacker);
		}
		foreach (Chara chara in charas) {
			if (chara.hp <= 0) {
				continue;
			}
			// Collision is tested at the predicted position, not the current one.
			var distVect = chara.mapPosition - (attacker.mapPosition + velocity);
			var dist = distVect.magnitude;
			var totalRadius = attacker.radius + chara.radius;
			if (dist < totalRadius) {
				var nVect = distVect.normalized;
				var tVect = new Vector2(nVect.y, -nVect.x);
				var spd1 = Vector2.Dot(nVect, velocity);
				var spd2 = Vector2.Dot(tVect, velocity);
				// The normal component is reduced by the overlap, and the whole result is halved.
				// Example: velocity (2,0) toward a character 8 away, with radii summing to 10,
				// gives spd1 = 2 - 2 = 0 and spd2 = 0, so the attacker stops.
				spd1 -= totalRadius - dist;
				velocity = 0.5f * (spd1 * nVect + spd2 * tVect);
				// Touching a defender also makes it the attacker's targetChara.
				if (chara.isDefender) {
					attacker.targetChara = chara as Defender;
				}
			}
		}
		//マップとの衝突判定
		velocity = map.MoveCircle(attacker.mapPosition, velocity, attacker.radius);
		//移動量を保存
		attacker.move = velocity;
		//移動
		if (velocity != Vector2.zero) {
			// Facing follows aimVector except while backing away, when the previous facing is
			// kept.
			if (attacker.isMoveBack == false && aimVector != Vector2.zero) {
				attacker.dir = Dirf.GetDir16(aimVector);
			}
			attacker.mapPosition += velocity;
			//表示物事の移動進捗をトリガーに判定する物の移動処理をここでする
			if (velocity.magnitude > 1f && (attacker.frame & 0x7FFFFFFF) % 12 == 0) {//絶対値的
				//移動エフェクトを発生
				CreateMoveEffect(attacker.mapCharaPosition);
			}
			if ((attacker.frame & 0x7FFFFFFF) % 12 == 6) {//絶対値的
				//遅い時用移動エフェクトを発生
				CreateSlowMoveEffect(attacker.mapCharaPosition);
			}
			if (attacker.isDestroyObject == false) {
				//オブジェクト破壊を起こしていない場合はここで移動中フラグを立てておく
				//敵単位の衝突判定後に上書き可能
				attacker.isMoving = true;
			}
			return true;
		} else {
			//移動しなかった
			return false;
		}
	}
	// 指定のマップチップが移動可能なチップかどうかを調べる
	bool isMapMovable(IVector2 position) {
		var mapchip = map.GetMap(position);
		if (Map.isHit(mapchip)) {
			return false;
		}
		//一部のオブジェクトもブロック
		if (GetWall(position) != null) {
			return false;
		}
		return true;
	}
	// 味方の計算
	void FixedUpdatePreDefenders(List<Defender> defenders) {
		if (phase == Phase.Game) {
			//limitedAuraAssistParamのリセット
			foreach (var defender in defenders) {
				defender.limitedAuraAssistParam.Reset();
				defender.rangeDefenders.Clear();
				defender.isInParamUpRange = false;
				defender.limitedAuraIconParam = (LimitedAuraBase.Param)(-1);
			}
			/**範囲内にいる「isLimitedAuraTarget == true」キャラを登録する*/
			foreach (var defender in defenders) {
				// Off-map defenders forget both lists, so after redeploying they announce every
				// defender in range again.
				if (defender.isOnMap == false) {
					//戦場にいない場合
					defender.rangeDefenders.Clear();
					defender.rangeDefendersBefore.Clear();
				} else {
					//戦場にいる場合
					if (defender.isAlive == false) {
						//戦闘不能の場合はlimitedで弾く
						continue;
					}
					foreach (var assistDefender in defenders) {
						if (defender == assistDefender) {
							continue;
						}
						if (assistDefender.isOnMap == false) {
							//戦場にいない場合
							continue;
						}
						//defenderにLimitedAuraAssistParamアイコンを表示させるためにリスト化する
						LimitedAuraParamUpRange(defender, assistDefender);
					}
					// An on-map defender that is not alive skipped this point and keeps
					// rangeDefendersBefore from its last living frame.
					var before = defender.rangeDefendersBefore;//前のフレーム
					var now = defender.rangeDefenders;//今のフレーム
					foreach (var rangeDefender in now) {
						//アビの範囲内にいるDefenderのみアイコン表示
						rangeDefender.isInParamUpRange = true;
						if (before.Contains(rangeDefender) == false) {
							Color color = new Color(0.5f, 1f, 1f);
							LimitedAura limitedAura = null;
							// The aura text comes from the arena or battle variant, depending on
							// isArena.
							if (isArena) {
								limitedAura = defender.GetLimitedAuraArena();
							} else {
								limitedAura = defender.GetLimitedAuraBattle();
							}
							CreateRiseLabel(rangeDefender.mapCharaPosition.FlipY() + new Vector3(0f, -80f, 0f), limitedAura.effectExplanationJP, color, 1.5f, RiseLabel.ScaleType.Normal);
						}
					}
					// Copying into the kept list, rather than assigning it, keeps before and now
					// as separate lists.
					defender.rangeDefendersBefore.Clear();
					defender.rangeDefendersBefore.AddRange(defender.rangeDefenders);
				}
			}
		}
	}
}
