/*
 * Drives the treasure hunter home screens. The top page shows the current dungeon, its stages, its
 * campaigns and a timed lock. The reward list page shows the dungeon's drop items with duplicates
 * removed. AwakeTreasureHunterTop must run first: it builds both pages and registers them in the
 * home manager's page list, and StartTreasureHunterTop then starts the info connection. Each page
 * watches its isOn flag in Update and rebuilds its content when shown. The outer class's press
 * handlers route back, window, unlock and icon events to the pages, sharing the home manager's
 * long-press, dialog-collider and transit state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using TreasureHunter;

public class HomeManagerTreasureHunter : CYSAREX.Singleton<HomeManagerTreasureHunter> {

	private HomeManager _hm = null;
	private GlobalObject _go = null;

	/// <summary>
	/// Fetched on each read until a non-null instance is cached.
	/// </summary>
	public HomeManager hm {
		get {
			if(_hm == null) {
				_hm = HomeManager.Instance;
			}
			return _hm;
		}
	}
	public GlobalObject go {
		get {
			if(_go == null) {
				_go = GlobalObject.instance;
			}
			return _go; 
		}
	}

	protected override void OnAwake() {
		if(GetComponent<Camera>() != null) {
			GetComponent<Camera>().enabled = false;
		}
	}

	protected override void OnDestroyFunc() {
	}

	//============================================
	// TreasureHunterTop
	//============================================
	[SerializeField] private Transform m_thTopRoot = null;

	public PageTreasureHunterTop pageTreasureHunterTop;

	[System.Serializable]
	public class PageTreasureHunterTopData {
		public TreasureDungeonInfoManager dungeonInfoManager;
		public TreasureStageButtonManager stageButtonManager;

		public TreasureRuleWindow ruleWindow;

	    public MissionTokkouWindow tokkouMissionWindow;

		public GameObject lockSpriteRoot;
		public UILabel lockLimitLabel;
		public BoxCollider unLockButton;
	    public Tween unLockDialog;
		public UILabel unLockDialogTitle;
		public UILabel unLockDialogBody;

		public TreasureTopCampaignManager campaignManager;
	};

	public PageTreasureHunterTopData pageTreasureHunterTopData;

	/// <summary>
	/// Top page; its lock state is driven by comparing the current time with the next dungeon open
	/// time.
	/// </summary>
	public class PageTreasureHunterTop : Home.PageTreasureHunterBase {
		private bool m_isOpen = false;
		private bool m_isBack = false;
		private bool m_isOpenDungeon = false;
		/// <summary>
		/// Unix time at which the lock lifts, compared against TimeUtil.GetNowTime; -1 makes
		/// IsOpenMission true for any non-negative now, e.g. 1000 &gt; -1.
		/// </summary>
		private int m_dungeonOpenTime = -1;
		private List<TreasureMissionButton> missionButtons = new List<TreasureMissionButton>();

		/// <summary>
		/// The unlock dialog's title and body text are filled once, at construction.
		/// </summary>
		public PageTreasureHunterTop(HomeManagerTreasureHunter hth, Transform root) : base(hth, root) {
			PageTreasureHunterTopData tdata = hth.pageTreasureHunterTopData;
			tdata.unLockDialogTitle.text = go.homeStringList.GetString(HomeTreasureHunterEnum.Title_TreasureUnLockDialog);
			tdata.unLockDialogBody.text = go.homeStringList.GetString(HomeTreasureHunterEnum.Msg_TreasureUnLockDialog);
		}

		/// <summary>
		/// The page stays active under a shop or confirm dialog only when that dialog was opened
		/// from this page.
		/// </summary>
		public override bool isOnTransitMode(TransitMode transitMode) {
			return transitMode == TransitMode.TreasureHunterTop ||
				   (transitMode == TransitMode.ShopDialog && hm.CheckParentPageShopDialog(this)) ||
				   (transitMode == TransitMode.GenericConfirmDialog && hm.CheckParentPageConfirmDialog(this));
		}

		public override string GetMessage() {
			return go.homeStringList.GetString(HomeTreasureHunterEnum.Telop_PageTop);
		}

		public override void Start() {
			base.Start();
		}

		public override void Update() {
			base.Update();

			PageTreasureHunterTopData tdata = _hth.pageTreasureHunterTopData;

			// Runs only on the frame isOn flips: showing rebuilds the page and closes the unlock
			// dialog, hiding closes the stage buttons.
			if(isOnChanged) {
				tdata.lockSpriteRoot.GetComponent<Tween>().isOn = false;
				foreach(var missionButton in missionButtons) {
					missionButton.MyTween.isOn = isOn;
				}
				if(isOn) {
					SetPage();
					tdata.unLockDialog.isOn = false;
				} else {
					tdata.stageButtonManager.Close();
				}
			}
			// Runs every frame, whether the page is shown or not.
			tdata.dungeonInfoManager.OnUpdate();

			// The lock is lifted only when the page is shown, a dungeon is open, the open time has
			// passed and the lock is not already lifted. SetLock(false) sets m_isOpen, so this
			// happens once per lock, on the frame the open time passes, including the same frame
			// in which SetPage returned early.
			if(!isOn) {
				return;
			}
			if(!IsOpenDungeon) {
				return;
			}
			if(!IsOpenMission()) {
				return;
			}
			if(IsOpen) {
				return;
			}
            tdata.stageButtonManager.SetEnabled(true);
			SetLock(false);
		}

		private void SetPage() {
			PageTreasureHunterTopData tdata = _hth.pageTreasureHunterTopData;

			m_isOpenDungeon = go.IsOpenTreasureHunter;
			// With no open dungeon, index 0 is stored; otherwise the first id from
			// GetOpenTxHDungeonIds is used.
			go.dungeonIndex = m_isOpenDungeon == false ? 0 : go.GetOpenTxHDungeonIds[0];
			go.playerInfo.IsTreasureHunter = true;

			if(m_isOpenDungeon == false) {
				tdata.dungeonInfoManager.Disable();
				tdata.stageButtonManager.Disable();
				DisableCampaign();
				return;
			}

			IDungeonData dungeonData = go.txhDungeonInfo.GetDungeonData(go.dungeonIndex);
			// Missing data leaves the widgets as they were.
			if(dungeonData == null) {
				return;
			}

			// Left deform id first, then right.
			List<int> deformIds = new List<int>();
			deformIds.Add(dungeonData.GetLDeformId());
			deformIds.Add(dungeonData.GetRDeformId());
			tdata.dungeonInfoManager.SetInfo(
				dungeonData,
				go.txhDungeonInfo.GetTopicItemList(go.dungeonIndex),
				deformIds);

			// ステージリスト
			tdata.stageButtonManager.SetInfo(dungeonData, go.GetTxHDungeonClearFloor(go.dungeonIndex));

			// 次のダンジョン解放までの時間
			m_dungeonOpenTime = go.GetTxHDungeonOpenNextTime(go.dungeonIndex);

			// キャンペーン
			EnableCampaign();

			List<TokkouInfo> tokkouList = go.txhDungeonInfo.GetTokkouList(go.dungeonIndex);
			
			// 特効ボタン
			tdata.stageButtonManager.SetTokkouButtonEnabled(tokkouList.Count > 0 ? true : false);

			// If the open time has already passed, the lock is left to Update, which lifts it in
			// this same frame; otherwise isOpenMission is false, so the stage buttons are disabled
			// and the lock with its time label is shown.
			bool isOpenMission = IsOpenMission();
			if(isOpenMission) {
				return;
			}
			tdata.stageButtonManager.SetEnabled(isOpenMission);
			SetLock(!isOpenMission);
		}

		/// <summary>
		/// Resetting to -1 makes IsOpenMission true, so the next Update lifts the lock.
		/// </summary>
		public void UnLockDungeon() {
			m_dungeonOpenTime = -1;
		}

		/// <summary>
		/// SetLock(true) re-enables the unlock button, shows the lock sprite, clears m_isOpen and
		/// writes the open-time label; SetLock(false) only hides the sprite and marks the page
		/// open.
		/// </summary>
		private void SetLock(bool isLock) {
			PageTreasureHunterTopData tdata = _hth.pageTreasureHunterTopData;

			if(isLock == true) {
				tdata.unLockButton.enabled = true;
			}

			tdata.lockSpriteRoot.GetComponent<Tween>().isOn = isLock;
			SetOpenState(!isLock);

			if(isLock == false) {
				return;
			}

			// The open time is a UTC unix time shifted by LOCALE_TIME hours and formatted with the
			// ja-JP culture, so the weekday in parentheses uses Japanese names.
			DateTime dtUTC = TimeUtil.GetDateTimeUTC(m_dungeonOpenTime);
			DateTime dtLocal = dtUTC.AddHours(GlobalObject.LOCALE_TIME);
			tdata.lockLimitLabel.text = string.Format(
				go.homeStringList.GetString(HomeTreasureHunterEnum.Label_UnLockInfoFormat),
				dtLocal.ToString("yyyy/MM/dd(ddd) H:mm", new System.Globalization.CultureInfo("ja-JP")));
		}

		private void EnableCampaign() {
			if(go.IsValidTxHCampaign == false) {
				DisableCampaign();
				return;
			}

			PageTreasureHunterTopData tdata = _hth.pageTreasureHunterTopData;

			// Campaigns from every extras id are added before the manager is enabled and played.
			CampaignExtrasId[] ids = go.GetTxHCampaignExtrasIds;
			foreach(CampaignExtrasId id in ids) {
				List<TreasureHunterManageInfo.OpenCampaignInfo> campaignList = go.GetTxHCampaignInfos((int)id);
				foreach(TreasureHunterManageInfo.OpenCampaignInfo campaign in campaignList) {
					tdata.campaignManager.AddCampaign(campaign);
				}
			}
			tdata.campaignManager.Enabled();
			tdata.campaignManager.Play();
		}

		private void DisableCampaign() {
			PageTreasureHunterTopData tdata = _hth.pageTreasureHunterTopData;

			tdata.campaignManager.Disable();
		}

		/// <summary>
		/// Set while the rule or tokkou mission window is shown, and cleared when it finishes
		/// hiding.
		/// </summary>
		public void SetBack(bool isBack) {
			m_isBack = isBack;
		}

		public bool IsBack() {
			return m_isBack;
		}

		private bool IsOpen {
			get {
				return m_isOpen;
			}
		}

		/// <summary>
		/// The comparison is strict: when now equals the open time, the mission is still closed.
		/// </summary>
		private bool IsOpenMission() {
			return (TimeUtil.GetNowTime() > m_dungeonOpenTime);
		}

		private bool IsOpenDungeon {
			get {
				return m_isOpenDungeon;
			}
		}

		private int GetEndTime() {
			DateTime fiveMinuteLaterTime = TimeUtil.GetDateTimeUTC(TimeUtil.GetNowTime());
			fiveMinuteLaterTime = fiveMinuteLaterTime.AddMinutes(5);

			return TimeUtil.GetUnixTime(fiveMinuteLaterTime);
		}

		private void SetOpenState(bool isOpen) {
			m_isOpen = isOpen;
		}
	}

	//============================================
	// PageRuleWindow
	//============================================
	public void OnPressTreasureRuleOpen() {
		// Tabs are disabled and the dialog collider enabled while the window is up; the close
		// handler restores both.
		hm.isTabEnabledInTreasure = false;
		hm.dialogCollider.enabled = true;

		pageTreasureHunterTop.SetBack(true);

		pageTreasureHunterTopData.ruleWindow.OnShow(() => {/*何もしない*/});
	}

	public void OnPressTreasureRuleClose() {
		// Restoring runs in the hide callback, so input stays blocked until the window has
		// finished hiding.
		pageTreasureHunterTopData.ruleWindow.OnHide(() => {
			hm.isTabEnabledInTreasure = true;
			hm.dialogCollider.enabled = false;

			pageTreasureHunterTop.SetBack(false);
		});
	}

	//============================================
	// PageMissionWindow
	//============================================
	public void OnPressTreasureTokkouOpenButton() {
		// The window is filled from the stage at the current global dungeon and stage indices.
		StageInfo stageInfo = go.txhDungeonInfo.GetStageInfo(go.dungeonIndex, go.stageIndex);
		hm.isTabEnabledInTreasure = false;
		hm.dialogCollider.enabled = true;

		pageTreasureHunterTop.SetBack(true);

        pageTreasureHunterTopData.tokkouMissionWindow.OnShow(stageInfo, () => {/*何もしない*/});
	}

	public void OnPressTreasureTokkouCloseButton() {
        pageTreasureHunterTopData.tokkouMissionWindow.OnHide(() => {
			hm.isTabEnabledInTreasure = true;
			hm.dialogCollider.enabled = false;

			pageTreasureHunterTop.SetBack(false);
		});
	}

	//============================================
	// 宝の地図
	//============================================
	[SerializeField] private Transform m_thPickUpRewardRoot = null;

	public PageTreasureHunterPickUpReward pageTreasureHunterPickUpReward;

	[System.Serializable]
	public class PageTreasurePickUpRewardData {
		public TreasurePickUpIconManager pickUpIconManager;
		public ScrollPanel iconPanel;
		public TreasureDropRewardManager dropRewardManager;
	};

	public PageTreasurePickUpRewardData pageTreasurePickUpRewardData = new PageTreasurePickUpRewardData();

	/// <summary>
	/// Reward list page whose scroll view loops at the icon draw distance.
	/// </summary>
	public class PageTreasureHunterPickUpReward : Home.PageTreasureHunterBase {

		public PageTreasureHunterPickUpReward(HomeManagerTreasureHunter hth, Transform root) : base(hth, root) {
			hth.pageTreasurePickUpRewardData.pickUpIconManager.Create();

			scrollView = _hth.pageTreasurePickUpRewardData.iconPanel.CreateScrollView();

			// IconDrawDistance is truncated to an int for the loop height.
			var iconHeight = (int)TreasurePickUpIconManager.IconDrawDistance;
			scrollView.loopHeight = iconHeight;
		}

		public override bool isOnTransitMode(TransitMode transitMode) {
			return transitMode == TransitMode.TreasureHunterPickUpReward ||
				   hm.CheckTransitAuraBookDetail(this, transitMode);
		}
		
		public override string GetMessage() {
			return go.homeStringList.GetString(HomeTreasureHunterEnum.Telop_PageTreasureList);
		}

		public override void Start() {
			base.Start();
		}
		
		public override void Update() {
			base.Update();

			PageTreasurePickUpRewardData tdata = _hth.pageTreasurePickUpRewardData;

			// On hide, the home manager's scrollView is cleared only if it still points at this
			// page's view, so another page's view is kept.
			if(isOnChanged) {
				if(isOn) {
					SetPage();
				} else if(hm.scrollView == scrollView) {
					hm.scrollView = null;
				}
				tdata.iconPanel.tween.isOn = isOn;
				tdata.dropRewardManager.IsChangePage(isOn);
			}
			// While shown, icons are refreshed from the scroll view's repeat count each frame and
			// the panel clip range follows the view.
			if(isOn) {
				tdata.pickUpIconManager.IconUpdate(scrollView.repeatCount);
				tdata.iconPanel.SetClipRange(scrollView);
			}

			tdata.iconPanel.UpdateEnable();
		}

		private void SetPage() {
			PageTreasurePickUpRewardData tdata = _hth.pageTreasurePickUpRewardData;

			List<int> itemList = go.txhDungeonInfo.GetItemList(go.dungeonIndex);
			if(itemList == null) {
				return;
			}

			// Removes duplicates while keeping the order of first occurrence: [5, 3, 5, 7] becomes
			// [5, 3, 7].
			List<int> dropRewardList = new List<int>();
			foreach(int dropReward in itemList) {
				if(dropRewardList.Contains(dropReward)) {
					continue;
				}
				dropRewardList.Add(dropReward);
			}
			tdata.dropRewardManager.SetInfo(go.dungeonIndex, dropRewardList);
		}

//============================================
	// オーラブック詳細
	//============================================
		public void OnClickAuraBook(int bookId) {
			// Ids at or below 20000 are ignored.
			if(bookId <= 20000) {
				return;
			}
			hm.auraBookDetailInfo = new AuraBookInfo(bookId, 1);
			// The detail opens in info-only mode, and back returns to this page.
			hm.OpenPageAuraBookDetail(this, hm.auraBookDetailInfo, TransitMode.TreasureHunterPickUpReward, AuraBookDetail.Mode.OnlyInfo);
		}

		public void OnPressAuraBook(int bookId) {
			if(bookId <= 20000) {
				return;
			}
			// A press arms the long-press; the stored info is what OnLongPressAuraBook later
			// opens, and the outer click handler acts only while isLongPressStart is set.
			hm.isLongPressStart = true;
			hm.longPressCallBack = _hth.OnLongPressAuraBook;
			
			go.PlaySe(SeName.button_select);

			hm.auraBookDetailInfo = new AuraBookInfo(bookId, 1);
		}

	//============================================
	// ユニット詳細
	//============================================
		public void OnClickUnit(int unitId) {
			// Negative unit ids are ignored.
			if(unitId < 0) {
				return;
			}
			hm.unitDetailMemberInfo = new MemberInfo(-1, unitId, 1);
			// The back mode makes unit detail return to this page.
			hm.unitDetailBackTransitMode = TransitMode.TreasureHunterPickUpReward;
			_hth.TransitTo(TransitMode.UnitDetail);
		}
		
		public void OnPressUnit(int unitId) {
			if(unitId < 0) {
				return;
			}
			hm.isLongPressStart = true;
			hm.longPressCallBack = _hth.OnLongPressUnitIcon;
			
			go.PlaySe(SeName.button_select);
			
			hm.unitDetailMemberInfo = new MemberInfo(-1, unitId, 1);
		}
	};

	//============================================
	// 初期化
	//============================================
	public void AwakeTreasureHunterTop() {
		// Must run before StartTreasureHunterTop and before any handler that reads the page
		// fields, which stay null until then.
		hm.pages.Add(pageTreasureHunterTop = new PageTreasureHunterTop(this, m_thTopRoot));
		hm.pages.Add(pageTreasureHunterPickUpReward = new PageTreasureHunterPickUpReward(this, m_thPickUpRewardRoot));
	}

	//============================================
	// Start
	//============================================
	public void StartTreasureHunterTop() {
		hm.StartConnecting(new HomeManager.ConnectTypeTreasureHunterInfo(), Home.DialogFlowData.ReadToBackPage);
	}

	//============================================
	// 状態の切り替え
	//============================================
	public void TransitTo(TransitMode mode) {
		hm.TransitTo(mode);
	}

	private void Update() {
	}

	public void OnPressBack() {
		// Only the two treasure transit modes handle back; any other mode is ignored.
		switch(go.transitMode) {
			case TransitMode.TreasureHunterTop:
				OnPressBackTreasureHunterTop();
				break;

			case TransitMode.TreasureHunterPickUpReward:
				OnPressBackTreasureHunterPickUpReward();
				break;

			default:
				break;
		}
	}

	public void OnPressBackTreasureHunterTop() {
		// Back is ignored while the unlock dialog reports IsActive; once the dialog is merely
		// shown, back cancels it.
		if(pageTreasureHunterTopData.unLockDialog.IsActive) {
			return;
		}
		else if(pageTreasureHunterTopData.unLockDialog.isOn) {
			OnPressUnLockCancel();
			return;
		}

		bool isRuleWndAlive = pageTreasureHunterTopData.ruleWindow.IsAlive;
		bool isTokkouWndAlive = pageTreasureHunterTopData.tokkouMissionWindow.IsAlive;
		// With neither window alive, back leaves to the home screen; otherwise each alive window
		// that is not IsActive is closed, so both can close in one press.
		if(!isRuleWndAlive && !isTokkouWndAlive) {
			TransitTo(TransitMode.Home);
			return;
		}

		if(isRuleWndAlive && !pageTreasureHunterTopData.ruleWindow.IsActive) {
			OnPressTreasureRuleClose();
		}
		if(isTokkouWndAlive && !pageTreasureHunterTopData.tokkouMissionWindow.IsActive) {
			OnPressTreasureTokkouCloseButton();
		}
	}

	public void OnPressPickUpReward() {
		TransitTo(TransitMode.TreasureHunterPickUpReward);
	}

	public void OnPressUnLockDungeon() {
		pageTreasureHunterTopData.unLockButton.enabled = false;
		pageTreasureHunterTopData.unLockDialog.isOn = true;
	}

	public void OnPressUnLockCancel() {
		pageTreasureHunterTopData.unLockButton.enabled = true;
		pageTreasureHunterTopData.unLockDialog.isOn = false;
	}

	public void OnPressUnLockOK() {
		// Any positive gem count leads to the confirm dialog, and the unlock connection starts
		// only when the player decides; with zero gems the player is sent to the shop instead.
		if(go.playerInfo.gem > 0) {
			Action decide = () => {
				hm.StartConnecting(new HomeManager.ConnectTypeTreasureUnLock(),
				                   Home.DialogFlowData.WriteToBackHome);
			};
			hm.OpenGenericConfirmDialog(pageTreasureHunterTop, decide, TransitMode.TreasureHunterTop,
			                            go.homeStringList.GetString(HomeTreasureHunterEnum.Title_TreasureUnLockConfirmDialog),
			                            go.homeStringList.GetString(HomeTreasureHunterEnum.Msg_TreausreUnLockConfirmDialog),
			                            Color.white);
		} else {
			hm.TreasureToShopNoJewel(pageTreasureHunterTop, TransitMode.TreasureHunterTop);
		}
	}

	private void OnPressBackTreasureHunterPickUpReward() {
		TransitTo(TransitMode.TreasureHunterTop);
	}
	
	//============================================
	// オーラブック詳細
	//============================================
	public void OnClickAuraBook(GameObject btnObj) {
		// A click acts only after a press has set isLongPressStart; the icon object must carry an
		// AuraBookIconBase.
		if(hm.isLongPressStart == false) {
			return;
		}
		
		AuraBookIconBase auraBookIcon = btnObj.GetComponent<AuraBookIconBase>();
		pageTreasureHunterPickUpReward.OnClickAuraBook(auraBookIcon.AuraBookId);
	}
	
	public void OnPressAuraBook(GameObject btnObj) {
		AuraBookIconBase auraBookIcon = btnObj.GetComponent<AuraBookIconBase>();
		pageTreasureHunterPickUpReward.OnPressAuraBook(auraBookIcon.AuraBookId);
	}

	/// <summary>
	/// Opens whatever info the last press stored.
	/// </summary>
	public void OnLongPressAuraBook() {
		hm.OpenPageAuraBookDetail(pageTreasureHunterPickUpReward, hm.auraBookDetailInfo, TransitMode.TreasureHunterPickUpReward, AuraBookDetail.Mode.OnlyInfo);
	}

	//============================================
	// ユニット詳細
	//============================================
	public void OnClickUnitIcon(GameObject btnObj) {
		if(hm.isLongPressStart == false) {
			return;
		}
		
		// The icon's charaType is passed as the unit id.
		DeckIconBase deckIcon = btnObj.GetComponent<DeckIconBase>();
		pageTreasureHunterPickUpReward.OnClickUnit(deckIcon.charaType);
	}
	
	public void OnPressUnitIcon(GameObject btnObj) {
		DeckIconBase deckIcon = btnObj.GetComponent<DeckIconBase>();
		pageTreasureHunterPickUpReward.OnPressUnit(deckIcon.charaType);
	}
	
	public void OnLongPressUnitIcon() {
		// Shows the member that the last OnPressUnit stored.
		hm.unitDetailBackTransitMode = TransitMode.TreasureHunterPickUpReward;
		TransitTo(TransitMode.UnitDetail);
	}

	public void OnPressTreasureMissionEnter(object obj) {
		go.InitTreasureHunterUI();
		InitTreasureHunterMember();

		IDungeonData dungeonData = go.txhDungeonInfo.GetDungeonData(go.dungeonIndex);
		// The cast needs the dungeon data to be a TreasureHunter.DungeonData, or an
		// InvalidCastException is thrown.
		string dungeonName = ((TreasureHunter.DungeonData)dungeonData).title;
		string stageName = string.Format(go.homeStringList.GetString(HomeTreasureHunterEnum.Format_LayerName), (go.stageIndex + 1));
		int numStageMap = go.txhDungeonInfo.GetDungeonData(go.dungeonIndex).GetNumLayerMap();
		// Layers are numbered per stage: with stageIndex 2 and 5 layer maps, stageStart is 10, the
		// stage name shows 3 and the range shows 11 to 15.
		int stageStart = go.stageIndex * numStageMap;
		string stageLayerInfo = string.Format(go.homeStringList.GetString(HomeTreasureHunterEnum.Label_PageTopStageLeyerNumInfo), (stageStart+1), (stageStart+numStageMap));
		hm.SetTreasureHunterConfirmTitle(dungeonName, stageName, stageLayerInfo);

		TransitTo(TransitMode.TreasureHunterConfirm);
	}

	private void InitTreasureHunterMember() {
		// A deck whose first selection slot already holds a unit (above 0) is left unchanged.
		MultiDeck deck = go.playerInfo.GetTreasureDeck(go.dungeonIndex);
		if(deck.selectionDeckUnits[0] > 0) {
			return;
		}

		UnitNameChecker unitNameChecker = new UnitNameChecker();

		// Otherwise the first member of a fresh edit deck becomes slot 0. The first deck unit
		// sharing its name id is cleared beforehand, searching selection slots and then wait
		// slots, so the same named unit is not placed twice.
		MemberInfo[] selectionDeck = go.playerInfo.CreateEditDeck();
		int tankerNameId = unitNameChecker.GetNameId(selectionDeck[0]);
		bool isRemove = false;

		for(int i = 0; i < deck.SelectionDeckCount; i++) {
			if(deck.selectionDeckUnits[i] <= 0) {
				continue;
			}
			if(tankerNameId == unitNameChecker.GetNameId(go.playerInfo.GetMember(deck.selectionDeckUnits[i]))) {
				deck.selectionDeckUnits[i] = 0;
				isRemove = true;
				break;
			}
		}

		if(!isRemove) {
			for(int i = 0; i < deck.WaitDeckCount; i++) {
				if(deck.waitDeckUnits[i] <= 0) {
					continue;
				}
				if(tankerNameId == unitNameChecker.GetNameId(go.playerInfo.GetMember(deck.waitDeckUnits[i]))) {
					deck.waitDeckUnits[i] = 0;
					isRemove = true;
					break;
				}
			}
		}

		go.playerInfo.SetTreasureSelectionDeck(go.dungeonIndex, 0, selectionDeck[0].no);
	}
}
