/*
 * Drives the back button's look and clickability from one State value. Setting the state property
 * calls UpdateState, which tints every widget white or grey, switches the collider on or off, and
 * turns the tween on or off.
 */
using UnityEngine;

public class HomeBackButton : MonoBehaviour
{
	/// <summary>
	/// m_state starts as NotStart, the enum's first value. UpdateState has no case for it, so
	/// nothing visual changes while the button is in this state.
	/// </summary>
	public enum State
	{
		NotStart,		// 初期値。
		Enable,			// 有効
		Disable,		// 無効
		Top,			// 最初に開いた時。明らかに無効になっている
	}
	private const State stateOnAwake = State.Top;
	#region 変数
	private State m_state;
	#endregion 変数
	#region SerializeField
	[SerializeField]
	Tween	m_Tween;
	[SerializeField]
	UIWidget[] m_Widgets;
	readonly Color DisableColor = new Color(0.5f, 0.5f, 0.5f);
	#endregion SerializeField
	#region Get , Set
	public State state
	{
		get{ return m_state;}
		set
		{
			// Setting the same value returns early, so the widgets, collider and tween are only
			// touched when the state really changes.
			if( m_state == value)
			{
				return;
			}
			m_state = value;
			UpdateState();
		}
	}
	public bool isEnable
	{
		get{ return state == State.Enable;}
	}
	#endregion Get , Set
	
	// state が更新された時に見た目を更新する
	void UpdateState()
	{
		switch( state)
		{
		case State.Enable:
			SetColor(true);
			SetCollider(true);
			SetTween(true);
			break;
		case State.Disable:
			SetColor(false);
			SetCollider(false);
			SetTween(true);
			break;
		// Top differs from Disable only in also turning the tween off. Both grey the widgets to
		// DisableColor and disable the collider.
		case State.Top:
			SetColor(false);
			SetCollider(false);
			SetTween(false);
			break;
		}
	}
	
	// コピー元( HomeFooter.cs )
	void SetTween( bool isEnable )
	{
		if( m_Tween.isOn == isEnable)
		{
			return;
		}
		m_Tween.isOn = isEnable;
	}
	
	// コピー元( HomeFooter.cs )
	void SetCollider( bool isEnable )
	{
		if( GetComponent<Collider>().enabled == isEnable)
		{
			return;
		}
		GetComponent<Collider>().enabled = isEnable;
	}
	
	// コピー元( HomeFooter.cs )
	void SetColor( bool isEnable )
	{
		SetColor( (isEnable) ? Color.white : DisableColor );
	}
	void SetColor( Color color )
	{
		for( int i = 0; i < m_Widgets.Length; i++ )
		{
			m_Widgets[i].color = color;
		}
	}
}
