/*
 * Cycles configured objects through draw phases. Start gives each entry a Tween, adding one if
 * missing, tagged with the phase it belongs to. Entries marked for it also get a trigger collider
 * and a UIButtonMessage that routes clicks to SwitchParameter. Each switch advances Window,
 * HiddenWindow, Group, None and back to Window, and turns on only the tweens tagged with the new
 * phase. Switches are ignored while any tween is still moving. Re-enabling after Start resets to
 * None and advances silently, which returns to Window.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StateWindowSwitcher : MonoBehaviour
{
	public enum DrawPhase
	{
		Window = 0,
		HiddenWindow,
		Group,
		None,
		/// <summary>
		/// Only the wrap count for the phase cycle, never a phase an entry should use.
		/// </summary>
		Length
	}

	[System.Serializable]
	public class AddTweenSettingData
	{
		[SerializeField]
		GameObject m_addTarget;
		[SerializeField]
		Tween.Type m_type;
		[SerializeField]
		DrawPhase m_drawPhase;
		[SerializeField]
		bool m_isAttachButton;
		[SerializeField]
		Vector2 m_touchSize;
		[SerializeField]
		Vector2 m_parentScaleRate;

		public GameObject Obj
		{
			get{ return m_addTarget; }
		}
		public Tween.Type Type
		{
			get{ return m_type; }
		}
		
		public Vector2 ColliderSize
		{
			// The touch size scaled per axis, for example touch 100x40 at rate 0.5x2 gives 50x80.
			get{ return new Vector2( m_touchSize.x * m_parentScaleRate.x, m_touchSize.y * m_parentScaleRate.y ); }
		}
		public bool AttachButton
		{
			get{ return m_isAttachButton; }
		}
		public DrawPhase DrawPhase
		{
			get{ return m_drawPhase; }
		}
		public bool isDraw( DrawPhase nowPhase )
		{
			return nowPhase == m_drawPhase;
		}
	}

	[SerializeField]
	public List< AddTweenSettingData > m_parameter = new List<AddTweenSettingData>();
	private List< MyTween > m_tweenList = new List<MyTween>();

	[System.Serializable]
	public class MyTween
	{
		private Tween m_tween;
		private DrawPhase m_phase;

		public MyTween( Tween tw, DrawPhase dp )
		{
			m_tween = tw;
			m_phase = dp;
		}

		public void IsOn( DrawPhase dp )
		{
			// Switching sets the isOn flag, while Start uses Tween.SetOn. Both turn the tween on
			// only for its own phase.
			m_tween.isOn = m_phase == dp;
		}

		public void SetOn( DrawPhase dp )
		{
			m_tween.SetOn( isDraw( dp ) );
		}

		public bool isDraw( DrawPhase dp )
		{
			return m_phase == dp;
		}

		public bool IsActive
		{
			get{ return m_tween.IsActive; }
		}
	}

	public DrawPhase m_defaultPhase;

	private DrawPhase m_phase;

	/// <summary>
	/// Start呼んだかどうか
	/// </summary>
	private bool m_isStart;

	void Start()
	{
		m_tweenList.Clear();
		m_phase = m_defaultPhase;
		AddTween( m_parameter, m_tweenList );
		AddButton( m_parameter );
		// Tweenの管理
		TweenSetOn( m_tweenList, m_phase );
		m_isStart = true;
	}

	void OnEnable()
	{
		// Unity calls OnEnable before Start on the first enable, so the reset is skipped until
		// Start has built the lists.
		if( !m_isStart )
			return;
		m_phase = DrawPhase.None;
		this.SwitchParameter( false );
	}

	private void AddTween( List<AddTweenSettingData> list, List< MyTween > AddList )
	{
		foreach( var data in list )
		{
			// Tweenを取得
			Tween tw = data.Obj.GetComponent<Tween>();
			// なければぜんぶ追加しちゃおう
			if( tw == null ) tw = data.Obj.AddComponent<Tween>();

			// 自動有効化をオフ
			tw.isAutoPanelEnable = false;
			// Auto panel enabling and auto colors are turned off, so only the phase logic drives
			// these tweens.
			tw.isAutoColors = false;
			// タイプをセット
			tw.type = data.Type;
			// 配列へ追加
			AddList.Add( new MyTween( tw, data.DrawPhase ) );
		}
	}

	private void AddButton( List<AddTweenSettingData> list )
	{
		foreach( var data in list )
		{
			if( !data.AttachButton )
				continue;

			// 当たり判定追加
			var col = data.Obj.AddComponent<BoxCollider>();
			col.isTrigger = true;
			// Collider depth stays 0. Components are added on every Start, which runs once per
			// component instance.
			col.size = new Vector3( data.ColliderSize.x, data.ColliderSize.y );

			// ボタン追加
			var bt = data.Obj.AddComponent<UIButtonMessage>();
			bt.target = gameObject;
			// Clicks reach this object's SwitchParameter.
			bt.functionName = "SwitchParameter";
			bt.trigger = UIButtonMessage.Trigger.OnClick;
		}
	}

	private void TweenSetOn( List<MyTween> list, DrawPhase phase )
	{
		foreach( var data in list )
		{
			data.SetOn( phase );
		}
	}

	/// <summary>
	/// パラメーター用の文字列を切り替えます
	/// </summary>
	private void SwitchParameter()
	{
		SwitchParameter( true );
	}

	private void SwitchParameter( bool isSeOn )
	{
		// A switch requested mid-animation is dropped, not queued, and the phase stays where it
		// is.
		if( isActiveTween() )
			return;

		// Advance with wrap, for example Group (2) goes to None (3), and None goes to 4, which
		// Repeat wraps to Window (0).
		m_phase = (DrawPhase)Mathf.Repeat( (float)( m_phase + 1 ), (float)DrawPhase.Length );

		foreach( var tween in m_tweenList )
		{
			tween.IsOn( m_phase );
		}

		if( isSeOn )
		{
			GlobalObject.instance.PlaySe( SeName.button_select );
		}
	}

	private bool isActiveTween()
	{
		// 一個でもActiveな状態のTweenがあるか
		bool retValue = false;
		foreach( var data in m_tweenList )
		{
			if( !data.IsActive )
				continue;

			retValue = true;
			break;
		}

		return retValue;
	}

	public bool IsDrawWindow
	{
		// True for every phase except None, including HiddenWindow.
		get{ return !( m_phase == DrawPhase.None ); }
	}
}
