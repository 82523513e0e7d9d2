/*
 * Extends the limited-aura plate so it can preview points gained from a mix. OnSetInfo caches the
 * aura and point values, and SetResult later draws an after bar whose width shows where the gained
 * points land.
 */
using UnityEngine;

public class LimitPlateMixDetail : LimitPlateDetail 
{
	[SerializeField] private UISprite m_afterBar = null;
	[SerializeField] private TweenAlpha m_afterBarEffect = null;
	[SerializeField] private UILabel m_getLPLabel = null;

	private LimitedAura m_cacheLa = null;
	private int m_cacheLpt = 0;
	private int m_cacheBeforePoint = 0;
	private Vector3 m_cacheAfterBarScale = Vector3.zero;

	#region Override Methods
	protected override void OnSetInfo (LimitedAura la, int level, int lpt, int before)
	{
		m_cacheLa = la;
		m_cacheLpt = lpt;
		m_cacheBeforePoint = before;

		// The bar's design-time scale is captured once, on the first call, so later calls scale
		// from the full width rather than a shrunken one.
		if ( m_cacheAfterBarScale == Vector3.zero )
			m_cacheAfterBarScale = m_afterBar.transform.localScale;
	}

	#endregion

	public void SetResult( int getLPPoint )
	{
		if ( m_cacheLa == null || gameObject.activeSelf == false )
			return;

		m_getLPLabel.text = string.Format("{0,0:N0}", getLPPoint);

		if ( getLPPoint <= 0 )
		{
			SetLPGetEffect( false );
			return;
		}

		// Fraction of the way from the before threshold to the aura's point; for example, lpt 30,
		// gain 40, before 20 and point 120 give 50/100 = 0.5.
		float rate = Mathf.Clamp01( (float)( m_cacheLpt + getLPPoint - m_cacheBeforePoint) / (float)( m_cacheLa.point - m_cacheBeforePoint) );
		if ( m_cacheAfterBarScale.x * rate < 0.01f )
		{
			SetLPGetEffect( false );
		}
		else
		{
			SetLPGetEffect( true );
			m_afterBar.transform.localScale = new Vector3( m_cacheAfterBarScale.x * rate, m_cacheAfterBarScale.y, m_cacheAfterBarScale.z );
		}
	}

	private void SetLPGetEffect( bool isEnabled )
	{
		m_afterBar.enabled = isEnabled;
		m_afterBarEffect.enabled = isEnabled;
	}
}
