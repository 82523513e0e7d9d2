/*
 * Runs the deck editing page. The constructor builds one team marker per team, sized for the
 * larger team count of the first two deck types. Start rebuilds the page for hm's current deck and
 * team index: it stores the back targets, initializes the edit windows once, applies the current
 * Config, and lays out the cost label and the markers. Flicking changes hm.TeamIndex and calls
 * ChangeTeam, which picks slide directions and sets swapDelay. Update counts swapDelay down and
 * then runs Start again, so the new team slides in while the out-window still shows the old one.
 */
using System;
using UnityEngine;
using CYSAREX;

public partial class HomeManager : Singleton<HomeManager>
{
	public partial class PageEditDeck : Home.PageBase {
		public enum Config{
			Normal,
			Arrange,
		}

		/// <summary>
		/// Sizing the markers for the larger team count lets Start reuse them for either deck type
		/// and hide the ones it does not need.
		/// </summary>
		public PageEditDeck(HomeManager hm, Transform root) : base(hm, root) {
			int teamCount = 0;
			for(int i=0 ; i<2 ; ++i) {
				teamCount = Mathf.Max(teamCount, hm.GetEditDeckCtrl((HomeCRL.DeckType)i).TeamCount);
			}
			_DataPageEditDeck.teamMarkerSprites = new UISprite[teamCount];
			for(int i=0 ; i<teamCount ; ++i) {
				GameObject markerObj = (GameObject) UnityEngine.Object.Instantiate(hm.categoryMarkerPrefab);
				CYSAREX.Utility.SetParentIdentity(_DataPageEditDeck.teamMarkerRoot, markerObj);
				_DataPageEditDeck.teamMarkerSprites[i] = markerObj.GetComponentInChildren<UISprite>();
			}
		}

		public override bool isOnTransitMode(TransitMode transitMode){
			// The page also stays on while a generic confirm dialog opened from this page is
			// shown.
			return transitMode == TransitMode.EditDeck || (transitMode == TransitMode.GenericConfirmDialog && hm.pageGenericConfirmDialog.parentPage == this);
		}
		public override string GetMessage() {
			switch(config){
			case Config.Normal:	return go.homeStringList.GetString(HomeEditDeckEnum.Telop);
			default:			return go.homeStringList.GetString(HomeEditDeckEnum.Telop_Swipe);
			}
		}

		public override void Start() {
			base.Start();
			SaveBackTransit();
			InitStat();
			{	
				UpdateConfig();
				hm.OnReleaseSwipeDeck();
			}
			if(hm.isStoreDeck)
				hm.StoreDeck();
			_DataPageEditDeck.editDeckTeamLabel.text = hm.CurrentEditDeckCtrl.GetTeamName();
			{
				int deckCost = hm.CurrentEditDeckCtrl.DeckCost;
				int playerDeckCost = go.playerInfo.GetDeckCost();
				// The current cost turns red when it is over the player's limit. With cost 120 and
				// limit 100 the text is "[ff0000]120[ffffff] / 100"; the divider and the limit are
				// always white.
				_DataPageEditDeck.totalDeckCost.text = string.Format(
					"{0}{1}[ffffff] / {2}",
					deckCost<=playerDeckCost ? "[ffffff]" : "[ff0000]",
					deckCost,
					playerDeckCost);
			}
			_DataPageEditDeck.editDeckWindow.SetMode(hm.CurrentEditDeckCtrl);
			_DataPageEditDeck.editDeckWindowOut.SetMode(hm.CurrentEditDeckCtrl);
			_DataPageEditDeck.editDeckWindow.teamIndex = hm.TeamIndex;
			_DataPageEditDeck.editDeckWindow.UpdateAll();
			// Copies the window's unit controllers into hm's array, which OnStartSwipe searches.
			// The window must hold at least as many units as that array.
			for(int i=0 ; i<hm.m_deckUnitController.Length ; ++i)
				hm.m_deckUnitController[i] = _DataPageEditDeck.editDeckWindow.units[i];
			{
				int teamCount = hm.CurrentEditDeckCtrl.TeamCount;
				// Markers are spaced 80 apart and centred on zero. With 3 teams x starts at -80,
				// so the markers sit at -80, 0 and 80.
				var pos = new Vector3(80 * (teamCount-1) * -0.5f, 0f, 0f);
				for(int i=0 ; i<teamCount ; ++i) {
					_DataPageEditDeck.teamMarkerSprites[i].enabled = true;
					_DataPageEditDeck.teamMarkerSprites[i].spriteName = "MarkerEmpty";
					_DataPageEditDeck.teamMarkerSprites[i].transform.localPosition = pos;
					pos.x += 80f;
				}
				for(int i=teamCount ; i<_DataPageEditDeck.teamMarkerSprites.Length ; ++i) {
					_DataPageEditDeck.teamMarkerSprites[i].enabled = false;
				}
				// Only the current team's marker gets the filled sprite; the others keep
				// MarkerEmpty.
				_DataPageEditDeck.teamMarkerSprites[hm.TeamIndex].spriteName = "Marker";
			}
		}

