/*
 * Five-row state machine that animates aura LP gains for a party. SetInfo makes sure the rows and
 * title exist: the Create state builds one row per Update. It then prepares clamped per-member
 * gains and waits. Play copies the gains and opens the window, then the title, then enters Play,
 * where each frame drips LP into the rows. Skip applies what is left at once. HighLight flashes
 * the rows until all finish and then reaches End. OnPressEnter skips from Play or closes from End.
 * Closing clears the row effects and runs the Play callback.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class LimitedAuraDialog : MonoBehaviour
{
	/// <summary>
	/// Member, gain and row lists are all indexed or padded up to this count.
	/// </summary>
	static readonly int MEMBER_COUNT = 5;
	/// <summary>
	/// Each frame's step is the initial gain divided by this. For example, 300 LP moves 5 per frame
	/// and finishes in 60 frames.
	/// </summary>
	static readonly int EFFECT_FRAME_TIME = 60;

	/// <summary>
	/// sI杀萍
	/// </summary>
	enum Stat
	{
		None,
		/// <summary>
		/// O定欷献魉
		/// </summary>
		Create,
		Wait,
		/// <summary>
		/// ウィンドウ_氓
		/// </summary>
		OpenWindow,
		/// <summary>
		/// タイトル_氓
		/// </summary>
		OpenTitle,
		/// <summary>
		/// ポップEffect_氓
		/// </summary>
		StartEffect,
		/// <summary>
		/// 绀_始
		/// </summary>
		Play,
		/// <summary>
		/// スキップ
		/// </summary>
		Skip,
		/// <summary>
		/// ハイライト
		/// </summary>
		HighLight,
		/// <summary>
		/// 绀_诮K
		/// </summary>
		End,
		CloseWindow,
	}


	/// <summary>
	/// cl磅汀
	/// </summary>
	[SerializeField]
	private Tween m_window;

	[SerializeField]
	private Tween m_titleTween;

	/// <summary>
	/// スクロ`ル
	/// </summary>
	[SerializeField]
	private UIGrid m_grid;
	/// <summary>
	/// 示用prefab
	/// </summary>
	[SerializeField]
	private GameObject m_infoPrefab;
	/// <summary>
	/// 示用rootオブジェクト
	/// </summary>
	[SerializeField]
	private Transform m_infoRoot;

	[SerializeField]
	private List<LimitedAuraResultUnitInfo> m_infoList = new List<LimitedAuraResultUnitInfo>();

	/// <summary>
	/// ボタンのコライダ`.
	/// </summary>
	[SerializeField]
	private BoxCollider m_okButtonCollider;

	private Stat m_stat;

	/// <summary>
	/// スキップ
	/// </summary>
	private System.Action m_callback;
	/// <summary>
	/// 绀Eね计
	/// </summary>
	private float m_seWaitFrame;


	/// <summary>
	/// 前回z色した初期LPt
	/// </summary>
	private List<int> m_cacheLP = new List<int>();
	/// <summary>
	/// LpタbのLP_情
	/// </summary>
	private List<MemberInfo> m_getLPUnitList=new List<MemberInfo>();
	/// <summary>
	/// LPタbの「+ ?」情
	/// </summary>
	private List<int> m_getLpList = new List<int>();

	/// <summary>
	/// タイトル偿绀应耍剂lO定欷蟆
	/// </summary>
	private Tween m_titleSpriteTween;

	System.Action m_createCallback;

	
	public Tween MyWindow
	{
		get { return m_window; }
	}

	/// <summary>
	/// The tween-in callback clears itself and moves on to OpenTitle, which in turn leads to Play.
	/// </summary>
	public void OpenWindow()
	{
		m_window.isOn = true;
		m_window.gameObject.SetActive(true);
		m_window.callWhenTweenIn = OnOpenWindow;
	}

	private void OnOpenWindow()
	{
		m_window.callWhenTweenIn = null;
		ChangeStat(Stat.OpenTitle);
	}

	public void OpenTitle()
	{
		m_titleSpriteTween.isOn = true;
		m_titleSpriteTween.callWhenTweenIn = OnOpenTitle;
	}

	private void OnOpenTitle()
	{
		m_titleSpriteTween.callWhenTweenIn = null;
		ChangeStat(Stat.Play);
	}


	public void CloseWindow()
	{
		m_window.isOn = false;
		m_window.callWhenTweenOut = OnCloseWindow;
	}

	/// <summary>
	/// Rows are cleaned and the callback is run and cleared before the state returns to None.
	/// </summary>
	private void OnCloseWindow()
	{
		m_window.gameObject.SetActive(false);

		foreach (var info in m_infoList)
		{
			info.Clean();
		}

		m_window.callWhenTweenOut = null;

		// 绀Y了
		if (null != m_callback)
		{
			m_callback();
			m_callback = null;
		}
		
		// タ`ンをザ蟑Xする
		ChangeStat(Stat.None);
	}




	/// <summary>
	/// When rows or the title are missing, the data is applied only after Update has built them,
	/// through the create callback.
	/// </summary>
	public void SetInfo(List<MemberInfo> unitInfoList, List<int> getLps, Action callback)
	{
		if ((m_infoList.Count < MEMBER_COUNT) ||
		    (null == m_titleSpriteTween))
		{
			CreateInfoList(
				()=>
				{
					SetInfoData(unitInfoList,getLps,callback);
				});
		}
		else
		{
			SetInfoData(unitInfoList,getLps, callback);
		}
	}

	private void CreateInfoList(System.Action callback)
	{
		ChangeStat(Stat.Create);
		m_createCallback = callback;
	}

	private void SetInfoData(List<MemberInfo> unitInfoList, List<int> getLps, Action callback)
	{
		// go must be set here before any level-up sound plays, since PlayLevelUpSe reads it.
		go = GlobalObject.instance;
		// m_cacheLP refers to the same list as getLps, so the padding and clamping below also
		// change it.
		m_cacheLP = getLps;

		m_getLPUnitList = new List<MemberInfo>();
		bool flag = false;
		// When no gain is positive, the dialog goes straight to End and runs the callback without
		// setting up any rows.
		foreach (var value in getLps)
		{
			if (0 >= value)
			{
				continue;
			}
			flag = true;
			break;
		}

		if (!flag)
		{
			// LPをもらっていないのでO定をしない
			ChangeStat(Stat.End);
			if (null != callback)
			{
				callback();
			}
			return;
		}

		// Missing members are padded with null; SetMember(null) hides that row.
		for (int index = 0; index < MEMBER_COUNT; ++index)
		{
			if (unitInfoList.Count <= index)
			{
				m_getLPUnitList.Add(null);
				continue;
			}
			m_getLPUnitList.Add(unitInfoList[index]);
		}

		for (int index = 0; index < MEMBER_COUNT; ++index)
		{
			m_infoList[index].SetMember(m_getLPUnitList[index]);
		}

		// MEMBER_COUNTの究`分はもらうLPをO定するoがな
		for (int index = 0; index < MEMBER_COUNT; ++index)
		{
			// 突ebしたのでO定がない
			if (getLps.Count <= index)
			{
				// Short gain lists are padded with zero so every row index exists.
				getLps.Add(0);
				continue;
			}
			// キャラ绞しなかったので、もらったLPはいらない.
			if (null == m_getLPUnitList[index])
			{
				getLps[index] = 0;
				continue;
			}

			// もしも保持に定型と亥K定型のカRがOか冤欷皮い毪
			// IsLimitedAuraEnabledで_Jする
			var unit = go.GetDoubleCharacterUnit(m_getLPUnitList[index]);
			if (!unit.IsLimitedAuraEnabled)
			{
				// G定型や未使用キャラなど使愎のないキャラ
				getLps[index] = 0;
				continue;
			}


			// そのキャラ软丧蚴褂恧趣よ蜷K了カRのLPをacしない
			// そのキャラクタ`がこのダイアログの绀ioみ
			int alid;

			// The battle aura is preferred; the arena id is used only when the battle id is zero
			// or below.
			alid = (0 >= unit.limitedAuraIdBattle) ? unit.limitedAuraIdArena : unit.limitedAuraIdBattle;

			int level, before;
			// The level is checked as if the gain had already been added. When that reaches the
			// max level, the gain is clamped by before minus the member's current LP.
			go.GetCurrentLimitedAura(alid, m_getLPUnitList[index].lpt + getLps[index], out level, out before);
			int max = go.GetLimitedAuraMaxLevel(alid);
			if (max == level)
			{
				// MAXカRなら绀Ｏ去趣
				// z色したLAのLP - 前回のキャラのLPがそのカRでような剑恳单蝎L
				getLps[index] = Mathf.Clamp(getLps[index], 0, before - m_getLPUnitList[index].lpt);
			}
		}

		m_seWaitFrame = 0;

		ChangeStat(Stat.Wait);
		if (null != callback)
		{
			callback();
		}
	}

	public bool IsWait
	{
		get { return (m_stat == Stat.Wait);}
	}

	/// <summary>
	/// LPuずawaitする。呼び出せない鄈胜いH
	///			呼び出せなかったr、callbackは呼ばれる
	/// </summary>
	/// <param name="callback">IKrのコ`ルバック。呼び出せなかったrもコ`ルバックする</param>
	public void Play(System.Action callback = null)
	{
		// When not in Wait, the callback runs at once and nothing plays.
		if (false == IsWait)
		{
			if (null != callback)	callback();
			return;
		}

		// m_getLpList holds the LP still to add, and m_cacheLP keeps the totals used for the
		// per-frame step.
		m_getLpList = new List<int>();
		for (int index = 0; index < MEMBER_COUNT; ++index)
		{
			// 突eっているのは初期LP.
			if (m_cacheLP.Count <= index)
			{
				m_getLpList.Add(0);
				continue;
			}
			m_getLpList.Add(m_cacheLP[index]);
		}
		m_callback = callback;
		ChangeStat(Stat.OpenWindow);
	}

	public bool IsPlaying
	{
		get { return (m_stat == Stat.Play); }
	}

	void Update()
	{
		switch (m_stat)
		{
			case Stat.Create:
				if (null == m_titleSpriteTween)
				{
					// タイトル_氓啤E去虺
					var titleObj = ConversionNGUITools.AddChild(m_window.gameObject, m_titleTween.gameObject);
					titleObj.name = "1 TitleRoot";
					titleObj.SetLayerRecursively(m_window.gameObject.layer);
					m_titleSpriteTween = titleObj.GetComponent<Tween>();
				}
			
				// One row is added per frame until five exist. Then the grid is laid out and the
				// create callback runs; without one, the state goes to None.
				if( m_infoList.Count >= MEMBER_COUNT )
				{
					m_grid.enabled = true;
					m_grid.Reposition();
					if (null != m_createCallback)
					{
						m_createCallback();
					}
					else
					{
						// 绀ヽークリア
						ChangeStat(Stat.None);
					}
				}
				else
				{
					var infoObj = ConversionNGUITools.AddChild(m_infoRoot.gameObject,m_infoPrefab);
					infoObj.name = "UnitInfo_" + m_infoList.Count;
					infoObj.SetLayerRecursively(m_infoRoot.gameObject.layer);
					m_infoList.Add(infoObj.GetComponent<LimitedAuraResultUnitInfo>());
				}
				break;
			case Stat.Play:
				{
					for (int index = 0; index < MEMBER_COUNT ; ++index)
					{
						if (0 >= m_getLpList[index])
						{
							continue;
						}
						// For example, a total of 130 gives 130/60 = 2 per frame, capped by what
						// is left.
						int value = Mathf.Max(m_cacheLP[index] / EFFECT_FRAME_TIME, 1);
						value = Mathf.Min(m_getLpList[index], value);
						m_getLpList[index] -= value;
						if (m_infoList[index].AddGetExpValue(value))
						{
							PlayLevelUpSe();
						}
					}
					// When no row has LP left, the rows move on to HighLight.
					bool flag = true;
					foreach (var value in m_getLpList)
					{
						if (0 >= value)
						{
							continue;
						}
						flag = false;
						break;
					}
					if (flag)
					{
						// z色Feへ
						ChangeStat(Stat.HighLight);
					}
				}
				break;
			case Stat.Skip:
				{
					for (int index = 0; index < MEMBER_COUNT ; ++index)
					{
						if (0 >= m_getLpList[index])
						{
							continue;
						}
						// Skip adds each row's whole remainder in one call.
						if (m_infoList[index].AddGetExpValue(m_getLpList[index]))
						{
							PlayLevelUpSe();
						}
						m_getLpList[index] = 0;
					}
					ChangeStat(Stat.HighLight);
				}
				break;
			case Stat.HighLight:
				{
					// HighLight ends only when every row's UpdateHighLight returns true.
					bool flag = true;
					foreach (var info in m_infoList)
					{
						if (info.UpdateHighLight()) continue;
						flag = false;
					}
					if (flag)
					{
						// z色K了
						ChangeStat(Stat.End);
					}
				}
				break;
			default:
				break;
		}


		// The sound wait counts down by Time.deltaTime each frame.
		if (0f < m_seWaitFrame)
		{
			m_seWaitFrame -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Entering OpenWindow or OpenTitle starts that tween, and entering HighLight resets every
	/// row's highlight. The OK collider is enabled only in End and Play.
	/// </summary>
	private void ChangeStat(Stat stat)
	{
		m_stat = stat;
		switch (m_stat)
		{
		case Stat.OpenWindow:
			OpenWindow();
			break;
		case Stat.OpenTitle:
			OpenTitle();
			break;
		case Stat.StartEffect:
			break;
		case Stat.Play:
			break;
		case Stat.HighLight:
			foreach (var info in m_infoList)
			{
				info.InitHighLight();
			}
			break;
		case Stat.End:
			break;
		default:
			break;
		}
		EnableButton((m_stat == Stat.End || m_stat == Stat.Play));
	}

	/// <summary>
	/// Aボタン欶i渭陀
	/// なるべくOn/OffCBに任せよう
	/// i碓
	/// i( Play )=>スキップ( 蕙影させる )
	/// i(  End )=>cl( 橄 )
	/// </summary>
	public void OnPressEnter()
	{
		switch (m_stat)
		{
			case Stat.End:
				// スクロ`ルR止反恰
				CloseWindow();
				ChangeStat(Stat.CloseWindow);
				break;
			case Stat.Play:
				// 蕙影绀は中断
				ChangeStat(Stat.Skip);
				break;
		}
	}


	private void EnableButton(bool isEnabled)
	{
		m_okButtonCollider.enabled = isEnabled;
	}

	public bool IsEnd
	{
		get { return (m_stat == Stat.End); }
	}


	private GlobalObject go = null;
	private void PlayLevelUpSe()
	{
		// While the previous sound's wait is running, further level-ups play no sound, so rows
		// leveling in the same frame give one sound.
		if(m_seWaitFrame>0) return;

		m_seWaitFrame = go.SeLength("level_up");
		go.PlaySe("level_up");
	}
}
