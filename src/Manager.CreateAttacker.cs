/*
 * Spawns wave attackers onto the battle map, applies status diseases from skills, and settles an
 * attacker's death. PreCreateAttacker places the leading run of destroy-object waves from
 * waveList. CreateAttacker first consumes command entries (wait-all, wait-wave, infinity begin and
 * end, frame waits) and then spawns the wave each entrance id is facing. Both share
 * attackerCreateCounts per entrance, attackerCreateCount overall, waveCreateCount per wave, and
 * the destroyObjects records, which DieAttacker marks dead so later pre-creation skips those
 * slots. New attackers go to attackers or waitAttackers, and dead ones go to dieAttackerList.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class Manager :MonoBehaviour
{
	#region スキル異常付加
	/// <summary>
	/// Outcome of AddSkillDisease. Only Success means an effect was added to the target. Reflect
	/// means a reflect action was queued on the target instead. Resist covers a null disease, a
	/// failed roll, a VIP defender, an immune target and a duration of zero or less.
	/// </summary>
	enum AddSkillResult
	{
		Success,
		Resist,
		Reflect,
	}

	/// <summary>
	/// Tries to put one disease on charaTarget. Reflection is tried first and short-circuits
	/// everything else; otherwise a roll against skillDisease.percent decides, and then the
	/// type-specific immunity attribute. When keepSec is above 0 it replaces the skill's phase as
	/// the duration. Each successful branch adds a SkillEffect with _isAutoSkill copied from isAuto
	/// and returns at once; every other path falls to the final Resist.
	/// </summary>
	AddSkillResult AddSkillDisease(Chara charaCaster, Chara charaTarget, Skill skill, bool reflectable, SkillDisease skillDisease, SkillEffect.AutoType isAuto, int keepSec = 0)
	{
		// A missing disease is reported as Resist with no visual or sound.
		if (skillDisease == null)
		{
			return AddSkillResult.Resist;
		}

		if (reflectable)
		{
			// Tried only when reflectable. A non-null action is stored on the target rather than
			// run here, and the disease itself is then not applied at all.
			var reflectAction = TryReflectDisease(charaCaster, skill, charaTarget, isAuto);
			if (reflectAction != null)
			{
				charaTarget.reflectActions.Add(reflectAction);
				return AddSkillResult.Reflect;
			}
		}

		// 確率は最大100
		if (Rnd.Range(0, 100) < skillDisease.percent)
		{
			// Once the roll passes, VIP defenders never receive a disease, and no resist effect is
			// shown for them.
			var isTargetDefender = charaTarget.isDefender;
			if (isTargetDefender && ((Defender)charaTarget).isVip) {
				return AddSkillResult.Resist;
			}
			// Attackers always show the effect; defenders show it only when their deck icon is in
			// front.
			var isEffectFront = !isTargetDefender || ((Defender)charaTarget).deckIcon.isFront; // 退避中はエフェクトを出さない
			// Duration in frames is keepSec when positive, else skill.phase, times 60. For
			// example, keepSec 0 with phase 4 gives 240, and keepSec 2 gives 120.
			var keepFrame = (keepSec <= 0 ? skill.phase : keepSec) * 60;
			// Each type checks its own immunity attribute; an immune target gets the resist effect
			// and falls through to the final Resist.
			switch (skillDisease.type)
			{
				case SkillDisease.Type.Poison:
					if (!charaTarget.IsAttribute(Chara.AssistParam.Attribute.DisablePoison))
					{
						var damage = 0;
						// Poison damage is first reduced by the target's poison resistance;
						// interval and damagePercent pass through unchanged.
						damage = charaTarget.ApplyResistPoison(skillDisease.damage);
						var effect = new SkillEffectPoison(skill, keepFrame, skillDisease.interval, damage, skillDisease.damagePercent);
						effect._isAutoSkill = isAuto;
						charaTarget.skillEffects.Add(effect);
						if (isEffectFront)
						{
							CreateCharaAnimEffect(charaTarget.mapEffectPosition, 5040, "Make");
						}
						go.PlaySe("status_poison");
						return AddSkillResult.Success;
					}
					else
					{
						CreateResistEffect(charaTarget);
					}
					break;
				case SkillDisease.Type.Paralyze:
					if (!charaTarget.IsAttribute(Chara.AssistParam.Attribute.DisableParalysis))
					{
						// Paralysis resistance can shorten the duration; a result of 0 or less
						// becomes a resist instead of an effect.
						keepFrame = charaTarget.ApplyResistParalysis(keepFrame); // 麻痺耐性
						if (keepFrame > 0)
						{
							var effect = new SkillEffectParalyze(skill, keepFrame);
							effect._isAutoSkill = isAuto;
							charaTarget.skillEffects.Add(effect);
							if (isEffectFront)
							{
								CreateCharaAnimEffect(charaTarget.mapEffectPosition, 5042, "Make");
							}
							go.PlaySe("status_paralysis");
							return AddSkillResult.Success;
						}
						else
						{
							CreateResistEffect(charaTarget);
						}
					}
					else
					{
						CreateResistEffect(charaTarget);
					}
					break;
				case SkillDisease.Type.Curse:
					if (!charaTarget.IsAttribute(Chara.AssistParam.Attribute.DisableCurse))
					{
						var effect = new SkillEffectCurse(skill, keepFrame);
						effect._isAutoSkill = isAuto;
						charaTarget.skillEffects.Add(effect);
						if (isEffectFront)
						{
							CreateCharaAnimEffect(charaTarget.mapEffectPosition, 5041, "Make");
						}
						go.PlaySe("status_curse");
						return AddSkillResult.Success;
					}
					else
					{
						CreateResistEffect(charaTarget);
					}
					break;
				case SkillDisease.Type.Stun:
					if (!charaTarget.IsAttribute(Chara.AssistParam.Attribute.DisableStun))
					{
						// Stun length adds the caster's assistStunFrame to keepFrame before the
						// target's boost is applied; for example, 120 + 30 passes 150 in. Only a
						// positive result stuns. The effect is built from a localized label rather
						// than from the skill.
						var stunTime = charaTarget.ApplyTypeBoostStunTime(keepFrame + charaCaster.assistStunFrame); // ピンポイントブースト
						if (stunTime > 0 )
						{
							var effect = new SkillEffectStun(go.homeStringList.GetString(BattleStringEnum.Manager_Swoon), stunTime);
							effect._isAutoSkill = isAuto;
							charaTarget.skillEffects.Add(effect);
							if (isEffectFront)
							{
								CreateCharaAnimEffect(charaTarget.mapEffectPosition, 5056, "Make");
							}
							go.PlaySe("status_paralysis");
							return AddSkillResult.Success;
						}
						else
						{
							CreateResistEffect(charaTarget);
						}
					}
					else
					{
						CreateResistEffect(charaTarget);
					}
					break;
				case SkillDisease.Type.Seal:
					if (!charaTarget.IsAttribute(Chara.AssistParam.Attribute.DisableSeal))
					{
						// Seal and delayed curse add their effect silently, with no animation or
						// sound on success.
						var effect = new SkillEffectSeal(skill, keepFrame);
						effect._isAutoSkill = isAuto;
						charaTarget.skillEffects.Add(effect);
						return AddSkillResult.Success;
					}
					else
					{
						CreateResistEffect(charaTarget);
					}
					break;
				case SkillDisease.Type.DelayCurse:
					// Delayed curse shares the curse immunity attribute.
					if (!charaTarget.IsAttribute(Chara.AssistParam.Attribute.DisableCurse))
					{
						// delay is converted with the same factor of 60, so a delay of 3 gives 180
						// frames; keepFrame is passed alongside as the duration.
						var effect = new SkillEffectDelayCurse(skill, skillDisease.delay * 60, keepFrame);
						effect._isAutoSkill = isAuto;
						charaTarget.skillEffects.Add(effect);
						return AddSkillResult.Success;
					}
					else
					{
						CreateResistEffect(charaTarget);
					}
					break;
			}
		}
		else
		{
			// A failed roll shows a floating Miss label only for diseases not tied to an attack,
			// and only when the target is on the map. The label is placed 80 units below the
			// effect position before FlipY.
			if (!skillDisease.fromAttack && charaTarget.isOnMap)
			{
				CreateRiseLabel((charaTarget.mapEffectPosition + new Vector3(0.0f, -80.0f, 0.0f)).FlipY(), "Miss", charaTarget.typeColor, 2.0f, RiseLabel.ScaleType.Normal);
			}
		}

		// Reached on a failed roll, an immune target, a non-positive duration, or a disease type
		// with no case.
		return AddSkillResult.Resist;
	}

	/// <summary>
	/// Shared feedback for every immune or zero-duration outcome. The sound plays even when the
	/// target is off the map and the animation is skipped.
	/// </summary>
	private void CreateResistEffect(Chara target)
	{
		if (target.isOnMap)
		{
			CreateCharaAnimEffect(target.mapEffectPosition, 5054);
		}
		go.PlaySe(SeName.add_mission);
	}

	/// <summary>
	/// Unlike CreateResistEffect, this does not check isOnMap, and it draws the animation 90 units
	/// above the effect position.
	/// </summary>
	private void CreateReflectEffect(Chara target)
	{
		CreateCharaAnimEffect(target.mapEffectPosition + new Vector3(0.0f, 90.0f, 0.0f), 5062);
		go.PlaySe(SeName.add_mission);
	}
	#endregion

	#region 攻撃者生成
	/// <summary>
	/// Settles bookkeeping for one dead attacker. Loop attackers only update their infinity group's
	/// count. One-shot attackers also update the per-wave count, mark their destroy-object slot
	/// dead, and may notify the boss gauge and drop egg, ring and gem rewards. Passing isWait as
	/// true skips summon-friend points.
	/// </summary>
	private void DieAttacker(Attacker attacker, Chara killer, bool isWait = false)
	{
		// 無限ウェーブ以外（1度しか出ないキャラ）の場合
		if (!attacker.isLoop)
		{
			// 攻撃者数を減らす
			waveAttackerCount[attacker.wIndex]--;

			// Only a still-alive record with the same wave, entrance id and entrance index is
			// matched. Marking it dead makes PreCreateAttacker skip that slot from then on.
			var destroyData = destroyObjects.Find((BattleMilestone.DestroyObjectParam data) => { return data.Match(attacker.wIndex, attacker.enterID, attacker.enterIndex) && data.isAlive; });
			if (destroyData != null)
			{
				destroyData.isAlive = false;
			}
		}
		else
		{
			// ループキャラなら 別途ループ用の処理へ
			infinityList[attacker.wStartKey].waveAttackerCount[attacker.wIndex]--;
		}

		// 1度しか出ないキャラの場合は卵ドロップ抽選あり
		if (!attacker.isLoop)
		{
			if (attacker.isBoss)
			{
				bossGauge.OnBossDead();
			}
			// 卵ドロップ処理
			if (attacker.isDropEgg)
			{
				// A negative dropId means no egg, even when isDropEgg was set during creation.
				var dropId = attacker.unit.dropId; // ユニットマスタから
				if (dropId >= 0)
				{
					AddDropEgg(attacker.mapCharaPosition, dropId);
				}
			}
			if (attacker.dropRing > 0)
			{
				AddDropRing(attacker.mapCharaPosition, attacker.dropRing);
			}
			// A gem drops only when both the flag is set and the rarity is other than None.
			if (attacker.isDropGem && attacker.dropGemRarity != DropGem.Rarity.None)
			{
				AddDropGem(attacker.mapCharaPosition, attacker.dropGemRarity);
			}
		}

		if (!isWait)
		{
			if (IsSummonFriend)
			{
				AddSummonFriendPoint(attacker);
			}
		}

		// Every dead attacker is appended here, including loop attackers and isWait deaths.
		dieAttackerList.Add(attacker);
	}
	#endregion

	#region runnning
	/// <summary>
	/// Pre-places attackers for the waves at the head of waveList that are destroy objects. For
	/// each entrance id, the first such wave is used, and every free entrance position gets one
	/// attacker. A living destroy record supplies the stored position, and a slot whose record is
	/// dead is skipped. Attackers up to the number of positions appear at once, and later ones wait
	/// hidden. A wave leaves waveList once its entrance counter reaches its count.
	/// </summary>
	private void PreCreateAttacker()
	{
		if (waveList .Count == 0)
		{
			return;
		}

		// 次のWave内容確認
		var beforeWaves = new List<Wave>();
		var wCount = waveList.Count; // 最初にWaveの数を確定させない場合 たまたま全滅出来た時に同じ処理が２度動作し例外の原因にもなる。。。
		// Collects only the unbroken run from the front. The first wave that is not a destroy
		// object ends the scan, so destroy-object waves behind it are not pre-created here.
		for (int i = 0; i < wCount; i++)
		{
			var info = waveList[i].waveInfo;
			if (!info.isDestroyObject)
			{
				break;
			}
			beforeWaves.Add(waveList[i]);
		}

		// 事前生成のＷａｖｅがない場合
		if (beforeWaves.Count == 0)
		{
			return;
		}

		// 出現位置ごとに処理をする
		for (int enterId = 1; enterId <= attackerCreateCounts.Length; enterId++)
		{
			// EnterIdを持つWaveを判別
			int enterWaveIndex = 0;
			// Only the first pre-create wave with this entrance id is handled per pass; later
			// waves with the same id wait until it is removed.
			for (; enterWaveIndex < beforeWaves.Count; enterWaveIndex++)
			{
				if (beforeWaves[enterWaveIndex].waveInfo.enterId == enterId)
				{
					break;
				}
			}

			// The search ran to the end without a break, so no wave uses this entrance.
			if (enterWaveIndex == beforeWaves.Count)
			{
				// 一致なし
				continue;
			}

			var wave = beforeWaves[enterWaveIndex];
			var waveInfo = wave.waveInfo;

			// 進入口でな場所ならば、ランダムな進入口とする。
			var enterPositions = map.GetEnterPositions(enterId);
			// Shuffling changes which position gets index i, and that index is also what destroy
			// records store as enterIndex.
			if (isShuffleEnter)
			{
				enterPositions.Shuffle(); // 設定で軸出現に更新。あとチェックの処理に変更。
			}

			for (int i = 0; i < enterPositions.Count; ++i)
			{
				var enterPosition = enterPositions[i];
				// The footprint defaults to 1x1 when the unit's image id has no entry in
				// deformCharaInfos.
				var charaId = go.GetUnit(waveInfo.id).imageId;
				var chipSize = !go.deformCharaInfos.ContainsKey(charaId) ? new IVector2(1, 1) : go.deformCharaInfos[charaId].chipSize;

				// 出現口が外円上であるかどうか
				// そうであるならば出現口の内円方向の隣接座標へ移動する
				var isEdge = true;
				var OriginalenterPosition = enterPosition;
				// Border positions are pushed outward so the whole footprint lies beyond the
				// original cell, matching the check below, which covers x to x+width-1 and y down
				// to y-height+1. With chipSize (2,2): y 0 becomes -1 (covering -1 and -2), y 10
				// becomes 12 (covering 12 and 11), x 0 becomes -2 (covering -2 and -1), and x 10
				// becomes 11 (covering 11 and 12). Only the first matching axis, in this order, is
				// moved.
				if (enterPosition.y <= 0)
				{
					enterPosition.y = enterPosition.y - 1;
				}
				else if (enterPosition.y >= 10)
				{
					enterPosition.y = enterPosition.y + chipSize.y;
				}
				else if (enterPosition.x <= 0)
				{
					enterPosition.x = enterPosition.x - chipSize.x;
				}
				else if (enterPosition.x >= 10)
				{
					enterPosition.x = enterPosition.x + 1;
				}
				else
				{
					isEdge = false;
				}

				// ウォールやアタッカーと被っていないか
				bool _flag = true;
				// A wall, an active attacker or a waiting attacker at any footprint cell rejects
				// this position, and no attacker is created there in this pass.
				for (int y = 0; y < chipSize.y; ++y)
				{
					for (int x = 0; x < chipSize.x; ++x)
					{
						var targetPosition = enterPosition + new IVector2(x, -y);

						// ウォール
						if (GetWall(targetPosition) != null)
						{
							_flag = false;
							break;
						}

						// アタッカー
						var nearestAttacker = GetNearestAttacker(Map.ToPosition(targetPosition), screenMarginCenter, -1, -1);
						if (nearestAttacker != null)
						{
							_flag = false;
							break;
						}

						// 待機アタッカー
						var nearestAttackerInWait = GetNearestWaitAttacker(Map.ToPosition(targetPosition), screenMarginCenter);
						if (nearestAttackerInWait != null)
						{
							_flag = false;
							break;
						}
					}
					if (!_flag)
					{
						break;
					}
				}

				if (!_flag)
				{
					continue;
				}

				// 破壊した獲物は出現させない
				var destroyData = destroyObjects.Find((BattleMilestone.DestroyObjectParam data) => { return data.Match(wave.wIndex, enterId, i); });
				if (destroyData != null && !destroyData.isAlive)
				{
					continue;
				}

				// 未安定不可

				wave.restCount--;
				var attacker = GameObjectExtension.Instantiate<Attacker>(attackerPrefab, charaRoot);
				attacker.wIndex = wave.wIndex;

				attacker.ChangePhase(Chara.Phase.Idle);
				attacker.enterID = enterId;
				attacker.enterIndex = i;

				// The first creation for a slot records its position as alive. A living record
				// from before overrides the computed position, so the attacker is placed at the
				// stored coordinates.
				if (destroyData == null)
				{
					destroyData = new BattleMilestone.DestroyObjectParam();
					destroyData.waveID = wave.wIndex;
					destroyData.enterID = enterId;
					destroyData.enterIndex = i;

					destroyData.enterPositionX = enterPosition.x;
					destroyData.enterPositionY = enterPosition.y;
					destroyData.isAlive = true;
					destroyObjects.Add(destroyData);
				}
				else
				{
					if (destroyData.isAlive)
					{
						// 敵が負けた時の継続以降は位置固定
						enterPosition.x = destroyData.enterPositionX;
						enterPosition.y = destroyData.enterPositionY;
					}
				}

				attacker.isDestroyObject = waveInfo.isDestroyObject;

				if (!attacker.isDestroyObject)
				{
					attacker.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}

				attacker.mapPosition = Map.ToPosition(enterPosition);
				attacker.area = Attacker.GetArea(attacker.mapPosition);
				attacker.enterPosition = enterPosition;
				attacker.isSpecialScaled = true; // ループに突入する連続した攻撃者の拡大縮小を同時に行うフラグ

				// Way 5 derives the facing from the shifted entry position. x at or below 0 faces
				// Right, x at or above 10 faces Left, y at or below 0 faces Down, y at or above 10
				// faces Up, and anything else defaults to Down.
				if (waveInfo.way == 5)
				{
					if (enterPosition.x <= 0)
					{
						attacker.dir = Dir16.Right;
					}
					else if (enterPosition.x >= 10)
					{
						attacker.dir = Dir16.Left;
					}
					else if (enterPosition.y <= 0)
					{
						attacker.dir = Dir16.Down;
					}
					else if (enterPosition.y >= 10)
					{
						attacker.dir = Dir16.Up;
					}
					else
					{
						attacker.dir = Dir16.Down; // 本来ありえない値
					}
				}
				else
				{
					attacker.dir = Dirf.WayToDir16(waveInfo.way);
				}

				attacker.isEnter = true; // 侵入済みとしておかないと、目の前のプレイヤーに向かってしまう
				attacker.enemyType = waveInfo.GetEnemyType();
				attacker.charaType = waveInfo.id;
				// Treasure hunter battles use enemySeedLevel for every attacker instead of the
				// wave's level.
				if (isTreasureHunter)
				{
					attacker.level = enemySeedLevel;
				}
				else
				{
					attacker.level = waveInfo.level;
				}
				attacker.aiType = (Attacker.AiType)waveInfo.aiType;

				// Assists are rebuilt from the unit's ability count and applied before HP is set,
				// so the HP lines below run after ApplyAttackerAssist.
				attacker.abilityLevel = attacker.unit.abilityCount;
				attacker.abilityAssists = AbilitySkillAssist.CreateAssists(attacker);
				attacker.ResetAssists();
				ApplyAttackerAssist(attacker);
				// Bosses multiply InitialHp by the wave's boss factor; for example, InitialHp 800
				// with GetBossHp 3 gives 2400. hp and stunHp then start full.
				attacker.maxHp = waveInfo.isBoss() ? attacker.InitialHp * waveInfo.GetBossHp() : attacker.InitialHp; // 必ず逆計算してしまう問題を修正
				attacker.hp = attacker.maxHp;
				attacker.stunHp = attacker.maxStunHp;

				attacker.SetAIPattern(GetAIPattern(attacker.AIID));

				if (!attacker.isDestroyObject)
				{
					attacker.SetAttackFrame();
				}
				else
				{
					attacker.AttackFrame = 0;
				}

				SetAttackerSkill(attacker);

				attacker.charaShadow = GameObjectExtension.Instantiate<CharaShadow>(charaShadowPrefab, shadowRoot);
				attacker.markers.Add(GameObjectExtension.Instantiate<Marker>(markerPrefab, markerRoot));
				attacker.markIcon = GameObjectExtension.Instantiate<MarkIcon>(markIconPrefab, markRoot);
				// The mark icon type is offset from Type1 by attacker.type - 1, so type 1 maps to
				// Type1 and type 2 maps to the next entry.
				attacker.markIcon.type = MarkIcon.Type.Type1 + (attacker.type - 1);

				// Aura and charge effects start fully transparent at a random frame and are kept
				// alive by turning off auto-removal. Each is configured only if
				// CreateCharaAnimEffect returned a live object.
				attacker.auraEffect = CreateCharaAnimEffect(attacker.mapPosition, 5031, new Color(0.0f, 0.0f, 0.0f, 0.0f), 15.0f);
				if (attacker.auraEffect)
				{
					attacker.auraEffect.SetRandomFrame();
					attacker.auraEffect.isAutoRemove = false;
				}
				attacker.chargeEffect = CreateCharaAnimEffect(attacker.mapPosition, 5061, new Color(0.0f, 0.0f, 0.0f, 0.0f), 15.0f);
				if (attacker.chargeEffect)
				{
					attacker.chargeEffect.SetRandomFrame();
					attacker.chargeEffect.isAutoRemove = false;
				}

				attacker.hpBar = HpBar.Instantiate();

				// Moves the HP bar 30 units down in local space.
				var hpBarPosition = attacker.hpBar.transform.localPosition;
				hpBarPosition.y -= 30.0f;
				attacker.hpBar.transform.localPosition = hpBarPosition;

				// The attack bar reuses HpBar with an offset and color taken from Chara, and it
				// starts hidden.
				attacker.attackBar = HpBar.Instantiate();
				attacker.attackBar.hpBarTexture.transform.localPosition += Chara.AttackBarPosition;
				attacker.attackBar.hpBarTexture.color = Chara.AttackBarColor;
				attacker.attackBar.gameObject.SetActive(false);

				// Bosses get a second mark icon of type Boss, which replaces the reference held in
				// markIcon.
				if (attacker.isBoss)
				{
					attacker.markIcon = GameObjectExtension.Instantiate<MarkIcon>(markIconPrefab, markRoot);
					attacker.markIcon.type = MarkIcon.Type.Boss;
				}

				// Destroy objects hide whichever mark icon markIcon currently points to.
				if (attacker.isDestroyObject)
				{
					attacker.markIcon.gameObject.SetActive(false);
				}

				attacker.skillEffectRestTime = GameObjectExtension.Instantiate<SkillEffectRestTime>(skillEffectRestTimePrefab, markRoot);
				// Rings are assigned by global creation order. dropRingIndexList holds
				// attackerCreateCount values paired with dropRingList. With indices [2,5] and
				// rings [10,20], the third created attacker (count 2) gets 10, the head pair is
				// removed, and the sixth gets 20. Only the head is compared, so entries must be
				// ascending to all be reached.
				if (dropRingIndexList.Count > 0 && dropRingIndexList[0] == attackerCreateCount)
				{
					attacker.dropRing = dropRingList[0];
					dropRingList.RemoveAt(0);
					dropRingIndexList.RemoveAt(0);
				}

				// 卵出現
				var dataEgg = mapEggs.Search(attacker.wIndex, waveCreateCount[attacker.wIndex]);
				if (dataEgg != null)
				{
					attacker.isDropEgg = true;
				}

				var dropGem = mapGems.Search(attacker.wIndex, waveCreateCount[attacker.wIndex]);
				if (dropGem != null)
				{
					attacker.dropGemRarity = (DropGem.Rarity)dropGem.rarity;
				}

				waveCreateCount[attacker.wIndex]++;

				// 出現エフェクト
				var lifeFrame = 0;
				// enterType 1 selects the idle2 animation. The effect's lifeFrame becomes the
				// attacker's wait if it is queued.
				var id = (waveInfo.enterType == 1) ? CharaAnimEffect.ID.DevilWing : CharaAnimEffect.ID.DevilWing;
				var anim = (waveInfo.enterType == 1) ? "idle2" : "idle";
				if (!waveInfo.isDestroyObject)
				{
					if (!isEdge)
					{
						var effect = CreateCharaAnimEffect(Map.ToPosition(enterPosition), (int)id, anim);
						lifeFrame = effect.lifeFrame;
					}
					else
					{
						// 移動位置による表示位置の補正を行う
						var adjustmentEffectPosition = new Vector2(0, 0);
						// Edge entries draw the effect at the original border cell, nudged 32
						// units along the axis that was shifted. For example, an original y of 0
						// adds (0,32), and an original x of 10 adds (-32,0).
						if (OriginalenterPosition.y <= 0)
						{
							adjustmentEffectPosition = new Vector2(0, 32);
						}
						else if (OriginalenterPosition.y >= 10)
						{
							adjustmentEffectPosition = new Vector2(0, -32);
						}
						else if (OriginalenterPosition.x <= 0)
						{
							adjustmentEffectPosition = new Vector2(32, 0);
						}
						else if (OriginalenterPosition.x >= 10)
						{
							adjustmentEffectPosition = new Vector2(-32, 0);
						}
						var effect = CreateCharaAnimEffect(Map.ToPosition(OriginalenterPosition) + adjustmentEffectPosition, (int)id, anim);
						lifeFrame = effect.lifeFrame;
					}
				}

				// 予定位置の数に達していないならば出現させてしまう
				if (attackerCreateCounts[enterId - 1] < enterPositions.Count)
				{
					attacker.waitFrame = 0;
					attacker.isVisible = true;
					attacker.UpdatePosition();
					attackers.Add(attacker);
					ApplyMapSkill(attacker); // 不可にかかって出現できない故障が続出
				}
				else
				{
					attacker.waitFrame = lifeFrame;
					attacker.isVisible = false;
					attacker.UpdatePosition();
					waitAttackers.Add(attacker);
				}

				if (attacker.isBoss)
				{
					RequestBossCutIn();
				}

				// Both counters advance only for created attackers; rejected positions do not
				// count.
				attackerCreateCount++;
				attackerCreateCounts[enterId - 1]++;

				// エネミー持ち数とユニット持ち数の比較
				if (attackerCreateCounts[enterId - 1] == waveInfo.GetCount())
				{
					// 設置攻撃を継続しないのであればリストから取り除く
					waveList.Remove(wave);
					beforeWaves.Remove(wave);

					attackerCreateCounts[enterId - 1] = 0; // 次の日付のためのクリア処理
					break;
				}
			}
		}
	}

	/// <summary>
	/// Runs one step of wave progression. Front-of-list commands are resolved first: WaitDestroyAll
	/// clears when no targeted attackers remain, which triggers the wave banner and milestone save,
	/// and the infinity begin commands start their loop. Satisfied WaitDestroyWave and
	/// WaitInfinityEnd entries anywhere in the list are then dropped. Finally, each entrance id
	/// spawns from the first wave it reaches, unless a blocking command comes first.
	/// </summary>
	private void CreateAttacker()
	{
		if (waveList.Count == 0)
		{
			return;
		}
		var command = waveList[0].waveInfo.GetCommand();
		// Only the first list entry is checked for these commands.
		if (waveList[0].waveInfo.GetCommand() == WaveInfo.Command.WaitDestroyAll) // コマンド
		{
			// The command stays at the front until GetTargetAttackerCountWithLoop returns 0.
			var count = GetTargetAttackerCountWithLoop();
			if (count == 0)
			{
				// 攻撃者がすべてなくなったのでコマンドを削除する
				waveList.RemoveAt(0);

				if (isAfterWaitDestroyAll)
				{
					waveIndex++;
				}

				isAfterWaitDestroyAll = true;
			}
		}
		else if (command == WaveInfo.Command.BeginInfinityCount || command == WaveInfo.Command.BeginInfinityFrame)
		{
			// StartWave receives the command's own wave index before the entry is removed.
			var bWIndex = waveList[0].wIndex;

			// init
			StartWave(bWIndex);

			waveList.RemoveAt(0);
		}
		// Removals are collected first and applied afterward, so waveList is not changed while
		// foreach enumerates it.
		var removeWaveList = new List<Wave>();

		for (int i = 0; i < waveList.Count; i++)
		{
			// waveAttackerCount is indexed by the target wave id, and DieAttacker decrements it
			// for one-shot attackers.
			if (waveList[i].waveInfo.GetCommand() == WaveInfo.Command.WaitDestroyWave && waveAttackerCount[waveList[i].waveInfo.GetWaitDestroyWaveId()] == 0)
			{
				removeWaveList.Add(waveList[i]);
			}
		}

		foreach (var w in waveList)
		{
			if (w.waveInfo.GetCommand() == WaveInfo.Command.WaitInfinityEnd)
			{
				// The target index is 1-based in the wave data and 0-based in infinityList. An
				// entry that is absent from infinityList is dropped as if finished.
				var _infinityIndex = w.waveInfo.GetTargetInfinityIndex() - 1;
				if (infinityList.ContainsKey(_infinityIndex))
				{
					if (infinityList[_infinityIndex].isFinished)
					{
						removeWaveList.Add(w);
					}
				}
				else
				{
					removeWaveList.Add(w);
				}
			}
		}

		foreach (var ww in removeWaveList)
		{
			waveList.Remove(ww);
		}

		// Set by the WaitDestroyAll branch above. waveIndex advances, the banner shows "Wave
		// n/total" with waveInfoFrame set to 60, and the milestone is saved only while waveIndex
		// is within waveCount and saving is enabled.
		if (isAfterWaitDestroyAll)
		{
			isAfterWaitDestroyAll = false;
			waveIndex++;
			waveInfoLabel.text = string.Format("Wave {0}/{1}", waveIndex, waveCount);
			waveInfoTween.isOn = true;
			waveInfoFrame = 60;

			if (waveIndex <= waveCount && isSaveWaveMilestone)
			{
				MakeContinueTemporary();
				SaveBattleMilestone(false);
			}
		}

		// 出現位置ごとに処理をする
		for (int enterId = 1; enterId <= attackerCreateCounts.Length; enterId++)
		{
			// EnterIdを持つWaveを判別
			int enterWaveIndex = 0;
			for (; enterWaveIndex < waveList.Count; enterWaveIndex++)
			{
				// Every command type except WaitFrame stops the search regardless of its entrance
				// id, so such a command blocks all entrances for the waves after it. WaitFrame
				// only blocks the entrance id it carries.
				if (waveList[enterWaveIndex].waveInfo.GetCommand() == WaveInfo.Command.WaitDestroyAll || waveList[enterWaveIndex].waveInfo.GetCommand() == WaveInfo.Command.WaitDestroyWave || waveList[enterWaveIndex].waveInfo.GetCommand() == WaveInfo.Command.BeginInfinityCount || waveList[enterWaveIndex].waveInfo.GetCommand() == WaveInfo.Command.BeginInfinityFrame || waveList[enterWaveIndex].waveInfo.GetCommand() == WaveInfo.Command.WaitInfinityEnd || waveList[enterWaveIndex].waveInfo.enterId == enterId)
				{
					break;
				}
			}

			if (enterWaveIndex == waveList.Count)
			{
				// 一致なし
				continue;
			}

			var wave = waveList[enterWaveIndex];
			var waveInfo = wave.waveInfo;

			// コマンド処理
			if (waveInfo.isCommand())
			{
				if (waveInfo.GetCommand() == WaveInfo.Command.WaitFrame)
				{
					// wave.frame counts calls while this entrance faces the WaitFrame entry. The
					// entry is removed on the call where the count reaches GetWaitFrame, and the
					// entrance spawns nothing on that call; a wait of 3 is removed on the third
					// call.
					if (++wave.frame >= waveInfo.GetWaitFrame())
					{
						// 時間なら、消して、先に進む
						waveList.RemoveAt(enterWaveIndex);
					}
					// ここまで来ると Wait
					continue;
				}
				else if (waveInfo.GetCommand() == WaveInfo.Command.WaitDestroyAll)
				{
					// These commands stay until the removal passes above clear them, so the
					// entrance waits.
					continue;
				}
				else if (waveInfo.GetCommand() == WaveInfo.Command.WaitDestroyWave)
				{
					continue;
				}
				else if (waveInfo.GetCommand() == WaveInfo.Command.BeginInfinityCount)
				{
					continue;
				}
				else if (waveInfo.GetCommand() == WaveInfo.Command.BeginInfinityFrame)
				{
					continue;
				}
				else if (waveInfo.GetCommand() == WaveInfo.Command.WaitInfinityEnd)
				{
					continue;
				}
			}

			// 進入口でな場所ならば、ランダムな進入口とする。
			var enterPositions = map.GetEnterPositions(enterId);
			if (isShuffleEnter)
			{
				enterPositions.Shuffle(); // 設定で軸出現に更新。あとチェックの処理に変更。
			}

			for (int i = 0; i < enterPositions.Count; ++i)
			{
				var enterPosition = enterPositions[i];
				var charaId = go.GetUnit(waveInfo.id).imageId;
				var chipSize = !go.deformCharaInfos.ContainsKey(charaId) ? new IVector2(1, 1) : go.deformCharaInfos[charaId].chipSize;

				// 出現口が外円上であるかどうか
				// そうであるならば出現口の内円方向の隣接座標へ移動する
				var isEdge = true;
				var OriginalenterPosition = enterPosition;
				if (enterPosition.y <= 0)
				{
					enterPosition.y = enterPosition.y - 1;
				}
				else if (enterPosition.y >= 10)
				{
					enterPosition.y = enterPosition.y + chipSize.y;
				}
				else if (enterPosition.x <= 0)
				{
					enterPosition.x = enterPosition.x - chipSize.x;
				}
				else if (enterPosition.x >= 10)
				{
					enterPosition.x = enterPosition.x + 1;
				}
				else
				{
					isEdge = false;
				}

				// ウォールやアタッカーと被っていないか
				bool _flag = true;
				for (int y = 0; y < chipSize.y; ++y)
				{
					for (int x = 0; x < chipSize.x; ++x)
					{
						var targetPosition = enterPosition + new IVector2(x, -y);

						// ウォール
						if (GetWall(targetPosition) != null)
						{
							_flag = false;
							break;
						}

						// アタッカー
						var nearestAttacker = GetNearestAttacker(Map.ToPosition(targetPosition), screenMarginCenter, -1, -1);
						if (nearestAttacker != null)
						{
							_flag = false;
							break;
						}

						// 待機アタッカー
						var nearestAttackerInWait = GetNearestWaitAttacker(Map.ToPosition(targetPosition), screenMarginCenter);
						if (nearestAttackerInWait != null)
						{
							_flag = false;
							break;
						}
					}
					if (!_flag)
					{
						break;
					}
				}

				if (!_flag)
				{
					continue;
				}

				// 未安定不可

				waveList[enterWaveIndex].restCount--;
				var attacker = GameObjectExtension.Instantiate<Attacker>(attackerPrefab, charaRoot);
				attacker.wIndex = waveList[enterWaveIndex].wIndex;
				attacker.ChangePhase(Chara.Phase.Idle);
				attacker.enterID = enterId;
				attacker.enterIndex = i;

				// Every destroy-object attacker created here adds a new alive record; no existing
				// record is looked up.
				attacker.isDestroyObject = waveList[enterWaveIndex].waveInfo.isDestroyObject;
				if (attacker.isDestroyObject)
				{
					var destroyData = new BattleMilestone.DestroyObjectParam();
					destroyData.waveID = wave.wIndex;
					destroyData.enterID = enterId;
					destroyData.enterIndex = i;

					destroyData.enterPositionX = enterPosition.x;
					destroyData.enterPositionY = enterPosition.y;
					destroyData.isAlive = true;
					destroyObjects.Add(destroyData);
				}

				if (!attacker.isDestroyObject)
				{
					attacker.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}

				attacker.mapPosition = Map.ToPosition(enterPosition);
				attacker.area = Attacker.GetArea(attacker.mapPosition);
				attacker.enterPosition = enterPosition;
				attacker.isSpecialScaled = true; // ループに突入する連続した攻撃者の拡大縮小を同時に行うフラグ

				if (waveInfo.way == 5)
				{
					if (enterPosition.x <= 0)
					{
						attacker.dir = Dir16.Right;
					}
					else if (enterPosition.x >= 10)
					{
						attacker.dir = Dir16.Left;
					}
					else if (enterPosition.y <= 0)
					{
						attacker.dir = Dir16.Down;
					}
					else if (enterPosition.y >= 10)
					{
						attacker.dir = Dir16.Up;
					}
					else
					{
						attacker.dir = Dir16.Down; // 本来ありえない値
					}
				}
				else
				{
					attacker.dir = Dirf.WayToDir16(waveInfo.way);
				}
				attacker.isEnter = true; // 侵入済みとしておかないと、目の前のプレイヤーに向かってしまう
				attacker.enemyType = waveInfo.GetEnemyType();
				attacker.charaType = waveInfo.id;
				if (isTreasureHunter)
				{
					attacker.level = enemySeedLevel;
				}
				else
				{
					attacker.level = waveInfo.level;
				}
				attacker.aiType = (Attacker.AiType)waveInfo.aiType;

				attacker.abilityLevel = attacker.unit.abilityCount;
				attacker.abilityAssists = AbilitySkillAssist.CreateAssists(attacker);
				attacker.ResetAssists();
				ApplyAttackerAssist(attacker);
				attacker.maxHp = waveInfo.isBoss() ? attacker.InitialHp * waveInfo.GetBossHp() : attacker.InitialHp; // 必ず逆計算してしまう問題を修正
				attacker.hp = attacker.maxHp;
				attacker.stunHp = attacker.maxStunHp;

				attacker.SetAIPattern(GetAIPattern(attacker.AIID));

				if (!attacker.isDestroyObject)
				{
					attacker.SetAttackFrame();
				}
				else
				{
					attacker.AttackFrame = 0;
				}

				SetAttackerSkill(attacker);
				attacker.charaShadow = GameObjectExtension.Instantiate<CharaShadow>(charaShadowPrefab, shadowRoot);
				attacker.markers.Add(GameObjectExtension.Instantiate<Marker>(markerPrefab, markerRoot));
				attacker.markIcon = GameObjectExtension.Instantiate<MarkIcon>(markIconPrefab, markRoot);
				attacker.markIcon.type = MarkIcon.Type.Type1 + (attacker.type - 1);

				attacker.auraEffect = CreateCharaAnimEffect(attacker.mapPosition, 5031, new Color(0.0f, 0.0f, 0.0f, 0.0f), 15.0f);
				if (attacker.auraEffect)
				{
					attacker.auraEffect.SetRandomFrame();
					attacker.auraEffect.isAutoRemove = false;
				}
				attacker.chargeEffect = CreateCharaAnimEffect(attacker.mapPosition, 5061, new Color(0.0f, 0.0f, 0.0f, 0.0f), 15.0f);
				if (attacker.chargeEffect)
				{
					attacker.chargeEffect.SetRandomFrame();
					attacker.chargeEffect.isAutoRemove = false;
				}

				attacker.hpBar = HpBar.Instantiate();
				attacker.attackBar = HpBar.Instantiate();
				attacker.attackBar.hpBarTexture.transform.localPosition += Chara.AttackBarPosition;
				attacker.attackBar.hpBarTexture.color = Chara.AttackBarColor;
				if (attacker.isDestroyObject)
				{
					attacker.attackBar.gameObject.SetActive(false);
				}

				if (attacker.isBoss)
				{
					attacker.markIcon = GameObjectExtension.Instantiate<MarkIcon>(markIconPrefab, markRoot);
					attacker.markIcon.type = MarkIcon.Type.Boss;
				}

				if (attacker.isDestroyObject)
				{
					attacker.markIcon.gameObject.SetActive(false);
				}

				attacker.skillEffectRestTime = GameObjectExtension.Instantiate<SkillEffectRestTime>(skillEffectRestTimePrefab, markRoot);
				if (dropRingIndexList.Count > 0 && dropRingIndexList[0] == attackerCreateCount)
				{
					attacker.dropRing = dropRingList[0];
					dropRingList.RemoveAt(0);
					dropRingIndexList.RemoveAt(0);
				}


				// 卵出現
				var dataEgg = mapEggs.Search(attacker.wIndex, waveCreateCount[attacker.wIndex]);
				if (dataEgg != null)
				{
					attacker.isDropEgg = true;
				}

				var dropGem = mapGems.Search(attacker.wIndex, waveCreateCount[attacker.wIndex]);
				if (dropGem != null)
				{
					attacker.dropGemRarity = (DropGem.Rarity)dropGem.rarity;
				}

				waveCreateCount[attacker.wIndex]++;

				// 出現エフェクト
				var lifeFrame = 0;
				var id = (waveInfo.enterType == 1) ? CharaAnimEffect.ID.DevilWing : CharaAnimEffect.ID.DevilWing;
				var anim = (waveInfo.enterType == 1) ? "idle2" : "idle";
				if (!isEdge)
				{
					var effect = CreateCharaAnimEffect(Map.ToPosition(enterPosition), (int)id, anim);
					lifeFrame = effect.lifeFrame;
				}
				else
				{
					// 移動位置による表示位置の補正を行う
					var adjustmentEffectPosition = new Vector2(0, 0);
					if (OriginalenterPosition.y <= 0)
					{
						adjustmentEffectPosition = new Vector2(0, 32);
					}
					else if (OriginalenterPosition.y >= 10)
					{
						adjustmentEffectPosition = new Vector2(0, -32);
					}
					else if (OriginalenterPosition.x <= 0)
					{
						adjustmentEffectPosition = new Vector2(32, 0);
					}
					else if (OriginalenterPosition.x >= 10)
					{
						adjustmentEffectPosition = new Vector2(-32, 0);
					}
					var effect = CreateCharaAnimEffect(Map.ToPosition(OriginalenterPosition) + adjustmentEffectPosition, (int)id, anim);
					lifeFrame = effect.lifeFrame;
				}

				// Unlike in PreCreateAttacker, every attacker here waits hidden for the entry
				// effect's lifeFrame before joining play.
				attacker.waitFrame = lifeFrame;
				attacker.isVisible = false;
				attacker.UpdatePosition();
				waitAttackers.Add(attacker);

				if (attacker.isBoss)
				{
					RequestBossCutIn();
				}

				attackerCreateCount++;
				attackerCreateCounts[enterId - 1]++;


				// エネミー持ち数とユニット持ち数の比較
				if (attackerCreateCounts[enterId - 1] == waveList[enterWaveIndex].waveInfo.GetCount())
				{
					// 設置攻撃を継続しないのであればリストから取り除く
					waveList.RemoveAt(enterWaveIndex);
					attackerCreateCounts[enterId - 1] = 0; // 次の日付のためのクリア処理
					break;
				}
			}
		}
	}

	/// <summary>
	/// Gives an attacker a SkillDisease when its skill script names one of four attack-disease
	/// kinds. Nothing changes for units whose skill id is not above 0, for series skills, or for
	/// other script kinds.
	/// </summary>
	private void SetAttackerSkill(Attacker attacker)
	{

		if (attacker.unit.skillId <= 0)
		{
			return;
		}

		//シリーズスキル持ちは無視
		if (attacker.skill.series != 0) { return; }

		// The first space-separated token selects the kind, compared after ToLower. The whole
		// token array goes to SkillDisease along with false.
		string[] skillParams = attacker.skill.script.Split(' ');

		switch (skillParams[0].ToLower())
		{
			case "poisonattack":
			case "paralyzeattack":
			case "curseattack":
			case "sealattack":
				attacker.skillDisease = new SkillDisease(skillParams, false);
				break;
		}
	}

	#endregion


	/// <summary>
	/// Builds a Trap at mapPosition with a persistent effect (auto-removal off), the given damage,
	/// a hit distance from Chara.RangeToDistance(range), and frame as restFrame. target defaults to
	/// Attacker, and the trap is returned to the caller.
	/// </summary>
	private Trap CreateTrap(Vector2 mapPosition, int damage, int range, int frame, Trap.Target target = Trap.Target.Attacker)
	{
		var trap = new Trap();
		trap.SetHit(target);
		trap.effect = CreateCharaAnimEffect(mapPosition, 5037, "Make");
		trap.effect.isAutoRemove = false;
		trap.mapPosition = mapPosition;
		trap.damage = damage;
		trap.rangeDistance = Chara.RangeToDistance(range);
		trap.restFrame = frame;
		return trap;
	}
}
