/*
 * Defines the HomeManager pages for the biscuit gem shop, its quantity picker, friends, the
 * generic and confirm dialogs, the unit book, the mission epilogue, an empty timing page and part
 * of the home page. Each page reports through isOnTransitMode which modes keep it shown, reaches
 * shared state through hm and go, and changes screens with hm.TransitTo. In the shop, a pool of
 * five plates is created lazily once the panel has tweened in. The plates are then refilled every
 * frame from the scroll position. A purchase runs OnClick, CheckTrade, SetMaxTrade, the quantity
 * page, DecideTrade, the confirm dialog and finally a trade connection.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using CYSAREX;
using Home;

#pragma warning disable 108
public partial class HomeManager : Singleton<HomeManager> {
	#region BiscuitGemShop
	// ビスケットショップ
	private partial class PageBiscuitGemShop : PageBase {
		/// <summary>
		/// Index is a position in the list for the current filter, the same value stored in a
		/// plate's Index, not an item id.
		/// </summary>
		public DataBiscuitGemItem this[int index] {
			get { return _DataPageBiscuitGemShop.controller.GetItem(currentFilter) [index]; }
		}
		/// <summary>
		/// The list is fetched from the controller on every access, so a filter change is visible
		/// at once without caching.
		/// </summary>
		public IList<DataBiscuitGemItem> GemShopItemList {
			get { return _DataPageBiscuitGemShop.controller.GetItem(currentFilter); }
		}
		public Filter.BiscuitGemFilter filterType {
			get { return currentFilter; }
			// Setting the filter also updates the sort panel mask; SetFilter goes through this
			// setter, so both stay in step.
			set {
				currentFilter = value;
				hm.sortPanel.MaskSortType(value);
			}
		}

		// TransitModeかどうか
		public override bool isOnTransitMode(TransitMode transitMode) {
			// The shop stays shown beneath its own sub-screens: the quantity page, shop and
			// confirm dialogs whose parentPage is this page, and aura book detail opened from
			// here.
			return	transitMode == TransitMode.BiscuitGemShop ||
					(transitMode == TransitMode.ShopDialog && hm.pageShopDialog.parentPage == this) ||
					(transitMode == TransitMode.GenericConfirmDialog && hm.pageGenericConfirmDialog.parentPage == this) ||
					transitMode == TransitMode.BiscuitGemShopSetNum ||
					hm.CheckTransitAuraBookDetail(this, transitMode);
		}
		// ページのメッセージ
		public override string GetMessage() {
			return go.homeStringList.GetString(HomeBiscuitGemShopEnum.Telop);
		}
		public override void Start() {
			// Order matters: the filter is fixed before InitItemList sizes the scroll view from
			// the filtered count, and Reset runs after sizing.
			base.Start();
			InitFilter();
			UpdateGem();
			InitItemList();
			Reset();
			ResetCollider();
		}
		private void InitFilter() {
			// A remembered filter that the controller no longer recognises falls back to All.
			if (!_DataPageBiscuitGemShop.controller.FindFilter(currentFilter)) {
				SetFilter(Filter.BiscuitGemFilter.All);
			}
		}
		private void UpdateGem() {
			// Each of the three gem balances is shown with the colour tag [ffffff].
			_DataPageBiscuitGemShop.headPanel[HomeCRL.BiscuitGemType.Normal].Set(go.playerInfo.normalGem, "[ffffff]");
			_DataPageBiscuitGemShop.headPanel[HomeCRL.BiscuitGemType.Rare].Set(go.playerInfo.rareGem, "[ffffff]");
			_DataPageBiscuitGemShop.headPanel[HomeCRL.BiscuitGemType.Special].Set(go.playerInfo.specialGem, "[ffffff]");
		}
		private void InitItemList() {
			// At least three rows are reserved so short lists still get a full area, and 200
			// matches plate spacing. Example: 7 items give 200*7+60 = 1460 minus viewHeight, never
			// below 0.
			int	rowCount = Mathf.Max(this.GemShopItemCount, 3);
			scrollView.height = Mathf.Max(0.0f, 200 * rowCount + 60 - scrollView.viewHeight);
			// When the list no longer needs scrolling, the clip range is reset so it is not left
			// offset.
			if (!scrollView.isEnable) {
				hm.biscuitGemShopScrollPanel.ResetClipRange();
			}
		}
		// ビスケットに戻る
		public void OnBack() {
			// タブが表示されていなければソート解除
			if (!hm.isTabEnabled) {
				// With tabs hidden, Back only closes an open sort panel and never leaves the page.
				if (hm.sortPanel.IsEnable()) {
					hm.OnPressChangeSortUnit();
				}
				return;
			}
			
			hm.BackTo(TransitMode.Shop);
		}
		private void Reset() {
			// Plates and scroll are reset only once plates exist and only when arriving from Shop,
			// so returning from a dialog keeps the scroll position.
			if (!IsReady()) {
				return;
			}
			if (hm.previousTransitMode != TransitMode.Shop) {
				return;
			}
			ResetItem();
			ResetScrollView();
		}
		private void ResetCollider() {
			// Sort colliders are enabled only on the shop page itself, not while one of its
			// dialogs is over it.
			_DataPageBiscuitGemShop.headPanel.SetSortCollider(go.transitMode == TransitMode.BiscuitGemShop);
		}
		private void ResetSelectItem() {
			_DataPageBiscuitGemShop.selectedItem = null;
		}
		private void ResetItem() {
			foreach (BiscuitGemShopPlate plate in gemShopPlate) {
				plate.Reset();
			}		
		}
		private void ResetScrollView() {
			hm.biscuitGemShopScrollPanel.ResetClipRange();
			scrollView.y = 0;
		}
		public override void Update() {
			base.Update();
			// The show/hide change is handled first, visible plates are refilled while shown, then
			// transit changes are tracked.
			if (isOnChanged) {
				OnChange(panel, isOn);
			}
			if (isOn) {
				SetViewItemScroll();
			}
			// 遷移したか
			if (isOn || isOnChanged) {
				// Just turned on: only the new mode is entered. Just turned off: only the old mode
				// is left. Stayed on with a new mode (e.g. shop to confirm dialog): the old mode
				// is left, then the new one entered.
				if (currentMode != go.transitMode) {
					if (isOnChanged) {
						if (isOn) {
							OnInTransit(go.transitMode);
						}
						else {
							OnOutTransit(currentMode);
						}
					}
					else {
						OnOutTransit(currentMode);
						OnInTransit(go.transitMode);
					}
					currentMode = go.transitMode;
				}
			}
			// Scroll panels update every frame, shown or not, so their tweens can finish after the
			// page is hidden.
			foreach (ScrollPanel scrollPanel in scrollPanels) {
				scrollPanel.UpdateEnable();
			}
		}
		// 遷移に入ったとき
		private void OnInTransit(TransitMode transitMode) {
			switch (transitMode) {
				case TransitMode.GenericConfirmDialog: {
					BiscuitGemShopPlate selectPlate = _DataPageBiscuitGemShop.selectedItem;
					// The selected plate's index is checked against the current list length before
					// its item is shown on the confirm icon.
					if (selectPlate != null && this.GemShopItemCount > selectPlate.Index) {
						_DataPageBiscuitGemShop.confirmIcon.SetInfo(this[selectPlate.Index].DataItem);
					}
					_DataPageBiscuitGemShop.confirmPanel.gameObject.SetActive(true);
					_DataPageBiscuitGemShop.confirmTween.SetStartIn(Tween.Type.ScaleInc);
					break;
				}
			}
		}
		// 遷移から出るとき
		private void OnOutTransit(TransitMode transitMode) {
			switch (transitMode) {
				case TransitMode.GenericConfirmDialog: {
					_DataPageBiscuitGemShop.confirmTween.isOn = false;
					// The confirm panel is deactivated only when the tween-out finishes, so it
					// animates away instead of vanishing.
					_DataPageBiscuitGemShop.confirmTween.callWhenTweenOut = () => {
						_DataPageBiscuitGemShop.confirmPanel.gameObject.SetActive(false);
					};
					break;
				}
			}
		}
		// アイテムリストのスクロール位置を合わせる
		private void SetViewItemScroll() {
			if (!IsReady()) {
				return;
			}
			// repeatCount is the first visible row, and plate i shows item repeatCount+i. Example:
			// repeatCount 3 with 6 items puts items 3–5 on plates 0–2 and hides plates 3–4.
			int viewId = scrollView.repeatCount;
			for (int i = 0; i < gemShopPlate.Length; ++i) {
				BiscuitGemShopPlate target = gemShopPlate[i];
				int targetId = i + viewId;
				if (targetId >= 0 && targetId < GemShopItemCount) {
					target.Index = targetId;
					gemShopPlate[i].Set(this[targetId]);
					gemShopPlate[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
				else {
					// Index -2 marks a plate as empty, and the near-zero scale hides it while
					// keeping it active.
					target.Index = -2;
					gemShopPlate[i].transform.localScale = new Vector3(-0.01f, 0.01f, 0.01f);
				}
			}
			// スクロール位置
			Vector3 v = hm.biscuitGemShopScrollPanel.transform.localPosition;
			foreach (ScrollPanel view in scrollPanels) {
				view.panel.transform.localPosition = v;
				view.SetClipRange(scrollView);
			}
		}
		// 遷移が変わったとき
		public void OnChange(UIPanel panel, bool isOn) {
			// Before plates exist, loading waits for the page panel's tween-in; the callback
			// clears itself so it runs once, and scroll panels then move with no delay. Once
			// ready, they move after 0.45 seconds.
			if (!IsReady()) {
				// パネルのアニメーション終了後ロード
				Tween t = panel.GetComponent<Tween>();
				t.callWhenTweenIn = () => {
					t.callWhenTweenIn = null;
					CheckLoad();
					// スクロールパネルの移動
					foreach (ScrollPanel scrollPanel in scrollPanels) {
						scrollPanel.tween.delay = 0.0f;
						scrollPanel.tween.isOn = isOn;
					}
				};
			}
			else {
				// スクロールパネルの移動
				foreach (ScrollPanel scrollPanel in scrollPanels) {
					scrollPanel.tween.delay = 0.45f;
					scrollPanel.tween.isOn = isOn;
				}
			}
		}
		// ロードチェック
		public void CheckLoad() {
			// Plates are created once, five at 200-unit spacing from y -40 (-40, -240, … -840),
			// and reused as the list scrolls; their events go to the HomeManager object.
			if (gemShopPlate == null) {
				// プレート
				ScrollPanel	viewPanel = hm.biscuitGemShopScrollPanel;
				int rowCount = 5;
				gemShopPlate = new BiscuitGemShopPlate[rowCount];
				for (int i = 0; i < rowCount; ++i) {
					Vector3 v = new Vector3(0, -40 - i * 200.0f, 0);
					gemShopPlate[i] = _DataPageBiscuitGemShop.gemShopPlatePrefab.Instantiate<BiscuitGemShopPlate>(viewPanel.objectRoot, v);
					gemShopPlate[i].SetEventTarget(hm.gameObject);
				}
			}
		}
		// ロードチェック
		public bool IsReady() {
			// Readiness means only that the plate pool has been created.
			if (gemShopPlate == null) {
				return false;
			}
			return true;
		}
		public void OnClick(BiscuitGemShopPlate plate) {
			// The plate's item must pass the capacity check first. The plate is then kept as the
			// selection for the confirm dialog, and the picker opens at the last quantity stored
			// for this SeqId.
			DataGemShop dataGemShop = this[plate.Index].DataItem;
			if (!this.CheckTrade(dataGemShop)) {
				return;
			}
			_DataPageBiscuitGemShop.selectedItem = plate;
			this.SetMaxTrade(plate);
			hm.pageBiscuitGemShopSetNum.Open(plate, dataGemShop, this.GetTradeNum(plate.SeqId), maxTradeNum);
		}
		// 交換できるかチェック
		public bool CheckTrade(DataGemShop dataGemShop) {
			// Each failing check starts its own transition before returning false. Categories
			// other than card, aura book and FP always pass.
			switch ((HomeCRL.BiscuitGemCategory)dataGemShop.category) {	// カテゴリ
				case HomeCRL.BiscuitGemCategory.Card:	// カード
				{
					if (hm.CheckUnitOver(TransitMode.BiscuitGemShopTrade)) {
						hm.TransitTo(TransitMode.UnitOver);
						return false;
					}
					break;
				}
				case HomeCRL.BiscuitGemCategory.AuraBook:
				{
					if (hm.CheckAuraBookOver(TransitMode.BiscuitGemShopTrade)) {
						// A full aura book storage blocks the trade only when no space is left for
						// this particular book.
						if (go.GetSpaceAuraBook(dataGemShop.id) == 0) {
							hm.TransitTo(TransitMode.AuraBookOver);
							return false;
						}
					}
					break;
				}
				case HomeCRL.BiscuitGemCategory.Fp:	// FP
				{
					if (go.IsMaxFriendPoint()) {
						hm.TransitFriendPointMax();
						return false;
					}
					break;
				}
			}
			return true;
		}
		public void OnClickUnit(int unitId, int selfPairId) {
			if (unitId >= 0) {
				hm.unitDetailMemberInfo = new MemberInfo(-1, unitId, 1);
				hm.unitDetailMemberInfo.selfPairId = selfPairId; 
				hm.unitDetailBackTransitMode = TransitMode.BiscuitGemShop;
				hm.TransitTo(TransitMode.UnitDetail);
			}
		}
		public void OnPressUnit(int unitId, int selfPairId) {
			if (unitId >= 0) {
				hm.isLongPressStart = true;
				hm.longPressCallBack = hm.OnLongPressBiscuitDeckUnit;
				go.PlaySe(SeName.button_select);
				hm.unitDetailMemberInfo = new MemberInfo(-1, unitId, 1);
				hm.unitDetailMemberInfo.selfPairId = selfPairId; 
			}
		}
		public void OnClickAuraBook(int auraBookId) {
			if (auraBookId > 20000) {
				hm.auraBookDetailInfo = new AuraBookInfo(auraBookId, 1);
				hm.OpenPageAuraBookDetail(this, hm.auraBookDetailInfo, TransitMode.BiscuitGemShop, AuraBookDetail.Mode.OnlyInfo);
			}
		}
		public void OnPressAuraBook(int auraBookId) {
			if (auraBookId > 20000) {
				hm.isLongPressStart = true;
				hm.longPressCallBack = hm.OnLongPressBiscuitAuraBook;
				go.PlaySe(SeName.button_select);
				hm.auraBookDetailInfo = new AuraBookInfo(auraBookId, 1);
			}
		}
		private void SetFilter(Filter.BiscuitGemFilter filter) {
			filterType = filter;
			// The filter's integer value is clamped to 0..WAIT_DECK_NUM and reused as a
			// HomeFilterAlgEnum to pick the label text.
			HomeFilterAlgEnum alg = (HomeFilterAlgEnum)(Mathf.Clamp((int)filter, 0, WAIT_DECK_NUM));
			_DataPageBiscuitGemShop.filterLabel.text = GlobalObject.instance.homeStringList.GetString(alg);
		}
		// カテゴリを変更
		public void ChangeFilter(Filter.BiscuitGemFilter filter) {
			SetFilter(filter);
			// The scroll height is recomputed because the filtered item count may differ.
			InitItemList();
		}
		// 交換できる最大数を取得
		private void SetMaxTrade(BiscuitGemShopPlate plate) {
			// 個数の最大
			this.maxTradeNum = 99;
			DataGemShop dataGemShop = this[plate.Index].DataItem;
			// 制約
			this.maxTradeNum = Mathf.Min(this.maxTradeNum, dataGemShop.max_trade);
			switch ((HomeCRL.BiscuitGemCategory)this[plate.Index].DataItem.category) {
				case HomeCRL.BiscuitGemCategory.Fp:	// FP
				{
					// For FP the cap is the free friend points divided by the amount per trade,
					// rounded down. Example: max 1000, owned 850, amount 100 gives 150/100 = 1.
					// The amount is raised to at least 1 to avoid dividing by zero.
					int futurePoint = (go.playerParamInfo.maxFriendPoint - go.playerInfo.friendPoint);
					int amountPoint = Mathf.Max(1, this[plate.Index].DataItem.amount);
					this.maxTradeNum = Mathf.Min(this.maxTradeNum, Mathf.FloorToInt((float)futurePoint / (float)amountPoint));
					break;
				}
				case HomeCRL.BiscuitGemCategory.AuraBook:
				{
					this.maxTradeNum = GetClampTradeAuraBook(this.maxTradeNum, dataGemShop);
					break;
				}
			}
			// The result is never below 1. Example: 40 free points with amount 100 gives 0, raised
			// to 1.
			this.maxTradeNum = Mathf.Max(this.maxTradeNum, 1);
		}
		public int GetClampTradeAuraBook(int maxTradeNum, DataGemShop dataItem) {
			// Capacity is the slot difference times the per-book possession limit plus this book's
			// current space. Example: 2, limit 5, space 3 gives min(max, 13).
			int receive = go.playerInfo.auraBookSlotCount - go.AuraBookSlotCount;
			AuraBook.IAuraBookData auraBook = go.GetAuraBook(dataItem.id);
			int possessNum = auraBook.GetMaxPossess();
			return Mathf.Min(maxTradeNum, possessNum*receive + go.GetSpaceAuraBook(dataItem.id));
		}
		// 交換個数を記録
		private void SetTradeNum(int no, int num) {
			// Entries are created at 1 before being overwritten, keeping the dictionary keyed by
			// item number.
			if (!tradeNumList.ContainsKey(no)) {
				tradeNumList.Add(no, 1);
			}
			tradeNumList[no] = num;
		}
		// 交換個数を取得
		private int GetTradeNum(int no) {
			// A missing entry defaults to 1, and stored values are clamped to 1–99 on read.
			if (!tradeNumList.ContainsKey(no)) {
				tradeNumList.Add(no, 1);
			}
			return Mathf.Clamp(tradeNumList[no], 1, 99);
		}
		// 交換
		public void DecideTrade() {
			int tradeNum = _DataPageBiscuitGemShop.setNumPanel.TradeNumber;
			int tradeNo = _DataPageBiscuitGemShop.setNumPanel.TradeNo;
			// The chosen quantity is stored first, so reopening the same item starts from it even
			// if the trade is cancelled.
			this.SetTradeNum(tradeNo, tradeNum);

			string box = string.Format(go.homeStringList.GetString(HomeShopDialogEnum.Mes_Confirm_BiscuitShop), _DataPageBiscuitGemShop.setNumPanel.TradeString);
			// This page is passed as parent so it stays shown under the dialog. Confirming starts
			// the trade connection with the item number and quantity; backing out returns to
			// BiscuitGemShop.
			hm.pageGenericConfirmDialog.Open(this, () => {
				hm.StartConnecting(new ConnectTypeTradeBiscuitGemShop(tradeNo, tradeNum), DialogFlowData.WriteToBackHome);
			}, TransitMode.BiscuitGemShop, go.homeStringList.GetString(HomeShopDialogEnum.Title_Confirm_BiscuitShop), box, Color.white);
		}
		public DataPageBiscuitGemShop _DataPageBiscuitGemShop { get { return hm.dataBiscuitGemShop; } }
	}
	#endregion
	#region PageBiscuitGemShopSetNum
	private class PageBiscuitGemShopSetNum : PageBase {
		public PageBiscuitGemShopSetNum(HomeManager hm, Transform root) : base(hm, root) {
			isOverrideScrollView = false;
		}
		public override bool isOnTransitMode(TransitMode transitMode) {
			return transitMode == TransitMode.BiscuitGemShopSetNum;
		}
		public void Open(IBiscuitGemShopTrade trade, DataGemShop dataGemShop, int currentNum, int maxNumber) {
			// The panel is filled before the transition, so the page opens with the given item,
			// current quantity and maximum.
			hm.dataBiscuitGemShop.setNumPanel.SetInfo(trade, dataGemShop, currentNum, maxNumber);
			hm.TransitTo(TransitMode.BiscuitGemShopSetNum);
		}
	}
	#endregion
	#region PageFriend
	// フレンド
	private class PageFriend : PageBase {
		public PageFriend(HomeManager hm, Transform root) : base(hm, root) {
		}
		// TransitModeかどうか
		public override bool isOnTransitMode(TransitMode transitMode) {
			return transitMode == TransitMode.Friend;
		}
		// ページのメッセージ
		public override string GetMessage() {
			return go.homeStringList.GetString(HomeFriendEnum.Telop);
		}
		public override void Start() {
			base.Start();
			// Notice counts and the menu are refreshed every time the page starts, not only on
			// first creation.
			_DataPageFriend.friendListNoticeIcon.count = hm.newCounts.friend;
			_DataPageFriend.friendMailNoticeIcon.count = hm.newCounts.mail;
			_DataPageFriend.friendMenuManager.Reload();
		}
		public override void Update() {
			base.Update();
			// 遷移したか
			if (isOnChanged) {
				// The navigator is told only when visibility flips, not every frame.
				_DataPageFriend.m_Navigator.OnChangeDisplay(isOn);
			}
		}
		public DataPageFriend _DataPageFriend { get { return hm.dataFriend; } }
	}
	#endregion
	#region PageGenericDialog
	// ジェネリックダイアログ
	public class PageGenericDialog : PageBase {
		// 戻り先の遷移
		public TransitMode nextTransitMode;

		public System.Action callback;
		public PageGenericDialog(HomeManager hm, Transform root) : base(hm, root) {
		}
		// TransitModeかどうか
		public override bool isOnTransitMode(TransitMode transitMode) {
			return transitMode == TransitMode.GenericDialog;
		}
		public void Open(TransitMode nextTransitMode, string title, string info, Color bgColor, System.Action callback = null) {
			// Passing GenericDialog keeps the previous return target, so closing never transits
			// back into the dialog itself.
			if (nextTransitMode != TransitMode.GenericDialog) {
				this.nextTransitMode = nextTransitMode;
			}
			this.callback = callback;
			hm.genericDialog.bgSprite.color = bgColor;
			hm.TransitTo(TransitMode.GenericDialog);
			hm.genericDialog.Open(hm, title, info);
		}
		/// <summary>
		/// This overload leaves nextTransitMode and callback untouched, so Back uses whatever an
		/// earlier Open stored.
		/// </summary>
		public void Open(TransitDialog.Type type, Color bgColor) {
			hm.genericDialog.bgSprite.color = bgColor;
			hm.TransitTo(TransitMode.GenericDialog);
			hm.genericDialog.Open(hm, type);
		}
		public void Back() {
			var tween = HomeManager.Instance.genericDialog.GetComponent<Tween>();
			tween.isOn = false;

			// The caller's callback runs first, then the transit to nextTransitMode, after which
			// the tween-out hook is cleared so it fires once. A null callback leaves only the
			// transit.
			tween.callWhenTweenOut = callback;
			tween.callWhenTweenOut += () => {
				hm.TransitTo(nextTransitMode);
				tween.callWhenTweenOut = null;
			};
		}
	}
	#endregion
	#region PageGenericConfirmDialog
	// ジェネリックダイアログ
	[Serializable]
	public class DataPageGenericConfirmDialog {
		public GenericConfirmDialog genericConfirmDialog;
	}
	private class PageGenericConfirmDialog : PageBase {
		public PageBase parentPage;
		public System.Action eventCallback;
		public TransitMode backTransitMode;
		public PageGenericConfirmDialog(HomeManager hm, Transform root) : base(hm, root) {
		}
		// TransitModeかどうか
		public override bool isOnTransitMode(TransitMode transitMode) {
			return transitMode == TransitMode.GenericConfirmDialog;
		}
		public void Open(PageBase pageBase, System.Action eventCallback, TransitMode backTransitMode, string title, string info, Color bgColor) {
			// parentPage lets the calling page keep itself shown under the dialog; content is set
			// before the transit.
			this.parentPage = pageBase;
			this.eventCallback = eventCallback;
			this.backTransitMode = backTransitMode;
			_DataPageGenericConfirmDialog.genericConfirmDialog.Set(title, info, bgColor);
			hm.TransitTo(TransitMode.GenericConfirmDialog);
		}
		public DataPageGenericConfirmDialog _DataPageGenericConfirmDialog { get { return hm.dataGenericConfirmDialog; } }
	}
	#endregion
	#region PageBook
	// ユニット図鑑
	private class PageBook : PageBase {
		private class UnitInfo {
			public Unit	unit;
			public bool	isKnown;
			public bool isOpen;

			public UnitInfo(Unit unit, bool isKnown, bool isOpen) {
				this.unit   = unit;
				this.isKnown= isKnown;
				this.isOpen = isOpen;
			}
		}
		
		/// <summary>
		/// Digit lookup table used by GetNoString.
		/// </summary>
		private const string			string10 = "0123456789";
		private List<UnitInfo>			unitInfos;
		private int						selectIndex;
		
		private List<ScrollPanel> scrollPanels { get { return hm.pageViewUnit.scrollPanels; } }

		public PageBook(HomeManager hm, Transform root) : base(hm, root) {
		}
		
		// TransitModeかどうか
		public override bool isOnTransitMode(TransitMode transitMode) {
			return transitMode == TransitMode.Book;
		}
		// ページのメッセージ
		public override string GetMessage() {
			return go.homeStringList.GetString(HomeBookEnum.Telop);
		}
		public override void Start() {
			base.Start();
			int numKnown = 0;
			// リスト初期化
			unitInfos    = new List<UnitInfo>();
			// 落としてきた全ユニットから図鑑リスト作成
			foreach (var kv in go.units) {
				// Keys of 0 or below and 4000 or above are left out, and the known count feeds the
				// "known / total" label.
				if (kv.Key <= 0) {
					continue;
				}
				if (kv.Key >= 4000) {
					continue;	// XHRは除外
				}
				bool isKnown = go.playerInfo.knownIds.Contains(kv.Key);
				bool isOpen  = true;
				unitInfos.Add(new UnitInfo(kv.Value, isKnown, isOpen));
				if (isKnown) {
					numKnown++;
				}
			}
			
			hm.viewUnitLeaveButton.SetActive(false);
			hm.viewUnitFilterEject.SetActive(false);
			hm.viewUnitNoMaterial.SetActive(false);
			
			// 1行5個
			int unitRows = (unitInfos.Count + 5 - 1) / 5;
			unitRows = Mathf.Max(unitRows, 3);
			scrollView = hm.pageViewUnit.scrollViewFull;
			scrollView.height = 120 * unitRows + 60 - scrollView.viewHeight;
			
			hm.bookUnitCountLabel.text = string.Format("{0} / {1}", numKnown, unitInfos.Count);
		}
		public override void Update(){
			base.Update();
			if(isOnChanged){
				hm.pageViewUnit.OnChange(panel, isOn);
			}
			if(isOn){
				// スクロールで、ユニットが変わるのを上下入れ替わっているように表示
				SetViewUnitScroll();
			}
			foreach(var scrollPanel in scrollPanels){
				scrollPanel.UpdateEnable();
			}
		}
		
		// 次のユニット
		public MemberInfo GetNext(){
			// Searches forward for the next known unit after the current one, wrapping to the
			// start. It returns null when no other known unit exists, and scrolls when the row
			// changes.
			for(int i = selectIndex+1; i < unitInfos.Count; i++) {
				if(unitInfos[i].isKnown){
					OnScrollView(selectIndex, i);
					selectIndex = i;
					return new MemberInfo(unitInfos[selectIndex].unit.id, 1);
				}
			}
			for(int i = 0; i < selectIndex; i++) {
				if(unitInfos[i].isKnown){
					OnScrollView(selectIndex, i);
					selectIndex = i;
					return new MemberInfo(unitInfos[selectIndex].unit.id, 1);
				}
			}
			return null;
		}
		// 前のユニット
		public MemberInfo GetBack(){
			// Same as GetNext in reverse: it searches backward and wraps from the end.
			for(int i = selectIndex-1; i >= 0; i--){
				if(unitInfos[i].isKnown){
					OnScrollView(selectIndex, i);
					selectIndex = i;
					return new MemberInfo(unitInfos[selectIndex].unit.id, 1);
				}
			}
			for(int i = unitInfos.Count-1; i > selectIndex; i--){
				if(unitInfos[i].isKnown){
					OnScrollView(selectIndex, i);
					selectIndex = i;
					return new MemberInfo(unitInfos[selectIndex].unit.id, 1);
				}
			}
			return null;
		}
		// スクロールビューを動かす
		private void OnScrollView(int currentIndex, int nextIndex)
		{
			if( scrollView == null ){
				return;
			}
			// Scrolls by whole rows. Example: index 4 to 7 moves from row 0 to row 1, adding one
			// loopHeight; within the same row nothing moves.
			int currentLine = Mathf.FloorToInt(currentIndex/5f);
			int nextLine    = Mathf.FloorToInt(nextIndex/5f);
			if(currentLine == nextLine){ return; }
			scrollView.y += (nextLine-currentLine)*scrollView.loopHeight;
		}

		// ユニットリストのスクロール位置を合わせる
		private void SetViewUnitScroll()
		{
			if(!hm.pageViewUnit.IsReady()){
				return;
			}
			int viewId = scrollView.repeatCount;
			for(int i = 0; i < hm.pageViewUnit.viewUnits.Length; i++) {
				// View slot i shows unit i + repeatCount*5, because each scroll repeat is one row
				// of five.
				int targetId = i + viewId*5;
				if(targetId >= 0 && targetId < unitInfos.Count){
					UnitInfo info = unitInfos[targetId];
					Unit     unit = info.unit;
					bool isKnown  = info.isKnown;
					bool isDark = false;
					string noStr = GetNoString(unit.id);
					hm.pageViewUnit.viewUnits[i].index = targetId;
					if (isKnown) {
						hm.pageViewUnit.viewUnits[i].SetCharaType(false, unit.id);
						hm.pageViewUnit.viewUnits[i].isDark    = isDark;
						hm.pageViewUnit.viewUnits[i].isEnabled = isKnown;
					}
					else {
						// Unknown units show a placeholder but still get their number label.
						hm.pageViewUnit.viewUnits[i].Unknown();
					}
					hm.pageViewUnit.viewUnits[i].EjectIcon();
					hm.pageViewUnit.viewUnits[i].SetSortLabel(noStr);
				}
				else {
					hm.pageViewUnit.viewUnits[i].Hide();
				}
			}
			Vector3 imgPos = hm.viewUnitImageScrollPanel.panel.transform.localPosition;
			foreach(var view in scrollPanels){
				view.panel.transform.localPosition = imgPos;
				view.SetClipRange(scrollView);
			}
			// The full-size panel follows the scroll offset directly.
			hm.viewUnitFullScrollPanel.panel.transform.localPosition = new Vector3(0, scrollView.y, 0);
		}
		
		// No.***
		private static string GetNoString(int id) {
			StringBuilder sb = new StringBuilder("No. ");
			// Always four zero-padded digits. Example: id 123 gives "No. 0123"; only the lowest
			// four digits of larger ids appear.
			sb.Append(string10[id /1000%10]);
			sb.Append(string10[id / 100%10]);
			sb.Append(string10[id /  10%10]);
			sb.Append(string10[id      %10]);
			return sb.ToString();
		}
		// ユニットをクリック
		public void ClickUnit(int index) {
			if(index >= 0) {
				// Negative indexes, as on hidden slots, are ignored; selectIndex is kept so
				// GetNext and GetBack continue from the clicked unit.
				selectIndex = index;
				UnitInfo info = unitInfos[selectIndex];
				hm.unitDetailMemberInfo = new MemberInfo(info.unit.id, 1);
				hm.unitDetailBackTransitMode = TransitMode.Book;
				hm.TransitTo(TransitMode.UnitDetail);
			}
		}
		// ユニットを長押し
		public void PressUnit(int index) {
			if(index >= 0) {
				// The member info is prepared now so the long-press callback can show this unit.
				hm.isLongPressStart = true;
				hm.longPressCallBack = hm.OnLongPressBookUnit;
				go.PlaySe(SeName.button_select);
				selectIndex = index;
				UnitInfo info = unitInfos[selectIndex];
				hm.unitDetailMemberInfo = new MemberInfo(info.unit.id, 1);
			}
		}
	}
	#endregion
	#region mission_epilogue
	private class PageMissionEpilogue : PageBase {
		public bool			isPlay;
		private bool		isEnter;

		public PageMissionEpilogue(HomeManager hm,Transform root) : base(hm, root) {}
		// TransitModeかどうか
		public override bool isOnTransitMode(TransitMode transitMode) {
			return transitMode == TransitMode.MissionClear;
		}
		public override void Start() {
			base.Start();
		}
		public override void Update() {
			// 遷移してきた
			if (isOnTransitMode(hm.go.transitMode) && !isEnter) {
				isEnter = true;
				OnEnter();
			}
		}
		/// <summary>
		/// 遷移に入ったとき
		/// </summary>
		private void OnEnter()
		{
			// The epilogue forwards straight to the deck experience screen.
			hm.TransitTo(TransitMode.GainExpInDeck);
		}
	}
	#endregion
	#region PageEmpty
	/// <summary>
	/// PageEmpty
	/// 'ホーム'→'プレゼント'→'プレゼントを受け取るか'→'はい' を押したときに、遷移にかかったフレームを取得するためのページ
	/// </summary>
	public class PageEmpty : PageBase {
		private const float LIMIT_TIMES = 1.0f;
		private const int LIMIT_FRAMES = 30;
		private float updateTimes;
		private int updateFrames;
		
		public PageEmpty (HomeManager hm, Transform root) : base(hm, root) {
			// -1 marks counters as inactive until Start zeroes them.
			updateTimes = -1.0f;
			updateFrames = -1;
		}
		public override bool isOnTransitMode (TransitMode transitMode) {
			return transitMode == TransitMode.Empty;
		}
		public override void Start () {
			base.Start();
			updateTimes = 0.0f;
			updateFrames = 0;
		}
		public override void Update () {
			base.Update();
			// Leaving the page sets both counters back to -1, so IsEmpty is false until the next
			// visit.
			if(isOnChanged && (isOn == false)){
				updateTimes = -1.0f;
				updateFrames = -1;
			}
			if(isOn){
				// Both counters stop at their limits, so they cannot overflow on long stays.
				if(updateTimes < LIMIT_TIMES){
					updateTimes +=Time.deltaTime;
				}
				if(updateFrames < LIMIT_FRAMES){
					updateFrames++;
				}
			}
		}
		public bool IsEmpty(){
			// True only after at least one second and 30 frames on this page.
			return (updateTimes >= LIMIT_TIMES) && (updateFrames >= LIMIT_FRAMES);
		}
	}
	#endregion
	#region PageHome
	// ホーム
	public partial class PageHome : PageBase {
		private FlickView flickView;
		private List<HomePlate> homePlates = new List<HomePlate>();
		private int frame;
		private int loadqueue;
		// ボタン
		private Vector3 presnetButtonPositionOrg   = default(Vector3);
		private Vector3 hunterReportButtonPositionOrg = default(Vector3);
		public CategoryManager categoryManager;
		private int[] order;
		private float[] offy;

		public PageHome(HomeManager hm, Transform root) : base (hm, root) {
			// たくさんのHomePlateのインスタンパを作る
			for (int i = 0; i < PlayerInfo.MAX_EDIT_MEMBER; i++) {
				HomePlate plate = hm.homePlatePrefab.Instantiate<HomePlate>(hm.homePlateRoot);
				plate.Init(hm.gameObject, i);
				homePlates.Add(plate);
			}
			// 作る
			flickView = new FlickView(3, 300, 680, 950);
			flickView.resist    = 0.225f;
			flickView.duration  = 0.9f;
			flickView.pduration = 0.001f;
			categoryManager = CategoryManager.Create(hm.gameObject, flickView, hm.rollingController, hm.categoryCacheRoot, hm.categoryButtonRoot, hm.categoryMarkerRoot, hm.categoryButtonPrefab, hm.categoryMarkerPrefab);
			hm.categoryCacheRoot.gameObject.SetActive(false);

			// ホーム画面下のボタン位置
			presnetButtonPositionOrg   = hm.presentButton.localPosition;
			hunterReportButtonPositionOrg = hm.hunterReportButton.localPosition;
			order = new int[] { 2, 1, 3, 0, 4 };
			offy = new float[] { 24f, 0f, 0f, 0f, 24f };
		}

		// TransitModeかどうか
		public override bool isOnTransitMode(TransitMode transitMode) {
			return transitMode == TransitMode.Home;
		}
		// ページのメッセージ
		public override string GetMessage() {
			return "HUNTER×HUNTER";
		}
		// 開始
		public override void Start() {
			base.Start();
			this.ResetLoadQueue();
			MemberInfo[] decks = go.playerInfo.CreateEditDeck();
			for (int i = 0; i < PlayerInfo.MAX_EDIT_MEMBER; i++) {
				HomePlate plate = this.homePlates[i];
				MemberInfo member = null;
				bool use = false;

				// Empty deck slots get a hidden plate. Used plates start at a random swing height
				// from Rnd.Range(-300, 0), with current and target equal.
				if (decks[i] != null){
					member = decks[i];
					use = true;
				}

				if (use) {
					plate.SetUse(true);
					plate.memberInfo = member;
					plate.swingTargetY = plate.swingY = Rnd.Range(-300, 0);
				}
				else {
					plate.SetUse(false);
				}
			}
			// 表示するユニットをロード
			this.UpdateLoadPlateImage(0);
			
			categoryManager.Reloading();
			
			// 新着アイコンの表示
			hm.presentNoticeIcon.count = go.playerInfo.numNewMails;
			//hunterReport
			hm.hunterReportNoticeIcon.count = go.playerInfo.numHxRClearSubjects;
			
			// FlickViewの範囲調整
			flickView.validRangeMin = 680f - panel.transform.localPosition.y;
			flickView.validRangeMax = 950f - panel.transform.localPosition.y;
		}
		// updateのフレームを呼ばれるようにする
		private void ResetLoadQueue() {
			// -1 marks the load queue as not yet started before plate images are loaded.
			this.loadqueue = -1;
		}
	}
	#endregion
}
