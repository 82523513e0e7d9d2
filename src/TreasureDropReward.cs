/*
 * Holds one reward-category panel. `SetInfo` sets the category header sprites from the matching
 * layout and snapshots the panel's clip and position. `SetReward` destroys the current icons and
 * queues new ids. `OnUpdate`, driven each frame by the owner, builds at most one icon per call.
 * After the last one it lays the icons out in a four-column grid, resizes the background and
 * gathers the colliders. `IsScroll` compares the visible clip height with the computed content
 * height. `SetEnabled` toggles the panel, its dragging and the gathered colliders together.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureDropReward : MonoBehaviour
{
	[SerializeField]
	private UISprite m_categoryIcon = null;
	[SerializeField]
	private UISprite m_categoryNameSprite = null;

	[SerializeField]
	private UIPanel m_myPanel = null;
	[SerializeField]
	private UIDraggablePanel m_myDraggablePanel = null;

	[SerializeField]
	private UISprite m_iconBackGround = null;
	[SerializeField]
	private Transform m_iconParentRoot = null;
	
	[SerializeField]
	private List<TreasureDropRewardIcon> m_iconPrefabList = new List<TreasureDropRewardIcon>();

	private MonoBehaviour m_cacheSendMsgTarget = null;

	private TreasureDropRewardType m_rewardType = TreasureDropRewardType.Character;

    /// <summary>
    /// These are layout sizes in panel-local units: a header, a gap, and a 120-unit row pitch for a
    /// grid four icons wide.
    /// </summary>
    private static readonly float REWARD_HEADER = 50f;
    private static readonly float ICON_SPACE = 10f;

	private static readonly int ICON_WIDTH_COUNT = 4;

	private static readonly float ICON_DISTANCE = 120f;
	/// <summary>
	/// The clip and position are snapshotted in `SetInfo` so `InitScroll` can put the panel back at
	/// its unscrolled state.
	/// </summary>
	private Vector4 m_cacheClip;
	private Vector3 m_cachePos;

	private List<TreasureDRLayoutBase> m_layouts = new List<TreasureDRLayoutBase>();

	private List<TreasureDropRewardIcon> m_icons = new List<TreasureDropRewardIcon>();

	/// <summary>
	/// This list is rebuilt once icon creation finishes and is what `ButtonEnabled` toggles.
	/// </summary>
	private List<BoxCollider> m_buttonColliders = new List<BoxCollider>();

	/// <summary>
	/// Reward ids still waiting for an icon. `OnUpdate` takes them from the front.
	/// </summary>
	private List<int> m_createRewardList = new List<int>();

	public void SetInfo(TreasureDropRewardType type, MonoBehaviour sendMsgTarget, UIScrollBar _scrollbar)
	{
		SetLayout(type);

		m_rewardType = type;

		m_cacheSendMsgTarget = sendMsgTarget;

		m_myDraggablePanel.verticalScrollBar = _scrollbar;

		m_cacheClip = m_myPanel.clipRange;

		m_cachePos = m_myPanel.transform.localPosition;
    }

	public void SetReward(List<int> rewards)
	{
		// Old icons are destroyed at once, but the new ids are only queued, so the panel stays
		// empty until `OnUpdate` has run once per id.
		InitIcon();

		m_createRewardList.AddRange(rewards);
	}

	private void SetLayout(TreasureDropRewardType type)
	{
		// The three layouts are built lazily on the first call and then searched for the one whose
		// category equals `type`.
		if(m_layouts.Count <= 0){ CreateLayouts(); }

		TreasureDRLayoutBase layout = m_layouts.Find(
			(TreasureDRLayoutBase _layout) => _layout.GetCategory() == type);

		m_categoryIcon.spriteName = layout.GetCategoryIconName();

		m_categoryIcon.MakePixelPerfect();

		m_categoryNameSprite.spriteName = layout.GetCategeryNameSpriteName();

		m_categoryNameSprite.MakePixelPerfect();
	
	}

	private void CreateLayouts()
	{
		m_layouts.Add(new TreasureDRLayoutCharacter());

		m_layouts.Add(new TreasureDRLayoutAuraBook());

		m_layouts.Add(new TreasureDRLayoutOther());
	}

	private void InitIcon()
	{
		for(int i = 0; i < m_icons.Count; i++)
		{
			Transform iconTransform = m_icons[i].transform;

			// The icon's colliders are dropped from the list before it is destroyed, so
			// `ButtonEnabled` never touches colliders of destroyed icons.
			m_buttonColliders.RemoveAll(
				(BoxCollider _collider) => _collider.transform.IsChildOf(iconTransform));

			GameObject.Destroy(m_icons[i].gameObject);

			m_icons[i] = null;
		}
		m_icons.Clear();
	}

	public void InitScroll()
	{
		m_myPanel.clipRange = m_cacheClip; 
		
		m_myPanel.transform.localPosition = m_cachePos;

		if(IsScroll)
		{
			m_myDraggablePanel.verticalScrollBar.alpha = 1f;
		}
		else
		{
			m_myDraggablePanel.verticalScrollBar.alpha = 0f;
		}
	}

	public bool IsScroll
	{
		// In NGUI, `clipRange.w` is the clip height. Scrolling is needed only when the content is
		// taller than the visible area.
		get{ return m_myPanel.clipRange.w < RewardHeight; }
    }

    public float RewardHeight
    {
        get {  return REWARD_HEADER + ICON_SPACE + IconHeight; }
    }

    public float IconHeight
    {
        // Integer division counts the rows. With 5 icons: max(4,1)=4, 4/4=1, plus 1 gives 2 rows,
        // or 240. With 4 icons: 3/4=0, giving 1 row. With 9: 8/4=2, giving 3 rows. With 0 to 2
        // icons, max gives 1, so there is always at least one row of height.
        get {  return (Mathf.Max(m_icons.Count - 1, 1) / ICON_WIDTH_COUNT + 1) * ICON_DISTANCE; }
    }

    public bool IsDraw
    {
		get { return m_icons.Count + m_createRewardList.Count > 0; }
    }

	public bool IsCreate
	{
		get{ return m_createRewardList.Count > 0; }
	}

	public TreasureDropRewardType Category
	{
		get { return m_rewardType; }
	}

	public UIDraggablePanel DraggablePanel
	{
		get { return m_myDraggablePanel; }
	}

	public void OnUpdate()
	{
		if(!IsCreate){ return; }

		// Each call turns exactly one queued id into an icon, so N rewards take N calls.
		int reward = m_createRewardList[0];

		m_createRewardList.RemoveAt(0);

		// The prefab used is the first one whose serialized category equals this panel's type.
		TreasureDropRewardIcon iconPrefab = m_iconPrefabList.Find(
			(TreasureDropRewardIcon _icon) => _icon.IsValidCategory(m_rewardType));

		TreasureDropRewardIcon icon = ConversionNGUITools.AddChild(m_iconParentRoot.gameObject,iconPrefab.gameObject
			).GetComponent<TreasureDropRewardIcon>();

		icon.SetInfo(reward, m_cacheSendMsgTarget);

		icon.SetDraggablePanel(m_myDraggablePanel);

		m_icons.Add(icon);

		// This runs only on the call that empties the queue. Layout and collider collection happen
		// once per batch.
		if(!IsCreate)
		{
			RePositionIcons();

			BoxCollider[] colliders = GetComponentsInChildren<BoxCollider>();

			m_buttonColliders.Clear();

			foreach(BoxCollider collider in colliders)
			{
				m_buttonColliders.Add(collider);
			}
		}
	}

	private void RePositionIcons()
	{
		for(int i = 0; i < m_icons.Count; i++)
		{
			// x is centred on zero. The first column sits at -(3*60)=-180, then -60, 60 and 180.
			// Index 4 wraps back to -180, with y = 120 for the second row.
			float x = -((ICON_WIDTH_COUNT - 1) * (ICON_DISTANCE / 2f)) + i % ICON_WIDTH_COUNT * ICON_DISTANCE;

			float y = (i / ICON_WIDTH_COUNT) * ICON_DISTANCE;

			// y is negated so rows go downward. z of -1 places the icons in front of the
			// background.
			m_icons[i].transform.localPosition = new Vector3(x, -y, -1f);
		}

		Vector3 scale = m_iconBackGround.transform.localScale;

		scale.y = IconHeight;

		m_iconBackGround.transform.localScale = scale;
	}

	public void SetEnabled(bool isEnabled)
	{
		if(isEnabled)
		{
			OnEnabled();
		}
		else
		{
			OnDisabled();
		}

		// Colliders follow the same switch as the panel, so hidden panels take no taps.
		ButtonEnabled(isEnabled);
	}	
		
	private void OnEnabled()
	{
		m_myPanel.enabled = true;

		m_myDraggablePanel.enabled = true;
	}

	private void OnDisabled()
	{
		m_myPanel.enabled = false;

		m_myDraggablePanel.enabled = false;
	}

	private void ButtonEnabled(bool isEnabled)
	{
		foreach(BoxCollider collider in m_buttonColliders)
		{
			collider.enabled = isEnabled;
		}
	}
}
