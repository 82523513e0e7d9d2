/*
 * Saves and restores a mid-battle snapshot (BattleMilestone) for the Manager, and also handles the
 * back key and the scene's start and teardown. SaveBattleMilestone gathers defenders, the VIP,
 * decks, map items, gems, tutorials and running loop waves into a BattleMilestone, stores it on go
 * and writes it to the player's save slot. RestoreBattleMilestone applies stage-level values at
 * once and, for a milestone saved in battle, parks per-unit data in a ContinueTemporary. The two
 * Restore...FromContinueTemporary methods later copy that data onto the live defenders and VIP,
 * and do nothing while it is null. Start is a coroutine that waits for game data before starting
 * an arena or normal battle; OnDestroy releases textures and assets.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public partial class Manager : MonoBehaviour {

	/// <summary>
	/// Holds the milestone data that RestoreBattleMilestone hands over until the defenders exist
	/// and the restore methods can copy it onto them.
	/// </summary>
	private class ContinueTemporary {
		public class TutorialParam {

			public int tutorialId;
			public int currentTutorialIndex;
			public int delayFrame;
			
			/// <summary>
			/// Copies the three fields into a new BattleMilestone.TutorialParam; Import below does
			/// the reverse, so a round trip keeps all three values.
			/// </summary>
			public BattleMilestone.TutorialParam Export() {
				BattleMilestone.TutorialParam param = new BattleMilestone.TutorialParam();
				param.tutorialId = tutorialId;
				param.currentTutorialIndex = currentTutorialIndex;
				param.delayFrame = delayFrame;

				return param;
			}

			public static TutorialParam Import(BattleMilestone.TutorialParam param) {
				TutorialParam result = new TutorialParam();
				result.tutorialId = param.tutorialId;
				result.currentTutorialIndex = param.currentTutorialIndex;
				result.delayFrame = param.delayFrame;

				return result;
			}
		}

		public int waveIndex;
		/// <summary>
		/// After RestoreBattleMilestone this is the same list object as the milestone's dps: one
		/// entry per non-VIP defender, keyed by dx (deck index).
		/// </summary>
		public List<BattleMilestone.DefenderParam> defenders;
		public BattleMilestone.DefenderParam vip;
		public List<BattleMilestone.ItemParam> items;
		public int marutaiHP;
		public List<int> getUnitIds;
		public List<BattleMilestone.GemParam> gems;
		public List<BattleMilestone.TutorialParam> tutorials;
		public List<BattleMilestone.DestroyObjectParam> destroyedObjects;
		public List<BattleMilestone.WaveListDataParam> loopList;
		public BattleMilestone.SortieMember decks;

		/// <summary>
		/// Resets only waveIndex; the lists and vip keep whatever they refer to.
		/// </summary>
		public void Clear() {
			waveIndex = 0;
		}

		/// <summary>
		/// Linear scan that returns the first entry whose dx equals deckIndex, or null when none
		/// matches, so duplicate dx values after the first are never found.
		/// </summary>
		public BattleMilestone.DefenderParam Search(int deckIndex) {
			foreach (BattleMilestone.DefenderParam dp in defenders) {
				if (dp.dx != deckIndex) {
					continue;
				}
				return dp;
			}
			return null;
		}
	}

	/// <summary>コンティニューで復活するメンバーの設置状況のみ引き継ぐ</summary>
	void RestoreDefenderDeckFromContinueTemporary() {
		// Called with no restored milestone, this leaves the deck and gem state as it is.
		if (continueTemporary == null) {
			return;
		}
		
		foreach (Defender d in defenders) {
			// The VIP is saved separately with dx -1 and is restored by
			// RestoreDefenderPositionFromContinueTemporary instead.
			if (d.isVip) {
				continue;
			}
			var dp = continueTemporary.Search(d.deckIndex);
			if (dp == null) {
				continue;
			}
			d.isOnMap = dp.isOnMap;
			d.isVisible = dp.isOnMap;
			d.deckIcon.slotIndex = dp.sx;
			// Position and target are set to the same slot point, so the icon starts already at
			// its target.
			d.deckIcon.position = d.deckIcon.targetPosition = DeckIcon.GetPosition(d.deckIcon.slotIndex).FlipY();
			d.hp = dp.hp;
			d.skillPoint = dp.sp;
			// Change status is applied only when sub-deck changing is on, matching the value
			// SaveBattleMilestone reads from deckIcon.changeStatus.
			if (isChangeSubDeck) {
				d.deckIcon.SetChange(dp.cs);
			}
		}
		// Runs once after every defender's placement and change status are set, so sub-member
		// state is rebuilt from the restored values.
		UpdateChangeSubMember();

		//ドロップしたジェム（ユニット含む）も引き継ぐ
		getGemInfo = new List<GemDropInfo>();
		continueTemporary.gems.ForEach((d) => {
			GemDropInfo info = new GemDropInfo();
			info.rarity = (DropGem.Rarity)d.rarity;
			getGemInfo.Add(info);
		});
		// A separate list holding the same entries, so later adds to one list do not show up in
		// the other.
		realGetGemInfo = new List<GemDropInfo>(getGemInfo);
	}

	/// <summary>コンティニューで復活するメンバーの設置状況や駒位置を引き継ぐ</summary>
	void RestoreDefenderPositionFromContinueTemporary() {
		if (continueTemporary == null) {
			return;
		}
		
		#region <Defender Loop>
		// Restores combat state (HP, skill points, effects, positions, stun) rather than deck
		// placement, again matched by deckIndex and skipping the VIP.
		foreach (Defender d in defenders) {
			if (d.isVip) {
				continue;
			}
			var dp = continueTemporary.Search(d.deckIndex);
			if(dp == null){
				continue;
			}
			d.hp = dp.hp;
			d.skillPoint = dp.sp;
			d.AttackFrameRatio = dp.attackFrameRatio;
			d.copySkillId = dp.copySkillId;
			// A saved copySkillId of 0 is read back as -1.
			if (d.copySkillId == 0) {
				d.copySkillId = -1;
			}
			d.escapeFromDeathCount = dp.efdc;

			// Imported effects are appended to the defender's current lists; entries whose Import
			// returns null are dropped.
			foreach (var exp in dp.seps) {
				SkillEffect se = SkillEffect.Import(exp);
				if (se == null) {
					continue;
				}
				d.skillEffects.Add(se);
			}

			foreach (var exp in dp.asps) {
				AbilitySkillAssist asa = AbilitySkillAssist.Import(exp);
				if (asa == null) {
					continue;
				}
				d.supportAbilityAssists.Add(asa);
			}

			// SaveBattleMilestone writes x = 99999 when saving for the next map, so such a value
			// leaves the current mapPosition in place.
			if(dp.mapPosition.x < 99999f){
				d.mapPosition = dp.mapPosition;
			}
			d.stunHp = dp.stunHP;
			if (isChangeSubDeck && d.deckIcon != null) {
				d.deckIcon.SetChange(dp.cs);
			}
		}
		#endregion
		#region <Player>
		// marutaiHP is the player's own HP, restored into the Manager's hp.
		hp = continueTemporary.marutaiHP;

		// Same steps as the defender loop, applied to the VIP entry.
		vip.hp = continueTemporary.vip.hp;
		vip.skillPoint = continueTemporary.vip.sp;
		vip.AttackFrameRatio = continueTemporary.vip.attackFrameRatio;
		vip.copySkillId = continueTemporary.vip.copySkillId;
		if (vip.copySkillId == 0) {
			vip.copySkillId = -1;
		}
		vip.escapeFromDeathCount = continueTemporary.vip.efdc;

		foreach (var exp in continueTemporary.vip.seps) {
			SkillEffect se = SkillEffect.Import(exp);
			if (se == null) {
				continue;
			}
			vip.skillEffects.Add(se);
		}

		foreach (var exp in continueTemporary.vip.asps) {
			AbilitySkillAssist asa = AbilitySkillAssist.Import(exp);
			if (asa == null) {
				continue;
			}
			vip.supportAbilityAssists.Add(asa);
		}

		if(continueTemporary.vip.mapPosition.x < 99999f){
			vip.mapPosition = continueTemporary.vip.mapPosition;
		}
		vip.stunHp = continueTemporary.vip.stunHP;
		#endregion
	}

	/// <summary>
	/// With isNextMap the snapshot describes the start of the following map: play time, unit
	/// positions, map items and tutorial progress are reset instead of copied.
	/// </summary>
	void SaveBattleMilestone(bool isNextMap = false) {
		// The GlobalObject decides whether saving is allowed at all; when it refuses, nothing is
		// written.
		if (go.CheckSaveBattleMilestone() == false) {
			return;
		}

		BattleMilestone bm = new BattleMilestone();

		bm.version = BattleMilestone.GetVersion();
		bm.date = TimeUtil.GetNowTime();
		
		bm.saveFrom = BattleMilestone.SaveFrom.Main;
		bm.mapReward = GetMapReward();

		bm.tutorialId = battleTutorialId;

		bm.dungeonTypeIndex = go.dungeonTypeIndex;
		bm.dungeonIndex = go.dungeonIndex;
		bm.stageIndex = go.stageIndex;

		bm.dungeonDrops = go.dungeonDrops;
		bm.dungeonGemDrops = go.dungeonGemDrops;
		
		bm.eggsSeed = eggsSeed;

		// Example: with mapCount 3 and mapIndex already advanced to 3, the save keeps mapIndex 2
		// and waveIndex = waveCount; with mapIndex 1 it saves map 1 at wave 1.
		if (isNextMap) {
			if (mapIndex >= stageInfo.mapCount) {
				bm.mapIndex = mapIndex - 1;
				bm.waveIndex = waveCount; // 全部討伐したwaveに入るので
			} else {
				bm.mapIndex = mapIndex;
				bm.waveIndex = 1;
			}
		} else {
			bm.mapIndex = mapIndex;
			bm.waveIndex = waveIndex;
		}
		bm.getRing = getRealRing;
		bm.getUnitIds = new List<int>(realGetUnitIds);
		bm.useAuraBookCount = useAuraBookCount;
		bm.enemySeed = enemySeed;

		bm.bonusPlayFrame = bonusPlayFrame;
		if (isNextMap) {
			bm.playFrame = 0;
		} else {
			bm.playFrame = playFrame;
		}
		bm.enemySetIds = go.enemySetIds;
		bm.marutaiHP = hp;
		bm.summonFriendPoint = summonFriendPoint;
		bm.hash = go.net.hash;
		// usageCount is carried over from the milestone already held by go so repeated saves keep
		// its count.
		if (go.IsExistBattleMilestone()) {
			bm.usageCount = go.battleMilestone.usageCount;
		}

		bm.dps = new List<BattleMilestone.DefenderParam>();
		// One DefenderParam per non-VIP defender, with dx and sx recording deck index and deck
		// slot.
		foreach (Defender d in defenders) {
			if (d.isVip) {
				continue;
			}

			BattleMilestone.DefenderParam b = new BattleMilestone.DefenderParam();
			b.dx = d.deckIndex;
			b.sx = d.deckIcon.slotIndex;
			b.hp = d.hp;
			b.sp = d.skillPoint;
			b.seps = new List<SkillEffectParam>();
			b.asps = new List<AbilitySkillParam>();
			b.isOnMap = d.isOnMap;
			b.attackFrameRatio = d.AttackFrameRatio;
			b.copySkillId = d.copySkillId;
			b.efdc = d.escapeFromDeathCount;
			b.cs = d.deckIcon.changeStatus;
			
			foreach(SkillEffect se in d.skillEffects){
				// Auto skills are left out of the save, and effects whose Export returns null are
				// skipped.
				if(se.isAutoSkill){
					//自動スキルは保存しない
					continue;
				}
				SkillEffectParam exp = se.Export();
				if(exp != null){
					b.seps.Add(exp);
				}
			}

			foreach (AbilitySkillAssist asa in d.supportAbilityAssists) {
				AbilitySkillParam exp = asa.Export();
				if (exp != null) {
					b.asps.Add(exp);
				}
			}

			// 99999 on x marks "no position"; the restore step keeps the current position when it
			// sees it.
			if(isNextMap){
				b.mapPosition = new Vector2(99999f, 0);
			}else{
				b.mapPosition = d.mapPosition;
			}
			b.stunHP = d.stunHp;

			bm.dps.Add(b);
		}
		// The VIP is stored with dx and sx of -1 since it has no deck slot.
		bm.vip = new BattleMilestone.DefenderParam();

		bm.vip.dx = -1;
		bm.vip.sx = -1;
		bm.vip.hp = vip.hp;
		bm.vip.sp = vip.skillPoint;
		bm.vip.seps = new List<SkillEffectParam>();
		bm.vip.asps = new List<AbilitySkillParam>();
		bm.vip.isOnMap = vip.isOnMap;
		bm.vip.attackFrameRatio = vip.AttackFrameRatio;
		bm.vip.copySkillId = vip.copySkillId;
		bm.vip.efdc = vip.escapeFromDeathCount;
		foreach(SkillEffect se in vip.skillEffects){
			if(se.isAutoSkill){
				//自動スキルは保存しない
				continue;
			}
			SkillEffectParam exp = se.Export();
			if(exp != null){
				bm.vip.seps.Add(exp);
			}
		}
		foreach (AbilitySkillAssist asa in vip.supportAbilityAssists) {
			AbilitySkillParam exp = asa.Export();
			if (exp != null) {
				bm.vip.asps.Add(exp);
			}
		}
		
		bm.decks = new BattleMilestone.SortieMember();
		// The three deck lists are cloned so later changes to the live decks do not alter the
		// saved milestone.
		bm.decks.main = CloneMembers(mainDecks);
		bm.decks.sub = CloneMembers(subDecks);
		bm.decks.dead = CloneMembers(deadDecks);
		
		bm.summonFriends = new List<UserInfo>();
		// Copied through ToArray into a new list, so the milestone's list is separate from
		// summonFriends.
		bm.summonFriends.AddRange(summonFriends.ToArray());

		if(isNextMap){
			bm.vip.mapPosition = new Vector2(99999f, 0);
		}else{
			bm.vip.mapPosition = vip.mapPosition;
		}
		bm.vip.stunHP = vip.stunHp;

		// Treasure is saved only when the dungeon has one; otherwise treasureParam keeps its
		// default.
		if (go.dungeonTreasure != null) {
			bm.treasureParam = new BattleMilestone.TreasureParam(go.dungeonTreasure.itemId, go.dungeonTreasure.bonusId, go.dungeonTreasure.num);
		}
		bm.items = new List<BattleMilestone.ItemParam>();
		// Items are saved only mid-map; on a map change the list stays empty.
		if(!isNextMap){
			foreach(MapItem mi in mapItems){
				if(mi == null){
					continue;
				}
				// Null slots and items already opened or disappearing are not saved.
				if(mi.stat == MapItem.Stat.Open || mi.stat == MapItem.Stat.Disappear){
					continue;
				}
				BattleMilestone.ItemParam param = new BattleMilestone.ItemParam();
				param.item = mi.item;
				param.itemValue = mi.itemValue;
				param.mainType = mi.mainType;
				param.type = mi.type;
				param.position = mi.mapStartPosition;
				bm.items.Add(param);
			}
		}
		

		bm.gems = new List<BattleMilestone.GemParam>();
		foreach (GemDropInfo info in this.realGetGemInfo) {
			BattleMilestone.GemParam param = new BattleMilestone.GemParam();
			param.rarity = (int)info.rarity;
			bm.gems.Add(param);
		}

		bm.tutorials = new List<BattleMilestone.TutorialParam>();
		foreach (TalkEventEntity talk in talkEvent) {
			BattleMilestone.TutorialParam tut = new BattleMilestone.TutorialParam();
			tut.tutorialId = talk.id;
			// On a map change each tutorial restarts from index 0 but keeps its delay frame.
			if(isNextMap){
				tut.currentTutorialIndex = 0;
			}else{
				tut.currentTutorialIndex = talk.CurrentTutorialIndex;
			}
			tut.delayFrame = talk.DelayFrame;
			bm.tutorials.Add(tut);
		}

		bm.aliveDestroyObjects = new List<BattleMilestone.DestroyObjectParam>();
		bm.aliveDestroyObjects.AddRange(destroyObjects);

		bm.loopList = new List<BattleMilestone.WaveListDataParam>();
		foreach(var kv in infinityList){
			Waves.WaveListData param = kv.Value;
			// Only loops that have started and not finished are saved.
			if(param.isStarted && !param.isFinished){
				BattleMilestone.WaveListDataParam listParam = new BattleMilestone.WaveListDataParam();
				listParam.waveID = kv.Key;
				listParam.waveType = param.waveType;
				listParam.loopParam = param.loopParam;

				//無限ループで無限に達してない場合は指定の値を保存しておく
				if(!param.IsInfinity){
					// A finite loop keeps at least 1, so a loopParam of 0 is saved as 1; an
					// infinite loop keeps its raw value.
					listParam.loopParam = Mathf.Max(1, param.loopParam);
				}
				bm.loopList.Add(listParam);
			}
		}

		// The milestone is kept on go as well as written to the save slot, so go.battleMilestone
		// matches what was saved.
		go.battleMilestone = bm;
		bm.Save(go.playerInfo.saveSlot);
	}

	/// <summary>
	/// Drops both the in-memory milestone and the one stored for the current save slot.
	/// </summary>
	public void ClearBattleMilestone() {
		go.battleMilestone = null;
		BattleMilestone.Reset(go.playerInfo.saveSlot);
	}

	/// <summary>
	/// Returns false on a null or invalid milestone. A milestone saved at Home (before the battle)
	/// also returns false, after the stage, decks, friends, treasure and enemy seed it holds are
	/// applied; only one saved in battle goes on to the battle state.
	/// </summary>
	bool RestoreBattleMilestone(BattleMilestone bm) {
		if ((bm == null) || (bm.IsValid() == false)) {
			return false;
		}
		battleTutorialId = bm.tutorialId;
		
		go.dungeonTypeIndex = bm.dungeonTypeIndex;
		go.dungeonIndex = bm.dungeonIndex;
		go.stageIndex = bm.stageIndex;
		go.net.hash = bm.hash;

		go.dungeonDrops = bm.dungeonDrops;
		go.dungeonGemDrops = bm.dungeonGemDrops;

		go.enemySetIds = bm.enemySetIds;

		SetMapReward(bm.mapReward);

		// Decks, friends, treasure and enemy seed are applied before the Home check, so a
		// milestone saved at Home still sets them.
		ReflectDecks(bm.decks);

		summonFriends = bm.summonFriends;
		summonFriendPoint = bm.summonFriendPoint;

		go.dungeonTreasure = bm.treasureParam;
		
		enemySeed = bm.enemySeed;
		if (bm.saveFrom == BattleMilestone.SaveFrom.Home) {
				return false;
		}
		
		eggsSeed = bm.eggsSeed;
		
		mapIndex = bm.mapIndex;
		getRing = bm.getRing;
		useAuraBookCount = bm.useAuraBookCount;
		getRealRing = bm.getRing;
		// getUnitIds and realGetUnitIds get their own copies, while ct.getUnitIds below refers to
		// the milestone's list itself.
		realGetUnitIds = new List<int>(bm.getUnitIds);
		getUnitIds = new List<int>(bm.getUnitIds);
		bonusPlayFrame = bm.bonusPlayFrame;
		playFrame = bm.playFrame;

		hp = bm.marutaiHP;

		getGemInfo = new List<GemDropInfo>();
		bm.gems.ForEach((g)=>{
			GemDropInfo info = new GemDropInfo();
			info.rarity = (DropGem.Rarity)g.rarity;
			getGemInfo.Add(info);

		});
		realGetGemInfo = new List<GemDropInfo>(getGemInfo);
		// The ContinueTemporary holds references to the milestone's lists rather than copies, for
		// the two restore methods to apply once the defenders exist.
		continueTemporary = new ContinueTemporary();
		ContinueTemporary ct = continueTemporary;

		ct.waveIndex = bm.waveIndex;
		ct.defenders = bm.dps;
		ct.vip = bm.vip;
		ct.items = bm.items;
		ct.marutaiHP = bm.marutaiHP;
		ct.getUnitIds = bm.getUnitIds;
		ct.gems = bm.gems;
		ct.tutorials = bm.tutorials;

		ct.destroyedObjects = bm.aliveDestroyObjects;
		ct.loopList = bm.loopList;
		ct.decks = bm.decks;
		
		return true;
	}

	enum EscapeType {
		None,
		Menu,
		Dialog,
		Maintenance,
		GenericDialog,
		ChangeDeck,
	}
	
	/// <summary>
	/// Checks run in a fixed order and the first that matches decides the result, so the
	/// skill-confirm phase and the transit dialog take priority over everything below them.
	/// </summary>
	private EscapeType IsAndroidBack() {

		if (phase == Phase.ConfirmSkill) {
			return EscapeType.Dialog;
		}

		if (transitDialog.tween.isOn) {
			return EscapeType.Maintenance;
		}

		if(genericDialog.tween.isOn){
			return EscapeType.GenericDialog;
		}

		if (menuDialog.isOn) {
			return EscapeType.Dialog;
		}
		if (optionDialog.isOn) {
			return EscapeType.Dialog;
		}
		if (exitDialog.isOn) {
			return EscapeType.Dialog;
		}
		if (getItemDialog.isOn) {
			return EscapeType.Dialog;
		}
		if (continueDialog.isOn) {
			return EscapeType.Dialog;
		}
		if (continueConfirmDialog.isOn) {
			return EscapeType.Dialog;
		}
		if (giveUpDialog.isOn) {
			return EscapeType.Dialog;
		}
		if (noGemDialog.isOn) {
			return EscapeType.Dialog;
		}
		if (shopDialog.isOn) {
			return EscapeType.Dialog;
		}
		if (shopResultDialog.isOn) {
			return EscapeType.Dialog;
		}
		if (shopInputAgeDialog.isOn) {
			return EscapeType.Dialog;
		}
		if (shopInputErrorDialog.isOn) {
			return EscapeType.Dialog;
		}
		if (shopAgeCheckConfirmDialog.isOn) {
			return EscapeType.Dialog;
		}
		if (shopJewelBonusDialog.MyWindowTween.isOn) {
			return EscapeType.Dialog;
		}
		if (jewelBonusDialog.isOn) {
			return EscapeType.Dialog;
		}
		if (EulaTween.isOn) {
			return EscapeType.Dialog;
		}

		if (shopChargeConsentConfirmDialog.isOn) {
			return EscapeType.Dialog;
		}

		if (subDeckDialog != null) {
			if (subDeckDialog.tween.isOn) {
				return EscapeType.ChangeDeck;
			}
		}

		if (summonFriendConfirmDialog != null) {
			if (summonFriendConfirmDialog.tween.isOn) {
				return EscapeType.Dialog;
			}
		}

		// The menu opens from the back key only when menu opening is enabled and the menu is not
		// already showing.
		if (isEnableMenuOpen && menuDialog.isOn == false) {
			return EscapeType.Menu;
		}
		return EscapeType.None;
	}

	void AndroidBack() {
		// The key is ignored while any finger or UI touch is down, and acts only on the frame
		// Escape is pressed.
		if (Input.touchCount > 0) {
			return;
		}
		if (UICamera.touchCount > 0) {
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape) == false) {
			return;
		}
		
		EscapeType type = IsAndroidBack();
		if (type == EscapeType.Dialog) {
			// Every active button in backTargetButtons that has an enabled collider and a
			// UIButtonMessage with a function name gets the message, not just the first one found.
			foreach (GameObject backTargetButton in backTargetButtons) {
				if (backTargetButton.activeSelf == false) {
					continue;
				}
				Collider buttonCollider = backTargetButton.GetComponent<Collider>();
				if (buttonCollider.enabled == false) {
					continue;
				}
				UIButtonMessage buttonMessage = backTargetButton.GetComponent<UIButtonMessage>();
				if (buttonMessage == null) {
					continue;
				}
				if (string.IsNullOrEmpty(buttonMessage.functionName)) {
					continue;
				}
				// With no explicit target, the message goes to the button's own GameObject.
				GameObject target = buttonMessage.target ?? buttonMessage.gameObject;
				if (buttonMessage.includeChildren) {
					// With includeChildren the message goes to the target and every child
					// transform; DontRequireReceiver means objects without the method are passed
					// over.
					Transform[] transforms = target.GetComponentsInChildren<Transform>();
					for (int i = 0, imax = transforms.Length; i < imax; ++i) {
						Transform t = transforms[i];
						t.gameObject.SendMessage(buttonMessage.functionName, buttonMessage.gameObject, SendMessageOptions.DontRequireReceiver);
					}
				} else if (target != null) {
					target.SendMessage(buttonMessage.functionName, buttonMessage.gameObject, SendMessageOptions.DontRequireReceiver);
				}
				if (buttonMessage.seName != SeName.none) {
					go.PlaySe1Shot(buttonMessage.seName);
				}
			}
		} else if (type == EscapeType.Menu) {
			// Touch mode, touch pause and the selected defender are cleared before the menu opens.
			this.touchMode = TouchMode.None;
			isTouchPause = false;
			selectDefender = null;
			OnPressMenu();
		} else if (type == EscapeType.Maintenance) {
			// While the dialog's tween is active, the back key is ignored.
			if (transitDialog.tween.IsActive) {
				return;
			}
			transitDialog.OnInputBackKey();
		} else if (type == EscapeType.GenericDialog) {
			if (genericDialog.tween.IsActive) {
				return;
			}
			genericDialog.OnInputBackKey();
		}else if(type == EscapeType.ChangeDeck){
			if(subDeckDialog.tween.IsActive){
				return;
			}
			go.PlaySe1Shot(SeName.button_back);
			subDeckDialog.OnInputBackKey();
		}
	}

	/// <summary>
	/// Runs as a coroutine, so each yield below spreads start-up across frames.
	/// </summary>
	IEnumerator Start() {
		this.spriteTouchScrreen.enabled = false;
		this.pressFullscreenTap.enabled = false;
		this.missionFailedFullscreenTap.enabled = false;
		this.go = GlobalObject.instance;
		this.arenaApi = new ArenaApi(this.go);

		this.go.StartLoadGameData();
		// Waits one frame at a time until GlobalObject reports the game data loaded; go and the
		// loading flow depend on it.
		while (this.go.isLoadGameDataFinished == false) {
			yield return null;
		}
		
		this.ChangePhase(Phase.Loading);
		this.loadingLabel.enabled = true;
		this.loadingPercent = 0.0f;
		this.loadingJob = "Start";
		// One frame passes after switching to the Loading phase before the heavier setup starts.
		yield return null;
		
		this.connectManager = new ConnectManager(this);

		go.StopBgm(0.0f);
		this.go.UnloadCharaTextureAll();
		this.go.playerInfo.Save();

		this.go.rewardExp = 0;
		this.go.rewardRing = 0;

		if (TutorialController.isReady && TutorialController.instance.isTutorial) {
			this.autoBattleSprite.enabled = false;
		}

		// Arena and normal battles each run their own start coroutine to completion before the
		// fade-in phase and BGM are set.
		if (this.isArena) {
			// アリーナバトルスタート
			yield return StartCoroutine(this.StartArena());
			this.ChangePhase(Phase.ArenaFadeIn);

			go.PlayBgm( "arena_battle", 0.0f);
		} else {
			// 通常バトルスタート
			yield return StartCoroutine(this.StartBattle());
			this.ChangePhase(Phase.FadeIn);
			this.loadingRoot.gameObject.SetActive(false);

			// The BGM track depends on the battle type, with "game" as the default.
			if (isHxM) {
				go.PlayBgm("hxm_battle1", 0.0f);
			} else if(isTreasureHunter){
				go.PlayBgm("txh_battle1", 0.0f);
			} else {
				go.PlayBgm("game", 0.0f);
			}
		}

		// Zoom is set up last, after the battle start has finished.
		this.mapScrollManager.InitZoom();
	}

	private void OnDestroy() {
		// When the static instance is already null, none of the teardown below runs.
		if (inctance == null) {
			return;
		}
		if (dialogInstance != null) {
			GameObject.Destroy(dialogInstance);
			dialogInstance = null;
		}
		if (inctance != null) {
			inctance = null;
		}
		
		GameObject.Destroy(this.gameOverTweenPanel);
		GameObject.Destroy(this.stageClearTweenPanel);

		this.UnloadSkillComboTextures();
		// Card textures of both defenders and opponents are unloaded, along with every cached card
		// text asset.
		foreach (Defender d in defenders) {
			if (d.cardTexture != null) {
				go.UnloadTextureBinary(d.cardTexture);
			}
		}
		foreach (Defender d in opponents) {
			if (d.cardTexture != null) {
				go.UnloadTextureBinary(d.cardTexture);
			}
		}
		foreach (TextAsset ta in cardAssets.Values) {
			Resources.UnloadAsset(ta);
		}

		if (go != null) {
			go.UnloadCharaTextureAll();
		}
		DeleteMap();
		DeleteArenaMap();
		// Runs last, after textures and maps are released, so Unity can free the assets no longer
		// referenced.
		Resources.UnloadUnusedAssets();
	}
}
