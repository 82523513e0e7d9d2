/*
 * Drives the home screen's lifecycle and its per-frame work. Start builds every page object in a
 * fixed order, registers the deck controllers and, when arriving from a cleared mission, adds the
 * reward pages; it then opens the screen for the current transit mode. Update refreshes the header
 * labels each frame and turns raw mouse input into touch, drag and flick states for the scroll
 * view, the flick view and every page. It also keeps the fade, the tutorial overlays and the
 * blocking colliders current, and handles the Escape key as a back press. The `isReady` flag keeps
 * resume handling off until Start has finished.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Home;

public partial class HomeManager : CYSAREX.Singleton<HomeManager> {
	/// <summary>
	/// Start.
	/// </summary>
	private System.Collections.IEnumerator Start() {

		// 判定抑制コライダー Start メソッドにて、パッケージ差し替えの取材のために直ぐ操作されてしまうので ONに
		dialogCollider.enabled				= true;
		// Tabs stay locked until a page unlocks them; Update pushes this flag to the footer each
		// frame.
		isTabEnabled					  = false;

		// Every later step reads `go` for player data, transit mode and assets, so it must be set
		// before anything else here.
		go					= GlobalObject.instance;
		arenaApi			= new ArenaApi(go);

		// With fade at -1 and target 0, Update steps the fade toward 0, taking 2/60 per frame, so
		// the screen fades in from black over about 30 frames.
		targetFade			= 0.0f;
		fade				= -1.0f;

		// Draws the opaque black fade at once, so the first frame shows black rather than a
		// half-built screen.
		UpdateFade();
		// Update is held off until every page exists, because Update walks `pages` and reads their
		// state.
		this.enabled		= false;

		Resources.UnloadUnusedAssets();
		// 第四アリーナ用データロード coroutine 化
		go.LoadArenaData();

		// The aura texture built here is released again in OnDestroyFunc.
		go.EncodeAuraAssetToTexture();

		InitializeBanner();
		InitializeDeckController();

		InitAppDialog();
		// モード生成

		tabNoticeIcons[0].SetOrgPosition(new Vector3(224.0f, 88.0f, -5.0f));
		// The first three tab badges get fixed original positions.
		tabNoticeIcons[1].SetOrgPosition(new Vector3(352.0f, 88.0f, -5.0f));
		tabNoticeIcons[2].SetOrgPosition(new Vector3(608.0f, 88.0f, -5.0f));

		// Insertion order matters: Update and flick dispatch walk `pages` in this order. Some
		// pages are kept only in this list and never get a named field.
		pages.Add(pageHome					= new PageHome					(this, homeRoot							));
		pages.Add(pageMissionTop			= new PageMissionTop			(this, mo.rootMissionTop				));
		pages.Add(new	  PageMissionAfterStageSelection(this, mo.rootMissionStageAfter));
		pages.Add(pageMissionConfirm		= new PageMissionConfirm		(this, mo.rootMissionConfirm			));
		pages.Add(pageMissionConfirmDeckWindow = new PageMissionConfirmDeckWindow(this, mo.rootMissionConfirmDeckWindow));
		pages.Add(pageSceneJump				= new PageSceneJump				(this, null												));
		pages.Add(new	  PageUnit							(this, unitRoot							));
		pages.Add(pageEditDeck				= new PageEditDeck				(this, editDeckRoot						));
		pages.Add(pageViewUnit				= new PageViewUnit				(this, viewUnitRoot						));
		pages.Add(pageUnitDetail			= new PageUnitDetail			(this, unitDetailRoot					));
		pages.Add(pageConfirmUnit			= new PageConfirmUnit			(this, confirmUnitRoot					));
		pages.Add(pageConfirmSell			= new PageConfirmSell			(this, confirmSellRoot					));
		pages.Add(pageWarning				= new PageWarning				(this, warningRoot						));
		pages.Add(pageError					= new PageError					(this, errorRoot						));
		pages.Add(pageEditStrMix			= new PageEditStrMix			(this, editStrMixRoot					));
		pages.Add(pageEditEvoMix			= new PageEditEvoMix			(this, editEvoMixRoot					));
		pages.Add(pageEventMix				= new PageEventMix				(this, eventMixRoot						));
		pages.Add(pageResultStrMix			= new PageResultStrMix			(this, resultStrMixRoot					));
		pages.Add(pageResultEvoMix			= new PageResultEvoMix			(this, resultEvoMixRoot					));
		pages.Add(pageEmpty					= new PageEmpty					(this, null								));

		pages.Add(pageEditAuraBook			= new PageEditAuraBook			(this, editAuraBookRoot					));
		pages.Add(pageViewAuraBook			= new PageViewAuraBook			(this, viewAuraBookRoot					));
		pages.Add(pageAuraBookDetail		= new PageAuraBookDetail		(this, auraBookDetailRoot				));
		pages.Add(pageAuraBookTradeSell		= new PageAuraBookTradeSell		(this, auraBookSellTradeRoot			));
		pages.Add(new	  PageShop							(this, shopRoot							));
		//H2.8対応 追加
		pages.Add(pageShopConfirmAge		= new PageShopConfirmAge		(this, shopConfirmAgeRoot				));
		pages.Add(pageGemShop				= new PageGemShop				(this, gemShopRoot						));
		pages.Add(pageGemBonusDialog		= new PageGemBonusDialog		(this, gemBonusDialogRoot				));
		pages.Add(pageShopDialog			= new PageShopDialog			(this, shopDialogRoot					));
		pages.Add(pageStaminaShop			= new PageStaminaShop			(this, staminaShopRoot					));
		pages.Add(pageUnitSlotShop			= new PageUnitSlotShop			(this, unitSlotShopRoot					));
		pages.Add(pageFriendSlotShop		= new PageFriendSlotShop		(this, friendSlotShopRoot				));
		pages.Add(pageAuraBookSlotShop		= new PageAuraBookSlotShop		(this, auraBookSlotShopRoot				));
		//H2.6対応．追加
		pages.Add(pageArenaTicketShop		= new PageArenaTicketShop		(this, arenaTicketShopRoot				));
		pages.Add(pageBiscuitGemShop		= new PageBiscuitGemShop		(this, biscuitGemShopRoot				));
		pages.Add(pageBiscuitGemShopSetNum	= new PageBiscuitGemShopSetNum	(this, biscuitGemShopSetNumRoot			));

		pages.Add(pageGacha					= new PageGacha					(this, gachaRoot						));
		pages.Add(pageConfirmGacha			= new PageConfirmGacha			(this, confirmGachaRoot					));
		pages.Add(pageEventGacha			= new PageEventGacha			(this, eventGachaRoot					));
		pages.Add(pageResultGacha			= new PageResultGacha			(this, resultGachaRoot					));

		// フレンド対応
		pages.Add(new		PageFriend			(this, friendRoot							));
		pages.Add(pageFriendList			= new PageFriendList			(this, friendListRoot					));
		pages.Add(pageFriendDetail			= new PageFriendDetail			(this, friendDetailRoot					));
		pages.Add(new		PageFriendSearchId	(this, friendSearchIdRoot				));
		pages.Add(pageFriendConfirm			= new PageFriendConfirm		(this, friendConfirmRoot				));
		pages.Add(pageFriendDialog			= new PageFriendDialog		(this, friendDialogRoot					));

		// システムメール
		pages.Add(pageMailViewer			= new PageMailViewer		(this, systemMailRoot					));
		pages.Add(pageMailDetail			= new PageMailDetail		(this, systemMailDetailRoot				));

		//追加　2014/06/10 アリーナ、狩人局、トレホン追加
		pages.Add(pageArenaLoading			= new PageArenaLoading			(this, null								));
		pages.Add(pageHxMLoading			= new PageHunterMissionLoading	(this, null								));
		pages.Add(pageTreasureHunterLoading	= new PageTreasureHunterLoading	(this, null								));
		pages.Add(pageDailyUpdate			= new PageDailyUpdate			(this, null								)); // Daily Update Dialog

		pages.Add(pageHunterReport			= new PageHunterReport			(this, hunterReportRoot					));
		pages.Add(pageConnecting			= new PageConnecting			(this, null								));

		//ダイアログ
		pages.Add(pageGenericDialog			= new PageGenericDialog			(this, genericDialogRoot				));
		pages.Add(pageGenericConfirmDialog	= new PageGenericConfirmDialog	(this, genericConfirmDialogRoot			));
		pages.Add(new PageDeckCostOver										(this, deckCostOverRoot					));
		pages.Add(pageUnitOver				= new PageUnitOver				(this, unitOverRoot						));
		pages.Add(pageAuraBookOver			= new PageAuraBookOver			(this, auraBookOverRoot					));


		pages.Add(pageEtc					= new PageEtc					(this, etcRoot							));
		pages.Add(pageNews					= new PageNews					(this, newsRoot							));
		pages.Add(pageHelp					= new PageHelp					(this, helpRoot							));
		pages.Add(pageSerial				= new PageSerial				(this, serialRoot						));
		pages.Add(pageBook					= new PageBook					(this, bookRoot							));
		pages.Add(pageTransfer				= new PageTransfer				(this, transferRoot						));
		pages.Add(pageUserRename			= new PageUserRename			(this, userRenameRoot					));
		pages.Add(new PageOption											(this, optionRoot						));
		pages.Add(pageViewText				= new PageViewText				(this, viewTextRoot						));
		pages.Add(pagePurchaseHistoryDialog	= new PagePurchaseHistoryDialog	(this, possessJewelDialogRoot			));
		pages.Add(_pageLoginCountViewer		= new PageLoginCountViewer		(this, loginCountViewerRoot				));
		// The phase is read from the transit mode the scene was entered with.
		StartPhase startPhase = GetStartPhase();

		switch (startPhase)
		{
		// Epilogue, reward and experience pages are created only when arriving from a cleared
		// mission, so `pageMissionReward` and `pageGainExpInDeck` are assigned only on that path.
		case StartPhase.ClearDungeon:
			pages.Add(new PageMissionEpilogue(this, null						));
			//迷宮報酬
			pages.Add(pageMissionReward		= new PageMissionReward(this, mo.rootMissionReward	));
			//経験値獲得エフェクト
			pages.Add(pageGainExpInDeck	= new PageGainExpInDeck	(this, mo.rootGainExpInDeck	));
			break;
		// An arena result needs no extra pages here.
		case StartPhase.ClearAreana:
			break;
		}

		// Runs after the pages exist and before the first transit, so the opening page does not
		// see a stale milestone.
		ClearBattleMilestone();

		// 生成したモードを有効にする
		this.enabled				  = true;

		// The scene opens on whatever mode the previous scene left in `go.transitMode`.
		TransitTo(go.transitMode);

		// Set last, so OnApplicationPause ignores a resume that comes before the screen is fully
		// built.
		isReady						  = true;

		// Nothing before this yields, so the whole setup runs within Unity's first step of the
		// coroutine.
		yield break;
	}

	/// <summary>
	/// Sets up the telop manager first, then hands it the campaign banner data held by the global
	/// object.
	/// </summary>
	void InitializeBanner(){
		telopManager.Initialize();
		telopManager.InitializeBanner(go.campaignBanner.GetCampaignBanner());
	}

	/// <summary>
	/// The page properties below wrap backing fields. They can be set only inside this class,
	/// mostly by the assignments in Start.
	/// </summary>
	public PageAuraBookTradeSell		pageAuraBookTradeSell		{
		get{ return _pageAuraBookTradeSell; }
		private set{ _pageAuraBookTradeSell = value; }
	}

	public PagePurchaseHistoryDialog		pagePurchaseHistoryDialog		{
		get{ return _pagePurchaseHistoryDialog; }
		private set{ _pagePurchaseHistoryDialog = value; }
	}

	public PageLoginCountViewer			pageLoginCountViewer			{
		get{ return _pageLoginCountViewer; }
		private set{ _pageLoginCountViewer = value; }
	}

	//ダイアログ
	public PageGenericDialog			pageGenericDialog			{
		get{ return _pageGenericDialog; }
		private set{ _pageGenericDialog = value; }
	}

	// フレンド対応
	public PageFriendList				pageFriendList			{
		get{ return _pageFriendList; }
		private set{ _pageFriendList = value; }
	}

	public PageFriendDetail				pageFriendDetail		{
		get{ return _pageFriendDetail; }
		private set{ _pageFriendDetail = value; }
	}

	public PageFriendConfirm			pageFriendConfirm		{
		get{ return _pageFriendConfirm; }
		private set{ _pageFriendConfirm = value; }
	}

	public PageFriendDialog				pageFriendDialog		{
		get{ return _pageFriendDialog; }
		private set{ _pageFriendDialog = value; }
	}

	/// <summary>
	/// Registers one edit-deck controller for each deck type, Mission and Arena, so the deck editor
	/// can pick the right rules by type.
	/// </summary>
	void InitializeDeckController(){
		editDeckController.Add(
			HomeCRL.DeckType.Mission,
			new EditMissionDeckController()
		);
		editDeckController.Add(
			HomeCRL.DeckType.Arena,
			new EditArenaDeckController()
		);
	}

	/// <summary>
	/// 修行場選択に戻った場合は、Stageを通っていないので、TOPに戻る際にはクリアしておく
	/// </summary>
	void ClearBattleMilestone(){
		// Drops both the in-memory milestone and the one saved for the player's current save slot,
		// so neither copy survives the return to the top screen.
		if(go.IsExistBattleMilestone()==true){
			go.battleMilestone = null;
			BattleMilestone.Reset(go.playerInfo.saveSlot);
		}
	}

	/// <summary>
	/// Maps the entry transit mode to a start phase: MissionClear gives ClearDungeon, ArenaResult
	/// gives ClearAreana, and every other mode gives Home.
	/// </summary>
	StartPhase GetStartPhase(){

		switch(go.transitMode){
		case TransitMode.MissionClear:	return StartPhase.ClearDungeon;
		case TransitMode.ArenaResult:	return StartPhase.ClearAreana;
		default:						return StartPhase.Home;
		}
	}

	/// <summary>
	///	OnDestroy
	/// </summary>
	protected override void OnDestroyFunc() {
		// `go` is null if Start never ran, and then there is nothing of this screen's to release.
		if (go != null) {
			go.UnloadAuraTexture();

			// BGMのキャッシュを破棄する
			go.UnloadBgmCache(CYSAREX.DataCaching<AudioClip>.LoadLevel.Instance);
		}
	}

	/// <summary>
	/// OnTab1メソッド
	/// </summary>
	void OnPressTab1() {
		// The tab handlers each map one footer tab straight to a transit mode.
		TransitTo(TransitMode.Unit);
	}

	/// <summary>
	/// OnTab2メソッド
	/// </summary>
	void OnPressTab2() {
		TransitTo(TransitMode.Gacha);
	}

	/// <summary>
	/// OnTab3メソッド
	/// </summary>
	void OnPressTab3() {
		TransitTo(TransitMode.Home);
	}

	/// <summary>
	/// OnPressTab4メソッド
	/// </summary>
	void OnPressTab4() {
		TransitTo(TransitMode.Shop);
	}

	/// <summary>
	/// OnPressTab5メソッド
	/// </summary>
	void OnPressTab5() {
		TransitTo(TransitMode.Friend);
	}

	/// <summary>
	/// OnApplicationPauseメソッド
	/// </summary>
	/// <param name='pause'>
	/// Pause.
	/// </param>
	void OnApplicationPause(bool pause) {
		// The purchase manager hears about both pause and resume. The daily check below runs only
		// on resume, once setup is complete.
		PurchaseManager.instance.ApplicationPause(pause);
		if (pause == true) {
			return;
		}

		if (isReady == false) {
		    return;
		}

		//Dialog表示
		if (CheckDailyUpdate(go.transitMode) == DailyUpdate.RollOver) {
			// When the day has rolled over since the last check, a generic dialog opens whose
			// follow-up mode is DailyUpdate.
			OpenGenericDialog(TransitMode.DailyUpdate, go.homeStringList.GetString(HomeGenericDialogEnum.Title_DailyUpdate), go.homeStringList.GetString(HomeGenericDialogEnum.Mes_DailyUpdate), Color.white);
		}
	}

	/// <summary>
	/// スタミナバーを更新する
	/// </summary>
	void UpdateStamina() {

		// `overCount` is the displayed stamina above the maximum, capped at the maximum. With max
		// 50 and displayed 70 it is 20, so the over bar reads 0.4.
		int max		= go.playerInfo.GetStamina();
		int overCount = Mathf.Clamp(go.playerInfo.staminaForDisplay - max, 0, max); 
		// At full stamina the countdown labels are hidden, and the main bar is clamped so that
		// overflow shows only on the over bar.
		if (go.playerInfo.IsMaxStamina() == true) {
			go.playerInfo.UpdateStaminaForDisplay();
			staminaAtoLabel.enabled = false;
			staminaTimeLabel.enabled = false;
			// The bracketed hex code is inline label colour markup for the "/max" part.
			staminaValueLabel.text = string.Format("{0}[D3EDF9]/{1}", go.playerInfo.stamina, max);
			// With max 50 and displayed 70 the main bar clamps to 1.0, while the over bar carries
			// the extra 20.
			staminaHBar.value = (float)Mathf.Clamp(go.playerInfo.staminaForDisplay, 0, max) / (float)max;
			overStaminaHBar.value = (float)overCount / (float)max;
			// The over-bar highlight shows only when the overflow is at least one percent of the
			// maximum.
			overStaminaHBarAlpha.enabled = (overStaminaHBar.value >= 0.01f);
		} else {
			// Here `second` is what UpdateStamina returns; below it is shown as minutes and
			// seconds.
			int second = go.playerInfo.UpdateStamina();
			go.playerInfo.UpdateStaminaForDisplay();
			staminaAtoLabel.enabled = true;
			staminaTimeLabel.enabled = true;
			if (second >= 60) {
				// For example, 125 seconds becomes "2:05"; values under a minute take the branch
				// below, so 45 seconds becomes "0:45".
				staminaTimeLabel.text = string.Format("{0}:{1:D2}", second / 60, second % 60);
			} else {
				staminaTimeLabel.text = string.Format("0:{0:D2}", second);
			}
			staminaValueLabel.text = string.Format("{0}[D3EDF9]/{1}", go.playerInfo.staminaForDisplay, max);
			// This branch shows the display value, not the raw stamina, in both the label and the
			// bar.
			staminaHBar.value = (float)go.playerInfo.staminaForDisplay / (float)max;
			overStaminaHBar.value = (float)overCount / (float)max;
			overStaminaHBarAlpha.enabled = (overStaminaHBar.value >= 0.01f);
		}
	}

	/// <summary>
	/// プレイヤの名前を更新する
	/// </summary>
	void UpdateName() {
		nameLabel.text = go.playerInfo.name;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() {
		// The header is rebuilt from player data every frame, so changes made anywhere show up
		// without explicit refresh calls.
		UpdateStamina();
		UpdateName();

		rankLabel.text = string.Format("{0:###}", go.playerInfo.rank);

		int max			= go.playerInfo.GetNeedExp();
		int need		= max - go.playerInfo.exp;
		// At the maximum rank the "until next rank" text is replaced with dashes instead of a
		// number.
		string untilNextRank = (go.playerInfo.rank < go.playerParamInfo.maxRank) ? need.ToString() : "  - - -";

		// Total experience is the cumulative amount needed to reach the current rank, plus the
		// experience earned within that rank.
		totalExpLabel.text	= string.Format(
			                        go.homeStringList.GetString(HeaderPanelEnum.Mes_CurrentExpAndUntilNextRank),
			                        go.totalExps[go.playerInfo.rank] + go.playerInfo.exp,
			                        untilNextRank);
		expHBar.value		= (float)go.playerInfo.exp / (float)(max);
		// Gem and money are shown capped at their configured maximums even when the stored value
		// is higher.
		gemLabel.text		= string.Format("{0}", Mathf.Min(go.playerInfo.gem, go.playerParamInfo.maxGem));
		moneyLabel.text		= string.Format("{0:#,0}", Mathf.Min(go.playerInfo.money, go.playerParamInfo.maxMoney));

		// When the plate transit flag is set, the header swaps between the normal panel and the
		// battle panel depending on whether the arena is open.
		if (go.IsUpdatePlateTransit == true) {
			bool isArena = go.IsOpenArena;

			normalHeadPanel.SetActive(!isArena);
			battleHeadPanel.SetEnable(isArena);			
		}

		VirtualResolution virtualResolution = GetComponent<VirtualResolution>();
		// The mouse position is mapped into the virtual resolution with Y flipped, so the band
		// check below uses virtual screen units.
		Vector3 mouse				= virtualResolution.GetMousePosition(Input.mousePosition).FlipY();
		// Touch input is handled only when there is no connection in progress, no event, no dialog
		// blocker and no overlap mode, and flicking is allowed.
		bool isTouchable			= (
		                              	(isConnecting == false) &&
			                            (isEvent == false) &&
										(isFlick == true) &&		// 殿堂トレホンリストの為
		                            	(dialogCollider.enabled == false) &&
		                            	(IsOverlapMode() == false));

		// During the tutorial, each screen's config can block flicks or scrolling, and edit-deck
		// blocks touch entirely.
		if (TutorialController.isReady && TutorialController.instance.isTutorial == true) {
			TutorialController t	= TutorialController.instance;
 			if (go.transitMode == TransitMode.Home) {
				//ストーリーモード中は禁止
				isTouchable			&= !(t.homeConfig.home.disableFlick);
			} else if (go.transitMode == TransitMode.Gacha) {
				isTouchable			&= !(t.homeConfig.gacha.disableFlick);
			} else if (go.transitMode == TransitMode.ViewUnit) {
				isTouchable			&= !(t.homeConfig.unitList.disableScroll);
			} else if (go.transitMode == TransitMode.EditDeck) {
				isTouchable			&= false;
			}
		}

		// `touchMode` moves from "touch" to "drag", then "flick", then empty. When touch is not
		// allowed, it resets to empty at once.
		if (isTouchable) {
			if (Input.GetMouseButtonDown(0) == true) {
				startMousePosition = mouse;
				lastMousePosition = mouse;
				touchTime = 0.0f;
				inertia = new Vector2(0.0f, 0.0f);
				// A press starts a touch only inside the vertical band from 350 up to 1028, so
				// presses on the header and footer areas do not scroll.
				if (mouse.y >= 350.0f && mouse.y < 1028.0f) {
					touchMode = "touch";
					isLongPressStart = false;
					if (flickView != null) {
						flickView.StartTouch(mouse);
					}
					if (scrollView != null) {
						scrollView.StartTouch(virtualResolution, mouse);
					}
				}
			}
			if (Input.GetMouseButton(0) == true) {
				touchTime += Time.deltaTime;
				Vector3 delta = mouse - lastMousePosition;
				if (touchMode == "touch") {
					// A press turns into a drag once the pointer is more than 12 units from where
					// it started.
					if ((mouse - startMousePosition).magnitude > 12.0f) {
						touchMode = "drag";
					}
					// The long-press callback fires only while `isLongPressStart` is true. The
					// flag is cleared right after, so the callback runs at most once per press.
					if (isLongPressStart && touchTime > longPressTime) {
						isLongPressStart = false;
						if (longPressCallBack != null) {
							longPressCallBack.Invoke();
						}
					}
				} else if (touchMode == "drag") {
					if (scrollView != null) {
						scrollView.Move(mouse, delta.y);
					}
					if (flickView != null) {
						flickView.Move(delta);
					}
				}
				lastMousePosition = mouse;
				// Inertia smooths the drag by averaging with the last movement. From 0, a delta of
				// 10 gives 5; another delta of 10 gives 7.5.
				inertia = Vector2.Lerp(inertia, delta, 0.5f);
			} else {
				// The "flick" state lasts until the first frame with the button up, and keeps
				// IsTouching true for that frame.
				if (touchMode == "flick") {
					touchMode = string.Empty;
				}
			}
			if (Input.GetMouseButtonUp(0) == true) {
				if (touchMode == "drag") {
					// On release, the scroll view gets twice the inverted vertical inertia as its
					// throw speed.
					if (scrollView != null) {
						scrollView.Scroll(-inertia.y * 2.0f);
					}
					if (flickView != null) {
						flickView.Flick(inertia);
					}
					touchMode = "flick";

					// `dir` stays -1 when neither axis is past `flickInertia`. Horizontal is
					// checked first, so a diagonal flick counts as left or right.
					int dir = -1;
					if (Mathf.Abs(inertia.x) > flickInertia) {
						if (inertia.x < 0.0f) {
							dir = (int)Dir.Left;
						} else {
							dir = (int)Dir.Right;
						}
					} else if (Mathf.Abs(inertia.y) > flickInertia) {
						if (inertia.y < 0.0f) {
							dir = (int)Dir.Up;
						} else {
							dir = (int)Dir.Down;
						}
					}
					if (dir >= 0) {
						// The flick direction goes to every page; each page decides whether it
						// applies.
						foreach (PageBase p in pages) {
							p.Flick((Dir)dir);
						}
					}
				} else if (touchMode == "touch") {
					touchMode = string.Empty;
					// A tap with no drag settles the scroll view with zero speed and clears any
					// drag flag left on the flick view.
					if (scrollView != null) {
						scrollView.Scroll(0.0f);
					}
					if (flickView != null) {
						if (flickView.isDrag == true) {
							flickView.isDrag = false;
						}
					}
				} else {
					touchMode = string.Empty;
				}
			}
		} else {
			touchMode = string.Empty;
		}

		// `modeFrame` counts frames since it was last reset; `transitFrame` counts down toward
		// zero during a transit.
		modeFrame++;
		if (transitFrame > 0) {
			--transitFrame;
			if (transitFrame == 0) {
				//フェード
			}
		}
		footer.SetEnableTab(isTabEnabled);


		// While a scroll view is active, the bar mirrors its range and two large colliders cover
		// the areas outside the viewport.
		if (scrollView != null && scrollView.isEnable) {
			scrollView.Update();
			scrollBar.GetComponent<Tween>().isOn = true;
			scrollBar.start = scrollView.start;
			scrollBar.end = scrollView.end;
			scrollBar.top = scrollView.viewTop + scrollView.barOffset;
			scrollBar.height = scrollView.viewHeight + scrollView.barHeightOffset;
			scrollBar.BarActive = scrollView.BarActive;
			upperScrollCollider.enabled = true;
			lowerScrollCollider.enabled = true;
			// Each scroll collider is 1000 high and centred 500 beyond the viewport's edge. With
			// viewTop 800 and viewHeight 600, the upper one spans 800 to 1800 and the lower one
			// spans -800 to 200.
			upperScrollCollider.center = new Vector3(320.0f, scrollView.viewTop + 500.0f, -1000.0f);
			upperScrollCollider.size = new Vector3(640.0f, 1000.0f, 1.0f);
			lowerScrollCollider.center = new Vector3(320.0f, scrollView.viewTop - scrollView.viewHeight - 500.0f, -1000.0f);
			lowerScrollCollider.size = new Vector3(640.0f, 1000.0f, 1.0f);
		} else {
			scrollBar.GetComponent<Tween>().isOn = false;
			scrollBar.BarActive = false;
			upperScrollCollider.enabled = false;
			lowerScrollCollider.enabled = false;
		}
		if (flickView != null) {
			flickView.Update();
		}
		// The front collider blocks input during a transit countdown, while dragging or flicking,
		// while leaving the scene, and during connections or events.
		frontCollider.enabled = (transitFrame > 0 || IsTouching() || go.transitMode == TransitMode.ToGame || go.transitMode == TransitMode.MissionPrologue || go.transitMode == TransitMode.ToTitle || isConnecting == true || isEvent == true);


		UpdateTutorialFader();

		UpdateTutorialCollider();

		// Pages update after the input and colliders, so they see this frame's touch state.
		foreach (PageBase p in pages) {
			p.Update();
		}
		// The fade moves toward its target by at most 2/60 per frame and snaps to it when closer
		// than that.
		float d = targetFade - fade;
		if (Mathf.Abs(d) < (2.0f / 60.0f)) {
			fade = targetFade;
		} else {
			fade += (d > 0.0f) ? ( 2.0f / 60.0f ) : -(2.0f / 60.0f);
		}
		UpdateFade();

		UpdateInputBack();
	}

	void UpdateInputBack() {
		// Back is handled only for an Escape press with no active touch, no event, no
		// front-collider block and a valid back state.
		if (Input.GetKeyDown(KeyCode.Escape) == false) {
			return;
		}
		if (Input.touchCount > 0) {
			return;
		}
		if (UICamera.touchCount > 0) {
			return;
		}
		if (isEvent) {
			return;
		}
		if (frontCollider.enabled) {
			return;
		}
		if (IsValidInputBack() == false) {
			return;
		}

		// 共通backkeySEの追加
		GlobalObject.instance.PlaySe1Shot(SeName.button_back);

		OnPressBack();
	}

	bool IsValidInputBack() {
		// The tutorial can forbid going back. When the back button is in its Top state, back is
		// always allowed.
		if (IsTutorialDisableReturn()) {
			return false;
		}
		if (backButton.state == HomeBackButton.State.Top) {
			return true;
		}

		// With tabs disabled, the current mode decides. Modes that `break` fall through to allow
		// back; unlisted modes refuse it.
		if (isTabEnabled == false) {					// TAB状態で判定するため
			// TAB状態で判定するもの
			switch (go.transitMode) {
			case TransitMode.ViewUnit:
				break;
			case TransitMode.UnitDetail:
				break;
			case TransitMode.MailView:
				break;
			case TransitMode.Help:
				break;
			case TransitMode.Option:
				break;
			case TransitMode.ViewText:
				break;
			case TransitMode.Serial:
				return CheckSerialBackButton();
			case TransitMode.Info:					// ニュース等
				return CheckBackInfoPage();
			case TransitMode.ArenaTop:
				return hma.pageArenaTop.IsBack();
			case TransitMode.ArenaConfirm:
			case TransitMode.ArenaExhibition:
				return hma.pageArenaConfirm.IsBack();
			case TransitMode.ArenaResult:
				return hma.pageArenaResult.IsBack();
			case TransitMode.GainExpInDeck:
				return pageGainExpInDeck.CheckBack();

			case TransitMode.Reward :
			case TransitMode.RewardContinue :
				return pageMissionReward.CheckBack();
			//+H2.8
			case TransitMode.ConfirmSell:
				return pageConfirmSell.IsBack();
			case TransitMode.Warning:
				return pageWarning.IsBack();
			case TransitMode.AuraBookDetail:
			case TransitMode.AuraBookTradeSell:
			//+ フレンド
			case TransitMode.FriendList:
			case TransitMode.FriendConfirm:
				return true;
			case TransitMode.ResultGacha:
				return CheckResultGachaBack();			//書庫ガチャの特別処理 2014/10/21
			case TransitMode.ResultEvoMix:
				return CheckEvoMixBack();
			case TransitMode.BiscuitGemShop:
			case TransitMode.BiscuitGemShopSetNum:
			case TransitMode.GenericDialog:
				return true;

			case TransitMode.Dungeon:
				//StageSelectで表示していたダイアログのRoot
				//食材獲得結果ダイアログ表示中は、ダイアログのみBackする
				return pageMissionTop.IsBack();
			
			case TransitMode.Gacha:
				return CheckGachaBack();
			case TransitMode.GenericConfirmDialog:
				return true;
			case TransitMode.TreasureHunterTop:
				return hmth.pageTreasureHunterTop.IsBack();
			case TransitMode.DebugMenu:
				return true;
			default:
				return false;
			}
			return true;
		}
		// With tabs enabled, back follows the back button's own state.
		return (backButton.state == HomeBackButton.State.Enable);
	}

	void UpdateTutorialFader(){
		// The tutorial fader runs only while a tutorial is active.
		if(TutorialController.isReady == false)return;

		TutorialController t	= TutorialController.instance;

		if(t.isTutorial == false)return;

		//チュートリアルパネルにはフェードのフラグ無い
		bool fader				= false;
		if(tutorial.tutorialPanel != null){
			fader				= tutorial.tutorialPanel.wantsFade;
		}

		//フェードのスプライトがまだ無ければ生成
		if(tutorial.fadeSprite == null){
			// The tutorial's fade sprite is created lazily, the first time a panel asks for fade.
			// It is a copy of the main fade sprite under the same parent, at depth 2000, starting
			// transparent.
			if(fader){
				GameObject work		= Instantiate(fadeSprite.gameObject) as GameObject;
				tutorial.fadeSprite	= work.GetComponent<UISprite>();

				work.transform.parent	= fadeSprite.transform.parent;
				work.transform.localPosition	= new Vector3(0.0f, 0.0f, 2000.0f);
				work.transform.localRotation	= fadeSprite.transform.localRotation;
				work.transform.localScale		= fadeSprite.transform.localScale;

				tutorial.fadeSprite.alpha	= 0.0f;
				tutorial.fadeSprite.ParentHasChanged();
			}
		}

		//フェーダー更新
		if(tutorial.fadeSprite){
			// Alpha moves 0.05 per frame, so it reaches the 0.25 dim in 5 frames and clears in the
			// same time.
			tutorial.fadeSprite.alpha	= Mathf.MoveTowards(tutorial.fadeSprite.alpha,fader ? 0.25f : 0.0f,0.05f);
		}
	}

	void UpdateTutorialCollider(){
		bool b						= false;
		if(TutorialController.isReady && TutorialController.instance.isTutorial == true){
			// The collider is on only while a tutorial is active and its master config disables
			// all input.
			b						= TutorialController.instance.homeConfig.master.disableAll;
		}

		if(tutorial.collider){
			tutorial.collider.enabled	= b;
		}
		else if(tutorial.collider == null){
			// The blocking collider is created lazily on first need, copying the front collider's
			// size, centre and trigger setting under the same parent.
			if(b){
				//チュートリアル中にタッチ不可フラグが設定される場合に備えたコライダー
				GameObject gameObject	= new GameObject("301 TutorialCollider",typeof(BoxCollider));
				
				tutorial.collider			= gameObject.GetComponent<BoxCollider>();
				tutorial.collider.size		= frontCollider.size;
				tutorial.collider.center	= frontCollider.center;
				tutorial.collider.isTrigger	= frontCollider.isTrigger;

				gameObject.transform.parent	= frontCollider.transform.parent;
				gameObject.transform.localPosition	= frontCollider.transform.localPosition;
				gameObject.transform.localScale		= Vector3.one;
				gameObject.transform.localRotation	= Quaternion.identity;

				// 後ろ側Collider同等にしないとHomeにもドロップ出来てしまう
				gameObject.transform.localPosition	= new Vector3(0.0f,0.0f,-3500.0f);
			}
		}
	}

	/// <summary>
	/// タッチしているかを取得する
	/// </summary>
	/// <returns>
	/// タッチしているか
	/// </returns>
	public bool IsTouching() {
		// Only drag and flick count as touching; a plain press in the "touch" state does not.
		return (touchMode == "drag") || (touchMode == "flick");
	}

	/// <summary>
	/// フルスクリーン
	/// </summary>
	public bool FullScreen {
		get {
			return isFullScreen;
		}
		set {
			// Full screen hides the background, header and footer roots together, and turning it
			// off shows them again.
			bgRoot.gameObject.SetActive(!value);
			headerRoot.gameObject.SetActive(!value);
			footerRoot.gameObject.SetActive(!value);
			isFullScreen = value;
		}
	}
	
	/// <summary>
	/// フェードの更新をする
	/// </summary>
	void UpdateFade() {
		// Below half of one 8-bit alpha step, the fade sprite is turned off rather than drawn.
		if (Mathf.Abs(fade) < (0.5f / 255.0f)) {
			fadeSprite.enabled = false;
		} else {
			fadeSprite.enabled = true;
			// Alpha is the square of the fade's size, which eases the ends. Positive fade tints
			// white, negative tints black; -0.5 gives black at alpha 0.25.
			float t = Mathf.Pow(Mathf.Abs(fade), 2.0f);
			fadeSprite.color = (fade >= 0.0f) ? new Color(1.0f, 1.0f, 1.0f, t) : new Color(0.0f, 0.0f, 0.0f, t);
		}
	}

	public static void PurchaseDialogWindow(string _title, string _info) {
		HomeManager h	= HomeManager.Instance;
		// Clears the event flag so input is not held blocked while the purchase dialog is up. The
		// dialog's callback is the purchase manager's retry.
		h.isEvent		= false;
		h.pageGenericDialog.Open(TransitMode.Shop, _title, _info, Color.green, PurchaseManager.instance.retryPurchase);
	}

	public static void retrySendOrder() {

		// Purchase Return
		if (PurchaseManager.instance == null || PurchaseManager.instance.purchaseParam == null) {
			return;
		}
		EndPurchaseOrder(PurchaseManager.instance.purchaseParam);
	}
}
