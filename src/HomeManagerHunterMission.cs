/*
 * Drives the Hunter Mission screens of the home scene: a category top page, a mission list for the
 * chosen category, and a reward list for the chosen mission. All three are registered with
 * HomeManager in AwakeHxMTop, and each switches itself on when the shared transit mode matches it.
 * Button handlers record choices in GlobalObject before transiting: dungeonTypeIndex when a
 * category is picked and dungeonIndex when a mission is decided. The stage lookup and the
 * aura-down campaign check then read those values back. The reward page shows either map or
 * achievement rewards, and for achievements it loads character textures one at a time once its
 * button tweens settle.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class HomeManagerHunterMission : CYSAREX.Singleton<HomeManagerHunterMission>
{
	public enum DebHxMTransitMode {
		Top,
		Mission,
		Reward
	};

	// コンポーネント取得
	HomeManager _hm;
	/// <summary>
	/// Both accessors cache lazily and fetch again whenever the cached reference tests false, so
	/// callers never hold the lookup themselves.
	/// </summary>
	public HomeManager hm { get {
		if(!_hm) {
			_hm = CYSAREX.Singleton<HomeManager>.Instance;
		}
		return _hm;
	} }
	GlobalObject _go;
	public GlobalObject go { get {
		if(!_go) {
			_go = GlobalObject.instance;
		}
		return _go;
	} }

	// 内部で使用される変数群
	static readonly float DEFAULT_BUTTON_SPACE = 20f;
	/// <summary>
	/// Layout offsets shared by the select and reward pages: the first button's top sits one header
	/// height below the root, and each later button follows DEFAULT_BUTTON_SPACE below the previous
	/// one.
	/// </summary>
	static readonly float SELECT_HEADER_HEIGHT = 90f;
	static readonly float REWARD_HEADER_HEIGHT = 90f;
	static readonly float HXM_BUTTON_CENTER = 320f;
	/// <summary>
	/// Vertical flick strength for one arrow press; the sign of the move direction is applied in
	/// OnPressPageMove.
	/// </summary>
	static readonly float BUTTON_FLICK_POWER = 120f;

	// コンポーネント
	[SerializeField] Transform m_hmTopRoot;
	/// <summary>
	/// Each page field is filled in AwakeHxMTop and is only valid after it has run.
	/// </summary>
	public PageHunterMissionTop pageHunterMissionTop;

	[SerializeField] Transform m_hmSelectRoot;
	public PageHunterMissionSelect pageHunterMissionSelect;

	[SerializeField] Transform m_hmShowRewardRoot;
	public PageHunterMissionShowReward pageHunterMissionShowReward;

	TransitMode previousTransitMode;

	public MemberInfo detailUnitInfo;

	protected override void OnAwake()
	{
		// Any Camera on this object is switched off as soon as the singleton wakes.
		if(GetComponent<Camera>() != null) {
			GetComponent<Camera>().enabled = false;
		}
	}

	protected override void OnDestroyFunc()
	{
	}

	public void AwakeHxMTop()
	{
		// The page constructors read the serialized page data fields of this object (the top page
		// builds its category buttons from them), so those must be assigned before this runs.
		hm.pages.Add(pageHunterMissionTop = new PageHunterMissionTop(this, m_hmTopRoot));
		hm.pages.Add(pageHunterMissionSelect = new PageHunterMissionSelect(this, m_hmSelectRoot));
		hm.pages.Add(pageHunterMissionShowReward = new PageHunterMissionShowReward(this, m_hmShowRewardRoot));
	}

	public void StartHxMTop()
	{
		// Requests the hunter mission info from the server through HomeManager; the top page's
		// Start reads go.hxmDungeonInfo, which that connection is expected to fill.
		hm.StartConnecting(new HomeManager.ConnectTypeHunterMissionInfo(), Home.DialogFlowData.ReadToBackPage);
	}

	public void TransitTo(TransitMode mode)
	{
		hm.TransitTo(mode);
	}

	void Update()
	{
	}

	public void OnPressBack()
	{
		// Back is routed by the current transit mode: top goes home, select goes to top, reward
		// goes to select. Any other mode is ignored.
		switch(go.transitMode) {
		case TransitMode.HunterMissionTop:
			OnPressBackHMTop();
			break;
		case TransitMode.HunterMissionSelect:
			OnPressBackHMSelect();
			break;
		case TransitMode.HunterMissionShowReward:
			OnPressBackHMReward();
			break;
		}
	}

	public void OnPressBackHMTop()
	{
		TransitTo(TransitMode.Home);
	}

	void OnPressSelectDungeon(object obj)
	{
		// Expects the pressed HunterMissionDungeonCategoryButton. The category is stored both
		// globally (read later by IsAuraDown and the stage lookups) and on the select page, which
		// builds its list from it.
		var button = obj as HunterMissionDungeonCategoryButton;
		go.dungeonTypeIndex = (int)button.GetCategory;
		pageHunterMissionSelect.type = button.GetCategory;
		TransitTo(TransitMode.HunterMissionSelect);
	}

	void OnPressArrowTop()
	{
		// hm.flickView is only set by the top page when it has more than one active category, so
		// the arrows do nothing otherwise.
		if(hm.flickView == null) return;
		OnPressPageMove(-1);
	}

	void OnPressArrowBottom()
	{
		if(hm.flickView == null) return;
		OnPressPageMove(1);
	}

	void OnPressPageMove(int vector)
	{
		// A press is dropped while the flick view is in its Keep phase. For example, the top arrow
		// gives vector -1 and a flick of (0, -120); the bottom arrow gives (0, 120).
		if(hm.flickView.phase == FlickBase.Phase.Keep) return;

		float power = BUTTON_FLICK_POWER * vector;
		hm.flickView.dragEnable = true;
		hm.flickView.Flick(new Vector3(0f, power));
	}

	public void OnPressBackHMSelect()
	{
		TransitTo(TransitMode.HunterMissionTop);
	}

	void OnPressEditButton(object obj)
	{
		// Applies the mission's limitedData to the home sort filter before opening deck editing,
		// so the deck screen opens already filtered for this mission.
		var button = obj as HunterMissionMissionButtonBase;
		HunterMissionData data = button.Data;
		go.UpdateHomeSortFilter(data.limitedData);
		TransitTo(TransitMode.EditDeck);
	}

	void OnPressRewardButton(object obj)
	{
		// The reward page builds its list from this data in Start, so it has to be set before the
		// transit.
		var button = obj as HunterMissionMissionButtonBase;
		pageHunterMissionShowReward.data = button.Data;
		TransitTo(TransitMode.HunterMissionShowReward);
	}

	void OnPressMissionDecide(object obj)
	{
		var button = obj as HunterMissionMissionButtonBase;
		// The check uses the button's UseStamina, halved and rounded up while the aura-down
		// campaign is active. When stamina falls short the player goes to the shop and nothing
		// else changes.
		int prevDungeonIndex = go.dungeonIndex;
		// IsAuraDown reads go.dungeonIndex, so the pressed mission's id goes in before the check
		// and the old value comes back if the player is sent to the shop. Example: UseStamina 15
		// with the campaign active needs CeilToInt(7.5) = 8.
		go.dungeonIndex = button.Data.id;
		int needStamina = IsAuraDown() ? Mathf.CeilToInt(button.UseStamina() * 0.5f) : button.UseStamina();
		if(go.playerInfo.stamina < needStamina) {
			go.dungeonIndex = prevDungeonIndex;
			TransitTo(TransitMode.StaminaShop);
			return;
		}

		go.dungeonIndex = button.Data.id;
		go.stageIndex = 0;
		SettingSelectDungeonWindow(button.Data.title, button.GetStageName(), button.UseStamina());
		hm.SendMessage("StartConnectingHelpers");
	}

	void SettingSelectDungeonWindow(string dtitle, string stitle, int stamina)
	{
		// The labels come from the stage info for the current type and dungeon, with stage index 0
		// set just before this call. The arguments passed in are not read.
		StageInfo stageInfo = go.hxmDungeonInfo.GetStageInfo((HunterMissionType)go.dungeonTypeIndex, go.dungeonIndex);
		bool isAuraDown = IsAuraDown();
		int spendAura = isAuraDown ? Mathf.CeilToInt(stageInfo.stamina * 0.5f) : stageInfo.stamina;

		hm.mo.selectedDungeonLabel.text = go.hxmDungeonInfo.GetDungeonData((HunterMissionType)go.dungeonTypeIndex, go.dungeonIndex).title;
		hm.mo.selectedStageLabel.text = stageInfo.title;
		// The cost is tinted with a bracketed colour tag, yellow while the aura-down campaign
		// halves it and white otherwise. The halving rounds up, so 9 becomes 5.
		hm.mo.selectedAuraLabel.text = go.homeStringList.GetString(HomeHunterMissionEnum.SpendAura) + "：" + (isAuraDown ? "[ffff00]" : "[ffffff]") + spendAura;
	}

	bool IsAuraDown()
	{
		int typeIndex = go.dungeonTypeIndex;
		int dungeonIndex = go.dungeonIndex;
		CampaignExtrasId campaignId = CampaignExtrasId.None;
		// Maps the current category to its aura-down campaign id. Any other type keeps
		// CampaignExtrasId.None, which is still passed to CheckValidCampaign.
		switch((HunterMissionType)typeIndex) {
		case HunterMissionType.BodyGuard:
			campaignId = CampaignExtrasId.HxMBodyGuardAuraDown;
			break;
		case HunterMissionType.Defense:
			campaignId = CampaignExtrasId.HxMDefenseAuraDown;
			break;
		case HunterMissionType.Limited:
			campaignId = CampaignExtrasId.HxMLimitedAuraDown;
			break;
		case HunterMissionType.Subdue:
			campaignId = CampaignExtrasId.HxMSubdueAuraDown;
			break;
		}
		return go.CheckValidCampaign((int)campaignId, typeIndex, dungeonIndex);
	}

	public void OnPressBackHMReward()
	{
		TransitTo(TransitMode.HunterMissionSelect);
	}

	void OnPressChangeReward()
	{
		pageHunterMissionShowReward.ChangeReward();
	}

	void OnPressUnitDetail(object button)
	{
		// Marks a long press as started and clears the old callback before the icon's member is
		// stored. HomeManager calls OnLongPressUnitDetail only if the press is held long enough.
		hm.isLongPressStart = true;
		hm.longPressCallBack = null;

		var icon = button as HunterMissionRewardUnitIcon;
		detailUnitInfo = icon.GetMember();
		hm.longPressCallBack = OnLongPressUnitDetail;
	}

	void OnLongPressUnitDetail()
	{
		// Shares its steps with OnClickUnitDetail. Unit detail returns to the reward page, and
		// OnDetail makes that page keep its current reward type instead of resetting to Map.
		hm.unitDetailMemberInfo = detailUnitInfo;
		hm.unitDetailBackTransitMode = TransitMode.HunterMissionShowReward;
		pageHunterMissionShowReward.OnDetail();
		TransitTo(TransitMode.UnitDetail);
	}

	void OnClickUnitDetail(object button)
	{
		var icon = button as HunterMissionRewardUnitIcon;
		hm.unitDetailMemberInfo = icon.GetMember();
		hm.unitDetailBackTransitMode = TransitMode.HunterMissionShowReward;
		pageHunterMissionShowReward.OnDetail();
		TransitTo(TransitMode.UnitDetail);
	}

	[Serializable]
	public class PageHunterMissionTopData {
		public HunterMissionNavigator topNavigator;
		public RollingItemControllerSimple rollingItemController;

		public Transform buttonCacheRoot;
		public Transform buttonRoot;
		public GameObject categoryButtonPrefab;

		public List<HunterMissionDungeonCategoryButton> categoryButtonList = new List<HunterMissionDungeonCategoryButton>();

		public Tween headerPanelTween;
		public GameObject headerEffectRoot_Head;
		public GameObject headerEffectRoot_Foot;
		public CharaAnimEffect headerEffectPrefab;

		public GameObject categoryButtonEffectRoot;

		public Tween categoryButtonsArrowTween;
	}
	public PageHunterMissionTopData pageHunterMissionTopData;
	/// <summary>
	/// Top page: it lists the mission categories in a vertical flick view, cycles navigator balloon
	/// texts, and plays a two-part header effect once each time it starts.
	/// </summary>
	public class PageHunterMissionTop : Home.HunterMissionPageBase
	{
		public enum HeaderEffectPhase {
			None,
			Start1,
			Delay,
			Start2,
			Keep
		}
		static readonly float RELOAD_NAVI_TEXT_TIME = 5f;
		static readonly int EFFECT_DELAY_FRAME = 2;
		static readonly int HEADER_EFFECT_ID = 5060;

		YFlickView yFlickView;

		int drawNaviTextIndex;
		float naviTextUpdateTime;
		List<string> stockNaviText = new List<string>();

		Action updateEvents;

		public HunterMissionCategoryManager categoryManager;

		List<EffectBase> effects = new List<EffectBase>();
		List<EffectBase> removeEffects = new List<EffectBase>();
		HeaderEffectPhase effectPhase = HeaderEffectPhase.None;
		bool effectActive = false;
		int delayFrame = 0;

		int currentIndex;

		public PageHunterMissionTop(HomeManagerHunterMission hhm, Transform root) : base(hhm, root)
		{
			yFlickView = new YFlickView(3, 300f, 0f, 360f);
			yFlickView.resist = 0.225f;
			yFlickView.duration = 0.9f;
			yFlickView.pduration = 0.001f;

			categoryManager = HunterMissionCategoryManager.Create(hhm.gameObject, yFlickView, hhm.pageHunterMissionTopData.rollingItemController, hhm.pageHunterMissionTopData.buttonCacheRoot, hhm.pageHunterMissionTopData.buttonRoot, hhm.pageHunterMissionTopData.categoryButtonPrefab, hhm.pageHunterMissionTopData.categoryButtonEffectRoot);

			// The button list is appended to, not cleared, so it stays in the category manager's
			// index order followed by whatever the list already held.
			for(int i = 0; i < categoryManager.GetButtonCount(); i++) {
				hhm.pageHunterMissionTopData.categoryButtonList.Add(categoryManager[i].Button);
			}
			foreach(var button in hhm.pageHunterMissionTopData.categoryButtonList) {
				button.Init();
			}
		}

		public override bool isOnTransitMode(TransitMode transitMode) { return transitMode == TransitMode.HunterMissionTop; }
		public override string GetMessage() { return go.homeStringList.GetString(HomeHunterMissionEnum.Telop_HunterMissionTop); }
		public override void Start()
		{
			base.Start();

			HunterMissionInfo dunegeonInfo = go.hxmDungeonInfo;
			// The player is flagged as in Hunter Mission mode each time the top page starts.
			go.playerInfo.isHunterMission = true;

			updateEvents = null;
			effectActive = true;

			// Reloading comes first so the flick view's index is current; that index decides which
			// navigator card SetCard loads.
			categoryManager.Reloading();
			currentIndex = yFlickView.index;

			// ダンジョン情報セット
			foreach(var button in hhm.pageHunterMissionTopData.categoryButtonList) {
				// Each category button gets SetDungeonData for every dungeon list whose type
				// matches its category, in the order they appear in the info.
				switch( button.GetCategory ) {
				case HunterMissionType.Subdue:
					foreach(var dungeon in dunegeonInfo.dungeons) {
						if( dungeon.type != (int)HunterMissionType.Subdue ) continue;
						button.SetDungeonData(dungeon);
					}
					break;
				case HunterMissionType.Limited:
					foreach(var dungeon in dunegeonInfo.dungeons) {
						if( dungeon.type != (int)HunterMissionType.Limited ) continue;
						button.SetDungeonData(dungeon);
					}
					break;
				case HunterMissionType.Defense:
					foreach(var dungeon in dunegeonInfo.dungeons) {
						if( dungeon.type != (int)HunterMissionType.Defense ) continue;
						button.SetDungeonData(dungeon);
					}
					break;
				case HunterMissionType.BodyGuard:
					foreach(var dungeon in dunegeonInfo.dungeons) {
						if( dungeon.type != (int)HunterMissionType.BodyGuard ) continue;
						button.SetDungeonData(dungeon);
					}
					break;
				}
			}

			// ナビゲーターセット
			if(hhm.pageHunterMissionTopData.topNavigator != null) {
				// The timer and text stock are rebuilt from the server's navigator texts on each
				// start. The navigator stays hidden here and is shown by Update when the page
				// turns on.
				naviTextUpdateTime = 0;
				stockNaviText.Clear();
				foreach(var text in go.hxmDungeonInfo.navigatorTexts) {
					stockNaviText.Add(text);
				}

				SetCard(currentIndex);
				hhm.pageHunterMissionTopData.topNavigator.OnHide();
			}
			// The arrow hint animates only when more than one category is active, matching when
			// Update hands the flick view to HomeManager.
			hhm.pageHunterMissionTopData.categoryButtonsArrowTween.isOn = (categoryManager.GetActiveButtonCount() > 1);

			// シーン開始時にテロップ設定
			if(stockNaviText.Count > 0) {
				// The first text shows right away. UpdateNaviText then rotates through the stock,
				// but only while the page is on.
				hhm.pageHunterMissionTopData.topNavigator.SetText(stockNaviText[0]);
				updateEvents += UpdateNaviText;
			}
		}

		void SetCard(int index)
		{
			currentIndex = index;

			// Records the index before the null check, so Update does not retry an index that has
			// no button. A guerrilla mission card is used when its cardId is positive; otherwise
			// the default navigator card from the dungeon info is used.
			var active = categoryManager.GetCategoryButton(index);
			if(active == null) return;

			var data = active.GetGuerrillaMissionData();
			if(data != null && data.cardId > 0) {
				LoadCard(data.cardId, data.cardPos);
			} else {
				LoadCard(go.hxmDungeonInfo.navigator, go.hxmDungeonInfo.navigatorPos);
			}
		}

		void LoadCard(int cardId, Vector2 pos)
		{
			// Non-positive ids and a card that is already loaded are skipped, so scrolling back
			// and forth does not reload the same card.
			if(cardId <= 0) return;

			var nav = hhm.pageHunterMissionTopData.topNavigator;
			if(nav.CheckLoadCard(cardId)) return;
			nav.OnLoad(cardId, pos);
		}

		public override void Update()
		{
			base.Update();

			// Acts only on the frame the page switches on or off. The flick view is handed over
			// only when there is something to scroll, and it is released only if HomeManager still
			// holds this page's view.
			if(isOnChanged) {
				if(isOn) {
					if(categoryManager.GetActiveButtonCount() > 1) {
						hm.flickView = yFlickView;
					}
				} else {
					if(hm.flickView == yFlickView) {
						hm.flickView = null;
					}
					hhm.pageHunterMissionTopData.categoryButtonsArrowTween.isOn = false;
				}

				if(hhm.pageHunterMissionTopData.topNavigator && stockNaviText.Count > 0) {
					if(isOn) {
						hhm.pageHunterMissionTopData.topNavigator.OnShow();
					} else {
						hhm.pageHunterMissionTopData.topNavigator.OnHide();
					}
				}
			}

			if(isOn) {
				if(updateEvents != null) updateEvents();
				categoryManager.Update();

				// Scrolling to another category swaps the navigator card to that category's card.
				if(yFlickView.index != currentIndex) {
					SetCard(yFlickView.index);
				}
			}

			if(!effectActive) return;
			UpdateHeaderEffect();
		}

		void UpdateNaviText()
		{
			// Counts time only while the balloon tween is idle. Every 5 seconds it advances the
			// index. With 3 texts, shown after the first at Start, the order is index 1, 2, 0 and
			// so on. drawNaviTextIndex is not reset in Start, so the rotation carries on across
			// visits.
			if(hhm.pageHunterMissionTopData.topNavigator.tween.IsActive) {
				return;
			}

			naviTextUpdateTime += Time.deltaTime;
			if(naviTextUpdateTime < RELOAD_NAVI_TEXT_TIME) {
				return;
			}
			naviTextUpdateTime = 0f;

			if(stockNaviText.Count <= 1) {
				return;
			}

			drawNaviTextIndex++;

			string naviText = stockNaviText[drawNaviTextIndex % stockNaviText.Count];
			hhm.pageHunterMissionTopData.topNavigator.SetText(naviText);
			hhm.pageHunterMissionTopData.topNavigator.TweenInBalloon();
		}

		void UpdateHeaderEffect()
		{
			// Waits for the header panel tween to finish, then adds the head effect. The delay of
			// 2 frames takes three Delay frames, so the foot effect is added four frames after the
			// head.
			switch(effectPhase) {
			case HeaderEffectPhase.None:
				if(!hhm.pageHunterMissionTopData.headerPanelTween.IsActive) {
					SetHeaderEffectPhase(HeaderEffectPhase.Start1);
				}
				return;
			case HeaderEffectPhase.Start1:
				AddHeaderEffect(hhm.pageHunterMissionTopData.headerEffectRoot_Head);
				delayFrame = EFFECT_DELAY_FRAME;
				SetHeaderEffectPhase(HeaderEffectPhase.Delay);
				break;
			case HeaderEffectPhase.Delay:
				if(delayFrame > 0) {
					delayFrame--;
				} else {
					SetHeaderEffectPhase(HeaderEffectPhase.Start2);
				}
				break;
			case HeaderEffectPhase.Start2:
				AddHeaderEffect(hhm.pageHunterMissionTopData.headerEffectRoot_Foot);
				SetHeaderEffectPhase(HeaderEffectPhase.Keep);
				break;
			case HeaderEffectPhase.Keep:
				break;
			}

			// Effects that report finished and are auto-remove get destroyed. They are taken out
			// of the list after the loop, because removing during the foreach would invalidate the
			// enumerator.
			foreach(var effect in effects) {
				var check = effect.MyUpdate();
				if(effect.isAutoRemove && !check) {
					removeEffects.Add(effect);
					GameObject.Destroy(effect.gameObject);
				}
			}
			foreach(var removeEffect in removeEffects) {
				effects.Remove(removeEffect);
			}
			removeEffects.Clear();

			// Once both effects exist and all have been removed, the effect stops and the phase
			// returns to None. The next Start sets effectActive again, so the effect replays once
			// per visit.
			if(effectPhase != HeaderEffectPhase.Keep) return;
			if(effects.Count > 0) return;
			effectActive = false;
			SetHeaderEffectPhase(HeaderEffectPhase.None);
		}

		void AddHeaderEffect(GameObject parent)
		{
			// The effect is parented under the given root. The blend atlas is used only when the
			// effect has a sprite and the effect info exists.
			CharaAnimEffect effect = NGUITools.AddChild(parent, hhm.pageHunterMissionTopData.headerEffectPrefab.gameObject).GetComponent<CharaAnimEffect>();
			if(effect.sprite != null) {
				EffectInfo effectInfo = go.GetEffectCharaInfo(HEADER_EFFECT_ID);
				if(effectInfo != null) {
					effect.sprite.atlas = go.atlasBlend;
				}
			}

			// The first action of the effect's animation is played, or an empty action name if
			// there is no animation data.
			string action = string.Empty;
			CharaAnim2 anim2 = go.GetEffectCharaAnim2(HEADER_EFFECT_ID);
			if(anim2 != null) {
				action = anim2.actions[0].name;
			}

			effect.Init(HEADER_EFFECT_ID, action, Color.white, 0f, CharaAnimEffect.Usage.Home);
			effects.Add(effect);
		}

		void SetHeaderEffectPhase(HeaderEffectPhase ePhase)
		{
			effectPhase = ePhase;
		}
	}

	[Serializable]
	public class PageHunterMissionSelectData {
		public HunterMissionHeaderPlateManager hmhpManager;

		public Transform buttonRoot;
		public HunterMissionMissionButton missionButton;
		public HunterMissionLimitedMissionButton limitedButton;
	}
	public PageHunterMissionSelectData pageHunterMissionSelectData;
	public class PageHunterMissionSelect : Home.HunterMissionPageBase
	{
		/// <summary>
		/// Pairs a mission with its time limit so time-limited missions can be sorted by it.
		/// </summary>
		class RapperMissionData {
			public HunterMissionData data;
			public int limitTime;

			public RapperMissionData(HunterMissionData data, int time)
			{
				this.data = data;
				this.limitTime = time;
			}
		}

		public HunterMissionType type;

		List<HunterMissionMissionButtonBase> buttons = new List<HunterMissionMissionButtonBase>();

		public PageHunterMissionSelect(HomeManagerHunterMission hhm, Transform root) : base(hhm, root)
		{
		}

		public override bool isOnTransitMode(TransitMode transitMode) { return transitMode == TransitMode.HunterMissionSelect; }
		public override string GetMessage() { return go.homeStringList.GetString(HomeHunterMissionEnum.Telop_HunterMissionSelect); }
		public override void Start()
		{
			base.Start();

			Transform root = hhm.pageHunterMissionSelectData.buttonRoot;
			// Returning from friend list, stamina shop, shop dialog or the reward page keeps the
			// existing buttons and only reloads their banners. Every other entry rebuilds the
			// list.
			if(IsReStartPage() == false) {
				foreach(var button in buttons) {
					button.ReloadBanner();
				}
				return;
			}
			DestroyChildren(root);

			hhm.pageHunterMissionSelectData.hmhpManager.SetType(type);

			HunterMissionList data = new HunterMissionList();
			// If several dungeon lists share the type, the last one wins. If none match, the empty
			// list created above is used.
			foreach(var missionList in go.hxmDungeonInfo.dungeons) {
				if(missionList.type != (int)type) continue;
				data = missionList;
			}

			buttons.Clear();
			float height = 0f;
			// Only Limited uses the limited button prefab. Every other type, including unknown
			// values, falls to the normal mission buttons.
			switch (type)
			{
			case HunterMissionType.Subdue:
			case HunterMissionType.Defense:
			case HunterMissionType.BodyGuard:
			default:
				height = CreateMissionButton(data);
				break;
			case HunterMissionType.Limited:
				height = CreateLimitedMissionButton(data);
				break;
			}

			Vector3 pos = hhm.pageHunterMissionSelectData.buttonRoot.localPosition;
			// The root is reset to the top before the scroll view is built, so a rebuilt list
			// always starts unscrolled.
			pos.y = 0;
			hhm.pageHunterMissionSelectData.buttonRoot.localPosition = pos;

			// The scroll centre is the clip's y plus half its height. The scrollable extent is the
			// content height minus the visible height, so a list shorter than the clip gives a
			// negative extent.
			Vector4 clipArea = hhm.pageHunterMissionSelectData.buttonRoot.parent.GetComponent<UIPanel>().clipRange;
			float center = clipArea.y + (clipArea.w / 2);
			float scrollRange = clipArea.w;
			scrollView = new ScrollView(hhm.pageHunterMissionSelectData.buttonRoot, center, scrollRange, height - scrollRange, 0, 0);
		}

		public override void Update()
		{
			base.Update();

			// The scroll view is given to HomeManager when the page turns on and taken back only
			// if HomeManager still holds it.
			if(isOnChanged) {
				if(!isOn) {
					if(hm.scrollView == scrollView) {
						hm.scrollView = null;
					}
				} else {
					hm.scrollView = scrollView;
				}

				foreach(var button in buttons) {
					GameObject target = button.gameObject;
					var tween = button.MyTween;

					tween.isOn = isOn;
					if(isOn) {
						tween.gameObject.SetActive(true);
					} else {
						// Hidden buttons are deactivated only after their tween-out finishes. The
						// per-iteration target variable keeps each callback bound to its own
						// button.
						tween.callWhenTweenOut = (Action)(() => {
							target.SetActive(false);
						});
					}
				}
			}
		}

		bool IsReStartPage()
		{
			// These four modes are the ones whose screens return here without the list needing to
			// be rebuilt.
			return (hm.previousTransitMode != TransitMode.FriendList &&
					hm.previousTransitMode != TransitMode.StaminaShop &&
					hm.previousTransitMode != TransitMode.ShopDialog &&
					hm.previousTransitMode != TransitMode.HunterMissionShowReward);
		}

		float CreateMissionButton(HunterMissionList data = null)
		{
			GameObject button;
			// With no data, a single empty button is created and only its height is returned; it
			// is not added to buttons.
			if(data == null) {
				button = NGUITools.AddChild(hhm.pageHunterMissionSelectData.buttonRoot.gameObject, hhm.pageHunterMissionSelectData.missionButton.gameObject);
				button.GetComponent<HunterMissionMissionButton>().SetFunctionTarget(hhm.gameObject);

				return button.GetComponent<HunterMissionMissionButton>().ButtonHeightSize();
			}

			// 時間挑戦と通常クエストを分ける
			List<RapperMissionData> sortData = new List<RapperMissionData>();
			// Open, non-empty missions are collected in two passes. Time-limited ones (eventType
			// 1) come first and are sorted by ascending limit; normal missions follow in list
			// order.
			foreach(var _mission in data.dungeonList) {
				if(_mission.stageList.Count <= 0) continue;
				bool check = go.IsHunterMissionOpenValid(data.type, _mission.id);
				if(!check) continue;
				if(_mission.eventType == 1) {
					// time limit
					int sortTime = go.GetHxMMissionLimit(go.dungeonTypeIndex, _mission.id);
					var rapper = new RapperMissionData(_mission, sortTime);
					sortData.Add(rapper);
				}
			}
			// For example, limits of 300 and 120 put the 120 mission first.
			sortData.Sort((RapperMissionData x, RapperMissionData y) => { return x.limitTime - y.limitTime; });

			foreach(var _mission in data.dungeonList) {
				if(_mission.stageList.Count <= 0) continue;
				bool check = go.IsHunterMissionOpenValid(data.type, _mission.id);
				if(!check) continue;
				if(_mission.eventType != 1) {
					// normal
					int sortTime = go.GetHxMMissionLimit(go.dungeonTypeIndex, _mission.id);
					var rapper = new RapperMissionData(_mission, sortTime);
					sortData.Add(rapper);
				}
			}

			float height = 0f;
			// Buttons stack downward from the root. With 100-unit buttons, the first centre is at
			// y = 0 - 50 - 90 = -140 and height becomes -120; the second is at -260 and height
			// becomes -240.
			foreach(var pair in sortData) {
				button = NGUITools.AddChild(hhm.pageHunterMissionSelectData.buttonRoot.gameObject, hhm.pageHunterMissionSelectData.missionButton.gameObject);
				var script = button.GetComponent<HunterMissionMissionButton>();
				script.SetMissionData(pair.data, go.hxmManagerInfo.GetMissionNowRate(go.dungeonTypeIndex, pair.data.id));
				script.SetFunctionTarget(hhm.gameObject);
				buttons.Add(script);

				button.transform.localPosition = new Vector3(HomeManagerHunterMission.HXM_BUTTON_CENTER, height - script.ButtonHeightSize() / 2 - HomeManagerHunterMission.SELECT_HEADER_HEIGHT, 0f);
				height -= script.ButtonHeightSize() + HomeManagerHunterMission.DEFAULT_BUTTON_SPACE;
			}
			foreach(var button2 in buttons) {
				button2.MyTween.SetStartIn(button2.MyTween.type);
			}

			// Returns the positive total, the sum of each button height plus spacing: 240 for the
			// two buttons above.
			return -height;
		}

		float CreateLimitedMissionButton(HunterMissionList data = null)
		{
			GameObject button;
			if(data == null) {
				button = NGUITools.AddChild(hhm.pageHunterMissionSelectData.buttonRoot.gameObject, hhm.pageHunterMissionSelectData.limitedButton.gameObject);
				button.GetComponent<HunterMissionLimitedMissionButton>().SetFunctionTarget(hhm.gameObject);

				return button.GetComponent<HunterMissionLimitedMissionButton>().ButtonHeightSize();
			}

			// 時間挑戦と通常クエストを分ける
			List<RapperMissionData> sortData = new List<RapperMissionData>();
			foreach(var _mission in data.dungeonList) {
				if(_mission.stageList.Count <= 0) continue;
				bool check = go.IsHunterMissionOpenValid(data.type, _mission.id);
				if(!check) continue;
				if(_mission.eventType == 1) {
					// time limit
					int sortTime = go.GetHxMMissionLimit(data.type, _mission.id);
					var rapper = new RapperMissionData(_mission, sortTime);
					sortData.Add(rapper);
				}
			}
			sortData.Sort((RapperMissionData x, RapperMissionData y) => { return x.limitTime - y.limitTime; });

			foreach(var _mission in data.dungeonList) {
				if(_mission.stageList.Count <= 0) continue;
				bool check = go.IsHunterMissionOpenValid(data.type, _mission.id);
				if(!check) continue;
				if(_mission.eventType != 1) {
					// normal
					int sortTime = go.GetHxMMissionLimit(data.type, _mission.id);
					var rapper = new RapperMissionData(_mission, sortTime);
					sortData.Add(rapper);
				}
			}

			float height = 0f;
			foreach(var pair in sortData) {
				// Unlike the normal list, each entry is checked again against the page's own type
				// before its button is made.
				if(go.IsHunterMissionOpenValid( (int)type, pair.data.id ) == false) continue;
				button = NGUITools.AddChild(hhm.pageHunterMissionSelectData.buttonRoot.gameObject, hhm.pageHunterMissionSelectData.limitedButton.gameObject);
				var script = button.GetComponent<HunterMissionLimitedMissionButton>();
				script.SetMissionData(pair.data, go.hxmManagerInfo.GetMissionNowRate(go.dungeonTypeIndex, pair.data.id));
				script.SetFunctionTarget(hhm.gameObject);
				buttons.Add(script);

				button.transform.localPosition = new Vector3(HomeManagerHunterMission.HXM_BUTTON_CENTER, height - script.ButtonHeightSize() / 2 - HomeManagerHunterMission.SELECT_HEADER_HEIGHT, 0f);
				height -= script.ButtonHeightSize() + HomeManagerHunterMission.DEFAULT_BUTTON_SPACE;
			}
			foreach(var button2 in buttons) {
				button2.MyTween.SetStartIn(button2.MyTween.type);
			}

			return -height;
		}

		void DestroyChildren(Transform parent)
		{
			// Iterates from the last child so each index stays valid while children are queued for
			// destruction.
			for(int i = parent.childCount - 1; i >= 0; i--) {
				GameObject.Destroy(parent.GetChild(i).gameObject);
			}
		}
	}

	[Serializable]
	public class PageHunterMissionShowRewardData {
		public HunterMissionRewardChangeButton hmrcButton;
		public HunterMissionHeaderPlateManager hmhpManager;

		public Transform buttonRoot;
		public HunterMissionMapRewardButton mapRewardButton;
		public HunterMissionAchieveRewardButton achieveRewardButton;
	}
	public PageHunterMissionShowRewardData pageHunterMissionShowRewardData;
	public class PageHunterMissionShowReward : Home.HunterMissionPageBase
	{
		public enum RewardType {
			Map,
			Achieve
		}

		/// <summary>
		/// Set by OnPressRewardButton before transit. Map rewards come from data.mapReward, and
		/// achievement rewards come from data.achieveReward plus per-index clear state.
		/// </summary>
		public HunterMissionData data;
		public RewardType type;
		bool isDetail = false;


		/// <summary>
		/// State for achievement textures. Loads run one at a time through m_cacheLoadIds, with
		/// m_loadIndex as the position, m_isLoad while a load is in flight, and m_isDestroy asking
		/// LoadEvent to reset and unload.
		/// </summary>
		List<Tween> m_outTweens = new List<Tween>();
		List<int> m_cacheLoadIds = new List<int>();
		bool m_isLoad, m_isDestroy;
		int m_loadIndex;

		System.Action m_createUpdate = null, m_destroyUpdate = null;

		public PageHunterMissionShowReward(HomeManagerHunterMission hhm, Transform root) : base(hhm, root)
		{
			m_createUpdate = null;
		}

		public void OnDetail()
		{
			isDetail = true;
		}

		public void ChangeReward()
		{
			// Flips between Map and Achieve, rebuilds the list, and updates the telop to the
			// matching message.
			switch(type) {
			case RewardType.Map:
				type = RewardType.Achieve;
				break;
			case RewardType.Achieve:
				type = RewardType.Map;
				break;
			}

			CreateRewardPage(type);
			hm.telop.SetMessage(GetMessage());
		}

		public void CreateRewardPage(RewardType nextType)
		{
			// The change button and header plate are told the new type before the old buttons are
			// destroyed and the new ones created.
			hhm.pageHunterMissionShowRewardData.hmrcButton.SetNowRewardType((int)nextType);
			hhm.pageHunterMissionShowRewardData.hmhpManager.SetType(nextType == RewardType.Achieve);
			DestroyChildrenAll();

			float height = 0;
			switch(nextType) {
			case RewardType.Map:
				height = CreateRewardButton(data.mapReward.Clone());
				break;
			case RewardType.Achieve:
				height = CreateAchieveRewardButton(go.dungeonTypeIndex, data.id, data.achieveReward.Clone());
				break;
			}

			Vector3 pos = hhm.pageHunterMissionShowRewardData.buttonRoot.localPosition;
			pos.y = 0;
			hhm.pageHunterMissionShowRewardData.buttonRoot.localPosition = pos;

			Vector4 clipArea = hhm.pageHunterMissionShowRewardData.buttonRoot.parent.GetComponent<UIPanel>().clipRange;
			float center = clipArea.y + (clipArea.w / 2);
			float scrollRange = clipArea.w;
			scrollView = new ScrollView(hhm.pageHunterMissionShowRewardData.buttonRoot, center, scrollRange, height - scrollRange, 0, 0);
			// Unlike the select page, this hands its scroll view to HomeManager right away,
			// because ChangeReward rebuilds while the page is already on.
			hm.scrollView = scrollView;
		}

		public override bool isOnTransitMode(TransitMode transitMode) { return transitMode == TransitMode.HunterMissionShowReward; }
		public override string GetMessage()
		{
			switch(type) {
			case RewardType.Map: return go.homeStringList.GetString(HomeHunterMissionEnum.Telop_HunterMissionReward);
			case RewardType.Achieve: return go.homeStringList.GetString(HomeHunterMissionEnum.Telop_HunterMissionRewardAchieve);
			}
			return go.homeStringList.GetString(HomeHunterMissionEnum.Telop_HunterMissionReward);
		}
		public override void Start()
		{
			base.Start();

			// A deferred teardown still pending from the last exit is finished now, so old buttons
			// do not mix with the new ones.
			if(m_destroyUpdate != null) {
				DestroyChildrenAll();
				m_destroyUpdate = null;
			}

			// Only a return from unit detail keeps the previous reward type; every other entry
			// starts on Map. The flag is cleared after building.
			if(isDetail == false) {
				type = RewardType.Map;
			}
			CreateRewardPage(type);

			isDetail = false;
		}

		public override void Update()
		{
			base.Update();

			if(isOnChanged) {
				if(!isOn) {
					if(hm.scrollView == scrollView) {
						hm.scrollView = null;
					}
					m_outTweens.Clear();
				}

				// On exit, every child tween is tracked, and each tween-out callback clears
				// itself. Once none of the tracked tweens is alive, the frame-by-frame teardown in
				// DestroyUpdate is scheduled.
				var tweens = hhm.pageHunterMissionShowRewardData.buttonRoot.GetComponentsInChildren<Tween>();
				foreach(var tween in tweens) {
					var _tween = tween;
					tween.isOn = isOn;
					if(!isOn) {
						m_outTweens.Add(tween);
						tween.callWhenTweenOut = (Action)(() => {
							_tween.callWhenTweenOut = null;
							if(IsCheckAllButtonClose()) {
								m_destroyUpdate = DestroyUpdate;
							}
						});
					}
				}
			}

			// Texture loading runs before the per-frame create and destroy steps, so
			// CreateDeformCharaUpdate sees the cache emptied on the same frame loading ends.
			LoadEvent();
			if(m_createUpdate != null) m_createUpdate();
			if(m_destroyUpdate != null) m_destroyUpdate();
		}

		public void LoadEvent()
		{
			// Nothing happens on the frame the page toggles or while a load is in flight. A
			// pending destroy resets the load state and unloads all character textures instead of
			// loading.
			if(isOnChanged) {
				return;
			}

			if(m_isLoad) {
				return;
			}

			if(m_isDestroy) {
				ResetLoadState();
				go.UnloadCharaTextureAll();
				m_isDestroy = false;
				return;
			}

			if(m_cacheLoadIds.Count <= 0) {
				return;
			}

			// When every id has loaded, or the page has turned off, the cache is cleared. That
			// empty cache is what lets CreateDeformCharaUpdate go ahead.
			if(m_loadIndex >= m_cacheLoadIds.Count || isOn == false) {
				m_cacheLoadIds.Clear();
				return;
			}

			var check = false;
			// Loading waits until no button tween is animating, so texture loads do not overlap
			// the slide-in.
			var tweens = hhm.pageHunterMissionShowRewardData.buttonRoot.GetComponentsInChildren<Tween>();
			foreach(var tween in tweens) {
				if(tween.IsActive) {
					check = true;
				}
			}
			if(check) {
				return;
			}

			// One texture per frame cycle: the completion callback advances the index and frees
			// the next call. Three ids therefore take three completed coroutines.
			var id = m_cacheLoadIds[m_loadIndex];
			m_isLoad = true;
			hm.StartCoroutine(go.AddCharaTextureCorouitne(id,
				() => {
					m_loadIndex++;
					m_isLoad = false;
				}
			));
		}

		bool IsCheckAllButtonClose()
		{
			// An empty tracking list counts as not closed, so teardown is never scheduled before
			// any tween has been tracked.
			if(m_outTweens.Count <= 0) {
				return false;
			}

			bool isActive = false;
			foreach(var tween in m_outTweens) {
				if(!tween.isAlive) continue;
				isActive = true;
			}

			return !isActive;
		}

		void DestroyChildren()
		{
			Transform transform = hhm.pageHunterMissionShowRewardData.buttonRoot;
			// Removes only the first child per call. GameObject.Destroy takes effect at the end of
			// the frame, so DestroyUpdate removes about one child per frame.
			GameObject parent = transform.GetChild(0).gameObject;
			if(parent != null) {
				var achieve = parent.GetComponent<HunterMissionAchieveRewardButton>();
				if(achieve != null) {
					achieve.Destroy();
				}
				GameObject.Destroy(parent);
			}
		}

		void DestroyChildrenAll()
		{
			// Leaving an achievement list with loads still queued stops the deform-chara step and
			// has LoadEvent unload and reset on its next run.
			if(m_cacheLoadIds.Count > 0 && IsAchieve) {
				m_isDestroy = true;
				m_createUpdate = null;
			}

			Transform transform = hhm.pageHunterMissionShowRewardData.buttonRoot;
			var achieve = transform.GetComponentsInChildren<HunterMissionAchieveRewardButton>();
			foreach(var ach in achieve) {
				ach.Destroy();
			}

			// Achievement buttons get their own Destroy before the objects are destroyed, then
			// shared textures and unused assets are released.
			for(int i = transform.childCount - 1; i >= 0; i--) {
				GameObject.Destroy(transform.GetChild(i).gameObject);
			}

			ClearButtonData();
		}

		void DestroyUpdate()
		{
			// Runs each frame after exit until the root has no children, then clears the tracked
			// tweens and unloads textures.
			if(m_cacheLoadIds.Count > 0 && IsAchieve) {
				m_isDestroy = true;
				m_createUpdate = null;
			}
			if(hhm.pageHunterMissionShowRewardData.buttonRoot.childCount <= 0) {
				m_destroyUpdate = null;
				ClearButtonData();
			} else {
				DestroyChildren();
			}
		}

		void ClearButtonData()
		{
			m_outTweens.Clear();
			go.UnloadCharaTextureAll();
			Resources.UnloadUnusedAssets();
		}

		float CreateRewardButton(HunterMissionRewardMapList reward)
		{
			float height = 0f;
			List<Tween> tweens = new List<Tween>();

			// Rewards are laid out in ascending drawIndex, using the same stacking as the select
			// list but offset by the reward header height.
			reward.rewards.Sort( (HunterMissionRewardMap _a, HunterMissionRewardMap _b) => { return _a.drawIndex - _b.drawIndex; } );
			for(int i = 0; i < reward.rewards.Count; i++) {
				HunterMissionRewardMap data = reward.rewards[i];

				GameObject button = NGUITools.AddChild(hhm.pageHunterMissionShowRewardData.buttonRoot.gameObject, hhm.pageHunterMissionShowRewardData.mapRewardButton.gameObject);
				var script = button.GetComponent<HunterMissionMapRewardButton>();
				script.SetRewardData(data);
				tweens.Add(script.GetComponent<Tween>());

				button.transform.localPosition = new Vector3(HomeManagerHunterMission.HXM_BUTTON_CENTER, height - script.GetButtonHeightSize() / 2 - HomeManagerHunterMission.REWARD_HEADER_HEIGHT, 0f);
				height -= script.GetButtonHeightSize() + HomeManagerHunterMission.DEFAULT_BUTTON_SPACE;
			}
			foreach(var tween in tweens) {
				tween.SetStartIn(tween.type);
			}

			return -height;
		}

		float CreateAchieveRewardButton(int category, int dungeonId, HunterMissionRewardAchieveList reward)
		{
			float height = 0f;
			List<Tween> tweens = new List<Tween>();

			reward.rewards.Sort( (HunterMissionRewardAchieve _a, HunterMissionRewardAchieve _b) => { return _a.drawIndex - _b.drawIndex; } );

			// The load position is reset only when no earlier queue remains. The queue is then
			// refilled with each target enemy's image id, skipping duplicates.
			if(m_cacheLoadIds.Count <= 0) {
				ResetLoadState();
			}
			m_cacheLoadIds.Clear();
			// Several enemies that share an image add it only once, so each texture loads a single
			// time.
			var beforeIds = reward.GetTargetEnemyIds();
			foreach(var before in beforeIds) {
				var unit = go.GetUnit(before);
				var imageId = unit.imageId;
				if(m_cacheLoadIds.Contains(imageId)) continue;
				m_cacheLoadIds.Add(imageId);
			}


			// The deform-chara step is scheduled once and waits in Update until LoadEvent empties
			// the queue.
			if(m_createUpdate == null) {
				m_createUpdate = CreateDeformCharaUpdate;
			}

			for(int i = 0; i < reward.rewards.Count; i++) {
				HunterMissionRewardAchieve data = reward.rewards[i];

				GameObject button = NGUITools.AddChild(hhm.pageHunterMissionShowRewardData.buttonRoot.gameObject, hhm.pageHunterMissionShowRewardData.achieveRewardButton.gameObject);
				var script = button.GetComponent<HunterMissionAchieveRewardButton>();
				script.SetRewardData(data);
				// The clear flag is looked up by the reward's position after sorting, so the index
				// passed is the drawIndex order, not the source order.
				script.IsClear = go.hxmManagerInfo.IsCheckRewardClear(category, dungeonId, i);
				tweens.Add(script.GetComponent<Tween>());

				button.transform.localPosition = new Vector3(HomeManagerHunterMission.HXM_BUTTON_CENTER, height - script.GetButtonHeightSize() / 2 - HomeManagerHunterMission.REWARD_HEADER_HEIGHT, 0f);
				height -= script.GetButtonHeightSize() + HomeManagerHunterMission.DEFAULT_BUTTON_SPACE;
			}
			foreach(var tween in tweens) {
				tween.SetStartIn(tween.type);
			}

			return -height; 
		}

		// ロードと破棄
		void ResetLoadState()
		{
			m_loadIndex = 0;
			m_isLoad = false;
		}

		void CreateDeformCharaUpdate()
		{
			bool isLoad = false;
			// Waits while any texture is still queued. Once the queue is empty it builds deform
			// characters only if the achievement list is still shown; otherwise it unloads the
			// textures.
			isLoad = m_cacheLoadIds.Count > 0;

			if(isLoad) {
				return;
			}
			if(!IsAchieve || go.transitMode != TransitMode.HunterMissionShowReward) {
				go.UnloadCharaTextureAll();
				m_createUpdate = null;
				return;
			}

			var achieves = hhm.pageHunterMissionShowRewardData.buttonRoot.GetComponentsInChildren<HunterMissionAchieveRewardButton>();
			foreach(var achieve in achieves) {
				achieve.CreateDeformChara();
			}
			m_createUpdate = null;
		}

		bool IsAchieve {
			get {
				return type == RewardType.Achieve;
			}
		}
	}
}
