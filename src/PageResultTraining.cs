using UnityEngine;

/// <summary>
/// 育成結果報告ページ. ResultStart shows the page; its OK button (PressOk, sent by the button's
/// UIButtonMessage) calls the callback once, as SceneTraining.TrainingEnd does for the effect.
/// </summary>
public class PageResultTraining : MonoBehaviour
{
	private System.Action m_callback;

	public void ResultStart(MemberInfo baseInfo, System.Action callback)
	{
		m_callback = callback;
		gameObject.SetActive(true);
	}

	private void PressOk()
	{
		// Cleared before the call, so a second press does nothing.
		if (m_callback != null)
		{
			System.Action callback = m_callback;
			m_callback = null;
			callback();
		}
	}
}
