/*
 * Holds one home banner's event id, texture and display window. SetEvent fills these, and IsEnable
 * and the read-only properties read them back.
 */
using UnityEngine;

public class DataHomeBanner
{
	private int m_EventId;
	private Texture2D m_BannerTexture;
	
	private int m_StartDate;
	private int m_EndDate;

	private DataHomeBanner()
	{}
	
	public DataHomeBanner( Transform cacheRoot )
	{
    }

	private const string PREFIX_MARKER_SPRITE_NAME = "Marker";
	private const string SUFFIX_MARKER_DISABLE = "Empty";

	public Transform CacheRoot{ get; protected set; }
	public GameObject MarkerObject{ get; protected set; }
	public UISprite MarkerSprite{ get; protected set; }
	
	public void SetEvent(int eventId, Texture2D bannerTexture, int startDate, int endDate)
	{
		m_EventId = eventId;
		m_BannerTexture = bannerTexture;
		m_StartDate = startDate;
		m_EndDate = endDate;
	}

	public void SetButton()
	{
	}

	public void SetMarker(GameObject markerPrefab)
	{
	}

	public bool IsEnable(int nowUTC)
	{
		// The start is inclusive and the end exclusive: with a start of 100 and an end of 200, 100
		// is enabled and 200 is not.
		return (nowUTC >= m_StartDate && nowUTC < m_EndDate)? true : false;
	}

	public Texture2D BannerTexture
	{
		get { return m_BannerTexture; }
	}

	public int EventId
	{
		get { return m_EventId; }
	}
}
