/*
 * One campaign banner. Initialize must run first because every getter reads the stored contents
 * and IsSelect needs the collider it adds. SetEnable moves the banner between the active grid and
 * a cache root. The collider's enabled flag stands for selection, and each FixedUpdate fades the
 * texture and summary colour toward white when selected or grey otherwise. OnBanner passes the
 * banner to the HomeManager singleton when one exists.
 */
using UnityEngine;

public class HomeBanner : MonoBehaviour, IHomeBanner
{
	[SerializeField] private UITexture m_BannerTexture	= null;
	[SerializeField] private UILabel m_BannerSummary	= null;

	public Transform		ActiveRoot	{ get; protected set; }
	public Transform		CacheRoot	{ get; protected set; }

	public GameObject		EventTarget	{ get; protected set; }

	private CampaignBannerData.Contents BannerData { get; set; }

	private static readonly Color COLOR_CENTER	= Color.white;
	private static readonly Color COLOR_OTHER	= new Color(0.5f, 0.5f, 0.5f, 1.0f);

	public void Initialize (Transform activeRoot, Transform cacheRoot, CampaignBannerData.Contents contents)
	{
		ActiveRoot				= activeRoot;
		CacheRoot				= cacheRoot;

		BannerData				= contents;

		m_BannerTexture.mainTexture	= contents.BannerTexture;
		m_BannerTexture.MakePixelPerfect();
		m_BannerSummary.text	= contents.Text;

		// Adds the collider that SetSelect and IsSelect read.
		NGUITools.AddWidgetCollider(gameObject);
	}

	public void Unload ()
	{
		if (m_BannerTexture.mainTexture != null)
			m_BannerTexture.mainTexture = null;
	}

	public void SetEvent (GameObject eventTarget)
	{
		EventTarget = eventTarget;
	}

	public bool IsValid (int nowUTC)
	{
		return BannerData.IsValid(nowUTC);
	}

	public void SetEnable (bool isEnable)
	{
		// Returns early when the banner is already under the right parent, so its position and
		// scale are reset only when it actually moves.
		if (transform.parent == (isEnable ? ActiveRoot : CacheRoot))
			return;

		transform.parent		= isEnable ? ActiveRoot : CacheRoot;
		transform.localPosition	= Vector3.zero;
		transform.localScale	= Vector3.one;
	}

	public void SetSelect (bool isSelect)
	{
		transform.GetComponent<Collider>().enabled = isSelect;
	}

	private bool IsSelect
	{
		get { return transform.GetComponent<Collider>().enabled; }
	}

	private void OnBanner()
	{
		HomeManager home = CYSAREX.Singleton<HomeManager>.Instance;
		if (home == null)
			return;

		home.OnBanner(this);
	}

	public void FixedUpdate ()
	{
		// Moves 20% of the way each step, for example grey 0.5 becomes 0.6 and then 0.68 toward
		// white 1.0.
		Color col = Color.Lerp(m_BannerTexture.color, IsSelect ? COLOR_CENTER : COLOR_OTHER, 0.2f);
		m_BannerTexture.color = col;
		m_BannerSummary.color = col;
	}

	public BannerTransitMode GetTransit ()
	{
		return BannerData.EventId;
	}

	public string GetLink ()
	{
		return BannerData.Info;
	}

	public string GetTitle ()
	{
		return BannerData.Text;
	}

	public string GetSummary ()
	{
		return BannerData.Summary;
	}

	public string GetStoreURL ()
	{
		return BannerData.StoreUrl;
	}

	public Texture2D GetBanner()
	{
		return BannerData.BannerTexture;
	}
}
