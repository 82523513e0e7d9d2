/*
 * Runs a tweened window that shows entries from m_TokkoItem as tabs, each with an info text and a
 * card image. OnShow initialises once: it caches panel and scroll-bar values, creates the card
 * loader and fills a pool of MAX_ITEM tabs. It then fills the data through SetInfo and starts the
 * tween, enabling the button and tab colliders and loading the selected card only after the
 * tween-in. A tab press goes to UpdateSelectItem, which swaps the info text, lays the scrollable
 * text panel out again and loads the new card. OnHide disables input, tweens out, and then unloads
 * the last loaded card.
 */
using UnityEngine;
using System.Collections;
using CYSAREX;
using System;
using System.Text;
using System.Collections.Generic;

public partial class MissionTokkouWindow : MonoBehaviour
{
	/// <summary>
	/// MAX_ITEM is both the tab pool size and the upper bound of every slot loop in
	/// TokkouTabManager; ROW_ITEM is the number of tabs per row.
	/// </summary>
	private const int MAX_ITEM = 10;
	private const int ROW_ITEM = 5;
	/// <summary>
	/// SPACE values are the distances between tab centres; each PADDING value is added on both
	/// sides of the tab background.
	/// </summary>
	private const float SPACE_X = 105f;
	private const float PADDING_X = 7.5f;
	private const float SPACE_Y = 55f;
	private const float PADDING_Y = 12.5f;
	private const string SPRITE_NAME_SELECT = "button1_red";
	private const string SPRITE_NAME_NOTSELECT = "button1";
	/// <summary>
	/// Skill ids at or below this value are treated as absent by ParseSkill.
	/// </summary>
	private const int INVALID_SKILL = 0;

	[SerializeField]
	private TokkouTabManager m_TokkouTabManager;
	[SerializeField]
	private Tween m_Tween;

	[SerializeField]
	private UILabel m_WndInfoLabel;
	[SerializeField]
	private BoxCollider m_WndScrollCollider;
	[SerializeField]
	private UIPanel m_WndPanel;
	[SerializeField]
	private UIDraggablePanel m_WndDraggablePanel;

	[SerializeField]
	private BoxCollider m_ButtonCollider;

	[SerializeField]
	private UIScrollBar m_ScrollBar;
	/// <summary>
	/// Scroll-bar background height captured in Init; SetScrollBarLength shortens it by the height
	/// taken up by the tab area.
	/// </summary>
	private float m_CacheBarLength;

	/// <summary>
	/// Tab data; a tab's SlotId indexes this list, and so does m_SelectIndex.
	/// </summary>
	private List<TokkoItem> m_TokkoItem = new List<TokkoItem>();

	private LoadingCardController	m_LoadCardController;
	[SerializeField]
	private UITexture				m_CardTexture;
	[SerializeField]
	private UISprite				m_LoadSprite;
	[SerializeField]
	private Transform				m_CardRoot;

	private int m_SelectIndex;
	private TokkoItem m_SelectTokko;

	/// <summary>
	/// Id of the last card passed to the loader, kept so OnHide can unload that same card.
	/// </summary>
	private int m_CardId;

	/// <summary>
	/// Panel position and clip range captured once in Init; SetInfo restores them before each
	/// layout, so the text scroll goes back to its start.
	/// </summary>
	private Vector3 m_CachePos;
	private Vector4 m_CacheClip;

