/*
 * Builds a HomeBanner for each campaign entry and parks it under the cache root. On show, it keeps
 * only banners valid at the current time, resets the grid, centres the first one and slides in. A
 * phase machine advances to the next banner after five seconds in Keep and switches to Touching
 * when the drag panel has momentum. The centering callbacks record which banner is centred and
 * return the phase to Keep. Hiding slides the strip down and then deactivates it.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class HomeBannerManager : MonoBehaviour
{
	[SerializeField] private Transform m_CacheRoot			= null;
	[SerializeField] private UIGrid m_GridRoot				= null;
	[SerializeField] private GameObject m_BannerPrefab		= null;
	[SerializeField] private HomeBannerCentering m_CenterCalc	= null;
	[SerializeField] private UIDraggablePanel m_DraggablePanel = null;

	private const float	TIME_ALPHA_FADE		= 0.7f;
	private const float	TIME_KEEP_DIPLAY	= 5.0f;

	private Phase m_Phase;
	private int m_BannerIndex;

	private List<HomeBanner> m_ActiveBannerList	= new List<HomeBanner>();
	private HomeBanner[] m_BannerList			= null;

	private CYSAREX.InternalTimer m_InternalTimer;

	private void Awake ()
	{
		m_CenterCalc.OnChange		= OnChangeBanner;
		m_CenterCalc.OnFinished		= OnFinishBanner;
	}

	private void Unload ()
	{
		if (m_BannerList == null)
			return;

		for (int i = 0; i < m_BannerList.Length; ++i)
		{
			m_BannerList[i].Unload();
			Destroy(m_BannerList[i].gameObject);
		}
		m_BannerList = null;
	}

	public void SetBannerTextures(List<CampaignBannerData.Contents> bannerList)
	{
		// Destroys any earlier banners first. An empty list leaves no banners, so IsExistBanner
		// returns false.
		Unload();

		int length = bannerList.Count;
		if (length == 0)
			return;

		m_BannerList			= new HomeBanner[length];

		gameObject.SetActive(true);
		m_CacheRoot.gameObject.SetActive(true);

		for (int i = 0; i < length; ++i)
		{
			this[i]				= m_BannerPrefab.Instantiate<HomeBanner>(m_CacheRoot);
			this[i].name		= i.ToString();
			this[i].Initialize(m_GridRoot.transform, m_CacheRoot, bannerList[i]);
		}

		// Both objects are deactivated after building, so the strip stays hidden until OnShow.
		gameObject.SetActive(false);
		m_CacheRoot.gameObject.SetActive(false);
	}

	private void Initialize ()
	{
		if (!IsExistBanner())
			return;

		UpdateBanner();

		if (!IsExistEnableBanner())
			return;

		ResetBanner();
		// Activated only when at least one banner is valid at the current time.
		gameObject.SetActive(true);
		TweenIn();
	}

	public void OnShow ()
	{
		Initialize();
	}

	public void OnHide()
	{
		if (!gameObject.activeSelf)
			return;

		TweenOut();
	}

	private enum Phase
	{
		None,
		Keep,
		Move,
		Touching,
	}

	private HomeBanner this[int indexer]
	{
		get { return m_BannerList[indexer]; }
		set { m_BannerList[indexer] = value; }
	}

	private void Update ()
	{
		if (m_Phase == Phase.None)
			return;

		// The timer advances only while a phase is running, so Phase.None also freezes timing.
		m_InternalTimer.Update();

		switch (m_Phase)
		{
			case Phase.Keep:		UpdateKeep();		break;
			case Phase.Move:		UpdateMove();		break;
			case Phase.Touching:	UpdateTouching();	break;
		}
	}

	private void UpdateKeep ()
	{
		if (m_DraggablePanel.currentMomentum != Vector3.zero)
		{
			ChangePhase(Phase.Touching);
			return;
		}

		// Moves to the next banner once five seconds have passed since the last phase change.
		if (m_InternalTimer.GetRateTime(TIME_KEEP_DIPLAY) >= 1.0f)
		{
			SetMove(GetNextIndex());
		}
	}

	private void SetMove (int nextId)
	{
		ChangePhase(Phase.Move);
		m_CenterCalc.SetCenteredObject(m_ActiveBannerList[nextId].transform);
	}

	private void UpdateMove ()
	{
	}

	private void UpdateTouching ()
	{
	}

	private void ResetBanner ()
	{
		m_GridRoot.Reposition();
		m_DraggablePanel.ResetPosition();
		m_BannerIndex = 0;
		m_CenterCalc.SetCenteredObject(m_ActiveBannerList[0].transform, true);
		// A single banner has nothing to rotate to, so the phase stays None.
		ChangePhase(m_ActiveBannerList.Count == 1 ? Phase.None : Phase.Keep);
	}

	private void UpdateBanner ()
	{
		int nowUTC = TimeUtil.GetNowTime();

		m_ActiveBannerList.Clear();
		int length = m_BannerList.Length;
		for (int i = 0; i < length; ++i)
		{
			if (this[i].IsValid(nowUTC))
			{
				this[i].SetEnable(true);
				m_ActiveBannerList.Add(this[i]);
			}
			else
			{
				this[i].SetEnable(false);
			}
		}
	}

	private void TweenIn ()
	{
		TweenPosition tween = TweenPosition.Begin(gameObject, 0.2f, Vector3.zero);
		tween.delay = 0.0f;
	}

	private void OnTweenIn ()
	{
	}

	private void TweenOut ()
	{
		// Slides down 240 over 0.2 s, and OnTweenOut deactivates the object when the slide
		// finishes.
		TweenPosition tween = TweenPosition.Begin(gameObject, 0.2f, new Vector3(0.0f, -240.0f));
		tween.delay						= 0.0f;
		tween.eventReceiver				= gameObject;
		tween.callWhenFinished			= "OnTweenOut";
	}

	private void OnTweenOut ()
	{
		gameObject.SetActive(false);
	}

	public bool IsExistBanner ()
	{
		if (m_BannerList == null)
			return false;

		UpdateBanner();
		return IsExistEnableBanner();
	}

	private void ChangePhase (Phase phase)
	{
		m_Phase = phase;
		// Resetting here makes each Keep period count from the moment it starts.
		m_InternalTimer.Reset();
	}

	private void OnChangeBanner (GameObject gobj)
	{
		foreach (HomeBanner banner in m_ActiveBannerList)
			banner.SetSelect(banner.gameObject == gobj);
	}

	private void OnFinishBanner ()
	{
		// Centering has finished, so the index follows whichever banner ended up centred,
		// including one dragged into place.
		SetBannerIndex(m_CenterCalc.CenteredObject);
		ChangePhase(Phase.Keep);
	}

	private void SetBannerIndex(GameObject gobj)
	{
		// When the object is not among the active banners, the index stays unchanged.
		for (int i = 0; i < m_ActiveBannerList.Count; ++i)
			if (m_ActiveBannerList[i].gameObject == gobj)
			{
				SetBannerIndex(i);
				return;
			}
	}

	private void SetBannerIndex (int bannerIndex)
	{
		m_BannerIndex = bannerIndex;
	}

	private int GetNextIndex ()
	{
		// Wraps around, for example with three banners index 2 goes to 0.
		return (m_BannerIndex + 1) % m_ActiveBannerList.Count;
	}
}