		/**
		 * 特殊な遷移を考慮して、ラベル表示用と戻るバー用に分けて保持する
		 */
		private void SaveBackTransit() {
			// Returning from one of the listed sub-pages leaves the deck type and both stored
			// targets unchanged, so the page keeps the back target it got when it was first
			// entered.
			switch(hm.previousTransitMode){
			case TransitMode.ArenaTop:
				hm.editDeckType = HomeCRL.DeckType.Arena;
				_backTransit = TransitMode.ArenaTop;
				break;
			case TransitMode.ArenaConfirm:
			case TransitMode.ArenaExhibition:
				hm.editDeckType = HomeCRL.DeckType.Arena;
				_backTransit = hm.previousTransitMode;
				break;
			case TransitMode.ViewUnit:
			case TransitMode.UnitDetail:
			case TransitMode.ConfirmUnit:
			case TransitMode.GenericDialog:
			case TransitMode.DeckCostOver:
				break;
			case TransitMode.Dungeon:
			case TransitMode.HunterMissionSelect:
				hm.editDeckType = HomeCRL.DeckType.Mission;
				_backTransit = hm.previousTransitMode;
				_previousTransit = hm.previousTransitMode;
				break;
			case TransitMode.Unit:
				hm.editDeckType = HomeCRL.DeckType.Mission;
				_previousTransit = TransitMode.Unit;
				break;
			default:
				hm.editDeckType = HomeCRL.DeckType.Mission;
				_previousTransit = hm.previousTransitMode;
				break;
			}
		}

		public void OnBack() {
			var backTransit = TransitMode.Home;
			// Any deck type other than Arena or Mission goes back to Home.
			switch(hm.editDeckType){
			case HomeCRL.DeckType.Arena:
				backTransit = _backTransit;
				break;
			case HomeCRL.DeckType.Mission:
				// For Mission decks, only entries from Dungeon or HunterMissionSelect return
				// there; every other entry, Unit included, goes back to Unit.
				if(_previousTransit==TransitMode.Dungeon || _previousTransit==TransitMode.HunterMissionSelect){
					backTransit = _backTransit;
				}else{
					backTransit = TransitMode.Unit;
				}
				break;
			}
			hm.BackTo(backTransit);
		}

		/**
		 * 全ユニットが同時に表示されないので、一部でステータスだけを一度だけ初期化しておく
		 */
		private void InitStat() {
			// Start runs again on every team change, so this guard stops the windows from being
			// initialized more than once.
			if (isInit){
				return;
			}
			isInit = true;
			_DataPageEditDeck.editDeckWindow.Initialize();
			_DataPageEditDeck.editDeckWindowOut.Initialize();
		}

		public override void Update() {
			base.Update();

			// The window panel stays active only while its tween is alive. The rest of Update is
			// skipped when the page panel is not alive.
			Home.PageBase.SetActive(_DataPageEditDeck.editDeckWindow.panel.gameObject, _DataPageEditDeck.editDeckWindow.tween.isAlive);
			if (!isAlivePanel){
				return;
			}
			if(isOnChanged) {
				_DataPageEditDeck.editDeckWindow.tween.isOn = isOn;
			}
			UpdateSwap();
		}

		private void UpdateSwap() {
			// 編成チームセット完了
			if(swapDelay > 0) {
				// ChangeTeam sets swapDelay to 2, so the rebuild happens on the second Update
				// after it. Start refreshes the in-window for the new hm.TeamIndex before either
				// tween starts.
				if(--swapDelay == 0) {
					Start();
					_DataPageEditDeck.editDeckWindow.tween.SetStartIn(inType);
					_DataPageEditDeck.editDeckWindowOut.tween.SetStartOut(outType);
					// When the new team has finished sliding in, hm.isEvent is cleared and the
					// out-window that ChangeTeam showed is hidden again.
					_DataPageEditDeck.editDeckWindow.tween.callWhenTweenIn = delegate {
						hm.isEvent = false;
						Home.PageBase.SetActive(_DataPageEditDeck.editDeckWindowOut.panel.gameObject, false);
					};
				}
			}
		}