	private void CreateTokkouTabManager()
	{
		m_TokkouTabManager.Initialize(MAX_ITEM);
	}
	/// <summary>
	/// Tabs appear only for two or more entries; with one or none the tab panel is hidden and the
	/// scroll bar gets its full cached length (offset 0).
	/// </summary>
	private void OnTokkouTab()
	{
		var numTabs = m_TokkoItem.Count;
		if (numTabs > 1)
		{
			m_TokkouTabManager.SetItem(gameObject, numTabs);
			CulcTabLayout(numTabs);
			m_TokkouTabManager.OnActive(true);
		}
		else
		{
			m_TokkouTabManager.OnActive(false);
			SetScrollBarLength(0);
		}
	}
	/// <summary>
	/// Centres the columns on x = 0 and puts the first row on top. Example with 7 items: 5 columns
	/// and 2 rows, offset (-210, 55), background 540 by 135 at y = 27.5, so tab 6 (row 1, col 1)
	/// lands at (-105, 0).
	/// </summary>
	private void CulcTabLayout(int numItem)
	{
		var localPos = Vector2.zero;
		var localSize = Vector2.zero;
		var offsetPos = Vector2.zero;

		int numCol = Mathf.Min(numItem, ROW_ITEM);
		int numRow = Mathf.CeilToInt(numItem / (float)ROW_ITEM);
		offsetPos.x = (numCol - 1) * (SPACE_X / 2f) * -1f;
		offsetPos.y = (numRow - 1) * SPACE_Y;
		localSize.x = numCol * SPACE_X + (PADDING_X * 2);
		localSize.y = numRow * SPACE_Y + (PADDING_Y * 2);
		localPos.x = 0f;
		localPos.y = (numRow - 1) * (SPACE_Y / 2f);

		for (int i = 0; i < numItem; i++)
		{
			// i / ROW_ITEM is already integer division, so FloorToInt only converts the type.
			int row = Mathf.FloorToInt(i / ROW_ITEM);
			int col = i - row * ROW_ITEM;

			m_TokkouTabManager[i].SetPosition(offsetPos.x + col * SPACE_X, offsetPos.y - row * SPACE_Y);
		}
		m_TokkouTabManager.SetWindow(localPos, localSize);
		// The scroll bar gives up exactly the height of the tab background, padding included.
		SetScrollBarLength(localSize.y);
	}

	private void SetSelectTab(int index)
	{
		m_TokkouTabManager.SetSelect(index);
	}

	private void SetScrollBarLength(float offset)
	{
		// Keeps the x scale and sets y to the cached length minus the offset; z is forced to 1.
		m_ScrollBar.background.transform.localScale = new Vector3(m_ScrollBar.background.transform.localScale.x, m_CacheBarLength - offset, 1);
	}

	private void SetTabCollider(bool isEnable)
	{
		m_TokkouTabManager.SetCollider(isEnable);
	}
	
	/// <summary>
	/// The pressed tab's SlotId is used directly as the index into m_TokkoItem.
	/// </summary>
	private void OnPressTokkoTab(GameObject gobj)
	{
		var tab = gobj.GetComponent<MissionTokkouTab>();
		UpdateSelectItem(tab.SlotId);
	}

	private bool IsInit{get;set;}
	/// <summary>
	/// Runs its body only once. The caches must be taken before any SetInfo call moves the panel,
	/// because SetInfo restores from them.
	/// </summary>
	private void Init()
	{
		if (IsInit) { return; }
		IsInit = true;
		m_CachePos = m_WndPanel.transform.localPosition;
		m_CacheClip = m_WndPanel.clipRange;
		m_CacheBarLength = m_ScrollBar.background.transform.localScale.y;
		CreateMaterial();
		CreateLoadingComponent();
		CreateTokkouTabManager();
	}
	private void CreateMaterial()
	{
		// Each window gets its own material instance, and the texture starts fully transparent.
		m_CardTexture.material = new Material (Shader.Find("UnlitPMA/Transparent Colored"));
		m_CardTexture.alpha = 0f;
	}
	private void CreateLoadingComponent()
	{
		m_LoadCardController = LoadingController.Create<LoadingCardController>(gameObject, m_LoadSprite, m_CardTexture);
		m_LoadCardController.AlphaRate = 0.15f;
	}
	private void OnLoadCard(int cardImageId)
	{
		m_CardId = cardImageId;
		m_LoadCardController.Load(m_CardId);
	}

	public void OnShow(StageInfo stageInfo, Action onEnd)
	{
		OnShow(stageInfo.tokkouList, onEnd);
	}
	/// <summary>
	/// Init must run before SetInfo so the cached layout values and the tab pool exist. onEnd is
	/// invoked without a null check once the tween-in finishes.
	/// </summary>
	public void OnShow(List<TokkouInfo> tokkouList, Action onEnd)
	{
		Init();
		SetInfo(tokkouList);

		m_Tween.SetStartIn(m_Tween.type);
		m_ButtonCollider.enabled = false;
		SetTabCollider(false);
		m_Tween.callWhenTweenIn = () =>
		{
			OnLoadCard(SelectedCardImage);
			m_ButtonCollider.enabled = true;
			SetTabCollider(true);
			onEnd();
		};
	}

