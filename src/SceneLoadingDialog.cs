/*
 * Shows a loading window by activating it and tweening it in, and hides it by tweening out, then
 * deactivating once the tween ends.
 */
using UnityEngine;

public class SceneLoadingDialog : MonoBehaviour
{
	[SerializeField]
	private Tween m_windowTween;

	public bool IsOn
	{
		get
		{
			return m_windowTween.isOn;
		}
	}

	public void Enabled()
	{
		base.gameObject.SetActive(true);
		m_windowTween.isOn = true;
	}

	public void Disabled()
	{
		m_windowTween.isOn = false;
		m_windowTween.callWhenTweenOut = delegate
		{
			base.gameObject.SetActive(false);
		};
	}
}
