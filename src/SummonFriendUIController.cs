/*
 * Friend-summon gauge button. It shows how many full gauges the summon points cover out of a
 * maximum, a bar for the partial gauge, and whether the button can be pressed.
 */
using UnityEngine;

public class SummonFriendUIController : MonoBehaviour
{
	[SerializeField]
	HBar m_HBar;
	[SerializeField]
	UISprite m_BgButtonSprite;
	[SerializeField]
	UILabel m_NumberLabel;
	[SerializeField]
	BoxCollider m_ButtonCollider;


	/// <summary>
	/// Starts at -1 so the first SetPoint never matches and always draws.
	/// </summary>
	int m_SummonPoint = -1;
	int m_GaugePoint = 1000;
	int m_MaxCount = 3;

	
	public void Initialize( int gaugePoint, int maxCount )
	{
		gameObject.SetActive(true);

		SetMaxCount( maxCount );
		SetGaugePoint( gaugePoint );
	}

	void SetGaugePoint( int gaugePoint )
	{
		// Floored at 1 so UpdateGauge never divides by zero.
		m_GaugePoint = Mathf.Max( 1, gaugePoint );
	}

	void SetMaxCount( int maxCount )
	{
		m_MaxCount = Mathf.Max( 1, maxCount );
	}

	public void SetPoint( int setPoint, bool isUse )
	{
		// Skips redraws when neither the points nor the button state would change.
		if( m_SummonPoint == setPoint && IsEnableButton == isUse ) return;
		m_SummonPoint = setPoint;
		UpdateGauge();
		UpdateColor( isUse );
	}

	void UpdateGauge()
	{
		// With gauge 1000 and max 3: 2500 points gives "2 / 3" and a half bar. 3000 points gives
		// "3 / 3" and a full bar.
		int currentCount = Mathf.FloorToInt( m_SummonPoint / (float)m_GaugePoint );
		m_NumberLabel.text = string.Format("{0} / {1}", currentCount, m_MaxCount );
		if( currentCount == m_MaxCount )
		{
			m_HBar.value = 1;
			return;
		}

		int gaugePoint = m_SummonPoint - ( currentCount * m_GaugePoint );
		m_HBar.value = ((float)gaugePoint / m_GaugePoint);
	}

	void UpdateColor( bool isUse )
	{
		m_ButtonCollider.enabled = isUse;

		m_BgButtonSprite.color = isUse ? Color.white : Color.gray;
		m_NumberLabel.color = isUse ? Color.yellow : ( Color.yellow * 0.8f );
	}

	#region Property
	/// <summary>友情ポイント</summary>
	public int SummonFriendPoint
	{
		get{ return m_SummonPoint; }
	}
	/// <summary>ボタン利用可能か</summary>
	bool IsEnableButton
	{
		get{ return m_ButtonCollider.enabled; }
	}
	/// <summary>利用中</summary>
	public bool IsUse
	{
		// True once at least one full gauge's worth of points is held.
		get{ return m_SummonPoint >= m_GaugePoint; }
	}

	/// <summary>最大ゲージ</summary>
	int MaxPoint
	{
		get{ return m_GaugePoint * m_MaxCount; }
	}
	#endregion
}