		public override void Flick(Dir dir) {
			base.Flick(dir);
			if(isOn) {
				int dirh = dir==Dir.Left ? -1 : (dir==Dir.Right ? 1 : 0);
				if(dirh!=0) {
					// Left adds one and Right subtracts one, with wrap-around; adding TeamCount
					// keeps the value non-negative before %. With 3 teams, Right from 0 gives (0 -
					// 1 + 3) % 3 = 2, and Left from 2 gives (2 + 1 + 3) % 3 = 0.
					hm.TeamIndex = (hm.TeamIndex - dirh + hm.TeamCount) % hm.TeamCount;
					ChangeTeam();
					go.PlaySe(SeName.page_ejection);
				}
			}
		}

		//表示モードを切り替える(通常⇔編成)
		public void ChangeConfig(){
			int max = Enum.GetNames(typeof(Config)).Length;
			// Moves to the next Config value and wraps, so with two values it switches between
			// Normal and Arrange.
			config = (Config)(((int)config+1)%max);
			UpdateConfig();
		}

		private void UpdateConfig(){
			hm.dataPageEditDeck.editDeckMask.SetMask(config);
			hm.dataPageEditDeck.editDeckWindow.ChangeConfig(config);
			hm.telop.SetMessage(GetMessage());

			switch(config){
			case Config.Normal:
				_DataPageEditDeck.editSwitchSprite.spriteName = "CharaFont_4";
				_DataPageEditDeck.editSwitchSprite.MakePixelPerfect();
				hm.isFlick = true;
				hm.isTabEnabled = true;
				break;
			case Config.Arrange:
				_DataPageEditDeck.editSwitchSprite.spriteName = "CharaFont_5";
				_DataPageEditDeck.editSwitchSprite.MakePixelPerfect();
				// Arrange turns off flicking and tabs. In both cases the back button state is
				// refreshed afterwards.
				hm.isFlick = false;
				hm.isTabEnabled = false;
				break;
			}

			hm.UpdateBackButtonEnable();
		}

		//編成スワイプ開始
		public void OnStartSwipe(DeckUnitController target){
		
			DeckUnitController pairTarget = null;
			int pairIndex = -1;
			
			// Finds the target's slot. If its member is a double-character sub, or its unit is a
			// double-character main, the partner slot from GetPartnerDeckIndex is dragged along
			// with it. An empty slot, or a target not in the array, leaves pairTarget null and
			// pairIndex -1.
			for(int i = 0; i < hm.m_deckUnitController.Length; ++ i){
				if(target == hm.m_deckUnitController[i]){
					MemberInfo mi = target.Member;
					if(mi != null){
						bool isTargetAtPartner = false;
						if(mi.IsDoubleCharacterSub()){
							isTargetAtPartner = true;
						}else{
							Unit u = go.GetUnit(mi.unitId);
							if(u != null && u.IsDoubleCharacterMain){
								isTargetAtPartner = true;
							}
						}
						if(isTargetAtPartner){
							pairIndex = go.GetPartnerDeckIndex(i, false);
							pairTarget = hm.m_deckUnitController[pairIndex];
						}
					}
					break;
				}
			}
		
			DragDeckObject.Create(panel.transform, _DataPageEditDeck.editDeckWindow.units, target,pairTarget,pairIndex);
		}
		//編成スワイプ終了
		public void OnFinishSwipe(DeckUnitController target){
		}
		public HomeManager.DataPageEditDeck _DataPageEditDeck{get{return hm.dataPageEditDeck;}}
		public void ChangeTeam() {
			// dir counts the forward steps from the team the window still shows to the new team;
			// more than half the team count is treated as moving backward. With 4 teams, going
			// from 0 to 3 gives dir 3, which is above 2, so the old team leaves to the right and
			// the new one enters from the left. Going from 0 to 1 gives dir 1 and the opposite
			// directions.
			int dir = (hm.TeamIndex - _DataPageEditDeck.editDeckWindow.teamIndex + hm.TeamCount) % hm.TeamCount;
			if( dir > (float)hm.TeamCount * 0.5f ) {
				outType = Tween.Type.Right;
				inType = Tween.Type.Left;
			} else {
				outType = Tween.Type.Left;
				inType = Tween.Type.Right;
			}
			hm.transitFrame = 15;
			// editDeckWindow.teamIndex still holds the old team here, because Start updates it
			// only after swapDelay runs out. The out-window takes that old index, and hm.isEvent
			// stays set until the slide-in finishes.
			_DataPageEditDeck.editDeckWindowOut.teamIndex = _DataPageEditDeck.editDeckWindow.teamIndex;
			hm.isEvent = true;
			Home.PageBase.SetActive(_DataPageEditDeck.editDeckWindowOut.panel.gameObject, true);
			swapDelay = 2;
		}
	}
}