	/// <summary>
	/// Measures the label height as relativeSize times scale and adds the soft-clip border on both
	/// sides when soft clipping is on. It places the card half a card height below that, then
	/// counts the whole card. Example: label 300, softness 10 and card 200 give a card centre 420
	/// below the label and a total of 520; against a clip height (w) of 400, scrolling is switched
	/// on.
	/// </summary>
	public void SetInfo(string info)
	{
		m_WndInfoLabel.text = info;

		m_WndPanel.clipRange = m_CacheClip;
		m_WndPanel.transform.localPosition = m_CachePos;

		float infoHeight;
		infoHeight = m_WndInfoLabel.relativeSize.y * m_WndInfoLabel.transform.localScale.y;
		if (m_WndPanel.clipping == UIDrawCall.Clipping.SoftClip)
		{ 
			infoHeight += m_WndPanel.clipSoftness.y * 2; 
		}

		// Only the y coordinate of the card root changes; x and z are kept.
		m_CardRoot.transform.localPosition = m_CardRoot.transform.localPosition.SetY(m_WndInfoLabel.transform.localPosition.y - (infoHeight + m_CardTexture.transform.localScale.y * 0.5f));
		infoHeight += m_CardTexture.transform.localScale.y;

		if (infoHeight > m_WndPanel.clipRange.w)
		{
			m_WndScrollCollider.enabled = true;
			m_WndDraggablePanel.verticalScrollBar.alpha = 1f;
		}
		else
		{
			m_WndScrollCollider.enabled = false;
			m_WndDraggablePanel.verticalScrollBar.alpha = 0f;
		}
	}
	/// <summary>
	/// Ignores a press on the index already stored; otherwise it refreshes the text and loads the
	/// card of the new entry.
	/// </summary>
	private void UpdateSelectItem(int index)
	{
		if (m_SelectIndex == index) { return; }

		m_SelectIndex = index;
		SetSelectItem(m_TokkoItem[index]);
		SetInfo(m_SelectTokko.Info);
		OnLoadCard(SelectedCardImage);
	}
	private void SetSelectItem(TokkoItem tokkoItem)
	{
		m_SelectTokko = tokkoItem;
	}
	/// <summary>
	/// Starts with a colour tag for the selected unit's type, then builds one rarity fragment per
	/// content from Rare - 1, using the pair format when select is a double character. It ends with
	/// a single title line that holds the name and all the fragments.
	/// </summary>
	private void ParseName(StringBuilder sb, Contents select, IEnumerable<Contents> contents)
	{
		sb.Append(ParseTypeColor(Go.playerParamInfo.typeColors[select.Type]));

		var totalRare = string.Empty;
		if (select._IsDouble)
		{
			foreach(var content in contents)
			{
				totalRare += string.Format(Go.homeStringList.GetString(HomeMissionEnum.Mes_DoubleChara_TokkouRare), content.Rare - 1);
			}
		}
		else
		{
			foreach(var content in contents)
			{
				totalRare += string.Format(Go.homeStringList.GetString(HomeMissionEnum.Mes_TokkoRare), content.Rare - 1);
			}
		}
		sb.AppendLine(string.Format(Go.homeStringList.GetString(HomeMissionEnum.Title_TokkouChara), select._Name, totalRare));
	}
	/// <summary>
	/// Builds NGUI colour markup from RGB only, for example (255, 128, 0) becomes "[ff8000]"; alpha
	/// is ignored.
	/// </summary>
	public static string ParseTypeColor(Color32 color)
	{
		return string.Format("[{0:x2}{1:x2}{2:x2}]", color.r, color.g, color.b);
	}
	private void ParseSkill(StringBuilder sb, Contents contents)
	{
		ParseSkill(sb, contents.ReplaceSkillId, contents.AutoSkillId, contents.ReplaceCoopSkillId);
	}
	/// <summary>
	/// Appends blocks in a fixed order (replace, coop replace, auto), each only when its id is
	/// above INVALID_SKILL.
	/// </summary>
	private void ParseSkill(StringBuilder sb, int replaceSkillId, int autoSkillId, int replaceCoopSkillId)
	{
		if (replaceSkillId > INVALID_SKILL)
		{
			ParseSkill(sb, Go.GetSkill(replaceSkillId), HomeMissionEnum.Title_TokkouReplace);
		}
		if (replaceCoopSkillId > INVALID_SKILL)
		{
			ParseSkill(sb, Go.GetSkill(replaceCoopSkillId), HomeMissionEnum.Title_TokkouReplaceCoop);
		}
		if (autoSkillId > INVALID_SKILL)
		{
			ParseSkill(sb, Go.GetSkill(autoSkillId), HomeMissionEnum.Title_TokkouAuto);
		}
	}

