/*
 * Shows the player's floor or ranking with a title, a sprite number and a unit label. The content
 * is chosen by reward type through a dictionary of update actions filled in Initialize. Set only
 * updates the content; Show turns the tween on only for the Ranking type, and Hide turns it off.
 */
using static HomeCRL;
using System.Collections.Generic;
using UnityEngine;

public class ArenaRewardYourInfoPanel : MonoBehaviour
{
	// フィールド変数
	[SerializeField]
	private ArenaSpriteNumber m_SpriteNo;
	[SerializeField]
	private Tween m_Tween;
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_UnitLabel;
	private Dictionary<ArenaRewardType, System.Action> m_EventFunc = new Dictionary<ArenaRewardType, System.Action>();

	// アクセサ
	public void Initialize()
	{
		m_EventFunc.Add(ArenaRewardType.Floor, SetFloor);
		m_EventFunc.Add(ArenaRewardType.Ranking, SetRanking);
	}

	public void Set(ArenaRewardType type)
	{
		// Types with no registered action, such as Max, are ignored.
		if (!m_EventFunc.ContainsKey(type))
		{
			return;
		}

		m_EventFunc[type]();
	}

	// 表示判定
	public bool IsNeedShow(ArenaRewardType type)
	{
		return type == ArenaRewardType.Ranking;
	}

	// 表示指令
	public void Show(ArenaRewardType type)
	{
		m_Tween.isOn = IsNeedShow(type);
	}

	// 非表示指令
	public void Hide()
	{
		m_Tween.isOn = false;
	}

	// 階数更新
	private void SetFloor()
	{
		m_SpriteNo.number = Go.arenaFloor;
		m_TitleLabel.text = Go.homeStringList.GetString(HomeArenaEnum.Title_Floor);
		m_UnitLabel.text = Go.homeStringList.GetString(HomeArenaEnum.Mes_Floor_Unit);
	}

	// ランキング更新
	private void SetRanking()
	{
		m_TitleLabel.text = Go.homeStringList.GetString(HomeArenaEnum.Title_Rank);
		int yourRank = Go.FindArenaYourRank(Go.arenaIdRankingCurrent);
		// A rank of 0 or below is shown as -1, with the Title_NoJoin text in place of the rank
		// unit.
		if (yourRank > 0)
		{
			m_SpriteNo.number = yourRank;
			m_UnitLabel.text = Go.homeStringList.GetString(HomeArenaEnum.Mes_Rank_Unit);
		}
		else
		{
			m_SpriteNo.number = -1;
			m_UnitLabel.text = Go.homeStringList.GetString(HomeArenaEnum.Title_NoJoin);
		}
	}

	public GlobalObject Go
	{
		get
		{
			return GlobalObject.instance;
		}
	}
}
