/*
 * Home-screen pages for the player's aura books: PageEditAuraBook shows the equipped one,
 * PageViewAuraBook lists them in a looping grid, PageAuraBookDetail opens one entry, and
 * PageAuraBookTradeSell runs the sell panel and its confirmation. The aura book pages decide their
 * own visibility from the current TransitMode in isOnTransitMode and read their serialized widgets
 * from fields on the HomeManager. The list reuses a pool of 35 icons; as the shared ScrollView
 * moves, SetViewAuraBookScroll remaps them to item indices by scrolled row. Clicks on icons route
 * by the list's Type to the detail or sell page, which change the transit mode through the
 * HomeManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Home
{
	public class PageArenaBase : PageBase
	{
		protected HomeManagerArena hma;

		/// <summary>
		/// Constructor
		/// </summary>
		public PageArenaBase(HomeManagerArena hma, Transform root) : base(hma.hm, root)
		{
			this.hma = hma;
		}

		/// <summary>
		/// False when no arena is selected, so callers need no null check.
		/// </summary>
		protected bool Extra
		{
			get
			{
				if (go.currentArenaData == null) return false;
				return go.currentArenaData.extra;
			}
		}
	}

	[Serializable]
	public class DataPageEditAuraBook
	{
		public AuraBookInfoPanel	auraBookInfoPanel;
	}

	public class PageEditAuraBook : PageBase
	{
		private TransitMode backTransit;

		/// <summary>
		/// Constructor
		/// </summary>
		public PageEditAuraBook(HomeManager hm, Transform root) : base(hm, root)
		{}

		public AuraBookInfo currentAuraBook
		{
			get { return go.playerInfo.auraBookInfo; }
		}

		/// <summary>
		/// Whether the information is displayed or not
		/// </summary>
		public override bool isOnTransitMode(TransitMode transitMode)
		{
			// && binds tighter than ||, so the page stays visible in EditAuraBook mode or during a
			// generic confirmation dialog whose parent is this page.
			return transitMode == TransitMode.EditAuraBook || transitMode == TransitMode.GenericConfirmDialog && this.hm.CheckParentPageConfirmDialog(this);
		}

		/// <summary>
		/// Get display message
		/// </summary>
		public override string GetMessage()
		{
			return 	go.homeStringList.GetString(HomeEditAuraBookEnum.Telop);
		}

		/// <summary>
		/// Start
		/// </summary>
		public override void Start()
		{
			base.Start();

			// Fills the info panel from the player's equipped aura book each time the page starts.
			this._DataPageEditAuraBook.auraBookInfoPanel.SetAuraBookInfo(currentAuraBook);

			SaveBackTransit();
		}

		private void SaveBackTransit()
		{
			switch (hm.previousTransitMode)
			{
			case TransitMode.ViewUnit:
			case TransitMode.UnitDetail:
			case TransitMode.ConfirmUnit:
			case TransitMode.GenericDialog:
			case TransitMode.DeckCostOver:
			case TransitMode.Unit:
				break;
			}

			// Reached for any previous mode, so backTransit always ends as Unit.
			backTransit = TransitMode.Unit;
		}

		public void OnBack()
		{
			var mode = TransitMode.Home;
			// Arena decks return to the saved backTransit, mission decks to Unit, and any other
			// deck type to Home.
			switch (hm.editDeckType)
			{
			case HomeCRL.DeckType.Arena:
				mode = this.backTransit;
				break;
			case HomeCRL.DeckType.Mission:
				mode = TransitMode.Unit;
				break;
			}
			this.hm.BackTo(mode);
		}

		public DataPageEditAuraBook _DataPageEditAuraBook
		{
			get { return this.hm.dataEditAuraBook; }
		}
	}

	[Serializable]
	public class DataPageViewAuraBook
	{
		public UILabel		viewAuraBookMemberCountLabel;
		public BoxCollider	viewAuraSortCollider;
	}

	public partial class PageViewAuraBook : PageBase
	{
		public enum Type
		{
			View,
			Select,
			Sell,
			Zukan,
		}

		public Type type;
		public AuraBookInfo currentAuraBook;
		private List<SortUnit.AuraBookItem> auraBookItems;

		public List<ScrollPanel> scrollPanels;
		public EditAuraBookIcon[] viewAuraBooks;
		private bool isSelectFull;
		private int itemCount;
		private int selectIndex;
		private MemberInfo[] deck;

		public TransitMode backTransit = TransitMode.EditAuraBook;


		/// <summary>
		/// Constructor
		/// </summary>
		public PageViewAuraBook(HomeManager hm, Transform root) : base(hm, root)
		{
			// All four panels share the open/close tween and the enable update in Update. The
			// scroll view drives the image panel and carries the icon and ground panels along, so
			// the three layers of each grid cell move together; loopHeight 120 matches the row
			// pitch used in CheckLoad.
			this.scrollPanels = new List<ScrollPanel>();
			this.scrollPanels.Add(this.hm.viewUnitFullScrollPanel);
			this.scrollPanels.Add(this.hm.viewAuraBookGroundScrollPanel);
			this.scrollPanels.Add(this.hm.viewAuraBookIconScrollPanel);
			this.scrollPanels.Add(this.hm.viewAuraBookImageScrollPanel);
			this.scrollView = this.hm.viewAuraBookImageScrollPanel.CreateScrollView();
			this.scrollView.AddFollow(this.hm.viewAuraBookIconScrollPanel.transform, this.hm.viewAuraBookGroundScrollPanel.transform);
			this.scrollView.barOffset = -140f;
			this.scrollView.barHeightOffset = -120f;
			this.scrollView.isLoop = true;
			this.scrollView.loopHeight = 120;
			this.scrollView.loopTop = 20;
		}

		/// <summary>
		/// アウラ数
		/// </summary>
		public List<AuraBookInfo> auraBookInfos
		{
			get { return go.playerInfo.auraBooks; }
		}

		/// <summary>
		/// Aura slot
		/// </summary>
		public int auraBookSlotCounts
		{
			get { return go.playerInfo.auraBookSlotCount; }
		}

		public List<int> newAuraBooks
		{
			get { return go.playerInfo.newAuraBooks; }
		}

		/// <summary>
		/// Display or not
		/// </summary>
		public override bool isOnTransitMode(TransitMode transitMode)
		{
			// The list also stays visible under the detail page, the sell page and the sell
			// confirmation dialog; for the dialog, the parent check uses the sell page rather than
			// this one.
			return 
				transitMode == TransitMode.ViewAuraBook
				|| hm.CheckTransitAuraBookDetail(this, transitMode)
				|| transitMode == TransitMode.AuraBookTradeSell
				|| transitMode == TransitMode.GenericConfirmDialog && hm.CheckParentPageConfirmDialog(hm.pageAuraBookTradeSell);
		}

		/// <summary>
		/// Get display message
		/// </summary>
		public override string GetMessage()
		{
			switch (type)
			{
			case Type.View:	return go.homeStringList.GetString(HomeAuraBookViewEnum.Telop_View);
			case Type.Select:	return go.homeStringList.GetString(HomeAuraBookViewEnum.Telop_Select);
			case Type.Sell:	return go.homeStringList.GetString(HomeAuraBookViewEnum.Telop_Sell);
			}

			// Zukan and any other type have no telop and return null.
			return null;
		}

		/// <summary>
		/// Whether the aura book is being enabled
		/// </summary>
		private bool IsUsing(AuraBookInfo auraBookInfo)
		{
			// With no valid equipped aura book, nothing counts as in use.
			if (!this.currentAuraBook.IsValid()) return false;
			return this.currentAuraBook.id == auraBookInfo.id;
		}

		/// <summary>
		/// Start
		/// </summary>
		public override void Start()
		{
			base.Start();

			ReloadAuraBook();
			ResetUI();
			this.ArrangeView();
		}

		private void ReloadAuraBook()
		{
			currentAuraBook = go.playerInfo.auraBookInfo;
		}

		private void ResetUI()
		{
			// Sorting is clickable only while the transit mode is ViewAuraBook itself, not while
			// the detail or sell pages show over the list.
			this._DataPageViewAuraBook.viewAuraSortCollider.enabled = go.transitMode == TransitMode.ViewAuraBook;
		}

		public void OnBack()
		{
			hm.BackTo(backTransit);
		}

		/// <summary>
		/// Update
		/// </summary>
		public override void Update()
		{
			base.Update();

			if (!this.isAlivePanel) return;

			// On the frame the page toggles, its panels are opened or closed; leaving the page in
			// View mode clears every new mark.
			if (this.isOnChanged)
			{
				this.OnChange(this.panel, this.isOn);

				if (this.type == Type.View && !this.isOn)
				{
					RemoveNewAll();
				}
			}

			// Remapped every frame while open, because the pooled icons are reused as the scroll
			// view moves.
			if (this.isOn)
			{
				SetViewAuraBookScroll();
			}

			// ScrollPanel
			foreach (ScrollPanel sp in scrollPanels)
			{
				sp.UpdateEnable();
			}
		}

		public void OnChange(UIPanel panel, bool isOn)
		{
			// On first opening the icons are not built yet, so creation waits until the page's
			// tween has come in. The callback clears itself so it runs once, then opens the scroll
			// panels without delay, using the isOn captured at this call.
			if (!IsReady())
			{
				Tween t = panel.GetComponent<Tween>();
				t.callWhenTweenIn = () =>
				{
					t.callWhenTweenIn = null;
					CheckLoad();

					// Reset delay
					foreach (ScrollPanel sp in scrollPanels)
					{
						sp.tween.delay = 0;
						sp.tween.isOn = isOn;
					}
				};
			}
			else
			{
				// Once the icons exist, their backgrounds are shown when opening and the scroll
				// panels toggle after 0.45 seconds.
				if (isOn)
				{
					ShowAll();
				}

				// Scroll open
				foreach (ScrollPanel s in scrollPanels)
				{
					s.tween.delay = 0.45f;
					s.tween.isOn = isOn;
				}
			}
		}

		public void CheckLoad()
		{
			if (viewAuraBooks == null)
			{
				// A fixed pool of 35 icons, 7 rows of 5, reused for any number of items. Cell i
				// sits at column i % 5 and row i / 5 with 120 spacing, so i = 7 lands at (320,
				// -190).
				int len = 35;

				viewAuraBooks = new EditAuraBookIcon[len];
				for (int i = 0; i < viewAuraBooks.Length; i++)
				{
					Vector3 pos = new Vector3(80 + (i % 5) * 120, -(70 + (i / 5) * 120), 0f);

					// Each cell is split across three panels at the same position: the button in
					// the image panel, its texture in the icon panel and its ground sprite in the
					// ground panel.
					viewAuraBooks[i] = hm.auraBookEditDeckIcon.Instantiate<EditAuraBookIcon>(hm.viewAuraBookImageScrollPanel.objectRoot, pos);

					UITexture icon = hm.auraBookEditDeckIconIcon.Instantiate<UITexture>(hm.viewAuraBookIconScrollPanel.objectRoot, pos, new Vector3(100, 100, 1));
					viewAuraBooks[i].SetIconTexture(icon);

					UISprite ground = hm.auraBookEditDeckIconGround.Instantiate<UISprite>(hm.viewAuraBookGroundScrollPanel.objectRoot, pos, new Vector3(100, 100, 1));
					viewAuraBooks[i].SetIconGround(ground);

					foreach (UIButtonMessage g in viewAuraBooks[i].GetComponents<UIButtonMessage>())
					{
						// Button messages go to the HomeManager's object rather than to the icon
						// itself.
						g.target = this.hm.gameObject;
					}
				}
			}
		}

		public void ShowAll()
		{
			if (viewAuraBooks == null) return;

			for (var i = 0; i < viewAuraBooks.Length; i++)
			{
				 viewAuraBooks[i].ShowBg();
			}
		}

		public bool IsReady()
		{
			if (viewAuraBooks == null) return false;
			return true;
		}

		private void SetViewAuraBookScroll()
		{
			if (!IsReady()) return;

			// repeat is the number of whole rows scrolled past loopTop, so pool cell i shows item
			// i + repeat * 5; after two rows, cell 0 shows item 10. Indices past the real items
			// but below localSlotCount show empty slots, and the rest are hidden.
			int repeat = this.scrollView.repeatCount;
			int localSlotCount = auraBookSlotCounts + (this.auraBookItems.Count - itemCount);

			// A cursor to the necessary number
			for (int i = 0; i < this.viewAuraBooks.Length; i++)
			{
				int supplyIndex = i + repeat * 5;

				if (supplyIndex >= 0 && supplyIndex < this.auraBookItems.Count)
				{
					// Data index setting
					this.SetViewAuraBookScroll(this.viewAuraBooks[i], supplyIndex);
				}
				else if (supplyIndex < localSlotCount)
				{
					// It is within the range of the dummy data
					this.viewAuraBooks[i].Eject(-1);
				}
				else
				{
					// Out of range
					this.viewAuraBooks[i].Hide();
				}
			}

			// All three layer panels clip to the same scroll window, so the layers stay aligned.
			ScrollPanel scrollPanelAuraView = this.hm.viewAuraBookImageScrollPanel;
			scrollPanelAuraView.SetClipRange(scrollView);

			ScrollPanel scrollPanelIsland = this.hm.viewAuraBookIconScrollPanel;
			scrollPanelIsland.SetClipRange(scrollView);

			ScrollPanel scrollPanelAuraGround = this.hm.viewAuraBookGroundScrollPanel;
			scrollPanelAuraGround.SetClipRange(scrollView);

			ScrollPanel scrollPanelUnitFull = this.hm.viewUnitFullScrollPanel;
			scrollPanelUnitFull.panel.transform.localPosition = new Vector3(0f, scrollView.y, 0f);
			scrollPanelUnitFull.SetOffset(new Vector2(0f, -scrollView.y));
		}

		private void SetViewAuraBookScroll(EditAuraBookIcon viewAuraBook, int index)
		{
			SortUnit.AuraBookItem item = auraBookItems[index];
			AuraBookInfo auraBookInfo = item.auraBook;

			// Items without an aura book render as an empty slot carrying the item id.
			if (auraBookInfo == null)
			{
				viewAuraBook.Eject(item.id);
				return;
			}

			bool isOn = item.isUsing;
			bool isNew = go.playerInfo.isNewAuraBook(auraBookInfo.id);

			// Flag check
			bool isUsing = false;
			bool isEnabled = true;

			// In Select and Sell modes an equipped aura book is disabled and marked as in use;
			// View mode leaves every icon enabled and unmarked.
			switch (type)
			{
			case Type.Select:
				{
					if (isOn)
					{
						isEnabled = false;
						isUsing = true;
					}
				}
				break;
			case Type.Sell:
				{
					if (isOn)
					{
						// Unable to sell
						isEnabled = false;
						isUsing = true;
					}
				}
				break;
			}

			// Decoration
			viewAuraBook.Index = index;
			viewAuraBook.AuraBookId = auraBookInfo.id;
			viewAuraBook.IsEnabled = isEnabled;
			viewAuraBook.SetNew(isNew);
			viewAuraBook.SetUsing(isUsing);
			viewAuraBook.SetSortLabel(string.Format("×{0}", item.possess));
		}

		/// <summary>
		/// True only for a unit at its maximum level, with abilityLevel at least its ability count,
		/// a positive skill id, and skillLevel at least that skill's maximum; a unit without a
		/// skill always gives false.
		/// </summary>
		private bool CheckMaxMax(Unit unit, int level, int skillLevel, int abilityLevel)
		{
			if (level != unit.maxLevel)
			{
				return false;
			}

			if (abilityLevel < unit.abilityCount)
			{
				return false;
			}

			if (unit.skillId <= 0)
			{
				return false;
			}

			Skill s = go.GetSkill(unit.skillId);
			if (skillLevel < s.maxLevel)
			{
				return false;
			}

			return true;
		}

		public void EjectFilter()
		{
			// Selects every filter, then rebuilds the grid through ArrangeView.
			go.homeSortfilter.SelectAll();
			UpdateSortType();
		}

		public void UpdateSortType()
		{
			this.ArrangeView();
		}

		/// <summary>
		/// Aura book press
		/// </summary>
		public void ClickAuraBook(AuraBookIcon auraBook)
		{
			// Non-negative indices point into auraBookItems; negative values stand for special
			// buttons, of which only -2, eject in Select mode, acts here.
			this.selectIndex = auraBook.Index;

			if (this.selectIndex >= 0)
			{
				SortUnit.AuraBookItem itemSelectUnit = this.auraBookItems[this.selectIndex];
				AuraBookInfo itemAuraBookInfo = itemSelectUnit.auraBook;

				// Mode branch
				if (type == Type.View)
				{
					this.hm.OpenPageAuraBookDetail(this, itemAuraBookInfo, TransitMode.ViewAuraBook, AuraBookDetail.Mode.View);
				}
				else if (type == Type.Select)
				{
					// Disabled icons, such as the equipped book, cannot be picked in Select mode.
					if (!auraBook.IsEnabled)
					{
						// Disabled state
						return;
					}

					this.hm.OpenPageAuraBookDetail(this, itemAuraBookInfo, TransitMode.ViewAuraBook, AuraBookDetail.Mode.Edit);
				}
				else if (type == Type.Sell)
				{
					this.hm.OpenPageAuraBookTradeSell(itemSelectUnit);
				}
			}
			else if (this.selectIndex == -1)
			{
				// Normal Panel
			}
			else if (this.selectIndex == -2)
			{
				// Eject
				if (type == Type.Select)
				{
					this.hm.EjectAuraBook();
				}
			}
			else if (this.selectIndex == -3)
			{
				// Equip
			}
			else if (this.selectIndex == -4)
			{
				// Sell
			}
		}

		public void PressAuraBook(int index)
		{
			this.selectIndex = index;
			// The plain panel index -1 is silent; every other press plays the select sound.
			if (this.selectIndex != -1)
			{
				go.PlaySe(SeName.button_select);
			}
		}

		private void OnScrollView(int currentIndex, int nextIndex)
		{
			if (scrollView == null) return;

			// Indices map to rows of five, and only a row change moves the view, by one loopHeight
			// per row. Going from index 4 to 5 moves y by 120 with the constructor's settings.
			int vCurrentIndex = Mathf.FloorToInt(currentIndex / (float)5);
			int vNextIndex = Mathf.FloorToInt(nextIndex / (float)5);
			if (vCurrentIndex == vNextIndex) return;

			scrollView.y += (vNextIndex - vCurrentIndex) * scrollView.loopHeight;
		}

		public DataPageViewAuraBook _DataPageViewAuraBook
		{
			get { return this.hm.dataViewAuraBook; }
		}
	}

	class PageAuraBookDetail : PageBase
	{
		/// <summary>
		/// Aura book Detail Page
		/// </summary>
		public PageBase parentPage;

		/// <summary>
		/// Constructor
		/// </summary>
		public PageAuraBookDetail(HomeManager hm, Transform root) : base(hm, root)
		{
			isOverrideScrollView = false;
		}

		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return transitMode == TransitMode.AuraBookDetail;
		}

		public override void Start()
		{
			base.Start();

			// Start reads the aura book that Open stored on the HomeManager.
			hm.UpdateNew(hm.auraBookDetailInfo);
			hm.auraBookDetail.SetAuraBookInfo(hm.auraBookDetailInfo);
		}

		public void Open(PageBase parentPage, AuraBookInfo selectAuraBook, TransitMode backTransitMode, AuraBookDetail.Mode mode)
		{
			// The aura book and back mode are stored before the transition so Start can read them;
			// the view mode is set after it.
			this.parentPage = parentPage;
			hm.auraBookDetailInfo = selectAuraBook;
			hm.auraBookDetailBackTransitMode = backTransitMode;
			hm.TransitTo(TransitMode.AuraBookDetail);

			hm.auraBookDetail.SetView(mode);
		}
	}

	/// <summary>
	/// Sell data
	/// </summary>
	[Serializable]
	public class DataPageAuraBookTradeSell
	{
		public AuraBookTradeSetPanel	setNumPanel;
		public UIPanel					sellPanel;
		public Tween					sellTween;
		public UIPanel					confirmPanel;
		public Tween					confirmTween;
		public AuraBookIcon				confirmIcon;
		public UILabel					confirmSellNumLabel;
	}

	public class PageAuraBookTradeSell : PageBase
	{
		public TransitMode currentMode;

		/// <summary>
		/// Constructor
		/// </summary>
		public PageAuraBookTradeSell(HomeManager hm, Transform root) : base(hm, root)
		{
			isOverrideScrollView = false;
		}

		/// <summary>
		/// Whether the information is displayed or not
		/// </summary>
		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return transitMode == TransitMode.AuraBookTradeSell || transitMode == TransitMode.GenericConfirmDialog && hm.CheckParentPageConfirmDialog(this);
		}

		/// <summary>
		/// Update
		/// </summary>
		public override void Update()
		{
			base.Update();

			// Runs while the page is on and on the frame it turns off, tracking which sub-mode,
			// the sell panel or the confirm dialog, is current.
			if (isOn || isOnChanged)
			{
				// On a toggle only one side animates: the new mode when opening and the last mode
				// when closing. Without a toggle, a mode change inside the page, such as sell
				// panel to confirmation, closes the old panel and opens the new one.
				if (currentMode != go.transitMode)
				{
					if (isOnChanged)
					{
						if (isOn)
						{
							OnInTransit(go.transitMode);
						}
						else
						{
							OnOutTransit(currentMode);
						}
					}
					else
					{
						OnOutTransit(currentMode);
						OnInTransit(go.transitMode);
					}
				}

				// Recorded after the switch so the next change knows which panel to close.
				currentMode = go.transitMode;
			}
		}

		private void OnInTransit(TransitMode transitMode)
		{
			switch (transitMode)
			{
			case TransitMode.GenericConfirmDialog:
				var auraBookInfo = this.hm.auraBookDetailInfo;
				// The confirmation shows the aura book from the detail page and the number chosen
				// on the set-number panel.
				if (auraBookInfo != null)
				{
					this._DataPageAuraBookTradeSell.confirmIcon.AuraBookId = auraBookInfo.id;
					int num = this._DataPageAuraBookTradeSell.setNumPanel.TradeNumber;
					this._DataPageAuraBookTradeSell.confirmSellNumLabel.text = string.Format(this.go.homeStringList.GetString(HomeEditAuraBookEnum.Mes_SellNumAuraBook), num);
				}
				this._DataPageAuraBookTradeSell.confirmPanel.gameObject.SetActive(true);
				this._DataPageAuraBookTradeSell.confirmTween.SetStartIn(Tween.Type.ScaleInc);
				break;
			case TransitMode.AuraBookTradeSell:
				this._DataPageAuraBookTradeSell.sellPanel.gameObject.SetActive(true);
				this._DataPageAuraBookTradeSell.sellTween.SetStartIn(Tween.Type.ScaleInc);
				break;
			}
		}

		private void OnOutTransit(TransitMode transitMode)
		{
			switch (transitMode)
			{
			case TransitMode.GenericConfirmDialog:
				// Panels are deactivated only once their tween-out finishes, so the closing
				// animation stays visible.
				this._DataPageAuraBookTradeSell.confirmTween.isOn = false;
				this._DataPageAuraBookTradeSell.confirmTween.callWhenTweenOut = delegate
				{
					this._DataPageAuraBookTradeSell.confirmPanel.gameObject.SetActive(false);
				};
				break;
			case TransitMode.AuraBookTradeSell:
				this._DataPageAuraBookTradeSell.sellTween.isOn = false;
				this._DataPageAuraBookTradeSell.sellTween.callWhenTweenOut = delegate
				{
					this._DataPageAuraBookTradeSell.sellPanel.gameObject.SetActive(false);
				};
				break;
			}
		}

		/// <summary>
		/// Open
		/// </summary>
		public void Open(SortUnit.AuraBookItem auraBookItem)
		{
			// The set-number panel is filled before the transition, so the sell panel opens with
			// this item.
			this._DataPageAuraBookTradeSell.setNumPanel.SetInfo(auraBookItem);

			hm.TransitTo(TransitMode.AuraBookTradeSell);
		}

		public DataPageAuraBookTradeSell _DataPageAuraBookTradeSell
		{
			get { return this.hm.dataAuraBookTradeSell; }
		}
	}
}
