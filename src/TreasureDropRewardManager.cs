/*
 * Drives the treasure drop reward page. On the first `SetInfo` it builds three filter icons and
 * three reward panels, one per category. Each `SetInfo` shows the loading dialog and enters
 * `Creating`, and when the dungeon id changes it hands each panel its share of the rewards. While
 * in `Creating`, `Update` steps every panel's icon creation. Once none has ids left and the header
 * tween is idle, it shows only the panel matching `m_filter`, binds the scroll, starts the main
 * tween, hides the dialog and moves to `Draw`. Filter presses change `m_filter` and re-show the
 * panels.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class TreasureDropRewardManager : MonoBehaviour
{
	public enum State
	{
		None,
		Creating,
		Draw,
	}

	[SerializeField]
	private Tween m_mainTween = null;

	[SerializeField]
	private Tween m_headerTween = null;

	[SerializeField]
	private Transform m_filterIconRoot = null;

	[SerializeField]
	private TreasureDRFilterIcon m_filterIconPrefab = null;

	[SerializeField]
	private Transform m_rewardRoot = null;

	[SerializeField]
	private TreasureDropReward m_rewardPrefab = null;

	[SerializeField]
	private BoxCollider m_scrollCollider = null;

	[SerializeField]
	private UIDragPanelContents m_scrollPanelContents = null;

	[SerializeField]
	private UIScrollBar m_scrollBar = null;

	private List<TreasureDRFilterIcon> m_filterIconList = new List<TreasureDRFilterIcon>();

	private List<TreasureDropReward> m_rewardList = new List<TreasureDropReward>();

	private State m_nowState = State.None;

	/// <summary>
	/// Starts at -2 so the first `SetInfo` loads rewards unless it is passed -2.
	/// </summary>
	private int m_nowDungeonId = -2;

	/// <summary>
	/// Holds one category's int value. `InitFilterIcon` tests it as a bitmask, while
	/// `InitScrollBar` needs an exact match.
	/// </summary>
	private int m_filter = 1;

	private bool m_isInit = false;

	private HomeManagerTreasureHunter _HMTreasureHunter = null;
	public HomeManagerTreasureHunter HMTreasureHunter
	{
		get
		{
			if(_HMTreasureHunter == null)
			{
				_HMTreasureHunter = CYSAREX.Singleton<HomeManagerTreasureHunter>.Instance;
			}
			return _HMTreasureHunter;
		}
	}

	public void Create()
	{
		CreateFilterIcons();

		CreateReward();

		m_isInit = true;
	}

	private void CreateFilterIcons()
	{
		TreasureDRFilterIcon other = ConversionNGUITools.AddChild(m_filterIconRoot.gameObject, m_filterIconPrefab.gameObject
			).GetComponent<TreasureDRFilterIcon>();
		other.SetInfo(TreasureDropRewardType.Other, this);
		m_filterIconList.Add(other);

		TreasureDRFilterIcon auraBook = ConversionNGUITools.AddChild(m_filterIconRoot.gameObject, m_filterIconPrefab.gameObject
			).GetComponent<TreasureDRFilterIcon>();
		auraBook.SetInfo(TreasureDropRewardType.AuraBook, this);
		m_filterIconList.Add(auraBook);

		TreasureDRFilterIcon chara = ConversionNGUITools.AddChild(m_filterIconRoot.gameObject, m_filterIconPrefab.gameObject
			).GetComponent<TreasureDRFilterIcon>();
		chara.SetInfo(TreasureDropRewardType.Character, this);
		m_filterIconList.Add(chara);

		for(int i = 0; i < m_filterIconList.Count; i++)
		{
			// Icons run right to left in creation order: `Other` at 0, `AuraBook` at
			// -`ICON_DISTANCE`, `Character` at -2 × `ICON_DISTANCE`.
			m_filterIconList[i].transform.localPosition = new Vector3(i * -TreasureDRFilterIcon.ICON_DISTANCE, 0f, -5f);
		}
	}

	private void CreateReward()
	{
		TreasureDropReward chara = ConversionNGUITools.AddChild(m_rewardRoot.gameObject, m_rewardPrefab.gameObject
			).GetComponent<TreasureDropReward>();
		chara.SetInfo(TreasureDropRewardType.Character, HMTreasureHunter, m_scrollBar);
		m_rewardList.Add(chara);

		TreasureDropReward auraBook = ConversionNGUITools.AddChild(m_rewardRoot.gameObject, m_rewardPrefab.gameObject
			).GetComponent<TreasureDropReward>();
		auraBook.SetInfo(TreasureDropRewardType.AuraBook, HMTreasureHunter, m_scrollBar);
		m_rewardList.Add(auraBook);
		
		TreasureDropReward other = ConversionNGUITools.AddChild(m_rewardRoot.gameObject, m_rewardPrefab.gameObject
			).GetComponent<TreasureDropReward>();
		other.SetInfo(TreasureDropRewardType.Other, HMTreasureHunter, m_scrollBar);
		m_rewardList.Add(other);
	}

	private void Update()
	{
		if(m_nowState != State.Creating){ return; }

		bool isCreate = false;

		// Every panel advances one icon per frame, so the panels fill side by side. Any panel with
		// ids still queued keeps the page in `Creating`.
		foreach(TreasureDropReward reward in m_rewardList)
		{
			reward.OnUpdate();

			if(!reward.IsCreate){ continue; }

			isCreate = true;
		}

		// Showing also waits for the header tween, so the panels appear only after it stops.
		if(isCreate || m_headerTween.IsActive){ return; }

		InitScrollBar();

		m_mainTween.isOn = true;

		m_nowState = State.Draw;

		CYSAREX.Singleton<HomeManager>.Instance.sceneLoadingDialog.Disabled();
	}

	public void SetInfo(int dungeonId, List<int> rewards)
	{
		if(!m_isInit)
		{
			Create();
		}

		InitFilterIcon();

		m_mainTween.isOn = false;

		m_nowState = State.Creating;

		CYSAREX.Singleton<HomeManager>.Instance.sceneLoadingDialog.Enabled();

		// For the same dungeon the panels keep their icons. With nothing queued, the next `Update`
		// goes straight to showing them.
		if(m_nowDungeonId == dungeonId){ return; }

		m_nowDungeonId = dungeonId;

		SetReward(rewards);
    }

	private void InitFilterIcon()
	{
		foreach(TreasureDRFilterIcon icon in m_filterIconList)
		{
			int type = (int)icon.ButtonType;

			// An icon is enabled when all of its type bits are set in `m_filter`. With a
			// single-category filter, that is the icon whose value equals it.
			icon.SetEnabled((m_filter & type) == type);
		}
	}

	private void InitRewardPanel()
	{
		foreach(TreasureDropReward reward in m_rewardList)
		{
			reward.SetEnabled(false);
		}
	}

	private void SetReward(List<int> rewards)
	{
		foreach(TreasureDropReward reward in m_rewardList)
		{
			switch(reward.Category)
			{
			case TreasureDropRewardType.Character:
				reward.SetReward(CreateCharaReward(rewards));
				break;
			case TreasureDropRewardType.AuraBook:
				reward.SetReward(CreateAuraBookReward(rewards));
				break;
			default:
                // The `Other` panel keeps ids from 10000 through 19999; for example 10000 is kept
                // and 20000 is not.
                reward.SetReward(rewards.FindAll((int _reward) => _reward >= 10000 && _reward < 20000));
				break;
			}
		}
	}

	private void InitScrollBar()
	{
		// The shared drag contents are cleared first, so only the panel enabled below ends up
		// bound to the scroll.
		m_scrollPanelContents.draggablePanel = null;

		foreach(TreasureDropReward reward in m_rewardList)
		{
			// Only the panel whose category equals `m_filter` is enabled. It decides whether the
			// scroll collider is active and which panel the drag contents move.
			if((int)reward.Category != m_filter){ reward.SetEnabled(false); continue; }

			reward.SetEnabled(true);

			m_scrollCollider.enabled = reward.IsScroll;

			m_scrollPanelContents.draggablePanel = reward.DraggablePanel;
        }

		// Only the shown panel has its clip, position and scroll bar alpha reset.
		m_rewardList.Find(
			(TreasureDropReward _reward) => (int)_reward.Category == m_filter).InitScroll();


	}

	public void IsChangePage(bool isOn)
	{
		if(isOn){ return; }

		m_mainTween.isOn = false;
		
		// Panels are not disabled here. That is deferred until the header tween finishes tweening
		// out.
		m_headerTween.callWhenTweenOut = () => InitRewardPanel();

		CYSAREX.Singleton<HomeManager>.Instance.sceneLoadingDialog.Disabled();
	}

	private void OnPressTreasureDropRewardFilter(TreasureDRFilterIcon icon)
	{
		SetFilter(icon.ButtonType);

		// Going back to `Creating` makes the next `Update` run the show step again for the new
		// filter.
		m_nowState = State.Creating;

		InitScrollBar();
	}

	private void SetFilter(TreasureDropRewardType type)
	{
		m_filter = (int)type;

		InitFilterIcon();
	}
}