	/// <summary>
	/// A missing skill adds nothing. The explanation text uses the key right after enumValue, so
	/// each title entry must be followed by its explanation entry.
	/// </summary>
	private void ParseSkill(StringBuilder sb, Skill skill, HomeMissionEnum enumValue)
	{
		if (skill == null) { return; }
		sb.AppendLine(string.Format(Go.homeStringList.GetString(enumValue), skill.nameJP));
		sb.AppendLine(string.Format(Go.homeStringList.GetString(enumValue + 1), skill.explanationJP));
	}

	/// <summary>
	/// Input is disabled at once; the card is unloaded and onEnd is called only after the
	/// tween-out.
	/// </summary>
	public void OnHide(Action onEnd)
	{
		m_ButtonCollider.enabled = false;
		SetTabCollider(false);
		m_Tween.isOn = false;
		m_Tween.callWhenTweenOut = () =>
		{
			m_LoadCardController.Unload(m_CardId);
			onEnd();
		};
	}

	/// <summary>
	/// Returns 0 when no entry has been selected.
	/// </summary>
	public int SelectedCardImage	{ get { if (m_SelectTokko == null) return 0; return m_SelectTokko.Id; } }
	
	/// <summary>
	/// Shortcut to the shared GlobalObject singleton.
	/// </summary>
	private static GlobalObject Go { get { return GlobalObject.instance; } }
	/// <summary>
	/// These three pass through the tween's state.
	/// </summary>
	public bool IsOn			{ get { return m_Tween.isOn; } }
	public bool IsActive		{ get { return m_Tween.IsActive; } }
	public bool IsAlive			{ get { return m_Tween.isAlive; } }

	/// <summary>
	/// Owns the pool of tab objects. Used slots are parented under m_TabRoot and unused ones under
	/// m_CacheRoot; slot indices run from 0 to MAX_ITEM - 1.
	/// </summary>
	[Serializable]
	public class TokkouTabManager
	{
		private DataObjectPoolList<MissionTokkouTab> m_TabPoolList;

		[SerializeField]
		private MissionTokkouTab m_TabInstance;
		[SerializeField]
		private GameObject m_TabRoot;
		[SerializeField]
		private UIPanel m_UIPanel;
		[SerializeField]
		private GameObject m_CacheRoot;
		[SerializeField]
		private Transform m_SRT;
		[SerializeField]
		private UISprite m_TabBg;
		[SerializeField]
		private GameObject m_HilightRoot;

		public void Initialize(int numPool)
		{
			m_TabPoolList = new DataObjectPoolList<MissionTokkouTab>(m_CacheRoot, m_TabInstance, numPool);
		}

		/// <summary>
		/// Marks slots 0 to numItems - 1 used and the rest unused, so used slots always form an
		/// unbroken run from 0.
		/// </summary>
		public void SetItem(GameObject eventTarget, int numItems)
		{
			for (int i = 0; i < numItems; i++)
			{
				OnActive(eventTarget, i);
			}
			for (int i = numItems; i < MAX_ITEM; i++)
			{
				OnDeactive(i);
			}
		}
		/// <summary>
		/// Stops at the first unused slot, which relies on the unbroken run that SetItem produces.
		/// </summary>
		public void SetCollider(bool isEnable)
		{
			for (int i = 0; i < MAX_ITEM; i++)
			{
				var slot = this[i];
				if (slot.IsUse == false)
				{
					break;
				}
				this[i].SetCollider(isEnable);
			}
		}

