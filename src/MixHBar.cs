/*
 * Adds an estimate bar to an HBar; setting EstimateValue clamps it to 0..1 and rescales the bar
 * from its initial width.
 */
using UnityEngine;

public class MixHBar : HBar 
{
	[SerializeField] private UISprite m_expEstimateBar =null;

	private Vector3 m_barScale;
	[SerializeField] private TweenColor m_barColorAnimation;

	private float m_estimateValue = 0;
	public float EstimateValue
	{
		get { 
			return m_estimateValue;
		}
		set { 
			m_estimateValue = value; 
			m_estimateValue = Mathf.Clamp01( m_estimateValue );
			ApplySprite();
		}
	}

	void ApplySprite()
	{
		if( m_expEstimateBar == null ) return;

		// The color tween runs only while the estimate exceeds the inherited value.
		m_barColorAnimation.enabled = EstimateValue > value;

		Vector3 scale = this.m_barScale;
		scale.x *= this.EstimateValue;
		m_expEstimateBar.gameObject.SetActive( scale.x >= 0.01f );
		m_expEstimateBar.transform.localScale = scale;
	}

	private void Awake()
	{
		if( m_expEstimateBar == null || m_barColorAnimation == null )	return;

		m_barScale = m_expEstimateBar.transform.localScale;
		// -1 clamps to 0, so the estimate bar starts hidden.
		EstimateValue = -1;
	}

	private void Update()
	{
		
	}
}
