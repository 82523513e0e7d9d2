/*
 * Holds the home screen's sortie flow and its server requests. Pressing the stage decide button
 * checks stamina and starts a helper request. The confirm page lets the player cycle teams,
 * inspect deck units and press progress; that saves a changed deck first, otherwise it starts a
 * token or sneak request for the mission kind. The sneak checks test the deck against the dungeon
 * limits. Each ConnectType class starts one go.net request in its constructor, and its
 * Finished(hm) reads the matching response to update state, open dialogs or move pages.
 * PageArenaLoading shows the loading dialog and starts the arena.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class HomeManager : CYSAREX.Singleton<HomeManager>
{
	/// <summary>
	/// Page for TransitMode.ArenaLoading that moves through Wait, Start and Idle. If the scene
	/// loader has not started, it shows the loading dialog and waits WAIT_FRAME updates. It then
	/// calls SceneManagerArena.StartArena once and idles.
	/// </summary>
	public class PageArenaLoading : Home.PageBase
	{
		/// <summary>
		/// Number of Update calls counted in Wait while the page is on before the arena starts;
		/// with 18, the start happens on the 18th counted frame.
		/// </summary>
		private const int WAIT_FRAME = 18;

		private enum Phase
		{
			Wait,
			Start,
			Idle,
		}
		private Phase phase = Phase.Wait;
		private int transitFrame = 0;

		public PageArenaLoading(HomeManager hm, Transform root) : base(hm, root) { }

		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return transitMode == TransitMode.ArenaLoading;
		}

		public override string GetMessage()
		{
			return string.Empty;
		}

		public override void Start()
		{
			base.Start();
			// The counter and phase are reset on every Start, so reopening the page waits the full
			// WAIT_FRAME again.
			ResetTransitFrame();
			ResetPhase();
		}

		void ResetTransitFrame()
		{
			this.transitFrame = 0;
		}
		void ResetPhase()
		{
			// When the scene loader has already started, the page skips Wait and its SetOn, so the
			// loading dialog is not enabled here.
			if (SceneLoader.IsStarted())
			{
				SetPhase(Phase.Start);
			}
			else
			{
				SetPhase(Phase.Wait);
			}
		}

		void SetPhase(Phase phase)
		{
			this.phase = phase;
			// Only Wait has entry work; Start and Idle do their work in Update.
			switch (this.phase)
			{
				case Phase.Wait:
					SetOn();
					break;
			}
		}

		void SetOn()
		{
			hm.sceneLoadingDialog.Enabled();

			// The dialog collider is enabled and the tabs and back button are turned off, so
			// nothing else can be touched while the loading dialog is shown.
			hm.dialogCollider.enabled = true;
			hm.isTabEnabled = false;
			hm.UpdateBackButtonEnable();
		}

		public override void Update()
		{
			base.Update();

			if (isOnChanged)
			{
				// Leaving the page hides the loading dialog whatever phase it was in.
				if (!isOn) hm.sceneLoadingDialog.Disabled();
			}

			// Phases advance only while the page is on; an off page keeps its frame count and
			// phase.
			if (isOn)
			{
				switch (this.phase)
				{
					case Phase.Wait:
						{
							transitFrame++;
							if (transitFrame >= WAIT_FRAME)
							{
								SetPhase(Phase.Start);
							}
						}
						break;

					case Phase.Start:
						{
							// StartArena runs on one frame only, because the phase moves to Idle
							// straight after.
							SceneManagerArena.StartArena(hm);
							SetPhase(Phase.Idle);
						}
						break;

					case Phase.Idle:
						{
							// Once a connection is in progress, the loading dialog is hidden.
							if (hm.sceneLoadingDialog.IsOn)
							{
								if (hm.isConnecting)
								{
									hm.sceneLoadingDialog.Disabled();
								}
							}
						}
						break;
				}
			}
		}
	}






	/// <summary>
	/// Plain holder of four counts grouped under unit, gacha, friend and mail.
	/// </summary>
	public class NewCounts
	{
		public int unit;
		public int gacha;
		public int friend;
		public int mail;
	}




	/// <summary>
	/// Tutorial UI references set in the inspector. Fields marked NonSerialized are filled only at
	/// runtime and are not saved by Unity; tutorialSpotLight has no such mark, so it can be set in
	/// the inspector as well.
	/// </summary>
	[System.Serializable]
	public class Tutorial
	{
		public Transform navigatorRoot = null;
		public HomeTutorialPanel prefabTutorialPanel = null;
		[System.NonSerialized]
		public HomeTutorialPanel tutorialPanel = null;
		public TutorialSpotLight prefabTutorialSpotLight = null;
		public TutorialSpotLight tutorialSpotLight = null;

		[System.NonSerialized]
		public BoxCollider collider = null;
		[System.NonSerialized]
		public UISprite fadeSprite = null;
	}






	// ステージ決定ボタンセットアップ
	private void SetupDecideButton(int stageIndex, int playerMaxAura, bool isOnlyOnce)
	{
		// ステージ決定ボタンのコライダーの入れ替え
		if (CYSAREX.Singleton<MissionUIManager>.Instance.IsDecideStage(stageIndex, playerMaxAura))
		{
			// A stage that MissionUIManager accepts for this stage index and max aura gets a
			// clickable button at full white. Otherwise the collider is off and label and plate
			// are dimmed to a 0.4 grey.
			mo.decideBoxCollider.enabled = true;
			mo.decideLabelSprite.color = Color.white;
			mo.decidePlateSprite.color = Color.white;
		}
		else
		{
			mo.decideBoxCollider.enabled = false;
			mo.decideLabelSprite.color = new Color(0.4f, 0.4f, 0.4f);
			mo.decidePlateSprite.color = new Color(0.4f, 0.4f, 0.4f);
		}

		// 1度だけフラグ
		mo.decideOnlyOnceSprite.gameObject.SetActive(isOnlyOnce);
	}


	void OnClickStageDecide(GameObject obj)
	{
		// ローカルスタミナ検査
		if (go.playerInfo.stamina >= selectedStageAura)
		{
			StartConnectingHelpers();
		}
		else // 回復ショップに飛ばす
		{
			TransitTo(TransitMode.StaminaShop);
		}
	}

	void StartConnectingHelpers()
	{
		// The limited state before the refresh is kept so a change between normal and limited
		// helpers can force a reset.
		bool prevLimited = go.DungeonLimited.IsLimited();
		go.DungeonLimited = go.GetDungeonLimited(go.playerInfo.battleType, go.dungeonTypeIndex, go.dungeonIndex);
		
		bool curLimited = go.DungeonLimited.IsLimited();
		// The reset flag is true when the limited state flipped. For a limited dungeon, a
		// different battle type, dungeon type or dungeon index from the last stored selection also
		// sets it. For example, staying limited in the same dungeon gives false.
		bool reset = (prevLimited != curLimited);
		if (curLimited)
		{
			// 制限ヘルパーの場合でも、同じダンジョンなら含めるはず
			bool match = (missionObjects.selectDungeonTypeIndex == go.dungeonTypeIndex) &&
						 (missionObjects.selectDungeonIndex == go.dungeonIndex) &&
						 (missionObjects.selectBattleType == go.playerInfo.battleType);

			reset |= !match;
		}

		// The stored selection is updated after the comparison so the next call compares against
		// this one.
		missionObjects.selectBattleType = go.playerInfo.battleType;
		missionObjects.selectDungeonTypeIndex = go.dungeonTypeIndex;
		missionObjects.selectDungeonIndex = go.dungeonIndex;

		int stageId = go.GetStageId(go.playerInfo.battleType, go.dungeonTypeIndex, go.dungeonIndex, go.stageIndex);
		// The helper request carries the stage id, the helper type chosen from the limited state,
		// and the reset flag.
		StartConnecting(new ConnectTypeHelpers(stageId, curLimited ? AppNet.HelperType.Limited : AppNet.HelperType.Normal, reset), Home.DialogFlowData.ReadToBackPage);
	}





	
	void OnClickConfirmChangeAuraBook()
	{
		// A treasure hunter returns to the current transit mode after the aura book; other
		// missions return to Confirm.
		if (go.playerInfo.IsTreasureHunter)
		{
			TransitToViewAuraBook(Home.PageViewAuraBook.Type.Select, go.transitMode);
		}
		else
		{
			TransitToViewAuraBook(Home.PageViewAuraBook.Type.Select, TransitMode.Confirm);
		}
	}

	void OnPressConfirmChangeTeam()
	{
		// Adds teamCount before the modulo so the index wraps within 0..teamCount-1. With
		// teamCount 3, index 2 becomes (2+1+3)%3 = 0.
		go.playerInfo.teamIndex = (go.playerInfo.teamIndex + 1 + go.playerInfo.teamCount) % go.playerInfo.teamCount;
		pageMissionConfirm.ChangeTeam();
	}
	
	void OnPressConfirmChangeTeamLeft()
	{
		// Ignores the press while the tutorial config disables deck selection.
		if (TutorialController.isReady && 
			TutorialController.instance.homeConfig.dungeon.disableDeckSelect) return;

		// Steps back with wraparound: with teamCount 3, index 0 becomes (0-1+3)%3 = 2.
		go.playerInfo.teamIndex = (go.playerInfo.teamIndex - 1 + go.playerInfo.teamCount) % go.playerInfo.teamCount;
		pageMissionConfirm.ChangeTeam();
	}

	void OnPressConfirmChangeTeamRight()
	{
		if (TutorialController.isReady && 
			TutorialController.instance.homeConfig.dungeon.disableDeckSelect) return;

		// In the two treasure hunter confirm modes the index is not advanced, but ChangeTeam is
		// still called to refresh the page.
		if (go.transitMode != TransitMode.TreasureHunterConfirm &&
			go.transitMode != TransitMode.TreasureHunterReserveConfirm)
		{
			go.playerInfo.teamIndex = (go.playerInfo.teamIndex + 1 + go.playerInfo.teamCount) % go.playerInfo.teamCount;
		}
		pageMissionConfirm.ChangeTeam();
	}
	
	void OnPressConfirmDeckUnit(int index)
	{
		// Only stores the slot and arms the long-press callback; the detail opens later in
		// OnLongPressConfirmDeckUnit.
		confirmDeckUnitIndex = index;
		isLongPressStart = true;
		longPressCallBack = OnLongPressConfirmDeckUnit;
	}

	void OnLongPressConfirmDeckUnit()
	{
		// An empty deck slot falls back to GetCombiPartner. The partner's unitId and selfPairId
		// are then set to its unit's pairUnitId so the detail shows the pair unit. If neither
		// yields a member, nothing opens.
		var deck = go.playerInfo.CreateDeck();
		unitDetailMemberInfo = deck[confirmDeckUnitIndex];
		bool openDetail = (unitDetailMemberInfo != null);
		if (!openDetail)
		{
			unitDetailMemberInfo = GetCombiPartner(deck, confirmDeckUnitIndex);
			if (unitDetailMemberInfo != null)
			{
				openDetail = true;
				var unit = go.GetUnit(unitDetailMemberInfo.unitId);
				unitDetailMemberInfo.unitId = unit.pairUnitId;
				unitDetailMemberInfo.selfPairId = unit.pairUnitId;
			}
		}
		
		if (openDetail)
		{
			// The detail page is told to come back to Confirm.
			unitDetailBackTransitMode = TransitMode.Confirm;
			TransitTo(TransitMode.UnitDetail);
		}
	}

	void OnPressProgress(GameObject obj)
	{
		if (go.transitMode == TransitMode.TreasureHunterConfirm ||
			go.transitMode == TransitMode.TreasureHunterReserveConfirm)
		{
			// In treasure hunter confirm modes a deck whose wait slots are all 0 or negative needs
			// a confirmation first. The pressed object is kept in pressProgressObject for the Yes
			// handler.
			var deck = go.playerInfo.GetTreasureDeck(go.dungeonIndex);
			bool exist = false;
			foreach (var a in deck.waitDeckUnits)
			{
				if (a > 0)
				{
					exist = true;
					break;
				}
			}

			if (!exist)
			{
				OpenGenericConfirmDialog(pageMissionConfirm, TreasureHunterStartConfirmDialogYes, go.transitMode, 
				                         go.homeStringList.GetString(HomeUnitViewEnum.Telop_TreasureHunterDialogTitle),
				                         go.homeStringList.GetString(HomeUnitViewEnum.Telop_TreasureHunterDialogText),
				                         UnityEngine.Color.white);
				pressProgressObject = obj;
				return;
			}
		}

		// A changed deck is saved first, with Confirm as the back mode; otherwise the sneak starts
		// at once.
		if (isChangedDeck())
		{
			SetBackTransitMode(TransitMode.Confirm);
			SetConnectWaitStatus(ConnectWaitStatus.SaveDeck);
			StartConnecting(new ConnectTypeSaveDeck(true), Home.DialogFlowData.ReadToBackPage);
		}
		else
		{
			StartDungeionSneak(obj);
		}
	}

	void TreasureHunterStartConfirmDialogYes()
	{
		// Same branch as the end of OnPressProgress, run after the player confirms starting
		// without wait units.
		if (isChangedDeck())
		{
			SetBackTransitMode(TransitMode.Confirm);
			SetConnectWaitStatus(ConnectWaitStatus.SaveDeck);
			StartConnecting(new ConnectTypeSaveDeck(true), Home.DialogFlowData.ReadToBackPage);
		}
		else
		{
			StartDungeionSneak(pressProgressObject);
		}
	}

	public bool CheckDeckSneakTreasureHunter()
	{
		// Reports whether the treasure deck has no repeated name id across the selection and wait
		// units together, skipping ids of 0 or less. For example, if wait member 15 has the same
		// name id as selection member 10, it returns false and the wait loop stops.
		var deck = go.playerInfo.GetTreasureDeck(go.dungeonIndex);
		List<int> nameIdList = new List<int>();
		var unc = new TreasureHunter.UnitNameChecker();

		int count = 0;
		bool unlimited = false;
		foreach (var mid in deck.selectionDeckUnits)
		{
			if (mid <= 0) continue;

			var nameId = unc.GetNameId(go.playerInfo.GetMember(mid));
			if ((count > 0) && nameIdList.Contains(nameId))
			{
				unlimited = true;
				break;
			}

			nameIdList.Add(nameId);
			count += 1;
		}

		// Wait units are checked against the names already gathered from the selection, so a clash
		// between the two lists also counts.
		if (!unlimited)
		{
			foreach (var mid in deck.waitDeckUnits)
			{
				if (mid <= 0) continue;
				
				var nameId = unc.GetNameId(go.playerInfo.GetMember(mid));
				if ((count > 0) && nameIdList.Contains(nameId))
				{
					unlimited = true;
					break;
				}
				
				nameIdList.Add(nameId);
				count += 1;
			}
		}

		return !unlimited;
	}

	public void PlayMissionPrologue(StageInfo stageInfo)
	{
		// A negative prologueEventId means no story event; in both cases the page moves to ToGame.
		if (stageInfo.prologueEventId >= 0)
		{
			pageSceneJump.nextScene = Home.PageSceneJump.NextScene.StoryEvent;
			pageSceneJump.storyEventId = stageInfo.prologueEventId;
		}

		TransitTo(TransitMode.ToGame);
	}

	void StartDungeionSneak(GameObject obj)
	{
		go.battleMilestone = null;

		// Normal missions get a clear-info entry with 0 for the stage if none exists yet; hunter
		// and treasure hunter missions skip this.
		if (!go.playerInfo.isHunterMission && !go.playerInfo.IsTreasureHunter)
		{
			int stageId = go.stageIds[go.stageIndex];
			var stageInfo = go.playerInfo.GetStageClearInfo(stageId);
			if (stageInfo == null)
			{
				go.playerInfo.SetStageClearInfo(stageId, 0);
			}
		}

		// Campaign extras are rebuilt before the request so the battle uses those valid now.
		CorrectCampaignInBattle();

		obj.GetComponent<Tween>().isSelected = true;
		// An empty retry token sends a create-token request with 0; otherwise a sneak request is
		// sent. isHunterMission is tested before IsTreasureHunter, so it wins if both are set.
		if (string.IsNullOrEmpty(go.retryToken))
		{
			if (go.playerInfo.isHunterMission)
			{
				StartConnecting(new ConnectTypeHxMCreateToken(0), Home.DialogFlowData.ReadToBackPage);
			}
			else if (go.playerInfo.IsTreasureHunter)
			{
				StartConnecting(new ConnectTypeTreasureHunterCreateToken(0), Home.DialogFlowData.ReadToBackPage);
			}
			else
			{
				StartConnecting(new ConnectTypeCreateToken(0), Home.DialogFlowData.ReadToBackPage);
			}
		}
		else
		{
			if (go.playerInfo.isHunterMission)
			{
				StartConnecting(new ConnectTypeHxMDungeonSneak(), Home.DialogFlowData.ReadToBackPage);
			}
			else if (go.playerInfo.IsTreasureHunter)
			{
				StartConnecting(new ConnectTypeTreasureHunterSneak(), Home.DialogFlowData.ReadToBackPage);
			}
			else
			{
				StartConnecting(new ConnectTypeDungeonSneak(), Home.DialogFlowData.ReadToBackPage);
			}
		}
	}

	void CorrectCampaignInBattle()
	{
		// Rebuilds campaignInBattle from scratch as a list without duplicates of extras ids from
		// campaigns valid at the current time.
		go.campaignInBattle.Clear();

		var nowTime = TimeUtil.GetNowTime();
		foreach (var campaignMission in go.campaignMission)
		{
			if (!campaignMission.IsValid(nowTime)) continue;
			
			var extrasId = CampaignExtrasId.None;
			// Dungeon type index 0 is matched by normal index, 2 by special index and 3 by hard
			// index; any other type index adds no extras.
			if (go.dungeonTypeIndex == 0)
			{
				if (campaignMission.ExistNormalIndex(go.dungeonIndex)) extrasId = campaignMission.extrasId;
			}
			else if (go.dungeonTypeIndex == 2)
			{
				if (campaignMission.ExistSpecialIndex(go.dungeonIndex)) extrasId = campaignMission.extrasId;
			}
			else if (go.dungeonTypeIndex == 3)
			{
				if (campaignMission.ExistHardIndex(go.dungeonIndex)) extrasId = campaignMission.extrasId;
			}
			
			// The Exists check keeps each extras id once, even when several campaigns share it.
			if ((extrasId != CampaignExtrasId.None) && 
			    !go.campaignInBattle.Exists(obj => obj == campaignMission.extrasId))
			{
				go.campaignInBattle.Add(campaignMission.extrasId);
			}
		}
	}

	void OnPressBasicDialogButton(string pressEvent)
	{
		switch (pressEvent)
		{
			case "press1":
				break;
			case "press2":
				break;
			case "press3":
				break;
			case "press4":
				break;
		}
	}

	void OnPressRewardUnit(GameObject obj)
	{
		pageMissionReward.OnPressUnit(obj.GetComponent<MUnit>());
	}

	void OnLongPressRewardUnit()
	{
		pageMissionReward.OnLongPressUnit();
	}

	void OnPressRewardSkip()
	{
		// Clears the wait flag and sets the skip flag together, so the reward page stops waiting
		// and skips.
		pageMissionReward.isRewardWait = false;
		pageMissionReward.isRewardSkip = true;
	}

	void OnPressHxMRewardOk()
	{
		pageMissionReward.EnableHxMGetReward(false);
	}

	void OnPressRewardOk()
	{
		// The hunter-mission flag is cleared on leaving the rewards.
		go.playerInfo.isHunterMission = false;

		// Friend proposal is offered only when there was a friend, the friend's userId is not
		// negative and not already in the friend list; otherwise the page goes home.
		if (go.playerInfo.friend != null &&
			!go.IsInFriends(go.playerInfo.friendInfo.userId) &&
			(go.playerInfo.friendInfo.userId >= 0))
		{
			friendInfo = go.playerInfo.friendInfo;
			pageFriendConfirm.proposeTransitMode = TransitMode.Home;
			pageFriendConfirm.type = Home.PageFriendConfirm.Type.Propose;
			TransitTo(TransitMode.FriendConfirm);
		}
		else
		{
			TransitTo(TransitMode.Home);
		}
	}

	void OnPressRankupOk()
	{
		pageMissionReward.EnableRankup(false);
	}

	void OnPressRewardJewelOk()
	{
		pageMissionReward.EnableRewerdJewel(false);
	}
	
	public bool CheckDeckSneakMission()
	{
		// Null slots are skipped. A double character main is checked again through its sub member
		// from CreateDoubleCharacterSubMemberInfo, and any failure rejects the whole deck.
		MemberInfo[] deck = go.playerInfo.CreateDeck();
		foreach (var member in deck)
		{
			if (member == null) continue;

			if (!CheckUnitSneakMission(member)) return false;

			var unit = go.GetUnit(member.unitId);
			if (unit.IsDoubleCharacterMain)
			{
				MemberInfo subMember = go.CreateDoubleCharacterSubMemberInfo(member, unit);
				if (!CheckUnitSneakMission(subMember)) return false;
			}
		}

		return true;
	}

	public bool CheckUnitSneakMission(MemberInfo member)
	{
		return CheckUnitSneakMission(go.DungeonLimited, member.unitId, member.abilityLevel, member.IsDoubleCharacterSub());
	}

	public bool CheckUnitSneakMission(int unitId, int abilityLevel)
	{
		return (CheckUnitSneakMission(go.DungeonLimited, unitId, abilityLevel, false));
	}
	
	bool CheckUnitSneakMission(DungeonLimitedList dungeonLimited, int unitId, int abilityLevel, bool isSub = false)
	{
		// Without a dungeon limit every unit passes.
		if (!dungeonLimited.IsLimited()) return true;

		// Sub members are looked up through GetPairUnit, main members through GetUnit.
		var unit = isSub ? go.GetPairUnit(unitId) : go.GetUnit(unitId);
		bool isDoubleChara = (unit.IsDoubleCharacterMain || isSub);
		bool cond = true;
		// cond keeps the result of the last DoubleCharacter entry only, compared against 1. With
		// no such entry it stays true.
		foreach (var limitedData in dungeonLimited.dataList)
		{
			switch ((DungeonLimitedCategory)limitedData.category)
			{
				case DungeonLimitedCategory.DoubleCharacter:
					cond = CheckSneakLimitedInt(limitedData, 1);
					break;
			}
		}
		// A double character that passes this check returns true without the type, attribute, cost
		// and rarity checks below.
		if (isDoubleChara && !cond) return false;

		if (!isDoubleChara)
		{
			// Every limit entry must pass. A category outside the five listed leaves ret false and
			// rejects the unit. DoubleCharacter passes here, since isDoubleChara is false in this
			// branch.
			foreach (var limitedData in dungeonLimited.dataList)
			{
				var category = (DungeonLimitedCategory)limitedData.category;
				bool ret = false;
				switch (category)
				{
					case DungeonLimitedCategory.Type:
						ret = CheckSneakLimitedBit(limitedData, unit.type);
						break;
					case DungeonLimitedCategory.Attr:
						ret = CheckSneakLimitedBit(limitedData, unit.attr);
						break;
					case DungeonLimitedCategory.Cost:
						ret = CheckSneakLimitedInt(limitedData, unit.CostWithAbility(abilityLevel, false));
						break;
					case DungeonLimitedCategory.Rare:
						ret = CheckSneakLimitedInt(limitedData, unit.rare);
						break;
					case DungeonLimitedCategory.DoubleCharacter:
						ret = (!isDoubleChara || CheckSneakLimitedInt(limitedData, 1));
						break;
				}
				
				if (!ret) return false;
			}
		}
		
		return true;
	}

	bool CheckSneakLimitedBit(DungeonLimitedData limitedData, int bitShift)
	{
		// The shift binds before the mask: with bitShift 2 it tests data & 4, so a data of 5
		// passes.
		return ((limitedData.data & 1 << bitShift) > 0);
	}
	
	bool CheckSneakLimitedInt(DungeonLimitedData limitedData, int comp)
	{
		// data is the limit and comp the unit value. Equal needs a match, AndLess passes when comp
		// is at most data, AndOver when comp is at least data. For a cost limit of 20 with
		// AndLess, a cost of 15 passes and 25 fails. Any other sign passes.
		switch ((DungeonLimitedSign)limitedData.sign)
		{
			case DungeonLimitedSign.Equal:
				return (limitedData.data == comp);
			case DungeonLimitedSign.AndLess:
				return (limitedData.data >= comp);
			case DungeonLimitedSign.AndOver:
				return (limitedData.data <= comp);
		}

		return true;
	}

	void OnPressGainExpInDeckSkip()
	{
		pageGainExpInDeck.SkipGainExp();
	}

	void OnPressGainExpInDeckOk()
	{
		pageGainExpInDeck.ClosePage();
	}

	#region TransitMode.ConfirmSell
	/// <summary>
	/// Makes the generic confirm dialog return to ConfirmSell.
	/// </summary>
	private void SetConfirmSellBackTransitMode()
	{
		pageGenericConfirmDialog.backTransitMode = TransitMode.ConfirmSell;
	}
	private static bool IsNonZero(int x) { return x != 0; }
	#endregion


	#region Connect
	/// <summary>
	/// Base for one server exchange: a subclass constructor starts a request on go.net.
	/// Finished(hm) then applies the matching go.net response. InternalError returns None unless
	/// overridden.
	/// </summary>
	public abstract class ConnectTypeBase
	{
		/// <summary>
		/// Read again on every access, so it always reflects the current GlobalObject.instance.
		/// </summary>
		public GlobalObject go { get { return GlobalObject.instance; } }
		
		public abstract void Finished(HomeManager hm);
		public virtual TransitDialog.Type InternalError(HomeManager hm) { return TransitDialog.Type.None; }
	}

	public class ConnectTypeAuth : ConnectTypeBase
	{
		public ConnectTypeAuth()
		{
			go.net.StartAuth();
		}
		
		public override void Finished(HomeManager hm)
		{
			// The Auth wait status is cleared before the player data is applied.
			hm.ResetConnectWaitStatus(ConnectWaitStatus.Auth);
			
			// 結果がログインだったので適用
			go.ApplyPlayerData(go.net.resGetPlayerData);
		}
	}

	private class ConnectTypeInherit : ConnectTypeBase
	{
		public ConnectTypeInherit(string _akey, int _uid)
		{
			go.net.StartInherit(_akey, _uid);
		}

		public override void Finished(HomeManager hm)
		{
			// 1001 shows an error message with the response date converted from UTC and shifted by
			// LOCALE_TIME hours. 0 passes the response to TransferYesProxy. Any other code does
			// nothing here.
			switch (hm.go.net.resInherit.res)
			{
			case 1001:
				string message = string.Format(go.homeStringList.GetString(HomeErrorEnum.Error_InheritOver),
				                                 TimeUtil.GetDateTimeUTC(go.net.resInherit.date).AddHours(GlobalObject.LOCALE_TIME));
				hm.pageGenericDialog.Open(go.transitMode, string.Empty, message, UnityEngine.Color.white);
				break;
			case 0:
				hm.TransferYesProxy(hm.go.net.resInherit);
				break;
			default:
				break;
			}
		}
	}

	private class ConnectTypeInvitePublish : ConnectTypeBase
	{
		public ConnectTypeInvitePublish(string _akey, int _uid)
		{
			go.net.StartInvitePublish(_akey, _uid);
		}

		public override void Finished(HomeManager hm)
		{
			// Tabs and back button are disabled before the result is known, for both outcomes.
			hm.isTabEnabled = false;
			hm.UpdateBackButtonEnable();
			// Only 1100 shows the error; every other code shows the invite output window and moves
			// to the Invite phase.
			if (go.net.resCampaignMakeInvite.res != 1100) // 募集中のものが無いエラー
			{
				hm.serialManager.SetInviteOutputWindow(go.net.resCampaignMakeInvite);
				hm.pageSerial.ChangePhase(PageSerial.SerialPhase.Invite);
			}
			else
			{
				hm.pageGenericDialog.Open(go.transitMode, string.Empty, go.homeStringList.GetString(HomeErrorEnum.Error_InviteOver), UnityEngine.Color.white);
			}
		}
	}

	private class ConnectTypeInviteAckEntry : ConnectTypeBase
	{
		public ConnectTypeInviteAckEntry(string _akey, int _uid)
		{
			go.net.StartInviteAckEntry(_akey, _uid);
		}

		public override void Finished(HomeManager hm)
		{
			// Only 1101 shows the error dialog; every other code returns to the Top phase.
			if (go.net.resCampaignCheckInvite.res != 1101)
			{
				hm.pageSerial.ChangePhase(PageSerial.SerialPhase.Top);
			}
			else
			{
				hm.pageGenericDialog.Open(go.transitMode, string.Empty, go.homeStringList.GetString(HomeErrorEnum.Error_InviteUse), UnityEngine.Color.white);
			}
		}
	}

	private class ConnectTypeInviteEntry : ConnectTypeBase
	{
		public ConnectTypeInviteEntry(string _akey, int _uid, int _code, string _token)
		{
			go.net.StartInviteEntry(_akey, _uid, _code, _token);
		}

		public override void Finished(HomeManager hm)
		{

			int resultCode = go.net.resCampaignInviteEntry.res;
			// The return-to-top flag is set from the code before branching, so the failed phase
			// can use it.
			hm.serialManager.IsResErrorReturnTop = hm.serialManager.IsCheckResReturnTop(resultCode);
			// Only 1100 to 1104 count as failures; any other code, including unlisted ones, leads
			// to Success.
			switch (resultCode)
			{
				//シリアルコード入力成功
				default:
					hm.pageSerial.ChangePhase(PageSerial.SerialPhase.Success);
					break;
				//エラー
				case 1100:
				case 1101:
				case 1102:
				case 1103:
				case 1104:
					// エラーテキストを準備
					hm.serialManager.SetConnectFailedText(resultCode);
					// 接続失敗フェイズに移行
					hm.pageSerial.ChangePhase(PageSerial.SerialPhase.Failed);
					break;
			}
		}
	}

	private class ConnectTypeInviteGetData : ConnectTypeBase
	{
		public ConnectTypeInviteGetData()
		{
			go.net.StartInviteGetData();
		}
		
		public override void Finished(HomeManager hm)
		{
			hm.serialManager.SetInviteData(hm.go.net.resInviteGetData);

			// お知らせ情報を更新
			go.infoLinks.SetPrivilage(hm.go.net.resInviteGetData.links);

			hm.TransitTo(TransitMode.Serial);
		}
	}

	private class ConnectTypeSerialPreEntry : ConnectTypeBase
	{
		public ConnectTypeSerialPreEntry()
		{
			go.net.StartSerialPreEntry();
		}
		
		public override void Finished(HomeManager hm)
		{
			hm.serialManager.SetSerialwindowLayout();

			hm.pageSerial.ChangePhase(PageSerial.SerialPhase.Serial);
		}
	}

	private class ConnectTypeSerialEntry : ConnectTypeBase
	{
		public ConnectTypeSerialEntry(string code)
		{
			// The serial token on go.net at construction is sent with the code.
			string serialToken = go.net.serialToken;
			go.net.StartSerialEntry(code, serialToken);
		}

		public override void Finished(HomeManager hm)
		{
			int resultCode = go.net.resSerialEntry.res;
			// As with invite entry, only 1200 to 1205 go to Failed; every other code leads to
			// Success.
			hm.serialManager.IsResErrorReturnTop = hm.serialManager.IsCheckResReturnTop(resultCode);
			switch (resultCode)
			{
				//シリアルコード入力成功
				default:
				hm.pageSerial.ChangePhase(PageSerial.SerialPhase.Success);
					break;
				//エラー
				case 1200:
				case 1201:
				case 1202:
				case 1203:
				case 1204:
				case 1205:
				// エラーテキストを準備
					hm.serialManager.SetConnectFailedText(resultCode);
					// 接続失敗フェイズに移行
					hm.pageSerial.ChangePhase(PageSerial.SerialPhase.Failed);
					break;
			}
		}
	}

	public class ConnectTutorial : ConnectTypeBase
	{
		public ConnectTutorial()
		{
			Do();
		}

		void Do()
		{
			// A request is sent only for a Main tutorial; type stays at its default when not in a
			// tutorial.
			if (go.tutorialControler.isTutorial)
			{
				type = go.tutorialControler.type;
				switch (type)
				{
					case TutorialController.Type.None:
						break;
					case TutorialController.Type.Main:
						go.net.StartTutorialMain();
						break;
				}
			}
		}
		
		TutorialController.Type type;
		
		public override void Finished(HomeManager hm)
		{
			// Whatever the tutorial type, player data is requested afterwards, so the tutorial
			// result is followed by a fresh player data load.
			hm.ResetConnectWaitStatus(ConnectWaitStatus.Tutorial);
			
			switch (type)
			{
				case TutorialController.Type.None:
					break;
				case TutorialController.Type.Main:
					go.tutorialControler.Apply(go.net.resTutorialMain);
					break;
			}
			
			hm.StartConnecting(new ConnectTypeGetPlayerData(), Home.DialogFlowData.ReadToBackPage);
		}
	}

	public class ConnectTypeTutorialMainProgress : ConnectTypeBase
	{
		public ConnectTypeTutorialMainProgress(int progress)
		{
			// Only progress 1 and 8 send a request; other values send nothing, yet Finished still
			// clears the Tutorial wait status.
			switch (progress)
			{
				case 1:
					go.net.StartTutorialMainProgress1();
					break;
				case 8:
					go.net.StartTutorialMainProgress8();
					break;
				default:
					break;
			}
		}
		
		public override void Finished(HomeManager hm)
		{
			hm.ResetConnectWaitStatus(ConnectWaitStatus.Tutorial);
		}
	}
	#endregion

	#region PreConnect
	private class ConnectTypeEula : ConnectTypeBase
	{
		TransitMode nextTransit = TransitMode.Home;
		AppNet.Phase cachePhase = AppNet.Phase.StartUp;

		public ConnectTypeEula(AppNet.Phase phase, TransitMode _mode)
		{
			nextTransit = _mode;
			cachePhase = phase;
			go.net.StartEula(phase);
			// lockAppNet holds a label naming this request until Finished sets it back to null.
			var _this = "(Lock)Eula " + this;
			go.net.lockAppNet = _this;
		}
		
		public override void Finished(HomeManager hm)
		{
			go.net.lockAppNet = null;

			// EULA情報を更新する
			hm.EulaPhase = this.cachePhase;

			// No page change when the target equals the current mode. From ViewText, EulaSelect or
			// Info the move is handed to pageViewText; from elsewhere it happens at once.
			if (nextTransit != go.transitMode)
			{
				switch (go.transitMode)
				{
					case TransitMode.ViewText:
					case TransitMode.EulaSelect:
					case TransitMode.Info:
						hm.pageViewText.SetTransit(nextTransit);
						break;
					default:
						hm.TransitTo(nextTransit);
						break;
				}
			}
			
			// Only the Eula phase puts the title and a blank line before the body; other phases
			// show the body alone.
			string text = cachePhase == AppNet.Phase.Eula ? (go.net.eText[cachePhase].title + "\n\n") : string.Empty;
			text += go.net.eText[cachePhase].body;
			CYSAREX.Singleton<EulaManager>.Instance.SetEulaLabel(text, cachePhase, hm.gameObject);
		}
	}
	#endregion

	#region Preconnect
	private class ConnectTypePurchaseHistory : ConnectTypeBase
	{
		public ConnectTypePurchaseHistory()
		{
			go.net.StartPurchaseHistory();
		}
		
		public override void Finished(HomeManager hm)
		{
			var res = go.net.resPurchaseHistory;
			hm.pagePurchaseHistoryDialog.Open(res.paid, res.free);
		}
	}
	#endregion

	#region Preconnect
	private class ConnectTypeGetPlayerData : ConnectTypeBase
	{
		System.Action callback;
		public ConnectTypeGetPlayerData()
		{
			Do();
		}
		
		public ConnectTypeGetPlayerData(System.Action callback)
		{
			// Do starts the request before the callback is stored; the callback runs only in
			// Finished, after the data and new counts are applied.
			Do();
			this.callback = callback;
		}

		void Do()
		{
			go.net.StartGetPlayerData();
		}
		
		public override void Finished(HomeManager hm)
		{
			// Clears the PlayerInfo wait status, then applies the data before the counts are
			// refreshed from it.
			hm.ResetConnectWaitStatus(ConnectWaitStatus.PlayerInfo);
			
			go.ApplyPlayerData(go.net.resGetPlayerData);
			
			//リボン、new情報を更新
			hm.UpdateAllNewCount();

			if (callback != null) callback();
		}
	}
	#endregion

	#region SellConfirmReserve & PreConnect
	private class ConnectTypeSellUnit : ConnectTypeBase
	{
		public ConnectTypeSellUnit(int[] unitNoList)
		{
			go.net.StartSellUnit(unitNoList);
		}
		
		public override void Finished(HomeManager hm)
		{
			go.PlaySe(SeName.get_jenny);

			// Material units are reset before the sale result is applied, then counts are
			// refreshed and the unit list is shown.
			hm.InitMaterialUnits();
			
			go.ApplySellUnit(go.net.resSell);
			
			//リボン、new情報を更新
			hm.UpdateAllNewCount();
			
			hm.TransitTo(TransitMode.ViewUnit);
		}
	}

	private partial class ConnectTypePowerUp : ConnectTypeBase
	{
		/// <summary>
		/// Starts one of four requests by power-up type; any other type value starts nothing.
		/// </summary>
		public ConnectTypePowerUp(int baseUnitNo, int[] sozaiUnitNoList, AppNet.PowerUpType type)
		{
			switch (type)
			{
			case AppNet.PowerUpType.Normal:
				go.net.StartPowerUp(baseUnitNo, sozaiUnitNoList);
				break;
			case AppNet.PowerUpType.Skill:
				go.net.StartSkillUp(baseUnitNo, sozaiUnitNoList);
				break;
			case AppNet.PowerUpType.Ability:
				go.net.StartAbilityUp(baseUnitNo, sozaiUnitNoList);
				break;
			case AppNet.PowerUpType.Param:
				go.net.StartParameterBoost(baseUnitNo, sozaiUnitNoList);
				break;
			}
		}
	}
	// オーラの書売却
	private class ConnectTypeSellAuraBook : ConnectTypeBase
	{
		/// <summary>
		/// Sells amount copies of aura book bid; Finished plays the sound, applies the result,
		/// refreshes counts and shows the aura book list.
		/// </summary>
		public ConnectTypeSellAuraBook(int bid, int amount)
		{
			go.net.StartSellAuraBook(bid, amount);
		}

		public override void Finished(HomeManager hm)
		{
			go.PlaySe(SeName.get_jenny);

			go.ApplySellAuraBook(go.net.resSellAuraBook);

			//リボン、new情報を更新
			hm.UpdateAllNewCount();

			hm.TransitTo(TransitMode.ViewAuraBook);
		}
	}
	#endregion
}