		/// <summary>
		/// Resets the sprite on every used tab, then gives the selected tab the highlighted sprite
		/// and moves the highlight object onto it.
		/// </summary>
		public void SetSelect(int selectNo)
		{
			int i;
			MissionTokkouTab tab;
			for (i = 0; i < MAX_ITEM; i++)
			{
				tab = this[i];
				if (tab.IsUse == false)
				{
					break;
				}
				this[i].SetSpriteName(SPRITE_NAME_NOTSELECT);
			}

			var selectedTab = this[selectNo];
			selectedTab.SetSpriteName(SPRITE_NAME_SELECT);
			selectedTab.SetHilight(m_HilightRoot);
		}

		public void SetWindow(Vector2 localPosition, Vector2 localScale)
		{
			m_TabBg.transform.localPosition = localPosition;
			m_TabBg.transform.localScale = localScale;
		}

		public void OnActive(bool isActive)
		{
			m_UIPanel.gameObject.SetActive(isActive);
		}
		/// <summary>
		/// A slot already in use is left alone, so calling SetItem again does not reparent it or
		/// reset its event target.
		/// </summary>
		private void OnActive(GameObject eventTarget, int slot)
		{
			var item = m_TabPoolList.FindSlot(slot);
			if (item.IsUse == true)
			{
				return;
			}
			item.IsUse = true;
			CYSAREX.Utility.SetParentIdentity(m_TabRoot, item.gameObject);
			item.SetEventTarget(eventTarget);
		}
		private void OnDeactive(int slot)
		{
			var item = m_TabPoolList.FindSlot(slot);
			if (item.IsUse == false)
			{
				return;
			}
			item.IsUse = false;
			// Plain reparent to the cache root, unlike the identity reparent used when a slot is
			// activated.
			item.transform.parent = m_CacheRoot.transform;
		}

		public MissionTokkouTab this[int slot] { get { return m_TabPoolList.FindSlot(slot); } }
	}

	/// <summary>
	/// Wraps a TokkouInfo with its unit. With isPair the name, rarity and type come from the pair
	/// unit and _IsDouble is true; otherwise _IsDouble is true when the unit has a pair id above 0.
	/// _CardId always comes from the base unit.
	/// </summary>
	internal class Contents
	{
		private Contents() { }
		public Contents(TokkouInfo tokkoInfo, bool isPair = false)
		{
			_TokkoInfo = tokkoInfo;
			var unit = Go.GetUnit(tokkoInfo.charaID);
			if (isPair)
			{
				_TokkoUnit = Go.GetPairUnit(unit.pairUnitId);
				_IsDouble = true;
			}
			else
			{
				_TokkoUnit = unit;
				_IsDouble = _TokkoUnit.pairUnitId > 0;
			}
			_Name = _TokkoUnit.GetName();
			_CardId = unit.cardImageId;
		}

		public TokkouInfo	_TokkoInfo		{ get; private set; }
		public Unit			_TokkoUnit		{ get; private set; }
		public string		_Name			{ get; private set; }
		public int			_CardId			{ get; private set; }
		public bool			_IsDouble		{ get; private set; }

		/// <summary>
		/// Treats two entries as equal when all three skill ids match and the names compare equal
		/// under the culture-sensitive CompareTo; card and rarity are not compared.
		/// </summary>
		public bool Compare(Contents select)
		{
			if (select.ReplaceSkillId != this.ReplaceSkillId) { return false; }
			if (select.AutoSkillId != this.AutoSkillId) { return false; }
			if (select.ReplaceCoopSkillId != this.ReplaceCoopSkillId) { return false; }
			if (select._Name.CompareTo(this._Name) != 0) { return false; }
			return true;
		}

		public int Id					{ get { return _CardId; } }
		public int Rare					{ get { return _TokkoUnit.rare; } }
		public int Type					{ get { return _TokkoUnit.type; } }
		public int ReplaceSkillId		{ get { return _TokkoInfo.replaceSkillID; } }
		public int AutoSkillId			{ get { return _TokkoInfo.autoSkillID; } }
		public int ReplaceCoopSkillId	{ get { return _TokkoInfo.replaceCoopSkillID; } }
	}
	/// <summary>
	/// Immutable pair of info text and card image id; Id is what SelectedCardImage returns.
	/// </summary>
	internal class TokkoItem
	{
		private TokkoItem() { }
		public TokkoItem(string info, int id)
		{
			this.Info = info;
			this.Id = id;
		}

		public string Info { get; private set; }
		public int Id { get; private set; }
	}
}
