/*
 * Runs a scrollable text window as a small state machine. A non-empty Text opens the window
 * background and then fades in the label, while an empty Text (or Close) fades the text out and
 * closes the window. m_phase records how far the animation has gone, and callbacks on the window
 * and text tweens move it to the next step. A request made mid-animation either waits for the
 * running tween or jumps straight to the matching step.
 */
using UnityEngine;

public class GachaNewsWindowManager : MonoBehaviour
{

	#region DEFINE
	public enum DrawPhase
	{
		Open,
		WindowOpen,
		TextFadeIn,
		Close,
		WindowClose,
		TextFadeOut
	};
	#endregion

	#region SERIALIZE
	[SerializeField]
	private Tween m_windowTween;
	[SerializeField]
	private Tween m_textTween;
	[SerializeField]
	private UILabel m_text;
	[SerializeField]
	private UIDraggablePanel m_dragPanel;
	#endregion

	#region MEMBER
	private string m_drawText;
	private DrawPhase m_phase = DrawPhase.Close;
	#endregion


	#region PROPERTY
	//NGUIで設計してしまった命名一貫性の無さをプロパティ化する事により公開部だけでも見通しを良くする			
	public string Text
	{
		get
		{
			return m_drawText;
		}
		set
		{
			m_drawText = value;
			// An empty value closes the window whenever the phase is not Close, including while it
			// is already closing; any other value opens the window or refreshes the text.
			if (value == string.Empty)
			{
				if (!IsWindowOpen) return;
				WindowClose();
			}
			else
			{
				// In WindowOpen, WindowOpen does nothing, but the string is still stored, so the
				// pending OpenText callback shows whichever text was set last.
				WindowOpen();
			}
		}
	}

	public void Close()
	{
		Text = string.Empty;
	}

	public void Awake()
	{
		m_windowTween.SetOnImmediate(false);
		m_textTween.SetOnImmediate(false);
		m_text.text = string.Empty;
	}

	//NGUIのTweenに対応するための処理
	private bool IsWindowOpen
	{
		get
		{
			return !(m_phase == DrawPhase.Close);
		}
	}
	#endregion


	#region TWEEN_PHASE_CONTROL
	private void ChangePhase(DrawPhase phase)
	{
		m_phase = phase;
	}
	#endregion


	#region TWEEN_MANAGER
	private void SetTweenCallback(Tween twn,System.Action m_callback, bool isIn)
	{
		// Only one direction stays armed per tween. Arming the close callback on m_windowTween
		// drops a pending OpenText, and reopening drops a pending switch to Close.
		twn.callWhenTweenIn = (isIn) ? m_callback : null;
		twn.callWhenTweenOut = (isIn) ? null : m_callback;
	}

	private void WindowOpen()
	{
		switch (m_phase)
		{
			case DrawPhase.Close:
			case DrawPhase.WindowClose:
				OpenBackGround();
				break;
			case DrawPhase.Open:     
			case DrawPhase.TextFadeIn:
			case DrawPhase.TextFadeOut:
				OpenText();
				break;
		}
	}

	private void OpenBackGround()
	{
		ChangePhase(DrawPhase.WindowOpen);
		m_windowTween.isOn = true;
		m_textTween.SetOn(false);
		SetTweenCallback(m_windowTween, OpenText, true);
	}

	private void OpenText()
	{
		ChangePhase(DrawPhase.TextFadeIn);
		m_text.text = m_drawText;
		m_textTween.SetStartIn(m_textTween.type);
		SetTweenCallback(m_textTween, () =>
		{
			ChangePhase(DrawPhase.Open);
		},true);
		CleanTextPosition();
	}

	private void CleanTextPosition()
	{
		// Removing the SpringPanel and zeroing momentum stops any scroll still in motion, so it
		// cannot shift the panel after the position and clip offset are reset below.
		if(m_dragPanel.GetComponent<SpringPanel>() != null)
		{
			Destroy(m_dragPanel.GetComponent<SpringPanel>());
		}
		m_dragPanel.currentMomentum = Vector3.zero;
		UIPanel m_panel = m_dragPanel.GetComponent<UIPanel>();
		m_panel.transform.localPosition = new Vector3(0, 0, -1);
		Vector4 v4 = m_panel.clipRange;
		v4.x = v4.y = 0;
		m_panel.clipRange = v4;
	}

	private void WindowClose()
	{
		switch (m_phase)
		{
			case DrawPhase.Open:
			case DrawPhase.TextFadeIn:
				// CloseText hides the text and goes straight on to closing the background, so the
				// phase passes through TextFadeOut into WindowClose within one call.
				CloseText();
				break;
			case DrawPhase.WindowOpen:
			case DrawPhase.WindowClose:
				CloseBackGround();
				break;
		}
	}

	private void CloseText()
	{
		ChangePhase(DrawPhase.TextFadeOut);
		m_textTween.SetOn(false);
		CloseBackGround();
	}

	private void CloseBackGround()
	{
		ChangePhase(DrawPhase.WindowClose);
		m_windowTween.isOn = false;
		SetTweenCallback(m_windowTween, () => 
		{
			ChangePhase(DrawPhase.Close);
		}, false);
	}
	#endregion
}
