/*
 * Shows and hides a dialog through a Tween and ignores a second toggle while a transition is
 * running. State is a bit-flag set. Init wires the tween's completion callbacks once. While the
 * Active flag is set, every child BoxCollider is disabled. TweenIn turns the colliders back on,
 * but TweenOut does not. OK and Cancel run optional handlers; without a cancel handler, No simply
 * toggles the dialog.
 */
using UnityEngine;

public class AndroidDialog : MonoBehaviour {

	[SerializeField] private Tween		m_Tween			= null;
	[SerializeField] private UILabel	m_Body			= null;

	private System.Action	m_ButtonOk				= null;
	private System.Action	m_ButtonCancel			= null;

	private System.Action	m_TweenIn				= null;
	private System.Action	m_TweenOut				= null;

	private State			m_State = State.Hide;

	/// <summary>
	/// Flags are combined with | and &amp; in SetState, ResetState and IsState, so Init and Active
	/// can be set alongside Hide or Show.
	/// </summary>
	public enum State : int
	{
		Hide	= 0x00000001,
		Show	= 0x00000002,
		Init	= 0x00000010,
		Active	= 0x00000020,
	}

	public void Init ()
	{
		// Guarded by the Init flag, so calling this again from each OnChange wires the tween
		// callbacks only once.
		if (IsState(State.Init))
			return;

		SetState(State.Init);

		m_Tween.SetOnImmediate(false);
		m_Tween.callWhenTweenIn		= TweenIn;
		m_Tween.callWhenTweenOut	= TweenOut;
	}

	public void SetTweenEvent (System.Action tweenIn, System.Action tweenOut)
	{
		m_TweenIn	= tweenIn;
		m_TweenOut	= tweenOut;
	}

	public void SetButtonEvent (System.Action ok, System.Action cancel = null)
	{
		m_ButtonOk		= ok;
		m_ButtonCancel	= cancel;
	}

	public void SetBody (string body)
	{
		m_Body.text = body;
	}

	public bool OnChange ()
	{
		Init();

		// Returns false while a tween is still running, so a second toggle cannot start before
		// TweenIn or TweenOut clears Active.
		if (IsState(State.Active))
			return false;

		if (IsState(State.Hide))
		{
			ResetState(State.Hide);
			SetState(State.Show);
			SetTween(true);
			return true;
		}
		else if (IsState(State.Show))
		{
			ResetState(State.Show);
			SetState(State.Hide);
			SetTween(false);
			return true;
		}

		return false;
	}

	private void SetCollider (bool isOn)
	{
		BoxCollider[] boxList = GetComponentsInChildren<BoxCollider>();
		if (boxList == null)
			return;

		foreach (BoxCollider box in boxList)
			box.enabled = isOn;
	}

	private void SetTween (bool isOn)
	{
		// When the tween already has the requested value, nothing changes: Active is not set and
		// the colliders stay enabled.
		if (m_Tween.isOn == isOn)
			return;

		SetCollider(false);
		SetState(State.Active);

		m_Tween.isOn = isOn;
	}

	private void TweenIn ()
	{
		SetCollider(true);
		ResetState(State.Active);
		if (m_TweenIn != null)
			m_TweenIn();
	}

	private void TweenOut ()
	{
		ResetState(State.Active);
		if (m_TweenOut != null)
			m_TweenOut();
	}

	private void SetState (State stat)
	{
		m_State |= stat;
	}

	private void ResetState (State stat)
	{
		m_State &= ~stat;
	}

	public bool IsState(State stat)
	{
		// True if any bit of stat is set, so passing several flags together tests for any one of
		// them.
		return 0 < (m_State & stat);
	}

	public void OnPressYes ()
	{
		if (m_ButtonOk == null)
			return;

		m_ButtonOk();
	}

	public void OnPressNo ()
	{
		// With no cancel handler, No falls back to toggling the dialog, which hides it when it is
		// shown.
		if (m_ButtonCancel == null)
		{
			OnChange();
			return;
		}

		m_ButtonCancel();
	}
}
