/*
 * Places and animates one deck unit icon. Static helpers map slot indices to local positions and
 * back. The normal layout is a 3x2 grid of 212x190 cells; the arena layout is one column of rows
 * 88 apart. OnSetInfo fills the sprites from a Unit and rebuilds SupportBar children from its
 * leader skill assists, grouped into pages. Update fires one-shot effects, eases the skill gauge
 * ring and re-centres the bars each frame. MyFixedUpdate eases position and runs a damped spring
 * shake.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class DeckIcon : DeckIconBase
{
	public enum Position
	{
		Left,
		Center,
		Right
	}

	public static Vector3 GetPosition(int slotIndex)
	{
		// Column is slotIndex % 3 and row is slotIndex / 3; slot 4 gives (217, 170).
		return new Vector3(5 + (slotIndex % 3) * 212, -20 + (slotIndex / 3) * 190, 0);
	}

	public static Vector3 GetArenaPositionLeft(int slotIndex)
	{
		// Slot 1 becomes arena row 2, so y = -115 + 176 = 61.
		return new Vector3(0, -115 + ConvFromSlotIndexToArenaIndex(slotIndex) * 88, 0);
	}

	public static Vector3 GetArenaPositionRight(int slotIndex)
	{
		return new Vector3(320, -115 + ConvFromSlotIndexToArenaIndex(slotIndex) * 88, 0);
	}

	public static Position GetPositionEnum(int slotIndex)
	{
		return (Position)(slotIndex % 3);
	}

	//0 1 2
	//3 4 5
	//から
	//  0
	//2 1 4
	//3 5
	//に変換する
	public static int ConvFromSlotIndexToBattleIndex(int slotIndex)
	{
		// Slots 0 and 1 keep their number; for example slot 2 gives 5 and slot 3 gives 2. Any
		// other value, including -1, is returned unchanged.
		switch (slotIndex) {
		case 2:
			return 5;
		case 3:
			return 2;
		case 4:
			return 3;
		case 5:
			return 4;
		}
		return slotIndex;
	}

	//1 2
	//から
	//2 1
	//に変換する
	public static int ConvFromSlotIndexToArenaIndex(int slotIndex)
	{
		// Only 1 and 2 are swapped; every other value, -1 included, passes through.
		switch (slotIndex) {
		case 1:
			return 2;
		case 2:
			return 1;
		}
		return slotIndex;
	}

	public static int GetSlotIndex(Vector2 p)
	{
		int y = -1;
		// Measures y from the row-0 origin at -20 used by GetPosition.
		float sy = p.y - -20;
		float ll = 190f;
		float d = 30f;//少し離れていれば0or1としない
		// Row 0 covers sy from 0 up to 175 and row 1 covers 205 to 380. A point in the 30-unit gap
		// around 190 selects no slot; p.y = 175 gives sy = 195 and returns -1.
		if (0f <= sy && sy < ll - d / 2f) {
			y = 0;
		} else if (ll + d / 2f <= sy && sy <= ll * 2) {
			y = 1;
		}
		// For p = (300, 200), x = floor(295 / 212) = 1 and y = 1, which gives slot 4.
		int x = Mathf.FloorToInt((p.x - 5) / 212f);
		if (0 <= x && x < 3 && 0 <= y && y < 2) {
			return y * 3 + x;
		}

		return -1;
	}

	static public int GetArenaSlotIndex(Vector2 p)
	{
		// Only the first 300-wide column, starting at x = 10, is accepted, with rows 0 to 4 of
		// height 88.
		int py = Mathf.FloorToInt((p.x - 10) / 300f);
		int index = Mathf.FloorToInt(p.y / 88f);
		if (py == 0 && 0 <= index && index < 5) {
			return index;
		}
		return -1;
	}

	public static int GetSlotIndex(Vector2 p, bool isArena, List<int> indices)
	{
		if (isArena) {
			// The arena row is swapped back to a slot index and returned only if it is listed in
			// indices.
			int idx = ConvFromSlotIndexToArenaIndex(GetArenaSlotIndex(p));
			return indices.Contains(idx) ? idx : -1;
		} else {
			return GetSlotIndex(p);
		}
	}

	public static bool isFrontSlot(int slotIndex, bool isArena)
	{
		if (isArena) {
			return true;
		} else {
			return slotIndex < 3;
		}
	}

	public bool isFront { 
		get { 
			// Arena icons always count as front; normal icons are front only in slots 0 to 2.
			return (deckIconType == DeckIconType.Normal ? isFrontSlot(slotIndex, false) : true); 
		} 
	}

	public enum ChangeStatus
	{
		OK = 0,
		NG,
		NULL_OK,
		NULL_NG
	}

	public enum DeckIconType
	{
		Normal,
		ArenaLeft,
		ArenaRight
	}

	public UISprite frameSprite;
	public UISprite gaugeFrameSprite;
	public UISprite gaugeBarSprite;
	public UILabel hpLabel;
	public UISprite attributeSprite;
	public UILabel supportLabel;
	public Transform supportBarRoot;
	public UILabel spLabel;
	public UILabel nameLabel;
	public Vector2 targetPosition;
	public Vector2 position;
	public SkillSeal skillSeal;
	public SubDeckChangeIcon subDeckChangeIcon;
	public GameObject subDeckChangeIconBg;
	public Transform iconsRoot;
	public ChangeStatus changeStatus;
	public int slotIndex;
	public Defender defender;
	float _gaugeScale = 1f;
	float _gauge = 1f;
	int _gaugeType = 1;
	private bool _gaugeEffect = false;

	public float skillGauge;//ボス専用
	public float dispSkillGauge;

	static string[] gaugeBarSpriteNames = {
		string.Empty,
		"HpBar1Fighter", "HpBar2Sniper", "HpBar3Tanker", "HpBar4Healer", "HpBar5Wizard", "HpBar6Lord"
	};

	public Vector2 shakeVelocity;
	public Vector2 shakeMove;

	public Color supportLabelColor;
	public GameObject supportBarPrefab;
	List<SupportBar> supportBars = new List<SupportBar>();

	int leaderSkillId;

	public DeckIconType deckIconType = DeckIconType.Normal;

	int supportMaxPage;
	int supportChangePage;
	float supportChangeTime;

	protected override void OnSetInfo(Unit unit)
	{
		iconBgSprite.spriteName = GetIconBGSpriteName(unit.type);
		iconFrameSprite.spriteName = GetIconFrameSpriteName(unit.type);
		// A double-character sub unit shows the rarity of its paired main unit.
		if (_isDoubleCharacterSub) {
			Unit mainUnit = go.GetUnitFromPairId(unit.id);
			iconRareSprite.spriteName = "IconRare" + mainUnit.rare;
		} else {
			iconRareSprite.spriteName = "IconRare" + unit.rare;
		}
		iconTypeSprite1.spriteName = HomeCRL.GetTypeSpriteName(unit.type);
		iconTypeSprite2.spriteName = HomeCRL.GetNenSpriteName(unit.attr);

		// Old bars are destroyed and paging is reset, so repeated calls do not stack bars.
		foreach (SupportBar item in supportBars) {
			Destroy(item.gameObject);
		}
		supportBars.Clear();
		supportMaxPage = 0;
		supportChangePage = 0;
		supportChangeTime = 0.0f;
		leaderSkillId = unit.leaderSkillId;
		LeaderSkill leaderSkill = go.GetLeaderSkill(leaderSkillId);
		List<LeaderSkillAssist> assists = LeaderSkillAssist.CreateAssists(leaderSkill.script, leaderSkill.condition,
			leaderSkill.conditionParam, leaderSkill.conditionParam2, leaderSkill.limited);
		int page = 0;
		bool oneLineAssist = false;
		for (int i = 0; i < assists.Count; i++) {
			if (supportBarPrefab == null) {
				continue;
			}
			LeaderSkillAssist assist = assists[i];
			int paramCount = assist.GetParamCount();
			for (int j = 0; j < paramCount; j++) {
				int param = (int)assist.listParam[j];
				supportBarRoot.gameObject.SetActive(true);
				// One bar is created for each parameter of each assist.
				var item = supportBarPrefab.Instantiate<SupportBar>(supportBarRoot);
				if (item == null) {
					continue;
				}
				if (assist.condition != LeaderSkillAssist.Condition.None) {
					// Conditions start at 1 with None at 0, so condition 1 maps to SelfHpOver;
					// the clamp keeps the value inside MarkIcon.Type.
					int index = (int)(assist.condition) - 1 + (int)MarkIcon.Type.SelfHpOver;
					item.typeMarkIconTypes.Add((MarkIcon.Type)Mathf.Clamp(index, 0, (int)MarkIcon.Type.Count - 1));
				}
				if (assist.typeMask > 0) {
					// Bit 0 is skipped; bit n maps to the nth icon counting from Type1.
					for (int index = 1; index <= 31; ++index) {
						if ((assist.typeMask & (1 << index)) != 0) {
							// Bit 1 maps to Type1 and bit n to n-1 icons past it; the clamp keeps
							// the value inside MarkIcon.Type.
							int type = (int)MarkIcon.Type.Type1 - 1 + index;
							item.typeMarkIconTypes.Add((MarkIcon.Type)Mathf.Clamp(type, 0, (int)MarkIcon.Type.Count - 1));
						}
					}
				}
				if (assist.attrMask > 0) {
					for (int index = 1; index <= 31; ++index) {
						if ((assist.attrMask & (1 << index)) != 0) {
							// Attribute bits map from Attr1 the same way.
							int attr = (int)MarkIcon.Type.Attr1 - 1 + index;
							item.typeMarkIconTypes.Add((MarkIcon.Type)Mathf.Clamp(attr, 0, (int)MarkIcon.Type.Count - 1));
						}
					}
				}
				item.assistIndex = i;
				item.assistPage = page;
				item.statusSpriteName = LeaderSkillAssist.spriteNames[param];
				item.paramText = assist.GetParamValueTextAtDeckIcon(j);
				item.Init(LeaderSkillAssist.IsDisableSkill((LeaderSkillAssist.Param)param));
				supportBars.Add(item);
				item.gameObject.SetActive(false);
				// Ends up as the page of the last bar created.
				supportMaxPage = page;
			}
			if (i < assists.Count - 1) {
				// Two consecutive single-parameter assists share a page. With three such assists,
				// the first two go on page 0 and the third on page 1. An assist with two
				// parameters always ends its page.
				if (!oneLineAssist && paramCount == 1 && assists[i + 1].GetParamCount() == 1) {
					oneLineAssist = true;
				} else {
					oneLineAssist = false;
					++page;
				}
			}
		}
		// All bars are laid out first, then only page 0 is shown.
		CenteringSupportBar(true);
		SetSupportBarPage(0);
	}


	public void SetSupportEnabled(bool supportenabled, int index)
	{
		foreach (SupportBar supportbar in supportBars) {
			if (supportbar.assistIndex == index) {
				supportbar.supportEnabled = supportenabled;
			}
		}
	}

	public void SetSupportEnabled(bool supportEnabled)
	{
		foreach (SupportBar supportbar in supportBars) {
			supportbar.supportEnabled = supportEnabled;
		}
	}

	public float gaugeScale {
		get {
			return _gaugeScale;
		}
		set {
			_gaugeScale = value;
		}
	}

	public float gauge {
		get {
			return _gauge;
		}
		set {
			_gauge = Mathf.Clamp(value, 0f, 1f);
			float sx;
			{
				var scale = gaugeFrameSprite.transform.localScale;
				// The bar's full width is the frame's x scale times gaugeScale, minus 6. For a
				// frame scale of 200 and gauge 0.5, this gives 97.
				sx = scale.x * _gaugeScale - 6;
			}
			// The 0.01 floor keeps the bar scale from reaching zero.
			gaugeBarSprite.transform.localScale = new Vector3(Mathf.Max(sx * _gauge, 0.01f), gaugeBarSprite.transform.localScale.y, 1);
		}
	}

	public bool gaugeEffect { get; set; }
	public bool spGaugeEffect { get; set; }

	public int gaugeType {
		get {
			return _gaugeType;
		}
		set {
			_gaugeType = value;
			// The clamp keeps the index in 1..6, so entry 0 is never used; a gaugeType of 0 shows
			// HpBar1Fighter.
			gaugeBarSprite.spriteName = gaugeBarSpriteNames[Mathf.Clamp(_gaugeType, 1, gaugeBarSpriteNames.Length - 1)];
		}
	}

	public Color skillGaugeColor {
		get {
			return attributeSprite.color;
		}
		set {
			attributeSprite.color = value;
		}
	}

	public void MyFixedUpdate()
	{
		// Moves a quarter of the remaining distance on each call.
		position = Vector2.Lerp(position, targetPosition, 0.25f);
		// Damps the velocity and pulls it back toward rest, with both factors read as fractions of
		// 256.
		shakeVelocity *= (float)go.playerParamInfo.shakeResist / 256f;
		shakeVelocity += -(float)go.playerParamInfo.shakeSpring / 256f * shakeMove;
		shakeMove += shakeVelocity;
	}

	protected void SetSupportBarPage(int page)
	{
		foreach (SupportBar supportBar in supportBars) {
			// Only bars on the given page are active and refreshed.
			if (supportBar.assistPage == page) {
				supportBar.gameObject.SetActive(true);
				supportBar.UpdateSupporBar();
			} else {
				supportBar.gameObject.SetActive(false);
			}
		}
	}

	protected void CenteringSupportBar(bool isAll)
	{
		float[] widths = new float[supportBars.Count];
		int currentPageBarCount = 0;
		for (int i = 0; i < supportBars.Count; i++) {
			var supportBar = supportBars[i];
			widths[i] = supportBar.GetWidth();
			if (supportBar.assistPage == supportChangePage)
				currentPageBarCount += 1;
		}
		int num = 0;
		for (int i = 0; i < supportBars.Count; i++) {
			// Each bar is centred in a 210-wide area.
			float positionX = (210f - widths[i]) / 2f;
			var supportBar = supportBars[i];
			if (isAll) {
				// In isAll mode every bar is stacked 24 apart from (count - 1) * 11, so two bars
				// sit at 11 and -13.
				supportBar.transform.localPosition = new Vector3(positionX, (float)(((supportBars.Count - 1) * 11) - (num * 24)), 0f);
				++num;
				continue;
			}
			// Otherwise the stack height uses only the current page's count, and num advances only
			// past current-page bars.
			supportBar.transform.localPosition = new Vector3(positionX, (float)(((currentPageBarCount - 1) * 11) - (num * 24)), 0f);
			if (supportBar.assistPage == supportChangePage) {
				++num;
				continue;
			}
		}
	}

	protected void UpdateSupportBar()
	{
		CenteringSupportBar(false);
	}

	public void UpdateSubDeckChangeIcon()
	{
		if (subDeckChangeIcon == null)
			return;
		if (!subDeckChangeIcon.Active)
			return;
		if (!defender.isAlive)
			return;
		// The change icon is switched off once while it is active and its defender is alive.
		subDeckChangeIcon.Active = false;
		return;
	}

	#region implemented abstract members of DeckIconBase
	protected override void OnStart()
	{
		if (supportLabel != null)
			supportLabelColor = supportLabel.color;
		if (spLabel != null)
			spLabel.charSize = 26.658974f;//本家サイズに合わせる
	}
	#endregion

	void Update()
	{
		if (gaugeEffect) {
			Vector3 effectPos;
			switch (deckIconType) {
			case DeckIconType.ArenaLeft:
				// Normal slot 4 falls to the default branch and gives (278, 1074); each flag fires
				// its effect for one frame and is then cleared.
				effectPos = new Vector3(55f, 735 + (88f * ConvFromSlotIndexToArenaIndex(slotIndex)), 50f);
				break;
			case DeckIconType.ArenaRight:
				effectPos = new Vector3(585f, 735 + (88f * ConvFromSlotIndexToArenaIndex(slotIndex)), 50f);
				break;
			default:
				effectPos = new Vector3(66 + 212 * (slotIndex % 3), 884 + 190 * (slotIndex / 3), 50f);
				break;
			}
			Manager.inctance.CreateDeckAnimEffect(effectPos, 5047, 50f);
			GlobalObject.instance.PlaySe1Shot("recover");
			gaugeEffect = false;
		}
		if (spGaugeEffect) {
			// An arena icon shows no effect here; the flag is cleared either way.
			if (deckIconType != DeckIconType.ArenaLeft && deckIconType != DeckIconType.ArenaRight) {
				var effectPos = new Vector3(66 + 212 * (slotIndex % 3) + 90, 884 + 190 * (slotIndex / 3), 50f);
				Manager.inctance.CreateDeckAnimEffect(effectPos, 5047, 50f);
			}

			spGaugeEffect = false;
		}
		// Eases 20% toward the clamped skillGauge. The ring is hidden below 0.01 and scaled from
		// 16 to 134, so 0.5 gives 75.
		dispSkillGauge = Mathf.Lerp(dispSkillGauge, Mathf.Clamp(skillGauge, 0f, 1f), 0.2f);
		attributeSprite.enabled = dispSkillGauge > 0.01f;
		float scale = Mathf.Lerp(16f, 134f, dispSkillGauge);
		attributeSprite.transform.localScale = new Vector3(scale, scale, 1f);
		UpdateSubDeckChangeIcon();
		UpdateSupportBar();
	}

	public void UpdateSuppotPage()
	{
		// Update does not call this method. Each call adds the frame time, and after more than 3
		// seconds the page advances, wrapping past supportMaxPage back to 0.
		float changeTime = 3;
		bool isSupport = true;
		if (isSupport) {
			supportChangeTime += Time.deltaTime;
			if (supportChangeTime > changeTime) {
				supportChangeTime = 0f;
				if (++supportChangePage > supportMaxPage) {
					supportChangePage = 0;
				}
				SetSupportBarPage(supportChangePage);
			}
		}
	}

	public void UpdateSkillSeal(bool isSkillSeal)
	{
		skillSeal.SetSeal(isSkillSeal, false);
	}

	public void SetChange(ChangeStatus status)
	{
		switch (status) {
		case ChangeStatus.OK:
		case ChangeStatus.NULL_OK:
			// Both OK statuses show the icon as changeable, and both NG statuses show it as not
			// changeable.
			subDeckChangeIcon.SetChange(true);
			break;
		case ChangeStatus.NG:
		case ChangeStatus.NULL_NG:
			subDeckChangeIcon.SetChange(false);
			break;
		}
		changeStatus = status;

		// A null deck hides the unit icons and shows the change background; this method does not
		// undo that for a non-null status.
		if (IsNullDeck) {
			iconsRoot.gameObject.SetActive(false);
			subDeckChangeIconBg.gameObject.SetActive(true);
		}
	}

	public bool IsNullDeck {
		get {
			return changeStatus == ChangeStatus.NULL_OK || changeStatus == ChangeStatus.NULL_NG;
		}
	}
}
