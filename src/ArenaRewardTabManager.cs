/*
 * Keeps the Floor and Ranking tabs in a dictionary, selects one at a time and moves the shared
 * highlight to it. Initialize registers both tabs with this object as their event target and
 * selects Floor. InitStatus enables or disables the Ranking tab and resets the selection to Floor.
 * A tab press is passed to HomeManagerArena only when the selection actually changes.
 */
using static HomeCRL;
using System.Collections.Generic;
using UnityEngine;

public class ArenaRewardTabManager : MonoBehaviour
{
	public enum Status
	{
		None = 0,
		OnlyFloor,
		All,
	}

	// フィールド変数
	[SerializeField]
	private ArenaRewardTab m_FloorReward;

	[SerializeField]
	private ArenaRewardTab m_RankingReward;

	[SerializeField]
	private GameObject m_Hilight;

	private Status m_CurrentStatus;
	/// <summary>
	/// Starts at Max so the first SetTab(Floor) is not skipped as unchanged.
	/// </summary>
	private ArenaRewardType m_CurrentTab = ArenaRewardType.Max;
	private Dictionary<ArenaRewardType, ArenaRewardTab> m_TabGroup = new Dictionary<ArenaRewardType, ArenaRewardTab>();

	// パブリックメソッド
	public void Initialize()
	{
		Add(ArenaRewardType.Floor, m_FloorReward);
		Add(ArenaRewardType.Ranking, m_RankingReward);

		SetStatus(Status.None);
		ResetTab();
	}

	// アクセサ
	private void SetStatus(Status stat)
	{
		m_CurrentStatus = stat;
	}

	private bool IsStatus(Status stat)
	{
		return m_CurrentStatus == stat;
	}

	public void InitStatus(Status stat)
	{
		// Repeating the current status does nothing, not even a tab reset; None changes no tab
		// before the reset.
		if (IsStatus(stat))
		{
			return;
		}
		SetStatus(stat);

		switch (stat)
		{
			case Status.OnlyFloor:
				this[ArenaRewardType.Ranking].InitStatus(false);
				break;

			case Status.All:
				this[ArenaRewardType.Ranking].InitStatus(true);
				break;
		}

		ResetTab();
	}

	// プライベートメソッド
	private void Add(ArenaRewardType type, ArenaRewardTab tab)
	{
		tab.Initialize(this.gameObject, type);
		// Dictionary.Add throws on a duplicate type, so Initialize may run only once.
		m_TabGroup.Add(type, tab);
	}

	public void ResetTab()
	{
		SetTab(ArenaRewardType.Floor);
	}

	private bool SetTab(ArenaRewardType type)
	{
		if (m_CurrentTab == type)
		{
			return false;
		}
		m_CurrentTab = type;

		// 全部無効
		foreach (var tab in m_TabGroup.Values)
		{
			tab.Select(false);
		}

		// Every tab is deselected first, so exactly the chosen one ends up selected and holding
		// the highlight.
		this[m_CurrentTab].Select(true);
		this[m_CurrentTab].SetHilight(m_Hilight);
		return true;
	}

	// イベント
	private void OnPressTab(ArenaRewardType type)
	{
		if (SetTab(type))
		{
			CYSAREX.Singleton<HomeManagerArena>.Instance.OnPressRewardTab(type);
		}
	}

	// インデックス
	public ArenaRewardTab this[ArenaRewardType type]
	{
		get { return m_TabGroup[type]; }
	}
}
